/*
 * Vertical slider that maps a TrackBar of 0 to 10000 steps onto a double range, -10 to 10 by
 * default, with min and max labels and an optional value label. Setting Value stores the exact
 * number and moves the thumb. When CursorEnabled lets the user drag, track changes are mapped back
 * into Value. On first paint, the track background is taken from a screen pixel just outside the
 * top-left corner, so it matches what lies behind.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Pelrevan.CONEXIOD.CommonApplet.AppletToolBox;

namespace Pelrevan.CONEXIOD.AppletToolBox
{
    public class SlideVertical : UserControl
    {
        #region members

        Rectangle r1, r2;
        bool painted;
        double val;
        Range range = new Range(-10, 10);

        #endregion

        #region constructors

        public SlideVertical()
        {
            InitializeComponent();

            // Places the value label before any resize happens; the handler ignores its arguments.
            Slide_Resize(null, null);
        }

        #endregion

        #region other methods

        private void Slide_Paint(object sender, PaintEventArgs e)
        {
            // Sampled once; later paints keep the first color even if the parent changes.
            if (!painted)
            {
                Size size = new Size(1, 1);
                Bitmap bitmap = new Bitmap(size.Width, size.Height);
                Graphics gr = Graphics.FromImage(bitmap);

                // The point (-2, -2) relative to the control lies outside it, on the parent's
                // surface.
                gr.CopyFromScreen(this.PointToScreen(new Point(-2, -2)), new Point(0, 0), size);
                trackBar1.BackColor = bitmap.GetPixel(0, 0);
                gr.Dispose();
                bitmap.Dispose();

                painted = true;
            }
        }

        /// <summary>
        /// Linear mapping, the inverse of Value's placement. With range -10..10, track position
        /// 7500 gives -10 + 0.75 * 20 = 5.
        /// </summary>
        private void trackBar1_ValueChanged(object sender, EventArgs e)
        {
            int trackMin = trackBar1.Minimum;
            int trackMax = trackBar1.Maximum;
            double start = range.Minimum;
            double end = range.Maximum;
            double scale = (end - start) / (trackMax - trackMin);

            // With the cursor disabled, val keeps the exact number set through Value instead of
            // one rounded to a track step.
            if (CursorEnabled)
                val = start + scale * (trackBar1.Value - trackMin);

            if (ValueVisible)
                labelValue.Text = val.ToString("F4");
        }

        private void Slide_Resize(object sender, EventArgs e)
        {
            // Keeps the value label vertically centred and aligned with the max label; with height
            // 170 and label height 16 its top is 77.
            labelValue.Location = new Point(lbMax.Left, (this.Height - labelValue.Height) / 2);
        }

        /// <summary>
        /// Repeats the ValueChanged mapping when the track is shown or hidden, so the label is
        /// current when displayed.
        /// </summary>
        private void trackBar1_VisibleChanged(object sender, EventArgs e)
        {
            int trackMin = trackBar1.Minimum;
            int trackMax = trackBar1.Maximum;
            double start = range.Minimum;
            double end = range.Maximum;
            double scale = (end - start) / (trackMax - trackMin);

            if (CursorEnabled)
                val = start + scale * (trackBar1.Value - trackMin);

            if (ValueVisible)
                labelValue.Text = val.ToString("F4");
        }

        #endregion

        #region components

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lbMin;
        private System.Windows.Forms.Label lbMax;
        private System.Windows.Forms.TrackBar trackBar1;
        private System.Windows.Forms.Label labelValue;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lbMin = new System.Windows.Forms.Label();
            this.lbMax = new System.Windows.Forms.Label();
            this.trackBar1 = new System.Windows.Forms.TrackBar();
            this.labelValue = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
            this.SuspendLayout();
            // 
            // lbMin
            // 
            this.lbMin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lbMin.BackColor = System.Drawing.Color.Transparent;
            this.lbMin.Location = new System.Drawing.Point(38, 149);
            this.lbMin.Name = "lbMin";
            this.lbMin.Size = new System.Drawing.Size(53, 16);
            this.lbMin.TabIndex = 0;
            this.lbMin.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // lbMax
            // 
            this.lbMax.BackColor = System.Drawing.Color.Transparent;
            this.lbMax.Location = new System.Drawing.Point(38, 5);
            this.lbMax.Name = "lbMax";
            this.lbMax.Size = new System.Drawing.Size(53, 16);
            this.lbMax.TabIndex = 1;
            // 
            // trackBar1
            // 
            this.trackBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.trackBar1.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.trackBar1.Enabled = false;
            this.trackBar1.Location = new System.Drawing.Point(0, 0);
            this.trackBar1.Maximum = 10000;
            this.trackBar1.Name = "trackBar1";
            this.trackBar1.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.trackBar1.Size = new System.Drawing.Size(45, 170);
            this.trackBar1.TabIndex = 2;
            this.trackBar1.TickFrequency = 1000;
            this.trackBar1.ValueChanged += new System.EventHandler(this.trackBar1_ValueChanged);
            this.trackBar1.VisibleChanged += new System.EventHandler(this.trackBar1_VisibleChanged);
            // 
            // labelValue
            // 
            this.labelValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelValue.BackColor = System.Drawing.Color.Transparent;
            this.labelValue.Location = new System.Drawing.Point(38, 72);
            this.labelValue.Name = "labelValue";
            this.labelValue.Size = new System.Drawing.Size(53, 16);
            this.labelValue.TabIndex = 3;
            this.labelValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelValue.Visible = false;
            // 
            // SlideVertical
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.labelValue);
            this.Controls.Add(this.lbMax);
            this.Controls.Add(this.lbMin);
            this.Controls.Add(this.trackBar1);
            this.DoubleBuffered = true;
            this.Name = "SlideVertical";
            this.Size = new System.Drawing.Size(105, 170);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.Slide_Paint);
            this.Resize += new System.EventHandler(this.Slide_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region properties

        public Color CaptionBackColor
        {
            get;
            set;
        }

        public Color FillBackColor
        {
            get;
            set;
        }

        public Color FillColor
        {
            get;
            set;
        }

        public Color PointerColor
        {
            get;
            set;
        }

        public Range Range
        {
            set
            {
                // Copied on the way in and out, so editing a Range from the getter changes nothing
                // here. The thumb and Value are not recomputed for the new range.
                range = new Range(value.Minimum, value.Maximum);
                lbMin.Text = value.Minimum.ToString();
                lbMax.Text = value.Maximum.ToString();
            }
            get { return new Range(range.Minimum, range.Maximum); }
        }

        public bool CursorEnabled
        {
            set { trackBar1.Enabled = value; }
            get { return trackBar1.Enabled; }
        }

        public bool ValueVisible
        {
            set { labelValue.Visible = value; }
            get { return labelValue.Visible; }
        }

        public TickStyle TickStyle
        {
            set { trackBar1.TickStyle = value; }
            get { return trackBar1.TickStyle; }
        }

        public double Value
        {
            set
            {
                val = value;

                labelValue.Text = value.ToString("F4");

                try
                {
                    // With track minimum 0 and range -10..10, value 5 gives 10000 * 15 / 20 =
                    // 7500. A value outside the range makes TrackBar throw; that is caught, so the
                    // thumb stays put while val and the label hold the new number.
                    trackBar1.Value = (int)((trackBar1.Maximum - trackBar1.Minimum) * (value - range.Minimum) / (range.Maximum - range.Minimum));
                }
                catch (ArgumentOutOfRangeException) { }
            }
            get { return val; }
        }

        #endregion

    }
}
