using System;
using System.Windows.Forms;
using RenvaTix;

namespace ElroNex
{
    /// <summary>
    /// Modal sector chooser for FormOperation. OK hands the checked sector indexes to the owner's
    /// erase, upload or write-protection list; nothing checked hands over null.
    /// </summary>
    public partial class FormFlashMapping : Form
    {
        public enum FormType { ERASE, UPLOAD, WRITEPROTECTION }

        private FormType m_Type;
        /// <summary>
        /// SLIB pages as FormOperation read them (raw page numbers, the numbering of the sector
        /// indexes); status 1 means SLIB is on. The whole range from start to end page is locked,
        /// so the start data page is not kept.
        /// </summary>
        private int m_SlibStartPage;
        private int m_SlibEndPage;
        private int m_SlibStatus;

        public FormFlashMapping(CBootLoader obBootLoader, FormType type, int iSlibStartPage, int iSlibStartDataPage, int iSlibEndPage, int iSlibStatus)
        {
            this.InitializeComponent();

            this.m_Type = type;
            this.m_SlibStartPage = iSlibStartPage;
            this.m_SlibEndPage = iSlibEndPage;
            this.m_SlibStatus = iSlibStatus;

            switch (type)
            {
                case FormType.ERASE:
                    this.Text = CInfoStringName.GetInfoString(CInfoStringName.Info_Operation_Erase);
                    break;
                case FormType.UPLOAD:
                    this.Text = CInfoStringName.GetInfoString(CInfoStringName.Info_Operation_Upload);
                    break;
                case FormType.WRITEPROTECTION:
                    this.Text = CInfoStringName.GetInfoString(CInfoStringName.Info_Operation_WRP_E);
                    break;
            }

            this.mapingListFlash.AddItems(obBootLoader);
        }

        /// <summary>
        /// Pages of an enabled SLIB cannot be erased: OK is refused while one of them is checked.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            int[] aSectorIndexs = this.mapingListFlash.getCheckedIndex();
            FormOperation obOwner = this.Owner as FormOperation;

            if (this.m_Type == FormType.ERASE && this.m_SlibStatus == 1 && aSectorIndexs != null)
            {
                foreach (int i in aSectorIndexs)
                {
                    if (i >= this.m_SlibStartPage && i <= this.m_SlibEndPage)
                    {
                        MessageBox.Show(CInfoStringName.GetInfoString(CInfoStringName.Info_Slib_OperatePage_InSlib), CInfoStringName.GetInfoString(CInfoStringName.Messagebox_Error_Info), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
            }

            if (obOwner != null)
            {
                switch (this.m_Type)
                {
                    case FormType.ERASE:
                        obOwner.m_AEraseSectorIndexs = aSectorIndexs;
                        break;
                    case FormType.UPLOAD:
                        obOwner.m_AUploadSectorIndexs = aSectorIndexs;
                        break;
                    case FormType.WRITEPROTECTION:
                        obOwner.m_AWRPSectorIndexs = aSectorIndexs;
                        break;
                }
            }

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
    }
}
