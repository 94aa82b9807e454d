/*
 * Wraps one port for the native ATBLLIB layer. The constructor picks the mode, and in COM mode it
 * sends baud, data bits and parity to the driver. Open then hands the resulting handle to a new
 * CBootLoader. Each setter calls the native library first and updates its cached field only when
 * the call returns 0, so the getters report the last accepted values. The boot-option methods
 * pulse DTR/RTS, and only when the boot switch is AUTOMATIC. The interface type is static, so the
 * most recently constructed instance decides which branch every instance takes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;

namespace RenvaTix
{
    public class CCom
    {
        /// <summary>
        /// Native handle passed to every ATBLLIB call. In COM mode SetCOMSettings writes it through
        /// its out parameter; for interface type 2 it is just the port number minus one.
        /// </summary>
        private IntPtr m_hHandle;
        public int m_IPortNum { get; private set; }
        public string m_StrPortName;
        public bool m_isDownloaded;
        public bool m_isIniting;

        public CBootLoader m_ObBootLoader { get; private set; }
        /// <summary>
        /// Shared by all instances and filled once by the static constructor.
        /// </summary>
        public static List<int> m_LsSupSpeedInBaud { get; private set; }
        public static List<int> m_LsSupiBit { get; private set; }
        public static List<int> m_LsSupPariry { get; private set; }
        public static List<int> m_LsSupiTimeOut { get; private set; }

        public enum Parity : int
        {
            NONE, ODD, EVEN
        };

        public enum BootSwitch : int
        {
            MANUAL,
            AUTOMATIC
        };

        public enum BootOptionLine : int
        {
            NONE,
            DTR,
            RTS
        }

        public enum BootOptionState : int
        {
            LOW,
            HIGH
        }

        private int m_iSpeedInBaud = 115200;
        private int m_iBit = 8;
        /// <summary>
        /// The default link is 115200 baud, 8 data bits, even parity.
        /// </summary>
        private int m_iParity = (int)Parity.EVEN;
        private float m_fStopBit = 1;
        private int m_iTimeOut = 5;
        private BootSwitch m_emBootSwitch;

        /// <summary>
        /// Static and reassigned by each constructor call, so creating an instance also changes the
        /// branch taken by every existing instance. 0 selects the COM path; 2 skips all port
        /// configuration.
        /// </summary>
        public static byte m_InterfaceType { get; private set; }

        /// <summary>
        /// Runs before any constructor can set m_InterfaceType, so it is still 0 here and each
        /// InitSupport method fills its list.
        /// </summary>
        static CCom()
        {
            InitSupportSpeedInBaud();
            InitSupportBit();
            InitSupportParity();
            InitSupportTimeOut();
        }

        /// <summary>
        /// Any interfaceType other than 2 is stored as 0 and treated as a COM port.
        /// </summary>
        public CCom(int iPortNum, byte interfaceType)
        {
            if (interfaceType == 2)
            {
                // The port number becomes zero-based and is used directly as the handle. For
                // example, iPortNum 3 gives handle 2 and m_IPortNum 2. No settings are sent, and
                // m_StrPortName stays null.
                m_hHandle = (IntPtr)iPortNum - 1;
                m_IPortNum = iPortNum - 1;
                m_InterfaceType = interfaceType;
                return;
            }
            m_InterfaceType = 0;
            m_IPortNum = iPortNum;
            m_StrPortName = "COM" + iPortNum;
            // Pushes the field defaults to the driver at construction, which also fills m_hHandle;
            // the returned status is discarded.
            SetSettings(m_iSpeedInBaud, m_iBit, m_iParity);
        }

        private static void InitSupportSpeedInBaud()
        {
            if (m_InterfaceType == 0)
            {
                m_LsSupSpeedInBaud = new List<int>();
                m_LsSupSpeedInBaud.AddRange(new int[] { 1200, 2400, 4800, 9600, 14400, 19200, 38400,
														  56000, 57600, 115200, 128000, 256000 });
            }
        }

        private static void InitSupportBit()
        {
            if (m_InterfaceType == 0)
            {
                m_LsSupiBit = new List<int>();
                m_LsSupiBit.AddRange(new int[] { 8 });
            }
        }

        private static void InitSupportParity()
        {
            if (m_InterfaceType == 0)
            {
                m_LsSupPariry = new List<int>();
                m_LsSupPariry.AddRange(new int[] { (int)Parity.NONE, (int)Parity.ODD, (int)Parity.EVEN });
            }
        }

        private static void InitSupportTimeOut()
        {
            if (m_InterfaceType == 0)
            {
                m_LsSupiTimeOut = new List<int>();
                m_LsSupiTimeOut.AddRange(new int[]
			{
				1, 2, 3, 4, 5, 6, 7, 8, 9, 
				10, 20, 30, 40, 50, 60, 70, 80, 90, 120
			});
            }
        }

        /// <summary>
        /// Stop bits always come from m_fStopBit (1). A rejected setting leaves the previous values
        /// for GetSetting to report. Outside COM mode nothing is sent and 0 is returned.
        /// </summary>
        public int SetSettings(int speedInBaud, int nbBit, int parity)
        {
            if (m_InterfaceType == 0)
            {
                byte emErr = ATBLLIB.SetCOMSettings(out m_hHandle, m_IPortNum, speedInBaud, nbBit, parity, m_fStopBit);
                if (emErr == 0)
                {
                    m_iSpeedInBaud = speedInBaud;
                    m_iBit = nbBit;
                    m_iParity = parity;
                }

                return CResult.Convert(emErr);
            }
            return 0;
        }

        /// <summary>
        /// Outside COM mode the ref arguments keep whatever the caller passed in.
        /// </summary>
        public void GetSetting(ref int speedInBaud, ref int nbBit, ref int parity)
        {
            if (m_InterfaceType == 0)
            {
                speedInBaud = m_iSpeedInBaud;
                nbBit = m_iBit;
                parity = m_iParity;
            }
        }

        public void SetBootSwitch(BootSwitch mode)
        {
            if (m_InterfaceType == 0)
            {
                m_emBootSwitch = mode;
            }
        }

        /// <summary>
        /// Maps a selection index 0-12 onto reset/boot line pairs. Index 0 drives no line, 1-6 use
        /// DTR as the reset line and 7-12 use RTS, with the other line as an optional boot line.
        /// For example, index 5 drives DTR HIGH as reset and RTS LOW as boot line. Returns false
        /// when the switch is not AUTOMATIC or the index is out of range.
        /// </summary>
        public bool SetBootOption(int nIndex)
        {
            if (m_InterfaceType == 0)
            {
                if (m_emBootSwitch != CCom.BootSwitch.AUTOMATIC)
                {
                    return false;
                }

                switch (nIndex)
                {
                    case 0:
                        return SetBootOption(BootOptionLine.NONE, BootOptionLine.NONE, BootOptionState.LOW, BootOptionState.HIGH);
                    case 1:
                        return SetBootOption(BootOptionLine.DTR, BootOptionLine.NONE, BootOptionState.LOW, BootOptionState.HIGH);
                    case 2:
                        return SetBootOption(BootOptionLine.DTR, BootOptionLine.RTS, BootOptionState.LOW, BootOptionState.LOW);
                    case 3:
                        return SetBootOption(BootOptionLine.DTR, BootOptionLine.RTS, BootOptionState.LOW, BootOptionState.HIGH);
                    case 4:
                        return SetBootOption(BootOptionLine.DTR, BootOptionLine.NONE, BootOptionState.HIGH, BootOptionState.HIGH);
                    case 5:
                        return SetBootOption(BootOptionLine.DTR, BootOptionLine.RTS, BootOptionState.HIGH, BootOptionState.LOW);
                    case 6:
                        return SetBootOption(BootOptionLine.DTR, BootOptionLine.RTS, BootOptionState.HIGH, BootOptionState.HIGH);
                    case 7:
                        return SetBootOption(BootOptionLine.RTS, BootOptionLine.NONE, BootOptionState.LOW, BootOptionState.HIGH);
                    case 8:
                        return SetBootOption(BootOptionLine.RTS, BootOptionLine.DTR, BootOptionState.LOW, BootOptionState.LOW);
                    case 9:
                        return SetBootOption(BootOptionLine.RTS, BootOptionLine.DTR, BootOptionState.LOW, BootOptionState.HIGH);
                    case 10:
                        return SetBootOption(BootOptionLine.RTS, BootOptionLine.NONE, BootOptionState.HIGH, BootOptionState.HIGH);
                    case 11:
                        return SetBootOption(BootOptionLine.RTS, BootOptionLine.DTR, BootOptionState.HIGH, BootOptionState.LOW);
                    case 12:
                        return SetBootOption(BootOptionLine.RTS, BootOptionLine.DTR, BootOptionState.HIGH, BootOptionState.HIGH);
                    default:
                        return false;
                }
            }
            // Outside COM mode nothing is driven, and any index counts as success.
            return true;
        }

        /// <summary>
        /// Drives the reset line to ResetState and the boot line to BLState, waits 100 ms, drives
        /// the reset line to the opposite state, then waits 200 ms. The boot line is left at
        /// BLState. LOW and HIGH reach the native calls as bytes 0 and 1. With both lines NONE it
        /// only sleeps 300 ms and returns true.
        /// </summary>
        private bool SetBootOption(BootOptionLine Reset, BootOptionLine BL,
            BootOptionState ResetState = BootOptionState.LOW,
            BootOptionState BLState = BootOptionState.HIGH)
        {
            if (m_InterfaceType == 0)
            {
                //Boot0 linkage condition check
                if ((Reset == BootOptionLine.NONE) && (BL != BootOptionLine.NONE))
                {
                    return false;
                }

                switch (Reset)
                {
                    case BootOptionLine.DTR:
                        {
                            ATBLLIB.ATBL_SetDtr(m_hHandle, (byte)ResetState);
                            break;
                        }

                    case BootOptionLine.RTS:
                        {
                            ATBLLIB.ATBL_SetRts(m_hHandle, (byte)ResetState);
                            break;
                        }

                    case BootOptionLine.NONE:
                        {
                            break;
                        }
                }

                // The boot line is set while the reset line is still at ResetState, so it is
                // already in place when the reset line is toggled back below.
                switch (BL)
                {
                    case BootOptionLine.DTR:
                        {
                            ATBLLIB.ATBL_SetDtr(m_hHandle, (byte)BLState);
                            break;
                        }

                    case BootOptionLine.RTS:
                        {
                            ATBLLIB.ATBL_SetRts(m_hHandle, (byte)BLState);
                            break;
                        }

                    case BootOptionLine.NONE:
                        {
                            break;
                        }
                }

                /*add Delay 100ms here to ensure BOOT SEL would be detected*/
                Thread.Sleep(100);

                // Inverts ResetState, so a HIGH reset state drives the line LOW here and vice
                // versa.
                switch (Reset)
                {
                    case BootOptionLine.DTR:
                        {
                            ATBLLIB.ATBL_SetDtr(m_hHandle, (byte)(ResetState != BootOptionState.LOW ? BootOptionState.LOW : BootOptionState.HIGH));
                            break;
                        }

                    case BootOptionLine.RTS:
                        {
                            ATBLLIB.ATBL_SetRts(m_hHandle, (byte)(ResetState != BootOptionState.LOW ? BootOptionState.LOW : BootOptionState.HIGH));
                            break;
                        }

                    case BootOptionLine.NONE:
                        {
                            break;
                        }
                }

                // Gives the target time after the reset line is toggled back before the caller
                // continues.
                Thread.Sleep(200);

                return true;
            }
            return true;
        }

        //============
        // TIME OUT
        //============
        public int SetTimeOut(int iTimeOut)
        {
            // The value is passed to the native layer as uint, so a negative number becomes a
            // large unsigned value. Outside COM mode nothing is stored and 0 is returned.
            if (m_InterfaceType == 0)
            {
                byte emErr = ATBLLIB.SetTimeOut(m_hHandle, (uint)iTimeOut);
                if (emErr == 0)
                {
                    m_iTimeOut = iTimeOut;
                }

                return CResult.Convert(emErr);
            }
            return 0;
        }

        /// <summary>
        /// Returns the cached value in every mode, which is 5 if SetTimeOut has never succeeded.
        /// </summary>
        public void GetTimeOut(ref int iTimeOut)
        {
            iTimeOut = m_iTimeOut;
        }

        /// <summary>
        /// m_ObBootLoader stays null until an open succeeds, and it receives the same handle and
        /// the current static interface type. A failed open keeps any earlier CBootLoader.
        /// </summary>
        public int Open()
        {
            byte emErr = ATBLLIB.Interface_Open(m_hHandle);

            if (emErr == 0)
            {
                m_ObBootLoader = new CBootLoader(m_hHandle, m_InterfaceType);
            }

            return CResult.Convert(emErr);
        }

        public int Close()
        {
            // The loader is dropped before the native close and whatever its result, so
            // m_ObBootLoader is null after any Close call.
            m_ObBootLoader = null;

            return CResult.Convert(ATBLLIB.Interface_Close(m_hHandle));
        }

        /// <summary>
        /// Only a native return of exactly 1 counts as open; any other value gives false.
        /// </summary>
        public bool IsOpen()
        {
            if (ATBLLIB.Interface_is_Open(m_hHandle) == 1)
                return true;
            else
                return false;
        }
    }
}
