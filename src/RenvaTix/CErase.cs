/*
 * Erases flash on a device reached through the boot loader handle: either a caller-chosen list of
 * sectors or, when no list is set, the whole chip bank by bank. SetParameters stores the sector
 * list, and Action checks write protection against that list before calling Erase. Erase picks its
 * path by whether the list is null. The sector path reports progress through CalculatePercent and
 * Callback after each sector, while the whole-chip path reports a single completion.
 */
using System;

namespace RenvaTix
{
    public class CErase : COperation
    {
        /// <summary>
        /// Sectors to erase, set by SetParameters; null selects the whole-chip path in Erase, and a
        /// finished sector run clears it back to null.
        /// </summary>
        private int[] m_iSectorIndex;
        /// <summary>
        /// Total sectors in the current run and how many have been erased so far; CalculatePercent
        /// divides the second by the first.
        /// </summary>
        private int m_iAllSectorNum, m_iAddSectorNum;
        public CErase(CBootLoader obBootLoader)
            : base(obBootLoader)
        {
            this.m_EmType = COperation.Type.ERASE;
            this.m_strName = CInfoStringName.GetInfoString("Info_Operation_Erase");
        }

        protected override int InitAction()
        {
            return base.InitAction();
        }

        protected override int Action()
        {
            if (this.m_obBootLoader != null)
            {
                // The check is given the same list that Erase will use, so it receives null when
                // the whole chip is about to be erased.
                if (this.m_obBootLoader.HasBeenWriteProtect(this.m_iSectorIndex))
                {
                    return CResult.SYS_WRITE_PROTECTION;
                }
            }
            return Erase();
        }
        /// <summary>
        /// 擦除扇区
        /// </summary>
        /// <returns>0：成功；其他：错误码</returns>
        private int Erase()
        {
            int iRes = 0;
            if (this.m_iSectorIndex == null)
            {
                int iTime = CConfig.GetTimeOut();//获取配置文件里的超时时间
                // The timeout is raised before the long whole-chip erase, and every exit from this
                // branch restores the configured value scaled by 1000, so a failure partway
                // through does not leave the handle on the long timeout.
                iRes = ATBLLIB.SetTimeOut(this.m_obBootLoader.m_hHandle, 100000);
                iRes = ATBLLIB.ATBL_ERASE(this.m_obBootLoader.m_hHandle, 65534, null, 0);
                if (iRes != CResult.RES_OK)
                {
                    ATBLLIB.SetTimeOut(this.m_obBootLoader.m_hHandle, (uint)(1000 * iTime));//还原超时时间
                    return CResult.Convert(iRes);
                }
                //AT32F403AVGT7、AT32F415T7U7，FlashSize等于0x400，bank1就512k，bank2就512k
                if (this.m_obBootLoader.m_ObDevice.m_IFlashSize > 512)
                {
                    //AT32F403AVGT7、AT32F415T7U7，FlashSize等于0x400，bank1就512k，bank2就512k
                    int bank2 = 65533;
                    // This second bank erase is sent only for flash sizes above 512; at exactly
                    // 512 only the first erase runs.
                    iRes = ATBLLIB.ATBL_ERASE(this.m_obBootLoader.m_hHandle, (ushort)bank2, null, 0);
                    if (iRes != CResult.RES_OK)
                    {
                        ATBLLIB.SetTimeOut(this.m_obBootLoader.m_hHandle, (uint)(1000 * iTime));//还原超时时间
                        return CResult.Convert(iRes);
                    }
                }
                // The extra bank handling runs only when the configuration value is exactly the
                // string "true", so "True" or "1" skips it.
                if (CConfig.GetExtBank3Flag() == "true")
                {
                    // Serial 4 reads the security library status first to choose between
                    // page-by-page and single-call erase; any other serial uses a single call.
                    if (int.Parse(this.m_obBootLoader.m_ObDevice.m_StrSerial) == 4)
                    {
                        UInt32 dwFactoryState;
                        UInt32 dwEraseMode;
                        UInt32 dwSlibSize;
                        iRes = ATBLLIB.ATBL_GetSlibStatus(this.m_obBootLoader.m_hHandle, out dwFactoryState, out dwEraseMode, out dwSlibSize);
                        if (iRes != CResult.RES_OK)
                        {
                            ATBLLIB.SetTimeOut(this.m_obBootLoader.m_hHandle, (uint)(1000 * iTime));//还原超时时间
                            return CResult.Convert(iRes);
                        }
                        // Keeps only bit 3 of the returned state; for example 0x0C gives (0x0C >>
                        // 3) & 1 = 1, which takes the page-by-page path.
                        dwFactoryState = (dwFactoryState >> 3) & 0x01;
                        if (dwFactoryState == 1)
                        {
                            // Reads the number before "MB" in the configured size and turns it
                            // into bytes; "4MB" gives 4 * 1024 * 1024 = 4194304 bytes, which makes
                            // 1024 pages of 4096 bytes.
                            int iBank3FlashSize = System.Convert.ToInt32(CConfig.GetEnBank3FlashSize().Substring(0, CConfig.GetEnBank3FlashSize().IndexOf("MB")), 10) * 1024 * 1024;
                            int[] aBank3PageIndex = new int[iBank3FlashSize / 4096];//128个page，多少的扇区
                            //软件上的page换成硬件上的page，4096是硬件上的扇区
                            for (int i = 0; i < iBank3FlashSize / 4096; i++)
                            {
                                // With 1024 pages the indices run from 32768 to 33791.
                                aBank3PageIndex[i] = 32768 + i;//2的15次方（32k）
                            }

                            byte[] bytesC = new byte[2];
                            for (int i = 0; i < aBank3PageIndex.Length; i++)
                            {
                                // Each index is sent as two bytes, low byte first, keeping only
                                // the low 16 bits; 32769 (0x8001) becomes 0x01, 0x80.
                                bytesC[0] = (byte)(aBank3PageIndex[i] & 0xff);
                                bytesC[1] = (byte)((aBank3PageIndex[i] >> 8) & 0xff);
                                iRes = ATBLLIB.ATBL_ERASE(this.m_obBootLoader.m_hHandle, 1, bytesC, 2048);
                                if (iRes != CResult.RES_OK)
                                {
                                    ATBLLIB.SetTimeOut(this.m_obBootLoader.m_hHandle, (uint)(1000 * iTime));//还原超时时间
                                    return CResult.Convert(iRes);
                                }
                            }
                        }
                        else
                        {
                            int bank4 = 65532;
                            iRes = ATBLLIB.ATBL_ERASE(this.m_obBootLoader.m_hHandle, (ushort)bank4, null, 0);
                            if (iRes != CResult.RES_OK)
                            {
                                ATBLLIB.SetTimeOut(this.m_obBootLoader.m_hHandle, (uint)(1000 * iTime));//还原超时时间
                                return CResult.Convert(iRes);
                            }
                        }
                    }
                    else
                    {
                        //AT32F403BVFT7、AT32F415T7U7，FlashSize等于0x800，bank1就512k，bank2的前一半256k在访问边界的
                        int bank4 = 65532;
                        iRes = ATBLLIB.ATBL_ERASE(this.m_obBootLoader.m_hHandle, (ushort)bank4, null, 0);
                        if (iRes != CResult.RES_OK)
                        {
                            ATBLLIB.SetTimeOut(this.m_obBootLoader.m_hHandle, (uint)(1000 * iTime));//还原超时时间
                            return CResult.Convert(iRes);
                        }
                    }
                }
                iRes = ATBLLIB.SetTimeOut(this.m_obBootLoader.m_hHandle, (uint)(1000 * iTime));//还原超时时间
                if (iRes != CResult.RES_OK)
                {
                    return CResult.Convert(iRes);
                }
                
                // m_iAllSectorNum is zero on a whole-chip run, so this reports 100 percent.
                CalculatePercent();
                // DONE is signalled only after the timeout has been restored; if the restore
                // fails, the method returns before reaching this call.
                CallCommand(Command.DONE);
                return iRes;
            }
            // The counters are reset on each run, so progress starts from zero even if an earlier
            // run stopped early.
            this.m_iAllSectorNum = this.m_iSectorIndex.Length;
            this.m_iAddSectorNum = 0;
            byte[] bytes = new byte[2];
            //按照多少个扇区去擦除
            for (int i = 0; i < this.m_iSectorIndex.Length; i++)
            {
                // Same two-byte, low-first encoding as the page path; sector 300 becomes 0x2C,
                // 0x01.
                bytes[0] = (byte)(this.m_iSectorIndex[i] & 0xff);
                bytes[1] = (byte)((this.m_iSectorIndex[i] >> 8) & 0xff);
                // The last argument passed is 1024 for flash sizes below 256 and 2048 for 256 and
                // above.
                if (this.m_obBootLoader.m_ObDevice.m_IFlashSize < 256)//256和512的容量，它们的扇区和bank都不一样
                {
                    iRes = ATBLLIB.ATBL_ERASE(this.m_obBootLoader.m_hHandle, 1, bytes, 1024);
                }
                else
                {
                    iRes = ATBLLIB.ATBL_ERASE(this.m_obBootLoader.m_hHandle, 1, bytes, 2048);
                }
                if (iRes != CResult.RES_OK)
                {
                    return CResult.Convert(iRes);
                }
                // Cancel is checked only after a sector finishes. On cancel the method returns the
                // last result without DONE and keeps the list and counters, so the next Action
                // repeats the same list from the start.
                if (IsCancel())
                {
                    return iRes;
                }
                // Progress is updated before the callback, so the listener sees a count that
                // includes this sector.
                CalculatePercent();
                Callback(COperation.InfoType.ACTION);
            }
            CallCommand(Command.DONE);
            // Clearing the list means a later run without SetParameters erases the whole chip,
            // which reports its progress from a sector count of zero.
            this.m_iSectorIndex = null;
            this.m_iAllSectorNum = 0;
            return iRes;
        }
        ///重写的CalculatePercent()方法
        protected override void CalculatePercent()
        {
            // A zero total reports 100 without touching the counter, which also avoids a division
            // by zero.
            if (this.m_iAllSectorNum == 0)
            {
                this.m_ActionInfo.m_iPercent = 100;
                return;
            }
            this.m_iAddSectorNum++;
            // The cast truncates; with 3 sectors the reported steps are 33, 66, then 100.
            this.m_ActionInfo.m_iPercent = (int)(100 * ((m_iAddSectorNum * 1.0) / (this.m_iAllSectorNum * 1.0)));
        }

        /// <summary>
        /// 设置一些参数
        /// </summary>
        /// <param name="obj">传输的参数对象</param>
        public override void SetParameters(object obj)
        {
            // Any object that is not an int[], including null, leaves the list null and so selects
            // the whole-chip erase.
            this.m_iSectorIndex = obj as int[];
        }
    }
}
