/*
 * Shows one row of a parameter editor: a caption, a read-only box with the current value and an
 * editable box for a new one. DefaultValue is kept apart from the current box, so ResetAll can
 * restore it after CurrentValue or CurrentValueUnknown changed what is shown. Warning and Normal
 * only recolor the new-value box.
 */
using System;
using System.Resources;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Xml.XPath;

namespace Pelrevan.CONEXIOD.AppletToolBox
{
    /// <summary>
    /// Description résumée de ParameterControl.
    /// </summary>
    public class ParameterControl : System.Windows.Forms.UserControl
    {
        private System.Windows.Forms.TextBox tbNewValue;
        /// <summary>
        /// Read-only and out of the tab order, so it changes only through this control's properties
        /// and methods.
        /// </summary>
        private System.Windows.Forms.TextBox tbCurrentValue;
        private System.Windows.Forms.Label label;
        /// <summary> 
        /// Variable nécessaire au concepteur.
        /// </summary>
        private System.ComponentModel.IContainer components;

        public string Command
        {
            get;
            set;
        }

        public string Label
        {
            get { return label.Text; }
            set { label.Text = value; }
        }

        public string DefaultValue
        {
            get
            {
                return defaultValue;
            }
            set
            {
                // Also overwrites whatever the current box shows.
                defaultValue = value;
                tbCurrentValue.Text = defaultValue;
            }
        }

        public string NewValue
        {
            get { return tbNewValue.Text; }
        }

        public string CurrentValue
        {
            get { return tbCurrentValue.Text; }
            set { tbCurrentValue.Text = value; }
        }

        public void Reset()
        {
            // The current value is kept; only the entry and its highlight are cleared.
            tbNewValue.Text = string.Empty;
            Normal();
        }

        public void ResetAll()
        {
            tbNewValue.Text = string.Empty;
            // Brings the default back even if CurrentValueUnknown blanked the box.
            tbCurrentValue.Text = defaultValue;
            Normal();
        }

        public ParameterControl()
        {
            // Cet appel est requis par le concepteur
            InitializeComponent();
        }

        public void Warning()
        {
            // Orange marks the entry until Reset, ResetAll or Normal restores the system window
            // color.
            tbNewValue.BackColor = Color.Orange;
        }

        public void Normal()
        {
            tbNewValue.BackColor = SystemColors.Window;
        }

        public void CurrentValueUnknown()
        {
            tbCurrentValue.Text = string.Empty;
        }

        /// <summary> 
        /// Nettoyage des ressources utilisées.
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
            this.tbNewValue = new System.Windows.Forms.TextBox();
            this.tbCurrentValue = new System.Windows.Forms.TextBox();
            this.label = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // tbNewValue
            // 
            this.tbNewValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.tbNewValue.Location = new System.Drawing.Point(115, 0);
            this.tbNewValue.Name = "tbNewValue";
            this.tbNewValue.Size = new System.Drawing.Size(45, 20);
            this.tbNewValue.TabIndex = 17;
            // 
            // tbCurrentValue
            // 
            this.tbCurrentValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.tbCurrentValue.Location = new System.Drawing.Point(67, 0);
            this.tbCurrentValue.Name = "tbCurrentValue";
            this.tbCurrentValue.ReadOnly = true;
            this.tbCurrentValue.Size = new System.Drawing.Size(45, 20);
            this.tbCurrentValue.TabIndex = 18;
            this.tbCurrentValue.TabStop = false;
            // 
            // label
            // 
            this.label.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.label.Location = new System.Drawing.Point(0, 3);
            this.label.Name = "label";
            this.label.Size = new System.Drawing.Size(66, 13);
            this.label.TabIndex = 19;
            this.label.Text = "label";
            this.label.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // ParameterControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.tbNewValue);
            this.Controls.Add(this.tbCurrentValue);
            this.Controls.Add(this.label);
            this.Name = "ParameterControl";
            this.Size = new System.Drawing.Size(160, 20);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region members

        /// <summary>
        /// Empty until DefaultValue is set, so ResetAll before then blanks the current box.
        /// </summary>
        String defaultValue = string.Empty;

        #endregion
    }
}
