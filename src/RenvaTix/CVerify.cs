/*
 * Compares device memory with a program file that is already loaded, one image element per Action
 * call. SetVerifyFile supplies the file, and SetAddressOffset supplies an offset that is added to
 * every element address sent to ATBL_VERIFY. InitAction puts the file name into the operation
 * name, calls ResetElement and reports the path and size. DONE is reported once GetElement returns
 * null.
 */
using System;

namespace RenvaTix
{
	public class CVerify : COperation
	{
		private CProgramFile m_obProgramFile;
		/// <summary>
		/// Stays zero unless SetAddressOffset is called, and is kept across runs of this object.
		/// </summary>
		private uint m_uiAddressOffset;

		public CVerify (CBootLoader obBootLoader): base(obBootLoader)
		{
			m_EmType = Type.VERIFY;
			m_strName = CInfoStringName.GetInfoString("Info_Operation_Verify");
		}

		public void SetVerifyFile(CProgramFile obVerifyFile)
		{
			m_obProgramFile = obVerifyFile;
		}

		public void SetAddressOffset(uint uiAddressOffset)
		{
			m_uiAddressOffset = uiAddressOffset;
		}

		protected override int InitAction ()
		{
			if (m_obProgramFile == null)
			{
				return CResult.UNKNOWN_ERROR;
			}

			string tmpStr = m_obProgramFile.m_StrPath;
			// Takes the text after the last directory separator; a path with none makes Substring
			// throw.
			string tmpFileName = tmpStr.Substring(tmpStr.LastIndexOf(System.IO.Path.DirectorySeparatorChar)).Substring(1);
			// Example: a path ending in app.hex appends "------(app.hex)" to the verify name.
			m_strName = CInfoStringName.GetInfoString("Info_Operation_Verify") + "------(" + tmpFileName + ")";

			base.InitAction();

			int iRet = 0;

			m_obProgramFile.ResetElement();

			m_InitInfo.m_strFilePath = m_obProgramFile.m_StrPath;
			m_InitInfo.m_uiFileSize = m_obProgramFile.m_UiFileSize;

			return iRet;
		}

		protected override int Action ()
		{
			if (m_obProgramFile == null)
			{
				return CResult.UNKNOWN_ERROR;
			}

			int iRet = 0;

			m_obProgramFile.GetElementCount();
			CFiles.CImageElement obElement = m_obProgramFile.GetElement();
			if (obElement != null)
			{

				iRet = ATBLLIB.ATBL_VERIFY(m_obBootLoader.m_hHandle, (obElement.scElement.dwAddress + m_uiAddressOffset), obElement.scElement.Data, obElement.scElement.dwDataLength, m_obProgramFile.m_bOptimize?1:0);
				if(iRet != 0)
				{
					// The library's CMD_NOT_ALLOWED code is reported as
					// PROGRAM_VERIFY_DATA_NOT_MATCHING; any other code goes to Convert unchanged.
					if (iRet == ATBLLIB.CMD_NOT_ALLOWED)
					{
						iRet = CResult.PROGRAM_VERIFY_DATA_NOT_MATCHING;
					}
                    return CResult.Convert(iRet);
				}

				CalculatePercent();
			}
			else
			{
				CallCommand(Command.DONE);
			}
			return iRet;
		}

		public override void SetParameters (object obj) { }


		protected override void CalculatePercent()
		{
			m_ActionInfo.m_uiFileStatus = m_obProgramFile.m_uiFileStatus;

			m_ActionInfo.m_iPercent = (int)(100.0 * m_obProgramFile.m_uiFileStatus / m_obProgramFile.m_UiFileSize);
		}

	}//end of class CVerify :
}// end of namespace RenvaTix
