/*
 * Turns starting with Windows on or off for the current user, through one Run-key value that
 * launches this executable with --minimized. IsEnabled is true only when the stored command equals
 * the current one, so a moved executable reads as off. Set writes or deletes the value and returns
 * error text instead of throwing.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace fs_tracker_neo
{
    // Windows acilisinda baslatma: kullanicinin Run anahtari.
    internal static class Startup
    {
        private const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
        private const string ValueName = "FsTrackerNeo";

        private static string Command
        {
            // The quotes keep a path with spaces as one argument.
            get { return "\"" + Application.ExecutablePath + "\" --minimized"; }
        }

        public static bool IsEnabled
        {
            get
            {
                try
                {
                    // Opens the key read-only; gives null when the key is absent.
                    using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RunKey))
                    {
                        return key != null && string.Equals(key.GetValue(ValueName) as string, Command, StringComparison.OrdinalIgnoreCase);
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>Returns null on success, else the error text to show.</summary>
        public static string Set(bool enabled)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RunKey))
                {
                    if (enabled)
                    {
                        key.SetValue(ValueName, Command);
                    }
                    else
                    {
                        // false: a value that is already missing is no error.
                        key.DeleteValue(ValueName, false);
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                return "Başlangıç ayarı değiştirilemedi: " + ex.Message;
            }
        }
    }
}
