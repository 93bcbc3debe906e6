/*
 * Each test builds one harness: the constructor deletes the config file, passes an instrument key
 * and a fixed caption to StartApplet as matching name and value arrays, shows the form and pumps
 * 200 ms of messages. Get finds a control of the form by type and name, and Pump lets timers and
 * queued UI work run on the test thread between steps.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace Pelrevan.CONEXIOD.Tests
{
    /// <summary>
    /// Starts the applet as the launcher does, from a fresh copy of the config template, and
    /// closes it at the end.
    /// </summary>
    internal sealed class AppletHarness : IDisposable
    {
        /// <summary>
        /// With the assembly at X/bin/applet.dll this is X, the parent of the assembly's folder.
        /// </summary>
        public static readonly string BaseFolder = Directory.GetParent(Path.GetDirectoryName(typeof(CONEXIODApplet).Assembly.Location)).FullName;
        public static readonly string ConfigFile = Path.Combine(BaseFolder, "Config", "Pelrevan.CONEXIOD.Configuration_Pelrevan CONEX-IOD.xml");

        public readonly CONEXIODApplet Form;

        public AppletHarness(string instrumentKey)
        {
            File.Delete(ConfigFile);
            Form = new CONEXIODApplet();
            Form.StartApplet(new[] { "InstrumentKey", "Caption" }, new[] { instrumentKey, "Test applet" });
            Form.Show();
            Pump(200);
        }

        public MainControl Main
        {
            get { return Get<MainControl>("m_Main"); }
        }

        public T Get<T>(string name = null) where T : Control
        {
            return ToolBoxTests.Find<T>(Form, name);
        }

        public static void Pump(int milliseconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        public void Dispose()
        {
            Form.Close();
            Form.Dispose();
        }
    }
}
