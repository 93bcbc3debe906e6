using System;
using System.Windows.Forms;

using System.Threading;

using Pelrevan.CONEXIOD.Properties;

namespace Pelrevan.CONEXIOD
{
    /// <summary>
    /// CONEX IO domain specific implementation of the device interface class.
    /// </summary>
    public class DeviceInterface
    {

        public const int NB_ANALOG_IO = 2;  //number of analog inputs and outputs
        public const int NB_DIGIT_IO = 4;   //number of digital inputs and outputs
        public const int TIMEOUT_DEFAULT = 5000; //default timeout is 5s
        public const int TIMEOUT_MA = 120000;    //timeout for MA command is set to 120s
        private int m_controllerAddress = 1;
        private bool m_CommunicationIsStopped = true;
        private bool m_disconnecting = false;

        private AppletFormInterface.IAppletBaseForm m_formInterface = null;
        private CommandInterfaceConexIOD.ConexIOD m_ConexInterface = null;
        private string m_strCommand = string.Empty;
        private string m_currentControllerError = string.Empty;
        private int m_controllerState = STATUS_READY;
        private string m_controllerVersion = string.Empty;
        private double[] m_lastAnalogInputs = null;
        private double[] m_currentAnalogInputs = null;
        private double[] m_lastAnalogOutputs = null;
        private double[] m_currentAnalogOutputs = null;
        private int[] m_currentAnalogOutputMode = null;
        private int[] m_lastAnalogOutputMode = null;
        private bool[] m_lastDigitalInputs = null;
        private bool[] m_currentDigitalInputs = null;
        private bool[] m_lastDigitalOutputs = null;
        private bool[] m_currentDigitalOutputs = null;
        private bool m_pollingFlag = false;
        private bool m_pollingThreadBusy = false;
        private Thread m_threadPolling = null;
        public const int STATUS_READY = 0;
        private const string STATUS_READY_default_param = "10";
        private const string STATUS_CONFIGURATION = "14";
        private const string STATUS_READY_new_param = "32";
        private const string STR_STATUS_CONFIGURATION = "Configuration";
        private const string STR_STATUS_READY_default_param = "Ready with default parameters";
        private const string STR_STATUS_READY_new_param = "Ready";
        
        /// <summary>
        /// TS returns the controller state as hexadecimal text, and GetControllerStatus parses it
        /// with base 16. These constants are the parsed values: "10" gives 16, "14" gives 20 and
        /// "32" gives 50.
        /// </summary>
        public const int ControllerState10 = 16;
        public const int ControllerState14 = 20;
        public const int ControllerState32 = 50;

        private event AppletFormHandler.ChangedStateHandler m_ControllerStateChanged   = null;
        private event AppletFormHandler.ChangedDigitalInputsHandler m_DigitalInputsChanged = null;
        private event AppletFormHandler.ChangedDigitalOutputsHandler m_DigitalOutputsChanged = null;
        private event AppletFormHandler.ChangedAnalogInputsHandler m_AnalogInputsChanged = null;
        private event AppletFormHandler.ChangedAnalogOutputsHandler m_AnalogOutputsChanged = null;
        private event AppletFormHandler.ChangedAnalogOutputModeHandler m_AnalogOutputModeChanged = null;
        private event AppletFormHandler.ChangedConnectionHandler m_ConnectionChanged = null;

        public event AppletFormHandler.ChangedStateHandler ControllerStateChanged
        {
            add
            {
                m_ControllerStateChanged += value;
            }
            remove
            {
                m_ControllerStateChanged -= value;
            }
        }

        public event AppletFormHandler.ChangedDigitalInputsHandler DigitalInputsChanged
        {
            add
            {
                m_DigitalInputsChanged += value;
            }
            remove
            {
                m_DigitalInputsChanged -= value;
            }
        }

        public event AppletFormHandler.ChangedAnalogInputsHandler AnalogInputsChanged
        {
            add
            {
                m_AnalogInputsChanged += value;
            }
            remove
            {
                m_AnalogInputsChanged -= value;
            }
        }

        public event AppletFormHandler.ChangedDigitalOutputsHandler DigitalOutputsChanged
        {
            add
            {
                m_DigitalOutputsChanged += value;
            }
            remove
            {
                m_DigitalOutputsChanged -= value;
            }
        }

        public event AppletFormHandler.ChangedAnalogOutputsHandler AnalogOutputsChanged
        {
            add
            {
                m_AnalogOutputsChanged += value;
            }
            remove
            {
                m_AnalogOutputsChanged -= value;
            }
        }

        public event AppletFormHandler.ChangedAnalogOutputModeHandler AnalogOutputModeChanged
        {
            add
            {
                m_AnalogOutputModeChanged += value;
            }
            remove
            {
                m_AnalogOutputModeChanged -= value;
            }
        }

        public event AppletFormHandler.ChangedConnectionHandler ConnectionChanged
        {
            add
            {
                m_ConnectionChanged += value;
            }
            remove
            {
                m_ConnectionChanged -= value;
            }
        }

        /// <summary>
        /// Gets or sets bool to indicate if communication is stopped.
        /// </summary>
        public bool IsCommunicationStopped
        {
            get
            {
                return m_CommunicationIsStopped;
            }
            set
            {
                m_CommunicationIsStopped = value;
            }
        }

