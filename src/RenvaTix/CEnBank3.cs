/*
 * Enables the third flash bank on the device. An optional remap command first sets the SPI flash
 * run mode, then the enable command is sent with the flash type, size and address from the
 * parameters. Either command failing ends the operation with its converted code, and progress and
 * DONE follow only after both succeed.
 */
using System;
using System.Text;

namespace RenvaTix
{
    /// <summary>
    /// 设置Bank3操作
    /// </summary>
    public class CEnBank3 : COperation
    {
        //操作所需的参数集
        public class CParameters
        {
            public bool m_bRemapFlag;
            public bool m_bNeedRemap;
            public byte m_bFlashType;
            public uint m_uiFlashSize;
            public uint m_uiFlashDA;
        }

        //操作参数
        private CParameters m_Parameters;

        public CEnBank3(CBootLoader obBootLoader)
            : base(obBootLoader)
        {
            m_EmType = Type.ENBANK3;
            m_strName = CInfoStringName.GetInfoString("Info_Operation_ENBANK3");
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
            //发送SPIMREMAP命令用于设置SPI FLASH的运行模式
            if (m_Parameters.m_bNeedRemap)
            {
                byte bRamappingmode = 0x00;
                // The flag maps to mode 0x01 when set and 0x00 otherwise; when m_bNeedRemap is
                // false no mode is sent and the flag has no effect.
                if (m_Parameters.m_bRemapFlag)
                {
                    bRamappingmode = 0x01;
                }
                else
                {
                    bRamappingmode = 0x00;
                }
                result = ATBLLIB.ATBL_SPIMREMAP(m_obBootLoader.m_hHandle, bRamappingmode);
                if (result != CResult.SUCCESS)
                {
                    return CResult.Convert(result);
                }
            }

            // The size is taken in KB and sent in bytes, so 256 becomes 262144.
            result = ATBLLIB.ATBL_EnableBank3(m_obBootLoader.m_hHandle, m_Parameters.m_bFlashType,
                m_Parameters.m_uiFlashSize * 1024, m_Parameters.m_uiFlashDA);
            if (result != CResult.SUCCESS)
            {
                return CResult.Convert(result);
            }
            CalculatePercent();
            CallCommand(Command.DONE);
            // result is SUCCESS here, since every failure has already returned.
            return result;
        }

    }
}
