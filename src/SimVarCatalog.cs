/*
 * Builds one fixed, static catalog of simulator variables, each a SimVar entry with a group, a
 * display label, the variable name, a unit, a display unit label, a value kind and an update rate.
 * The static constructor runs every Build method in a set order. Each Build method registers
 * entries through small factory helpers that all funnel into Add, which appends to the master list
 * and records each new group name. After all groups are built, the constructor numbers the entries
 * by position and fills a case-insensitive name index. Callers then read entries through All,
 * Categories, ByName and the shortcut properties, and read current readings through Value and
 * Text.
 */
using System;
using System.Collections.Generic;

namespace fs_tracker_neo
{
    /// <summary>
    /// Tum izlenen SimVar'larin tek katalogu. 18 grup.
    /// </summary>
    internal static class SimVarCatalog
    {
        // ----- Gruplar -----
        public const string CatAircraft = "Uçak";
        /// <summary>
        /// Group display names. A group enters Categories only when its first entry is added, so
        /// the order in Categories follows the order of the Build calls in the static constructor,
        /// not the order of these constants.
        /// </summary>
        public const string CatSpec = "Teknik Özellikler";
        public const string CatPayload = "Yük İstasyonları";
        public const string CatSpeed = "Hız";
        public const string CatAltitude = "İrtifa";
        public const string CatPosition = "Konum";
        public const string CatAttitude = "Uçuş Durumu";
        public const string CatEngine = "Motor";
        public const string CatFuel = "Yakıt & Ağırlık";
        public const string CatAutopilot = "Otopilot";
        public const string CatControls = "Kumanda";
        public const string CatGear = "İniş Takımı & Fren";
        public const string CatRadio = "Radyo & Seyrüsefer";
        public const string CatLights = "Işıklar";
        public const string CatSystems = "Sistemler";
        public const string CatWeather = "Çevre & Hava";
        public const string CatRunway = "Pist & ATC";
        public const string CatSim = "Simülasyon";

        /// <summary>
        /// Fixed number of payload stations that BuildPayload registers, each with a name entry and
        /// a weight entry. It does not depend on the PAYLOAD STATION COUNT reading of the loaded
        /// aircraft.
        /// </summary>
        public const int MaxPayloadStations = 8;

        /// <summary>
        /// Every registered entry in registration order. After the static constructor finishes,
        /// each entry's Index equals its position in this list.
        /// </summary>
        private static readonly List<SimVar> _all = new List<SimVar>();
        /// <summary>
        /// Distinct group names in first-seen order, filled only by Add.
        /// </summary>
        private static readonly List<string> _categories = new List<string>();
        /// <summary>
        /// Lookup by variable name, ignoring case, so "title" and "TITLE" find the same entry. When
        /// two entries share a name, only the first one registered is reachable here.
        /// </summary>
        private static readonly Dictionary<string, SimVar> _byName =
            new Dictionary<string, SimVar>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Both properties hand out the backing lists themselves, not copies.
        /// </summary>
        public static IList<SimVar> All { get { return _all; } }
        public static IList<string> Categories { get { return _categories; } }

        /// <summary>
        /// Returns null for a name that was never registered. A null argument is not handled here,
        /// and the dictionary lookup throws ArgumentNullException for it.
        /// </summary>
        public static SimVar ByName(string simVarName)
        {
            SimVar v;
            return _byName.TryGetValue(simVarName, out v) ? v : null;
        }

        /// <summary>
        /// SimVar'in Scale'li numerik degeri. Yoksa veya henuz gelmediyse
        /// fallback doner.
        /// </summary>
        public static double Value(string simVarName, double fallback = 0d)
        {
            // Unknown names and entries with no reading yet both yield the fallback, so a caller
            // cannot tell them apart from the result alone.
            SimVar v = ByName(simVarName);
            // The raw reading is multiplied by the entry's Scale. For GEAR TOTAL PCT EXTENDED,
            // whose Scale is set to 100, a raw 0.5 comes back as 50.
            return (v != null && v.HasValue) ? v.Value * v.Scale : fallback;
        }

        /// <summary>
        /// SimVar'in son ham metin degeri. Yoksa veya henuz gelmediyse
        /// null doner.
        /// </summary>
        public static string Text(string simVarName)
        {
            // Works for any entry kind, not only text entries, because it reads whatever TextValue
            // holds.
            SimVar v = ByName(simVarName);
            // An empty string is reported as null, the same as a missing entry or one with no
            // reading yet.
            return (v != null && v.HasValue && !string.IsNullOrEmpty(v.TextValue))
                ? v.TextValue : null;
        }

        // ----- Hizli erisim icin saglanan degiskenler -----
        public static SimVar Title { get; private set; }
        /// <summary>
        /// These shortcut entries, like Title, are assigned inside the Build methods. The static
        /// constructor runs before any static member is read, so they already point at their
        /// registered entries whenever callers use them.
        /// </summary>
        public static SimVar AtcId { get; private set; }
        public static SimVar LiveryName { get; private set; }
        public static SimVar AtcModel { get; private set; }
        public static SimVar EngineCount { get; private set; }
        public static SimVar PayloadStationCount { get; private set; }
        public static SimVar IndicatedAirspeed { get; private set; }
        public static SimVar IndicatedAltitude { get; private set; }
        public static SimVar HeadingMagnetic { get; private set; }
        public static SimVar VerticalSpeed { get; private set; }
        public static SimVar GroundSpeed { get; private set; }
        public static SimVar Mach { get; private set; }
        public static SimVar OnGround { get; private set; }

        /// <summary>
        /// Runs once, before the first use of any member. The Build calls must all finish before
        /// the numbering loop, because Index and the name index cover only entries that already
        /// exist.
        /// </summary>
        static SimVarCatalog()
        {
            // The call order fixes both the Index order and the Categories order. Moving a call
            // changes the Index of every entry after it and the position of its group.
            BuildAircraft();
            BuildSpec();
            BuildPayload();

            BuildSpeed();
            BuildAltitude();
            BuildPosition();
            BuildAttitude();

            BuildEngine();
            BuildFuel();

            BuildAutopilot();
            BuildControls();
            BuildGear();
            BuildRadio();

            BuildLights();
            BuildSystems();
            BuildWeather();
            BuildRunway();
            BuildSim();

            // Numbering happens after every Build, so Index follows the registration order rather
            // than the order the methods appear in this file.
            for (int i = 0; i < _all.Count; i++)
            {
                _all[i].Index = i;
                // Checking first keeps the earliest entry for a repeated name. The dictionary
                // indexer would otherwise replace it with the later one.
                if (!_byName.ContainsKey(_all[i].Name))
                    _byName[_all[i].Name] = _all[i];
            }
        }

