/*
 * Led that also carries a tooltip describing a status. SetLedState applies colors, blink mode,
 * interval, enabled state and tooltip in one call, and the base Led handles drawing and blinking.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using Pelrevan.CONEXIOD.AppletFormHandler;

namespace Pelrevan.CONEXIOD.AppletToolBox
{
    public class StateLed : Led
    {
        #region constructors

        public StateLed()
        {
            m_ToolTipDelegate = new ToolTipHandler(SetToolTip);

            InitializeComponent();
        }

        #endregion

        #region properties

        /// <summary>
        /// Exposes SetToolTip as a delegate created once in the constructor.
        /// </summary>
        public ToolTipHandler ToolTipDelegate
        {
            get { return m_ToolTipDelegate; }
        }

        #endregion

        #region other methods

        public void SetLedState(Color onColor, Color offColor, LedBlinkMode blinkMode, TimeSpan interval, bool enabled, string controllerStatus)
        {
            OnColor = onColor;
            OffColor = offColor;
            BlinkMode = blinkMode;
            BlinkInterval = interval;
            // Set after OffColor, so disabling through this call replaces the given off color with
            // Transparent. If the led was already disabled, no change event fires and the given
            // color stays.
            Enabled = enabled;

            SetToolTip(controllerStatus);
        }

        public void SetToolTip(string text)
        {
            toolTipControllerStatus.SetToolTip(this, text);
        }

        #endregion

        #region Component Designer generated code

        private System.Windows.Forms.ToolTip toolTipControllerStatus;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTipControllerStatus = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // StateLed
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Name = "StateLed";
            this.ResumeLayout(false);
        }

        #endregion

        #region Code n'appartenant pas au Concepteur

        /// <summary> 
        /// Nettoyage des ressources utilisées.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Any exception during disposal is swallowed, so Dispose does not throw from here.
            try
            {
                if (disposing)
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }

                    if (toolTipControllerStatus != null)
                        toolTipControllerStatus.Dispose();
                }

                base.Dispose(disposing);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Separate from Led's private field of the same name; it holds the tooltip so Dispose can
        /// release it.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #endregion

        #region members

        ToolTipHandler m_ToolTipDelegate;

        #endregion
    }
}
