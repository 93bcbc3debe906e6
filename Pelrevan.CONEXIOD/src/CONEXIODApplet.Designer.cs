namespace Pelrevan.CONEXIOD
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    partial class CONEXIODApplet
    {
        /// <summary>
        /// Contains all of your platform elements that have been 
        /// added in the Visual Form Designer.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private TabPage tabPageDiagnostics;
        private ListBox listBoxCommandHistory;
        private RichTextBox richTextBoxResponse;
        private TextBox textBoxCommand;
        private Label labelCmdHistory;
        private Button buttonSendFileCmdsX;
        private Button buttonClear;
        private Button buttonSend;
        private Label labelResponse;
        private Label labelCommand;
        private TabPage tabPageMainX;
        private MainControl m_Main;
     

        /// <summary>
        /// Dispose of all resources.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }
            catch (Exception)
            {
            }
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Initialize component values
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CONEXIODApplet));

            //
            // Tab:  Diagnostics menu
            // 
            this.tabPageDiagnostics = new TabPage();
            this.listBoxCommandHistory = new ListBox();
            this.richTextBoxResponse = new RichTextBox();
            this.textBoxCommand = new TextBox();
            this.labelCmdHistory = new Label();
            this.buttonSendFileCmdsX = new Button();
            this.buttonClear = new Button();
            this.buttonSend = new Button();
            this.labelResponse = new Label();
            this.labelCommand = new Label();
            this.tabPageMainX = new TabPage();
            this.m_Main = new MainControl();


            // 
            // Tab 1: tabPageAbout
            this.tabPageAbout.SuspendLayout();
            // Tab 2: tabPageSetUp
            this.tabPageSetUp.SuspendLayout();
            this.tabControl.SuspendLayout();
            // Tab 3: Diag
            this.tabPageDiagnostics.SuspendLayout();
            // Tab 4: tabPageMainX
            this.tabPageMainX.SuspendLayout();
            this.SuspendLayout();
            //
            //
            // applet con button
            //
            this.listBoxStatus.Location = new System.Drawing.Point(9, 390);
            this.labelStatusBar.Location = new System.Drawing.Point(9, 472);
            this.buttonClearListBox.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClearListBox.Location = new System.Drawing.Point(444, 390);
            //
            // Tab 1 about
            //
            this.tabPageAbout.Size = new System.Drawing.Size(450, 351);
            this.listViewAbout.Size = new System.Drawing.Size(427, 268);
            //
            // Tab 2 setup
            // 
            this.tabPageSetUp.Size = new System.Drawing.Size(450, 351);
            this.buttonSetupSave.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonSetupSave.Location = new System.Drawing.Point(358, 325);
            this.buttonSetupSave.Click += new System.EventHandler(this.buttonSetupSave_Click);
            this.panelSetUp.Size = new System.Drawing.Size(444, 316);
            //
            // Tab Order
            // 
            this.tabControl.Controls.Add(this.tabPageMainX);
            this.tabControl.Controls.Add(this.tabPageDiagnostics);
            this.tabControl.Location = new System.Drawing.Point(9, 12);
            this.tabControl.Size = new System.Drawing.Size(458, 377);
            this.tabControl.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabControl_Selected);
            this.tabControl.Controls.SetChildIndex(this.tabPageDiagnostics, 0);
            this.tabControl.Controls.SetChildIndex(this.tabPageMainX, 0);
            this.tabControl.Controls.SetChildIndex(this.tabPageAbout, 0);
            this.tabControl.Controls.SetChildIndex(this.tabPageSetUp, 0);
            //
            // tabPageDiagnostics
            //
            this.tabPageDiagnostics.BackColor = System.Drawing.Color.Transparent;
            this.tabPageDiagnostics.Controls.Add(this.listBoxCommandHistory);
            this.tabPageDiagnostics.Controls.Add(this.richTextBoxResponse);
            this.tabPageDiagnostics.Controls.Add(this.textBoxCommand);
            this.tabPageDiagnostics.Controls.Add(this.labelCmdHistory);
            this.tabPageDiagnostics.Controls.Add(this.buttonSendFileCmdsX);
            this.tabPageDiagnostics.Controls.Add(this.buttonClear);
            this.tabPageDiagnostics.Controls.Add(this.buttonSend);
            this.tabPageDiagnostics.Controls.Add(this.labelResponse);
            this.tabPageDiagnostics.Controls.Add(this.labelCommand);
            this.tabPageDiagnostics.Location = new System.Drawing.Point(4, 22);
            this.tabPageDiagnostics.Name = "tabPageDiagnostics";
            this.tabPageDiagnostics.Size = new System.Drawing.Size(450, 351);
            this.tabPageDiagnostics.TabIndex = 2;
            this.tabPageDiagnostics.Text = "Diagnostics";
            this.tabPageDiagnostics.UseVisualStyleBackColor = true;
            // 
            // listBoxCommandHistory 
            // 
            this.listBoxCommandHistory.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right));
            this.listBoxCommandHistory.FormattingEnabled = true;
            this.listBoxCommandHistory.HorizontalScrollbar = true;
            this.listBoxCommandHistory.Location = new System.Drawing.Point(12, 82);
            this.listBoxCommandHistory.Name = "listBoxCommandHistory";
            this.listBoxCommandHistory.Size = new System.Drawing.Size(400, 69);
            this.listBoxCommandHistory.TabIndex = 16;
            this.listBoxCommandHistory.Click += new System.EventHandler(this.listBoxCommandHistory_Click);
            // 
            // richTextBoxResponse
            //
            this.richTextBoxResponse.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)
            | AnchorStyles.Right)); 
            this.richTextBoxResponse.BackColor = System.Drawing.Color.White;
            this.richTextBoxResponse.Location = new System.Drawing.Point(12, 179);
            this.richTextBoxResponse.Name = "richTextBoxResponse";
            this.richTextBoxResponse.ReadOnly = true;
            this.richTextBoxResponse.Size = new System.Drawing.Size(400, 159);
            this.richTextBoxResponse.TabIndex = 15;
            this.richTextBoxResponse.Text = "";
            this.richTextBoxResponse.TextChanged += new System.EventHandler(this.richTextBoxResponse_TextChanged);
            // 
            // textBoxCommand
            // 
            this.textBoxCommand.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)); 

            this.textBoxCommand.Location = new System.Drawing.Point(74, 10);
            this.textBoxCommand.Name = "textBoxCommand";
            this.textBoxCommand.Size = new System.Drawing.Size(355, 20);
            this.textBoxCommand.TabIndex = 1;
            this.textBoxCommand.TextChanged += new System.EventHandler(this.textBoxCommand_TextChanged);
            // 
            // labelCmdHistory
            // 
            this.labelCmdHistory.Location = new System.Drawing.Point(9, 66);
            this.labelCmdHistory.Name = "labelCmdHistory";
            this.labelCmdHistory.Size = new System.Drawing.Size(100, 13);
            this.labelCmdHistory.TabIndex = 14;
            this.labelCmdHistory.Text = "Command History :";
            // 
            // buttonSendFileCmdsX
            // 
            this.buttonSendFileCmdsX.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
            this.buttonSendFileCmdsX.Location = new System.Drawing.Point(306, 36);
            this.buttonSendFileCmdsX.Name = "buttonSendFileCmdsX";
            this.buttonSendFileCmdsX.Size = new System.Drawing.Size(123, 23);
            this.buttonSendFileCmdsX.TabIndex = 8;
            this.buttonSendFileCmdsX.Text = "Send Command file";
            this.buttonSendFileCmdsX.UseVisualStyleBackColor = true;
            this.buttonSendFileCmdsX.Click += new System.EventHandler(this.buttonSendFileCmdsX_Click);
            // 
            // buttonClear
            //
            this.buttonClear.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Right)));
            this.buttonClear.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClear.Location = new System.Drawing.Point(418, 82);
            this.buttonClear.Name = "buttonClear";
            this.buttonClear.Size = new System.Drawing.Size(24, 256);
            this.buttonClear.TabIndex = 6;
            this.buttonClear.Text = "C\r\nL\r\nE\r\nA\r\nR";
            this.buttonClear.UseVisualStyleBackColor = true;
            this.buttonClear.Click += new System.EventHandler(this.buttonClear_Click);
            // 
            // buttonSend
            // 
            this.buttonSend.Enabled = false;
            this.buttonSend.Location = new System.Drawing.Point(74, 36);
            this.buttonSend.Name = "buttonSend";
            this.buttonSend.Size = new System.Drawing.Size(50, 23);
            this.buttonSend.TabIndex = 5;
            this.buttonSend.Text = "Send";
            this.buttonSend.UseVisualStyleBackColor = true;
            this.buttonSend.Click += new System.EventHandler(this.buttonSend_Click);
            //
            // labelResponse
            //
            this.labelResponse.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left));
            this.labelResponse.Location = new System.Drawing.Point(9, 163);
            this.labelResponse.Name = "labelResponse";
            this.labelResponse.Size = new System.Drawing.Size(101, 13);
            this.labelResponse.TabIndex = 1;
            this.labelResponse.Text = "Response History : ";
            // 
            // labelCommand
            // 
            this.labelCommand.AutoSize = true;
            this.labelCommand.Location = new System.Drawing.Point(9, 10);
            this.labelCommand.Name = "labelCommand";
            this.labelCommand.Size = new System.Drawing.Size(63, 13);
            this.labelCommand.TabIndex = 0;
            this.labelCommand.Text = "Command : ";
            //
            // tabPageMainX
            // 
            this.tabPageMainX.Controls.Add(this.m_Main);
            this.tabPageMainX.Location = new System.Drawing.Point(4, 22);
            this.tabPageMainX.Name = "tabPageMainX";
            this.tabPageMainX.Size = new System.Drawing.Size(450, 351);
            this.tabPageMainX.TabIndex = 5;
            this.tabPageMainX.Text = "Main";
            this.tabPageMainX.UseVisualStyleBackColor = true;
            // 
            // m_Main
            // 
            this.m_Main.BufferDepth = 0;
            this.m_Main.ChartAnalogInputMax = 0;
            this.m_Main.ChartAnalogInputMin = 0;
            this.m_Main.ChartAnalogOutputMax = 0;
            this.m_Main.ChartAnalogOutputMin = 0;
            this.m_Main.Location = new System.Drawing.Point(0, 0);
            this.m_Main.Name = "m_Main";
            this.m_Main.Size = new System.Drawing.Size(450, 350);
            this.m_Main.StatusVal = "";
            this.m_Main.TabIndex = 0;
            //
            // form
            //             
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 502);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "CONEXIODApplet";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ConexCONEXIODApplet_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ConexCONEXIODApplet_FormClosed);
            this.Load += new System.EventHandler(this.ConexCONEXIODApplet_Load);

            this.Controls.SetChildIndex(this.listBoxStatus, 0);
            this.Controls.SetChildIndex(this.labelStatusBar, 0);
            this.Controls.SetChildIndex(this.buttonClearListBox, 0);
            this.Controls.SetChildIndex(this.tabControl, 0);

            //
            // resume layout for tabs, form and dependent layouts
            // 
            this.tabPageAbout.ResumeLayout(false);
            this.tabPageAbout.PerformLayout();
            this.tabPageSetUp.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.tabPageDiagnostics.ResumeLayout(false);
            this.tabPageDiagnostics.PerformLayout();
            this.tabPageMainX.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
