/*
 * An empty form with a fixed border, no maximize box and system control colors. Its remaining
 * appearance is applied from its resources by ApplyResources, and it adds no controls or handlers.
 */
using System.Windows.Forms;

namespace ElroNex
{
    //单片机资源Form
    public class MainResource : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;

        public MainResource()
        {
            InitializeComponent();
        }

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainResource));
            this.SuspendLayout();
            //
            // MainResource
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ForeColor = System.Drawing.SystemColors.ControlText;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "MainResource";
            this.ResumeLayout(false);
        }


        #endregion
    }
}
