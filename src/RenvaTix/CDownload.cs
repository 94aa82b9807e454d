/*
 * Programs one or more image files into device flash through a bootloader, then optionally
 * verifies them, writes a serial number, option bytes and read-out protection, and jumps or
 * resets. CDownload owns seven sub-operations built on the same bootloader and forwards its info
 * delegate and cancel to all of them. InitAction opens the files, computes a per-file address
 * offset, and derives the touched sectors for the write-protect check and the erase; it may also
 * enable bank 3 and the security library. Action downloads and verifies each file in order, and
 * ActionDone finishes the device. All stages read the shared CParameters set by SetParameters.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace RenvaTix
{
    public class CDownload : COperation
    {
        /// <summary>
        /// One entry per opened image, filled by OpenFile in path order; index i here matches index
        /// i of m_uiAddressOffset and of the parameter path and start-address lists.
        /// </summary>
        List<CProgramFile> m_obProgramFile = new List<CProgramFile>();
        /// <summary>
        /// Per-file offset added to every element address. ConfirmAddressOffset builds it after
        /// OpenFile, and it must be rebuilt whenever the file list changes, because
        /// GetNecessarySectorIndex, Action and ActionDone index it by file.
        /// </summary>
        List<uint> m_uiAddressOffset = new List<uint>();

        /// <summary>
        /// Helper operations run during a download; each is built on this operation's bootloader in
        /// the constructor and receives this class's delegate and cancel requests.
        /// </summary>
        private CErase m_obErase;
        private CVerify m_obVerify;
        private CWriteSN m_obWriteSN;
        private CReadoutProtect m_obRDP;
        /// <summary>
        /// Shared settings read by every stage; ActionDone also writes back to it by advancing the
        /// serial number.
        /// </summary>
        public CParameters m_Parameters;
        private CWriteOptionBytes m_obWriteOptionBytes;
        private CEnableSlib m_obEnableSlib;
        private CEnBank3 m_obEnBank3;


        public CDownload(CBootLoader obBootLoader)
            : base(obBootLoader)
        {
            m_EmType = Type.DOWNLOAD;
            m_strName = CInfoStringName.GetInfoString("Info_Operation_Download");

            // Every helper is created up front on the same bootloader, so the null checks in the
            // methods below only fail if a field is cleared later.
            m_obErase = new CErase(obBootLoader);
            m_obErase.SetSubOperation(true);

            m_obVerify = new CVerify(obBootLoader);
            m_obVerify.SetSubOperation(true);

            m_obWriteSN = new CWriteSN(obBootLoader);
            m_obWriteSN.SetSubOperation(true);

            m_obRDP = new CReadoutProtect(obBootLoader);
            m_obRDP.SetSubOperation(true);

            m_obWriteOptionBytes = new CWriteOptionBytes(obBootLoader);
            m_obWriteOptionBytes.SetSubOperation(true);

            m_obEnableSlib = new CEnableSlib(obBootLoader);
            m_obEnableSlib.SetSubOperation(true);

            m_obEnBank3 = new CEnBank3(obBootLoader);
            m_obEnBank3.SetSubOperation(true);
        }

        /// <summary>
        /// The list is kept by reference, and OpenFile later clears and refills this same list from
        /// the parameter paths, so its contents do not survive InitAction.
        /// </summary>
        public void SetDownLoadFile(List<CProgramFile> obDownLoadFile)
        {
            m_obProgramFile = obDownLoadFile;
        }

        /// <summary>
        /// Passes the progress delegate to every sub-operation, so their reports go to the same
        /// receiver as this operation's.
        /// </summary>
        public override void SetOperationInfoDelegate(delegateOperationInfo Info)
        {
            base.SetOperationInfoDelegate(Info);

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

            if (m_obEnableSlib != null)
            {
                m_obEnableSlib.SetOperationInfoDelegate(Info);
            }

            if (m_obEnBank3 != null)
            {
                m_obEnBank3.SetOperationInfoDelegate(Info);
            }
        }

        /// <summary>
        /// Cancels this operation and every sub-operation, so a step already running also sees the
        /// request, not only the IsCancel checks between steps here.
        /// </summary>
        public override void Cancel()
        {
            base.Cancel();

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
            if (m_obWriteOptionBytes != null )
            {
                m_obWriteOptionBytes.Cancel();
            }
            if (m_obRDP != null)
            {
                m_obRDP.Cancel();
            }
            if (m_obEnableSlib != null)
            {
                m_obEnableSlib.Cancel();
            }

            if (m_obEnBank3 != null)
            {
                m_obEnBank3.Cancel();
            }
        }

        protected override int InitAction()
        {
            // Only the first path names the operation at start-up. Later files rename it in
            // Action. Substring(1) drops the directory separator; a path without one would throw.
            String tempStr = m_Parameters.m_strDownPathFile[0];
            string strFileName = tempStr.Substring(tempStr.LastIndexOf(System.IO.Path.DirectorySeparatorChar)).Substring(1);
            m_strName = CInfoStringName.GetInfoString("Info_Operation_Download") + "------(" + strFileName + ")";

            base.InitAction();

            int Result = 0;

            // Files must be opened before offsets are computed, and offsets before sectors,
            // because GetNecessarySectorIndex reads m_uiAddressOffset for BIN files mapped at or
            // above 0x08400000.
            Result = OpenFile();
            if (Result != CResult.R_OK)
            {
                return Result;
            }

            Result = ConfirmAddressOffset();
            if (Result != CResult.R_OK)
            {
                return Result;
            }

            /// check flash write protect	
            if (m_obBootLoader != null)
            {
                // The write-protect check uses the same sector list a NECESSARY erase uses and
                // runs before any bank change or erase touches the device. A null list, from no
                // files or no device mapping, aborts with R_UNKNOW.
                int[] sectorIndex = GetNecessarySectorIndex();
                if (sectorIndex == null)
                {
                    return (int)CResult.Result.R_UNKNOW;
                }
                if (true == m_obBootLoader.HasBeenWriteProtect(sectorIndex))
                {
                    return (int)CResult.Result.R_BL_WRITE_PROTECT;
                }
            }


            /* enabled flash dual bank3 */
            if (m_Parameters.m_bEnBank3)
            {
                // When m_uiFlashDA is nonzero and option bytes are given, the stored option bytes,
                // except RDP, are loaded back onto the device before bank 3 is enabled.
                if((m_Parameters.m_uiFlashDA > 0) && (m_Parameters.m_OptionBytesArray != null))
                {
                    //apply original option bytes 
                    Result = m_obBootLoader.LoadOptionByteToDeviceExceptRDP(m_Parameters.m_OptionBytesArray);
                    if (Result != CResult.R_OK)
                    {
                        return CResult.Convert(Result);
                    }
                }
               

                Result = EnBank3();
                if (Result != CResult.R_OK)
                {
                    return Result;
                }
                // A cancel after enabling bank 3 returns R_OK before the erase runs.
                if (IsCancel() == true)
                {
                    return Result;
                }
            }


            /* erase flash memory */
            Result = Erase(m_Parameters.m_enEraseMode);
            // Any erase failure stops initialisation before the security library is touched.
            if (Result != CResult.R_OK)
            {
                return Result;
            }

            /* enabled security library */
            if (m_Parameters.m_bEnableSlib == true)
            {
                // Enabled only after the erase. A cancel right after it resets the MCU, matching
                // the reset that Action and ActionDone perform on their failure and cancel paths.
                Result = EnableSlib(m_Parameters.m_uiPassword, m_Parameters.m_usStartPage, m_Parameters.m_usStartDataPage, m_Parameters.m_usEndPage);
                if (Result != CResult.R_OK)
                {
                    return Result;
                }
                if (IsCancel() == true)
                {
                    ResetMcuAfterEnableSlib();
                    return Result;
                }
            }

            return Result;
        }

        /// <summary>
        /// Copies the five flash and remap settings into the bank 3 sub-operation's own parameters
        /// and starts it.
        /// </summary>
        private int EnBank3()
        {
            if(m_obEnBank3==null)
            {
                return (int)CResult.Result.R_UNKNOW;
            }

            CEnBank3.CParameters temParameters = new CEnBank3.CParameters();

            temParameters.m_bFlashType = m_Parameters.m_bFlashType;
            temParameters.m_uiFlashSize = m_Parameters.m_uiFlashSize;
            temParameters.m_uiFlashDA = m_Parameters.m_uiFlashDA;

            temParameters.m_bNeedRemap = m_Parameters.m_bNeedRemap;
            temParameters.m_bRemapFlag = m_Parameters.m_bRemapFlag;

            m_obEnBank3.SetParameters(temParameters);
            return m_obEnBank3.Start();
        }


        /// <summary>
        /// Downloads and, when enabled, verifies each file in list order, stopping at the first
        /// failure or cancel. On those early exits the MCU is reset only when the security library
        /// is enabled, and the reset's own result is not returned. The DONE command is issued only
        /// after the loop completes.
        /// </summary>
        protected override int Action()
        {
            int Result = CResult.R_OK;
            int iFileIndex = 0;
            for (int i = 0; i < m_obProgramFile.Count; i++)
            {
                CProgramFile tmpProgramFile = m_obProgramFile[i];
                iFileIndex = i;


                // InitAction and OpenFile already published the first file's name and size. Each
                // later file republishes INIT info with its own path, size and name before
                // downloading; for paths a.bin and b.hex, the second pass sends INIT naming b.hex.
                if (i != 0)
                {
                    m_InitInfo.m_strFilePath = tmpProgramFile.m_StrPath;
                    m_InitInfo.m_uiFileSize = tmpProgramFile.m_UiFileSize;

                    string tempStr = m_Parameters.m_strDownPathFile[i];
                    string strFileName = tempStr.Substring(tempStr.LastIndexOf(System.IO.Path.DirectorySeparatorChar)).Substring(1);

                    m_InitInfo.m_strName = CInfoStringName.GetInfoString("Info_Operation_Download") + "------(" + strFileName + ")";
                    Callback(InfoType.INIT);
                }

                /* download */
                Result = Download(m_uiAddressOffset[iFileIndex], tmpProgramFile);
                // A download failure skips the verify and all remaining files.
                if (Result != CResult.R_OK)
                {
                    ResetMcuAfterEnableSlib();
                    return Result;
                }

                // Download returns R_OK when it stops for a cancel, so this check, not the result,
                // ends the loop early.
                if (IsCancel() == true)
                {
                    ResetMcuAfterEnableSlib();
                    return Result;
                }


                /* verify */
                if (m_Parameters.m_bVerify == true)
                {
                    // Verify uses the same offset as the download, so it reads back from the
                    // addresses that were actually written.
                    Result = Verify(m_uiAddressOffset[iFileIndex], tmpProgramFile);
                    if (Result != CResult.R_OK)
                    {
                        ResetMcuAfterEnableSlib();
                        return Result;
                    }
                    if (IsCancel() == true)
                    {
                        ResetMcuAfterEnableSlib();
                        return Result;
                    }
                }
            }

            CallCommand(Command.DONE);
            return Result;
        }



        /// <summary>
        /// Finishes the device after all files: serial number, option bytes, read-out protection,
        /// then a jump or a reset. Each step stops on failure or cancel, and resets the MCU first
        /// only when the security library is enabled.
        /// </summary>
        protected override int ActionDone()
        {
            int Result = CResult.R_OK;

            /* write sn */
            if (m_Parameters.m_bWriteSN == true)
            {
                // Writes the current m_uiSNNumber. Once this step is passed, the shared parameters
                // advance by m_uiSNStep even when no serial number is written; number 100 with
                // step 1 becomes 101 for the next run.
                Result = WriteSN(m_Parameters.m_uiSNAddress, m_Parameters.m_uiSNNumber, m_Parameters.m_uiSNStep);
                if (Result != CResult.R_OK)
                {
                    ResetMcuAfterEnableSlib();
                    return Result;
                }
                if (IsCancel() == true)
                {
                    ResetMcuAfterEnableSlib();
                    return Result;
                }
            }

            /* update sn number for next programming */
            m_Parameters.m_uiSNNumber = m_Parameters.m_uiSNNumber + m_Parameters.m_uiSNStep;

            /* apply option byte */
            if (m_Parameters.m_OptionBytesArray != null && m_Parameters.m_bRDP == true)
            {
                // Works on a copy, so the shared option byte array keeps its first byte for later
                // runs. Byte 0 is left alone when it already holds 0xCC; otherwise level 2 writes
                // 0xCC and any other level writes 0xFF. For example, level 2 with byte 0 at 0xA5
                // writes 0xCC, and level 1 with byte 0 at 0xCC keeps 0xCC.
                byte[] temOptionByteArray = new byte[m_Parameters.m_OptionBytesArray.Length];
                Array.Copy(m_Parameters.m_OptionBytesArray, temOptionByteArray, m_Parameters.m_OptionBytesArray.Length);

                if (temOptionByteArray[0] != 0xCC)
                {
                    if (m_Parameters.m_bRDPLevel == 1)
                    {
                        temOptionByteArray[0] = 0xFF;
                    }
                    else if (m_Parameters.m_bRDPLevel == 2)
                    {
                        temOptionByteArray[0] = 0xCC;
                    }
                    else
                    {
                        temOptionByteArray[0] = 0xFF;
                    }
                }
                Result = ApplyOptionByte(temOptionByteArray);
                if (Result != CResult.R_OK)
                {
                    ResetMcuAfterEnableSlib();
                    return Result;
                }
                if (IsCancel() == true)
                {
                    ResetMcuAfterEnableSlib();
                    return Result;
                }
            }
            else if (m_Parameters.m_OptionBytesArray != null)
            {
                // Without RDP the array is written exactly as given.
                Result = ApplyOptionByte(m_Parameters.m_OptionBytesArray);
                if (Result != CResult.R_OK)
                {
                    ResetMcuAfterEnableSlib();
                    return Result;
                }
                if (IsCancel() == true)
                {
                    ResetMcuAfterEnableSlib();
                    return Result;
                }
            }
         

            /* RDP */
            if (m_Parameters.m_bRDP == true)
            {
                // Read-out protection runs after the option bytes, with the level taken from
                // m_bRDPLevel.
                Result = RDP();
                if (Result != CResult.R_OK)
                {
                    ResetMcuAfterEnableSlib();
                    return Result;
                }
                if (IsCancel() == true)
                {
                    ResetMcuAfterEnableSlib();
                    return Result;
                }
            }

            /* Jump to user program */
            if (m_Parameters.m_bJump == true)
            {
                // The jump takes precedence over the reset, so with both jump and the security
                // library enabled the MCU is not reset here.
                Result = JumpToUserProgram(m_uiAddressOffset[0]);

                return Result;
            }
            else if (m_Parameters.m_bEnableSlib == true)
            {
                //after enable slib , always reset mcu
                Result = ResetMcu();

                return Result;
            }

            return Result;
        }

        /// <summary>
        /// Resets only when the security library is enabled; otherwise it returns 0 without
        /// touching the device. Callers in this class ignore this value and return their own
        /// earlier result.
        /// </summary>
        private int ResetMcuAfterEnableSlib()
        {
            if (m_Parameters.m_bEnableSlib == true)
            {
                int iResult = ResetMcu();
                if (iResult != (int)CResult.Result.R_OK)
                {
                    return iResult;
                }
            }

            return 0;
        }

        /// <summary>
        /// A null argument or one of another type leaves m_Parameters null, and the first stage
        /// that reads it then throws.
        /// </summary>
        public override void SetParameters(Object obj)
        {
            m_Parameters = obj as CParameters;
        }

        /// <summary>
        /// The percent is bytes done over file size, truncated: 512 of 2048 bytes gives 25. The
        /// argument must be a CProgramFile, because the cast result is used without a null check.
        /// </summary>
        protected override void CalculatePercent(Object obj)
        {
            CProgramFile objProgramFile = obj as CProgramFile;

            m_ActionInfo.m_uiFileStatus = objProgramFile.m_uiFileStatus;
            m_ActionInfo.m_iPercent = (int)(100 * (((double)objProgramFile.m_uiFileStatus) / objProgramFile.m_UiFileSize));
        }

        /// <summary>
        /// Rebuilds m_obProgramFile from the parameter paths in order, opening each against the
        /// bootloader's device with the optimize flag. It stops at the first file that fails to
        /// open or has no elements, returning R_NO_LOADER for the latter. Files opened before that
        /// point stay in the list.
        /// </summary>
        private int OpenFile()
        {
            int iResult = CResult.R_OK;

            m_obProgramFile.Clear();


            for (int i = 0; i < m_Parameters.m_strDownPathFile.Count; i++)
            {
                CProgramFile temProgramFile = new CProgramFile();
                if (temProgramFile == null)
                {
                    return (int)CResult.Result.R_UNKNOW;
                }
                temProgramFile.SetOptimizeForOpen(m_Parameters.m_bOptimize);
                iResult = temProgramFile.Open(m_Parameters.m_strDownPathFile[i], m_obBootLoader.m_ObDevice);
                if (iResult != CResult.R_OK)
                {
                    return iResult;
                }

                if (temProgramFile.GetElementCount() == 0)
                {
                    return (int)CResult.Result.R_NO_LOADER;
                }

                m_obProgramFile.Add(temProgramFile);
            }


            // INIT info starts with the first file; Action replaces it for later files.
            if (m_obProgramFile.Count > 0)
            {
                m_InitInfo.m_strFilePath = m_obProgramFile[0].m_StrPath;
                m_InitInfo.m_uiFileSize = m_obProgramFile[0].m_UiFileSize;
            }

            return iResult;
        }

        /// <summary>
        /// NONE skips the erase entirely. NECESSARY hands the deduplicated sector list to the erase
        /// step, and GLOBAL passes it null parameters. Any other value starts the erase with
        /// whatever parameters it last received.
        /// </summary>
        private int Erase(CParameters.EraseMode enEraseMode)
        {
            if (m_obErase == null)
            {
                return (int)CResult.Result.R_UNKNOW;
            }
            int iResult = 0;
            switch (enEraseMode)
            {
                case CParameters.EraseMode.NONE:
                    return CResult.R_OK;

                case CParameters.EraseMode.NECESSARY:
                    iResult = SetEraseNecessary();
                    if (iResult != CResult.R_OK)
                    {
                        return iResult;
                    }

                    break;

                case CParameters.EraseMode.GLOBAL:
                    m_obErase.SetParameters(null);
                    break;

                default:
                    break;
            }

            iResult = m_obErase.Start();

            return iResult;
        }

        /*
         * Get matched Flash sector index by address
        */
        private int FlashGetSectorIndex(UInt32 addr, int flashSize)
        {
            int pos, index;

            // Addresses from 0x08000000 up to 0x08400000 count sectors from 0 by their distance
            // from the base. Address 0x08001000 gives pos 4096, so index 2 with flashSize 512, or
            // index 4 with flashSize 128.
            if ((addr < 0x08400000) && (addr >= 0x08000000))
            {
                pos = (int)(addr - 0x08000000);

                index = 0;

                if (flashSize < 256)
                {
                    /* 1K per sector ,AT32F403/AT32F415 */
                    index = pos / (1024);
                }
                else
                {
                    /* 2k per sector ,AT32F407 */
                    index = pos / (2048);
                }

                return index;
            }
            else if (addr >= 0x08400000)
            {
                // Addresses at or above 0x08400000 are numbered from 32768 in 4096-byte steps,
                // which keeps them above every index of the lower range; 0x08402000 gives pos 8192
                // and index 32770.
                pos = (int)(addr - 0x08400000);

                /*
                 * 4k per sector , FBUSER_SECTOR_INDEX_START = 32768
                */
                return (32768 + (pos / (4096)));
            }

            // Addresses below 0x08000000 give -1, and callers add it to their lists unchanged.
            return -1;
        }

        /*
         * Get first page index to be programmed in memory for each programming file
        */
        private int[] GetNecessarySectorIndex()
        {
            // Returns null when there are no files or the device mapping is missing. Otherwise it
            // returns the sectors touched by every file plus the serial-number sector, with
            // duplicates removed in first-seen order.
            if (m_obProgramFile.Count == 0)
            {
                return null;
            }

            List<int> TemSectorIndexList = new List<int>();

            for (int i = 0; i < m_obProgramFile.Count; i++)
            {
                CProgramFile tmpProgramFile = m_obProgramFile[i];
                int iElementCount = tmpProgramFile.GetElementCount();

                if ((m_obBootLoader == null) || (m_obBootLoader.m_ObDevice == null) || (m_obBootLoader.m_ObDevice.m_CMapping == null))
                {
                    return null;
                }

                UInt32 uiAddress = 0;
                if (tmpProgramFile.m_Type == CFiles.Type.BIN)
                {
                    /*
                     * For bin file, the m_Parameters.m_uiStartAddress of this index is valid only if the m_Parameters.m_uiStartAddress smaller than 0x08400000
                     * For bin file, the m_Parameters.m_uiStartAddress of this index is invalid if the m_Parameters.m_uiStartAddress larger or equal to 0x08400000
                    */

                    if (m_Parameters.m_uiStartAddress[i] < 0x08400000)
                    {
                        // For a BIN file requested below 0x08400000, one consecutive sector per
                        // element is counted from the sector of the start address; start
                        // 0x08000800 with flashSize 512 and three elements yields sectors 1, 2 and
                        // 3.
                        uiAddress = m_Parameters.m_uiStartAddress[i];

                        int sectorIndex = FlashGetSectorIndex(uiAddress, m_obBootLoader.m_ObDevice.m_IFlashSize);

                        for (int j = 0; j < iElementCount; j++)
                        {
                            TemSectorIndexList.Add(sectorIndex + j);
                        }
                    }
                    else
                    {
                        // Otherwise each element's own address decides. The offset is added only
                        // when the shifted address lands at or above 0x08400000; in all other
                        // cases the unshifted address picks the sector. ResetElement is called
                        // before and after the walk, because Download later reads elements with
                        // GetElement without resetting.
                        tmpProgramFile.ResetElement();
                        for (int j = 0; j < iElementCount; j++)
                        {
                            CFiles.CImageElement temImageElement = tmpProgramFile.GetElement();
                            if (temImageElement != null)
                            {
                                int sectorIndex = 0;
                                if ((temImageElement.scElement.dwAddress + m_uiAddressOffset[i]) >= 0x08400000)
                                {
                                    sectorIndex = FlashGetSectorIndex(temImageElement.scElement.dwAddress + m_uiAddressOffset[i], m_obBootLoader.m_ObDevice.m_IFlashSize);
                                }
                                else
                                {
                                    sectorIndex = FlashGetSectorIndex(temImageElement.scElement.dwAddress, m_obBootLoader.m_ObDevice.m_IFlashSize);
                                }

                                TemSectorIndexList.Add(sectorIndex);
                            }
                        }
                        tmpProgramFile.ResetElement();
                    }
                }
                else
                {
                    // Non-BIN files get offset 0 from ConfirmAddressOffset, so element addresses
                    // are used directly.
                    tmpProgramFile.ResetElement();
                    for (int j = 0; j < iElementCount; j++)
                    {
                        CFiles.CImageElement temImageElement = tmpProgramFile.GetElement();
                        if (temImageElement != null)
                        {
                            int sectorIndex = 0;
                            sectorIndex = FlashGetSectorIndex(temImageElement.scElement.dwAddress, m_obBootLoader.m_ObDevice.m_IFlashSize);

                            TemSectorIndexList.Add(sectorIndex);
                        }
                    }
                    tmpProgramFile.ResetElement();
                }
            }

          

            //For sn
            if (m_Parameters.m_bWriteSN == true)
            {
                // The serial-number address adds its sector, so a NECESSARY erase also clears it
                // and the write-protect check covers it.
                int sectorIndex = FlashGetSectorIndex(m_Parameters.m_uiSNAddress, m_obBootLoader.m_ObDevice.m_IFlashSize);
                TemSectorIndexList.Add(sectorIndex);
            }

            // Linear Contains keeps the first occurrence of each index in order, so 1, 2, 1, 3
            // becomes 1, 2, 3.
            List<int> TemSectorIndexListWithoutDup = new List<int>();
            foreach (int iSectorIndex in TemSectorIndexList)
            {
                if (!TemSectorIndexListWithoutDup.Contains(iSectorIndex))
                {
                    TemSectorIndexListWithoutDup.Add(iSectorIndex);
                }
            }

            return TemSectorIndexListWithoutDup.ToArray();
        }

        /*
         * Finally calculate first page index to be programmed in memory ,used for erase
        */
        private int SetEraseNecessary()
        {
            // Called only for NECESSARY erase; the erase step receives the same array the
            // write-protect check used.
            int[] sectorIndex = GetNecessarySectorIndex();
            if (sectorIndex == null)
            {
                return (int)CResult.Result.R_UNKNOW;
            }

            m_obErase.SetParameters(sectorIndex);
            return (int)CResult.Result.R_OK;
        }

        /*
         * Download programming file to device's memory
         * Programming one element once
        */
        private int Download(uint uiAddressOffset, CProgramFile tmpProgramFile)
        {
            int Result = CResult.R_OK;
            // Elements are read with GetElement in sequence, and each is written at its address
            // plus the file's offset. Null elements are skipped but still count toward
            // ElementCount. The optimize flag is passed as 1 or 0.
            int ElementCount = tmpProgramFile.GetElementCount();

            for (int i = 0; i < ElementCount; i++)
            {
                CFiles.CImageElement tmpImageElement = tmpProgramFile.GetElement();
                if (tmpImageElement == null)
                {
                    continue;
                }

                Result = ATBLLIB.ATBL_DNLOAD(m_obBootLoader.m_hHandle, tmpImageElement.scElement.dwAddress + uiAddressOffset,
                                tmpImageElement.scElement.Data, tmpImageElement.scElement.dwDataLength, m_Parameters.m_bOptimize ? 1 : 0);
                // A nonzero library status is mapped through CResult.Convert. After each element,
                // the progress percent and an ACTION callback are sent.
                if (Result != 0)
                {
                    return CResult.Convert(Result);
                }

                CalculatePercent(tmpProgramFile);

                Callback(InfoType.ACTION);

                // On cancel it returns the last status, which is 0 at this point, so callers must
                // check IsCancel themselves.
                if (IsCancel() == true)
                {
                    return Result;
                }
            }

            return Result;
        }

        /*
          * Compare with downloaded data
         */
        private int Verify(uint uiAddressOffset, CProgramFile tmpProgramFile)
        {
            if (m_obVerify == null)
            {
                return (int)CResult.Result.R_UNKNOW;
            }
            // The file and the offset are set before every Start, because the same verify object
            // serves every file.
            m_obVerify.SetVerifyFile(tmpProgramFile);
            m_obVerify.SetAddressOffset(uiAddressOffset);
            return m_obVerify.Start();
        }

        private int WriteSN(uint uiAddress, uint uiSNNumber, uint uiSNStep)
        {
            if (m_obWriteSN == null)
            {
                return (int)CResult.Result.R_UNKNOW;
            }

            // Hands the address, the current number and the step to the write step; m_uiSNNumber
            // itself is advanced in ActionDone, not here.
            CWriteSN.CParameters temSNParameters = new CWriteSN.CParameters();
            temSNParameters.m_uiAddr = uiAddress;
            temSNParameters.m_uiSNNum = uiSNNumber;
            temSNParameters.m_uiSNStep = uiSNStep;

            m_obWriteSN.SetParameters(temSNParameters);
            return m_obWriteSN.Start();
        }

        private int RDP()
        {
            if (m_obRDP == null)
            {
                return (int)CResult.Result.R_UNKNOW;
            }

            // The level byte is passed as is; ActionDone also uses it to choose option byte 0.
            m_obRDP.SetParameters(m_Parameters.m_bRDPLevel);
            return m_obRDP.Start();
        }


        private int ApplyOptionByte(byte[] optionBytes)
        {
            if (m_obWriteOptionBytes == null)
            {
                return (int)CResult.Result.R_UNKNOW;
            }

            m_obWriteOptionBytes.SetParameters(optionBytes);
            return m_obWriteOptionBytes.Start();
        }

        private int EnableSlib(UInt32 uiPassword, UInt16 usStartPage, UInt16 usStartDataPage, UInt16 usEndPage)
        {
            if (m_obWriteSN == null)
            {
                return (int)CResult.Result.R_UNKNOW;
            }

            // Packs the password and the three page numbers into the sub-operation's parameters
            // before starting it.
            CEnableSlib.CParameters temEnableSlibParameters = new CEnableSlib.CParameters();
            temEnableSlibParameters.m_uiPassword = uiPassword;
            temEnableSlibParameters.m_usStartPage = usStartPage;
            temEnableSlibParameters.m_usStartDataPage = usStartDataPage;
            temEnableSlibParameters.m_usEndPage = usEndPage;

            m_obEnableSlib.SetParameters(temEnableSlibParameters);
            return m_obEnableSlib.Start();
        }

        private int JumpToUserProgram(uint uiAddressOffset)
        {
            int iResult = (int)CResult.Result.R_OK;

            UInt32 uiStartAddress = 0;

            // The jump target is the first file's start address plus its offset. For a BIN file
            // the offset is the requested start minus the file start, so the sum is the requested
            // start: file start 0x08000000 with requested 0x08004000 gives offset 0x4000 and
            // target 0x08004000.
            iResult = m_obProgramFile[0].GetStartAddress(out uiStartAddress);
            if (iResult != CResult.R_OK)
            {
                return iResult;
            }

            iResult = m_obBootLoader.JumpToUserProgram(uiStartAddress + uiAddressOffset);
            return iResult;
        }

        private int ResetMcu()
        {
            return m_obBootLoader.ResetMcu();
        }

        private int ConfirmAddressOffset()
        {
            // Fails with R_UNKNOW when there are no files or a file has type NONE; entries added
            // before such a failure remain in the list.
            if (m_obProgramFile.Count == 0)
            {
                return (int)CResult.Result.R_UNKNOW;
            }

            int iResult = CResult.R_OK;

            m_uiAddressOffset.Clear();

            for (int i = 0; i < m_obProgramFile.Count; i++)
            {
                CProgramFile tmpProgramFile = m_obProgramFile[i];
                if (tmpProgramFile.m_Type == CFiles.Type.BIN)
                {
                    UInt32 uiStartAddress = 0;

                    iResult = tmpProgramFile.GetStartAddress(out uiStartAddress);
                    if (iResult != CResult.R_OK)
                    {
                        return iResult;
                    }

                    // The offset is computed by UInt32 subtraction: requested 0x08004000 minus
                    // file start 0x08000000 gives 0x4000. m_uiStartAddress must hold an entry at
                    // index i whenever file i is BIN.
                    UInt32 uiAddressOffset = m_Parameters.m_uiStartAddress[i] - uiStartAddress;
                    m_uiAddressOffset.Add(uiAddressOffset);
                }
                else if (tmpProgramFile.m_Type == CFiles.Type.NONE)
                {
                    return (int)CResult.Result.R_UNKNOW;
                }
                else
                {
                    // Other file types use offset 0, so their element addresses are written
                    // unchanged.
                    m_uiAddressOffset.Add(0);
                }

            }
            return iResult;
        }


        /// <summary>
        /// Settings passed to SetParameters. Neither constructor fills m_uiStartAddress, so it
        /// stays null until the caller sets it.
        /// </summary>
        public class CParameters
        {
            /// <summary>
            /// Paths in download order; index 0 also names the operation in InitAction, and each
            /// later index renames it in Action.
            /// </summary>
            public List<string> m_strDownPathFile;
            public List<UInt32> m_uiStartAddress;   
            public EraseMode m_enEraseMode;
            public bool m_bOptimize;

            public bool m_bJump;

            public bool m_bVerify;

            public byte[] m_OptionBytesArray;


            public bool m_bRDP;
            /// <summary>
            /// Level 2 makes ActionDone write 0xCC to option byte 0 unless it already holds 0xCC;
            /// other levels write 0xFF.
            /// </summary>
            public byte m_bRDPLevel;

            public bool m_bWriteSN;
            public UInt32 m_uiSNAddress;
            /// <summary>
            /// Advanced by m_uiSNStep in every ActionDone that gets past the serial-number step.
            /// </summary>
            public UInt32 m_uiSNNumber;
            public UInt32 m_uiSNStep;


            public bool m_bEnableSlib;
            public UInt32 m_uiPassword;
            public UInt16 m_usStartPage;
            public UInt16 m_usStartDataPage;
            public UInt16 m_usEndPage;

            public enum EraseMode
            {
                NONE = 0,
                NECESSARY = 1,
                GLOBAL = 2,
            };



            /// <summary>
            /// The bank 3 fields are copied unchanged into the bank 3 parameters; m_uiFlashDA also
            /// gates the reloading of option bytes in InitAction.
            /// </summary>
            public bool m_bEnBank3;          
            public bool m_bRemapFlag;         
            public bool m_bNeedRemap;
            public byte m_bFlashType;        
            public UInt32 m_uiFlashSize;      
            public UInt32 m_uiFlashDA;      




            /// <summary>
            /// Defaults to a NECESSARY erase with all extras off; m_bRDP and m_bRDPLevel keep their
            /// type defaults of false and 0 here.
            /// </summary>
            public CParameters()
            {
                m_strDownPathFile = null;
                m_enEraseMode = EraseMode.NECESSARY;
                m_bOptimize = false;
                m_bJump = false;
                m_bVerify = false;
                m_OptionBytesArray = null;
                m_bWriteSN = false;
                m_uiSNAddress = 0;
                m_uiSNNumber = 0;
                m_uiSNStep = 0;
                m_bEnableSlib = false;
                m_uiPassword = 0;
                m_usStartPage = 0;
                m_usStartDataPage = 0;
                m_usEndPage = 0;

                m_bEnBank3 = false;
                m_uiFlashDA = 0;
            }

            /// <summary>
            /// Turns RDP off with level 1, and turns the security library and bank 3 off. The
            /// remaining bank 3 fields keep their type defaults.
            /// </summary>
            public CParameters(List<string> strDownPathFile, EraseMode EraseMode, bool bOptimize, bool bJump, bool bVerify, byte[] optionBytes, bool bWriteSN, uint uiSNAddr, uint uiSNNumber, uint uiSNStep)
            {
                m_strDownPathFile = strDownPathFile;
                m_enEraseMode = EraseMode;
                m_bOptimize = bOptimize;
                m_bJump = bJump;
                m_bVerify = bVerify;
                m_OptionBytesArray = optionBytes;
                m_bRDP = false;
                m_bRDPLevel = 1;
                m_bWriteSN = bWriteSN;
                m_uiSNAddress = uiSNAddr;
                m_uiSNNumber = uiSNNumber;
                m_uiSNStep = uiSNStep;
                m_bEnableSlib = false;
                m_uiPassword = 0;
                m_usStartPage = 0;
                m_usStartDataPage = 0;
                m_usEndPage = 0;

                m_bEnBank3 = false;
                m_uiFlashDA = 0;
            }
        }
    }



}
