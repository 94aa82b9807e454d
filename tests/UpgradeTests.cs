using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ElroNex;
using RenvaTix;
using Xunit;
using static Tests.UiTestHelper;

namespace Tests
{
    /// <summary>
    /// The connection page's file and upgrade jobs, through FormMain and its FormConnection page
    /// against the keyboard and the board stand-ins: select file, add and delete files, upgrade,
    /// automatic upgrade, and the keyboard's return with its factory settings restored.
    /// </summary>
    public class UpgradeTests
    {
        // The keyboard stand-in's versions.
        private const string SW = "AT_KB66_V1.0.0";
        private const string HW = "KB66-F256-PCB-V1-0-0-A";

        /// <summary>
        /// Firmware with its version records: the software version at flash offset iSwAt and the
        /// hardware version at iHwAt (zero-padded), where PublicCode.GetVersionInfoFromHexFile
        /// reads them as the data of the HEX records at 4000/4100 (or 4200/4300).
        /// </summary>
        private static byte[] Image(string strSw, string strHw, int iLength = 0x5000, int iSwAt = 0x4000, int iHwAt = 0x4100)
        {
            byte[] data = BoardTestHelper.Firmware(iLength, 1);
            if (strSw != null)
            {
                Array.Clear(data, iSwAt, 64);
                Encoding.ASCII.GetBytes(strSw).CopyTo(data, iSwAt);
                Array.Clear(data, iHwAt, 48);
                Encoding.ASCII.GetBytes(strHw).CopyTo(data, iHwAt);
            }
            return data;
        }

        private static string Hex(string strName, byte[] data)
        {
            return BoardTestHelper.WriteHex(strName, BoardTestHelper.FLASH, data);
        }

        private static ListView Files(Form page)
        {
            return Get<ListView>(page, "listView_MultiFileList");
        }

        private static void UsbDfu(Form page)
        {
            Get<ComboBox>(page, "comboBox_PortType").SelectedIndex = 1;
            page.GetType().GetMethod("comboBox_PortType_SelectionChangeCommitted", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[] { page, EventArgs.Empty });
        }

        /// <summary>
        /// The keyboard-side state at its start, no files listed or saved, port type UART.
        /// </summary>
        private static void Clean()
        {
            SysPara.connectFlag = false;
            SysPara.SoftwareVer = "";
            SysPara.HardwareVer = "";
            SysPara.AllowToUpgrade = false;
            SysPara.RestoreFactorySwitch = true;
            SysPara.RestoreFactoryFlag = false;
            SysPara.AutoDFUModeSwitch = true;
            string errMsg = string.Empty;
            Assert.True(SysPara.LoadSystemConfigFile(ref errMsg), errMsg);
            FormConnection.listFileInfo.Clear();
            FormConnection.m_listFilePath.Clear();
            FormConnection.m_listStartAddress.Clear();
            CConfig.AddMultiFileInfo(new List<SFileInfo>());
            CConfig.SetPortType("UART", true);
        }

        /// <summary>
        /// The board in DFU mode and listed on the page (USB DFU); the keyboard is not on HID.
        /// bShow starts the main window's loops (heartbeat and commands).
        /// </summary>
        private static FormMain BoardInDfu(bool bShow = false)
        {
            BoardTestHelper.Reset(true);
            Clean();
            SysPara.HeartbeatInterval = 300;
            FormMain form = new FormMain();
            UsbDfu(Page(form));
            if (bShow)
            {
                form.Show();
            }
            Assert.Equal(1, Get<ListView>(Page(form), "listView_DFUDevice").Items.Count);
            return form;
        }

        /// <summary>
        /// The program as the user starts it with the keyboard plugged in: the keyboard is read,
        /// switched to DFU mode, and the page (USB DFU) lists its bootloader.
        /// </summary>
        private static FormMain Start()
        {
            BoardTestHelper.Reset();
            Clean();
            SysPara.HeartbeatInterval = 300;
            FormMain form = new FormMain();
            UsbDfu(Page(form));
            form.Show();
            // The keyboard's reply to EnterDFU enables the upgrade; the page's next timer tick
            // lists the board.
            PumpUntil(() => Get<Button>(Page(form), "btnUpdate").Enabled);
            Raise(Page(form), "timer1_Tick");
            Assert.Equal(1, Get<ListView>(Page(form), "listView_DFUDevice").Items.Count);
            return form;
        }

        private static void End(FormMain form)
        {
            if (form.Visible)
            {
                Stop(form);
            }
            else
            {
                form.SetChildForm(FormMain.ChildFormType.NONE);
            }
            Clean();
        }

