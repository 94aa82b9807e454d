/*
 * Declares the device command codes and a two-value program version selector. Most command codes
 * put a group in the high byte and an item in the low byte: 0x1703 is group 0x17, item 0x03.
 * OnlineHeartbeat is the exception, declared as the bare group value 0x12.
 */
using System.Windows.Forms;

namespace ElroNex
{
    public enum CommandType
    {
        GetHardwareVersion = 0x1101,
        GetSoftwareVersion = 0x1102,
        GetChipType = 0x1103,
        GetChipFlashSize = 0x1104,
        GetDeviceID = 0x1105,
        GetDeviceModelID = 0x1106,
        GetPIDVID = 0x1107,
        GetMatrixInfo = 0x1108,
        GetBluetoothVersion = 0x1109,

        OnlineHeartbeat = 0x12,

        Reset = 0x1301,
        EnterDFU = 0x1302,
        ParaRestoreTheFactory = 0x1303,
        DebugEnabled = 0x1304,
        RestoreKeyValue = 0x1305,

        Layer_1 = 0x1401,
        Layer_2 = 0x1402,
        Layer_3 = 0x1403,
        Layer_4 = 0x1404,
        Layer_5 = 0x1405,

        KeyValueCuring = 0x1501,
        KeyValueUnpreset = 0x1502,

        ReadKeyValuePresetConfig = 0x1601,
        WriteKeyValuePresetConfig = 0x1602,
        ClearKeyValuePresetConfig = 0x1603,

        ReadMacroConfig = 0x1701,
        WriteMacroConfig = 0x1702,
        ClearMacroConfig = 0x1703,
    }

    public enum ProgVersionType
    {
        General = 0,
        Specific_101 = 1,
    }
}
