/*
 * Gives every result one integer code space, translates codes from the ATBLLIB and Files layers
 * into it, and turns a code into text in two steps. A raw result goes through a Convert overload,
 * the code through CResult.GetInfoStringName for a resource key, and the key through
 * CInfoStringName.GetInfoString for the localized message. GetInfoString reads a static
 * ResourceManager that only SetResource assigns, so SetResource must run before any lookup, and a
 * later call changes the text for every caller. HEXFILEPARTINFO separately holds the addresses,
 * size, checksum and 64 KiB buffer of one hex image part.
 */
using System;




namespace RenvaTix
{
    /// <summary>
    /// Each error code is ERROR_OFFSET (0xF000000) plus a group offset plus a small index: COM
    /// 0x1000, system memory 0x2000, program 0x4000, files 0x8000, with the SLIB and DFU groups
    /// placed inside the COM page. Every group offset stays below 0x1000000, so each error code
    /// keeps bits 24 to 27 all set while SUCCESS has none of them; Convert(int) depends on this to
    /// spot a code that is already in this space. A new code must keep that property and avoid
    /// values already used, since GetInfoStringName's switch will not compile with two equal case
    /// labels.
    /// </summary>
    public static class CResult
    {
        /// <summary>
        /// Zero is the one success value; R_OK and RES_OK are the same constant under other names,
        /// so a check against any of the three gives the same answer.
        /// </summary>
        public const int SUCCESS = 0x00000000;
        public const int R_OK = SUCCESS;
        public const int RES_OK = SUCCESS;
        /// <summary>
        /// Named results for the callers that cast them to int or uint; the error names alias
        /// the codes below.
        /// </summary>
        public enum Result
        {
            /// <summary>
            /// Enum members may refer to constants declared further down because C# resolves const
            /// values regardless of declaration order. Three names share the value 0 and are
            /// interchangeable. Example: (int)Result.R_NO_LOADER is FILES_EMPTY, 0xF008000 + 0x10 =
            /// 0xF008010, and the value is positive, so a cast to uint keeps the same number.
            /// </summary>
            RESULT_OK = SUCCESS,
            RESULT_SUCCESS = SUCCESS,
            R_OK = SUCCESS,
            R_UNKNOW = UNKNOWN_ERROR,
            R_BL_WRITE_PROTECT = SYS_WRITE_PROTECTION,
            R_NO_LOADER = FILES_EMPTY,
        }
        /// <summary>
        /// UNKNOWN_ERROR is the bare base 0xF000000 with no group offset. Both Convert overloads
        /// return it for any input they do not list, and GetInfoStringName gives it the key
        /// Info_UnknownError, the same key its default branch uses.
        /// </summary>
        public const int UNKNOWN_ERROR = (ERROR_OFFSET + 0x0000000);
        // define error region
        private const int ERROR_OFFSET = 0xF000000;
        // COM error definition region
        private const int COM_ERROR_OFFSET = (ERROR_OFFSET + 0x1000);
        /// <summary>
        /// COM codes run from 0xF001001 to 0xF001005; for example COM_NOT_OPENED is 0xF000000 +
        /// 0x1000 + 0x1 = 0xF001001. Only the last hex digit tells the five apart.
        /// </summary>
        public const int COM_NOT_OPENED = (COM_ERROR_OFFSET + 0x00000001);
        public const int COM_ALREADY_OPENED = (COM_ERROR_OFFSET + 0x00000002);
        public const int COM_CANT_OPEN_COM = (COM_ERROR_OFFSET + 0x00000003);
        public const int COM_SEND_FAIL = (COM_ERROR_OFFSET + 0x00000004);
        public const int COM_READ_FAIL = (COM_ERROR_OFFSET + 0x00000005);
        // DUF error definition region
        public const int DFU_ERROR_OFFSET = ((COM_ERROR_OFFSET) + 0x00000050);
        /// <summary>
        /// DFU codes reuse the COM page: DFU_ERROR_OFFSET is 0xF001000 + 0x50 = 0xF001050, so they
        /// run from NO_DFU_AVAILABLE at 0xF001051 to DFU_STATUS_STATE_DFU_ERROR at 0xF00105A. The
        /// SLIB offsets further down are computed from DFU_ERROR_OFFSET, so moving it moves them as
        /// well.
        /// </summary>
        public const int NO_DFU_AVAILABLE = (DFU_ERROR_OFFSET + 0x00000001);
        public const int DFU_ALREADY_OPENED = (DFU_ERROR_OFFSET + 0x00000002);
        public const int CANT_OPEN_DFU = (DFU_ERROR_OFFSET + 0x00000003);
        public const int DFU_SEND_FAIL = (DFU_ERROR_OFFSET + 0x00000004);
        public const int DFU_READ_FAIL = (DFU_ERROR_OFFSET + 0x00000005);
        public const int DFU_READ_PROTECT = (DFU_ERROR_OFFSET + 0x00000006);
        public const int DFU_COMMUNICATION_FAIL = (DFU_ERROR_OFFSET + 0x00000007);
        public const int DFU_NOT_DFUMODE = (DFU_ERROR_OFFSET + 0x00000008);
        public const int DFU_TRANSFER_SIZE_ERROR = (DFU_ERROR_OFFSET + 0x00000009);
        public const int DFU_STATUS_STATE_DFU_ERROR = (DFU_ERROR_OFFSET + 0x0000000A);

        /// <summary>
        /// Device-status codes sit another 0x50 higher, at 0xF0010A0, giving fifteen codes from
        /// DFU_STATUS_ERROR_TARGET at 0xF0010A1 to DFU_STATUS_ERROR_STALLEDPKT at 0xF0010AF; the
        /// gap after 0xF00105A leaves room for more DFU codes without overlap.
        /// </summary>
        public const int DFU_STATUS_ERROR_OFFSET = (DFU_ERROR_OFFSET + 0x00000050);
        public const int DFU_STATUS_ERROR_TARGET = (DFU_STATUS_ERROR_OFFSET + 0x00000001);
        public const int DFU_STATUS_ERROR_FILE = (DFU_STATUS_ERROR_OFFSET + 0x00000002);
        public const int DFU_STATUS_ERROR_WRITE = (DFU_STATUS_ERROR_OFFSET + 0x00000003);
        public const int DFU_STATUS_ERROR_ERASE = (DFU_STATUS_ERROR_OFFSET + 0x00000004);
        public const int DFU_STATUS_ERROR_CHECK_ERASED = (DFU_STATUS_ERROR_OFFSET + 0x00000005);
        public const int DFU_STATUS_ERROR_PROG = (DFU_STATUS_ERROR_OFFSET + 0x00000006);
        public const int DFU_STATUS_ERROR_VERIFY = (DFU_STATUS_ERROR_OFFSET + 0x00000007);
        public const int DFU_STATUS_ERROR_ADDRESS = (DFU_STATUS_ERROR_OFFSET + 0x00000008);
        public const int DFU_STATUS_ERROR_NOTDONE = (DFU_STATUS_ERROR_OFFSET + 0x00000009);
        public const int DFU_STATUS_ERROR_FIRMWARE = (DFU_STATUS_ERROR_OFFSET + 0x0000000A);
        public const int DFU_STATUS_ERROR_VENDOR = (DFU_STATUS_ERROR_OFFSET + 0x0000000B);
        public const int DFU_STATUS_ERROR_USBR = (DFU_STATUS_ERROR_OFFSET + 0x0000000C);
        public const int DFU_STATUS_ERROR_POR = (DFU_STATUS_ERROR_OFFSET + 0x0000000D);
        public const int DFU_STATUS_ERROR_UNKNOWN = (DFU_STATUS_ERROR_OFFSET + 0x0000000E);
        public const int DFU_STATUS_ERROR_STALLEDPKT = (DFU_STATUS_ERROR_OFFSET + 0x0000000F);

