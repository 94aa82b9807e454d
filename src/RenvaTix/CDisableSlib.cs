/*
 * Sends the password-protected disable command for the protected library area to the device
 * through the boot loader handle. When the device answers success or 65, the interface is
 * reopened, the boot loader reconnects and the option bytes are reread, so the boot loader's state
 * matches the device. The command runs under a 20000 timeout, and the configured timeout is put
 * back before the interface is closed or the method returns.
 */
using System;
using System.Text;

namespace RenvaTix
{
    public class CDisableSlib : COperation
    {
        //操作所需的参数集
        public class CParameters
        {
            public uint m_uiPassword;
        }

        //操作参数
        private CParameters m_Parameters;

        public CDisableSlib(CBootLoader obBootLoader)
            : base(obBootLoader)
        {
            m_EmType = Type.DISSLIB;
            m_strName = CInfoStringName.GetInfoString("Info_Operation_DisableSlib");
        }

        protected override int InitAction()
        {
            return base.InitAction();
        }

        public override void SetParameters(object obj)
        {
            // `as` yields null for anything other than a CParameters, and Action reads
            // m_uiPassword without a check, so a CParameters must be set before the operation
            // runs.
            m_Parameters = obj as CParameters;
        }

        protected override int Action()
        {
            int result = CResult.SUCCESS;
            int result2 = CResult.SUCCESS;
            int iOldTimeOut = CConfig.GetTimeOut();
            result = ATBLLIB.SetTimeOut(m_obBootLoader.m_hHandle, 20000);
            result = ATBLLIB.ATBL_DisableSlib(m_obBootLoader.m_hHandle, m_Parameters.m_uiPassword);
            if (result == CResult.SUCCESS || result == 65)
            {
                // The saved configuration value is scaled by 1000 when restored, so a setting of 5
                // is passed as 5000.
                ATBLLIB.SetTimeOut(m_obBootLoader.m_hHandle, (uint)iOldTimeOut * 1000);
                result2 = ATBLLIB.Interface_Close(m_obBootLoader.m_hHandle);
                int j = 0;
                // Up to five reopen attempts, each after a 2 second wait, so about 10 seconds
                // before giving up; j is still 5 only when every attempt failed.
                for (j = 0; j < 5; j++)
                {
                    System.Threading.Thread.Sleep(2000);
                    result2 = ATBLLIB.Interface_Open(m_obBootLoader.m_hHandle);
                    if (result2 == CResult.SUCCESS)
                    {
                        break;
                    }
                }
                if (j == 5)
                {
                    return CResult.Convert(result2);
                }
                System.Threading.Thread.Sleep(100);
                // Connect's code is returned as it is, not converted.
                result2 = m_obBootLoader.Connect();
                if (result2 != CResult.SUCCESS)
                {
                    return result2; ;
                }
                // Rereads the option bytes over the new connection before progress and DONE are
                // reported.
                result2 = m_obBootLoader.GetOptionByte();
                if (result2 != CResult.SUCCESS)
                {
                    return result2;
                }
                CalculatePercent();
                CallCommand(Command.DONE);
                // The DisableSlib result is returned, so a 65 goes through Convert even after
                // a good reconnect.
                return CResult.Convert(result);
               
            }
            // The failing path also restores the timeout and returns the converted code of the
            // disable command.
            ATBLLIB.SetTimeOut(m_obBootLoader.m_hHandle, (uint)iOldTimeOut * 1000);
            return CResult.Convert(result);
        }
    }
}
