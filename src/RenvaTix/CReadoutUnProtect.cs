/*
 * Removes read protection from the device. Each attempt sends the unprotect command, closes and
 * reopens the interface, reconnects and reads the protection status, with at most two attempts,
 * stopping once the status shows no protection. That phase runs with a 20000 timeout, and the
 * configured timeout, scaled by 1000, is put back on every return from it. On success the option
 * bytes are reread so the boot loader holds the device's new state before DONE is raised.
 */
namespace RenvaTix
{
    /// <summary>
    /// 读保护解保护操作
    /// </summary>
    public class CReadoutUnProtect : COperation
    {
        public CReadoutUnProtect(CBootLoader obBootLoader)
            : base(obBootLoader)
        {
            m_EmType = Type.READOUT_UNPROTECT;
            m_strName = CInfoStringName.GetInfoString("Info_Operation_RDP_D");
        }

        protected override int InitAction()
        {
            return base.InitAction();
        }

        protected override int Action()
        {
            int result = CResult.SUCCESS;
            int iOldTimeOut = CConfig.GetTimeOut();
            result = ATBLLIB.SetTimeOut(m_obBootLoader.m_hHandle, 20000);
            //执行解除操作,如果芯片支持XOB会自动置位XOB
            int i;
            // A second attempt is made only when the first reconnect still reports protection.
            for (i = 0; i < 2; i++)
            {
                result = ATBLLIB.ATBL_READOUT_PERM_UNPROTECT(m_obBootLoader.m_hHandle);
                if (result != CResult.SUCCESS)
                {
                    ATBLLIB.SetTimeOut(m_obBootLoader.m_hHandle, (uint)iOldTimeOut * 1000);
                    return CResult.Convert(result);
                }
                //重新初始化USB
                result = ATBLLIB.Interface_Close(m_obBootLoader.m_hHandle);
                int j = 0;
                // Five reopen tries, each after 2 seconds; j stays 5 only if all failed, and the
                // last open result is converted and returned.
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
                    ATBLLIB.SetTimeOut(m_obBootLoader.m_hHandle, (uint)iOldTimeOut*1000);
                    return CResult.Convert(result);
                }
                System.Threading.Thread.Sleep(100);
                // Connect's code is returned as it is, not converted.
                result = m_obBootLoader.Connect();
                if (result != CResult.SUCCESS)
                {
                    ATBLLIB.SetTimeOut(m_obBootLoader.m_hHandle, (uint)iOldTimeOut * 1000);
                    return result; ;
                }
                bool bRDP = false;
                // Status is read over the new connection, after the command and the reopen.
                result = m_obBootLoader.GetReadOutProtectiosStatus(out bRDP);
                if (result != CResult.SUCCESS)
                {
                    ATBLLIB.SetTimeOut(m_obBootLoader.m_hHandle, (uint)iOldTimeOut * 1000);
                    return CResult.Convert(result);
                }
                if (bRDP == false)
                {
                    break;
                }
            }
            ATBLLIB.SetTimeOut(m_obBootLoader.m_hHandle, (uint)iOldTimeOut*1000);
            // i reaches 2 only when the device still reported read protection after both attempts.
            if (i == 2)
            {
                return CResult.SYS_READ_PROTECTION;
            }
            // Option bytes are reread only after the timeout has been restored.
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
