/*
 * Runs a whole programming job for one or more files as a chain of sub-operations that share one
 * bootloader. CDownloadProject owns nine sub-operations and passes each of them the same info
 * delegate and the same cancel. InitAction runs the pre-write steps: read-out unprotect, library
 * disable, a protected-range check for serial values 4, 5, 7 and 8, bank-3 setup, erase and
 * library enable. Action writes each file in 1024-byte blocks and can verify it through
 * CVerifyProject. ActionDone then writes the serial number and option bytes, sets read-out
 * protection and ends with a jump or a reset. Any nonzero step result stops the chain, and most
 * steps also stop on a cancel.
 */
using System;
using System.Collections.Generic;

namespace RenvaTix
{
    public class CDownloadProject : COperation
    {
        /// <summary>
        /// Each sub-operation is created once in the constructor and reused on every run. The
        /// private wrappers below fill in its parameters and call Start, and the result of Start
        /// becomes the result of the step.
        /// </summary>
        private CErase m_obErase;
        private CVerifyProject m_obVerify;
        private CWriteSN m_obWriteSN;
        private CReadoutProtect m_obRDP;
        private CReadoutUnProtect m_obRDUP;
        private CWriteOptionBytes m_obWriteOptionBytes;
        private CEnBank3 m_obEnBank3;
        private CEnableSlib m_obEnableSlib;
        private CDisableSlib m_obDisableSlib;
        /// <summary>
        /// InitAction, Action and ActionDone all read this object. ActionDone also changes
        /// m_uiSNNumber in it, so the same object carries the serial number forward to the next
        /// run.
        /// </summary>
        public CParameters m_Parameters;
        /// <summary>
        /// Never used.
        /// </summary>
        private List<uint> m_uiAddressOffset = new List<uint>();

        /// <summary>
        /// InitAction and ActionDone clear this flag, and Action sets it only after the
        /// write-protection check passes, so the check runs once per run before any file is
        /// written.
        /// </summary>
        private bool m_hasGetWriteProtectStatus;
        /// <summary>
        /// These hold the total and written byte counts of the file being downloaded. Download
        /// resets both, and CalculatePercent(object) adds to the written count.
        /// </summary>
        private UInt32 m_TempDownlaodFileSize;
        private UInt32 m_TempDownlaodedFileSize;


        /// <summary>
        /// Every flag defaults to off. m_DownFileInfo starts null and must hold at least one file
        /// before Start, because InitAction, the sector scan and JumpToUserProgram read it with no
        /// check.
        /// </summary>
        public class CParameters
        {
            /// <summary>
            /// NONE skips erasing. NECESSARY erases only the pages the files touch, as listed by
            /// GetNecessarySectorIndex. GLOBAL passes null sector indexes to CErase.
            /// </summary>
            public enum EraseMode : int
            {
                NONE,
                NECESSARY,
                GLOBAL,
            }

            public List<SFileInfo> m_DownFileInfo;
            public List<uint> m_uiStartAddress;
            public EraseMode m_enEraseMode;
            public bool m_bOptimize;
            /// <summary>
            /// When set, ActionDone ends by jumping to the StartAddress of the first file.
            /// </summary>
            public bool m_bJump;
            public bool m_bVerify;
            /// <summary>
            /// When this is null, both option-byte steps in ActionDone are skipped, and so is the
            /// option-byte load before bank-3 setup.
            /// </summary>
            public byte[] m_OptionBytesArray;

            /// <summary>
            /// When set, ActionDone sends a copy of the option bytes with byte 0 set for the level,
            /// and then runs CReadoutProtect.
            /// </summary>
            public bool m_bRDP;
            /// <summary>
            /// Only 1 and 2 are accepted by CReadoutProtect; any other value makes that step fail
            /// with UNKNOWN_ERROR.
            /// </summary>
            public byte m_bRDPLevel;
            /// <summary>
            /// When set, CReadoutUnProtect runs first in InitAction, before every other step.
            /// </summary>
            public bool m_bRDUP;

            public bool m_bWriteSN;
            /// <summary>
            /// ActionDone writes m_uiSNNumber at m_uiSNAddress only when m_bWriteSN is set. It then
            /// adds m_uiSNStep to the number unless the write failed or was cancelled.
            /// </summary>
            public uint m_uiSNAddress;
            public uint m_uiSNNumber;
            public uint m_uiSNStep;

            /// <summary>
            /// These settings are copied into CEnBank3 by EnBank3. A nonzero m_uiFlashDA together
            /// with an option-byte array also makes InitAction load those bytes through
            /// LoadOptionByteToDeviceExceptRDP before bank-3 setup.
            /// </summary>
            public bool m_bEnBank3;
            public bool m_bRemapFlag;
            public bool m_bNeedRemap;
            public byte m_bFlashType;
            public uint m_uiFlashSize;
            public uint m_uiFlashDA;
            /// <summary>
            /// The disable settings are used in InitAction before the erase, and the enable
            /// settings after it. An enabled library also makes ActionDone reset the MCU when no
            /// jump is requested.
            /// </summary>
            public bool m_bEnableSlib;
            public uint m_uiEnablePassword;
            public UInt16 m_usStartPage;
            public UInt16 m_usStartDataPage;
            public UInt16 m_usEndPage;
            public bool m_bDisableSlib;
            public uint m_uiDisablePassword;

