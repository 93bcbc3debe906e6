/*
 * Checks the Setup and About tabs, the log file and the hooks a launcher calls. Settings are
 * changed through the Setup grid and its Save button. The log is read only from a byte offset
 * taken before the step, so lines from earlier runs in the same file are ignored. Closing is
 * checked without a using block, so the device can still be queried after Dispose.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Pelrevan.CONEXIOD.Tests
{
    public class AppletSetupTests
    {
        /// <summary>
        /// Every run appends to this one file, because the single-file mechanism adds each line to
        /// the end.
        /// </summary>
        private static readonly string LogFile = Path.Combine(AppletHarness.BaseFolder, "Logs", "Pelrevan CONEX-IOD Applet.log");

        /// <summary>
        /// Edits values on the Setup tab's grid and presses Save.
        /// </summary>
        private static void EditAndSave(AppletHarness applet, params string[] nameValuePairs)
        {
            applet.Form.SetAppletActiveTab("Configuration");
            DataGridView grid = applet.Get<DataGridView>();
            // Arguments come in name and value pairs, so i steps by two and an odd count runs past
            // the array. A row is matched on the Name column, the element path below the root, and
            // Single throws unless exactly one row matches.
            for (int i = 0; i < nameValuePairs.Length; i += 2)
            {
                grid.Rows.Cast<DataGridViewRow>().Single(row => (string)row.Cells[0].Value == nameValuePairs[i]).Cells[1].Value = nameValuePairs[i + 1];
            }
            applet.Get<Button>("buttonSetupSave").PerformClick();
        }

        [Fact]
        public void SaveAppliesTheEditedPollingPauseAndChartRange()
        {
            using (AppletHarness applet = new AppletHarness("COM1"))
            {
                EditAndSave(applet, "InstrumentInformation/PollingFrequency", "350", "Charts/AnalogInputs/YMax", "5");

                Assert.Equal(350, applet.Main.Device.PollingFrequency);
                Assert.Equal(5, applet.Main.ChartAnalogInputMax);
                Assert.Contains("<PollingFrequency>350</PollingFrequency>", File.ReadAllText(AppletHarness.ConfigFile));
            }
        }

        [Fact]
        public void TheLogFileGetsTheStartsLinesAndHonoursTheLevel()
        {
            // This is the length before the applet starts, or 0 when there is no file yet.
            long start = File.Exists(LogFile) ? new FileInfo(LogFile).Length : 0;
            using (AppletHarness applet = new AppletHarness("COM1"))
            {
                Assert.Contains("INFO [] Configuration loaded", ReadFrom(start));

                // Level Error is expected to drop INFO lines from here on; saved marks the end of
                // what Save itself wrote.
                EditAndSave(applet, "LoggingConfiguration/Level", "Error");
                long saved = new FileInfo(LogFile).Length;
                applet.Main.Device.ResetController();
                // Output 3 is refused, as in DeviceInterfaceTests, so this call is expected to log
                // the range error checked below, with an empty source.
                applet.Main.Device.SetAnalogOutput(3, 1);

                string written = ReadFrom(saved);
                Assert.DoesNotContain("INFO", written);
                Assert.Contains("ERROR [] SetAnalogOutput Parameter out of range", written);
            }
        }

        [Fact]
        public void AboutListsTheApplicationTheControllerAndTheBinFolder()
        {
            using (AppletHarness applet = new AppletHarness("COM1"))
            {
                string[] rows = applet.Get<ListView>("listViewAbout").Items.Cast<ListViewItem>()
                    .Select(item => item.SubItems[0].Text + "=" + item.SubItems[1].Text).ToArray();

                Assert.Contains("Assembly=Pelrevan CONEX-IOD Applet", rows);
                Assert.Contains("Supported models=CONEX-IOD", rows);
                Assert.Contains("Controller version=" + CommandInterfaceConexIOD.StandInController.VERSION, rows);
                Assert.Contains("Instrument key=COM1", rows);
                Assert.Contains(rows, row => row.StartsWith("Stubs="));
            }
        }

        [Fact]
        public void TheLauncherCanSelectTabsAndHideTheStatusBoxBarAndTabs()
        {
            using (AppletHarness applet = new AppletHarness("COM1"))
            {
                TabControl tabs = applet.Get<TabControl>();
                // ToList copies the pages. Each page is selected, read back by name, left for
                // About and then reselected by that name.
                foreach (TabPage page in tabs.TabPages.Cast<TabPage>().ToList())
                {
                    tabs.SelectedTab = page;
                    string active = applet.Form.AppletActiveTab();
                    Assert.Equal(page.Text, active);
                    applet.Form.SetAppletActiveTab("About");
                    applet.Form.SetAppletActiveTab(active);
                    Assert.Same(page, tabs.SelectedTab);
                }
                Assert.Equal("Main", applet.Form.GetString("MainX"));

                // After both are hidden in code, the first click of each of the menu's first two
                // items is expected to leave them hidden, and the second click to show them.
                applet.Form.SetStatusBoxStatus(false);
                applet.Form.SetStatusBarStatus(false);
                Assert.False(applet.Form.StatusBoxStatus() || applet.Form.StatusBarStatus());
                ContextMenuStrip menu = applet.Form.ContextMenuStrip;
                menu.Items[0].PerformClick();
                menu.Items[1].PerformClick();
                Assert.False(applet.Form.StatusBoxStatus() || applet.Form.StatusBarStatus());
                menu.Items[0].PerformClick();
                menu.Items[1].PerformClick();
                Assert.True(applet.Form.StatusBoxStatus() && applet.Form.StatusBarStatus());

                // Hiding keeps only Configuration and About; showing restores all four in their
                // first order.
                applet.Form.UpdateTabVisible(false);
                Assert.Equal(new[] { "Configuration", "About" }, tabs.TabPages.Cast<TabPage>().Select(page => page.Text));
                applet.Form.UpdateTabVisible(true);
                Assert.Equal(new[] { "Configuration", "Main", "Diagnostics", "About" }, tabs.TabPages.Cast<TabPage>().Select(page => page.Text));
            }
        }

        [Fact]
        public void ClosingStopsPollingSavesTheConfigAndClosesTheController()
        {
            AppletHarness applet = new AppletHarness("COM1");
            DeviceInterface device = applet.Main.Device;
            // The value is edited but not saved. The first row is expected to be the polling
            // setting, and closing is expected to write it to the file.
            applet.Get<DataGridView>().Rows[0].Cells[1].Value = "250";
            applet.Dispose();

            string reply = string.Empty;
            Assert.NotEqual(0, device.WriteCommand("1VE", ref reply));
            Assert.Contains("<PollingFrequency>250</PollingFrequency>", File.ReadAllText(AppletHarness.ConfigFile));
        }

        private static string ReadFrom(long position)
        {
            // FileShare.ReadWrite lets the file be opened even while another handle has it open
            // for writing.
            using (FileStream stream = new FileStream(LogFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                stream.Position = position;
                return new StreamReader(stream).ReadToEnd();
            }
        }
    }
}
