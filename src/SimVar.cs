/*
 * Holds one simulator variable's catalog description and latest reading, and turns that reading
 * into display text. SimConnectClient registers each instance by Index, writes Value or TextValue
 * and HasValue when data arrives, sets Error on failures and calls Reset between sessions.
 * FormattedValue picks a rendering by Kind, falling back to a number scaled by Scale.
 */
using System;
using System.Globalization;

namespace fs_tracker_neo
{
    internal sealed class SimVar
    {
        /// <summary>
        /// Tables are indexed by the rounded value through Lookup; values out of range show as the
        /// number itself.
        /// </summary>
        private static readonly string[] EngineTypes = { "Piston", "Jet", "Yok", "Helikopter türbini", "Desteklenmiyor", "Turboprop" };
        private static readonly string[] SurfaceConditions = { "Normal", "Islak", "Buzlu", "Karlı" };
        private static readonly string[] TransponderStates = { "Kapalı", "Bekleme", "Test", "Açık", "ALT", "Yer" };
        private static readonly string[] SurfaceTypes =
        {
            "Beton", "Çim", "Su", "Engebeli çim", "Asfalt", "Kısa çim", "Uzun çim", "Sert çim",
            "Kar", "Buz", "Kentsel", "Orman", "Toprak", "Mercan", "Çakıl", "Yağ kaplı", "Çelik plaka",
            "Bitüm", "Tuğla", "Makadam", "Ahşap", "Kum", "Şist", "Tarmac", "Wright Flyer pisti"
        };

        /// <summary>
        /// SimConnectClient uses this as both definition id and request id and reads
        /// SimVarCatalog.All[Index] on data, so it must equal the entry's position in that list.
        /// </summary>
        public int Index;
        public string Category;
        public string Display;
        public string Name;
        /// <summary>
        /// A null Unit marks a string variable (see IsString) and registers it as STRING256.
        /// </summary>
        public string Unit;
        public string UnitLabel;
        /// <summary>
        /// Applied only by the Plain and default renderings.
        /// </summary>
        public double Scale = 1.0;
        public int Decimals;
        public ValueKind Kind;
        public UpdateRate Rate;
        public int EngineIndex;
        public int PayloadIndex;

        public bool HasValue;
        public double Value;
        public string TextValue;
        public string Error;

        public bool IsString
        {
            get { return Unit == null; }
        }

        public void Reset()
        {
            HasValue = false;
            Value = 0;
            TextValue = null;
            Error = null;
        }

        private bool IsTrue
        {
            // Any magnitude of at least 0.5 counts as on, so 1.0 and -1.0 are true and 0.3 is
            // false.
            get { return Math.Abs(Value) >= 0.5; }
        }

        public string FormattedValue
        {
            get
            {
                // Error takes precedence over any value, then a missing value shows a dash, and
                // only after that does Kind choose the format.
                if (Error != null)
                    return Error;

                if (!HasValue)
                    return "—";

                switch (Kind)
                {
                    case ValueKind.Text:
                        return string.IsNullOrEmpty(TextValue) ? "—" : TextValue;
                    case ValueKind.Switch:
                        return IsTrue ? "Açık" : "Kapalı";
                    case ValueKind.YesNo:
                        return IsTrue ? "Evet" : "Hayır";
                    case ValueKind.Latitude:
                        return FormatDms(Value, "K", "G");
                    case ValueKind.Longitude:
                        return FormatDms(Value, "D", "B");
                    case ValueKind.TimeOfDay:
                        return FormatClock(Value);
                    case ValueKind.Eta:
                        return Value > 0 ? FormatClock(Value) : "—";
                    case ValueKind.Duration:
                        return FormatDuration(Value);
                    case ValueKind.Offset:
                        return FormatOffset(Value);
                    case ValueKind.Squawk:
                    {
                        // Shows the rounded value as four hex digits, so 4608 (0x1200) displays as
                        // 1200.
                        int sq = (int)Math.Round(Value);
                        return sq.ToString("X4", CultureInfo.InvariantCulture);
                    }
                    case ValueKind.EngineType:
                        return Lookup(EngineTypes, Value);
                    case ValueKind.SurfaceType:
                        return Lookup(SurfaceTypes, Value);
                    case ValueKind.SurfaceCondition:
                        return Lookup(SurfaceConditions, Value);
                    case ValueKind.TransponderState:
                        return Lookup(TransponderStates, Value);
                    case ValueKind.PrecipState:
                        return LookupPrecip(Value);
                    case ValueKind.Plain:
                        // Plain shows up to four decimals with no padding, so 2.5 stays 2.5. The
                        // default kind uses N with Decimals and adds group separators, so 1234.5
                        // with 1 decimal gives 1,234.5 in an en-US culture.
                        return (Value * Scale).ToString("0.####", CultureInfo.CurrentCulture);
                    default:
                        return (Value * Scale).ToString("N" + Decimals, CultureInfo.CurrentCulture);
                }
            }
        }

