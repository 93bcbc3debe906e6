/*
 * Hosts a device applet window that builds configuration paths, loads the configuration and
 * logging settings, polls a single instrument and shows its data on Main, Setup, Diagnostics and
 * About tabs. The constructor copies a template configuration XML to a file named after the applet
 * and loads it through ConfigurationManager and an XmlGrid editor. StartApplet then opens the
 * first instrument key passed in by the launcher. Selecting a tab starts or stops polling: the
 * Diagnostics tab stops it so that commands can be typed or read from a script file and sent one
 * by one. Closing the form saves the grid's configuration and stops the device.
 */
namespace Pelrevan.CONEXIOD
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Windows.Forms;
    using Diagnostics.Logging.Applet;
    using Pelrevan.CONEXIOD.AppletToolBox;
    using XmlViewer;

    /// <summary>
    /// CONEXIOD Applet main form class.
    /// </summary>
    public partial class CONEXIODApplet : AppletBaseForm
    {
        #region Variables
        /// <summary>
        /// Capacity of the two assembly arrays below, so the About list shows at most 20 Bin
        /// assemblies even when more DLLs are found.
        /// </summary>
        private const int MAX_NB_ASSEMBLIES = 20;
        /// <summary>
        /// The single instrument this window talks to; it is created before InitializeComponent and
        /// is handed to m_Main in StartApplet.
        /// </summary>
        DeviceInterface m_ConexDevice;
        ConfigurationManager m_configManager;
        const bool ENABLE_MULTIPLE_APPLET_CONFIGURATION = true;
        string m_strAppletName;
        /// <summary>
        /// m_strAssName and m_strAssVers are parallel: index i of both describes the same DLL found
        /// by GetAssembliesFromBinFolder.
        /// </summary>
        string[] m_strAssName = new string[MAX_NB_ASSEMBLIES];
        string[] m_strAssVers = new string[MAX_NB_ASSEMBLIES];
        /// <summary>
        /// Number of DLLs found in the Bin folder. It can exceed MAX_NB_ASSEMBLIES, so every reader
        /// also bounds its loop by that constant.
        /// </summary>
        int m_nbAssemblies;
        List<string> m_instrumentKeys;

        /// <summary>
        /// Root folder of the installation, one level above the folder holding this assembly. The
        /// configuration, log, script and Bin paths are all built under it.
        /// </summary>
        private string m_assemblyPath = string.Empty;
        /// <summary>
        /// Keeps the template's relative path. ConfigureApplication later renames only the
        /// non-default path fields, so this one still points at the template to copy from.
        /// </summary>
        private string m_configurationXMLDefaultPath;
        private string m_configurationXMLDefaultFullPath;
        #endregion

        #region Constructor and destructor
        /// <summary>
        /// CONEXIOD main form constructor.
        /// Inits the form.
        /// </summary>
        public CONEXIODApplet()
        {
            m_ConexDevice = new DeviceInterface(Properties.Resources.InstrumentType);
            m_strAppletName = "Pelrevan CONEX-IOD";
            // Parent of the directory containing the running assembly, e.g. an assembly at
            // <root>\Bin\x.dll gives <root>. No trailing separator is added, which is why the
            // relative paths below start with a backslash.
            m_assemblyPath = Directory.GetParent(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location)).FullName;
            m_configurationPath = "\\Config\\";
            m_configurationXMLFileName = "Pelrevan.CONEXIOD.Configuration.xml";
            // Relative path "\Config\" plus the file name. It is joined to the root by plain
            // string concatenation, not Path.Combine.
            m_configurationXMLPath = m_configurationPath + m_configurationXMLFileName;
            m_configurationXMLDefaultPath = m_configurationXMLPath;
            m_configurationXMLFullPath = m_assemblyPath + m_configurationXMLPath;
            // At this point the default and working full paths are equal. ConfigureApplication
            // diverges them by appending the applet name to the working file name.
            m_configurationXMLDefaultFullPath = m_assemblyPath + m_configurationXMLDefaultPath;
            // Must run before anything below, because the tab pages, m_Main and the status
            // controls used by ConfigureApplication and the tab moves are created here.
            InitializeComponent();

            // move about tab behind diags:
            tabControl.TabPages.Remove(tabPageAbout);
            // Removing and then adding the About page moves it to the end of the TabPages
            // collection, after the Diagnostics page.
            tabControl.TabPages.Add(tabPageAbout);

            // Loads configuration and logging. It runs after InitializeComponent because
            // ReadXMLConfigurationFile writes chart settings into m_Main.
            ConfigureApplication();
            m_ConexDevice.FormInterface = this;
            m_Main.FormInterface = this;
            // Any connection change, whatever its isStopped value, disables the Diagnostics send
            // buttons and switches to the Setup tab.
            m_ConexDevice.ConnectionChanged += new AppletFormHandler.ChangedConnectionHandler(Device_ConnectionChanged);
            m_setListBoxDelegate = new SetListboxStatusValue(UpdateStatusListbox);
        }
        #endregion
        #region Applet Methods

        /// <summary>
        /// Configure the application
        /// </summary>
        private void ConfigureApplication()
        {
            // Only directory and I/O exceptions are caught here; any other exception from loading
            // the configuration or the log escapes to the constructor.
            try
            {
                //
                // Adding unique ID to Config XML
                //
                // string to be used to replace the special characters in the Assembly Name as no other char than "_" is acceptable in file names
                string appletName = m_strAppletName;

                //Replace windows restricted filename characters,  \/:*?<>| ,   with an underscore.
                Char[] restrictedChars = { '\\', '/', ':', '*', '?', '<', '>', '|'};

                // Each restricted character is replaced in turn with an underscore; a name that
                // contains none of them comes out unchanged.
                foreach (Char c in restrictedChars)
                {
                    appletName = appletName.Replace(c, '_');
                }

                // For example "Pelrevan.CONEXIOD.Configuration.xml" becomes
                // "Pelrevan.CONEXIOD.Configuration_Pelrevan CONEX-IOD.xml". Spaces and hyphens are
                // kept because only the listed characters are replaced.
                m_configurationXMLFileName = m_configurationXMLFileName.Replace(".xml", String.Format("_{0}.xml", appletName));
                // Recomputed with the renamed file, so later reads and saves use the per-applet
                // file and not the template.
                m_configurationXMLPath = m_configurationPath + m_configurationXMLFileName;
                m_configurationXMLFullPath = m_assemblyPath + m_configurationXMLPath;

                // On the first run for this applet name the template is copied. On later runs the
                // existing file, with its saved edits, is kept and not overwritten.
                if (!File.Exists(m_configurationXMLFullPath))
                {
                    // create copy of template config xml with new file name
                    File.Copy(m_configurationXMLDefaultFullPath, m_configurationXMLFullPath);
                }

                // The setup grid edits this per-applet file directly. It is docked into the Setup
                // panel on Load, and its save writes back to this same path.
                m_xmlGridsetup = new XmlGrid(m_configurationXMLFullPath);
                // Must come before the logging calls below, because the log path and the log level
                // are read from m_configManager.Config.
                ReadXMLConfigurationFile();

                InitializeLog();

                // The log folder is the root plus the configured relative LogPath plus a trailing
                // backslash.
                LogManager.Instance.SetBaseProperty("logFilePath", m_assemblyPath + m_configManager.Config.LoggingConfiguration.LogPath + "\\");
                ConexLog = LogManager.Instance.GetLog(Properties.Resources.CONEXIOD);
                // The configured level enum is passed as its numeric value in text form, e.g. a
                // level whose value is 2 becomes "2".
                LogManager.Instance.SetBaseProperty(
                    ConexLog,
                    "loggingLevel",
                    ((int)m_configManager.Config.LoggingConfiguration.Level).ToString());

                ConexLog.Info(LogSource, Properties.Resources.Load_Config);
                ConexLog.Info(LogSource, Properties.Resources.Log_Initialze);
            }
            catch (DirectoryNotFoundException ex)
            {
                InsertTextInStatusListBox(Properties.Resources.Error_Path + ex.Message);
                ConexLog.Error(LogSource, Properties.Resources.Error_Path + ex.Message);
            }
            catch (IOException ex)
            {
                InsertTextInStatusListBox(Properties.Resources.Error_Path + ex.Message);
                ConexLog.Error(LogSource, Properties.Resources.Error_Path + ex.Message);
            }
        }

        /// <summary>
        /// Device connection state changed event
        /// </summary>
        /// <param name="isStopped">is the device connection stopped?</param>
        private void Device_ConnectionChanged(bool isStopped)
        {
            // The isStopped argument is not examined; every notification takes the same path.
            DisableAllWhenNotCommunicating();
        }

        /// <summary>
        /// Disable all controls when device is not communicating
        /// </summary>
        private void DisableAllWhenNotCommunicating()
        {
            DisableBtnFrmDiagnosticTab();
            // Changing the selection raises tabControl_Selected. Because Setup is not the
            // Diagnostics page, that handler restarts timers and polling.
            this.tabControl.SelectedTab = tabPageSetUp;
        }

        /// <summary>
        /// Initialize the instrument interface (timers, communicate with the server...)
        /// </summary>
        /// <param name="deviceKey">Device key</param>
        /// <param name="dev">Device interface definition</param>
        /// <returns>are the components initialized?</returns>
        private bool InitApplet(string deviceKey, DeviceInterface dev)
        {
            string errString;
            // Opens the instrument for the given key. The error text returned through errString is
            // not used here.
            bool isInitialized = dev.InitializeApplet(deviceKey, out errString);
            // The stopped-communication check comes first, so a hardware failure is reported even
            // when InitializeApplet returned true. The returned value is still isInitialized in
            // that case.
            if (dev.IsCommunicationStopped)
            {
                // Hardware failure
                ConexLog.Error(LogSource, Properties.Resources.Error_Registration_Failure);
                labelStatusBar.Text = Properties.Resources.Error_Registration_Failure;
            }
            else
            {
                if (isInitialized)
                {
                    ConexLog.Info(LogSource, Properties.Resources.Communication_Initialized);
                    labelStatusBar.Text = Properties.Resources.Initialized;
                }
                else
                {
                    // A failed initialisation on a live link stops the applet, so the device is
                    // not left half open.
                    dev.StopApplet();
                    ConexLog.Error(LogSource, Properties.Resources.Communication_Initialization_Fail);
                    labelStatusBar.Text = Properties.Resources.InitializeFailed;
                }
            }
            return isInitialized;
        }

        /// <summary>
        /// Updates the Tab visibility on setup change for I/O
        /// </summary>
        /// <param name="isX">Selected is X I/O (false for I/O type = Y)</param>
        public void UpdateTabVisible(bool isX)
        {
            // Position 1 puts Main right after the first page, and Diagnostics then goes to 2. For
            // example, with isX true and both pages absent, Main is inserted at 1 and Diagnostics
            // at 2.
            int nextTabIndex = 1;
            // With isX false, both Main and Diagnostics are removed if present; a page that is
            // already absent is left alone.
            if (isX == false)
            {
                // Hide X tabs
                if (tabControl.TabPages.Contains(tabPageMainX))
                {
                    tabControl.TabPages.Remove(tabPageMainX);
                }
            }
            else
            {
                // X setup selected, Update tabs order to put X Tab last
                if (!tabControl.TabPages.Contains(tabPageMainX))
                {
                    // A page already shown is not moved. The index still advances, so Diagnostics
                    // is placed after Main either way.
                    tabControl.TabPages.Insert(nextTabIndex, tabPageMainX);
                }
                nextTabIndex++;
            }

            if (isX == false)
            {
                // Hide diag tab (X setup only)
                if (tabControl.TabPages.Contains(tabPageDiagnostics))
                {
                    tabControl.TabPages.Remove(tabPageDiagnostics);
                }
            }
            else
            {
                // X setup selected, Update tabs order to put Diagnostics Tab last
                if (!tabControl.TabPages.Contains(tabPageDiagnostics))
                {
                    tabControl.TabPages.Insert(nextTabIndex, tabPageDiagnostics);
                }
                nextTabIndex++;
            }
        }
        /// <summary>
        /// Start the applet (called from launcher)
        /// </summary>
        /// <param name="parameterName">Parameter name array</param>
        /// <param name="parameterValue">Parameter value array</param>
        public override void StartApplet(string[] parameterName, string[] parameterValue)
        {
            string caption = string.Empty;



            // Status tab display for Multi instance
            List<string> parameterNameList = parameterName.ToList<string>();
            // The name and value arrays are read as parallel lists, so the value array must hold
            // at least as many entries as the name array.
            List<string> parameterValueList = parameterValue.ToList<string>();
            List<string> parameterKeyValueList = new List<string>();

            for (int i = 0; i < parameterNameList.Count; i++)
            {
                // This is a substring match on the name, so any parameter whose name contains
                // "InstrumentKey" counts, in launcher order.
                if (parameterNameList[i].Contains("InstrumentKey"))
                {
                    // Instrument key
                    parameterKeyValueList.Add(parameterValueList[i]);
                }
            }

            // Only the first collected key is opened. With no key, m_Main is initialised without a
            // device.
            if (parameterKeyValueList.Count > 0)
            {
                // First instrument in the list is open & recorded by this applet. 
                InitApplet(parameterKeyValueList[0], m_ConexDevice);

                m_Main.initializeInterface(m_ConexDevice, true);
            }
            else
            {
                m_Main.initializeInterface(null, false);
            }

            // IsOpened is the outcome of InitApplet. When it is false the Diagnostics buttons are
            // disabled and the Setup tab is shown.
            if (m_ConexDevice.IsOpened == false)
            {
                DisableAllWhenNotCommunicating();
            }
            else
            {
                EnableBtnFrmDiagnosticTab();
            }

            if (m_ConexDevice.IsOpened)
            {
                // Selecting Main raises tabControl_Selected when the selection changes. The
                // explicit updates below refresh all four I/O groups once either way.
                tabControl.SelectedTab = tabPageMainX;

                m_ConexDevice.UpdateDigitalInputs();
                m_ConexDevice.UpdateDigitalOutputs();
                m_ConexDevice.UpdateAnalogInputs();
                m_ConexDevice.UpdateAnalogOutputs();
            }

            //
            // Status tab display for Multi-instance
            //
            if (parameterNameList.Contains("Caption"))
            {
                caption = parameterValueList[parameterNameList.IndexOf("Caption")];
            }
            else
            {
                // When no caption is passed, the title becomes a single space instead of keeping
                // the designer's title.
                caption = " ";
            }

            this.Text = caption;
        }
        #endregion

        #region Form events
        /// <summary>
        /// Load the form
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void ConexCONEXIODApplet_Load(object sender, System.EventArgs e)
        {
            try
            {
                // The setup grid was created in ConfigureApplication and is docked here. If
                // creating it failed, nothing is added.
                FillSetupController();
                FillAboutDataGrid();
                // Polling starts on Load whatever the connection state.
                m_ConexDevice.StartPolling();
                // Load form name from assembly info

                textBoxAboutHeader.Text = ((System.Reflection.AssemblyDescriptionAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyDescriptionAttribute), false)[0]).Description;
            }
            catch (Exception ex)
            {
                // Also receives exceptions from FillAboutDataGrid that its own
                // ArgumentNullException handler does not catch, such as a missing assembly
                // attribute.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Closing the form
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void ConexCONEXIODApplet_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                if (m_ConexDevice != null)
                {
                    // Polling is stopped before the grid is saved, so saving and reloading the
                    // configuration happen without polls in between.
                    m_ConexDevice.StopPolling();
                }
                // Any exception while saving is swallowed, so the form always goes on to close.
                SaveXMLConfiguration();
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Close the form
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void ConexCONEXIODApplet_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Runs after FormClosing, so the applet is stopped after polling has ended and the
            // configuration has been saved.
            m_ConexDevice.StopApplet();
        }
        #endregion
        #region Setup console
        /// <summary>
        /// Filled the setup tab with the setup data grid view
        /// </summary>
        private void FillSetupController()
        {
            try
            {
                if (m_xmlGridsetup != null)
                {
                    m_xmlGridsetup.Dock = DockStyle.Fill;
                    panelSetUp.Controls.Add(m_xmlGridsetup);
                }
            }
            catch (ArgumentException ex)
            {
                ConexLog.Error(LogSource, "FillSetupController exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Save the setup data
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void buttonSetupSave_Click(object sender, EventArgs e)
        {
            // Same save path as on close: the grid writes the file, which is then reloaded and
            // applied.
            SaveXMLConfiguration();
        }
        /// <summary>
        /// Read XML configuration file using the configuration manager
        /// </summary>
        private void ReadXMLConfigurationFile()
        {
            //
            // Get config
            //
            try
            {
                m_configManager = ConfigurationManager.GetInstance();
                if (m_configManager != null)
                {
                    // Repeats the template copy done in ConfigureApplication, so loading still
                    // works if the per-applet file was deleted in the meantime.
                    if (!File.Exists(m_configurationXMLFullPath))
                    {
                        File.Copy(m_configurationXMLDefaultFullPath, m_configurationXMLFullPath);
                    }

                    m_configManager.loadConfiguration(m_configurationXMLFullPath);

                    // The polling rate is applied directly at load; SaveXMLConfiguration changes
                    // it later only when the saved value differs.
                    m_ConexDevice.PollingFrequency = m_configManager.Config.InstrumentInformation.PollingFrequency;

                    //
                    // Charts
                    //
                    m_Main.BufferDepth = m_configManager.Config.Charts.Configuration.BufferDepth;

                    m_Main.ChartAnalogInputMax = m_configManager.Config.Charts.AnalogInputs.YMax;
                    m_Main.ChartAnalogInputMin = m_configManager.Config.Charts.AnalogInputs.YMin;
                    m_Main.ChartAnalogOutputMax = m_configManager.Config.Charts.AnalogOutputs.YMax;
                    m_Main.ChartAnalogOutputMin = m_configManager.Config.Charts.AnalogOutputs.YMin;
                }
            }
            catch (DirectoryNotFoundException ex)
            {
                ConexLog.Error(LogSource, Properties.Resources.Error_Path + ex.Message);
            }
            catch (IOException ex)
            {
                ConexLog.Error(LogSource, Properties.Resources.Error_Path + ex.Message);
            }
        }
        /// <summary>
        /// Save XML configuration
        /// </summary>
        private void SaveXMLConfiguration()
        {
            // Nothing is saved or applied until both the configuration manager and the grid exist.
            if (m_configManager != null && m_xmlGridsetup != null)
            {
                // The grid writes the edited XML to the file, which is read again before the values
                // below are applied.
                m_xmlGridsetup.BtnSave_Click();
                m_configManager.loadConfiguration(m_configurationXMLFullPath);

                // The log level is applied again after the reload, so a level edited in the grid
                // takes effect without a restart.
                LogManager.Instance.SetBaseProperty(
                    ConexLog,
                    "loggingLevel",
                    ((int)m_configManager.Config.LoggingConfiguration.Level).ToString());

                InsertTextInStatusListBox(Properties.Resources.Config_Save);
                labelStatusBar.Text = Properties.Resources.Config_Save;

                ConexLog.Info(LogSource, Properties.Resources.Config_Save + Properties.Resources.Load_Config);

                // This and the chart settings below are each written only when the reloaded value
                // differs from the current one.
                if (m_ConexDevice.PollingFrequency != m_configManager.Config.InstrumentInformation.PollingFrequency)
                {
                    m_ConexDevice.PollingFrequency = m_configManager.Config.InstrumentInformation.PollingFrequency;
                }

                //
                // Charts
                //
                if (m_Main.BufferDepth != m_configManager.Config.Charts.Configuration.BufferDepth)
                {
                    m_Main.BufferDepth = m_configManager.Config.Charts.Configuration.BufferDepth;
                }

                if (m_Main.ChartAnalogInputMax != m_configManager.Config.Charts.AnalogInputs.YMax)
                {
                    m_Main.ChartAnalogInputMax = m_configManager.Config.Charts.AnalogInputs.YMax;
                }

                if (m_Main.ChartAnalogInputMin != m_configManager.Config.Charts.AnalogInputs.YMin)
                {
                    m_Main.ChartAnalogInputMin = m_configManager.Config.Charts.AnalogInputs.YMin;
                }

                if (m_Main.ChartAnalogOutputMax != m_configManager.Config.Charts.AnalogOutputs.YMax)
                {
                    m_Main.ChartAnalogOutputMax = m_configManager.Config.Charts.AnalogOutputs.YMax;
                }

                if (m_Main.ChartAnalogOutputMin != m_configManager.Config.Charts.AnalogOutputs.YMin)
                {
                    m_Main.ChartAnalogOutputMin = m_configManager.Config.Charts.AnalogOutputs.YMin;
                }
            }
        }
        #endregion

        #region Main Console
        /// <summary>
        /// Tab selected event
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void tabControl_Selected(object sender, TabControlEventArgs e)
        {
            // Entering Diagnostics stops polling so that manual commands are the only traffic.
            // Leaving for any other tab restarts m_Main's timers and polling.
            if (e.TabPage == tabPageDiagnostics)
            {
                if (m_ConexDevice != null)
                {
                    m_ConexDevice.StopPolling();
                }
            }
            else
            {
                m_Main.StartTimers();

                if (m_ConexDevice != null)
                {
                    m_ConexDevice.StartPolling();
                }
            }

            // On entering Main with an open device, the analog output mode is refreshed first,
            // then the analog values and the digital values.
            if (e.TabPage == tabPageMainX && m_ConexDevice != null && m_ConexDevice.IsOpened)
            {
                m_ConexDevice.UpdateAnalogOutputMode();

                m_ConexDevice.UpdateAnalogInputs();
                m_ConexDevice.UpdateAnalogOutputs();

                m_ConexDevice.UpdateDigitalInputs();
                m_ConexDevice.UpdateDigitalOutputs();
            }
        }
        #endregion

        #region Diagnostics Console
        /// <summary>
        /// Command text changed event
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void textBoxCommand_TextChanged(System.Object sender, System.EventArgs e)
        {
            // Whitespace-only text counts as empty and disables Send. When text is present but the
            // device is not open, the button state is left unchanged.
            if (textBoxCommand.Text.Trim() == string.Empty)
            {
                buttonSend.Enabled = false;
            }
            else
            {
                if (m_ConexDevice.IsOpened)
                {
                    buttonSend.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Clear button event
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void buttonClear_Click(object sender, EventArgs e)
        {
            // Clearing the command box raises TextChanged, which disables Send.
            listBoxCommandHistory.Items.Clear();
            textBoxCommand.Text = string.Empty;
            richTextBoxResponse.Text = string.Empty;
        }

        /// <summary>
        /// Send button event
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void buttonSend_Click(object sender, EventArgs e)
        {
            Send(m_ConexDevice);
        }
        /// <summary>
        /// Send a command to the instrument
        /// </summary>
        /// <param name="dev">Device connection</param>
        private void Send(DeviceInterface dev)
        {
            try
            {
                string response = string.Empty;

                // When communication is stopped, nothing is sent and no history entry is added,
                // but the command box is still cleared below.
                if (!dev.IsCommunicationStopped)
                {
                    // A return value of 0 means success, as DisplayResponse interprets it. The
                    // reply text comes back through response.
                    int successResp = dev.WriteCommand(textBoxCommand.Text, ref response);
                    DisplayResponse(dev.ShortName, textBoxCommand.Text, response, successResp);
                    // The command is added to the history only after its response has been
                    // displayed.
                    InsertTextInCommandHistoryListBox(textBoxCommand.Text);
                }

                // Clearing the box after a send also disables Send through
                // textBoxCommand_TextChanged.
                textBoxCommand.Text = string.Empty;
            }
            catch (Exception ex)
            {
                ConexLog.Error(
                      LogSource,
                      "Exception occured when sending command to instrument. Message = " + ex.Message);
            }
        }

        /// <summary>
        /// Send command file button event
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void buttonSendFileCmdsX_Click(System.Object sender, System.EventArgs e)
        {
            // The file commands go to m_Main's device, not directly to m_ConexDevice.
            buttonSendFileCmds(m_Main);
        }

        /// <summary>
        /// Send a file containing a list of commands
        /// </summary>  
        /// <param name="mainControl">Main control panel</param>
        private void buttonSendFileCmds(MainControl mainControl)
        {
            // Both buttons stay disabled while the dialog is open and the file runs, so a second
            // send cannot start during the script.
            DisableBtnFrmDiagnosticTab();
            string fileLocation = Directory.GetParent(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location)).FullName;
            // Scripts are looked for in the Scripts1 folder under the installation root.
            fileLocation += "\\Scripts1\\";
            openFileDialogSendFileCmd.InitialDirectory = fileLocation;
            openFileDialogSendFileCmd.Filter = "txt files (*.txt)|*.txt";
            DialogResult retVal = openFileDialogSendFileCmd.ShowDialog();

            if (retVal == DialogResult.OK)
            {
                ReadCommandFile(openFileDialogSendFileCmd.FileName, mainControl.Device);
                textBoxCommand.Text = string.Empty;
            }

            // The status is set even when the dialog was cancelled. The buttons are re-enabled
            // from the current open state.
            mainControl.StatusVal = Properties.Resources.Communicating;
            EnableBtnFrmDiagnosticTab();
        }

        /// <summary>
        /// Read command file
        /// </summary>
        /// <param name="file">File name to read</param>
        /// <param name="dev">The device instrument</param>
        private void ReadCommandFile(string file, DeviceInterface dev)
        {
            string oneLine = "";
            StreamReader objReader = null;
            try
            {
                objReader = new StreamReader(file);
                InsertTextInStatusListBox(Properties.Resources.Reading_Command_File);
                ConexLog.Info(
                    LogSource,
                    Properties.Resources.Reading_Command_File);

                // Every line is sent as one command, including blank lines, and its reply is
                // displayed before the next line is read.
                while (!objReader.EndOfStream)
                {
                    oneLine = objReader.ReadLine();
                    string response = "";

                    int successResp = dev.WriteCommand(oneLine, ref response);
                    ConexLog.Info(
                        LogSource,
                        Properties.Resources.Executing_Command + oneLine);
                    DisplayResponse(dev.ShortName, oneLine, response, successResp);

                    // No delay follows the last line. Between lines, DoEvents lets the window
                    // repaint before the thread sleeps for the configured Diagnostics delay, which
                    // Thread.Sleep takes in milliseconds.
                    if (!objReader.EndOfStream)
                    {
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(m_configManager.Config.Diagnostics.Delay);
                    }
                }
                objReader.Close();
            }
            catch (FileNotFoundException ex1)
            {
                InsertTextInStatusListBox(Properties.Resources.Error_FileOpen);
                ConexLog.Error(
                    LogSource, 
                    Properties.Resources.Error_FileOpen + ex1.Message);
            }
            catch (IOException ex2)
            {
                InsertTextInStatusListBox(Properties.Resources.Error_FileOpen);
                ConexLog.Error(
                    LogSource, 
                    Properties.Resources.Error_FileOpen + ex2.Message);
            }
            finally
            {
                // Runs on both success and error, so the file is released even if reading stopped
                // partway.
                if (objReader != null)
                {
                    objReader.Close();
                }
            }
        }

        /// <summary>
        /// Disable buttons from diagnostic tab
        /// </summary>
        private void DisableBtnFrmDiagnosticTab()
        {
            buttonSend.Enabled = false;
            buttonSendFileCmdsX.Enabled = false;
        }

        /// <summary>
        /// Enable buttons from diagnostic tab
        /// </summary>
        private void EnableBtnFrmDiagnosticTab()
        {
            // Send needs an open device and non-blank command text; the file button needs only an
            // open device.
            buttonSend.Enabled = (m_ConexDevice.IsOpened && !string.IsNullOrEmpty(textBoxCommand.Text.Trim()));
            buttonSendFileCmdsX.Enabled = m_ConexDevice.IsOpened;
        }

        /// <summary>
        /// Display a new response in the responses rich text box
        /// </summary>
        /// <param name="devShortName">Device short name</param>
        /// <param name="command">Command sent</param>
        /// <param name="response">Command response</param>
        /// <param name="successResp">0 if the response is a success</param>
        private void DisplayResponse(string devShortName, string command, string response, int successResp)
        {
            // The colour is set before AppendText, so the appended text takes that colour. The
            // sent command shows in blue as "<shortName>>><command>".
            richTextBoxResponse.SelectionColor = Color.Blue;
            richTextBoxResponse.AppendText(String.Format("{0}>>{1}\r\n", devShortName, command));

            // Three outcomes: a non-empty reply on success in green, an empty reply on success
            // echoing the command plus the Send_Command text in green, or a failure with the reply
            // in red.
            if (successResp == 0)
            {
                //command successful
                if (response != "")
                {
                    richTextBoxResponse.SelectionColor = Color.Green;
                    richTextBoxResponse.AppendText(String.Format("{0}<<{1}\r\n", devShortName, response));
                    ConexLog.Info(
                        LogSource, 
                        Properties.Resources.Command_Response + response);
                    labelStatusBar.Text = Properties.Resources.Command_Execution_Sucessful;
                }
                else
                {
                    //nothing in response buffer, display "OK"    
                    richTextBoxResponse.SelectionColor = Color.Green;
                    richTextBoxResponse.AppendText(String.Format("{0}<<{1} {2}\r\n", devShortName, command, Properties.Resources.Send_Command));
                    richTextBoxResponse.AppendText("\r\n");
                    ConexLog.Info(LogSource, command + " " + Properties.Resources.Send_Command);
                    labelStatusBar.Text = Properties.Resources.Send_Command;
                }
            }
            else
            {
                //command failed
                richTextBoxResponse.SelectionColor = Color.Red;
                richTextBoxResponse.AppendText(String.Format("{0}<<{1}\r\n", devShortName, response));
                richTextBoxResponse.AppendText("\r\n");
                // GetCurrentMethod().Name yields "DisplayResponse", so the log entry and status
                // text begin with that name.
                ConexLog.Info(
                    LogSource,
                    MethodBase.GetCurrentMethod().Name + " " + Properties.Resources.Error_InCommandExecution + response);
                labelStatusBar.Text = MethodBase.GetCurrentMethod().Name + " " + Properties.Resources.Error_InCommandExecution;
            }
        }
        #endregion

        #region Diags List box and history listbox
        /// <summary>
        /// Text changed event
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void richTextBoxResponse_TextChanged(object sender, EventArgs e)
        {
            // Moving the caret to the end and scrolling to it keeps the newest response in view
            // after each append.
            this.richTextBoxResponse.SelectionStart = this.richTextBoxResponse.Text.Length;
            this.richTextBoxResponse.ScrollToCaret();
        }

        /// <summary>
        /// Insert text in the command history list box
        /// </summary>
        /// <param name="command">Command to insert</param>
        private void InsertTextInCommandHistoryListBox(string command)
        {
            // Empty commands are skipped. TopIndex set to the last index scrolls the newest entry
            // into view.
            if (command != string.Empty)
            {
                listBoxCommandHistory.Items.Add(command);
                listBoxCommandHistory.TopIndex = listBoxCommandHistory.Items.Count - 1;
            }
        }

        /// <summary>
        /// Click event
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void listBoxCommandHistory_Click(object sender, EventArgs e)
        {
            if (listBoxCommandHistory.SelectedItem != null)
            {
                string selectedString = listBoxCommandHistory.SelectedItem.ToString();
                // Takes the text after the first colon, e.g. "ab:cd" gives "cd". With no colon,
                // IndexOf returns -1, so Substring(0) keeps the whole entry.
                textBoxCommand.Text = selectedString.Substring(1 + selectedString.IndexOf(':'));
            }
        }
        #endregion
        #region About groupbox
        /// <summary>
        /// Filled the about grid view
        /// </summary>
        private void FillAboutDataGrid()
        {
            try
            {
                // The list is cleared first, so repeated calls rebuild it rather than appending to
                // it.
                this.listViewAbout.Items.Clear();

                System.Reflection.Assembly appletAssembly = this.GetType().Assembly;
                string asmVersion = appletAssembly.GetName().Version.ToString();
                // Indexing [0] throws if the attribute is absent. That exception is not an
                // ArgumentNullException, so it reaches the Load handler's catch.
                string asmCopyright = ((AssemblyCopyrightAttribute)appletAssembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
                string asmTitle = ((AssemblyTitleAttribute)appletAssembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false)[0]).Title;
                string asmFileVersion = ((AssemblyFileVersionAttribute)appletAssembly.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false)[0]).Version;

                // Refreshes m_nbAssemblies and the two name/version arrays used for the rows after
                // the blank separator.
                GetAssembliesFromBinFolder();

                this.listViewAbout.View = View.Details;
                this.listViewAbout.GridLines = true;

                // The rows are built in a two-column table and then copied into the list view,
                // first column as the item text and second as its subitem.
                DataTable aboutDataGridTable = new DataTable();
                aboutDataGridTable.Columns.Add("Property");
                aboutDataGridTable.Columns.Add("Value");


                aboutDataGridTable.Rows.Add(Properties.Resources.Assembly, asmTitle);
                aboutDataGridTable.Rows.Add(Properties.Resources.AssemblyVersion, asmVersion);
                aboutDataGridTable.Rows.Add(Properties.Resources.FileVersion, asmFileVersion);
                aboutDataGridTable.Rows.Add(Properties.Resources.Copyright, asmCopyright);

                aboutDataGridTable.Rows.Add(Properties.Resources.Supported_Models, m_configManager.Config.Models.InstrumentInfo.InstrumentType);
                // The controller version and the instrument key are listed only for an open
                // device. An empty controller version is omitted.
                if (m_ConexDevice != null && m_ConexDevice.IsOpened)
                {
                    string controllerVersion = m_ConexDevice.ControllerVersion;
                    if (controllerVersion != string.Empty)
                    {
                        aboutDataGridTable.Rows.Add(Properties.Resources.Controller_Version, controllerVersion.Trim());
                    }
                    aboutDataGridTable.Rows.Add(Properties.Resources.Instrument_Key, m_ConexDevice.InstrumentKey.Trim());
                }

                if (m_nbAssemblies > 0)
                {
                    // An empty row separates the applet's own details from the Bin assembly list.
                    aboutDataGridTable.Rows.Add("", "");
                    for (int i = 0; i < m_nbAssemblies && i < MAX_NB_ASSEMBLIES; i++)
                    {
                        aboutDataGridTable.Rows.Add(m_strAssName[i], m_strAssVers[i]);
                    }
                }

                foreach (DataRow dr in aboutDataGridTable.Rows)
                {
                    // Each cell is turned into text, so each row becomes a string array for the
                    // ListViewItem.
                    string[] data = Array.ConvertAll(dr.ItemArray, p => p.ToString());
                    listViewAbout.Items.Add(new ListViewItem(data));
                }
            }
            catch (ArgumentNullException ex)
            {
                ConexLog.Error(LogSource, "Exception occured in FillAboutDataGrid: " + ex.Message);
            }
        }

        /// <summary>
        /// Get assemblies from the bin folder
        /// </summary>
        private void GetAssembliesFromBinFolder()
        {
            try
            {

                // Reset first, so if the Bin folder is absent the count stays 0 and no assembly
                // rows are shown.
                m_nbAssemblies = 0;

                string assemblyPath = Directory.GetParent(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location)).FullName;
                string binPath = assemblyPath + "\\Bin";
                DirectoryInfo binDirectoryInfo = new DirectoryInfo(binPath);

                if (binDirectoryInfo.Exists)
                {
                    // Only DLLs directly in <root>\Bin are listed, not those in subfolders.
                    FileSystemInfo[] fileList = binDirectoryInfo.GetFiles("*.dll", SearchOption.TopDirectoryOnly);
                    // This holds the full file count. Only the first MAX_NB_ASSEMBLIES entries are
                    // loaded into the arrays.
                    this.m_nbAssemblies = fileList.Length;

                    if (m_nbAssemblies > 0)
                    {
                        for (int i = 0; i < m_nbAssemblies && i < MAX_NB_ASSEMBLIES; i++)
                        {
                            // Loaded for reflection only, so the name and version can be read
                            // without running the assembly's code.
                            Assembly asm = System.Reflection.Assembly.ReflectionOnlyLoadFrom(binPath + "\\" + fileList[i].Name);
                            AssemblyName asmName = asm.GetName();
                            Version asmVer = asmName.Version;
                            m_strAssName[i] = asmName.Name;
                            m_strAssVers[i] = asmVer.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("GetAssembliesFromBinFolder exception: " + ex.Message);
            }
        }
        #endregion

        #region Resources languages
        /// <summary>
        /// Gets the specified text key
        /// </summary>
        /// <param name="text">The specified text key</param>
        /// <returns>A localized resource</returns>
        public override string GetString(string text)
        {
            // Looks up the key in the applet's resources for the configured culture.
            // ResourceManager returns null when the key does not exist.
            return (Properties.Resources.ResourceManager.GetString(text, Properties.Resources.Culture));
        }

        /// <summary>
        /// Set the applet active tab
        /// </summary>
        /// <param name="appletTab">Applet tab</param>
        public override void SetAppletActiveTab(string appletTab)
        {
            // The first matching substring wins, checked in the order Main, Setup, Diagnostics.
            // Any other value selects the About tab.
            if (appletTab.Contains(Properties.Resources.MainX))
            {
                tabControl.SelectTab(tabPageMainX);
            }
            else if (appletTab.Contains(Properties.Resources.Setup))
            {
                tabControl.SelectTab(tabPageSetUp);
            }
            else if (appletTab.Contains(Properties.Resources.Diagnostics))
            {
                tabControl.SelectTab(tabPageDiagnostics);
            }
            else
            {
                tabControl.SelectTab(tabPageAbout);
            }
        }
        #endregion
    }
}
