/*
 * Builds and parses keyboard protocol frames held as hex strings, two characters per byte. A frame
 * is a 12-character header whose first byte is the function family, then a 4-character CRC16, then
 * the data, padded with '0' to SysPara.FrameDataLen * 2 characters. Both methods compute the CRC
 * over the whole padded frame with its CRC field set to "0000". Parsing derives the command type
 * and result from the family byte and the return code at characters 4-5, and takes any payload
 * from character 16.
 */
using System;

namespace ElroNex
{
    //报文组装接口实现
    public class KeyBoardCommProtocol
    {
        #region 报文组装
        //组装发送帧
        public bool AssembleSendCommandFrame(Command command, ref string frames, ref string errMsg)
        {
            // Any exception, such as a ParaList shorter than a branch reads, is caught and
            // reported through errMsg with a false result.
            try
            {
                // 按键键盘：[0-0] Function = 1：握手，0-3：保留，[0-1] 操作指令
                string heads = "";

                string returnData = "";
                if (command.CommandType == CommandType.OnlineHeartbeat)   //12握手
                {
                    // Handshake header: function byte 12 followed by five zero bytes.
                    heads = "120000000000";
                }
                //预设值读，写
                else if (command.CommandType == CommandType.ReadKeyValuePresetConfig || command.CommandType == CommandType.WriteKeyValuePresetConfig || command.CommandType == CommandType.ClearKeyValuePresetConfig)
                {
                    // Header is 16, ParaList[0], a 00 byte where the reply carries its return
                    // code, then ParaList[1] and ParaList[2]. The parameters must keep the header
                    // at 12 characters so the CRC lands at offset 12. ParaList[3] becomes the
                    // data.
                    heads = "16" + command.ParaList[0] + "00" + command.ParaList[1] + command.ParaList[2];
                    returnData = command.ParaList[3];
                }
                //宏定义读，写
                else if (command.CommandType == CommandType.ReadMacroConfig || command.CommandType == CommandType.WriteMacroConfig || command.CommandType == CommandType.ClearMacroConfig)
                {
                    // The macro header packs four parameters after 17; ParaList[4] becomes the
                    // data.
                    heads = "17" + command.ParaList[0] + command.ParaList[1] + command.ParaList[2] + command.ParaList[3];
                    returnData = command.ParaList[4];
                }

                else
                {
                    //将command强制类型转换为ushort，转为16进制的4位字符串
                    string hexFunction = Convert.ToInt32(command.CommandType).ToString("X4");

                    if (hexFunction.Substring(0, 2) == "11" || hexFunction.Substring(0, 2) == "14" || hexFunction.Substring(0, 2) == "15")
                    {
                        // Families 11, 14 and 15 send the function word plus four zero bytes, 4 +
                        // 8 = 12 characters.
                        heads = "" + hexFunction + "00000000";
                    }
                    else if (hexFunction.Substring(0, 2) == "13")
                    {
                        if (command.CommandType == CommandType.DebugEnabled || command.CommandType == CommandType.RestoreKeyValue)
                        {
                            // These two commands carry the trimmed ParaList[0] after the function
                            // word and end with 000001. A two-character parameter keeps the header
                            // at 12 characters.
                            heads = "" + hexFunction + command.ParaList[0].Trim() + "000001";
                        }
                        else
                        {
                            heads = "" + hexFunction + "00000000";
                        }
                    }
                }

                // The CRC covers the header, a zeroed CRC field and the data, padded to full frame
                // length. AnalyticalData rebuilds this same string from a received frame.
                string crc = CRC16.GetCrc_16((heads + "0000" + returnData).PadRight(SysPara.FrameDataLen * 2, '0'));

                // The CRC is placed at characters 12-15, between the header and the data.
                frames = (heads + crc + returnData).PadRight(SysPara.FrameDataLen * 2, '0');

                return true;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return false;
            }
        }
        #endregion


