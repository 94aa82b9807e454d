/*
 * Exercises loading and saving firmware files and looking up devices through CProgramFile,
 * COptionByteFile and CDeviceManager, with no board involved. Files go to a temporary directory of
 * the test's own, created in the constructor and deleted in Dispose, both of which xUnit runs for
 * each test. Elements are taken one at a time from GetElement until it returns null. Their data
 * sits in unmanaged memory, which Data copies out and the fill loops copy in before SetElement
 * stores it.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using RenvaTix;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Firmware files (CProgramFile, COptionByteFile over Files.dll) and the device list.
    /// </summary>
    public class FilesTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own directory, so files left by one test are never seen by
        /// another.
        /// </summary>
        private readonly string m_strDir = Path.Combine(Path.GetTempPath(), "FilesTests_" + Guid.NewGuid().ToString("N"));

        public FilesTests()
        {
            Directory.CreateDirectory(m_strDir);
        }

        public void Dispose()
        {
            // The recursive delete also removes the files written inside the directory.
            Directory.Delete(m_strDir, true);
        }

        private string WriteFile(string strName, string strText)
        {
            string strPath = Path.Combine(m_strDir, strName);
            File.WriteAllText(strPath, strText);
            return strPath;
        }

        private static CDevice Board()
        {
            // Builds the board as the device manager knows it (PID 0242, "02", flash size 256).
            // Passing this device lets Open cut elements at its sector boundaries.
            return CDeviceManager.GetDevice("0242", "02", 256);
        }

        private static byte[] Data(CFiles.CImageElement obElement)
        {
            // The element data lives in unmanaged memory, so its dwDataLength bytes are copied out
            // with Marshal.Copy.
            byte[] data = new byte[obElement.scElement.dwDataLength];
            Marshal.Copy(obElement.scElement.Data, data, 0, data.Length);
            return data;
        }

        [Fact]
        public void OpenHex_CutsElementsAtTheDeviceSectors()
        {
            // 16 bytes across the sector boundary 0x08000800, then 4 bytes at 0x08001000.
            string strPath = WriteFile("app.hex",
                ":020000040800F2\n:1007F800000102030405060708090A0B0C0D0E0F79\n:04100000DEADBEEFB4\n:00000001FF\n");
            CProgramFile obFile = new CProgramFile();

            Assert.Equal(CResult.SUCCESS, obFile.Open(strPath, Board()));

            Assert.Equal(CFiles.Type.HEX, obFile.m_Type);
            // The 16 bytes from 0x080007F8 cross the 0x800-byte sector boundary at 0x08000800 and
            // split into 8 + 8. The 4 bytes at 0x08001000 make a third element, and the file size
            // counts all 20 data bytes.
            Assert.Equal(3, obFile.GetElementCount());
            Assert.Equal(20u, obFile.m_UiFileSize);
            uint uiStart;
            Assert.Equal(CResult.SUCCESS, obFile.GetStartAddress(out uiStart));
            // The start address is the address of the first data byte.
            Assert.Equal(0x080007F8u, uiStart);
            CFiles.CImageElement e1 = obFile.GetElement(), e2 = obFile.GetElement(), e3 = obFile.GetElement();
            // A fourth GetElement returns null, which ends the walk.
            Assert.Null(obFile.GetElement());
            Assert.Equal(new uint[] { 0x080007F8, 8, 0x08000800, 8, 0x08001000, 4 },
                new uint[] { e1.scElement.dwAddress, e1.scElement.dwDataLength, e2.scElement.dwAddress, e2.scElement.dwDataLength, e3.scElement.dwAddress, e3.scElement.dwDataLength });
            // The second element holds bytes 8 to 15 of the first data record.
            Assert.Equal(new byte[] { 8, 9, 10, 11, 12, 13, 14, 15 }, Data(e2));
            Assert.Equal(new byte[] { 0xDE, 0xAD, 0xBE, 0xEF }, Data(e3));
        }

        [Fact]
        public void OpenS19_ReadsOneRun()
        {
            string strPath = WriteFile("app.s19", "S30D0800010010111213141516174D\nS70508000100F1\n");
            CProgramFile obFile = new CProgramFile();

            // With no device given, the S19 data stays one element.
            Assert.Equal(CResult.SUCCESS, obFile.Open(strPath, null));

            Assert.Equal(CFiles.Type.S19, obFile.m_Type);
            Assert.Equal(1, obFile.GetElementCount());
            uint uiStart;
            obFile.GetStartAddress(out uiStart);
            Assert.Equal(0x08000100u, uiStart);
            Assert.Equal(new byte[] { 0x10, 0x11, 0x12, 0x13, 0x14, 0x15, 0x16, 0x17 }, Data(obFile.GetElement()));
        }

        [Fact]
        public void OpenBin_PlacesTheFileAtTheFlashBase()
        {
            string strPath = Path.Combine(m_strDir, "app.bin");
            File.WriteAllBytes(strPath, new byte[] { 1, 2, 3, 4, 5 });
            CProgramFile obFile = new CProgramFile();

            Assert.Equal(CResult.SUCCESS, obFile.Open(strPath, null));

            Assert.Equal(CFiles.Type.BIN, obFile.m_Type);
            Assert.Equal(1, obFile.GetElementCount());
            Assert.Equal(5u, obFile.m_UiFileSize);
            uint uiStart;
            obFile.GetStartAddress(out uiStart);
            // A BIN file carries no address, so its bytes are placed at 0x08000000.
            Assert.Equal(0x08000000u, uiStart);
        }

        [Fact]
        public void UploadImage_SavedAsHex_ReadsBackTheSame()
        {
            CProgramFile obUpload = new CProgramFile();
            // Sectors 0 and 2 are chosen, at 2048 bytes each for this board, giving 4096 bytes.
            obUpload.SetSectorIndexsForCreate(new int[] { 0, 2 });
            Assert.Equal(CResult.SUCCESS, obUpload.Create(Board()));
            Assert.Equal(4096u, obUpload.m_UiFileSize);
            // Fill each sector as an upload does, then store it back.
            CFiles.CImageElement obElement;
            byte bValue = 0x11;
            while ((obElement = obUpload.GetElement()) != null)
            {
                byte[] data = new byte[obElement.scElement.dwDataLength];
                // Each sector gets a counting pattern, starting at 0x11 for the first and 0x22 for
                // the second, so the two sectors differ.
                for (int i = 0; i < data.Length; i++) data[i] = (byte)(bValue + i);
                Marshal.Copy(data, 0, obElement.scElement.Data, data.Length);
                // SetElement stores the filled data before the next GetElement moves on.
                Assert.Equal(CResult.SUCCESS, obUpload.SetElement());
                bValue += 0x11;
            }
            string strPath = Path.Combine(m_strDir, "upload.hex");
            Assert.Equal(CResult.SUCCESS, obUpload.Save(strPath));

            CProgramFile obRead = new CProgramFile();
            Assert.Equal(CResult.SUCCESS, obRead.Open(strPath, Board()));

            Assert.Equal(2, obRead.GetElementCount());
            // ResetElement rewinds obUpload so both files are walked from their first element.
            obUpload.ResetElement();
            for (int i = 0; i < 2; i++)
            {
                CFiles.CImageElement obSaved = obUpload.GetElement(), obBack = obRead.GetElement();
                Assert.Equal(obSaved.scElement.dwAddress, obBack.scElement.dwAddress);
                Assert.Equal(Data(obSaved), Data(obBack));
            }
        }

        [Fact]
        public void OpenMissingFile_GivesUnableToOpenFile()
        {
            int iRet = new CProgramFile().Open(Path.Combine(m_strDir, "none.hex"), null);

            // The return code is mapped to its info string name instead of being compared as a
            // number.
            Assert.Equal(CInfoStringName.Info_Files_UNABLETOOPENFILE, CResult.GetInfoStringName(iRet));
        }

        [Fact]
        public void OpenMalformedFile_GivesBadFormat()
        {
            // The file holds one record shorter than its length byte states, followed by a line
            // that is not a record.
            string strPath = WriteFile("bad.hex", ":1000000000010203\nnot a record\n");

            int iRet = new CProgramFile().Open(strPath, null);

            Assert.Equal(CInfoStringName.Info_Files_BADFORMAT, CResult.GetInfoStringName(iRet));
        }

        [Fact]
        public void OptionByteFile_SavesAndReopens()
        {
            COptionByteFile obFile = new COptionByteFile();
            Assert.Equal(CResult.SUCCESS, obFile.Create(Board()));
            CFiles.CImageElement obElement = obFile.GetElement();
            byte[] data = new byte[obElement.scElement.dwDataLength];
            // Alternating 0xA5 and 0x5A makes a swapped or shifted byte show up in the comparison.
            for (int i = 0; i < data.Length; i++) data[i] = (byte)(i % 2 == 0 ? 0xA5 : 0x5A);
            Marshal.Copy(data, 0, obElement.scElement.Data, data.Length);
            Assert.Equal(CResult.SUCCESS, obFile.SetElement());
            string strPath = Path.Combine(m_strDir, "option.s19");
            Assert.Equal(CResult.SUCCESS, obFile.Save(strPath));

            COptionByteFile obRead = new COptionByteFile();
            Assert.Equal(CResult.SUCCESS, obRead.Open(strPath, null));

            CFiles.CImageElement obBack = obRead.GetElement();
            // Read back without a device, the element keeps the address and the 48-byte length
            // saved in the file.
            Assert.Equal(0x1FFFF800u, obBack.scElement.dwAddress);
            Assert.Equal(48u, obBack.scElement.dwDataLength);
            Assert.Equal(data, Data(obBack));
        }

        [Fact]
        public void DeviceManager_FindsTheBoardAndNotAnUnknownPID()
        {
            CDevice obDevice = CDeviceManager.GetDevice("0242", "02", 256);

            Assert.Equal("KB-F256", obDevice.m_StrName);
            // The board has 128 sectors, and the last one starts at 0x08000000 + 127 × 0x800 =
            // 0x0803F800.
            Assert.Equal(128, obDevice.m_CMapping.GetSectorNums());
            Assert.Equal(0x0803F800u, obDevice.m_CMapping.m_AMappingSector[127].dwStartAddress);
            Assert.Equal(0x1FFFF7E0u, CDeviceManager.GetFlashSizeAddress("0242", "02"));
            // An unknown PID gives null instead of a device.
            Assert.Null(CDeviceManager.GetDevice("0555", "02", 256));
        }
    }
}
