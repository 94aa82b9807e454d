using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RenvaTix;

namespace ElroNex
{
    /// <summary>
    /// Asks for the name under which an auto-detected SPIM flash type is saved. OK closes the
    /// dialog only for a non-empty name that is not among the names given by SetTempNameList.
    /// </summary>
    public partial class FormAutoDetectName : Form
    {
        private List<string> m_lsTempName = new List<string>();

        public FormAutoDetectName()
        {
            InitializeComponent();
        }

        public void SetTempNameList(List<string> names)
        {
            m_lsTempName = names;
        }

        public string GetName()
        {
            return textBoxName.Text;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (textBoxName.Text == string.Empty)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Isnot_Empty_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (m_lsTempName.Contains(textBoxName.Text))
            {
                MessageBox.Show(CInfoStringName.GetInfoString("SPIMName_Same_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