        // error for SYS MEM
        private const int SYS_MEM_ERROR_OFFSET = (ERROR_OFFSET + 0x2000);
        /// <summary>
        /// System-memory codes run from 0xF002001 to 0xF002006. Convert(int) maps ATBLLIB results
        /// onto the first four only; SYS_READ_PROTECTION and SYS_WRITE_PROTECTION come out of it
        /// only when passed in already. GetInfoStringName has no case for SYS_CANT_INIT_BL or
        /// SYS_CMD_FAIL, so those two show the unknown-error text.
        /// </summary>
        public const int SYS_CANT_INIT_BL = (SYS_MEM_ERROR_OFFSET + 0x00000001);
        public const int SYS_UNREOGNIZED_DEVICE = (SYS_MEM_ERROR_OFFSET + 0x00000002);
        public const int SYS_CMD_NOT_ALLOWED = (SYS_MEM_ERROR_OFFSET + 0x00000003);
        public const int SYS_CMD_FAIL = (SYS_MEM_ERROR_OFFSET + 0x00000004);
        public const int SYS_READ_PROTECTION = (SYS_MEM_ERROR_OFFSET + 0x00000005);
        public const int SYS_WRITE_PROTECTION = (SYS_MEM_ERROR_OFFSET + 0x00000006);
        // error for program (iap)
        private const int PROGRAM_ERROR_OFFSET = (ERROR_OFFSET + 0x00004000);
        /// <summary>
        /// Program codes run from 0xF004001 to 0xF004004. PROGRAM_VERIFY_DATA_NOT_MATCHING has no
        /// ATBLLIB source in Convert(int), and only the input-params and verify codes have a
        /// message key of their own; the allocation and library-loading codes fall to
        /// Info_UnknownError.
        /// </summary>
        public const int PROGRAM_INPUT_PARAMS_ERROR = (PROGRAM_ERROR_OFFSET + 0x00000001);
        public const int PROGRAM_INPUT_PARAMS_MEMORY_ALLOCATION_ERROR = (PROGRAM_ERROR_OFFSET + 0x00000002);
        public const int PROGRAM_LIB_LOADING_ERROR = (PROGRAM_ERROR_OFFSET + 0x00000003);
        public const int PROGRAM_VERIFY_DATA_NOT_MATCHING = (PROGRAM_ERROR_OFFSET + 0x00000004);

        /// <summary>
        /// File codes start at 0xF008000 and are not contiguous: indexes 1, 7, 9, B and C are
        /// unused, so FILES_BADSUFFIX is 0xF008002 and FILES_EMPTY is 0xF008010. Convert(uint) is
        /// the path that produces most of them from Files results.
        /// </summary>
        private const int FILES_ERROR_OFFSET = (ERROR_OFFSET + 0x00008000);
        public const int FILES_BADSUFFIX = (FILES_ERROR_OFFSET + 0x00000002);                     //文件类型不正确
        public const int FILES_UNABLETOOPENFILE = (FILES_ERROR_OFFSET + 0x00000003);              //无法打开原始文件
        public const int FILES_UNABLETOOPENTEMPFILE = (FILES_ERROR_OFFSET + 0x00000004);          //无法创建临时文件
        public const int FILES_BADFORMAT = (FILES_ERROR_OFFSET + 0x00000005);
        public const int FILES_BADADDRESSRANGE = (FILES_ERROR_OFFSET + 0x00000006);               //写入地址不正确
        public const int FILES_BADPARAMETER = (FILES_ERROR_OFFSET + 0x00000008);                  //输入函数参数不正确
        public const int FILES_UNEXPECTEDERROR = (FILES_ERROR_OFFSET + 0x0000000A);               //不期望的错误
        public const int FILES_FILEGENERALERROR = (FILES_ERROR_OFFSET + 0x0000000D);              //未指定错误
        public const int FILES_NOTOPEN = (FILES_ERROR_OFFSET + 0x0000000E);
        public const int FILES_SETELEMENTFULL = (FILES_ERROR_OFFSET + 0x0000000F);
        /// <summary>
        /// No case in Convert(uint) yields FILES_EMPTY, so that method never returns it;
        /// Result.R_NO_LOADER is another name for it, and GetInfoStringName gives it
        /// Info_Files_Empty.
        /// </summary>
        public const int FILES_EMPTY = (FILES_ERROR_OFFSET + 0x00000010);

        /// <summary>
        /// FWCRC_ERROR_OFFSET works out to 0xF000000 + 0x10000 = 0xF010000; the added part stays
        /// under 0x1000000, so bits 24 to 27 stay set as for the other groups.
        /// </summary>
        private const int FWCRC_ERROR_OFFSET = (ERROR_OFFSET + 0x10000);
        /// <summary>
        /// FWCRC_CHECK_FAILED is built on FILES_ERROR_OFFSET, giving 0xF008000 + 0x22 = 0xF008022,
        /// clear of every other file code. Neither Convert overload produces it; GetInfoStringName
        /// maps it to Info_FWCRC_CheckFailed.
        /// </summary>
        public const int FWCRC_CHECK_FAILED = (FILES_ERROR_OFFSET + 0x000022);

        /*-------Slib使能错误信息偏移地址-------*/
        public const int SLIBENABLE_ERROR_OFFSET = (DFU_ERROR_OFFSET - 0x00000020);
        /// <summary>
        /// SLIB enable codes sit just below the DFU range: 0xF001050 − 0x20 = 0xF001030, so
        /// SLIB_HASBEEN_ENABLE_ERROR is 0xF001031 and SLIB_PASSWORD_ERROR is 0xF001035, between the
        /// last COM code 0xF001005 and the first DFU code 0xF001051.
        /// </summary>
        public const int SLIB_HASBEEN_ENABLE_ERROR = (SLIBENABLE_ERROR_OFFSET + 0x00000001);
        public const int SLIB_STARTPAGE_ERROR = (SLIBENABLE_ERROR_OFFSET + 0x00000002);
        public const int SLIB_STARTDATAPAGE_ERROR = (SLIBENABLE_ERROR_OFFSET + 0x00000003);
        public const int SLIB_ENDPAGE_ERROR = (SLIBENABLE_ERROR_OFFSET + 0x00000004);
        public const int SLIB_PASSWORD_ERROR = (SLIBENABLE_ERROR_OFFSET + 0x00000005);

