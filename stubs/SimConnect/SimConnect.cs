// STAND-IN FOR THE SIMULATOR. No flight simulator runs here, so this assembly plays one behind the
// managed SimConnect API, with only the types and members that src/SimConnectClient.cs uses. It is
// written from that caller alone. Its source of truth is the text file named by FSTRACKER_SIM
// (one KEY=value a line, see README.md), re-read whenever it changes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

namespace Microsoft.FlightSimulator.SimConnect
{
    public enum SIMCONNECT_DATATYPE { FLOAT64, STRING256 }
    public enum SIMCONNECT_PERIOD { SIM_FRAME, SECOND }
    public enum SIMCONNECT_DATA_REQUEST_FLAG { DEFAULT }
    public enum SIMCONNECT_EXCEPTION { NONE, NAME_UNRECOGNIZED = 7 }
    public enum SIMCONNECT_INPUT_EVENT_TYPE { DOUBLE, STRING }

    public class SIMCONNECT_RECV { }

    public class SIMCONNECT_RECV_OPEN : SIMCONNECT_RECV
    {
        public string szApplicationName;
        public uint dwApplicationVersionMajor, dwApplicationVersionMinor, dwApplicationBuildMajor, dwApplicationBuildMinor;
    }

    public class SIMCONNECT_RECV_EXCEPTION : SIMCONNECT_RECV { public uint dwException, dwSendID; }
    public class SIMCONNECT_RECV_SIMOBJECT_DATA : SIMCONNECT_RECV { public uint dwRequestID; public object[] dwData; }
    public class SIMCONNECT_RECV_EVENT : SIMCONNECT_RECV { public uint uEventID, dwData; }
    public class SIMCONNECT_RECV_EVENT_FILENAME : SIMCONNECT_RECV_EVENT { public string szFileName; }
    public class SIMCONNECT_RECV_SYSTEM_STATE : SIMCONNECT_RECV { public uint dwRequestID, dwInteger; public string szString; }

    public class SIMCONNECT_RECV_ENUMERATE_INPUT_EVENTS : SIMCONNECT_RECV
    {
        public uint dwRequestID, dwEntryNumber, dwOutOf;
        public SIMCONNECT_INPUT_EVENT_DESCRIPTOR[] rgData;
    }

    public struct SIMCONNECT_INPUT_EVENT_DESCRIPTOR
    {
        public string Name;
        public ulong Hash;
        public SIMCONNECT_INPUT_EVENT_TYPE eType;
    }

    public class SIMCONNECT_RECV_GET_INPUT_EVENT : SIMCONNECT_RECV { public uint dwRequestID; public object[] Value; }
    public class SIMCONNECT_RECV_SUBSCRIBE_INPUT_EVENT : SIMCONNECT_RECV { public ulong Hash; public object[] Value; }

    public delegate void RecvHandler<T>(SimConnect sender, T data);

    public sealed class SimConnect : IDisposable
    {
        public const uint SIMCONNECT_UNUSED = uint.MaxValue;
        public const uint SIMCONNECT_OBJECT_ID_USER = 0;

        public event RecvHandler<SIMCONNECT_RECV_OPEN> OnRecvOpen;
        public event RecvHandler<SIMCONNECT_RECV> OnRecvQuit;
        public event RecvHandler<SIMCONNECT_RECV_EXCEPTION> OnRecvException;
        public event RecvHandler<SIMCONNECT_RECV_SIMOBJECT_DATA> OnRecvSimobjectData;
        public event RecvHandler<SIMCONNECT_RECV_EVENT> OnRecvEvent;
        public event RecvHandler<SIMCONNECT_RECV_SYSTEM_STATE> OnRecvSystemState;
        public event RecvHandler<SIMCONNECT_RECV_EVENT_FILENAME> OnRecvEventFilename;
        public event RecvHandler<SIMCONNECT_RECV_ENUMERATE_INPUT_EVENTS> OnRecvEnumerateInputEvents;
        public event RecvHandler<SIMCONNECT_RECV_GET_INPUT_EVENT> OnRecvGetInputEvent;
        public event RecvHandler<SIMCONNECT_RECV_SUBSCRIBE_INPUT_EVENT> OnRecvSubscribeInputEvent;

        private sealed class Definition { public string Name; public Type Struct; }
        private sealed class Request { public uint Id; public uint Def; public SIMCONNECT_PERIOD Period; }

