/*
 * Binds Files.dll, which reads and writes image files and treats an image as a ranked list of
 * address-tagged elements, and names its result codes. FILES_ImageFromFile or a create function
 * returns an opaque image handle through an out parameter. The element, name and filter functions
 * then take that handle, and FILES_DestroyImage receives it by ref. Results are UInt32 codes
 * compared with the constants at the end of the class, where success is 0x12340000 rather than
 * zero.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace RenvaTix
{
    public static class Files
    {
        public struct MAPPINGSECTOR
        {
            /// <summary>
            /// The string fields are inline buffers of MAX_PATH (260) characters, which is 260
            /// bytes each under the default ANSI struct charset. Text longer than 259 characters is
            /// cut to leave room for the terminator.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
            public string Nmae;
            public UInt32 dwStartAddress;
            public UInt32 dwAliasedAddress;
            public UInt32 dwSectorIndex;
            public UInt32 dwSectorSize;
            public byte bSectorType;
            public Int32 UseForOperation;
            public Int32 UseForErase;
            public Int32 UseForUpload;
            public Int32 UseForWriteProtect;
        };
        public struct MAPPING
        {
            public byte nAlternate;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
            public string Name;
            public UInt32 NbSectors;
            /// <summary>
            /// pSectors is a raw pointer, so the records it points to are not marshalled with the
            /// struct and must be read or built with Marshal calls.
            /// </summary>
            public IntPtr pSectors;
        };
        public struct IMAGEELEMENT
        {
            public UInt32 dwAddress;
            public UInt32 dwDataLength;
            /// <summary>
            /// The managed struct copies only the pointer and dwDataLength, not the data. The
            /// IntPtr overloads of ATBL_DNLOAD and ATBL_VERIFY can take Data directly.
            /// </summary>
            public IntPtr Data;
        };

        [DllImport("Files.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern UInt32 FILES_ImageFromFile
                                            (string pPathFile,
                                            out IntPtr pImage,
                                            byte nAlternate);

        [DllImport("Files.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern UInt32 FILES_ImageToFile
                                            (string pPathFile,
                                            IntPtr Image);

        [DllImport("Files.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern UInt32 FILES_CreateImage(out IntPtr pHandle, byte nAlternate);

        [DllImport("Files.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern UInt32 FILES_CreateImageFromMapping(out IntPtr pHandle, IntPtr pMapping, Int32 ExtFlashSize);

        [DllImport("Files.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern UInt32 FILES_FilterImageForOperation(IntPtr Handle, IntPtr pMapping, UInt32 Operation, Int32 bTruncateLeadFFForUpgrade);

        [DllImport("Files.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern UInt32 FILES_DestroyImageElement(IntPtr Handle, UInt32 dwRank);

        /// <summary>
        /// The handle is taken by ref, which lets the native side update the caller's variable.
        /// </summary>
        [DllImport("Files.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern UInt32 FILES_DestroyImage(ref IntPtr pHandle);

        [DllImport("Files.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern UInt32 FILES_SetImageName(IntPtr Handle, string Name);

        [DllImport("Files.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 FILES_GetImageNbElement(IntPtr Handle, out UInt32 pNbElements);

        /// <summary>
        /// Element is passed by value, so the struct is copied in; dwRank selects the position and
        /// bInsert is an int flag.
        /// </summary>
        [DllImport("Files.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 FILES_SetImageElement(IntPtr Handle,
                                                    UInt32 dwRank,
                                                    System.Int32 bInsert,
                                                    IMAGEELEMENT Element);

        [DllImport("Files.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 FILES_GetImageElement(IntPtr Handle,
                                                    UInt32 dwRank,
                                                    out IMAGEELEMENT pElement);

        /// <summary>
        /// MapName is a StringBuilder, so it must be created with enough capacity for the native
        /// side to write into. pMapping is a raw pointer to caller-supplied memory, and the
        /// remaining results come back through out parameters.
        /// </summary>
        [DllImport("Files.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern UInt32 FILES_GetMemoryMapping(string pPathFile, out Int16 Size, System.Text.StringBuilder MapName, out Int16 PacketSize, IntPtr pMapping, out byte PagesPerSector);

        /// <summary>
        /// The error codes share the 0x1234 prefix, with 0x12346xxx for FILES_ and 0x12345xxx for
        /// STPRT_. Both no-error values equal 0x12340000.
        /// </summary>
        public const UInt32 FILES_ERROR_OFFSET = 0x12346000;
        public const UInt32 FILES_NOERROR = 0x12340000;
        public const UInt32 FILES_BADSUFFIX = 0x12346002;
        public const UInt32 FILES_UNABLETOOPENFILE = 0x12346003;
        public const UInt32 FILES_UNABLETOOPENTEMPFILE = 0x12346004;
        public const UInt32 FILES_BADFORMAT = 0x12346005;
        public const UInt32 FILES_BADADDRESSRANGE = 0x12346006;
        public const UInt32 FILES_BADPARAMETER = 0x12346008;
        public const UInt32 FILES_UNEXPECTEDERROR = 0x1234600A;
        public const UInt32 FILES_FILEGENERALERROR = 0x1234600D;
        public const UInt32 FILES_NOTOPEN = 0x1234600E;
        public const UInt32 FILES_SETELEMENTFULL = 0x1234600F;
        public const UInt32 STPRT_ERROR_OFFSET = 0x12345000;
        public const UInt32 STPRT_NOERROR = 0x12340000;
        public const UInt32 STPRT_UNABLETOLAUNCHTHREAD = 0x12345001;
        public const UInt32 STPRT_ALREADYRUNNING = 0x12345007;
        public const UInt32 STPRT_BADPARAMETER = 0x12345008;
        public const UInt32 STPRT_BADFIRMWARESTATEMACHINE = 0x12345009;
        public const UInt32 STPRT_UNEXPECTEDERROR = 0x1234500A;
        public const UInt32 STPRT_ERROR = 0x1234500B;
        public const UInt32 STPRT_RETRYERROR = 0x1234500C;
        public const UInt32 STPRT_UNSUPPORTEDFEATURE = 0x1234500D;
        /// <summary>
        /// These are values for the Operation argument of FILES_FilterImageForOperation, ranging
        /// from 0 (DETACH) to 4 (DNLOAD).
        /// </summary>
        public const UInt32 OPERATION_DETACH = 0x0000;
        public const UInt32 OPERATION_RETURN = 0x0001;
        public const UInt32 OPERATION_UPLOAD = 0x0002;
        public const UInt32 OPERATION_ERASE = 0x0003;
        public const UInt32 OPERATION_DNLOAD = 0x0004;
        public const int MAX_PATH = 260;
    }
}