        /*-------Slib去使能错误信息偏移地址-------*/
        public const int SLIBDISABLE_ERROR_OFFSET = (DFU_ERROR_OFFSET - 0x00000010);
        /// <summary>
        /// SLIB disable codes start at 0xF001050 − 0x10 = 0xF001040, giving 0xF001041 and
        /// 0xF001042. Any index up to 0xF keeps a new code below NO_DFU_AVAILABLE at 0xF001051.
        /// </summary>
        public const int SLIB_DISABLE_PASSWORD_ERROR = (SLIBDISABLE_ERROR_OFFSET + 0x00000001);
        public const int SLIB_DOWNLOADFILE_IN_SLIBPAGE_ERROR = (SLIBDISABLE_ERROR_OFFSET + 0x00000002);

        /*-------Slib去使能错误信息偏移地址-------*/
        public const int SLIB_ENABLE_NOTSETEOPB0_ERROR = (SLIBDISABLE_ERROR_OFFSET + 0x00000003);
        /// <summary>
        /// Maps a result from the ATBLLIB layer into this code space, or hands it back unchanged
        /// when it is already a code of this class. A value can therefore be run through it more
        /// than once without changing, and codes built from the constants above can be passed in
        /// directly.
        /// </summary>
        public static int Convert(int iRet)
        {
            // A value with all of bits 24 to 27 set is taken as already converted: 0xF001004 &
            // 0xF000000 is 0xF000000, so COM_SEND_FAIL comes back as is. The test looks at those
            // four bits only, so a negative int such as -1 (0xFFFFFFFF) also comes back unchanged,
            // while 0 has none of them and goes on to the switch.
            if ((iRet & ERROR_OFFSET) == ERROR_OFFSET)
                return iRet;
            int e;
            // Each ATBLLIB constant is matched exactly, and the switch compiles only while these
            // labels are distinct compile-time constants. Example: ATBLLIB.SEND_FAIL gives
            // COM_SEND_FAIL, 0xF001004.
            switch (iRet)
            {
                // The library's success value becomes 0, so after conversion success is always
                // SUCCESS whatever number the library uses for it.
                case ATBLLIB.SUCCESS:
                    e = CResult.SUCCESS;
                    break;
                // The library's NO_COM_AVAILABLE is reported under the name COM_NOT_OPENED,
                // 0xF001001, so the two names stand for one code from here on.
                case ATBLLIB.NO_COM_AVAILABLE:
                    e = COM_NOT_OPENED;
                    break;
                case ATBLLIB.COM_ALREADY_OPENED:
                    e = COM_ALREADY_OPENED;
                    break;
                case ATBLLIB.CANT_OPEN_COM:
                    e = COM_CANT_OPEN_COM;
                    break;
                case ATBLLIB.SEND_FAIL:
                    e = COM_SEND_FAIL;
                    break;
                case ATBLLIB.READ_FAIL:
                    e = COM_READ_FAIL;
                    break;
                /* SYS MEM error definition */
                case ATBLLIB.CANT_INIT_BL:
                    e = SYS_CANT_INIT_BL;
                    break;
                case ATBLLIB.UNREOGNIZED_DEVICE:
                    e = SYS_UNREOGNIZED_DEVICE;
                    break;
                case ATBLLIB.CMD_NOT_ALLOWED:
                    e = SYS_CMD_NOT_ALLOWED;
                    break;
                case ATBLLIB.CMD_FAIL:
                    e = SYS_CMD_FAIL;
                    break;
                /* Program error definition */
                case ATBLLIB.INPUT_PARAMS_ERROR:
                    e = PROGRAM_INPUT_PARAMS_ERROR;
                    break;
                case ATBLLIB.INPUT_PARAMS_MEMORY_ALLOCATION_ERROR:
                    e = PROGRAM_INPUT_PARAMS_MEMORY_ALLOCATION_ERROR;
                    break;
                case ATBLLIB.LIB_LOADING_ERROR:
                    e = PROGRAM_LIB_LOADING_ERROR;
                    break;
                /* DFU error definition */

                case ATBLLIB.NO_DFU_AVAILABLE:
                    // The DFU transport cases map each library code to the CResult constant of the
                    // same name, from 0xF001051 upward.
                    e = NO_DFU_AVAILABLE;
                    break;
                case ATBLLIB.DFU_ALREADY_OPENED:
                    e = DFU_ALREADY_OPENED;
                    break;
                case ATBLLIB.CANT_OPEN_DFU:
                    e = CANT_OPEN_DFU;
                    break;
                case ATBLLIB.DFU_SEND_FAIL:
                    e = DFU_SEND_FAIL;
                    break;
                case ATBLLIB.DFU_READ_FAIL:
                    e = DFU_READ_FAIL;
                    break;
                case ATBLLIB.DFU_READ_PROTECT:
                    e = DFU_READ_PROTECT;
                    break;
                case ATBLLIB.DFU_COMMUNICATION_FAIL:
                    e = DFU_COMMUNICATION_FAIL;
                    break;
                case ATBLLIB.DFU_NOT_DFUMODE:
                    e = DFU_NOT_DFUMODE;
                    break;
                case ATBLLIB.DFU_TRANSFER_SIZE_ERROR:
                    e = DFU_TRANSFER_SIZE_ERROR;
                    break;
                case ATBLLIB.DFU_STATUS_STATE_DFU_ERROR:
                    e = DFU_STATUS_STATE_DFU_ERROR;
                    break;
                // Each library device-status code maps to the CResult constant of the same name,
                // 0xF0010A0 plus its index; DFU_STATUS_ERROR_TARGET becomes 0xF0010A1.
                case ATBLLIB.DFU_STATUS_ERROR_TARGET:
                    e = DFU_STATUS_ERROR_TARGET;
                    break;
                case ATBLLIB.DFU_STATUS_ERROR_FILE:
                    e = DFU_STATUS_ERROR_FILE;
                    break;
                case ATBLLIB.DFU_STATUS_ERROR_WRITE:
                    e = DFU_STATUS_ERROR_WRITE;
                    break;
                case ATBLLIB.DFU_STATUS_ERROR_ERASE:
                    e = DFU_STATUS_ERROR_ERASE;
                    break;
                case ATBLLIB.DFU_STATUS_ERROR_CHECK_ERASED:
                    e = DFU_STATUS_ERROR_CHECK_ERASED;
                    break;
                case ATBLLIB.DFU_STATUS_ERROR_PROG:
                    e = DFU_STATUS_ERROR_PROG;
                    break;
                case ATBLLIB.DFU_STATUS_ERROR_VERIFY:
                    e = DFU_STATUS_ERROR_VERIFY;
                    break;
                case ATBLLIB.DFU_STATUS_ERROR_ADDRESS:
                    e = DFU_STATUS_ERROR_ADDRESS;
                    break;
                case ATBLLIB.DFU_STATUS_ERROR_NOTDONE:
                    e = DFU_STATUS_ERROR_NOTDONE;
                    break;
                case ATBLLIB.DFU_STATUS_ERROR_FIRMWARE:
                    e = DFU_STATUS_ERROR_FIRMWARE;
                    break;
                case ATBLLIB.DFU_STATUS_ERROR_VENDOR:
                    e = DFU_STATUS_ERROR_VENDOR;
                    break;
                case ATBLLIB.DFU_STATUS_ERROR_USBR:
                    e = DFU_STATUS_ERROR_USBR;
                    break;
                case ATBLLIB.DFU_STATUS_ERROR_POR:
                    e = DFU_STATUS_ERROR_POR;
                    break;
                case ATBLLIB.DFU_STATUS_ERROR_UNKNOWN:
                    e = DFU_STATUS_ERROR_UNKNOWN;
                    break;
                case ATBLLIB.DFU_STATUS_ERROR_STALLEDPKT:
                    e = DFU_STATUS_ERROR_STALLEDPKT;
                    break;
                // Only the five enable errors and the disable-password error have ATBLLIB sources;
                // SLIB_DOWNLOADFILE_IN_SLIBPAGE_ERROR and SLIB_ENABLE_NOTSETEOPB0_ERROR come out
                // of this method only through the pass-through test at the top.
                case ATBLLIB.SLIB_HASBEEN_ENABLE_ERROR:
                    e = SLIB_HASBEEN_ENABLE_ERROR;
                    break;
                case ATBLLIB.SLIB_STARTPAGE_ERROR:
                    e = SLIB_STARTPAGE_ERROR;
                    break;
                case ATBLLIB.SLIB_STARTDATAPAGE_ERROR:
                    e = SLIB_STARTDATAPAGE_ERROR;
                    break;
                case ATBLLIB.SLIB_ENDPAGE_ERROR:
                    e = SLIB_ENDPAGE_ERROR;
                    break;
                case ATBLLIB.SLIB_PASSWORD_ERROR:
                    e = SLIB_PASSWORD_ERROR;
                    break;
                case ATBLLIB.SLIB_DISABLE_PASSWORD_ERROR:
                    e = SLIB_DISABLE_PASSWORD_ERROR;
                    break;
                // Any other value, including any ATBLLIB code not listed above, becomes
                // UNKNOWN_ERROR, and which library error it was is lost.
                default:
                    e = UNKNOWN_ERROR;
                    break;
            }
            return e;
        }
        /// <summary>
        /// Maps a result from the Files layer, passed as uint, into this code space; C# picks this
        /// overload whenever the argument is typed uint. It has no pass-through test, so a CResult
        /// code cast to uint is matched only against the Files constants and otherwise becomes
        /// UNKNOWN_ERROR.
        /// </summary>
        public static int Convert(uint uiRet)
        {
            int e;
            switch(uiRet)
            {
                /* file error */
                case Files.FILES_NOERROR:
                    // The literal 0 is an int, so this calls the int overload, and the no-error
                    // result is whatever that overload makes of 0: with none of bits 24 to 27 set
                    // it goes through the ATBLLIB switch, giving SUCCESS when ATBLLIB.SUCCESS is
                    // 0.
                    e = Convert(0);
                    break;
                case Files.FILES_BADSUFFIX:
                    e = FILES_BADSUFFIX;
                    break;
                case Files.FILES_UNABLETOOPENFILE:
                    e = FILES_UNABLETOOPENFILE;
                    break;
                case Files.FILES_UNABLETOOPENTEMPFILE:
                    e = FILES_UNABLETOOPENTEMPFILE;
                    break;
                case Files.FILES_BADFORMAT:
                    e = FILES_BADFORMAT;
                    break;
                case Files.FILES_BADADDRESSRANGE:
                    e = FILES_BADADDRESSRANGE;
                    break;
                case Files.FILES_BADPARAMETER:
                    e = FILES_BADPARAMETER;
                    break;
                case Files.FILES_UNEXPECTEDERROR:
                    e = FILES_UNEXPECTEDERROR;
                    break;
                case Files.FILES_FILEGENERALERROR:
                    e = FILES_FILEGENERALERROR;
                    break;
                case Files.FILES_NOTOPEN:
                    e = FILES_NOTOPEN;
                    break;
                case Files.FILES_SETELEMENTFULL:
                    e = FILES_SETELEMENTFULL;
                    break;
                // Any Files value not listed becomes UNKNOWN_ERROR; no case in this switch
                // produces FILES_EMPTY.
                default:
                    e = UNKNOWN_ERROR;
                    break;
            }
            return e;
        }