        /// <summary>
        /// Factory for plain numeric readings. Decimals is the display precision, so WING SPAN with
        /// 1 shows one digit after the point.
        /// </summary>
        private static SimVar N(string category, string display, string name,
            string unit, string unitLabel, int decimals, UpdateRate rate)
        {
            return Add(new SimVar
            {
                Category = category, Display = display, Name = name,
                Unit = unit, UnitLabel = unitLabel, Decimals = decimals,
                Kind = ValueKind.Number, Rate = rate
            });
        }

        /// <summary>
        /// Factory for on/off controls. Unit is fixed to "bool" with an empty label, and Kind
        /// Switch keeps them apart from the yes/no state flags made by YN.
        /// </summary>
        private static SimVar Sw(string category, string display, string name, UpdateRate rate)
        {
            return Add(new SimVar
            {
                Category = category, Display = display, Name = name,
                Unit = "bool", UnitLabel = "", Kind = ValueKind.Switch, Rate = rate
            });
        }

        /// <summary>
        /// Same bool unit as Sw, but Kind YesNo, for conditions such as warnings or facts about the
        /// aircraft rather than switch positions.
        /// </summary>
        private static SimVar YN(string category, string display, string name, UpdateRate rate)
        {
            return Add(new SimVar
            {
                Category = category, Display = display, Name = name,
                Unit = "bool", UnitLabel = "", Kind = ValueKind.YesNo, Rate = rate
            });
        }

        /// <summary>
        /// Factory for entries whose Kind selects special formatting, such as coordinates,
        /// durations or enums. It sets no Decimals, so that property keeps its default.
        /// </summary>
        private static SimVar K(string category, string display, string name,
            string unit, string unitLabel, ValueKind kind, UpdateRate rate)
        {
            return Add(new SimVar
            {
                Category = category, Display = display, Name = name,
                Unit = unit, UnitLabel = unitLabel, Kind = kind, Rate = rate
            });
        }

        /// <summary>
        /// Factory for text entries. Unit is null and Rate is always Slow, so every text entry is
        /// tagged as slow.
        /// </summary>
        private static SimVar S(string category, string display, string name)
        {
            return Add(new SimVar
            {
                Category = category, Display = display, Name = name,
                Unit = null, UnitLabel = "", Kind = ValueKind.Text, Rate = UpdateRate.Slow
            });
        }

        /// <summary>
        /// Single entry point for registration. Every factory returns the same object it adds, so
        /// callers can keep the reference or set more properties on it.
        /// </summary>
        private static SimVar Add(SimVar v)
        {
            // Linear Contains is enough for a list of about eighteen names, and it keeps the
            // first-seen order.
            if (!_categories.Contains(v.Category)) _categories.Add(v.Category);
            _all.Add(v);
            return v;
        }

        // ----- 1. Uçak -----
        private static void BuildAircraft()
        {
            // Only some entries are kept as shortcut properties. The rest are reachable only
            // through All or ByName.
            Title = S(CatAircraft, "Uçak adı", "TITLE");
            LiveryName = S(CatAircraft, "Livery", "LIVERY NAME");
            S(CatAircraft, "Livery klasörü", "LIVERY FOLDER");
            AtcModel = S(CatAircraft, "ATC modeli", "ATC MODEL");
            S(CatAircraft, "ATC tipi", "ATC TYPE");
            AtcId = S(CatAircraft, "Kuyruk numarası", "ATC ID");
            S(CatAircraft, "Havayolu", "ATC AIRLINE");
            S(CatAircraft, "Uçuş numarası", "ATC FLIGHT NUMBER");
            S(CatAircraft, "Kategori", "CATEGORY");

            // NUMBER OF ENGINES is numeric with zero decimals, while ENGINE TYPE below uses the
            // EngineType kind so that its enum value can be formatted separately.
            EngineCount = N(CatAircraft, "Motor sayısı", "NUMBER OF ENGINES", "number", "", 0, UpdateRate.Slow);
            K(CatAircraft, "Motor tipi", "ENGINE TYPE", "enum", "", ValueKind.EngineType, UpdateRate.Slow);
            YN(CatAircraft, "Ağır uçak (ATC)", "ATC HEAVY", UpdateRate.Slow);
            YN(CatAircraft, "Kullanıcı uçağı", "IS USER SIM", UpdateRate.Slow);
        }

        // ----- 2. Teknik Özellikler -----
        private static void BuildSpec()
        {
            // Aircraft design figures that do not change in flight, so every entry here is tagged
            // Slow.
            N(CatSpec, "Kanat açıklığı", "WING SPAN", "feet", "ft", 1, UpdateRate.Slow);
            N(CatSpec, "Kanat alanı", "WING AREA", "square feet", "ft²", 0, UpdateRate.Slow);
            N(CatSpec, "Ağırlık merkezi yüksekliği", "STATIC CG TO GROUND", "feet", "ft", 2, UpdateRate.Slow);
            YN(CatSpec, "İçeri çekilir iniş takımı", "IS GEAR RETRACTABLE", UpdateRate.Slow);
            YN(CatSpec, "Kuyruk tekerlekli", "IS TAIL DRAGGER", UpdateRate.Slow);

            N(CatSpec, "Tasarım seyir irtifası", "DESIGN CRUISE ALT", "feet", "ft", 0, UpdateRate.Slow);
            N(CatSpec, "Tahmini seyir hızı", "ESTIMATED CRUISE SPEED", "knots", "kt", 0, UpdateRate.Slow);
            N(CatSpec, "Tasarım kalkış hızı", "DESIGN TAKEOFF SPEED", "knots", "kt", 0, UpdateRate.Slow);
            N(CatSpec, "Tasarım tırmanış hızı", "DESIGN SPEED CLIMB", "knots", "kt", 0, UpdateRate.Slow);
            N(CatSpec, "Asgari rotasyon hızı", "DESIGN SPEED MIN ROTATION", "knots", "kt", 0, UpdateRate.Slow);
            N(CatSpec, "Tipik alçalma oranı", "TYPICAL DESCENT RATE", "feet per minute", "ft/dk", 0, UpdateRate.Slow);
            N(CatSpec, "Azami motor devri", "MAX RATED ENGINE RPM", "rpm", "rpm", 0, UpdateRate.Slow);
            N(CatSpec, "Asgari kalkış pisti", "ATC SUGGESTED MIN RWY TAKEOFF", "feet", "ft", 0, UpdateRate.Slow);
            N(CatSpec, "Asgari iniş pisti", "ATC SUGGESTED MIN RWY LANDING", "feet", "ft", 0, UpdateRate.Slow);
            N(CatSpec, "Azami G limiti", "MAX G FORCE", "gforce", "G", 2, UpdateRate.Slow);
            N(CatSpec, "Asgari G limiti", "MIN G FORCE", "gforce", "G", 2, UpdateRate.Slow);

            // Registered in the spec group, not the payload group. Its reading is independent of
            // the MaxPayloadStations entries built next.
            PayloadStationCount = N(CatSpec, "Yük istasyonu sayısı", "PAYLOAD STATION COUNT", "number", "", 0, UpdateRate.Slow);
        }

