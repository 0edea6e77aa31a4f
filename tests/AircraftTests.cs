/*
 * Builds a package tree in a random temp folder, points XDG_DATA_HOME at it and expects
 * InstalledAircraftScanner to report one aircraft with a livery variation merged into it. The
 * second test pins the text that SimVar.FormattedValue gives for each ValueKind. Both tests change
 * process-wide state (an environment variable and the thread culture) and restore it in finally.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using Xunit;

namespace fs_tracker_neo.Tests
{
    public class AircraftTests
    {
        [Fact]
        public void ScannerListsAnInstalledAircraftWithItsLiveriesMerged()
        {
            // A random folder name keeps runs apart. The whole folder is deleted recursively in
            // finally.
            string local = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string cache = Path.Combine(local, "Packages", "Microsoft.FlightSimulator_8wekyb3d8bbwe", "LocalCache");
            string packages = Path.Combine(cache, "Packages");
            string airplanes = Path.Combine(packages, "Community", "acme-aircraft-c172", "SimObjects", "Airplanes");
            Directory.CreateDirectory(Path.Combine(airplanes, "Acme_C172"));
            Directory.CreateDirectory(Path.Combine(airplanes, "Acme_C172_Red"));
            // The test relies on the scanner finding the packages folder through this
            // InstalledPackagesPath line.
            File.WriteAllText(Path.Combine(cache, "UserCfg.opt"), "InstalledPackagesPath \"" + packages + "\"\n");
            File.WriteAllText(Path.Combine(airplanes, "Acme_C172", "aircraft.cfg"),
                "[FLTSIM.0]\ntitle=\"Acme C172\"\nicao_manufacturer=\"Cessna\"\nicao_model=\"172 Skyhawk\"\nicao_type_designator=\"C172\"\n");
            // The red folder's base_container points back at Acme_C172, so the scanner is expected
            // to count it as a second livery of that aircraft rather than as another entry. Its
            // title line also ends with a ; comment.
            File.WriteAllText(Path.Combine(airplanes, "Acme_C172_Red", "aircraft.cfg"),
                "[VARIATION]\nbase_container=\"..\\Acme_C172\"\n[FLTSIM.0]\ntitle=\"Acme C172 Red\" ; red livery\n");

            string saved = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", local);
            try
            {
                string note;
                List<InstalledAircraft> list = InstalledAircraftScanner.Scan(out note);
                InstalledAircraft a = Assert.Single(list);
                // The expected name joins icao_manufacturer and icao_model, not the title.
                Assert.Equal("Cessna 172 Skyhawk", a.Name);
                Assert.Equal("C172", a.Icao);
                Assert.Equal("Acme", a.Publisher);
                Assert.Equal(2, a.Liveries);
                Assert.Equal("Community", a.Source);
                Assert.Equal("MSFS 2020: 1 uçak", note);
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", saved);
                Directory.Delete(local, true);
            }
        }

        [Fact]
        public void SimVarValuesAreFormattedByTheirKind()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // Invariant culture fixes the decimal point and digit grouping, so "1,234.6" holds on
            // any machine.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                Func<ValueKind, double, string> show = (kind, value) =>
                    new SimVar { Kind = kind, Unit = "number", HasValue = true, Value = value }.FormattedValue;
                // 41.5125° is 41° plus 0.5125×60 = 30.75', which is 30' 45.0". The letter gives
                // the hemisphere, so -28.75 shows a different letter and no sign.
                Assert.Equal("K 41° 30' 45.0\"", show(ValueKind.Latitude, 41.5125));
                Assert.Equal("B 28° 45' 00.0\"", show(ValueKind.Longitude, -28.75));
                // 0x1200 is 4608 in decimal. The expected "1200" shows that the squawk is printed
                // as its hex digits.
                Assert.Equal("1200", show(ValueKind.Squawk, 0x1200));
                // -60 seconds wraps back past midnight to 23:59:00.
                Assert.Equal("23:59:00", show(ValueKind.TimeOfDay, -60));
                Assert.Equal("—", show(ValueKind.Eta, 0));
                // 3725.9 s is 1 h 2 min 5.9 s, shown as 01:02:05, so the fraction is cut, not
                // rounded. 360001 s, over 100 hours, gives the dash.
                Assert.Equal("01:02:05", show(ValueKind.Duration, 3725.9));
                Assert.Equal("—", show(ValueKind.Duration, 360001));
                Assert.Equal("-03:00", show(ValueKind.Offset, -10800));
                // 2.6 is expected to pick the same label as 2. Surface condition 9 has no label
                // and is printed as the number.
                Assert.Equal("Helikopter türbini", show(ValueKind.EngineType, 2.6));
                Assert.Equal("9", show(ValueKind.SurfaceCondition, 9));
                Assert.Equal("Yağmur", show(ValueKind.PrecipState, 0x0C));
                // -1 counts as set, while 0.4 is read as false.
                Assert.Equal("Açık", show(ValueKind.Switch, -1));
                Assert.Equal("Hayır", show(ValueKind.YesNo, 0.4));
                Assert.Equal("1,234.6", new SimVar { Kind = ValueKind.Number, Decimals = 1, HasValue = true, Value = 1234.56 }.FormattedValue);
                // When Error is set, it is shown instead of any value.
                Assert.Equal("unavailable (NAME_UNRECOGNIZED)",
                    new SimVar { HasValue = true, Error = "unavailable (NAME_UNRECOGNIZED)" }.FormattedValue);
                Assert.Equal("—", new SimVar { Kind = ValueKind.Text, HasValue = true, TextValue = "" }.FormattedValue);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