            public CParameters()
            {
                m_DownFileInfo = null;
                m_enEraseMode = EraseMode.NECESSARY;
                m_bOptimize = false;
                m_bJump = false;
                m_bVerify = false;
                m_OptionBytesArray = null;

                m_bWriteSN = false;
                m_uiSNAddress = 0;
                m_uiSNNumber = 0;
                m_uiSNStep = 0;

                m_bRDUP = false;
                m_bRDP = false;
                m_bRDPLevel = 1;

                m_bEnBank3 = false;
                m_bRemapFlag = false;
                m_bNeedRemap = false;
                m_bFlashType = 0x90;
                m_uiFlashSize = 0;
                m_uiFlashDA = 0;

                m_bEnableSlib = false;
                m_uiEnablePassword = 0;
                m_usStartPage = 0;
                m_usStartDataPage = 0;
                m_usEndPage = 0;

                m_bDisableSlib = false;
                m_uiDisablePassword = 0;
            }
        };

        public CDownloadProject(CBootLoader obBootLoader) : base(obBootLoader)
        {
            m_EmType = Type.DOWNLOAD;
            m_strName = CInfoStringName.GetInfoString("Info_Operation_Download");

            m_obErase = new CErase(obBootLoader);
            m_obErase.SetSubOperation(true);

            m_obVerify = new CVerifyProject(obBootLoader);
            m_obVerify.SetSubOperation(true);

            m_obWriteSN = new CWriteSN(obBootLoader);
            m_obWriteSN.SetSubOperation(true);

            m_obRDP = new CReadoutProtect(obBootLoader);
            m_obRDP.SetSubOperation(true);

            m_obRDUP = new CReadoutUnProtect(obBootLoader);
            m_obRDUP.SetSubOperation(true);

            m_obWriteOptionBytes = new CWriteOptionBytes(obBootLoader);
            m_obWriteOptionBytes.SetSubOperation(true);

            m_obEnBank3 = new CEnBank3(obBootLoader);
            m_obEnBank3.SetSubOperation(true);

            m_obEnableSlib = new CEnableSlib(obBootLoader);
            m_obEnableSlib.SetSubOperation(true);

            m_obDisableSlib = new CDisableSlib(obBootLoader);
            m_obDisableSlib.SetSubOperation(true);
        }

        /// <summary>
        /// Forwards the delegate to every sub-operation, so their progress and results go to the
        /// same receiver as those of this operation.
        /// </summary>
        public override void SetOperationInfoDelegate(delegateOperationInfo Info)
        {
            base.SetOperationInfoDelegate(Info);
            if (m_obRDUP != null)
            {
                m_obRDUP.SetOperationInfoDelegate(Info);
            }
            if (m_obErase != null)
            {
                m_obErase.SetOperationInfoDelegate(Info);
            }
            if (m_obVerify != null)
            {
                m_obVerify.SetOperationInfoDelegate(Info);
            }
            if (m_obWriteSN != null)
            {
                m_obWriteSN.SetOperationInfoDelegate(Info);
            }
            if (m_obWriteOptionBytes != null)
            {
                m_obWriteOptionBytes.SetOperationInfoDelegate(Info);
            }
            if (m_obRDP != null)
            {
                m_obRDP.SetOperationInfoDelegate(Info);
            }
            if (m_obEnBank3 != null)
            {
                m_obEnBank3.SetOperationInfoDelegate(Info);
            }
            if (m_obEnableSlib != null)
            {
                m_obEnableSlib.SetOperationInfoDelegate(Info);
            }
            if (m_obDisableSlib != null)
            {
                m_obDisableSlib.SetOperationInfoDelegate(Info);
            }
        }

        /// <summary>
        /// Passes the cancel to every sub-operation as well as to this one. The chain checks
        /// IsCancel between steps.
        /// </summary>
        public override void Cancel()
        {
            base.Cancel();
            if (m_obRDUP != null)
            {
                m_obRDUP.Cancel();
            }
            if (m_obErase != null)
            {
                m_obErase.Cancel();
            }
            if (m_obVerify != null)
            {
                m_obVerify.Cancel();
            }
            if (m_obWriteSN != null)
            {
                m_obWriteSN.Cancel();
            }
            if (m_obWriteOptionBytes != null)
            {
                m_obWriteOptionBytes.Cancel();
            }
            if (m_obRDP != null)
            {
                m_obRDP.Cancel();
            }
            if (m_obEnBank3 != null)
            {
                m_obEnBank3.Cancel();
            }
            if (m_obEnableSlib != null)
            {
                m_obEnableSlib.Cancel();
            }
            if (m_obDisableSlib != null)
            {
                m_obDisableSlib.Cancel();
            }
        }

