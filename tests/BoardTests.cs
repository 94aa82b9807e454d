/*
 * Drives the board's connection classes against a board that BoardTestHelper resets before each
 * test: Reset returns it to its normal state and Reset(true) to its DFU state. Helpers such as
 * OpenCom and Connect return an opened port or a connected bootloader, so most tests start from a
 * linked board and only check what the library reports back.
 */
using System;
using System.Collections.Generic;
using RenvaTix;
using Xunit;
using static Tests.BoardTestHelper;

namespace Tests
{
    /// <summary>
    /// Finding, opening and connecting the board over its COM port and USB DFU, and reading its
    /// identity (CComManager, CCom, CBootLoader).
    /// </summary>
    public class BoardTests
    {
        [Fact]
        public void GetCom_ListsOnlyTheBoardsPort()
        {
            Reset();

            // Scanning all configured port numbers must return just the board's port, and the scan
            // leaves that port closed.
            List<CCom> lsCCom = CComManager.getCom(CConfig.GetMaxPortNums());

            Assert.Single(lsCCom);
            Assert.Equal("COM" + BOARD_COM, lsCCom[0].m_StrPortName);
            Assert.False(lsCCom[0].IsOpen());
        }

        [Fact]
        public void DfuDeviceList_ListsTheBoardOnlyInDfuMode()
        {
            UInt16[] VIDList = new UInt16[255];
            UInt16[] PIDList = new UInt16[255];
            byte num;
            string strSerial;
            Reset();
            // In its normal state the board must not appear as a DFU device at all.
            Assert.Empty(ListDfu(out num, VIDList, PIDList, out strSerial));

            Reset(true);
            List<CCom> lsCCom = ListDfu(out num, VIDList, PIDList, out strSerial);

            // Once the board is in DFU, the list reports one device and fills the first PID slot.
            // The DFU entry carries port number 0 instead of a COM number.
            Assert.Equal(1, num);
            Assert.Equal(0x0242, PIDList[0]);
            Assert.NotEmpty(strSerial);
            Assert.Single(lsCCom);
            Assert.Equal(0, lsCCom[0].m_IPortNum);
        }

        [Fact]
        public void OpenCom_TakesSettingsTimeOutAndBootOption()
        {
            CCom obCom = OpenCom();

            int iBaud = 0, iBit = 0, iParity = 0, iTimeOut = 0;
            obCom.GetSetting(ref iBaud, ref iBit, ref iParity);
            obCom.GetTimeOut(ref iTimeOut);
            // OpenCom's defaults are 115200 baud, 8 data bits, even parity and a timeout of 5000.
            // They are compared as one array so that a mismatch shows every value.
            Assert.Equal(new[] { 115200, 8, (int)CCom.Parity.EVEN, 5000 }, new[] { iBaud, iBit, iParity, iTimeOut });
            Assert.True(obCom.IsOpen());
            Assert.NotNull(obCom.m_ObBootLoader);
            // Boot option 2 is refused while the boot switch is manual and accepted once the
            // switch is automatic.
            Assert.False(obCom.SetBootOption(2)); // manual boot switch
            obCom.SetBootSwitch(CCom.BootSwitch.AUTOMATIC);
            Assert.True(obCom.SetBootOption(2));
            // A second Open on a port that is already open is reported with a code instead of
            // being repeated.
            Assert.Equal(CResult.COM_ALREADY_OPENED, obCom.Open());
        }

        [Fact]
        public void OpenCom_OtherPortCannotBeOpened()
        {
            Reset();
            // One port number past the board's must fail to open, and a failed open creates no
            // bootloader.
            CCom obCom = new CCom(BOARD_COM + 1, (byte)CComManager.Interface_Type.COM);

            Assert.Equal(CResult.COM_CANT_OPEN_COM, obCom.Open());
            Assert.Null(obCom.m_ObBootLoader);
        }

        [Fact]
        public void ConnectCom_InitDevice_FindsTheBoardByPID()
        {
            CBootLoader obBootLoader = Connect();

            Assert.True(obBootLoader.HasInitDevice());
            // The device is looked up by the PID the bootloader reports, which also gives the 256
            // flash size.
            Assert.Equal("0242", obBootLoader.m_ObDevice.m_StrPID);
            Assert.Equal("KB-F256", obBootLoader.m_ObDevice.m_StrName);
            Assert.Equal(256, obBootLoader.m_ObDevice.m_IFlashSize);
        }

        [Fact]
        public void ConnectCom_WithoutEvenParity_BootloaderDoesNotAnswer()
        {
            CCom obCom = OpenCom((int)CCom.Parity.NONE);

            // The bootloader answers only with even parity, so connecting over a port opened with
            // no parity fails at initialisation.
            Assert.Equal(CResult.SYS_CANT_INIT_BL, obCom.m_ObBootLoader.Connect());
        }

        [Fact]
        public void ConnectDfu_InitDevice_FindsTheBoard()
        {
            Reset(true);
            byte num;
            string strSerial;
            CCom obCom = ListDfu(out num, new UInt16[255], new UInt16[255], out strSerial)[0];
            // The listed DFU entry is closed and reopened so that Connect starts from a fresh
            // Open.
            obCom.Close();
            Assert.Equal(CResult.SUCCESS, obCom.Open());

            CBootLoader obBootLoader = Connect(obCom);

            Assert.Equal("KB-F256", obBootLoader.m_ObDevice.m_StrName);
            Assert.True(obBootLoader.MyGetFlashSize()); // FormConnection's check that the DFU device is still there
        }

        [Fact]
        public void GetVersionBidUid_ReadTheBoardsSystemMemory()
        {
            CBootLoader obBootLoader = Connect();
            string strVersion, strBid, strBID;
            byte[] bUID = new byte[12];

            Assert.Equal(CResult.SUCCESS, obBootLoader.GetVersion(out strVersion, out strBid));
            Assert.Equal(CResult.SUCCESS, obBootLoader.GetBID(out strBID));
            Assert.Equal(CResult.SUCCESS, obBootLoader.GetUID(bUID));

            Assert.Equal("1.0", strVersion);
            Assert.Equal("NA", strBid); // GetVersion carries no BID, so the pages ask GetBID
            Assert.Equal("41", strBID);
            // The UID must equal the 12 bytes read directly from that address, and must not be all
            // zeros or all 0xFF.
            Assert.Equal(Read(obBootLoader, 0x1FFFF7E8, 12), bUID);
            Assert.Contains(bUID, b => b != 0 && b != 0xFF);
        }

        [Fact]
        public void ReadProtectedBoard_RefusesBidAndUidButTellsItsProtection()
        {
            CBootLoader obBootLoader = Connect();
            Assert.Equal(0, ATBLLIB.ATBL_READOUT_PROTECT(obBootLoader.m_hHandle));
            string strBID;
            bool bProtected;

            // With readout protection set, BID and UID reads are refused with SYS_CMD_NOT_ALLOWED
            // and the BID text falls back to "NA". The protection status itself can still be read.
            Assert.Equal(CResult.SYS_CMD_NOT_ALLOWED, obBootLoader.GetBID(out strBID));
            Assert.Equal("NA", strBID);
            Assert.Equal(CResult.SYS_CMD_NOT_ALLOWED, obBootLoader.GetUID(new byte[12]));
            Assert.Equal(CResult.SUCCESS, obBootLoader.GetReadOutProtectiosStatus(out bProtected));
            Assert.True(bProtected);
        }
    }
}
