/*
 * Drives the keyboard over HID from start to finish. FindKeyboard picks the device path. Open
 * resets the board and sends each received report into a blocking queue. Frame builds a command's
 * hex frame. Exchange sends that frame, waits up to five seconds for one queued report, and passes
 * its hex form to Analyse, which parses it into the four shared result fields. Every test starts
 * with Reset, directly or through Open, and the last two tests move the board into its bootloader
 * and back.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using ElroNex;
using HidDevice;
using RenvaTix;
using Xunit;
using static Tests.BoardTestHelper;

namespace Tests
{
    /// <summary>
    /// The keyboard over HID as FormMain reaches it: Hid finds and opens it, KeyBoardCommProtocol
    /// assembles the frames and parses the replies; EnterDFU hands over to the board's bootloader.
    /// </summary>
    public class KeyboardTests
    {
        private readonly Hid m_obHid = new Hid();
        /// <summary>
        /// Replies in arrival order, filled by the DataReceived callback set in Open and drained
        /// one report per TryTake. A reply that is never taken stays queued for the next exchange
        /// in the same test.
        /// </summary>
        private readonly BlockingCollection<byte[]> m_Replies = new BlockingCollection<byte[]>();
        /// <summary>
        /// The parser whose AnalyticalData fills the fields below; Frame assembles with an instance
        /// of its own.
        /// </summary>
        private readonly KeyBoardCommProtocol m_obProtocol = new KeyBoardCommProtocol();

        /// <summary>
        /// Results of the latest Analyse call (command type, success flag, returned text, error
        /// text), cleared before every parse.
        /// </summary>
        private CommandType m_CommandType;
        private bool m_bOperateResult;
        private string m_strReturnData;
        private string m_strErrMsg;

        /// <summary>
        /// FormMain.ConnectDevice: the first listed path that starts with SysPara.HID_ID, or null.
        /// </summary>
        private string FindKeyboard()
        {
            List<string> devicePaths;
            m_obHid.FindHid(out devicePaths);
            // Only the path's prefix is lowered and compared with HID_ID as it stands. Find
            // returns null when nothing matches, which the DFU tests use to show that the keyboard
            // has left HID.
            return devicePaths.Find(str => str.Substring(0, SysPara.HID_ID.Length).ToLower() == SysPara.HID_ID);
        }

        /// <summary>
        /// The board out of DFU mode, so the keyboard is on HID, and the keyboard opened.
        /// </summary>
        private void Open()
        {
            Reset();
            // Set before OpenDevice, so that reports arriving right after opening are queued too.
            m_obHid.DataReceived = (sender, e) => m_Replies.Add(e.reportBuff);
            Assert.Equal(0, m_obHid.OpenDevice(FindKeyboard()));
        }

        private static string Frame(CommandType commandType)
        {
            string frames = "", errMsg = "";
            // A failed assembly fails the test here; errMsg is not reported.
            Assert.True(new KeyBoardCommProtocol().AssembleSendCommandFrame(new Command(commandType), ref frames, ref errMsg));
            return frames;
        }

        /// <summary>
        /// FormMain.SendDatas and DataReceive: sends the frame, waits for the reply and parses it;
        /// returns what AnalyticalData returns.
        /// </summary>
        private bool Exchange(string frames)
        {
            // The hex frame is converted to bytes for the HID report, and 0 from SendBytes counts
            // as sent.
            Assert.Equal(0, m_obHid.SendBytes(PublicCode.HexStr2Bytes(frames)));
            byte[] reportBuff;
            // Waits at most 5000 ms, so a missing reply fails with "no reply" instead of hanging
            // the test.
            Assert.True(m_Replies.TryTake(out reportBuff, 5000), "no reply");
            return Analyse(PublicCode.Bytes2HexStr(reportBuff));
        }

        private bool Analyse(string receiveStr)
        {
            int addr = 0;
            // The seed values are passed by ref and reset on every call, so a result left over
            // from an earlier exchange cannot satisfy an assert. addr is filled but never checked.
            m_CommandType = CommandType.GetHardwareVersion;
            m_bOperateResult = false;
            m_strReturnData = m_strErrMsg = "";
            return m_obProtocol.AnalyticalData(receiveStr, ref m_CommandType, ref m_bOperateResult, ref addr, ref m_strReturnData, ref m_strErrMsg);
        }

        [Fact]
        public void FindHid_ListsTheKeyboard_OpenDeviceOpensIt()
        {
            Reset();

            string strPath = FindKeyboard();

            Assert.NotNull(strPath);
            Assert.Equal(0, m_obHid.OpenDevice(strPath));
            m_obHid.CloseDevice();
        }

        [Fact]
        public void Heartbeat_ReplyIsAccepted()
        {
            Open();
            string frames = Frame(CommandType.OnlineHeartbeat);

            // The frame FormMain.SendHeartbeat sends as it is.
            Assert.Equal("120000000000D24E".PadRight(128, '0'), frames);
            // The 64-byte report is 128 hex characters: the fixed start, padded with '0'.
            Assert.True(Exchange(frames));
            Assert.Equal(CommandType.OnlineHeartbeat, m_CommandType);
            Assert.True(m_bOperateResult);
            m_obHid.CloseDevice();
        }

        [Fact]
        public void GetSoftwareVersion_ReplyCarriesTheVersion()
        {
            Open();

            Assert.True(Exchange(Frame(CommandType.GetSoftwareVersion)));

            Assert.Equal(CommandType.GetSoftwareVersion, m_CommandType);
            Assert.True(m_bOperateResult);
            Assert.Equal(Environment.GetEnvironmentVariable("STUB_KB_SW_VERSION") ?? "AT_KB66_V1.0.0", m_strReturnData);
            m_obHid.CloseDevice();
        }

        [Fact]
        public void FrameWithBrokenCrc_IsRefused()
        {
            Open();
            string frames = Frame(CommandType.GetSoftwareVersion);
            // Overwrites hex characters 12 to 15 (frame bytes 6 and 7) with zeros. The reply still
            // parses, so Exchange returns true, but it carries failure, the error text and no
            // data.
            frames = frames.Substring(0, 12) + "0000" + frames.Substring(16);

            Assert.True(Exchange(frames));

            Assert.False(m_bOperateResult);
            Assert.Equal("错误码:0x01", m_strErrMsg);
            Assert.Equal("", m_strReturnData);
            m_obHid.CloseDevice();
        }

        [Fact]
        public void ReplyWithBrokenCrc_IsNotParsed()
        {
            Open();
            Assert.Equal(0, m_obHid.SendBytes(PublicCode.HexStr2Bytes(Frame(CommandType.GetDeviceModelID))));
            byte[] reportBuff;
            Assert.True(m_Replies.TryTake(out reportBuff, 5000), "no reply");
            // Flips the lowest bit of byte 8 of the reply after it arrived, so Analyse must return
            // false and leave the returned data empty.
            reportBuff[8] ^= 0x01;

            Assert.False(Analyse(PublicCode.Bytes2HexStr(reportBuff)));
            Assert.Equal("", m_strReturnData);
            m_obHid.CloseDevice();
        }

        [Fact]
        public void EnterDFU_KeyboardLeavesHid_BoardIsListedAsDfuDevice()
        {
            Open();

            Assert.True(Exchange(Frame(CommandType.EnterDFU)));

            Assert.Equal(CommandType.EnterDFU, m_CommandType);
            Assert.True(m_bOperateResult);
            // Once the reply has come, the keyboard path is no longer listed, and sending on the
            // handle opened earlier returns a nonzero code.
            Assert.Null(FindKeyboard());
            Assert.NotEqual(0, m_obHid.SendBytes(PublicCode.HexStr2Bytes(Frame(CommandType.OnlineHeartbeat))));
            byte num;
            string strSerial;
            // Exactly one device is in the DFU list.
            Assert.Single(ListDfu(out num, new UInt16[255], new UInt16[255], out strSerial));
            m_obHid.CloseDevice();
        }

        [Fact]
        public void JumpToUserProgram_BringsTheKeyboardBack()
        {
            Reset(true);
            byte num;
            string strSerial;
            // The first DFU device is taken, closed and reopened; the keyboard must be absent
            // before the jump.
            CCom obCom = ListDfu(out num, new UInt16[255], new UInt16[255], out strSerial)[0];
            obCom.Close();
            Assert.Equal(CResult.SUCCESS, obCom.Open());
            Assert.Null(FindKeyboard());

            Assert.Equal(CResult.SUCCESS, Connect(obCom).JumpToUserProgram(FLASH));

            // After JumpToUserProgram at FLASH, the DFU list is empty and the keyboard path is
            // back and opens.
            Assert.Empty(ListDfu(out num, new UInt16[255], new UInt16[255], out strSerial));
            Assert.Equal(0, m_obHid.OpenDevice(FindKeyboard()));
            m_obHid.CloseDevice();
        }
    }
}
