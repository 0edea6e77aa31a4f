using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Script.Serialization;

namespace fs_tracker_neo.Server
{
    /// <summary>
    /// Flight server link (OPT-IN).
    ///
    ///   connect  wss://host/ingest  Authorization: Bearer ...
    ///   up       {"t":"start"|"pos"|"batch"|"event"|"end", ...}    every message
    ///                                             after "start" carries a
    ///                                             per-flight seq starting at 1
    ///   down     {"t":"ready"|"started"|"ack"|"ended"|"error"}
    ///
    /// The unacked window is re-sent whole after a reconnect.
    ///
    /// Nothing here may throw into the tracker loop; this only shuttles
    /// messages that are already formatted.
    /// </summary>
    sealed class TelemetrySender : IDisposable
    {
        // ~30 min at a 0.25 s sample rate.  Past this the OLDEST data is
        // dropped, never the newest.
        const int MaxBuffered = 7200;

        static readonly TimeSpan MinRetry = TimeSpan.FromSeconds(2);
        static readonly TimeSpan MaxRetry = TimeSpan.FromSeconds(60);

        readonly JavaScriptSerializer _json = new JavaScriptSerializer();
        readonly object _gate = new object();
        readonly Queue<string> _commands = new Queue<string>();
        readonly List<KeyValuePair<long, double[]>> _unacked = new List<KeyValuePair<long, double[]>>();
        readonly SemaphoreSlim _signal = new SemaphoreSlim(0);
        readonly CancellationTokenSource _cts = new CancellationTokenSource();

        readonly string _wsUrl;
        readonly string _token;
        ClientWebSocket _ws;
        Task _loop;
        volatile bool _linkOpen;
        long _seq;                     // last seq we sent in the CURRENT flight
        long _ackedSeq;                // highest seq the server has confirmed
        TimeSpan _retry = MinRetry;
        int _endedCount;

        public TelemetrySender(string baseUrl, string deviceToken)
        {
            // https://host -> wss://host/ingest.
            string b = (baseUrl ?? "https://api.skylog.example").TrimEnd('/');
            b = b.StartsWith("https", StringComparison.OrdinalIgnoreCase) ? "wss" + b.Substring(5) : "ws" + b.Substring(4);
            _wsUrl = b + "/ingest";
            _token = deviceToken;
        }

        public ServerLinkState State { get; private set; }
        public string FlightId { get; private set; }
        public string ServerActiveFlightId { get; private set; }   // from "ready", for recovery UI

        /// <summary>
        /// Bumped each time the server's "ready" arrives — normally once per
        /// connect, so a new value means the link came back.
        /// </summary>
        public int ReadyGeneration { get; private set; }
        public string LastError { get; private set; }
        public long SentCount { get; private set; }
        public int PendingCount { get { lock (_gate) return _unacked.Count; } }
        public int EndedCount { get { return Volatile.Read(ref _endedCount); } }

        public event EventHandler Changed;

        public void Start()
        {
            // Only the first call starts the loop; later calls do nothing.
            if (_loop != null) return;
            State = ServerLinkState.Connecting;
            _loop = Task.Run(() => RunAsync(_cts.Token));
        }

        /// <summary>
        /// Starts a new flight: the replay window and the sequence numbers are reset.
        /// </summary>
        public void BeginFlight(Dictionary<string, object> aircraft)
        {
            lock (_gate)
            {
                // Clearing the window and both counters under the lock keeps old-flight samples
                // out of the new flight's replay and restarts seq at 1. Until "started" names the
                // new flight, a late ack or "ended" belongs to the old one and is ignored.
                _unacked.Clear();
                _seq = 0;
                _ackedSeq = 0;
                FlightId = null;
            }
            Enqueue(_json.Serialize(new Dictionary<string, object>
            {
                { "t", "start" },
                { "aircraft", aircraft },
            }));
        }

