/*
 * Writes a caller-supplied option byte array to the device through the boot loader and reports
 * completion.
 */
using System;
using System.Text;

namespace RenvaTix
{
    public class CWriteOptionBytes : COperation
    {
        private Byte[] m_OptionBytes; 

        public CWriteOptionBytes(CBootLoader obBootLoader)
            : base(obBootLoader)
        {
            m_EmType = Type.WRITEOPTIONBYTES;
            m_strName = CInfoStringName.GetInfoString("Info_Operation_WRITEOPTIONBYTES");
        }

        protected override int InitAction()
        {
            return base.InitAction();
        }
        public override void SetParameters(object obj)
        {
            // A direct cast: a non-array object throws InvalidCastException here, while null is
            // stored and handed on to the load.
            m_OptionBytes = (Byte[])obj;
        }
        protected override int Action()
        {
            int result = CResult.SUCCESS;
            // Failure is converted and returned; progress and DONE follow only success.
            result = m_obBootLoader.LoadOptionByteToDevice(m_OptionBytes);
            if (result != CResult.SUCCESS)
            {
                
                return CResult.Convert(result);
            }
            CalculatePercent();
            CallCommand(Command.DONE);
            return result;

        }
    }
}
