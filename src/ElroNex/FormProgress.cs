using System;
using System.Windows.Forms;
using RenvaTix;

namespace ElroNex
{
    public partial class FormProgress : Form
    {
        private FormMain m_obMainForm;
        private CCom m_obCCom;

        public FormProgress(FormMain obMainForm, CCom obCCom)
        {
            m_obMainForm = obMainForm;
            m_obCCom = obCCom;
        }
    }
}
