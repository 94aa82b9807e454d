using System;

namespace RenvaTix
{
    /// <summary>
    /// One device of the device list (DeviceList.txt), as CDeviceManager builds it.
    /// </summary>
    public class CDevice
    {
        public string m_StrPID;
        public string m_StrSerial;
        public string m_StrName;
        public string m_StrTarget;
        /// <summary>
        /// Flash size in KB.
        /// </summary>
        public int m_IFlashSize;
        public int m_IPageSize;
        public uint m_UiFlashSizeAdd;
        public uint m_UiOptionByteAddress;
        public uint m_UiOptionByteLen;
        public byte m_BSectorsPerBit;
        public CMapping m_CMapping;
    }

    /// <summary>
    /// The device's flash layout: one MAPPINGSECTOR per sector, indexed from 0.
    /// </summary>
    public class CMapping
    {
        public string m_StrTarget;
        public short m_SPacketSize;
        public Files.MAPPINGSECTOR[] m_AMappingSector;

        public int GetSectorNums()
        {
            return m_AMappingSector.Length;
        }
    }
}