        /// <summary>
        /// Returns SLIB_DOWNLOADFILE_IN_SLIBPAGE_ERROR if any page the files would write lies inside the active protected
        /// library range, 0 if the library is off or no page overlaps.
        /// </summary>
        private int DownloadFileInSlibCheck()
        {
            int iRet = 0;
            UInt32 uiSlibStatus = 0;
            UInt32 uiSlibRange = 0;
            UInt32 uiMessageMask = 0;

            iRet = ATBLLIB.ATBL_GetSlibStatus(m_obBootLoader.m_hHandle, out uiSlibStatus, out uiSlibRange, out uiMessageMask);
            if (iRet != 0)
            {
                return iRet;
            }
            // Only bit 3 of the status decides whether the range is checked. Example: status 0x0C
            // gives (0x0C >> 3) & 1 = 1, so the range is checked.
            uiSlibStatus = (uiSlibStatus >> 3) & 0x01;
            if (uiSlibStatus == 0)
            {
                return 0;
            }

            // The start page is held in bits 0-10 and the end page in bits 22-31. Example:
            // 0x0500000A gives start 10 and end 20.
            uint uiStartPageNum = uiSlibRange & 0x7ff;
            uint uiEndPageNum = (uiSlibRange >> 22) & 0x03ff;

            int[] aCodeSectorIndexs = GetNecessarySectorIndex();
            if (aCodeSectorIndexs == null)
            {
                return CResult.UNKNOWN_ERROR;
            }

            for (int i = 0; i < aCodeSectorIndexs.Length; i++)
            {
                // Both ends are inclusive. With range 10..20, a file that touches pages 9 and 10
                // fails.
                if (aCodeSectorIndexs[i] >= uiStartPageNum && aCodeSectorIndexs[i] <= uiEndPageNum)
                {
                    return CResult.SLIB_DOWNLOADFILE_IN_SLIBPAGE_ERROR;
                }
            }
            return 0;
        }

        protected override int InitAction()
        {
            // The first file names the operation at the start; Action renames it for each later
            // file.
            string fileName = m_Parameters.m_DownFileInfo[0].FileName;
            m_strName = CInfoStringName.GetInfoString("Info_Operation_Download") + "------(" + fileName + ")";

            base.InitAction();
            int iRet = 0;

            m_InitInfo.m_strFilePath = m_Parameters.m_DownFileInfo[0].FilePath;
            m_InitInfo.m_uiFileSize = (uint)m_Parameters.m_DownFileInfo[0].FileSize;

            //RDUP
            if (m_Parameters.m_bRDUP)
            {
                iRet = RDUP();
                if (iRet != 0)
                {
                    return iRet;
                }
                if (IsCancel())
                {
                    return iRet;
                }
            }

            //disable slib
            if (m_Parameters.m_bDisableSlib)
            {
                iRet = DisableSlib(m_Parameters.m_uiDisablePassword);
                if (iRet != 0)
                {
                    return iRet;
                }
                if (IsCancel())
                {
                    return iRet;
                }
            }

            // int.Parse throws if m_StrSerial is not a decimal number. Only the values 4, 5, 7 and
            // 8 lead to the protected-range check.
            switch (int.Parse(m_obBootLoader.m_ObDevice.m_StrSerial))
            {
                case 0x04:
                case 0x05:
                case 0x07:
                case 0x08:
                    iRet = DownloadFileInSlibCheck();
                    if (iRet != 0)
                    {
                        return iRet;
                    }

                    break;

                default:
                    break;
            }

            //enbank3
            if (m_Parameters.m_bEnBank3)
            {
                // A failure here goes through CResult.Convert, while the results of the
                // sub-operations are returned unchanged.
                if (m_Parameters.m_uiFlashDA > 0 && m_Parameters.m_OptionBytesArray != null)
                {
                    iRet = m_obBootLoader.LoadOptionByteToDeviceExceptRDP(m_Parameters.m_OptionBytesArray);
                    if (iRet != 0)
                    {
                        return CResult.Convert(iRet);
                    }
                }

                iRet = EnBank3();
                if (iRet != 0)
                {
                    return iRet;
                }
                if (IsCancel())
                {
                    return iRet;
                }
            }

            //erase
            iRet = Erase(m_Parameters.m_enEraseMode);
            if (iRet != 0)
            {
                return iRet;
            }

            //enable slib
            if (m_Parameters.m_bEnableSlib)
            {
                iRet = EnableSlib(m_Parameters.m_uiEnablePassword, m_Parameters.m_usStartPage, m_Parameters.m_usStartDataPage, m_Parameters.m_usEndPage);
                if (iRet != 0)
                {
                    return iRet;
                }
                if (IsCancel())
                {
                    return iRet;
                }
            }

            m_hasGetWriteProtectStatus = false;

            return iRet;
        }

