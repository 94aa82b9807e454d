/*
 * Drives downloads through CBootLoader and checks the flash by reading it back afterwards. Each
 * test gets a freshly reset, connected board from Connect. It then sets up an operation with
 * DownloadToDevice or DownloadToDeviceProject, and only afterwards runs it with AssertDone or
 * AssertAbend, which start m_ObOperation and wait for its last report. Read, Write and Erased
 * supply the actual and expected bytes, where erased flash is all 0xFF. Image files come from
 * WriteHex and WriteBin in one shared temp folder, so each test writes fw.hex or fw.bin again
 * before use.
 */
using System;
using System.Collections.Generic;
using RenvaTix;
using Xunit;
using static Tests.BoardTestHelper;

namespace Tests
{
    /// <summary>
    /// CBootLoader.DownloadToDevice (CDownload with its erase, verify, serial-number, option-byte,
    /// read-protection and jump steps) and DownloadToDeviceProject (CDownloadProject).
    /// </summary>
    public class BoardDownloadTests
    {
        /// <summary>
        /// Builds parameters for one file at one start address. The start address places a BIN
        /// file, which carries no address, as the GLOBAL test shows at FLASH + 0x4000. The HEX
        /// tests keep the default FLASH, the address their records already name.
        /// </summary>
        private static CDownload.CParameters Parameters(string strPath, CDownload.CParameters.EraseMode emErase, uint uiStart = FLASH)
        {
            CDownload.CParameters obParameters = new CDownload.CParameters(new List<string> { strPath }, emErase,
                false, false, true, null, false, 0, 0, 0);
            obParameters.m_uiStartAddress = new List<uint> { uiStart };
            return obParameters;
        }

        [Fact]
        public void DownloadHex_ErasesNecessarySectorsWritesAndVerifies()
        {
            CBootLoader obBootLoader = Connect();
            byte[] old = Firmware(16, 1);
            // Old bytes go into sector 5, far past the image, and into sector 2 at offset 5096.
            // That offset is just after the image's last byte at 4999 but still inside its last
            // sector.
            Write(obBootLoader, FLASH + 5 * SECTOR, old);
            Write(obBootLoader, FLASH + 2 * SECTOR + 1000, old);
            // 5000 bytes over 2048-byte sectors end inside sector 2 (5000 / 2048 = 2.44).
            byte[] data = Firmware(5000, 2); // sectors 0-2

            obBootLoader.DownloadToDevice(Parameters(WriteHex("fw.hex", FLASH, data), CDownload.CParameters.EraseMode.NECESSARY));
            AssertDone(obBootLoader);

            Assert.Equal(data, Read(obBootLoader, FLASH, data.Length));
            // The tail of sector 2 (6144 - 5000 = 1144 bytes) reads erased, so NECESSARY cleared
            // the whole sector, including the old bytes at 5096. Sector 5 still holds its old
            // bytes.
            Assert.Equal(Erased(SECTOR * 3 - data.Length), Read(obBootLoader, FLASH + (uint)data.Length, SECTOR * 3 - data.Length));
            Assert.Equal(old, Read(obBootLoader, FLASH + 5 * SECTOR, old.Length));
        }

        [Fact]
        public void DownloadBin_EraseAll_WritesAtTheStartAddress()
        {
            CBootLoader obBootLoader = Connect();
            Write(obBootLoader, FLASH + 40 * SECTOR, Firmware(16, 1));
            byte[] data = Firmware(3000, 3);

            // The 3000-byte image at 0x4000 covers only sectors 8 and 9 (16384 to 19383). The
            // check on sector 40 shows that GLOBAL erased beyond them.
            obBootLoader.DownloadToDevice(Parameters(WriteBin("fw.bin", data), CDownload.CParameters.EraseMode.GLOBAL, FLASH + 0x4000));
            AssertDone(obBootLoader);

            Assert.Equal(data, Read(obBootLoader, FLASH + 0x4000, data.Length));
            Assert.Equal(Erased(16), Read(obBootLoader, FLASH + 40 * SECTOR, 16));
        }

        [Fact]
        public void DownloadWithoutErase_OverOldData_FailsVerify()
        {
            CBootLoader obBootLoader = Connect();
            // A single 0x00 byte sits at offset 100, where the image wants 0xC0 (100 * 7 + 0 + 4 =
            // 704, low byte 0xC0). With no erase, the verify step then finds a mismatch.
            Write(obBootLoader, FLASH + 100, new byte[] { 0x00 });

            obBootLoader.DownloadToDevice(Parameters(WriteHex("fw.hex", FLASH, Firmware(512, 4)), CDownload.CParameters.EraseMode.NONE));

            AssertAbend(obBootLoader, CResult.PROGRAM_VERIFY_DATA_NOT_MATCHING);
        }

