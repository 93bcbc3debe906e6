/*
 * Horizontal slider built on a TrackBar with a 0..10000 track, min and max labels, and an optional
 * value label. Callers set Range, then Value. The Value setter maps the number through the stored
 * range to a thumb position and shows it with four decimals. The Range setter only stores a copy
 * and relabels the bounds. The first paint samples one screen pixel to color the track.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Pelrevan.CONEXIOD.CommonApplet.AppletToolBox;

namespace Pelrevan.CONEXIOD.AppletToolBox
{
    /// <summary>
    /// Horizontal slider. The track runs from 0 to 10000, and Value maps linearly into Range,
    /// -10..10 by default.
    /// </summary>
    public class Slide : UserControl
    {
        #region members

        Rectangle r1, r2;
        bool painted;
        /// <summary>
        /// Only the Value setter writes this, so dragging the thumb does not change what Value
        /// returns.
        /// </summary>
        double val;
        /// <summary>
        /// Value reads these bounds each time it runs. Changing Range later does not move the thumb
        /// until Value is set again.
        /// </summary>
        Range range = new Range(-10, 10);

        #endregion

        #region constructors

        public Slide()
        {
            // Builds the labels and track and hooks Slide_Paint. lbMin and lbMax stay empty until
            // Range is set.
            InitializeComponent();
        }

        #endregion

        #region other methods

        /// <summary>
        /// Runs once. It copies the screen pixel two pixels up and left of the control into the
        /// track's BackColor, so the track matches what lies behind it.
        /// </summary>
        private void Slide_Paint(object sender, PaintEventArgs e)
        {
            if (!painted)
            {
                Size size = new Size(1, 1);
                Bitmap bitmap = new Bitmap(size.Width, size.Height);
                Graphics gr = Graphics.FromImage(bitmap);

                // The source point is just outside the control's top-left corner. A control whose
                // client origin is at screen (100,50) samples the pixel at (98,48).
                gr.CopyFromScreen(this.PointToScreen(new Point(-2, -2)), new Point(0, 0), size);
                trackBar1.BackColor = bitmap.GetPixel(0, 0);
                gr.Dispose();
                bitmap.Dispose();

                // Set after the copy, so later paints skip the capture and the track keeps the
                // first sampled color even if the control moves.
                painted = true;
            }
        }

        #endregion

        #region Code généré par le Concepteur de composants

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lbMin;
        private System.Windows.Forms.Label lbMax;
        private System.Windows.Forms.TrackBar trackBar1;
        private System.Windows.Forms.Label labelValue;

        /// <summary>
        /// InitializeComponent never assigns components, so the null check skips it here, and
        /// base.Dispose releases the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur de composants

        /// <summary>
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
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
            this.lbMin.Location = new System.Drawing.Point(0, 36);
            this.lbMin.Name = "lbMin";
            this.lbMin.Size = new System.Drawing.Size(53, 16);
            this.lbMin.TabIndex = 0;
            this.lbMin.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // lbMax
            // 
            this.lbMax.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lbMax.BackColor = System.Drawing.Color.Transparent;
            this.lbMax.Location = new System.Drawing.Point(250, 36);
            this.lbMax.Name = "lbMax";
            this.lbMax.Size = new System.Drawing.Size(53, 16);
            this.lbMax.TabIndex = 1;
            this.lbMax.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // trackBar1
            // 
            this.trackBar1.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.trackBar1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.trackBar1.Enabled = false;
            this.trackBar1.Location = new System.Drawing.Point(0, 0);
            this.trackBar1.Maximum = 10000;
            this.trackBar1.Name = "trackBar1";
            this.trackBar1.Size = new System.Drawing.Size(303, 52);
            this.trackBar1.TabIndex = 2;
            this.trackBar1.TickFrequency = 1000;
            // 
            // labelValue
            // 
            this.labelValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.labelValue.BackColor = System.Drawing.Color.Transparent;
            this.labelValue.Location = new System.Drawing.Point(125, 36);
            this.labelValue.Name = "labelValue";
            this.labelValue.Size = new System.Drawing.Size(53, 16);
            this.labelValue.TabIndex = 3;
            this.labelValue.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.labelValue.Visible = false;
            // 
            // Slide
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.labelValue);
            this.Controls.Add(this.lbMax);
            this.Controls.Add(this.lbMin);
            this.Controls.Add(this.trackBar1);
            this.DoubleBuffered = true;
            this.Name = "Slide";
            this.Size = new System.Drawing.Size(303, 52);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.Slide_Paint);
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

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

        /// <summary>
        /// Copies on set and on get, so callers never share the slider's Range. The labels show the
        /// bounds with default formatting.
        /// </summary>
        public Range Range
        {
            set 
            { 
                range = new Range(value.Minimum, value.Maximum);
                lbMin.Text = value.Minimum.ToString();
                lbMax.Text = value.Maximum.ToString();
            }
            get { return new Range(range.Minimum, range.Maximum); }
        }

        /// <summary>
        /// The designer leaves the track disabled, so the thumb cannot be dragged until this is
        /// set.
        /// </summary>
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

        /// <summary>
        /// Linear mapping. With range -10..10, value 2.5 gives 10000 * 12.5 / 20 = 6250. A value
        /// outside Range gives a position outside 0..10000, and TrackBar throws
        /// ArgumentOutOfRangeException after val and the label are already updated.
        /// </summary>
        public double Value
        {
            set 
            {
                val = value;

                labelValue.Text = value.ToString("F4");

                // The position is computed in double and the cast truncates toward zero. For
                // example, 2.50009 in -10..10 gives 6250.045, which becomes 6250.
                trackBar1.Value = (int)((trackBar1.Maximum - trackBar1.Minimum) * (value - range.Minimum) / (range.Maximum - range.Minimum));
            }
            get { return val; }
        }

        #endregion
    }
}