        /// <summary>
        /// Gets or sets the controller version
        /// </summary>
        public string ControllerVersion
        {
            get
            {
                return m_controllerVersion;
            }

            set
            {
                m_controllerVersion = value;
            }
        }

        /// <summary>
        /// Gets or sets the controller state
        /// </summary>
        public int ControllerState
        {
            get
            {
                return m_controllerState;
            }

            set
            {
                m_controllerState = value;
            }
        }

        /// <summary>
        /// Gets or sets the current error
        /// </summary>
        public string CurrentControllerError
        {
            get
            {
                return m_currentControllerError;
            }

            set
            {
                m_currentControllerError = value;
            }
        }

        /// <summary>
        /// Gets or sets the current digital inputs
        /// </summary>
        public bool[] CurrentDigitalInputs
        {
            get
            {
                return m_currentDigitalInputs;
            }

            set
            {
                m_currentDigitalInputs = value;
            }
        }

        /// <summary>
        /// Gets or sets the current digital outputs
        /// </summary>
        public bool[] CurrentDigitalOutputs
        {
            get
            {
                return m_currentDigitalOutputs;
            }

            set
            {
                m_currentDigitalOutputs = value;
            }
        }

        /// <summary>
        /// Gets or sets the current analog inputs
        /// </summary>
        public double[] CurrentAnalogInputs
        {
            get
            {
                return m_currentAnalogInputs;
            }

            set
            {
                m_currentAnalogInputs = value;
            }
        }

        /// <summary>
        /// Gets or sets the current analog outputs
        /// </summary>
        public double[] CurrentAnalogOutputs
        {
            get
            {
                return m_currentAnalogOutputs;
            }

            set
            {
                m_currentAnalogOutputs = value;
            }
        }

        /// <summary>
        /// Gets or sets the current analog output mode
        /// </summary>
        public int[] CurrentAnalogOutputMode
        {
            get
            {
                return m_currentAnalogOutputMode;
            }

            set
            {
                m_currentAnalogOutputMode = value;
            }
        }

        /// <summary>
        /// Gets or sets the position polling frequency
        /// </summary>
        public int PollingFrequency { get; set; }

        /// <summary>
        /// Sets the applet form interface
        /// </summary>
        public AppletFormInterface.IAppletBaseForm FormInterface
        {
            set
            {
                m_formInterface = value;
            }
        }

        public string ShortName { get; set; }
        public string InstrumentKey { get; set; }
        //---------------------------------------------------------------
        public bool IsOpened
        {
            get
            {
                return !m_CommunicationIsStopped;
            }
        }

        /// <summary>
        /// contructor with parameters
        /// </summary>
        /// <param name="shortName">type of the controller via commandinterface modbus for example</param>
        public DeviceInterface(string shortName)
        {
            ShortName = shortName;
            m_strCommand = string.Empty;

            // Each input and output has a "last" and a "current" array, sized by NB_ANALOG_IO and
            // NB_DIGIT_IO. The Get methods write into the current arrays by index, so these must
            // be allocated before any query runs.
            m_lastAnalogInputs = new double[NB_ANALOG_IO];
            m_currentAnalogInputs = new double[NB_ANALOG_IO];
            m_lastAnalogOutputs = new double[NB_ANALOG_IO];
            m_currentAnalogOutputs = new double[NB_ANALOG_IO];
            m_currentAnalogOutputMode = new int[NB_ANALOG_IO];
            m_lastDigitalInputs = new bool[NB_DIGIT_IO];
            m_currentDigitalInputs = new bool[NB_DIGIT_IO];
            m_lastDigitalOutputs = new bool[NB_DIGIT_IO];
            m_currentDigitalOutputs = new bool[NB_DIGIT_IO];
        }

