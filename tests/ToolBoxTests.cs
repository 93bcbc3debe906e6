using System.Linq;
using System.Windows.Forms;
using Pelrevan.CONEXIOD.AppletToolBox;
using Pelrevan.CONEXIOD.CommonApplet.AppletToolBox;
using Xunit;

namespace Pelrevan.CONEXIOD.Tests
{
    public class ToolBoxTests
    {
        /// <summary>
        /// A control whose mouse events a test can raise.
        /// </summary>
        private class MouseControl : Control
        {
            public void RaiseClick(MouseButtons button) { OnMouseClick(new MouseEventArgs(button, 1, 0, 0, 0)); }
            public void RaiseWheel(int delta) { OnMouseWheel(new MouseEventArgs(MouseButtons.None, 0, 0, 0, delta)); }
        }

        internal static T Find<T>(Control parent, string name = null) where T : Control
        {
            return Descendants(parent).OfType<T>().First(c => name == null || c.Name == name);
        }

        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in Descendants(child))
                {
                    yield return grandChild;
                }
            }
        }

        [Fact]
        public void RangeParseTakesMinAndMaxFromTwoPartsOnly()
        {
            Range range = Range.Parse(" -5 ; 5 ");
            Assert.Equal(-5, range.Minimum);
            Assert.Equal(5, range.Maximum);

            range = Range.Parse("5");
            Assert.Equal(0, range.Minimum);
            Assert.Equal(0, range.Maximum);
        }

        [Fact]
        public void SlideMapsItsValueLinearlyOntoTheTrack()
        {
            using (Slide slide = new Slide())
            {
                slide.Value = 2.5;
                Assert.Equal(6250, Find<TrackBar>(slide).Value);
            }
        }

        [Fact]
        public void SlideVerticalMapsTheTrackLogarithmicallyOntoItsValue()
        {
            using (SlideVertical slide = new SlideVertical())
            {
                slide.Range = new Range(1, 10000);
                slide.CursorEnabled = true;
                Find<TrackBar>(slide).Value = 5000;
                Assert.Equal(100, slide.Value, 6);
            }
        }

        [Fact]
        public void ConexSelectionKeepsTheTextBeforeTheFirstColon()
        {
            using (CONEXSelection selection = new CONEXSelection())
            {
                selection.initialise(new[] { "", "COM3: IO controller", null, "COM4" }, "Select");
                Assert.Equal("COM3", selection.m_strCOMPortName);
                Assert.Single(Find<ComboBox>(selection).Items);
            }
        }

        [Fact]
        public void StatusListBoxDropsLowercaseErrorsAndSuccesses()
        {
            using (AppletBaseForm form = new AppletBaseForm())
            {
                form.InsertTextInStatusListBox("an error occurred");
                form.InsertTextInStatusListBox("Command Successful");
                form.InsertTextInStatusListBox(string.Empty);
                form.InsertTextInStatusListBox("Error kept");
                ListBox status = Find<ListBox>(form, "listBoxStatus");
                Assert.Single(status.Items);
                Assert.EndsWith(" - Error kept", status.Items[0].ToString());
            }
        }

        [Fact]
        public void MouseEventManagerDispatchesClickAndWheelToTheirHandlers()
        {
            using (MouseControl control = new MouseControl())
            {
                MouseEventManager manager = new MouseEventManager(control);
                string seen = string.Empty;
                manager.MouseEvents[MouseEventManager.ConvertToMouseButtons(MouseParametersMouseButton.Right)][MouseParametersMouseEvent.Click] = (s, e) => seen += "click ";
                manager.MouseEvents[MouseButtons.Middle][MouseParametersMouseEvent.Wheeldown] = (s, e) => seen += "down ";

                control.RaiseClick(MouseButtons.Right);
                control.RaiseClick(MouseButtons.Left);
                control.RaiseWheel(-120);
                control.RaiseWheel(120);

                Assert.Equal("click down ", seen);
            }
        }
    }
}
