/*
 * Binds the native bootloader library ATBLLIB.dll with cdecl P/Invoke declarations and names its
 * status codes. SetCOMSettings yields an opaque handle, and every device call that takes hCOM
 * receives it as its first argument. Most wrappers return a status byte that is compared against
 * the constants here. Buffers pass either as managed byte arrays or as IntPtr for memory already
 * held natively, such as the Data pointer of a Files image element.
 */
using System;
using System.Runtime.InteropServices;

namespace RenvaTix
{
    public static class ATBLLIB
    {
        /// <summary>
        /// This is the capacity ATBL_GetATDeviceList expects for vidlist and pidlist.
        /// </summary>
        public const int MAX_INTERFACE_NUMS = 255;
        public const int MAX_SERIALNAME_NUMS = 255;

        /// <summary>
        /// Status codes are grouped by base value: COM at 0x00, SYS_MEM at 0x10, PROGRAM at 0x20,
        /// SLIBENABLE at 0x30, SLIBDISABLE at 0x40, DFU at 0x50 and DFU_STATUS at 0xA0. Each base
        /// is followed by its specific codes, and every value, up to 0xAF, fits in the byte the
        /// wrappers return.
        /// </summary>
        public const int SUCCESS = 0x0000;
        /// <summary>
        /// Both base values of the first group are 0, the same as SUCCESS, so comparing by value
        /// cannot tell them apart from success.
        /// </summary>
        public const int ERROR_OFFSET = 0x0000;
        public const int COM_ERROR_OFFSET = 0x0000;
        public const int NO_COM_AVAILABLE = 0x0001;
        public const int COM_ALREADY_OPENED = 0x0002;
        public const int CANT_OPEN_COM = 0x0003;
        public const int SEND_FAIL = 0x0004;
        public const int READ_FAIL = 0x0005;

        public const int DFU_ERROR_OFFSET = 0x0050;
        public const int NO_DFU_AVAILABLE = 0x0051;
        public const int DFU_ALREADY_OPENED = 0x0052;
        public const int CANT_OPEN_DFU = 0x0053;
        public const int DFU_SEND_FAIL = 0x0054;
        public const int DFU_READ_FAIL = 0x0055;
        public const int DFU_READ_PROTECT = 0x0056;
        public const int DFU_COMMUNICATION_FAIL = 0x0057;
        public const int DFU_NOT_DFUMODE = 0x0058;
        public const int DFU_TRANSFER_SIZE_ERROR = 0x0059;
        public const int DFU_STATUS_STATE_DFU_ERROR = 0x005A;

        public const int DFU_STATUS_ERROR_OFFSET = 0x00A0;
        public const int DFU_STATUS_ERROR_TARGET = 0x00A1;
        public const int DFU_STATUS_ERROR_FILE = 0x00A2;
        public const int DFU_STATUS_ERROR_WRITE = 0x00A3;
        public const int DFU_STATUS_ERROR_ERASE = 0x00A4;
        public const int DFU_STATUS_ERROR_CHECK_ERASED = 0x00A5;
        public const int DFU_STATUS_ERROR_PROG = 0x00A6;
        public const int DFU_STATUS_ERROR_VERIFY = 0x00A7;
        public const int DFU_STATUS_ERROR_ADDRESS = 0x00A8;
        public const int DFU_STATUS_ERROR_NOTDONE = 0x00A9;
        public const int DFU_STATUS_ERROR_FIRMWARE = 0x00AA;
        public const int DFU_STATUS_ERROR_VENDOR = 0x00AB;
        public const int DFU_STATUS_ERROR_USBR = 0x00AC;
        public const int DFU_STATUS_ERROR_POR = 0x00AD;
        public const int DFU_STATUS_ERROR_UNKNOWN = 0x00AE;
        public const int DFU_STATUS_ERROR_STALLEDPKT = 0x00AF;

        /// <summary>
        /// Numerically the SYS_MEM group lies between COM and PROGRAM, even though it is declared
        /// after the DFU groups; classify codes by value, not by declaration order.
        /// </summary>
        public const int SYS_MEM_ERROR_OFFSET = 0x0010;
        public const int CANT_INIT_BL = 0x0011;
        public const int UNREOGNIZED_DEVICE = 0x0012;
        public const int CMD_NOT_ALLOWED = 0x0013;
        public const int CMD_FAIL = 0x0014;