        public void EndFlight(string reason)
        {
            long s = Interlocked.Increment(ref _seq);
            Enqueue("{\"t\":\"end\",\"seq\":" + s.ToString(CultureInfo.InvariantCulture)
                  + ",\"reason\":" + Quote(reason) + "}");
        }

        /// <summary>
        /// Touchdown is an EVENT, not a telemetry row.
        /// Only these three keys, only inside `data`.
        /// </summary>
        public void SendTouchdown(double vsFpm, double iasKt, double g)
        {
            long s = Interlocked.Increment(ref _seq);
            Enqueue("{\"t\":\"event\",\"seq\":" + s.ToString(CultureInfo.InvariantCulture)
                  + ",\"type\":\"touchdown\",\"ts\":" + Epoch().ToString(CultureInfo.InvariantCulture)
                  + ",\"data\":{\"vs\":" + vsFpm.ToString("0.#", CultureInfo.InvariantCulture)
                  + ",\"ias\":" + iasKt.ToString("0.#", CultureInfo.InvariantCulture)
                  + ",\"g\":" + g.ToString("0.##", CultureInfo.InvariantCulture) + "}}");
        }

        /// <summary>engine_start / engine_stop / cruise_start / cruise_stop / takeoff.</summary>
        public void SendEvent(string type)
        {
            long s = Interlocked.Increment(ref _seq);
            Enqueue("{\"t\":\"event\",\"seq\":" + s.ToString(CultureInfo.InvariantCulture)
                  + ",\"type\":" + Quote(type) + ",\"ts\":" + Epoch().ToString(CultureInfo.InvariantCulture) + "}");
        }

        public void SendPosition(double[] d)
        {
            long s = Interlocked.Increment(ref _seq);
            lock (_gate)
            {
                // The sample goes into the replay window before any send, so a sample taken while
                // the link is down is still covered by the next reconnect's batch.
                _unacked.Add(new KeyValuePair<long, double[]>(s, d));
                if (_unacked.Count > MaxBuffered)   // drop the OLDEST, never the newest
                    _unacked.RemoveRange(0, _unacked.Count - MaxBuffered);
            }
            // When the link is down the sample just accumulates and is replayed on
            // reconnect.
            if (_linkOpen)
                Enqueue("{\"t\":\"pos\",\"seq\":" + s.ToString(CultureInfo.InvariantCulture)
                      + ",\"d\":" + Array(d) + "}");
        }

        // ------------------------------------------------------------------

        void Enqueue(string msg)
        {
            lock (_gate)
            {
                // Above 500 queued messages the whole queue is emptied, newest included, before
                // the new message is added, so the queue holds at most 501.
                if (_commands.Count > 500) _commands.Clear();   // link is hopeless; stop piling up
                _commands.Enqueue(msg);
            }
            // The semaphore has no maximum, so Release only wakes the pump; the catch covers a
            // count overflow.
            try { _signal.Release(); } catch (SemaphoreFullException) { }
        }

        async Task RunAsync(CancellationToken ct)
        {
            while (!ct.IsCancellationRequested)
            {
                try
                {
                    await ConnectAndPumpAsync(ct).ConfigureAwait(false);
                }
                catch (OperationCanceledException) { break; }
                catch (Exception ex)
                {
                    _linkOpen = false;
                    LastError = Innermost(ex).Message;
                    // Unauthorized is kept rather than overwritten, so the check below can stop
                    // retrying.
                    if (State != ServerLinkState.Unauthorized) State = ServerLinkState.Error;
                    Raise();
                }

                // Returns for good; with an unauthorized token no further connect is attempted
                // until a new sender is started.
                if (State == ServerLinkState.Unauthorized) return;   // do not hammer with a bad token

                try { await Task.Delay(_retry, ct).ConfigureAwait(false); }
                catch (OperationCanceledException) { break; }
                // Doubles after every failed or ended attempt, capped at MaxRetry: 2, 4, 8, 16,
                // 32, 60, 60 s. A successful connect resets it to MinRetry.
                _retry = TimeSpan.FromMilliseconds(Math.Min(MaxRetry.TotalMilliseconds, _retry.TotalMilliseconds * 2));
            }
        }