        // ----- 3. Yük İstasyonları -----
        private static void BuildPayload()
        {
            // Stations are numbered from 1 to 8. Each pass adds a name entry and then a weight
            // entry, so the two alternate in All and in Index order.
            for (int i = 1; i <= MaxPayloadStations; i++)
            {
                // The ":n" suffix is the indexed variable syntax, so station 3 becomes "PAYLOAD
                // STATION NAME:3" and "PAYLOAD STATION WEIGHT:3".
                string suffix = ":" + i;
                SimVar name = S(CatPayload, "İstasyon " + i + " adı", "PAYLOAD STATION NAME" + suffix);
                SimVar weight = N(CatPayload, "İstasyon " + i + " ağırlığı", "PAYLOAD STATION WEIGHT" + suffix,
                    "pounds", "lb", 0, UpdateRate.Slow);
                // PayloadIndex ties both entries of a station to the same 1-based station number.
                name.PayloadIndex = i;
                weight.PayloadIndex = i;
            }
        }

        // ----- 4. Hız -----
        private static void BuildSpeed()
        {
            // Airspeed, Mach, ground speed and vertical speed are tagged Fast and kept as
            // shortcuts. Design speeds and the body velocity total are tagged Slow.
            IndicatedAirspeed = N(CatSpeed, "Gösterge hızı (IAS)", "AIRSPEED INDICATED", "knots", "kt", 1, UpdateRate.Fast);
            N(CatSpeed, "Gerçek hava hızı (TAS)", "AIRSPEED TRUE", "knots", "kt", 1, UpdateRate.Fast);
            Mach = N(CatSpeed, "Mach", "AIRSPEED MACH", "mach", "M", 3, UpdateRate.Fast);
            GroundSpeed = N(CatSpeed, "Yer hızı", "GROUND VELOCITY", "knots", "kt", 1, UpdateRate.Fast);
            VerticalSpeed = N(CatSpeed, "Dikey hız", "VERTICAL SPEED", "feet per minute", "ft/dk", 0, UpdateRate.Fast);
            N(CatSpeed, "Kalibre hava hızı", "AIRSPEED TRUE CALIBRATE", "degrees", "°", 2, UpdateRate.Slow);
            N(CatSpeed, "Azami hız (barber pole)", "AIRSPEED BARBER POLE", "knots", "kt", 1, UpdateRate.Slow);
            N(CatSpeed, "Perdövites hızı (VS0)", "DESIGN SPEED VS0", "knots", "kt", 1, UpdateRate.Slow);
            N(CatSpeed, "Perdövites hızı (VS1)", "DESIGN SPEED VS1", "knots", "kt", 1, UpdateRate.Slow);
            N(CatSpeed, "Seyir hızı (VC)", "DESIGN SPEED VC", "knots", "kt", 1, UpdateRate.Slow);
            N(CatSpeed, "Gövde hızı X (yanal)", "VELOCITY BODY X", "feet per second", "ft/s", 2, UpdateRate.Fast);
            N(CatSpeed, "Gövde hızı Y (dikey)", "VELOCITY BODY Y", "feet per second", "ft/s", 2, UpdateRate.Fast);
            N(CatSpeed, "Gövde hızı Z (ileri)", "VELOCITY BODY Z", "feet per second", "ft/s", 2, UpdateRate.Fast);
            N(CatSpeed, "Toplam yer hızı", "TOTAL WORLD VELOCITY", "feet per second", "ft/s", 2, UpdateRate.Slow);
            YN(CatSpeed, "Perdövites uyarısı", "STALL WARNING", UpdateRate.Fast);
            YN(CatSpeed, "Aşırı hız uyarısı", "OVERSPEED WARNING", UpdateRate.Fast);
        }

        // ----- 5. İrtifa -----
        private static void BuildAltitude()
        {
            // Four fast altitude readings: indicated, MSL, AGL and radio. Pressure altitude,
            // ground elevation and both altimeter settings are tagged slow.
            IndicatedAltitude = N(CatAltitude, "Gösterge irtifası", "INDICATED ALTITUDE", "feet", "ft", 0, UpdateRate.Fast);
            N(CatAltitude, "Gerçek irtifa (MSL)", "PLANE ALTITUDE", "feet", "ft", 0, UpdateRate.Fast);
            N(CatAltitude, "Yerden yükseklik (AGL)", "PLANE ALT ABOVE GROUND", "feet", "ft", 0, UpdateRate.Fast);
            N(CatAltitude, "Radyo yüksekliği", "RADIO HEIGHT", "feet", "ft", 0, UpdateRate.Fast);
            N(CatAltitude, "Basınç irtifası", "PRESSURE ALTITUDE", "feet", "ft", 0, UpdateRate.Slow);
            N(CatAltitude, "Zemin yüksekliği", "GROUND ALTITUDE", "feet", "ft", 0, UpdateRate.Slow);
            N(CatAltitude, "Altimetre ayarı (inHg)", "KOHLSMAN SETTING HG", "inHg", "inHg", 2, UpdateRate.Slow);
            N(CatAltitude, "Altimetre ayarı (mb)", "KOHLSMAN SETTING MB", "millibars", "mb", 1, UpdateRate.Slow);
        }