        private readonly string _path;
        private readonly Timer _timer;
        private readonly Queue<Action> _due = new Queue<Action>();
        private readonly Dictionary<uint, Definition> _defs = new Dictionary<uint, Definition>();
        private readonly List<Request> _requests = new List<Request>();
        private readonly Dictionary<string, uint> _systemEvents = new Dictionary<string, uint>();
        private readonly Dictionary<ulong, string> _subscribed = new Dictionary<ulong, string>();
        private Dictionary<string, string> _file;
        private string _text;
        private uint _packet;
        private DateTime _lastSecondUtc = DateTime.MinValue;
        private bool _quit;

        /// <summary>
        /// The real SimConnect connects to a running simulator. This stub ignores szName,
        /// hEventHandle and ConfigIndex, and throws COMException only when FSTRACKER_SIM names no
        /// existing file.
        /// </summary>
        public SimConnect(string szName, IntPtr hWnd, uint UserEventWin32, WaitHandle hEventHandle, uint ConfigIndex)
        {
            _path = Environment.GetEnvironmentVariable("FSTRACKER_SIM");
            if (string.IsNullOrEmpty(_path) || !Reload())
                throw new COMException("No simulator is listening (FSTRACKER_SIM names no file).", unchecked((int)0x80004005));

            _due.Enqueue(delegate
            {
                Version v = typeof(SimConnect).Assembly.GetName().Version;
                Raise(OnRecvOpen, new SIMCONNECT_RECV_OPEN
                {
                    szApplicationName = "SimConnect stand-in (" + Path.GetFileName(_path) + ")",
                    dwApplicationVersionMajor = (uint)v.Major, dwApplicationVersionMinor = (uint)v.Minor,
                    dwApplicationBuildMajor = (uint)v.Build, dwApplicationBuildMinor = (uint)v.Revision,
                });
            });
            // The real library posts UserEventWin32 when messages arrive. Here a timer posts it
            // every 100 ms, after a 50 ms delay, whether or not anything is waiting, and posts
            // nothing when no four-parameter XplatUI.PostMessage is found.
            MethodInfo post = FindPostMessage();
            // Like the real library, the window is told from another thread that messages are waiting.
            _timer = new Timer(delegate
            {
                if (post != null)
                    post.Invoke(null, new object[] { hWnd, Enum.ToObject(post.GetParameters()[1].ParameterType, (int)UserEventWin32), IntPtr.Zero, IntPtr.Zero });
            }, null, 50, 100);
        }

        // Mono's Windows Forms keeps its message queue behind the internal XplatUI class.
        private static MethodInfo FindPostMessage()
        {
            Assembly forms = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "System.Windows.Forms");
            Type xplat = forms == null ? null : forms.GetType("System.Windows.Forms.XplatUI");
            return xplat == null ? null : xplat.GetMethods(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
                .FirstOrDefault(m => m.Name == "PostMessage" && m.GetParameters().Length == 4);
        }

        /// <summary>
        /// The real ReceiveMessage hands over messages the simulator sent. This stub instead
        /// re-reads the file and makes all messages up within this call. A vanished file raises
        /// OnRecvQuit once, and later calls do nothing.
        /// </summary>
        public void ReceiveMessage()
        {
            if (_quit)
                return;
            Dictionary<string, string> before = _file;
            if (!Reload())
            {
                _quit = true;
                Raise(OnRecvQuit, new SIMCONNECT_RECV());
                return;
            }

            while (_due.Count > 0)
                _due.Dequeue()();

            bool second = DateTime.UtcNow - _lastSecondUtc >= TimeSpan.FromSeconds(1);
            if (second)
                _lastSecondUtc = DateTime.UtcNow;
            foreach (Request r in _requests.ToArray())
            {
                object value;
                // Here SIM_FRAME means every ReceiveMessage call, not every simulator frame, and
                // SECOND means at most once a second. A value is sent even when it has not
                // changed.
                if ((r.Period == SIMCONNECT_PERIOD.SIM_FRAME || second) && TryValue(_defs[r.Def], out value))
                    Raise(OnRecvSimobjectData, new SIMCONNECT_RECV_SIMOBJECT_DATA { dwRequestID = r.Id, dwData = new[] { value } });
            }

            foreach (KeyValuePair<ulong, string> s in _subscribed.ToArray())
            {
                string now = Input(s.Key);
                if (now != null && now != s.Value)
                {
                    _subscribed[s.Key] = now;
                    Raise(OnRecvSubscribeInputEvent, new SIMCONNECT_RECV_SUBSCRIBE_INPUT_EVENT { Hash = s.Key, Value = new[] { InputValue(now) } });
                }
            }

            if (before != _file)
                SystemEvents(before);
        }

