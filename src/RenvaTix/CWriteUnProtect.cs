/*
 * Removes write protection with one command, then closes and reopens the interface, reconnects and
 * rereads the option bytes so the boot loader's state matches the device. It keeps the current
 * timeout and makes a single attempt.
 */
namespace RenvaTix
{
    /// <summary>
    /// 写解保护操作
    /// </summary>
    public class CWriteUnProtect : COperation
    {
        public CWriteUnProtect(CBootLoader obBootLoader)
            : base(obBootLoader)
        {
            m_EmType = Type.WRITE_UNPROTECT;
            m_strName = CInfoStringName.GetInfoString("Info_Operation_WRP_D");
        }

        protected override int InitAction()
        {
            return base.InitAction();
        }

        protected override int Action()
        {
            int result = CResult.SUCCESS;
            result = ATBLLIB.ATBL_WRITE_PERM_UNPROTECT(m_obBootLoader.m_hHandle);
            if (result != CResult.SUCCESS)
            {
                return CResult.Convert(result);
            }
            //重新初始化USB
            result = ATBLLIB.Interface_Close(m_obBootLoader.m_hHandle);
            int j = 0;
            // Five reopen tries, each after a 2 second wait; j reaches 5 only when all failed, and
            // the last open result is returned converted.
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
            // Connect's code is returned as it is, not converted.
            result = m_obBootLoader.Connect();
            if (result != CResult.SUCCESS)
            {
                return result; ;
            }
            result = m_obBootLoader.GetOptionByte();
            if (result != CResult.SUCCESS)
            {
                return result;
            }
            CalculatePercent();
            CallCommand(Command.DONE);
            return result;
        }

        /// <summary>
        /// Takes no parameters; whatever is passed is ignored.
        /// </summary>
        public override void SetParameters(object obj)
        {
            
        }
    }
}
