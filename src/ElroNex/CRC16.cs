namespace ElroNex
{
    /// <summary>
    /// CRC-16/CCITT-FALSE (polynomial 0x1021, initial value 0xFFFF, no reflection, no final XOR)
    /// of the frames exchanged with the keyboard.
    /// </summary>
    public static class CRC16
    {
        /// <summary>
        /// Takes the bytes written as hex (two chars each) and returns the CRC as 4 hex chars, low
        /// byte first. For example, the heartbeat frame "120000000000" + "0000" padded with '0' to
        /// 64 bytes gives 0x4ED2, returned as "D24E".
        /// </summary>
        public static string GetCrc_16(string hexString)
        {
            byte[] data = PublicCode.HexStr2Bytes(hexString);
            ushort crc = 0xFFFF;
            foreach (byte b in data)
            {
                crc ^= (ushort)(b << 8);
                for (int i = 0; i < 8; i++)
                {
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
                }
            }

            return (crc & 0xFF).ToString("X2") + (crc >> 8).ToString("X2");
        }
    }
}