        /// <summary>
        /// Returns the resource key for a CResult code, not the message itself; pass it to
        /// CInfoStringName.GetInfoString for the text. Several codes share a key, and codes with no
        /// case get Info_UnknownError, so a key cannot be turned back into one code. Example:
        /// COM_READ_FAIL, 0xF001005, yields the key Info_NoResponse.
        /// </summary>
        public static string GetInfoStringName(int iResult)
        {
            // The null start is overwritten on every path, default included, so the method always
            // returns one of the CInfoStringName constants and never null.
            string str=null;
            switch (iResult)
            {
                case SUCCESS:
                    str = CInfoStringName.Info_Success;
                    break;
                case UNKNOWN_ERROR:
                    str = CInfoStringName.Info_UnknownError;
                    break;
                case COM_NOT_OPENED:
                    str = CInfoStringName.Info_Com_NotOpen;
                    break;
                case COM_ALREADY_OPENED:
                    str = CInfoStringName.Info_Com_AlreadyOpen;
                    break;
                case COM_CANT_OPEN_COM:
                    str = CInfoStringName.Info_Com_CantOpen;
                    break;
                case COM_SEND_FAIL:
                    str = CInfoStringName.Info_Com_SendFail;
                    break;
                // A failed COM read is reported with the no-response key rather than a
                // read-failure key of its own.
                case COM_READ_FAIL:
                    str = CInfoStringName.Info_NoResponse;
                    break;

                case SYS_UNREOGNIZED_DEVICE:
                    str = CInfoStringName.Info_UnRecognizedDevice;
                    break;
                case SYS_READ_PROTECTION:
                    str = CInfoStringName.Info_ReadProtection;
                    break;
                case SYS_WRITE_PROTECTION:
                    str = CInfoStringName.Info_WriteProtection;
                    break;
                case SYS_CMD_NOT_ALLOWED:
                    str = CInfoStringName.Info_CMDNotAllowed;
                    break;

                case PROGRAM_INPUT_PARAMS_ERROR:
                    str = CInfoStringName.Info_Program_InputParamsError;
                    break;
                case PROGRAM_VERIFY_DATA_NOT_MATCHING:
                    str = CInfoStringName.Info_Program_VerifyDataNotMatching;
                    break;
                case FWCRC_CHECK_FAILED:
                    str = CInfoStringName.Info_FWCRC_CheckFailed;
                    break;
                /* file error */
                case FILES_BADSUFFIX:
                    str = CInfoStringName.Info_Files_BadSuffex;
                    break;
                case FILES_UNABLETOOPENTEMPFILE:
                    str = CInfoStringName.Info_Files_UNABLETOOPENTEMPFILE;
                    break;
                case FILES_UNABLETOOPENFILE:
                    str = CInfoStringName.Info_Files_UNABLETOOPENFILE;
                    break;
                case FILES_BADFORMAT:
                    str = CInfoStringName.Info_Files_BADFORMAT;
                    break;
                case FILES_BADADDRESSRANGE:
                    str = CInfoStringName.Info_Files_BADADDRESSRANGE;
                    break;
                case FILES_BADPARAMETER:
                    str = CInfoStringName.Info_Files_BADPARAMETER;
                    break;
                // The unexpected and the general file error both use the unknown-error key, so
                // their message matches that of UNKNOWN_ERROR.
                case FILES_UNEXPECTEDERROR:
                    str = CInfoStringName.Info_UnknownError;
                    break;
                case FILES_FILEGENERALERROR:
                    str = CInfoStringName.Info_UnknownError;
                    break;
                case FILES_NOTOPEN:
                    str = CInfoStringName.Info_Files_NOTOPEN;
                    break;
                case FILES_SETELEMENTFULL:
                    str = CInfoStringName.Info_Files_SETELEMENTFULL;
                    break;
                case FILES_EMPTY:
                    str = CInfoStringName.Info_Files_Empty;
                    break;
                /* DFU Device Fail Error */
                case NO_DFU_AVAILABLE:
                    str = CInfoStringName.Info_No_DFUDevice;
                    break;
                case DFU_ALREADY_OPENED:
                    str = CInfoStringName.Info_DFU_AlreadyOpen;
                    break;
                case CANT_OPEN_DFU:
                    str = CInfoStringName.Info_DFU_CantOpen;
                    break;
                case DFU_SEND_FAIL:
                    str = CInfoStringName.Info_DFU_SendFail;
                    break;
                case DFU_READ_FAIL:
                    str = CInfoStringName.Info_DFU_ReadFail;
                    break;
                case DFU_READ_PROTECT:
                    str = CInfoStringName.Info_DFU_ReadProtect;
                    break;
                case DFU_COMMUNICATION_FAIL:
                    str = CInfoStringName.Info_DFU_CommunicationFail;
                    break;
                case DFU_NOT_DFUMODE:
                    str = CInfoStringName.Info_DFU_NotDFUMode;
                    break;
                case DFU_TRANSFER_SIZE_ERROR:
                    str = CInfoStringName.Info_DFU_TransferSizeError;
                    break;
                case DFU_STATUS_STATE_DFU_ERROR:
                    str = CInfoStringName.Info_DFU_StateError;
                    break;

                case DFU_STATUS_ERROR_TARGET:
                    str = CInfoStringName.Info_DFU_StatusError_Target;
                    break;
                case DFU_STATUS_ERROR_FILE:
                    str = CInfoStringName.Info_DFU_StatusError_File;
                    break;
                case DFU_STATUS_ERROR_WRITE:
                    str = CInfoStringName.Info_DFU_StatusError_Write;
                    break;
                case DFU_STATUS_ERROR_ERASE:
                    str = CInfoStringName.Info_DFU_StatusError_Erase;
                    break;
                case DFU_STATUS_ERROR_CHECK_ERASED:
                    str = CInfoStringName.Info_DFU_StatusError_CheckErase;
                    break;
                case DFU_STATUS_ERROR_PROG:
                    str = CInfoStringName.Info_DFU_StatusError_Prog;
                    break;
                case DFU_STATUS_ERROR_VERIFY:
                    str = CInfoStringName.Info_DFU_StatusError_Verify;
                    break;
                case DFU_STATUS_ERROR_ADDRESS:
                    str = CInfoStringName.Info_DFU_StatusError_Address;
                    break;
                case DFU_STATUS_ERROR_NOTDONE:
                    str = CInfoStringName.Info_DFU_StatusError_Notdone;
                    break;
                case DFU_STATUS_ERROR_FIRMWARE:
                    str = CInfoStringName.Info_DFU_StatusError_Firmware;
                    break;
                case DFU_STATUS_ERROR_VENDOR:
                    str = CInfoStringName.Info_DFU_StatusError_Vendeor;
                    break;
                case DFU_STATUS_ERROR_USBR:
                    str = CInfoStringName.Info_DFU_StatusError_Usbr;
                    break;
                case DFU_STATUS_ERROR_POR:
                    str = CInfoStringName.Info_DFU_StatusError_Por;
                    break;
                case DFU_STATUS_ERROR_UNKNOWN:
                    str = CInfoStringName.Info_DFU_StatusError_Unknown;
                    break;
                case DFU_STATUS_ERROR_STALLEDPKT:
                    str = CInfoStringName.Info_DFU_StatusError_Stalledpkt;
                    break;

                case SLIB_HASBEEN_ENABLE_ERROR:
                    str = CInfoStringName.Info_SLIB_HASBEEN_ENABLE_ERROR;
                    break;
                case SLIB_STARTPAGE_ERROR:
                    str = CInfoStringName.Info_SLIB_STARTPAGE_ERROR;
                    break;
                case SLIB_STARTDATAPAGE_ERROR:
                    str = CInfoStringName.Info_SLIB_STARTDATAPAGE_ERROR;
                    break;
                case SLIB_ENDPAGE_ERROR:
                    str = CInfoStringName.Info_SLIB_ENDPAGE_ERROR;
                    break;
                case SLIB_PASSWORD_ERROR:
                    str = CInfoStringName.Info_SLIB_PASSWORD_ERROR;
                    break;
                // The disable-password error shares the enable password key, so both failures show
                // the same message.
                case SLIB_DISABLE_PASSWORD_ERROR:
                    str = CInfoStringName.Info_SLIB_PASSWORD_ERROR;
                    break;
                case SLIB_DOWNLOADFILE_IN_SLIBPAGE_ERROR:
                    str = CInfoStringName.Info_Slib_DownloadFile_Page_InSlib;
                    break;
                // This code takes its key from the AT403A_ constants rather than from the
                // Info_SLIB_ ones.
                case SLIB_ENABLE_NOTSETEOPB0_ERROR:
                    str = CInfoStringName.AT403A_EOPB0_Notset_Info;
                    break;
                // Every code not listed ends here, among them SYS_CANT_INIT_BL, SYS_CMD_FAIL, the
                // allocation and library-loading program codes, and any value that is not a
                // CResult code at all.
                default:
                    str = CInfoStringName.Info_UnknownError;
                    break;
            }
            return str;
        }
    }
    /// <summary>
    /// Holds resource names: each constant's value is its own identifier, and that string is the
    /// key looked up in the resources chosen by SetResource. Renaming a constant is harmless, but
    /// changing a value needs the same change in every resource file or the lookup fails.
    /// GetInfoStringName returns only the error keys; the rest can be passed to GetInfoString
    /// directly.
    /// </summary>
    public static class CInfoStringName
    {
        /*-------Error Info-------*/
        public const string Info_Success = "Info_Success";
        public const string Info_UnknownError = "Info_UnknownError";
        public const string Info_Com_NotOpen = "Info_Com_NotOpen";
        public const string Info_Com_AlreadyOpen = "Info_Com_AlreadyOpen";
        public const string Info_Com_CantOpen = "Info_Com_CantOpen";
        public const string Info_Com_SendFail = "Info_Com_SendFail";
        public const string Info_NoResponse = "Info_NoResponse";
        public const string Info_UnRecognizedDevice = "Info_UnRecognizedDevice";
        public const string Info_ReadProtection = "Info_ReadProtection";
        public const string Info_WriteProtection = "Info_WriteProtection";
        public const string Info_CMDNotAllowed = "Info_CMDNotAllowed";
        public const string Info_Program_InputParamsError = "Info_Program_InputParamsError";
        public const string Info_Program_VerifyDataNotMatching = "Info_Program_VerifyDataNotMatching";
        public const string Info_Files_Empty = "Info_Files_Empty";
        public const string Info_Files_BadSuffex = "Info_Files_BadSuffex";
        public const string Info_Files_UNABLETOOPENTEMPFILE = "Info_Files_UNABLETOOPENTEMPFILE";
        public const string Info_Files_UNABLETOOPENFILE = "Info_Files_UNABLETOOPENFILE";
        public const string Info_Files_BADFORMAT = "Info_Files_BADFORMAT";
        public const string Info_Files_BADADDRESSRANGE = "Info_Files_BADADDRESSRANGE";
        public const string Info_Files_BADPARAMETER = "Info_Files_BADPARAMETER";
        public const string Info_Files_NOTOPEN = "Info_Files_NOTOPEN";
        public const string Info_Files_SETELEMENTFULL = "Info_Files_SETELEMENTFULL";

