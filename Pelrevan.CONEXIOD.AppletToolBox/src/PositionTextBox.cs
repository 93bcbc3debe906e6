/*
 * Read-only box that shows a position with four decimals and blanks itself when disabled.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Pelrevan.CONEXIOD.AppletToolBox
{
    public class PositionTextBox : TextBox
    {
        const string STR_FORMAT_DOUBLE = "F4";
        const string STR_UNIT = "mm";

        public PositionTextBox()
        {
            InitializeComponent();
        }

        #region other methods

        public void Device_PositionChanged(int axis, double position)
        {
            // The axis argument is ignored, and 12.3 is shown as "12.3000" with no unit.
            this.Text = position.ToString(STR_FORMAT_DOUBLE);
        }

        #endregion

        private void InitializeComponent()
        {
            this.SuspendLayout();

            this.ReadOnly = true;
            this.EnabledChanged += new System.EventHandler(this.PositionTextBox_EnabledChanged);

            this.ResumeLayout(false);
        }

        private void PositionTextBox_EnabledChanged(object sender, EventArgs e)
        {
            if (!Enabled)
                Text = "";
        }
    }
}
