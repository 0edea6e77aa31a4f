/*
 * Checks how Credentials stores the device key in the key file under the roaming application-data
 * folder. One test does a full save, load and clear round trip. The other loads a damaged file.
 * Each test ends by calling Credentials.Clear, so this shared file does not carry into later
 * tests.
 */
using System;
using System.IO;
using System.Text;
using fs_tracker_neo.Server;
using Xunit;

namespace fs_tracker_neo.Tests
{
    public class AccountTests
    {
        private static readonly string KeyFile = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "FsTrackerNeo", "device.key");

        [Fact]
        public void SavedKeyLoadsBackEncryptedAndClears()
        {
            Credentials.Save("device-key-123");
            Assert.True(Credentials.HasToken);
            Assert.Equal("device-key-123", Credentials.Load());
            // Reads the raw file bytes to show that the key is not stored as readable UTF-8 text.
            Assert.DoesNotContain("device-key-123", Encoding.UTF8.GetString(File.ReadAllBytes(KeyFile)));

            Credentials.Clear();
            Assert.False(Credentials.HasToken);
            Assert.Null(Credentials.Load());
        }

        [Fact]
        public void DamagedKeyFileLoadsNullButStaysThere()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(KeyFile));
            // Five arbitrary bytes cannot be loaded, yet HasToken stays true, because the file
            // itself is still present.
            File.WriteAllBytes(KeyFile, new byte[] { 1, 2, 3, 4, 5 });
            try
            {
                Assert.Null(Credentials.Load());
                Assert.True(Credentials.HasToken);
            }
            finally
            {
                Credentials.Clear();
            }
        }
    }
}
