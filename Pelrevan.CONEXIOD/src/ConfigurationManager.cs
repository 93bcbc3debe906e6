namespace Pelrevan.CONEXIOD
{
    using System.IO;
    using System.Xml.Serialization;

    /// <summary>
    /// Reads the applet's XML configuration file into Config.
    /// </summary>
    public class ConfigurationManager
    {
        #region Variables
        private static ConfigurationManager m_instance;
        private static readonly object m_instanceLock = new object();
        private Configuration m_config;
        #endregion

        #region Properties
        /// <summary>
        /// The configuration last loaded, null until loadConfiguration is called.
        /// </summary>
        public Configuration Config
        {
            get { return m_config; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Gets the one configuration manager.
        /// </summary>
        public static ConfigurationManager GetInstance()
        {
            lock (m_instanceLock)
            {
                if (m_instance == null)
                {
                    m_instance = new ConfigurationManager();
                }
                return m_instance;
            }
        }

        /// <summary>
        /// Reads the XML file into Config.
        /// </summary>
        /// <param name="path">Configuration file path</param>
        public void loadConfiguration(string path)
        {
            using (FileStream stream = File.OpenRead(path))
            {
                m_config = (Configuration)new XmlSerializer(typeof(Configuration)).Deserialize(stream);
            }
        }
        #endregion
    }

    #region Configuration classes
    /// <summary>
    /// Root of the configuration file.
    /// </summary>
    [XmlRoot("Configuration")]
    public class Configuration
    {
        public InstrumentInformation InstrumentInformation { get; set; }
        public Charts Charts { get; set; }
        public LoggingConfiguration LoggingConfiguration { get; set; }
        public Models Models { get; set; }
        public DiagnosticsConfiguration Diagnostics { get; set; }
    }

    public class InstrumentInformation
    {
        /// <summary>
        /// Pause between two polls, in ms.
        /// </summary>
        public int PollingFrequency { get; set; }
    }

    public class Charts
    {
        public ChartsConfiguration Configuration { get; set; }
        public ChartRange AnalogInputs { get; set; }
        public ChartRange AnalogOutputs { get; set; }
    }

    public class ChartsConfiguration
    {
        /// <summary>
        /// Number of samples each chart keeps.
        /// </summary>
        public int BufferDepth { get; set; }
    }

    public class ChartRange
    {
        public double YMin { get; set; }
        public double YMax { get; set; }
    }

    /// <summary>
    /// Logging levels; the int of each is the log's loggingLevel.
    /// </summary>
    public enum LoggingLevel
    {
        Off = 0,
        Error = 1,
        Info = 2
    }

    public class LoggingConfiguration
    {
        /// <summary>
        /// Log folder under the base folder, e.g. "\Logs".
        /// </summary>
        public string LogPath { get; set; }
        public LoggingLevel Level { get; set; }
    }

    public class Models
    {
        public InstrumentInfo InstrumentInfo { get; set; }
    }

    public class InstrumentInfo
    {
        public string InstrumentType { get; set; }
    }

    public class DiagnosticsConfiguration
    {
        /// <summary>
        /// Pause between two lines of a command file, in ms.
        /// </summary>
        public int Delay { get; set; }
    }
    #endregion
}
