/*
 * Exercises FormOperation and FormProgress inside a FormMain that is never shown, working the
 * board over its COM port through the CBootLoader returned by OpenPage. Each test opens the page
 * with an empty file list and may first write to or configure the board through setUp. It then
 * sets controls by name and queues the answers to the file, address, sector and message dialogs
 * before raising the handler that opens them. Next waits for the progress page to finish, while
 * Refused collects message-box texts and checks that the page stayed. Results are read from the
 * log, from saved configuration and from the board itself. The file list lives in static fields
 * and in the configuration, so every finally calls Close to empty it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ElroNex;
using RenvaTix;
using Xunit;
using static Tests.UiTestHelper;

namespace Tests
{
    /// <summary>
    /// The operation page (FormOperation) and the progress page it opens, created for real under
    /// Xvfb against the board on its COM port: the user's choices on the page, its dialogs
    /// answered, Next, and the board afterwards.
    /// </summary>
    public class OperationPageTests
    {
        /// <summary>
        /// Flash base and sector size; board addresses below are built as FLASH + k × SECTOR, and
        /// sector dialogs take the index k.
        /// </summary>
        private const uint FLASH = BoardTestHelper.FLASH;
        private const int SECTOR = BoardTestHelper.SECTOR;

        /// <summary>
        /// The board connected over its COM port and FormMain on the operation page, with no file
        /// listed (the list is shared by every page and kept in the configuration).
        /// </summary>
        private static FormOperation OpenPage(out FormMain obMainForm, out CBootLoader obBootLoader, Action<CBootLoader> setUp = null)
        {
            // Emptied before FormMain is built, so the new page does not pick up files that an
            // earlier test left in the lists or the configuration.
            ClearFiles();
            obMainForm = new FormMain();
            obMainForm.SetChildForm(FormMain.ChildFormType.NONE);
            CCom obCCom = BoardTestHelper.OpenCom();
            obBootLoader = BoardTestHelper.Connect(obCCom);
            if (setUp != null)
            {
                // setUp runs on the connected board before the page is created, so the page reads
                // the state it leaves behind, for example an sLib that is already enabled.
                setUp(obBootLoader);
            }
            // The COM port is handed over before the switch to OPERATION, so the page opens with
            // this board selected.
            obMainForm.SetSelectedCom(obCCom);
            obMainForm.SetChildForm(FormMain.ChildFormType.OPERATION);
            return Page(obMainForm);
        }

        /// <summary>
        /// The page closed and its file list emptied, so that no other page finds these files.
        /// </summary>
        private static void Close(FormMain obMainForm)
        {
            obMainForm.SetChildForm(FormMain.ChildFormType.NONE);
            ClearFiles();
        }

        private static void ClearFiles()
        {
            FormOperation.listFileInfo.Clear();
            FormOperation.m_listFilePath.Clear();
            FormOperation.m_listStartAddress.Clear();
            // An empty list is saved to the configuration as well, since pages created later
            // reload files from it.
            CConfig.AddMultiFileInfo(new List<SFileInfo>());
        }

        private static FormOperation Page(FormMain obMainForm)
        {
            // Reads FormMain's private child field. The cast gives null whenever the progress page
            // is the child, which Refused and Back rely on.
            return Get<Form>(obMainForm, "m_obChildForm") as FormOperation;
        }

        private static void Choose(FormOperation obPage, string strRadio)
        {
            Get<RadioButton>(obPage, strRadio).Checked = true;
        }

        /// <summary>
        /// Next, then the progress page until the operation has ended. FormMain is not shown in
        /// the tests, so the page gets its window here.
        /// </summary>
        private static FormProgress Next(FormMain obMainForm)
        {
            // An accepted Next replaces the child with a FormProgress; a refused one leaves
            // FormOperation, and the NotNull below fails.
            Raise(Page(obMainForm), "buttonNext_Click");
            FormProgress obProgress = Get<Form>(obMainForm, "m_obChildForm") as FormProgress;
            Assert.NotNull(obProgress);
            // Reading Handle creates the window, which is the only way the progress page gets one,
            // since FormMain is never shown.
            Assert.NotEqual(IntPtr.Zero, obProgress.Handle);
            // Back is only enabled after the operation ends, whether it succeeded or failed, so
            // the log read afterwards is complete.
            PumpUntil(() => Get<Button>(obProgress, "buttonBack").Enabled);
            return obProgress;
        }

        /// <summary>
        /// Next refused on the page: the texts of the message boxes it showed (answered with
        /// answer).
        /// </summary>
        private static List<string> Refused(FormMain obMainForm, DialogResult answer = DialogResult.OK)
        {
            List<string> texts = new List<string>();
            // Started before the handler, because its message boxes are modal and would block
            // Raise. Every box gets answer, and its text is added to texts in the order shown.
            Timer timer = AnswerMessageBoxes(answer, texts);
            Raise(Page(obMainForm), "buttonNext_Click");
            // The condition never holds, so this pumps for 200 ms, letting late boxes be answered
            // before the timer stops and can no longer answer a box from a later step.
            Pump(() => false, 200);
            timer.Stop();
            // Still being on the operation page is what shows that Next was refused, with or
            // without any message.
            Assert.NotNull(Page(obMainForm));
            return texts;
        }

        private static ListView Files(FormOperation obPage)
        {
            return Get<ListView>(obPage, "listView_MultiFileList");
        }

        private static string Log(FormProgress obProgress)
        {
            return Get<TextBox>(obProgress, "textBoxInfo").Text;
        }

        private static FormOperation Back(FormMain obMainForm, FormProgress obProgress)
        {
            Raise(obProgress, "buttonBack_Click");
            return Page(obMainForm);
        }

        /// <summary>
        /// Add: the file chosen in the file dialog, and for a BIN file its start address typed
        /// into the address dialog.
        /// </summary>
        private static void AddFile(FormOperation obPage, string strPath, string strBinAddress = null)
        {
            // Both answers are queued before Add runs, because the file dialog and then the
            // address dialog open modally from its handler.
            AnswerFileDialog(strPath);
            if (strBinAddress != null)
            {
                // The address is typed as hex without a prefix, for example "08020000". The
                // dialog's own OK check accepts only that, as BinAddressDialog_NeedsAHexAddress
                // shows.
                WhenShown<BinFileAddressForm>(f =>
                {
                    Get<TextBox>(f, "textBoxAddr").Text = strBinAddress;
                    Raise(f, "buttonOK_Click");
                });
            }
            Raise(obPage, "button_AddFile_Click");
        }

        /// <summary>
        /// The sector dialog the handler opens, answered with the given sectors checked and OK.
        /// </summary>
        private static void MapSectors(FormOperation obPage, string strHandler, int[] aSectors)
        {
            WhenShown<FormFlashMapping>(f =>
            {
                // Sectors are checked by index from FLASH. The upload test shows that index 5 is
                // the sector at FLASH + 5 × SECTOR.
                Get<MapingList>(f, "mapingListFlash").Check(aSectors, true);
                Raise(f, "buttonOK_Click");
            });
            Raise(obPage, strHandler);
        }

        /// <summary>
        /// A Motorola S-record file (S3 records) of data at uiAddress.
        /// </summary>
        private static string WriteS19(string strName, uint uiAddress, byte[] data)
        {
            // A fixed header record comes first. Each S3 record then holds a count byte, a
            // four-byte big-endian address, up to 16 data bytes and a checksum.
            StringBuilder sb = new StringBuilder("S00600004844521B\n");
            for (int i = 0; i < data.Length; i += 16)
            {
                // The last record takes the remainder: 3000 bytes make 187 full records and a
                // final one of 8 bytes.
                int n = Math.Min(16, data.Length - i);
                // The count covers 4 address bytes, the data and the checksum, so 16 data bytes
                // give 21 (0x15) and 8 give 13 (0x0D).
                List<byte> record = new List<byte> { (byte)(n + 5) };
                // BitConverter gives host byte order, so reversing it writes the address most
                // significant byte first on a little-endian host. Address 0x00010010, for example,
                // becomes 00 01 00 10.
                record.AddRange(Enumerable.Reverse(BitConverter.GetBytes(uiAddress + (uint)i)));
                record.AddRange(data.Skip(i).Take(n));
                sb.Append("S3").Append(string.Concat(record.Select(b => b.ToString("X2"))));
                // The checksum is the one's complement of the sum of count, address and data
                // bytes; the cast to byte keeps only the low byte of that complement.
                sb.AppendFormat("{0:X2}\n", (byte)~record.Sum(b => b));
            }
            // A fixed end record closes the file.
            sb.Append("S70508000000F2\n");
            string strPath = BoardTestHelper.TempPath(strName);
            File.WriteAllText(strPath, sb.ToString());
            return strPath;
        }

        /// <summary>
        /// An option-byte file: the 24 option bytes with their complements at 0x1FFFF800.
        /// </summary>
        private static string WriteOptionBytes(string strName, byte rdp, byte data0)
        {
            // All 24 values default to 0xFF; value 0 takes rdp and value 2 takes data0.
            byte[] values = Enumerable.Repeat((byte)0xFF, 24).ToArray();
            values[0] = rdp;
            values[2] = data0;
            // Each value is followed by its complement, so value k sits at 0x1FFFF800 + 2k. That
            // puts data0 at 0x1FFFF804, which the download test reads back, and value 4 at
            // 0x1FFFF808, which the write-protection tests read.
            return BoardTestHelper.WriteHex(strName, 0x1FFFF800, values.SelectMany(v => new[] { v, (byte)~v }).ToArray());
        }

        private static bool SlibOn(CBootLoader obBootLoader)
        {
            uint status, pages, count;
            // Pages and count are read but not used; bit 0x08 of status is what these tests take
            // as sLib being on.
            Assert.Equal(0, ATBLLIB.ATBL_GetSlibStatus(obBootLoader.m_hHandle, out status, out pages, out count));
            return (status & 0x08) != 0;
        }

        // ---- Download ----

        [Fact]
        public void Download_HexS19AndBin_WithOptions_BoardHoldsTheFiles()
        {
            FormMain obMainForm;
            CBootLoader obBootLoader;
            FormOperation obPage = OpenPage(out obMainForm, out obBootLoader);
            try
            {
                // Three images of different sizes, one for each file format, so each read-back
                // compares exactly its own length.
                byte[] hex = BoardTestHelper.Firmware(5000, 1), s19 = BoardTestHelper.Firmware(3000, 2), bin = BoardTestHelper.Firmware(4096, 3);
                Choose(obPage, "radioButtonDownload");
                // HEX at FLASH, S19 at FLASH + 0x10000, and BIN placed at 08020000 through the
                // address dialog. All three are read back later at FLASH, FLASH + 0x10000 and
                // FLASH + 0x20000.
                AddFile(obPage, BoardTestHelper.WriteHex("app.hex", FLASH, hex));
                AddFile(obPage, WriteS19("data.s19", FLASH + 0x10000, s19));
                AddFile(obPage, BoardTestHelper.WriteBin("tail.bin", bin), "08020000");
                // Column 1 holds the file name, in the order the files were added.
                Assert.Equal(new[] { "app.hex", "data.s19", "tail.bin" }, Files(obPage).Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));

                Get<RadioButton>(obPage, "radioButtonEraseNecessary").Checked = true;
                Get<CheckBox>(obPage, "checkBoxVerify").Checked = true;
                Get<CheckBox>(obPage, "checkBoxJump").Checked = false;
                // SN at 0803FFFC, starting at 5 with step 2. The board then holds 5 as four
                // little-endian bytes, and the saved next number becomes 5 + 2 = 7, as asserted
                // below.
                Get<CheckBox>(obPage, "cbox_writeSN").Checked = true;
                Get<TextBox>(obPage, "textBox_SNAddr").Text = "0803FFFC";
                Get<TextBox>(obPage, "textBox_SNNum").Text = "00000005";
                Get<TextBox>(obPage, "textBox_SNStep").Text = "2";
                Get<CheckBox>(obPage, "checkBoxOptionByte").Checked = true;
                // The option-byte file comes from its own dialog. Its data0 of 0x12 is read back
                // at 0x1FFFF804 once Next has run.
                AnswerFileDialog(WriteOptionBytes("ob.hex", 0xA5, 0x12));
                Raise(obPage, "buttonDlgOptionByte_Click");
                // sLib on pages 8 to 9, data from page 9 (the lists start at page 2).
                Get<CheckBox>(obPage, "checkBox_EnableSlib").Checked = true;
                Get<TextBox>(obPage, "textBox_SlibPassword").Text = "1234ABCD";
                Get<ComboBox>(obPage, "comboBox_StartPage").SelectedIndex = 6;
                Get<ComboBox>(obPage, "comboBox_StartDataPage").SelectedIndex = 7;
                Get<ComboBox>(obPage, "comboBox_EndPage").SelectedIndex = 7;
                // Without read protection the warning comes; "don't show again", then OK.
                Get<CheckBox>(obPage, "checkBoxEnableRDP").Checked = false;
                // The warning is switched on before Next so that the box appears whatever earlier
                // tests saved. Ticking its checkbox is what leaves RDPMessageShow saved as "0".
                CConfig.SetRDPMessageShow(true, true);
                WhenShown<RDPMessageBox>(f =>
                {
                    Get<CheckBox>(f, "checkBox_showagain").Checked = true;
                    Raise(f, "button_OK_Click");
                });

                FormProgress obProgress = Next(obMainForm);

                string strLog = Log(obProgress);
                // The log ends with the success text. Each file gets a line made of the download
                // text followed by the file name in brackets.
                Assert.EndsWith(Info("Info_Progress_Operation_Success"), strLog);
                Assert.Contains(Info("Info_Operation_Download") + "------(app.hex)", strLog);
                Assert.Contains(Info("Info_Operation_Download") + "------(data.s19)", strLog);
                Assert.Equal(hex, BoardTestHelper.Read(obBootLoader, FLASH, hex.Length));
                Assert.Equal(s19, BoardTestHelper.Read(obBootLoader, FLASH + 0x10000, s19.Length));
                Assert.Equal(bin, BoardTestHelper.Read(obBootLoader, FLASH + 0x20000, bin.Length));
                Assert.Equal(new byte[] { 5, 0, 0, 0 }, BoardTestHelper.Read(obBootLoader, 0x0803FFFC, 4));
                // Value 2 of the option-byte file is at offset 2 × 2 = 4.
                Assert.Equal(0x12, BoardTestHelper.Read(obBootLoader, 0x1FFFF804, 1)[0]);
                // The page's sLib choices reached the board.
                Assert.True(SlibOn(obBootLoader));
                Assert.Equal("0", Saved("RDPMessageShow"));
                Assert.Equal("00000007", Saved("DownloadSNLastNum"));
            }
            finally
            {
                Close(obMainForm);
            }
        }

        [Fact]
        public void Download_EraseModes_WholeChipClearsOtherSectors_NoEraseKeepsOldBits()
        {
            FormMain obMainForm;
            CBootLoader obBootLoader;
            // A marker byte in sector 100, written before the page opens. Whole-chip erase must
            // return it to 0xFF even though the file covers only sector 0.
            FormOperation obPage = OpenPage(out obMainForm, out obBootLoader, b => BoardTestHelper.Write(b, FLASH + 100 * SECTOR, new byte[] { 0x5A }));
            try
            {
                // A single sector of data, so the file itself touches sector 0 only.
                byte[] hex = BoardTestHelper.Firmware(SECTOR, 4);
                Choose(obPage, "radioButtonDownload");
                AddFile(obPage, BoardTestHelper.WriteHex("one.hex", FLASH, hex));
                Get<CheckBox>(obPage, "checkBoxJump").Checked = false;
                Get<CheckBox>(obPage, "checkBoxEnableRDP").Checked = false;
                Get<CheckBox>(obPage, "checkBox_EnableSlib").Checked = false;
                Get<CheckBox>(obPage, "cbox_writeSN").Checked = false;
                Get<CheckBox>(obPage, "checkBoxOptionByte").Checked = false;
                Get<CheckBox>(obPage, "checkBoxVerify").Checked = true;
                // Warning off, so no RDPMessageBox blocks Next in either run.
                CConfig.SetRDPMessageShow(false, true);

                Get<RadioButton>(obPage, "radioButtonGlobalErase").Checked = true;
                // The SN boxes are not read while the SN is not written.
                Get<TextBox>(obPage, "textBox_SNAddr").Text = "";
                FormProgress obProgress = Next(obMainForm);
                Assert.EndsWith(Info("Info_Progress_Operation_Success"), Log(obProgress));
                Assert.Equal(0xFF, BoardTestHelper.Read(obBootLoader, FLASH + 100 * SECTOR, 1)[0]);

                // Another image over the first without erasing: programming only clears bits, so
                // the verify finds the difference.
                obPage = Back(obMainForm, obProgress);
                Get<TextBox>(obPage, "textBox_SNAddr").Text = "0803FFFC";
                // The first file is removed and a different one-sector image is added at the same
                // address.
                Files(obPage).Items[0].Selected = true;
                Raise(obPage, "button_DeleteFile_Click");
                AddFile(obPage, BoardTestHelper.WriteHex("two.hex", FLASH, BoardTestHelper.Firmware(SECTOR, 9)));
                Get<RadioButton>(obPage, "radioButtonNoErase").Checked = true;
                obProgress = Next(obMainForm);
                Assert.DoesNotContain(Info("Info_Progress_Operation_Success"), Log(obProgress));
                // Without an erase, flash keeps the bitwise AND of the two images: 0xF0 programmed
                // over 0x3C, for example, reads back as 0x30. That is why the verify fails.
                Assert.Equal(hex[0] & BoardTestHelper.Firmware(SECTOR, 9)[0], BoardTestHelper.Read(obBootLoader, FLASH, 1)[0]);
            }
            finally
            {
                Close(obMainForm);
            }
        }

        [Fact]
        public void Download_RefusedBeforeAnythingIsWritten_WithTheReason()
        {
            FormMain obMainForm;
            CBootLoader obBootLoader;
            FormOperation obPage = OpenPage(out obMainForm, out obBootLoader);
            try
            {
                Choose(obPage, "radioButtonDownload");
                Get<CheckBox>(obPage, "checkBox_EnableSlib").Checked = false;
                Get<CheckBox>(obPage, "cbox_writeSN").Checked = false;
                Get<CheckBox>(obPage, "checkBoxOptionByte").Checked = false;
                Get<CheckBox>(obPage, "checkBoxEnableRDP").Checked = true;
                Get<CheckBox>(obPage, "checkBoxJump").Checked = false;

                // A file past the end of the flash.
                AddFile(obPage, BoardTestHelper.WriteBin("end.bin", BoardTestHelper.Firmware(4096, 5)), "0803F800");
                // Only the invalid-address message is shown for a 4096-byte file placed at
                // 0803F800, and the refusal comes before anything is written.
                Assert.Equal(new[] { Info("File_Addr_Invalid_Info") }, Refused(obMainForm));
                Files(obPage).Items[0].Selected = true;
                Raise(obPage, "button_DeleteFile_Click");
                // Deleting the selected row also removes it from the static list that Next reads.
                Assert.Empty(FormOperation.listFileInfo);

                // A second file in a sector the first already uses is not listed.
                AddFile(obPage, BoardTestHelper.WriteHex("a.hex", FLASH, BoardTestHelper.Firmware(0x100, 6)));
                List<string> texts = new List<string>();
                // The overlap message appears during Add, not during Next, so the timer has to run
                // before AddFile and is pumped until one text is recorded.
                Timer timer = AnswerMessageBoxes(DialogResult.OK, texts);
                // b.bin at 08000400 is 0x400 above a.hex's start. The message names the listed
                // file first, then the new one, joined by " / ", and only a.hex stays listed.
                AddFile(obPage, BoardTestHelper.WriteBin("b.bin", BoardTestHelper.Firmware(0x100, 7)), "08000400");
                Pump(() => texts.Count > 0, 2000);
                timer.Stop();
                Assert.Equal(new[] { Info("MultiFile_AddressPage_Same_Info") + "a.hex / b.bin" }, texts);
                Assert.Single(FormOperation.listFileInfo);

                // The serial number inside the file.
                Get<CheckBox>(obPage, "cbox_writeSN").Checked = true;
                Get<TextBox>(obPage, "textBox_SNAddr").Text = "08000010";
                Assert.Equal(new[] { Info("SN_Addr_Invalid_Info") }, Refused(obMainForm));
                Get<CheckBox>(obPage, "cbox_writeSN").Checked = false;

                // Read protection asked for, with a jump after the download, or also by the
                // option-byte file.
                Get<CheckBox>(obPage, "checkBoxJump").Checked = true;
                // With jump ticked alongside read protection, the single message is the jump
                // conflict.
                Assert.Equal(new[] { Info("Info_RDP_Jump_Error") }, Refused(obMainForm));
                Get<CheckBox>(obPage, "checkBoxJump").Checked = false;
                Get<CheckBox>(obPage, "checkBoxOptionByte").Checked = true;
                // An option-byte file with rdp 0x00, alongside the ticked RDP box, gives the
                // conflict message.
                AnswerFileDialog(WriteOptionBytes("rdp.hex", 0x00, 0xFF));
                Raise(obPage, "buttonDlgOptionByte_Click");
                Assert.Equal(new[] { Info("Info_RDP_Conflict_Error") }, Refused(obMainForm));

                // No read protection: the warning, with "don't show again" ticked and unticked,
                // then Cancel. It comes again next time.
                Get<CheckBox>(obPage, "checkBoxOptionByte").Checked = false;
                Get<CheckBox>(obPage, "checkBoxEnableRDP").Checked = false;
                CConfig.SetRDPMessageShow(true, true);
                WhenShown<RDPMessageBox>(f =>
                {
                    Get<CheckBox>(f, "checkBox_showagain").Checked = true;
                    Get<CheckBox>(f, "checkBox_showagain").Checked = false;
                    Raise(f, "button_Cancel_Click");
                });
                // Cancel on the warning refuses Next without any message box. Because the box
                // ended up unticked, RDPMessageShow stays saved as "1".
                Assert.Empty(Refused(obMainForm));
                Assert.Equal("1", Saved("RDPMessageShow"));

                // No refusal on this page wrote anything: the first 0x100 bytes are still erased.
                Assert.Equal(BoardTestHelper.Erased(0x100), BoardTestHelper.Read(obBootLoader, FLASH, 0x100));
            }
            finally
            {
                Close(obMainForm);
            }
        }

        [Fact]
        public void Download_SlibSettingsChecked_FilesKeptOutOfAnEnabledSlib()
        {
            FormMain obMainForm;
            CBootLoader obBootLoader;
            FormOperation obPage = OpenPage(out obMainForm, out obBootLoader);
            try
            {
                Choose(obPage, "radioButtonDownload");
                // A file in sector 8, the page that the second half of this test keeps under an
                // enabled sLib.
                AddFile(obPage, BoardTestHelper.WriteHex("lib.hex", FLASH + 8 * SECTOR, BoardTestHelper.Firmware(0x100, 8)));
                Get<CheckBox>(obPage, "cbox_writeSN").Checked = false;
                Get<CheckBox>(obPage, "checkBoxOptionByte").Checked = false;
                Get<CheckBox>(obPage, "checkBoxEnableRDP").Checked = false;
                CConfig.SetRDPMessageShow(false, true);
                Get<CheckBox>(obPage, "checkBox_EnableSlib").Checked = true;
                // FFFFFFFF is refused as a password. 1234ABCD gets past that check, and the
                // default page choice then fails the start-page check.
                Get<TextBox>(obPage, "textBox_SlibPassword").Text = "FFFFFFFF";
                Assert.Equal(new[] { Info("Info_Slib_Password_InputError") }, Refused(obMainForm));
                Get<TextBox>(obPage, "textBox_SlibPassword").Text = "1234ABCD";
                Assert.Equal(new[] { Info("Info_SLIB_STARTPAGE_ERROR") }, Refused(obMainForm));
                // The data must start after the code.
                Get<ComboBox>(obPage, "comboBox_StartPage").SelectedIndex = 6;
                Get<ComboBox>(obPage, "comboBox_StartDataPage").SelectedIndex = 6;
                Get<ComboBox>(obPage, "comboBox_EndPage").SelectedIndex = 8;
                // A data start equal to the code start gives Enable_Error2. Nothing was sent to
                // the board, so sLib stays off.
                Assert.Equal(new[] { Info("Info_Slib_Enable_Error2") }, Refused(obMainForm));
                Assert.False(SlibOn(obBootLoader));
            }
            finally
            {
                Close(obMainForm);
            }

            // With sLib on over pages 8 to 9, a file there is refused and sLib cannot be enabled
            // again.
            obPage = OpenPage(out obMainForm, out obBootLoader, b => Assert.Equal(0, ATBLLIB.ATBL_EnableSlib(b.m_hHandle, 0x1234ABCD, 8, 9, 9)));
            try
            {
                Choose(obPage, "radioButtonDownload");
                Assert.Equal(Info("Info_Enable"), Get<Label>(obPage, "label_SlibStatusInfo").Text);
                Assert.Equal("page8--0x8004000", Get<ComboBox>(obPage, "comboBox_StartPage").Text);
                AddFile(obPage, BoardTestHelper.WriteHex("lib.hex", FLASH + 8 * SECTOR, BoardTestHelper.Firmware(0x100, 8)));
                Get<CheckBox>(obPage, "cbox_writeSN").Checked = false;
                Get<CheckBox>(obPage, "checkBoxOptionByte").Checked = false;
                Get<CheckBox>(obPage, "checkBoxEnableRDP").Checked = false;
                Get<CheckBox>(obPage, "checkBox_EnableSlib").Checked = true;
                Get<TextBox>(obPage, "textBox_SlibPassword").Text = "1234ABCD";
                // Enabling an sLib that is already on is refused.
                Assert.Equal(new[] { Info("Info_SLIB_HASBEEN_ENABLE_ERROR") }, Refused(obMainForm));
                Get<CheckBox>(obPage, "checkBox_EnableSlib").Checked = false;
                // With the enable box unticked, the file alone is refused: a single text ending in
                // the file name and the in-sLib message.
                List<string> texts = Refused(obMainForm);
                Assert.Single(texts);
                Assert.EndsWith("lib.hex " + Info("Info_Slib_OperatePage_InSlib"), texts[0]);

                // A file that starts before sLib and runs into it is refused too.
                Files(obPage).Items[0].Selected = true;
                Raise(obPage, "button_DeleteFile_Click");
                // into.bin starts 0x400 below the 0x8004000 shown for page 8, so a sector longer
                // than 0x400 runs into the sLib pages.
                AddFile(obPage, BoardTestHelper.WriteBin("into.bin", BoardTestHelper.Firmware(SECTOR, 8)), "08003C00");
                texts = Refused(obMainForm);
                Assert.Single(texts);
                Assert.EndsWith("into.bin " + Info("Info_Slib_OperatePage_InSlib"), texts[0]);
            }
            finally
            {
                Close(obMainForm);
            }
        }

        [Fact]
        public void BinAddressDialog_NeedsAHexAddress()
        {
            BoardTestHelper.Reset();
            BinFileAddressForm obDialog = new BinFileAddressForm(null);
            // Each of these keeps the dialog open with one message. The empty text gives
            // Isnot_Empty_Info, and "8O000000", with a letter among the digits, gives
            // Input_HEX_Error_Info.
            foreach (string strAddress in new[] { "", "8O000000" })
            {
                List<string> texts = new List<string>();
                Timer timer = AnswerMessageBoxes(DialogResult.OK, texts);
                Get<TextBox>(obDialog, "textBoxAddr").Text = strAddress;
                Raise(obDialog, "buttonOK_Click");
                timer.Stop();
                // A DialogResult other than OK means the dialog has not accepted the address.
                Assert.NotEqual(DialogResult.OK, obDialog.DialogResult);
                Assert.Equal(new[] { Info(strAddress == "" ? "Isnot_Empty_Info" : "Input_HEX_Error_Info") }, texts);
            }
            Get<TextBox>(obDialog, "textBoxAddr").Text = "08004000";
            Raise(obDialog, "buttonOK_Click");
            Assert.Equal(DialogResult.OK, obDialog.DialogResult);
            // GetAddr returns the text as it was typed.
            Assert.Equal("08004000", obDialog.GetAddr());
        }

        // ---- Erase ----

        [Fact]
        public void Erase_SelectedSectorsThenWholeChip()
        {
            FormMain obMainForm;
            CBootLoader obBootLoader;
            FormOperation obPage = OpenPage(out obMainForm, out obBootLoader, b =>
            {
                // Marker bytes in sectors 3 and 4. Erasing the selection {3} must clear the first
                // and keep 0x44 in the second.
                BoardTestHelper.Write(b, FLASH + 3 * SECTOR, new byte[] { 0x33 });
                BoardTestHelper.Write(b, FLASH + 4 * SECTOR, new byte[] { 0x44 });
            });
            try
            {
                Choose(obPage, "radioButtonErase");
                Get<RadioButton>(obPage, "radioButtonSelection").Checked = true;
                Assert.True(Get<Button>(obPage, "buttonDlgErase").Enabled);
                MapSectors(obPage, "buttonDlgErase_Click", new[] { 3 });
                FormProgress obProgress = Next(obMainForm);
                Assert.EndsWith(Info("Info_Erase_Operation_Success"), Log(obProgress));
                Assert.Equal(new byte[] { 0xFF }, BoardTestHelper.Read(obBootLoader, FLASH + 3 * SECTOR, 1));
                Assert.Equal(new byte[] { 0x44 }, BoardTestHelper.Read(obBootLoader, FLASH + 4 * SECTOR, 1));

                obPage = Back(obMainForm, obProgress);
                // Back returns to the page with the previous operation still chosen.
                Assert.True(Get<RadioButton>(obPage, "radioButtonErase").Checked);
                Get<RadioButton>(obPage, "radioButtonAll").Checked = true;
                // Whole-chip erase then clears sector 4 too.
                Next(obMainForm);
                Assert.Equal(new byte[] { 0xFF }, BoardTestHelper.Read(obBootLoader, FLASH + 4 * SECTOR, 1));
            }
            finally
            {
                Close(obMainForm);
            }
        }

        // ---- Upload ----

        [Fact]
        public void Upload_AllSectorsThenSelectedOnes_FileHoldsTheBoardsBytes()
        {
            // 128 sectors of data, all written at FLASH before the page opens, so the upload has
            // known bytes to compare.
            byte[] image = BoardTestHelper.Firmware(128 * SECTOR, 10);
            FormMain obMainForm;
            CBootLoader obBootLoader;
            FormOperation obPage = OpenPage(out obMainForm, out obBootLoader, b => BoardTestHelper.Write(b, FLASH, image));
            try
            {
                Choose(obPage, "radioButtonUpload");
                string strAll = BoardTestHelper.TempPath("all.bin");
                // The save path is answered first, as the upload handler asks for it before
                // opening the sector dialog.
                AnswerFileDialog(strAll);
                // Every index from 0 to 127, so the uploaded file equals the whole image.
                MapSectors(obPage, "buttonDlgUpload_Click", Enumerable.Range(0, 128).ToArray());
                FormProgress obProgress = Next(obMainForm);
                Assert.EndsWith(Info("Info_Upload_Operation_Success"), Log(obProgress));
                Assert.Equal(image, File.ReadAllBytes(strAll));

                obPage = Back(obMainForm, obProgress);
                string strOne = BoardTestHelper.TempPath("one.bin");
                AnswerFileDialog(strOne);
                MapSectors(obPage, "buttonDlgUpload_Click", new[] { 5 });
                Next(obMainForm);
                // Sector 5 alone: the file holds image bytes 5 × SECTOR up to 6 × SECTOR.
                Assert.Equal(image.Skip(5 * SECTOR).Take(SECTOR), File.ReadAllBytes(strOne));
            }
            finally
            {
                Close(obMainForm);
            }
        }

        /// <summary>
        /// Path boxes show long paths shortened, with the directories nearest the file replaced by
        /// "..".
        /// </summary>
        [Fact]
        public void LongUploadPath_ShownShortenedInItsBox()
        {
            string strDir = Path.Combine(Path.GetTempPath(), "BoardTests", "firmware-images", "keyboard-kb66");
            CConfig.SetUploadPath(Path.Combine(strDir, "uploaded-flash.bin"), true);
            FormMain obMainForm = null;
            try
            {
                CBootLoader obBootLoader;
                FormOperation obPage = OpenPage(out obMainForm, out obBootLoader);
                Choose(obPage, "radioButtonUpload");
                // The saved path is shown as …/firmware-images/../uploaded-flash.bin, with
                // keyboard-kb66 replaced by "..".
                Assert.Equal(Path.Combine(Path.GetDirectoryName(strDir), "..", "uploaded-flash.bin"), Get<TextBox>(obPage, "textBoxUploadPath").Text);
            }
            finally
            {
                if (obMainForm != null)
                {
                    Close(obMainForm);
                }
                // Cleared in every case, so later pages do not start with this upload path.
                CConfig.SetUploadPath("", true);
            }
        }

        // ---- Read and write protection ----

        [Fact]
        public void ReadProtection_EnabledThenDisabled_WhichErasesTheFlash()
        {
            FormMain obMainForm;
            CBootLoader obBootLoader;
            // A byte at FLASH that disabling read protection must erase back to 0xFF.
            FormOperation obPage = OpenPage(out obMainForm, out obBootLoader, b => BoardTestHelper.Write(b, FLASH, new byte[] { 0x22 }));
            try
            {
                Choose(obPage, "radioButtonProtection");
                // ED index 1 with RW index 0 gives read protection enabled, as the success text
                // asserted below shows.
                Get<ComboBox>(obPage, "comboBoxProtectionED").SelectedIndex = 1;
                Get<ComboBox>(obPage, "comboBoxProtectionRW").SelectedIndex = 0;
                // The confirmation box is answered Yes before Next opens it.
                AnswerMessageBox(DialogResult.Yes);
                FormProgress obProgress = Next(obMainForm);
                Assert.EndsWith(Info("Info_EnableRP_Operation_Success"), Log(obProgress));
                bool bProtected;
                Assert.Equal(0, obBootLoader.GetReadOutProtectiosStatus(out bProtected));
                Assert.True(bProtected);

                // A protected board: only protection and the CRC check are offered, and
                // protection only as "disable read protection".
                obPage = Back(obMainForm, obProgress);
                // A protected board disables Download, keeps Protection chosen, and offers only
                // Disable in the ED box.
                Assert.False(Get<RadioButton>(obPage, "radioButtonDownload").Enabled);
                Assert.True(Get<RadioButton>(obPage, "radioButtonProtection").Checked);
                Assert.Equal(new[] { Info("Info_Disable") }, Get<ComboBox>(obPage, "comboBoxProtectionED").Items.Cast<string>());
                AnswerMessageBox(DialogResult.Yes);
                obProgress = Next(obMainForm);
                Assert.EndsWith(Info("Info_DisableRP_Operation_Success"), Log(obProgress));
                Assert.Equal(0, obBootLoader.GetReadOutProtectiosStatus(out bProtected));
                Assert.False(bProtected);
                Assert.Equal(new byte[] { 0xFF }, BoardTestHelper.Read(obBootLoader, FLASH, 1));
            }
            finally
            {
                Close(obMainForm);
            }
        }

        [Fact]
        public void WriteProtection_OfSelectedSectors_EnabledThenDisabled()
        {
            FormMain obMainForm;
            CBootLoader obBootLoader;
            FormOperation obPage = OpenPage(out obMainForm, out obBootLoader);
            try
            {
                Choose(obPage, "radioButtonProtection");
                Get<ComboBox>(obPage, "comboBoxProtectionED").SelectedIndex = 1;
                // RW index 1 selects write protection. SelectionChangeCommitted only fires on user
                // input, so the handler is raised here, and it enables the sector button.
                Get<ComboBox>(obPage, "comboBoxProtectionRW").SelectedIndex = 1;
                Raise(obPage, "comboBoxProtectionRW_SelectionChangeCommitted");
                Assert.True(Get<Button>(obPage, "buttonDlgProtection").Enabled);
                // Sector 5 lies in WRP0's group of sectors 4 to 7, so only bit 1 clears: 0xFF −
                // 0x02 = 0xFD at 0x1FFFF808, value 4 of the option bytes.
                MapSectors(obPage, "buttonDlgProtection_Click", new[] { 5 });
                AnswerMessageBox(DialogResult.Yes);
                FormProgress obProgress = Next(obMainForm);
                Assert.EndsWith(Info("Info_EnableWP_Operation_Success"), Log(obProgress));
                // WRP0 bit 1 (sectors 4 to 7) cleared.
                Assert.Equal(0xFD, BoardTestHelper.Read(obBootLoader, 0x1FFFF808, 1)[0]);

                obPage = Back(obMainForm, obProgress);
                Get<ComboBox>(obPage, "comboBoxProtectionED").SelectedIndex = 0;
                // ED back to index 0, with its commit handler raised, disables the sector button.
                // Disabling write protection needs no sectors and restores 0xFF.
                Raise(obPage, "comboBoxProtectionED_SelectionChangeCommitted");
                Get<ComboBox>(obPage, "comboBoxProtectionRW").SelectedIndex = 1;
                Assert.False(Get<Button>(obPage, "buttonDlgProtection").Enabled);
                AnswerMessageBox(DialogResult.Yes);
                obProgress = Next(obMainForm);
                Assert.EndsWith(Info("Info_DisableWP_Operation_Success"), Log(obProgress));
                Assert.Equal(0xFF, BoardTestHelper.Read(obBootLoader, 0x1FFFF808, 1)[0]);
            }
            finally
            {
                Close(obMainForm);
            }
        }

        // ---- Firmware CRC ----

        [Fact]
        public void FirmwareCrc_MatchingThenNotMatching()
        {
            byte[] hex = BoardTestHelper.Firmware(5000, 11);
            FormMain obMainForm;
            CBootLoader obBootLoader;
            FormOperation obPage = OpenPage(out obMainForm, out obBootLoader, b => BoardTestHelper.Write(b, FLASH, hex));
            try
            {
                Choose(obPage, "radioButtonFWCRC");
                AddFile(obPage, BoardTestHelper.WriteHex("crc.hex", FLASH, hex));
                Get<TextBox>(obPage, "textBoxFillData").Text = "";
                // Empty fill data is refused with the text of label4 in quotes, followed by the
                // empty-input message.
                Assert.Equal(new[] { "\"" + Get<Label>(obPage, "label4").Text + "\"" + Info("Input_Null_Info") }, Refused(obMainForm));
                Get<TextBox>(obPage, "textBoxFillData").Text = "FF";
                FormProgress obProgress = Next(obMainForm);
                Assert.EndsWith(Info("Info_FWCRC_Operation_Success"), Log(obProgress));

                // One byte of the third sector cleared.
                BoardTestHelper.Write(obBootLoader, FLASH + 2 * SECTOR + 7, new byte[] { 0x00 });
                // Back and Next again, with the file still listed, now end with the failed-check
                // text.
                Back(obMainForm, obProgress);
                obProgress = Next(obMainForm);
                Assert.EndsWith(Info("Info_FWCRC_CheckFailed"), Log(obProgress));
            }
            finally
            {
                Close(obMainForm);
            }
        }

        // ---- Disable sLib ----

        [Fact]
        public void DisableSlib_WrongPasswordRefused_RightOneDisables()
        {
            FormMain obMainForm;
            CBootLoader obBootLoader;
            FormOperation obPage = OpenPage(out obMainForm, out obBootLoader, b => Assert.Equal(0, ATBLLIB.ATBL_EnableSlib(b.m_hHandle, 0x1234ABCD, 8, 9, 9)));
            try
            {
                Choose(obPage, "radioButton_DisableSlib");
                // Shows 3 attempts left at first and 2 after one wrong password; the board keeps
                // sLib on in between.
                Assert.Equal("3", Get<Label>(obPage, "label_SlibCount2").Text);
                Get<TextBox>(obPage, "textBox_SlibPassword").Text = "11111111";
                FormProgress obProgress = Next(obMainForm);
                // The page accepts a wrong password of the right form, so Next runs and the
                // failure shows only in the log.
                Assert.EndsWith(Info("Info_SLIB_PASSWORD_ERROR"), Log(obProgress));
                Assert.True(SlibOn(obBootLoader));

                obPage = Back(obMainForm, obProgress);
                Choose(obPage, "radioButton_DisableSlib");
                Assert.Equal("2", Get<Label>(obPage, "label_SlibCount2").Text);
                Get<TextBox>(obPage, "textBox_SlibPassword").Text = "1234ABCD";
                obProgress = Next(obMainForm);
                Assert.EndsWith(Info("Info_Progress_Operation_Success"), Log(obProgress));
                Assert.False(SlibOn(obBootLoader));
            }
            finally
            {
                Close(obMainForm);
            }
        }

        [Fact]
        public void DisableSlib_RefusedWhenOffOrWithoutAValidPassword()
        {
            FormMain obMainForm;
            CBootLoader obBootLoader;
            FormOperation obPage = OpenPage(out obMainForm, out obBootLoader);
            try
            {
                Choose(obPage, "radioButton_DisableSlib");
                // With sLib off, Next is refused with the already-disabled message.
                Assert.Equal(new[] { Info("Info_Slib_Hasbeen_Disable") }, Refused(obMainForm));
            }
            finally
            {
                Close(obMainForm);
            }

            obPage = OpenPage(out obMainForm, out obBootLoader, b => Assert.Equal(0, ATBLLIB.ATBL_EnableSlib(b.m_hHandle, 0x1234ABCD, 8, 9, 9)));
            try
            {
                Choose(obPage, "radioButton_DisableSlib");
                Get<TextBox>(obPage, "textBox_SlibPassword").Text = "";
                // An empty password and 00000000 are both refused on the page, and the board keeps
                // sLib on.
                Assert.Equal(new[] { Info("Info_Slib_Password_Null") }, Refused(obMainForm));
                Get<TextBox>(obPage, "textBox_SlibPassword").Text = "00000000";
                Assert.Equal(new[] { Info("Info_Slib_Password_InputError") }, Refused(obMainForm));
                Assert.True(SlibOn(obBootLoader));
            }
            finally
            {
                Close(obMainForm);
            }
        }

        // ---- What every operation refuses ----

        [Fact]
        public void Operations_WithoutTheirFileOrSectors_AreRefused()
        {
            // Upload path cleared first, so Upload starts without a file.
            CConfig.SetUploadPath("", true);
            FormMain obMainForm;
            CBootLoader obBootLoader;
            FormOperation obPage = OpenPage(out obMainForm, out obBootLoader);
            try
            {
                Choose(obPage, "radioButtonDownload");
                Assert.Equal(new[] { Info("Info_Operation_Download_File") }, Refused(obMainForm));
                Choose(obPage, "radioButtonFWCRC");
                Assert.Equal(new[] { Info("Info_Operation_FWCRC_File") }, Refused(obMainForm));
                Choose(obPage, "radioButtonErase");
                Get<RadioButton>(obPage, "radioButtonSelection").Checked = true;
                Assert.Equal(new[] { Info("Info_Operation_Erase_Page") }, Refused(obMainForm));

                Choose(obPage, "radioButtonUpload");
                Assert.Equal(new[] { Info("Info_Operation_Upload_File") }, Refused(obMainForm));
                // The file chosen, its sector dialog cancelled.
                string strPath = BoardTestHelper.TempPath("none.bin");
                AnswerFileDialog(strPath);
                // Cancelling the sector dialog leaves no sectors selected and creates no file at
                // the chosen path.
                WhenShown<FormFlashMapping>(f => Raise(f, "buttonCancel_Click"));
                Raise(obPage, "buttonDlgUpload_Click");
                Assert.Equal(new[] { Info("Info_Operation_Upload_Page") }, Refused(obMainForm));
                Assert.False(File.Exists(strPath));

                // Write protection: asked first, then refused.
                Choose(obPage, "radioButtonProtection");
                Get<ComboBox>(obPage, "comboBoxProtectionED").SelectedIndex = 1;
                Get<ComboBox>(obPage, "comboBoxProtectionRW").SelectedIndex = 1;
                // Even with Yes to the confirmation, write protection without sectors is refused.
                // The two texts come confirmation first, and option value 4 stays 0xFF.
                Assert.Equal(new[] { Info("Info_Operation_WP_E_Message"), Info("Info_Operation_WRP_Page") }, Refused(obMainForm, DialogResult.Yes));
                Assert.Equal(0xFF, BoardTestHelper.Read(obBootLoader, 0x1FFFF808, 1)[0]);
            }
            finally
            {
                Close(obMainForm);
            }
        }

        [Fact]
        public void Operations_Declined_ChangeNothing()
        {
            FormMain obMainForm;
            CBootLoader obBootLoader;
            FormOperation obPage = OpenPage(out obMainForm, out obBootLoader, b =>
            {
                BoardTestHelper.Write(b, FLASH, new byte[] { 0x11 });
                Assert.Equal(0, ATBLLIB.ATBL_EnableSlib(b.m_hHandle, 0x1234ABCD, 8, 9, 9));
            });
            try
            {
                // The page reads the sLib state with the download page; erasing the whole chip
                // over an enabled sLib is asked first.
                Choose(obPage, "radioButtonDownload");
                Choose(obPage, "radioButtonErase");
                Get<RadioButton>(obPage, "radioButtonAll").Checked = true;
                // No to the sLib warning for whole-chip erase refuses Next, and the marker 0x11
                // survives.
                Assert.Equal(new[] { Info("Info_Slib_No_Erase") }, Refused(obMainForm, DialogResult.No));
                Assert.Equal(new byte[] { 0x11 }, BoardTestHelper.Read(obBootLoader, FLASH, 1));

                Choose(obPage, "radioButtonProtection");
                Get<ComboBox>(obPage, "comboBoxProtectionED").SelectedIndex = 1;
                Get<ComboBox>(obPage, "comboBoxProtectionRW").SelectedIndex = 0;
                // No to the read-protection confirmation leaves the board unprotected.
                Assert.Equal(new[] { Info("Info_Operation_RP_E_Message") }, Refused(obMainForm, DialogResult.No));
                bool bProtected;
                Assert.Equal(0, obBootLoader.GetReadOutProtectiosStatus(out bProtected));
                Assert.False(bProtected);
            }
            finally
            {
                Close(obMainForm);
            }
        }

        // ---- Progress page ----

        [Fact]
        public void Progress_ShowsOperationFileSizeProgressTimeAndResult_BackReturnsToTheOperationPage()
        {
            FormMain obMainForm;
            CBootLoader obBootLoader;
            FormOperation obPage = OpenPage(out obMainForm, out obBootLoader);
            try
            {
                Choose(obPage, "radioButtonFWCRC");
                byte[] bin = BoardTestHelper.Firmware(3 * SECTOR, 12);
                // The data is written at 16 sectors from FLASH. That matches the bin's address
                // 08008000 because the 6144 B shown for 3 sectors means 2048 bytes per sector, and
                // 16 × 2048 = 0x8000.
                BoardTestHelper.Write(obBootLoader, FLASH + 16 * SECTOR, bin);
                string strPath = BoardTestHelper.WriteBin("shown.bin", bin);
                AddFile(obPage, strPath, "08008000");

                FormProgress obProgress = Next(obMainForm);

                Assert.Equal(Info("Info_Operation_FWCRC"), Get<Label>(obProgress, "labelOperation").Text);
                Assert.Equal(strPath, Get<TextBox>(obProgress, "textBoxFileName").Text);
                // 6144 = 3 × 2048; the file size and the processed count agree once the check is
                // done.
                Assert.Equal("6144B", Get<Label>(obProgress, "labelFileSize").Text);
                Assert.Equal("6144B", Get<Label>(obProgress, "labelStatus").Text);
                Assert.Equal(100, Get<ProgressBar>(obProgress, "progressBarOperation").Value);
                Assert.Equal("100%", Get<Label>(obProgress, "labelProgress").Text);
                Assert.Matches("^00:00:0[0-9]$", Get<Label>(obProgress, "labelTime").Text);
                // The whole log, joined by CRLF: operation line with the file name, the running
                // line, then the success line.
                Assert.Equal(string.Join("\r\n", Info("Info_Operation_FWCRC") + "------(shown.bin)", Info("Info_Progress_Running"), Info("Info_FWCRC_Operation_Success")), Log(obProgress));
                // Cancel is disabled once the operation has ended.
                Assert.False(Get<Button>(obProgress, "buttonCancel").Enabled);

                obPage = Back(obMainForm, obProgress);
                Assert.NotNull(obPage);
                Assert.True(Get<RadioButton>(obPage, "radioButtonFWCRC").Checked);
                // Back keeps FWCRC chosen and the file still listed, so the operation can be
                // repeated directly.
                Assert.Equal(new[] { "shown.bin" }, Files(obPage).Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));
            }
            finally
            {
                Close(obMainForm);
            }
        }
    }
}