        /// <summary>
        /// Answers the windows the page opens, as the user does: the file dialog with the next
        /// path (typed into its name box, then Open), the BIN start-address dialog with the next
        /// address (then OK), message boxes with OK, keeping their texts.
        /// </summary>
        private sealed class Answers : IDisposable
        {
            public readonly List<string> Messages = new List<string>();
            private readonly Queue<string> m_files;
            private readonly Queue<string> m_addrs;
            private readonly HashSet<Form> m_answered = new HashSet<Form>();
            private readonly Timer m_timer = new Timer();

            public Answers(string[] files = null, string[] addrs = null)
            {
                m_files = new Queue<string>(files ?? new string[0]);
                m_addrs = new Queue<string>(addrs ?? new string[0]);
                m_timer.Interval = 30;
                m_timer.Tick += OnTick;
                m_timer.Start();
            }

            private static T Field<T>(Type type, object ob, string strName)
            {
                return (T)type.GetField(strName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ob);
            }

            private void OnTick(object sender, EventArgs e)
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                {
                    if (!f.Visible || m_answered.Contains(f))
                    {
                        continue;
                    }
                    switch (f.GetType().Name)
                    {
                        case "DialogForm": // Mono's window of the OpenFileDialog
                            m_answered.Add(f);
                            FileDialog dialog = Field<FileDialog>(f.GetType(), f, "owner");
                            Field<ComboBox>(typeof(FileDialog), dialog, "fileNameComboBox").Text = m_files.Dequeue();
                            Field<Button>(typeof(FileDialog), dialog, "openSaveButton").PerformClick();
                            break;
                        case "BinFileAddressForm":
                            m_answered.Add(f);
                            Get<TextBox>(f, "textBoxAddr").Text = m_addrs.Dequeue();
                            Get<Button>(f, "buttonOK").PerformClick();
                            break;
                        case "MessageBoxForm":
                            m_answered.Add(f);
                            Messages.Add(Field<string>(f.GetType(), f, "msgbox_text"));
                            f.DialogResult = DialogResult.OK;
                            break;
                    }
                }
            }

            public void Dispose()
            {
                m_timer.Dispose();
            }
        }

        private static List<string> Select(Form page, string strPath)
        {
            using (Answers answers = new Answers(new[] { strPath }))
            {
                Raise(page, "btnSelectFile_Click");
                return answers.Messages;
            }
        }

        private static List<string> Add(Form page, string strPath, string strAddr = null)
        {
            using (Answers answers = new Answers(new[] { strPath }, new[] { strAddr }))
            {
                Raise(page, "button_AddFile_Click");
                return answers.Messages;
            }
        }

        private static bool Succeeded(Form page)
        {
            return Get<TextBox>(page, "textBoxInfo").Text.EndsWith(Info(CInfoStringName.Info_Progress_Operation_Success));
        }

        /// <summary>
        /// The board's flash as it is now: the user program runs after the jump, so the COM link
        /// is opened and closed once (the MCU restarts in its bootloader), then connected.
        /// </summary>
        private static byte[] Flash(int iLength)
        {
            CComManager.SetInterfaceType((byte)CComManager.Interface_Type.COM);
            CCom obCom = CComManager.getCom(CConfig.GetMaxPortNums()).Find(c => c.m_IPortNum == BoardTestHelper.BOARD_COM);
            Assert.Equal(CResult.SUCCESS, obCom.SetSettings(115200, 8, (int)CCom.Parity.EVEN));
            Assert.Equal(CResult.SUCCESS, obCom.Open());
            obCom.Close();
            Assert.Equal(CResult.SUCCESS, obCom.Open());
            try
            {
                return BoardTestHelper.Read(BoardTestHelper.Connect(obCom), BoardTestHelper.FLASH, iLength);
            }
            finally
            {
                obCom.Close();
            }
        }

        // ---- 7. Select file ----

