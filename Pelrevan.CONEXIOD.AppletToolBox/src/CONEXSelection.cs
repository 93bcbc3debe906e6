/*
 * Small dialog that lets the user pick one device from a list of strings. Call initialise before
 * showing it. Choosing an entry stores its text up to the first colon in m_strCOMPortName, and OK
 * closes the dialog with DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Pelrevan.CONEXIOD.AppletToolBox
{
    public partial class CONEXSelection : Form
    {

        #region Public CONEXSelection Variables

        public string[] m_strCOMPortNameArray;
        public string m_strCOMPortName;

        #endregion

        #region CONEXSelection Constructor

        public CONEXSelection()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Items are appended without clearing the list, so a second call adds to the existing
        /// entries.
        /// </summary>
        public void initialise(string[] strArray, string strMessage)
        {
            m_strCOMPortNameArray = strArray;
            labelMessage.Text = strMessage;

            if (m_strCOMPortNameArray != null)
            {
                // The loop stops at the first null entry, so entries after a null are never
                // listed; empty strings are skipped but do not stop it.
                for (int i = 0; (i < m_strCOMPortNameArray.GetLength(0)) && (m_strCOMPortNameArray[i] != null); i++)
                {
                    if ((m_strCOMPortNameArray[i] != null) && (m_strCOMPortNameArray[i].Length > 0))
                    {
                        comboBoxDevices.Items.Add(m_strCOMPortNameArray[i]);
                    }
                }

                if (comboBoxDevices.Items.Count > 0)
                {
                    // Setting the index raises SelectedIndexChanged, so m_strCOMPortName is filled
                    // before the user touches the list.
                    comboBoxDevices.SelectedIndex = 0;
                }
            }
        }

        #endregion

        private void comboBoxDevices_SelectedIndexChanged(object sender, EventArgs e)
        {
            int index = comboBoxDevices.SelectedIndex;
            Object obj = comboBoxDevices.Items[index];
            m_strCOMPortName = obj.ToString();

            if (m_strCOMPortName.Length > 0)
            {
                int nIndex = m_strCOMPortName.IndexOf(":");
                // For "COM3:X" the colon is at index 4 and "COM3" is kept. A colon at index 0 or
                // no colon keeps the whole text.
                if (nIndex > 0)
                {
                    m_strCOMPortName = m_strCOMPortName.Remove(nIndex);
                }
            }
        }
    }
}
