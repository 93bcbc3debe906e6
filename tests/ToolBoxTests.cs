/*
 * Exercises the applet toolbox controls without user input: each test builds a control, drives it
 * through properties, protected event raisers or direct child access, and checks the result. Child
 * controls are reached through Find, so tests need not know how they are nested. Only the LED test
 * shows a form and pumps messages, since it checks which thread its invalidations arrive on.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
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

        /// <summary>
        /// First throws InvalidOperationException when no descendant of type T has the given Name,
        /// which fails the calling test. A null name matches the first T found.
        /// </summary>
        internal static T Find<T>(Control parent, string name = null) where T : Control
        {
            return Descendants(parent).OfType<T>().First(c => name == null || c.Name == name);
        }

        /// <summary>
        /// Each child is yielded before its own children, so the search is depth first with parents
        /// ahead of their descendants.
        /// </summary>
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
            // Spaces around both parts are tolerated. A string with one part leaves both bounds at
            // zero, as the second case checks.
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
                // The expected numbers here and in the next test fit track = 5000 + 500 × value,
                // so 2.5 gives 6250.
                slide.Value = 2.5;
                Assert.Equal(6250, Find<TrackBar>(slide).Value);
            }
        }

        [Fact]
        public void SlideVerticalMapsTheTrackLinearlyOntoItsValue()
        {
            using (SlideVertical slide = new SlideVertical())
            {
                slide.CursorEnabled = true;
                // The mapping runs both ways: 7500 gives (7500 - 5000) / 500 = 5, and setting -2.5
                // gives 3750.
                Find<TrackBar>(slide).Value = 7500;
                Assert.Equal(5, slide.Value, 6);

                slide.Value = -2.5;
                Assert.Equal(3750, Find<TrackBar>(slide).Value);
                Assert.Equal(-2.5, slide.Value, 6);
            }
        }

        [Fact]
        public void LedBlinksOnTheUiThreadAndFromOneThreadAfterARestart()
        {
            using (Form form = new Form())
            {
                Led led = new Led();
                led.BlinkInterval = TimeSpan.FromMilliseconds(100);
                form.Controls.Add(led);
                form.Show();
                // Pumping before subscribing keeps the invalidations from the form's first display
                // out of the count.
                AppletHarness.Pump(100);
                int uiThread = Thread.CurrentThread.ManagedThreadId;
                ConcurrentQueue<int> invalidations = new ConcurrentQueue<int>();
                led.Invalidated += (s, e) => invalidations.Enqueue(Thread.CurrentThread.ManagedThreadId);

                led.BlinkMode = Led.LedBlinkMode.Blink;
                AppletHarness.Pump(20);
                // Switching off and on after only 20 ms checks that a restart leaves a single
                // timer toggling the LED.
                led.BlinkMode = Led.LedBlinkMode.None;
                led.BlinkMode = Led.LedBlinkMode.Blink;
                AppletHarness.Pump(1000);
                led.BlinkMode = Led.LedBlinkMode.None;

                Assert.All(invalidations, id => Assert.Equal(uiThread, id));
                // One thread toggles every 50 ms, about 20 times in that second; two would double it.
                Assert.InRange(invalidations.Count, 5, 30);
            }
        }

        [Fact]
        public void ConexSelectionKeepsTheTextBeforeTheFirstColon()
        {
            using (CONEXSelection selection = new CONEXSelection())
            {
                // The empty, null and colon-less entries check that only "COM3: IO controller"
                // becomes an item, and that the stored name is its text before the colon.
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
                // Only "Error kept" survives. The lowercase error, the success line and the empty
                // string are dropped, and the kept entry gets a prefix ending in " - ".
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
                // The left click and the wheel-up (delta 120) have no handler, so only two
                // handlers append.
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
