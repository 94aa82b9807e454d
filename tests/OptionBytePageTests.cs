/*
 * Drives the option bytes page through its own handlers against a connected board, then checks
 * what lands on the board, in the page's boxes and sector list, in a saved file and in message
 * boxes. OpenPage connects the board, moves FormMain to the operation page and presses Next with
 * "edit option bytes" chosen. BoardOptionBytes reads the values back for comparison. Message boxes
 * are answered by a timer that records their texts in order. Each test that opens the page stops
 * its timer, if it has one, and sets FormMain's child form back to NONE in its finally block.
 */
using System.Collections.Generic;
using System.IO;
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
    /// The option bytes page (FormOptionByte), reached from the operation page's "edit option
    /// bytes" choice, created for real under Xvfb against the board, with its own handlers raised.
    /// </summary>
    public class OptionBytePageTests
    {
        /// <summary>
        /// Start address of the 48 bytes that BoardOptionBytes reads back.
        /// </summary>
        private const uint OPTION_BYTES = 0x1FFFF800;

        /// <summary>
        /// The board connected over its COM port and FormMain on the operation page, left with
        /// "edit option bytes" and Next.
        /// </summary>
        private static FormOptionByte OpenPage(out FormMain obMainForm, out CBootLoader obBootLoader)
        {
            // The child form is cleared first, and the board is connected before FormMain is given
            // the port, so the OPERATION page is built over a live link.
            obMainForm = new FormMain();
            obMainForm.SetChildForm(FormMain.ChildFormType.NONE);
            CCom obCCom = BoardTestHelper.OpenCom();
            obBootLoader = BoardTestHelper.Connect(obCCom);
            obMainForm.SetSelectedCom(obCCom);
            obMainForm.SetChildForm(FormMain.ChildFormType.OPERATION);
            // The current page is read from FormMain's private field. Pressing Next replaces that
            // page, so the field is read again afterwards.
            Form obOperation = Get<Form>(obMainForm, "m_obChildForm");
            Get<RadioButton>(obOperation, "radioButtonEditOptionByte").Checked = true;
            Raise(obOperation, "buttonNext_Click");
            // The as cast yields null if Next led to some other form.
            return Get<Form>(obMainForm, "m_obChildForm") as FormOptionByte;
        }

        /// <summary>
        /// The board's option bytes as it stores them (the value of each value/complement pair).
        /// </summary>
        private static byte[] BoardOptionBytes(CBootLoader obBootLoader)
        {
            // 48 bytes make 24 value/complement pairs. Index 2*i keeps the value and skips its
            // complement at 2*i+1, so returned index 16 comes from raw offset 32.
            byte[] raw = BoardTestHelper.Read(obBootLoader, OPTION_BYTES, 48);
            return Enumerable.Range(0, 24).Select(i => raw[2 * i]).ToArray();
        }

        private static string Text(FormOptionByte obPage, string strName)
        {
            return Get<TextBox>(obPage, strName).Text;
        }

        private static int[] CheckedSectors(FormOptionByte obPage)
        {
            // The sector checkboxes belong to the ListView inside the MapingList control, not to
            // the page itself.
            return Get<ListView>(Get<MapingList>(obPage, "mapingListWRP"), "listViewMap").CheckedIndices.Cast<int>().ToArray();
        }

        [Fact]
        public void OptionBytes_FromOperationPage_EditedAppliedSavedAndLoaded()
        {
            FormMain obMainForm;
            CBootLoader obBootLoader;
            FormOptionByte obPage = OpenPage(out obMainForm, out obBootLoader);
            List<string> texts = new List<string>();
            // Every box is answered with OK and its text is appended to texts. The assert near the
            // end checks their order.
            Timer timer = AnswerMessageBoxes(DialogResult.OK, texts);
            try
            {
                // The page opens showing the board's values: RDP A5 and FF in the other boxes read
                // here.
                Assert.Equal(new[] { "A5", "FF", "FF", "FF", "FF" }, new[] { "textBoxRDP", "textBoxUSER", "textBoxData0", "textBoxWRP0", "textBox_SPIMKey0" }.Select(s => Text(obPage, s)));

                // The user's edits: the watchdog bit, a sector (its group of four follows), the data
                // bytes and a key byte.
                Get<CheckBox>(obPage, "checkBoxWDG_SW").Checked = false;
                // Checked is set first and the mouse handler raised after it. The assert below
                // expects USER to become 0xFE, 0xFF with bit 0 cleared.
                RaiseMouse(obPage, "checkBoxUSER_MouseClick");
                // A click on the box of sector 5 as Mono delivers it: mouse down, then the check.
                ListView obList = Get<ListView>(Get<MapingList>(obPage, "mapingListWRP"), "listViewMap");
                // OnMouseDown is protected, so it is reached through reflection. The mouse down
                // comes before the check, matching the order the comment above gives.
                typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(obList, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0) });
                obList.Items[5].Checked = true;
                // Sector 5 lies in the group 4 to 7 (5/4 = 1), so the whole group is checked. WRP0
                // then reads 0xFD, which is 0xFF with bit 1 cleared.
                Assert.Equal(new[] { 4, 5, 6, 7 }, CheckedSectors(obPage));
                Get<TextBox>(obPage, "textBoxData0").Text = "12";
                Get<TextBox>(obPage, "textBoxData1").Text = "34";
                Get<TextBox>(obPage, "textBox_SPIMKey0").Text = "5A";
                Raise(obPage, "buttonApply_Click");

                // Indices follow the 24 pair values: 0 RDP, 1 USER, 2 and 3 the data bytes, 4
                // WRP0, 16 the key byte written as 5A.
                byte[] board = BoardOptionBytes(obBootLoader);
                // RDP, USER, Data0, Data1, WRP0 and BANK3KEY0.
                Assert.Equal(new byte[] { 0xA5, 0xFE, 0x12, 0x34, 0xFD, 0x5A }, new[] { board[0], board[1], board[2], board[3], board[4], board[16] });

                // Read protection chosen: only a file can take it.
                Get<ComboBox>(obPage, "comboBox_RDP").SelectedIndex = 1;
                // Once protection is chosen, Apply is disabled, so the choice cannot be written to
                // the board from here.
                Raise(obPage, "comboBox_RDP_SelectionChangeCommitted");
                Assert.False(Get<Button>(obPage, "buttonApply").Enabled);
                string strPath = BoardTestHelper.TempPath("optionbytes.bin");
                AnswerFileDialog(strPath);
                Raise(obPage, "buttonSave_Click");
                byte[] file = File.ReadAllBytes(strPath);
                // The file holds value/complement pairs: RDP FF with 00, USER FE with 01, then
                // Data0 12.
                Assert.Equal(new byte[] { 0xFF, 0x00, 0xFE, 0x01, 0x12 }, file.Take(5));

                // Back to the board's bytes, then the file's.
                Get<ComboBox>(obPage, "comboBox_RDP").SelectedIndex = 0;
                Raise(obPage, "comboBox_RDP_SelectionChangeCommitted");
                // Reloading from the board drops the protection choice and brings RDP back to A5.
                // Data0 is then set to 00 so the file load must visibly restore 12.
                Raise(obPage, "buttonLoad_Click");
                Get<TextBox>(obPage, "textBoxData0").Text = "00";
                Assert.Equal("A5", Text(obPage, "textBoxRDP"));
                AnswerFileDialog(strPath);
                Raise(obPage, "button_loadfile_Click");

                // Everything comes back from the file, including the protection choice (index 1)
                // and sector group 4 to 7.
                Assert.Equal(new[] { "FF", "FE", "12", "FD" }, new[] { "textBoxRDP", "textBoxUSER", "textBoxData0", "textBoxWRP0" }.Select(s => Text(obPage, s)));
                Assert.Equal(1, Get<ComboBox>(obPage, "comboBox_RDP").SelectedIndex);
                Assert.Equal(new[] { 4, 5, 6, 7 }, CheckedSectors(obPage));
                // Four messages in order: apply, save, reload from the board, load from the file.
                Assert.Equal(new[] { "Info_OptionByte_Operation_Succeed", "Info_OptionByte_Save_Succeed", "Info_OptionByte_Operation_Succeed", "Info_OptionByte_Operation_Succeed" }.Select(Info), texts);
                // Loading from a file sends nothing.
                Assert.Equal(0xA5, BoardOptionBytes(obBootLoader)[0]);
            }
            finally
            {
                // The answering timer is stopped before the page is torn down.
                timer.Stop();
                obMainForm.SetChildForm(FormMain.ChildFormType.NONE);
            }
        }

        [Fact]
        public void ReadProtectionChoice_OfAnUnlistedSeries_DisablesOrEnables()
        {
            FormMain obMainForm;
            CBootLoader obBootLoader;
            FormOptionByte obPage = OpenPage(out obMainForm, out obBootLoader);
            ComboBox obRDP = Get<ComboBox>(obPage, "comboBox_RDP");
            try
            {
                // The serial string is changed on the shared device object and set back to "4" in
                // finally.
                obBootLoader.m_ObDevice.m_StrSerial = "3";
                obRDP.SelectedIndex = 1;
                Raise(obPage, "comboBox_RDP_SelectionChangeCommitted");
                // With this serial, choosing index 1 still shows FF in the RDP box, and going back
                // to index 0 shows A5.
                Assert.Equal("FF", Text(obPage, "textBoxRDP"));
                obRDP.SelectedIndex = 0;
                Raise(obPage, "comboBox_RDP_SelectionChangeCommitted");

                Assert.Equal("A5", Text(obPage, "textBoxRDP"));
                // The choice list keeps its two entries.
                Assert.Equal(2, obRDP.Items.Count);
            }
            finally
            {
                obBootLoader.m_ObDevice.m_StrSerial = "4";
                obMainForm.SetChildForm(FormMain.ChildFormType.NONE);
            }
        }

        [Fact]
        public void WrpRowClicked_WhileTheOptionBytesCannotBeRead_OnlyTheRowChanges()
        {
            // A fresh link under read protection: nothing cached, and the board refuses the read.
            CCom obCCom = BoardTestHelper.OpenCom();
            CBootLoader obBootLoader = BoardTestHelper.Connect(obCCom);
            // Read protection is set directly through the library, which returns 0. The list is
            // then built without the page, over a link whose option bytes can't be read.
            Assert.Equal(0, ATBLLIB.ATBL_READOUT_PROTECT(obBootLoader.m_hHandle));
            MapingList obList = new MapingList();
            obList.CheckBoxes = true;
            obList.AddItems(obBootLoader);
            List<int> clicked = new List<int>();
            // The delegate records each index reported as checked.
            obList.SetItemCheckedDelegate((sender, e) => clicked.Add(e.Item.Index));
            ListView obView = Get<ListView>(obList, "listViewMap");
            try
            {
                typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(obView, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0) });
                obView.Items[5].Checked = true;

                // Without readable option bytes, only row 5 is reported and checked; the row is
                // not widened to its group of four.
                Assert.Equal(new[] { 5 }, clicked);
                Assert.Equal(new[] { 5 }, obView.CheckedIndices.Cast<int>());
            }
            finally
            {
                // The list is disposed and the port closed, since no FormMain owns them.
                obList.Dispose();
                obCCom.Close();
            }
        }

        [Fact]
        public void SelectAll_ProtectsEverySector_AndFreesThemAgain()
        {
            FormMain obMainForm;
            CBootLoader obBootLoader;
            FormOptionByte obPage = OpenPage(out obMainForm, out obBootLoader);
            try
            {
                CheckBox obSelectAll = Get<CheckBox>(obPage, "checkBoxSelectAll");
                obSelectAll.Checked = true;
                // Select-all writes 00 to all four WRP bytes and checks all 128 sectors: 32 bits,
                // four sectors per bit.
                RaiseMouse(obPage, "checkBoxSelectAll_MouseClick");
                Assert.Equal(new[] { "00", "00", "00", "00" }, new[] { "textBoxWRP0", "textBoxWRP1", "textBoxWRP2", "textBoxWRP3" }.Select(s => Text(obPage, s)));
                Assert.Equal(128, CheckedSectors(obPage).Length);

                obSelectAll.Checked = false;
                // Clearing it restores FF and unchecks every sector.
                RaiseMouse(obPage, "checkBoxSelectAll_MouseClick");
                Assert.Equal(new[] { "FF", "FF", "FF", "FF" }, new[] { "textBoxWRP0", "textBoxWRP1", "textBoxWRP2", "textBoxWRP3" }.Select(s => Text(obPage, s)));
                Assert.Empty(CheckedSectors(obPage));
            }
            finally
            {
                obMainForm.SetChildForm(FormMain.ChildFormType.NONE);
            }
        }

        [Fact]
        public void SramSize_WrittenAsEOPB0OfTheChipsVersion()
        {
            FormMain obMainForm;
            CBootLoader obBootLoader;
            FormOptionByte obPage = OpenPage(out obMainForm, out obBootLoader);
            Timer timer = AnswerMessageBoxes(DialogResult.OK, new List<string>());
            try
            {
                // UID byte 9 is 0x24: version 2, whose 16KB setting is 0xFD.
                Assert.True(Get<RadioButton>(obPage, "radioButton_96KB").Checked);
                // The radio's Checked is set before its click handler, which the handler reads.
                Get<RadioButton>(obPage, "radioButton_16KB").Checked = true;
                RaiseMouse(obPage, "radioButton_16KB_MouseClick");
                Raise(obPage, "buttonApply_Click");
                // Returned index 8 is the byte the test name calls EOPB0.
                Assert.Equal(0xFD, BoardOptionBytes(obBootLoader)[8]);

                // 224KB is set only on screen. Reloading from the board brings back the 16KB that
                // was applied.
                Get<RadioButton>(obPage, "radioButton_224KB").Checked = true;
                Raise(obPage, "buttonLoad_Click");
                Assert.True(Get<RadioButton>(obPage, "radioButton_16KB").Checked);
            }
            finally
            {
                timer.Stop();
                obMainForm.SetChildForm(FormMain.ChildFormType.NONE);
            }
        }

        [Fact]
        public void EmptyFieldOrBadFile_RefusedWithTheBoardAndScreenKept()
        {
            FormMain obMainForm;
            CBootLoader obBootLoader;
            FormOptionByte obPage = OpenPage(out obMainForm, out obBootLoader);
            List<string> texts = new List<string>();
            Timer timer = AnswerMessageBoxes(DialogResult.OK, texts);
            try
            {
                // Data1 is set while a key box is empty, so Apply refuses and returned index 3,
                // Data1, stays 0xFF.
                Get<TextBox>(obPage, "textBoxData1").Text = "34";
                Get<TextBox>(obPage, "textBox_SPIMKey3").Text = "";
                Raise(obPage, "buttonApply_Click");
                Assert.Equal(0xFF, BoardOptionBytes(obBootLoader)[3]);

                // A file shorter than the chip's option bytes.
                AnswerFileDialog(BoardTestHelper.WriteBin("short.bin", new byte[] { 0xA5, 0x5A }));
                Raise(obPage, "button_loadfile_Click");
                Assert.Equal("34", Text(obPage, "textBoxData1"));

                // The empty field is named by its label in quotes, followed by the input message,
                // then the general failure.
                Assert.Equal(new[] { "\"" + Get<Label>(obPage, "label_SPIMKey3").Text + "\"" + Info("Input_Null_Info"), Info("Info_OptionByte_Operation_Failed") }, texts);
            }
            finally
            {
                timer.Stop();
                obMainForm.SetChildForm(FormMain.ChildFormType.NONE);
            }
        }

        [Fact]
        public void Apply_OverALostLink_SendsBackToConnection()
        {
            FormMain obMainForm;
            CBootLoader obBootLoader;
            FormOptionByte obPage = OpenPage(out obMainForm, out obBootLoader);
            List<string> texts = new List<string>();
            Timer timer = AnswerMessageBoxes(DialogResult.OK, texts);
            try
            {
                // The board has left its bootloader for the program in flash.
                Assert.Equal(0, ATBLLIB.ATBL_GO(obBootLoader.m_hHandle, BoardTestHelper.FLASH));
                Raise(obPage, "buttonApply_Click");

                // Only the disconnect message appears, and FormMain switches to the connection
                // page.
                Assert.Equal(new[] { Info("Disconnect_Error_Info") }, texts);
                Assert.IsType<FormConnection>(Get<Form>(obMainForm, "m_obChildForm"));
            }
            finally
            {
                timer.Stop();
                obMainForm.SetChildForm(FormMain.ChildFormType.NONE);
            }
        }
    }
}