        // ----- 6. Konum -----
        private static void BuildPosition()
        {
            // Latitude and Longitude use dedicated kinds with an empty unit label, so their
            // display is left to kind-specific formatting rather than a number plus unit.
            K(CatPosition, "Enlem", "PLANE LATITUDE", "degrees", "", ValueKind.Latitude, UpdateRate.Fast);
            K(CatPosition, "Boylam", "PLANE LONGITUDE", "degrees", "", ValueKind.Longitude, UpdateRate.Fast);
            HeadingMagnetic = N(CatPosition, "Manyetik rota", "PLANE HEADING DEGREES MAGNETIC", "degrees", "°", 1, UpdateRate.Fast);
            N(CatPosition, "Gerçek rota", "PLANE HEADING DEGREES TRUE", "degrees", "°", 1, UpdateRate.Fast);
            N(CatPosition, "Manyetik sapma", "MAGVAR", "degrees", "°", 1, UpdateRate.Slow);
            N(CatPosition, "GPS yer izi (manyetik)", "GPS GROUND MAGNETIC TRACK", "degrees", "°", 1, UpdateRate.Fast);
            N(CatPosition, "GPS yer izi (gerçek)", "GPS GROUND TRUE TRACK", "degrees", "°", 1, UpdateRate.Slow);
            N(CatPosition, "GPS yer hızı", "GPS GROUND SPEED", "knots", "kt", 1, UpdateRate.Fast);
            // OnGround is a YesNo flag in the position group, and it is also kept as a shortcut
            // property.
            OnGround = YN(CatPosition, "Yerde", "SIM ON GROUND", UpdateRate.Fast);
            N(CatPosition, "Sonraki noktaya mesafe", "GPS WP DISTANCE", "nautical miles", "NM", 1, UpdateRate.Slow);
            // All four GPS time values arrive in seconds. ETE entries use the Duration kind for a
            // remaining time, while ETA entries use the Eta kind for an arrival time.
            K(CatPosition, "Sonraki noktaya süre", "GPS WP ETE", "seconds", "", ValueKind.Duration, UpdateRate.Slow);
            K(CatPosition, "Sonraki noktaya varış", "GPS WP ETA", "seconds", "", ValueKind.Eta, UpdateRate.Slow);
            K(CatPosition, "Varışa kalan süre", "GPS ETE", "seconds", "", ValueKind.Duration, UpdateRate.Slow);
            K(CatPosition, "Tahmini varış saati", "GPS ETA", "seconds", "", ValueKind.Eta, UpdateRate.Slow);
            N(CatPosition, "Uçuş planı nokta sırası", "GPS FLIGHT PLAN WP INDEX", "number", "", 0, UpdateRate.Slow);
            N(CatPosition, "Uçuş planı nokta sayısı", "GPS FLIGHT PLAN WP COUNT", "number", "", 0, UpdateRate.Slow);
            YN(CatPosition, "Uçuş planı etkin", "GPS IS ACTIVE FLIGHT PLAN", UpdateRate.Slow);
            // Waypoint and approach identifiers are text, so they go through S and are tagged
            // Slow.
            S(CatPosition, "Sonraki nokta", "GPS WP NEXT ID");
            S(CatPosition, "Önceki nokta", "GPS WP PREV ID");
            S(CatPosition, "Yaklaşma havalimanı", "GPS APPROACH AIRPORT ID");
            S(CatPosition, "Yaklaşma prosedürü", "GPS APPROACH APPROACH ID");
        }

        // ----- 17. Pist & ATC -----
        private static void BuildRunway()
        {
            // Although written after BuildPosition, this runs between BuildWeather and BuildSim,
            // so the runway group is seventeenth in Categories and its entries get Index values
            // after the weather ones.
            S(CatRunway, "Havalimanı", "ATC RUNWAY AIRPORT NAME");
            YN(CatRunway, "ATC pist atadı", "ATC RUNWAY SELECTED", UpdateRate.Slow);
            N(CatRunway, "Pist uzunluğu", "ATC RUNWAY LENGTH", "feet", "ft", 0, UpdateRate.Slow);
            N(CatRunway, "Pist genişliği", "ATC RUNWAY WIDTH", "feet", "ft", 0, UpdateRate.Slow);
            N(CatRunway, "Pist yönü (gerçek)", "ATC RUNWAY HEADING DEGREES TRUE", "degrees", "°", 1, UpdateRate.Slow);
            N(CatRunway, "Piste yanal mesafe", "ATC RUNWAY RELATIVE POSITION X", "feet", "ft", 0, UpdateRate.Slow);
            N(CatRunway, "Pist boyunca mesafe", "ATC RUNWAY RELATIVE POSITION Z", "feet", "ft", 0, UpdateRate.Slow);
        }

        // ----- 7. Uçuş Durumu -----
        private static void BuildAttitude()
        {
            // Attitude, acceleration and rotation rates all use two decimals and are tagged Fast.
            N(CatAttitude, "Yunuslama (pitch)", "PLANE PITCH DEGREES", "degrees", "°", 2, UpdateRate.Fast);
            N(CatAttitude, "Yatış (bank)", "PLANE BANK DEGREES", "degrees", "°", 2, UpdateRate.Fast);
            N(CatAttitude, "Hücum açısı (alfa)", "INCIDENCE ALPHA", "degrees", "°", 2, UpdateRate.Fast);
            N(CatAttitude, "Yana kayma açısı (beta)", "INCIDENCE BETA", "degrees", "°", 2, UpdateRate.Fast);
            N(CatAttitude, "G kuvveti", "G FORCE", "gforce", "G", 2, UpdateRate.Fast);
            N(CatAttitude, "İvme X (yanal)", "ACCELERATION BODY X", "feet per second squared", "ft/s²", 2, UpdateRate.Fast);
            N(CatAttitude, "İvme Y (dikey)", "ACCELERATION BODY Y", "feet per second squared", "ft/s²", 2, UpdateRate.Fast);
            N(CatAttitude, "İvme Z (ileri)", "ACCELERATION BODY Z", "feet per second squared", "ft/s²", 2, UpdateRate.Fast);
            N(CatAttitude, "Dönüş hızı X", "ROTATION VELOCITY BODY X", "degrees per second", "°/s", 2, UpdateRate.Fast);
            N(CatAttitude, "Dönüş hızı Y", "ROTATION VELOCITY BODY Y", "degrees per second", "°/s", 2, UpdateRate.Fast);
            N(CatAttitude, "Dönüş hızı Z", "ROTATION VELOCITY BODY Z", "degrees per second", "°/s", 2, UpdateRate.Fast);
            N(CatAttitude, "Rota değişim hızı", "DELTA HEADING RATE", "degrees per second", "°/s", 2, UpdateRate.Fast);
            N(CatAttitude, "Dönüş koordinatörü topu", "TURN COORDINATOR BALL", "position", "", 2, UpdateRate.Fast);
        }

