/*
 * Write-protects flash sectors. The requested sector indexes are filtered through the boot
 * loader's option byte object and sent to the device. The interface is then reopened, the
 * connection renewed and the option bytes reread, and any failing step returns its code at once.
 */
namespace RenvaTix
{
    /// <summary>
    /// 写保护操作
    /// </summary>
    public class CWriteProtect : COperation
    {
        private int[] m_iSectorIndex;

        public CWriteProtect(CBootLoader obBootLoader)
            : base(obBootLoader)
        {
            m_EmType = Type.WRITE_PROTECT;
            m_strName = CInfoStringName.GetInfoString("Info_Operation_WRP_E");
        }

        protected override int InitAction()
        {
            return base.InitAction();
        }

        protected override int Action()
        {
            int result = CResult.SUCCESS;
            // Only the indexes that the option byte object keeps are sent.
            int[] PickedSectorIndex = m_obBootLoader.m_ObOptionByte.FilterWRPSectorIndexForWriteProtect(m_iSectorIndex);
            byte[] bSectorIndex = new byte[PickedSectorIndex.Length];
            for (int i = 0; i < bSectorIndex.Length; i++)
            {
                // Each index is narrowed to its low 8 bits, so 300 becomes 44; the count is also
                // sent as a byte.
                bSectorIndex[i] = (byte)PickedSectorIndex[i];
            }
            result = ATBLLIB.ATBL_WRITE_PROTECT(m_obBootLoader.m_hHandle, (byte)bSectorIndex.Length, bSectorIndex);
            if (result != CResult.SUCCESS)
            {
                return CResult.Convert(result);
            }
            //重新初始化USB
            result = ATBLLIB.Interface_Close(m_obBootLoader.m_hHandle);
            int j = 0;
            // Up to five reopen tries, each after 2 seconds; j stays 5 only if all failed.
            for (j = 0; j < 5; j++)
            {
                System.Threading.Thread.Sleep(2000);
                result = ATBLLIB.Interface_Open(m_obBootLoader.m_hHandle);
                if (result == CResult.SUCCESS)
                {
                    break;
                }
            }
            if (j == 5)
            {
                return CResult.Convert(result);
            }
            System.Threading.Thread.Sleep(100);
            result = m_obBootLoader.Connect();
            if (result != CResult.SUCCESS)
            {
                return result; ;
            }
            // Rereading the option bytes lets the boot loader see the new protection state.
            result = m_obBootLoader.GetOptionByte();
            if (result != CResult.SUCCESS)
            {
                return result;
            }
            CalculatePercent();
            CallCommand(Command.DONE);
            return result;
        }

        public override void SetParameters(object obj)
        {
            // Null if obj is not an int array.
            m_iSectorIndex = obj as int[];
        }
    }
}
