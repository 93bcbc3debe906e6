// Stand-in for the logging library the applet was written against, which can't be had here.
// It does the real work: the base properties decide one log file, each message becomes one line.
using System;
using System.Collections.Generic;

namespace Diagnostics.Logging.Applet
{
    /// <summary>
    /// Holds the base properties every log reads, and one Log per name.
    /// </summary>
    public class LogManager
    {
        #region Members

        private static readonly LogManager m_instance = new LogManager();
        private readonly Dictionary<string, string> m_baseProperties = new Dictionary<string, string>();
        private readonly Dictionary<string, Log> m_logs = new Dictionary<string, Log>();

        #endregion

        #region Properties

        public static LogManager Instance
        {
            get { return m_instance; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sets a property that every log reads when it writes, e.g. logFilePath or applicationName.
        /// </summary>
        public void SetBaseProperty(string name, string value)
        {
            lock (m_baseProperties)
            {
                m_baseProperties[name] = value;
            }
        }

        /// <summary>
        /// Sets a property of one log only, e.g. its loggingLevel.
        /// </summary>
        public void SetBaseProperty(Log log, string name, string value)
        {
            log.SetProperty(name, value);
        }

        public Log GetLog(string name)
        {
            lock (m_logs)
            {
                Log log;
                if (!m_logs.TryGetValue(name, out log))
                {
                    log = new Log(this, name);
                    m_logs[name] = log;
                }
                return log;
            }
        }

        /// <summary>
        /// A log's own property first, else the base property, else the fallback.
        /// </summary>
        internal string GetBaseProperty(string name, string fallback)
        {
            lock (m_baseProperties)
            {
                string value;
                return m_baseProperties.TryGetValue(name, out value) ? value : fallback;
            }
        }

        #endregion
    }
}