        public const string Info_Wait = "Info_Wait";
        public const string Info_FlashStatus_RDP_Readable = "Info_FlashStatus_RDP_Readable";
        public const string Info_FlashStatus_RDP_Warning = "Info_FlashStatus_RDP_Warning";
        public const string Info_FlashStatus_RDP_Error = "Info_FlashStatus_RDP_Error";
        public const string Info_FlashStatus_RDP_Warning2 = "Info_FlashStatus_RDP_Warning2";
        public const string Info_FlashStatus_RDUP_Success = "Info_FlashStatus_RDUP_Success";
        public const string Info_FlashStatus_RDUP_Fail = "Info_FlashStatus_RDUP_Fail";

        public const string Info_DeviceInfo_Bank3Size_error = "Info_DeviceInfo_Bank3Size_error";
        public const string Info_DeviceInfo_Bank3FLASHDA_error = "Info_DeviceInfo_Bank3FLASHDA_error";

        public const string Info_Operation_Erase_Page = "Info_Operation_Erase_Page";
        public const string Info_Operation_Download_Addr = "Info_Operation_Download_Addr";
        public const string Info_Operation_Download_File = "Info_Operation_Download_File";
        public const string Info_Operation_OptionByte_File = "Info_Operation_OptionByte_File";
        public const string Info_RDP_Jump_Error = "Info_RDP_Jump_Error";
        public const string Info_RDP_Conflict_Error = "Info_RDP_Conflict_Error";

