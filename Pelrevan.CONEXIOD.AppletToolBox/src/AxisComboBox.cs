/*
 * Lists the axes of an axis device in a drop-down and reports the chosen one as an axis number
 * from 1. initializeInterface stores the device and then fills or empties the list. Fill queries
 * each axis and selects the first entry. Each selection change updates a cached index and raises
 * SelectedAxisChanged. The device must be set before Fill is called.
 */
using System;
using System.Windows.Forms;
using Pelrevan.CONEXIOD.AppletFormInterface;
using Pelrevan.CONEXIOD.CommonApplet.AppletToolBox;

namespace Pelrevan.CONEXIOD.AppletToolBox
{
    public class AxisComboBox : ComboBox
    {
        #region members

        IAxisDeviceInterface m_device;

        #endregion

        #region constructors

        public AxisComboBox()
        {
        }

        #endregion

        #region event and delegates management

        event EventHandler m_selectedAxisChanged;
        public event EventHandler SelectedAxisChanged
        {
            add { m_selectedAxisChanged += value; }
            remove { m_selectedAxisChanged -= value; }
        }

        #endregion

        #region public methods

        public void initializeInterface(IAxisDeviceInterface dev, bool fill)
        {
            this.m_device = dev;
            if (fill)
                Fill();
            else
                Reseted();
        }

        #endregion

        #region other methods

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);

            // Cached so SelectedAxis can return SelectedIndex + 1; for example, index 2 gives axis
            // 3.
            currentIndex = this.SelectedIndex;

            if (m_selectedAxisChanged != null)
                m_selectedAxisChanged(this, e);
        }

        private void Insert(int index, string desc)
        {
            Items.Insert(index, desc);
        }

        private void Reseted()
        {
            Items.Clear();
        }

        public void Fill()
        {
            string partNumber, firmwareVersion, errorMessage;

            Reseted();

            // Axes 1 to 3 are queried, and list index i holds axis i + 1.
            int nb = 3;
            for (int i = 0; i < nb; ++i)
            {
                // A return of 0 means success. Axis 1 answering part "AB" and version "2" shows
                // "1: AB 2"; a failure shows "1: " followed by the error message.
                if (m_device.GetAxisInformations(i + 1, out partNumber, out firmwareVersion, out errorMessage) == 0)
                    Insert(i, string.Format("{0}: {1} {2}", i + 1, partNumber, firmwareVersion));
                else
                    Insert(i, string.Format("{0}: {1}", i + 1, errorMessage));
            }

            // Selecting the first entry raises SelectedAxisChanged, so listeners see axis 1 after
            // each fill.
            this.SelectedIndex = 0;
        }

        #endregion

        #region members

        /// <summary>
        /// Stays -1 until a selection is made, so SelectedAxis reads 0 before then.
        /// </summary>
        int currentIndex = -1;

        #endregion

        #region properties

        public int SelectedAxis
        {
            get { return currentIndex + 1; }
        }

        #endregion
    }
}
