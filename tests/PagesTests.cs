/*
 * Tests that build the wizard pages against the board and use UiTestHelper to read their private
 * controls (Get) and call their private click handlers (Raise). They then check labels, button
 * states and the board's flash. Fill and FirstByte write and read sector data, so a test can show
 * whether an operation erased a sector or left it alone. Where a handler shows a message box,
 * AnswerMessageBox must start its timer before Raise, because the box blocks the handler until it
 * is answered.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using ElroNex;
using RenvaTix;
using Xunit;
using static Tests.UiTestHelper;

namespace Tests
{
    /// <summary>
    /// The wizard pages FormFlashStatus, FormProgress and FormFlashMapping, created for real under
    /// Xvfb against the board on its COM port, with their own button handlers raised.
    /// </summary>
    public class PagesTests
    {
        /// <summary>
        /// The board at its start, connected as FormConnection does. FormConnection closes every
        /// open COM port when it lists them, so a FormMain is made before this.
        /// </summary>
        private static CCom OpenBoard()
        {
            CCom obCCom = BoardTestHelper.OpenCom();
            BoardTestHelper.Connect(obCCom);
            return obCCom;
        }

        /// <summary>
        /// Writes SECTOR bytes of one value at the sector's start; for example, sector 3 starts at
        /// FLASH + 3 * SECTOR. The product is computed as an int and then cast to uint.
        /// </summary>
        private static void Fill(CBootLoader obBootLoader, int iSector, byte value)
        {
            byte[] data = new byte[BoardTestHelper.SECTOR];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = value;
            }
            BoardTestHelper.Write(obBootLoader, BoardTestHelper.FLASH + (uint)(iSector * BoardTestHelper.SECTOR), data);
        }

        private static byte FirstByte(CBootLoader obBootLoader, int iSector)
        {
            // Reads only the sector's first byte. The tests take 0xFF there as the erased value.
            return BoardTestHelper.Read(obBootLoader, BoardTestHelper.FLASH + (uint)(iSector * BoardTestHelper.SECTOR), 1)[0];
        }

        [Fact]
        public void Connection_NextConnectsAndOpensFlashStatus()
        {
            BoardTestHelper.Reset();
            FormMain obMainForm = new FormMain();

            // The page FormMain shows at its start is the connection page, whose Next handler does
            // the connecting.
            Raise(Get<Form>(obMainForm, "m_obChildForm"), "buttonNext_Click");

            Assert.IsType<FormFlashStatus>(Get<Form>(obMainForm, "m_obChildForm"));
            // Switching to NONE ends the test with no page left on FormMain.
            obMainForm.SetChildForm(FormMain.ChildFormType.NONE);
        }

        [Fact]
        public void FlashStatus_ReadableFlash_NextOpensDeviceInfo()
        {
            FormMain obMainForm = new FormMain();
            CCom obCCom = OpenBoard();
            obMainForm.SetSelectedCom(obCCom);

            // The page fills labelStatus while it is built, so the checks below need no event.
            obMainForm.SetChildForm(FormMain.ChildFormType.FLASHSTATUS);
            FormFlashStatus obPage = Get<Form>(obMainForm, "m_obChildForm") as FormFlashStatus;

            Assert.Equal(Info(CInfoStringName.Info_FlashStatus_RDP_Readable), Get<Label>(obPage, "labelStatus").Text);
            // Readable flash has no protection to remove, so the unprotect button stays off.
            Assert.False(Get<Button>(obPage, "buttonUnProtect").Enabled);
            Raise(obPage, "buttonNext_Click");
            Assert.IsType<FormDeviceInfo>(Get<Form>(obMainForm, "m_obChildForm"));
            Assert.Equal("0242", obCCom.m_ObBootLoader.m_ObDevice.m_StrPID);
            obMainForm.SetChildForm(FormMain.ChildFormType.NONE);
        }

        [Fact]
        public void FlashStatus_ReadProtectedBoard_ProtectionRemovedOnRequest()
        {
            CCom obCCom = OpenBoard();
            CBootLoader obBootLoader = obCCom.m_ObBootLoader;
            // Sector 0 gets a non-0xFF value, so the 0xFF check after unprotecting shows that an
            // erase took place.
            Fill(obBootLoader, 0, 0x5A);
            obBootLoader.ReadoutProtect(1);
            BoardTestHelper.AssertDone(obBootLoader);

            // The page is built without a FormMain, with a null owner.
            FormFlashStatus obPage = new FormFlashStatus(null, obCCom);
            Assert.Equal(Info(CInfoStringName.Info_FlashStatus_RDP_Warning), Get<Label>(obPage, "labelStatus").Text);
            Assert.True(Get<Button>(obPage, "buttonUnProtect").Enabled);

            // Started before the handler runs, because the handler blocks on the confirmation box
            // until the timer answers Yes.
            AnswerMessageBox(DialogResult.Yes);
            Raise(obPage, "buttonUnProtect_Click");

            // The success text is added to the readable status as a second line, joined by "\r\n".
            Assert.Equal(Info(CInfoStringName.Info_FlashStatus_RDP_Readable) + "\r\n" + Info(CInfoStringName.Info_FlashStatus_RDUP_Success), Get<Label>(obPage, "labelStatus").Text);
            Assert.False(Get<Button>(obPage, "buttonUnProtect").Enabled);
            // Removing the protection erased the flash.
            Assert.Equal(0xFF, FirstByte(obBootLoader, 0));
            obPage.Dispose();
        }

        [Fact]
        public void Progress_RunsEraseToDone()
        {
            CCom obCCom = OpenBoard();
            CBootLoader obBootLoader = obCCom.m_ObBootLoader;
            // Sector 4 gets its own value so that it can show the erase touches only the listed
            // sectors.
            Fill(obBootLoader, 3, 0x11);
            Fill(obBootLoader, 4, 0x22);
            // Sets sector 3's erase as the operation that FormProgress then runs.
            obBootLoader.EraseFlash(new int[] { 3 });

            FormProgress obPage = new FormProgress(null, obCCom);
            obPage.Show();
            // The Back button is enabled only once the operation has ended, so it marks the
            // finish.
            PumpUntil(() => Get<Button>(obPage, "buttonBack").Enabled);

            Assert.EndsWith(Info(CInfoStringName.Info_Erase_Operation_Success), Get<TextBox>(obPage, "textBoxInfo").Text);
            Assert.Equal(Info(CInfoStringName.Info_Operation_Erase), Get<Label>(obPage, "labelOperation").Text);
            Assert.Equal(100, Get<ProgressBar>(obPage, "progressBarOperation").Value);
            Assert.False(Get<Button>(obPage, "buttonCancel").Enabled);
            Assert.Equal(0xFF, FirstByte(obBootLoader, 3));
            // Sector 4 still holds 0x22, so it was outside the erase.
            Assert.Equal(0x22, FirstByte(obBootLoader, 4));
            obPage.Dispose();
        }

        [Fact]
        public void Progress_CancelStopsRunningOperation()
        {
            CCom obCCom = OpenBoard();
            CBootLoader obBootLoader = obCCom.m_ObBootLoader;
            Fill(obBootLoader, 7, 0x33);
            // Sector 7 is the last of the three, so its unchanged 0x33 shows the cancel stopped
            // the erase before it got there.
            obBootLoader.EraseFlash(new int[] { 5, 6, 7 });

            // Without a window handle the operation's first report waits, so Cancel comes while it
            // runs.
            FormProgress obPage = new FormProgress(null, obCCom);
            Assert.True(Get<Button>(obPage, "buttonCancel").Enabled);
            Raise(obPage, "buttonCancel_Click");
            // Shown only after the cancel, so the operation's first report, and the cancel with
            // it, are handled on the pump below.
            obPage.Show();
            PumpUntil(() => Get<Button>(obPage, "buttonBack").Enabled);

            Assert.EndsWith(Info(CInfoStringName.Info_Progress_Operation_Cancel), Get<TextBox>(obPage, "textBoxInfo").Text);
            Assert.Equal(0x33, FirstByte(obBootLoader, 7));
            obPage.Dispose();
        }

        [Fact]
        public void FlashMapping_OkSetsOwnersSectors()
        {
            FormMain obMainForm = new FormMain();
            obMainForm.SetChildForm(FormMain.ChildFormType.NONE);
            CCom obCCom = OpenBoard();
            obMainForm.SetSelectedCom(obCCom);
            // The dialog hands its checked sectors to the FormOperation that owns it.
            FormOperation obOwner = new FormOperation(obMainForm, obCCom);

            FormFlashMapping obDialog = new FormFlashMapping(obCCom.m_ObBootLoader, FormFlashMapping.FormType.UPLOAD, 0, 0, 0, 0);
            obDialog.Owner = obOwner;
            MapingList obList = Get<MapingList>(obDialog, "mapingListFlash");
            // One entry per flash sector: 128 sectors of 2 KB make 256 KB.
            Assert.Equal(128, obList.GetItemsNum());
            obList.Check(new int[] { 2, 9 }, true);
            Raise(obDialog, "buttonOK_Click");

            // The OK handler copies the checked indexes to the owner in list order.
            Assert.Equal(new int[] { 2, 9 }, obOwner.m_AUploadSectorIndexs);
            Assert.Equal(DialogResult.OK, obDialog.DialogResult);
        }

        [Fact]
        public void FlashMapping_EraseRefusesSectorsOfEnabledSlib()
        {
            FormMain obMainForm = new FormMain();
            obMainForm.SetChildForm(FormMain.ChildFormType.NONE);
            CCom obCCom = OpenBoard();
            obMainForm.SetSelectedCom(obCCom);
            FormOperation obOwner = new FormOperation(obMainForm, obCCom);

            // SLIB on over pages 4 to 6.
            FormFlashMapping obDialog = new FormFlashMapping(obCCom.m_ObBootLoader, FormFlashMapping.FormType.ERASE, 4, 6, 6, 1);
            obDialog.Owner = obOwner;
            MapingList obList = Get<MapingList>(obDialog, "mapingListFlash");
            // Sector 6 lies in the SLIB range of 4 to 6, so the whole selection is refused, sector
            // 3 with it.
            obList.Check(new int[] { 3, 6 }, true);
            // Dismisses the refusal message that OK brings up.
            AnswerMessageBox(DialogResult.OK);
            Raise(obDialog, "buttonOK_Click");

            // The refused selection leaves the owner's erase list unset.
            Assert.Null(obOwner.m_AEraseSectorIndexs);
            Assert.NotEqual(DialogResult.OK, obDialog.DialogResult);
        }
    }
}
