/*
 * Writes a 4-byte serial number to a device address and checks it. The number is laid out least
 * significant byte first and copied to unmanaged memory. That buffer is downloaded, then verified
 * against the device at the same address.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace RenvaTix
{
    public class CWriteSN : COperation
    {
        //操作所需的参数集
        public class CParameters
        {
            public uint m_uiAddr;
            public uint m_uiSNNum;
            public uint m_uiSNStep;
        }

        //操作参数
        private CParameters m_Parameters;

        public CWriteSN(CBootLoader obBootLoader)
            : base(obBootLoader)
        {
            m_EmType = Type.WRITESN;
            m_strName = CInfoStringName.GetInfoString("Info_Operation_WRITESN");
        }

        protected override int InitAction()
        {
            return base.InitAction();
        }

        public override void SetParameters(object obj)
        {
            m_Parameters = obj as CParameters;
        }

        protected override int Action()
        {
            int result = CResult.SUCCESS;
            
            Byte[] Data = new Byte[4];
            // Little-endian layout, so 0x12345678 is stored as 78 56 34 12.
            Data[3] = (Byte)((m_Parameters.m_uiSNNum >> 24) & 0xff);
            Data[2] = (Byte)((m_Parameters.m_uiSNNum & 0xff0000) >> 16);
            Data[1] = (Byte)((m_Parameters.m_uiSNNum & 0xff00) >> 8);
            Data[0] = (Byte)(m_Parameters.m_uiSNNum & 0xff);

            //分配非托管内存来传递Data数据
            IntPtr paraPtr = Marshal.AllocHGlobal(4);
            // The unmanaged buffer is freed on every return path after this, both failure paths
            // included.
            Marshal.Copy(Data, 0, paraPtr, 4);

            result = ATBLLIB.ATBL_DNLOAD(m_obBootLoader.m_hHandle, m_Parameters.m_uiAddr, paraPtr, 4, 0);
            if (result != CResult.SUCCESS)
            {
                Marshal.FreeHGlobal(paraPtr);
                return CResult.Convert(result); ;
            }
            // Verification uses the same address and buffer as the download, so it checks exactly
            // the four bytes just written.
            result = ATBLLIB.ATBL_VERIFY(m_obBootLoader.m_hHandle, m_Parameters.m_uiAddr, paraPtr, 4, 0);
            if (result != CResult.SUCCESS)
            {
                Marshal.FreeHGlobal(paraPtr);
                return CResult.Convert(result);
            }
            Marshal.FreeHGlobal(paraPtr);
            CalculatePercent();
            CallCommand(Command.DONE);
            return result;
        }
    }
}
