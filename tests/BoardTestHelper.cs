using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using RenvaTix;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Shared steps of the board tests: the board back at its start, a link opened and connected
    /// the way FormConnection does it, an operation run to its end the way FormConnection starts
    /// one, and firmware files.
    /// </summary>
    internal static class BoardTestHelper
    {
        public const int BOARD_COM = 3;
        public const uint FLASH = 0x08000000;
        public const int SECTOR = 2048;

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void STUB_Reset();

        /// <summary>
        /// The board back at its start state, in DFU mode or not (the STUB_BOARD_DFU setting),
        /// and the library and the connection page on COM ports (the shipped configuration
        /// starts on USB DFU). The operations take their names from the program's strings, which
        /// FormConnection sets up.
        /// </summary>
        public static void Reset(bool bDfu = false)
        {
            CInfoStringName.SetResource("ElroNex.MainResource", typeof(ElroNex.MainResource));
            string strOld = Environment.GetEnvironmentVariable("STUB_BOARD_DFU");
            Environment.SetEnvironmentVariable("STUB_BOARD_DFU", bDfu ? "1" : "0");
            STUB_Reset();
            Environment.SetEnvironmentVariable("STUB_BOARD_DFU", strOld);
            CComManager.SetInterfaceType((byte)CComManager.Interface_Type.COM);
            CConfig.SetPortType("UART", true);
        }

        /// <summary>
        /// FormConnection.InitComPort and Connect: list the ports, set the link up and open it.
        /// </summary>
        public static CCom OpenCom(int iParity = (int)CCom.Parity.EVEN)
        {
            Reset();
            CCom obCom = CComManager.getCom(CConfig.GetMaxPortNums()).Find(c => c.m_IPortNum == BOARD_COM);
            Assert.Equal(CResult.SUCCESS, obCom.SetSettings(115200, 8, iParity));
            Assert.Equal(CResult.SUCCESS, obCom.Open());
            Assert.Equal(CResult.SUCCESS, obCom.SetTimeOut(5000));
            return obCom;
        }

        /// <summary>
        /// FormConnection.InitInterface for USB DFU: the device list, then its CCom.
        /// </summary>
        public static System.Collections.Generic.List<CCom> ListDfu(out byte num, UInt16[] VIDList, UInt16[] PIDList, out string strSerial)
        {
            CComManager.SetInterfaceType((byte)CComManager.Interface_Type.AT);
            DeviceNameInfo anString = new DeviceNameInfo();
            anString.deviceInfo = new char[255 * 255];
            Assert.Equal(0, ATBLLIB.ATBL_GetATDeviceList(out num, VIDList, PIDList, out anString));
            strSerial = num > 0 ? new string(anString.deviceInfo, 0, 255).TrimEnd('\0') : null;
            return CComManager.getCom(num);
        }

        /// <summary>
        /// FormConnection's Connect(object) and InitFlashStatus: handshake, read-out protection
        /// status, then the device from its PID.
        /// </summary>
        public static CBootLoader Connect(CCom obCom)
        {
            CBootLoader obBootLoader = obCom.m_ObBootLoader;
            Assert.Equal(CResult.SUCCESS, obBootLoader.Connect());
            bool bProtected;
            Assert.Equal(CResult.SUCCESS, obBootLoader.GetReadOutProtectiosStatus(out bProtected));
            Assert.Equal(CResult.SUCCESS, obBootLoader.InitDevice());
            return obBootLoader;
        }

        public static CBootLoader Connect()
        {
            return Connect(OpenCom());
        }

        /// <summary>
        /// Starts the operation set up in m_ObOperation as FormConnection does and waits for its
        /// end: DONE, ABEND (iResult is its code) or CANCEL. onInfo sees every report first.
        /// </summary>
        public static COperation.InfoType Run(CBootLoader obBootLoader, out int iResult, Action<COperation.InfoType, object> onInfo = null)
        {
            return Run(obBootLoader.m_ObOperation, out iResult, onInfo);
        }

        public static COperation.InfoType Run(COperation obOperation, out int iResult, Action<COperation.InfoType, object> onInfo = null)
        {
            COperation.InfoType emEnd = COperation.InfoType.INFO;
            int iAbend = 0;
            ManualResetEvent evEnd = new ManualResetEvent(false);
            obOperation.SetOperationInfoDelegate(delegate (COperation.InfoType Type, object ob)
            {
                if (onInfo != null)
                {
                    onInfo(Type, ob);
                }
                if (Type == COperation.InfoType.DONE || Type == COperation.InfoType.ABEND || Type == COperation.InfoType.CANCEL)
                {
                    if (Type == COperation.InfoType.ABEND)
                    {
                        iAbend = ((COperation.CAbendInfo)ob).m_iResult;
                    }
                    emEnd = Type;
                    evEnd.Set();
                }
            });
            Assert.Equal(0, obOperation.Start());
            Assert.True(evEnd.WaitOne(120000), "the operation did not end");
            iResult = iAbend;
            return emEnd;
        }

        public static void AssertDone(CBootLoader obBootLoader)
        {
            int iResult;
            COperation.InfoType emEnd = Run(obBootLoader, out iResult);
            Assert.Equal(0, iResult);
            Assert.Equal(COperation.InfoType.DONE, emEnd);
        }

        public static void AssertAbend(CBootLoader obBootLoader, int iExpected)
        {
            int iResult;
            Assert.Equal(COperation.InfoType.ABEND, Run(obBootLoader, out iResult));
            Assert.Equal(iExpected, iResult);
        }

        /// <summary>
        /// The board's memory as its read command answers, or null when refused.
        /// </summary>
        public static byte[] Read(CBootLoader obBootLoader, uint uiAddress, int iLength)
        {
            IntPtr pData = Marshal.AllocHGlobal(iLength);
            try
            {
                if (ATBLLIB.ATBL_UPLOAD(obBootLoader.m_hHandle, uiAddress, pData, (uint)iLength) != 0)
                {
                    return null;
                }
                byte[] data = new byte[iLength];
                Marshal.Copy(pData, data, 0, iLength);
                return data;
            }
            finally
            {
                Marshal.FreeHGlobal(pData);
            }
        }

        /// <summary>
        /// Puts data on the board directly (test set-up), as a download writes it.
        /// </summary>
        public static void Write(CBootLoader obBootLoader, uint uiAddress, byte[] data)
        {
            Assert.Equal(0, ATBLLIB.ATBL_DNLOAD(obBootLoader.m_hHandle, uiAddress, data, (uint)data.Length, 0));
        }

        public static byte[] Erased(int iLength)
        {
            byte[] data = new byte[iLength];
            for (int i = 0; i < iLength; i++)
            {
                data[i] = 0xFF;
            }
            return data;
        }

        /// <summary>
        /// Made-up firmware bytes; seed tells two images apart.
        /// </summary>
        public static byte[] Firmware(int iLength, int seed)
        {
            byte[] data = new byte[iLength];
            for (int i = 0; i < iLength; i++)
            {
                data[i] = (byte)(i * 7 + (i >> 8) + seed);
            }
            return data;
        }

        public static string TempPath(string strName)
        {
            string strPath = Path.Combine(Path.GetTempPath(), "BoardTests", strName);
            Directory.CreateDirectory(Path.GetDirectoryName(strPath));
            File.Delete(strPath);
            return strPath;
        }

        public static string WriteBin(string strName, byte[] data)
        {
            string strPath = TempPath(strName);
            File.WriteAllBytes(strPath, data);
            return strPath;
        }

        /// <summary>
        /// An Intel HEX file of data at uiAddress (16 bytes a record).
        /// </summary>
        public static string WriteHex(string strName, uint uiAddress, byte[] data)
        {
            StringBuilder sb = new StringBuilder();
            uint uiUpper = 0xFFFFFFFF;
            for (int i = 0; i < data.Length; i += 16)
            {
                uint uiAddr = uiAddress + (uint)i;
                if ((uiAddr >> 16) != uiUpper)
                {
                    uiUpper = uiAddr >> 16;
                    sb.Append(HexRecord(0, 4, new byte[] { (byte)(uiUpper >> 8), (byte)uiUpper }));
                }
                byte[] record = new byte[Math.Min(16, data.Length - i)];
                Array.Copy(data, i, record, 0, record.Length);
                sb.Append(HexRecord((ushort)uiAddr, 0, record));
            }
            sb.Append(":00000001FF\n");
            string strPath = TempPath(strName);
            File.WriteAllText(strPath, sb.ToString());
            return strPath;
        }

        private static string HexRecord(ushort usAddr, byte bType, byte[] data)
        {
            int sum = data.Length + (usAddr >> 8) + (usAddr & 0xFF) + bType;
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(":{0:X2}{1:X4}{2:X2}", data.Length, usAddr, bType);
            foreach (byte b in data)
            {
                sb.AppendFormat("{0:X2}", b);
                sum += b;
            }
            sb.AppendFormat("{0:X2}\n", (byte)(-sum));
            return sb.ToString();
        }
    }
}
