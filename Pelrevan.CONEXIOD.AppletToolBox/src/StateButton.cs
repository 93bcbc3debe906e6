/*
 * Button whose caption and enabled state are set together in one call.
 */
namespace Pelrevan.CONEXIOD.AppletToolBox
{
    public class StateButton : System.Windows.Forms.Button
    {
        public void SetState(string text, bool enabled)
        {
            Text = text;
            Enabled = enabled;
        }
    }
}