        [Fact]
        public void Download_WritesSerialNumberAndOptionBytes()
        {
            CBootLoader obBootLoader = Connect();
            Assert.Equal(CResult.SUCCESS, obBootLoader.GetOptionByte());
            byte[] optionBytes = obBootLoader.m_ObOptionByte.GetElementData();
            optionBytes[4] = 0x5A; // Data0
            CDownload.CParameters obParameters = Parameters(WriteHex("fw.hex", FLASH, Firmware(256, 5)), CDownload.CParameters.EraseMode.NECESSARY);
            obParameters.m_bWriteSN = true;
            // Offset 0x3F000 is sector 126, well away from the 256-byte image in sector 0.
            obParameters.m_uiSNAddress = FLASH + 0x3F000;
            obParameters.m_uiSNNumber = 0x12345678;
            obParameters.m_uiSNStep = 1;
            obParameters.m_OptionBytesArray = optionBytes;

            obBootLoader.DownloadToDevice(obParameters);
            AssertDone(obBootLoader);

            // The serial number is stored low byte first: 0x12345678 reads back as 78 56 34 12.
            Assert.Equal(new byte[] { 0x78, 0x56, 0x34, 0x12 }, Read(obBootLoader, FLASH + 0x3F000, 4));
            // After the download, the parameter's serial number has moved on by m_uiSNStep, ready
            // for the next board.
            Assert.Equal(0x12345679u, obParameters.m_uiSNNumber);
            // GetOptionByte is called again so Data0 is read from the board rather than from the
            // edited array.
            Assert.Equal(CResult.SUCCESS, obBootLoader.GetOptionByte());
            Assert.Equal(0x5A, obBootLoader.m_ObOptionByte.Data0);
        }

        [Fact]
        public void Download_WithReadProtection_LeavesTheBoardProtected()
        {
            CBootLoader obBootLoader = Connect();
            CDownload.CParameters obParameters = Parameters(WriteHex("fw.hex", FLASH, Firmware(256, 6)), CDownload.CParameters.EraseMode.NECESSARY);
            obParameters.m_bRDP = true;

            obBootLoader.DownloadToDevice(obParameters);
            AssertDone(obBootLoader);

            bool bProtected;
            Assert.Equal(CResult.SUCCESS, obBootLoader.GetReadOutProtectiosStatus(out bProtected));
            Assert.True(bProtected);
            // Read returns null when the board refuses the read command, so null here shows the
            // protection is in force.
            Assert.Null(Read(obBootLoader, FLASH, 16));
        }

        [Fact]
        public void DownloadOverDfu_WithJump_StartsTheProgramAndLeavesDfu()
        {
            // Reset(true) brings the board up in DFU mode. The parameterless Connect would call
            // Reset again and lose that mode, so the DFU CCom is opened here and passed to
            // Connect(obCom).
            Reset(true);
            byte num;
            string strSerial;
            // The two arrays receive the VID and PID lists, and the first listed device is taken
            // as the board.
            CCom obCom = ListDfu(out num, new UInt16[255], new UInt16[255], out strSerial)[0];
            Assert.Equal(CResult.SUCCESS, obCom.Open());
            CBootLoader obBootLoader = Connect(obCom);
            CDownload.CParameters obParameters = Parameters(WriteHex("fw.hex", FLASH, Firmware(256, 7)), CDownload.CParameters.EraseMode.NECESSARY);
            obParameters.m_bJump = true;

            obBootLoader.DownloadToDevice(obParameters);
            AssertDone(obBootLoader);

            Assert.True(obBootLoader.m_bHasJumpToUserProgram);
            // Once the jump is made, the board no longer answers: the flash-size query fails, no
            // DFU device is listed and the link reports closed.
            Assert.False(obBootLoader.MyGetFlashSize());
            Assert.Empty(ListDfu(out num, new UInt16[255], new UInt16[255], out strSerial));
            Assert.False(obCom.IsOpen());
        }

        [Fact]
        public void Download_IntoWriteProtectedSector_IsRefused()
        {
            CBootLoader obBootLoader = Connect();
            // The protection goes on straight through the library with the handle. Sector 6 is in
            // the protected group, and Connect's reset left it erased.
            Assert.Equal(0, ATBLLIB.ATBL_WRITE_PROTECT(obBootLoader.m_hHandle, 1, new byte[] { 1 })); // sectors 4-7

            obBootLoader.DownloadToDevice(Parameters(WriteHex("fw.hex", FLASH + 6 * SECTOR, Firmware(256, 8)), CDownload.CParameters.EraseMode.NONE));

            AssertAbend(obBootLoader, CResult.SYS_WRITE_PROTECTION);
            Assert.Equal(Erased(256), Read(obBootLoader, FLASH + 6 * SECTOR, 256));
        }