        /// <summary>
        /// Initializes the communication and connects to the device
        /// </summary>
        /// <param name="deviceKey">GPIB address or TCP/IP address</param>
        /// <returns>TRUE if OK, FALSE if not</returns>
        public bool InitializeApplet(string deviceKey, out string error)
        {
            bool result = false;
            error = string.Empty;
            m_controllerVersion = string.Empty;

            try
            {
                //save the instrument key
                InstrumentKey = deviceKey;

                //initialize new CONEX communications
                m_ConexInterface = new CommandInterfaceConexIOD.ConexIOD(m_formInterface.ConexLog);

                //if new CONEX communications initialize succeed
                if (m_ConexInterface != null)
                {
                    // Connect reports success only after the device answers VE with the expected
                    // instrument type.
                    result = this.Connect();
                }

            }
            catch (Exception ex)
            {
                // On failure, this logs through the form interface, so FormInterface must be set
                // before this call.
                m_formInterface.ConexLog.Error(m_formInterface.LogSource, string.Format("{0} exception: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Start polling
        /// </summary>
        public void StartPolling()
        {
            try
            {
                //start polling
                if (!m_pollingFlag)
                {
                    // The flag is raised before the thread starts, so a second call or StopApplet
                    // made before the thread runs sees polling as started.
                    m_pollingFlag = true;
                    // The busy flag is cleared before the thread starts, so the first poll cycle
                    // is not rejected.
                    m_pollingThreadBusy = false;
                    ParameterizedThreadStart method = new ParameterizedThreadStart(this.poll);
                    m_threadPolling = new Thread(method);
                    // As a background thread, polling does not keep the process alive after the
                    // form closes.
                    m_threadPolling.IsBackground = true;
                    m_threadPolling.Start();
                }
            }
            catch (Exception ex)
            {
                m_formInterface.ConexLog.Error(m_formInterface.LogSource, string.Format("{0} exception: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Stop polling
        /// </summary>
        public void StopPolling()
        {
            try
            {
                //stop polling
                m_pollingFlag = false;
                if (m_threadPolling != null)
                {
                    // The thread may be sleeping or waiting on a device query. Abort stops it
                    // without waiting for the loop to check the flag.
                    m_threadPolling.Abort();
                }
            }
            catch (Exception ex)
            {
                m_formInterface.ConexLog.Error(m_formInterface.LogSource, string.Format("{0} exception: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Closes the applet.
        /// </summary>
        public void StopApplet()
        {
            try
            {
                //if the polling is running, stop polling
                if (m_pollingFlag)
                {
                    StopPolling();
                }

                //close port
                if (m_ConexInterface != null)
                {
                    m_ConexInterface.CloseInstrument();
                }
            }
            catch (NullReferenceException ex)
            {
                m_formInterface.ConexLog.Error(m_formInterface.LogSource, string.Format("{0} exception: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Update controller state
        /// Use TS command and make sure m_currentControllerError and m_controllerState are correctly set
        /// </summary>
        public void UpdateControllerStatus()
        {
            try
            {
                if (IsOpened)
                {
                    // The old values are saved before GetControllerStatus, which overwrites the
                    // fields directly.
                    int oldControllerState = m_controllerState;
                    string oldCurrentControllerError = m_currentControllerError;

                    //TS command
                    GetControllerStatus();

                    // An event is raised only when the state or the error text differs from before
                    // the TS query. This avoids refreshing the form on every poll.
                    if (m_controllerState != oldControllerState || m_currentControllerError != oldCurrentControllerError)
                    {
                        if (m_ControllerStateChanged != null)
                        {
                            m_ControllerStateChanged(m_currentControllerError, m_controllerState);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_formInterface.ConexLog.Error(m_formInterface.LogSource, string.Format("{0} exception: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Update digital inputs
        /// </summary>
        public void UpdateDigitalInputs()
        {
            try
            {
                if (IsOpened)
                {
                    //store old digital inputs for compare if it update or not
                    m_lastDigitalInputs = m_currentDigitalInputs;

                    //get digital inputs
                    this.GetDigitalInputs();
                    
                    //refresh messages with events
                    if (m_DigitalInputsChanged != null)
                    {
                        m_DigitalInputsChanged(m_currentDigitalInputs);
                    }
                }
            }
            catch (Exception ex)
            {
                m_formInterface.ConexLog.Error(m_formInterface.LogSource, string.Format("{0} exception: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Update digital outputs
        /// </summary>
        public void UpdateDigitalOutputs()
        {
            try
            {
                if (IsOpened)
                {
                    //store old digital outputs for compare if it update or not
                    m_lastDigitalOutputs = m_currentDigitalOutputs;

                    //get digital outputs
                    this.GetDigitalOutputs();

                    //refresh messages with events
                    if (m_DigitalOutputsChanged != null)
                    {
                        m_DigitalOutputsChanged(m_currentDigitalOutputs);
                    }
                }
            }
            catch (Exception ex)
            {
                m_formInterface.ConexLog.Error(m_formInterface.LogSource, string.Format("{0} exception: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Update analog inputs
        /// </summary>
        public void UpdateAnalogInputs()
        {
            try
            {
                if (this.IsOpened)
                {
                    //store old analog inputs for compare if it update or not
                    m_lastAnalogInputs = m_currentAnalogInputs;

                    // GetAnalogInputs fills the current array in place and returns that same
                    // array.
                    m_currentAnalogInputs = this.GetAnalogInputs();

                    if (m_AnalogInputsChanged != null)
                    {
                        //send an event to update the GUI
                        m_AnalogInputsChanged(m_currentAnalogInputs);
                    }

                }
            }
            catch (Exception ex)
            {
                m_formInterface.ConexLog.Error(m_formInterface.LogSource, string.Format("{0} exception: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));

            }
        }

        /// <summary>
        /// Update analog outputs
        /// </summary>
        public void UpdateAnalogOutputs()
        {
            try
            {
                if (IsOpened)
                {
                    m_lastAnalogOutputs = m_currentAnalogOutputs;

                    // GetAnalogOutput writes each channel into the current array by index, so both
                    // calls are needed before the event sends the whole array.
                    GetAnalogOutput(1);
                    GetAnalogOutput(2);

                    //refresh messages with events
                    if (m_AnalogOutputsChanged != null)
                    {
                        m_AnalogOutputsChanged(m_currentAnalogOutputs);
                    }
                }
            }

            catch (Exception ex)
            {
                m_formInterface.ConexLog.Error(m_formInterface.LogSource, "Exception occured in UpdateAnalogOutputs. Message = " + ex.Message);

            }
        }

        /// <summary>
        /// Update Analog Output Mode
        /// </summary>
        public void UpdateAnalogOutputMode()
        {
            try
            {
                if (IsOpened)
                {
                    //store old analog output mode for compare if it update or not
                    m_lastAnalogOutputMode = m_currentAnalogOutputMode;

                    //get analog output mode
                    this.GetAnalogOutputMode();

                    //refresh messages with events
                    if (m_AnalogOutputModeChanged != null)
                    {
                        m_AnalogOutputModeChanged(m_currentAnalogOutputMode);
                    }
                }
            }
            catch (Exception ex)
            {
                m_formInterface.ConexLog.Error(m_formInterface.LogSource, "Exception occured in UpdateAnalogOutputMode. Message = " + ex.Message);

            }
        }

        /// <summary>
        /// Update the connection status
        /// </summary>
        public void UpdateConnectionStatus()
        {
            try
            {
                // The argument is the "stopped" flag, so true means disconnected.
                if (m_ConnectionChanged != null)
                {
                    m_ConnectionChanged(m_CommunicationIsStopped);
                }
            }
            catch (Exception ex)
            {
                m_formInterface.ConexLog.Error(m_formInterface.LogSource, "Exception occured in UpdateConnectionStatus. Message = " + ex.Message);

            }
        }


        /// <summary>
        /// Cycling status polling method
        /// </summary>
        /// <param name="obj"></param>
        public void poll(object obj)
        {
            try
            {
                // StartPolling has raised the flag before starting this thread; poll, being
                // public, raises it again for a caller that runs it directly.
                m_pollingFlag = true;
                // State and error are reset at the start of each polling session. The first TS
                // reply therefore always differs and raises ControllerStateChanged.
                m_controllerState = STATUS_READY; // reinitialize
                m_currentControllerError = string.Empty;

                // The loop also ends when communication stops. That can happen from inside the
                // loop, because a failed query calls Disconnect.
                while ((m_pollingFlag == true) && (m_CommunicationIsStopped == false))
                {
                    // The busy flag guards against overlapping cycles. If a cycle is already
                    // running, this thread exits instead of waiting.
                    if (m_pollingThreadBusy == true)
                    {
                        return;
                    }

                    try
                    {
                        m_pollingThreadBusy = true;

                        UpdateControllerStatus();
                        UpdateDigitalInputs();
                        UpdateDigitalOutputs();
                        UpdateAnalogInputs();
                        UpdateAnalogOutputs();

                    }
                    catch (Exception ex)
                    {
                        m_formInterface.ConexLog.Error(m_formInterface.LogSource, "Exception occured in polling. Message = " + ex.Message);
                    }

                    m_pollingThreadBusy = false;

                    // PollingFrequency is used as a sleep time in milliseconds between cycles, not
                    // as a rate. A value of 0 polls without pausing.
                    Thread.Sleep(this.PollingFrequency);
                }

            }
            catch (Exception ex)
            {
                m_formInterface.ConexLog.Error(m_formInterface.LogSource, "Exception occured in polling. Message = " + ex.Message);
            }
        }

        #region General
        /// <summary>
        /// Write CONEX command.
        /// </summary>
        /// <param name="command">ASCII command to write to instrument.</param>
        /// <param name="response">Information returned by command</param>
        /// <returns>Success or error code.</returns>
        public int WriteCommand(string command, ref string response)
        {
            // This sends the raw command straight through, with no connection check and no error
            // handling. The return value is the interface's result code, where 0 means success.
            return m_ConexInterface.WriteToInstrument(command, ref response);
        }


        #endregion

        #region Controller

        /// <summary>
        /// Resets the controller.
        /// </summary>
        public void ResetController()
        {
            string strErrorString = string.Empty;
            // The reset goes to controller address 1, as do all the other commands here.
            int queryResult = this.m_ConexInterface.RS(m_controllerAddress, out strErrorString);
            ManageResult(queryResult, strErrorString, Resources.RS, Resources.Reset_Controller_Success, Resources.Error_Reset_Controller);
        }

        /// <summary>
        /// Gets the current digital inputs.
        /// </summary>
        /// <returns>Digital inputs value.(true/false)</returns>
        public bool[] GetDigitalInputs()
        {
            string strErrorString;
            int readBit;
            try
            {
                strErrorString = string.Empty;
                int queryResult = this.m_ConexInterface.RB(m_controllerAddress, out readBit, out strErrorString);
                if (IsQuerySuccess(queryResult))
                {
                    //convert the number to 2 if at the beginning it is not two (for example if the return value is 1 the return will be"1" but we want to have 2 digits)
                    string stringToConvert = Convert.ToString(readBit, 2);
    
                    int j = stringToConvert.Length - 1;
                    for (int i = 0; i < NB_DIGIT_IO; i++)
                    {
                        // Short strings are padded with false. Bits above NB_DIGIT_IO are ignored,
                        // because the loop stops after four entries.
                        if (j >= 0)
                        {
                            m_currentDigitalInputs[i] = stringToConvert[j] != '0';
                        }
                        else
                        {
                            m_currentDigitalInputs[i] = false;
                        }

                        j--;
                    }
                }
                else
                {
                    this.UpdateErrorMessage(System.Reflection.MethodBase.GetCurrentMethod().Name, Resources.Error_InCommandExecution, strErrorString);
                }

            }
            catch (Exception ex)
            {
                ((AppletFormInterface.IStatusContainer)m_formInterface).InsertTextInStatusListBox(System.Reflection.MethodBase.GetCurrentMethod().Name + ": " + ex.Message);
            }

            // On a failed query, this returns the previous values unchanged. Callers cannot tell
            // stale data from fresh data.
            return m_currentDigitalInputs;
        }

        /// <summary>
        /// Sets the digital outputs.
        /// </summary>
        /// <param name="valueDigitalOutputs">list of values for digital outputs </param>
        public void SetDigitalOutputs(bool[] valueDigitalOutputs)
        {
            try
            {
                string strErrorString = string.Empty;

                //convert values in bool for the table valueDigitalOutputs
                int[] valueInInt = new int[NB_DIGIT_IO];
                int i = 0;
                for (i = 0; i < NB_DIGIT_IO; i++)
                {
                    // A shorter array leaves the missing outputs at 0, so they are switched off.
                    // Entries beyond NB_DIGIT_IO are ignored.
                    if (i < valueDigitalOutputs.Length)
                    {
                        valueInInt[i] = valueDigitalOutputs[i] ? 1 : 0;
                    }
                    else
                    {
                        //if there is no value for the digital outputs, so we set it to "0"
                        valueInInt[i] = 0;
                    }
                }

                //build a string with the values for the digital outputs (example: "0001", "0101")
                string strDigitalOutput = valueInInt[3].ToString() + valueInInt[2].ToString() + valueInInt[1].ToString() + valueInInt[0].ToString();

                //convert the string in integer
                int valueInInteger = Convert.ToInt32(strDigitalOutput, 2);

                //send the command SB_Set
                int iSetresult = this.m_ConexInterface.SB_Set(m_controllerAddress, valueInInteger, out strErrorString);
                // "SB" is used as the command label in the log line, which reads "SB: OK" on
                // success.
                ManageResult(iSetresult, strErrorString, "SB", "OK", "ERROR");
            }
            catch (Exception ex)
            {
                ((AppletFormInterface.IStatusContainer)m_formInterface).InsertTextInStatusListBox(System.Reflection.MethodBase.GetCurrentMethod().Name + ": " + ex.Message);
            }
        }

        /// <summary>
        /// Get the current digital outputs.
        /// </summary>
        /// <returns>Digital outputs value.(true/false)</returns>
        public bool[] GetDigitalOutputs()
        {
            string strErrorString = string.Empty;
            int readBit = 0;
            try
            {
                int queryResult = this.m_ConexInterface.SB_Get(m_controllerAddress, out readBit, out strErrorString);

                if (IsQuerySuccess(queryResult))
                {
                    //convert the number to 2 if at the beginning it is not two (for example if the return value is 1 the return will be "1" but we want to have 2 digits)
                    string stringToConvert = Convert.ToString(readBit, 2);
                    
                    int j = stringToConvert.Length - 1; //to start at the end of the string

                    //browse in the table (4 digit outputs)
                    for (int i = 0; i < NB_DIGIT_IO; i++)
                    {
                        if (j >= 0)
                        {
                            m_currentDigitalOutputs[i] = stringToConvert[j] != '0';
                        }
                        else
                        {
                            m_currentDigitalOutputs[i] = false;
                        }

                        j--;
                    }
                }
                else
                {
                    this.UpdateErrorMessage(System.Reflection.MethodBase.GetCurrentMethod().Name, Resources.Error_InCommandExecution, strErrorString);
                }

            }
            catch (Exception ex)
            {
                ((AppletFormInterface.IStatusContainer)m_formInterface).StatusBarText = string.Format("{0} exception: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }

            return m_currentDigitalOutputs;
        }

        /// <summary>
        /// Get the analog inputs.
        /// </summary>
        /// <returns>Analogs inputs value</returns>
        public double[] GetAnalogInputs()
        {
            string strErrorString = string.Empty;
            double analogInput1 = 0.0;
            double analogInput2 = 0.0;
            try
            {
                int queryResult = this.m_ConexInterface.RA(m_controllerAddress, out analogInput1, out analogInput2, out strErrorString);
                if (IsQuerySuccess(queryResult))
                {
                    m_currentAnalogInputs[0] = analogInput1;
                    m_currentAnalogInputs[1] = analogInput2;
                }
                else
                {
                    this.UpdateErrorMessage(System.Reflection.MethodBase.GetCurrentMethod().Name, Resources.Error_InCommandExecution, strErrorString);
                }

            }
            catch (Exception ex)
            {
                ((AppletFormInterface.IStatusContainer)m_formInterface).StatusBarText = string.Format("{0} exception: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }

            return m_currentAnalogInputs;
        }

        /// <summary>
        /// Set the analog outputs.
        /// </summary>
        /// <param name="number">Analog output number.</param>
        /// <param name="analogOutput">Analog output value.</param>
        public void SetAnalogOutput(int number, double analogOutput)
        {
            m_strCommand = string.Empty;
            string strErrorString = string.Empty;
            int queryResult = -1;
            try
            {
                //check the number of analog output
                if (number < 1 || number > NB_ANALOG_IO)
                {
                    m_formInterface.ConexLog.Error(m_formInterface.LogSource, System.Reflection.MethodBase.GetCurrentMethod().Name + " " + Resources.ParameterOutOfRange);

                    return;
                }

                //choice between the first and the second analog potentiometer
                switch (number)
                {
                    case 1:
                        m_strCommand = "CA";
                        queryResult = this.m_ConexInterface.CA_Set(m_controllerAddress, analogOutput, out strErrorString);
                        break;

                    case 2:
                        m_strCommand = "CB";
                        queryResult = this.m_ConexInterface.CB_Set(m_controllerAddress, analogOutput, out strErrorString);
                        break;
                }

                // The set command was accepted at the transport level. TB is then queried to see
                // whether the controller itself flagged the command.
                if (IsQuerySuccess(queryResult))
                {
                    //check command return code and build the message to return or display
                    CheckErrorInCommand(string.Empty, string.Empty, string.Empty, m_strCommand);
                }
                else
                {
                    this.UpdateErrorMessage(System.Reflection.MethodBase.GetCurrentMethod().Name, Resources.Error_InCommandExecution, strErrorString);
                }
            }
            catch (Exception ex)
            {
                ((AppletFormInterface.IStatusContainer)m_formInterface).StatusBarText = string.Format("{0} exception: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Get the analog outputs.
        /// </summary>
        /// <param name="number">Analog output number.</param>
        /// <returns>Analog output value.</returns>
        public double GetAnalogOutput(int number)
        {
            string strErrorString = string.Empty;
            int queryResult = -1;
            double analogOutput = 0.0;

            try
            {
                //check the number of analog output
                if (number < 1 || number > NB_ANALOG_IO)
                {
                    m_formInterface.ConexLog.Error(m_formInterface.LogSource, System.Reflection.MethodBase.GetCurrentMethod().Name + " "+ Resources.ParameterOutOfRange);

                    return 0.0;
                }

                //choice between the first and the second analog potentiometer
                switch (number)
                {
                    case 1:
                        queryResult = this.m_ConexInterface.CA_Get(m_controllerAddress, out analogOutput, out strErrorString);
                        break;
                    case 2:
                        queryResult = this.m_ConexInterface.CB_Get(m_controllerAddress, out analogOutput, out strErrorString);
                        break;
                }

                //Get the controller return code.
                if (IsQuerySuccess(queryResult))
                {
                    // Only a successful read updates the cached array. The return value is still
                    // 0.0 if the query failed.
                    m_currentAnalogOutputs[number - 1] = analogOutput;
                }
                else
                {
                    this.UpdateErrorMessage(System.Reflection.MethodBase.GetCurrentMethod().Name, Resources.Error_InCommandExecution, strErrorString);
                }

            }
            catch (Exception ex)
            {
                ((AppletFormInterface.IStatusContainer)m_formInterface).StatusBarText = string.Format("{0} exception: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }

            // This returns the value just read rather than the cached one, so a failed read
            // returns 0.0.
            return analogOutput;
        }

        /// <summary>
        /// Get the analog outputs mode.
        /// </summary>
        public void GetAnalogOutputMode()
        {
            string strErrorString = string.Empty;
            int queryResult = -1;
            int readBit = 0;
            try
            {
                //corresponds to the reading of triaxDAC
                queryResult = this.m_ConexInterface.CO_Get(m_controllerAddress, out readBit, out strErrorString);

                if (IsQuerySuccess(queryResult))
                {
                    //convert the number to 2 if at the beginning it is not two (for example if the return value is 1 the return will be "1" but we want to have 2 digits)
                    string stringToConvert = readBit.ToString("00");
                    //if the return value is in 2 digit (like "11")
                    if (stringToConvert.Length == 2)
                    {
                        int number1 = readBit / 10;
                        int number2 = readBit - (number1 * 10);

                        m_currentAnalogOutputMode[0] = number1;
                        m_currentAnalogOutputMode[1] = number2;
                    }
                }
                else
                {
                    this.UpdateErrorMessage(System.Reflection.MethodBase.GetCurrentMethod().Name, Resources.Error_InCommandExecution, strErrorString);
                }
            }
            catch (Exception ex)
            {
                ((AppletFormInterface.IStatusContainer)m_formInterface).StatusBarText = string.Format("{0} exception: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Execute the command TB by default
        /// </summary>
        /// <returns>Error string.</returns>
        public string ExecuteGetErrorCommand()
        {
            string strErrorString = string.Empty;
            try
            {
                string controllerError = string.Empty;
                string reportedError = string.Empty;

                //TB command
                int queryResult = this.m_ConexInterface.TB(m_controllerAddress, string.Empty, out controllerError, out strErrorString);

                if (IsQuerySuccess(queryResult))
                {
                    // A TB reply that contains "@" is treated as "no error" and yields an empty
                    // string. Callers such as CheckErrorInCommand rely on the empty string meaning
                    // success.
                    if (!controllerError.Contains("@"))
                    {
                        reportedError = controllerError;
                    }
                }
                else
                {
                    this.UpdateErrorMessage(System.Reflection.MethodBase.GetCurrentMethod().Name, Resources.Error_InCommandExecution, strErrorString);
                }

                // This returns an empty string both when there is no error and when the TB query
                // itself failed. The failure is logged through UpdateErrorMessage instead.
                return reportedError;
            }
           
            catch (Exception ex)
            {
                ((AppletFormInterface.IStatusContainer)m_formInterface).StatusBarText = string.Format("{0} exception: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Execute the command TS by default
        /// </summary>
        /// <returns>Controller state.</returns>
        public int GetControllerStatus()
        {
            string strErrorString;
            try
            {
                string controllerError;
                string controllerState;

                int queryResult = this.m_ConexInterface.TS(m_controllerAddress, out controllerError, out controllerState, out strErrorString);

                if (IsQuerySuccess(queryResult))
                {
                    // An empty error or state in the reply leaves the previous value in place, so
                    // a blank field never clears a known error.
                    if (!string.IsNullOrEmpty(controllerError))
                    {
                        m_currentControllerError = controllerError;
                    }

                    if (!string.IsNullOrEmpty(controllerState))
                    {
                        // The state is hexadecimal text. For example, the reply "32" parses to 50,
                        // which equals ControllerState32. If the reply is not valid hexadecimal, the
                        // exception is caught below and the previous state is kept.
                        m_controllerState = Convert.ToInt32(controllerState, 16);
                    }
                }
                else
                {
                    this.UpdateErrorMessage(System.Reflection.MethodBase.GetCurrentMethod().Name, Resources.Error_InCommandExecution, strErrorString);
                }

            }

            catch (Exception ex)
            {
                ((AppletFormInterface.IStatusContainer)m_formInterface).StatusBarText = string.Format("{0} exception: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }

            return m_controllerState;
        }

        /// <summary>
        /// Execute the command VE
        /// </summary>
        /// <returns>empty string or string returned by the command VE when OK</returns>
        public string GetControllerVersion()
        {
            string controllerVersion = string.Empty;

            try
            {
                string strErrorString = string.Empty;

                int queryResult = this.m_ConexInterface.VE(m_controllerAddress, out controllerVersion, out strErrorString);

                if (IsQuerySuccess(queryResult))
                {
                    // Controller responded with OK to this command
                    if (!string.IsNullOrEmpty(controllerVersion))
                    {
                        // The cached version is trimmed, but the returned string is the raw reply.
                        m_controllerVersion = controllerVersion.Trim();
                    }
                }
                else
                {
                    this.UpdateErrorMessage(System.Reflection.MethodBase.GetCurrentMethod().Name, Resources.Error_InCommandExecution, strErrorString);
                }

            }
            catch (Exception ex)
            {
                ((AppletFormInterface.IStatusContainer)m_formInterface).StatusBarText = string.Format("{0} exception: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);

            }

            return controllerVersion;
        }

        /// <summary>
        /// Determines if the conex is configuration state.
        /// </summary>
        /// <returns>True or false.</returns>
        public bool IsInConfiguration()
        {
            // 20 is the base-16 value of the state "14".
            if (m_controllerState == DeviceInterface.ControllerState14) // Configuration
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines if the conex is configuration ready.
        /// </summary>
        /// <returns>True or false.</returns>
        public bool IsReady()
        {
            // 16 and 50 are the base-16 values of the states "10" and "32", both of which count as
            // ready.
            if (m_controllerState == DeviceInterface.ControllerState10 || m_controllerState == DeviceInterface.ControllerState32)
            {
                return true;
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Executes the command TB and save error message if there is one
        /// </summary>
        /// <param name="errMsg">error message</param>
        /// <param name="successMsg">success message</param>
        /// <param name="statusMsg">status message</param>
        /// <param name="command">command</param>
        /// <returns>True if there is no error,false if there is an error</returns>
        public bool CheckErrorInCommand(string errMsg, string successMsg, string statusMsg, string command)
        {
            string commandTBString = ExecuteGetErrorCommand();

            //check if there is no error
            if (commandTBString != string.Empty)
            {   //if an error, write message and return 
                string message = string.Format("{0} {1}: {2}", Resources.Error_In_Command, command, commandTBString);
                SaveErrorMessage(message, false);
                return false;
            }
            else
            {
                if (successMsg != string.Empty)
                {
                    SaveInfoMessage(successMsg);

                }

                if (statusMsg != string.Empty)
                {
                    ((AppletFormInterface.IStatusContainer)m_formInterface).StatusBarText = statusMsg;
                }
                return true;
            }

        }

        /// <summary>
        /// This logs "command: successMessage" on success, or an error line otherwise. Like every
        /// result check, it disconnects on failure.
        /// </summary>
        private void ManageResult(int queryResult, string errString, string command, string successMessage, string errorMessage)
        {
            if (IsQuerySuccess(queryResult))
            {
                SaveInfoMessage(string.Format("{0}: {1}", command, successMessage));
            }
            else
            {
                UpdateErrorMessage(command, errorMessage, errString);
            }
        }

        /// <summary>
        /// This check has a side effect. Any non-zero result while communication is open calls
        /// Disconnect, so one failed query ends the session; the queries Disconnect itself makes
        /// do not call it again. Callers get false either way.
        /// </summary>
        private bool IsQuerySuccess(int queryResult)
        {
            if ((queryResult != 0) && m_CommunicationIsStopped == false && !m_disconnecting)
            {
                Disconnect();
            }
            return queryResult == 0;
        }

        private void UpdateErrorMessage(string strCurrentMethodName, string strErrorMessage, string strErrorStringReturnedByCommand)
        {
            string message = string.Format("{0}: {1} ({2})", strCurrentMethodName, strErrorMessage, strErrorStringReturnedByCommand);

            SaveErrorMessage(message, false);
        }

        private void SaveErrorMessage(string strMessage, bool bDisplayMessage)
        {
            // Without a form interface, errors are silently dropped. SaveInfoMessage has no such
            // guard.
            if (m_formInterface != null)
            {
                //write error message in log
                m_formInterface.ConexLog.Error(m_formInterface.LogSource, strMessage);

                //display the message in the status list box if requested
                if (bDisplayMessage == true)
                {
                    ((AppletFormInterface.IStatusContainer)m_formInterface).InsertTextInStatusListBox(strMessage);
                }
            }
        }

        private void SaveInfoMessage(string strMessage)
        {
            //write info message in log
            m_formInterface.ConexLog.Info(m_formInterface.LogSource, strMessage);
        }

        #region Connect and Disconnect

        /// <summary>
        /// Open TCP/IP or Serial Port and Initialize communications with the device.
        /// </summary>
        /// <returns>true if Initialize ok</returns>
        public bool Connect()
        {
            bool readStatus = false;
            // Communication is marked stopped before the VE query. This way, if VE fails,
            // IsQuerySuccess does not call Disconnect, which would poll a device that was never
            // confirmed.
            m_CommunicationIsStopped = true;

            // If there is no interface, readStatus stays false and the state is reported as
            // disconnected.
            if (m_ConexInterface != null)
            {
                int initializeCommunicationResult = this.m_ConexInterface.OpenInstrument(this.InstrumentKey);

                if (initializeCommunicationResult == 0)
                {
                    string controllerVersionError = string.Empty;

                    string controllerVersion;
                    //Get version
                    int queryResult = this.m_ConexInterface.VE(m_controllerAddress, out controllerVersion, out controllerVersionError);

                    if (IsQuerySuccess(queryResult))
                    {
                        // VE answered, so the device speaks the protocol. The model check below
                        // can still set this back to false.
                        readStatus = true; // Device support that command
                        m_controllerVersion = controllerVersion;

                        // The connection is accepted only if the version string contains the
                        // expected instrument type. Any other device that answers VE is closed
                        // again and reported as invalid.
                        if (controllerVersion.Contains(Resources.InstrumentType))
                        {
                            readStatus = true;
                        }
                        else
                        {
                            this.m_ConexInterface.CloseInstrument();
                            readStatus = false;

                            ((AppletFormInterface.IStatusContainer)m_formInterface).InsertTextInStatusListBox(string.Format("({0}: {1}) {2}", this.ShortName, controllerVersion, Resources.Error_Invalid_Device));
                        }
                    }
                    else
                    {
                        ((AppletFormInterface.IStatusContainer)m_formInterface).InsertTextInStatusListBox(string.Format("({0}: {1}) {2}", this.ShortName, this.InstrumentKey, Resources.Communication_Initialization_Fail));
                        // Communication is still marked stopped, so Disconnect would not close the
                        // instrument opened above; it is closed here. Disconnect still logs the
                        // stopped message and raises ConnectionChanged.
                        this.m_ConexInterface.CloseInstrument();
                        Disconnect();
                    }
                }
            }
            // This is the only place Connect marks communication open, and it does so only when
            // both the open and the model check succeeded.
            m_CommunicationIsStopped = !readStatus;

            //update connection status
            UpdateConnectionStatus();

            return readStatus;
        }
        /// <summary>
        /// Close communications with the device.
        /// </summary>
        public void Disconnect()
        {
            //if controller has replied import last status and configuration and ask to close
            if (this.m_ConexInterface != null && m_CommunicationIsStopped == false)
            {
                m_disconnecting = true;
                //Call all the updating functions to update CONEX status
                UpdateControllerStatus();
                UpdateDigitalInputs();
                UpdateDigitalOutputs();
                UpdateAnalogInputs();
                UpdateAnalogOutputs();

                this.m_ConexInterface.CloseInstrument();
                m_disconnecting = false;
            }
            // This is set unconditionally, so after Disconnect the object always reports closed,
            // even if no instrument was open.
            m_CommunicationIsStopped = true;

            //update the device status when the communication is broken
            ((AppletFormInterface.IStatusContainer)m_formInterface).InsertTextInStatusListBox(Resources.CommunicationIsStopped);

            //update the connection status
            UpdateConnectionStatus();
        }
        #endregion
    }
}
