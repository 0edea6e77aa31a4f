/*
 * Runs SimConnectClient with FSTRACKER_SIM naming a temp file of NAME=value lines, wiring its
 * window callback the way Form1 does. The tests rewrite, append to or delete that file and wait
 * for the client and SimVarCatalog to follow. xUnit builds a new instance for each test, so each
 * test gets a fresh file, window and client, which Dispose tears down.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace fs_tracker_neo.Tests
{
    /// <summary>SimConnectClient against the simulator stand-in, joined to its window as Form1 does.</summary>
    public class SimConnectTests : IDisposable
    {
        private readonly string _file = Path.GetTempFileName();
        private readonly SimConnectWindow _window;
        private readonly SimConnectClient _client;

        public SimConnectTests()
        {
            // A value of "!" is expected to come back as an error on that variable. A line with
            // the input: prefix becomes an input event.
            File.WriteAllText(_file, "TITLE=Test Plane\nPLANE LATITUDE=41.5\nPLANE ALTITUDE=!\ninput:LANDING_LIGHT=1\n");
            Environment.SetEnvironmentVariable("FSTRACKER_SIM", _file);
            // The window's callback needs the client, yet the window must exist first for its
            // Handle. The lambda therefore captures this local, which is assigned on the next
            // line.
            SimConnectClient client = null;
            _window = new SimConnectWindow(() => client.ReceiveMessage());
            _client = client = new SimConnectClient(_window.Handle);
            Assert.True(_client.TryConnect());
            // Connected state, a title value and one input event with a value together confirm
            // that the first data round has arrived.
            Assert.True(Wait.Until(() => _client.IsConnected && SimVarCatalog.Title.HasValue
                && _client.InputEvents.Count == 1 && _client.InputEvents[0].HasValue));
        }

        public void Dispose()
        {
            _client.Dispose();
            _window.Dispose();
            File.Delete(_file);
        }

        [Fact]
        public void ReceivesNumberTextAndInputEvent()
        {
            Assert.Equal("Test Plane", SimVarCatalog.Text("TITLE"));
            Assert.True(Wait.Until(() => SimVarCatalog.ByName("PLANE LATITUDE").HasValue));
            Assert.Equal(41.5, SimVarCatalog.Value("PLANE LATITUDE"));
            InputEvent ev = _client.InputEvents.Single();
            Assert.Equal("LANDING_LIGHT", ev.Name);
            Assert.Equal(1.0, ev.Value);

            File.WriteAllText(_file, "TITLE=Test Plane\nPLANE LATITUDE=41.75\ninput:LANDING_LIGHT=0\n");
            // Rewriting the file updates both the variable and the existing InputEvent object, so
            // the ev fetched earlier is expected to change.
            Assert.True(Wait.Until(() => SimVarCatalog.Value("PLANE LATITUDE") == 41.75 && ev.Value == 0));
        }

        [Fact]
        public void ExceptionIsAttributedToItsVariable()
        {
            // The failure is attached to PLANE ALTITUDE itself rather than reported through the
            // client's LastError.
            Assert.True(Wait.Until(() => SimVarCatalog.ByName("PLANE ALTITUDE").Error != null));
            Assert.Equal("unavailable (NAME_UNRECOGNIZED)", SimVarCatalog.ByName("PLANE ALTITUDE").FormattedValue);
            Assert.Null(_client.LastError);
        }

        [Fact]
        public void PauseAndSimStopEventsChangeState()
        {
            // sim: lines act as simulator events. paused=1 sets IsPaused, and running=0 counts one
            // sim stop.
            File.AppendAllText(_file, "sim:paused=1\n");
            Assert.True(Wait.Until(() => _client.IsPaused));
            File.AppendAllText(_file, "sim:running=0\n");
            Assert.True(Wait.Until(() => _client.SimStopCount == 1));
            Assert.False(_client.IsSimRunning);
        }

        [Fact]
        public void RemovedFileTearsTheSessionDown()
        {
            // Deleting the file ends the session: input events and the title are cleared, and
            // LastError holds the closed message.
            File.Delete(_file);
            Assert.True(Wait.Until(() => !_client.IsConnected));
            Assert.Empty(_client.InputEvents);
            Assert.False(SimVarCatalog.Title.HasValue);
            Assert.Equal("Simülatör kapatıldı.", _client.LastError);
        }
    }
}
