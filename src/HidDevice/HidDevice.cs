/*
 * Mirrors the Win32 structures and constants used to enumerate HID interfaces with the SetupDi
 * functions, open them with CreateFile, read their attributes and capabilities, and decode
 * device-change broadcasts. Only the detail-data struct sets an explicit layout; the others
 * marshal sequentially in declaration order, so their field order must match the native
 * definitions.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using System.Windows.Forms;

namespace HidDevice
{
    /// <summary>
    /// Common header of a device-change broadcast; read dbch_devicetype first to learn which larger
    /// structure follows.
    /// </summary>
    public struct DEV_BROADCAST_HDR
    {
        public int dbch_size;
        public int dbch_devicetype;
        public int dbch_reserved;
    }

    public struct DEV_BROADCAST_DEVICEINTERFACE
    {
        public int dbcc_size;
        public int dbcc_devicetype;
        public int dbcc_reserved;
        public Guid dbcc_classguid;
        /// <summary>
        /// dbcc_name is marshalled as a fixed inline buffer of 255 characters rather than a
        /// pointer, so the path text lies inside the struct as it does in the native broadcast.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
        public string dbcc_name;
    }

    public struct HIDP_CAPS
    {
        public UInt16 Usage;
        public UInt16 UsagePage;
        public UInt16 InputReportByteLength;
        public UInt16 OutputReportByteLength;
        /// <summary>
        /// Reserved keeps 17 ushorts inline so that the counts after it land at the native offsets;
        /// changing its size would shift every field that follows.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 17)]
        public UInt16[] Reserved;
        public UInt16 NumberLinkCollectionNodes;
        public UInt16 NumberInputButtonCaps;
        public UInt16 NumberInputValueCaps;
        public UInt16 NumberInputDataIndices;
        public UInt16 NumberOutputButtonCaps;
        public UInt16 NumberOutputValueCaps;
        public UInt16 NumberOutputDataIndices;
        public UInt16 NumberFeatureButtonCaps;
        public UInt16 NumberFeatureValueCaps;
        public UInt16 NumberFeatureDataIndices;
    }

    public struct HIDD_ATTRIBUTES
    {
        /// <summary>
        /// Size has to be set to the structure's size before the struct is handed to
        /// HidD_GetAttributes.
        /// </summary>
        public Int32 Size;
        public UInt16 VendorID;
        public UInt16 ProductID;
        public UInt16 VersionNumber;
    }

    public struct SP_DEVICE_INTERFACE_DATA
    {
        /// <summary>
        /// cbSize must hold the struct's own size before the SetupDi enumeration calls will accept
        /// it.
        /// </summary>
        public Int32 cbSize;
        public System.Guid interfaceClassGuid;
        public Int32 flags;
        public Int32 reserved;
    }

    /// <summary>
    /// With packing of 2, cbSize is followed directly by devicePath, which only marks where the
    /// variable-length path text begins; the native data runs past the size of this struct.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    struct SP_DEVICE_INTERFACE_DETAIL_DATA
    {
        internal Int32 cbSize;
        internal short devicePath;
    }

    static class CREATIONDISPOSITION
    {
        public const UInt32 CREATE_NEW = 1;
        public const UInt32 CREATE_ALWAYS = 2;
        public const UInt32 OPEN_EXISTING = 3;
        public const UInt32 OPEN_ALWAYS = 4;
        public const UInt32 TRUNCATE_EXISTING = 5;
    }

    static class DESIREDACCESS
    {
        public const UInt32 GENERIC_READ = (0x80000000);
        public const UInt32 GENERIC_WRITE = (0x40000000);
        public const UInt32 GENERIC_EXECUTE = (0x20000000);
        public const UInt32 GENERIC_ALL = (0x10000000);
    }

    static class FLAGSANDATTRIBUTES
    {
        public const UInt32 FILE_FLAG_WRITE_THROUGH = 0x80000000;
        public const UInt32 FILE_FLAG_OVERLAPPED = 0x40000000;
        public const UInt32 FILE_FLAG_NO_BUFFERING = 0x20000000;
        public const UInt32 FILE_FLAG_RANDOM_ACCESS = 0x10000000;
        public const UInt32 FILE_FLAG_SEQUENTIAL_SCAN = 0x08000000;
        public const UInt32 FILE_FLAG_DELETE_ON_CLOSE = 0x04000000;
        public const UInt32 FILE_FLAG_BACKUP_SEMANTICS = 0x02000000;
        public const UInt32 FILE_FLAG_POSIX_SEMANTICS = 0x01000000;
        public const UInt32 FILE_FLAG_OPEN_REPARSE_POINT = 0x00200000;
        public const UInt32 FILE_FLAG_OPEN_NO_RECALL = 0x00100000;
        public const UInt32 FILE_FLAG_FIRST_PIPE_INSTANCE = 0x00080000;
    }

    public enum DIGCF
    {
        /// <summary>
        /// The flags combine with OR: DIGCF_PRESENT | DIGCF_DEVICEINTERFACE gives 0x12, which lists
        /// only present devices by interface class.
        /// </summary>
        DIGCF_DEFAULT = 0x00000001,
        DIGCF_PRESENT = 0x00000002,
        DIGCF_ALLCLASSES = 0x00000004,
        DIGCF_PROFILE = 0x00000008,
        DIGCF_DEVICEINTERFACE = 0x00000010
    }
}
