/*
 * Sets read-out protection at level 1 or 2 through the bootloader library, then reopens the
 * interface and reconnects before it reports DONE. At level 1 the status is read first. If
 * protection is already on, DONE is reported after a short pause, with no command sent and no
 * reconnect. Level 2 is sent regardless of the status. Reopening is tried up to five times, two
 * seconds apart.
 */
using System;
using System.Threading;

namespace RenvaTix
{
	public class CReadoutProtect : COperation
	{
		private byte m_protectLevel = 1;

		public CReadoutProtect(CBootLoader obBootLoader):base(obBootLoader)
		{
			m_EmType = Type.READOUT_PROTECT;
			m_strName = CInfoStringName.GetInfoString("Info_Operation_RDP_E");
		}

		public override void SetParameters (object obj)
		{
			// The argument must be a boxed byte: unboxing an int or any other type throws
			// InvalidCastException.
			m_protectLevel = (byte)obj;
		}

		protected override int InitAction ()
		{
			return base.InitAction();
		}

		protected override int Action ()
		{
			int iRet = 0;

			if (m_protectLevel == 1)
			{
				bool isRDP = false;
				iRet = m_obBootLoader.GetReadOutProtectiosStatus(out isRDP);
				if (iRet != 0)
				{
					return CResult.Convert(iRet);
				}
				if (isRDP)
				{
					//send callback
					Thread.Sleep(500);
					CalculatePercent();
					CallCommand(Command.DONE);
					return 0;
				}

				iRet = ATBLLIB.ATBL_READOUT_PROTECT(m_obBootLoader.m_hHandle);
				if (iRet != 0)
				{
                    return CResult.Convert(iRet);
				}
			}
			else if(m_protectLevel == 2)
            {

				bool isRDP = false;
				iRet = m_obBootLoader.GetReadOutProtectiosStatus(out isRDP);
				if (iRet != 0)
				{
					return CResult.Convert(iRet);
				}
				// The status does not tell level 1 from level 2, so level 2 is sent even when
				// protection is already on.

				iRet = ATBLLIB.ATBL_READOUT_PROTECT_LEVEL(m_obBootLoader.m_hHandle, 2);
				if (iRet != 0)
				{
					return CResult.Convert(iRet);
				}
			}
			else
            {
				return CResult.UNKNOWN_ERROR;
			}

			iRet = ATBLLIB.Interface_Close(m_obBootLoader.m_hHandle);
			int i;
			// i keeps its value after the loop, so i == 5 means every open failed and iRet holds
			// the last open error.
			for (i = 0; i < 5; i++)
            {
				Thread.Sleep(2000);
				iRet = ATBLLIB.Interface_Open(m_obBootLoader.m_hHandle);
				if(iRet == 0)
                {
					break;
				}
			}

			if(i == 5)
            {
				return CResult.Convert(iRet);
			}

			Thread.Sleep(100);
			iRet = m_obBootLoader.Connect();
			if (iRet != 0)
			{
				return iRet;
			}

			//send callback
			CalculatePercent();
			CallCommand(Command.DONE);

			return iRet;
		}


	}//end of class CReadoutProtect :
}// end of namespace RenvaTix
