/*
 * Opens the main form with no simulator file configured and every catalog value reset. It then
 * walks the form's control tree to check the tab count and order, the placeholder gauge labels and
 * the status strip texts. A second test switches Startup on and then off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace fs_tracker_neo.Tests
{
    public class AppTests
    {
        /// <summary>
        /// Walks the tree depth-first, yielding each control before its children, so controls
        /// nested inside tab pages are included.
        /// </summary>
        private static IEnumerable<Control> All(Control root)
        {
            foreach (Control c in root.Controls)
            {
                yield return c;
                foreach (Control child in All(c)) yield return child;
            }
        }

        [Fact]
        public void MainFormStartsWithTabsGaugesAndStatus()
        {
            // Clearing FSTRACKER_SIM and resetting every SimVar keeps values from other tests off
            // the form, so six labels still show the dash.
            Environment.SetEnvironmentVariable("FSTRACKER_SIM", null);
            foreach (SimVar v in SimVarCatalog.All) v.Reset();
            using (Form1 form = Program.CreateMainForm(new string[0]))
            {
                form.Show();
                // DoEvents lets the form handle the messages queued by Show before its controls
                // are read.
                Application.DoEvents();

                TabControl tabs = All(form).OfType<TabControl>().Single();
                Assert.Equal(20, tabs.TabPages.Count);
                // The first 18 pages follow the catalog categories in order. The input-events page
                // and the aircraft page come after them.
                Assert.Equal(SimVarCatalog.Categories, tabs.TabPages.Cast<TabPage>().Take(18).Select(p => p.Text));
                Assert.Equal("Girdi Olayları", tabs.TabPages[18].Text);
                Assert.StartsWith("Uçaklar", tabs.TabPages[19].Text);

                Assert.Equal(6, All(form).OfType<Label>().Count(l => l.Text == "—"));
                string[] status = All(form).OfType<StatusStrip>().Single().Items.Cast<ToolStripItem>().Select(i => i.Text).ToArray();
                Assert.Equal("○ Simülatör bekleniyor…", status[0]);
                Assert.Equal("MSFS 2020 istemcisi (varsayılan)", status[1]);
                Assert.Equal("sürüm 1.0.0", status[4]);
                form.Close();
            }
        }

        [Fact]
        public void StartupSetAndIsEnabledRoundTrip()
        {
            // Set returns null on success. The test leaves the setting disabled at the end.
            Assert.Null(Startup.Set(true));
            Assert.True(Startup.IsEnabled);
            Assert.Null(Startup.Set(false));
            Assert.False(Startup.IsEnabled);
        }
    }
}