        public const string Info_Operation_Upload_File = "Info_Operation_Upload_File";
        public const string Info_Operation_WRP_Page = "Info_Operation_WRP_Page";
        public const string Info_Operation_FWCRC_File = "Info_Operation_FWCRC_File";
        public const string Info_FWCRC_CheckFailed = "Info_FWCRC_CheckFailed";
        public const string Info_FWCRC_CheckSucceed = "Info_FWCRC_CheckSucceed";

        public const string Info_OptionByte_Operation_Succeed = "Info_OptionByte_Operation_Succeed";
        public const string Info_OptionByte_Operation_Failed = "Info_OptionByte_Operation_Failed";
        public const string Info_OptionByte_Save_Succeed = "Info_OptionByte_Save_Succeed";
        public const string Info_OptionByte_Save_Failed = "Info_OptionByte_Save_Failed";

        public const string Info_Progress_Operation_Success = "Info_Progress_Operation_Success";
        public const string Info_FWCRC_Operation_Success = "Info_FWCRC_Operation_Success";
        public const string Info_Erase_Operation_Success = "Info_Erase_Operation_Success";
        public const string Info_Erase_Operation_InsLib_Success = "Info_Erase_Operation_InsLib_Success";
        public const string Info_Upload_Operation_Success = "Info_Upload_Operation_Success";
        public const string Info_EnableWP_Operation_Success = "Info_EnableWP_Operation_Success";
        public const string Info_DisableWP_Operation_Success = "Info_DisableWP_Operation_Success";
        public const string Info_EnableRP_Operation_Success = "Info_EnableRP_Operation_Success";
        public const string Info_DisableRP_Operation_Success = "Info_DisableRP_Operation_Success";
        public const string Info_Progress_Operation_Cancel = "Info_Progress_Operation_Cancel";
        public const string Info_Progress_Verify_Failed = "Info_Progress_Verify_Failed";

        public const string Info_Progress_Running = "Info_Progress_Running";

        public const string Info_Operation_Erase = "Info_Operation_Erase";
        public const string Info_Operation_Download = "Info_Operation_Download";
        public const string Info_Operation_Verify = "Info_Operation_Verify";
        public const string Info_Operation_Upload = "Info_Operation_Upload";
        public const string Info_Operation_RDP_E = "Info_Operation_RDP_E";
        public const string Info_Operation_RDP_D = "Info_Operation_RDP_D";
        public const string Info_Operation_WRP_E = "Info_Operation_WRP_E";
        public const string Info_Operation_WRP_D = "Info_Operation_WRP_D";
        public const string Info_Operation_RP_D_Message = "Info_Operation_RP_D_Message";
        public const string Info_Operation_WP_D_Message = "Info_Operation_WP_D_Message";
        public const string Info_Operation_RP_E_Message = "Info_Operation_RP_E_Message";
        public const string Info_Operation_WP_E_Message = "Info_Operation_WP_E_Message";
        public const string Info_Operation_FWCRC = "Info_Operation_FWCRC";
        public const string Info_Operation_ENBANK3 = "Info_Operation_ENBANK3";
        public const string Info_Operation_WRITESN = "Info_Operation_WRITESN";
        public const string Info_Operation_WRITEOPTIONBYTES = "Info_Operation_WRITEOPTIONBYTES";
        public const string Info_Operation_EnableSlib = "Info_Operation_EnableSlib";
        public const string Info_Operation_DisableSlib = "Info_Operation_DisableSlib";

