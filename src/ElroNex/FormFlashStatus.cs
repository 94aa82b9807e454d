using System;
using System.Windows.Forms;
using RenvaTix;

namespace ElroNex
{
    public partial class FormFlashStatus : Form
    {
        private FormMain m_obMainForm;
        private CCom m_obCCom;

        public FormFlashStatus(FormMain obMainForm, CCom obCCom)
        {
            m_obMainForm = obMainForm;
            m_obCCom = obCCom;
        }
    }
}
