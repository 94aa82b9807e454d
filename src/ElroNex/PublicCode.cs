/*
 * Helpers for version and model data: reading version strings out of a hex firmware file,
 * normalizing them and comparing them with the values in SysPara, turning a model ID into a
 * display label, and converting between hex text, bytes and ASCII. GetVersionInfoFromHexFile
 * collects hex data from marked records, decodes it with AsciiToString and normalizes it with
 * GetVerInfo. CheckHexFileVersionInfo applies the same GetVerInfo normalization to SysPara's
 * stored versions before comparing. GetDeviceModel also writes SysPara.AllowToUpgrade as a side
 * effect.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace ElroNex
{
    /// <summary>
    /// Holds no state of its own; the only shared state it touches is the SysPara fields written by
    /// CheckHexFileVersionInfo and GetDeviceModel.
    /// </summary>
    public static class PublicCode
    {
        // 后两位表示软件版本
        public static bool CheckHexFileVersionInfo(string softwareVer, string hardwareVer)
        {
            try
            {
                // Rewrites SysPara.SoftwareVer and HardwareVer in place with their normalized
                // form; the arguments are compared as given, so callers pass them already
                // normalized.
                GetVerInfo(ref SysPara.SoftwareVer, ref SysPara.HardwareVer);

                // 判断软件版本和硬件版本是否符合要求
                if (SysPara.SoftwareVer == softwareVer && SysPara.HardwareVer == hardwareVer)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                // Any exception, such as a stored version with too few parts for GetVerInfo,
                // counts as a mismatch.
                return false;
            }
        }

        // 获取 Hex 文件的所选信息，包含机型代码，软件版本，硬件版本
        public static bool GetVersionInfoFromHexFile(string filePath, ref string softwareVer, ref string hardwareVer)
        {
            // Appends decoded record data to the ref strings, so callers should pass them empty;
            // any existing text stays as a prefix. Returns false for a missing file, missing
            // version records or any exception; the file is closed in every case.
            FileStream fsHex = null;
            try
            {
                string softwareVer_2 = "";
                string hardwareVer_2 = "";
                if (File.Exists(filePath))
                {
                    fsHex = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                    StreamReader srHexData = new StreamReader(fsHex);

                    // 将文件起始位置偏移到开始处
                    srHexData.BaseStream.Seek(0, SeekOrigin.Begin);

                    string hexDataStr = srHexData.ReadLine();

                    // Reads line by line until the end of the file or the last hardware record of
                    // the second group.
                    while (hexDataStr != null)
                    {
                        // 跳过空行
                        if (hexDataStr.Trim() == string.Empty)
                        {
                            hexDataStr = srHexData.ReadLine();
                            continue;
                        }

                        // Only lines with exactly one colon are parsed; the text after the colon
                        // is the record.
                        string[] formatArray = hexDataStr.Split(':');
                        if (formatArray.Count() != 2)
                        {
                            hexDataStr = srHexData.ReadLine();
                            continue;
                        }


                        // 1.判断是否存在软件版本字符串(ASCII格式)  
                        // 判断是否存在硬件版本字符串(ASCII格式)
                        if (formatArray[1].Trim().Substring(0, 8) == "10400000" ||
                            formatArray[1].Trim().Substring(0, 8) == "10401000" ||
                            formatArray[1].Trim().Substring(0, 8) == "10402000" ||
                            formatArray[1].Trim().Substring(0, 8) == "10403000")
                        {
                            // Appends the 32 characters that follow the 8-character prefix; a
                            // record under 8 characters, or a matching one under 40, throws and
                            // the method returns false.
                            softwareVer = softwareVer + formatArray[1].Trim().Substring(8, 32);
                        }
                        else if (formatArray[1].Trim().Substring(0, 8) == "10410000" ||
                            formatArray[1].Trim().Substring(0, 8) == "10411000" ||
                            formatArray[1].Trim().Substring(0, 8) == "10412000")
                        {
                            hardwareVer = hardwareVer + formatArray[1].Trim().Substring(8, 32);
                        }

                        // 2021.08.16,添加UI62版本
                        // 2.判断是否存在软件版本字符串(ASCII格式)  
                        else if (formatArray[1].Trim().Substring(0, 8) == "10420000" ||
                            formatArray[1].Trim().Substring(0, 8) == "10421000" ||
                            formatArray[1].Trim().Substring(0, 8) == "10422000" ||
                            formatArray[1].Trim().Substring(0, 8) == "10423000")
                        {
                            // The second group is collected separately and used only if the first
                            // group is missing or fails the check below.
                            softwareVer_2 = softwareVer_2 + formatArray[1].Trim().Substring(8, 32);
                        }
                        else if (formatArray[1].Trim().Substring(0, 8) == "10430000" ||
                            formatArray[1].Trim().Substring(0, 8) == "10431000" ||
                            formatArray[1].Trim().Substring(0, 8) == "10432000")
                        {
                            hardwareVer_2 = hardwareVer_2 + formatArray[1].Trim().Substring(8, 32);

                            // 前3帧进来之后，退出
                            if (formatArray[1].Trim().Substring(0, 8) == "10432000")
                            {
                                // Stops the scan at this record; records after it are never read.
                                break;
                            }
                        }

                        hexDataStr = srHexData.ReadLine();
                    }

                    // Closed here on the normal path; on an exception the catch closes the file
                    // stream.
                    srHexData.Close();
                    srHexData.Dispose();
                    fsHex.Close();
                    fsHex.Dispose();

                    // Fails unless at least one group supplied both a software and a hardware
                    // string.
                    if ((string.IsNullOrEmpty(softwareVer) || string.IsNullOrEmpty(hardwareVer)) &&
                        (string.IsNullOrEmpty(softwareVer_2) || string.IsNullOrEmpty(hardwareVer_2)))
                    {
                        return false;
                    }

                    bool versionFound = false;
                    if (!string.IsNullOrEmpty(softwareVer) && !string.IsNullOrEmpty(hardwareVer))
                    {
                        // The first group is tried first and accepted only if its decoded software
                        // string starts with AT; otherwise the second group replaces both outputs,
                        // under the same test.
                        softwareVer = AsciiToString(softwareVer);
                        hardwareVer = AsciiToString(hardwareVer);

                        // 健壮性检验
                        if (softwareVer.Substring(0, 2) == "AT")
                        {
                            versionFound = true;
                        }
                    }

                    if (!versionFound)
                    {
                        if (!string.IsNullOrEmpty(softwareVer_2) && !string.IsNullOrEmpty(hardwareVer_2))
                        {
                            softwareVer = AsciiToString(softwareVer_2);
                            hardwareVer = AsciiToString(hardwareVer_2);

                            if (softwareVer.Substring(0, 2) == "AT")
                            {
                                versionFound = true;
                            }
                        }

                        if (!versionFound)
                        {
                            return false;
                        }
                    }
                    // Normalizes the accepted strings; fewer than three '_' parts or seven '-'
                    // parts throw, and the method returns false.
                    GetVerInfo(ref softwareVer, ref hardwareVer);
                }
                else
                {
                    return false;
                }

                return true;
            }
            catch
            {
                if (fsHex != null)
                {
                    fsHex.Close();
                }
                return false;
            }
        }

        /// <summary>
        /// Normalizes both version strings in place by keeping a fixed number of trimmed fields;
        /// fields beyond that count are dropped.
        /// </summary>
        public static void GetVerInfo(ref string softwareVer, ref string hardwareVer)
        {
            // Keeps the first three '_' fields, trimmed: 'A_ B _C_D' becomes 'A_B_C'. A separator
            // is added only once text exists, so an empty leading field disappears: ' _B_C' gives
            // 'B_C'.
            string[] softAry = softwareVer.Split('_');
            softwareVer = "";
            for (int i = 0; i < 3; i++)
            {
                if (!string.IsNullOrEmpty(softwareVer)) 
                    softwareVer = softwareVer + "_";
                softwareVer = softwareVer + softAry[i].Trim();
            }

            // Same for hardware with seven '-' fields; fewer fields throw
            // IndexOutOfRangeException.
            string[] hardAry = hardwareVer.Split('-');
            hardwareVer = "";
            for (int i = 0; i < 7; i++)
            {
                if (!string.IsNullOrEmpty(hardwareVer))
                    hardwareVer = hardwareVer + "-";
                hardwareVer = hardwareVer + hardAry[i].Trim();
            }
        }

        // 根据机型ID返回机型
        public static string GetDeviceModel(string modelID)
        {
            // Null or empty gives an empty label and leaves AllowToUpgrade unchanged; any other ID
            // needs at least six characters.
            if (string.IsNullOrEmpty(modelID))
            {
                return "";
            }

            string deviceModel = "";
            // 由ModelID码确定键盘机型代码
            if (modelID.Substring(0, 6).ToUpper() == "B00042")
            {
                deviceModel = string.Format("{0}{1}", "机型:", "KB66");
                // Upgrades are allowed for this prefix only when the program type is General; the
                // same rule holds for the next prefix and for unknown IDs.
                if (SysPara.ProgVersionType == ProgVersionType.General)
                {
                    SysPara.AllowToUpgrade = true;
                }
                else
                {
                    SysPara.AllowToUpgrade = false;
                }
            }
            else if (modelID.Substring(0, 6).ToUpper() == "B00052")
            {
                deviceModel = string.Format("{0}{1}", "机型:", "KB82");
                if (SysPara.ProgVersionType == ProgVersionType.General)
                {
                    SysPara.AllowToUpgrade = true;
                }
                else
                {
                    SysPara.AllowToUpgrade = false;
                }
            }
            else if (modelID.Substring(0, 6).ToUpper() == "B00065")
            {
                // This prefix allows upgrades regardless of program type.
                deviceModel = string.Format("{0}{1}", "机型:", "KB101");
                // 2021.11.01 确认要设置为 true
                SysPara.AllowToUpgrade = true;
            }
            else
            {
                // Characters 4 and 5 are read as hex: '57' gives 87 and the special label, while
                // '4C' gives 76 and the label KB76.
                if ((Convert.ToInt32(modelID.Substring(4, 2), 16)) == 87)
                {
                    deviceModel = "机型:F87-A";
                }
                else
                {
                    deviceModel = string.Format("{0}{1}", "机型:", string.Format("KB{0}", Convert.ToInt32(modelID.Substring(4, 2), 16)));
                }
                if (SysPara.ProgVersionType == ProgVersionType.General)
                {
                    SysPara.AllowToUpgrade = true;
                }
                else
                {
                    SysPara.AllowToUpgrade = false;
                }
            }

            // A configured ProductName replaces the label, but AllowToUpgrade has already been set
            // above.
            if (!string.IsNullOrEmpty(SysPara.ProductName))
            {
                return "机型:" + SysPara.ProductName;
            }
            
            return deviceModel;
        }

        /// <summary>
        /// 将字符串转换为字节数组
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static byte[] HexStr2Bytes(string str)
        {
            str = str.Trim();
            // An odd trailing character is ignored, so '0A1' gives the single byte 0x0A; a pair
            // that is not hex throws FormatException.
            int bytesLen = str.Length / 2;
            byte[] bytes = new byte[bytesLen];

            for (int i = 0; i < bytesLen; i++)
            {
                bytes[i] = Convert.ToByte(str.Substring(i * 2, 2), 16);
            }

            return bytes;
        }

        /// <summary>
        /// 将字节数组转换为字符串
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static string Bytes2HexStr(byte[] bytes)
        {
            string str = string.Empty;
            for (int i = 0; i < bytes.Length; i++)
            {
                // Two uppercase digits per byte, e.g. {0x0A, 0xFF} gives '0AFF'; an empty array
                // gives an empty string.
                str += bytes[i].ToString("X2");
            }
            return str;
        }

        /// <summary>
        /// 将传进来的字符串的两个分为一组，有序变无序，无序变有序
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string ReverseString(string str)
        {
            string reverseStr = string.Empty;
            string oldStr = str.Trim();

            int len = oldStr.Length;
            // Reverses the order of two-character pairs: 'A1B2C3' gives 'C3B2A1'. With an odd
            // length the first character is dropped: 'ABC' gives 'BC'.
            for (int i = 0; i < len / 2; i++)
            {
                reverseStr += oldStr.Substring(len - ((i + 1) * 2), 2);
            }

            return reverseStr;
        }

        /// <summary>
        /// 字符（串）转16进制ASCII码
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string StringToAscii(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return string.Empty;
            }

            string result = string.Empty;
            // Each character of the trimmed text becomes two hex digits: 'AB' gives '4142';
            // characters outside ASCII encode as 3F, the code for '?'.
            for (int i = 0; i < str.Trim().Length; i++)
            {
                var strTmp = str.Trim().Substring(i, 1);
                var bytes = Encoding.ASCII.GetBytes(strTmp);
                var ascii = bytes[0];
                result += ascii.ToString("X2");
            }
            return result;
        }

        /// <summary>
        /// 16进制ASCII码转字符（串）
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string AsciiToString(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return string.Empty;
            }

            string result = string.Empty;
            for (int i = 0; i < str.Trim().Length / 2; i++)
            {
                var strTmp = str.Trim().Substring(i * 2, 2);
                int asciiCode = Convert.ToInt32(strTmp, 16);
                // Zero bytes are skipped so padding disappears: '414200' gives 'AB'; an odd
                // trailing digit is ignored.
                if (asciiCode != 0)
                {
                    byte[] byteArray = new byte[] { (byte)asciiCode };
                    string strCharacter = new ASCIIEncoding().GetString(byteArray);
                    result += strCharacter;
                }
            }

            return result;
        }
    }
}
