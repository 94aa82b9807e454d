/*
 * Checks the option-byte jobs of CBootLoader. These work on a cached copy in m_ObOptionByte,
 * filled by GetOptionByte or from a file, and other calls write it to the board. Each test starts
 * from a reset board through Connect and edits the cache or an array from GetElementData. It then
 * checks the board through BoardOptionBytes, which opens a new link so the values come from the
 * board and not from the edited cache. Reconnect does not reset the board, so whatever a test
 * wrote stays there for the next link.
 */
using System;
using RenvaTix;
using Xunit;
using static Tests.BoardTestHelper;

namespace Tests
{
    /// <summary>
    /// CBootLoader's option-byte jobs: read, write, save to and load from a file, load to the
    /// board with and without RDP, and ResetMcu.
    /// </summary>
    public class BoardOptionByteTests
    {
        /// <summary>
        /// A fresh link to the board with an empty option-byte cache, as FormConnection makes it
        /// (the listed port is closed, then opened again).
        /// </summary>
        private static CBootLoader Reconnect()
        {
            // COM is chosen again before the ports are listed. Unlike Connect(), no Reset is made,
            // so option bytes a test wrote survive the new link.
            CComManager.SetInterfaceType((byte)CComManager.Interface_Type.COM);
            CCom obCom = CComManager.getCom(CConfig.GetMaxPortNums()).Find(c => c.m_IPortNum == BOARD_COM);
            obCom.Close();
            Assert.Equal(CResult.SUCCESS, obCom.Open());
            return Connect(obCom);
        }

        private static COptionByte BoardOptionBytes()
        {
            CBootLoader obBootLoader = Reconnect();
            Assert.Equal(CResult.SUCCESS, obBootLoader.GetOptionByte());
            return obBootLoader.m_ObOptionByte;
        }

        [Fact]
        public void GetOptionByte_ReadsTheBoardsOptionBytes()
        {
            CBootLoader obBootLoader = Connect();

            Assert.Equal(CResult.SUCCESS, obBootLoader.GetOptionByte());

            Assert.Equal(0xA5, obBootLoader.m_ObOptionByte.RDP);
            Assert.Equal(0xFF, obBootLoader.m_ObOptionByte.WRP0);
            Assert.False(obBootLoader.HasBeenWriteProtect(null));
        }

        [Fact]
        public void SetOptionByte_WritesTheEditedOptionBytes()
        {
            CBootLoader obBootLoader = Connect();
            Assert.Equal(CResult.SUCCESS, obBootLoader.GetOptionByte());
            obBootLoader.m_ObOptionByte.SetData0(0x33);
            // USER is set through four flags and must read back as 0xF6 through a new link.
            obBootLoader.m_ObOptionByte.SetUSER(false, true, true, false);

            Assert.Equal(CResult.SUCCESS, obBootLoader.SetOptionByte());

            COptionByte obBoard = BoardOptionBytes();
            Assert.Equal(0x33, obBoard.Data0);
            Assert.Equal(0xF6, obBoard.USER);
        }

        [Fact]
        public void SaveOptionBytetoFile_ThenLoadOptionByteFromFile_FillsOnlyTheCache()
        {
            CBootLoader obBootLoader = Connect();
            Assert.Equal(CResult.SUCCESS, obBootLoader.GetOptionByte());
            obBootLoader.m_ObOptionByte.SetData1(0x44);
            string strPath = TempPath("ob.hex");
            // The saved file holds the edited cache, including Data1 0x44, which was never written
            // to the board.
            Assert.Equal(CResult.SUCCESS, obBootLoader.SaveOptionBytetoFile(strPath));

            CBootLoader obOther = Reconnect();
            // LoadOptionByteFromFile fills only this link's cache; the board still reads Data1
            // 0xFF.
            Assert.Equal(CResult.SUCCESS, obOther.LoadOptionByteFromFile(strPath));

            Assert.Equal(0x44, obOther.m_ObOptionByte.Data1);
            Assert.Equal(0xFF, BoardOptionBytes().Data1);
        }