        [Fact]
        public void SelectFile_MatchingHex_IsListedAndSaved()
        {
            FormMain form = Start();
            try
            {
                string strHex = Hex("match.hex", Image(SW, HW));

                // The file is open in another program too, which lets others read it.
                using (new FileStream(strHex, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    Assert.Empty(Select(Page(form), strHex));
                }

                ListViewItem item = Files(Page(form)).Items.Cast<ListViewItem>().Single();
                Assert.Equal("match.hex", item.SubItems[1].Text);
                Assert.Equal("20480", item.SubItems[2].Text);
                Assert.Equal("08000000-08004FFF", item.SubItems[3].Text);
                List<string> paths = new List<string>();
                List<string> addrs = new List<string>();
                // A setting changed and not yet saved is kept through the read of the saved list.
                CConfig.SetFWCRCFillValue("5A", false);
                CConfig.GetMultiFileInfo(ref paths, ref addrs);
                Assert.Equal("5A", CConfig.GetFWCRCFillValue());
                Assert.Equal(new[] { strHex }, paths);
                Assert.Equal(new[] { "08000000" }, addrs);
                CConfig.SetFWCRCFillValue("FF", true);
            }
            finally
            {
                End(form);
            }
        }

        [Fact]
        public void SelectFile_VersionsUnreadOtherOrMissing_IsRefused()
        {
            FormMain form = BoardInDfu();
            Form page = Page(form);
            try
            {
                // The board was in DFU mode from the start: the keyboard's versions were never read.
                Assert.Equal(new[] { "The device must be connected in non-DFU mode. Please reconnect the device!" },
                    Select(page, Hex("match.hex", Image(SW, HW))));

                SysPara.SoftwareVer = SW;
                SysPara.HardwareVer = HW;
                Assert.Equal(new[] { "This file version does not match the device, cannot continue operation!" },
                    Select(page, Hex("other.hex", Image("AT_KB66_V1.0.1", HW))));
                // A file that ends before the version records.
                Assert.Equal(new[] { "Failed to read the version information!" },
                    Select(page, Hex("norecords.hex", Image(null, null, 0x4000))));

                Assert.Equal(0, Files(page).Items.Count);
                List<string> paths = new List<string>();
                List<string> addrs = new List<string>();
                CConfig.GetMultiFileInfo(ref paths, ref addrs);
                Assert.Empty(paths);
            }
            finally
            {
                End(form);
            }
        }

        [Fact]
        public void VersionRecords_SecondSetServesAndExtraFieldsAreCut()
        {
            // The first records (4000/4100) hold code, not an "AT" version; the second set
            // (4200/4300) holds the versions, the software one with a fourth field.
            string strHex = Hex("second.hex", Image(SW + "_B7", HW + "-X", 0x5000, 0x4200, 0x4300));
            string strSw = "";
            string strHw = "";

            Assert.True(PublicCode.GetVersionInfoFromHexFile(strHex, ref strSw, ref strHw));

            Assert.Equal(SW, strSw);
            Assert.Equal(HW, strHw);
            SysPara.SoftwareVer = SW;
            SysPara.HardwareVer = HW;
            Assert.True(PublicCode.CheckHexFileVersionInfo(strSw, strHw));
            SysPara.SoftwareVer = "";
            SysPara.HardwareVer = "";
        }

        // ---- 8. Add and delete files ----

        [Fact]
        public void AddFile_HexAndBinAtItsAddress_DeleteRemovesOne()
        {
            FormMain form = BoardInDfu();
            Form page = Page(form);
            try
            {
                Assert.Empty(Add(page, Hex("a.hex", BoardTestHelper.Firmware(0x1000, 1))));
                // A BIN file asks its start address.
                Assert.Empty(Add(page, BoardTestHelper.WriteBin("b.bin", BoardTestHelper.Firmware(0x100, 2)), "08004000"));

                Assert.Equal(new[] { "08000000-08000FFF", "08004000--080040FF" }, Files(page).Items.Cast<ListViewItem>().Select(i => i.SubItems[3].Text));
                Assert.Equal(0x08004000u, FormConnection.m_listStartAddress.Last());

                Files(page).Items[0].Selected = true;
                Raise(page, "button_DeleteFile_Click");

                ListViewItem item = Files(page).Items.Cast<ListViewItem>().Single();
                Assert.Equal(new[] { "1", "b.bin" }, new[] { item.SubItems[0].Text, item.SubItems[1].Text });
                Assert.Equal(new uint[] { 0x08004000 }, FormConnection.m_listStartAddress);
            }
            finally
            {
                End(form);
            }
        }

        [Fact]
        public void AddFile_OverlappingAddressesOrSharedSector_IsRefused()
        {
            FormMain form = BoardInDfu();
            Form page = Page(form);
            try
            {
                // a.hex fills 0x08000000-0x08000BFF: sectors 0 and 1 (2 KB each).
                Assert.Empty(Add(page, Hex("a.hex", BoardTestHelper.Firmware(0xC00, 1))));
                string strBin = BoardTestHelper.WriteBin("c.bin", BoardTestHelper.Firmware(0x100, 3));

                Assert.Equal(new[] { Info("MultiFile_Address_Same_Info") + "a.hex / c.bin" }, Add(page, strBin, "08000B80"));
                // Right after a.hex's last byte, still in its sector 1.
                Assert.Equal(new[] { Info("MultiFile_AddressPage_Same_Info") + "a.hex / c.bin" }, Add(page, strBin, "08000C00"));

                Assert.Single(FormConnection.listFileInfo);
            }
            finally
            {
                End(form);
            }
        }

        [Fact]
        public void AddFile_AtMostTenFiles()
        {
            FormMain form = BoardInDfu();
            Form page = Page(form);
            try
            {
                for (int i = 0; i < 10; i++)
                {
                    string strBin = BoardTestHelper.WriteBin("f" + i + ".bin", BoardTestHelper.Firmware(0x100, i));
                    Assert.Empty(Add(page, strBin, (BoardTestHelper.FLASH + (uint)(i * BoardTestHelper.SECTOR)).ToString("X8")));
                }

                // The eleventh is refused before the file dialog opens.
                Assert.Equal(new[] { Info("MultiFile_Max_Number_Info") }, Add(page, null));
                Assert.Equal(10, Files(page).Items.Count);
            }
            finally
            {
                End(form);
            }
        }

        // ---- 9. Upgrade ----

        [Theory]
        [InlineData("")]
        // A path longer than the file box's 53 characters is shown shortened.
        [InlineData("firmware_releases/keyboard_models/kb66_series/v1_0_0")]
        public void Upgrade_ErasesDownloadsVerifiesJumps_FlashHoldsTheFile(string strFolder)
        {
            FormMain form = Start();
            Form page = Page(form);
            try
            {
                byte[] image = Image(SW, HW);
                string strHex = Hex(Path.Combine(strFolder, "upgrade.hex"), image);
                Assert.Empty(Select(page, strHex));

                Raise(page, "btnUpdate_Click");
                PumpUntil(() => Succeeded(page));

                Assert.Equal(new[] { "Erase", "Running...", "Download------(upgrade.hex)", "Running...", "Verify------(upgrade.hex)", "Running...", "Operation finished successfully." },
                    Get<TextBox>(page, "textBoxInfo").Lines);
                Assert.Equal("Verify", Get<Label>(page, "labelOperation").Text);
                string strShown = Get<TextBox>(page, "textBoxFileName").Text;
                Assert.Equal(strHex.Length <= 53, strShown == strHex);
                Assert.EndsWith(Path.DirectorySeparatorChar + "upgrade.hex", strShown);
                Assert.Equal("20480B", Get<Label>(page, "labelFileSize").Text);
                Assert.Equal("100%", Get<Label>(page, "labelProgress").Text);
                Assert.Matches(new Regex(@"^\d\d:\d\d:\d\d$"), Get<Label>(page, "labelTime").Text);
                // The board jumped to its new program and left DFU mode.
                Assert.Equal(0, Get<ListView>(page, "listView_DFUDevice").Items.Count);
            }
            finally
            {
                End(form);
            }
            Assert.Equal(Image(SW, HW), Flash(0x5000));
        }

        [Fact]
        public void Upgrade_AfterAddAndDelete_WritesTheListedFilesOnly()
        {
            FormMain form = Start();
            Form page = Page(form);
            byte[] added = BoardTestHelper.Firmware(0x100, 2);
            try
            {
                Assert.Empty(Select(page, Hex("upgrade.hex", Image(SW, HW))));
                Assert.Empty(Add(page, BoardTestHelper.WriteBin("added.bin", added), "08010000"));
                Assert.Empty(Add(page, BoardTestHelper.WriteBin("deleted.bin", BoardTestHelper.Firmware(0x100, 3)), "08020000"));
                Files(page).Items[2].Selected = true;
                Raise(page, "button_DeleteFile_Click");

                Raise(page, "btnUpdate_Click");
                PumpUntil(() => Succeeded(page));

                Assert.Equal(new[] { "upgrade.hex", "added.bin" }, Files(page).Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));
                string download = Info("Info_Operation_Download") + "------(";
                Assert.Equal(new[] { download + "upgrade.hex)", download + "added.bin)" },
                    Get<TextBox>(page, "textBoxInfo").Lines.Where(l => l.StartsWith(download)));
            }
            finally
            {
                End(form);
            }
            byte[] flash = Flash(0x20100);
            Assert.Equal(Image(SW, HW), flash.Take(0x5000));
            Assert.Equal(added, flash.Skip(0x10000).Take(0x100));
            Assert.Equal(BoardTestHelper.Erased(0x100), flash.Skip(0x20000));
        }

