using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ElroNex;
using RenvaTix;
using Xunit;
using static Tests.UiTestHelper;

namespace Tests
{
    /// <summary>
    /// The main window and its connection page as Program.Main starts them, against the keyboard
    /// and the board stand-ins.
    /// </summary>
    public class ConnectionTests
    {
        /// <summary>
        /// FormMain as Program.Main makes it, with the keyboard on HID, a short heartbeat and the
        /// page's "auto DFU" box as given.
        /// </summary>
        private static FormMain Start(bool bAutoDfu)
        {
            // The board goes out of DFU mode and the library onto COM before the form exists, so
            // the first heartbeat finds the keyboard on HID.
            BoardTestHelper.Reset();
            // SysPara's fields are static and outlive each test, so flags and the version string
            // are reset here; an empty SoftwareVer is what the tests' waits look for.
            SysPara.connectFlag = false;
            SysPara.SoftwareVer = "";
            SysPara.AllowToUpgrade = false;
            SysPara.RestoreFactoryFlag = false;
            SysPara.AutoDFUModeSwitch = true;
            string errMsg = string.Empty;
            Assert.True(SysPara.LoadSystemConfigFile(ref errMsg), errMsg);
            // A 300 ms heartbeat shortens every wait on connecting.
            SysPara.HeartbeatInterval = 300;
            FormMain form = new FormMain();
            // The box is set before Show, so the first connection already sees the chosen auto DFU
            // setting.
            Get<CheckBox>(Page(form), "cbDFU").Checked = bAutoDfu;
            return form;
        }

        private static void End(FormMain form)
        {
            // Stop runs first so that no loop is still reading or writing SysPara while it is
            // restored.
            Stop(form);
            SysPara.AutoDFUModeSwitch = true;
            SysPara.RestoreFactoryFlag = false;
            string errMsg = string.Empty;
            // Unlike Start, the load's result is not asserted, so cleanup goes on even if the file
            // cannot be read.
            SysPara.LoadSystemConfigFile(ref errMsg);
        }

        private static ToolStripItem Item(FormMain form, string strName)
        {
            // Single throws unless the window has exactly one status strip.
            return form.Controls.OfType<StatusStrip>().Single().Items[strName];
        }

        /// <summary>
        /// Picks an entry of one of the page's boxes as the user does.
        /// </summary>
        private static void Choose(Form page, string strBox, int iIndex, string strHandler)
        {
            ComboBox box = Get<ComboBox>(page, strBox);
            box.SelectedIndex = iIndex;
            // Setting SelectedIndex from code does not raise SelectionChangeCommitted, which
            // WinForms raises only for user changes, so the handler is invoked directly with the
            // box as sender.
            page.GetType().GetMethod(strHandler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[] { box, EventArgs.Empty });
        }

        [Fact]
        public void FormMain_KeyboardGoesToDfuAndComesBack_StatusBarFollows()
        {
            FormMain form = Start(false);
            try
            {
                form.Show();
                // A non-empty SoftwareVer means the reads after connecting have finished.
                Pump(() => SysPara.SoftwareVer != "", 10000);
                Assert.Equal("Connected", Item(form, "tsslConnectState").ToolTipText);

                // Enter DFU mode: the keyboard leaves HID and its bootloader takes over.
                Raise(Page(form), "btnDFU_Click");
                Pump(() => Item(form, "tsslConnectState").ToolTipText == "Disconnect", 10000);
                Assert.Equal("Disconnect", Item(form, "tsslConnectState").ToolTipText);
                Assert.Equal("", Item(form, "tsslDeviceInfo").Text);
                // The upgrade button is enabled once the keyboard is in DFU mode.
                Assert.True(Get<Button>(Page(form), "btnUpdate").Enabled);

                // The board leaves DFU mode: the keyboard is back and is read again.
                SysPara.SoftwareVer = "";
                // SoftwareVer was just cleared, so the next wait ends only on a fresh read after
                // the keyboard returns, not on the value from the first connection.
                BoardTestHelper.Reset();
                Pump(() => SysPara.SoftwareVer != "", 10000);
                Assert.True(SysPara.connectFlag);
                Assert.Equal("Connected", Item(form, "tsslConnectState").ToolTipText);
                Assert.Equal("机型:KB66", Item(form, "tsslDeviceInfo").Text);
            }
            finally
            {
                End(form);
            }
        }

