// Stand-in for the controller's command library, which can't be had here. The typed calls build
// the controller's ASCII commands and parse its replies for real; behind OpenInstrument stands
// StandInController, an in-memory controller, since the device itself is not rebuilt.
using System;
using System.Globalization;
using Diagnostics.Logging.Applet;

namespace CommandInterfaceConexIOD
{
    /// <summary>
    /// Command interface of the I/O controller. Results are 0 on success, else non-zero with an
    /// error text.
    /// </summary>
    public class ConexIOD
    {
        #region Members

        private readonly Log m_log;
        private StandInController m_controller;

        #endregion

        #region Constructor

        public ConexIOD(Log log)
        {
            m_log = log;
        }

        #endregion

        #region Connection

        public int OpenInstrument(string instrumentKey)
        {
            if (string.IsNullOrEmpty(instrumentKey))
            {
                return -1;
            }
            m_controller = new StandInController();
            return 0;
        }

        public int CloseInstrument()
        {
            m_controller = null;
            return 0;
        }

        /// <summary>
        /// Sends one raw command; the reply is empty for a command that answers nothing.
        /// </summary>
        public int WriteToInstrument(string command, ref string response)
        {
            StandInController controller = m_controller;
            if (controller == null)
            {
                response = "Instrument not opened";
                return -1;
            }
            response = controller.Execute(command);
            return 0;
        }

        #endregion

        #region Typed commands

        public int RS(int address, out string errString)
        {
            return Set(address, "RS", string.Empty, out errString);
        }

        public int RB(int address, out int value, out string errString)
        {
            return QueryInt(address, "RB", out value, out errString);
        }

        public int SB_Set(int address, int value, out string errString)
        {
            return Set(address, "SB", value.ToString(CultureInfo.InvariantCulture), out errString);
        }

        public int SB_Get(int address, out int value, out string errString)
        {
            return QueryInt(address, "SB", out value, out errString);
        }

        public int RA(int address, out double value1, out double value2, out string errString)
        {
            string reply;
            value1 = value2 = 0.0;
            int result = Query(address, "RA", string.Empty, out reply, out errString);
            if (result == 0)
            {
                string[] parts = reply.Split(',');
                if (parts.Length != 2 || !TryParse(parts[0], out value1) || !TryParse(parts[1], out value2))
                {
                    return Unparsed(reply, out errString);
                }
            }
            return result;
        }

        public int CA_Set(int address, double value, out string errString)
        {
            return Set(address, "CA", value.ToString(CultureInfo.InvariantCulture), out errString);
        }

        public int CA_Get(int address, out double value, out string errString)
        {
            return QueryDouble(address, "CA", out value, out errString);
        }

        public int CB_Set(int address, double value, out string errString)
        {
            return Set(address, "CB", value.ToString(CultureInfo.InvariantCulture), out errString);
        }

        public int CB_Get(int address, out double value, out string errString)
        {
            return QueryDouble(address, "CB", out value, out errString);
        }

        public int CO_Get(int address, out int value, out string errString)
        {
            return QueryInt(address, "CO", out value, out errString);
        }

        /// <summary>
        /// Last command error, e.g. "@ No error" or "C Parameter out of range".
        /// </summary>
        public int TB(int address, string parameter, out string controllerError, out string errString)
        {
            return Query(address, "TB", parameter, out controllerError, out errString);
        }

        /// <summary>
        /// Error flags and state; the state is the reply's last two hex digits.
        /// </summary>
        public int TS(int address, out string controllerError, out string controllerState, out string errString)
        {
            string reply;
            controllerError = controllerState = string.Empty;
            int result = Query(address, "TS", string.Empty, out reply, out errString);
            if (result == 0)
            {
                if (reply.Length < 2)
                {
                    return Unparsed(reply, out errString);
                }
                controllerError = reply.Substring(0, reply.Length - 2);
                controllerState = reply.Substring(reply.Length - 2);
            }
            return result;
        }

        public int VE(int address, out string version, out string errString)
        {
            return Query(address, "VE", string.Empty, out version, out errString);
        }

        #endregion

        #region Private Methods

        private int Set(int address, string code, string value, out string errString)
        {
            string reply = string.Empty;
            errString = string.Empty;
            int result = WriteToInstrument(address + code + value, ref reply);
            if (result != 0)
            {
                errString = reply;
            }
            return result;
        }

        /// <summary>
        /// Sends "address code parameter ?" and returns the reply after its "address code" echo.
        /// </summary>
        private int Query(int address, string code, string parameter, out string value, out string errString)
        {
            string prefix = address + code;
            string reply = string.Empty;
            value = string.Empty;
            errString = string.Empty;
            int result = WriteToInstrument(prefix + parameter + "?", ref reply);
            if (result != 0)
            {
                errString = reply;
                return result;
            }
            if (!reply.StartsWith(prefix, StringComparison.Ordinal))
            {
                return Unparsed(reply, out errString);
            }
            value = reply.Substring(prefix.Length).Trim();
            return 0;
        }

        private int QueryInt(int address, string code, out int value, out string errString)
        {
            string reply;
            value = 0;
            int result = Query(address, code, string.Empty, out reply, out errString);
            if (result == 0 && !int.TryParse(reply, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                return Unparsed(reply, out errString);
            }
            return result;
        }

        private int QueryDouble(int address, string code, out double value, out string errString)
        {
            string reply;
            value = 0.0;
            int result = Query(address, code, string.Empty, out reply, out errString);
            if (result == 0 && !TryParse(reply, out value))
            {
                return Unparsed(reply, out errString);
            }
            return result;
        }

        private static bool TryParse(string text, out double value)
        {
            return double.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        private int Unparsed(string reply, out string errString)
        {
            errString = "Unexpected reply: " + reply;
            if (m_log != null)
            {
                m_log.Error("ConexIOD", errString);
            }
            return -2;
        }

        #endregion
    }
}
