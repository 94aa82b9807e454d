using System;
using System.Windows.Forms;
using RenvaTix;

namespace ElroNex
{
    public partial class FormFlashMapping : Form
    {
        public enum FormType { ERASE, UPLOAD, WRITEPROTECTION }

        public FormFlashMapping(CBootLoader obBootLoader, FormType type, int iSlibStartPage, int iSlibStartDataPage, int iSlibEndPage, int iSlibStatus)
        {
        }
    }
}