        [Fact]
        public void FormMain_ReadsVersionsAndLabelsEachModel()
        {
            // Set before Start so the first read sees it: characters 4-5 of B00065 are hex 65,
            // which is 101, giving KB101; likewise 4B gives KB75.
            Environment.SetEnvironmentVariable("STUB_KB_MODEL_ID", "B00065");
            FormMain form = Start(false);
            try
            {
                form.Show();
                Pump(() => SysPara.SoftwareVer != "", 10000);
                Assert.Equal("KB66-F256-PCB-V1-0-0-A", SysPara.HardwareVer);
                Assert.Equal("AT_KB66_V1.0.0", SysPara.SoftwareVer);
                Assert.Equal("机型:KB101", Item(form, "tsslDeviceInfo").Text);

                // Unknown IDs are KB and characters 4-5 as a hex number, except 0x57 (87), the F87-A.
                foreach (string[] model in new[] { new[] { "B0004B", "KB75" }, new[] { "B00057", "F87-A" } })
                {
                    // Each ID is set before the read starts, so that read returns it.
                    Environment.SetEnvironmentVariable("STUB_KB_MODEL_ID", model[0]);
                    // What ConnectDevice does after each connect.
                    typeof(FormMain).GetMethod("ReadDeviceInfo", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null);
                    Pump(() => SysPara.SoftwareVer != "", 10000);
                    Assert.Equal("机型:" + model[1], Item(form, "tsslDeviceInfo").Text);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("STUB_KB_MODEL_ID", null);
                End(form);
            }
        }

        [Fact]
        public void FormMain_AutoDfu_SwitchesAfterVersionsAndEnablesUpgrade()
        {
            FormMain form = Start(true);
            try
            {
                form.Show();
                // The switch to DFU after the versions have been read is what enables the upgrade
                // button.
                Pump(() => Get<Button>(Page(form), "btnUpdate").Enabled, 10000);

                Assert.True(Get<Button>(Page(form), "btnUpdate").Enabled);
                Assert.True(Get<CheckBox>(Page(form), "ckAutoUpdate").Enabled);
                // The board's bootloader is now listed as a USB DFU device.
                byte num;
                string strSerial;
                // ListDfu leaves the library on the AT interface; the next Start's Reset puts it
                // back on COM.
                BoardTestHelper.ListDfu(out num, new UInt16[255], new UInt16[255], out strSerial);
                Assert.Equal(1, num);
            }
            finally
            {
                End(form);
            }
        }

        [Fact]
        public void FormMain_CommandWithoutReply_TimesOutInStatusBar()
        {
            FormMain form = Start(false);
            // The keyboard's replies are lost on their way to the window.
            Get<HidDevice.Hid>(form, "keyBoard").DataReceived = delegate { };
            // The next heartbeat clears the status bar: every text it shows is kept.
            List<string> status = new List<string>();
            ToolStripItem msg = Item(form, "tsslMsg");
            // Subscribed before Show so that no text is missed, even if a later heartbeat clears
            // it.
            msg.TextChanged += delegate { status.Add(msg.Text); };
            try
            {
                form.Show();
                // The heartbeat needs no reply; the first command after it, the model ID, gets none.
                Pump(() => status.Contains("Command response timeout!"), 10000);

                Assert.Contains("Command response timeout!", status);
                // After the timeout the window's timer1 stays disabled.
                Assert.False(Get<Timer>(form, "timer1").Enabled);
            }
            finally
            {
                End(form);
            }
        }

        [Fact]
        public void Connection_PortType_ListsComPortOrDfuBoard()
        {
            // The saved PID is cleared first, so the later check of DFUPid can only pass through
            // this selection.
            CConfig.SetDFUPid("", true);
            FormMain form = Start(false);
            Form page = Page(form);
            try
            {
                form.Show();
                // Entry 0 is the COM port type, showing the port name box.
                Choose(page, "comboBox_PortType", 0, "comboBox_PortType_SelectionChangeCommitted");
                Assert.True(Get<ComboBox>(page, "comboBoxPortName").Visible);
                Assert.False(Get<ListView>(page, "listView_DFUDevice").Visible);
                Assert.Contains("COM" + BoardTestHelper.BOARD_COM, Get<ComboBox>(page, "comboBoxPortName").Items.Cast<string>());

                // The board enters DFU mode so that entry 1 lists it as a USB device.
                BoardTestHelper.Reset(true);
                Choose(page, "comboBox_PortType", 1, "comboBox_PortType_SelectionChangeCommitted");
                ListView list = Get<ListView>(page, "listView_DFUDevice");
                Assert.True(list.Visible);
                Assert.False(Get<ComboBox>(page, "comboBoxPortName").Visible);
                // Single requires exactly one listed device, and its third column holds the PID.
                Assert.Equal("0242", list.Items.Cast<ListViewItem>().Single().SubItems[2].Text);
                // The checked board is saved in the configuration file.
                Assert.Equal("0242", Saved("DFUPid"));
            }
            finally
            {
                // The port type is saved in the configuration, so it is set back to UART before
                // End reloads the file.
                CConfig.SetPortType("UART", true);
                End(form);
            }
        }

        [Fact]
        public void Connection_NextWithoutDfuDevice_SaysSoOnThePage()
        {
            // This test never shows the form, so End is not used; the finally only clears the page
            // and restores the port type.
            BoardTestHelper.Reset();
            FormMain form = new FormMain();
            Form page = Page(form);
            try
            {
                Choose(page, "comboBox_PortType", 1, "comboBox_PortType_SelectionChangeCommitted");
                // The board is out of DFU mode, so Next finds no DFU device.
                Raise(page, "buttonNext_Click");

                // The same page object means Next did not move on to another page.
                Assert.Same(page, Page(form));
                Assert.EndsWith(Info("Info_NO_DFU_DEVICE"), Get<TextBox>(page, "textBoxInfo").Text);
                Assert.True(Get<Button>(page, "buttonNext").Enabled);
                // The choice was saved before the connect failed.
                Assert.Equal("USB DFU", Saved("PortType"));
            }
            finally
            {
                CConfig.SetPortType("UART", true);
                form.SetChildForm(FormMain.ChildFormType.NONE);
            }
        }

        [Fact]
        public void Connection_Language_RebuildsThePageInChinese()
        {
            BoardTestHelper.Reset();
            FormMain form = new FormMain();
            try
            {
                // Page(form) is looked up again for each check because the language change
                // rebuilds the page.
                Choose(Page(form), "comboBoxLanguage", 1, "comboBoxLanguage_SelectionChangeCommitted");

                Assert.Equal("zh-CN", CConfig.GetLanguage());
                Assert.Equal("下一步 >", Get<Button>(Page(form), "buttonNext").Text);
                // The port settings' title is a CInfoStringName message.
                Assert.Equal("串口参数设置", Get<Label>(Page(form), "label1").Text);
            }
            finally
            {
                // Set back to English so that other tests' checks of English texts still hold.
                form.SetLanguage("en-US");
                form.SetChildForm(FormMain.ChildFormType.NONE);
            }
        }
    }
}