        public const string Disconnect_Error_Info = "Disconnect_Error_Info";
        public const string No_Flash_Error_Info = "No_Flash_Error_Info";
        public const string Connt_OpenMapTable_Error_Info = "Connt_OpenMapTable_Error_Info";

        public const string MultiPort_InitDevice_Info = "MultiPort_InitDevice_Info";
        public const string MultiPort_OpenCom_Failed_Info = "MultiPort_OpenCom_Failed_Info";
        public const string MultiPort_UnknownError_Info = "MultiPort_UnknownError_Info";
        public const string MultiPort_ConnectFailed_Info = "MultiPort_ConnectFailed_Info";
        public const string MultiPort_InitDeviceFailed_Info = "MultiPort_InitDeviceFailed_Info";
        public const string MultiPort_OperationCanceled_Info = "MultiPort_OperationCanceled_Info";
        public const string MultiPort_OperationSuccess_Info = "MultiPort_OperationSuccess_Info";
        public const string MultiPort_OperationSuccess_FreeDown_Info = "MultiPort_OperationSuccess_FreeDown_Info";
        public const string MultiPort_DownLoading_Info = "MultiPort_DownLoading_Info";
        public const string MultiPort_NeedReconnect_Info = "MultiPort_NeedReconnect_Info";
        public const string MultiPort_DownLoadOptionFailed_Info = "MultiPort_DownLoadOptionFailed_Info";
        public const string MultiPort_DownLoadOptionSuccess_Info = "MultiPort_DownLoadOptionSuccess_Info";

        public const string MultiPort_DeviceListNull_Info = "MultiPort_DeviceListNull_Info";
        public const string MultiPort_DeviceListNotChoose_Info = "MultiPort_DeviceListNotChoose_Info";
        public const string MultiPort_DeviceListNotIni_Info = "MultiPort_DeviceListNotIni_Info";
        public const string MultiPort_PageDiffrent_Info = "MultiPort_PageDiffrent_Info";
        public const string MultiPort_DeviceNoSlib_Info = "MultiPort_DeviceNoSlib_Info";
        public const string MultiPort_PageSizeDiffrent_Info = "MultiPort_PageSizeDiffrent_Info";
        public const string MultiPort_DeviceDiffrent_Info = "MultiPort_DeviceDiffrent_Info";

        public const string Messagebox_Warning_Info = "Messagebox_Warning_Info";
        public const string Messagebox_Confirm_Info = "Messagebox_Confirm_Info";
        public const string Messagebox_Error_Info = "Messagebox_Error_Info";

        public const string Bank3_Size_Info = "Bank3_Size_Info";

        public const string Input_Null_Info = "Input_Null_Info";

        public const string SPIMName_Same_Info = "SPIMName_Same_Info";
        public const string SPIMType_NoChoose_Info =  "SPIMType_NoChoose_Info";
        public const string SPIM_Autodetect_Failed_Info = "SPIM_Autodetect_Failed_Info";
        public const string SPIM_Cannot_Delete_Info = "SPIM_Cannot_Delete_Info";
        public const string SPIM_Autodetect_Info = "SPIM_Autodetect_Info";
        public const string Bank3_FLASHDA_Error_Info = "Bank3_FLASHDA_Error_Info";
        public const string SN_Addr_Invalid_Info = "SN_Addr_Invalid_Info";
        public const string File_Addr_Invalid_Info = "File_Addr_Invalid_Info";
        public const string Not_UserBank3_Info = "Not_UserBank3_Info";
        public const string NOSPIM_Type_Info = "NOSPIM_Type_Info";
        public const string Bank3_FlashDA_not4BytesError_Info = "Bank3_FlashDA_not4BytesError_Info";
        public const string Info_Operation_Upload_Page = "Info_Operation_Upload_Page";
        public const string Info_Disable = "Info_Disable";
        public const string Info_Enable = "Info_Enable";
        public const string Info_ReadProtect = "Info_ReadProtect";
        public const string Info_WriteProtect = "Info_WriteProtect";

        public const string Info_NO_DFU_DEVICE = "Info_NO_DFU_DEVICE";
        public const string Info_OPEN_DFU_DEVICE = "Info_OPEN_DFU_DEVICE";
        public const string Info_OPEN_COM_DEVICE = "Info_OPEN_COM_DEVICE";

        public const string Info_No_DFUDevice = "Info_No_DFUDevice";
        public const string Info_DFU_AlreadyOpen = "Info_DFU_AlreadyOpen";
        public const string Info_DFU_CantOpen = "Info_DFU_CantOpen";
        public const string Info_DFU_SendFail = "Info_DFU_SendFail";
        public const string Info_DFU_ReadFail = "Info_DFU_ReadFail";
        public const string Info_DFU_ReadProtect = "Info_DFU_ReadProtect";
        public const string Info_DFU_CommunicationFail = "Info_DFU_CommunicationFail";
        public const string Info_DFU_NotDFUMode = "Info_DFU_NotDFUMode";
        public const string Info_DFU_TransferSizeError = "Info_DFU_TransferSizeError";
        public const string Info_DFU_StateError = "Info_DFU_StateError";
        public const string Info_DFU_StatusError_Target = "Info_DFU_StatusError_Target";
        public const string Info_DFU_StatusError_File = "Info_DFU_StatusError_File";
        public const string Info_DFU_StatusError_Write = "Info_DFU_StatusError_Write";
        public const string Info_DFU_StatusError_Erase = "Info_DFU_StatusError_Erase";
        public const string Info_DFU_StatusError_CheckErase = "Info_DFU_StatusError_CheckErase";
        public const string Info_DFU_StatusError_Prog = "Info_DFU_StatusError_Prog";
        public const string Info_DFU_StatusError_Verify = "Info_DFU_StatusError_Verify";
        public const string Info_DFU_StatusError_Address = "Info_DFU_StatusError_Address";
        public const string Info_DFU_StatusError_Notdone = "Info_DFU_StatusError_Notdone";
        public const string Info_DFU_StatusError_Firmware = "Info_DFU_StatusError_Firmware";
        public const string Info_DFU_StatusError_Vendeor = "Info_DFU_StatusError_Vendeor";
        public const string Info_DFU_StatusError_Usbr = "Info_DFU_StatusError_Usbr";
        public const string Info_DFU_StatusError_Por = "Info_DFU_StatusError_Por";
        public const string Info_DFU_StatusError_Unknown = "Info_DFU_StatusError_Unknown";
        public const string Info_DFU_StatusError_Stalledpkt = "Info_DFU_StatusError_Stalledpkt";

