/*
 * Keeps a 24-byte block of option bytes in named properties and converts it between a flat 24-byte
 * array (Set, Get) and a 48-byte stream in which each value is followed by its bitwise complement
 * (GetElementData, SetElementData). WRP0 to WRP3 act as one 32-bit write-protect mask: a clear bit
 * protects a group of consecutive sectors, bits 0 to 30 cover groups in order, and WRP3 bit 7
 * covers everything from group 31 on. The sector count and sectors-per-bit decide which WRP bytes
 * count as in use, and the mapping methods translate between sector indexes and mask bits.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenvaTix
{
    public class COptionByte
    {
        /// <summary>
        /// RDP and USER occupy slots 0 and 1 of the 24-byte layout; the low four bits of USER are
        /// mirrored by the four boolean flags below.
        /// </summary>
        public byte RDP { get; private set; }
        public byte USER { get; private set; }

        public byte Data0 { get; private set; }
        public byte Data1 { get; private set; }

        /// <summary>
        /// Slots 4 to 7. Each bit guards m_bSectorsPerBit consecutive sectors and is cleared to
        /// protect them or set to release them, so 0x00 protects the whole byte and 0xFF protects
        /// none of it.
        /// </summary>
        public byte WRP0 { get; private set; }
        public byte WRP1 { get; private set; }
        public byte WRP2 { get; private set; }
        public byte WRP3 { get; private set; }

        /// <summary>
        /// Copies of USER bits 0 to 3 in that order; every method that writes USER refreshes them
        /// from it, so they stay in step with USER.
        /// </summary>
        public bool m_BWDG_SW { get; private set; }
        public bool m_BnRST_STOP { get; private set; }
        public bool m_BRST_STDBY { get; private set; }
        public bool m_BBFB2 { get; private set; }

        /// <summary>
        /// Slots 8 and 9; in the 48-byte stream they move to offsets 16 and 18 because every value
        /// there takes two bytes.
        /// </summary>
        public byte EOPB0 { get; private set; }
        public byte RES1 { get; private set; }

        /// <summary>
        /// Slots 10 to 13, carried through both layouts; no method here interprets them.
        /// </summary>
        public byte HID0 { get; private set; }
        public byte HID1 { get; private set; }
        public byte HID2 { get; private set; }
        public byte HID3 { get; private set; }

        public byte RES2 { get; private set; }
        public byte RES3 { get; private set; }

        /// <summary>
        /// Slots 16 to 23; each has its own setter, and together they end both layouts.
        /// </summary>
        public byte BANK3KEY0 { get; private set; }
        public byte BANK3KEY1 { get; private set; }
        public byte BANK3KEY2 { get; private set; }
        public byte BANK3KEY3 { get; private set; }

        public byte BANK3KEY4 { get; private set; }
        public byte BANK3KEY5 { get; private set; }
        public byte BANK3KEY6 { get; private set; }
        public byte BANK3KEY7 { get; private set; }

        /// <summary>
        /// Sectors guarded by one WRP bit. SetWRP, the single-sector GetWRPMapSectorIndex and
        /// FilterWRPSectorIndexForWriteProtect divide by it, so they throw DivideByZeroException
        /// when it is zero.
        /// </summary>
        private byte m_bSectorsPerBit;
        /// <summary>
        /// Number of real sectors; it decides which WRP bytes are in use and where the residual
        /// range covered by WRP3 bit 7 ends.
        /// </summary>
        private int m_nSectorNums;
        /// <summary>
        /// Length of the array given to the constructor; GetElementData sizes its output as twice
        /// this, and both SetElementData overloads ignore shorter input.
        /// </summary>
        private int m_nOptionbytesLen = 0;

        /// <summary>
        /// Series 5 ignores bSectorsPerBit and always uses two sectors per bit. The array must hold
        /// at least 24 bytes because Set reads slots 0 to 23; a longer array is accepted, but its
        /// extra bytes only affect m_nOptionbytesLen.
        /// </summary>
        public COptionByte(int MCUSerials, int nSectorNums, byte bSectorsPerBit, byte[] optinByte)
        {
            this.m_nSectorNums = nSectorNums;
            if (MCUSerials == 5)
            {
                this.m_bSectorsPerBit = 2;
            }
            else
            {
                this.m_bSectorsPerBit = bSectorsPerBit;
            }
            this.m_nOptionbytesLen = optinByte.Length;
            this.Set(optinByte);
        }
        /// <summary>
        /// Sets the sectors number.
        /// </summary>
        /// <param name="nums">The new sectors numbers</param>
        public void SetSectorNum(int nums)
        {
            // Only the count changes and the WRP bytes are not rewritten, so IsWRP1Used to
            // IsWRP3Used and the mapping methods may start or stop considering bytes that already
            // hold values.
            this.m_nSectorNums = nums;
        }
        /// <summary>
        /// Writes the 24 fields in the same slot order Set reads, so Get right after Set reproduces
        /// the first 24 input bytes. The caller's array needs at least 24 elements, and the boolean
        /// flags are not written because USER already carries them.
        /// </summary>
        public void Get(byte[] optinByte)
        {
            optinByte[0] = RDP;
            optinByte[1] = USER;
            optinByte[2] = Data0;
            optinByte[3] = Data1;
            optinByte[4] = WRP0;
            optinByte[5] = WRP1;
            optinByte[6] = WRP2;
            optinByte[7] = WRP3;
            optinByte[8] = EOPB0;
            optinByte[9] = RES1;
            optinByte[10] = HID0;
            optinByte[11] = HID1;
            optinByte[12] = HID2;
            optinByte[13] = HID3;
            optinByte[14] = RES2;
            optinByte[15] = RES3;
            optinByte[16] = BANK3KEY0;
            optinByte[17] = BANK3KEY1;
            optinByte[18] = BANK3KEY2;
            optinByte[19] = BANK3KEY3;
            optinByte[20] = BANK3KEY4;
            optinByte[21] = BANK3KEY5;
            optinByte[22] = BANK3KEY6;
            optinByte[23] = BANK3KEY7;
        }
        public void Set(byte[] optinByte)
        {
            RDP = optinByte[0];
            USER = optinByte[1];
            Data0 = optinByte[2];
            Data1 = optinByte[3];
            WRP0 = optinByte[4];
            WRP1 = optinByte[5];
            WRP2 = optinByte[6];
            WRP3 = optinByte[7];
            EOPB0 = optinByte[8];
            RES1 = optinByte[9];
            HID0 = optinByte[10];
            HID1 = optinByte[11];
            HID2 = optinByte[12];
            HID3 = optinByte[13];
            RES2 = optinByte[14];
            RES3 = optinByte[15];
            BANK3KEY0 = optinByte[16];
            BANK3KEY1 = optinByte[17];
            BANK3KEY2 = optinByte[18];
            BANK3KEY3 = optinByte[19];
            BANK3KEY4 = optinByte[20];
            BANK3KEY5 = optinByte[21];
            BANK3KEY6 = optinByte[22];
            BANK3KEY7 = optinByte[23];

            // Flags are derived after the copy so they match the new USER; for example, USER 0xF5
            // gives WDG_SW true, nRST_STOP false, RST_STDBY true and BFB2 false.
            m_BWDG_SW = ((USER & 0x01) == 0) ? false : true;
            m_BnRST_STOP = ((USER & 0x02) == 0) ? false : true;
            m_BRST_STDBY = ((USER & 0x04) == 0) ? false : true;
            m_BBFB2 = ((USER & 0x08) == 0) ? false : true;
        }

        public void SetRDP(byte RDPValue)
        {
            RDP = RDPValue;
        }
        public void SetUSER(bool bWDG_SW, bool bnRST_STOP, bool bRST_STDBY, bool bBFB2)
        {
            m_BWDG_SW = bWDG_SW;
            m_BnRST_STOP = bnRST_STOP;
            m_BRST_STDBY = bRST_STDBY;
            m_BBFB2 = bBFB2;
            // USER is rebuilt rather than patched: the upper four bits are always forced to 1 and
            // the lower four come from the flags. Setting only WDG_SW and BFB2 therefore gives
            // 0xF9, whatever USER held before.
            USER = 0xF0;
            if (bWDG_SW)
            {
                USER |= 0x01;
            }
            if (bnRST_STOP)
            {
                USER |= 0x02;
            }
            if (bRST_STDBY)
            {
                USER |= 0x04;
            }
            if (bBFB2)
            {
                USER |= 0x08;
            }
        }
        public void SetData0(byte bData0)
        {
            Data0 = bData0;
        }

        public void SetData1(byte bData1)
        {
            Data1 = bData1;
        }

        public void SetEOPB0(byte EValue)
        {
            EOPB0 = EValue;
        }
        public void SetBANK3KEY0(byte Key)
        {
            BANK3KEY0 = Key;
        }

        public void SetBANK3KEY1(byte Key)
        {
            BANK3KEY1 = Key;
        }

        public void SetBANK3KEY2(byte Key)
        {
            BANK3KEY2 = Key;
        }

        public void SetBANK3KEY3(byte Key)
        {
            BANK3KEY3 = Key;
        }

        public void SetBANK3KEY4(byte Key)
        {
            BANK3KEY4 = Key;
        }

        public void SetBANK3KEY5(byte Key)
        {
            BANK3KEY5 = Key;
        }

        public void SetBANK3KEY6(byte Key)
        {
            BANK3KEY6 = Key;
        }

        public void SetBANK3KEY7(byte Key)
        {
            BANK3KEY7 = Key;
        }


        /// <summary>
        /// Each WRP byte spans eight bits times m_bSectorsPerBit sectors, so WRP1 matters only once
        /// the sector count passes the first byte's span. With two sectors per bit, WRP1 is in use
        /// above 16 sectors, WRP2 above 32 and WRP3 above 48.
        /// </summary>
        public bool IsWRP1Used()
        {
            return m_nSectorNums > (m_bSectorsPerBit * 8);
        }
        public bool IsWRP2Used()
        {
            return m_nSectorNums > (m_bSectorsPerBit * 8 * 2);
        }
        public bool IsWRP3Used()
        {
            return m_nSectorNums > (m_bSectorsPerBit * 8 * 3);
        }

        public void SetWRP(int nSectorIndex, bool bEnable)
        {
            byte bSectorsPerBit = this.m_bSectorsPerBit;
            // Bit position inside whichever WRP byte the index falls in, computed as the group
            // number modulo 8. With two sectors per bit, sector 37 is group 18, bit 2, mask 0x04.
            byte bValue = (byte)(1 << ((nSectorIndex / bSectorsPerBit) % 8));
            if (bEnable == true)
            {
                // Enabling clears the bit, so the mask is inverted for the AND below, while
                // disabling ORs in the plain mask; enabling sector 37 therefore does WRP2 &= 0xFB.
                bValue = (byte)(~bValue);
            }

            if (nSectorIndex < this.m_nSectorNums)
            {
                // With p sectors per bit, WRP0 takes sectors 0 to 8p-1, WRP1 takes 8p to 16p-1,
                // WRP2 takes 16p to 24p-1, WRP3 bits 0 to 6 take 24p to 31p-1, and bit 7 takes the
                // rest up to m_nSectorNums - 1. A negative index matches none of these and changes
                // nothing.
                if ((nSectorIndex >= 0) && (nSectorIndex <= ((bSectorsPerBit * 8) - 1)))
                {
                    WRP0 = ((bEnable == true) ? ((byte)(WRP0 & bValue)) : ((byte)(WRP0 | bValue)));
                }
                else if ((nSectorIndex >= (bSectorsPerBit * 8)) && (nSectorIndex <= ((bSectorsPerBit * 8 * 2) - 1)))
                {
                    WRP1 = ((bEnable == true) ? ((byte)(WRP1 & bValue)) : ((byte)(WRP1 | bValue)));
                }
                else if ((nSectorIndex >= (bSectorsPerBit * 8 * 2)) && (nSectorIndex <= ((bSectorsPerBit * 8 * 3) - 1)))
                {
                    WRP2 = ((bEnable == true) ? ((byte)(WRP2 & bValue)) : ((byte)(WRP2 | bValue)));
                }
                else if ((nSectorIndex >= (bSectorsPerBit * 8 * 3)) && (nSectorIndex <= (bSectorsPerBit * 8 * 3 + bSectorsPerBit * 7 - 1)))
                {
                    // This range holds only seven groups, 24 to 30, so the computed bit never
                    // reaches 7; with two sectors per bit it spans sectors 48 to 61.
                    WRP3 = ((bEnable == true) ? ((byte)(WRP3 & bValue)) : ((byte)(WRP3 | bValue)));
                }
                else if ((nSectorIndex >= (bSectorsPerBit * 8 * 3 + bSectorsPerBit * 7)) && (nSectorIndex <= this.m_nSectorNums - 1))
                {
                    // Every sector from group 31 up to the last real sector shares bit 7, so
                    // enabling any one of them protects all of them; with two sectors per bit and
                    // 80 sectors that is sectors 62 to 79.
                    WRP3 = ((bEnable == true) ? ((byte)(WRP3 & 0x7F)) : ((byte)(WRP3 | 0x80)));
                }
            }
            // for other region beyond actual sectors,always use WRP3.bit7 control it.
            else
            {
                // The index is not range-checked here, so any index at or past the count, however
                // large, toggles bit 7.
                WRP3 = ((bEnable == true) ? ((byte)(WRP3 & 0x7F)) : ((byte)(WRP3 | 0x80)));
            }
        }

        // map all wrp registers to the same write protect attribute.
        public void SetWRP(bool bEnableAll, bool needBank3)
        {
            // WRP0 is always written, while bytes that are not in use keep their previous value
            // rather than being reset.
            if (bEnableAll)
            {
                WRP0 = 0x00;
                if (IsWRP1Used() == true)
                {
                    WRP1 = 0x00;
                }
                if (IsWRP2Used() == true)
                {
                    WRP2 = 0x00;
                }
                // When bank 3 is needed and no sectors fall in WRP3, only bit 7 is cleared. When
                // WRP3 holds sectors, the whole byte is cleared. If neither holds, WRP3 is left as
                // it was.
                if (needBank3 == true && IsWRP3Used() == false)
                {
                    // wrp3 low 7bits reserved for bank region,if used bank region ,set it.
                    WRP3 = 0x7F;
                }
                else if (needBank3 == true && IsWRP3Used() == true)
                {
                    WRP3 = 0x00;
                }
                else if (IsWRP3Used() == true)
                {
                    WRP3 = 0x00;
                }
            }
            else
            {
                WRP0 = 0xFF;
                if (IsWRP1Used() == true)
                {
                    WRP1 = 0xFF;
                }
                if (IsWRP2Used() == true)
                {
                    WRP2 = 0xFF;
                }
                // Releasing sets WRP3 to 0xFF whenever bank 3 is needed or WRP3 is in use; both
                // branches write the same value.
                if (needBank3 == true)
                {
                    WRP3 = 0xFF;
                }
                else if (IsWRP3Used() == true)
                {
                    WRP3 = 0xFF;
                }
            }
        }
        public bool GetAllSectorsISWRPStatus(bool needBank3)
        {
            // Returns true only when every byte that counts is fully protected: WRP0 always, WRP1
            // and WRP2 when in use, all of WRP3 when it is in use, and just bit 7 when only bank 3
            // is needed. When neither of those applies, WRP3 is ignored.
            if (WRP0 != 0x00)
            {
                return false;
            }
            if (IsWRP1Used() == true && WRP1 != 0x00)
            {

                return false;
            }
            if (IsWRP2Used() == true && WRP2 != 0x00)
            {

                return false;
            }
            if (needBank3 == true && IsWRP3Used() == false && (WRP3 >> 7) != 0)
            {
                // wrp3 low 7bits reserved for bank region
                return false;
            }

            if (IsWRP3Used() == true && WRP3 != 0x00)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Get enabled write protect map index by option bytes.
        /// </summary>
        /// <param name="actualItemsNum">The actual items number in sectors list view</param>
        /// <returns>The all map index of enabled write protect</returns>
        public int[] GetWRPMapSectorIndex(int actualItemsNum)
        {
            // Builds the protected list by expanding every clear bit into its group of
            // m_bSectorsPerBit indexes, scanning the bytes from WRP0 to WRP3 and then the bit-7
            // tail.
            List<int> lstMap = new List<int>();
            byte bSectorsPerBit = this.m_bSectorsPerBit;
            int j = 0;

            for (j = 0; j < 8; j++)
            {
                // With two sectors per bit, WRP0 = 0xFE has only bit 0 clear and adds sectors 0
                // and 1. WRP0 is scanned whatever the sector count, so its groups can name indexes
                // past m_nSectorNums.
                if ((WRP0 & (1 << j)) == 0)
                {
                    for (int m = 0; m < bSectorsPerBit; m++)
                    {
                        lstMap.Add((j * bSectorsPerBit + m));
                    }
                }
            }

            if (IsWRP1Used() == true)
            {
                for (j = 0; j < 8; j++)
                {
                    if ((WRP1 & (1 << j)) == 0)
                    {
                        for (int m = 0; m < bSectorsPerBit; m++)
                        {
                            // The +8, +16 and +24 offsets continue the group numbering across
                            // bytes, so WRP1 bit 0 is group 8, which is sectors 16 and 17 at two
                            // per bit.
                            lstMap.Add((((j + 8) * bSectorsPerBit) + m));
                        }
                    }
                }
            }

            if (IsWRP2Used() == true)
            {
                for (j = 0; j < 8; j++)
                {
                    if ((WRP2 & (1 << j)) == 0)
                    {
                        for (int m = 0; m < bSectorsPerBit; m++)
                        {
                            lstMap.Add((((j + 16) * bSectorsPerBit) + m));
                        }

                    }
                }
            }
            if (IsWRP3Used() == true)
            {
                // wrp3 bit0 ~ bit 6 use n*7 sector
                for (j = 0; j < 7; j++)
                {
                    if ((WRP3 & (1 << j)) == 0)
                    {
                        for (int m = 0; m < bSectorsPerBit; m++)
                        {
                            lstMap.Add((((j + 24) * bSectorsPerBit) + m));
                        }

                    }
                }
            }
            // handle residual sectors protect
            if ((WRP3 & 0x80) == 0)
            {
                // A clear bit 7 protects two tail ranges. The first is real sectors from group 31
                // up to m_nSectorNums - 1, added only when WRP3 is in use. The second is list rows
                // from m_nSectorNums up to actualItemsNum - 1, added when the list shows more rows
                // than there are sectors.
                if (IsWRP3Used() == true)
                {
                    for (int i = (bSectorsPerBit * 8 * 3 + bSectorsPerBit * 7); i <= this.m_nSectorNums - 1; i++)
                    {
                        lstMap.Add(i);
                    }
                }

                if (actualItemsNum > this.m_nSectorNums)
                {
                    for (int i = this.m_nSectorNums; i <= actualItemsNum - 1; i++)
                    {
                        lstMap.Add(i);
                    }
                }
            }
            return lstMap.ToArray();
        }
        /// <summary>
        /// Get enabled write protect map index by option bytes with single sector index.
        /// </summary>
        /// <param name="nSectorIndex">The sector index to enable write protect</param>
        /// <param name="actualItemsNum">The actual items number in sectors list view</param>
        /// <returns>The all map index of enabled write protect</returns>
        public int[] GetWRPMapSectorIndex(int nSectorIndex, int actualItemsNum)
        {
            // Returns every index that shares nSectorIndex's WRP bit, that is, everything toggling
            // that sector affects, without reading the WRP bytes. With two sectors per bit, index
            // 37 gives group 18, and the WRP2 branch returns 36 and 37.
            List<int> lstMap = new List<int>();
            byte bSectorsPerBit = this.m_bSectorsPerBit;
            // j is the bit inside its byte; each branch below adds back the byte's group offset of
            // 0, 8, 16 or 24.
            byte j = (byte)((nSectorIndex / bSectorsPerBit) % 8);

            if (nSectorIndex < this.m_nSectorNums)
            {
                if ((nSectorIndex >= 0) && (nSectorIndex <= ((bSectorsPerBit * 8) - 1)))
                {
                    for (int i = 0; i < bSectorsPerBit; i++)
                    {
                        lstMap.Add((j * bSectorsPerBit) + i);
                    }
                }
                else if ((nSectorIndex >= (bSectorsPerBit * 8)) && (nSectorIndex <= ((bSectorsPerBit * 8 * 2) - 1)))
                {
                    for (int i = 0; i < bSectorsPerBit; i++)
                    {
                        lstMap.Add((j + 8) * bSectorsPerBit + i);
                    }
                }
                else if ((nSectorIndex >= (bSectorsPerBit * 8 * 2)) && (nSectorIndex <= ((bSectorsPerBit * 8 * 3) - 1)))
                {
                    for (int i = 0; i < bSectorsPerBit; i++)
                    {
                        lstMap.Add((j + 16) * bSectorsPerBit + i);
                    }
                }
                else if ((nSectorIndex >= (bSectorsPerBit * 8 * 3)) && (nSectorIndex <= (bSectorsPerBit * 8 * 3 + bSectorsPerBit * 7 - 1)))
                {
                    for (int i = 0; i < bSectorsPerBit; i++)
                    {
                        lstMap.Add((j + 24) * bSectorsPerBit + i);
                    }
                }
                else if ((nSectorIndex >= (bSectorsPerBit * 8 * 3 + bSectorsPerBit * 7)) && (nSectorIndex <= (actualItemsNum - 1)))
                {
                    // In the bit-7 range the result runs from group 31's first sector to
                    // actualItemsNum - 1, so it also takes in list rows past the real sectors. An
                    // index above actualItemsNum - 1, or a negative one, gives an empty result.
                    for (int i = (bSectorsPerBit * 8 * 3 + bSectorsPerBit * 7); i <= actualItemsNum - 1; i++)
                    {
                        lstMap.Add(i);
                    }
                }
            }
            else
            {
                // For an index at or past the sector count, the bit-7 range is added only when the
                // index is also at or past group 31 and within the list. The rows from
                // m_nSectorNums to actualItemsNum - 1 are always added, so the result is empty
                // when actualItemsNum <= m_nSectorNums.
                if (nSectorIndex >= (bSectorsPerBit * 8 * 3 + bSectorsPerBit * 7) && (nSectorIndex <= (actualItemsNum - 1)))
                {
                    for (int i = (bSectorsPerBit * 8 * 3 + bSectorsPerBit * 7); i <= actualItemsNum - 1; i++)
                    {
                        lstMap.Add(i);
                    }
                }

                for (int i = this.m_nSectorNums; i <= actualItemsNum - 1; i++)
                {
                    lstMap.Add(i);
                }
            }

            return lstMap.ToArray();
        }
        /// <summary>
        /// Filters the map for write protect.
        /// </summary>
        /// <param name="aSectorIndexs">The sector indexs.</param>
        /// <returns></returns>
        public int[] FilterWRPSectorIndexForWriteProtect(int[] aSectorIndexs)
        {
            // Turns sector indexes into WRP bit numbers 0 to 31 by dividing by m_bSectorsPerBit. A
            // bit number is skipped only when it equals the one just added, so repeats collapse
            // only when adjacent, as in a sorted list; with two sectors per bit, {0, 1, 2, 5}
            // gives {0, 1, 2}.
            List<int> lstMap = new List<int>();
            byte bSectorsPerBit = this.m_bSectorsPerBit;
            int nLastWRPIndex = -1;
            int nCurrentWRPIndex = -1;
            foreach (int sectorIndex in aSectorIndexs)
            {
                // Indexes at or above this threshold map straight to bit 31, added once, without
                // dividing.
                if (sectorIndex >= (1024 * 16 * 2))// nSectorIndex >= 512*64
                {
                    // WRP3.7
                    if (!lstMap.Contains(31))
                    {
                        lstMap.Add(31);
                    }
                    continue;
                }
                nCurrentWRPIndex = sectorIndex / bSectorsPerBit;
                if (nLastWRPIndex != nCurrentWRPIndex)
                {
                    // The first group number of 32 or more ends the scan, so that index and every
                    // later one, including any past the threshold, are not examined.
                    if (nCurrentWRPIndex >= 32)
                    {
                        break;
                    }
                    lstMap.Add(nCurrentWRPIndex);
                    nLastWRPIndex = nCurrentWRPIndex;
                }
            }
            return lstMap.ToArray();
        }

        /// <summary>
        /// Gets the element data.
        /// </summary>
        /// <returns></returns>
        public byte[] GetElementData()
        {
            // Each field takes two bytes, its value and then its bitwise complement, so RDP 0x12
            // becomes 0x12, 0xED. Writing up to offset 47 needs m_nOptionbytesLen of at least 24;
            // when it is larger, the extra tail bytes stay zero.
            byte[] data = new byte[m_nOptionbytesLen * 2];
            data[0] = RDP;
            data[1] = ((byte)~RDP);
            data[2] = USER;
            data[3] = ((byte)~USER);
            data[4] = Data0;
            data[5] = ((byte)~Data0);
            data[6] = Data1;
            data[7] = ((byte)~Data1);
            data[8] = WRP0;
            data[9] = ((byte)~WRP0);
            data[10] = WRP1;
            data[11] = ((byte)~WRP1);
            data[12] = WRP2;
            data[13] = ((byte)~WRP2);
            data[14] = WRP3;
            data[15] = ((byte)~WRP3);
            data[16] = EOPB0;
            data[17] = ((byte)~EOPB0);
            data[18] = RES1;
            data[19] = ((byte)~RES1);
            data[20] = HID0;
            data[21] = ((byte)~HID0);
            data[22] = HID1;
            data[23] = ((byte)~HID1);
            data[24] = HID2;
            data[25] = ((byte)~HID2);
            data[26] = HID3;
            data[27] = ((byte)~HID3);
            data[28] = RES2;
            data[29] = ((byte)~RES2);
            data[30] = RES3;
            data[31] = ((byte)~RES3);
            data[32] = BANK3KEY0;
            data[33] = ((byte)~BANK3KEY0);
            data[34] = BANK3KEY1;
            data[35] = ((byte)~BANK3KEY1);
            data[36] = BANK3KEY2;
            data[37] = ((byte)~BANK3KEY2);
            data[38] = BANK3KEY3;
            data[39] = ((byte)~BANK3KEY3);
            data[40] = BANK3KEY4;
            data[41] = ((byte)~BANK3KEY4);
            data[42] = BANK3KEY5;
            data[43] = ((byte)~BANK3KEY5);
            data[44] = BANK3KEY6;
            data[45] = ((byte)~BANK3KEY6);
            data[46] = BANK3KEY7;
            data[47] = ((byte)~BANK3KEY7);
            return data;
        }

        /// <summary>
        /// Sets the data of the element by c image element.
        /// </summary>
        /// <param name="obElement">The c image element.</param>
        public void SetElementData(CFiles.CImageElement obElement)
        {
            // Copies dwDataLength bytes from the element's unmanaged Data pointer into a managed
            // array before parsing.
            byte[] data = new byte[obElement.scElement.dwDataLength];
            System.Runtime.InteropServices.Marshal.Copy(obElement.scElement.Data, data, 0, (int)(obElement.scElement.dwDataLength));
            // Shorter input is ignored and every field keeps its value. Only even offsets are
            // read, and the complement bytes at odd offsets are skipped rather than checked;
            // reading up to offset 46 means at least 48 bytes are needed.
            if (data.Length < (m_nOptionbytesLen * 2))
            {
                return;
            }
            RDP = data[0];
            USER = data[2];
            Data0 = data[4];
            Data1 = data[6];
            WRP0 = data[8];
            WRP1 = data[10];
            WRP2 = data[12];
            WRP3 = data[14];
            EOPB0 = data[16];
            RES1 = data[18];
            HID0 = data[20];
            HID1 = data[22];
            HID2 = data[24];
            HID3 = data[26];
            RES2 = data[28];
            RES3 = data[30];
            BANK3KEY0 = data[32];
            BANK3KEY1 = data[34];
            BANK3KEY2 = data[36];
            BANK3KEY3 = data[38];
            BANK3KEY4 = data[40];
            BANK3KEY5 = data[42];
            BANK3KEY6 = data[44];
            BANK3KEY7 = data[46];

            // Same flag derivation as Set, so the flags follow the loaded USER.
            m_BWDG_SW = ((USER & 0x01) == 0) ? false : true;
            m_BnRST_STOP = ((USER & 0x02) == 0) ? false : true;
            m_BRST_STDBY = ((USER & 0x04) == 0) ? false : true;
            m_BBFB2 = ((USER & 0x08) == 0) ? false : true;
        }
        /// <summary>
        /// Sets the data of the element by byte[].
        /// </summary>
        /// <param name="data">The data.</param>
        public void SetElementData(byte[] data)
        {
            // Same parsing as the image-element overload, taking the 48-byte stream directly from
            // a managed array.
            if (data.Length < (m_nOptionbytesLen * 2))
            {
                return;
            }
            RDP = data[0];
            USER = data[2];
            Data0 = data[4];
            Data1 = data[6];
            WRP0 = data[8];
            WRP1 = data[10];
            WRP2 = data[12];
            WRP3 = data[14];
            EOPB0 = data[16];
            RES1 = data[18];
            HID0 = data[20];
            HID1 = data[22];
            HID2 = data[24];
            HID3 = data[26];
            RES2 = data[28];
            RES3 = data[30];
            BANK3KEY0 = data[32];
            BANK3KEY1 = data[34];
            BANK3KEY2 = data[36];
            BANK3KEY3 = data[38];
            BANK3KEY4 = data[40];
            BANK3KEY5 = data[42];
            BANK3KEY6 = data[44];
            BANK3KEY7 = data[46];

            m_BWDG_SW = ((USER & 0x01) == 0) ? false : true;
            m_BnRST_STOP = ((USER & 0x02) == 0) ? false : true;
            m_BRST_STDBY = ((USER & 0x04) == 0) ? false : true;
            m_BBFB2 = ((USER & 0x08) == 0) ? false : true;
        }
    }
}