        [Fact]
        public void Upgrade_WithoutDeviceOrFileOrPastTheFlashEnd_SaysSo()
        {
            FormMain form = BoardInDfu();
            Form page = Page(form);
            try
            {
                using (Answers answers = new Answers())
                {
                    Raise(page, "btnUpdate_Click");
                    Assert.Equal(new[] { "Please select the upgrade file！" }, answers.Messages);
                }

                // A BIN file that runs past the 256 KB of flash is listed but not downloaded.
                Assert.Empty(Add(page, BoardTestHelper.WriteBin("end.bin", BoardTestHelper.Firmware(0x100, 4)), "0803FF80"));
                using (Answers answers = new Answers())
                {
                    Raise(page, "btnUpdate_Click");
                    Assert.Equal(new[] { Info("File_Addr_Invalid_Info") }, answers.Messages);
                }
                Assert.False(Succeeded(page));

                // The board leaves DFU mode; the page's probe drops it from the list.
                BoardTestHelper.Reset();
                Raise(page, "timer1_Tick");
                Assert.Equal(0, Get<ListView>(page, "listView_DFUDevice").Items.Count);
                using (Answers answers = new Answers())
                {
                    Raise(page, "btnUpdate_Click");
                    Assert.Equal(new[] { "Please connect the device！" }, answers.Messages);
                }
            }
            finally
            {
                End(form);
            }
        }