        async Task ConnectAndPumpAsync(CancellationToken ct)
        {
            State = ServerLinkState.Connecting;
            Raise();

            using (var ws = new ClientWebSocket())
            {
                ws.Options.KeepAliveInterval = TimeSpan.FromSeconds(20);
                ws.Options.SetRequestHeader("Authorization", "Bearer " + _token);
                ws.Options.SetRequestHeader("X-Client-Version", UpdateChecker.CurrentDisplay);
                await ws.ConnectAsync(new Uri(_wsUrl), ct).ConfigureAwait(false);
                _ws = ws;
                _retry = MinRetry;
                State = ServerLinkState.Connected;

                // Start, event and end messages queued while the link was down still go; stale pos
                // and batch messages are dropped, as the buffered samples are replayed below
                // instead. The replay goes right after the last start, ahead of the events and end
                // of the flight the samples belong to.
                string[] held;
                int split;
                lock (_gate)
                {
                    held = _commands.Where(c => !c.StartsWith("{\"t\":\"pos\"", StringComparison.Ordinal)
                                             && !c.StartsWith("{\"t\":\"batch\"", StringComparison.Ordinal)).ToArray();
                    _commands.Clear();
                    split = System.Array.FindLastIndex(held, c => c.StartsWith("{\"t\":\"start\"", StringComparison.Ordinal)) + 1;
                    foreach (string c in held.Take(split)) _commands.Enqueue(c);
                }
                _linkOpen = true;
                Raise();

                // The receive loop starts before the replay is queued, so acks for the batch can
                // be processed while the pump is still sending it.
                Task receiving = ReceiveLoopAsync(ws, ct);

                // Everything unacked, now.
                ReplayBuffer();
                foreach (string c in held.Skip(split)) Enqueue(c);

                while (ws.State == WebSocketState.Open && !ct.IsCancellationRequested)
                {
                    // Wake on a timer too, so the socket state is rechecked
                    // even with nothing queued.
                    await _signal.WaitAsync(TimeSpan.FromSeconds(5), ct).ConfigureAwait(false);
                    string msg;
                    while (true)
                    {
                        lock (_gate)
                        {
                            if (_commands.Count == 0) break;
                            msg = _commands.Dequeue();
                        }
                        byte[] b = Encoding.UTF8.GetBytes(msg);
                        await ws.SendAsync(new ArraySegment<byte>(b), WebSocketMessageType.Text, true, ct).ConfigureAwait(false);
                        SentCount++;
                    }
                }

                // Waits for the receive loop to finish before the socket is disposed, so a late
                // ack is still handled.
                await receiving.ConfigureAwait(false);
            }

            _linkOpen = false;
            _ws = null;
        }

        void ReplayBuffer()
        {
            KeyValuePair<long, double[]>[] snap;
            lock (_gate) { snap = _unacked.ToArray(); }
            if (snap.Length == 0) return;

            var sb = new StringBuilder();
            // The batch carries only the highest seq in the window, so one ack of that value
            // clears the whole replayed window.
            sb.Append("{\"t\":\"batch\",\"seq\":").Append(snap[snap.Length - 1].Key.ToString(CultureInfo.InvariantCulture))
              .Append(",\"d\":[");
            for (int i = 0; i < snap.Length; i++)
            {
                if (i > 0) sb.Append(',');
                sb.Append(Array(snap[i].Value));
            }
            sb.Append("]}");
            Enqueue(sb.ToString());
        }

        async Task ReceiveLoopAsync(ClientWebSocket ws, CancellationToken ct)
        {
            var buf = new byte[8192];
            var acc = new StringBuilder();
            while (ws.State == WebSocketState.Open && !ct.IsCancellationRequested)
            {
                WebSocketReceiveResult r;
                try
                {
                    r = await ws.ReceiveAsync(new ArraySegment<byte>(buf), ct).ConfigureAwait(false);
                }
                catch (WebSocketException) { break; }
                catch (OperationCanceledException) { break; }

                if (r.MessageType == WebSocketMessageType.Close) return;
                acc.Append(Encoding.UTF8.GetString(buf, 0, r.Count));
                if (r.EndOfMessage)
                {
                    string text = acc.ToString();
                    acc.Clear();
                    HandleServerMessage(text);
                }
            }
        }

