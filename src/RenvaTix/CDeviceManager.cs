/*
 * Each lookup reads DeviceList.txt again from the folder of this assembly's file. Lines are split
 * at ';' and kept only with exactly DEVICE_FIELDS.COUNT fields. PID and chip series are compared
 * without regard to case. GetDevice also needs the flash size in KB to match, and it builds its
 * CDevice from the first matching line. GetFlashSizeAddress takes the first line that matches PID
 * and series, whatever its flash size. Numeric fields are decimal or 0x-prefixed hex.
 */
using System;
using System.Globalization;
using System.IO;

namespace RenvaTix
{
    /// <summary>
    /// Looks devices up in DeviceList.txt beside this assembly. Each line that is not blank or a
    /// '#' comment describes one device with ';'-separated fields, in the order of DEVICE_FIELDS.
    /// </summary>
    public static class CDeviceManager
    {
        private const string DEVICE_LIST = "DeviceList.txt";

        /// <summary>
        /// COUNT is not a field: it equals the number of fields (16), so a line with more or fewer
        /// ';'-separated parts is dropped.
        /// </summary>
        private enum DEVICE_FIELDS
        {
            PID, SERIES, FLASH_KB, SERIAL, NAME, TARGET, MAPPING_TARGET, PACKET_SIZE,
            FLASH_START, SECTOR_COUNT, SECTOR_SIZE, PAGE_SIZE, FLASH_SIZE_ADDRESS,
            OPTIONBYTE_ADDRESS, OPTIONBYTE_LEN, SECTORS_PER_BIT, COUNT
        }

        /// <summary>
        /// The device whose PID, chip series and flash size (KB) match, or null.
        /// </summary>
        public static CDevice GetDevice(string strPID, string strChipSeries, int nFlashSize)
        {
            // A missing list file yields no lines, so the result is null.
            foreach (string[] fields in ReadDeviceList())
            {
                // Match is tested first, so FLASH_KB is parsed only on lines whose PID and series
                // fit; a non-numeric value there makes int.Parse throw rather than skip the line.
                if (Match(fields, strPID, strChipSeries) && int.Parse(fields[(int)DEVICE_FIELDS.FLASH_KB]) == nFlashSize)
                {
                    return MakeDevice(fields);
                }
            }
            return null;
        }

        /// <summary>
        /// The flash-size register address of the first device with this PID and chip series, or 0.
        /// </summary>
        public static uint GetFlashSizeAddress(string strPID, string strChipSeries)
        {
            foreach (string[] fields in ReadDeviceList())
            {
                if (Match(fields, strPID, strChipSeries))
                {
                    return ParseUInt(fields[(int)DEVICE_FIELDS.FLASH_SIZE_ADDRESS]);
                }
            }
            return 0;
        }

        private static bool Match(string[] fields, string strPID, string strChipSeries)
        {
            return string.Equals(fields[(int)DEVICE_FIELDS.PID], strPID, StringComparison.OrdinalIgnoreCase)
                && string.Equals(fields[(int)DEVICE_FIELDS.SERIES], strChipSeries, StringComparison.OrdinalIgnoreCase);
        }

        private static System.Collections.Generic.List<string[]> ReadDeviceList()
        {
            System.Collections.Generic.List<string[]> list = new System.Collections.Generic.List<string[]>();
            // The path is built from the assembly's location, not from the working directory.
            string strPath = Path.Combine(Path.GetDirectoryName(typeof(CDeviceManager).Assembly.Location), DEVICE_LIST);
            if (!File.Exists(strPath))
            {
                return list;
            }
            foreach (string strLine in File.ReadAllLines(strPath))
            {
                string strTrim = strLine.Trim();
                // The trim comes first, so indented '#' lines and whitespace-only lines are
                // skipped too.
                if (strTrim.Length == 0 || strTrim.StartsWith("#"))
                {
                    continue;
                }
                string[] fields = strTrim.Split(';');
                if (fields.Length != (int)DEVICE_FIELDS.COUNT)
                {
                    continue;
                }
                for (int i = 0; i < fields.Length; i++)
                {
                    // Spaces around each ';' are removed, so they affect neither matching nor
                    // parsing.
                    fields[i] = fields[i].Trim();
                }
                list.Add(fields);
            }
            return list;
        }

