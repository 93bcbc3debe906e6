using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Pelrevan.CONEXIOD.AppletToolBox;
using Xunit;

namespace Pelrevan.CONEXIOD.Tests
{
    public class AppletMainTests
    {
        [Fact]
        public void StartingWithAKeyOpensTheDeviceAndShowsMain()
        {
            using (AppletHarness applet = new AppletHarness("COM1"))
            {
                Assert.True(applet.Main.Device.IsOpened);
                Assert.Equal("Main", applet.Get<TabControl>().SelectedTab.Text);
                Assert.Equal("Test applet", applet.Form.Text);
                Assert.True(applet.Get<StateButton>("buttonReset").Enabled);
                // Pumps 600 ms more so that queued updates of the status label have run before it
                // is read.
                AppletHarness.Pump(600);
                Assert.Contains(applet.Main.Controls.OfType<Label>(), label => label.Text == "Ready");
            }
        }

        [Fact]
        public void StartingWithAnEmptyKeyLeavesTheDeviceClosedOnSetup()
        {
            using (AppletHarness applet = new AppletHarness(string.Empty))
            {
                Assert.False(applet.Main.Device.IsOpened);
                Assert.Equal("Configuration", applet.Get<TabControl>().SelectedTab.Text);
                applet.Get<TextBox>("textBoxCommand").Text = "1VE";
                Assert.False(applet.Get<Button>("buttonSend").Enabled);
                Assert.False(applet.Get<StateButton>("buttonReset").Enabled);
            }
        }

        [Fact]
        public void ADigitalOutputSetOnMainComesBackOnItsInput()
        {
            using (AppletHarness applet = new AppletHarness("COM1"))
            {
                // Pressing output 2 is expected to set only index 1 of the four looped-back
                // inputs.
                applet.Get<StateButton>("buttonDigitalOutput2").PerformClick();

                Assert.Equal(new[] { false, true, false, false }, applet.Main.Device.CurrentDigitalInputs);
                Assert.Equal(Color.LimeGreen, applet.Get<Led>("ledDigitalInput2").OffColor);
                Assert.Equal(Color.LimeGreen, applet.Get<Led>("ledDigitalOutput2").OffColor);
            }
        }

        [Fact]
        public void AnAnalogOutputTypedOnMainComesBackOnItsInput()
        {
            using (AppletHarness applet = new AppletHarness("COM1"))
            {
                ParameterControl output = applet.Get<ParameterControl>("parameterAnalogOutput2");
                ToolBoxTests.Find<TextBox>(output, "tbNewValue").Text = (-2.5).ToString();
                applet.Get<StateButton>("buttonAnalogOutput2").PerformClick();

                Assert.Equal((-2.5).ToString("F4"), output.CurrentValue);
                Assert.Equal((-2.5).ToString("F4"), applet.Get<TextBox>("textBoxAnalogInput2").Text);
                Assert.Equal(string.Empty, output.NewValue);
            }
        }

        [Fact]
        public void ResetOnMainClearsTheOutputs()
        {
            using (AppletHarness applet = new AppletHarness("COM1"))
            {
                applet.Get<StateButton>("buttonDigitalOutput1").PerformClick();
                applet.Main.Device.SetAnalogOutput(1, 4);
                applet.Get<StateButton>("buttonReset").PerformClick();

                // After reset, new bool[4] means all four inputs false, analog input 1 reads
                // 0.0000 in F4 form and LED 1 is back to DarkGray.
                Assert.Equal(new bool[4], applet.Main.Device.CurrentDigitalInputs);
                Assert.Equal(0.0.ToString("F4"), applet.Get<TextBox>("textBoxAnalogInput1").Text);
                Assert.Equal(Color.DarkGray, applet.Get<Led>("ledDigitalInput1").OffColor);
            }
        }
    }
}
