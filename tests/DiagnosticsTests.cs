/*
 * Exercises the Diagnostics tab: typing and sending a command, the history list, when the Send
 * button is enabled, and sending a command file. Each test starts on that tab through
 * StartOnDiagnostics. The file test answers the modal open-file dialog from a timer, because
 * PerformClick does not return until that dialog closes.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Pelrevan.CONEXIOD.Tests
{
    public class DiagnosticsTests
    {
        private static AppletHarness StartOnDiagnostics()
        {
            AppletHarness applet = new AppletHarness("COM1");
            applet.Form.SetAppletActiveTab("Diagnostics");
            // A short pump lets the tab switch finish before controls are used; the caller owns
            // the harness and disposes it.
            AppletHarness.Pump(50);
            return applet;
        }

        [Fact]
        public void ATypedCommandGetsItsReplyAndEntersTheHistory()
        {
            using (AppletHarness applet = StartOnDiagnostics())
            {
                TextBox command = applet.Get<TextBox>("textBoxCommand");
                command.Text = "1VE";
                applet.Get<Button>("buttonSend").PerformClick();

                string responses = applet.Get<RichTextBox>("richTextBoxResponse").Text;
                Assert.Contains("CONEX-IOD>>1VE", responses);
                Assert.Contains("CONEX-IOD<<1VE " + CommandInterfaceConexIOD.StandInController.VERSION, responses);
                ListBox history = applet.Get<ListBox>("listBoxCommandHistory");
                Assert.Equal(new object[] { "1VE" }, history.Items.Cast<object>());
                Assert.Equal(string.Empty, command.Text);

                history.SelectedIndex = 0;
                // ListBox has no PerformClick, so the protected OnClick is invoked to raise Click
                // with the first entry selected.
                typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(history, new object[] { EventArgs.Empty });
                Assert.Equal("1VE", command.Text);
            }
        }

        [Fact]
        public void ABlankCommandKeepsSendDisabled()
        {
            using (AppletHarness applet = StartOnDiagnostics())
            {
                applet.Get<TextBox>("textBoxCommand").Text = "   ";
                Assert.False(applet.Get<Button>("buttonSend").Enabled);
            }
        }

        [Fact]
        public void SendCommandFileSendsEachLineOfTheChosenFileAndShowsEachReply()
        {
            string file = Path.Combine(Path.GetTempPath(), "iod-commands.txt");
            File.WriteAllLines(file, new[] { "1SB5", "1RB?", "1CA20" });
            using (AppletHarness applet = StartOnDiagnostics())
            {
                // Answers the file dialog as a user does: types the file's path and presses Open.
                // Anything still open at a later tick is closed, so the test can't hang.
                bool answered = false;
                Timer chooser = new Timer { Interval = 200 };
                // A WinForms timer ticks on the UI thread, which keeps handling messages inside
                // the dialog's modal loop.
                chooser.Tick += (sender, e) =>
                {
                    foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(form => form != applet.Form).ToList())
                    {
                        if (answered)
                        {
                            dialog.Close();
                            continue;
                        }
                        answered = true;
                        // The file name box is taken to be the first plain ComboBox with empty
                        // text.
                        dialog.Controls.OfType<ComboBox>().First(box => box.GetType() == typeof(ComboBox) && box.Text == string.Empty).Text = file;
                        dialog.Controls.OfType<Button>().First(button => button.Text == "Open").PerformClick();
                    }
                };
                chooser.Start();
                applet.Get<Button>("buttonSendFileCmdsX").PerformClick();
                chooser.Stop();

                string responses = applet.Get<RichTextBox>("richTextBoxResponse").Text;
                Assert.Contains("CONEX-IOD>>1SB5\r\nCONEX-IOD<<1SB5 sent", responses);
                Assert.Contains("CONEX-IOD>>1RB?\r\nCONEX-IOD<<1RB5", responses);
                Assert.Contains("CONEX-IOD>>1CA20\r\nCONEX-IOD<<1CA20 sent", responses);
                Assert.Equal("Communicating", applet.Main.StatusVal);
                Assert.True(applet.Get<Button>("buttonSendFileCmdsX").Enabled);
            }
        }

        [Fact]
        public void AMissingCommandFileIsReportedInTheStatusList()
        {
            using (AppletHarness applet = StartOnDiagnostics())
            {
                // ReadCommandFile is private; it is called with a path that does not exist and
                // with the device.
                typeof(CONEXIODApplet).GetMethod("ReadCommandFile", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(applet.Form, new object[] { Path.Combine(Path.GetTempPath(), "no-such-file.txt"), applet.Main.Device });

                Assert.Contains(applet.Get<ListBox>("listBoxStatus").Items.Cast<string>(), item => item.EndsWith(" - Cannot open the command file. "));
            }
        }
    }
}
