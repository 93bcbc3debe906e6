// Stand-in for the logging library's single-file mechanism (see LogManager.cs).
using System.IO;

namespace Diagnostics.Logging.Applet
{
    /// <summary>
    /// Appends every line to one file, creating its folder first.
    /// </summary>
    public class SingleFileLoggingMethod
    {
        private static readonly object m_lock = new object();

        public virtual void Write(string fileName, string line)
        {
            // The applet joins Windows-style paths; on this system they become native ones.
            fileName = fileName.Replace('\\', Path.DirectorySeparatorChar);
            lock (m_lock)
            {
                string folder = Path.GetDirectoryName(Path.GetFullPath(fileName));
                Directory.CreateDirectory(folder);
                File.AppendAllText(fileName, line + System.Environment.NewLine);
            }
        }
    }
}
