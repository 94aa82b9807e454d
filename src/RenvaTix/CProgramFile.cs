using System;
using System.Collections.Generic;

namespace RenvaTix
{
    /// <summary>
    /// A program image: opened from a file to download, verify or check, or created from the
    /// device's sectors to receive an upload. m_uiFileStatus counts the bytes of the elements
    /// handed out since the last ResetElement.
    /// </summary>
    public class CProgramFile : CFiles
    {
        // Bank 3 pages: 4 KB each from 0x08400000, indices from 32768 (as MapingList lists them).
        private const uint BANK3_ADDRESS = 0x08400000;
        private const int BANK3_PAGE_INDEX = 32768;
        private const uint BANK3_PAGE_SIZE = 4096;

        public uint m_UiFileSize { get; private set; }
        public uint m_uiFileStatus { get; private set; }
        public bool m_bOptimize { get; private set; }

        private int[] m_aSectorIndexs;
        private int m_iBank3Size;

        public void SetOptimizeForOpen(bool bOptimize)
        {
            m_bOptimize = bOptimize;
        }

        public void SetSectorIndexsForCreate(int[] aSectorIndexs)
        {
            m_aSectorIndexs = aSectorIndexs;
        }

        /// <summary>
        /// Bank 3 size in KB; bank 3 page indices are accepted by Create only inside it.
        /// </summary>
        public void SetBank3SizeForCreate(int iBank3Size)
        {
            m_iBank3Size = iBank3Size;
        }

        /// <summary>
        /// Opens a program file. With a device, each element is cut at the device's sector
        /// boundaries, so every element lies inside one sector.
        /// </summary>
        public int Open(string strPath, CDevice obDevice)
        {
            int iRet = OpenImage(strPath);
            if (iRet != CResult.SUCCESS)
            {
                return iRet;
            }
            if (obDevice != null && obDevice.m_CMapping != null)
            {
                SplitBySector(obDevice.m_CMapping.m_AMappingSector);
            }
            SumFileSize();
            return iRet;
        }

        /// <summary>
        /// Creates an empty image with one 0xFF-filled element per selected sector, in the order
        /// given, ready to be filled by an upload.
        /// </summary>
        public int Create(CDevice obDevice)
        {
            if (obDevice == null || obDevice.m_CMapping == null || m_aSectorIndexs == null)
            {
                return CResult.FILES_BADPARAMETER;
            }
            int iRet = CreateImage();
            if (iRet != CResult.SUCCESS)
            {
                return iRet;
            }
            foreach (int iIndex in m_aSectorIndexs)
            {
                uint uiAddress = 0, uiSize = 0;
                if (iIndex >= BANK3_PAGE_INDEX)
                {
                    if ((iIndex - BANK3_PAGE_INDEX) < (m_iBank3Size * 1024 / BANK3_PAGE_SIZE))
                    {
                        uiAddress = BANK3_ADDRESS + (uint)(iIndex - BANK3_PAGE_INDEX) * BANK3_PAGE_SIZE;
                        uiSize = BANK3_PAGE_SIZE;
                    }
                }
                else
                {
                    foreach (Files.MAPPINGSECTOR Sector in obDevice.m_CMapping.m_AMappingSector)
                    {
                        if (Sector.dwSectorIndex == iIndex)
                        {
                            uiAddress = Sector.dwStartAddress;
                            uiSize = Sector.dwSectorSize;
                            break;
                        }
                    }
                }
                if (uiSize == 0)
                {
                    return CResult.FILES_BADADDRESSRANGE;
                }
                iRet = AddElement(uiAddress, uiSize, 0xFF);
                if (iRet != CResult.SUCCESS)
                {
                    return iRet;
                }
            }
            iRet = ReadElements();
            SumFileSize();
            return iRet;
        }

        /// <summary>
        /// The lowest address the image holds.
        /// </summary>
        public int GetStartAddress(out uint uiStartAddress)
        {
            uiStartAddress = 0;
            if (m_hImage == IntPtr.Zero)
            {
                return CResult.FILES_NOTOPEN;
            }
            if (m_AElements.Count == 0)
            {
                return CResult.FILES_EMPTY;
            }
            uiStartAddress = uint.MaxValue;
            foreach (CImageElement obElement in m_AElements)
            {
                uiStartAddress = Math.Min(uiStartAddress, obElement.scElement.dwAddress);
            }
            return CResult.SUCCESS;
        }

        public override CImageElement GetElement()
        {
            CImageElement obElement = base.GetElement();
            if (obElement != null)
            {
                m_uiFileStatus += obElement.scElement.dwDataLength;
            }
            return obElement;
        }

        public override void ResetElement()
        {
            base.ResetElement();
            m_uiFileStatus = 0;
        }

        private void SumFileSize()
        {
            m_UiFileSize = 0;
            foreach (CImageElement obElement in m_AElements)
            {
                m_UiFileSize += obElement.scElement.dwDataLength;
            }
            ResetElement();
        }

        private void SplitBySector(Files.MAPPINGSECTOR[] aSectors)
        {
            List<CImageElement> aPieces = new List<CImageElement>();
            foreach (CImageElement obElement in m_AElements)
            {
                uint uiStart = obElement.scElement.dwAddress;
                uint uiEnd = uiStart + obElement.scElement.dwDataLength;
                uint uiPos = uiStart;
                while (uiPos < uiEnd)
                {
                    // The piece ends at the first sector boundary after uiPos.
                    uint uiNext = uiEnd;
                    foreach (Files.MAPPINGSECTOR Sector in aSectors)
                    {
                        uint uiBound = Sector.dwStartAddress + Sector.dwSectorSize;
                        if (Sector.dwStartAddress > uiPos && Sector.dwStartAddress < uiNext)
                        {
                            uiNext = Sector.dwStartAddress;
                        }
                        if (uiBound > uiPos && uiBound < uiNext)
                        {
                            uiNext = uiBound;
                        }
                    }
                    CImageElement obPiece = new CImageElement();
                    obPiece.scElement.dwAddress = uiPos;
                    obPiece.scElement.dwDataLength = uiNext - uiPos;
                    obPiece.scElement.Data = IntPtr.Add(obElement.scElement.Data, (int)(uiPos - uiStart));
                    aPieces.Add(obPiece);
                    uiPos = uiNext;
                }
            }
            m_AElements = aPieces;
        }
    }
}