        /// <summary>
        /// Writes every file in list order within a single call. A one-time write-protection check
        /// over all pages the files touch comes first. Then each file is downloaded and, if
        /// m_bVerify is set, verified. DONE is sent only after the last file.
        /// </summary>
        protected override int Action()
        {
            int iRet = 0;

            if (!m_hasGetWriteProtectStatus)
            {
                if (m_obBootLoader != null)
                {
                    int[] aCodeSectorIndexs = GetNecessarySectorIndex();
                    if (aCodeSectorIndexs == null)
                    {
                        return CResult.UNKNOWN_ERROR;
                    }

                    // If any page of any file is protected, the whole job fails with
                    // SYS_WRITE_PROTECTION before anything is written.
                    bool hasWriteProtect = m_obBootLoader.HasBeenWriteProtect(aCodeSectorIndexs);
                    if (hasWriteProtect)
                    {
                        return CResult.SYS_WRITE_PROTECTION;
                    }
                }

                m_hasGetWriteProtectStatus = true;
            }

            // A failure or cancel in one file leaves every later file unwritten.
            for (int i = 0; i < m_Parameters.m_DownFileInfo.Count; i++)
            {
                SFileInfo programFile = m_Parameters.m_DownFileInfo[i];
                // The info for the first file was already reported by InitAction. Each later file
                // gets new init info and an INIT callback, so progress shows that file.
                if (i != 0)
                {
                    m_InitInfo.m_strFilePath = programFile.FilePath;
                    m_InitInfo.m_uiFileSize = (uint)programFile.FileSize;
                    string fileName = programFile.FileName;
                    m_InitInfo.m_strName = CInfoStringName.GetInfoString("Info_Operation_Download") + "------(" + fileName + ")";
                    Callback(InfoType.INIT);
                }

                //download
                iRet = Download(programFile);
                if (iRet != 0)
                {
                    return iRet;
                }

                if (IsCancel())
                {
                    return iRet;
                }

                //verify
                if (m_Parameters.m_bVerify)
                {
                    iRet = Verify(programFile);
                    if (iRet != 0)
                    {
                        return iRet;
                    }

                    if (IsCancel())
                    {
                        return iRet;
                    }
                }
            }

            CallCommand(Command.DONE);

            return iRet;
        }

        /// <summary>
        /// Runs the post-write steps in this order: serial number, option bytes, read-out
        /// protection, then a jump or an MCU reset.
        /// </summary>
        protected override int ActionDone()
        {
            int iRet = 0;
            m_hasGetWriteProtectStatus = false;

            // writesn
            if (m_Parameters.m_bWriteSN)
            {
                iRet = WriteSN(m_Parameters.m_uiSNAddress, m_Parameters.m_uiSNNumber, m_Parameters.m_uiSNStep);
                if (iRet != 0)
                {
                    return iRet;
                }

                if (IsCancel())
                {
                    return iRet;
                }
            }

            //sn automation plus
            m_Parameters.m_uiSNNumber += m_Parameters.m_uiSNStep;

            //applyoptionbyte
            if (m_Parameters.m_OptionBytesArray != null && m_Parameters.m_bRDP)
            {
                // A copy is sent so that m_OptionBytesArray stays unchanged across runs. Byte 0 of
                // the copy keeps the value 0xCC if it already has it; otherwise it becomes 0xCC
                // for level 2 and 0xFF for any other level.
                byte[] optionBytesArray = new byte[m_Parameters.m_OptionBytesArray.Length];
                Array.Copy(m_Parameters.m_OptionBytesArray, optionBytesArray, m_Parameters.m_OptionBytesArray.Length);

                if (optionBytesArray[0] != 0xCC)
                {
                    if (m_Parameters.m_bRDPLevel == 1)
                    {
                        optionBytesArray[0] = 0xFF;
                    }
                    else if (m_Parameters.m_bRDPLevel == 2)
                    {
                        optionBytesArray[0] = 0xCC;
                    }
                    else
                    {
                        optionBytesArray[0] = 0xFF;
                    }
                }

                iRet = ApplyOptionByte(optionBytesArray);
                if (iRet != 0)
                {
                    return iRet;
                }

                if (IsCancel())
                {
                    return iRet;
                }
            }
            else if (m_Parameters.m_OptionBytesArray != null)
            {
                iRet = ApplyOptionByte(m_Parameters.m_OptionBytesArray);
                if (iRet != 0)
                {
                    return iRet;
                }

                if (IsCancel())
                {
                    return iRet;
                }
            }

            // rdp
            if (m_Parameters.m_bRDP)
            {
                // When CReadoutProtect sends a protect command, it reopens the interface and
                // reconnects before it returns, so the jump or reset below goes to the reconnected
                // device.
                iRet = RDP();
                if (iRet != 0)
                {
                    return iRet;
                }

                if (IsCancel())
                {
                    return iRet;
                }
            }

            // jump 优先级高于enableslib
            if (m_Parameters.m_bJump)
            {
                // The target is the StartAddress of the first file, not the address of any part.
                iRet = JumpToUserProgram();
                return iRet;
            }
            else if (m_Parameters.m_bEnableSlib)
            {
                iRet = ResetMcu();
                return iRet;
            }

            return iRet;
        }

