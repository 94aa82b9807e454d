/*
 * Drives a microcontroller's serial bootloader through the native ATBLLIB functions over one
 * interface handle. Connect sets up the link and fetches the supported command list; InitDevice
 * then reads the chip ID, derives a flash size and resolves a CDevice, which the option-byte,
 * protection and flash-size queries rely on. Option bytes are cached in one COptionByte object
 * that reads refresh and that file or array loaders overwrite before SetOptionByte writes them.
 * Commands that reset the chip close the handle, retry opening it and call Connect again. Longer
 * jobs such as erase or download are handed to a COperation kept in m_ObOperation.
 */
using System;
using System.Linq;
using System.Text;

namespace RenvaTix
{
    public class CBootLoader
    {
        /// <summary>
        /// AT32F403A/407 optionbytes length
        /// </summary>
        public const int OPTIONBYTES_LENGTH_403 = 48;
        /// <summary>
        /// AT32F413 optionbytes length
        /// </summary>
        public const int OPTIONBYTES_LENGTH_413 = 48;
        /// <summary>
        /// AT32F415 optionbytes length
        /// </summary>
        public const int OPTIONBYTES_LENGTH_415 = 32;
        /// <summary>
        /// AT32F403AVGT7 optionbytes length
        /// </summary>
        public const int OPTIONBYTES_LENGTH_403A = 48;
        /// <summary>
        ///  AT32F407 optionbytes length
        /// </summary>
        public const int OPTIONBYTES_LENGTH_407 = 48;

        /// <summary>
        /// Supported command list from the last Connect; GetReadOutProtectiosStatus checks its
        /// READ_CMD entry.
        /// </summary>
        private ATBLLIB.Commands m_pCmds;
        /// <summary>
        /// Created on first use by the option-byte file methods and reused afterwards, so one file
        /// object serves every save and load.
        /// </summary>
        private COptionByteFile m_ObOptionByteFile;

        /// <summary>
        /// Interface handle given to the constructor and passed to every ATBLLIB call; only the
        /// constructor sets it.
        /// </summary>
        public IntPtr m_hHandle { get; private set; }
        public CDevice m_ObDevice { get; private set; }
        public COptionByte m_ObOptionByte { get; private set; }
        public COperation m_ObOperation { get; private set; }

        /// <summary>
        /// Set only after a successful ATBL_GO and cleared at the start of every Connect, so it
        /// tells whether the chip left the bootloader since the last connection.
        /// </summary>
        public bool m_bHasJumpToUserProgram { get; private set; }
        /// <summary>
        /// 0 selects the COM path, on which Connect runs bootloader init and the handshake; any
        /// other value skips both.
        /// </summary>
        public byte m_InterfaceType { get; private set; }

        /// <summary>
        /// Only stores the handle and interface type; nothing is sent to the chip until Connect.
        /// </summary>
        public CBootLoader(IntPtr hCComHandle, byte interfaceType)
        {
            m_hHandle = hCComHandle;
            m_bHasJumpToUserProgram = false;
            m_InterfaceType = interfaceType;
        }

        /// <summary>
        /// Prepares the link and reads the command list. On COM, a failed ATBL_Init_BL ends the
        /// call with its converted code; after that, the code returned is the one from Get.
        /// </summary>
        public int Connect()
        {
            m_bHasJumpToUserProgram = false;

            int nResult = 0x0;
            if (m_InterfaceType == 0x0)
            {
                nResult = ATBLLIB.ATBL_Init_BL(m_hHandle);
                if (nResult != 0x0)
                {
                    return CResult.Convert(nResult);
                }
                nResult = ATBLLIB.ATBL_AT32ISP_TOOL(m_hHandle); // 握手
            }

            byte Version;
            // Version is discarded; only the command list in m_pCmds is kept.
            nResult = Get(out Version, out m_pCmds); // 获取兼容的指令列表
            return nResult;
        }

