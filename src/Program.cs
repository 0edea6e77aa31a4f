using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace fs_tracker_neo
{
    internal static class Program
    {
        /// <summary>Simulator build whose SimConnect kit is loaded in this session.</summary>
        public static SimEdition Edition { get; private set; }
        /// <summary>True when Edition came from a running simulator, not the default.</summary>
        public static bool EditionWasDetected { get; private set; }
        /// <summary>Started from the Run key with --minimized: straight to the tray.</summary>
        public static bool StartMinimized { get; private set; }

        public static string ServerUrl
        {
            get { return ConfigurationManager.AppSettings["ServerUrl"]; }
        }

        [STAThread]
        private static void Main(string[] args)
        {
            Application.Run(CreateMainForm(args));
        }

        /// <summary>
        /// Everything Main does before the message loop: the edition is fixed once, and the
        /// SimConnect kit for it is what the resolver hands out from then on.
        /// </summary>
        internal static Form1 CreateMainForm(string[] args)
        {
            StartMinimized = Array.IndexOf(args, "--minimized") >= 0;
            SimEdition? running = DetectRunningSim();
            EditionWasDetected = running != null;
            Edition = running ?? SimEdition.MSFS2020;
            AppDomain.CurrentDomain.AssemblyResolve += ResolveSimConnect;
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Form1 form = new Form1();
            // Set before the first handle: Mono re-creates the handle when ShowInTaskbar changes
            // later, and hangs while the window is still being mapped.
            form.ShowInTaskbar = !StartMinimized;
            return form;
        }

        private static Assembly ResolveSimConnect(object sender, ResolveEventArgs e)
        {
            if (new AssemblyName(e.Name).Name != "Microsoft.FlightSimulator.SimConnect")
            {
                return null;
            }
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SimConnect",
                Edition.ToString(), "Microsoft.FlightSimulator.SimConnect.dll");
            return File.Exists(path) ? Assembly.LoadFrom(path) : null;
        }

        public static SimEdition? DetectRunningSim()
        {
            if (IsRunning("FlightSimulator2024"))
            {
                return SimEdition.MSFS2024;
            }
            if (IsRunning("FlightSimulator"))
            {
                return SimEdition.MSFS2020;
            }
            return null;
        }

        private static bool IsRunning(string processName)
        {
            Process[] found = Process.GetProcessesByName(processName);
            foreach (Process p in found)
            {
                p.Dispose();
            }
            return found.Length > 0;
        }

        public static string EditionName(SimEdition edition)
        {
            return edition == SimEdition.MSFS2024 ? "MSFS 2024" : "MSFS 2020";
        }
    }
}