        public override void SetParameters(object obj)
        {
            m_Parameters = obj as CParameters;
        }

        /// <summary>
        /// obj must be a boxed int holding the byte count of the block just sent. Example: FileSize
        /// 3000 with one 3000-byte part gives blocks of 1024, 1024 and 952, which show 34, 68 and
        /// 100 percent.
        /// </summary>
        protected override void CalculatePercent(object obj)
        {
            int iBytes = (int)obj;
            m_TempDownlaodedFileSize += (uint)iBytes;
            m_ActionInfo.m_uiFileStatus = m_TempDownlaodedFileSize;
            m_ActionInfo.m_iPercent = (int)(100.0 * m_TempDownlaodedFileSize / m_TempDownlaodFileSize);
        }

        /// <summary>
        /// Sets the parameters of CErase for the mode and starts it. An undefined mode value starts
        /// CErase with whatever parameters it last had.
        /// </summary>
        private int Erase(CParameters.EraseMode enEraseMode)
        {
            if (m_obErase == null)
            {
                return CResult.UNKNOWN_ERROR;
            }

            int iRet = 0;
            switch (enEraseMode)
            {
                case CParameters.EraseMode.NONE:
                    return 0;
                case CParameters.EraseMode.NECESSARY:
                    iRet = SetEraseNecessary();
                    if (iRet != 0)
                    {
                        return iRet;
                    }
                    break;
                case CParameters.EraseMode.GLOBAL:
                    m_obErase.SetParameters(null);
                    break;
                default:
                    break;
            }

            iRet = m_obErase.Start();
            return iRet;
        }

        /// <summary>
        /// Addresses from 0x08000000 to 0x083FFFFF map to 1024-byte pages when flashSize is below
        /// 256, and to 2048-byte pages otherwise. Addresses from 0x08400000 up map to 0x8000 plus
        /// the 4096-byte page number. Lower addresses give -1. Example: 0x08000C00 with flashSize
        /// 128 gives 3, and 0x08402000 gives 0x8002.
        /// </summary>
        private int FlashGetSectorIndex(UInt32 addr, int flashSize)
        {
            const UInt32 dataFlashEnd = 0x083FFFFF;
            const UInt32 dataFlashStart = 0x08000000;
            const UInt32 otherFlashStart = 0x08400000;

            if (addr <= dataFlashEnd && addr >= dataFlashStart)
            {
                int addrOffset = (int)addr - 0x08000000;
                int index = 0;

                if (flashSize < 256)
                {
                    index = addrOffset / 1024;
                }
                else
                {
                    index = addrOffset / 2048;
                }

                return index;
            }
            else if (addr >= otherFlashStart)
            {
                int addr_offset = (int)addr - 0x08400000;
                return 0x8000 + addr_offset / 4096;
            }

            return -1;
        }

        /// <summary>
        /// Lists every page index that any part of any file touches, in file and part order, and
        /// keeps duplicates when parts share a page. Parts below 0x08400000 use the device page
        /// size counted from 0x08000000. Parts from there up to below 0x20000000 use 4096-byte
        /// pages numbered from 0x8000. Parts at higher addresses are left out. An empty file list
        /// gives an empty array.
        /// </summary>
        public int[] GetNecessarySectorIndex()
        {
            List<int> pageIndexList = new List<int>();

            int upgradePageSize = m_obBootLoader.m_ObDevice.m_IPageSize;

            for (int j = 0; j < m_Parameters.m_DownFileInfo.Count; j++)
            {
                SFileInfo programFile = m_Parameters.m_DownFileInfo[j];
                for (int i = 0; i < programFile.partInfo.Count; i++)
                {
                    UInt32 uiStartAddress = 0;

                    uiStartAddress = programFile.partInfo[i].PartStartAddress;

                    // code 区先用通用方法处理，一个sector一个index
                    if (uiStartAddress < 0x08400000)
                    {
                        int cnt = 0;
                        // The offset into the first page is added, so a part that crosses a page
                        // boundary counts both pages. Example with 2048-byte pages: start
                        // 0x08000700 (offset 1792) and size 512 give 2304 / 2048 = 1 remainder
                        // 256, so cnt is 2 and pages 0 and 1 are listed.
                        int start = (int)uiStartAddress % upgradePageSize;
                        if ((programFile.partInfo[i].PartSize + start) % upgradePageSize == 0)
                        {
                            cnt = (programFile.partInfo[i].PartSize + start) / upgradePageSize;
                        }
                        else
                        {
                            cnt = (((programFile.partInfo[i].PartSize + start) / upgradePageSize) + 1);
                        }

                        int addrSectorIndex = (int)(uiStartAddress - 0x08000000) / upgradePageSize;
                        for (int n = addrSectorIndex; n < (addrSectorIndex + cnt); n++)
                        {
                            pageIndexList.Add(n);
                        }
                    }
                    else if (uiStartAddress < 0x20000000)
                    {
                        int cnt = 0;
                        // The same rounding is done with 4096-byte pages. Example: start
                        // 0x08401800 and size 4096 give offset 2048, and 6144 / 4096 = 1 remainder
                        // 2048, so cnt is 2 and pages 0x8001 and 0x8002 are listed.
                        int start = (int)uiStartAddress % 4096;

                        if ((programFile.partInfo[i].PartSize + start) % 4096 == 0)
                        {
                            cnt = (programFile.partInfo[i].PartSize + start) / 4096;
                        }
                        else
                        {
                            cnt = (((programFile.partInfo[i].PartSize + start) / 4096) + 1);
                        }

                        int addrSectorIndex = (0x8000 + (int)((uiStartAddress - 0x08400000) / 4096));
                        for (int n = addrSectorIndex; n < (addrSectorIndex + cnt); n++)
                        {
                            pageIndexList.Add(n);
                        }
                    }
                }
            }

            return pageIndexList.ToArray();

        }

