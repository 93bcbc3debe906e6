using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Pelrevan.CONEXIOD.Tests
{
    public class DeviceInterfaceTests
    {
        [Fact]
        public void DigitalOutputsAndInputsKeepTheirBitOrder()
        {
            using (AppletHarness applet = new AppletHarness("COM1"))
            {
                DeviceInterface device = applet.Main.Device;
                device.SetDigitalOutputs(new[] { true, false, true, true });

                string reply = string.Empty;
                device.WriteCommand("1SB?", ref reply);
                Assert.Equal("1SB13", reply);
                Assert.Equal(new[] { true, false, true, true }, device.GetDigitalInputs());
                Assert.Equal(new[] { true, false, true, true }, device.GetDigitalOutputs());
            }
        }

        [Fact]
        public void TheStateIsReadInBase16()
        {
            using (AppletHarness applet = new AppletHarness("COM1"))
            {
                DeviceInterface device = applet.Main.Device;
                Assert.Equal(DeviceInterface.ControllerState32, device.GetControllerStatus());
                Assert.True(device.IsReady());
                Assert.False(device.IsInConfiguration());
            }
        }

        [Fact]
        public void AnOutputModeWithALeadingZeroIsRead()
        {
            using (AppletHarness applet = new AppletHarness("COM1"))
            {
                DeviceInterface device = applet.Main.Device;
                // The controller answers "1CO01", which reads as the number 1.
                object conex = typeof(DeviceInterface).GetField("m_ConexInterface", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(device);
                object controller = conex.GetType().GetField("m_controller", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(conex);
                controller.GetType().GetField("m_analogOutputModes", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(controller, "01");

                device.UpdateAnalogOutputMode();

                Assert.Equal(new[] { 0, 1 }, device.CurrentAnalogOutputMode);
            }
        }

        [Fact]
        public void AFailedQueryDisconnects()
        {
            using (AppletHarness applet = new AppletHarness("COM1"))
            {
                DeviceInterface device = applet.Main.Device;
                device.StopPolling();
                // The line drops: the command interface answers nothing any more.
                CommandInterfaceConexIOD.ConexIOD conex = (CommandInterfaceConexIOD.ConexIOD)typeof(DeviceInterface)
                    .GetField("m_ConexInterface", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(device);
                // The command interface is closed underneath the device, so its next query fails.
                conex.CloseInstrument();

                device.UpdateAnalogInputs();

                Assert.False(device.IsOpened);
                Assert.Equal("Configuration", applet.Get<TabControl>().SelectedTab.Text);
                Assert.False(applet.Get<Button>("buttonSendFileCmdsX").Enabled);
            }
        }

        [Fact]
        public void AnAnalogOutputNumberOutOfRangeIsRefused()
        {
            using (AppletHarness applet = new AppletHarness("COM1"))
            {
                DeviceInterface device = applet.Main.Device;
                // Both numbers are expected to be refused without closing the device, so both
                // analog inputs stay at 0.0.
                device.SetAnalogOutput(0, 5);
                device.SetAnalogOutput(3, 5);

                Assert.True(device.IsOpened);
                Assert.Equal(new double[2], device.GetAnalogInputs());
            }
        }
    }
}
