/*
 * Lists the ports or devices the bootloader can reach, using a process-wide interface type that
 * SetInterfaceType stores and forwards to the library. getCom scans indices 1 up to a stored
 * maximum and wraps each reachable one in a CCom tagged with the current type. On COM each index
 * is probed by opening it, while other types accept every index.
 */
using System;
using System.Collections.Generic;

namespace RenvaTix
{
    /// <summary>
    /// BootLoader所使用的COM端口类
    /// </summary>
    public static class CComManager
    {
        /// <summary>
        /// Interface types passed to SetInterfaceType: COM port, or USB DFU device by index.
        /// </summary>
        public enum Interface_Type
        {
            COM = 0,
            AT = 2,
        }

        /// <summary>
        /// 默认显示的最大端口号
        /// </summary>
        public static int m_nDefPortNums { get; private set; } // 默认数目为255

        /// <summary>
        /// Starts as 0, the COM path, until SetInterfaceType changes it; each CCom is tagged with
        /// the value at the time of the scan.
        /// </summary>
        public static byte m_InterfaceType { get; private set; } // 默认软件类型为0：COM

        /// <summary>
        /// 静态构造函数，C#3.0以后
        /// </summary>
        static CComManager()
        {
            m_nDefPortNums = 255;
        }
        /// <summary>
        /// Call before getCom so the scan and the new CCom objects use the chosen type.
        /// </summary>
        public static void SetInterfaceType(byte interfaceType) // 0:COM, 1：USB_HID, 2:USB_VCOM
        {
            m_InterfaceType = interfaceType;
            ATBLLIB.TARGET_SetComIntType(interfaceType);
        }
        /// <summary>
        /// 获取所支持的com端口
        /// </summary>
        /// <param name="nPortNum">测试端口数</param>
        /// <returns></returns>
        public static List<CCom> getCom(int nPortNum = -1)
        {
            // A given count also becomes the default for later calls: getCom(10) followed by
            // getCom() scans 1 to 10 both times.
            if (nPortNum != -1)
            {
                m_nDefPortNums = nPortNum;
            }
            List<CCom> aCOMList = new List<CCom>();
            for (int i = 1; i <= m_nDefPortNums; i++)
            {
                if (IsCanbeOpen(i))
                {
                    aCOMList.Add(new CCom(i, m_InterfaceType));
                }
            }

            return aCOMList;
        }

        private static bool IsCanbeOpen(int iPortNum)
        {
           if(m_InterfaceType == 0x0) { 
                IntPtr _handle;
                // Builds a handle for this port at 115200 baud; the remaining settings are passed
                // as they stand.
                ATBLLIB.SetCOMSettings(out _handle, iPortNum, 115200, 8, 2, 1);
                bool result = false;
                // A port already open counts as present; otherwise it must open, and it is closed
                // again at once.
                if (1 == ATBLLIB.Interface_is_Open(_handle))
                {
                    result = true;
                }
                else if (0 == ATBLLIB.Interface_Open(_handle))
                {
                    result = true;
                    ATBLLIB.Interface_Close(_handle);
                }
                return result;
                    }
                    else
                    {
                        // Non-COM types are not probed, so every index up to the maximum is
                        // listed.
                        return true;
                    }
        }
    }
}