        // ---- 10. Automatic upgrade ----

        [Fact]
        public void AutoUpgrade_StartsWhenTheBoardAppearsInDfu()
        {
            FormMain form = BoardInDfu(true);
            Form page = Page(form);
            // Without the factory restore, a keyboard that comes back is switched to DFU mode.
            Get<CheckBox>(page, "checkBox1").Checked = false;
            try
            {
                // The versions of the keyboard that was switched to DFU mode.
                SysPara.SoftwareVer = SW;
                SysPara.HardwareVer = HW;
                Assert.Empty(Select(page, Hex("auto.hex", Image(SW, HW))));

                // The next keyboard is plugged in: the board leaves DFU mode and the page's
                // probe drops it.
                BoardTestHelper.Reset();
                Raise(page, "timer1_Tick");
                Assert.Equal(0, Get<ListView>(page, "listView_DFUDevice").Items.Count);
                Get<CheckBox>(page, "ckAutoUpdate").Checked = true;
                Assert.False(Get<Button>(page, "btnUpdate").Enabled);

                // The keyboard is read and switched to DFU; the board appears and is upgraded.
                PumpUntil(() => Succeeded(page));
                Assert.Equal(0, Get<ListView>(page, "listView_DFUDevice").Items.Count);
            }
            finally
            {
                End(form);
            }
            Assert.Equal(Image(SW, HW), Flash(0x5000));
        }

        [Fact]
        public void AutoUpgrade_WithoutFile_IsRefused()
        {
            FormMain form = BoardInDfu();
            Form page = Page(form);
            try
            {
                CheckBox box = Get<CheckBox>(page, "ckAutoUpdate");
                using (Answers answers = new Answers())
                {
                    box.Checked = true;
                    Assert.Equal(new[] { "Please select the upgrade file!" }, answers.Messages);
                }
                Assert.False(box.Checked);
                Assert.False(Succeeded(page));
            }
            finally
            {
                End(form);
            }
        }

        // ---- 11. The keyboard comes back and is restored ----

        [Fact]
        public void AfterUpgrade_KeyboardBack_FactoryRestoredAndDownloadCompletes()
        {
            FormMain form = Start();
            Form page = Page(form);
            try
            {
                Assert.Empty(Select(page, Hex("restore.hex", Image(SW, HW))));
                SysPara.SoftwareVer = "";

                // The next heartbeat clears the status bar: every text it shows is kept.
                List<string> status = new List<string>();
                ToolStripItem msg = form.Controls.OfType<StatusStrip>().Single().Items["tsslMsg"];
                msg.TextChanged += delegate { status.Add(msg.Text); };

                Raise(page, "btnUpdate_Click");

                // Only the reply to ParaRestoreTheFactory says so. Until the keyboard is back on
                // HID, a heartbeat's try to open it may say that it failed.
                PumpUntil(() => status.Contains("Download completes."));
                Assert.Equal(new[] { "Restoring factory Settings...", "Download completes." }, status.Where(t => t != "" && t != "Device connection failure!"));
                Assert.Equal(SW, SysPara.SoftwareVer);
                Assert.True(SysPara.connectFlag);
                Assert.False(SysPara.RestoreFactoryFlag);
            }
            finally
            {
                End(form);
            }
        }
    }
}
