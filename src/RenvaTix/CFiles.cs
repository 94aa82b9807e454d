using System;
using System.Collections.Generic;
using System.IO;

namespace RenvaTix
{
    /// <summary>
    /// A firmware image held by Files.dll: opened from or saved to a HEX, S-record or BIN file.
    /// The elements are read out of the image once it is opened or created; their Data stays
    /// owned by the image. GetElement walks them with a cursor that ResetElement rewinds.
    /// </summary>
    public class CFiles
    {
        public enum Type
        {
            NONE = 0,
            HEX,
            BIN,
            S19,
        }

        public class CImageElement
        {
            public Files.IMAGEELEMENT scElement;
        }

        public Type m_Type { get; protected set; }
        public string m_StrPath { get; protected set; }

        protected IntPtr m_hImage = IntPtr.Zero;
        protected List<CImageElement> m_AElements = new List<CImageElement>();
        protected int m_iElementIndex;

        ~CFiles()
        {
            DestroyImage();
        }

        /// <summary>
        /// The file type follows the suffix: .hex, .s19/.srec/.s or .bin.
        /// </summary>
        protected static Type GetFileType(string strPath)
        {
            switch (Path.GetExtension(strPath).ToLower())
            {
                case ".hex":
                    return Type.HEX;
                case ".s19":
                case ".srec":
                case ".s":
                    return Type.S19;
                case ".bin":
                    return Type.BIN;
                default:
                    return Type.NONE;
            }
        }

        protected int OpenImage(string strPath)
        {
            DestroyImage();
            m_StrPath = strPath;
            m_Type = GetFileType(strPath);
            uint uiRet = Files.FILES_ImageFromFile(strPath, out m_hImage, 0);
            if (uiRet != Files.FILES_NOERROR)
            {
                m_hImage = IntPtr.Zero;
                return CResult.Convert(uiRet);
            }
            return ReadElements();
        }

        /// <summary>
        /// Starts an empty image that belongs to no file yet.
        /// </summary>
        protected int CreateImage()
        {
            DestroyImage();
            m_StrPath = "";
            m_Type = Type.NONE;
            uint uiRet = Files.FILES_CreateImage(out m_hImage, 0);
            if (uiRet != Files.FILES_NOERROR)
            {
                m_hImage = IntPtr.Zero;
            }
            return CResult.Convert(uiRet);
        }

        /// <summary>
        /// Appends a new element of dwDataLength bytes set to bFill at the end of the image.
        /// </summary>
        protected int AddElement(uint dwAddress, uint dwDataLength, byte bFill)
        {
            byte[] data = new byte[dwDataLength];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = bFill;
            }
            System.Runtime.InteropServices.GCHandle hData = System.Runtime.InteropServices.GCHandle.Alloc(data, System.Runtime.InteropServices.GCHandleType.Pinned);
            Files.IMAGEELEMENT element = new Files.IMAGEELEMENT();
            element.dwAddress = dwAddress;
            element.dwDataLength = dwDataLength;
            element.Data = hData.AddrOfPinnedObject();
            uint uiNb;
            Files.FILES_GetImageNbElement(m_hImage, out uiNb);
            uint uiRet = Files.FILES_SetImageElement(m_hImage, uiNb, 1, element);
            hData.Free();
            return CResult.Convert(uiRet);
        }

        protected int ReadElements()
        {
            m_AElements.Clear();
            m_iElementIndex = 0;
            uint uiNb;
            uint uiRet = Files.FILES_GetImageNbElement(m_hImage, out uiNb);
            if (uiRet != Files.FILES_NOERROR)
            {
                return CResult.Convert(uiRet);
            }
            for (uint i = 0; i < uiNb; i++)
            {
                CImageElement obElement = new CImageElement();
                uiRet = Files.FILES_GetImageElement(m_hImage, i, out obElement.scElement);
                if (uiRet != Files.FILES_NOERROR)
                {
                    return CResult.Convert(uiRet);
                }
                m_AElements.Add(obElement);
            }
            return CResult.SUCCESS;
        }

        private void DestroyImage()
        {
            if (m_hImage != IntPtr.Zero)
            {
                Files.FILES_DestroyImage(ref m_hImage);
                m_hImage = IntPtr.Zero;
            }
            m_AElements.Clear();
            m_iElementIndex = 0;
        }

        /// <summary>
        /// Writes the image to strPath in the format its suffix names.
        /// </summary>
        public int Save(string strPath)
        {
            if (m_hImage == IntPtr.Zero)
            {
                return CResult.FILES_NOTOPEN;
            }
            int iRet = CResult.Convert(Files.FILES_ImageToFile(strPath, m_hImage));
            if (iRet == CResult.SUCCESS)
            {
                m_StrPath = strPath;
                m_Type = GetFileType(strPath);
            }
            return iRet;
        }

        public int GetElementCount()
        {
            return m_AElements.Count;
        }

        /// <summary>
        /// Returns the next element, or null after the last one.
        /// </summary>
        public virtual CImageElement GetElement()
        {
            if (m_iElementIndex >= m_AElements.Count)
            {
                return null;
            }
            return m_AElements[m_iElementIndex++];
        }

        public virtual void ResetElement()
        {
            m_iElementIndex = 0;
        }

        /// <summary>
        /// Stores the element last returned by GetElement, whose data the caller has filled,
        /// back into the image.
        /// </summary>
        public int SetElement()
        {
            if (m_hImage == IntPtr.Zero)
            {
                return CResult.FILES_NOTOPEN;
            }
            if (m_iElementIndex == 0)
            {
                return CResult.FILES_BADPARAMETER;
            }
            int iRank = m_iElementIndex - 1;
            return CResult.Convert(Files.FILES_SetImageElement(m_hImage, (uint)iRank, 0, m_AElements[iRank].scElement));
        }
    }
}