        /// <summary>
        /// 通过芯片PID获取flash size
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private int AT32GetFlashSize(int value)
        {
            // Masks bits 10 to 6 of the ID, giving a code from 0 to 31; for PID 0x1234, 0x1234 &
            // 0x7C0 is 0x200, and shifted right by 6 that is 8, which maps to 192.
            uint reg_val = (uint)(value & 0x7c0) >> 6; //to get the 10:6 bits of value
            int FlashSize = 0;
            switch (reg_val)
            {
                case 0x0:
                    FlashSize = 16;
                    break;
                case 0x1:
                    FlashSize = 24;
                    break;
                case 0x2:
                    FlashSize = 32;
                    break;
                case 0x3:
                    FlashSize = 48;
                    break;
                case 0x4:
                    FlashSize = 64;
                    break;
                case 0x5:
                    FlashSize = 72;
                    break;
                case 0x6:
                    FlashSize = 96;
                    break;
                case 0x7:
                    FlashSize = 128;
                    break;
                case 0x8:
                    FlashSize = 192;
                    break;
                case 0x9:
                    FlashSize = 256;
                    break;
                case 0xA:
                    FlashSize = 384;
                    break;
                case 0xB:
                    FlashSize = 512;
                    break;
                case 0xC:
                    FlashSize = 768;
                    break;
                case 0xD:
                    FlashSize = 1024;
                    break;
                case 0xE:
                    FlashSize = 1536;
                    break;
                case 0xF:
                    FlashSize = 2048;
                    break;
                // Codes 0x10 to 0x1F have no entry and yield 0.
                default:
                    FlashSize = 0;
                    break;
            }
            return FlashSize;
        }
        /// <summary>
        /// Needs a prior Connect. Reads the chip ID, derives the flash size from it and looks up
        /// the device; m_ObDevice stays null on any failure, so HasInitDevice then reports false.
        /// </summary>
        public int InitDevice()
        {

            m_ObDevice = null;

            int nResult = 0x0;
            string strPID = "";
            byte chipSeries = 0x0;
            nResult = GetPID(out strPID, out chipSeries);
            if (nResult != 0x0)
            {
                return CResult.Convert(nResult);
            }

            int nFlashSize = 0x0;

            // The ID string is hex, four digits for a 2-byte ID or eight for a 5-byte one, and is
            // parsed into the int given to AT32GetFlashSize.
            int iPID = int.Parse(strPID, System.Globalization.NumberStyles.HexNumber);
            nFlashSize = AT32GetFlashSize(iPID);


            // The series byte is passed as two hex digits, so 2 becomes "02".
            m_ObDevice = CDeviceManager.GetDevice(strPID, chipSeries.ToString("X2"), nFlashSize); // 通过PID锁定设备，并创建相关设备对象
            if (m_ObDevice == null)
            {
                return CResult.Convert(ATBLLIB.UNREOGNIZED_DEVICE); // 未能成功通过PID锁定唯一的设备
            }


            // The device's packet size is pushed to the library; that call's code is dropped and
            // the method reports the GetPID result.
            SetPaketSize(m_ObDevice.m_CMapping.m_SPacketSize); // 填入设备属性
            return CResult.Convert(nResult);
        }

