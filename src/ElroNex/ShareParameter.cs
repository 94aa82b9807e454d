using System;
using System.Collections.Generic;
using System.IO;
using RenvaTix;

namespace ElroNex
{
    /// <summary>
    /// Helpers shared by the connection and operation pages.
    /// </summary>
    public static class ShareParameter
    {
        /// <summary>
        /// Converts text in the given base, e.g. ("8000000", 16) gives 0x08000000. Callers check
        /// the text first; a bad string throws.
        /// </summary>
        public static UInt32 StringToUInt32(string str, int fromBase)
        {
            return Convert.ToUInt32(str, fromBase);
        }

        /// <summary>
        /// Returns false at the first listed file whose address ranges (partInfo, inclusive ends)
        /// overlap the new file's, with fileName set to that file's name; true when none overlap.
        /// currentIndex skips one entry so a file already in the list can be checked against the
        /// rest; -1 skips none.
        /// </summary>
        public static bool MultiFileDownloadAddrClashCheck(SFileInfo newFileInfo, List<SFileInfo> listFileInfo, out string fileName, int currentIndex = -1)
        {
            fileName = string.Empty;

            for (int i = 0; i < listFileInfo.Count; i++)
            {
                if (i != currentIndex)
                {
                    foreach (HEXFILEPARTINFO oldPart in listFileInfo[i].partInfo)
                    {
                        foreach (HEXFILEPARTINFO newPart in newFileInfo.partInfo)
                        {
                            if (oldPart.PartStartAddress <= newPart.PartEndAddress && newPart.PartStartAddress <= oldPart.PartEndAddress)
                            {
                                fileName = Path.GetFileName(listFileInfo[i].FilePath);
                                return false;
                            }
                        }
                    }
                }
            }

            return true;
        }
    }
}
