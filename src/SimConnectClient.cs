/*
 * Manages one SimConnect session for a window. TryConnect creates the SimConnect object and
 * attaches its receive callbacks, and the owner keeps calling ReceiveMessage. Once Open arrives,
 * the client subscribes to system events, registers every catalog SimVar under its own data
 * definition and request, asks for the aircraft path and enumerates input events. Incoming data is
 * written directly into the shared SimVarCatalog entries and InputEvent objects, and StateChanged
 * fires when connection-level state moves. A handshake that never receives Open is abandoned and
 * retried with a doubling wait, while non-COM construction failures mark the client fatal and slow
 * down retries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using Microsoft.FlightSimulator.SimConnect;

namespace fs_tracker_neo
{
    // Encapsulates the managed SimConnect client. Each SimVar is registered under its
    // own data definition and request, both keyed by the variable's catalog index.
    internal sealed class SimConnectClient : IDisposable
    {
        /// <summary>
        /// Window message id handed to the SimConnect constructor along with _hwnd; SimConnect
        /// posts it to that window when data is waiting, and the owner answers by calling
        /// ReceiveMessage.
        /// </summary>
        public const int WM_USER_SIMCONNECT = 1026;
        /// <summary>
        /// Skip count for fast variables: with the SIM_FRAME period, SimConnect skips this many
        /// frames between sends, so 2 delivers data every third frame.
        /// </summary>
        private const uint FastFrameSkip = 2;
        /// <summary>
        /// Fixed request ids for the system-state and enumeration requests, kept apart from
        /// per-variable request ids, which are catalog indexes.
        /// </summary>
        private const int AircraftLoadedRequest = 100000;
        private const int SimStateRequest = 100001;
        private const int EnumerateInputEventsRequest = 100002;
        /// <summary>
        /// Input-event value requests use this base plus the event's list position, so the fourth
        /// event gets 200003; OnGetInputEvent maps the id back through _inputValueRequests.
        /// </summary>
        private const int InputEventValueRequestBase = 200000;

        /// <summary>
        /// The handshake wait starts at 15 s, and Widen doubles it on each abandoned attempt up to
        /// 60 s: 15, 30, 60, 60.
        /// </summary>
        private static readonly TimeSpan HandshakeWaitMin = TimeSpan.FromSeconds(15);
        private static readonly TimeSpan HandshakeWaitMax = TimeSpan.FromSeconds(60);
        /// <summary>
        /// After a non-COM construction failure, TryConnect refuses to retry until this long has
        /// passed since _fatalAtUtc.
        /// </summary>
        private static readonly TimeSpan FatalRetryEvery = TimeSpan.FromSeconds(30);

        private readonly IntPtr _hwnd;
        private SimConnect _sim;
        /// <summary>
        /// Only OnOpen sets this; a non-null _sim with _open false is a handshake still waiting for
        /// Open.
        /// </summary>
        private bool _open;
        /// <summary>
        /// When the current SimConnect object was built; TryConnect measures the pending handshake
        /// against this time.
        /// </summary>
        private DateTime _createdUtc;
        private int _handshakeFailures;
        private DateTime _fatalAtUtc;
        private int _fatalCount;
        /// <summary>
        /// Maps the packet id of each registration call to its SimVar, so OnException can attach a
        /// failure to the variable whose call caused it.
        /// </summary>
        private readonly Dictionary<uint, SimVar> _sentPackets = new Dictionary<uint, SimVar>();
        private readonly List<InputEvent> _inputEvents = new List<InputEvent>();
        /// <summary>
        /// Enumeration pages collect here and move into _inputEvents only when the last page
        /// arrives.
        /// </summary>
        private readonly List<InputEvent> _incomingInputEvents = new List<InputEvent>();
        /// <summary>
        /// Subscription updates look events up by hash here; one-off GetInputEvent replies look
        /// them up by request id in _inputValueRequests.
        /// </summary>
        private readonly Dictionary<ulong, InputEvent> _inputByHash = new Dictionary<ulong, InputEvent>();
        private readonly Dictionary<uint, InputEvent> _inputValueRequests = new Dictionary<uint, InputEvent>();
        private TimeSpan _handshakeWait = HandshakeWaitMin;

        public event EventHandler StateChanged;
        public event EventHandler InputEventsReloaded;

        // Live input events discovered from the simulator, with subscriptions active.
        public IList<InputEvent> InputEvents
        {
            get { return _inputEvents; }
        }

        public SimConnectClient(IntPtr windowHandle)
        {
            _hwnd = windowHandle;
        }

        /// <summary>
        /// Starts true and Teardown does not reset it; OnOpen, the Sim state query and
        /// SimStart/SimStop events are the only writers.
        /// </summary>
        public bool IsSimRunning { get; private set; } = true;

        // True once SimConnect_Open has been received, i.e. a live session exists.
        public bool IsConnected
        {
            get { return _sim != null && _open; }
        }

        // SimConnect object exists but has not yet been acknowledged with Open.
        public bool IsHandshakePending
        {
            get { return _sim != null && !_open; }
        }

        public bool IsPaused { get; private set; }
        public int SimStopCount { get; private set; }
        public int SimStartCount { get; private set; }
        public string SimName { get; private set; }
        public string SimVersion { get; private set; }
        public string AircraftPath { get; private set; }
        public long MessageCount { get; private set; }
        public string LastError { get; private set; }
        public bool IsFatal { get; private set; }

        // Attempts to (re)establish a session. Safe to call repeatedly.
        public bool TryConnect()
        {
            // An existing object is either a live session, which counts as success, or a pending
            // handshake, which is kept until _handshakeWait has elapsed and is then abandoned and
            // rebuilt below.
            if (_sim != null)
            {
                if (_open)
                    return true;

                // Give the pending handshake its full wait before abandoning the object.
                if (DateTime.UtcNow - _createdUtc < _handshakeWait)
                    return true;

                TimeSpan abandoned = _handshakeWait;
                _handshakeFailures++;
                _handshakeWait = Widen(_handshakeWait);
                // Logs the first failure and each time the wait grows, so repeats at the 60 s cap
                // are silent. Trace: failure 1 logs 15→30, failure 2 logs 30→60, failure 3 leaves
                // 60 unchanged and is not logged.
                if (_handshakeFailures == 1 || _handshakeWait != abandoned)
                    Server.DiagLog.Write("sim: Open gelmedi (" + Secs(abandoned) + " sn, " + _handshakeFailures.ToString(CultureInfo.InvariantCulture) + ". deneme) -- sonraki bekleme " + Secs(_handshakeWait) + " sn");
                // Teardown skips its own log because the line above already reported this. It also
                // nulls _sim, so a fresh object is created further down in the same call.
                Teardown("Simülatör el sıkışmadı; yeniden bağlanılıyor.", false);
            }

            // While fatal, attempts are limited to one per FatalRetryEvery.
            if (IsFatal && DateTime.UtcNow - _fatalAtUtc < FatalRetryEvery)
                return false;

            try
            {
                _sim = new SimConnect("FS Tracker Neo", _hwnd, WM_USER_SIMCONNECT, null, 0);
            }
            catch (COMException)
            {
                // Must be handled BEFORE the general catch: no simulator is listening yet,
                // which is the ordinary case and not a fatal failure.
                ResetHandshakeBackoff();
                _sim = null;
                return false;
            }
            catch (Exception ex)
            {
                _sim = null;
                _fatalAtUtc = DateTime.UtcNow;
                // Only the first three fatal failures are logged; _fatalCount goes back to zero
                // once construction succeeds.
                _fatalCount++;
                LastError = ex.Message;
                if (_fatalCount <= 3)
                    Server.DiagLog.Write("sim: baglanti kurulamadi (" + ex.GetType().Name + ", " + _fatalCount.ToString(CultureInfo.InvariantCulture) + ". deneme) -- " + ex.Message);
                IsFatal = true;
                Raise();
                return false;
            }

            // Construction succeeded, so any earlier fatal state is cleared.
            if (IsFatal)
            {
                IsFatal = false;
                _fatalCount = 0;
                Server.DiagLog.Write("sim: baglanti bu kez kurulabildi -- onceki hata geciciydi");
            }

            // Callbacks fire from inside ReceiveMessage, so attaching them right after
            // construction is early enough for the Open reply.
            _open = false;
            _createdUtc = DateTime.UtcNow;
            _sim.OnRecvOpen += OnOpen;
            _sim.OnRecvQuit += OnQuit;
            _sim.OnRecvException += OnException;
            _sim.OnRecvSimobjectData += OnSimObjectData;
            _sim.OnRecvEvent += OnEvent;
            _sim.OnRecvSystemState += OnSystemState;
            _sim.OnRecvEventFilename += OnEventFilename;
            _sim.OnRecvEnumerateInputEvents += OnEnumerateInputEvents;
            _sim.OnRecvGetInputEvent += OnGetInputEvent;
            _sim.OnRecvSubscribeInputEvent += OnSubscribeInputEvent;

            // True here only means a handshake is pending; IsConnected turns true when OnOpen
            // runs.
            return true;
        }

        // Doubles until the cap, saturating rather than walking through negatives.
        private static TimeSpan Widen(TimeSpan wait)
        {
            // Doubles the wait, then caps it: 15 s becomes 30 s, 30 s becomes 60 s, and 60 s would
            // become 120 s but is capped to 60 s.
            long next = wait.Ticks * 2;
            return next < HandshakeWaitMax.Ticks ? TimeSpan.FromTicks(next) : HandshakeWaitMax;
        }

        private static string Secs(TimeSpan t)
        {
            // Truncated to whole seconds for log text.
            return ((int)t.TotalSeconds).ToString(CultureInfo.InvariantCulture);
        }

        // Called once a handshake succeeds or no simulator is listening at all.
        private void ResetHandshakeBackoff()
        {
            // TryConnect also calls this when construction throws a COMException, so a simulator
            // that is simply absent never grows the wait.
            _handshakeWait = HandshakeWaitMin;
            _handshakeFailures = 0;
        }

        // Must be called continuously; processes incoming messages and fires callbacks.
        public void ReceiveMessage()
        {
            if (_sim == null)
                return;

            try
            {
                // Dispatches queued messages to the handlers attached in TryConnect. A
                // COMException here means the link broke; Teardown drops the session so the next
                // TryConnect starts fresh.
                _sim.ReceiveMessage();
            }
            catch (COMException)
            {
                Teardown("Simülatörle bağlantı koptu.", true);
            }
        }

        private void OnOpen(SimConnect sender, SIMCONNECT_RECV_OPEN data)
        {
            // Per-session values are reset before the setup requests go out, so listeners never
            // see figures left from an earlier session.
            _open = true;
            ResetHandshakeBackoff();
            SimName = data.szApplicationName;
            SimVersion = string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}",
                data.dwApplicationVersionMajor, data.dwApplicationVersionMinor,
                data.dwApplicationBuildMajor, data.dwApplicationBuildMinor);
            LastError = null;
            MessageCount = 0;
            IsPaused = false;
            IsSimRunning = true;
            AircraftPath = null;
            Server.DiagLog.Write("sim: Open alindi -- " + SimName + " " + SimVersion);

            // This setup runs in this order on every Open. Raise comes last so StateChanged
            // listeners see the new name, version and registrations together.
            SubscribeEvents();
            RegisterVariables();
            RequestAircraftPath();
            ReloadInputEvents();
            Raise();
        }

        // ------------------------------------------------------------------
        // Input event discovery
        // ------------------------------------------------------------------
        private void ReloadInputEvents()
        {
            // Unsubscribe before discarding the list, otherwise each aircraft change
            // would leave live subscriptions behind.
            foreach (InputEvent ev in _inputEvents)
            {
                try { _sim.UnsubscribeInputEvent(ev.Hash); } catch (COMException) { }
            }

            // Clearing all four collections orphans pages and value replies still in flight,
            // because the handlers ignore ids and hashes they no longer find. Callers must hold a
            // live _sim; OnOpen and OnEventFilename both do.
            _inputEvents.Clear();
            _incomingInputEvents.Clear();
            _inputByHash.Clear();
            _inputValueRequests.Clear();

            try
            {
                // Results arrive in pages through OnEnumerateInputEvents; a COMException leaves
                // the list empty until the next reload.
                _sim.EnumerateInputEvents((REQ)EnumerateInputEventsRequest);
            }
            catch (COMException) { }
        }

        private void OnEnumerateInputEvents(SimConnect sender, SIMCONNECT_RECV_ENUMERATE_INPUT_EVENTS data)
        {
            if (data.dwRequestID != EnumerateInputEventsRequest)
                return;

            if (data.rgData != null)
            {
                foreach (SIMCONNECT_INPUT_EVENT_DESCRIPTOR d in data.rgData)
                {
                    _incomingInputEvents.Add(new InputEvent
                    {
                        Hash = d.Hash,
                        Name = d.Name,
                        IsString = d.eType == SIMCONNECT_INPUT_EVENT_TYPE.STRING
                    });
                }
            }

            // Returns while more pages are pending. dwEntryNumber is zero-based, so with dwOutOf
            // 3, entries 0 and 1 return here and entry 2 publishes; dwOutOf 0 is treated as a
            // final page.
            if (data.dwOutOf != 0 && data.dwEntryNumber + 1 < data.dwOutOf)
                return;

            // All pages have arrived; publish the collected list.
            _inputEvents.AddRange(_incomingInputEvents);
            _incomingInputEvents.Clear();

            for (int i = 0; i < _inputEvents.Count; i++)
            {
                InputEvent ev = _inputEvents[i];
                // If two events share a hash, the later one is kept.
                _inputByHash[ev.Hash] = ev;

                // The id comes from the list position, so ids are unique within one reload and
                // restart from 200000 on the next.
                uint requestId = (uint)(InputEventValueRequestBase + i);
                _inputValueRequests[requestId] = ev;

                try
                {
                    // Reads the current value once, then subscribes for changes; both replies go
                    // through Store. A COMException skips whatever call remains for this event,
                    // but the loop continues.
                    _sim.GetInputEvent((REQ)requestId, ev.Hash);
                    _sim.SubscribeInputEvent(ev.Hash);
                }
                catch (COMException) { }
            }

            // Even when the list is empty the page needs a refresh to drop what it
            // was showing.
            EventHandler loaded = InputEventsReloaded;
            if (loaded != null)
                loaded(this, EventArgs.Empty);
        }

        private void OnGetInputEvent(SimConnect sender, SIMCONNECT_RECV_GET_INPUT_EVENT data)
        {
            InputEvent target;
            // Replies for ids from an earlier list are dropped, because the map was cleared on
            // reload.
            if (!_inputValueRequests.TryGetValue(data.dwRequestID, out target))
                return;

            Store(target, data.Value);
        }

        private void OnSubscribeInputEvent(SimConnect sender, SIMCONNECT_RECV_SUBSCRIBE_INPUT_EVENT data)
        {
            InputEvent target;
            if (!_inputByHash.TryGetValue(data.Hash, out target))
                return;

            Store(target, data.Value);
        }

        private void Store(InputEvent target, object[] value)
        {
            // Only the first element is used, and an empty or null payload leaves the event
            // untouched. Doubles go to Value, anything else becomes invariant text in TextValue,
            // and each stored value counts toward MessageCount.
            if (value == null || value.Length == 0 || value[0] == null)
                return;

            object v = value[0];
            if (v is double)
                target.Value = (double)v;
            else
                target.TextValue = Convert.ToString(v, CultureInfo.InvariantCulture);

            target.HasValue = true;
            MessageCount++;
        }

        private void SubscribeEvents()
        {
            // A COMException stops at the subscription that failed and is reported through
            // LastError without ending the session.
            try
            {
                _sim.SubscribeToSystemEvent(EVT.Pause, "Pause");
                _sim.SubscribeToSystemEvent(EVT.Paused, "Paused");
                _sim.SubscribeToSystemEvent(EVT.Unpaused, "Unpaused");
                _sim.SubscribeToSystemEvent(EVT.SimStart, "SimStart");
                _sim.SubscribeToSystemEvent(EVT.SimStop, "SimStop");
                _sim.SubscribeToSystemEvent(EVT.AircraftLoaded, "AircraftLoaded");
                _sim.SubscribeToSystemEvent(EVT.Crashed, "Crashed");
            }
            catch (COMException ex)
            {
                LastError = "Sistem olaylarına abone olunamadı: " + ex.Message;
            }
        }

        // Current aircraft .air path, requested once per handshake and afterwards
        // updated from the AircraftLoaded event.
        private void RequestAircraftPath()
        {
            try
            {
                // The reply is handled by OnSystemState under AircraftLoadedRequest.
                _sim.RequestSystemState((REQ)AircraftLoadedRequest, "AircraftLoaded");
            }
            catch (COMException) { }
        }

        // Pull the sim state over the system-state path: dwInteger 0 means the
        // simulator is in the menu rather than in a flight.
        public void RequestSimState()
        {
            // The owner may call this at any time; without a SimConnect object it does nothing,
            // and the reply arrives in OnSystemState.
            if (_sim == null)
                return;
            try
            {
                _sim.RequestSystemState((REQ)SimStateRequest, "Sim");
            }
            catch (COMException) { }
        }

        private void OnSystemState(SimConnect sender, SIMCONNECT_RECV_SYSTEM_STATE data)
        {
            if (data.dwRequestID == SimStateRequest)
            {
                bool now = data.dwInteger != 0;
                Server.DiagLog.Write("sim: durum sorgusu -> dwInteger=" + data.dwInteger
                    + (now ? " (ucusta)" : " (MENUDE)"));
                // Raises only on a change, so repeated polling does not fire StateChanged,
                // although every reply is logged.
                if (now != IsSimRunning)
                {
                    IsSimRunning = now;
                    Raise();
                }
                return;
            }
            // Any other request id is ignored; the aircraft reply always replaces AircraftPath and
            // raises.
            if (data.dwRequestID != AircraftLoadedRequest)
                return;
            AircraftPath = data.szString;
            Raise();
        }

        private void OnEventFilename(SimConnect sender, SIMCONNECT_RECV_EVENT_FILENAME data)
        {
            // Only AircraftLoaded is handled, and a newly loaded aircraft also rebuilds the
            // input-event list.
            if (data.uEventID != (uint)EVT.AircraftLoaded)
                return;

            AircraftPath = data.szFileName;
            ReloadInputEvents();
            Raise();
        }

        private void RegisterVariables()
        {
            // Packet ids are recorded afresh for this session's registrations.
            _sentPackets.Clear();

            foreach (SimVar v in SimVarCatalog.All)
            {
                // Clears each catalog value so readings from a previous session are not shown.
                v.Reset();
                try
                {
                    // Definition id and request id both equal the catalog index, which lets
                    // OnSimObjectData map dwRequestID straight back into SimVarCatalog.All.
                    // Strings are defined as STRING256 with no unit and read as StringValue;
                    // everything else is FLOAT64 in v.Unit.
                    if (v.IsString)
                    {
                        _sim.AddToDataDefinition((DEF)v.Index, v.Name, null,
                            SIMCONNECT_DATATYPE.STRING256, 0, SimConnect.SIMCONNECT_UNUSED);
                        // Track must come straight after each SimConnect call, so an exception
                        // naming that packet reaches this variable.
                        Track(v);
                        _sim.RegisterDataDefineStruct<StringValue>((DEF)v.Index);
                    }
                    else
                    {
                        _sim.AddToDataDefinition((DEF)v.Index, v.Name, v.Unit,
                            SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                        Track(v);
                        _sim.RegisterDataDefineStruct<double>((DEF)v.Index);
                    }

                    // Fast variables use the per-frame period with FastFrameSkip; the rest use the
                    // one-second period with no skip, giving one update per second.
                    SIMCONNECT_PERIOD period = v.Rate == UpdateRate.Fast
                        ? SIMCONNECT_PERIOD.SIM_FRAME
                        : SIMCONNECT_PERIOD.SECOND;

                    uint interval = v.Rate == UpdateRate.Fast ? FastFrameSkip : 0;

                    _sim.RequestDataOnSimObject((REQ)v.Index, (DEF)v.Index,
                        SimConnect.SIMCONNECT_OBJECT_ID_USER, period,
                        SIMCONNECT_DATA_REQUEST_FLAG.DEFAULT, 0, interval, 0);
                    Track(v);
                }
                catch (COMException ex)
                {
                    // The failure is stored on the variable, and the loop moves on to the next
                    // one.
                    v.Error = "kayıt hatası: " + ex.Message;
                }
            }
        }

        private void Track(SimVar v)
        {
            // GetLastSentPacketID reports the call just made, which is why each Track call
            // directly follows its SimConnect call.
            _sentPackets[_sim.GetLastSentPacketID()] = v;
        }

        private void OnSimObjectData(SimConnect sender, SIMCONNECT_RECV_SIMOBJECT_DATA data)
        {
            // The request id is the catalog index set in RegisterVariables; ids outside the
            // catalog range are ignored.
            int i = (int)data.dwRequestID;
            if (i < 0 || i >= SimVarCatalog.All.Count)
                return;

            if (data.dwData == null || data.dwData.Length == 0)
                return;

            SimVar v = SimVarCatalog.All[i];
            // The element type matches the struct registered for this definition: StringValue for
            // strings, double otherwise. A good reading clears an earlier error, and data updates
            // do not raise StateChanged.
            if (v.IsString)
                v.TextValue = ((StringValue)data.dwData[0]).Value;
            else
                v.Value = (double)data.dwData[0];

            v.HasValue = true;
            v.Error = null;
            MessageCount++;
        }

        private void OnException(SimConnect sender, SIMCONNECT_RECV_EXCEPTION data)
        {
            // dwSendID is matched against packet ids recorded by Track. A match marks only that
            // variable unavailable; otherwise the exception becomes the session-level LastError.
            string name = ((SIMCONNECT_EXCEPTION)data.dwException).ToString();

            SimVar v;
            if (_sentPackets.TryGetValue(data.dwSendID, out v))
                v.Error = "unavailable (" + name + ")";
            else
                LastError = "SimConnect exception: " + name;

            Raise();
        }

        private void OnEvent(SimConnect sender, SIMCONNECT_RECV_EVENT data)
        {
            // Pause carries its state in dwData (non-zero means paused), while Paused and Unpaused
            // set it directly. Crashed only logs and raises, and ids not listed are ignored.
            switch ((EVT)data.uEventID)
            {
                case EVT.Pause:
                    IsPaused = data.dwData != 0;
                    Server.DiagLog.Write("sim: Pause=" + (IsPaused ? "1" : "0"));
                    Raise();
                    break;
                case EVT.Paused:
                    IsPaused = true;
                    Server.DiagLog.Write("sim: Paused");
                    Raise();
                    break;
                case EVT.Unpaused:
                    IsPaused = false;
                    Server.DiagLog.Write("sim: Unpaused");
                    Raise();
                    break;
                case EVT.Crashed:
                    Server.DiagLog.Write("sim: Crashed");
                    Raise();
                    break;
                case EVT.SimStart:
                    IsSimRunning = true;
                    // The start and stop counters only ever grow; neither Teardown nor OnOpen
                    // resets them.
                    SimStartCount++;
                    Server.DiagLog.Write("sim: SimStart (#" + SimStartCount + ")");
                    Raise();
                    break;
                case EVT.SimStop:
                    IsSimRunning = false;
                    SimStopCount++;
                    Server.DiagLog.Write("sim: SimStop (#" + SimStopCount + ")");
                    Raise();
                    break;
            }
        }

        private void OnQuit(SimConnect sender, SIMCONNECT_RECV data)
        {
            Teardown("Simülatör kapatıldı.", true);
        }

        // Removes all per-session state once the live connection is gone.
        private void Teardown(string reason, bool log = true)
        {
            _open = false;

            // Also works when _sim is already null; dispose failures are swallowed.
            if (_sim != null)
            {
                try { _sim.Dispose(); } catch (COMException) { }
                _sim = null;
            }

            _sentPackets.Clear();
            // Catalog entries are shared, so they are reset here rather than left showing the last
            // session's readings.
            foreach (SimVar v in SimVarCatalog.All)
                v.Reset();

            // Events are cleared without unsubscribing because the SimConnect object is already
            // gone; InputEventsReloaded then lets listeners drop their list.
            InputEvents.Clear();
            _incomingInputEvents.Clear();
            _inputByHash.Clear();
            _inputValueRequests.Clear();
            EventHandler reloaded = InputEventsReloaded;
            if (reloaded != null)
                reloaded(this, EventArgs.Empty);

            SimName = null;
            SimVersion = null;
            AircraftPath = null;
            IsPaused = false;
            MessageCount = 0;
            // The reason stays in LastError until OnOpen clears it; IsSimRunning and the
            // start/stop counters are left untouched.
            LastError = reason;
            if (log)
                Server.DiagLog.Write("sim: baglanti kapandi -- " + reason);

            Raise();
        }

        private void Raise()
        {
            // Copies the delegate so an unsubscribe between the null check and the call cannot
            // leave a null handler.
            EventHandler handler = StateChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            // Unlike Teardown, this releases the object without clearing per-session state or
            // raising any events.
            _open = false;
            if (_sim != null)
            {
                try { _sim.Dispose(); } catch (COMException) { }
                _sim = null;
            }
        }

        /// <summary>
        /// DEF and REQ only give integer ids the enum type the SimConnect API takes; their values
        /// are made by casting catalog indexes and the request constants.
        /// </summary>
        private enum DEF
        {
            Base = 0,
        }

        /// <summary>
        /// Ids passed to SubscribeToSystemEvent; OnEvent and OnEventFilename compare against them.
        /// </summary>
        private enum EVT
        {
            Pause = 1,
            SimStart = 2,
            SimStop = 3,
            AircraftLoaded = 4,
            Crashed = 5,
            Paused = 6,
            Unpaused = 7,
        }

        private enum REQ
        {
            Base = 0,
        }

        /// <summary>
        /// Marshalling layout for STRING256 data: one in-line string of 256 characters, matching
        /// the definition made in RegisterVariables.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct StringValue
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string Value;
        }
    }
}
