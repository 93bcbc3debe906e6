namespace Pelrevan.CONEXIOD
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    /// <summary>
    /// The launcher's part: creates the applet, starts it with the command line's Name=Value
    /// pairs (e.g. InstrumentKey=COM1 Caption=IOD) and runs it.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();

            List<string> parameterNames = new List<string>();
            List<string> parameterValues = new List<string>();
            foreach (string arg in args)
            {
                int separator = arg.IndexOf('=');
                if (separator > 0)
                {
                    parameterNames.Add(arg.Substring(0, separator));
                    parameterValues.Add(arg.Substring(separator + 1));
                }
            }

            CONEXIODApplet applet = new CONEXIODApplet();
            applet.StartApplet(parameterNames.ToArray(), parameterValues.ToArray());
            Application.Run(applet);
        }
    }
}
