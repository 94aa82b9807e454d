/*
 * Holds one command: its type, set by the constructor, and a list of string parameters that starts
 * empty.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace ElroNex
{
    // 进行命令的处理
    public class Command
    {
        // 命令类型
        public CommandType CommandType = CommandType.GetHardwareVersion;

        // 命令数据
        public List<string> ParaList = new List<string>();

        // 构造函数
        public Command(CommandType commandType)
        {
            CommandType = commandType;
        }
    }
}