        public const int PROGRAM_ERROR_OFFSET = 0x0020;
        public const int INPUT_PARAMS_ERROR = 0x0021;
        public const int INPUT_PARAMS_MEMORY_ALLOCATION_ERROR = 0x0022;
        public const int LIB_LOADING_ERROR = 0x0023;

        public const int SLIBENABLE_ERROR_OFFSET = 0x0030;
        public const int SLIB_HASBEEN_ENABLE_ERROR = 0x0031;
        public const int SLIB_STARTPAGE_ERROR = 0x0032;
        public const int SLIB_STARTDATAPAGE_ERROR = 0x0033;
        public const int SLIB_ENDPAGE_ERROR = 0x0034;
        public const int SLIB_PASSWORD_ERROR = 0x0035;

        public const int SLIBDISABLE_ERROR_OFFSET = 0x0040;
        public const int SLIB_DISABLE_PASSWORD_ERROR = 0x0041;

        /// <summary>
        /// ATBL_GET fills this struct through an out parameter. Its 24 Int32 fields (96 bytes)
        /// marshal sequentially, so their order and count must match the native structure.
        /// </summary>
        public struct Commands
        {
            public Int32 GET_CMD;
            public Int32 GET_VER_ROPS_CMD;
            public Int32 GET_ID_CMD;
            public Int32 SET_SPEED_CMD;
            public Int32 READ_CMD;
            public Int32 GO_CMD;
            public Int32 WRITE_CMD;
            public Int32 ERASE_CMD;
            public Int32 ERASE_EXT_CMD;
            public Int32 WRITE_PROTECT_CMD;
            public Int32 WRITE_TEMP_UNPROTECT_CMD;
            public Int32 WRITE_PERM_UNPROTECT_CMD;
            public Int32 READOUT_PROTECT_CMD;
            public Int32 READOUT_TEMP_UNPROTECT_CMD;
            public Int32 READOUT_PERM_UNPROTECT_CMD;
            public Int32 FIRMWARE_CRC_CMD;
            public Int32 ENABLE_BANK3_CMD;
            public Int32 AT32_ISP_CMD;
            public Int32 ENABLE_SLIB_CMD;
            public Int32 DISABLE_SLIB_CMD;
            public Int32 GET_SLIB_STATUS_CMD;
            public Int32 REMAP_ENABLE_CMD;
            public Int32 RESET_MCU_CMD;
            public Int32 READOUT_LEVEL_PROTECT_CMD;

        };

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte TARGET_SetComIntType(byte com_int_type);

        /// <summary>
        /// The handle comes back in phCOM and is the one passed to the later hCOM calls. nbStopBit
        /// is a float, so fractional stop-bit counts can be expressed.
        /// </summary>
        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte SetCOMSettings(
            out IntPtr phCOM,
			Int32 numPort,
			Int32 speedInBaud,
			Int32 nbBit,
			Int32 parity,
			float nbStopBit);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte Interface_Open(IntPtr hCOM);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte Interface_Close(IntPtr hCOM);

        /// <summary>
        /// Returns an Int32 rather than the status byte the other wrappers return.
        /// </summary>
        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Interface_is_Open(IntPtr hCOM);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte SetTimeOut(IntPtr hCOM, UInt32 vms);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_Init_BL(IntPtr hCOM);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_GET(IntPtr hCOM, out byte Version, out Commands pCmds);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_GET_VER_ROPS(IntPtr hCOM, out byte Version, out byte ROPEnabled, out byte ROPDisabled);

        /// <summary>
        /// pID is a caller-allocated byte[] that the native side fills; size comes back through an
        /// out parameter.
        /// </summary>
        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_GET_ID(IntPtr hCOM, out byte size, byte[] pID);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte TARGET_GetFlashSize(IntPtr hCOM, UInt32 Addr, out Int32 val);

        /// <summary>
        /// pSectors is marshalled as a byte array, so each sector number passed must fit in one
        /// byte.
        /// </summary>
        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_ERASE(IntPtr hCOM, UInt16 NbSectors, byte[] pSectors, uint pageSize);

        /// <summary>
        /// Unlike ATBL_ERASE, the sector count here is a single byte, so at most 255 sectors can be
        /// listed.
        /// </summary>
        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_WRITE_PROTECT(IntPtr hCOM, byte NbSectors, byte[] pSectors);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_WRITE_PERM_UNPROTECT(IntPtr hCOM);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_READOUT_PROTECT(IntPtr hCOM);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_READOUT_PERM_UNPROTECT(IntPtr hCOM);

