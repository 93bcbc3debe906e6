// Stand-in for the XML editing grid of the Setup tab, a library that can't be had here.
// It shows the file's values one row each and writes the edited values back into that file.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace XmlViewer
{
    /// <summary>
    /// One row a value of the XML file: its element path and its editable text.
    /// </summary>
    public class XmlGrid : UserControl
    {
        #region Members

        private readonly string m_xmlPath;
        private readonly XDocument m_document;
        private readonly List<XElement> m_values;
        private readonly DataGridView m_grid;

        #endregion

        #region Constructor

        public XmlGrid(string xmlPath)
        {
            m_xmlPath = xmlPath;
            m_document = XDocument.Load(xmlPath);
            // Only elements without child elements hold values.
            m_values = m_document.Root.Descendants().Where(e => !e.HasElements).ToList();

            m_grid = new DataGridView();
            m_grid.Dock = DockStyle.Fill;
            m_grid.AllowUserToAddRows = false;
            m_grid.AllowUserToDeleteRows = false;
            m_grid.RowHeadersVisible = false;
            m_grid.Columns.Add("Name", "Name");
            m_grid.Columns.Add("Value", "Value");
            m_grid.Columns[0].ReadOnly = true;
            m_grid.Columns[0].Width = 220;
            m_grid.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            foreach (XElement value in m_values)
            {
                string name = string.Join("/", value.AncestorsAndSelf().Reverse().Skip(1).Select(e => e.Name.LocalName));
                m_grid.Rows.Add(name, value.Value);
            }
            Controls.Add(m_grid);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Writes the grid's values back into the file it was made from.
        /// </summary>
        public void BtnSave_Click()
        {
            m_grid.EndEdit();
            for (int i = 0; i < m_values.Count; i++)
            {
                m_values[i].Value = System.Convert.ToString(m_grid.Rows[i].Cells[1].Value) ?? string.Empty;
            }
            m_document.Save(m_xmlPath);
        }

        #endregion
    }
}
