namespace ElroNex
{
    /// <summary>
    /// MCU state values shared by the pages.
    /// </summary>
    public class MCUStruct
    {
        /// <summary>
        /// SLIB status as kept in the pages' m_SlibStaus: 0 off, 1 on, 2 unknown.
        /// </summary>
        public enum Slib_Status
        {
            SLIB_DISABLE = 0,
            SLIB_ENABLE = 1,
            SLIB_UNKNOWN = 2,
        }
    }
}
