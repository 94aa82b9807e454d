using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using RenvaTix;

namespace ElroNex
{
    /// <summary>
    /// Results of FileOperation.OpenFile; the pages test 1, 2 and 3 and take anything else as
    /// success.
    /// </summary>
    public enum EOpenFileResult
    {
        success = 0,
        filesEmpty = 1, // no file given, or it does not exist
        fileEmpty = 2,  // the file holds no data
        badFormat = 3,  // the file cannot be read as HEX, S-record or BIN
    }

    /// <summary>
    /// Loads a download file into an SFileInfo for the multi-file lists.
    /// </summary>
    public static class FileOperation
    {
        /// <summary>
        /// The caller sets FilePath, FileName and, for a BIN file, StartAddress. This fills
        /// FileSize, Filechecksum and partInfo, and for HEX/S-record files StartAddress with the
        /// file's own start address. Parts hold absolute addresses (a BIN file's data is placed at
        /// StartAddress) and at most 64 KB each, the size of HEXFILEPARTINFO.pData.
        /// </summary>
        public static int OpenFile(ref SFileInfo fileInfo)
        {
            if (string.IsNullOrEmpty(fileInfo.FilePath) || !File.Exists(fileInfo.FilePath))
            {
                return (int)EOpenFileResult.filesEmpty;
            }

            if (new FileInfo(fileInfo.FilePath).Length == 0)
            {
                return (int)EOpenFileResult.fileEmpty;
            }

            CProgramFile obProgramFile = new CProgramFile();
            if (obProgramFile.Open(fileInfo.FilePath, null) != (int)CResult.Result.RESULT_SUCCESS)
            {
                return (int)EOpenFileResult.badFormat;
            }

            int iElementCount = obProgramFile.GetElementCount();
            if (iElementCount == 0)
            {
                return (int)EOpenFileResult.fileEmpty;
            }

            uint uiFileStartAddress = 0;
            obProgramFile.GetStartAddress(out uiFileStartAddress);
            if (obProgramFile.m_Type != CFiles.Type.BIN)
            {
                fileInfo.StartAddress = uiFileStartAddress;
            }
            // Moves the file's data from its own start address to StartAddress (0 for HEX/S-record).
            uint uiOffset = fileInfo.StartAddress - uiFileStartAddress;

            fileInfo.FileSize = (int)obProgramFile.m_UiFileSize;
            fileInfo.Filechecksum = 0;
            fileInfo.partInfo = new List<HEXFILEPARTINFO>();

            obProgramFile.ResetElement();
            for (int i = 0; i < iElementCount; i++)
            {
                CFiles.CImageElement obElement = obProgramFile.GetElement();
                if (obElement == null)
                {
                    continue;
                }

                byte[] data = new byte[obElement.scElement.dwDataLength];
                Marshal.Copy(obElement.scElement.Data, data, 0, data.Length);

                for (int iPos = 0; iPos < data.Length; iPos += 0x10000)
                {
                    HEXFILEPARTINFO part = new HEXFILEPARTINFO();
                    part.PartSize = Math.Min(0x10000, data.Length - iPos);
                    part.PartStartAddress = obElement.scElement.dwAddress + uiOffset + (uint)iPos;
                    part.PartEndAddress = part.PartStartAddress + (uint)part.PartSize - 1;
                    Array.Copy(data, iPos, part.pData, 0, part.PartSize);
                    for (int j = 0; j < part.PartSize; j++)
                    {
                        part.PartChecksum += part.pData[j];
                    }
                    fileInfo.Filechecksum += part.PartChecksum;
                    fileInfo.partInfo.Add(part);
                }
            }
            // The elements' data belongs to the image, which lives as long as obProgramFile.
            GC.KeepAlive(obProgramFile);

            return (int)EOpenFileResult.success;
        }
    }
}