        private int SetEraseNecessary()
        {
            int[] codeSectorIndexs = GetNecessarySectorIndex();
            if (codeSectorIndexs == null)
            {
                return CResult.UNKNOWN_ERROR;
            }

            // CErase receives the full page list, duplicates included.
            m_obErase.SetParameters(codeSectorIndexs);

            return 0;
        }

        /// <summary>
        /// Writes each non-null part of one file in 1024-byte blocks at PartStartAddress plus the
        /// block offset, then writes the remainder block. Progress and an ACTION callback follow
        /// each block, and writing stops at the first error or on a cancel. Example: a 2500-byte
        /// part at 0x08001000 is sent as 1024 bytes at 0x08001000, 1024 bytes at 0x08001400 and 452
        /// bytes at 0x08001800.
        /// </summary>
        private int Download(SFileInfo tmpProgramFile)
        {
            int iRet = 0;

            // Progress restarts at 0 for each file and is measured against FileSize.
            m_TempDownlaodFileSize = (uint)tmpProgramFile.FileSize;
            m_TempDownlaodedFileSize = 0;

            // One buffer is reused for every block. For the remainder block only its first iMod
            // bytes are refilled, and iMod is passed as the length.
            byte[] data = new byte[1024];

            int iDataLength = 1024;

            for (int i = 0; i < tmpProgramFile.partInfo.Count; i++)
            {
                HEXFILEPARTINFO tmpinfo = tmpProgramFile.partInfo[i];
                if (tmpinfo != null)
                {
                    UInt32 uiStartAddress = 0;

                    // Part addresses are absolute: a bin file's data was placed at its
                    // StartAddress when the file was opened. The part address is used as is.
                    uiStartAddress = tmpinfo.PartStartAddress;

                    int iCount = tmpinfo.PartSize / iDataLength;
                    int iMod = tmpinfo.PartSize % iDataLength;
                    for (int j = 0; j < iCount; j++)
                    {
                        UInt32 uiAddress = uiStartAddress + ((UInt32)(j * iDataLength));
                        for (int m = 0; m < iDataLength; m++)
                        {
                            data[m] = tmpinfo.pData[j * iDataLength + m];
                        }

                        iRet = ATBLLIB.ATBL_DNLOAD(m_obBootLoader.m_hHandle, uiAddress, data, (UInt32)iDataLength, m_Parameters.m_bOptimize ? 1 : 0);
                        if (iRet != 0)
                        {
                            return CResult.Convert(iRet);
                        }

                        CalculatePercent(iDataLength);
                        Callback(InfoType.ACTION);

                        // A cancel returns iRet, which is 0 here, so the caller sees success and
                        // stops through its own IsCancel check.
                        if (IsCancel())
                        {
                            return iRet;
                        }
                    }

                    if (iMod > 0)
                    {
                        UInt32 uiAddress = (uiStartAddress + ((UInt32)(iCount * iDataLength)));
                        for (int m = 0; m < iMod; m++)
                        {
                            data[m] = tmpinfo.pData[iCount * iDataLength + m];
                        }

                        iRet = ATBLLIB.ATBL_DNLOAD(m_obBootLoader.m_hHandle, uiAddress, data, (UInt32)iMod, m_Parameters.m_bOptimize ? 1 : 0);
                        if (iRet != 0)
                        {
                            return CResult.Convert(iRet);
                        }

                        CalculatePercent(iMod);
                        Callback(InfoType.ACTION);

                        if (IsCancel())
                        {
                            return iRet;
                        }
                    }
                }
                else
                {
                    continue;
                }
            }

            return iRet;
        }

        /// <summary>
        /// Hands the file and the optimize flag to CVerifyProject, which reads back the parts in
        /// the same block layout that Download used.
        /// </summary>
        private int Verify(SFileInfo tmpProgramFile)
        {
            if (m_obVerify == null)
            {
                return CResult.UNKNOWN_ERROR;
            }

            m_obVerify.SetVerifyFile(tmpProgramFile);
            m_obVerify.SetVerifyOptimize(m_Parameters.m_bOptimize);

            return m_obVerify.Start();
        }

