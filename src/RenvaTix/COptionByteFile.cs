using System;

namespace RenvaTix
{
    /// <summary>
    /// An option-byte image: one element holding the device's option bytes at their address.
    /// </summary>
    public class COptionByteFile : CFiles
    {
        public int Open(string strPath, CDevice obDevice)
        {
            return OpenImage(strPath);
        }

        /// <summary>
        /// Creates an image with one erased (0xFF) element of the device's option-byte length at
        /// its option-byte address.
        /// </summary>
        public int Create(CDevice obDevice)
        {
            if (obDevice == null)
            {
                return CResult.FILES_BADPARAMETER;
            }
            int iRet = CreateImage();
            if (iRet != CResult.SUCCESS)
            {
                return iRet;
            }
            iRet = AddElement(obDevice.m_UiOptionByteAddress, obDevice.m_UiOptionByteLen, 0xFF);
            if (iRet != CResult.SUCCESS)
            {
                return iRet;
            }
            return ReadElements();
        }
    }
}
