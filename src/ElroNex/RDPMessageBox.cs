/*
 * Dialog outcome flags that the caller reads after the dialog closes: OK sets m_continueFlag true,
 * Cancel sets it false, and ticking the check box clears m_showAgainFlag. Closing the dialog any
 * other way leaves m_continueFlag unchanged.
 */
using System;
using System.Windows.Forms;

namespace ElroNex
{
    public partial class RDPMessageBox : Form
    {
        public bool m_continueFlag;
        public bool m_showAgainFlag;

        private void button_OK_Click(object sender, EventArgs e)
        {
            m_continueFlag = true;
            this.Close();
        }

        private void button_Cancel_Click(object sender, EventArgs e)
        {
            m_continueFlag = false;
            this.Close();
        }

        // Whether to show this prompt, not selected to display
        private void checkBox_showagain_CheckedChanged(object sender, EventArgs e)
        {
            m_showAgainFlag = !checkBox_showagain.Checked;
        }
    }
}
