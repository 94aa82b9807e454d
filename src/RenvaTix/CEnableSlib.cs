/*
 * Sends one command that enables the protected library area with a password and three page numbers
 * taken from the parameters, then reports completion.
 */
using System;
using System.Text;

namespace RenvaTix
{
    public class CEnableSlib : COperation
    {
        //操作所需的参数集
        public class CParameters
        {
            public uint m_uiPassword;
            public ushort m_usStartPage;
            public ushort m_usStartDataPage;
            public ushort m_usEndPage;
        }

        //操作参数
        private CParameters m_Parameters;

        public CEnableSlib(CBootLoader obBootLoader)
            : base(obBootLoader)
        {
            m_EmType = Type.ENSLIB;
            m_strName = CInfoStringName.GetInfoString("Info_Operation_EnableSlib");
        }

        protected override int InitAction()
        {
            return base.InitAction();
        }

        public override void SetParameters(object obj)
        {
            // Null for any other type; Action dereferences m_Parameters, so a CParameters must be
            // set first.
            m_Parameters = obj as CParameters;
        }

        protected override int Action()
        {
            int result = CResult.SUCCESS;
            // Page numbers pass through unchanged; a device error is converted and returned before
            // progress or DONE.
            result = ATBLLIB.ATBL_EnableSlib(m_obBootLoader.m_hHandle, m_Parameters.m_uiPassword, m_Parameters.m_usStartPage,
                                        m_Parameters.m_usStartDataPage, m_Parameters.m_usEndPage);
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
