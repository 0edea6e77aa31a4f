using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace fs_tracker_neo.Server
{
    /// <summary>
    /// The device key, kept in %APPDATA%\FsTrackerNeo\device.key and encrypted for the current
    /// user (DPAPI). Nothing here throws.
    /// </summary>
    internal static class Credentials
    {
        static string File_
        {
            get
            {
                return Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    "FsTrackerNeo", "device.key");
            }
        }

        public static bool HasToken
        {
            get { try { return File.Exists(File_); } catch (Exception) { return false; } }
        }

        public static void Save(string token)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(File_));
                byte[] data = ProtectedData.Protect(Encoding.UTF8.GetBytes(token), null, DataProtectionScope.CurrentUser);
                File.WriteAllBytes(File_, data);
            }
            catch (Exception) { }
        }

        /// <summary>Null when there is no key file or it can't be decrypted.</summary>
        public static string Load()
        {
            try
            {
                if (!File.Exists(File_)) return null;
                byte[] data = ProtectedData.Unprotect(File.ReadAllBytes(File_), null, DataProtectionScope.CurrentUser);
                return Encoding.UTF8.GetString(data);
            }
            catch (Exception) { return null; }
        }

        public static void Clear()
        {
            try { File.Delete(File_); }
            catch (Exception) { }
        }
    }
}
