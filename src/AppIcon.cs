/*
 * Lazily loads the app icon from the embedded resource whose name ends in FsTracker.ico, at the
 * system large-icon size for windows and the small-icon size for the tray. Each size is cached
 * under one shared lock, and Apply puts the window icon on a form. Any failure is logged through
 * DiagLog and gives null.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using fs_tracker_neo.Server;

namespace fs_tracker_neo
{
    // Gomulu FsTracker.ico kaynagindan pencere ve tepsi boyutlarinda simge sunar;
    // her boyut ilk erisimde bir kez yuklenir.
    internal static class AppIcon
    {
        private static readonly object Lock = new object();
        private static Icon _window;
        private static Icon _tray;
        /// <summary>
        /// A separate flag is needed because null is a valid cached result, so a missing or
        /// unreadable icon is not retried on every access.
        /// </summary>
        private static bool _windowLoaded;
        private static bool _trayLoaded;

        public static Icon Window
        {
            get { lock (Lock) { if (!_windowLoaded) { _window = Load(SystemInformation.IconSize); _windowLoaded = true; } return _window; } }
        }

        public static Icon Tray
        {
            get { lock (Lock) { if (!_trayLoaded) { _tray = Load(SystemInformation.SmallIconSize); _trayLoaded = true; } return _tray; } }
        }

        public static void Apply(Form form)
        {
            if (form == null) return;
            Icon icon = Window;
            // With no icon loaded, the form keeps whatever icon it already had.
            if (icon != null)
                form.Icon = icon;
        }

        private static Icon Load(Size size)
        {
            try
            {
                var asm = Assembly.GetExecutingAssembly();
                // The suffix match ignores case, and if several resources end this way, the first
                // one listed is used.
                string name = asm.GetManifestResourceNames()
                    .FirstOrDefault(n => n.EndsWith("FsTracker.ico", StringComparison.OrdinalIgnoreCase));
                if (name == null)
                {
                    DiagLog.Write("simge: gomulu kaynak bulunamadi");
                    return null;
                }
                using (Stream s = asm.GetManifestResourceStream(name))
                    return s == null ? null : new Icon(s, size);
            }
            catch (Exception ex)
            {
                DiagLog.Write("simge okunamadi: " + ex.Message);
                return null;
            }
        }
    }
}