        // ----- 8. Motor -----
        private static void BuildEngine()
        {
            // Always registers four engines, whatever the aircraft's engine count is. That gives
            // 15 entries per engine, 60 in all, each tagged with its 1-based engine number.
            for (int e = 1; e <= 4; e++)
            {
                string p = "Motor " + e + " ";
                // The suffix turns a base name such as "TURB ENG N1" into "TURB ENG N1:2" for
                // engine 2. The label prefix p gives "Motor 2 ".
                string i = ":" + e;

                // Each factory result goes straight into Mark, so the entry gets its EngineIndex
                // before the next one is added.
                Mark(e, Sw(CatEngine, p + "çalışıyor", "GENERAL ENG COMBUSTION" + i, UpdateRate.Fast));
                Mark(e, N(CatEngine, p + "N1", "TURB ENG N1" + i, "percent", "%", 1, UpdateRate.Fast));
                Mark(e, N(CatEngine, p + "N2", "TURB ENG N2" + i, "percent", "%", 1, UpdateRate.Fast));
                Mark(e, N(CatEngine, p + "RPM", "GENERAL ENG RPM" + i, "rpm", "rpm", 0, UpdateRate.Fast));
                Mark(e, N(CatEngine, p + "gaz kolu", "GENERAL ENG THROTTLE LEVER POSITION" + i, "percent", "%", 0, UpdateRate.Fast));
                Mark(e, N(CatEngine, p + "karışım kolu", "GENERAL ENG MIXTURE LEVER POSITION" + i, "percent", "%", 0, UpdateRate.Slow));
                Mark(e, N(CatEngine, p + "pervane kolu", "GENERAL ENG PROPELLER LEVER POSITION" + i, "percent", "%", 0, UpdateRate.Slow));
                Mark(e, N(CatEngine, p + "pervane RPM", "PROP RPM" + i, "rpm", "rpm", 0, UpdateRate.Slow));
                Mark(e, N(CatEngine, p + "yakıt akışı", "ENG FUEL FLOW GPH" + i, "gallons per hour", "gal/sa", 1, UpdateRate.Slow));
                Mark(e, N(CatEngine, p + "yakıt akışı (ağırlık)", "TURB ENG CORRECTED FF" + i, "pounds per hour", "lb/sa", 0, UpdateRate.Slow));
                Mark(e, N(CatEngine, p + "yağ sıcaklığı", "ENG OIL TEMPERATURE" + i, "celsius", "°C", 1, UpdateRate.Slow));
                Mark(e, N(CatEngine, p + "yağ basıncı", "ENG OIL PRESSURE" + i, "psi", "psi", 1, UpdateRate.Slow));
                Mark(e, N(CatEngine, p + "EGT", "ENG EXHAUST GAS TEMPERATURE" + i, "celsius", "°C", 0, UpdateRate.Slow));
                Mark(e, N(CatEngine, p + "ITT", "TURB ENG ITT" + i, "celsius", "°C", 0, UpdateRate.Slow));
                Mark(e, N(CatEngine, p + "manifold basıncı", "ENG MANIFOLD PRESSURE" + i, "inHg", "inHg", 2, UpdateRate.Slow));
            }
        }

        /// <summary>
        /// Sets only the engine number. The entry stays registered exactly as its factory built it.
        /// </summary>
        private static void Mark(int engine, SimVar v)
        {
            v.EngineIndex = engine;
        }

        // ----- 9. Yakıt & Ağırlık -----
        private static void BuildFuel()
        {
            // Quantities by volume are in gallons with one decimal. Quantities by weight are in
            // pounds with no decimals, and the per-gallon weight uses two.
            N(CatFuel, "Toplam yakıt", "FUEL TOTAL QUANTITY", "gallons", "gal", 1, UpdateRate.Slow);
            N(CatFuel, "Toplam yakıt ağırlığı", "FUEL TOTAL QUANTITY WEIGHT", "pounds", "lb", 0, UpdateRate.Slow);
            N(CatFuel, "Toplam yakıt kapasitesi", "FUEL TOTAL CAPACITY", "gallons", "gal", 1, UpdateRate.Slow);
            N(CatFuel, "Sol yakıt", "FUEL LEFT QUANTITY", "gallons", "gal", 1, UpdateRate.Slow);
            N(CatFuel, "Sağ yakıt", "FUEL RIGHT QUANTITY", "gallons", "gal", 1, UpdateRate.Slow);
            N(CatFuel, "Sol ana tank", "FUEL TANK LEFT MAIN QUANTITY", "gallons", "gal", 1, UpdateRate.Slow);
            N(CatFuel, "Sağ ana tank", "FUEL TANK RIGHT MAIN QUANTITY", "gallons", "gal", 1, UpdateRate.Slow);
            N(CatFuel, "Merkez tank", "FUEL TANK CENTER QUANTITY", "gallons", "gal", 1, UpdateRate.Slow);
            N(CatFuel, "Galon başına yakıt ağırlığı", "FUEL WEIGHT PER GALLON", "pounds", "lb", 2, UpdateRate.Slow);
            N(CatFuel, "Tahmini yakıt akışı", "ESTIMATED FUEL FLOW", "pounds per hour", "lb/sa", 0, UpdateRate.Slow);
            N(CatFuel, "Toplam ağırlık", "TOTAL WEIGHT", "pounds", "lb", 0, UpdateRate.Slow);
            N(CatFuel, "Boş ağırlık", "EMPTY WEIGHT", "pounds", "lb", 0, UpdateRate.Slow);
            N(CatFuel, "Azami kalkış ağırlığı", "MAX GROSS WEIGHT", "pounds", "lb", 0, UpdateRate.Slow);
            N(CatFuel, "Ağırlık merkezi", "CG PERCENT", "percent", "%", 2, UpdateRate.Slow);
            N(CatFuel, "Ağırlık merkezi (yanal)", "CG PERCENT LATERAL", "percent", "%", 2, UpdateRate.Slow);
        }