        /// <summary>
        /// pData is a raw pointer, so the caller owns the memory behind it and must keep it valid
        /// for the whole call.
        /// </summary>
        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_UPLOAD(IntPtr hCOM, UInt32 Address, IntPtr pData, UInt32 Length);

        /// <summary>
        /// Both overloads bind the same native entry point. The IntPtr form suits data already in
        /// native memory; the byte[] form lets the marshaller pin a managed array. The last
        /// argument is an int flag.
        /// </summary>
        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_DNLOAD(IntPtr hCOM, UInt32 Address, IntPtr pData, UInt32 Length, int bTruncateLeadFFForDnLoad);
        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_DNLOAD(IntPtr hCOM, UInt32 Address, byte[] pData, UInt32 Length, int bTruncateLeadFFForDnLoad);

        /// <summary>
        /// These mirror the ATBL_DNLOAD overloads, so the same buffer, address, length and flag can
        /// be passed to both.
        /// </summary>
        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_VERIFY(IntPtr hCOM, UInt32 Address, IntPtr pData, UInt32 Length, int bTruncateLeadFFForDnLoad);
        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_VERIFY(IntPtr hCOM, UInt32 Address, byte[] pData, UInt32 Length, int bTruncateLeadFFForDnLoad);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_GO(IntPtr hCOM, UInt32 Address);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte SetPaketSize(IntPtr hCOM, byte WORD);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte TARGET_GetRDPOptionByte(IntPtr hCOM, out byte RDP);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte TARGET_GetWRPOptionBytes(IntPtr hCOM, out byte WRP0, out byte WRP1, out byte WRP2, out byte WRP3);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte TARGET_SetOptionBytes(IntPtr hCOM, UInt32 Addr, byte[] OptionBytes, Int32 Length);

        /// <summary>
        /// OptionBytes is a plain byte[] without [Out]. Because byte arrays are blittable they are
        /// pinned for the call, so values the native side writes still reach the caller's array,
        /// which must already hold Length bytes.
        /// </summary>
        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte TARGET_GetOptionBytes(IntPtr hCOM, UInt32 Addr, byte[] OptionBytes, Int32 Length);
        
        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_SetRts(IntPtr hCOM, byte Val);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_SetDtr(IntPtr hCOM, byte Val);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_SetFlowControl(IntPtr hCOM, byte val);

        /// <summary>
        /// pData is a caller-allocated byte[] that the native side fills, pinned in the same way as
        /// OptionBytes above.
        /// </summary>
        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_GetFirmwareCRC(IntPtr hCOM, uint Address, UInt16 PageNum , byte[] pData);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_EnableBank3(IntPtr hCOM, byte FlashType, uint FlashSize, uint FlashDA);

        /// <summary>
        /// vidlist and pidlist must each hold at least MAX_INTERFACE_NUMS entries; num gives how
        /// many entries are valid.
        /// </summary>
        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_GetATDeviceList(out Byte num, UInt16[] vidlist, UInt16[] pidlist, out DeviceNameInfo seriallist);

        /// <summary>
        /// Takes no handle or buffer, so it acts only on state the library keeps itself.
        /// </summary>
        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_FreeDevicesList();

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_AT32ISP_TOOL(IntPtr hCOM);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_EnableSlib(IntPtr hCOM, uint Password, ushort StartPage, ushort StartDataPage, ushort EndPage);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_DisableSlib(IntPtr hCOM, uint Password);

        /// <summary>
        /// All three status values come back through out parameters; the wrapper's own return value
        /// is still the status byte.
        /// </summary>
        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_GetSlibStatus(IntPtr hCOM, out uint SlibStatus, out uint PageStatus, out uint PasswordStatus);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_SPIMREMAP(IntPtr hCOM, byte Flag);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_ResetMCU(IntPtr hCOM);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_READOUT_PROTECT_LEVEL(IntPtr hCOM, byte Level);
    }
    /// <summary>
    /// deviceInfo is a fixed inline block of 99 * 99 = 9801 chars. Under the struct's default ANSI
    /// charset each char marshals as one byte, so the native side sees 9801 bytes.
    /// </summary>
    public struct DeviceNameInfo
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 99 * 99)]
        public char[] deviceInfo;
    };
}
