using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Web.Script.Serialization;

namespace fs_tracker_neo.Server
{
    /// <summary>
    /// Version check against GET /v1/client/version.
    ///
    /// ADVISORY, not a gate: every failure mode degrades to "no notice",
    /// never to an error.
    /// </summary>
    internal sealed class UpdateStatus
    {
        public Version Current;       // this client
        public Version Latest;        // server's latest published Windows client
        public bool UpdateAvailable;  // Latest > Current
        public bool Unsupported;      // Current < minSupported
        public string PageUrl;        // where to download
        public string Notes;
    }

    internal static class UpdateChecker
    {
        static readonly JavaScriptSerializer Json = new JavaScriptSerializer();

        public static readonly Version Current = ReadCurrent();

        /// <summary>
        /// Assembly version as MAJOR.MINOR.PATCH.
        /// </summary>
        public static string CurrentDisplay
        {
            get { return Current.ToString(3); }
        }

        static Version ReadCurrent()
        {
            try
            {
                Version v = Assembly.GetExecutingAssembly().GetName().Version;
                return new Version(v.Major, v.Minor, v.Build);
            }
            catch { return new Version(0, 0, 0); }
        }

        /// <summary>Returns null on ANY failure.</summary>
        public static async Task<UpdateStatus> CheckAsync(string baseUrl = null)
        {
            try
            {
                string url = (baseUrl ?? "https://api.skylog.example").TrimEnd('/') + "/v1/client/version";

                // Make sure TLS 1.2 is enabled.
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;

                string body;
                using (var http = new HttpClient())
                {
                    // A descriptive User-Agent with the client version.
                    http.DefaultRequestHeaders.UserAgent.ParseAdd("FsTracker/" + CurrentDisplay);

                    // Short timeout: this must never hold the UI back.
                    http.Timeout = TimeSpan.FromSeconds(8);
                    var resp = await http.GetAsync(url).ConfigureAwait(false);
                    if (!resp.IsSuccessStatusCode) return null;
                    body = await resp.Content.ReadAsStringAsync().ConfigureAwait(false);
                }

                var root = Json.DeserializeObject(body) as Dictionary<string, object>;
                if (root == null) return null;

                object wObj;
                // A missing "windows" entry means no notice at all, not an error.
                if (!root.TryGetValue("windows", out wObj)) return null;        // key absent -> offering withheld
                var win = wObj as Dictionary<string, object>;
                if (win == null) return null;

                Version latest = ParseVersion(Str(win, "version"));
                if (latest == null) return null;

                // An absent or unparseable minimum leaves Unsupported false.
                Version minSupported = ParseVersion(Str(win, "minSupported"));

                return new UpdateStatus
                {
                    Current = Current,
                    Latest = latest,
                    UpdateAvailable = latest > Current,
                    Unsupported = minSupported != null && Current < minSupported,
                    PageUrl = SafePageUrl(Str(win, "pageUrl")),
                    Notes = Str(win, "notes"),
                };
            }
            catch { return null; }
        }

        /// <summary>
        /// Never trust the server's pageUrl blindly: only an https link on the
        /// project's own host is kept, anything else falls back to the
        /// download page.
        /// </summary>
        static string SafePageUrl(string value)
        {
            const string DefaultUrl = "https://skylog.example/download-windows-client/";
            if (string.IsNullOrEmpty(value)) return DefaultUrl;

            Uri u;
            if (!Uri.TryCreate(value, UriKind.Absolute, out u)) return DefaultUrl;
            if (u.Scheme != Uri.UriSchemeHttps) return DefaultUrl;

            string host = u.Host;
            // The leading dot in the suffix check rejects hosts such as "evilskylog.example" while
            // accepting subdomains.
            bool trustedHost =
                host.Equals("skylog.example", StringComparison.OrdinalIgnoreCase) ||
                host.EndsWith(".skylog.example", StringComparison.OrdinalIgnoreCase);
            if (!trustedHost) return DefaultUrl;

            return u.AbsoluteUri;
        }

        static string Str(Dictionary<string, object> d, string key)
        {
            object v;
            if (!d.TryGetValue(key, out v)) return null;
            return v as string;
        }

        /// <summary>
        /// Version.TryParse accepts two-segment values too, returning
        /// Build = -1, which is normalised to 0 here so a 3-segment and
        /// 2-segment value compare sanely.
        /// </summary>
        static Version ParseVersion(string s)
        {
            if (string.IsNullOrEmpty(s)) return null;
            Version v;
            if (!Version.TryParse(s, out v)) return null;
            // Two-segment input like "2.1" becomes 2.1.0, so it compares equal to "2.1.0" instead
            // of lower.
            return new Version(v.Major, Math.Max(v.Minor, 0), Math.Max(v.Build, 0));
        }
    }

    /// <summary>
    /// Remembers the version whose update notice was dismissed.
    ///
    /// The file is written ONLY when a value is set; merely reading it
    /// never creates anything on disk.  Stored as plain UTF-8 text.
    /// </summary>
    internal static class UpdatePrefs
    {
        static string FilePath
        {
            get
            {
                return Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    "FsTrackerNeo", "update.txt");
            }
        }

        /// <summary>Version the user has already been notified about. Null if none.</summary>
        public static string NotifiedVersion
        {
            get
            {
                try
                {
                    if (!File.Exists(FilePath)) return null;
                    string s = File.ReadAllText(FilePath, Encoding.UTF8).Trim();
                    // A file holding only whitespace counts as no dismissal.
                    return s.Length > 0 ? s : null;
                }
                catch (Exception) { return null; }
            }
            set
            {
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                    // A null value writes an empty file, which the getter reads back as null.
                    File.WriteAllText(FilePath, value ?? string.Empty, Encoding.UTF8);
                }
                catch (Exception) { /* persisting the dismissal is optional */ }
            }
        }
    }
}