        // ----- 10. Otopilot -----
        private static void BuildAutopilot()
        {
            // Mode switches use the Switch kind, and each is paired with the numeric target it
            // holds, such as heading lock with its selected heading.
            Sw(CatAutopilot, "Otopilot ana anahtarı", "AUTOPILOT MASTER", UpdateRate.Fast);
            YN(CatAutopilot, "Otopilot mevcut", "AUTOPILOT AVAILABLE", UpdateRate.Slow);
            Sw(CatAutopilot, "Rota kilidi", "AUTOPILOT HEADING LOCK", UpdateRate.Fast);
            N(CatAutopilot, "Seçili rota", "AUTOPILOT HEADING LOCK DIR", "degrees", "°", 0, UpdateRate.Fast);
            Sw(CatAutopilot, "İrtifa kilidi", "AUTOPILOT ALTITUDE LOCK", UpdateRate.Fast);
            N(CatAutopilot, "Seçili irtifa", "AUTOPILOT ALTITUDE LOCK VAR", "feet", "ft", 0, UpdateRate.Fast);
            Sw(CatAutopilot, "Dikey hız modu", "AUTOPILOT VERTICAL HOLD", UpdateRate.Fast);
            N(CatAutopilot, "Seçili dikey hız", "AUTOPILOT VERTICAL HOLD VAR", "feet per minute", "ft/dk", 0, UpdateRate.Fast);
            Sw(CatAutopilot, "Hız modu", "AUTOPILOT AIRSPEED HOLD", UpdateRate.Fast);
            N(CatAutopilot, "Seçili hız", "AUTOPILOT AIRSPEED HOLD VAR", "knots", "kt", 0, UpdateRate.Fast);
            Sw(CatAutopilot, "Mach modu", "AUTOPILOT MACH HOLD", UpdateRate.Slow);
            N(CatAutopilot, "Seçili Mach", "AUTOPILOT MACH HOLD VAR", "mach", "M", 3, UpdateRate.Slow);
            Sw(CatAutopilot, "NAV kilidi", "AUTOPILOT NAV1 LOCK", UpdateRate.Fast);
            Sw(CatAutopilot, "Yaklaşma modu", "AUTOPILOT APPROACH HOLD", UpdateRate.Fast);
            Sw(CatAutopilot, "Ters kurs modu", "AUTOPILOT BACKCOURSE HOLD", UpdateRate.Slow);
            Sw(CatAutopilot, "Glideslope modu", "AUTOPILOT GLIDESLOPE HOLD", UpdateRate.Fast);
            Sw(CatAutopilot, "Yatış kilidi", "AUTOPILOT BANK HOLD", UpdateRate.Slow);
            Sw(CatAutopilot, "Yunuslama kilidi", "AUTOPILOT PITCH HOLD", UpdateRate.Slow);
            Sw(CatAutopilot, "Uçuş direktörü", "AUTOPILOT FLIGHT DIRECTOR ACTIVE", UpdateRate.Slow);
            N(CatAutopilot, "FD yunuslama komutu", "AUTOPILOT FLIGHT DIRECTOR PITCH", "degrees", "°", 2, UpdateRate.Fast);
            N(CatAutopilot, "FD yatış komutu", "AUTOPILOT FLIGHT DIRECTOR BANK", "degrees", "°", 2, UpdateRate.Fast);
            Sw(CatAutopilot, "Yaw damper", "AUTOPILOT YAW DAMPER", UpdateRate.Slow);
            Sw(CatAutopilot, "Otomatik gaz kolu", "AUTOPILOT THROTTLE ARM", UpdateRate.Slow);
            Sw(CatAutopilot, "Otomatik gaz etkin", "AUTOPILOT MANAGED THROTTLE ACTIVE", UpdateRate.Slow);
        }

        // ----- 11. Kumanda -----
        private static void BuildControls()
        {
            // Surface deflections use the unitless position unit with three decimals. Trims and
            // flap or spoiler settings are shown in percent or degrees.
            N(CatControls, "İrtifa dümeni", "ELEVATOR POSITION", "position", "", 3, UpdateRate.Fast);
            N(CatControls, "Kanatçık", "AILERON POSITION", "position", "", 3, UpdateRate.Fast);
            N(CatControls, "İstikamet dümeni", "RUDDER POSITION", "position", "", 3, UpdateRate.Fast);
            N(CatControls, "İrtifa trimi", "ELEVATOR TRIM POSITION", "degrees", "°", 2, UpdateRate.Slow);
            N(CatControls, "İrtifa trimi (%)", "ELEVATOR TRIM PCT", "percent", "%", 1, UpdateRate.Slow);
            N(CatControls, "Kanatçık trimi", "AILERON TRIM PCT", "percent", "%", 1, UpdateRate.Slow);
            N(CatControls, "Dümen trimi", "RUDDER TRIM PCT", "percent", "%", 1, UpdateRate.Slow);
            N(CatControls, "Flap kolu kademesi", "FLAPS HANDLE INDEX", "number", "", 0, UpdateRate.Fast);
            N(CatControls, "Flap kademe sayısı", "FLAPS NUM HANDLE POSITIONS", "number", "", 0, UpdateRate.Slow);
            N(CatControls, "Flap kolu (%)", "FLAPS HANDLE PERCENT", "percent", "%", 0, UpdateRate.Fast);
            N(CatControls, "Firar kenarı flap (sol)", "TRAILING EDGE FLAPS LEFT PERCENT", "percent", "%", 0, UpdateRate.Fast);
            N(CatControls, "Firar kenarı flap (sağ)", "TRAILING EDGE FLAPS RIGHT PERCENT", "percent", "%", 0, UpdateRate.Slow);
            N(CatControls, "Hücum kenarı flap (sol)", "LEADING EDGE FLAPS LEFT PERCENT", "percent", "%", 0, UpdateRate.Slow);
            N(CatControls, "Hava freni kolu", "SPOILERS HANDLE POSITION", "percent", "%", 0, UpdateRate.Fast);
            Sw(CatControls, "Hava freni kurulu", "SPOILERS ARMED", UpdateRate.Slow);
            N(CatControls, "Hava freni (sol)", "SPOILERS LEFT POSITION", "percent", "%", 0, UpdateRate.Slow);
            N(CatControls, "Hava freni (sağ)", "SPOILERS RIGHT POSITION", "percent", "%", 0, UpdateRate.Slow);
        }

        // ----- 12. İniş Takımı & Fren -----
        private static void BuildGear()
        {
            // The gear handle and parking brake are switches. Gear extension and the brakes are
            // numeric percentages.
            Sw(CatGear, "İniş takımı kolu", "GEAR HANDLE POSITION", UpdateRate.Fast);
            // This is the only entry that sets Scale, so Value turns a raw 0.75 into 75 for the
            // percent display.
            N(CatGear, "İniş takımı açıklığı", "GEAR TOTAL PCT EXTENDED", "percent", "%", 0, UpdateRate.Fast).Scale = 100d;
            N(CatGear, "Burun takımı", "GEAR CENTER POSITION", "percent", "%", 0, UpdateRate.Slow);
            N(CatGear, "Sol takım", "GEAR LEFT POSITION", "percent", "%", 0, UpdateRate.Slow);
            N(CatGear, "Sağ takım", "GEAR RIGHT POSITION", "percent", "%", 0, UpdateRate.Slow);
            Sw(CatGear, "Park freni", "BRAKE PARKING POSITION", UpdateRate.Fast);
            N(CatGear, "Sol fren", "BRAKE LEFT POSITION", "percent", "%", 0, UpdateRate.Fast);
            N(CatGear, "Sağ fren", "BRAKE RIGHT POSITION", "percent", "%", 0, UpdateRate.Fast);
            N(CatGear, "Fren göstergesi", "BRAKE INDICATOR", "position", "", 2, UpdateRate.Slow);
            N(CatGear, "Otomatik fren kademesi", "AUTO BRAKE SWITCH CB", "number", "", 0, UpdateRate.Slow);
            N(CatGear, "Su dümeni", "WATER RUDDER HANDLE POSITION", "percent", "%", 0, UpdateRate.Slow);
        }