        public const string Info_DFU_ColunmHeader2_Text = "Info_DFU_ColunmHeader2_Text";
        public const string Info_USART_ColunmHeader2_Text = "Info_USART_ColunmHeader2_Text";

        public const string Info_DFU_Buttonfree_MulutiDevice = "Info_DFU_Buttonfree_MulutiDevice";

        public const string Info_NoDeviceMap_SaveProject = "Info_NoDeviceMap_SaveProject";
        public const string Info_Success_SaveProject = "Info_Success_SaveProject";
        public const string Info_Success_OpenProject = "Info_Success_OpenProject";
        public const string Info_Failed_OpenProject = "Info_Failed_OpenProject";
        public const string Info_Failed_OpenProject_DeviceMismatch = "Info_Failed_OpenProject_DeviceMismatch";
        public const string Info_Failed_Project_DeviceMismatch = "Info_Failed_Project_DeviceMismatch";
        public const string Info_OptionBytes_Invalid = "Info_OptionBytes_Invalid";

        public const string Info_ProjectOperation_error = "Info_ProjectOperation_error";
        public const string Info_ProjectName_Null_error = "Info_ProjectName_Null_error";
        public const string Info_Enter_ProjectMode_Info = "Info_Enter_ProjectMode_Info";

        public const string Info_Slib_Disable_Password_Null = "Info_Slib_Disable_Password_Null";
        public const string Info_Slib_Enable_Password_Null = "Info_Slib_Enable_Password_Null";
        public const string Info_Slib_Password_Null = "Info_Slib_Password_Null";
        public const string Info_Slib_Password_InputError = "Info_Slib_Password_InputError";

        public const string Info_SLIB_HASBEEN_ENABLE_ERROR = "Info_SLIB_HASBEEN_ENABLE_ERROR";
        public const string Info_SLIB_STARTPAGE_ERROR = "Info_SLIB_STARTPAGE_ERROR";
        public const string Info_SLIB_STARTDATAPAGE_ERROR = "Info_SLIB_STARTDATAPAGE_ERROR";
        public const string Info_SLIB_ENDPAGE_ERROR = "Info_SLIB_ENDPAGE_ERROR";
        public const string Info_SLIB_PASSWORD_ERROR = "Info_SLIB_PASSWORD_ERROR";
        public const string Info_Slib_Status_Null = "Info_Slib_Status_Null";
        public const string Info_Slib_Hasbeen_Disable = "Info_Slib_Hasbeen_Disable";
        public const string Info_Slib_Enable_Error1 = "Info_Slib_Enable_Error1";
        public const string Info_Slib_Enable_Error2 = "Info_Slib_Enable_Error2";
        public const string Info_Slib_Enable_Error3 = "Info_Slib_Enable_Error3";
        public const string Info_Slib_No_Erase = "Info_Slib_No_Erase";
        public const string Info_Slib_OperatePage_InSlib = "Info_Slib_OperatePage_InSlib";
        public const string Info_Slib_DownloadFile_Page_InSlib = "Info_Slib_DownloadFile_Page_InSlib";

        public const string Info_SN_Null_Error = "Info_SN_Null_Error";

        public const string MultiFile_Max_Number_Info = "MultiFile_Max_Number_Info";
        public const string Isnot_Empty_Info = "Isnot_Empty_Info";
        public const string Input_HEX_Error_Info = "Input_HEX_Error_Info";
        public const string MultiFile_Address_Same_Info = "MultiFile_Address_Same_Info";
        public const string MultiFile_AddressPage_Same_Info = "MultiFile_AddressPage_Same_Info";
        public const string OptionBytes_WDOG_Open_Info = "OptionBytes_WDOG_Open_Info";
        public const string Info_RDP_Enable = "Info_RDP_Enable";
        public const string Info_RDP_Disable = "Info_RDP_Disable";
        public const string Info_RDP_Enable_Level1 = "Info_RDP_Enable_Level1";
        public const string Info_RDP_Enable_Level2 = "Info_RDP_Enable_Level2";

        public const string File_Empty_Error_Info = "File_Empty_Error_Info";
        public const string Download_RDPConflict_Error_Info = "Download_RDPConflict_Error_Info";
        public const string Senior_Protection_Info = "Senior_Protection_Info";

        public const string AT403A_EOPB0_Notset_Info = "AT403A_EOPB0_Notset_Info";

        /// <summary>
        /// Shared by every caller in the process; it stays null until SetResource assigns it, and
        /// each later SetResource call replaces it for all lookups.
        /// </summary>
        private static System.Resources.ResourceManager m_ResourceManager;
        /// <summary>
        /// Points all message lookups at the resources named strBaseName inside the assembly that
        /// defines type. It must run before the first GetInfoString call, and calling it again
        /// switches the resource set used everywhere from then on.
        /// </summary>
        public static  void SetResource(string strBaseName, Type type)
        {
            // ResourceManager only records the base name and assembly here and loads resource sets
            // when first asked, so a wrong base name surfaces on the first GetInfoString call, not
            // during this one.
            m_ResourceManager = new System.Resources.ResourceManager(strBaseName, System.Reflection.Assembly.GetAssembly(type));
        }
        /// <summary>
        /// Returns the text stored under a key, normally one of the constants above or a key from
        /// GetInfoStringName. It needs SetResource to have run first; with no manager assigned the
        /// call throws NullReferenceException.
        /// </summary>
        public static string GetInfoString(string strName)
        {
            // GetObject reads the entry for the current UI culture, falling back to the neutral
            // resources. A name with no entry makes it return null and the ToString call then
            // throws, so every key passed in must exist in the resources; a string entry comes
            // back unchanged through ToString.
            return m_ResourceManager.GetObject(strName).ToString();
        }
    }
    /// <summary>
    /// Holds one part of a hex image: its address range, byte count, checksum and a data buffer.
    /// The fields are public and not validated, so whoever fills an instance keeps PartSize, the
    /// two addresses and the bytes in pData consistent; nothing in this class relates them.
    /// </summary>
    public class HEXFILEPARTINFO
    {
        public UInt32 PartStartAddress;//16进制下一part的起始地址
        public UInt32 PartEndAddress;//16进制下的一个part的终止地址
        public int PartSize;//该part的总byte数
        public int PartChecksum;//变量用来保存某一part的校验和
        /// <summary>
        /// The field initializer allocates 65536 (0x10000) bytes for every instance, before the
        /// constructor body runs and whatever PartSize turns out to be; a part can hold at most
        /// 65536 bytes unless the array is replaced.
        /// </summary>
        public byte[] pData = new byte[65536];//64K存储，注意根据芯片型号来分配存储量
        /// <summary>
        /// The constructor adds nothing: pData is already allocated by its initializer, and the
        /// address, size and checksum fields start at 0.
        /// </summary>
        public HEXFILEPARTINFO()
        {  
        }
    }
}
