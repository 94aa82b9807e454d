using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ElroNex
{
    /// <summary>
    /// Process-wide static settings and device state shared by the forms.
    /// </summary>
    public static class SysPara
    {
        #region Perform configure related functions
        /// <summary>
        /// Writes strings to the specified file
        /// </summary>
        /// <param name="section">name of section</param>
        /// <param name="key">name of key in this section</param>
        /// <param name="val">string need to write</param>
        /// <param name="filePath">target file path</param>
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        /// <summary>
        /// Reads a string from the specified file by keyword
        /// </summary>
        /// <param name="section">name of section</param>
        /// <param name="key">name of key in this section</param>
        /// <param name="def">default value</param>
        /// <param name="retVal">created string buffer</param>
        /// <param name="size">size of buffer</param>
        /// <param name="filePath">target file path</param>
        /// <returns></returns>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        /// <summary>
        /// Writes strings to the specified file
        /// </summary>
        /// <param name="section">section</param>
        /// <param name="key">key is not repeated in this section</param>
        /// <param name="value">string need to write</param>
        public static void WriteValue(string section, string key, string value, string sPath)
        {
            WritePrivateProfileString(section, key, value, sPath);
        }

        /// <summary>
        /// 读取指定的Key的值
        /// </summary>
        /// <param name="section">项目名称(如 [TypeName] )</param>
        /// <param name="key">键</param>
        /// <returns>返回key的值</returns>
        public static string ReadValue(string section, string key, string sPath)
        {
            // Values longer than 254 characters are cut to the buffer size. A missing key or file
            // gives an empty string.
            StringBuilder temp = new StringBuilder(255);
            GetPrivateProfileString(section, key, "", temp, 255, sPath);

            return temp.ToString();
        }

        /// <summary>
        /// 加载系统配置信息
        /// </summary>
        /// <param name="errMsg">失败时的错误信息</param>
        /// <returns>成功返回 true</returns>
        public static bool LoadSystemConfigFile(ref string errMsg)
        {
            // Overwrites the default HID_Dir and HeartbeatInterval. A non-numeric interval or any
            // configuration error returns false with its message.
            try
            {
                HID_Dir = RenvaTix.CConfig.GetHID_Dir();
                HeartbeatInterval = int.Parse(RenvaTix.CConfig.GetHeartbeatInterval());
                return true;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Set in Main to the executable's folder before the configuration loads.
        /// </summary>
        public static string SystemFilePath = String.Empty;

        //KB的连接状态
        public static bool connectFlag = false;
        //KB的通信状态
        public static bool commFlag = false;
        //KB命令的延时
        public static int CommandTimeDelay = 100;
        //是否是VIA键盘
        public static bool IsVIA = false;
        // KB模块型号
        public static string ModelID = "";
        //是否为准确型号数据
        public static bool AllowToUpgrade = false;
        //记录硬件版本信息
        public static string HardwareVer = "";
        //记录软件版本信息
        public static string SoftwareVer = "";

        //每帧数据长度
        public static int FrameDataLen = 64;
        // 产测模式下是否恢复出厂设置
        // 2020.09.24修改，检测键盘模块是否发送恢复出厂设置指令成功
        // 成功则修改状态为true，产测继续执行流程
        // 失败则修改状态为false，产测执行流程结束
        public static bool RestoreFactorySwitch = true;

        // 2020.10.14 根据恢复出厂设置值修改状态值（恢复出厂设置还是仍旧使用旧的配置）
        public static bool RestoreFactoryFlag = false;

        public static bool AutoDFUModeSwitch = true;

        /// <summary>
        /// When not empty, GetDeviceModel shows this name instead of the one derived from the model
        /// ID.
        /// </summary>
        public static string ProductName = "";
        #endregion

        #region VIA中虚拟键盘通信使用的特征值
        // 2020.08.05修改，Vendor ID 和 Device ID不一致，修改特征值
        /// <summary>
        /// 存储设备的标识(特征值 ACM08F-U81(B00020) PID&VID:1EA7&6666)
        /// </summary>
        public static string HID_Dir = "\\\\?\\hid#vid_1ea7&pid_6666&mi_02#7&204d0e21&0&0000#{4d1e55b2-f16f-11cf-88cb-001111000030}";

        // 113面板(mi_02: 52个字节 = 1字节HID + 1字节reportId + 2字节指令 + 48数据)
        // 准确性：8倍轮询为32个字节的数据，即 52 = 32 + HID(1) + reportId(1) + 指令(2)，因此最高准确性为 ：96次/s(无人工中断)
        public static string HID_ID = "\\\\?\\hid#vid_1ea7&pid_6666&mi_02#";

        // 85面板基础版本(mi_02: 52个字节 = 1字节HID + 1字节reportId + 2字节指令 + 48数据)
        // 准确性：100 = 8000 / 数据位，理论值：    120次/S
        public static string HID_ID_New = "\\\\?\\hid#vid_05ac&pid_024d&mi_02#";

        // 113面板(mi_01: 36个字节 = 1字节HID + 1字节reportId + 2字节指令 + 32数据)
        // 准确性：8倍轮询为32个字节的数据，即 36 = 32 + HID(1) + reportId(1) + 指令(2)，因此最高准确性为 ：96次/s(无人工中断)
        public static string VIA_HID_ID = "\\\\?\\hid#vid_1ea7&pid_7777&mi_01#";

        // 60%面板(mi_01: 36个字节 = 1字节HID + 1字节reportId + 2字节指令 + 32数据)
        // 准确性：96次/s(无人工中断)
        public static string VIAL_HID_ID = "\\\\?\\hid#vid_feed&pid_6060&mi_01#";

        // 85面板(mi_01: 6个字节 = 1字节HID + 1字节reportId + 2字节指令 + 0数据)
        // 准确性：120次/S
        public static string VIA_HID_ID_New = "\\\\?\\hid#vid_05ac&pid_024d&mi_01#";
        #endregion

        /// <summary>
        /// 记录客户查询心跳
        /// </summary>
        public static int HeartbeatInterval = 3000;

        /// <summary>
        /// Under any value other than General, GetDeviceModel allows upgrading only for model
        /// B00065.
        /// </summary>
        public static ProgVersionType ProgVersionType = ProgVersionType.General;

        public static string ProgVersion = "V1.2";
    }
}