        #region 报文解析
        //解析数据
        public bool AnalyticalData(string frames, ref CommandType commandType, ref bool operateResult, ref int addr, ref string returnData, ref string errMsg)
        {
            try
            {
                string returnCode = "";
                int length = 0;

                // The received CRC sits at characters 12-15; the check recomputes it over the
                // frame with that field replaced by 0000.
                string recCrc = frames.Substring(12, 4);

                //CRC不一致则返回false
                if (CRC16.GetCrc_16(frames.Substring(0, 12) + "0000" + frames.Substring(16)) != recCrc)
                {
                    // A CRC mismatch returns false and leaves every output, errMsg included,
                    // untouched.
                    return false;
                }

                //握手报文解析
                if (frames.Substring(0, 2) == "12")
                {
                    commandType = CommandType.OnlineHeartbeat;
                    operateResult = true;

                    return true;
                }

                //预设值读写报文解析
                if (frames.Substring(0, 2) == "16")
                {
                    // The top two bits of the second byte select the operation. For example, 0x40
                    // is 01000000, giving 01 = 1 (write), and 0xC0 gives 11 = 3 (clear). Value 2
                    // leaves commandType as passed in.
                    string orderBits = Convert.ToString(Convert.ToInt32(frames.Substring(2, 2), 16), 2).PadLeft(8, '0').Substring(0, 2);
                    switch (Convert.ToInt32(orderBits, 2))
                    {
                        case 0:
                            commandType = CommandType.ReadKeyValuePresetConfig;
                            break;
                        case 1:
                            commandType = CommandType.WriteKeyValuePresetConfig;
                            break;
                        case 3:
                            commandType = CommandType.ClearKeyValuePresetConfig;
                            break;
                        default:
                            break;

                    }
                    // A nonzero return code still returns true: the frame was valid, operateResult
                    // is false and errMsg carries the code.
                    returnCode = frames.Substring(4, 2);
                    if (returnCode == "00")
                    {
                        operateResult = true;
                    }
                    else
                    {
                        operateResult = false;

                        errMsg = string.Format("错误码:0x{0}", returnCode);
                        return true;
                    }

                    // The address comes from characters 6-9, passed through
                    // PublicCode.ReverseString before hex parsing. The length byte at 10-11 counts
                    // bytes, so a length of 3 takes 6 data characters from offset 16.
                    addr = Convert.ToInt32(PublicCode.ReverseString(frames.Substring(6, 4)), 16);

                    length = Convert.ToInt32(frames.Substring(10, 2), 16);
                    if (length > 0)
                    {
                        returnData = frames.Substring(16, length * 2);
                    }
                }
                //宏定义读写报文解析
                else if (frames.Substring(0, 2) == "17")
                {
                    // Same layout as the preset branch; operation 2 again leaves commandType
                    // unchanged.
                    string orderBits = Convert.ToString(Convert.ToInt32(frames.Substring(2, 2), 16), 2).PadLeft(8, '0').Substring(0, 2);
                    switch (Convert.ToInt32(orderBits, 2))
                    {
                        case 0:
                            commandType = CommandType.ReadMacroConfig;
                            break;
                        case 1:
                            commandType = CommandType.WriteMacroConfig;
                            break;
                        case 3:
                            commandType = CommandType.ClearMacroConfig;
                            break;
                    }
                    returnCode = frames.Substring(4, 2);
                    if (returnCode == "00")
                    {
                        operateResult = true;
                    }
                    else
                    {
                        operateResult = false;

                        errMsg = string.Format("错误码:0x{0}", returnCode);
                        return true;
                    }

                    addr = Convert.ToInt32(PublicCode.ReverseString(frames.Substring(6, 4)), 16);

                    length = Convert.ToInt32(frames.Substring(10, 2), 16);
                    if (length > 0)
                    {
                        returnData = frames.Substring(16, length * 2);
                    }
                }
                else
                {
                    // Other families map the first two bytes straight back to CommandType, the
                    // reverse of the X4 formatting used when assembling.
                    commandType = (CommandType)Convert.ToInt32(frames.Substring(0, 4), 16);
                    //读功能报文解析
                    if (frames.Substring(0, 2) == "11")
                    {
                        returnCode = frames.Substring(4, 2);
                        if (returnCode == "00")
                        {
                            operateResult = true;
                        }
                        else
                        {
                            operateResult = false;

                            errMsg = string.Format("错误码:0x{0}", returnCode);
                            return true;
                        }

                        // Length in bytes, from characters 10-11.
                        length = Convert.ToInt32(frames.Substring(10, 2), 16);
                        switch (commandType)
                        {
                            case CommandType.GetHardwareVersion:
                            case CommandType.GetSoftwareVersion:
                            case CommandType.GetChipType:
                            case CommandType.GetChipFlashSize:
                            case CommandType.GetBluetoothVersion:
                                // Text replies are converted from hex-encoded ASCII to a string.
                                returnData = PublicCode.AsciiToString(frames.Substring(16, length * 2));
                                break;
                            case CommandType.GetDeviceID:
                                returnData = frames.Substring(16, length * 2);
                                break;
                            case CommandType.GetDeviceModelID:
                                returnData = frames.Substring(16, length * 2);
                                break;
                            case CommandType.GetPIDVID:
                                // PID from characters 16-19 and VID from 20-23, each passed
                                // through PublicCode.ReverseString.
                                returnData = string.Format("Pid:{0},Vid:{1}", PublicCode.ReverseString(frames.Substring(16, 4)), PublicCode.ReverseString(frames.Substring(20, 4)));
                                break;
                            case CommandType.GetMatrixInfo:
                                // Two bytes printed as decimals separated by a comma; data 0408
                                // gives "4,8".
                                returnData = string.Format("{0},{1}", Convert.ToByte(frames.Substring(16, 2), 16), Convert.ToByte(frames.Substring(18, 2), 16));
                                break;

                            default:
                                // Other reads return 112 characters, 56 bytes, from offset 16,
                                // whatever the length byte says.
                                returnData = frames.Substring(16, 112);
                                break;
                        }
                    }
                    //写功能和运行报文解析
                    else if (frames.Substring(0, 2) == "13" || frames.Substring(0, 2) == "14")
                    {
                        // Write and run replies only report success or failure; errMsg is not set
                        // here.
                        returnCode = frames.Substring(4, 2);
                        if (returnCode == "00")
                        {
                            operateResult = true;

                        }
                        else
                        {
                            operateResult = false;
                        }
                    }
                    //Macro模式解析和非模式键响应
                    else if (frames.Substring(0, 2) == "15")
                    {
                        // The second byte chooses the reply kind. For 2 (unpreset), return codes
                        // 00 and 01 both count as success. Any value other than 1 or 2 keeps the
                        // type decoded from the first two bytes and leaves operateResult as passed
                        // in.
                        int value = Convert.ToInt32(frames.Substring(2, 2), 16);
                        returnCode = frames.Substring(4, 2);
                        if (value == 1)
                        {
                            commandType = CommandType.KeyValueCuring;
                            if (returnCode == "00")
                            {
                                operateResult = true;
                            }
                            else
                            {
                                operateResult = false;
                            }
                        }
                        else if (value == 2)
                        {
                            commandType = CommandType.KeyValueUnpreset;
                            if (returnCode == "00" || returnCode == "01")
                            {
                                operateResult = true;
                            }
                            else
                            {
                                operateResult = false;
                            }
                        }                        
                    }
                    else
                    {
                        // Frames of an unrecognised family are accepted as successful.
                        operateResult = true;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // Exceptions, for example from a frame too short for a Substring, give false with
                // the exception message.
                operateResult = false;
                errMsg = ex.Message;

                return false;
            }
        }

        #endregion
    }
}
