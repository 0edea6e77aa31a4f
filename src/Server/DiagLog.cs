using System;
using System.Globalization;
using System.IO;

namespace fs_tracker_neo.Server
{
    /// <summary>
    /// Tanilama kaydi: %APPDATA%\FsTrackerNeo\diag.log, satir basina bir zaman damgali kayit.
    /// Her is parcacigindan cagrilabilir, asla hata firlatmaz.
    /// </summary>
    internal static class DiagLog
    {
        private static readonly object Lock = new object();

        public static void Write(string line)
        {
            try
            {
                string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "FsTrackerNeo");
                lock (Lock)
                {
                    Directory.CreateDirectory(dir);
                    File.AppendAllText(Path.Combine(dir, "diag.log"),
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + "  " + line + Environment.NewLine);
                }
            }
            catch (Exception) { }
        }
    }
}
