using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ElroNex;
using Xunit;
using static Tests.UiTestHelper;

namespace Tests
{
    /// <summary>
    /// The main window as Program.Main starts it, against the keyboard stand-in.
    /// </summary>
    public class MainFormTests
    {
        [Fact]
        public void FormMain_ConnectsTheKeyboardAndShowsItsModel()
        {
            // The board out of DFU mode, so the keyboard is on HID.
            BoardTestHelper.Reset();
            SysPara.connectFlag = false;
            SysPara.SoftwareVer = "";
            // Keeps the keyboard on HID after the device info has been read.
            SysPara.AutoDFUModeSwitch = false;
            string errMsg = string.Empty;
            Assert.True(SysPara.LoadSystemConfigFile(ref errMsg), errMsg);

            FormMain form = new FormMain();
            ToolStripItem model = form.Controls.OfType<StatusStrip>().Single().Items["tsslDeviceInfo"];
            try
            {
                // Shown starts the heartbeat thread, which finds and opens the keyboard, and the
                // send thread, which reads model, hardware and software version.
                form.Show();
                Pump(() => SysPara.SoftwareVer != "", 10000);

                Assert.True(SysPara.connectFlag);
                Assert.Equal("机型:KB66", model.Text);
            }
            finally
            {
                Stop(form);
                SysPara.AutoDFUModeSwitch = true;
            }
        }
    }
}