        void HandleServerMessage(string text)
        {
            Dictionary<string, object> m;
            try { m = _json.Deserialize<Dictionary<string, object>>(text); }
            catch (ArgumentException) { return; }
            catch (InvalidOperationException) { return; }
            if (m == null || !m.ContainsKey("t")) return;

            string t = m["t"] as string;
            object o;

            switch (t)
            {
                case "ready":
                    ServerActiveFlightId = m.TryGetValue("activeFlightId", out o) ? o as string : null;
                    ReadyGeneration++;          // UI compares to detect "link is back"
                    Raise();
                    break;

                case "started":
                    FlightId = m.TryGetValue("flightId", out o) ? o as string : null;
                    Raise();
                    break;

                case "ack":
                    if (m.TryGetValue("seq", out o))
                    {
                        long acked = Convert.ToInt64(o, CultureInfo.InvariantCulture);
                        // Acks at or below the highest already seen are ignored, so a late or
                        // duplicate ack never shrinks the window twice or moves the mark
                        // backwards; so are acks before the current flight's "started".
                        if (acked > _ackedSeq && FlightId != null)
                        {
                            _ackedSeq = acked;
                            // Removes every buffered sample up to and including the acked seq,
                            // even if its individual pos message was never sent.
                            lock (_gate) _unacked.RemoveAll(kv => kv.Key <= acked);
                        }
                    }
                    break;

                case "ended":
                    Interlocked.Increment(ref _endedCount);
                    // Whatever is still unacked cannot land anywhere once the
                    // flight is gone; a new flight's window is kept.
                    if (FlightId != null) lock (_gate) _unacked.Clear();
                    FlightId = null;
                    Raise();
                    break;

                case "error":
                    string msg = m.TryGetValue("msg", out o) ? o as string : null;
                    LastError = msg ?? "Sunucu hatası";
                    string code = m.TryGetValue("code", out o) ? o as string : null;
                    if (code == "unauthorized") State = ServerLinkState.Unauthorized;
                    Raise();
                    break;
            }
        }

        void Raise()
        {
            var h = Changed;
            if (h != null) h(this, EventArgs.Empty);
        }

        // ---------------- encoding ----------------
        //
        // Compact scalars keep the messages small.

        static string Array(double[] d)
        {
            var sb = new StringBuilder(d.Length * 8);
            sb.Append('[');
            for (int i = 0; i < d.Length; i++)
            {
                if (i > 0) sb.Append(',');
                double v = d[i];
                // JSON has no NaN or Infinity, so such values are written as 0 rather than
                // breaking the message.
                if (double.IsNaN(v) || double.IsInfinity(v)) v = 0;
                // [1] latitude and [2] longitude need the extra precision (~1 m at
                // 6 dp); everything else is written at 2 dp.
                sb.Append(i == 1 || i == 2 ? v.ToString("0.######", CultureInfo.InvariantCulture)
                                           : v.ToString("0.##", CultureInfo.InvariantCulture));
            }
            sb.Append(']');
            return sb.ToString();
        }

        static string Quote(string s)
        {
            // Escapes only backslash and quote; other control characters pass through as they are.
            return "\"" + (s ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }

        static long Epoch()
        {
            // Milliseconds since the Unix epoch in UTC.
            return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
        }

        static Exception Innermost(Exception e) { while (e.InnerException != null) e = e.InnerException; return e; }

        public void Dispose()
        {
            _cts.Cancel();
            // Abort unblocks a pending receive or send so the loop sees cancellation promptly.
            try { _ws?.Abort(); } catch (ObjectDisposedException) { }
            _cts.Dispose();
            _signal.Dispose();
        }
    }
}
