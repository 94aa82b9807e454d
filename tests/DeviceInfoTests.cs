/*
 * Builds the device information page and its bank 3 dialogs as real forms against the board. Each
 * test drives them by setting controls and raising their private handlers by name, and reads
 * private fields back the same way through UiTestHelper. OpenPage connects the board, lets a test
 * change it before the page exists, and shows the page through FormMain; Close switches the page
 * away and restores the bank 3 settings. A timer from AnswerMessageBoxes answers message boxes and
 * records their texts, so tests can assert which messages appeared and in what order. Next and the
 * chooser write their choices into the configuration, so every path that opens a page or board
 * resets bank 3 first, and most reset it again in finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ElroNex;
using RenvaTix;
using Xunit;
using static Tests.UiTestHelper;

namespace Tests
{
    /// <summary>
    /// The device information page (FormDeviceInfo and its flash map, MapingList) with the bank 3
    /// dialogs FormSPIMChoose and FormAutoDetectName, created for real under Xvfb against the board,
    /// with their own handlers raised.
    /// </summary>
    public class DeviceInfoTests
    {
        /// <summary>
        /// The bank 3 settings as App.config ships them: off, GD25Q127C (type 1, 16MB), offset 0.
        /// </summary>
        private static void ResetBank3Settings()
        {
            // Besides the bank 3 keys, Common Type2's entry is set to 16MB. The first test picks
            // 4MB for that type in the chooser.
            CConfig.SetExtBank3Flag("false", true);
            CConfig.SetSPIMRemapFlag("false", true);
            CConfig.SetEnBank3FlashType("1", true);
            CConfig.SetEnBank3FlashTypeName("GD25Q127C", true);
            CConfig.SetEnBank3FlashSize("16MB", true);
            CConfig.SetEnBank3FlashDA("0", true);
            CConfig.ModifyOneEXTFlashInfo("Common Type2", "16MB");
        }

        /// <summary>
        /// The board connected over its COM port as FormConnection leaves it (setUp then changes
        /// it), and FormMain showing the device information page.
        /// </summary>
        private static FormDeviceInfo OpenPage(out FormMain obMainForm, Action<CBootLoader> setUp = null)
        {
            ResetBank3Settings();
            obMainForm = new FormMain();
            // The main form starts with no child page, so the later DEVICEINFO switch builds the
            // page from the port set by SetSelectedCom.
            obMainForm.SetChildForm(FormMain.ChildFormType.NONE);
            CCom obCCom = BoardTestHelper.OpenCom();
            CBootLoader obBootLoader = BoardTestHelper.Connect(obCCom);
            // setUp runs after Connect but before the page exists. Whatever it changes on the
            // board, such as protection or option bytes, is what the page reads when it loads.
            if (setUp != null)
            {
                setUp(obBootLoader);
            }
            obMainForm.SetSelectedCom(obCCom);
            obMainForm.SetChildForm(FormMain.ChildFormType.DEVICEINFO);
            // The page is FormMain's private m_obChildForm; the cast gives null if another kind of
            // child is showing.
            return Get<Form>(obMainForm, "m_obChildForm") as FormDeviceInfo;
        }

        private static void Close(FormMain obMainForm)
        {
            // The page is dropped first, then the bank 3 settings are put back for the next test,
            // since Next saves them to the configuration.
            obMainForm.SetChildForm(FormMain.ChildFormType.NONE);
            ResetBank3Settings();
        }

        private static ListView Map(FormDeviceInfo obPage)
        {
            // The flash map ListView sits inside the page's MapingList control, and both are
            // private, so the list is fetched in two steps.
            return Get<ListView>(Get<MapingList>(obPage, "mapingListFlash"), "listViewMap");
        }

        private static string[] Row(ListView list, int i)
        {
            // Returns the cell texts of row i in column order, so a whole row can be compared as
            // one string array.
            return list.Items[i].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray();
        }

        /// <summary>
        /// The board connected, its external flash of the given type (STUB_BOARD_SPIM_TYPE).
        /// </summary>
        private static CCom OpenBoard(string strSpimType, out CBootLoader obBootLoader)
        {
            ResetBank3Settings();
            // The external flash type on the board comes from STUB_BOARD_SPIM_TYPE. It is set only
            // around OpenCom and then put back, so the value is taken up while the port opens and
            // later tests see the old setting.
            string strOld = Environment.GetEnvironmentVariable("STUB_BOARD_SPIM_TYPE");
            Environment.SetEnvironmentVariable("STUB_BOARD_SPIM_TYPE", strSpimType);
            CCom obCCom = BoardTestHelper.OpenCom();
            Environment.SetEnvironmentVariable("STUB_BOARD_SPIM_TYPE", strOld);
            obBootLoader = BoardTestHelper.Connect(obCCom);
            return obCCom;
        }

        [Fact]
        public void DeviceInfo_ShowsTheBoard_ChosenBank3TypeKeptOnNext()
        {
            FormMain obMainForm;
            FormDeviceInfo obPage = OpenPage(out obMainForm);
            try
            {
                Assert.Equal("1.0", Get<TextBox>(obPage, "textBoxVersion").Text);
                Assert.Equal("41", Get<TextBox>(obPage, "textBoxBID").Text);
                Assert.Equal("0242", Get<TextBox>(obPage, "textBoxPID").Text);
                Assert.Equal("KB-F256", Get<ComboBox>(obPage, "comboBoxTarget").Text);
                ListView list = Map(obPage);
                Assert.Equal(128, list.Items.Count);
                // The map has 128 internal pages of 0x800 bytes from 0x08000000. Page 127 starts
                // at 0x08000000 + 127 × 0x800 = 0x0803F800 and ends 0x7FF later, at 0x0803FFFF;
                // the last two columns are read and write protection, both N.
                Assert.Equal(new[] { "Page 127", "0x0803F800", "0x0803FFFF", "0x800(2K)", "N", "N" }, Row(list, 127));

                // Bank 3 on, then Common Type2 at 4MB from the chooser.
                Assert.False(Get<Button>(obPage, "button_SPIMTypeChoose").Enabled);
                // The chooser button is enabled only once bank 3 is checked.
                Get<CheckBox>(obPage, "checkBoxBank3").Checked = true;
                Assert.True(Get<Button>(obPage, "button_SPIMTypeChoose").Enabled);
                // The dialog actions are registered before the click that shows the chooser is
                // raised, and they run once the chooser is shown.
                WhenShown<FormSPIMChoose>(obDialog =>
                {
                    // Item 1 is the type that later shows as Common Type2.
                    // SelectionChangeCommitted is raised by hand because setting SelectedItem in
                    // code does not raise it.
                    Get<ListView>(obDialog, "listView_SPIMType").Items[1].Checked = true;
                    Get<ComboBox>(obDialog, "comboBox_Bank3Size").SelectedItem = "4MB";
                    Raise(obDialog, "comboBox_Bank3Size_SelectionChangeCommitted");
                    Raise(obDialog, "button_OK_Click");
                });
                Raise(obPage, "button_SPIMTypeChoose_Click");

                Assert.Equal("Common Type2", Get<TextBox>(obPage, "textBoxBank3Type").Text);
                // A 4MB bank in 4K pages adds 4MB / 4KB = 1024 rows after the 128 internal ones,
                // and the first of them starts at 0x08400000.
                Assert.Equal(128 + 1024, list.Items.Count);
                Assert.Equal(new[] { "page32768", "0x08400000", "0x08400FFF", "0x1000(4K)", "N", "N" }, Row(list, 128));
                // Next moves to FormOperation and saves the bank 3 choice: flag true, type value
                // 2, the type name and the 4MB size.
                Raise(obPage, "buttonNext_Click");

                Assert.IsType<FormOperation>(Get<Form>(obMainForm, "m_obChildForm"));
                Assert.Equal(new[] { "true", "2", "Common Type2", "4MB" },
                    new[] { CConfig.GetExtBank3Flag(), CConfig.GetEnBank3FlashType(), CConfig.GetEnBank3FlashTypeName(), CConfig.GetEnBank3FlashSize() });
            }
            finally
            {
                Close(obMainForm);
            }
        }

        [Fact]
        public void FlashMap_MarksWriteAndReadProtectedSectors()
        {
            FormMain obMainForm;
            CBootLoader obBoard = null;
            FormDeviceInfo obPage = OpenPage(out obMainForm, obBootLoader =>
            {
                // The bootloader is kept so that the test can set readout protection later over
                // the same connection.
                obBoard = obBootLoader;
                Assert.Equal(0, ATBLLIB.ATBL_WRITE_PROTECT(obBootLoader.m_hHandle, 1, new byte[] { 1 })); // sectors 4-7
            });
            try
            {
                ListView list = Map(obPage);
                // Column 5 is write protection: rows 4 to 7 show Y and their neighbours 3 and 8
                // show N. Column 4, read protection, is still N.
                Assert.Equal(new[] { "N", "Y", "Y", "Y", "Y", "N" }, new[] { 3, 4, 5, 6, 7, 8 }.Select(i => Row(list, i)[5]).ToArray());
                Assert.Equal("N", Row(list, 0)[4]);

                // Readout protection is set on the board and the page is rebuilt by switching to
                // DEVICEINFO again. After that every row shows Y for read protection.
                obBoard.ReadoutProtect(1);
                BoardTestHelper.AssertDone(obBoard);
                obMainForm.SetChildForm(FormMain.ChildFormType.DEVICEINFO);

                list = Map(Get<Form>(obMainForm, "m_obChildForm") as FormDeviceInfo);
                Assert.All(list.Items.Cast<ListViewItem>(), item => Assert.Equal("Y", item.SubItems[4].Text));
            }
            finally
            {
                Close(obMainForm);
            }
        }

        [Fact]
        public void Bank3Offset_PulledBackWithinTheSize()
        {
            FormMain obMainForm;
            FormDeviceInfo obPage = OpenPage(out obMainForm);
            List<string> texts = new List<string>();
            // Each message box is answered OK and its text is added to texts.
            Timer timer = AnswerMessageBoxes(DialogResult.OK, texts);
            try
            {
                Get<CheckBox>(obPage, "checkBoxBank3").Checked = true;
                TextBox textBoxDA = Get<TextBox>(obPage, "textBoxBank3FLASHDA");

                // 16MB: the offset may reach the end, not pass it.
                textBoxDA.Text = "1000000";
                // The offset text is hex: 0x1000000 is exactly 16MB and stays, while 0x1000004
                // passes the end. It is put back to 1000000 with one Bank3_FLASHDA_Error_Info
                // message.
                textBoxDA.Text = "1000004";
                Assert.Equal("1000000", textBoxDA.Text);
                Assert.Equal(new[] { Info("Bank3_FLASHDA_Error_Info") }, texts);

                // A smaller type from the chooser pulls the offset back silently.
                obPage.ShowSPIMTypeEvent("Common Type1", 1, "8MB");
                // An 8MB type moves the offset to 0x800000, the new end, without a message, so
                // texts still holds one entry.
                Assert.Equal("800000", textBoxDA.Text);
                Assert.Single(texts);
            }
            finally
            {
                timer.Stop();
                Close(obMainForm);
            }
        }

        [Fact]
        public void Next_RefusesBank3WithoutTypeOrWithUnalignedOffset_WarnsOfHardwareWatchdog()
        {
            FormMain obMainForm;
            FormDeviceInfo obPage = OpenPage(out obMainForm, obBootLoader =>
            {
                // setUp reads the option bytes, changes the USER settings and writes them back
                // before the page loads. That is the setting behind the watchdog warning on Next.
                Assert.Equal(CResult.SUCCESS, obBootLoader.GetOptionByte());
                obBootLoader.m_ObOptionByte.SetUSER(false, true, true, true);
                Assert.Equal(CResult.SUCCESS, obBootLoader.SetOptionByte());
            });
            List<string> texts = new List<string>();
            Timer timer = AnswerMessageBoxes(DialogResult.OK, texts);
            try
            {
                Get<CheckBox>(obPage, "checkBoxBank3").Checked = true;
                // A type value other than 1 or 2 leaves no type.
                obPage.ShowSPIMTypeEvent("Other", 3, "8MB");
                Raise(obPage, "buttonNext_Click");
                // The same page staying as the child form shows that Next was refused, here with
                // NOSPIM_Type_Info.
                Assert.Same(obPage, Get<Form>(obMainForm, "m_obChildForm"));

                obPage.ShowSPIMTypeEvent("Common Type1", 1, "8MB");
                // An offset of 1002 is not a multiple of 4, so Next is refused with
                // Bank3_FlashDA_not4BytesError_Info; 1004 passes that check.
                Get<TextBox>(obPage, "textBoxBank3FLASHDA").Text = "1002";
                Raise(obPage, "buttonNext_Click");
                Assert.Same(obPage, Get<Form>(obMainForm, "m_obChildForm"));

                // The watchdog warning does not stop the step.
                Get<TextBox>(obPage, "textBoxBank3FLASHDA").Text = "1004";
                Raise(obPage, "buttonNext_Click");
                Assert.IsType<FormOperation>(Get<Form>(obMainForm, "m_obChildForm"));
                // The three messages appear in this order, one per click, and the accepted offset
                // is saved exactly as entered.
                Assert.Equal(new[] { Info("NOSPIM_Type_Info"), Info("Bank3_FlashDA_not4BytesError_Info"), Info("OptionBytes_WDOG_Open_Info") }, texts);
                Assert.Equal("1004", CConfig.GetEnBank3FlashDA());
            }
            finally
            {
                timer.Stop();
                Close(obMainForm);
            }
        }

        [Fact]
        public void Remap_OfferedOverUartNotOverDfu()
        {
            FormMain obMainForm = new FormMain();
            obMainForm.SetChildForm(FormMain.ChildFormType.NONE);
            ResetBank3Settings();
            CCom obCCom = BoardTestHelper.OpenCom();
            BoardTestHelper.Connect(obCCom);
            // The page is built directly rather than through FormMain, so its Remap box can be
            // checked right after Show on the UART link.
            FormDeviceInfo obPage = new FormDeviceInfo(obMainForm, obCCom);
            obPage.Show();
            Assert.True(Get<CheckBox>(obPage, "checkBox_Remap").Visible);
            obPage.Dispose();
            obCCom.Close();

            // The board is switched to DFU and the port type is set to USB DFU. The finally block
            // puts both back so later tests find UART.
            BoardTestHelper.Reset(true);
            CConfig.SetPortType("USB DFU", true);
            try
            {
                byte num;
                string strSerial;
                obCCom = BoardTestHelper.ListDfu(out num, new UInt16[255], new UInt16[255], out strSerial)[0];
                Assert.Equal(CResult.SUCCESS, obCCom.Open());
                BoardTestHelper.Connect(obCCom);
                obPage = new FormDeviceInfo(obMainForm, obCCom);
                obPage.Show();

                // Over DFU the Remap box is hidden, while the bank 3 box stays enabled.
                Assert.False(Get<CheckBox>(obPage, "checkBox_Remap").Visible);
                Assert.True(Get<CheckBox>(obPage, "checkBoxBank3").Enabled);
                obPage.Dispose();
                obCCom.Close();
            }
            finally
            {
                CConfig.SetPortType("UART", true);
                BoardTestHelper.Reset();
            }
        }

        [Fact]
        public void SPIMChooser_NeedsTypeAndSize_DeletesOnlyAddedTypes()
        {
            CBootLoader obBootLoader;
            CCom obCCom = OpenBoard("0x91", out obBootLoader);
            // A user type named Mine, with value 2 and no size, is added and made the saved
            // choice. It becomes item 3 after the built-in types.
            CConfig.AddOneEXTFlashInfo("Mine", 2, "");
            CConfig.SetEnBank3FlashTypeName("Mine", true);
            List<string> texts = new List<string>();
            Timer timer = AnswerMessageBoxes(DialogResult.OK, texts);
            try
            {
                FormSPIMChoose obDialog = new FormSPIMChoose(obCCom);
                List<string> reported = new List<string>();
                // Each report the chooser sends to its page is recorded as name,value,size.
                obDialog.ShowSPIMTypeEvent += (strName, iValue, strSize) => reported.Add(strName + "," + iValue + "," + strSize);
                ListView types = Get<ListView>(obDialog, "listView_SPIMType");
                ComboBox size = Get<ComboBox>(obDialog, "comboBox_Bank3Size");
                // The saved type starts checked; it has no size yet.
                Assert.Equal(new[] { 3 }, types.CheckedIndices.Cast<int>());
                Assert.Equal(-1, size.SelectedIndex);

                types.Items[3].Checked = false;
                // With nothing checked, OK gives SPIMType_NoChoose_Info. With Mine checked but no
                // size, OK gives Bank3_Size_Info.
                Raise(obDialog, "button_OK_Click");
                types.Items[3].Checked = true;
                Raise(obDialog, "button_OK_Click");
                // Built-in types keep their size and cannot be deleted.
                types.Items[2].Checked = true;
                // For a built-in type the size box is disabled, and delete is refused with
                // SPIM_Cannot_Delete_Info, leaving 4 items.
                Assert.False(size.Enabled);
                Raise(obDialog, "button_delete_Click");
                Assert.Equal(4, types.Items.Count);

                types.Items[3].Checked = true;
                // Deleting Mine removes it from the list and from the XML store. Because it was
                // the saved type, the chooser reports GD25Q127C,1,16MB and saves that name.
                Raise(obDialog, "button_delete_Click");

                Assert.Equal(new[] { Info("SPIMType_NoChoose_Info"), Info("Bank3_Size_Info"), Info("SPIM_Cannot_Delete_Info") }, texts);
                Assert.Equal(3, types.Items.Count);
                List<string> names = new List<string>(), sizes = new List<string>();
                List<int> values = new List<int>();
                CConfig.GetFlashTypeFromXml(ref names, ref values, ref sizes);
                Assert.DoesNotContain("Mine", names);
                // The deleted type was the saved one: the default type replaces it.
                Assert.Equal(new[] { "GD25Q127C,1,16MB" }, reported);
                Assert.Equal("GD25Q127C", CConfig.GetEnBank3FlashTypeName());
                obDialog.Dispose();
            }
            finally
            {
                timer.Stop();
                // Mine is deleted again here in case the test stopped before its own delete.
                CConfig.DeleteOneEXTFlashInfo("Mine");
                ResetBank3Settings();
            }
        }

        [Fact]
        public void AutoDetect_FindsTheFittedFlashType_KeptUnderANewName()
        {
            CBootLoader obBootLoader;
            // The board is opened with flash type 0x90, which detection recognises. Message boxes
            // are answered Yes so that detection goes ahead.
            FormSPIMChoose obDialog = new FormSPIMChoose(OpenBoard("0x90", out obBootLoader));
            List<string> texts = new List<string>();
            Timer timer = AnswerMessageBoxes(DialogResult.Yes, texts);
            try
            {
                // The name dialog is tried three times: an empty name gives Isnot_Empty_Info, the
                // existing GD25Q127C gives SPIMName_Same_Info, and Detected is accepted.
                WhenShown<FormAutoDetectName>(obName =>
                {
                    Raise(obName, "buttonOK_Click");
                    Get<TextBox>(obName, "textBoxName").Text = "GD25Q127C";
                    Raise(obName, "buttonOK_Click");
                    Get<TextBox>(obName, "textBoxName").Text = "Detected";
                    Raise(obName, "buttonOK_Click");
                });
                Raise(obDialog, "button_AutoDetect_Click");

                Assert.Equal(new[] { Info("SPIM_Autodetect_Info"), Info("Isnot_Empty_Info"), Info("SPIMName_Same_Info") }, texts);
                // The detected type is added to the list as item 3 under the chosen name.
                Assert.Equal("Detected", Get<ListView>(obDialog, "listView_SPIMType").Items[3].SubItems[1].Text);
                List<string> names = new List<string>(), sizes = new List<string>();
                List<int> values = new List<int>();
                CConfig.GetFlashTypeFromXml(ref names, ref values, ref sizes);
                // Type 2 (plain SPI) is the one the board's flash answers to; the size is left to
                // the user.
                Assert.Equal(2, values[names.IndexOf("Detected")]);
                Assert.Equal("", sizes[names.IndexOf("Detected")]);
                // The test page is erased again.
                Assert.Equal(BoardTestHelper.Erased(1024), BoardTestHelper.Read(obBootLoader, 0x08400000, 1024));
            }
            finally
            {
                timer.Stop();
                obDialog.Dispose();
                // The detected entry is removed from the XML store so that later tests see only
                // the built-in types.
                CConfig.DeleteOneEXTFlashInfo("Detected");
            }
        }

        [Fact]
        public void AutoDetect_FailsWithoutFlash_RefusedUnderReadProtection()
        {
            CBootLoader obBootLoader;
            // With flash type 0 on the board, detection finds nothing and no type is added, so
            // three items remain.
            FormSPIMChoose obDialog = new FormSPIMChoose(OpenBoard("0", out obBootLoader));
            List<string> texts = new List<string>();
            Timer timer = AnswerMessageBoxes(DialogResult.Yes, texts);
            try
            {
                Raise(obDialog, "button_AutoDetect_Click");
                obBootLoader.ReadoutProtect(1);
                BoardTestHelper.AssertDone(obBootLoader);
                // Under readout protection, the second click shows only
                // Info_FlashStatus_RDP_Warning2 and never reaches the confirmation prompt, so the
                // refusal comes before detection is offered.
                Raise(obDialog, "button_AutoDetect_Click");

                Assert.Equal(new[] { Info("SPIM_Autodetect_Info"), Info("SPIM_Autodetect_Failed_Info"), Info("Info_FlashStatus_RDP_Warning2") }, texts);
                Assert.Equal(3, Get<ListView>(obDialog, "listView_SPIMType").Items.Count);

                // A chooser made without a link has no board to detect.
                texts.Clear();
                // A chooser made without a port still asks for confirmation and then reports
                // failure.
                using (FormSPIMChoose obUnlinked = new FormSPIMChoose())
                {
                    Raise(obUnlinked, "button_AutoDetect_Click");
                }
                Assert.Equal(new[] { Info("SPIM_Autodetect_Info"), Info("SPIM_Autodetect_Failed_Info") }, texts);
            }
            finally
            {
                timer.Stop();
                obDialog.Dispose();
            }
        }
    }
}