        [Fact]
        public void LoadOptionByteFromFileToDevice_WithAndWithoutRDP()
        {
            CBootLoader obBootLoader = Connect();
            Assert.Equal(CResult.SUCCESS, obBootLoader.GetOptionByte());
            // The cache gets RDP 0xFF, Data0 0x12 and BANK3KEY0 0x5A before it is saved.
            obBootLoader.m_ObOptionByte.SetRDP(0xFF);
            obBootLoader.m_ObOptionByte.SetData0(0x12);
            obBootLoader.m_ObOptionByte.SetBANK3KEY0(0x5A);
            string strPath = TempPath("ob.hex");
            Assert.Equal(CResult.SUCCESS, obBootLoader.SaveOptionBytetoFile(strPath));

            // After the ExceptRDP load the board must stay unprotected (RDP 0xA5). The check also
            // expects Data0 0xFF and BANK3KEY0 0x5A.
            Assert.Equal(CResult.SUCCESS, Reconnect().LoadOptionByteFromFileToDeviceExceptRDP(strPath));
            COptionByte obBoard = BoardOptionBytes();
            Assert.Equal(new byte[] { 0xA5, 0xFF, 0x5A }, new[] { obBoard.RDP, obBoard.Data0, obBoard.BANK3KEY0 });

            // The full load includes RDP 0xFF, and a new link then finds the board protected.
            Assert.Equal(CResult.SUCCESS, Reconnect().LoadOptionByteFromFileToDevice(strPath));
            bool bProtected;
            Assert.Equal(CResult.SUCCESS, Reconnect().GetReadOutProtectiosStatus(out bProtected));
            Assert.True(bProtected);
        }

        [Fact]
        public void LoadOptionByteToDevice_WithAndWithoutRDP()
        {
            CBootLoader obBootLoader = Connect();
            Assert.Equal(CResult.SUCCESS, obBootLoader.GetOptionByte());
            byte[] optionBytes = obBootLoader.m_ObOptionByte.GetElementData();
            optionBytes[0] = 0xFF; // RDP
            optionBytes[8] = 0xFE; // WRP0: sectors 0-3
            optionBytes[32] = 0x77; // BANK3KEY0

            // Without RDP, the board keeps 0xA5 and WRP0 reads 0xFF, while BANK3KEY0 becomes 0x77.
            Assert.Equal(CResult.SUCCESS, obBootLoader.LoadOptionByteToDeviceExceptRDP(optionBytes));
            COptionByte obBoard = BoardOptionBytes();
            Assert.Equal(new byte[] { 0xA5, 0xFF, 0x77 }, new[] { obBoard.RDP, obBoard.WRP0, obBoard.BANK3KEY0 });

            // RDP goes back to 0xA5 so the full load can write WRP0 0xFE without protecting reads.
            // Sector 2, in group 0-3, then shows as write-protected.
            optionBytes[0] = 0xA5;
            CBootLoader obOther = Reconnect();
            Assert.Equal(CResult.SUCCESS, obOther.LoadOptionByteToDevice(optionBytes));
            Assert.True(obOther.HasBeenWriteProtect(new int[] { 2 }));
            // A 24-byte array is refused with FILES_BADPARAMETER, while the array from
            // GetElementData reaches at least index 32.
            Assert.Equal(CResult.FILES_BADPARAMETER, obOther.LoadOptionByteToDevice(new byte[24]));
        }

        [Fact]
        public void OptionByteJobs_UnderReadProtectionWithNothingCached_ReturnTheReadError()
        {
            CBootLoader obBootLoader = Connect();
            Assert.Equal(CResult.SUCCESS, obBootLoader.GetOptionByte());
            string strPath = TempPath("ob.hex");
            // The file is saved while the board can still be read.
            Assert.Equal(CResult.SUCCESS, obBootLoader.SaveOptionBytetoFile(strPath));
            Assert.Equal(0, ATBLLIB.ATBL_READOUT_PROTECT(obBootLoader.m_hHandle));

            // A fresh link has nothing cached, and the board refuses to read its option bytes.
            CBootLoader obOther = Reconnect();
            // All three calls need the board's option bytes first, and each returns the board's
            // refusal, SYS_CMD_NOT_ALLOWED.
            Assert.Equal(CResult.SYS_CMD_NOT_ALLOWED, obOther.SetOptionByte());
            Assert.Equal(CResult.SYS_CMD_NOT_ALLOWED, obOther.SaveOptionBytetoFile(TempPath("ob2.hex")));
            Assert.Equal(CResult.SYS_CMD_NOT_ALLOWED, obOther.LoadOptionByteFromFile(strPath));
        }

        [Fact]
        public void ResetMcu_ReconnectsToTheBootloader()
        {
            CBootLoader obBootLoader = Connect();
            string strVersion, strBid;

            Assert.Equal(CResult.SUCCESS, obBootLoader.ResetMcu());

            // After the reset, the same CBootLoader object still answers GetVersion.
            Assert.Equal(CResult.SUCCESS, obBootLoader.GetVersion(out strVersion, out strBid));
        }
    }
}
