/*
 * Holds helpers shared by the tests. Wait polls a condition while pumping window messages.
 * FlightServerProcess starts the FlightServer build with dotnet on a free loopback port and
 * collects its standard output lines so tests can search them. Dispose kills the process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// The program's state is static (SimVarCatalog, the environment), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace fs_tracker_neo.Tests
{
    internal static class Wait
    {
        /// <summary>Pumps this thread's window messages until the condition holds.</summary>
        public static bool Until(Func<bool> condition, int timeoutMs = 10000)
        {
            // DoEvents lets window-message callbacks on this thread, such as the SimConnect
            // window's, run during the wait. The condition is checked every 20 ms and false is
            // returned once the timeout passes.
            Stopwatch sw = Stopwatch.StartNew();
            while (!condition())
            {
                if (sw.ElapsedMilliseconds > timeoutMs) return false;
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }
    }

    /// <summary>The flight-server stand-in (stubs/FlightServer), started on a free port.</summary>
    internal sealed class FlightServerProcess : IDisposable
    {
        private readonly Process _process;
        private readonly List<string> _lines = new List<string>();

        public FlightServerProcess(string args)
        {
            // Port 0 makes the OS pick a free port. The listener is stopped so that the server can
            // bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port;

            // tests/bin/<configuration>/net48 -> stubs/FlightServer/bin/<configuration>/net10.0
            DirectoryInfo bin = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'));
            // Going four parents up from tests/bin/<configuration>/net48 reaches the folder that
            // holds stubs. The configuration name is reused for the server's build folder.
            string dll = Path.Combine(bin.Parent.Parent.Parent.Parent.FullName, "stubs", "FlightServer", "bin",
                bin.Parent.Name, "net10.0", "FlightServer.dll");
            _process = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" --port " + port + " " + args)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            // Output arrives on a thread-pool thread, so the list is locked both here and in
            // Output.
            _process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (_lines) _lines.Add(e.Data); };
            _process.BeginOutputReadLine();
            // Waits up to 20 s for the listening line before any test uses Url.
            Assert.True(Wait.Until(() => Output.Any(l => l.StartsWith("listening")), 20000), "flight server did not start");
        }

        public string Url { get; private set; }

        public string[] Output
        {
            // Returns a copy, so callers can enumerate it without holding the lock.
            get { lock (_lines) return _lines.ToArray(); }
        }

        public bool Printed(string text, int timeoutMs = 10000)
        {
            return Wait.Until(() => Output.Any(l => l.Contains(text)), timeoutMs);
        }

        public void Dispose()
        {
            // Kill throws InvalidOperationException when the process has already exited, and that
            // exception is ignored.
            try { _process.Kill(); } catch (InvalidOperationException) { }
            _process.Dispose();
        }
    }
}