        /// <summary>
        /// Uses the version query as a liveness probe: any failure means the bootloader link has to
        /// be set up again.
        /// </summary>
        public bool IsNeedReeonnect()
        {
            string strVersion, strBid;
            if (GetVersion(out strVersion, out strBid) != 0x0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool HasInitDevice()
        {
            if (m_ObDevice == null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Wraps ATBL_GET and converts its code; Connect uses it to fill m_pCmds.
        /// </summary>
        private int Get(out byte Version, out ATBLLIB.Commands pCmds)
        {
            return CResult.Convert(ATBLLIB.ATBL_GET(m_hHandle, out Version, out pCmds));
        }

        /// <summary>
        /// Both outputs stay empty when ATBL_GET_VER_ROPS fails.
        /// </summary>
        public int GetVersion(out string strVersion, out string strBid)
        {
            strVersion = string.Empty;
            strBid = string.Empty;
            byte Version, Option1, Option2;
            byte nResult = ATBLLIB.ATBL_GET_VER_ROPS(m_hHandle, out Version, out Option1, out Option2);
            if (nResult == 0x0)
            {
                // High nibble and low nibble become major and minor, so 0x21 gives "2.1".
                strVersion = ((Version & 0xF0) >> 4).ToString() + "." + (Version & 0xF).ToString();

                // A zero Option2 means no board ID, whatever Option1 holds.
                if (Option2 == 0x0)
                {
                    strBid = "NA";
                }
                else if (0xFF == Option1)
                {
                    // With Option1 equal to 0xFF each nibble of Option2 is printed in decimal and
                    // joined: 0x31 gives "31", but 0x1A gives "110".
                    strBid = ((Option2 & 0xF0) >> 4).ToString() + ((Option2 & 0xF)).ToString();
                }
                else
                {
                    // Otherwise both bytes are printed as hex, Option2 first: Option2 0x12 and
                    // Option1 0x34 give "1234".
                    strBid = Option2.ToString("X2") + Option1.ToString("X2");
                }
            }
            return CResult.Convert(nResult);
        }
        /// <summary>
        /// Reads 8 bytes from a fixed address and reports byte 6 as two hex digits when it lies in
        /// 0x40 to 0xFE. Outside that range, or when the read fails, the ID is "NA", but a failed
        /// read is still returned as an error code.
        /// </summary>
        public int GetBID(out string strBID)
        {
            strBID = "";
            UInt32 addr = 0x1FFFB100;
            IntPtr pData = System.Runtime.InteropServices.Marshal.AllocHGlobal(8);
            byte nResult = ATBLLIB.ATBL_UPLOAD(m_hHandle, addr, pData, 0x8);
            if (nResult == 0x0)
            {
                byte[] pReadBuffer = new byte[8];
                System.Runtime.InteropServices.Marshal.Copy(pData, pReadBuffer, 0, 0x8);

                if ((pReadBuffer[6] >= 0x40) && (pReadBuffer[6] < 0xFF))
                {
                    strBID = pReadBuffer[6].ToString("X2");
                }
                else
                {
                    strBID = "NA";
                }
            }
            else // 即使无法获取BID也继续后面正常流程
            {
                strBID = "NA";
            }
            // The unmanaged buffer is released after both outcomes.
            System.Runtime.InteropServices.Marshal.FreeHGlobal(pData);
            return CResult.Convert(nResult);
        }
        /// <summary>
        /// Copies the 12-byte unique ID into the first 12 bytes of bUID; a longer array keeps its
        /// extra bytes, and a failed read leaves the array untouched.
        /// </summary>
        public int GetUID(byte[] bUID)
        {
            // This code is returned without CResult.Convert, unlike the read result below.
            if (bUID == null || bUID.Length < 12)
            {
                return ATBLLIB.INPUT_PARAMS_ERROR;
            }
            UInt32 addr = 0x1FFFF7E8;
            IntPtr pData = System.Runtime.InteropServices.Marshal.AllocHGlobal(12);
            byte nResult = ATBLLIB.ATBL_UPLOAD(m_hHandle, addr, pData, 0xC);
            if (nResult == 0x0)
            {
                System.Runtime.InteropServices.Marshal.Copy(pData, bUID, 0, 12);
            }
            System.Runtime.InteropServices.Marshal.FreeHGlobal(pData);
            return CResult.Convert(nResult);
        }
        /// <summary>
        /// Infers read protection from a flash-size read: a CMD_NOT_ALLOWED answer while the
        /// command list's READ_CMD equals 0x01 counts as protected and returns success. Any other
        /// error is returned with bEnabled false.
        /// </summary>
        public int GetReadOutProtectiosStatus(out bool bEnabled)
        {
            bEnabled = false;
            int nResult = 0x0;
            UInt32 uiAddr = 0x0;
            // Before InitDevice, the flash-size register address is found from the PID alone, and
            // a zero address means the PID is not known.
            if (this.m_ObDevice != null)
            {
                uiAddr = this.m_ObDevice.m_UiFlashSizeAdd;
            }
            else
            {
                string strPID;
                byte chipSeries = 0x0;
                nResult = GetPID(out strPID, out chipSeries);
                if (nResult != 0x0)
                {
                    return CResult.Convert(nResult);
                }
                uiAddr = CDeviceManager.GetFlashSizeAddress(strPID, chipSeries.ToString("X2"));
                if (uiAddr == 0x0)
                {
                    return ATBLLIB.UNREOGNIZED_DEVICE;
                }
            }
            int flashSize = 0x0;
            nResult = GetFlashSize(uiAddr, out flashSize);
            // nResult is already converted at this point, so it is compared with the converted
            // form of CMD_NOT_ALLOWED.
            if (nResult == CResult.Convert(ATBLLIB.CMD_NOT_ALLOWED) && this.m_pCmds.READ_CMD == 0x01)
            {
                nResult = 0x0;
                bEnabled = true;
            }
            return CResult.Convert(nResult);
        }
        /// <summary>
        /// Returns whether a flash-size read at address 0 succeeds; the value read is discarded, so
        /// this only checks that the bootloader answers.
        /// </summary>
        public bool MyGetFlashSize()
        {
            UInt32 uiAddr = 0x00;
            int val = 0;

            if (GetFlashSize(uiAddr, out val) == 0x00)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Needs m_ObDevice, because GetOptionByte does. Re-reads the option bytes first; if that
        /// read fails but an earlier copy is cached, the earlier copy is used. Null asks whether
        /// any sector is protected; otherwise the question is whether any listed sector is.
        /// </summary>
        public bool HasBeenWriteProtect(int[] aSectorIndexs)
        {
            GetOptionByte();
            if (m_ObOptionByte == null)
            {
                return false;
            }

            int[] aWRPSectorIndex = null;
            if (aSectorIndexs == null)
            {
                aWRPSectorIndex = this.m_ObOptionByte.GetWRPMapSectorIndex(0);
            }
            else
            {
                // The map is sized to the highest requested index plus one, so {0, 3} gives 4.
                int nSectorNum = aSectorIndexs.ToArray().Max() + 1;
                aWRPSectorIndex = this.m_ObOptionByte.GetWRPMapSectorIndex(nSectorNum);
            }

            if (aWRPSectorIndex.Count() == 0x0)
            {
                return false;
            }
            if (aSectorIndexs == null)
            {
                return true;
            }

            // Example: protected {3, 5} and requested {0, 3} intersect in {3}, so the result is
            // true.
            if ((aWRPSectorIndex.Intersect(aSectorIndexs)).ToArray().Count() != 0x0)
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Asks the library for the ID twice: first with a null buffer to learn its size, then with
        /// a buffer of that size.
        /// </summary>
        private int GetPID(out string strPID, out byte chipSeries)
        {
            strPID = "";
            // 2 is the series reported for 2-byte IDs; only 5-byte IDs carry their own series
            // byte.
            chipSeries = 0x02;
            int nResult;
            byte PIDSize = 0;
            nResult = ATBLLIB.ATBL_GET_ID(m_hHandle, out PIDSize, null);
            if (nResult == 0x0)
            {
                byte[] PID = new byte[PIDSize];
                nResult = ATBLLIB.ATBL_GET_ID(m_hHandle, out PIDSize, PID);
                if (nResult == 0x0)
                {
                    if (PIDSize == 0x02)
                    {
                        // Each byte becomes two hex digits in order, so {0x12, 0x34} gives "1234".
                        strPID = ((PID[0] & 0xF0) >> 4).ToString("X1") + (PID[0] & 0xF).ToString("X1") + ((PID[1] & 0xF0) >> 4).ToString("X1") + (PID[1] & 0xF).ToString("X1"); // 转换为字符串
                        chipSeries = 0x02;
                    }
                    else if (PIDSize == 0x05) // AT32F403A and AT32F407
                    {
                        // Bytes 2 and 3 come before bytes 0 and 1, so {0xAB, 0xCD, 0x01, 0x23, s}
                        // gives "0123ABCD", and byte 4 becomes the series.
                        strPID = ((PID[2] & 0xF0) >> 4).ToString("X1") + (PID[2] & 0xF).ToString("X1") + ((PID[3] & 0xF0) >> 4).ToString("X1") + (PID[3] & 0xF).ToString("X1") +
                            ((PID[0] & 0xF0) >> 4).ToString("X1") + (PID[0] & 0xF).ToString("X1") + ((PID[1] & 0xF0) >> 4).ToString("X1") + (PID[1] & 0xF).ToString("X1"); // 转换为字符串
                        chipSeries = PID[4];
                    }
                    else
                    {
                        // Any other size returns 5 directly, without CResult.Convert, and strPID
                        // stays empty.
                        return 0x5;
                    }
                }
            }
            return CResult.Convert(nResult);
        }
        private int GetFlashSize(uint uiAddr, out int val)
        {
            return CResult.Convert(ATBLLIB.TARGET_GetFlashSize(m_hHandle, uiAddr, out val));
        }
        /// <summary>
        /// Only the low 8 bits reach the library, so a packet size of 256 would be sent as 0.
        /// </summary>
        private int SetPaketSize(int WORD)
        {
            return CResult.Convert(ATBLLIB.SetPaketSize(m_hHandle, (byte)WORD));
        }

        /// <summary>
        /// Like the other asynchronous methods, this replaces m_ObOperation with a new operation of
        /// one type and passes the parameters only when creation returned an object. A null sector
        /// list is forwarded unchanged.
        /// </summary>
        public void EraseFlash(int[] nSectorIndex)
        {
            m_ObOperation = COperation.CreateOperetion(COperation.Type.ERASE, this);
            if (m_ObOperation != null)
            {
                m_ObOperation.SetParameters(nSectorIndex);
            }
        }
        public void DownloadToDevice(CDownload.CParameters parameters)
        {
            m_ObOperation = COperation.CreateOperetion(COperation.Type.DOWNLOAD, this);
            if (m_ObOperation != null)
            {
                m_ObOperation.SetParameters(parameters);
            }
        }
        /// <summary>
        /// 工程模式-下载固件
        /// </summary>
        /// <param name="parameters">工程文件</param>
        public void DownloadToDeviceProject(CDownloadProject.CParameters parameters)
        {
            m_ObOperation = COperation.CreateOperetion(COperation.Type.DOWNLOADPROJECT, this);
            if (m_ObOperation != null)
            {
                m_ObOperation.SetParameters(parameters);
            }
        }
        public void UploadFromDevice(CUpload.CParameters parameters)
        {
            m_ObOperation = COperation.CreateOperetion(COperation.Type.UPLOAD, this);
            if (m_ObOperation != null)
            {
                m_ObOperation.SetParameters(parameters);
            }
        }
        /// <summary>
        /// 设置回读保护
        /// </summary>
        public void ReadoutProtect(byte Level = 1)
        {
            m_ObOperation = COperation.CreateOperetion(COperation.Type.READOUT_PROTECT, this);
            m_ObOperation.SetParameters(Level);
        }
        /// <summary>
        /// 解除回读保护(异步)
        /// </summary>
        public void ReadoutUnProtect()
        {
            // No parameters are set; the operation gets only this loader.
            m_ObOperation = COperation.CreateOperetion(COperation.Type.READOUT_UNPROTECT, this);
        }
        /// <summary>
        /// 解除回读保护(同步，该过程必须重新握手)
        /// </summary>
        public int ReadoutUnProtectNoThread()
        {
            // Lifting read protection resets the chip, so the link is closed, reopened and
            // handshaken again before the method returns.
            int nResult = 0x0;
            nResult = ATBLLIB.ATBL_READOUT_PERM_UNPROTECT(m_hHandle);
            if (nResult != 0x0)
            {
                return CResult.Convert(nResult);
            }
            nResult = ATBLLIB.Interface_Close(m_hHandle); // 关闭连接

            int i = 0;
            for (i = 0; i < 5; i++) // 试图5次，10s重新连接
            {
                System.Threading.Thread.Sleep(2000); // 等待mcu进行系统复位
                nResult = ATBLLIB.Interface_Open(m_hHandle);
                if (nResult == 0x0)
                {
                    break;
                }
            }
            // i reaches 5 only when all five opens failed, since a success breaks out early; the
            // last open's error is then returned.
            if (i == 5)
            {
                return CResult.Convert(nResult);
            }

            System.Threading.Thread.Sleep(100); // 启动boos程序需要时间
            // The cached option bytes are dropped because they no longer match the chip, and the
            // next option-byte call reads them fresh.
            m_ObOptionByte = null;
            // m_ObDevice is kept, so InitDevice is not repeated.
            nResult = Connect(); // 重新连接
            return CResult.Convert(nResult);
        }
        /// <summary>
        /// 设置写保护(异步)
        /// </summary>
        /// <param name="nSectorIndex">拟设置保护的块序号，若为null,则设置整片的块</param>
        public void WriteProtect(int[] nSectorIndex)
        {
            m_ObOperation = COperation.CreateOperetion(COperation.Type.WRITE_PROTECT, this);
            if (m_ObOperation != null)
            {
                m_ObOperation.SetParameters(nSectorIndex);
            }
        }
        /// <summary>
        /// 禁用SLib模块(异步)
        /// </summary>
        /// <param name="Parameters"></param>
        public void DisableSlibCheck(CDisableSlib.CParameters parameters)
        {
            m_ObOperation = COperation.CreateOperetion(COperation.Type.DISSLIB, this);
            if (m_ObOperation != null)
            {
                m_ObOperation.SetParameters(parameters);
            }
        }
        /// <summary>
        /// 固件CRC校验
        /// </summary>
        public void FirmwareCRCCheck(CFWCRC.CParameters parameters)
        {
            m_ObOperation = COperation.CreateOperetion(COperation.Type.FWCRC, this);
            if (m_ObOperation != null)
            {
                m_ObOperation.SetParameters(parameters);
            }
        }
        /// <summary>
        /// 使能Bank3功能
        /// </summary>
        /// <param name="parameters"></param>
        public void EnableBank3Func(CEnBank3.CParameters parameters)
        {
            m_ObOperation = COperation.CreateOperetion(COperation.Type.ENBANK3, this);
            if (m_ObOperation != null)
            {
                m_ObOperation.SetParameters(parameters);
            }
        }
        /// <summary>
        ///  解除写保护(异步)
        /// </summary>
        public void WriteUnProtect()
        {
            m_ObOperation = COperation.CreateOperetion(COperation.Type.WRITE_UNPROTECT, this);
        }

        /// <summary>
        /// Requires m_ObDevice; m_StrSerial is parsed as decimal. The read length is half the
        /// option-byte length, one byte per value and complement pair: 24 for 48 bytes, or 16 for
        /// the 32-byte series.
        /// </summary>
        public int GetOptionByte()
        {
            int nResult = 0x0;
            int nOpionByteLen = 0x0;
            // Series 1 and 2 share one case; unknown series fall back to 48 bytes like series 4
            // and 8.
            int seriesId = int.Parse(m_ObDevice.m_StrSerial);
            switch (seriesId)
            {
                case 0x01:  // 四字节对齐 AT32F421, AT32F423
                case 0x02:  // 四字节对齐 AT32F425
                    nOpionByteLen = OPTIONBYTES_LENGTH_413;
                    break;
                case 0x04:  // 二字节对齐 AT32F403
                    nOpionByteLen = OPTIONBYTES_LENGTH_403;
                    break;
                case 0x05:  // 二字节对齐 AT32F415
                    nOpionByteLen = OPTIONBYTES_LENGTH_415;
                    break;
                case 0x07:  // 一自己对齐 AT32F407
                    nOpionByteLen = OPTIONBYTES_LENGTH_407;
                    break;
                case 0x08:  // 二字节对齐 AT32F403A
                    nOpionByteLen = OPTIONBYTES_LENGTH_403;
                    break;
                default:
                    nOpionByteLen = OPTIONBYTES_LENGTH_403;
                    break;

            }
            // The buffer is prefilled with 0xFF, so bytes beyond a 16-byte read keep that value.
            byte[] pReadBuffer = new byte[24];
            for (int i = 0; i < 24; i++)
            {
                pReadBuffer[i] = 0xff;
            }
            // A failed read returns before the cache is touched.
            nResult = ATBLLIB.TARGET_GetOptionBytes(m_hHandle, m_ObDevice.m_UiOptionByteAddress, pReadBuffer, (nOpionByteLen / 2));
            if (nResult != 0x0)
            {
                return CResult.Convert(nResult);
            }

            // The COptionByte is built once with the sector count and sectors-per-bit; later reads
            // hand new data to the same object through Set.
            if (m_ObOptionByte == null)
            {
                m_ObOptionByte = new COptionByte(seriesId, this.m_ObDevice.m_CMapping.GetSectorNums(),
                                        m_ObDevice.m_BSectorsPerBit, pReadBuffer);
            }
            else
            {
                m_ObOptionByte.Set(pReadBuffer);
            }
            return CResult.Convert(nResult);
        }
        /// <summary>
        /// Writes the edited option bytes and then reconnects, because closing the interface resets
        /// the chip. A failed reopen or reconnect is returned like a failed write.
        /// </summary>
        public int SetOptionByte()
        {
            // Needs m_ObDevice. Writes nOpionByteLen / 2 bytes, 24 or 16, taken from the edited
            // cache, then waits up to five 2-second rounds for the interface to reopen before
            // calling Connect.
            int nResult = 0x0;
            if (m_ObOptionByte == null)
            {
                // The cache is filled from the device when nothing was loaded yet. A failed read
                // is returned.
                nResult = GetOptionByte();
                if (nResult != 0x0)
                {
                    return nResult;
                }
            }
            int nOpionByteLen = 0x0;
            int seriesId = int.Parse(m_ObDevice.m_StrSerial);
            switch (seriesId)
            {
                case 0x01:  // 四字节对齐 AT32F421, AT32F423
                case 0x02:  // 四字节对齐 AT32F425
                    nOpionByteLen = OPTIONBYTES_LENGTH_413;
                    break;
                case 0x04:  // 二字节对齐 AT32F403
                    nOpionByteLen = OPTIONBYTES_LENGTH_403;
                    break;
                case 0x05:  // 二字节对齐 AT32F415
                    nOpionByteLen = OPTIONBYTES_LENGTH_415;
                    break;
                case 0x07:  // 一自己对齐 AT32F407
                    nOpionByteLen = OPTIONBYTES_LENGTH_407;
                    break;
                case 0x08:  // 二字节对齐 AT32F403A
                    nOpionByteLen = OPTIONBYTES_LENGTH_403;
                    break;
                default:
                    nOpionByteLen = OPTIONBYTES_LENGTH_403;
                    break;

            }
            byte[] pReadBuffer = new byte[24];
            for (int j = 0; j < 24; j++)
            {
                pReadBuffer[j] = 0xff;
            }
            // Get copies the cached values out into the 0xFF-filled buffer.
            m_ObOptionByte.Get(pReadBuffer); // 编辑后的最新option bytes序列的获取

            //修改参数 PCROP, 这样刷option bytes时永远不会保护
            if (m_ObDevice.m_StrName == "AT32F403CBT6" ||
                m_ObDevice.m_StrName == "AT32F413C8T7" ||
                m_ObDevice.m_StrName == "AT32FEBKC8T7")
            {
                // For these three part names only, byte 8 is forced to 0xFF whatever the cache
                // holds.
                pReadBuffer[8] = 0xFF;
            }

            // A failed write returns here, before the connection is closed and the chip reset.
            nResult = ATBLLIB.TARGET_SetOptionBytes(m_hHandle, m_ObDevice.m_UiOptionByteAddress, pReadBuffer, (nOpionByteLen / 2));
            if (nResult != 0x0)
            {
                return CResult.Convert(nResult);
            }
            ATBLLIB.Interface_Close(m_hHandle); // 关闭连接会发送系统复位

            int i = 0;
            for (i = 0; i < 5; i++) // 试图5次，10s重新连接
            {
                System.Threading.Thread.Sleep(2000); // 等待mcu进行系统复位
                nResult = ATBLLIB.Interface_Open(m_hHandle);
                if (nResult == 0x0)
                {
                    break;
                }
            }
            // As in ReadoutUnProtectNoThread, i equal to 5 means no open succeeded.
            if (i == 5)
            {
                return CResult.Convert(nResult);
            }
            System.Threading.Thread.Sleep(100); // 启动boos程序需要时间
            nResult = Connect(); // 重新连接

            return CResult.Convert(nResult);

        }
        /// <summary>
        /// Creates a file image for the device, fills its element from the cached option bytes and
        /// saves it. The cache is read from the chip if empty; it must hold at least as many bytes
        /// as the element expects, or UNKNOWN_ERROR is returned.
        /// </summary>
        public int SaveOptionBytetoFile(string strFilePath)
        {
            if (m_ObOptionByteFile == null)
            {
                m_ObOptionByteFile = new COptionByteFile(); // 默认为两字节对齐的字节文件
            }
            int nResult = 0x0;
            nResult = m_ObOptionByteFile.Create(m_ObDevice);
            if (nResult != 0x0)
            {
                return nResult;
            }

            CFiles.CImageElement pElement = m_ObOptionByteFile.GetElement();
            if (pElement == null)
            {
                return CResult.UNKNOWN_ERROR;
            }

            if (m_ObOptionByte == null)
            {
                nResult = GetOptionByte();
                if (nResult != 0x0)
                {
                    return nResult;
                }
            }

            if (m_ObOptionByte.GetElementData().Length < pElement.scElement.dwDataLength)
            {

                return CResult.UNKNOWN_ERROR;
            }
            // Exactly the element's length is copied into its unmanaged data, so any extra cached
            // bytes are left out.
            System.Runtime.InteropServices.Marshal.Copy(m_ObOptionByte.GetElementData(), 0, pElement.scElement.Data,
            (int)pElement.scElement.dwDataLength);

            nResult = m_ObOptionByteFile.SetElement(); // 计算校验和

            if (nResult != 0x0)
            {
                return nResult;
            }

            nResult = m_ObOptionByteFile.Save(strFilePath);
            return nResult;
        }
        /// <summary>
        /// Loads a file into the cache only; nothing reaches the chip until SetOptionByte. The
        /// element must be at least the device's option-byte length and at most 48 bytes, and both
        /// limits are checked before the cache changes.
        /// </summary>
        public int LoadOptionByteFromFile(string strFilePath)
        {
            if (m_ObOptionByteFile == null)
            {
                m_ObOptionByteFile = new COptionByteFile();
            }
            int nResult = 0x0;
            nResult = m_ObOptionByteFile.Open(strFilePath, null);
            if (nResult != 0x0) // 以默认选项打开
            {
                return nResult;
            }

            CFiles.CImageElement pElement = m_ObOptionByteFile.GetElement();
            if (pElement == null)
            {
                return CResult.FILES_EMPTY;
            }

            if (m_ObOptionByte == null)
            {
                nResult = GetOptionByte();
                if (nResult != 0x0)
                {
                    return nResult;
                }
            }
            // Example: a device length of 32 accepts elements of 32 to 48 bytes.
            if (pElement.scElement.dwDataLength < m_ObDevice.m_UiOptionByteLen)
            {
                return CResult.FILES_BADPARAMETER;
            }

            if (pElement.scElement.dwDataLength > OPTIONBYTES_LENGTH_413)
            {
                return CResult.FILES_BADPARAMETER;
            }
            m_ObOptionByte.SetElementData(pElement);
            return nResult;
        }
        /// <summary>
        /// Same checks as LoadOptionByteFromFile, then writes the cache to the chip, which resets
        /// it and reconnects.
        /// </summary>
        public int LoadOptionByteFromFileToDevice(string strFilePath)
        {
            if (m_ObOptionByteFile == null)
            {
                m_ObOptionByteFile = new COptionByteFile();
            }
            int nResult = 0x0;
            nResult = m_ObOptionByteFile.Open(strFilePath, null);
            if (nResult != 0x0) // 以默认选项打开
            {
                return nResult;
            }

            CFiles.CImageElement pElement = m_ObOptionByteFile.GetElement();
            if (pElement == null)
            {
                return CResult.FILES_EMPTY;
            }

            if (m_ObOptionByte == null)
            {
                nResult = GetOptionByte();
                if (nResult != 0x0)
                {
                    return nResult;
                }
            }

            if (pElement.scElement.dwDataLength < m_ObDevice.m_UiOptionByteLen)
            {
                return CResult.FILES_BADPARAMETER;
            }
            if (pElement.scElement.dwDataLength > OPTIONBYTES_LENGTH_413)
            {
                return CResult.FILES_BADPARAMETER;
            }
            m_ObOptionByte.SetElementData(pElement);

            nResult = SetOptionByte(); // 另外BootLoader的Option bytes读出功能使用设备保存的值
            return nResult;
        }
        /// <summary>
        /// Loads the file like LoadOptionByteFromFileToDevice but overwrites fixed positions before
        /// the write, so those positions ignore the file's values.
        /// </summary>
        public int LoadOptionByteFromFileToDeviceExceptRDP(string strFilePath)
        {
            if (m_ObOptionByteFile == null)
            {
                m_ObOptionByteFile = new COptionByteFile();
            }
            int nResult = 0x0;
            nResult = m_ObOptionByteFile.Open(strFilePath, null);
            if (nResult != 0x0) // 以默认选项打开
            {
                return nResult;
            }

            CFiles.CImageElement pElement = m_ObOptionByteFile.GetElement();
            if (pElement == null)
            {
                return CResult.FILES_EMPTY;
            }

            if (m_ObOptionByte == null)
            {
                nResult = GetOptionByte();
                if (nResult != 0x0)
                {
                    return nResult;
                }
            }

            if (pElement.scElement.dwDataLength < m_ObDevice.m_UiOptionByteLen)
            {
                return CResult.FILES_BADPARAMETER;
            }
            if (pElement.scElement.dwDataLength > OPTIONBYTES_LENGTH_413)
            {
                return CResult.FILES_BADPARAMETER;
            }
            m_ObOptionByte.SetElementData(pElement);

            // 不对RDP区进行操作
            byte[] pChangableOptionByte = new byte[pElement.scElement.dwDataLength];
            System.Runtime.InteropServices.Marshal.Copy(pElement.scElement.Data, pChangableOptionByte, 0,
            (int)pElement.scElement.dwDataLength);

            // Byte 0 is set to 0xA5 and every even index from 2 to 30 to 0xFF; odd indices and
            // bytes from 32 on keep the file's values, so for a 48-byte file 16 bytes are
            // replaced.
            pChangableOptionByte[0] = 0xA5;
            for (int i = 2; i < OPTIONBYTES_LENGTH_415; i += 2)
            {
                pChangableOptionByte[i] = 0xff;
            }

            // This second SetElementData replaces the unmodified data loaded a few lines above.
            m_ObOptionByte.SetElementData(pChangableOptionByte);


            nResult = SetOptionByte(); // 另外BootLoader的Option bytes读出功能使用设备保存的值
            return nResult;
        }
        /// <summary>
        /// Same rules as the file loader, but the data comes from a caller array of
        /// FILES_BADPARAMETER-checked length.
        /// </summary>
        public int LoadOptionByteToDevice(byte[] optionBytes)
        {
            // Null is rejected before the cache is read or created.
            if (optionBytes == null)
            {
                return CResult.FILES_EMPTY;
            }

            int nResult = 0x0;
            if (m_ObOptionByte == null)
            {
                nResult = GetOptionByte();
                if (nResult != 0x0)
                {
                    return nResult;
                }
            }
            if (m_ObOptionByte == null)
            {
                return CResult.UNKNOWN_ERROR;
            }
            // Same length window as the file loaders: at least the device's option-byte length and
            // at most 48 bytes.
            if (optionBytes.Length < m_ObDevice.m_UiOptionByteLen)
            {
                return CResult.FILES_BADPARAMETER;
            }
            if (optionBytes.Length > OPTIONBYTES_LENGTH_413)
            {
                return CResult.FILES_BADPARAMETER;
            }
            m_ObOptionByte.SetElementData(optionBytes);
            nResult = SetOptionByte(); // 另外BootLoader的Option bytes读出功能使用设备保存的值
            return nResult;
        }
        /// <summary>
        /// Applies the same byte 0 and even-index overrides as
        /// LoadOptionByteFromFileToDeviceExceptRDP, on a copy, so the caller's array is not
        /// changed.
        /// </summary>
        public int LoadOptionByteToDeviceExceptRDP(byte[] optionBytes)
        {
            if (optionBytes == null)
            {
                return CResult.FILES_EMPTY;
            }

            int nResult = 0x0;
            if (m_ObOptionByte == null)
            {
                nResult = GetOptionByte();
                if (nResult != 0x0)
                {
                    return nResult;
                }
            }
            if (m_ObOptionByte == null)
            {
                return CResult.UNKNOWN_ERROR;
            }
            if (optionBytes.Length < m_ObDevice.m_UiOptionByteLen)
            {
                return CResult.FILES_BADPARAMETER;
            }
            if (optionBytes.Length > OPTIONBYTES_LENGTH_413)
            {
                return CResult.FILES_BADPARAMETER;
            }


            //----------RDP区进行判断
            byte[] RDPOptionBytes = new byte[optionBytes.Length];
            Array.Copy(optionBytes,RDPOptionBytes, optionBytes.Length);
            RDPOptionBytes[0] = 0xA5;
            for (int i = 2; i < OPTIONBYTES_LENGTH_415; i += 2)
            {
                RDPOptionBytes[i] = 0xff;
            }
            m_ObOptionByte.SetElementData(RDPOptionBytes);


            nResult = SetOptionByte(); // 另外BootLoader的Option bytes读出功能使用设备保存的值
            return nResult;
        }
        /// <summary>
        /// Refuses to jump when the chip reports read protection. If the protection check itself
        /// fails, bIsProtected stays false and the jump is still sent.
        /// </summary>
        public int JumpToUserProgram(uint uiAddress)
        {
            bool bIsProtected = false;
            GetReadOutProtectiosStatus(out bIsProtected);
            if (bIsProtected)
            {
                return CResult.SYS_READ_PROTECTION;
            }
            int nResult = ATBLLIB.ATBL_GO(m_hHandle, uiAddress);
            if (nResult != 0x0)
            {
                return CResult.Convert(nResult);
            }
            // Set only after ATBL_GO succeeds; the next Connect clears it.
            m_bHasJumpToUserProgram = true;
            return CResult.Convert(nResult);
        }

        /// <summary>
        /// 启用SLib模块(异步)
        /// </summary>
        /// <param name="Parameters"></param>
        public void EnableSlib(CEnableSlib.CParameters parameters)
        {
            m_ObOperation = COperation.CreateOperetion(COperation.Type.ENSLIB, this);
            if (m_ObOperation != null)
            {
                m_ObOperation.SetParameters(parameters);
            }
        }
        /// <summary>
        /// 禁用SLib模块(异步)
        /// </summary>
        /// <param name="Parameters"></param>
        public void DisableSlib(CDisableSlib.CParameters parameters)
        {
            // Creates the same DISSLIB operation type as DisableSlibCheck.
            m_ObOperation = COperation.CreateOperetion(COperation.Type.DISSLIB, this);
            if (m_ObOperation != null)
            {
                m_ObOperation.SetParameters(parameters);
            }
        }
        /// <summary>
        /// 复位MCU
        /// </summary>
        /// <returns></returns>
        public int ResetMcu()
        {
            // Resets the chip, then reopens and reconnects as the option-byte write does; 0 is
            // returned only when Connect also succeeds.
            int nResult = 0x0;
            nResult = ATBLLIB.ATBL_ResetMCU(m_hHandle);
            if (nResult != 0x0)
            {
                return CResult.Convert(nResult);
            }
            nResult = ATBLLIB.Interface_Close(m_hHandle); // 关闭连接

            int i = 0;
            for (i = 0; i < 5; i++) // 试图5次，10s重新连接
            {
                System.Threading.Thread.Sleep(2000); // 等待mcu进行系统复位
                nResult = ATBLLIB.Interface_Open(m_hHandle);
                if (nResult == 0x0)
                {
                    break;
                }
            }
            if (i == 5)
            {
                return CResult.Convert(nResult);
            }

            System.Threading.Thread.Sleep(100); // 启动boos程序需要时间

            // Connect returns an already converted code, so it is passed back as it is.
            nResult = Connect(); // 重新连接
            if (nResult != 0x0)
            {
                return nResult;
            }

            return 0x0;
        }

    }
}
