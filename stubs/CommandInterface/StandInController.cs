// Stand-in for the I/O controller itself, a device that is not rebuilt here: an in-memory
// controller whose 4 digital outputs are wired to its 4 digital inputs and whose 2 analog
// outputs are wired to its 2 analog inputs (a loopback harness), so what is set can be read.
using System.Globalization;
using System.Text.RegularExpressions;

namespace CommandInterfaceConexIOD
{
    /// <summary>
    /// Answers the controller's ASCII commands: address, two-letter code, then a value or "?".
    /// </summary>
    public class StandInController
    {
        #region Constants

        public const string VERSION = "CONEX-IOD stand-in controller 1.0.0";
        public const double ANALOG_LIMIT = 10.0;
        private const string NO_ERROR = "@ No error";
        private const string ERROR_UNKNOWN = "A Unknown message code";
        private const string ERROR_RANGE = "C Parameter out of range";
        private const string STATE_READY = "32";
        private const string ERROR_FLAGS = "0000";

        #endregion

        #region Members

        private static readonly Regex m_command = new Regex(@"^\s*(\d*)([A-Za-z]{2})(.*?)\s*$");
        private readonly object m_lock = new object();
        private int m_digitalOutputs;
        private readonly double[] m_analogOutputs = new double[2];
        private string m_error = NO_ERROR;
        private string m_analogOutputModes = "11";

        #endregion

        #region Public Methods

        /// <summary>
        /// Runs one command and returns its reply, empty for a command that answers nothing.
        /// </summary>
        public string Execute(string command)
        {
            lock (m_lock)
            {
                Match match = m_command.Match(command ?? string.Empty);
                if (!match.Success)
                {
                    m_error = ERROR_UNKNOWN;
                    return string.Empty;
                }
                string prefix = match.Groups[1].Value + match.Groups[2].Value.ToUpperInvariant();
                string code = match.Groups[2].Value.ToUpperInvariant();
                string argument = match.Groups[3].Value.Trim();
                bool query = argument == string.Empty || argument == "?";

                switch (code)
                {
                    case "VE":
                        return prefix + " " + VERSION;
                    case "TS":
                        return prefix + ERROR_FLAGS + STATE_READY;
                    case "TB":
                        string error = m_error;
                        m_error = NO_ERROR;
                        return prefix + error;
                    case "RS":
                        m_digitalOutputs = 0;
                        m_analogOutputs[0] = m_analogOutputs[1] = 0.0;
                        return string.Empty;
                    case "RB":
                        return prefix + m_digitalOutputs.ToString(CultureInfo.InvariantCulture);
                    case "RA":
                        return prefix + Format(m_analogOutputs[0]) + "," + Format(m_analogOutputs[1]);
                    case "CO":
                        return prefix + m_analogOutputModes;
                    case "SB":
                        if (query)
                        {
                            return prefix + m_digitalOutputs.ToString(CultureInfo.InvariantCulture);
                        }
                        int bits;
                        if (int.TryParse(argument, NumberStyles.Integer, CultureInfo.InvariantCulture, out bits) && bits >= 0 && bits <= 15)
                        {
                            m_digitalOutputs = bits;
                        }
                        else
                        {
                            m_error = ERROR_RANGE;
                        }
                        return string.Empty;
                    case "CA":
                    case "CB":
                        int channel = code == "CA" ? 0 : 1;
                        if (query)
                        {
                            return prefix + Format(m_analogOutputs[channel]);
                        }
                        double volts;
                        if (double.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out volts) && volts >= -ANALOG_LIMIT && volts <= ANALOG_LIMIT)
                        {
                            m_analogOutputs[channel] = volts;
                        }
                        else
                        {
                            m_error = ERROR_RANGE;
                        }
                        return string.Empty;
                    default:
                        m_error = ERROR_UNKNOWN;
                        return string.Empty;
                }
            }
        }

        #endregion

        #region Private Methods

        private static string Format(double value)
        {
            return value.ToString("0.0000", CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
