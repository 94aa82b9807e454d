using System;
using System.Windows.Forms;
using RenvaTix;

namespace ElroNex
{
    /// <summary>
    /// Asks for the start address of a BIN file, which carries none, as hex text. OK closes the
    /// dialog only for a non-empty hex value; GetAddr then returns the text.
    /// </summary>
    public partial class BinFileAddressForm : Form
    {
        private CBootLoader m_obBootLoader;

        public BinFileAddressForm(CBootLoader obBootLoader)
        {
            InitializeComponent();
            m_obBootLoader = obBootLoader;
        }

        public string GetAddr()
        {
            return textBoxAddr.Text;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (textBoxAddr.Text == string.Empty)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Isnot_Empty_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            try
            {
                ShareParameter.StringToUInt32(textBoxAddr.Text, 16);
            }
            catch
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Input_HEX_Error_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
