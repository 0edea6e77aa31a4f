/*
 * Main window of a flight-simulator telemetry client. It shows six live gauges, an aircraft
 * header, one grid per simulator-variable category, plus grids for input events and installed
 * aircraft. OnLoad creates a hidden message window, then the SimConnect client bound to its
 * handle, then starts three WinForms timers: tmrUi redraws, tmrConnect reconnects and runs update
 * and account checks, and tmrUpload feeds the flight uploader. A thread-pool watchdog rebuilds
 * those timers when their tick stamps go stale. One search box filters every grid, and the
 * uploader exists only while a device key can be loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using fs_tracker_neo.Server;

namespace fs_tracker_neo
{
    public class Form1 : Form
    {
        /// <summary>
        /// Fixed palette. Climb and Descend tint the vertical-speed gauge, and AiracOld colours the
        /// AIRAC cell of aircraft whose nav cycle has expired.
        /// </summary>
        private static readonly Color HeaderBack = Color.FromArgb(18, 21, 27);
        private static readonly Color GaugeBack = Color.FromArgb(28, 32, 40);
        private static readonly Color GaugeCaption = Color.FromArgb(140, 148, 162);
        private static readonly Color GaugeValue = Color.FromArgb(236, 240, 246);
        private static readonly Color Climb = Color.FromArgb(120, 220, 150);
        private static readonly Color Descend = Color.FromArgb(240, 180, 110);
        private static readonly Color GridAlt = Color.FromArgb(247, 248, 250);
        private static readonly Color GridLine = Color.FromArgb(226, 229, 234);
        private static readonly Color TextMuted = Color.FromArgb(130, 138, 150);
        private static readonly Color TextValue = Color.FromArgb(20, 24, 32);
        private static readonly Color AiracOld = Color.FromArgb(188, 92, 48);

        /// <summary>
        /// One gauge tile. Read yields its text each UI tick, Color optionally yields its
        /// foreground, and Last caches the text last written so the label is only assigned when the
        /// reading changes.
        /// </summary>
        private sealed class Gauge
        {
            public Label ValueLabel;
            public Func<string> Read;
            public Func<Color> Color;
            /// <summary>
            /// Starts null, so the first UpdateGauges pass writes the label even when Read returns
            /// "—".
            /// </summary>
            public string Last;
        }

        /// <summary>
        /// _gauges holds the tiles in column order. _grids holds only the category grids, whose row
        /// tags ApplyFilter casts to SimVar, so the input-event and aircraft grids stay out of it.
        /// </summary>
        private readonly List<Gauge> _gauges = new List<Gauge>();
        private readonly List<DataGridView> _grids = new List<DataGridView>();
        /// <summary>
        /// Base tab captions. Handlers append the row count, e.g. 37 events gives "Girdi Olayları
        /// (37)", and use the bare title when the count is zero.
        /// </summary>
        private const string InputTabTitle = "Girdi Olayları";
        private const string AircraftTabTitle = "Uçaklar";
        private DataGridView _aircraftGrid;
        private TabPage _aircraftPage;
        private Label _aircraftNote;
        private LinkLabel _aircraftRefresh;
        /// <summary>
        /// True from StartAircraftScan until ShowAircraft runs on the UI thread, so refresh clicks
        /// during a scan are ignored.
        /// </summary>
        private bool _aircraftScanning;
        /// <summary>
        /// Remembered sort column and direction, null until the first header click; ShowAircraft
        /// reapplies them to each fresh scan.
        /// </summary>
        private DataGridViewColumn _aircraftSortColumn;
        private bool _aircraftSortAscending;
        private DataGridView _inputGrid;
        private TabPage _inputPage;

        /// <summary>
        /// Orders aircraft rows by one column in either direction, breaking ties on the name column
        /// (index 0) in ascending order whatever the chosen direction.
        /// </summary>
        private sealed class AircraftRowComparer : IComparer
        {
            private readonly int _column;
            private readonly int _sign;

            public AircraftRowComparer(int column, bool ascending)
            {
                _column = column;
                _sign = ascending ? 1 : -1;
            }

            public int Compare(object x, object y)
            {
                DataGridViewRow a = (DataGridViewRow)x;
                DataGridViewRow b = (DataGridViewRow)y;
                int value = CompareValues(a.Cells[_column].Value, b.Cells[_column].Value) * _sign;
                if (value != 0)
                {
                    return value;
                }
                // Sorting by column 0 already compared names, so equal names stay tied.
                if (_column == 0)
                {
                    return 0;
                }
                // The tie-break ignores _sign: sorting column 5 descending still lists two rows
                // with the same value by name A to Z.
                return CompareValues(a.Cells[0].Value, b.Cells[0].Value);
            }

            /// <summary>
            /// Two boxed ints compare numerically; everything else compares as text, with null read
            /// as empty and case ignored under the current culture. So 9 sorts before 10 as ints,
            /// while the strings "9" and "10" would sort the other way. One int and one string fall
            /// to the text path.
            /// </summary>
            private static int CompareValues(object x, object y)
            {
                if (x is int && y is int)
                {
                    return ((int)x).CompareTo((int)y);
                }
                string sa = x == null ? "" : x.ToString();
                string sb = y == null ? "" : y.ToString();
                return string.Compare(sa, sb, StringComparison.CurrentCultureIgnoreCase);
            }
        }

        /// <summary>
        /// Created in OnLoad and disposed in OnFormClosed; the message callback, timers and status
        /// code check it for null.
        /// </summary>
        private SimConnectClient _client;
        private readonly ToolTip _tip = new ToolTip();
        /// <summary>
        /// Path shown in the header tooltip; starting as empty text makes the first state change,
        /// with a path or with null, count as a change.
        /// </summary>
        private string _lastAircraftPath = "";
        /// <summary>
        /// Baseline of the once-per-second message-rate sample in tmrUi_Tick; _messagesPerSecond
        /// holds its result for UpdateStatus.
        /// </summary>
        private long _lastMessageCount;
        private int _lastRateTick;
        private int _messagesPerSecond;
        /// <summary>
        /// Counts ApplyFilter last used. -1 never equals a clamped count, which is at least 0, so
        /// the first comparison counts as a change.
        /// </summary>
        private int _lastEngineCount = -1;
        private int _lastPayloadCount = -1;
        /// <summary>
        /// Latest result that reported a newer version, set only by AdoptUpdateStatus and read by
        /// the balloon notice and the download item.
        /// </summary>
        private UpdateStatus _update;
        /// <summary>
        /// Set while a balloon about _update is still owed; cleared when it is shown, or after a
        /// manual check's own dialog.
        /// </summary>
        private bool _updateNoticePending;
        private bool _updateCheckRunning;
        /// <summary>
        /// MinValue keeps a check due until the first one stamps the time; after that tmrConnect
        /// starts another once UpdateCheckEvery has passed.
        /// </summary>
        private DateTime _lastUpdateCheckUtc = DateTime.MinValue;
        /// <summary>
        /// Hidden window receiving SimConnect messages; its being non-null also marks OnLoad's
        /// one-time setup as done.
        /// </summary>
        private SimConnectWindow _simWindow;
        /// <summary>
        /// Grid searches ignore case and nonspacing marks such as accents.
        /// </summary>
        private const CompareOptions SearchOptions =
            CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace;
        private static readonly TimeSpan UpdateCheckEvery = TimeSpan.FromHours(24);

        private IContainer components;
        private TableLayoutPanel layoutRoot;
        private Panel pnlHeader;
        private Label lblAircraft;
        private Label lblAircraftSub;
        private Panel pnlGauges;
        private Panel pnlWarning;
        private Label lblWarning;
        private Button btnRestart;
        private Panel pnlFilter;
        private Label lblSearch;
        private TextBox txtSearch;
        private CheckBox chkOnlyLive;
        private TabControl tabMain;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel lblConnection;
        private ToolStripStatusLabel lblSimInfo;
        private ToolStripStatusLabel lblRate;
        private Button btnAccount;
        private ToolStripStatusLabel lblServer;
        private ToolStripStatusLabel lblVersion;
        private NotifyIcon trayIcon;
        private ContextMenuStrip trayMenu;
        private ToolStripMenuItem miShow;
        private ToolStripMenuItem miUpdate;
        private ToolStripMenuItem miCheckUpdate;
        private ToolStripMenuItem miAutoStart;
        private ToolStripSeparator miSep;
        private ToolStripMenuItem miExit;
        private System.Windows.Forms.Timer tmrUpload;
        private System.Windows.Forms.Timer tmrConnect;
        private System.Windows.Forms.Timer tmrUi;

        /// <summary>
        /// InitializeComponent must run first, because BuildGauges fills pnlGauges and BuildTabs
        /// fills tabMain. Nothing here touches SimConnect, which waits for OnLoad.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
            AppIcon.Apply(this);
            BuildGauges();
            BuildTabs();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Mono raises Load again whenever the handle is re-created (ShowInTaskbar does that);
            // the setup below runs once.
            if (_simWindow != null)
            {
                return;
            }
            DiagLog.Write("uygulama basladi -- surum " + UpdateChecker.CurrentDisplay +
                          ", SimConnect " + Program.EditionName(Program.Edition) +
                          (Program.EditionWasDetected ? " (calisan simulatorden)" : " (VARSAYILAN, simulator yok)") +
                          (Program.StartMinimized ? ", tepside" : ""));
            // Once pencere (HWND), sonra SimConnect (ona baglanir)
            _simWindow = new SimConnectWindow(OnSimConnectMessage);
            // The client gets the window's handle, so SimConnect messages reach
            // OnSimConnectMessage on the UI thread.
            _client = new SimConnectClient(_simWindow.Handle);
            // Handlers are attached before the first connection attempt at the end of OnLoad, so
            // no state change or reload is missed.
            _client.StateChanged += Client_StateChanged;
            _client.InputEventsReloaded += Client_InputEventsReloaded;
            // The first filter pass also records the engine and payload counts that tmrUi_Tick
            // compares against.
            ApplyFilter();
            UpdateStatus();
            _lastRateTick = Environment.TickCount;
            tmrConnect.Start();
            tmrUi.Start();
            // Creates the uploader now if a device key is stored; otherwise tmrConnect keeps
            // retrying.
            StartUploaderIfPossible();
            SetText(lblVersion, "sürüm " + UpdateChecker.CurrentDisplay);
            // Shows the tray icon, which AdoptUpdateStatus and MaybeShowUpdateNotice require,
            // before the update check starts.
            SetUpTray();
            StartUpdateCheck();
            StartAircraftScan();
            // Started after the timers, so its baselines are taken while they already run.
            StartWatchdog();
            tmrConnect_Tick(this, EventArgs.Empty); // ilk baglanti denemesini hemen yap
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Asks only when a recording is active and the close is not a Windows shutdown;
            // OnFormClosed covers shutdown without asking.
            if (e.CloseReason != CloseReason.WindowsShutDown && _uploader != null &&
                _uploader.Detector.IsActive)
            {
                DialogResult r = MessageBox.Show(this,
                    "Uçuş kaydı sürüyor." + Environment.NewLine + Environment.NewLine +
                    "Evet: kaydı bitir ve kapat" + Environment.NewLine +
                    "Hayır: kaydı açık bırak (sunucu 30 dakika sonra kendisi kapatır)" +
                    Environment.NewLine + "İptal: kapatma",
                    "FS Tracker", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                // Cancel keeps the window open. No lets the close go on without finishing the
                // recording.
                if (r == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                if (r == DialogResult.Yes)
                {
                    // Yes finishes the flight with the bound 2500 passed to FinishActiveFlight,
                    // showing the wait cursor while that call blocks the UI thread.
                    UseWaitCursor = true;
                    _uploader.FinishActiveFlight(2500);
                    UseWaitCursor = false;
                }
            }
            base.OnFormClosing(e);
            // Mono's Application.Exit (and so Restart) skips FormClosed, and its NotifyIcon is not
            // disposed with the container; a tray icon still shown then keeps the exiting process
            // spinning in its finalizer, so it is hidden as soon as the close goes ahead.
            if (!e.Cancel)
            {
                trayIcon.Visible = false;
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // On shutdown the closing prompt was skipped, so the active flight is finished here
            // with the smaller bound of 1000.
            bool shuttingDown = e.CloseReason == CloseReason.WindowsShutDown;
            DiagLog.Write("uygulama kapaniyor -- sebep=" + e.CloseReason +
                ", acik kayit=" + (_uploader != null && _uploader.Detector.IsActive));
            if (shuttingDown && _uploader != null)
            {
                _uploader.FinishActiveFlight(1000);
            }
            // Timers stop before the uploader and client are disposed, so no later tick reaches
            // them. The watchdog is disposed for the same reason, since it could post
            // RestartTimers.
            tmrConnect.Stop();
            tmrUi.Stop();
            tmrUpload.Stop();
            if (_watchdog != null)
            {
                _watchdog.Dispose();
                _watchdog = null;
            }
            trayIcon.Visible = false;
            // Disposal runs uploader, then client, then the message window whose handle the client
            // was built with.
            if (_uploader != null)
            {
                _uploader.Dispose();
            }
            if (_client != null)
            {
                _client.Dispose();
            }
            if (_simWindow != null)
            {
                _simWindow.Dispose();
                _simWindow = null;
            }
            base.OnFormClosed(e);
        }

        // --- Gauge grid built at design-less runtime ---

        private void OnSimConnectMessage()
        {
            // Called by SimConnectWindow when a message waits. The window exists before _client is
            // assigned in OnLoad, hence the null check.
            if (_client != null)
            {
                _client.ReceiveMessage();
            }
        }

        /// <summary>
        /// Gauge strip: one row of six equal columns, 100/6 ≈ 16.67 percent each, filled left to
        /// right by AddGauge.
        /// </summary>
        private void BuildGauges()
        {
            TableLayoutPanel row = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                BackColor = GaugeBack,
                ColumnCount = 6,
                RowCount = 1,
                Margin = new Padding(0),
            };
            for (int i = 0; i < 6; i++)
            {
                row.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f / 6));
            }
            row.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));

            // Speeds, altitude and vertical speed show whole numbers, Mach two decimals, and
            // heading its own three-digit form.
            AddGauge(row, 0, "IAS · kt", delegate { return Num(SimVarCatalog.IndicatedAirspeed, 0); }, null);
            AddGauge(row, 1, "İRTİFA · ft", delegate { return Num(SimVarCatalog.IndicatedAltitude, 0); }, null);
            AddGauge(row, 2, "ROTA · °", ReadHeading, null);
            AddGauge(row, 3, "V/S · ft/dk", delegate { return Num(SimVarCatalog.VerticalSpeed, 0); }, ReadVerticalSpeedColor);
            AddGauge(row, 4, "YER HIZI · kt", delegate { return Num(SimVarCatalog.GroundSpeed, 0); }, null);
            AddGauge(row, 5, "MACH", delegate { return Num(SimVarCatalog.Mach, 2); }, null);

            pnlGauges.Controls.Add(row);
        }

        /// <summary>
        /// Builds a tile from a caption strip and a large value label, places it in its column, and
        /// registers it for UpdateGauges. The Fill label is added before the Top caption, so
        /// docking gives the caption its 20-pixel strip first and the value takes the rest.
        /// UseMnemonic is off so an ampersand is drawn as is.
        /// </summary>
        private void AddGauge(TableLayoutPanel host, int column, string caption, Func<string> read, Func<Color> color)
        {
            Label value = new Label
            {
                Dock = DockStyle.Fill,
                Font = new Font("Segoe UI", 22F, FontStyle.Bold),
                ForeColor = GaugeValue,
                TextAlign = ContentAlignment.MiddleCenter,
                Text = "—",
                UseMnemonic = false,
            };
            Label cap = new Label
            {
                Dock = DockStyle.Top,
                Height = 20,
                Font = new Font("Segoe UI", 8F),
                ForeColor = GaugeCaption,
                TextAlign = ContentAlignment.MiddleCenter,
                Text = caption,
                UseMnemonic = false,
            };
            Panel cell = new Panel { Dock = DockStyle.Fill, Margin = new Padding(0), BackColor = GaugeBack };
            cell.Controls.Add(value);
            cell.Controls.Add(cap);
            host.Controls.Add(cell, column, 0);
            _gauges.Add(new Gauge { ValueLabel = value, Read = read, Color = color });
        }

        /// <summary>
        /// Gives "—" when the variable is missing or has no value. Otherwise it uses "N" format
        /// with the given decimals in the current culture, so 12345.6 with 0 decimals reads
        /// "12,346" in an English culture.
        /// </summary>
        private static string Num(SimVar v, int decimals)
        {
            if (v == null || !v.HasValue)
            {
                return "—";
            }
            return v.Value.ToString("N" + decimals, CultureInfo.CurrentCulture);
        }

        private static string ReadHeading()
        {
            SimVar v = SimVarCatalog.HeadingMagnetic;
            if (v == null || !v.HasValue)
            {
                return "—";
            }
            // Rounds, then wraps into 0..359. -5.4 rounds to -5, and -5 % 360 is -5; adding 360
            // gives 355, which % 360 leaves as "355". 359.6 rounds to 360 and wraps to "000".
            int deg = ((int)Math.Round(v.Value) % 360 + 360) % 360;
            return deg.ToString("000", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Above +100 gives Climb and below -100 gives Descend; values in between, and no value,
        /// keep the normal colour. So 50 stays neutral and -250 turns Descend.
        /// </summary>
        private static Color ReadVerticalSpeedColor()
        {
            SimVar v = SimVarCatalog.VerticalSpeed;
            if (v == null || !v.HasValue)
            {
                return GaugeValue;
            }
            if (v.Value > 100)
            {
                return Climb;
            }
            if (v.Value < -100)
            {
                return Descend;
            }
            return GaugeValue;
        }

        /// <summary>
        /// Runs every UI tick and refreshes each gauge, then the header title and subtitle.
        /// Assignments are skipped when nothing changed, so an idle display causes no repaint.
        /// </summary>
        private void UpdateGauges()
        {
            foreach (Gauge g in _gauges)
            {
                string text = g.Read();
                if (text != g.Last)
                {
                    g.Last = text;
                    g.ValueLabel.Text = text;
                }
                if (g.Color != null)
                {
                    Color c = g.Color();
                    if (g.ValueLabel.ForeColor != c)
                    {
                        g.ValueLabel.ForeColor = c;
                    }
                }
            }
            // Shows the aircraft title once a non-empty one arrives; otherwise a waiting message
            // when connected, or a no-connection message when not.
            string title = SimVarCatalog.Title.HasValue && !string.IsNullOrEmpty(SimVarCatalog.Title.TextValue)
                ? SimVarCatalog.Title.TextValue
                : (_client != null && _client.IsConnected ? "(uçak bilgisi bekleniyor)" : "Simülatör bağlantısı yok");
            if (lblAircraft.Text != title)
            {
                lblAircraft.Text = title;
            }
            string subtitle = BuildSubtitle();
            if (lblAircraftSub.Text != subtitle)
            {
                lblAircraftSub.Text = subtitle;
            }
        }

        /// <summary>
        /// Joins livery, ATC id, ground/air state and a pause marker with a dot separator. Missing
        /// parts are skipped, so with nothing known the result is empty text.
        /// </summary>
        private string BuildSubtitle()
        {
            List<string> parts = new List<string>();
            AddIfText(parts, SimVarCatalog.LiveryName);
            AddIfText(parts, SimVarCatalog.AtcId);
            if (SimVarCatalog.OnGround != null && SimVarCatalog.OnGround.HasValue)
            {
                // Any nonzero OnGround value reads as on the ground, zero as airborne.
                parts.Add(SimVarCatalog.OnGround.Value != 0 ? "yerde" : "havada");
            }
            if (_client != null && _client.IsPaused)
            {
                parts.Add("DURAKLATILDI");
            }
            return string.Join("  ·  ", parts.ToArray());
        }

        private static void AddIfText(List<string> parts, SimVar v)
        {
            if (v != null && v.HasValue && !string.IsNullOrEmpty(v.TextValue))
            {
                parts.Add(v.TextValue);
            }
        }

        // --- Tabs ---

        private void BuildTabs()
        {
            // One tab per category in SimVarCatalog.Categories. For each, All is scanned and that
            // category's variables become rows in catalog order. Each row Tag holds the SimVar for
            // ReadValue and ApplyFilter. The page Tag holds the grid, which is how
            // UpdateVisibleGrid finds the selected tab's grid.
            foreach (string category in SimVarCatalog.Categories)
            {
                DataGridView grid = CreateSimVarGrid();
                foreach (SimVar v in SimVarCatalog.All)
                {
                    if (v.Category != category)
                    {
                        continue;
                    }
                    // Cells follow CreateSimVarGrid's column order; UpdateVisibleGrid later
                    // rewrites column 1 only.
                    int row = grid.Rows.Add(v.Display, "—", v.UnitLabel, v.Name);
                    grid.Rows[row].Tag = v;
                }
                TabPage page = new TabPage(category) { BackColor = Color.White, Padding = new Padding(0), Tag = grid };
                page.Controls.Add(grid);
                tabMain.TabPages.Add(page);
                _grids.Add(grid);
            }

            BuildInputEventTab();
            BuildAircraftTab();
        }

        /// <summary>
        /// The page Tag lets UpdateVisibleGrid refresh this grid too. It stays out of _grids
        /// because its row tags are InputEvent, not SimVar. Rows arrive through
        /// Client_InputEventsReloaded.
        /// </summary>
        private void BuildInputEventTab()
        {
            _inputGrid = CreateInputEventGrid();
            _inputPage = new TabPage(InputTabTitle) { BackColor = Color.White, Padding = new Padding(0), Tag = _inputGrid };
            _inputPage.Controls.Add(_inputGrid);
            tabMain.TabPages.Add(_inputPage);
        }

        /// <summary>
        /// Rebuilds the input-event rows from the client's list on each reload. Layout is suspended
        /// and the current cell cleared before the bulk removal, as elsewhere in this form.
        /// </summary>
        private void Client_InputEventsReloaded(object sender, EventArgs e)
        {
            _inputGrid.SuspendLayout();
            _inputGrid.CurrentCell = null;
            _inputGrid.Rows.Clear();
            foreach (InputEvent ev in _client.InputEvents)
            {
                // The hash shows as 16 zero-padded upper-case hex digits, e.g. 255 becomes
                // "00000000000000FF".
                int row = _inputGrid.Rows.Add(ev.Name, "—", ev.TypeLabel, ev.Hash.ToString("X16"));
                _inputGrid.Rows[row].Tag = ev;
            }
            _inputGrid.ResumeLayout();
            int count = _client.InputEvents.Count;
            _inputPage.Text = count == 0 ? InputTabTitle : InputTabTitle + " (" + count + ")";
            // Fresh rows start visible, so the current search and live-only settings are
            // reapplied.
            ApplyFilter();
        }

        /// <summary>
        /// The page has no Tag, so UpdateVisibleGrid skips it; ReadValue could not cast its
        /// InstalledAircraft row tags. The grid (Fill) is added before the footer (Bottom), and the
        /// note (Fill) before the link (Right), so docked strips are placed first and the fill
        /// controls take what remains.
        /// </summary>
        private void BuildAircraftTab()
        {
            _aircraftGrid = CreateAircraftGrid();
            _aircraftGrid.ColumnHeaderMouseClick += AircraftGrid_ColumnHeaderMouseClick;

            _aircraftNote = new Label
            {
                Dock = DockStyle.Fill, AutoSize = false, TextAlign = ContentAlignment.MiddleLeft,
                ForeColor = TextMuted, Padding = new Padding(8, 0, 0, 0), Text = "Taranıyor…",
            };
            _aircraftRefresh = new LinkLabel
            {
                Dock = DockStyle.Right, AutoSize = false, Width = 70,
                TextAlign = ContentAlignment.MiddleRight, Padding = new Padding(0, 0, 10, 0),
                Text = "Yenile", LinkBehavior = LinkBehavior.HoverUnderline,
            };
            _aircraftRefresh.LinkClicked += delegate { StartAircraftScan(); };
            Panel foot = new Panel { Dock = DockStyle.Bottom, Height = 26, BackColor = Color.White };
            foot.Controls.Add(_aircraftNote);
            foot.Controls.Add(_aircraftRefresh);

            _aircraftPage = new TabPage(AircraftTabTitle) { BackColor = Color.White, Padding = new Padding(0) };
            _aircraftPage.Controls.Add(_aircraftGrid);
            _aircraftPage.Controls.Add(foot);
            tabMain.TabPages.Add(_aircraftPage);
        }

        /// <summary>
        /// Column order matches the Rows.Add call and cell indexes in ShowAircraft. Programmatic
        /// sort mode lets header clicks show a glyph while SortAircraft does the sorting.
        /// </summary>
        private static DataGridView CreateAircraftGrid()
        {
            DataGridView grid = CreateStyledGrid();
            DataGridViewTextBoxColumn name = NewColumn("Uçak", 0, null, HorizontalAlignment.Left, TextValue);
            name.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            grid.Columns.Add(name);
            grid.Columns.Add(NewColumn("ICAO", 70, new Font("Consolas", 9F), HorizontalAlignment.Left, TextValue));
            grid.Columns.Add(NewColumn("AIRAC", 115, null, HorizontalAlignment.Left, TextMuted));
            grid.Columns.Add(NewColumn("Livery", 75, null, HorizontalAlignment.Right, TextMuted));
            grid.Columns.Add(NewColumn("Yayıncı", 150, null, HorizontalAlignment.Left, TextMuted));
            grid.Columns.Add(NewColumn("Sim", 90, null, HorizontalAlignment.Left, TextMuted));
            grid.Columns.Add(NewColumn("Kaynak", 90, null, HorizontalAlignment.Left, TextMuted));
            foreach (DataGridViewColumn c in grid.Columns)
            {
                c.SortMode = DataGridViewColumnSortMode.Programmatic;
            }
            return grid;
        }

        /// <summary>
        /// Ignored while a scan runs. Otherwise the link is blanked and the note and tab title
        /// reset. The scan then runs on a thread-pool thread and its result is posted to
        /// ShowAircraft on the UI thread.
        /// </summary>
        private void StartAircraftScan()
        {
            if (_aircraftScanning)
            {
                return;
            }
            _aircraftScanning = true;
            SetText(_aircraftRefresh, "");
            SetText(_aircraftNote, "Taranıyor…");
            _aircraftPage.Text = AircraftTabTitle;
            ThreadPool.QueueUserWorkItem(delegate
            {
                List<InstalledAircraft> list;
                string note;
                try
                {
                    // Any exception becomes an empty list plus an error note in the footer, and is
                    // written to the diagnostic log.
                    list = InstalledAircraftScanner.Scan(out note);
                }
                catch (Exception ex)
                {
                    list = new List<InstalledAircraft>();
                    note = "Tarama başarısız: " + ex.Message;
                    DiagLog.Write("ucak taramasi basarisiz: " + ex);
                }
                BeginInvokeSafe(delegate { ShowAircraft(list, note); });
            });
        }

        /// <summary>
        /// Posts to the UI thread, or drops the action when the form is closed, closing or has no
        /// handle yet. The catches cover disposal between the check and BeginInvoke.
        /// </summary>
        private void BeginInvokeSafe(MethodInvoker action)
        {
            try
            {
                if (IsDisposed || Disposing || !IsHandleCreated)
                {
                    return;
                }
                BeginInvoke(action);
            }
            catch (ObjectDisposedException) { }
            catch (InvalidOperationException) { }
        }

        /// <summary>
        /// Fills the aircraft grid on the UI thread and ends the scanning state. Each row keeps its
        /// InstalledAircraft as Tag for filtering, with the package as the name tooltip and nav
        /// details on the AIRAC cell. Expired cycles are coloured and counted, then the current
        /// search and remembered sort are reapplied to the unordered new rows.
        /// </summary>
        private void ShowAircraft(List<InstalledAircraft> list, string note)
        {
            _aircraftScanning = false;
            if (_aircraftGrid == null)
            {
                return;
            }
            _aircraftGrid.SuspendLayout();
            _aircraftGrid.CurrentCell = null;
            _aircraftGrid.Rows.Clear();
            // Taken once, so every row is judged against the same moment.
            DateTime today = DateTime.Now;
            int expired = 0;
            foreach (InstalledAircraft a in list)
            {
                int row = _aircraftGrid.Rows.Add(a.Name, a.Icao, AiracText(a.Nav, today), a.Liveries, a.Publisher, a.Sim, a.Source);
                DataGridViewRow r = _aircraftGrid.Rows[row];
                r.Tag = a;
                r.Cells[0].ToolTipText = a.Package;
                r.Cells[2].ToolTipText = AiracTooltip(a.Nav);
                if (a.Nav != null && a.Nav.IsExpired(today))
                {
                    expired++;
                    r.Cells[2].Style.ForeColor = AiracOld;
                }
            }
            _aircraftGrid.ResumeLayout();
            _aircraftPage.Text = list.Count == 0 ? AircraftTabTitle : AircraftTabTitle + " (" + list.Count + ")";
            if (expired > 0)
            {
                // Appends the expired count to the note, e.g. 3 gives "… · AIRAC eski: 3 uçak".
                note = note + " · AIRAC eski: " + expired + " uçak";
            }
            SetText(_aircraftNote, note);
            SetText(_aircraftRefresh, "Yenile");
            ApplyAircraftFilter(txtSearch.Text.Trim());
            // Yeni listede oncekinin siralamasi gecerli degil -- onu uygula
            SortAircraft(_aircraftSortColumn, _aircraftSortAscending);
        }

        /// <summary>
        /// Clicking the sorted column while ascending turns it descending; any other click sorts
        /// ascending. Repeated clicks on one header therefore alternate A-Z, Z-A. Clicks outside
        /// the column range are ignored.
        /// </summary>
        private void AircraftGrid_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex < 0 || e.ColumnIndex >= _aircraftGrid.Columns.Count)
            {
                return;
            }
            DataGridViewColumn col = _aircraftGrid.Columns[e.ColumnIndex];
            bool ascending = !(ReferenceEquals(col, _aircraftSortColumn) && _aircraftSortAscending);
            SortAircraft(col, ascending);
        }

        /// <summary>
        /// With no column or an empty grid it returns without touching the remembered sort, so
        /// ShowAircraft can call it unconditionally. Otherwise it sorts and moves the glyph from
        /// the previous column to this one.
        /// </summary>
        private void SortAircraft(DataGridViewColumn col, bool ascending)
        {
            if (col == null || _aircraftGrid == null || _aircraftGrid.Rows.Count == 0)
            {
                return;
            }
            _aircraftGrid.CurrentCell = null;
            _aircraftGrid.Sort(new AircraftRowComparer(col.Index, ascending));
            if (_aircraftSortColumn != null && !ReferenceEquals(_aircraftSortColumn, col))
            {
                _aircraftSortColumn.HeaderCell.SortGlyphDirection = SortOrder.None;
            }
            col.HeaderCell.SortGlyphDirection = ascending ? SortOrder.Ascending : SortOrder.Descending;
            _aircraftSortColumn = col;
            _aircraftSortAscending = ascending;
        }

        /// <summary>
        /// Empty without nav data or a cycle; otherwise the cycle, with " · eski" appended when
        /// IsExpired reports it out of date.
        /// </summary>
        private static string AiracText(NavCycle nav, DateTime today)
        {
            if (nav == null || string.IsNullOrEmpty(nav.Cycle))
            {
                return "";
            }
            return nav.IsExpired(today) ? nav.Cycle + " · eski" : nav.Cycle;
        }

        /// <summary>
        /// Gives a fixed message without nav data. Otherwise the first line holds the cycle, plus
        /// revision and provider when known. A validity line follows only when both dates exist, in
        /// short-date format, then a source line when an origin is given.
        /// </summary>
        private static string AiracTooltip(NavCycle nav)
        {
            if (nav == null)
            {
                return "Navigasyon verisi bulunamadı";
            }
            StringBuilder sb = new StringBuilder();
            sb.Append("AIRAC ").Append(nav.Cycle);
            if (!string.IsNullOrEmpty(nav.Revision))
            {
                sb.Append(" rev ").Append(nav.Revision);
            }
            if (!string.IsNullOrEmpty(nav.Provider))
            {
                sb.Append(" · ").Append(nav.Provider);
            }
            if (nav.ValidFrom != null && nav.ValidTo != null)
            {
                sb.Append(Environment.NewLine).Append("Geçerlilik: ")
                  .Append(nav.ValidFrom.Value.ToString("d", CultureInfo.CurrentCulture))
                  .Append(" – ")
                  .Append(nav.ValidTo.Value.ToString("d", CultureInfo.CurrentCulture));
            }
            if (!string.IsNullOrEmpty(nav.Origin))
            {
                sb.Append(Environment.NewLine).Append("Kaynak: ").Append(nav.Origin);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Shows rows whose name, ICAO, publisher, package or nav cycle contains the query; an
        /// empty query shows all. The live-only checkbox plays no part here.
        /// </summary>
        private void ApplyAircraftFilter(string query)
        {
            if (_aircraftGrid == null || _aircraftGrid.Rows.Count == 0)
            {
                return;
            }
            _aircraftGrid.SuspendLayout();
            _aircraftGrid.CurrentCell = null;
            CompareInfo compare = CultureInfo.CurrentCulture.CompareInfo;
            foreach (DataGridViewRow row in _aircraftGrid.Rows)
            {
                InstalledAircraft a = (InstalledAircraft)row.Tag;
                bool visible = query.Length == 0 ||
                    compare.IndexOf(a.Name, query, SearchOptions) >= 0 ||
                    compare.IndexOf(a.Icao, query, SearchOptions) >= 0 ||
                    compare.IndexOf(a.Publisher, query, SearchOptions) >= 0 ||
                    compare.IndexOf(a.Package, query, SearchOptions) >= 0 ||
                    (a.Nav != null && a.Nav.Cycle != null && compare.IndexOf(a.Nav.Cycle, query, SearchOptions) >= 0);
                if (row.Visible != visible)
                {
                    row.Visible = visible;
                }
            }
            _aircraftGrid.ResumeLayout();
        }

        /// <summary>
        /// Shared grid setup: read-only, single full-row selection, no added, deleted or resized
        /// rows, 30-pixel headers, 23-pixel rows, vertical scrolling and alternating row colour.
        /// </summary>
        private static DataGridView CreateStyledGrid()
        {
            DataGridView grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                BorderStyle = BorderStyle.None,
                BackgroundColor = Color.White,
                GridColor = GridLine,
                CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal,
                ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single,
                EnableHeadersVisualStyles = false,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToResizeRows = false,
                AllowUserToOrderColumns = false,
                ReadOnly = true,
                RowHeadersVisible = false,
                MultiSelect = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                ScrollBars = ScrollBars.Vertical,
                ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing,
                ColumnHeadersHeight = 30,
                RowTemplate = { Height = 23 },
                DefaultCellStyle =
                {
                    SelectionBackColor = Color.FromArgb(222, 232, 245),
                    SelectionForeColor = TextValue,
                    Padding = new Padding(6, 0, 6, 0),
                },
                AlternatingRowsDefaultCellStyle = { BackColor = GridAlt },
                ColumnHeadersDefaultCellStyle =
                {
                    BackColor = Color.FromArgb(238, 241, 245),
                    ForeColor = Color.FromArgb(70, 78, 90),
                    Font = new Font("Segoe UI Semibold", 9F, FontStyle.Bold),
                    Padding = new Padding(6, 0, 6, 0),
                },
            };
            SetDoubleBuffered(grid);
            return grid;
        }

        /// <summary>
        /// Column order is relied on: BuildTabs adds cells in this order and UpdateVisibleGrid
        /// writes index 1.
        /// </summary>
        private static DataGridView CreateSimVarGrid()
        {
            DataGridView grid = CreateStyledGrid();
            grid.Columns.Add(NewColumn("Değişken", 230, null, HorizontalAlignment.Left, TextValue));
            grid.Columns.Add(NewColumn("Değer", 230, new Font("Consolas", 10F), HorizontalAlignment.Right, TextValue));
            grid.Columns.Add(NewColumn("Birim", 70, null, HorizontalAlignment.Left, TextMuted));
            DataGridViewTextBoxColumn last = NewColumn("SimVar", 0, new Font("Consolas", 8.5F), HorizontalAlignment.Left, TextMuted);
            last.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            grid.Columns.Add(last);
            return grid;
        }

        /// <summary>
        /// Keeps the value at index 1 like the variable grid, so one loop in UpdateVisibleGrid
        /// serves both.
        /// </summary>
        private static DataGridView CreateInputEventGrid()
        {
            DataGridView grid = CreateStyledGrid();
            grid.Columns.Add(NewColumn("Girdi olayı", 330, new Font("Consolas", 9F), HorizontalAlignment.Left, TextValue));
            grid.Columns.Add(NewColumn("Değer", 130, new Font("Consolas", 10F), HorizontalAlignment.Right, TextValue));
            grid.Columns.Add(NewColumn("Tip", 70, null, HorizontalAlignment.Left, TextMuted));
            DataGridViewTextBoxColumn last = NewColumn("Hash", 0, new Font("Consolas", 8.5F), HorizontalAlignment.Left, TextMuted);
            last.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            grid.Columns.Add(last);
            return grid;
        }

        /// <summary>
        /// A width of 0 or less keeps the default for columns set to Fill by the caller. Only Right
        /// maps to right alignment; any other value maps to left. Columns stay unsortable unless a
        /// caller changes SortMode.
        /// </summary>
        private static DataGridViewTextBoxColumn NewColumn(
            string header, int width, Font font, HorizontalAlignment align, Color fore)
        {
            DataGridViewTextBoxColumn col = new DataGridViewTextBoxColumn
            {
                HeaderText = header,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                Resizable = DataGridViewTriState.True,
            };
            if (width > 0)
            {
                col.Width = width;
            }
            col.DefaultCellStyle.Alignment = align == HorizontalAlignment.Right
                ? DataGridViewContentAlignment.MiddleRight
                : DataGridViewContentAlignment.MiddleLeft;
            col.DefaultCellStyle.ForeColor = fore;
            if (font != null)
            {
                col.DefaultCellStyle.Font = font;
            }
            return col;
        }

        /// <summary>
        /// When reflection finds no DoubleBuffered property, the grid is left unchanged.
        /// </summary>
        private static void SetDoubleBuffered(DataGridView grid)
        {
            // Uzun listelerin titremesini onler (protected property, erisim yansimayla)
            PropertyInfo p = typeof(DataGridView).GetProperty(
                "DoubleBuffered", BindingFlags.NonPublic | BindingFlags.Instance);
            if (p != null)
            {
                p.SetValue(grid, true, null);
            }
        }

        /// <summary>
        /// Refreshes only the grid carried in the selected tab's Tag, so other tabs wait until
        /// selected. Hidden rows are skipped and unchanged cells are not written.
        /// </summary>
        private void UpdateVisibleGrid()
        {
            TabPage page = tabMain.SelectedTab;
            if (page == null)
            {
                return;
            }
            DataGridView grid = page.Tag as DataGridView;
            if (grid == null)
            {
                return;
            }
            // Gorunur satirlar yerinde guncellenir -- grid hic yeniden kurulmaz (asla titremez)
            foreach (DataGridViewRow row in grid.Rows)
            {
                if (!row.Visible)
                {
                    continue;
                }
                bool muted;
                string text = ReadValue(row.Tag, out muted);
                DataGridViewCell cell = row.Cells[1];
                if (Equals(cell.Value, text))
                {
                    continue;
                }
                cell.Value = text;
                // Values over 22 characters also get the full text as tooltip; shorter ones clear
                // it.
                cell.ToolTipText = text.Length > 22 ? text : string.Empty;
                Color color = muted ? TextMuted : TextValue;
                if (cell.Style.ForeColor != color)
                {
                    cell.Style.ForeColor = color;
                }
            }
        }

        /// <summary>
        /// A SimVar is muted when it has an error or no value. Any other tag is cast to InputEvent
        /// and muted until it has fired, so a tag of a third type would throw.
        /// </summary>
        private static string ReadValue(object tag, out bool muted)
        {
            SimVar v = tag as SimVar;
            if (v != null)
            {
                muted = v.Error != null || !v.HasValue;
                return v.FormattedValue;
            }
            InputEvent e = (InputEvent)tag;
            muted = !e.HasValue; // hic ates olmadi
            return e.FormattedValue;
        }

        // --- Filtering ---

        private void Filter_Changed(object sender, EventArgs e)
        {
            // Wired to both the search box and the live-only checkbox.
            ApplyFilter();
        }

        /// <summary>
        /// A variable row is shown only when its engine index fits the engine count and its payload
        /// index fits the station count. It must also have a value if live-only is on, and match
        /// the query. With two engines reported, a row with EngineIndex 3 is hidden. The counts
        /// used are saved so tmrUi_Tick can refilter when they change.
        /// </summary>
        private void ApplyFilter()
        {
            string query = txtSearch.Text.Trim();
            bool onlyLive = chkOnlyLive.Checked;
            int engines = EffectiveEngineCount();
            int stations = EffectivePayloadCount();
            _lastEngineCount = engines;
            _lastPayloadCount = stations;

            foreach (DataGridView grid in _grids)
            {
                grid.SuspendLayout();
                grid.CurrentCell = null;
                foreach (DataGridViewRow row in grid.Rows)
                {
                    SimVar v = (SimVar)row.Tag;
                    bool visible = v.EngineIndex <= engines
                                   && v.PayloadIndex <= stations
                                   && (!onlyLive || v.HasValue)
                                   && (query.Length == 0 || Matches(v, query));
                    if (row.Visible != visible)
                    {
                        row.Visible = visible;
                    }
                }
                grid.ResumeLayout();
            }
            // The same trimmed query drives the other two grids; the aircraft filter ignores
            // live-only.
            ApplyInputEventFilter(query, onlyLive);
            ApplyAircraftFilter(query);
        }

        private void ApplyInputEventFilter(string query, bool onlyLive)
        {
            if (_inputGrid == null)
            {
                return;
            }
            _inputGrid.SuspendLayout();
            _inputGrid.CurrentCell = null;
            CompareInfo compare = CultureInfo.CurrentCulture.CompareInfo;
            foreach (DataGridViewRow row in _inputGrid.Rows)
            {
                InputEvent ev = (InputEvent)row.Tag;
                bool visible = (!onlyLive || ev.HasValue)
                               && (query.Length == 0 || compare.IndexOf(ev.Name, query, SearchOptions) >= 0);
                if (row.Visible != visible)
                {
                    row.Visible = visible;
                }
            }
            _inputGrid.ResumeLayout();
        }

        /// <summary>
        /// Matching on category means typing a category name shows that whole category.
        /// </summary>
        private static bool Matches(SimVar v, string query)
        {
            CompareInfo compare = CultureInfo.CurrentCulture.CompareInfo;
            return compare.IndexOf(v.Display, query, SearchOptions) >= 0
                   || compare.IndexOf(v.Name, query, SearchOptions) >= 0
                   || compare.IndexOf(v.Category, query, SearchOptions) >= 0;
        }

        // --- Timers ---

        private int EffectiveEngineCount()
        {
            // Clamped to 0..4; while the count is unknown it is 4, so no engine rows are hidden.
            return Clamp(SimVarCatalog.EngineCount, 4);
        }

        private int EffectivePayloadCount()
        {
            return Clamp(SimVarCatalog.PayloadStationCount, SimVarCatalog.MaxPayloadStations);
        }

        /// <summary>
        /// Returns max when the variable is missing or has no value; otherwise rounds and clamps to
        /// 0..max. So 2.4 gives 2, -1 gives 0, and 7 with max 4 gives 4.
        /// </summary>
        private static int Clamp(SimVar v, int max)
        {
            if (v == null || !v.HasValue)
            {
                return max;
            }
            int n = (int)Math.Round(v.Value);
            if (n < 0)
            {
                return 0;
            }
            return n > max ? max : n;
        }

        /// <summary>
        /// Every 100 ms this stamps the watchdog, refreshes gauges and the visible grid, and lets
        /// the uploader sample. It refilters when the engine or payload count changed, and about
        /// once a second updates the rate and status strip.
        /// </summary>
        private void tmrUi_Tick(object sender, EventArgs e)
        {
            _lastUiTickAt = Environment.TickCount;
            UpdateGauges();
            UpdateVisibleGrid();
            if (_uploader != null && _client != null)
            {
                _uploader.SampleFast(_client.IsConnected);
            }

            // Engine/payload count changes can toggle multi-engine variables
            if (EffectiveEngineCount() != _lastEngineCount || EffectivePayloadCount() != _lastPayloadCount)
            {
                ApplyFilter();
            }

            // Message rate
            int now = Environment.TickCount;
            // The rate uses the real elapsed time: 2500 new messages over 1250 ms give 2500 * 1000
            // / 1250 = 2000 per second. The product is taken in long before dividing.
            int elapsed = now - _lastRateTick;
            if (elapsed >= 1000)
            {
                long count = _client != null ? _client.MessageCount : 0;
                _messagesPerSecond = (int)((count - _lastMessageCount) * 1000L / elapsed);
                _lastMessageCount = count;
                _lastRateTick = now;
                UpdateStatus();
            }
        }

        // --- Watchdog ---

        private const int WatchdogPeriodMs = 15000;
        /// <summary>
        /// A timer counts as stalled after 20000 ms without a tick; the heartbeat is logged on
        /// every 4th check.
        /// </summary>
        private const int TimersDeadAfterMs = 20000;
        /// <summary>
        /// Written by the UI-thread timers and read by the watchdog on a thread-pool thread.
        /// </summary>
        private int _lastUiTickAt;
        private int _lastUploadTickAt;
        private int _watchdogTicks;
        /// <summary>
        /// Set once an edition restart has been tried, so this process never tries again.
        /// </summary>
        private bool _editionRestartTried;
        private const int HeartbeatEveryTicks = 4;
        /// <summary>
        /// Being a thread-pool timer, it keeps firing when the UI timers stall.
        /// </summary>
        private System.Threading.Timer _watchdog;

        /// <summary>
        /// Both stamps start now, so the first check, 15000 ms later, does not read stale values.
        /// </summary>
        private void StartWatchdog()
        {
            _lastUiTickAt = Environment.TickCount;
            _lastUploadTickAt = Environment.TickCount;
            _watchdog = new System.Threading.Timer(WatchdogTick, null, WatchdogPeriodMs, WatchdogPeriodMs);
        }

        /// <summary>
        /// Form zamanlayicilarinin tikleyip tiklemedigine bakan nobetci;
        /// biri tiklamiyorsa zamanlayicilar yeniden kurulur.
        /// </summary>
        private void WatchdogTick(object state)
        {
            // Suppose tmrUi last ticked at T and the check runs at T + 21000: uiIdle is 21000 ≥
            // 20000, so the timers are rebuilt. Without an uploader, uploadIdle is 0 and never
            // counts as stalled. The restart is posted to the UI thread because this runs on the
            // thread pool.
            int now = Environment.TickCount;
            int uiIdle = now - _lastUiTickAt;
            bool hasUploader = _uploader != null;
            int uploadIdle = hasUploader ? now - _lastUploadTickAt : 0;

            Heartbeat(uiIdle, uploadIdle, hasUploader);

            bool uiDead = uiIdle >= TimersDeadAfterMs;
            bool uploadDead = hasUploader && uploadIdle >= TimersDeadAfterMs;
            if (!uiDead && !uploadDead)
            {
                return;
            }
            DiagLog.Write(string.Format(CultureInfo.InvariantCulture,
                "nobetci: zamanlayici tiklamiyor (ui={0} ms, gonderim={1} ms) -- yeniden kuruluyor",
                uiIdle, hasUploader ? uploadIdle : -1));
            try
            {
                // BeginInvoke needs a live handle; the catch covers it going away after the check.
                if (IsHandleCreated && !IsDisposed)
                {
                    BeginInvoke(new Action(RestartTimers));
                }
            }
            catch (InvalidOperationException) { }
        }

        // Her ~1 dakikada bir canlilik satiri (tanilama kaydi).
        private void Heartbeat(int uiIdle, int uploadIdle, bool hasUploader)
        {
            // Logs only on checks divisible by 4, i.e. 4, 8, 12 and so on.
            if (++_watchdogTicks % HeartbeatEveryTicks != 0)
            {
                return;
            }
            SimConnectClient c = _client;
            // States are checked in order: no client, connected, handshake pending, fatal with
            // last error, then waiting.
            string sim = c == null ? "yok"
                : c.IsConnected ? "bagli"
                : c.IsHandshakePending ? "el-sikisma-bekliyor"
                : c.IsFatal ? "hata(" + (c.LastError ?? "-") + ")"
                : "simulator-bekliyor";
            DiagLog.Write(string.Format(CultureInfo.InvariantCulture,
                "durum: sim={0} gonderici={1} ui={2}ms gonderim={3}ms",
                sim, hasUploader ? "kurulu" : "YOK",
                uiIdle, hasUploader ? uploadIdle : -1));
        }

        /// <summary>
        /// Stamps are reset before the restart so the next check does not flag the timers again.
        /// tmrUpload restarts only when an uploader exists, since it starts together with one.
        /// </summary>
        private void RestartTimers()
        {
            _lastUiTickAt = Environment.TickCount;
            _lastUploadTickAt = Environment.TickCount;
            tmrUi.Stop();
            tmrUi.Start();
            tmrConnect.Stop();
            tmrConnect.Start();
            if (_uploader != null)
            {
                tmrUpload.Stop();
                tmrUpload.Start();
            }
            DiagLog.Write("nobetci: zamanlayicilar yeniden kuruldu");
        }

        /// <summary>
        /// Runs every 2000 ms and once from OnLoad. It asks a connected client for sim state, shows
        /// a pending update balloon, and starts the daily check when due. It also creates the
        /// uploader once a key loads, reconnects when disconnected, and refreshes the edition
        /// warning.
        /// </summary>
        private void tmrConnect_Tick(object sender, EventArgs e)
        {
            if (_client != null && _client.IsConnected)
            {
                _client.RequestSimState();
            }
            MaybeShowUpdateNotice();
            if (DateTime.UtcNow - _lastUpdateCheckUtc >= UpdateCheckEvery)
            {
                StartUpdateCheck();
            }
            StartUploaderIfPossible();
            if (_client == null)
            {
                return;
            }
            if (!_client.IsConnected)
            {
                _lastMessageCount = 0;
                _client.TryConnect();
            }
            UpdateEditionWarning();
        }

        /// <summary>
        /// Makes the unreadable-key log line appear once until the key loads.
        /// </summary>
        private bool _credentialWarned;

        /// <summary>
        /// The banner shows only when a running simulator of another edition is detected and the
        /// client is not connected. It names both editions and may trigger a restart. It hides
        /// again once the condition clears.
        /// </summary>
        private void UpdateEditionWarning()
        {
            SimEdition? running = Program.DetectRunningSim();
            bool mismatch = running != null && running.Value != Program.Edition && !_client.IsConnected;
            if (mismatch)
            {
                lblWarning.Text = string.Format(
                    "{0} çalışıyor, fakat bu oturumda {1} için SimConnect yüklendi. Bağlanmak için uygulamayı yeniden başlatın.",
                    Program.EditionName(running.Value), Program.EditionName(Program.Edition));
                MaybeRestartForEdition(running.Value);
            }
            if (pnlWarning.Visible != mismatch)
            {
                pnlWarning.Visible = mismatch;
            }
        }

        // Yanlış SimConnect kiti: çalışan simulator başka sürüm, fakat bu oturum
        // öteki sürümün setini yükledi -- dogru sete gecmek için yeniden başlat.
        // Donguyu onlemek için bir oturum bir kez; ucus kaydi suruyorsa dokunulmuyor.
        private void MaybeRestartForEdition(SimEdition running)
        {
            // The flag is set before Application.Restart, so if the process keeps running the
            // restart is not retried on every tick.
            if (_editionRestartTried)
            {
                return;
            }
            if (_uploader != null && _uploader.Detector.IsActive)
            {
                return;
            }
            _editionRestartTried = true;
            DiagLog.Write("surum: " + Program.EditionName(running) + " calisiyor ama " +
                Program.EditionName(Program.Edition) + " seti yuklu -- uygulama kendini yeniden baslatiyor");
            Application.Restart();
        }

        /// <summary>
        /// A state change can alter status text, the aircraft path and which variables have values,
        /// so all three are refreshed.
        /// </summary>
        private void Client_StateChanged(object sender, EventArgs e)
        {
            UpdateStatus();
            UpdateAircraftPathTip();
            ApplyFilter();
        }

        /// <summary>
        /// Acts only when the path changes; an empty or null path removes the tooltip from both
        /// header labels.
        /// </summary>
        private void UpdateAircraftPathTip()
        {
            string path = _client != null ? _client.AircraftPath : null;
            if (path == _lastAircraftPath)
            {
                return;
            }
            _lastAircraftPath = path;
            string tip = string.IsNullOrEmpty(path) ? null : "Uçak dosyası:" + Environment.NewLine + path;
            _tip.SetToolTip(lblAircraft, tip);
            _tip.SetToolTip(lblAircraftSub, tip);
        }

        /// <summary>
        /// The connection label follows a precedence: fatal load error, then connected (with pause
        /// marker), then handshake pending, then waiting. The info label names the loaded edition
        /// and marks it default when undetected and unconnected. Once known, the simulator name and
        /// version are put in front. Called from OnLoad, on state changes and each second from
        /// tmrUi_Tick.
        /// </summary>
        private void UpdateStatus()
        {
            if (_client == null)
            {
                return;
            }
            if (_client.IsFatal)
            {
                lblConnection.Text = "⚠ SimConnect yüklenemedi";
                lblConnection.ForeColor = Color.FromArgb(180, 40, 40);
            }
            else if (_client.IsConnected)
            {
                lblConnection.Text = _client.IsPaused ? "● Bağlı (duraklatıldı)" : "● Bağlı";
                lblConnection.ForeColor = Color.FromArgb(20, 130, 60);
            }
            else if (_client.IsHandshakePending)
            {
                lblConnection.Text = "○ El sıkışma bekleniyor…";
                lblConnection.ForeColor = Color.FromArgb(110, 116, 126);
            }
            else
            {
                lblConnection.Text = "○ Simülatör bekleniyor…";
                lblConnection.ForeColor = Color.FromArgb(110, 116, 126);
            }

            string info = Program.EditionName(Program.Edition) + " istemcisi";
            if (!Program.EditionWasDetected && !_client.IsConnected)
            {
                info += " (varsayılan)";
            }
            if (!string.IsNullOrEmpty(_client.SimName))
            {
                info = _client.SimName + " " + _client.SimVersion + "  ·  " + info;
            }
            lblSimInfo.Text = info;

            if (_client.IsConnected)
            {
                lblRate.Text = string.Format(CultureInfo.CurrentCulture,
                    "{0} değişken  ·  {1} girdi olayı  ·  {2} mesaj/sn",
                    SimVarCatalog.All.Count, _client.InputEvents.Count, _messagesPerSecond);
            }
            else if (_client.IsFatal)
            {
                lblRate.Text = _client.LastError;
            }
            else
            {
                lblRate.Text = SimVarCatalog.All.Count + " değişken hazır";
            }
        }

        private void btnRestart_Click(object sender, EventArgs e)
        {
            Application.Restart();
        }

        // --- Server upload ---

        private FlightUploader _uploader;

        /// <summary>
        /// Does nothing while an uploader exists. When no key loads but a key file exists, the
        /// failure is logged once and retried on later ticks, and the recovery is logged when the
        /// key finally loads. Sender.Changed goes through BeginInvoke before touching controls. The
        /// upload timer and its watchdog stamp start together with the uploader.
        /// </summary>
        private void StartUploaderIfPossible()
        {
            if (_uploader != null)
            {
                return;
            }
            string token = Credentials.Load();
            if (string.IsNullOrEmpty(token))
            {
                if (Credentials.HasToken && !_credentialWarned)
                {
                    _credentialWarned = true;
                    DiagLog.Write("hesap: cihaz anahtari cozulemedi (dosya yerinde) -- denemeye devam");
                }
                UpdateAccountUi();
                return;
            }
            if (_credentialWarned)
            {
                DiagLog.Write("hesap: cihaz anahtari sonunda cozuldu");
                _credentialWarned = false;
            }
            _uploader = new FlightUploader(Program.ServerUrl, token);
            _uploader.Sender.Changed += delegate
            {
                if (IsHandleCreated && !IsDisposed)
                {
                    BeginInvoke(new Action(UpdateAccountUi));
                }
            };
            _uploader.Start();
            tmrUpload.Start();
            _lastUploadTickAt = Environment.TickCount;
            DiagLog.Write("hesap: gonderici kuruldu, gonderim zamanlayicisi basladi");
            UpdateAccountUi();
        }

        /// <summary>
        /// The timer stops before disposal so no tick uses the uploader; then the UI shows the
        /// logged-out state.
        /// </summary>
        private void StopUploader()
        {
            tmrUpload.Stop();
            if (_uploader != null)
            {
                _uploader.Dispose();
                _uploader = null;
            }
            UpdateAccountUi();
        }

        /// <summary>
        /// Every 1000 ms this passes the client's connection, pause and run state and its sim
        /// start/stop counters to the uploader.
        /// </summary>
        private void tmrUpload_Tick(object sender, EventArgs e)
        {
            _lastUploadTickAt = Environment.TickCount;
            if (_uploader == null || _client == null)
            {
                return;
            }
            _uploader.Tick(_client.IsConnected, _client.IsPaused, _client.IsSimRunning,
                _client.SimStopCount, _client.SimStartCount);
            UpdateAccountUi();
        }

        /// <summary>
        /// Connected shows the detector's reason, plus the sent packet count during a flight.
        /// Connecting shows grey, while an unauthorized key and any other state show red. A pending
        /// count above zero is appended, e.g. "… · 3 bekleyen". The same text goes to the tray
        /// tooltip.
        /// </summary>
        private void UpdateAccountUi()
        {
            if (_uploader == null)
            {
                SetText(btnAccount, "Sunucuya bağlan…");
                SetText(lblServer, "Sunucu: kapalı");
                lblServer.ForeColor = Color.FromArgb(110, 116, 126);
                UpdateTrayText("hesap bağlı değil");
                return;
            }

            TelemetrySender s = _uploader.Sender;
            string text;
            Color color;
            switch (s.State)
            {
                case ServerLinkState.Connected:
                    text = _uploader.Detector.IsActive
                        ? string.Format("● {0}  ·  {1} paket", _uploader.Detector.Reason, s.SentCount)
                        : "● Bağlı  ·  " + _uploader.Detector.Reason;
                    color = Color.FromArgb(20, 130, 60);
                    break;
                case ServerLinkState.Connecting:
                    text = "○ Sunucuya bağlanılıyor…";
                    color = Color.FromArgb(110, 116, 126);
                    break;
                case ServerLinkState.Unauthorized:
                    text = "⚠ Cihaz anahtarı geçersiz — yeniden giriş yap";
                    color = Color.FromArgb(180, 40, 40);
                    break;
                default:
                    text = "⚠ Sunucu: " + (s.LastError ?? "bağlantı yok");
                    color = Color.FromArgb(180, 40, 40);
                    break;
            }
            int pending = s.PendingCount;
            if (pending > 0)
            {
                text += string.Format("  ·  {0} bekleyen", pending);
            }
            SetText(lblServer, text);
            lblServer.ForeColor = color;
            SetText(btnAccount, "Hesaptan çık");
            UpdateTrayText(text);
        }

        /// <summary>Metnin gerçekten degistigi durumlarda ata (duzenleyici ziplamasin).</summary>
        private static void SetText(Control c, string text)
        {
            if (c.Text != text)
            {
                c.Text = text;
            }
        }

        /// <summary>
        /// Tool-strip items are not Controls, hence this overload.
        /// </summary>
        private static void SetText(ToolStripItem c, string text)
        {
            if (c.Text != text)
            {
                c.Text = text;
            }
        }

        // --- System tray ---

        private void SetUpTray()
        {
            // Falls back from the app tray icon to the form icon to the system icon, which an
            // ArgumentException also ends at.
            try
            {
                trayIcon.Icon = AppIcon.Tray ?? Icon ?? SystemIcons.Application;
            }
            catch (ArgumentException)
            {
                trayIcon.Icon = SystemIcons.Application;
            }
            miAutoStart.Checked = Startup.IsEnabled;
            trayIcon.Visible = true;

            // Started minimised means the window goes straight to the tray without showing in the
            // taskbar. Load runs inside the first Show, which would undo a Hide made here, so the
            // Hide is posted to run after it.
            if (Program.StartMinimized)
            {
                WindowState = FormWindowState.Minimized;
                ShowInTaskbar = false;
                BeginInvoke(new Action(Hide));
            }
        }

        /// <summary>
        /// Minimizing hides the window and its taskbar button, leaving the tray icon; miShow_Click
        /// brings it back.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (WindowState == FormWindowState.Minimized)
            {
                ShowInTaskbar = false;
                Hide();
            }
        }

        /// <summary>
        /// Also run by a double click on the tray icon.
        /// </summary>
        private void miShow_Click(object sender, EventArgs e)
        {
            Show();
            ShowInTaskbar = true;
            WindowState = FormWindowState.Normal;
            Activate();
        }

        /// <summary>
        /// CheckOnClick flips Checked before Click, so the value passed is the requested state. On
        /// error the item is reset to the actual setting and the error text shown.
        /// </summary>
        private void miAutoStart_Click(object sender, EventArgs e)
        {
            string error = Startup.Set(miAutoStart.Checked);
            if (error != null)
            {
                miAutoStart.Checked = Startup.IsEnabled;
                MessageBox.Show(this, error, "FS Tracker", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// The time is stamped before the await so tmrConnect does not start a second check
        /// meanwhile. A balloon is queued when the version is unsupported or its signature differs
        /// from the last one notified. So a plain update is announced once per version, and an
        /// unsupported one after every check.
        /// </summary>
        private async void StartUpdateCheck()
        {
            _lastUpdateCheckUtc = DateTime.UtcNow;
            UpdateStatus status = await UpdateChecker.CheckAsync(Program.ServerUrl);
            if (!AdoptUpdateStatus(status))
            {
                return;
            }
            string sig = status.Latest.ToString(3);
            if (status.Unsupported || UpdatePrefs.NotifiedVersion != sig)
            {
                _updateNoticePending = true;
                MaybeShowUpdateNotice();
            }
        }

        /// <summary>
        /// Yeni bir sonuc geldiginde tepsi menusundeki indir kalemini gunceller;
        /// hicbir sey bulunamazsa onceki bilgiye dokunmaz.
        /// </summary>
        private bool AdoptUpdateStatus(UpdateStatus status)
        {
            // No result, or no newer version, leaves the previous _update and menu item as they
            // were.
            if (status == null || !status.UpdateAvailable)
            {
                return false;
            }
            // A hidden tray icon means the form is closing, so the result is ignored.
            if (IsDisposed || Disposing || !trayIcon.Visible)
            {
                return false;
            }
            _update = status;
            SetText(miUpdate, "Yeni sürüm " + status.Latest.ToString(3) + " — indir...");
            miUpdate.Visible = true;
            return true;
        }

        /// <summary>
        /// The item is disabled and relabelled while waiting, then restored in finally if the form
        /// still exists. A null result reports failure, and no update reports the installed version
        /// as current. A newer version is marked notified, clears the pending balloon and offers
        /// the download page.
        /// </summary>
        private async void miCheckUpdate_Click(object sender, EventArgs e)
        {
            if (_updateCheckRunning)
            {
                return;
            }
            _updateCheckRunning = true;
            string label = miCheckUpdate.Text;
            SetText(miCheckUpdate, "Denetleniyor...");
            miCheckUpdate.Enabled = false;
            UpdateStatus status;
            try
            {
                _lastUpdateCheckUtc = DateTime.UtcNow;
                status = await UpdateChecker.CheckAsync(Program.ServerUrl);
            }
            finally
            {
                _updateCheckRunning = false;
                if (!IsDisposed && !Disposing)
                {
                    SetText(miCheckUpdate, label);
                    miCheckUpdate.Enabled = true;
                }
            }
            if (IsDisposed || Disposing)
            {
                return;
            }
            if (status == null)
            {
                UpdateDialog("Sürüm bilgisi alınamadı. İnternet bağlantınızı denetleyip yeniden deneyin." +
                    Environment.NewLine + Environment.NewLine +
                    "Kurulu sürüm: " + UpdateChecker.CurrentDisplay,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (!AdoptUpdateStatus(status))
            {
                UpdateDialog("Kurulu sürüm güncel (" + UpdateChecker.CurrentDisplay + ").",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            string sig = status.Latest.ToString(3);
            UpdatePrefs.NotifiedVersion = sig;
            _updateNoticePending = false;
            string msg = (status.Unsupported
                ? "Bu sürüm (" + UpdateChecker.CurrentDisplay + ") artık desteklenmiyor. " + sig + " sürümünü kurun."
                : "Yeni sürüm " + sig + " yayında.")
                + Environment.NewLine + Environment.NewLine + "İndirme sayfasını açmak ister misiniz?";
            if (UpdateDialog(msg, MessageBoxButtons.YesNo,
                    status.Unsupported ? MessageBoxIcon.Warning : MessageBoxIcon.Information) ==
                DialogResult.Yes)
            {
                miUpdate_Click(sender, e);
            }
        }

        /// <summary>
        /// The form owns the box only while visible; in the tray the box has no owner.
        /// </summary>
        private DialogResult UpdateDialog(string text, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Visible
                ? MessageBox.Show(this, text, "FS Tracker", buttons, icon)
                : MessageBox.Show(text, "FS Tracker", buttons, icon);
        }

        /// <summary>
        /// Stays pending while a flight records, and tmrConnect calls this every 2 seconds, so the
        /// balloon appears after the flight ends. The version is marked notified before the balloon
        /// is shown.
        /// </summary>
        private void MaybeShowUpdateNotice()
        {
            if (!_updateNoticePending || _update == null)
            {
                return;
            }
            if (!trayIcon.Visible)
            {
                return; // form yok edilirken bildirim gosterilmez
            }
            if (_uploader != null && _uploader.Detector.IsActive)
            {
                return; // birisi ucuyor -- onu rahatsiz etmeyelim, bekleyelim
            }
            _updateNoticePending = false;
            string sig = _update.Latest.ToString(3);
            UpdatePrefs.NotifiedVersion = sig;
            string title = _update.Unsupported ? "FS Tracker — güncelleme gerekli" : "FS Tracker — yeni sürüm var";
            string body = _update.Unsupported
                ? "Bu sürüm (" + UpdateChecker.CurrentDisplay + ") artık desteklenmiyor. " + sig + " sürümünü kurun."
                : "Sürüm " + sig + " yayında. Tepsi menüsünden indirebilirsin.";
            try
            {
                trayIcon.ShowBalloonTip(10000, title, body,
                    _update.Unsupported ? ToolTipIcon.Warning : ToolTipIcon.Info);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Opens the update page, or a fixed download address when none is known; on failure the
        /// address is shown.
        /// </summary>
        private void miUpdate_Click(object sender, EventArgs e)
        {
            string url = _update != null ? _update.PageUrl : null;
            if (string.IsNullOrEmpty(url))
            {
                url = "https://skylog.example/download-windows-client/";
            }
            try
            {
                System.Diagnostics.Process.Start(url);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Tarayıcı açılamadı: " + ex.Message + Environment.NewLine + Environment.NewLine + url,
                    "FS Tracker", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Going through Close lets OnFormClosing still ask about an active recording.
        /// </summary>
        private void miExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Cuts the tooltip to 63 characters, so an 80-character status keeps its first 63.
        /// </summary>
        private void UpdateTrayText(string state)
        {
            string text = "FS Tracker — " + state;
            if (text.Length > 63)
            {
                text = text.Substring(0, 63);
            }
            if (trayIcon.Text != text)
            {
                trayIcon.Text = text;
            }
        }

        /// <summary>
        /// With an uploader, confirmation stops it and clears the stored key. Without one, a
        /// successful login tries to start the uploader with the new key.
        /// </summary>
        private void btnAccount_Click(object sender, EventArgs e)
        {
            if (_uploader != null)
            {
                DialogResult r = MessageBox.Show(this,
                    "Bu bilgisayarın cihaz anahtarı silinecek ve uçuşlar sunucuya gönderilmeyecek.\n\nDevam edilsin mi?",
                    "Hesaptan çık", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (r == DialogResult.Yes)
                {
                    StopUploader();
                    Credentials.Clear();
                }
                return;
            }

            using (LoginForm dlg = new LoginForm())
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    StartUploaderIfPossible();
                }
            }
        }

        /// <summary>
        /// components owns the tray icon, its menu and the three WinForms timers.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out six rows: header (54 px), gauges (96 px), warning banner (auto, hidden until
        /// needed), filter bar (38 px), tabs (remaining space) and status strip (auto). It also
        /// wires events and the tray menu, and sets timer intervals of 1000 ms for upload, 2000 ms
        /// for connect and 100 ms for UI.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            layoutRoot = new TableLayoutPanel();
            pnlHeader = new Panel();
            lblAircraft = new Label();
            lblAircraftSub = new Label();
            pnlGauges = new Panel();
            pnlWarning = new Panel();
            lblWarning = new Label();
            btnRestart = new Button();
            pnlFilter = new Panel();
            lblSearch = new Label();
            txtSearch = new TextBox();
            chkOnlyLive = new CheckBox();
            tabMain = new TabControl();
            statusStrip = new StatusStrip();
            lblConnection = new ToolStripStatusLabel();
            lblSimInfo = new ToolStripStatusLabel();
            lblRate = new ToolStripStatusLabel();
            btnAccount = new Button();
            lblServer = new ToolStripStatusLabel();
            lblVersion = new ToolStripStatusLabel();
            trayIcon = new NotifyIcon(components);
            trayMenu = new ContextMenuStrip(components);
            miShow = new ToolStripMenuItem();
            miUpdate = new ToolStripMenuItem();
            miCheckUpdate = new ToolStripMenuItem();
            miAutoStart = new ToolStripMenuItem();
            miSep = new ToolStripSeparator();
            miExit = new ToolStripMenuItem();
            tmrUpload = new System.Windows.Forms.Timer(components);
            tmrConnect = new System.Windows.Forms.Timer(components);
            tmrUi = new System.Windows.Forms.Timer(components);
            layoutRoot.SuspendLayout();
            pnlHeader.SuspendLayout();
            pnlWarning.SuspendLayout();
            pnlFilter.SuspendLayout();
            statusStrip.SuspendLayout();
            trayMenu.SuspendLayout();
            SuspendLayout();

            // layoutRoot
            layoutRoot.ColumnCount = 1;
            layoutRoot.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            layoutRoot.Controls.Add(pnlHeader, 0, 0);
            layoutRoot.Controls.Add(pnlGauges, 0, 1);
            layoutRoot.Controls.Add(pnlWarning, 0, 2);
            layoutRoot.Controls.Add(pnlFilter, 0, 3);
            layoutRoot.Controls.Add(tabMain, 0, 4);
            layoutRoot.Controls.Add(statusStrip, 0, 5);
            layoutRoot.Dock = DockStyle.Fill;
            layoutRoot.Location = new Point(0, 0);
            layoutRoot.Name = "layoutRoot";
            layoutRoot.RowCount = 6;
            layoutRoot.RowStyles.Add(new RowStyle(SizeType.Absolute, 54F));
            layoutRoot.RowStyles.Add(new RowStyle(SizeType.Absolute, 96F));
            layoutRoot.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layoutRoot.RowStyles.Add(new RowStyle(SizeType.Absolute, 38F));
            layoutRoot.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            layoutRoot.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layoutRoot.Size = new Size(1064, 700);
            layoutRoot.TabIndex = 0;

            // pnlHeader
            pnlHeader.BackColor = HeaderBack;
            pnlHeader.Controls.Add(lblAircraftSub);
            pnlHeader.Controls.Add(lblAircraft);
            pnlHeader.Dock = DockStyle.Fill;
            pnlHeader.Location = new Point(0, 0);
            pnlHeader.Margin = new Padding(0);
            pnlHeader.Name = "pnlHeader";
            pnlHeader.Size = new Size(1064, 54);
            pnlHeader.TabIndex = 0;

            // lblAircraft
            lblAircraft.AutoSize = true;
            lblAircraft.Font = new Font("Segoe UI Semibold", 12F, FontStyle.Bold);
            lblAircraft.ForeColor = Color.FromArgb(236, 240, 246);
            lblAircraft.Location = new Point(16, 7);
            lblAircraft.Name = "lblAircraft";
            lblAircraft.Size = new Size(0, 21);
            lblAircraft.TabIndex = 0;

            // lblAircraftSub
            lblAircraftSub.AutoSize = true;
            lblAircraftSub.Font = new Font("Segoe UI", 8.5F);
            lblAircraftSub.ForeColor = Color.FromArgb(140, 148, 162);
            lblAircraftSub.Location = new Point(18, 30);
            lblAircraftSub.Name = "lblAircraftSub";
            lblAircraftSub.Size = new Size(0, 15);
            lblAircraftSub.TabIndex = 1;

            // pnlGauges
            pnlGauges.BackColor = GaugeBack;
            pnlGauges.Dock = DockStyle.Fill;
            pnlGauges.Location = new Point(0, 54);
            pnlGauges.Margin = new Padding(0);
            pnlGauges.Name = "pnlGauges";
            pnlGauges.Size = new Size(1064, 96);
            pnlGauges.TabIndex = 1;

            // pnlWarning
            pnlWarning.BackColor = Color.FromArgb(120, 82, 16);
            pnlWarning.Controls.Add(lblWarning);
            pnlWarning.Controls.Add(btnRestart);
            pnlWarning.Dock = DockStyle.Top;
            pnlWarning.Location = new Point(0, 150);
            pnlWarning.Margin = new Padding(0);
            pnlWarning.Name = "pnlWarning";
            pnlWarning.Size = new Size(1064, 34);
            pnlWarning.TabIndex = 2;
            pnlWarning.Visible = false;

            // lblWarning
            lblWarning.Dock = DockStyle.Fill;
            lblWarning.Font = new Font("Segoe UI", 9F);
            lblWarning.ForeColor = Color.White;
            lblWarning.Location = new Point(0, 0);
            lblWarning.Name = "lblWarning";
            lblWarning.Padding = new Padding(14, 0, 0, 0);
            lblWarning.Size = new Size(940, 34);
            lblWarning.TabIndex = 0;
            lblWarning.TextAlign = ContentAlignment.MiddleLeft;

            // btnRestart
            btnRestart.Dock = DockStyle.Right;
            btnRestart.FlatStyle = FlatStyle.System;
            btnRestart.Location = new Point(940, 0);
            btnRestart.Margin = new Padding(0);
            btnRestart.Name = "btnRestart";
            btnRestart.Size = new Size(124, 34);
            btnRestart.TabIndex = 1;
            btnRestart.Text = "Yeniden başlat";
            btnRestart.UseVisualStyleBackColor = true;
            btnRestart.Click += btnRestart_Click;

            // pnlFilter
            pnlFilter.Controls.Add(btnAccount);
            pnlFilter.Controls.Add(chkOnlyLive);
            pnlFilter.Controls.Add(txtSearch);
            pnlFilter.Controls.Add(lblSearch);
            pnlFilter.Dock = DockStyle.Fill;
            pnlFilter.Location = new Point(0, 184);
            pnlFilter.Margin = new Padding(0);
            pnlFilter.Name = "pnlFilter";
            pnlFilter.Size = new Size(1064, 38);
            pnlFilter.TabIndex = 3;

            // lblSearch
            lblSearch.AutoSize = true;
            lblSearch.Location = new Point(13, 11);
            lblSearch.Name = "lblSearch";
            lblSearch.Size = new Size(30, 15);
            lblSearch.TabIndex = 0;
            lblSearch.Text = "Ara:";

            // txtSearch
            txtSearch.Location = new Point(48, 8);
            txtSearch.Name = "txtSearch";
            txtSearch.Size = new Size(280, 23);
            txtSearch.TabIndex = 1;
            txtSearch.TextChanged += Filter_Changed;

            // chkOnlyLive
            chkOnlyLive.AutoSize = true;
            chkOnlyLive.Location = new Point(345, 10);
            chkOnlyLive.Name = "chkOnlyLive";
            chkOnlyLive.Size = new Size(168, 19);
            chkOnlyLive.TabIndex = 2;
            chkOnlyLive.Text = "Yalnızca veri gelenleri göster";
            chkOnlyLive.UseVisualStyleBackColor = true;
            chkOnlyLive.CheckedChanged += Filter_Changed;

            // btnAccount
            btnAccount.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnAccount.Location = new Point(900, 6);
            btnAccount.Name = "btnAccount";
            btnAccount.Size = new Size(150, 26);
            btnAccount.TabIndex = 3;
            btnAccount.Text = "Sunucuya bağlan…";
            btnAccount.UseVisualStyleBackColor = true;
            btnAccount.Click += btnAccount_Click;

            // tabMain
            tabMain.Dock = DockStyle.Fill;
            tabMain.Location = new Point(0, 222);
            tabMain.Margin = new Padding(0);
            tabMain.Multiline = true;
            tabMain.Name = "tabMain";
            tabMain.SelectedIndex = 0;
            tabMain.Size = new Size(1064, 456);
            tabMain.TabIndex = 4;

            // statusStrip
            statusStrip.Dock = DockStyle.Fill;
            statusStrip.Items.AddRange(new ToolStripItem[] { lblConnection, lblSimInfo, lblRate, lblServer, lblVersion });
            statusStrip.Location = new Point(0, 678);
            statusStrip.Name = "statusStrip";
            statusStrip.Size = new Size(1064, 22);
            statusStrip.SizingGrip = false;
            statusStrip.TabIndex = 5;

            // lblConnection
            lblConnection.Name = "lblConnection";
            lblConnection.Size = new Size(80, 17);
            lblConnection.Text = "Başlatılıyor…";

            // lblSimInfo
            lblSimInfo.BorderSides = ToolStripStatusLabelBorderSides.Left;
            lblSimInfo.Name = "lblSimInfo";
            lblSimInfo.Size = new Size(60, 17);

            // lblRate
            lblRate.BorderSides = ToolStripStatusLabelBorderSides.Left;
            lblRate.Name = "lblRate";
            lblRate.Size = new Size(60, 17);

            // lblServer
            lblServer.BorderSides = ToolStripStatusLabelBorderSides.Left;
            lblServer.Name = "lblServer";
            lblServer.Size = new Size(60, 17);

            // lblVersion
            lblVersion.Alignment = ToolStripItemAlignment.Right;
            lblVersion.Name = "lblVersion";
            lblVersion.Size = new Size(50, 17);
            lblVersion.ForeColor = Color.FromArgb(140, 148, 162);

            // trayMenu
            trayMenu.Items.AddRange(new ToolStripItem[] { miShow, miUpdate, miCheckUpdate, miAutoStart, miSep, miExit });
            trayMenu.Name = "trayMenu";
            trayMenu.Size = new Size(220, 98);

            // miShow
            miShow.Name = "miShow";
            miShow.Size = new Size(219, 22);
            miShow.Text = "Göster";
            miShow.Click += miShow_Click;

            // miUpdate
            miUpdate.Name = "miUpdate";
            miUpdate.Size = new Size(219, 22);
            miUpdate.Text = "Yeni sürümü indir...";
            miUpdate.Visible = false;
            miUpdate.Click += miUpdate_Click;

            // miCheckUpdate
            miCheckUpdate.Name = "miCheckUpdate";
            miCheckUpdate.Size = new Size(219, 22);
            miCheckUpdate.Text = "Güncellemeyi denetle";
            miCheckUpdate.Click += miCheckUpdate_Click;

            // miAutoStart
            miAutoStart.CheckOnClick = true;
            miAutoStart.Name = "miAutoStart";
            miAutoStart.Size = new Size(219, 22);
            miAutoStart.Text = "Windows açılışında başlat";
            miAutoStart.Click += miAutoStart_Click;

            // miSep
            miSep.Name = "miSep";
            miSep.Size = new Size(216, 6);

            // miExit
            miExit.Name = "miExit";
            miExit.Size = new Size(219, 22);
            miExit.Text = "Çıkış";
            miExit.Click += miExit_Click;

            // trayIcon
            trayIcon.ContextMenuStrip = trayMenu;
            trayIcon.Text = "FS Tracker";
            trayIcon.DoubleClick += miShow_Click;

            // timers
            tmrUpload.Interval = 1000;
            tmrUpload.Tick += tmrUpload_Tick;
            tmrConnect.Interval = 2000;
            tmrConnect.Tick += tmrConnect_Tick;
            tmrUi.Interval = 100;
            tmrUi.Tick += tmrUi_Tick;

            // Form1
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(246, 247, 249);
            ClientSize = new Size(1064, 700);
            Controls.Add(layoutRoot);
            Font = new Font("Segoe UI", 9F);
            MinimumSize = new Size(880, 520);
            Name = "Form1";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "FS Tracker — MSFS Uçuş Verileri";
            layoutRoot.ResumeLayout(false);
            pnlHeader.ResumeLayout(false);
            pnlHeader.PerformLayout();
            pnlWarning.ResumeLayout(false);
            pnlFilter.ResumeLayout(false);
            pnlFilter.PerformLayout();
            trayMenu.ResumeLayout(false);
            statusStrip.ResumeLayout(false);
            statusStrip.PerformLayout();
            ResumeLayout(false);
        }
    }
}
