/*
 * Groups one file's path, name, checksum, start address, size, memory position and a list of
 * HEXFILEPARTINFO part records.
 */
using System.Collections.Generic;

namespace RenvaTix
{
    public struct SFileInfo
    {
        public string FilePath;
        public string FileName;
        public int Filechecksum;
        public uint StartAddress;
        public int FileSize;
        public int FileInMemoPos;
        public List<HEXFILEPARTINFO> partInfo;
    };
}
