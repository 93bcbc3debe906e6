// Stand-in for the logging library's Log (see LogManager.cs).
using System;
using System.Collections.Generic;
using System.IO;

namespace Diagnostics.Logging.Applet
{
    /// <summary>
    /// Writes one line a message, with its time, level, source and text, through the logging
    /// mechanism named by the base property "loggingMechanism".
    /// </summary>
    public class Log
    {
        #region Constants

        /// <summary>
        /// Levels as the int of the config's level enum: 0 writes nothing, 1 errors, 2 also infos.
        /// </summary>
        public const int LEVEL_ERROR = 1;
        public const int LEVEL_INFO = 2;

        #endregion

        #region Members

        private readonly LogManager m_manager;
        private readonly string m_name;
        private readonly Dictionary<string, string> m_properties = new Dictionary<string, string>();

        #endregion

        #region Constructor

        internal Log(LogManager manager, string name)
        {
            m_manager = manager;
            m_name = name;
        }

        #endregion

        #region Public Methods

        public void Error(string source, string message)
        {
            Write(LEVEL_ERROR, "ERROR", source, message);
        }

        public void Info(string source, string message)
        {
            Write(LEVEL_INFO, "INFO", source, message);
        }

        /// <summary>
        /// The file this log writes: logFilePath + applicationName_instanceName.logFileExtension.
        /// </summary>
        public string FileName
        {
            get
            {
                string name = GetProperty("applicationName", m_name);
                string instance = GetProperty("instanceName", string.Empty);
                if (instance != string.Empty)
                {
                    name += "_" + instance;
                }
                return GetProperty("logFilePath", string.Empty) + name + "." + GetProperty("logFileExtension", "log");
            }
        }

        #endregion

        #region Private Methods

        internal void SetProperty(string name, string value)
        {
            lock (m_properties)
            {
                m_properties[name] = value;
            }
        }

        private string GetProperty(string name, string fallback)
        {
            lock (m_properties)
            {
                string value;
                return m_properties.TryGetValue(name, out value) ? value : m_manager.GetBaseProperty(name, fallback);
            }
        }

        private void Write(int level, string levelName, string source, string message)
        {
            int loggingLevel;
            if (!int.TryParse(GetProperty("loggingLevel", LEVEL_INFO.ToString()), out loggingLevel) || loggingLevel < level)
            {
                return;
            }

            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1} [{2}] {3}", DateTime.Now, levelName, source, message);
            string mechanism = GetProperty("loggingMechanism", typeof(SingleFileLoggingMethod).FullName);
            Type type = typeof(Log).Assembly.GetType(mechanism, false) ?? typeof(SingleFileLoggingMethod);
            ((SingleFileLoggingMethod)Activator.CreateInstance(type)).Write(FileName, line);
        }

        #endregion
    }
}
