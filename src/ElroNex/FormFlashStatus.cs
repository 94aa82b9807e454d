using System;
using System.Windows.Forms;
using RenvaTix;

namespace ElroNex
{
    /// <summary>
    /// Wizard page between the connection and the device info: shows whether the flash is read
    /// protected and removes the protection on request. Next goes on only with a readable flash.
    /// </summary>
    public partial class FormFlashStatus : Form
    {
        private FormMain m_obMainForm;
        private CCom m_obCCom;

        public FormFlashStatus(FormMain obMainForm, CCom obCCom)
        {
            this.InitializeComponent();

            this.m_obMainForm = obMainForm;
            this.m_obCCom = obCCom;
            this.buttonUnProtect.Text = CInfoStringName.GetInfoString(CInfoStringName.Info_Operation_RDP_D);

            this.Init();
        }

        /// <summary>
        /// Shows the read protection status. The remove button is open only while the flash is
        /// read protected.
        /// </summary>
        private void Init()
        {
            bool bProtectEnable = false;
            this.buttonUnProtect.Enabled = false;
            if (this.m_obCCom.m_ObBootLoader.GetReadOutProtectiosStatus(out bProtectEnable) != (int)CResult.Result.RESULT_OK)
            {
                this.labelStatus.Text = CInfoStringName.GetInfoString(CInfoStringName.Info_FlashStatus_RDP_Error);
            }
            else if (bProtectEnable)
            {
                this.labelStatus.Text = CInfoStringName.GetInfoString(CInfoStringName.Info_FlashStatus_RDP_Warning);
                this.buttonUnProtect.Enabled = true;
            }
            else
            {
                this.labelStatus.Text = CInfoStringName.GetInfoString(CInfoStringName.Info_FlashStatus_RDP_Readable);
            }
        }

        /// <summary>
        /// Removing the protection erases the whole flash, so the user confirms first. The call
        /// reconnects to the chip itself, and the status is then read again.
        /// </summary>
        private void buttonUnProtect_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(CInfoStringName.GetInfoString(CInfoStringName.Info_FlashStatus_RDP_Warning), CInfoStringName.GetInfoString(CInfoStringName.Messagebox_Confirm_Info), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                return;
            }

            this.Cursor = Cursors.WaitCursor;
            int result = this.m_obCCom.m_ObBootLoader.ReadoutUnProtectNoThread();
            this.Cursor = Cursors.Default;

            this.Init();
            if (result == (int)CResult.Result.RESULT_OK)
            {
                this.labelStatus.Text += "\r\n" + CInfoStringName.GetInfoString(CInfoStringName.Info_FlashStatus_RDUP_Success);
            }
            else
            {
                this.labelStatus.Text += "\r\n" + CInfoStringName.GetInfoString(CInfoStringName.Info_FlashStatus_RDUP_Fail);
            }
        }

        private void buttonBack_Click(object sender, EventArgs e)
        {
            if (!(this.m_obMainForm == null))
            {
                this.m_obMainForm.SetChildForm(FormMain.ChildFormType.CONNECTION);
            }
        }

        /// <summary>
        /// Goes on only with a readable flash. The device is identified again from the chip, so
        /// the next pages see the chip as it is now.
        /// </summary>
        private void buttonNext_Click(object sender, EventArgs e)
        {
            CBootLoader obBootLoader = this.m_obCCom.m_ObBootLoader;
            bool bProtectEnable = false;
            if (obBootLoader.GetReadOutProtectiosStatus(out bProtectEnable) != (int)CResult.Result.RESULT_OK)
            {
                this.labelStatus.Text = CInfoStringName.GetInfoString(CInfoStringName.Info_FlashStatus_RDP_Error);
                return;
            }
            if (bProtectEnable)
            {
                MessageBox.Show(CInfoStringName.GetInfoString(CInfoStringName.Info_FlashStatus_RDP_Warning2), CInfoStringName.GetInfoString(CInfoStringName.Messagebox_Warning_Info), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            int result = obBootLoader.InitDevice();
            if (result != (int)CResult.Result.RESULT_OK)
            {
                this.labelStatus.Text = CInfoStringName.GetInfoString(CResult.GetInfoStringName(result));
                return;
            }

            if (!(this.m_obMainForm == null))
            {
                this.m_obMainForm.SetChildForm(FormMain.ChildFormType.DEVICEINFO);
            }
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            if (!(this.m_obMainForm == null))
            {
                this.m_obMainForm.CloseForm();
            }
        }
    }
}
