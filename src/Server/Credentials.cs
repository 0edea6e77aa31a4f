/*
 * Keeps one device key per Windows user. Save encodes the key as UTF-8, encrypts it and overwrites
 * the file; Load reverses both steps, and Clear deletes the file. HasToken only checks that the
 * file exists, so it can be true while Load returns null.
 */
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
        static string FilePath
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
            get { try { return File.Exists(FilePath); } catch (Exception) { return false; } }
        }

        public static void Save(string token)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                // No extra entropy is passed, matching Load. CurrentUser scope means only this
                // Windows user can decrypt the key.
                byte[] data = ProtectedData.Protect(Encoding.UTF8.GetBytes(token), null, DataProtectionScope.CurrentUser);
                File.WriteAllBytes(FilePath, data);
            }
            catch (Exception) { }
        }

        /// <summary>Null when there is no key file or it can't be decrypted.</summary>
        public static string Load()
        {
            try
            {
                if (!File.Exists(FilePath)) return null;
                // A file from another user, damaged bytes and read errors all land in the catch
                // and give null.
                byte[] data = ProtectedData.Unprotect(File.ReadAllBytes(FilePath), null, DataProtectionScope.CurrentUser);
                return Encoding.UTF8.GetString(data);
            }
            catch (Exception) { return null; }
        }

        public static void Clear()
        {
            // A missing file is no error for File.Delete; a missing folder throws, and that is
            // swallowed here.
            try { File.Delete(FilePath); }
            catch (Exception) { }
        }
    }
}