        [Fact]
        public void Download_CancelledWhileWriting_EndsInCancel()
        {
            CBootLoader obBootLoader = Connect();
            // 20 sectors are 40960 bytes, ending in sector 19, the sector the final check reads.
            byte[] data = Firmware(20 * SECTOR, 9);
            obBootLoader.DownloadToDevice(Parameters(WriteHex("fw.hex", FLASH, data), CDownload.CParameters.EraseMode.NECESSARY));
            int iResult;

            // onInfo runs before Run's end check, so Cancel is called from inside the report for
            // the DOWNLOAD step. It is called again on each such report until the operation ends
            // with CANCEL.
            COperation.InfoType emEnd = Run(obBootLoader, out iResult, delegate (COperation.InfoType Type, object ob)
            {
                if (Type == COperation.InfoType.ACTION && ((COperation.CActionInfo)ob).m_emType == COperation.Type.DOWNLOAD)
                {
                    obBootLoader.m_ObOperation.Cancel();
                }
            });

            Assert.Equal(COperation.InfoType.CANCEL, emEnd);
            // Sector 19 still reading erased shows the writing stopped before the end of the
            // image.
            Assert.Equal(Erased(SECTOR), Read(obBootLoader, FLASH + 19 * SECTOR, SECTOR));
        }

        [Fact]
        public void DownloadProject_VerifiesAndWritesOptionBytes()
        {
            CBootLoader obBootLoader = Connect();
            // The old bytes at sector 1 (offset 2048) lie inside the image, which runs from 0x400
            // to 0xFB7. The later read-back therefore covers them.
            Write(obBootLoader, FLASH + SECTOR, Firmware(16, 1));
            Assert.Equal(CResult.SUCCESS, obBootLoader.GetOptionByte());
            byte[] optionBytes = obBootLoader.m_ObOptionByte.GetElementData();
            optionBytes[6] = 0x3C; // Data1
            byte[] data = Firmware(3000, 10);
            HEXFILEPARTINFO part = new HEXFILEPARTINFO();
            part.PartStartAddress = FLASH + 0x400;
            part.PartSize = data.Length;
            // PartEndAddress is inclusive: 0x08000400 + 3000 - 1 = 0x08000FB7.
            part.PartEndAddress = part.PartStartAddress + (uint)data.Length - 1;
            Array.Copy(data, part.pData, data.Length);
            SFileInfo fileInfo = new SFileInfo();
            fileInfo.FilePath = WriteHex("fw.hex", FLASH + 0x400, data);
            fileInfo.FileName = "HEX";
            fileInfo.StartAddress = part.PartStartAddress;
            fileInfo.FileSize = data.Length;
            fileInfo.partInfo = new List<HEXFILEPARTINFO> { part };
            CDownloadProject.CParameters obParameters = new CDownloadProject.CParameters();
            obParameters.m_DownFileInfo = new List<SFileInfo> { fileInfo };
            obParameters.m_bVerify = true;
            obParameters.m_OptionBytesArray = optionBytes;

            obBootLoader.DownloadToDeviceProject(obParameters);
            AssertDone(obBootLoader);

            Assert.Equal(data, Read(obBootLoader, FLASH + 0x400, data.Length));
            Assert.Equal(CResult.SUCCESS, obBootLoader.GetOptionByte());
            Assert.Equal(0x3C, obBootLoader.m_ObOptionByte.Data1);

            // A BIN file opened as the connection page opens it is written and verified at its
            // start address.
            SFileInfo binInfo = new SFileInfo();
            binInfo.FilePath = WriteBin("fw.bin", data);
            binInfo.FileName = "fw.bin";
            binInfo.StartAddress = FLASH + 0x8000;
            // binInfo is passed through OpenFile, as the connection page does, instead of having
            // its partInfo filled by hand like the HEX file above.
            Assert.Equal(0, ElroNex.FileOperation.OpenFile(ref binInfo));
            obParameters.m_DownFileInfo = new List<SFileInfo> { binInfo };
            // No option bytes are passed for this second run; the first run already set Data1.
            obParameters.m_OptionBytesArray = null;

            obBootLoader.DownloadToDeviceProject(obParameters);
            AssertDone(obBootLoader);

            Assert.Equal(data, Read(obBootLoader, FLASH + 0x8000, data.Length));
        }

        [Fact]
        public void WriteOptionBytesProject_WritesTheGivenOptionBytes()
        {
            CBootLoader obBootLoader = Connect();
            Assert.Equal(CResult.SUCCESS, obBootLoader.GetOptionByte());
            byte[] optionBytes = obBootLoader.m_ObOptionByte.GetElementData();
            optionBytes[16] = 0x7E; // EOPB0
            // The operation is built directly rather than through a CBootLoader method, so it is
            // started with the COperation overload of Run.
            CWriteOptionBytesProject obOperation = new CWriteOptionBytesProject(obBootLoader);
            obOperation.SetParameters(optionBytes);
            int iResult;

            Assert.Equal(COperation.InfoType.DONE, Run(obOperation, out iResult));

            Assert.Equal(CResult.SUCCESS, obBootLoader.GetOptionByte());
            Assert.Equal(0x7E, obBootLoader.m_ObOptionByte.EOPB0);
        }
    }
}
