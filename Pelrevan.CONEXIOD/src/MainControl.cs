/*
 * A user control that binds to one DeviceInterface through initializeInterface, which subscribes
 * to its seven change events and starts the chart timer. The events come in on the polling thread;
 * each handler first hands itself to PostToUiThread, then on the UI thread updates leds, text
 * boxes or labels. The buttons write outputs or reset the controller, then RefreshDevice reads the
 * values back at once. Every CHART_INTERVAL the timer copies the device's current analog values
 * into two bounded sample lists, which the panels' Paint handlers draw as line charts. The owner
 * must set BufferDepth and the chart ranges; BufferDepth starts at 0, so no chart line is drawn
 * until it is at least 2.
 */
namespace Pelrevan.CONEXIOD
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;
    using Pelrevan.CONEXIOD.AppletFormHandler;
    using Pelrevan.CONEXIOD.AppletToolBox;

    /// <summary>
    /// Main tab: shows the controller state and every input and output, sets the outputs, resets
    /// the controller and charts the analog values.
    /// </summary>
    public class MainControl : UserControl
    {
        #region Variables
        /// <summary>
        /// With this interval a full chart spans (BufferDepth - 1) * 0.5 s, e.g. about 59.5 s for a
        /// depth of 120.
        /// </summary>
        private const int CHART_INTERVAL = 500; // ms between two chart samples
        private static readonly Color COLOR_ON = Color.LimeGreen;
        private static readonly Color COLOR_OFF = Color.DarkGray;
        /// <summary>
        /// The length of this array sets how many channels DrawChart plots: channel 0 in blue,
        /// channel 1 in red, so every sample array needs at least two entries.
        /// </summary>
        private static readonly Color[] SERIES_COLORS = { Color.Blue, Color.Red };

        /// <summary>
        /// Set only by initializeInterface; the click handlers use it without a null check, relying
        /// on their buttons staying disabled until an open device is set.
        /// </summary>
        private DeviceInterface m_device;
        private AppletFormInterface.IAppletBaseForm m_formInterface;
        /// <summary>
        /// Oldest sample first; each entry is a private copy of the device's array at one timer
        /// tick, and AddSample caps the count at BufferDepth.
        /// </summary>
        private readonly List<double[]> m_analogInputSamples = new List<double[]>();
        private readonly List<double[]> m_analogOutputSamples = new List<double[]>();
        #endregion

        #region Constructor
        public MainControl()
        {
            InitializeComponent();
            // Starting disabled keeps any click from reaching a null m_device before
            // initializeInterface runs.
            SetControlsEnabled(false);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Number of samples each chart keeps.
        /// </summary>
        public int BufferDepth { get; set; }

        /// <summary>
        /// Y range of the analog input chart: samples outside it are clamped to the plot's top or
        /// bottom edge, and if max is not above min only the frame and labels are drawn.
        /// </summary>
        public double ChartAnalogInputMin { get; set; }

        public double ChartAnalogInputMax { get; set; }

        /// <summary>
        /// Same rules as the input range, for the analog output chart.
        /// </summary>
        public double ChartAnalogOutputMin { get; set; }

        public double ChartAnalogOutputMax { get; set; }

        /// <summary>
        /// Status text shown beside the controller state.
        /// </summary>
        public string StatusVal
        {
            get { return labelStatus.Text; }
            set { labelStatus.Text = value; }
        }

        public AppletFormInterface.IAppletBaseForm FormInterface
        {
            set { m_formInterface = value; }
        }

        public DeviceInterface Device
        {
            get { return m_device; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Keeps the device, follows its events and enables the controls while it is open.
        /// </summary>
        /// <param name="dev">Device interface, or null</param>
        /// <param name="enable">Enable the controls</param>
        public void initializeInterface(DeviceInterface dev, bool enable)
        {
            // The handlers are added on every call, so calling this twice with the same device
            // would run each handler twice per event.
            m_device = dev;
            if (dev != null)
            {
                dev.ControllerStateChanged += new ChangedStateHandler(Device_ControllerStateChanged);
                dev.DigitalInputsChanged += new ChangedDigitalInputsHandler(Device_DigitalInputsChanged);
                dev.DigitalOutputsChanged += new ChangedDigitalOutputsHandler(Device_DigitalOutputsChanged);
                dev.AnalogInputsChanged += new ChangedAnalogInputsHandler(Device_AnalogInputsChanged);
                dev.AnalogOutputsChanged += new ChangedAnalogOutputsHandler(Device_AnalogOutputsChanged);
                dev.AnalogOutputModeChanged += new ChangedAnalogOutputModeHandler(Device_AnalogOutputModeChanged);
                dev.ConnectionChanged += new ChangedConnectionHandler(Device_ConnectionChanged);
            }
            // Enabled only when asked to, with a device that is already open; later
            // ConnectionChanged events switch the controls on and off.
            SetControlsEnabled(enable && dev != null && dev.IsOpened);
            if (enable && dev != null)
            {
                // The output modes are read once here; the charts sample from now on.
                dev.UpdateAnalogOutputMode();
                // The timer runs even if the device is not open yet; timerCharts_Tick skips its
                // ticks until IsOpened turns true.
                StartTimers();
            }
        }

        /// <summary>
        /// (Re)starts the timer that samples the device's values for the charts.
        /// </summary>
        public void StartTimers()
        {
            // Stopping first makes a repeated call restart the interval, so the next tick comes a
            // full CHART_INTERVAL after this call.
            timerCharts.Stop();
            timerCharts.Start();
        }
        #endregion

        #region Device events
        /// <summary>
        /// The device raises its events on the polling thread: they are posted to the UI thread.
        /// </summary>
        private bool PostToUiThread(Delegate method, params object[] arguments)
        {
            // False means the caller is already on the UI thread and must do the work itself; true
            // means the caller must return, whether the call was posted or dropped.
            if (!InvokeRequired)
            {
                return false;
            }
            // BeginInvoke needs a window handle, so events that arrive before the handle exists or
            // after disposal are dropped.
            if (IsHandleCreated && !IsDisposed)
            {
                // The device goes on writing into its arrays, so the UI thread gets copies.
                for (int i = 0; i < arguments.Length; i++)
                {
                    if (arguments[i] is Array)
                    {
                        arguments[i] = ((Array)arguments[i]).Clone();
                    }
                }
                // BeginInvoke does not wait, so the polling thread is not held up by drawing; the
                // posted call re-enters the same handler, where InvokeRequired is now false.
                BeginInvoke(method, arguments);
            }
            return true;
        }

        private void Device_ControllerStateChanged(string error, int state)
        {
            if (PostToUiThread(new ChangedStateHandler(Device_ControllerStateChanged), error, state))
            {
                return;
            }

            // The state shown is read from m_device when the posted call runs on the UI thread,
            // not taken from the event's state argument.
            if (m_device.IsReady())
            {
                ShowState(COLOR_ON, "Ready", error);
            }
            else if (m_device.IsInConfiguration())
            {
                ShowState(Color.Orange, "Configuration", error);
            }
            else
            {
                ShowState(Color.Red, "Not ready", error);
            }
        }

        private void Device_DigitalInputsChanged(bool[] digitalInputs)
        {
            if (!PostToUiThread(new ChangedDigitalInputsHandler(Device_DigitalInputsChanged), digitalInputs))
            {
                // ShowLeds walks the led array, so the device's array must hold at least as many
                // entries as there are leds.
                ShowLeds(ledDigitalInputs, digitalInputs);
            }
        }

        private void Device_DigitalOutputsChanged(bool[] digitalOutputs)
        {
            if (!PostToUiThread(new ChangedDigitalOutputsHandler(Device_DigitalOutputsChanged), digitalOutputs))
            {
                ShowLeds(ledDigitalOutputs, digitalOutputs);
            }
        }

        private void Device_AnalogInputsChanged(double[] analogInputs)
        {
            if (!PostToUiThread(new ChangedAnalogInputsHandler(Device_AnalogInputsChanged), analogInputs))
            {
                for (int i = 0; i < textBoxAnalogInputs.Length; i++)
                {
                    // F4 gives four decimals in the current culture, e.g. 2.5 shows as "2.5000" or
                    // "2,5000"; the loop is bound by the text boxes, so analogInputs must hold at
                    // least as many values.
                    textBoxAnalogInputs[i].Text = analogInputs[i].ToString("F4");
                }
            }
        }

        private void Device_AnalogOutputsChanged(double[] analogOutputs)
        {
            if (!PostToUiThread(new ChangedAnalogOutputsHandler(Device_AnalogOutputsChanged), analogOutputs))
            {
                for (int i = 0; i < parameterAnalogOutputs.Length; i++)
                {
                    parameterAnalogOutputs[i].CurrentValue = analogOutputs[i].ToString("F4");
                }
            }
        }

        private void Device_AnalogOutputModeChanged(int[] analogOutputMode)
        {
            if (!PostToUiThread(new ChangedAnalogOutputModeHandler(Device_AnalogOutputModeChanged), analogOutputMode))
            {
                for (int i = 0; i < labelAnalogOutputModes.Length; i++)
                {
                    // The mode is shown as its raw number, e.g. "Output 1 mode: " followed by the
                    // int; outputs are numbered from 1 on screen.
                    labelAnalogOutputModes[i].Text = "Output " + (i + 1) + " mode: " + analogOutputMode[i];
                }
            }
        }

        private void Device_ConnectionChanged(bool isStopped)
        {
            if (!PostToUiThread(new ChangedConnectionHandler(Device_ConnectionChanged), isStopped))
            {
                // A restored connection re-enables the controls, but the state led keeps "Not
                // connected" until the next ControllerStateChanged event.
                SetControlsEnabled(!isStopped);
                if (isStopped)
                {
                    ShowState(Color.Red, "Not connected", string.Empty);
                }
            }
        }
        #endregion

        #region User actions
        private void buttonDigitalOutput_Click(object sender, EventArgs e)
        {
            // The sender's index in the button array is the output's index, e.g. the button
            // labelled 2 gives index 1.
            int output = Array.IndexOf(buttonDigitalOutputs, sender);
            // The clone keeps the device's current array untouched; only the clicked output is
            // flipped, and the whole set is written back in one call.
            bool[] outputs = (bool[])m_device.CurrentDigitalOutputs.Clone();
            outputs[output] = !outputs[output];
            m_device.SetDigitalOutputs(outputs);
            RefreshDevice();
        }

        private void buttonAnalogOutput_Click(object sender, EventArgs e)
        {
            int output = Array.IndexOf(buttonAnalogOutputs, sender);
            double value;
            // Parsed in the current culture, the same culture the F4 display uses; on failure the
            // control warns and nothing is sent.
            if (!double.TryParse(parameterAnalogOutputs[output].NewValue, NumberStyles.Float, CultureInfo.CurrentCulture, out value))
            {
                parameterAnalogOutputs[output].Warning();
                return;
            }
            // SetAnalogOutput takes the output number counted from 1, so index 0 becomes output 1.
            m_device.SetAnalogOutput(output + 1, value);
            parameterAnalogOutputs[output].Reset();
            RefreshDevice();
        }

        private void buttonReset_Click(object sender, EventArgs e)
        {
            m_device.ResetController();
            RefreshDevice();
        }

        /// <summary>
        /// Reads the outputs back, and the inputs they are wired to, at once rather than at the next poll.
        /// </summary>
        private void RefreshDevice()
        {
            m_device.UpdateDigitalOutputs();
            m_device.UpdateDigitalInputs();
            m_device.UpdateAnalogOutputs();
            m_device.UpdateAnalogInputs();
        }
        #endregion

        #region Display
        private void SetControlsEnabled(bool enabled)
        {
            buttonReset.Enabled = enabled;
            foreach (Control control in buttonDigitalOutputs)
            {
                control.Enabled = enabled;
            }
            foreach (Control control in buttonAnalogOutputs)
            {
                control.Enabled = enabled;
            }
            foreach (Control control in parameterAnalogOutputs)
            {
                control.Enabled = enabled;
            }
        }

        /// <summary>
        /// Lights the state led in one steady color, with the controller's error as its tooltip.
        /// </summary>
        private void ShowState(Color color, string text, string error)
        {
            ledState.SetLedState(color, color, Led.LedBlinkMode.None, ledState.BlinkInterval, true, error);
            labelState.Text = text;
        }

        private static void ShowLeds(Led[] leds, bool[] values)
        {
            for (int i = 0; i < leds.Length; i++)
            {
                leds[i].OffColor = values[i] ? COLOR_ON : COLOR_OFF;
            }
        }

        /// <summary>
        /// Samples the device's current analog values and redraws both charts.
        /// </summary>
        private void timerCharts_Tick(object sender, EventArgs e)
        {
            // The sample lists are never cleared, so after a reconnection the chart joins the old
            // samples to the new ones.
            if (m_device == null || !m_device.IsOpened)
            {
                return;
            }
            AddSample(m_analogInputSamples, m_device.CurrentAnalogInputs);
            AddSample(m_analogOutputSamples, m_device.CurrentAnalogOutputs);
            panelChartAnalogInputs.Invalidate();
            panelChartAnalogOutputs.Invalidate();
        }

        private void AddSample(List<double[]> samples, double[] values)
        {
            samples.Add((double[])values.Clone());
            // A negative depth counts as 0, which empties the list on every tick; the loop trims
            // several samples at once after BufferDepth is lowered, e.g. from 10 samples to a
            // depth of 3.
            while (samples.Count > Math.Max(BufferDepth, 0))
            {
                samples.RemoveAt(0);
            }
        }

        private void panelChartAnalogInputs_Paint(object sender, PaintEventArgs e)
        {
            DrawChart(e.Graphics, panelChartAnalogInputs.ClientRectangle, "Analog inputs (V)", m_analogInputSamples, ChartAnalogInputMin, ChartAnalogInputMax);
        }

        private void panelChartAnalogOutputs_Paint(object sender, PaintEventArgs e)
        {
            DrawChart(e.Graphics, panelChartAnalogOutputs.ClientRectangle, "Analog outputs (V)", m_analogOutputSamples, ChartAnalogOutputMin, ChartAnalogOutputMax);
        }

        /// <summary>
        /// One line a channel, the oldest sample on the left, between min and max.
        /// </summary>
        private void DrawChart(Graphics graphics, Rectangle client, string title, List<double[]> samples, double min, double max)
        {
            graphics.Clear(Color.White);
            // Margins leave 30 px on the left for the min and max labels and 16 px on top for the
            // title; a 217 x 160 panel gives a 181 x 138 plot at (30, 16).
            Rectangle plot = new Rectangle(client.Left + 30, client.Top + 16, client.Width - 36, client.Height - 22);
            graphics.DrawRectangle(Pens.Gray, plot);
            graphics.DrawString(title, Font, Brushes.Black, client.Left + 30, client.Top + 1);
            graphics.DrawString(max.ToString(), Font, Brushes.Black, client.Left + 1, plot.Top);
            graphics.DrawString(min.ToString(), Font, Brushes.Black, client.Left + 1, plot.Bottom - Font.Height);
            // max above min avoids a division by zero in the y scale, BufferDepth of 2 or more
            // avoids one in the x step, and DrawLines needs at least two points.
            if (max <= min || BufferDepth < 2 || samples.Count < 2)
            {
                return;
            }
            for (int channel = 0; channel < SERIES_COLORS.Length; channel++)
            {
                PointF[] points = new PointF[samples.Count];
                for (int i = 0; i < samples.Count; i++)
                {
                    // Out-of-range values are clamped so the line stays inside the frame, e.g. 12
                    // V on a 0 to 10 V chart is drawn at the top edge.
                    double value = Math.Min(Math.Max(samples[i][channel], min), max);
                    // The x step divides by BufferDepth, not by the sample count, so a partly
                    // filled buffer grows from the left; with a depth of 5 and a width of 181,
                    // points fall 45.25 px apart. For y, 2.5 on a 0 to 10 range in a height of 138
                    // sits 34.5 px above the bottom.
                    points[i] = new PointF(
                        plot.Left + (float)i * plot.Width / (BufferDepth - 1),
                        plot.Bottom - (float)((value - min) * plot.Height / (max - min)));
                }
                using (Pen pen = new Pen(SERIES_COLORS[channel], 2))
                {
                    graphics.DrawLines(pen, points);
                }
            }
        }
        #endregion

        #region Component Designer generated code
        private System.ComponentModel.IContainer components;
        private Label labelState;
        private StateLed ledState;
        private Label labelStatus;
        private StateButton buttonReset;
        private Led[] ledDigitalInputs;
        private Led[] ledDigitalOutputs;
        private StateButton[] buttonDigitalOutputs;
        private TextBox[] textBoxAnalogInputs;
        private ParameterControl[] parameterAnalogOutputs;
        private StateButton[] buttonAnalogOutputs;
        private Label[] labelAnalogOutputModes;
        private Panel panelChartAnalogInputs;
        private Panel panelChartAnalogOutputs;
        private Timer timerCharts;

        /// <summary>
        /// components owns timerCharts, which is created with it, so disposing the container also
        /// disposes the timer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Labels are 16 px high; the label is added to Controls and returned so callers can keep
        /// it for later text updates.
        /// </summary>
        private Label AddLabel(string text, int x, int y, int width)
        {
            Label label = new Label();
            label.Text = text;
            label.Location = new Point(x, y);
            label.Size = new Size(width, 16);
            Controls.Add(label);
            return label;
        }

        /// <summary>
        /// The array sizes come from DeviceInterface.NB_DIGIT_IO and NB_ANALOG_IO, so these
        /// constants fix how many values every device array must supply; the timer is created here
        /// but only started by StartTimers.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            SuspendLayout();
            //
            // Controller state, status and reset
            //
            AddLabel("Controller", 5, 8, 60);
            ledState = new StateLed();
            ledState.Location = new Point(65, 4);
            ledState.Size = new Size(20, 20);
            ledState.OffColor = COLOR_OFF;
            Controls.Add(ledState);
            labelState = AddLabel("Not connected", 90, 8, 95);
            labelStatus = AddLabel(string.Empty, 185, 8, 180);
            buttonReset = new StateButton();
            buttonReset.Name = "buttonReset";
            buttonReset.Text = "Reset";
            buttonReset.Location = new Point(370, 4);
            buttonReset.Size = new Size(75, 23);
            buttonReset.Click += new EventHandler(buttonReset_Click);
            Controls.Add(buttonReset);
            //
            // Digital inputs and outputs: a led each, a button to toggle each output
            //
            AddLabel("Digital inputs", 5, 36, 95);
            AddLabel("Digital outputs", 5, 62, 95);
            ledDigitalInputs = new Led[DeviceInterface.NB_DIGIT_IO];
            ledDigitalOutputs = new Led[DeviceInterface.NB_DIGIT_IO];
            buttonDigitalOutputs = new StateButton[DeviceInterface.NB_DIGIT_IO];
            for (int i = 0; i < DeviceInterface.NB_DIGIT_IO; i++)
            {
                ledDigitalInputs[i] = new Led();
                ledDigitalInputs[i].Name = "ledDigitalInput" + (i + 1);
                ledDigitalInputs[i].Location = new Point(110 + i * 50, 32);
                ledDigitalInputs[i].Size = new Size(20, 20);
                ledDigitalInputs[i].OffColor = COLOR_OFF;
                ledDigitalOutputs[i] = new Led();
                ledDigitalOutputs[i].Name = "ledDigitalOutput" + (i + 1);
                ledDigitalOutputs[i].Location = new Point(110 + i * 50, 58);
                ledDigitalOutputs[i].Size = new Size(20, 20);
                ledDigitalOutputs[i].OffColor = COLOR_OFF;
                buttonDigitalOutputs[i] = new StateButton();
                buttonDigitalOutputs[i].Name = "buttonDigitalOutput" + (i + 1);
                buttonDigitalOutputs[i].Text = (i + 1).ToString();
                buttonDigitalOutputs[i].Location = new Point(105 + i * 50, 82);
                buttonDigitalOutputs[i].Size = new Size(30, 23);
                buttonDigitalOutputs[i].Click += new EventHandler(buttonDigitalOutput_Click);
                Controls.Add(ledDigitalInputs[i]);
                Controls.Add(ledDigitalOutputs[i]);
                Controls.Add(buttonDigitalOutputs[i]);
            }
            AddLabel("Toggle output", 5, 86, 95);
            //
            // Analog inputs and outputs
            //
            AddLabel("Analog inputs", 5, 114, 95);
            textBoxAnalogInputs = new TextBox[DeviceInterface.NB_ANALOG_IO];
            parameterAnalogOutputs = new ParameterControl[DeviceInterface.NB_ANALOG_IO];
            buttonAnalogOutputs = new StateButton[DeviceInterface.NB_ANALOG_IO];
            labelAnalogOutputModes = new Label[DeviceInterface.NB_ANALOG_IO];
            for (int i = 0; i < DeviceInterface.NB_ANALOG_IO; i++)
            {
                textBoxAnalogInputs[i] = new TextBox();
                textBoxAnalogInputs[i].Name = "textBoxAnalogInput" + (i + 1);
                textBoxAnalogInputs[i].ReadOnly = true;
                textBoxAnalogInputs[i].Location = new Point(110 + i * 110, 111);
                textBoxAnalogInputs[i].Size = new Size(100, 20);
                Controls.Add(textBoxAnalogInputs[i]);
                parameterAnalogOutputs[i] = new ParameterControl();
                parameterAnalogOutputs[i].Name = "parameterAnalogOutput" + (i + 1);
                parameterAnalogOutputs[i].Label = "Out " + (i + 1) + " (V)";
                parameterAnalogOutputs[i].Location = new Point(5 + i * 225, 140);
                parameterAnalogOutputs[i].Size = new Size(160, 20);
                Controls.Add(parameterAnalogOutputs[i]);
                buttonAnalogOutputs[i] = new StateButton();
                buttonAnalogOutputs[i].Name = "buttonAnalogOutput" + (i + 1);
                buttonAnalogOutputs[i].Text = "Set";
                buttonAnalogOutputs[i].Location = new Point(170 + i * 225, 139);
                buttonAnalogOutputs[i].Size = new Size(45, 23);
                buttonAnalogOutputs[i].Click += new EventHandler(buttonAnalogOutput_Click);
                Controls.Add(buttonAnalogOutputs[i]);
                labelAnalogOutputModes[i] = AddLabel("Output " + (i + 1) + " mode:", 70 + i * 225, 164, 120);
            }
            //
            // Charts
            //
            panelChartAnalogInputs = new Panel();
            panelChartAnalogInputs.Location = new Point(5, 184);
            panelChartAnalogInputs.Size = new Size(217, 160);
            panelChartAnalogInputs.Paint += new PaintEventHandler(panelChartAnalogInputs_Paint);
            Controls.Add(panelChartAnalogInputs);
            panelChartAnalogOutputs = new Panel();
            panelChartAnalogOutputs.Location = new Point(228, 184);
            panelChartAnalogOutputs.Size = new Size(217, 160);
            panelChartAnalogOutputs.Paint += new PaintEventHandler(panelChartAnalogOutputs_Paint);
            Controls.Add(panelChartAnalogOutputs);
            timerCharts = new Timer(components);
            timerCharts.Interval = CHART_INTERVAL;
            timerCharts.Tick += new EventHandler(timerCharts_Tick);
            //
            // MainControl
            //
            Name = "MainControl";
            Size = new Size(450, 350);
            ResumeLayout(false);
        }
        #endregion
    }
}
