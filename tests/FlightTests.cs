/*
 * Drives FlightDetector by hand through a series of snapshots. It then runs FlightUploader and
 * TelemetrySender against the FlightServer process and searches the server's printed output for
 * the messages of one flight. The detector tests follow a single detector through start, send,
 * hold and end. The server tests wait on sender counters and on lines the server prints.
 */
using fs_tracker_neo.Server;
using Xunit;

namespace fs_tracker_neo.Tests
{
    public class FlightTests
    {
        /// <summary>
        /// The default snapshot has a position and a running engine, on the ground and at rest,
        /// which is the case that starts a flight. Callers change one field to test each blocker.
        /// </summary>
        private static SimSnapshot Running(bool onGround = true, double groundSpeed = 0)
        {
            return new SimSnapshot { HasPosition = true, AnyEngineRunning = true, OnGround = onGround, GroundSpeedKt = groundSpeed };
        }

        private static FlightAction Evaluate(FlightDetector d, SimSnapshot s)
        {
            string reason;
            FlightAction a = d.Evaluate(s, out reason);
            // Checks the contract that a reason comes back exactly when the action is End.
            Assert.Equal(a == FlightAction.End, reason != null);
            return a;
        }

        [Fact]
        public void DetectorWithoutFlightStartsOnlyWhenAnEngineRunsFreely()
        {
            FlightDetector d = new FlightDetector();
            SimSnapshot s = Running();
            s.SimExited = true;
            // Sim exit, no position, pause, slew and no running engine each keep an idle detector
            // idle. The last case leaves the waiting reason text checked below.
            Assert.Equal(FlightAction.Idle, Evaluate(d, s));
            s = Running();
            s.HasPosition = false;
            Assert.Equal(FlightAction.Idle, Evaluate(d, s));
            s = Running();
            s.Paused = true;
            Assert.Equal(FlightAction.Idle, Evaluate(d, s));
            s = Running();
            s.SlewActive = true;
            Assert.Equal(FlightAction.Idle, Evaluate(d, s));
            s = Running();
            s.AnyEngineRunning = false;
            Assert.Equal(FlightAction.Idle, Evaluate(d, s));
            Assert.Equal("Motor çalışınca kayıt başlar", d.Reason);
            Assert.False(d.IsActive);

            Assert.Equal(FlightAction.Start, Evaluate(d, Running()));
            Assert.True(d.IsActive);
        }

        [Fact]
        public void DetectorWithFlightSendsHoldsAndEndsForEachReason()
        {
            FlightDetector d = new FlightDetector();
            // The first evaluation starts the flight, so the next running snapshot gives Send.
            Evaluate(d, Running());
            Assert.Equal(FlightAction.Send, Evaluate(d, Running()));
            Assert.Equal("Uçuş kaydediliyor", d.Reason);

            SimSnapshot held = Running(false, 120);
            held.Paused = true;
            // A pause during a flight gives Idle but keeps the flight active.
            Assert.Equal(FlightAction.Idle, Evaluate(d, held));
            Assert.True(d.IsActive);

            // Engines off but still rolling, or in the air: the flight goes on.
            SimSnapshot rolling = Running(true, 5);
            rolling.AnyEngineRunning = false;
            Assert.Equal(FlightAction.Send, Evaluate(d, rolling));
            SimSnapshot gliding = Running(false, 60);
            gliding.AnyEngineRunning = false;
            Assert.Equal(FlightAction.Send, Evaluate(d, gliding));

            // 0.5 knots on the ground with the engines off ends the flight, while 5 knots did not.
            // The stop threshold therefore lies between these two speeds.
            SimSnapshot stopped = Running(true, 0.5);
            stopped.AnyEngineRunning = false;
            string reason;
            Assert.Equal(FlightAction.End, d.Evaluate(stopped, out reason));
            Assert.Equal("engines_off", reason);
            Assert.False(d.IsActive);

            Evaluate(d, Running());
            // Sim exit ends the flight even while it is airborne at 120 knots.
            SimSnapshot exited = Running(false, 120);
            exited.SimExited = true;
            Assert.Equal(FlightAction.End, d.Evaluate(exited, out reason));
            Assert.Equal("sim_exit", reason);
        }

