/*
 * Reads device memory into a new program file and saves that file to the path in CParameters.
 * InitAction lays out the file through CProgramFile.Create, using the chosen sector indexes and
 * bank-3 size, and reports the path and size. Each Action call uploads the address range of one
 * image element into that element's data buffer, advances with SetElement and updates progress.
 * Once GetElement returns null, the file is saved and DONE is reported.
 */
using System;


namespace RenvaTix
{
	public class CUpload : COperation
	{
		private CProgramFile m_obProgramFile;

		private CParameters m_Parameters;

		public class CParameters
		{
			public int[] m_aSectorIndexs;
			public string m_strUploadPathFile = "";
			public int m_bank3Size;

			public CParameters()
			{
			}
		}

		public CUpload (CBootLoader obBootLoader): base(obBootLoader)
		{
			m_EmType = Type.UPLOAD;
			m_strName = CInfoStringName.GetInfoString("Info_Operation_Upload");
		}


		protected override int InitAction ()
		{
			base.InitAction();

			int iRet = 0;

			if (m_obProgramFile == null)
			{
				m_obProgramFile = new CProgramFile();
				if (m_obProgramFile == null)
				{
					return CResult.UNKNOWN_ERROR;
				}
			}

			m_obProgramFile.SetSectorIndexsForCreate(m_Parameters.m_aSectorIndexs);
			m_obProgramFile.SetBank3SizeForCreate(m_Parameters.m_bank3Size);

			iRet = m_obProgramFile.Create(m_obBootLoader.m_ObDevice);
			if (iRet != 0)
			{
				return iRet;
			}

			m_InitInfo.m_strFilePath = m_Parameters.m_strUploadPathFile;
			m_InitInfo.m_uiFileSize = m_obProgramFile.m_UiFileSize;

			return iRet;
		}


		protected override int Action ()
		{
			int iRet = 0;

			m_obProgramFile.GetElementCount();
			CFiles.CImageElement obElement = m_obProgramFile.GetElement();
			if (obElement != null)
			{
				iRet = ATBLLIB.ATBL_UPLOAD(m_obBootLoader.m_hHandle, obElement.scElement.dwAddress, obElement.scElement.Data, obElement.scElement.dwDataLength);

				if(iRet != 0)
				{
                    return CResult.Convert(iRet);
				}

				iRet = m_obProgramFile.SetElement();
				if (iRet != 0)
				{
					return iRet;
				}

				CalculatePercent();
			}
			else
			{
				iRet = m_obProgramFile.Save(m_Parameters.m_strUploadPathFile);
				if (iRet != 0)
				{
					return iRet;
				}

				CallCommand(Command.DONE);
			}

			return iRet;
		}

		public override void SetParameters (object obj)
		{
			// The argument must be a CParameters; any other object leaves m_Parameters null, and
			// InitAction then throws when it reads the sector indexes.
			m_Parameters = obj as CParameters;
		}

		protected override void CalculatePercent()
		{
			m_ActionInfo.m_uiFileStatus = m_obProgramFile.m_uiFileStatus;

			// Example: 3072 of 8192 bytes read gives 37.5, which is truncated to 37.
			m_ActionInfo.m_iPercent = (int)(100.0 * m_obProgramFile.m_uiFileStatus / m_obProgramFile.m_UiFileSize);
		}
	}//end of class CUpload :
}// end of namespace RenvaTix