        private static uint ParseUInt(string str)
        {
            // "0x1F" and "0X1F" both give 31; a value without the prefix is parsed as decimal, so
            // "1F" alone throws.
            if (str.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                return uint.Parse(str.Substring(2), NumberStyles.HexNumber);
            }
            return uint.Parse(str);
        }

        private static CDevice MakeDevice(string[] fields)
        {
            CDevice obDevice = new CDevice();
            obDevice.m_StrPID = fields[(int)DEVICE_FIELDS.PID];
            obDevice.m_StrSerial = fields[(int)DEVICE_FIELDS.SERIAL];
            obDevice.m_StrName = fields[(int)DEVICE_FIELDS.NAME];
            obDevice.m_StrTarget = fields[(int)DEVICE_FIELDS.TARGET];
            obDevice.m_IFlashSize = int.Parse(fields[(int)DEVICE_FIELDS.FLASH_KB]);
            obDevice.m_IPageSize = (int)ParseUInt(fields[(int)DEVICE_FIELDS.PAGE_SIZE]);
            obDevice.m_UiFlashSizeAdd = ParseUInt(fields[(int)DEVICE_FIELDS.FLASH_SIZE_ADDRESS]);
            obDevice.m_UiOptionByteAddress = ParseUInt(fields[(int)DEVICE_FIELDS.OPTIONBYTE_ADDRESS]);
            obDevice.m_UiOptionByteLen = ParseUInt(fields[(int)DEVICE_FIELDS.OPTIONBYTE_LEN]);
            obDevice.m_BSectorsPerBit = (byte)ParseUInt(fields[(int)DEVICE_FIELDS.SECTORS_PER_BIT]);

            CMapping obMapping = new CMapping();
            obMapping.m_StrTarget = fields[(int)DEVICE_FIELDS.MAPPING_TARGET];
            obMapping.m_SPacketSize = (short)ParseUInt(fields[(int)DEVICE_FIELDS.PACKET_SIZE]);
            // The sector layout comes from just three fields: all sectors are the same size and
            // follow each other from FLASH_START.
            uint uiStart = ParseUInt(fields[(int)DEVICE_FIELDS.FLASH_START]);
            uint uiCount = ParseUInt(fields[(int)DEVICE_FIELDS.SECTOR_COUNT]);
            uint uiSize = ParseUInt(fields[(int)DEVICE_FIELDS.SECTOR_SIZE]);
            // A SECTOR_COUNT of 0 gives an empty mapping with no sectors.
            obMapping.m_AMappingSector = new Files.MAPPINGSECTOR[uiCount];
            for (uint i = 0; i < uiCount; i++)
            {
                Files.MAPPINGSECTOR Sector = new Files.MAPPINGSECTOR();
                Sector.Nmae = "Page " + i.ToString();
                // With FLASH_START 0x08000000 and SECTOR_SIZE 0x800, sector 2 starts at
                // 0x08001000.
                Sector.dwStartAddress = uiStart + i * uiSize;
                Sector.dwAliasedAddress = Sector.dwStartAddress;
                // The sector index equals the array position, so a lookup by dwSectorIndex finds
                // sector i at slot i.
                Sector.dwSectorIndex = i;
                Sector.dwSectorSize = uiSize;
                Sector.bSectorType = 0;
                // All four use flags are set to 1 on every sector.
                Sector.UseForOperation = 1;
                Sector.UseForErase = 1;
                Sector.UseForUpload = 1;
                Sector.UseForWriteProtect = 1;
                obMapping.m_AMappingSector[i] = Sector;
            }
            obDevice.m_CMapping = obMapping;
            return obDevice;
        }
    }
}