        private void SystemEvents(Dictionary<string, string> before)
        {
            if (Sim(before, "paused", "0") != Sim(_file, "paused", "0"))
            {
                bool paused = Sim(_file, "paused", "0") == "1";
                SendEvent("Pause", paused ? 1u : 0u);
                SendEvent(paused ? "Paused" : "Unpaused", 0);
            }
            if (Sim(before, "running", "1") != Sim(_file, "running", "1"))
                SendEvent(Sim(_file, "running", "1") == "1" ? "SimStart" : "SimStop", 0);
            uint id;
            if (Sim(before, "aircraft", "") != Sim(_file, "aircraft", "") && _systemEvents.TryGetValue("AircraftLoaded", out id))
                Raise(OnRecvEventFilename, new SIMCONNECT_RECV_EVENT_FILENAME { uEventID = id, szFileName = Sim(_file, "aircraft", "") });
        }

        private void SendEvent(string name, uint data)
        {
            uint id;
            if (_systemEvents.TryGetValue(name, out id))
                Raise(OnRecvEvent, new SIMCONNECT_RECV_EVENT { uEventID = id, dwData = data });
        }

        // Reads the file when its text changed; false once it is gone.
        private bool Reload()
        {
            string text;
            try
            {
                if (!File.Exists(_path))
                    return false;
                text = File.ReadAllText(_path);
            }
            catch (IOException) { return true; }
            if (text == _text)
                return true;
            var file = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.Trim();
                int eq = line.IndexOf('=');
                if (line.StartsWith("#") || eq <= 0)
                    continue;
                file[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
            _text = text;
            _file = file;
            return true;
        }

        private static string Sim(Dictionary<string, string> file, string key, string fallback)
        {
            string v;
            return file != null && file.TryGetValue("sim:" + key, out v) ? v : fallback;
        }

        private bool TryValue(Definition def, out object value)
        {
            value = null;
            string text;
            if (!_file.TryGetValue(def.Name, out text) || text == "!")
                return false;
            if (def.Struct == typeof(double))
            {
                double d;
                if (!IsNumber(text, out d))
                    return false;
                value = d;
                return true;
            }
            // A string variable arrives in the struct its caller registered; its string field holds the text.
            value = Activator.CreateInstance(def.Struct);
            FieldInfo field = def.Struct.GetFields().First(f => f.FieldType == typeof(string));
            field.SetValue(value, text);
            return true;
        }

        private IEnumerable<KeyValuePair<string, string>> Inputs()
        {
            return _file.Where(kv => kv.Key.StartsWith("input:", StringComparison.OrdinalIgnoreCase))
                .Select(kv => new KeyValuePair<string, string>(kv.Key.Substring(6), kv.Value));
        }

        private string Input(ulong hash)
        {
            return Inputs().Where(kv => Hash(kv.Key) == hash).Select(kv => kv.Value).FirstOrDefault();
        }

        private static bool IsNumber(string text, out double d)
        {
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
        }

        private static object InputValue(string text)
        {
            double d;
            return IsNumber(text, out d) ? (object)d : text;
        }

        // FNV-1a over the name's characters, so a name always gives the same hash.
        private static ulong Hash(string name)
        {
            ulong h = 14695981039346656037UL;
            foreach (char c in name.ToUpperInvariant())
                h = (h ^ c) * 1099511628211UL;
            return h;
        }

        private void Raise<T>(RecvHandler<T> handler, T data)
        {
            if (handler != null)
                handler(this, data);
        }

        private uint Sent()
        {
            return ++_packet;
        }

        public uint GetLastSentPacketID()
        {
            return _packet;
        }

        public void SubscribeToSystemEvent(Enum EventID, string SystemEventName)
        {
            Sent();
            _systemEvents[SystemEventName] = Convert.ToUInt32(EventID);
        }

        /// <summary>
        /// The real library appends each datum to its definition. This stub keeps one variable per
        /// DefineID, ignores units, datatype, epsilon and DatumID, and raises NAME_UNRECOGNIZED
        /// only for a file value of !.
        /// </summary>
        public void AddToDataDefinition(Enum DefineID, string DatumName, string UnitsName, SIMCONNECT_DATATYPE DatumType, float fEpsilon, uint DatumID)
        {
            uint packet = Sent();
            _defs[Convert.ToUInt32(DefineID)] = new Definition { Name = DatumName, Struct = typeof(double) };
            string text;
            if (_file.TryGetValue(DatumName, out text) && text == "!")
                _due.Enqueue(() => Raise(OnRecvException, new SIMCONNECT_RECV_EXCEPTION
                {
                    dwException = (uint)SIMCONNECT_EXCEPTION.NAME_UNRECOGNIZED, dwSendID = packet,
                }));
        }

        public void RegisterDataDefineStruct<T>(Enum dwID)
        {
            Sent();
            _defs[Convert.ToUInt32(dwID)].Struct = typeof(T);
        }

        /// <summary>
        /// ObjectID, Flags, origin, interval and limit are ignored in this stub, whereas the real
        /// library honours them.
        /// </summary>
        public void RequestDataOnSimObject(Enum RequestID, Enum DefineID, uint ObjectID, SIMCONNECT_PERIOD Period,
            SIMCONNECT_DATA_REQUEST_FLAG Flags, uint origin, uint interval, uint limit)
        {
            Sent();
            uint id = Convert.ToUInt32(RequestID);
            _requests.RemoveAll(r => r.Id == id);
            _requests.Add(new Request { Id = id, Def = Convert.ToUInt32(DefineID), Period = Period });
        }

        /// <summary>
        /// Only Sim and AircraftLoaded are answered with data; any other state name gets an empty
        /// reply.
        /// </summary>
        public void RequestSystemState(Enum RequestID, string szState)
        {
            Sent();
            uint id = Convert.ToUInt32(RequestID);
            _due.Enqueue(delegate
            {
                var reply = new SIMCONNECT_RECV_SYSTEM_STATE { dwRequestID = id };
                if (szState == "Sim")
                    reply.dwInteger = Sim(_file, "running", "1") == "1" ? 1u : 0u;
                else if (szState == "AircraftLoaded")
                    reply.szString = Sim(_file, "aircraft", "");
                Raise(OnRecvSystemState, reply);
            });
        }

        public void EnumerateInputEvents(Enum RequestID)
        {
            Sent();
            uint id = Convert.ToUInt32(RequestID);
            _due.Enqueue(delegate
            {
                double d;
                Raise(OnRecvEnumerateInputEvents, new SIMCONNECT_RECV_ENUMERATE_INPUT_EVENTS
                {
                    dwRequestID = id, dwEntryNumber = 0, dwOutOf = 1,
                    rgData = Inputs().Select(kv => new SIMCONNECT_INPUT_EVENT_DESCRIPTOR
                    {
                        Name = kv.Key, Hash = Hash(kv.Key),
                        eType = IsNumber(kv.Value, out d) ? SIMCONNECT_INPUT_EVENT_TYPE.DOUBLE : SIMCONNECT_INPUT_EVENT_TYPE.STRING,
                    }).ToArray(),
                });
            });
        }

        public void GetInputEvent(Enum RequestID, ulong Hash)
        {
            Sent();
            uint id = Convert.ToUInt32(RequestID);
            _due.Enqueue(delegate
            {
                string text = Input(Hash);
                if (text != null)
                    Raise(OnRecvGetInputEvent, new SIMCONNECT_RECV_GET_INPUT_EVENT { dwRequestID = id, Value = new[] { InputValue(text) } });
            });
        }

        public void SubscribeInputEvent(ulong Hash)
        {
            Sent();
            _subscribed[Hash] = Input(Hash);
        }

        public void UnsubscribeInputEvent(ulong Hash)
        {
            Sent();
            _subscribed.Remove(Hash);
        }

        /// <summary>
        /// Only stops the timer and silences later ReceiveMessage calls; unlike the real Dispose,
        /// no connection is closed.
        /// </summary>
        public void Dispose()
        {
            _timer.Dispose();
            _quit = true;
        }
    }
}
