/*
 * Base window for applets. It has a Configuration tab and an About tab, a time-stamped status list
 * with a Clear button, and a one-line status bar. A context menu shows or hides the status list
 * and the status bar. Status updates can come from any thread: the two update methods post
 * themselves back to the UI thread through delegates that the constructor creates. Derived forms
 * fill in the virtual hooks, call InitializeLog after setting LogSource, and pass controller
 * replies through InsertTextInStatusListBox.
 */
using System;
using System.Windows.Forms;
using System.Reflection;

using Diagnostics.Logging.Applet;
using Pelrevan.CONEXIOD.AppletFormInterface;
using XmlViewer;

namespace Pelrevan.CONEXIOD.AppletToolBox
{
    #region AppletBaseForm Class
    public partial class AppletBaseForm : Form, IAppletBaseForm, IStatusContainer
    {
        #region Private Members

        private Log m_conexLog = null;
        private string m_logSource;

        #endregion

        #region Protected Members

        protected string m_configurationXML;
        protected string m_configurationXMLFileName;
        protected string m_configurationXMLPath;
        protected string m_configurationXMLFullPath;
        protected string m_errorXML;
        protected bool m_isLoaded;
        protected XmlGrid m_xmlGridsetup;        
        protected string m_configurationPath;
        protected string m_currentControllerError;

        #endregion

        #region Public Members

        public Log ConexLog
        {
            get { return m_conexLog; }
            protected set { m_conexLog = value; }
        }

        public string LogSource
        {
            get { return m_logSource; }
            protected set { m_logSource = value; }
        }

        /// <summary>
        /// Write-only, and it sets the label directly without marshalling, so it must be called on
        /// the UI thread; use UpdateLabelStatusBar from other threads.
        /// </summary>
        public string StatusBarText
        {
            set { this.labelStatusBar.Text = value; }
        }
        #endregion
        
        #region Delegates

        protected delegate void SetListboxStatusValue(string status);
        protected delegate void SetLabelStatusBarValue(string text);

        /// <summary>
        /// Both point back at the update methods, so a call from a worker thread runs again on the
        /// UI thread and takes the direct branch there.
        /// </summary>
        protected SetListboxStatusValue m_setListBoxDelegate;
        protected SetLabelStatusBarValue m_setLabelStatusBarDelegate;

        #endregion

        #region Constructor

        public AppletBaseForm()    
        {
            m_logSource = string.Empty;
            m_configurationXML = string.Empty;
            m_configurationXMLFileName = string.Empty;
            m_configurationXMLPath = string.Empty;
            m_configurationXMLFullPath = string.Empty;
            m_errorXML = string.Empty;
            m_configurationPath = string.Empty;
            m_currentControllerError = string.Empty;

            // The delegates are created after the controls exist, and before any update can be
            // marshalled.
            InitializeComponent();
    
            m_setListBoxDelegate = new SetListboxStatusValue(UpdateStatusListbox);
            m_setLabelStatusBarDelegate = new SetLabelStatusBarValue(UpdateLabelStatusBar);
       }
        
        #endregion

        #region Logging Management

