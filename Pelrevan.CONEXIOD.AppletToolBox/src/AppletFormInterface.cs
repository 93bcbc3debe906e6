using Diagnostics.Logging.Applet;

namespace Pelrevan.CONEXIOD.AppletFormInterface
{
    #region Interfaces

    /// <summary>
    /// What a device interface needs from the applet form: its log and the source name to log under.
    /// </summary>
    public interface IAppletBaseForm
    {
        Log ConexLog { get; }

        string LogSource { get; }
    }

    /// <summary>
    /// The form's status list box and status bar.
    /// </summary>
    public interface IStatusContainer
    {
        string StatusBarText { set; }

        void InsertTextInStatusListBox(string msgString);
    }

    /// <summary>
    /// A device that describes each of its axes; returns 0 on success, else fills errorMessage.
    /// </summary>
    public interface IAxisDeviceInterface
    {
        int GetAxisInformations(int axis, out string partNumber, out string firmwareVersion, out string errorMessage);
    }

    #endregion
}