        private int WriteSN(UInt32 uiAddress, UInt32 uiSNNumber, UInt32 uiSNStep)
        {
            if (m_obWriteSN == null)
            {
                return CResult.UNKNOWN_ERROR;
            }

            CWriteSN.CParameters param = new CWriteSN.CParameters();
            param.m_uiAddr = uiAddress;
            param.m_uiSNNum = uiSNNumber;
            param.m_uiSNStep = uiSNStep;

            m_obWriteSN.SetParameters(param);

            return m_obWriteSN.Start();
        }

        private int RDP()
        {
            if (m_obRDP == null)
            {
                return CResult.UNKNOWN_ERROR;
            }
            // The level is boxed as a byte, the type that CReadoutProtect.SetParameters unboxes.
            m_obRDP.SetParameters(m_Parameters.m_bRDPLevel);
            return m_obRDP.Start();
        }

        private int RDUP()
        {
            if (m_obRDUP == null)
            {
                return CResult.UNKNOWN_ERROR;
            }
            return m_obRDUP.Start();
        }

        private int EnBank3()
        {
            if (m_obEnBank3 == null)
            {
                return CResult.UNKNOWN_ERROR;
            }

            // A fresh parameter object with the five flash settings is built on each call.
            CEnBank3.CParameters param = new CEnBank3.CParameters();
            param.m_bFlashType = m_Parameters.m_bFlashType;
            param.m_uiFlashSize = m_Parameters.m_uiFlashSize;
            param.m_uiFlashDA = m_Parameters.m_uiFlashDA;
            param.m_bNeedRemap = m_Parameters.m_bNeedRemap;
            param.m_bRemapFlag = m_Parameters.m_bRemapFlag;

            m_obEnBank3.SetParameters(param);

            return m_obEnBank3.Start();
        }

        private int ApplyOptionByte(byte[] OptionByte)
        {
            if (m_obWriteOptionBytes == null)
            {
                return CResult.UNKNOWN_ERROR;
            }
            m_obWriteOptionBytes.SetParameters(OptionByte);
            return m_obWriteOptionBytes.Start();
        }

        private int DisableSlib(uint uiPassword)
        {
            if (m_obWriteSN == null)
            {
                return CResult.UNKNOWN_ERROR;
            }

            CDisableSlib.CParameters param = new CDisableSlib.CParameters();
            param.m_uiPassword = uiPassword;

            m_obDisableSlib.SetParameters(param);
            return m_obDisableSlib.Start();
        }
        private int EnableSlib(uint uiPassword, UInt16 usStartPage, UInt16 usStartDataPage, UInt16 usEndPage)
        {
            if (m_obWriteSN == null)
            {
                return CResult.UNKNOWN_ERROR;
            }

            CEnableSlib.CParameters param = new CEnableSlib.CParameters();
            param.m_uiPassword = uiPassword;
            param.m_usStartPage = usStartPage;
            param.m_usStartDataPage = usStartDataPage;
            param.m_usEndPage = usEndPage;

            m_obEnableSlib.SetParameters(param);
            return m_obEnableSlib.Start();
        }

        private int JumpToUserProgram()
        {
            UInt32 uiAddress = m_Parameters.m_DownFileInfo[0].StartAddress;
            return m_obBootLoader.JumpToUserProgram(uiAddress);
        }

        private int ResetMcu()
        {
            return m_obBootLoader.ResetMcu();
        }
    } //end of class CDownloadProject :

    /// <summary>
    /// Verifies one SFileInfo against device memory with the same block split and addresses as
    /// CDownloadProject.Download. All blocks are checked in a single Action call, and DONE is
    /// reported after the last block. CDownloadProject sets the file and the optimize flag before
    /// each Start.
    /// </summary>
    public class CVerifyProject : COperation
    {
        public SFileInfo m_obProgramFile;

        public UInt32 m_TempDownlaodFileSize;
        public UInt32 m_TempDownlaodedFileSize;

        public bool m_bOptimize;

        public CVerifyProject(CBootLoader obBootLoader) : base(obBootLoader)
        {
            m_EmType = Type.VERIFY;
            m_strName = CInfoStringName.GetInfoString("Info_Operation_Verify");
        }

        public void SetVerifyFile(SFileInfo obVerifyFile)
        {
            m_obProgramFile = obVerifyFile;
        }

        public void SetVerifyOptimize(bool flag)
        {
            m_bOptimize = flag;
        }

        protected override int InitAction()
        {
            string fileName = m_obProgramFile.FileName;
            m_strName = CInfoStringName.GetInfoString("Info_Operation_Verify") + "------(" + fileName + ")";

            base.InitAction();

            m_InitInfo.m_strFilePath = m_obProgramFile.FilePath;
            m_InitInfo.m_uiFileSize = (uint)m_obProgramFile.FileSize;
            return 0;
        }

