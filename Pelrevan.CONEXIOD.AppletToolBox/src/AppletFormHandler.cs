/*
 * Delegate signatures for the events a device interface raises toward the form: most carry the new
 * values of one group of inputs or outputs as an array, the others an error text with a state, a
 * stopped flag, a tooltip text or nothing.
 */
namespace Pelrevan.CONEXIOD.AppletFormHandler
{
    #region Delegates

    public delegate void ChangedStateHandler(string error, int state);

    public delegate void ChangedDigitalInputsHandler(bool[] digitalInputs);

    public delegate void ChangedDigitalOutputsHandler(bool[] digitalOutputs);

    public delegate void ChangedAnalogInputsHandler(double[] analogInputs);

    public delegate void ChangedAnalogOutputsHandler(double[] analogOutputs);

    public delegate void ChangedAnalogOutputModeHandler(int[] analogOutputMode);

    /// <summary>
    /// isStopped is true when the communication with the device is stopped.
    /// </summary>
    public delegate void ChangedConnectionHandler(bool isStopped);

    public delegate void VoidHandler();

    public delegate void ToolTipHandler(string text);

    #endregion
}
