/*
 * Draws a round indicator lamp that can blink. The ellipse is filled with the on or off color
 * according to a phase flag. In Blink mode a Blink helper runs a background thread that raises
 * Blinked twice per interval; each raise is handed to the UI thread, which flips the flag and
 * repaints. Outside Blink mode the flag stays false, so only the off color shows. Disposing stops
 * the helper.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using Pelrevan.CONEXIOD.AppletFormHandler;

namespace Pelrevan.CONEXIOD.AppletToolBox
{
    public class Led : UserControl
    {
        #region nested types

        public enum LedBlinkMode
        {
            None,
            Blink
        }

        #endregion

        #region constructors

        public Led()
        {
            InitializeComponent();

            if (blink == null)
                blink = new Blink();
        }

        #endregion

        #region other methods

        private void timer1_Tick(object sender, EventArgs e)
        {
            on = !on;
            Invalidate();
        }

        private void Led_Paint(object sender, PaintEventArgs e)
        {
            if (on)
            {
                using (SolidBrush brush = new SolidBrush(onColor))
                {
                    // The fill is inset by margin, 3 pixels on each side, so a 20 by 20 client
                    // area gets a 14 by 14 ellipse. The black outline is drawn over the same
                    // rectangle after the fill.
                    e.Graphics.FillEllipse(brush, Rectangle.Inflate(this.ClientRectangle, -margin, -margin));
                }
            }
            else
            {
                using (SolidBrush brush = new SolidBrush(offColor))
                {
                    e.Graphics.FillEllipse(brush, Rectangle.Inflate(this.ClientRectangle, -margin, -margin));
                }
            }

            using (Pen pen = new Pen(Color.Black))
            {
                e.Graphics.DrawEllipse(pen, Rectangle.Inflate(this.ClientRectangle, -margin, -margin));
            }
        }

        private void Led_EnabledChanged(object sender, EventArgs e)
        {
            // Enabling the led again leaves the off color Transparent.
            if (!Enabled)
                OffColor = Color.Transparent;
        }

        private void Led_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Called on Blink's background thread, once every half BlinkInterval, so each full
        /// interval is one on phase and one off phase. The toggle and repaint are handed to the
        /// UI thread.
        /// </summary>
        private void blink_Blinked()
        {
            if (InvokeRequired)
            {
                // BeginInvoke needs a window handle, so a tick arriving before the handle exists,
                // or after disposal, is dropped rather than posted.
                if (IsHandleCreated && !IsDisposed)
                {
                    BeginInvoke(new VoidHandler(blink_Blinked));
                }
                return;
            }

            // A toggle handed over just before blinking stopped is dropped, so the led stays in
            // its off phase.
            if (blinkMode != LedBlinkMode.Blink)
            {
                return;
            }

            on = !on;
            Invalidate();
        }

        #endregion

        #region properties

        [DefaultValue(typeof(Color), "Transparent")]
        public Color OnColor
        {
            get { return onColor; }
            set
            {
                if (onColor != value)
                {
                    onColor = value;
                    Invalidate();
                }
            }
        }

        [DefaultValue(typeof(Color), "Transparent")]
        public Color OffColor
        {
            get { return offColor; }
            set
            {
                if (offColor != value)
                {
                    offColor = value;
                    Invalidate();
                }
            }
        }

        [DefaultValue(typeof(LedBlinkMode), "None")]
        public LedBlinkMode BlinkMode
        {
            get { return blinkMode; }
            set
            {
                if (blinkMode != value)
                {
                    blinkMode = value;

                    if (blinkMode == LedBlinkMode.Blink)
                    {
                        // Subscribing before Start lets this led receive the raise the new thread
                        // makes as soon as it runs.
                        blink.Blinked += blink_Blinked;
                        blink.Start();
                    }
                    else
                    {
                        // Stop only clears a flag, so the thread ends after its current sleep
                        // rather than at once.
                        blink.Blinked -= blink_Blinked;
                        blink.Stop();
                    }
                        
                    // Each mode change restarts from the off phase. Switching to Blink shows the
                    // on color when the first raise lands; switching away leaves the off color.
                    on = false;

                    Invalidate();
                }
            }
        }

        [DefaultValue(typeof(TimeSpan), "00:00:00.5000000")]
        public TimeSpan BlinkInterval
        {
            get
            {
                return TimeSpan.FromMilliseconds(blink.BlinkInterval);
            }
            set
            {
                // Stored in whole milliseconds, truncated: 1.25 s becomes 1250, and each phase
                // sleeps 625 ms. The thread reads it at every sleep, so a change applies within
                // the running cycle.
                blink.BlinkInterval = (int)value.TotalMilliseconds;
            }
        }

        #endregion

        #region colors

        private Color onColor;
        private Color offColor;

        #endregion

        #region members

        private int margin = 3;
        private LedBlinkMode blinkMode;
        private bool on;

        private Blink blink;

        #endregion

        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Ends the blink loop so no more toggles are posted to a disposed control.
                blink.Stop();

                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();

            this.SuspendLayout();
            // 
            // Led
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "Led";
            this.Load += new System.EventHandler(this.Led_Load);
            this.EnabledChanged += new System.EventHandler(this.Led_EnabledChanged);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.Led_Paint);
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Timer that raises Blinked at the start and middle of each BlinkInterval. Start creates a
    /// thread and Stop clears a flag; handlers run on that thread, not the caller's.
    /// </summary>
    public class Blink
    {
        public event VoidHandler Blinked;
        /// <summary>
        /// Milliseconds per full on-off cycle, halved with integer division, so 501 gives two 250
        /// ms sleeps.
        /// </summary>
        public int BlinkInterval = 500;
        private bool m_blinking;
        private System.Threading.Thread m_blinkThread;

        /// <summary>
        /// A thread left over from a Stop and Start within one sleep is no longer the current
        /// one, so it raises nothing more and ends.
        /// </summary>
        private void BlinkThread()
        {
            System.Threading.Thread thread = System.Threading.Thread.CurrentThread;
            // Runs until Stop clears the flag. It is a background thread, so it does not keep the
            // process alive.
            while (m_blinking && m_blinkThread == thread)
            {
                VoidHandler blinked = Blinked;
                if (blinked != null)
                    blinked();

                System.Threading.Thread.Sleep(BlinkInterval / 2);

                // Rechecked after the sleep so that a Stop during the first half suppresses the
                // second raise.
                blinked = Blinked;
                if (blinked != null && m_blinking && m_blinkThread == thread)
                    blinked();

                System.Threading.Thread.Sleep(BlinkInterval / 2);
            }
        }

        public void Start()
        {
            // Ignored while already blinking, so repeated Start calls create no extra threads.
            if (!m_blinking)
            {
                m_blinking = true;
                m_blinkThread = new System.Threading.Thread(BlinkThread);
                m_blinkThread.IsBackground = true;
                m_blinkThread.Start();
            }
        }

        public void Stop()
        {
            m_blinking = false;
        }
    }
}
