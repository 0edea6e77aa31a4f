/*
 * Turns simulator variables into flight messages for TelemetrySender. Tick builds a SimSnapshot
 * and lets FlightDetector choose the action. On Start it resets per-flight state and calls
 * BeginFlight, it sends engine and cruise events for every action except Idle, and on End it calls
 * EndFlight. SampleFast shares Detector.IsActive and _held with Tick, so it sends takeoffs,
 * touchdowns and positions only while a flight is open and the simulator is neither paused nor
 * slewing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace fs_tracker_neo.Server
{
    /// <summary>
    /// Joins the simulator's variables (SimVarCatalog) to the flight server: Tick, once a second,
    /// asks the detector what to do and sends the flight's start, events and end; SampleFast,
    /// every 100 ms, sends positions and the takeoff / touchdown moments.
    /// </summary>
    sealed class FlightUploader : IDisposable
    {
        /// <summary>
        /// Minimum gap between positions; SampleFast steps each due time forward by this much.
        /// </summary>
        const int PositionEveryMs = 250;
        /// <summary>
        /// 60 consecutive level ticks, about one minute of level flight, are needed before
        /// cruise_start is sent.
        /// </summary>
        const int CruiseAfterTicks = 60;     // one Tick a second

        /// <summary>
        /// False until the first Tick, so the first counters seen become a baseline instead of
        /// being read as a restart.
        /// </summary>
        bool _ticked;
        int _lastStopCount, _lastStartCount;
        /// <summary>
        /// Written by Tick before Evaluate and read by SampleFast, so positions stop from the very
        /// tick that sees a pause.
        /// </summary>
        bool _held;
        /// <summary>
        /// Reset to false at each Start. The detector starts a flight only with an engine running,
        /// so the first SendEvents of a flight always sends engine_start.
        /// </summary>
        bool _enginesRunning;
        int _levelTicks;
        bool _cruising;
        /// <summary>
        /// Null until the flight's first ground reading, which sets the state without sending a
        /// takeoff or touchdown.
        /// </summary>
        bool? _onGround;
        int _nextPositionAt;

        public FlightUploader(string baseUrl, string deviceToken)
        {
            Sender = new TelemetrySender(baseUrl, deviceToken);
            Detector = new FlightDetector();
        }

        public TelemetrySender Sender { get; private set; }
        public FlightDetector Detector { get; private set; }

        public void Start()
        {
            Sender.Start();
        }

        public void Tick(bool connected, bool paused, bool simRunning, int simStopCount, int simStartCount)
        {
            // A SimStop or SimStart since the last tick means the flight being flown is gone.
            bool restarted = _ticked && (simStopCount != _lastStopCount || simStartCount != _lastStartCount);
            _ticked = true;
            _lastStopCount = simStopCount;
            _lastStartCount = simStartCount;

            // SimExited folds in a lost connection, a stopped simulator and a restart, so each of
            // these ends an open flight as sim_exit.
            SimSnapshot s = new SimSnapshot
            {
                HasPosition = Has("PLANE LATITUDE") && Has("PLANE LONGITUDE"),
                Lat = SimVarCatalog.Value("PLANE LATITUDE"),
                Lon = SimVarCatalog.Value("PLANE LONGITUDE"),
                OnGround = SimVarCatalog.Value("SIM ON GROUND") != 0,
                GroundSpeedKt = SimVarCatalog.Value("GROUND VELOCITY"),
                AnyEngineRunning = AnyEngineRunning(),
                SlewActive = SimVarCatalog.Value("IS SLEW ACTIVE") != 0,
                Paused = paused,
                SimExited = !connected || !simRunning || restarted,
            };
            _held = s.Paused || s.SlewActive;

            string endReason;
            FlightAction action = Detector.Evaluate(s, out endReason);
            if (action == FlightAction.Start)
            {
                Sender.BeginFlight(Aircraft());
                _enginesRunning = false;
                _levelTicks = 0;
                _cruising = false;
                _onGround = null;
                // Setting the due time to now makes the first SampleFast that is not held send a
                // position.
                _nextPositionAt = Environment.TickCount;
            }
            // End still runs SendEvents first, so engine_stop and cruise_stop reach the sender
            // before EndFlight.
            if (action != FlightAction.Idle)
                SendEvents(s);
            if (action == FlightAction.End)
                Sender.EndFlight(endReason);
        }

        void SendEvents(SimSnapshot s)
        {
            if (s.AnyEngineRunning != _enginesRunning)
            {
                _enginesRunning = s.AnyEngineRunning;
                Sender.SendEvent(_enginesRunning ? "engine_start" : "engine_stop");
            }

            double vs = SimVarCatalog.Value("VERTICAL SPEED");
            // Counts consecutive airborne ticks with a vertical speed under 300 fpm; a single tick
            // on the ground, or at 300 fpm or more, resets the count to 0.
            _levelTicks = !s.OnGround && Math.Abs(vs) < 300 ? _levelTicks + 1 : 0;
            // Works as hysteresis: cruise starts below 300 fpm but stops only above 500 fpm or on
            // the ground, so a 400 fpm climb keeps cruising.
            if (!_cruising && _levelTicks >= CruiseAfterTicks)
            {
                _cruising = true;
                Sender.SendEvent("cruise_start");
            }
            else if (_cruising && (Math.Abs(vs) > 500 || s.OnGround))
            {
                _cruising = false;
                Sender.SendEvent("cruise_stop");
            }
        }

        public void SampleFast(bool connected)
        {
            // Returning here leaves _onGround untouched, so a ground change during a pause still
            // gives one event afterwards.
            if (!Detector.IsActive || !connected || _held) return;

            if (Has("SIM ON GROUND"))
            {
                bool onGround = SimVarCatalog.Value("SIM ON GROUND") != 0;
                if (_onGround == true && !onGround)
                    Sender.SendEvent("takeoff");
                else if (_onGround == false && onGround)
                    Sender.SendTouchdown(SimVarCatalog.Value("VERTICAL SPEED"),
                        SimVarCatalog.Value("AIRSPEED INDICATED"), SimVarCatalog.Value("G FORCE"));
                _onGround = onGround;
            }

            int now = Environment.TickCount;
            // Comparing by difference keeps this working when TickCount wraps around. For example,
            // with a due time of 1000 and now at 1050, the next due time is 1250. After a stall to
            // now 1400, the lag is 400, which is at least 250, so the next due time becomes 1650
            // and no burst of catch-up positions follows.
            if (now - _nextPositionAt < 0) return;
            // Due times step by 250 ms, so 100 ms ticks still give about four positions a second.
            _nextPositionAt = now - _nextPositionAt >= PositionEveryMs ? now + PositionEveryMs : _nextPositionAt + PositionEveryMs;
            Sender.SendPosition(new[]
            {
                (double)DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                SimVarCatalog.Value("PLANE LATITUDE"),
                SimVarCatalog.Value("PLANE LONGITUDE"),
                SimVarCatalog.Value("INDICATED ALTITUDE"),
                SimVarCatalog.Value("GROUND VELOCITY"),
                SimVarCatalog.Value("AIRSPEED INDICATED"),
                SimVarCatalog.Value("VERTICAL SPEED"),
                SimVarCatalog.Value("PLANE HEADING DEGREES MAGNETIC"),
            });
        }

        /// <summary>Ends an open flight and waits at most timeoutMs for the server's "ended".</summary>
        public void FinishActiveFlight(int timeoutMs)
        {
            if (!Detector.IsActive) return;
            // EndFlight is called directly, so Detector.IsActive stays true. The loop polls
            // EndedCount every 50 ms until it changes or timeoutMs passes.
            int ended = Sender.EndedCount;
            Sender.EndFlight("app_closed");
            Stopwatch sw = Stopwatch.StartNew();
            while (Sender.EndedCount == ended && sw.ElapsedMilliseconds < timeoutMs)
                Thread.Sleep(50);
        }

        static bool Has(string name)
        {
            SimVar v = SimVarCatalog.ByName(name);
            return v != null && v.HasValue;
        }

        static bool AnyEngineRunning()
        {
            // An engine count of 0 gives false.
            int engines = (int)SimVarCatalog.Value("NUMBER OF ENGINES");
            for (int n = 1; n <= engines; n++)
                if (SimVarCatalog.Value("GENERAL ENG COMBUSTION:" + n) != 0) return true;
            return false;
        }

        static Dictionary<string, object> Aircraft()
        {
            return new Dictionary<string, object>
            {
                { "title", SimVarCatalog.Text("TITLE") },
                { "atcId", SimVarCatalog.Text("ATC ID") },
                { "atcModel", SimVarCatalog.Text("ATC MODEL") },
                { "livery", SimVarCatalog.Text("LIVERY NAME") },
                { "engines", (int)SimVarCatalog.Value("NUMBER OF ENGINES") },
                { "sim", Program.EditionName(Program.Edition) },
            };
        }

        public void Dispose()
        {
            Sender.Dispose();
        }
    }
}
