/*
 * Builds the list of aircraft installed in each simulator it can find, using only what is on disk.
 * Scan locates each simulator through its UserCfg.opt and walks the package folders for
 * aircraft.cfg files. Each file becomes a CfgRecord, and records linked by base_container chains
 * are merged into one InstalledAircraft that carries a livery count. Packages listed only in
 * Content.xml are then added for ids not already found on disk. Each entry finally gets the newest
 * navigation cycle found for its package, or else the simulator's base nav data. IOException and
 * UnauthorizedAccessException mostly make a step yield nothing rather than abort the scan.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace fs_tracker_neo
{
    /// <summary>
    /// Simülatördeki kurulu uçakları TAHMİN ETMEDEN okur. MSFS paketleri
    /// ".../Packages/Community/&lt;paket&gt;/SimObjects/Airplanes/&lt;klasör&gt;/aircraft.cfg"
    /// düzeninde tutar; ad, aircraft.cfg'deki icao_manufacturer / icao_model alanlarından,
    /// yoksa title alanından gelir. Yerelleştirme anahtarları ("TT:...", "$$:...") ad sayılmaz.
    /// </summary>
    internal static class InstalledAircraftScanner
    {
        /// <param name="note">tarayıcının ne gördüğünü özetleyen tek satır, arayüze verilir.</param>
        /// <returns>Hiçbir simülatör bulunamadıysa boş liste — uydurulmuş satır eklenmez.</returns>
        public static List<InstalledAircraft> Scan(out string note)
        {
            var all = new List<InstalledAircraft>();
            var summary = new List<string>();

            var sims = FindSims();
            // With no simulator root, note gets a fixed message and the still-empty list is
            // returned. A caller can always rely on note being set.
            if (sims.Count == 0)
            {
                note = "Kurulu simülatör bulunamadı.";
                return all;
            }
            foreach (var sim in sims)
            {
                var records = new List<CfgRecord>();
                // Records are collected per simulator, so base_container grouping and name
                // disambiguation never cross simulators.
                foreach (var pkg in EnumeratePackages(sim.Packages)) ReadPackage(pkg, records);
                var found = Group(records, sim.Name);
                // The count is taken before AddFromContentXml appends to found, so it covers only
                // entries read from aircraft.cfg files.
                int local = found.Count;
                // Base package ids of the entries read from disk. AddFromContentXml uses them to
                // skip listed packages that the file scan already produced.
                var localIds = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (var e in found) if (e.Package != null) localIds.Add(e.Package);
                // Appends streamed entries to found and returns how many it added. That count
                // drives the three summary wordings below.
                int fromCloud = AddFromContentXml(sim, localIds, found);
                // Runs after the Content.xml step, so streamed entries are also matched to nav
                // data by their package id.
                AttachNavData(sim, found);
                all.AddRange(found);
                if (local == 0 && fromCloud == 0)
                    summary.Add(sim.Name + ": uçak bulunamadı");
                else if (fromCloud > 0)
                    summary.Add(sim.Name + ": " + local + " uçak dosyalardan, " + fromCloud
                        + " uçak paket listesinden (içerik buluttan akıyor, adlar paket kimliğinden türetildi)");
                else
                    summary.Add(sim.Name + ": " + local + " uçak");
            }
            // The merged list is ordered by simulator name (ordinal, ignoring case) and then by
            // aircraft name in the current culture, ignoring case.
            all.Sort(delegate(InstalledAircraft a, InstalledAircraft b)
            {
                int c = string.Compare(a.Sim, b.Sim, StringComparison.OrdinalIgnoreCase);
                return c != 0 ? c : string.Compare(a.Name, b.Name, StringComparison.CurrentCultureIgnoreCase);
            });
            // Each simulator's summary is joined into a single line. With one simulator, no
            // separator appears.
            note = string.Join(" · ", summary.ToArray());
            return all;
        }

        // -------------------------------------------------------------------
        // Simülatörleri bulma
        // -------------------------------------------------------------------

        private static List<SimRoot> FindSims()
        {
            // Candidates are probed in a fixed order, and each simulator is added at most once.
            // The result therefore holds zero, one or two roots.
            var found = new List<SimRoot>();
            string local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string roaming = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // UWP paketi: Packages\<aile>_<kimlik>\LocalCache\UserCfg.opt
            AddSim(found, "MSFS 2020", new[]
            {
                Path.Combine(local, @"Packages\Microsoft.FlightSimulator_8wekyb3d8bbwe\LocalCache"),
                Path.Combine(roaming, @"Microsoft Flight Simulator"),
            });
            AddSim(found, "MSFS 2024", new[]
            {
                Path.Combine(local, @"Packages\Microsoft.Limitless_8wekyb3d8bbwe\LocalCache"),
                Path.Combine(roaming, @"Microsoft Flight Simulator 2024"),
            });
            return found;
        }

        /// <summary>
        /// The first candidate directory that has a UserCfg.opt and a usable packages folder wins,
        /// and the method returns right away. Later candidates are ignored even if they would also
        /// match.
        /// </summary>
        private static void AddSim(List<SimRoot> sims, string name, string[] localCacheDirs)
        {
            foreach (string cache in localCacheDirs)
            {
                string cfg = Path.Combine(cache, "UserCfg.opt");
                if (!SafeFileExists(cfg)) continue;

                // The InstalledPackagesPath from UserCfg.opt is preferred. If it is missing or
                // does not exist, a Packages folder inside the cache directory is tried, and then
                // the candidate is skipped.
                string packages = ReadInstalledPackagesPath(cfg);
                if (packages == null || !SafeDirExists(packages))
                {
                    packages = Path.Combine(cache, "Packages");
                    if (!SafeDirExists(packages)) continue;
                }

                string localState = null;
                // LocalState is looked for as a sibling of the cache directory. It stays null when
                // absent, and WorkRoots then yields nothing for this simulator.
                string state = Path.GetDirectoryName(cache);
                if (state != null)
                {
                    string candidate = Path.Combine(state, "LocalState");
                    if (SafeDirExists(candidate)) localState = candidate;
                }
                sims.Add(new SimRoot { Name = name, Packages = packages, LocalCache = cache, LocalState = localState });
                return;
            }
        }

        private static string ReadInstalledPackagesPath(string userCfg)
        {
            try
            {
                // Multiline mode lets the anchored pattern find the InstalledPackagesPath line
                // anywhere in the file. Only the first quoted value is used, trimmed.
                Match m = PackagesPathLine.Match(File.ReadAllText(userCfg));
                return m.Success ? m.Groups["p"].Value.Trim() : null;
            }
            // Sadece bu iki hata kategorisi beklenen "yok/erişilemedi" durumu. Bunun dışındaki
            // türler gerçek hata ve olduğu gibi üst yığına akmalı.
            catch (IOException) { return null; }
            catch (UnauthorizedAccessException) { return null; }
        }

        // -------------------------------------------------------------------
        // Paketler ve aircraft.cfg
        // -------------------------------------------------------------------

        // Paket, kökün altındaki grubun (Community, Official\...) doğrudan altında ya da
        // bir seviye daha derinde olabilir: SimObjects çocuğu olmayan dizinin alt dizinlerine
        // bir kez inilir.
        private static IEnumerable<string> EnumeratePackages(string root)
        {
            foreach (string group in SafeDirs(root))
            {
                // StreamedPackages* dizinleri taranmaz.
                if (Path.GetFileName(group).StartsWith("StreamedPackages", StringComparison.OrdinalIgnoreCase)) continue;
                foreach (string pkg in SafeDirs(group))
                {
                    // A folder with a direct SimObjects child is a package and is yielded as is.
                    // The inner loop is skipped for it.
                    if (SafeDirExists(Path.Combine(pkg, "SimObjects")))
                    {
                        yield return pkg;
                        continue;
                    }
                    // Otherwise the folder is treated as a container, and only those of its
                    // children that have SimObjects are yielded. Deeper nesting is not searched.
                    foreach (string child in SafeDirs(pkg))
                        if (SafeDirExists(Path.Combine(child, "SimObjects"))) yield return child;
                }
            }
        }

        private static void ReadPackage(string packageDir, List<CfgRecord> into)
        {
            // Only SimObjects\Airplanes is read. Packages without it contribute no records.
            string airplanes = Path.Combine(Path.Combine(packageDir, "SimObjects"), "Airplanes");
            if (!SafeDirExists(airplanes)) return;
            // The package id is the folder name as on disk. Prefixes and livery suffixes are
            // removed later by BaseId.
            string packageId = Path.GetFileName(packageDir);
            // Set by a case-insensitive search for a separator followed by "Community" anywhere in
            // the package path.
            bool community = packageDir.IndexOf(Path.DirectorySeparatorChar + "Community", StringComparison.OrdinalIgnoreCase) >= 0;
            // Bazı paketler livery'leri alt dizinlere koyar; AllDirectories tek geçişle alır.
            string[] files;
            try { files = Directory.GetFiles(airplanes, "aircraft.cfg", SearchOption.AllDirectories); }
            // Sadece bu iki hata kategorisi beklenen "yok/erişilemedi" durumu. Bunun dışındaki
            // türler gerçek hata ve olduğu gibi üst yığına akmalı.
            catch (IOException) { return; }
            catch (UnauthorizedAccessException) { return; }
            foreach (string file in files)
            {
                // ReadCfg returns null for unreadable files, files without a title and files whose
                // name resolves only to localization keys. Those add nothing.
                CfgRecord rec = ReadCfg(file, airplanes, packageId, community);
                if (rec != null) into.Add(rec);
            }
        }

        /// <summary>
        /// Aynı uçağın livery'leri tek kayıt olsun diye klasörleri base_container üzerinden
        /// birleştirir. icao_manufacturer/icao_model alanından gelen ad, title'dan gelen ada
        /// tercih edilir.
        /// </summary>
        private static List<InstalledAircraft> Group(List<CfgRecord> records, string sim)
        {
            // Klasör → üst klasör haritası; zincir birden fazla seviye sürebilir.
            var parent = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // Only the first base_container seen for a folder is kept. Self-references are dropped
            // so Resolve cannot stall on them.
            foreach (CfgRecord r in records)
            {
                if (r.Parent == null || r.Folder == null) continue;
                if (r.Parent.Equals(r.Folder, StringComparison.OrdinalIgnoreCase)) continue;
                if (!parent.ContainsKey(r.Folder)) parent[r.Folder] = r.Parent;
            }

            var byFolder = new Dictionary<string, InstalledAircraft>(StringComparer.OrdinalIgnoreCase);
            var list = new List<InstalledAircraft>();
            foreach (CfgRecord r in records)
            {
                // Each record is keyed by the top of its base_container chain. For example, a
                // folder "jet_red" whose base_container ends in "jet" gets the key "jet", even if
                // no record exists for "jet" itself.
                string key = Resolve(r.Folder, parent);
                InstalledAircraft existing;
                // The first record reaching a key creates the entry, so the entry's Name, Package
                // and Source come from whichever cfg file was read first.
                if (!byFolder.TryGetValue(key, out existing))
                {
                    existing = new InstalledAircraft
                    {
                        Name = r.Name, NameFromIcao = r.NameFromIcao, Icao = r.Icao ?? "", Publisher = r.Publisher ?? "",
                        Sim = sim, Source = r.Community ? "Community" : "Resmî",
                        Package = BaseId(r.PackageId), Folder = key,
                    };
                    byFolder[key] = existing;
                    list.Add(existing);
                }
                else if (r.NameFromIcao && !existing.NameFromIcao)
                {
                    // A later record with an ICAO-based name replaces a title-based name, along
                    // with its package id, its source and its publisher when that publisher is
                    // non-empty. Once an entry has an ICAO name, it is never replaced.
                    existing.Name = r.Name; existing.NameFromIcao = true;
                    existing.Package = BaseId(r.PackageId);
                    existing.Source = r.Community ? "Community" : "Resmî";
                    if (!string.IsNullOrEmpty(r.Publisher)) existing.Publisher = r.Publisher;
                }
                // The designator and publisher are filled from any later record only while they
                // are still empty. Earlier values are never overwritten.
                if (existing.Icao.Length == 0 && r.Icao != null) existing.Icao = r.Icao;
                if (existing.Publisher.Length == 0 && r.Publisher != null) existing.Publisher = r.Publisher;
                // Each title= line counts as one livery, so the sum covers every aircraft.cfg
                // merged into the entry.
                existing.Liveries += r.Titles;
            }
            // Runs on this simulator's file-based entries only, since the Content.xml entries are
            // appended afterwards.
            Disambiguate(list);
            return list;
        }

        // Aynı adı taşıyan kayıtlara, klasör adlarının ortak olmayan parçalarından ayırt edici eklenir.
        private static void Disambiguate(List<InstalledAircraft> entries)
        {
            // Groups by display name, comparing in the current culture and ignoring case. "Jet"
            // and "JET" therefore count as the same name.
            var byName = new Dictionary<string, List<InstalledAircraft>>(StringComparer.CurrentCultureIgnoreCase);
            foreach (InstalledAircraft e in entries)
            {
                List<InstalledAircraft> group;
                if (!byName.TryGetValue(e.Name, out group)) byName[e.Name] = group = new List<InstalledAircraft>();
                group.Add(e);
            }
            foreach (KeyValuePair<string, List<InstalledAircraft>> kv in byName)
            {
                List<InstalledAircraft> group = kv.Value;
                // Unique names are left unchanged.
                if (group.Count < 2) continue;
                var paths = new List<string[]>();
                // Folder names are split into tokens on underscore, hyphen and space.
                foreach (InstalledAircraft e in group) paths.Add((e.Folder ?? "").Split(new[] { '_', '-', ' ' }, StringSplitOptions.RemoveEmptyEntries));
                // common ends up as the tokens shared by every folder in the group.
                var common = new HashSet<string>(paths[0], StringComparer.OrdinalIgnoreCase);
                for (int i = 1; i < paths.Count; i++) common.IntersectWith(paths[i]);
                for (int i = 0; i < group.Count; i++)
                {
                    var uniq = new List<string>();
                    foreach (string seg in paths[i]) if (!common.Contains(seg)) uniq.Add(seg);
                    // Example: folders "jet_std" and "jet_lr" under the name "Jet" share {jet}.
                    // They become "Jet (std)" and "Jet (lr)". If a folder has no token of its own,
                    // its whole folder name is appended instead.
                    string tag = uniq.Count > 0 ? string.Join(" ", uniq.ToArray()) : group[i].Folder;
                    if (!string.IsNullOrEmpty(tag)) group[i].Name += " (" + tag + ")";
                }
            }
        }

        private static string Resolve(string folder, Dictionary<string, string> parent)
        {
            // A null folder resolves to the empty string. That is a usable dictionary key.
            string key = folder ?? "";
            for (int i = 0; i < 8; i++)                             // sonsuz döngü sigortası
            {
                string p;
                // The walk stops at a folder with no parent entry or one mapped to itself. The
                // capped loop ends cycles such as a→b→a after eight hops at most.
                if (!parent.TryGetValue(key, out p) || p.Equals(key, StringComparison.OrdinalIgnoreCase)) break;
                key = p;
            }
            return key;
        }

        /// <summary>Airplanes dizininden itibaren ilk klasör — alt dizinlerdeki aircraft.cfg'ler aynı uçağa ait.</summary>
        private static string AirplaneFolder(string file, string airplanes)
        {
            // The file path always starts with the airplanes path because it came from
            // Directory.GetFiles on that directory. The cut leaves a path relative to Airplanes.
            string rel = file.Substring(airplanes.Length).TrimStart('\\', '/');
            int cut = rel.IndexOfAny(new[] { '\\', '/' });
            // Example: "jet\livery1\aircraft.cfg" gives "jet". A cfg placed directly in Airplanes
            // has no separator, so the whole relative name is returned.
            return cut > 0 ? rel.Substring(0, cut) : rel;
        }

        private static CfgRecord ReadCfg(string file, string airplanes, string packageId, bool community)
        {
            string manufacturer = null, model = null, typeDesignator = null, createdBy = null, title = null;
            string parent = null;
            int titles = 0;
            try
            {
                // The file is read line by line as UTF-8. Later keys overwrite earlier ones,
                // except title, which keeps the first usable value.
                foreach (string raw in File.ReadLines(file, Encoding.UTF8))
                {
                    // StripComment cuts at the first ';' and trims. Blank and comment-only lines
                    // are skipped.
                    string line = StripComment(raw);
                    if (line.Length == 0) continue;
                    int eq = line.IndexOf('=');
                    // A line needs a non-empty key before '='. Section headers and stray text fall
                    // through here.
                    if (eq <= 0) continue;
                    string key = line.Substring(0, eq).Trim();
                    // Surrounding quotes are removed after trimming. An empty value is ignored, so
                    // it cannot clear a value read earlier.
                    string value = Unquote(line.Substring(eq + 1).Trim());
                    if (value.Length == 0) continue;
                    // Pretty returns null for localization keys. Such a key leaves manufacturer or
                    // model null. For title, the counter still advances and a later title line may
                    // supply the name.
                    if (key.Equals("icao_manufacturer", StringComparison.OrdinalIgnoreCase)) manufacturer = Pretty(value);
                    else if (key.Equals("icao_model", StringComparison.OrdinalIgnoreCase)) model = Pretty(value);
                    else if (key.Equals("icao_type_designator", StringComparison.OrdinalIgnoreCase)) typeDesignator = value;
                    else if (key.Equals("ui_createdby", StringComparison.OrdinalIgnoreCase)) createdBy = Pretty(value);
                    else if (key.Equals("base_container", StringComparison.OrdinalIgnoreCase)) parent = LastSegment(value);
                    else if (key.Equals("title", StringComparison.OrdinalIgnoreCase)) { titles++; if (title == null) title = Pretty(value); }
                }
            }
            // Sadece bu iki hata kategorisi beklenen "yok/erişilemedi" durumu. Bunun dışındaki
            // türler gerçek hata ve olduğu gibi üst yığına akmalı.
            catch (IOException) { return null; }
            catch (UnauthorizedAccessException) { return null; }
            if (titles == 0) return null;                           // başlıksız cfg uçak değil, aircraft_config kırpıntısı
            string name = BuildName(manufacturer, model, title);
            if (name == null) return null;                          // belirsiz işaretçi (TT:/$$:), atla
            // NameFromIcao is true only when icao_model gave a usable value. The publisher falls
            // back to the part of the package id before "-aircraft-".
            return new CfgRecord
            {
                Folder = AirplaneFolder(file, airplanes), Parent = parent, Name = name,
                NameFromIcao = model != null, Icao = typeDesignator,
                Publisher = createdBy ?? PublisherFromId(packageId), PackageId = packageId, Community = community,
                Titles = titles,
            };
        }

        /// <summary>
        /// base_container yol gibi yazılır: "..\..\Aircraft_A32x". Ebeveyn KLASÖRÜ bu yolun
        /// "." ve ".." olmayan son parçasıdır.
        /// </summary>
        private static string LastSegment(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            // Segments are scanned from the end, and empty, "." and ".." parts are skipped. For
            // example, "..\base\" gives "base".
            string[] parts = path.Split('\\', '/');
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                string seg = parts[i].Trim();
                if (seg.Length > 0 && seg != "." && seg != "..") return seg;
            }
            return null;
        }

        private static string BuildName(string manufacturer, string model, string title)
        {
            // A manufacturer without a model is not used. In that case the name comes from the
            // title alone.
            if (manufacturer != null && model != null) return manufacturer + " " + model;
            if (model != null) return model;
            return title;
        }

        // -------------------------------------------------------------------
        // Content.xml — buluttan akan paketler diskte SimObjects olarak görünmez;
        // simülatörün paket listesinden okunur.
        // -------------------------------------------------------------------

        private static int AddFromContentXml(SimRoot sim, HashSet<string> localIds, List<InstalledAircraft> into)
        {
            // With no Content.xml under the cache directory, no streamed entries are added and 0
            // is reported.
            string path = FindContentXml(sim.LocalCache);
            if (path == null) return 0;
            string xml;
            try { xml = File.ReadAllText(path); }
            // Sadece bu iki hata kategorisi beklenen "yok/erişilemedi" durumu. Bunun dışındaki
            // türler gerçek hata ve olduğu gibi üst yığına akmalı.
            catch (IOException) { return 0; }
            catch (UnauthorizedAccessException) { return 0; }

            // Aynı paketin hem kendisi hem de livery'leri Content.xml'de geçiyor; livery'ler
            // uçak bilgisi değil kaplama, sayı olarak ekleniyor.
            var packageById = new Dictionary<string, InstalledAircraft>(StringComparer.OrdinalIgnoreCase);
            // Livery counts per base id are collected separately because a livery package may
            // appear before its aircraft package.
            var liveries = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            foreach (Match m in PackageTag.Matches(xml))
            {
                string pkg = m.Groups["n"].Value;
                string baseId = BaseId(pkg);
                // Example: "communityfs24-xyz-aircraft-jet-200-liveries" has the base id
                // "xyz-aircraft-jet-200". It is skipped when the disk scan already produced that
                // id.
                if (localIds.Contains(baseId)) continue;            // yerel taramada zaten var
                string publisher, model;
                // Ids without a publisher before "-aircraft-" and excluded base ids are not
                // aircraft and are dropped.
                if (!SplitAircraftId(baseId, out publisher, out model)) continue;
                // IsLivery checks the raw id, because BaseId has already cut the livery suffix
                // from baseId.
                if (IsLivery(pkg))
                {
                    int n;
                    liveries.TryGetValue(baseId, out n);
                    liveries[baseId] = n + 1;
                    continue;
                }
                // The base package counts as one livery. For "xyz-aircraft-jet-200", the name is
                // "Jet 200" and the publisher is "XYZ", as Pretty formats them.
                if (!packageById.ContainsKey(baseId))
                    packageById[baseId] = new InstalledAircraft
                    {
                        Name = Pretty(model.Replace('-', ' ')), Icao = "",
                        Publisher = Pretty(publisher), Sim = sim.Name, Source = "Akış",
                        Liveries = 1, Package = baseId,
                    };
            }
            // Livery counts are added only to ids that have a base package entry. Livery packages
            // whose aircraft is not listed add nothing.
            foreach (KeyValuePair<string, int> kv in liveries)
            {
                InstalledAircraft e;
                if (packageById.TryGetValue(kv.Key, out e)) e.Liveries += kv.Value;
            }
            into.AddRange(packageById.Values);
            // The count covers only new streamed aircraft, not livery packages.
            return packageById.Count;
        }

        private static string FindContentXml(string localCache)
        {
            // Content.xml directly in the cache directory wins. Otherwise the first one found one
            // directory level down is used, in the order GetDirectories returns.
            string top = Path.Combine(localCache, "Content.xml");
            if (SafeFileExists(top)) return top;
            foreach (string dir in SafeDirs(localCache))
            {
                string candidate = Path.Combine(dir, "Content.xml");
                if (SafeFileExists(candidate)) return candidate;
            }
            return null;
        }

        // -------------------------------------------------------------------
        // Navigasyon verisi (AIRAC) — "temel dosyası güncel mi" sorusu
        // -------------------------------------------------------------------

        /// <summary>
        /// Her uçağa navigasyon döngüsünü bağlar: LocalState altındaki Navigraph güncellemesi
        /// ya da paketle gelen veri (en yeni döngü kazanır); ikisi de yoksa simülatörün
        /// navigraph*-base paketindeki temel veri.
        /// </summary>
        private static void AttachNavData(SimRoot sim, List<InstalledAircraft> entries)
        {
            // Rebuilt from entries, so it also holds the package ids of streamed entries added
            // from Content.xml.
            var localIds = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (InstalledAircraft e in entries) if (e.Package != null) localIds.Add(e.Package);

            var byPackage = new Dictionary<string, NavCycle>(StringComparer.OrdinalIgnoreCase);
            // Stays null when no base nav package exists or none has a readable cycle. Entries
            // without their own cycle then get a null Nav.
            NavCycle basePackage = null;
            // Downloaded updates are read first. Because IsNewer needs a strictly higher cycle, a
            // packaged cycle with the same number does not replace them.
            foreach (string root in WorkRoots(sim))
            {
                foreach (string pkg in SafeDirs(root))
                {
                    string id = BaseId(Path.GetFileName(pkg));
                    if (!localIds.Contains(id)) continue;
                    // Only work\NavigationData is read directly, with no deeper search.
                    NavCycle c = ReadCycleFrom(Path.Combine(Path.Combine(pkg, "work"), "NavigationData"), "Navigraph güncellemesi");
                    if (IsNewer(c, Get(byPackage, id))) byPackage[id] = c;
                }
            }
            foreach (string pkg in EnumeratePackagesForNav(sim.Packages))
            {
                string id = BaseId(Path.GetFileName(pkg));
                // Base nav packages are kept apart from aircraft packages, and only the newest of
                // them is kept.
                if (IsNavBasePackage(id))
                {
                    NavCycle c = FindCycle(pkg, "simülatörün temel verisi");
                    if (IsNewer(c, basePackage)) basePackage = c;
                }
                else if (localIds.Contains(id))
                {
                    // Aircraft packages are searched up to three levels deep by FindCycle.
                    NavCycle c = FindCycle(pkg, "paketle gelen");
                    if (IsNewer(c, Get(byPackage, id))) byPackage[id] = c;
                }
            }
            foreach (InstalledAircraft e in entries)
            {
                NavCycle own = e.Package == null ? null : Get(byPackage, e.Package);
                // An entry's own cycle wins even when the base package has a newer one.
                e.Nav = own ?? basePackage;
            }
        }

        private static NavCycle Get(Dictionary<string, NavCycle> map, string key)
        {
            NavCycle c;
            return map.TryGetValue(key, out c) ? c : null;
        }

        private static bool IsNewer(NavCycle candidate, NavCycle current)
        {
            if (candidate == null) return false;
            if (current == null) return true;
            // Cycles compare as integers. A cycle that does not parse counts as 0, so it never
            // replaces an existing value.
            return CycleNumber(candidate.Cycle) > CycleNumber(current.Cycle);
        }

        private static int CycleNumber(string cycle)
        {
            int n;
            return int.TryParse(cycle, NumberStyles.Integer, CultureInfo.InvariantCulture, out n) ? n : 0;
        }

        private static bool IsNavBasePackage(string id)
        {
            // Requires both the prefix and the "-base" suffix, compared ignoring case.
            return id.StartsWith("navigraph", StringComparison.OrdinalIgnoreCase)
                && id.EndsWith("-base", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Navigraph indirmelerinin durduğu dizinler: LocalState\packages ve WASM\MSFS2024.</summary>
        private static IEnumerable<string> WorkRoots(SimRoot sim)
        {
            // Without a LocalState directory, this sequence is empty.
            if (sim.LocalState == null) yield break;
            string packages = Path.Combine(sim.LocalState, "packages");
            if (SafeDirExists(packages)) yield return packages;
            string wasm = Path.Combine(Path.Combine(sim.LocalState, "WASM"), "MSFS2024");
            if (SafeDirExists(wasm)) yield return wasm;
        }

        /// <summary>Nav verisi taramasında da grup/paket ayrımı gerekiyor, EnumeratePackages'ın benzeri.</summary>
        private static IEnumerable<string> EnumeratePackagesForNav(string root)
        {
            foreach (string group in SafeDirs(root))
            {
                if (Path.GetFileName(group).StartsWith("StreamedPackages", StringComparison.OrdinalIgnoreCase)) continue;
                foreach (string pkg in SafeDirs(group))
                {
                    // Every group child is yielded, including folders without SimObjects, so
                    // nav-only packages are seen.
                    yield return pkg;
                    // Folders with SimObjects or ContentInfo are final packages. For other
                    // folders, their direct children are also yielded, so a container and its
                    // contents both appear.
                    if (SafeDirExists(Path.Combine(pkg, "SimObjects"))
                        || SafeDirExists(Path.Combine(pkg, "ContentInfo"))) continue;
                    foreach (string child in SafeDirs(pkg)) yield return child;
                }
            }
        }

        // Döngü dosyası paketin içinde en çok üç seviye derinde aranır; SimObjects dizinine inilmez.
        private static NavCycle FindCycle(string dir, string origin)
        {
            return FindCycle(dir, origin, 0);
        }

        private static NavCycle FindCycle(string dir, string origin, int depth)
        {
            // The current directory is checked before its children, and the first hit in directory
            // order is returned. The search stops at the first find, not the newest one.
            NavCycle own = ReadCycleFrom(dir, origin);
            if (own != null) return own;
            // Depth 0 is the package folder itself, so cycle files are found down to three levels
            // below it.
            if (depth >= 3) return null;
            foreach (string child in SafeDirs(dir))
            {
                if (Path.GetFileName(child).Equals("SimObjects", StringComparison.OrdinalIgnoreCase)) continue;
                NavCycle found = FindCycle(child, origin, depth + 1);
                if (found != null) return found;
            }
            return null;
        }

        private static NavCycle ReadCycleFrom(string dir, string origin)
        {
            if (!SafeDirExists(dir)) return null;
            // cycle.json takes precedence. cycle_info.txt is read only when cycle.json is missing,
            // unreadable or has no cycle key.
            NavCycle json = ReadCycleJson(Path.Combine(dir, "cycle.json"), origin);
            if (json != null) return json;
            return ReadCycleInfo(Path.Combine(dir, "cycle_info.txt"), origin);
        }

        /// <summary>
        /// cycle.json: { "cycle": "2610", "revision": 0, "validityPeriod": "2026-05-07/2026-06-04",
        /// "name": "Navigraph" } ya da validityPeriod yerine "StartDate"/"EndDate" (yyyyMMdd).
        /// </summary>
        private static NavCycle ReadCycleJson(string file, string origin)
        {
            string text = ReadTextSafe(file);
            if (text == null) return null;
            // Both spellings of the key are tried. A file without a cycle value is treated as no
            // nav data at all.
            string cycle = JsonValue(text, "cycle") ?? JsonValue(text, "Cycle");
            if (cycle == null) return null;
            var c = new NavCycle
            {
                Cycle = cycle, Revision = JsonValue(text, "revision") ?? JsonValue(text, "Revision"),
                Provider = JsonValue(text, "name") ?? JsonValue(text, "Manufacturer_Long"), Origin = origin,
            };
            string validity = JsonValue(text, "validityPeriod");
            if (validity != null)
            {
                string[] parts = validity.Split('/');
                // A validityPeriod that does not split into exactly two parts leaves both dates
                // null. Either date is null if its own format check fails.
                if (parts.Length == 2) { c.ValidFrom = ParseDate(parts[0], "yyyy-MM-dd"); c.ValidTo = ParseDate(parts[1], "yyyy-MM-dd"); }
            }
            else
            {
                // Used only when validityPeriod is absent. Missing keys give null dates through
                // ParseDate.
                c.ValidFrom = ParseDate(JsonValue(text, "StartDate"), "yyyyMMdd");
                c.ValidTo = ParseDate(JsonValue(text, "EndDate"), "yyyyMMdd");
            }
            return c;
        }

        private static NavCycle ReadCycleInfo(string file, string origin)
        {
            string text = ReadTextSafe(file);
            if (text == null) return null;
            // Only the AIRAC cycle line is required. Version and validity lines are optional, and
            // the provider is fixed.
            Match cycle = CycleLine.Match(text);
            if (!cycle.Success) return null;
            var c = new NavCycle { Cycle = cycle.Groups["c"].Value, Origin = origin, Provider = "Navigraph" };
            Match version = VersionLine.Match(text);
            if (version.Success) c.Revision = version.Groups["v"].Value;
            Match valid = ValidLine.Match(text);
            if (valid.Success)
            {
                // Month abbreviations are parsed with the invariant culture.
                c.ValidFrom = ParseDate(valid.Groups["a"].Value, "dd/MMM/yyyy");
                c.ValidTo = ParseDate(valid.Groups["b"].Value, "dd/MMM/yyyy");
            }
            return c;
        }

        private static DateTime? ParseDate(string value, string format)
        {
            if (string.IsNullOrEmpty(value)) return null;
            DateTime d;
            // Exact-format parsing. Any mismatch gives null rather than an exception.
            return DateTime.TryParseExact(value.Trim(), format, CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d : (DateTime?)null;
        }

        private static string JsonValue(string text, string key)
        {
            // The pattern finds the first occurrence of the key anywhere in the text and takes
            // quoted or bare values up to a quote, comma, brace or line break. For example,
            // "cycle": 1234 gives "1234".
            Match m = Regex.Match(text, "\"" + Regex.Escape(key) + "\"\\s*:\\s*\"?(?<v>[^\",}\\r\\n]+)\"?");
            return m.Success ? m.Groups["v"].Value.Trim() : null;
        }

        private static string ReadTextSafe(string file)
        {
            try { return File.Exists(file) ? File.ReadAllText(file) : null; }
            // Sadece bu iki hata kategorisi beklenen "yok/erişilemedi" durumu. Bunun dışındaki
            // türler gerçek hata ve olduğu gibi üst yığına akmalı.
            catch (IOException) { return null; }
            catch (UnauthorizedAccessException) { return null; }
        }

        // -------------------------------------------------------------------
        // Paket kimlikleri
        // -------------------------------------------------------------------

        /// <summary>Paket kimliğinden bilinen ön eki ve "-liveries"/"-livery" ile başlayan eki atar.</summary>
        private static string BaseId(string id)
        {
            if (string.IsNullOrEmpty(id)) return "";
            // Only the first matching prefix is removed. The order of Prefixes makes longer forms
            // such as "communityfs20-" win over "community-".
            foreach (string prefix in Prefixes)
            {
                if (id.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                {
                    id = id.Substring(prefix.Length);
                    break;
                }
            }
            // Everything from the livery suffix onward is dropped. A suffix at position 0 is not
            // cut.
            int cut = LiveryAt(id);
            if (cut > 0) id = id.Substring(0, cut);
            return id;
        }

        private static bool IsLivery(string id)
        {
            return LiveryAt(id) > 0;
        }

        private static int LiveryAt(string id)
        {
            // "-liveries" is looked for first. The result can be -1 or 0, and callers treat only
            // positive values as a livery suffix.
            int at = id.IndexOf("-liveries", StringComparison.OrdinalIgnoreCase);
            return at > 0 ? at : id.IndexOf("-livery", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// "&lt;yayıncı&gt;-aircraft-&lt;model&gt;" biçimli kimliği ayırır. Temel paketler (fs, fs-base,
        /// "-base" ve "-efb-app" ile bitenler) ile "common"/"icao" modelleri uçak sayılmaz.
        /// </summary>
        private static bool SplitAircraftId(string baseId, out string publisher, out string model)
        {
            publisher = null;
            model = null;
            const string marker = "-aircraft-";
            int at = baseId.IndexOf(marker, StringComparison.OrdinalIgnoreCase);
            // The marker must follow a non-empty publisher.
            if (at <= 0) return false;
            publisher = baseId.Substring(0, at);
            model = baseId.Substring(at + marker.Length);
            if (model.Length == 0) return false;
            // Publisher ids of base, core or app packages mean the package is not an aircraft.
            if (publisher.Equals("fs", StringComparison.OrdinalIgnoreCase)
                || publisher.Equals("fs-base", StringComparison.OrdinalIgnoreCase)
                || publisher.EndsWith("-base", StringComparison.OrdinalIgnoreCase)
                || publisher.EndsWith("-efb-app", StringComparison.OrdinalIgnoreCase)) return false;
            if (model.Equals("common", StringComparison.OrdinalIgnoreCase)
                || model.Equals("icao", StringComparison.OrdinalIgnoreCase)) return false;
            return true;
        }

        private static string PublisherFromId(string packageId)
        {
            string publisher, model;
            // Returns an empty string when the id does not follow the publisher-aircraft-model
            // form.
            return SplitAircraftId(BaseId(packageId), out publisher, out model) ? Pretty(publisher) : "";
        }

        // -------------------------------------------------------------------
        // Metin yardımcıları
        // -------------------------------------------------------------------

        private static string StripComment(string line)
        {
            // The first ';' anywhere ends the line, even inside a quoted value.
            int semi = line.IndexOf(';');
            if (semi >= 0) line = line.Substring(0, semi);
            return line.Trim();
        }

        private static string Unquote(string s)
        {
            // Quotes are removed only when both ends carry one.
            if (s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"') s = s.Substring(1, s.Length - 2);
            return s.Trim();
        }

        /// <summary>
        /// Yerelleştirme anahtarlarını (TT:, $$:) atar. Büyük harf içermeyen değeri kelimelere
        /// böler; rakamlı ya da sesli harfsiz kelimeler büyük harfe, diğerleri baş harfi büyük yazılır.
        /// </summary>
        private static string Pretty(string s)
        {
            if (s == null) return null;
            s = s.Trim();
            if (s.Length == 0) return null;
            if (s.StartsWith("TT:", StringComparison.OrdinalIgnoreCase)) return null;
            if (s.StartsWith("$$:", StringComparison.Ordinal)) return null;
            // Values that already contain any uppercase letter are returned unchanged apart from
            // trimming.
            foreach (char ch in s) if (char.IsUpper(ch)) return s;
            var sb = new StringBuilder();
            // Example: "xyz jet-200" splits into "xyz", "jet" and "200". The vowel-less "xyz" and
            // the digit word "200" are uppercased, giving "XYZ Jet 200".
            foreach (string word in s.Split(new[] { ' ', '-', '_' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (sb.Length > 0) sb.Append(' ');
                sb.Append(HasDigit(word) || !HasVowel(word)
                    ? word.ToUpperInvariant()
                    : char.ToUpper(word[0], CultureInfo.InvariantCulture) + word.Substring(1));
            }
            return sb.ToString();
        }

        private static bool HasDigit(string s)
        {
            foreach (char ch in s) if (char.IsDigit(ch)) return true;
            return false;
        }

        private static bool HasVowel(string s)
        {
            // Only these lowercase letters count as vowels. 'y' is not one, which is why words
            // like "xyz" are uppercased.
            foreach (char ch in s) if ("aeiouäöüéèáíóú".IndexOf(ch) >= 0) return true;
            return false;
        }

        // -------------------------------------------------------------------
        // Güvenli dosya sistemi erişimi
        // -------------------------------------------------------------------

        private static string[] SafeDirs(string path)
        {
            // Unreadable or missing directories give an empty array, so callers can iterate
            // without checks.
            try { return Directory.GetDirectories(path); }
            catch (IOException) { return new string[0]; }
            catch (UnauthorizedAccessException) { return new string[0]; }
        }

        private static bool SafeDirExists(string path)
        {
            try { return Directory.Exists(path); }
            catch (IOException) { return false; }
        }

        private static bool SafeFileExists(string path)
        {
            try { return File.Exists(path); }
            catch (IOException) { return false; }
        }

        /// <summary>
        /// Matches a line of the form InstalledPackagesPath "path" and captures the quoted path.
        /// </summary>
        private static readonly Regex PackagesPathLine =
            new Regex("^\\s*InstalledPackagesPath\\s+\"(?<p>[^\"]+)\"", RegexOptions.IgnoreCase | RegexOptions.Multiline);
        /// <summary>
        /// Captures the name attribute of each Package element. Only double-quoted values directly
        /// after the tag name match.
        /// </summary>
        private static readonly Regex PackageTag = new Regex("<Package\\s+name=\"(?<n>[^\"]+)\"", RegexOptions.IgnoreCase);
        private static readonly Regex CycleLine = new Regex("AIRAC\\s+cycle\\s*:\\s*(?<c>\\d+)", RegexOptions.IgnoreCase);
        private static readonly Regex VersionLine = new Regex("^\\s*Version\\s*:\\s*(?<v>\\S+)", RegexOptions.IgnoreCase | RegexOptions.Multiline);
        /// <summary>
        /// Captures the from and to date tokens on either side of a hyphen.
        /// </summary>
        private static readonly Regex ValidLine = new Regex("Valid\\s*\\(from/to\\)\\s*:\\s*(?<a>[\\w/]+)\\s*-\\s*(?<b>[\\w/]+)", RegexOptions.IgnoreCase);
        /// <summary>
        /// Package id prefixes stripped by BaseId, tried in this order.
        /// </summary>
        private static readonly string[] Prefixes = { "communityfs20-", "communityfs24-", "community-", "fs20-", "fs24-" };

        /// <summary>
        /// One located simulator. Packages is the package root, LocalCache is the directory holding
        /// UserCfg.opt, and LocalState may be null.
        /// </summary>
        private sealed class SimRoot
        {
            public string Name, Packages, LocalCache, LocalState;
        }

        /// <summary>
        /// One readable aircraft.cfg. Folder is its first folder under Airplanes, Parent is the
        /// last segment of base_container, and Titles is the number of title lines.
        /// </summary>
        private sealed class CfgRecord
        {
            public string Folder, Parent, Name, Icao, Publisher, PackageId;
            public bool NameFromIcao;
            public bool Community;
            public int Titles;
        }
    }
}