        /// <summary>
        /// Reads the title and file version of the assembly that holds the runtime (derived) type,
        /// not this base assembly, so that assembly must carry both attributes. LogSource should be
        /// set first because it becomes the instance name.
        /// </summary>
        protected void InitializeLog()
        {
            Assembly a = this.GetType().Assembly;
            AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)a.GetCustomAttributes(typeof(AssemblyTitleAttribute), false)[0];
            AssemblyFileVersionAttribute versionAttribute = (AssemblyFileVersionAttribute)a.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false)[0];
            LogManager.Instance.SetBaseProperty("loggingMechanism", typeof(SingleFileLoggingMethod).FullName);
            LogManager.Instance.SetBaseProperty("applicationName", titleAttribute.Title);
            LogManager.Instance.SetBaseProperty("applicationVersion", versionAttribute.Version);
            LogManager.Instance.SetBaseProperty("instanceName", this.LogSource);
            LogManager.Instance.SetBaseProperty("logFileExtension", "log");
        }
        #endregion

        #region Control Language Lists

        /// <summary>
        /// Returns the text unchanged; derived forms may override it to translate control captions.
        /// </summary>
        public virtual string GetString(string text)
        {
            return text;
        }
        #endregion

        #region Form Update Subroutines

        public void UpdateStatusListbox(string status)
        {
            if (listBoxStatus.InvokeRequired)
            {
                // BeginInvoke queues the call and returns at once, so a worker thread never blocks
                // on the UI; lines arrive in posting order.
                listBoxStatus.BeginInvoke(m_setListBoxDelegate, new object[] { status });
            }
            else
            {
                // Each line gets the local time to the millisecond plus " - ", and TopIndex then
                // scrolls the list so the newest line stays in view.
                string timeStamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " - ";
                listBoxStatus.Items.Add(timeStamp + status);
                listBoxStatus.TopIndex = listBoxStatus.Items.Count - 1;
            }
        }

        /// <summary>
        /// Marshalled the same way as UpdateStatusListbox; both controls belong to this form.
        /// </summary>
        public void UpdateLabelStatusBar(string text)
        {
            if (listBoxStatus.InvokeRequired)
            {
                labelStatusBar.BeginInvoke(m_setLabelStatusBarDelegate, new object[] { text });
            }
            else
            {
                labelStatusBar.Text = text;
            }
        }


        /// <summary>
        /// Also blanks the status bar, so old text does not outlive the cleared list.
        /// </summary>
        private void buttonClearListBox_Click(object sender, EventArgs e)
        {
            listBoxStatus.Items.Clear();
            UpdateLabelStatusBar("");
        }

        #endregion

        #region Check send command and error from controller

        /// <summary>
        /// Empty messages, and any containing lowercase "error" or "Successful", are dropped. The
        /// check is case-sensitive: "error 5" is dropped, "Error 5" is shown. A null message is not
        /// screened out.
        /// </summary>
        public void InsertTextInStatusListBox(string msgString)
        {
            if ((msgString != string.Empty) && (msgString.IndexOf("error") == -1) && (!msgString.Contains("Successful")))
            {
                UpdateStatusListbox(msgString);
            }
        }
        #endregion

        #region Start Applet

        public virtual void StartApplet(string[] parameterName, string[] parameterValue)
        {
        }
        #endregion

        #region Setup Applet Form
        public virtual void SetAppletActiveTab(string appletTab)
        {   
        }

        public string AppletActiveTab()
        {
            // The page text alone, so callers can compare it with the tab titles.
            return this.tabControl.SelectedTab.Text;
        }

        /// <summary>
        /// Changes only visibility; unlike the menu handler, it leaves the form height, the status
        /// bar position and the menu check mark as they are.
        /// </summary>
        public void SetStatusBoxStatus(bool stateStatusBar)
        {
            this.listBoxStatus.Visible = stateStatusBar;
            this.buttonClearListBox.Visible = stateStatusBar;
        }

        public void SetStatusBarStatus(bool stateStatusBar)
        {
            this.labelStatusBar.Visible = stateStatusBar;
        }

        public bool StatusBarStatus()
        {
            return this.labelStatusBar.Visible;
        }

        public bool StatusBoxStatus()
        {
            return this.listBoxStatus.Visible;
        }

        /// <summary>
        /// CheckOnClick flips Checked before Click fires, so Checked already holds the new state.
        /// With the designer sizes, hiding shrinks the form by 80 and moves the status bar from Top
        /// 453 to 373; showing reverses both.
        /// </summary>
        private void MenuItemHideStatusBox_Click(object sender, EventArgs e)
        {
            if (!this.MenuItemHideStatusBox.Checked)
            {
                this.listBoxStatus.Visible = false;
                this.buttonClearListBox.Visible = false;

                this.Height -= this.listBoxStatus.Height;
                this.labelStatusBar.Top -= this.listBoxStatus.Height;
            }
            else
            {
                this.listBoxStatus.Visible = true;
                this.buttonClearListBox.Visible = true;

                this.Height += this.listBoxStatus.Height;
                this.labelStatusBar.Top += this.listBoxStatus.Height;
            }
        }

        /// <summary>
        /// The status bar is the bottom control, so only the form height changes, by the label
        /// height (23).
        /// </summary>
        private void MenuItemHideStatusBar_Click(object sender, EventArgs e)
        {
            if (!this.MenuItemHideStatusBar.Checked)
            {
                this.labelStatusBar.Visible = false;

                this.Height -= this.labelStatusBar.Height;
            }
            else
            {
                this.labelStatusBar.Visible = true;

                this.Height += this.labelStatusBar.Height;
            }
        }
        #endregion
    }
    #endregion
}