        // ----- 13. Radyo & Seyrüsefer -----
        private static void BuildRadio()
        {
            // COM frequencies show three decimals and NAV frequencies two, both in MHz.
            N(CatRadio, "COM1 aktif", "COM ACTIVE FREQUENCY:1", "MHz", "MHz", 3, UpdateRate.Slow);
            N(CatRadio, "COM1 bekleme", "COM STANDBY FREQUENCY:1", "MHz", "MHz", 3, UpdateRate.Slow);
            N(CatRadio, "COM2 aktif", "COM ACTIVE FREQUENCY:2", "MHz", "MHz", 3, UpdateRate.Slow);
            N(CatRadio, "COM2 bekleme", "COM STANDBY FREQUENCY:2", "MHz", "MHz", 3, UpdateRate.Slow);
            N(CatRadio, "NAV1 aktif", "NAV ACTIVE FREQUENCY:1", "MHz", "MHz", 2, UpdateRate.Slow);
            N(CatRadio, "NAV1 bekleme", "NAV STANDBY FREQUENCY:1", "MHz", "MHz", 2, UpdateRate.Slow);
            N(CatRadio, "NAV2 aktif", "NAV ACTIVE FREQUENCY:2", "MHz", "MHz", 2, UpdateRate.Slow);
            N(CatRadio, "NAV1 OBS", "NAV OBS:1", "degrees", "°", 0, UpdateRate.Slow);
            N(CatRadio, "NAV2 OBS", "NAV OBS:2", "degrees", "°", 0, UpdateRate.Slow);
            N(CatRadio, "NAV1 CDI sapması", "NAV CDI:1", "number", "", 0, UpdateRate.Fast);
            N(CatRadio, "NAV1 GSI sapması", "NAV GSI:1", "number", "", 0, UpdateRate.Fast);
            YN(CatRadio, "NAV1 sinyal var", "NAV HAS NAV:1", UpdateRate.Slow);
            YN(CatRadio, "NAV1 lokalizer var", "NAV HAS LOCALIZER:1", UpdateRate.Slow);
            YN(CatRadio, "NAV1 glideslope var", "NAV HAS GLIDE SLOPE:1", UpdateRate.Slow);
            N(CatRadio, "NAV1 DME mesafesi", "NAV DME:1", "nautical miles", "NM", 1, UpdateRate.Slow);
            S(CatRadio, "NAV1 istasyon kodu", "NAV IDENT:1");
            S(CatRadio, "NAV1 istasyon adı", "NAV NAME:1");
            N(CatRadio, "NAV1 istasyona kerteriz", "NAV RELATIVE BEARING TO STATION:1", "degrees", "°", 0, UpdateRate.Slow);
            N(CatRadio, "ADF1 frekansı", "ADF ACTIVE FREQUENCY:1", "KHz", "kHz", 1, UpdateRate.Slow);
            S(CatRadio, "ADF1 istasyon kodu", "ADF IDENT:1");
            S(CatRadio, "ADF1 istasyon adı", "ADF NAME:1");
            // The squawk arrives as BCO16 and uses the Squawk kind, so it is not shown as a plain
            // number. Transponder state is an enum with its own kind.
            K(CatRadio, "Transponder kodu", "TRANSPONDER CODE:1", "BCO16", "", ValueKind.Squawk, UpdateRate.Slow);
            K(CatRadio, "Transponder durumu", "TRANSPONDER STATE:1", "enum", "", ValueKind.TransponderState, UpdateRate.Slow);
        }

        // ----- 14. Işıklar -----
        private static void BuildLights()
        {
            // Light switches are all Switch kind and all tagged Slow.
            Sw(CatLights, "İniş ışıkları", "LIGHT LANDING", UpdateRate.Slow);
            Sw(CatLights, "Taksi ışığı", "LIGHT TAXI", UpdateRate.Slow);
            Sw(CatLights, "Çakar (strobe)", "LIGHT STROBE", UpdateRate.Slow);
            Sw(CatLights, "Seyir ışıkları", "LIGHT NAV", UpdateRate.Slow);
            Sw(CatLights, "Beacon", "LIGHT BEACON", UpdateRate.Slow);
            Sw(CatLights, "Logo ışığı", "LIGHT LOGO", UpdateRate.Slow);
            Sw(CatLights, "Kanat ışığı", "LIGHT WING", UpdateRate.Slow);
            Sw(CatLights, "Tanıma ışığı", "LIGHT RECOGNITION", UpdateRate.Slow);
            Sw(CatLights, "Kabin ışığı", "LIGHT CABIN", UpdateRate.Slow);
            Sw(CatLights, "Panel ışığı", "LIGHT PANEL", UpdateRate.Slow);
        }

