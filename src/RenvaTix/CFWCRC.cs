/*
 * Checks that the firmware in device flash matches one or more image files. It computes a CRC-32
 * over the file data, padded with a fill byte to whole pages, and compares it with the CRC the
 * device reports for the same address and sector count. InitAction opens every file into
 * m_obProgramFile and builds a list of address offsets, so SetParameters must come first; the path
 * list, the start-address list and both built lists share the same file index. Action then walks
 * the files and, by device serial, either groups contiguous elements into runs (GetFWCRCCode) or
 * checks each element or element pair alone (GetFWCRCCode_413). Both update the progress counters
 * read by CalculatePercent, and the first mismatch or device error stops the whole operation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

namespace RenvaTix
{
    /// <summary>
    /// 校验代码CRC操作
    /// </summary>
    public class CFWCRC : COperation
    {
        //操作所需的参数集
        public class CParameters
        {
            /// <summary>
            /// One path per file; index i matches m_uiStartAddress[i] and the lists built in
            /// InitAction.
            /// </summary>
            public List<String> m_strDownPathFile;
            /// <summary>
            /// Requested load address per file; ConfirmAddressOffset reads one entry for each file
            /// and uses it only for BIN files.
            /// </summary>
            public List<uint> m_uiStartAddress;
            /// <summary>
            /// Written into each page buffer before the element's data is copied in, so the CRC
            /// covers this byte past the end of a short element.
            /// </summary>
            public byte m_fillData;

            /// <summary>
            /// Leaves the path list null; InitAction indexes it, so it must be assigned before the
            /// operation runs.
            /// </summary>
            public CParameters()
            {
                m_strDownPathFile = null;
            }

            public CParameters(List<String> strDownPathFile)
            {
                m_strDownPathFile = strDownPathFile;
            }
        }

        //操作参数
        private CParameters m_Parameters;
        //需要执行的元素个数
        private int m_iAllElementNum;
        //当前执行的元素个数
        private int m_iCurrentElementNum;
        //当前操作的数据区大小
        private uint m_iCurrentSzie;
        //处理文件集合
        private List<CProgramFile> m_obProgramFile = new List<CProgramFile>();
        //偏移地址值
        private List<uint> m_uiAddressOffset = new List<uint>();

        /// <summary>
        /// MSB-first CRC-32 table for the polynomial 0x04C11DB7.
        /// </summary>
        private static readonly uint[] crc32table = MakeCrc32Table();

        /// <summary>
        /// Builds the 256 entries by placing each index in the top byte and running eight MSB-first
        /// polynomial steps. For index 1, seven shifts bring the bit to bit 31 and the eighth XORs
        /// in the polynomial, giving table[1] = 0x04C11DB7.
        /// </summary>
        private static uint[] MakeCrc32Table()
        {
            uint[] table = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint c = i << 24;
                for (int k = 0; k < 8; k++)
                {
                    c = ((c & 0x80000000) != 0) ? ((c << 1) ^ 0x04C11DB7) : (c << 1);
                }
                table[i] = c;
            }
            return table;
        }

        public CFWCRC(CBootLoader obBootLoader)
            : base(obBootLoader)
        {
            m_EmType = Type.FWCRC;
            m_strName = CInfoStringName.GetInfoString("Info_Operation_FWCRC");
        }

        /// <summary>
        /// The first path must contain a directory separator: with none, LastIndexOf gives -1 and
        /// Substring throws.
        /// </summary>
        protected override int InitAction()
        {
            // Takes the text after the last directory separator as the display name.
            string fileName = m_Parameters.m_strDownPathFile[0].Substring(m_Parameters.m_strDownPathFile[0].LastIndexOf(System.IO.Path.DirectorySeparatorChar)).Substring(1);
            m_strName = CInfoStringName.GetInfoString("Info_Operation_FWCRC") + "------" + "(" + fileName + ")";
            base.InitAction();
            int result = CResult.SUCCESS;
            // Files are opened first because ConfirmAddressOffset reads each opened file's type
            // and start address.
            result = OpenFile();
            if (result != CResult.SUCCESS)
            {
                return result;
            }
            //执行偏移
            result = ConfirmAddressOffset();

            return result;
        }

        protected override int Action()
        {
            int result = CResult.SUCCESS;
            // The serial text must parse as a decimal integer, or Int32.Parse throws; its value
            // picks the checking method below.
            int iSerial = Int32.Parse(m_obBootLoader.m_ObDevice.m_StrSerial);

            for (int i = 0; i < m_obProgramFile.Count; i++)
            {
                CProgramFile obProgramFile = m_obProgramFile[i];
                //多文件时，刷新进度条信息
                if (i != 0)
                {
                    // From the second file on, the progress display is re-initialised with that
                    // file's path, size and name; InitAction set the first file's values.
                    m_InitInfo.m_strFilePath = obProgramFile.m_StrPath;
                    m_InitInfo.m_uiFileSize = obProgramFile.m_UiFileSize;
                    string fileName = m_Parameters.m_strDownPathFile[i].Substring(m_Parameters.m_strDownPathFile[i].LastIndexOf(System.IO.Path.DirectorySeparatorChar)).Substring(1);
                    m_InitInfo.m_strName = CInfoStringName.GetInfoString("Info_Operation_FWCRC") + "------" + "(" + fileName + ")";
                    Callback(InfoType.INIT);
                }
                // Serials 1 and 2 use the run-based check with the CRC seeded 0xFFFFFFFF; 4, 5, 7,
                // 8 and any other serial use the per-element check with word-swapped bytes seeded
                // 0.
                switch (iSerial)
                {
                    case 1:
                     case 2:
                        result = GetFWCRCCode(obProgramFile, m_uiAddressOffset[i]);
                        break;
                    case 4:
                    case 5:
                    case 7:
                    case 8:
                        result = GetFWCRCCode_413(obProgramFile, m_uiAddressOffset[i]);
                        break;
                    default:
                        result = GetFWCRCCode_413(obProgramFile, m_uiAddressOffset[i]);
                        break;
                }

                if (result != CResult.SUCCESS)
                {
                    return result;
                }
                // Cancelling after a file returns SUCCESS without DONE, and later files are not
                // checked.
                if (IsCancel()) return result;
            }
            CallCommand(Command.DONE);
            return result;
        }

        public override void SetParameters(object obj)
        {
            m_Parameters = obj as CParameters;
        }

        //打开文件操作
        private int OpenFile()
        {
            int result = CResult.SUCCESS;
            // Clearing first keeps a repeated InitAction from holding files from an earlier run.
            m_obProgramFile.Clear();

            for (int i = 0; i < m_Parameters.m_strDownPathFile.Count; i++)
            {
                CProgramFile ProgramFile = new CProgramFile();
                if (ProgramFile == null)
                {
                    return CResult.UNKNOWN_ERROR;
                }
                ProgramFile.SetOptimizeForOpen(false);
                result = ProgramFile.Open(m_Parameters.m_strDownPathFile[i], m_obBootLoader.m_ObDevice);
                if (result != CResult.SUCCESS)
                {
                    return result;
                }
                // A file that opens but holds no data elements fails the whole operation with
                // FILES_EMPTY instead of being skipped.
                if (ProgramFile.GetElementCount() == 0)
                {
                    return CResult.FILES_EMPTY;
                }
                m_obProgramFile.Add(ProgramFile);
            }

            // With an empty path list nothing is added and SUCCESS is returned here;
            // ConfirmAddressOffset then reports UNKNOWN_ERROR.
            if (m_obProgramFile.Count > 0)
            {
                m_InitInfo.m_strFilePath = m_obProgramFile[0].m_StrPath;
                m_InitInfo.m_uiFileSize = m_obProgramFile[0].m_UiFileSize;
            }
            return result;
        }

        /// <summary>
        /// Feeds bytes to the table-driven CRC reversed within each 4-byte group, so 11 22 33 44 is
        /// processed as 44 33 22 11, starting from 0 with no final XOR. reallength must be a
        /// multiple of 4 and no larger than the array, because a group's last byte is read at its
        /// first position; callers pass 0x400, 0x800 or 0x1000.
        /// </summary>
        private uint GetLoadFileCRCCode_413(Byte[] pFileAllData, int reallength)
        {
            uint nTmpCrcCode = 0;
            for (int i = 0; i < reallength; i++)
            {
                Byte t;
                if( i % 4 == 0)
                {
                    t = pFileAllData[i + 3];
                }
                else if (i %4==1)
                {
                    t = pFileAllData[i + 1];
                }
                else if (i %4 == 2)
                {
                    t = pFileAllData[i - 1];
                }
                else
                {
                    t = pFileAllData[i - 3];
                }
                // MSB-first table step: the top byte of the running value XORed with the next byte
                // picks the entry, which is XORed into the value shifted left by 8.
                nTmpCrcCode = (nTmpCrcCode << 8) ^ crc32table[((nTmpCrcCode >> 24) ^ t) & 0xFF];
            }
            return nTmpCrcCode;
        }

        /// <summary>
        /// Same table step over bytes in their natural order, seeded with 0xFFFFFFFF and returned
        /// without inversion.
        /// </summary>
        private uint GetLoadFileCRCCode(Byte[] pFileAllData, int reallength)
        {
            int i;
            uint nTmpCrcCode = 0xFFFFFFFF;

            for (i = 0; i < reallength; i++)
            {
                nTmpCrcCode = (nTmpCrcCode << 8) ^ crc32table[((nTmpCrcCode >> 24) ^ pFileAllData[i]) & 0xFF];
            }
            return nTmpCrcCode;
        }

        /// <summary>
        /// 获取写入代码的CRC校验
        /// </summary>
        /// <param name="tmpProgramFile">程序文件</param>
        /// <param name="uiAddressOffset">地址偏移</param>
        /// <returns>错误码</returns>
        private int GetFWCRCCode_413(CProgramFile tmpProgramFile, uint uiAddressOffset)
        {
            // Each element is checked alone, except on a small-flash device at or above
            // 0x08400000, where elements of up to 1 KB are paired into one 2 KB request. A package
            // is the element's data copied over a fill-byte buffer of the page size, and its CRC
            // is compared with the device's CRC for the same address and sector count.
            int result = CResult.SUCCESS;
            int iSumNumber = tmpProgramFile.GetElementCount();
            if (iSumNumber <= 0)
            {
                return CResult.FILES_EMPTY;
            }
            // Progress restarts at zero for each file, measured against this file's element count.
            m_iAllElementNum = iSumNumber;
            m_iCurrentElementNum = 0;
            m_iCurrentSzie = 0;
            byte[] array1k = new byte[0x400];
            byte[] array2k = new byte[0x800];
            byte[] array4k = new byte[0x1000];
            List<byte> LoadData = new List<byte>();


            uint ulAddressPage = 0;///< 地址页
            CFiles.CImageElement ImageElement;///< 镜像文件的数据元素
            int iSector = 0;///<扇区个数
            int iTmpElement = 0;///<数据元素个数
            uint CheckSum = 0;
            int DownLoadFileSize = 0;///<已下载的文件大小
            tmpProgramFile.GetStartAddress(out ulAddressPage);
            tmpProgramFile.ResetElement();
            for (int i = 0; i < iSumNumber; i++)
            {
                // All three buffers are refilled every element, so a short element leaves fill
                // bytes in the rest of its page and no bytes of the previous element.
                for (int j = 0; j < 0x1000; j++)
                {
                    if (j < 0x400)
                    {
                        array1k[j] = m_Parameters.m_fillData;
                    }
                    if (j < 0x800)
                    {
                        array2k[j] = m_Parameters.m_fillData;
                    }
                    array4k[j] = m_Parameters.m_fillData;
                }
                ImageElement = tmpProgramFile.GetElement();
                // The device CRC is read from the first element of the data checked, so a pair of
                // 1 KB elements is read from the address of the first one.
                if (LoadData.Count == 0)
                {
                    ulAddressPage = ImageElement.scElement.dwAddress;
                }
                // At most 0x1000 bytes of an element are used, so a 0x1800-byte element counts as
                // 0x1000.
                int isingleCount = 0;
                if (ImageElement.scElement.dwDataLength > 0x1000)
                {
                    isingleCount = 0x1000;
                }
                else
                {
                    isingleCount = (int)ImageElement.scElement.dwDataLength;
                }
                // Running byte total, reported as the progress size when a package matches; the
                // first of a pair adds its bytes before the pair is checked.
                DownLoadFileSize += isingleCount;
                int ipackageSize = 0;
                // Below 0x08400000 a small-flash device (m_IFlashSize under 0x100) uses 1 KB pages
                // and any other uses 2 KB pages. An element over 0x800 on a larger device takes the
                // 4 KB branch at the end.
                if (ImageElement.scElement.dwAddress + uiAddressOffset < 0x08400000 &&
                    (m_obBootLoader.m_ObDevice.m_IFlashSize < 0x100 || isingleCount <= 0x800))
                {
                    if (m_obBootLoader.m_ObDevice.m_IFlashSize < 0x100)
                    {
                        Marshal.Copy(ImageElement.scElement.Data, array1k, 0, isingleCount);
                        // Low address on a small-flash device: one 1 KB page, one sector.
                        iSector = 1;
                        iTmpElement = 0x01;
                        ipackageSize = 0x400;
                        LoadData.AddRange(array1k);
                    }
                    else if (isingleCount <= 0x800)
                    {
                        // Low address on a larger device with at most 0x800 bytes: one 2 KB page,
                        // one sector.
                        Marshal.Copy(ImageElement.scElement.Data, array2k, 0, isingleCount);
                        iSector = 1;
                        iTmpElement = 0x01;
                        ipackageSize = 0x800;
                        LoadData.AddRange(array2k);
                    }
                }
                else if (m_obBootLoader.m_ObDevice.m_IFlashSize < 0x100 && isingleCount <= 0x400)
                {//GD32F155的flash为64K
                    // Pairing branch: the element fills a 1 KB half, and the 0x800-byte package is
                    // sent as one sector.
                    Marshal.Copy(ImageElement.scElement.Data, array1k, 0, isingleCount);
                    LoadData.AddRange(array1k);
                    // Accumulates, so a matched pair advances progress by two elements.
                    iTmpElement += 0x01;
                    // After the first of a pair LoadData holds 0x400 bytes, so the loop fetches
                    // the second and ulAddressPage stays at the first. When the first is also the
                    // last element, a fill-byte page stands in for the second.
                    if ((LoadData.Count() / 0x400) == 1)
                    {
                        if (i != iSumNumber - 1)
                        {
                            continue;
                        }
                        for (int j = 0; j < 0x400; j++)
                        {
                            array1k[j] = m_Parameters.m_fillData;
                        }
                        LoadData.AddRange(array1k);
                    }
                    iSector = 1;
                    ipackageSize = 0x800;
                }
                else if (isingleCount <= 0x800)
                {
                    // Any other element up to 0x800 bytes is one 2 KB page and one sector.
                    Marshal.Copy(ImageElement.scElement.Data, array2k, 0, isingleCount);
                    iSector = 1;
                    iTmpElement = 0x01;
                    ipackageSize = 0x800;
                    LoadData.AddRange(array2k);
                }
                else
                {
                    // Larger elements, up to the 0x1000 cap, use a 4 KB package counted as two
                    // sectors.
                    Marshal.Copy(ImageElement.scElement.Data, array4k, 0, isingleCount);
                    iSector = 2;
                    iTmpElement = 0x01;
                    ipackageSize = 0x1000;
                    LoadData.AddRange(array4k);
                }

                // ipackageSize limits the CRC to one package; for a pair it is 0x800, which covers
                // both 1 KB halves.
                Byte[] pLoadFileData = LoadData.ToArray();
                //计算从ImageElement.scElement.dwAddress开始的一段数据的校验值
                CheckSum = GetLoadFileCRCCode_413(pLoadFileData, ipackageSize);
                // Cleared before the request, so the next element starts a new package and sets
                // ulAddressPage again.
                LoadData.Clear();
                Byte[] pReadData = new byte[4];
                // The device is asked for the CRC from the package's first address plus the file
                // offset, over iSector sectors.
                result = ATBLLIB.ATBL_GetFirmwareCRC(m_obBootLoader.m_hHandle,
                  ulAddressPage + uiAddressOffset, (ushort)iSector, pReadData);
                if (result != CResult.SUCCESS)
                {
                    return CResult.Convert(result);
                }
                // Reply bytes are read big-endian, so 12 34 56 78 gives 0x12345678. The value is
                // compared with the CRC as a signed int, so a CRC with bit 31 set still matches.
                if ((pReadData[0] << 24) + (pReadData[1] << 16) + (pReadData[2] << 8) + (pReadData[3]) == (int)CheckSum)
                {
                    m_iCurrentSzie = (uint)DownLoadFileSize;
                    m_iCurrentElementNum += iTmpElement;
                    CalculatePercent();
                    Callback(InfoType.ACTION);
                }
                else
                {
                    // The first mismatch ends this file's check and, through Action, the whole
                    // operation.
                    return CResult.FWCRC_CHECK_FAILED;
                }
                iTmpElement = 0;

                // Cancel is checked after each package; returning SUCCESS here leaves later
                // elements unchecked.
                if (IsCancel()) return result;
            }
            return result;
        }

        /// <summary>
        /// 判断并获取写入代码的CRC校验
        /// </summary>
        /// <param name="tmpProgramFile">程序文件</param>
        /// <param name="uiAddressOffset">地址偏移</param>
        /// <returns>错误码</returns>
        private int GetFWCRCCode(CProgramFile tmpProgramFile, uint uiAddressOffset)
        {
            // Groups elements whose addresses follow each other into a run that starts at
            // ulAddressPageLast; ulAddressPage holds the address the next contiguous element must
            // have. When an element breaks the run, or the last one arrives, the run is checked in
            // one request and a new run starts at that element. Example (HEX, large flash, offset
            // 0): two 0x800-byte elements at 0x08000000 and 0x08000800, then a 0x400-byte one at
            // 0x08010000. The first two are checked as 2 sectors over 0x1000 bytes, and the last
            // alone as 1 sector over a fill-padded 0x800 page.
            int result = CResult.SUCCESS;
            int iSumNumber = tmpProgramFile.GetElementCount();
            if (iSumNumber <= 0)
            {
                return CResult.FILES_EMPTY;
            }
            // Progress restarts at zero for each file.
            m_iAllElementNum = iSumNumber;
            m_iCurrentElementNum = 0;
            m_iCurrentSzie = 0;

            byte[] array1k = new byte[0x400];
            byte[] array2k = new byte[0x800];
            byte[] array4k = new byte[0x1000];

            List<byte> LoadData = new List<byte>();


            uint ulAddressPage = 0;///< 地址页
            uint ulAddressPageLast = 0;///< 最后一个配置的地址
            CFiles.CImageElement ImageElement;///< 镜像文件的数据元素
            int iSector = 0;///<扇区个数
            int iTmpElement = 0;///<数据元素个数
            uint CheckSum = 0;
            int DownLoadFileSize = 0;///<已下载的文件大小
            //先按照数据元素对齐方式处理，如果之后的数据元素不能更新此数据页，则更新此数据页
            tmpProgramFile.GetStartAddress(out ulAddressPage);
            // Both addresses start at the file's start address, so a first element lying there
            // joins the run without a check.
            ulAddressPageLast = ulAddressPage;
            tmpProgramFile.ResetElement();
            for (int i = 0; i < iSumNumber; i++)
            {
                for (int j = 0; j < 0x1000; j++)
                {
                    if (j < 0x400)
                    {
                        array1k[j] = m_Parameters.m_fillData;
                    }
                    if (j < 0x800)
                    {
                        array2k[j] = m_Parameters.m_fillData;
                    }
                    array4k[j] = m_Parameters.m_fillData;
                }
                ImageElement = tmpProgramFile.GetElement();
                int isingleCount = 0;
                if (ImageElement.scElement.dwDataLength > 0x1000)
                {
                    isingleCount = 0x1000;
                }
                else
                {
                    isingleCount = (int)ImageElement.scElement.dwDataLength;
                }

                DownLoadFileSize += isingleCount;
                // BIN: a non-contiguous or last element closes the run, and the last element is
                // always appended to the run before the check.
                if (tmpProgramFile.m_Type == CFiles.Type.BIN)
                {
                    if (ulAddressPage != ImageElement.scElement.dwAddress || i == iSumNumber - 1)
                    {
                        if (i == iSumNumber - 1)
                        {
                            if (m_obBootLoader.m_ObDevice.m_IFlashSize < 0x100)
                            {//GD32F155的flash为64K
                                iSector += 1;
                                iTmpElement += 1;
                                Marshal.Copy(ImageElement.scElement.Data, array1k, 0, isingleCount);
                                LoadData.AddRange(array1k);
                            }
                            else if (isingleCount <= 0x800)
                            {
                                iSector += 1;
                                iTmpElement += 1;
                                Marshal.Copy(ImageElement.scElement.Data, array2k, 0, isingleCount);
                                LoadData.AddRange(array2k);
                            }
                            else
                            {
                                iSector += 2;
                                iTmpElement += 1;
                                Marshal.Copy(ImageElement.scElement.Data, array4k, 0, isingleCount);
                                LoadData.AddRange(array4k);
                            }
                        }

                        int iReadSectors = iSector;
                        // On a small-flash device with a run at or above 0x08400000, iSector
                        // counts 1 KB pages but the request counts pairs of them. For example, 3
                        // pages are requested as 2, and a fill-byte page is added so the CRC
                        // covers 4 KB.
                        if (m_obBootLoader.m_ObDevice.m_IFlashSize < 0x100 && (ulAddressPageLast + uiAddressOffset) >= 0x08400000)
                        {
                            //只支持1k的整数读出
                            if (iSector % 2 == 0)
                            {
                                iReadSectors = iSector / 2;
                            }
                            else
                            {
                                iReadSectors = iSector / 2 + 1;
                                for (int j = 0; j < 0x400; j++)
                                {
                                    array1k[j] = m_Parameters.m_fillData;
                                }
                                LoadData.AddRange(array1k);
                            }
                        }
                        // The CRC covers everything gathered for the run, so its length follows
                        // the pages added and not a fixed package size.
                        Byte[] pLoadFileData = LoadData.ToArray();
                        //计算从ImageElement.scElement.dwAddress开始的一段数据的校验值
                        CheckSum = GetLoadFileCRCCode(pLoadFileData,pLoadFileData.Length);
                        // The timeout is raised to 100000 for the CRC request, and the configured
                        // value is restored on both the failing and the succeeding path.
                        result = ATBLLIB.SetTimeOut(m_obBootLoader.m_hHandle, 100000);
                        Byte[] pReadData = new byte[4];
                        int iOldTimeOut = CConfig.GetTimeOut();
                        //最后发送的一部分数据可能不足0x1000时
                        //在读取过程中总是发送 ERROR_USB_GET_DATA_FAIL = 65,
                        //也可能是执行操作前的这段延时会引起的
                        System.Threading.Thread.Sleep(50);
                        // Requested from the run's first address plus the offset, not from the
                        // current element's address.
                        result = ATBLLIB.ATBL_GetFirmwareCRC(m_obBootLoader.m_hHandle,
                            ulAddressPageLast + uiAddressOffset, (ushort)iReadSectors, pReadData);
                        if (result != CResult.SUCCESS)
                        {
                            ATBLLIB.SetTimeOut(m_obBootLoader.m_hHandle, (uint)iOldTimeOut * 1000);
                            return CResult.Convert(result);
                        }
                        result = ATBLLIB.SetTimeOut(m_obBootLoader.m_hHandle, (uint)iOldTimeOut * 1000);
                        // Same big-endian, signed comparison as the per-element check.
                        if ((pReadData[0]<<24) + (pReadData[1] << 16) + (pReadData[2] << 8) + (pReadData[3] ) == (int)CheckSum)
                         {
                            m_iCurrentSzie = (uint)DownLoadFileSize;
                            m_iCurrentElementNum += iTmpElement;
                            CalculatePercent();
                            Callback(InfoType.ACTION);
                        }
                        else
                        {
                            return CResult.FWCRC_CHECK_FAILED;
                        }
                        if (IsCancel()) return result;
                        // The run is reset and restarted at the current element, which the block
                        // below appends.
                        iSector = 0;
                        iTmpElement = 0;
                        CheckSum = 0;
                        LoadData.Clear();
                        ulAddressPage = ImageElement.scElement.dwAddress;
                        ulAddressPageLast = ImageElement.scElement.dwAddress;
                    }
                    // Appending advances the expected next address by the page size used: 0x400 on
                    // a small-flash device, 0x800 for elements up to 0x800 bytes, otherwise 0x1000
                    // counted as two sectors.
                    if (m_obBootLoader.m_ObDevice.m_IFlashSize < 0x100)
                    {
                        ulAddressPage += 0x400;
                        iSector += 1;
                        iTmpElement += 1;
                        Marshal.Copy(ImageElement.scElement.Data, array1k, 0, isingleCount);
                        LoadData.AddRange(array1k);
                    }
                    else if (isingleCount <= 0x800)
                    {
                        ulAddressPage += 0x800;
                        iSector += 1;
                        iTmpElement += 1;
                        Marshal.Copy(ImageElement.scElement.Data, array2k, 0, isingleCount);
                        LoadData.AddRange(array2k);
                    }
                    else
                    {
                        ulAddressPage += 0x1000;
                        iSector += 2;
                        iTmpElement += 1;
                        Marshal.Copy(ImageElement.scElement.Data, array4k, 0, isingleCount);
                        LoadData.AddRange(array4k);
                    }
                }
                else if (tmpProgramFile.m_Type == CFiles.Type.HEX)
                {
                CheckRun:
                    if (ulAddressPage != ImageElement.scElement.dwAddress || i == iSumNumber - 1)
                    {
                        // The last element joins the run only where the run reaches it; a detached
                        // one is checked on its own afterwards (below).
                        if (i == iSumNumber - 1 && ulAddressPage == ImageElement.scElement.dwAddress)
                        {
                            // For HEX, 1 KB pages apply on a small-flash device only below
                            // 0x08400000; above it pages are 2 KB or 4 KB, so no sector halving is
                            // done.
                            if (m_obBootLoader.m_ObDevice.m_IFlashSize < 0x100 && (ulAddressPageLast + uiAddressOffset) < 0x08400000)
                            {//GD32F155的flash为64K
                                iSector += 1;
                                iTmpElement += 1;
                                Marshal.Copy(ImageElement.scElement.Data, array1k, 0, isingleCount);
                                LoadData.AddRange(array1k);
                            }
                            else if (isingleCount <= 0x800)
                            {
                                iSector += 1;
                                iTmpElement += 1;
                                Marshal.Copy(ImageElement.scElement.Data, array2k, 0, isingleCount);
                                LoadData.AddRange(array2k);
                            }
                            else
                            {
                                iSector += 2;
                                iTmpElement += 1;
                                Marshal.Copy(ImageElement.scElement.Data, array4k, 0, isingleCount);
                                LoadData.AddRange(array4k);
                            }
                        }
                        int iReadSectors = iSector;
                        Byte[] pLoadFileData = LoadData.ToArray();
                        //计算从ImageElement.scElement.dwAddress开始的一段数据的校验值
                        CheckSum = GetLoadFileCRCCode(pLoadFileData,pLoadFileData.Length);
                        result = ATBLLIB.SetTimeOut(m_obBootLoader.m_hHandle, 100000);
                        Byte[] pReadData = new byte[4];
                        int iOldTimeOut = CConfig.GetTimeOut();
                        //最后发送的一部分数据可能不足0x1000时
                        //在读取过程中总是发送 ERROR_USB_GET_DATA_FAIL = 65,
                        //也可能是执行操作前的这段延时会引起的
                        System.Threading.Thread.Sleep(50);
                        result = ATBLLIB.ATBL_GetFirmwareCRC(m_obBootLoader.m_hHandle,
                            ulAddressPageLast + uiAddressOffset, (ushort)iReadSectors, pReadData);
                        if (result != CResult.SUCCESS)
                        {
                            ATBLLIB.SetTimeOut(m_obBootLoader.m_hHandle, (uint)iOldTimeOut * 1000);
                            return CResult.Convert(result);
                        }
                        result = ATBLLIB.SetTimeOut(m_obBootLoader.m_hHandle, (uint)iOldTimeOut * 1000);
                        if ((pReadData[0] << 24) + (pReadData[1] << 16) + (pReadData[2] << 8) + (pReadData[3]) == (int)CheckSum)
                        {
                            m_iCurrentSzie = (uint)DownLoadFileSize;
                            m_iCurrentElementNum += iTmpElement;
                            CalculatePercent();
                            Callback(InfoType.ACTION);
                        }
                        else
                        {
                            return CResult.FWCRC_CHECK_FAILED;
                        }
                        if (IsCancel()) return result;
                        iSector = 0;
                        iTmpElement = 0;
                        CheckSum = 0;
                        LoadData.Clear();
                        ulAddressPage = ImageElement.scElement.dwAddress;
                        ulAddressPageLast = ImageElement.scElement.dwAddress;
                    }
                    // Appends the element to the current run by the same page-size rule; for a
                    // detached last element this forms the run the jump below checks.
                    if (m_obBootLoader.m_ObDevice.m_IFlashSize < 0x100 && (ulAddressPageLast + uiAddressOffset) < 0x08400000)
                    {
                        ulAddressPage += 0x400;
                        iSector += 1;
                        iTmpElement += 1;
                        Marshal.Copy(ImageElement.scElement.Data, array1k, 0, isingleCount);
                        LoadData.AddRange(array1k);
                    }
                    else if (isingleCount <= 0x800)
                    {
                        ulAddressPage += 0x800;
                        iSector += 1;
                        iTmpElement += 1;
                        Marshal.Copy(ImageElement.scElement.Data, array2k, 0, isingleCount);
                        LoadData.AddRange(array2k);
                    }
                    else
                    {
                        ulAddressPage += 0x1000;
                        iSector += 2;
                        iTmpElement += 1;
                        Marshal.Copy(ImageElement.scElement.Data, array4k, 0, isingleCount);
                        LoadData.AddRange(array4k);
                    }
                    // A detached last element now forms a run of its own, which is checked before
                    // the loop ends.
                    if (i == iSumNumber - 1 && m_iCurrentElementNum < iSumNumber)
                    {
                        // On this second pass the address test holds and the inner append is
                        // skipped, so the run holds just this element. Once it is counted,
                        // m_iCurrentElementNum equals iSumNumber and the jump is not taken again.
                        goto CheckRun;
                    }
                }
            }
            return result;
        }

        ///<summary>
        ///计算当前操作进度
        ///</summary>
        protected override void CalculatePercent()
        {
            // With no elements the display shows 100 and the byte status is left unchanged.
            if (m_iAllElementNum == 0)
            {
                m_ActionInfo.m_iPercent = 100;
                return;
            }
            // Truncates, so 2 of 3 elements gives 66.
            m_ActionInfo.m_iPercent = (int)(100 * ((double)m_iCurrentElementNum * 1 / m_iAllElementNum));
            m_ActionInfo.m_uiFileStatus = m_iCurrentSzie;
        }

        ///判断并执行地址偏移
        private int ConfirmAddressOffset()
        {
            // Needs OpenFile to have filled the list; an empty list is an error.
            if (m_obProgramFile.Count == 0)
            {
                return CResult.UNKNOWN_ERROR;
            }
            int result = CResult.SUCCESS;
            m_uiAddressOffset.Clear();
            for (int i = 0; i < m_obProgramFile.Count; i++)
            {
                CProgramFile tmpProgramFile = m_obProgramFile[i];
                if (tmpProgramFile.m_Type == CFiles.Type.BIN)
                {
                    uint uiAddressStart = 0;
                    result = tmpProgramFile.GetStartAddress(out uiAddressStart);
                    if (result != CResult.SUCCESS)
                    {
                        return result;
                    }
                    // Unsigned subtraction wraps when the requested start lies below the file's
                    // start, and adding the offset later wraps back. Requested 0x08000000 for a
                    // file at 0x08004000 gives 0xFFFFC000, and 0x08004000 + 0xFFFFC000 is
                    // 0x08000000.
                    uint ulTmpOffset = m_Parameters.m_uiStartAddress[i] - uiAddressStart;
                    m_uiAddressOffset.Add(ulTmpOffset);

                }
                else
                {
                    // A file whose type is still the enum default is rejected; HEX and other types
                    // keep their own addresses with offset 0.
                    if (tmpProgramFile.m_Type == default(CFiles.Type))
                    {
                        return CResult.UNKNOWN_ERROR;
                    }
                    m_uiAddressOffset.Add(0);
                }
            }
            return result;
        }
    }
}
