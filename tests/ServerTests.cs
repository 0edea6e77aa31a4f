/*
 * Runs UpdateChecker and TelemetrySender against the FlightServer process started with different
 * options. The cases are a newer offered version, a minimum supported version, no offer at all, a
 * server that is already gone, and a wrong device key.
 */
using System;
using System.Threading.Tasks;
using fs_tracker_neo.Server;
using Xunit;

namespace fs_tracker_neo.Tests
{
    public class ServerTests
    {
        [Fact]
        public async Task UpdateCheckReportsNewerAndUnsupported()
        {
            using (FlightServerProcess server = new FlightServerProcess("--latest 9.1.0"))
            {
                // With latest set to 9.1.0 an update is reported. Adding min-supported 9.0 marks
                // the running version, 1.0.0 per AppTests, as unsupported.
                UpdateStatus status = await UpdateChecker.CheckAsync(server.Url);
                Assert.True(status.UpdateAvailable);
                Assert.False(status.Unsupported);
                Assert.Equal(new Version(9, 1, 0), status.Latest);
            }
            using (FlightServerProcess server = new FlightServerProcess("--latest 9.1.0 --min-supported 9.0"))
            {
                Assert.True((await UpdateChecker.CheckAsync(server.Url)).Unsupported);
            }
        }

        [Fact]
        public async Task UpdateCheckWithoutOfferOrServerGivesNull()
        {
            string url;
            using (FlightServerProcess server = new FlightServerProcess(""))
            {
                url = server.Url;
                Assert.Null(await UpdateChecker.CheckAsync(url));
                // An empty JSON body gives null, and the same url gives null again after the
                // server process has been killed.
                Assert.True(server.Printed("-> 200 {}"));
            }
            Assert.Null(await UpdateChecker.CheckAsync(url));
        }

        [Fact]
        public void WrongDeviceKeyEndsUnauthorized()
        {
            using (FlightServerProcess server = new FlightServerProcess("--token good-key"))
            using (TelemetrySender sender = new TelemetrySender(server.Url, "wrong-key"))
            {
                sender.Start();
                // A wrong key moves the link to Unauthorized, and the server prints the
                // unauthorized code it returned.
                Assert.True(Wait.Until(() => sender.State == ServerLinkState.Unauthorized));
                Assert.True(server.Printed("\"code\":\"unauthorized\""));
            }
        }
    }
}
