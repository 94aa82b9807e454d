/*
 * Exercises the CBootLoader operations other than download, each against a freshly reset board
 * from Connect. Two call styles appear. Methods such as EraseFlash, UploadFromDevice,
 * ReadoutProtect or EnableSlib only set up m_ObOperation, which AssertDone, AssertAbend or Run
 * then start and wait on. ReadoutUnProtectNoThread, JumpToUserProgram and ResetMcu return their
 * result code at once. Protection is often put on straight through ATBLLIB with m_hHandle, so a
 * test can see how an operation reacts to a board that is already protected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RenvaTix;
using Xunit;
using static Tests.BoardTestHelper;

namespace Tests
{
    /// <summary>
    /// The CBootLoader operations besides download: erase, upload, read-out and write
    /// protection, firmware CRC, bank 3, the security library, reset and jump.
    /// </summary>
    public class BoardOperationTests
    {
        [Fact]
        public void EraseFlash_WholeChip()
        {
            CBootLoader obBootLoader = Connect();
            Write(obBootLoader, FLASH, Firmware(16, 1));
            // Sector 127 is the last one: the all-sector upload below counts 128 sectors of 2048
            // bytes, 256 KiB.
            Write(obBootLoader, FLASH + 127 * SECTOR, Firmware(16, 1));

            // null asks for the whole chip; a list names single sectors.
            obBootLoader.EraseFlash(null);
            AssertDone(obBootLoader);

            Assert.Equal(Erased(16), Read(obBootLoader, FLASH, 16));
            Assert.Equal(Erased(16), Read(obBootLoader, FLASH + 127 * SECTOR, 16));
        }

        [Fact]
        public void EraseFlash_ListedSectorsOnly()
        {
            CBootLoader obBootLoader = Connect();
            byte[] data = Firmware(16, 1);
            foreach (uint s in new uint[] { 1, 2, 3 })
            {
                Write(obBootLoader, FLASH + s * SECTOR, data);
            }

            // Sector 2, between the two listed sectors, must keep its data.
            obBootLoader.EraseFlash(new int[] { 1, 3 });
            AssertDone(obBootLoader);

            Assert.Equal(Erased(16), Read(obBootLoader, FLASH + 1 * SECTOR, 16));
            Assert.Equal(data, Read(obBootLoader, FLASH + 2 * SECTOR, 16));
            Assert.Equal(Erased(16), Read(obBootLoader, FLASH + 3 * SECTOR, 16));
        }

        [Fact]
        public void UploadFromDevice_AllSectorsToBin()
        {
            CBootLoader obBootLoader = Connect();
            byte[] data = Firmware(5000, 2);
            Write(obBootLoader, FLASH, data);
            CUpload.CParameters obParameters = new CUpload.CParameters();
            // All 128 sector indices, 0 to 127, make a 128 * 2048 = 262144-byte file: the image
            // first, then 0xFF for the rest.
            obParameters.m_aSectorIndexs = Enumerable.Range(0, 128).ToArray();
            obParameters.m_strUploadPathFile = TempPath("up.bin");

            obBootLoader.UploadFromDevice(obParameters);
            AssertDone(obBootLoader);

            byte[] file = File.ReadAllBytes(obParameters.m_strUploadPathFile);
            Assert.Equal(256 * 1024, file.Length);
            Assert.Equal(data, file.Take(data.Length));
            Assert.Equal(Erased(file.Length - data.Length), file.Skip(data.Length));
        }

        [Fact]
        public void UploadFromDevice_ListedSectorToHex()
        {
            CBootLoader obBootLoader = Connect();
            byte[] data = Firmware(SECTOR, 3);
            Write(obBootLoader, FLASH + 7 * SECTOR, data);
            CUpload.CParameters obParameters = new CUpload.CParameters();
            obParameters.m_aSectorIndexs = new int[] { 7 };
            // Named .hex, the upload is read back as a program file whose element must carry the
            // sector's address and its 2048 bytes.
            obParameters.m_strUploadPathFile = TempPath("up.hex");

            obBootLoader.UploadFromDevice(obParameters);
            AssertDone(obBootLoader);

            CProgramFile obFile = new CProgramFile();
            Assert.Equal(CResult.SUCCESS, obFile.Open(obParameters.m_strUploadPathFile, null));
            CFiles.CImageElement obElement = obFile.GetElement();
            Assert.Equal(FLASH + 7 * SECTOR, obElement.scElement.dwAddress);
            byte[] file = new byte[obElement.scElement.dwDataLength];
            // The element's data sits in unmanaged memory behind a pointer and is copied out by
            // its length.
            System.Runtime.InteropServices.Marshal.Copy(obElement.scElement.Data, file, 0, file.Length);
            Assert.Equal(data, file);
        }

        [Fact]
        public void UploadFromDevice_ReadProtectedBoardRefuses()
        {
            CBootLoader obBootLoader = Connect();
            // Protection goes on through the library before the upload is set up.
            Assert.Equal(0, ATBLLIB.ATBL_READOUT_PROTECT(obBootLoader.m_hHandle));
            CUpload.CParameters obParameters = new CUpload.CParameters();
            obParameters.m_aSectorIndexs = new int[] { 0 };
            obParameters.m_strUploadPathFile = TempPath("up.bin");

            obBootLoader.UploadFromDevice(obParameters);

            AssertAbend(obBootLoader, CResult.SYS_CMD_NOT_ALLOWED);
            // TempPath deleted any older file of this name, so the missing file shows that the
            // refused upload wrote nothing.
            Assert.False(File.Exists(obParameters.m_strUploadPathFile));
        }

        [Fact]
        public void ReadoutProtect_Level1_ThenReadoutUnProtect_ErasesTheFlash()
        {
            CBootLoader obBootLoader = Connect();
            Write(obBootLoader, FLASH, Firmware(16, 1));
            bool bProtected;

            obBootLoader.ReadoutProtect(1);
            AssertDone(obBootLoader);
            Assert.Equal(CResult.SUCCESS, obBootLoader.GetReadOutProtectiosStatus(out bProtected));
            Assert.True(bProtected);

            obBootLoader.ReadoutUnProtect();
            AssertDone(obBootLoader);
            Assert.Equal(CResult.SUCCESS, obBootLoader.GetReadOutProtectiosStatus(out bProtected));
            Assert.False(bProtected);
            // Lifting level 1 erases the flash: the 16 bytes written earlier read 0xFF, and the
            // cached RDP is 0xA5, the unprotected value seen on a fresh board.
            Assert.Equal(0xA5, obBootLoader.m_ObOptionByte.RDP);
            Assert.Equal(Erased(16), Read(obBootLoader, FLASH, 16));
        }

        [Fact]
        public void ReadoutProtect_Level2OverLevel1_IsSent()
        {
            CBootLoader obBootLoader = Connect();
            obBootLoader.ReadoutProtect(1);
            AssertDone(obBootLoader);

            // Level 2 goes on over level 1 without level 1 being lifted first.
            obBootLoader.ReadoutProtect(2);
            AssertDone(obBootLoader);

            // Level 2 cannot be lifted.
            Assert.Equal(CResult.SYS_CMD_NOT_ALLOWED, obBootLoader.ReadoutUnProtectNoThread());
        }

        [Fact]
        public void ReadoutUnProtectNoThread_LiftsLevel1ButNotLevel2()
        {
            CBootLoader obBootLoader = Connect();
            bool bProtected;
            Assert.Equal(0, ATBLLIB.ATBL_READOUT_PROTECT(obBootLoader.m_hHandle));

            // The NoThread form returns its code at once, so no AssertDone is needed.
            Assert.Equal(CResult.SUCCESS, obBootLoader.ReadoutUnProtectNoThread());
            Assert.Equal(CResult.SUCCESS, obBootLoader.GetReadOutProtectiosStatus(out bProtected));
            Assert.False(bProtected);

            obBootLoader.ReadoutProtect(2);
            AssertDone(obBootLoader);
            // Under level 2 the same call is refused and the board stays protected.
            Assert.Equal(CResult.SYS_CMD_NOT_ALLOWED, obBootLoader.ReadoutUnProtectNoThread());
            Assert.Equal(CResult.SUCCESS, obBootLoader.GetReadOutProtectiosStatus(out bProtected));
            Assert.True(bProtected);
        }

        [Fact]
        public void WriteProtect_ListedSectors_BlocksTheirEraseUntilWriteUnProtect()
        {
            CBootLoader obBootLoader = Connect();
            // The option bytes are read into the cache before WriteProtect runs.
            Assert.Equal(CResult.SUCCESS, obBootLoader.GetOptionByte());

            obBootLoader.WriteProtect(new int[] { 5 });
            AssertDone(obBootLoader);
            // One protection bit covers sectors 4-7. Protecting 5 therefore also protects 4 and
            // blocks the erase of 7, while 8, in the next group, stays free.
            Assert.True(obBootLoader.HasBeenWriteProtect(new int[] { 4 })); // sectors 4-7 share a bit
            Assert.False(obBootLoader.HasBeenWriteProtect(new int[] { 8 }));
            obBootLoader.EraseFlash(new int[] { 7 });
            AssertAbend(obBootLoader, CResult.SYS_WRITE_PROTECTION);

            obBootLoader.WriteUnProtect();
            AssertDone(obBootLoader);
            // Once the protection is lifted, HasBeenWriteProtect with null reports false and the
            // sector 7 erase succeeds.
            Assert.False(obBootLoader.HasBeenWriteProtect(null));
            obBootLoader.EraseFlash(new int[] { 7 });
            AssertDone(obBootLoader);
        }

        [Fact]
        public void FirmwareCRCCheck_MatchesTheFlash_AndReportsAMismatch()
        {
            CBootLoader obBootLoader = Connect();
            byte[] data = Firmware(5000, 4);
            Write(obBootLoader, FLASH, data);
            CFWCRC.CParameters obParameters = new CFWCRC.CParameters(new List<string> { WriteHex("fw.hex", FLASH, data) });
            obParameters.m_uiStartAddress = new List<uint> { FLASH };
            // m_fillData is set to 0xFF, the erased value, and the HEX image is placed at FLASH.
            obParameters.m_fillData = 0xFF;

            obBootLoader.FirmwareCRCCheck(obParameters);
            AssertDone(obBootLoader);

            // Offset 4000 lies inside the 5000-byte image, whose byte there is 0x73 (4000 * 7 + 15
            // + 4 = 28019, low byte 0x73). Writing 0x00 changes the flash, so the same parameters
            // now fail.
            Write(obBootLoader, FLASH + 4000, new byte[] { 0x00 });
            obBootLoader.FirmwareCRCCheck(obParameters);
            int iResult;
            // Run is used instead of AssertAbend so the code can be compared through
            // GetInfoStringName rather than as a number.
            Assert.Equal(COperation.InfoType.ABEND, Run(obBootLoader, out iResult));
            Assert.Equal(CInfoStringName.Info_FWCRC_CheckFailed, CResult.GetInfoStringName(iResult));
        }

        [Fact]
        public void EnableBank3Func_MakesBank3Readable()
        {
            CBootLoader obBootLoader = Connect();
            CUpload.CParameters obUpload = new CUpload.CParameters();
            // Sector index 32768 together with m_bank3Size names bank 3, and before
            // EnableBank3Func the read is refused.
            obUpload.m_aSectorIndexs = new int[] { 32768 };
            obUpload.m_strUploadPathFile = TempPath("bank3.bin");
            obUpload.m_bank3Size = 1024;
            obBootLoader.UploadFromDevice(obUpload);
            AssertAbend(obBootLoader, CResult.SYS_CMD_NOT_ALLOWED);
            CEnBank3.CParameters obParameters = new CEnBank3.CParameters();
            obParameters.m_bNeedRemap = true;
            obParameters.m_bRemapFlag = true;
            obParameters.m_bFlashType = 0x91;
            obParameters.m_uiFlashSize = 1024;

            obBootLoader.EnableBank3Func(obParameters);
            AssertDone(obBootLoader);

            obBootLoader.UploadFromDevice(obUpload);
            AssertDone(obBootLoader);
            // After enabling, the same upload gives 4096 bytes of 0xFF.
            Assert.Equal(Erased(4096), File.ReadAllBytes(obUpload.m_strUploadPathFile));
        }

        [Fact]
        public void EnableSlib_ProtectsItsPagesAfterReset_DisableNeedsThePassword()
        {
            CBootLoader obBootLoader = Connect();
            CEnableSlib.CParameters obEnable = new CEnableSlib.CParameters();
            obEnable.m_uiPassword = 0x12345678;
            // The protected pages run from 10 to 15, with data from page 12, and the same password
            // must be given to disable them.
            obEnable.m_usStartPage = 10;
            obEnable.m_usStartDataPage = 12;
            obEnable.m_usEndPage = 15;
            obBootLoader.EnableSlib(obEnable);
            AssertDone(obBootLoader);
            // ResetMcu comes before the erase check, since the protection is only expected to hold
            // after a reset.
            Assert.Equal(CResult.SUCCESS, obBootLoader.ResetMcu());
            // Sector 11 lies within pages 10-15, so its erase is refused, and a second enable is
            // refused as well.
            obBootLoader.EraseFlash(new int[] { 11 });
            AssertAbend(obBootLoader, CResult.SYS_CMD_NOT_ALLOWED);
            obBootLoader.EnableSlib(obEnable);
            AssertAbend(obBootLoader, CResult.SLIB_HASBEEN_ENABLE_ERROR);

            CDisableSlib.CParameters obDisable = new CDisableSlib.CParameters();
            obDisable.m_uiPassword = 0x87654321;
            // DisableSlibCheck with a wrong password abends. The status read straight from the
            // library then still shows bit 3 set and the same pages.
            obBootLoader.DisableSlibCheck(obDisable);
            AssertAbend(obBootLoader, CResult.SLIB_DISABLE_PASSWORD_ERROR);
            uint uiStatus, uiPages, uiTries;
            Assert.Equal(0, ATBLLIB.ATBL_GetSlibStatus(obBootLoader.m_hHandle, out uiStatus, out uiPages, out uiTries));
            Assert.Equal(1u, (uiStatus >> 3) & 1);
            // The pages are packed 11 bits each: start in bits 0-10, data start in 11-21, end from
            // bit 22. Here that gives 10 + (12 << 11) + (15 << 22) = 62939146.
            Assert.Equal(new uint[] { 10, 12, 15 }, new uint[] { uiPages & 0x7FF, (uiPages >> 11) & 0x7FF, uiPages >> 22 });

            obDisable.m_uiPassword = 0x12345678;
            // With the right password DisableSlib finishes, and sector 11 can be erased again.
            obBootLoader.DisableSlib(obDisable);
            AssertDone(obBootLoader);
            obBootLoader.EraseFlash(new int[] { 11 });
            AssertDone(obBootLoader);
        }

        [Fact]
        public void JumpToUserProgram_LeavesTheBootloaderUntilReset()
        {
            // OpenCom is called instead of Connect() so the CCom stays at hand to close and open
            // again after the jump.
            CCom obCom = OpenCom();
            CBootLoader obBootLoader = Connect(obCom);
            Assert.False(obBootLoader.IsNeedReeonnect());

            // JumpToUserProgram returns its code at once and sets m_bHasJumpToUserProgram, after
            // which IsNeedReeonnect reports true.
            Assert.Equal(CResult.SUCCESS, obBootLoader.JumpToUserProgram(FLASH));
            Assert.True(obBootLoader.m_bHasJumpToUserProgram);
            Assert.True(obBootLoader.IsNeedReeonnect());

            // Closing and opening the port again lets a new Connect through the same CCom's
            // bootloader succeed.
            obCom.Close();
            Assert.Equal(CResult.SUCCESS, obCom.Open());
            Assert.Equal(CResult.SUCCESS, obCom.m_ObBootLoader.Connect());
        }

        [Fact]
        public void JumpToUserProgram_RefusedWhileReadProtected()
        {
            CBootLoader obBootLoader = Connect();
            Assert.Equal(0, ATBLLIB.ATBL_READOUT_PROTECT(obBootLoader.m_hHandle));

            // Under read protection the jump is refused with SYS_READ_PROTECTION and the flag
            // stays false.
            Assert.Equal(CResult.SYS_READ_PROTECTION, obBootLoader.JumpToUserProgram(FLASH));
            Assert.False(obBootLoader.m_bHasJumpToUserProgram);
        }
    }
}