        // ----- 15. Sistemler -----
        private static void BuildSystems()
        {
            // Only engine 1 gets an alternator and anti-ice entry, and only hydraulic system 1
            // gets a pressure entry. These are not tied to an engine through Mark.
            Sw(CatSystems, "Ana akü", "ELECTRICAL MASTER BATTERY", UpdateRate.Slow);
            N(CatSystems, "Akü gerilimi", "ELECTRICAL BATTERY VOLTAGE", "volts", "V", 1, UpdateRate.Slow);
            N(CatSystems, "Ana bara gerilimi", "ELECTRICAL MAIN BUS VOLTAGE", "volts", "V", 1, UpdateRate.Slow);
            N(CatSystems, "Ana bara akımı", "ELECTRICAL MAIN BUS AMPS", "amperes", "A", 1, UpdateRate.Slow);
            Sw(CatSystems, "Alternatör 1", "GENERAL ENG MASTER ALTERNATOR:1", UpdateRate.Slow);
            N(CatSystems, "APU devri", "APU PCT RPM", "percent", "%", 0, UpdateRate.Slow);
            Sw(CatSystems, "APU jeneratörü", "APU GENERATOR SWITCH", UpdateRate.Slow);
            Sw(CatSystems, "APU anahtarı", "APU SWITCH", UpdateRate.Slow);
            N(CatSystems, "Kabin irtifası", "PRESSURIZATION CABIN ALTITUDE", "feet", "ft", 0, UpdateRate.Slow);
            N(CatSystems, "Kabin irtifa değişimi", "PRESSURIZATION CABIN ALTITUDE RATE", "feet per minute", "ft/dk", 0, UpdateRate.Slow);
            N(CatSystems, "Kabin basınç farkı", "PRESSURIZATION PRESSURE DIFFERENTIAL", "psi", "psi", 2, UpdateRate.Slow);
            Sw(CatSystems, "Pitot ısıtıcı", "PITOT HEAT", UpdateRate.Slow);
            Sw(CatSystems, "Yapısal buz çözücü", "STRUCTURAL DEICE SWITCH", UpdateRate.Slow);
            Sw(CatSystems, "Motor 1 buz önleyici", "ENG ANTI ICE:1", UpdateRate.Slow);
            N(CatSystems, "Hidrolik basınç 1", "HYDRAULIC PRESSURE:1", "psi", "psi", 0, UpdateRate.Slow);
            N(CatSystems, "Hidrolik sistem bütünlüğü", "HYDRAULIC SYSTEM INTEGRITY", "percent", "%", 0, UpdateRate.Slow);
        }

        // ----- 16. Çevre & Hava -----
        private static void BuildWeather()
        {
            // Temperatures are in Celsius and pressures in inHg or millibars. Wind speed and
            // direction are the only weather entries tagged Fast.
            N(CatWeather, "Dış hava sıcaklığı", "AMBIENT TEMPERATURE", "celsius", "°C", 1, UpdateRate.Slow);
            N(CatWeather, "Toplam hava sıcaklığı", "TOTAL AIR TEMPERATURE", "celsius", "°C", 1, UpdateRate.Slow);
            N(CatWeather, "Standart atmosfer sıcaklığı", "STANDARD ATM TEMPERATURE", "celsius", "°C", 1, UpdateRate.Slow);
            N(CatWeather, "Ortam basıncı", "AMBIENT PRESSURE", "inHg", "inHg", 2, UpdateRate.Slow);
            N(CatWeather, "Deniz seviyesi basıncı", "SEA LEVEL PRESSURE", "millibars", "mb", 1, UpdateRate.Slow);
            N(CatWeather, "Barometre basıncı", "BAROMETER PRESSURE", "millibars", "mb", 1, UpdateRate.Slow);
            N(CatWeather, "Rüzgâr hızı", "AMBIENT WIND VELOCITY", "knots", "kt", 1, UpdateRate.Fast);
            N(CatWeather, "Rüzgâr yönü", "AMBIENT WIND DIRECTION", "degrees", "°", 0, UpdateRate.Fast);
            N(CatWeather, "Rüzgâr bileşeni X", "AMBIENT WIND X", "meters per second", "m/s", 2, UpdateRate.Slow);
            N(CatWeather, "Rüzgâr bileşeni Y", "AMBIENT WIND Y", "meters per second", "m/s", 2, UpdateRate.Slow);
            N(CatWeather, "Rüzgâr bileşeni Z", "AMBIENT WIND Z", "meters per second", "m/s", 2, UpdateRate.Slow);
            N(CatWeather, "Görüş mesafesi", "AMBIENT VISIBILITY", "meters", "m", 0, UpdateRate.Slow);
            N(CatWeather, "Hava yoğunluğu", "AMBIENT DENSITY", "slugs per cubic feet", "slug/ft³", 5, UpdateRate.Slow);
            YN(CatWeather, "Bulut içinde", "AMBIENT IN CLOUD", UpdateRate.Slow);
            // Precipitation state is a mask and the surface entries are enums. Each uses its own
            // kind for display instead of a number.
            K(CatWeather, "Yağış durumu", "AMBIENT PRECIP STATE", "mask", "", ValueKind.PrecipState, UpdateRate.Slow);
            N(CatWeather, "Yağış şiddeti", "AMBIENT PRECIP RATE", "millimeters of water", "mm", 2, UpdateRate.Slow);
            K(CatWeather, "Zemin tipi", "SURFACE TYPE", "enum", "", ValueKind.SurfaceType, UpdateRate.Slow);
            K(CatWeather, "Zemin durumu", "SURFACE CONDITION", "enum", "", ValueKind.SurfaceCondition, UpdateRate.Slow);
            YN(CatWeather, "Pist üzerinde", "ON ANY RUNWAY", UpdateRate.Slow);
        }

        // ----- 18. Simülasyon -----
        private static void BuildSim()
        {
            // The unit label "×" shows the rate as a multiplier, so a reading of 2 shows with two
            // decimals and "×".
            N(CatSim, "Simülasyon hızı", "SIMULATION RATE", "number", "×", 2, UpdateRate.Slow);
            // Clock values arrive in seconds. TimeOfDay formats them as a time of day, and the
            // zone offset uses the Offset kind.
            K(CatSim, "Zulu saati", "ZULU TIME", "seconds", "", ValueKind.TimeOfDay, UpdateRate.Slow);
            K(CatSim, "Yerel saat", "LOCAL TIME", "seconds", "", ValueKind.TimeOfDay, UpdateRate.Slow);
            K(CatSim, "Saat dilimi farkı", "TIME ZONE OFFSET", "seconds", "", ValueKind.Offset, UpdateRate.Slow);
            N(CatSim, "Zulu gün", "ZULU DAY OF MONTH", "number", "", 0, UpdateRate.Slow);
            N(CatSim, "Zulu ay", "ZULU MONTH OF YEAR", "number", "", 0, UpdateRate.Slow);
            // The year uses the Plain kind rather than N, so it is not shown with the numeric
            // display settings that N applies.
            K(CatSim, "Zulu yıl", "ZULU YEAR", "number", "", ValueKind.Plain, UpdateRate.Slow);
            YN(CatSim, "Slew modu", "IS SLEW ACTIVE", UpdateRate.Slow);
            YN(CatSim, "Simülasyon duraklatıldı", "SIM DISABLED", UpdateRate.Slow);
            N(CatSim, "Gerçekçilik", "REALISM", "number", "", 0, UpdateRate.Slow);
            N(CatSim, "Çarpışma bayrağı", "CRASH FLAG", "enum", "", 0, UpdateRate.Slow);
            YN(CatSim, "Park halinde", "PLANE IN PARKING STATE", UpdateRate.Slow);
        }
    }
}