        private static string Lookup(string[] table, double value)
        {
            int i = (int)Math.Round(value);
            if (i < 0 || i >= table.Length)
                return i.ToString(CultureInfo.CurrentCulture);
            return table[i];
        }

        private static string FormatDms(double degrees, string positive, string negative)
        {
            // Zero counts as positive. Example: 41.5125 gives 41 degrees and 30.75 minutes, so m
            // is 30, and 0.75 × 60 gives 45.0 seconds.
            string hemisphere = degrees >= 0 ? positive : negative;
            double a = Math.Abs(degrees);
            int d = (int)a;
            double minutes = (a - d) * 60.0;
            int m = (int)minutes;
            double s = (minutes - m) * 60.0;
            return string.Format(CultureInfo.CurrentCulture, "{0} {1}° {2:00}' {3:00.0}\"", hemisphere, d, m, s);
        }

        private static string FormatClock(double seconds)
        {
            if (double.IsNaN(seconds) || double.IsInfinity(seconds))
                return "—";
            // Wraps into one day and shifts a negative remainder up, so -60 becomes 86340 and
            // shows as 23:59:00.
            int total = (int)(seconds % 86400.0);
            if (total < 0)
                total += 86400;
            return string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}:{2:00}",
                total / 3600, (total / 60) % 60, total % 60);
        }

        private static string FormatOffset(double seconds)
        {
            if (double.IsNaN(seconds) || double.IsInfinity(seconds))
                return "—";
            // Seconds are dropped, so -10800 shows as -03:00 and 5430 as +01:30.
            int abs = (int)Math.Abs(seconds);
            return string.Format(CultureInfo.InvariantCulture, "{0}{1:00}:{2:00}",
                seconds < 0 ? "-" : "+", abs / 3600, (abs / 60) % 60);
        }

        private static string FormatDuration(double seconds)
        {
            // Non-positive values and anything over 100 hours are treated as "not set".
            if (double.IsNaN(seconds) || double.IsInfinity(seconds) || seconds <= 0 || seconds > 360000)
                return "—";
            // Example: 3725 seconds shows as 01:02:05.
            int total = (int)seconds;
            return string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}:{2:00}",
                total / 3600, (total / 60) % 60, total % 60);
        }

        private static string LookupPrecip(double value)
        {
            // Bits are tested in the order 0x04, 0x08, 0x02, so a value with several set takes the
            // first match (6 gives the 0x04 text); with none of them set, the number itself is
            // shown.
            int flags = (int)Math.Round(value);
            if ((flags & 0x04) != 0)
                return "Yağmur";
            if ((flags & 0x08) != 0)
                return "Kar";
            if ((flags & 0x02) != 0)
                return "Yok";
            return flags.ToString(CultureInfo.CurrentCulture);
        }
    }
}