        /// <summary>
        /// Sets a shared catalog variable as if the simulator had reported it, so the uploader
        /// reads it on its next tick or sample.
        /// </summary>
        private static void Set(string name, double value)
        {
            SimVar v = SimVarCatalog.ByName(name);
            v.Value = value;
            v.HasValue = true;
        }

        [Fact]
        public void UploaderRecordsAFlightOnTheServer()
        {
            // Clears values left behind by other tests.
            foreach (SimVar v in SimVarCatalog.All) v.Reset();
            using (FlightServerProcess server = new FlightServerProcess("--token good-key"))
            using (FlightUploader uploader = new FlightUploader(server.Url, "good-key"))
            {
                uploader.Start();
                // Waits for the sender's first ready link before any flight data is produced.
                Assert.True(Wait.Until(() => uploader.Sender.ReadyGeneration == 1));

                Set("PLANE LATITUDE", 41.2753);
                Set("PLANE LONGITUDE", 28.7519);
                Set("NUMBER OF ENGINES", 1);
                Set("GENERAL ENG COMBUSTION:1", 1);
                Set("SIM ON GROUND", 1);
                // With a position, one engine burning and the aircraft on the ground, this tick is
                // expected to start the flight and send engine_start.
                uploader.Tick(true, false, true, 0, 0);
                Assert.True(uploader.Detector.IsActive);
                // Four samples 100 ms apart produce position data. Going from ground 0 back to 1
                // at -180 ft/min then yields the takeoff and touchdown events, with vs -180.
                for (int i = 0; i < 4; i++)
                {
                    uploader.SampleFast(true);
                    System.Threading.Thread.Sleep(100);
                }
                Set("SIM ON GROUND", 0);
                uploader.SampleFast(true);
                Set("SIM ON GROUND", 1);
                Set("VERTICAL SPEED", -180);
                uploader.SampleFast(true);
                // Combustion drops to 0 with no ground speed set, so the next tick ends the flight
                // with engines_off.
                Set("GENERAL ENG COMBUSTION:1", 0);
                uploader.Tick(true, false, true, 0, 0);

                Assert.True(Wait.Until(() => uploader.Sender.EndedCount == 1));
                Assert.True(server.Printed("\"t\":\"start\""));
                Assert.True(server.Printed("\"type\":\"engine_start\""));
                Assert.True(server.Printed("\"d\":[")
                    && server.Printed(",41.2753,28.7519,"));
                Assert.True(server.Printed("\"type\":\"takeoff\""));
                Assert.True(server.Printed("\"type\":\"touchdown\"") && server.Printed("\"vs\":-180"));
                Assert.True(server.Printed("\"reason\":\"engines_off\""));
            }
        }

        [Fact]
        public void FlightBegunAndEndedBeforeTheLinkIsUpStillLandsInOrder()
        {
            using (FlightServerProcess server = new FlightServerProcess("--token good-key"))
            using (TelemetrySender sender = new TelemetrySender(server.Url, "good-key"))
            {
                // Calls made before Start are expected to be queued and delivered in order once
                // the link is up. The server counts three messages: begin, position and end.
                sender.BeginFlight(new System.Collections.Generic.Dictionary<string, object>());
                sender.SendPosition(new double[] { 0, 41.2753, 28.7519 });
                sender.EndFlight("engines_off");
                sender.Start();

                Assert.True(Wait.Until(() => sender.EndedCount == 1));
                Assert.True(server.Printed("\"t\":\"ended\"") && server.Printed("\"messages\":3"));
            }
        }
    }
}
