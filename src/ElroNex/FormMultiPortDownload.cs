using System.Windows.Forms;

namespace ElroNex
{
    /// <summary>
    /// Child page for ChildFormType.MULTIPORTDOWNLOAD. No page asks for it, so it holds only what
    /// FormMain's SetChildForm needs to create it.
    /// </summary>
    public class FormMultiPortDownload : Form
    {
        private FormMain m_obMainForm;

        public FormMultiPortDownload(FormMain obMainForm)
        {
            InitializeComponent();
            m_obMainForm = obMainForm;
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FormMultiPortDownload
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(640, 574);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FormMultiPortDownload";
            this.Text = "Multi-port Download";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
