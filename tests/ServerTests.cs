using System;
using fs_tracker_neo.Server;
using Xunit;

namespace fs_tracker_neo.Tests
{
    public class ServerTests
    {
        [Fact]
        public void UpdateCheckReportsNewerAndUnsupported()
        {
            using (FlightServerProcess server = new FlightServerProcess("--latest 9.1.0"))
            {
                UpdateStatus status = UpdateChecker.CheckAsync(server.Url).Result;
                Assert.True(status.UpdateAvailable);
                Assert.False(status.Unsupported);
                Assert.Equal(new Version(9, 1, 0), status.Latest);
            }
            using (FlightServerProcess server = new FlightServerProcess("--latest 9.1.0 --min-supported 9.0"))
            {
                Assert.True(UpdateChecker.CheckAsync(server.Url).Result.Unsupported);
            }
        }

        [Fact]
        public void UpdateCheckWithoutOfferOrServerGivesNull()
        {
            string url;
            using (FlightServerProcess server = new FlightServerProcess(""))
            {
                url = server.Url;
                Assert.Null(UpdateChecker.CheckAsync(url).Result);
                Assert.True(server.Printed("-> 200 {}"));
            }
            Assert.Null(UpdateChecker.CheckAsync(url).Result);
        }

        [Fact]
        public void WrongDeviceKeyEndsUnauthorized()
        {
            using (FlightServerProcess server = new FlightServerProcess("--token good-key"))
            using (TelemetrySender sender = new TelemetrySender(server.Url, "wrong-key"))
            {
                sender.Start();
                Assert.True(Wait.Until(() => sender.State == ServerLinkState.Unauthorized));
                Assert.True(server.Printed("\"code\":\"unauthorized\""));
            }
        }
    }
}