        protected override int Action()
        {
            // A file with no parts is an error here, while Download accepts such a file and writes
            // nothing.
            if (m_obProgramFile.partInfo.Count == 0)
            {
                return CResult.UNKNOWN_ERROR;
            }

            int iRet = 0;

            // Progress restarts at 0 for each verified file and is measured against FileSize.
            m_TempDownlaodFileSize = (uint)m_obProgramFile.FileSize;
            m_TempDownlaodedFileSize = 0;

            byte[] data = new byte[1024];

            int iDataLength = 1024;

            for (int i = 0; i < m_obProgramFile.partInfo.Count; i++)
            {
                HEXFILEPARTINFO tmpinfo = m_obProgramFile.partInfo[i];
                if (tmpinfo != null)
                {
                    UInt32 uiStartAddress = 0;

                    // Part addresses are absolute, a bin file's too (its data was placed at its
                    // StartAddress when opened), as CDownloadProject writes them.
                    uiStartAddress = tmpinfo.PartStartAddress;

                    int iCount = tmpinfo.PartSize / iDataLength;
                    int iMod = tmpinfo.PartSize % iDataLength;
                    for (int j = 0; j < iCount; j++)
                    {
                        UInt32 uiAddress = uiStartAddress + ((UInt32)(j * iDataLength));
                        for (int m = 0; m < iDataLength; m++)
                        {
                            data[m] = tmpinfo.pData[j * iDataLength + m];
                        }

                        // Each block is compared at the address where Download wrote it, with the
                        // same optimize flag.
                        iRet = ATBLLIB.ATBL_VERIFY(m_obBootLoader.m_hHandle, uiAddress, data, (UInt32)iDataLength, m_bOptimize ? 1 : 0);
                        if (iRet != 0)
                        {
                            // CMD_NOT_ALLOWED is turned into PROGRAM_VERIFY_DATA_NOT_MATCHING before conversion, so a
                            // data mismatch gets its own result.
                            if (iRet == ATBLLIB.CMD_NOT_ALLOWED)
                            {
                                iRet = CResult.PROGRAM_VERIFY_DATA_NOT_MATCHING;
                            }
                            return CResult.Convert(iRet);
                        }

                        CalculatePercent(iDataLength);
                        Callback(InfoType.ACTION);

                        if (IsCancel())
                        {
                            return iRet;
                        }
                    }

                    if (iMod > 0)
                    {
                        UInt32 uiAddress = (uiStartAddress + ((UInt32)(iCount * iDataLength)));
                        for (int m = 0; m < iMod; m++)
                        {
                            data[m] = tmpinfo.pData[iCount * iDataLength + m];
                        }

                        iRet = ATBLLIB.ATBL_VERIFY(m_obBootLoader.m_hHandle, uiAddress, data, (UInt32)iMod, m_bOptimize ? 1 : 0);
                        if (iRet != 0)
                        {
                            if (iRet == ATBLLIB.CMD_NOT_ALLOWED)
                            {
                                iRet = CResult.PROGRAM_VERIFY_DATA_NOT_MATCHING;
                            }
                            return CResult.Convert(iRet);
                        }

                        CalculatePercent(iMod);
                        Callback(InfoType.ACTION);

                        if (IsCancel())
                        {
                            return iRet;
                        }
                    }
                }
                else
                {
                    continue;
                }
            }

            CallCommand(Command.DONE);

            return iRet;
        }

        public override void SetParameters(object obj) { }

        protected override void CalculatePercent(object obj)
        {
            int iBytes = (int)obj;
            m_TempDownlaodedFileSize += (uint)iBytes;
            m_ActionInfo.m_uiFileStatus = m_TempDownlaodedFileSize;

            m_ActionInfo.m_iPercent = (int)(100.0 * m_TempDownlaodedFileSize / m_TempDownlaodFileSize);
        }

    }//end of class CVerifyProject :

    /// <summary>
    /// Writes the whole option-byte array through LoadOptionByteToDevice in a single Action call
    /// and then reports DONE.
    /// </summary>
    public class CWriteOptionBytesProject : COperation
    {
        private byte[] m_OptionBytes;

        public CWriteOptionBytesProject(CBootLoader obBootLoader) : base(obBootLoader)
        {
            m_EmType = Type.WRITEOPTIONBYTES;
            m_strName = CInfoStringName.GetInfoString("Info_Operation_WRITEOPTIONBYTES");
        }

        protected override int InitAction()
        {
            return base.InitAction();
        }

        public override void SetParameters(object obj)
        {
            // Any non-null argument that is not a byte[] makes this cast throw
            // InvalidCastException.
            m_OptionBytes = (byte[])obj;
        }

        protected override int Action()
        {
            int iRet = 0;
            iRet = m_obBootLoader.LoadOptionByteToDevice(m_OptionBytes);
            if (iRet != 0)
            {
                return CResult.Convert(iRet);
            }

            CalculatePercent();

            CallCommand(Command.DONE);

            return iRet;
        }
    }//end of class CWriteOptionBytesProject :

}// end of namespace RenvaTix
