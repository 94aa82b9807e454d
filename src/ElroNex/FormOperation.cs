/*
 * Runs the operation step of a device tool: the user picks erase, download, upload, protection,
 * option-byte editing, firmware CRC check or SLIB disable, and the choice becomes parameters for
 * the boot loader taken from the CCom passed in. The constructor first decides from the config and
 * the device serial code whether an external bank is used, and sets it up through native calls.
 * Init then fills every page's controls from CConfig, reloads the saved file list, reads readout
 * protection from the device and checks one operation radio. That radio's CheckedChanged handler
 * saves all settings and enables only its own page's controls, through DisableAll and an InitXxx
 * method. buttonNext_Click validates and starts the chosen operation and then moves the main form
 * to its progress page. The multi-file download state is held in three static lists kept in the
 * same order, and SLIB page numbers read from the device are cached in fields used by the erase,
 * download and upload checks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using RenvaTix;

namespace ElroNex
{
    /// <summary>
    /// The serial code parsed from the device's m_StrSerial chooses per-family behaviour throughout
    /// this class. Codes 1, 2, 4, 5, 7 and 8 have their own branches, and any other value falls
    /// into the default branch of each switch.
    /// </summary>
    public class FormOperation : Form
    {
        /// <summary>
        /// Download file list, shared by every instance because it is static. Entry i here belongs
        /// with entry i of m_listFilePath and m_listStartAddress. Adding, deleting and reloading
        /// files change all three together, and the checks read m_listStartAddress[i] for
        /// listFileInfo[i], so any change to one list must be made to the other two.
        /// </summary>
        public static List<SFileInfo> listFileInfo = new List<SFileInfo>();
        /// <summary>
        /// Full paths of the files in listFileInfo, in the same order. They are handed to the
        /// download and CRC parameter objects.
        /// </summary>
        public static List<string> m_listFilePath = new List<string>();
        /// <summary>
        /// Target start address of each file. For a BIN file it is the address typed in
        /// BinFileAddressForm. For hex and S-record files it is the file's own start address, so
        /// the offset the checks compute between target and file is zero for them.
        /// </summary>
        public static List<UInt32> m_listStartAddress = new List<UInt32>();
        
        /// <summary>
        /// Host form, used to read the panel height and to switch to the next or previous page.
        /// </summary>
        private FormMain m_obMainForm;
        /// <summary>
        /// Only its m_ObBootLoader is used here.
        /// </summary>
        private CCom m_obCCom;
        /// <summary>
        /// Runs every device operation and describes the device (serial code, flash and page size,
        /// sector map). It stays null when the form is built without a CCom, and most operation
        /// methods then return false at once.
        /// </summary>
        private CBootLoader m_obBootLoader;
        /// <summary>
        /// Sector indices picked for a selective erase. Null means nothing has been picked, which
        /// Erase reports as a warning. Other code sets it through m_AEraseSectorIndexs.
        /// </summary>
        private int[] m_aEraseSectorIndexs;
        /// <summary>
        /// Sectors picked for write protection. Null makes Protection warn and stop when write
        /// protection is being enabled.
        /// </summary>
        private int[] m_aWRPSectorIndexs;
        /// <summary>
        /// Sectors picked for upload. Null makes Upload warn and stop.
        /// </summary>
        private int[] m_aUploadSectorIndexs;
        /// <summary>
        /// True only when the config enables the external bank, its size string parses and the
        /// serial code keeps the bank (1, 2, 4, 7 or 8). It decides whether the download parameters
        /// carry bank settings and whether addresses at or above 0x08400000 are accepted.
        /// </summary>
        private bool m_haveBank3 = false;
        /// <summary>
        /// External bank size in KB: "16MB" gives 16 * 1024 = 16384. It is multiplied by 1024 again
        /// wherever bytes are needed, as in the range checks and the native enable call.
        /// </summary>
        private UInt32 m_Bank3Szie = 0;
        /// <summary>
        /// Hex value from the external bank config, parsed in EnableSPIM and passed both to the
        /// native enable call and to the download parameters.
        /// </summary>
        private UInt32 m_FlashDA = 0;
        /// <summary>
        /// Flash type byte for the native enable call. It is 0x91 when the config type is 1, 0x90
        /// for any other type, and stays 0 when EnableSPIM never gets that far.
        /// </summary>
        private byte m_bFlashType = 0;
        /// <summary>
        /// 1 when the SPIM remap config is "true", else 0. Set by SPIMREMAP and sent on as a bool
        /// in the download parameters.
        /// </summary>
        private byte m_RemapFlag = 0;
        /// <summary>
        /// True only where the constructor called SPIMREMAP: serials 7 and 8, and serial 4 except
        /// two named parts, in each case only when the port is not USB DFU.
        /// </summary>
        private bool m_NeedRemap = false;
        /// <summary>
        /// Readout protection state read from the device in Init. When it is true most operation
        /// radios are disabled, and the protection combos offer only the disable choice.
        /// </summary>
        private bool bProtectEnable = false;
        /// <summary>
        /// Whether the device family supports SLIB. InitDownLoad fills and enables the SLIB
        /// controls only when it is true.
        /// </summary>
        private bool m_HaveSlibFlag = false;
        /// <summary>
        /// Display limits, in characters, for the abbreviated paths in the two path boxes. The full
        /// paths stay in m_OptionBytePathText and m_UploadPathText.
        /// </summary>
        private const Int32 OPTIONBYTE_PATH_MAXLEN = 53;
        private const Int32 UPLOAD_PATH_MAXLEN = 55;
        /// <summary>
        /// SLIB state stored as the int of an MCUStruct.Slib_Status value and set by GetSlibStatus.
        /// It keeps the int default until GetSlibStatus runs. Erase, Protection and
        /// DownloadToDevice add their SLIB steps only when it equals SLIB_ENABLE.
        /// </summary>
        private int m_SlibStaus;
        /// <summary>
        /// Remaining SLIB count taken from bits 16 to 24 of the count word.
        /// </summary>
        private int m_SlibRemainTimes;
        /// <summary>
        /// Raw device page numbers of the SLIB range, or -1 when unknown. The SLIB checks compare
        /// FlashGetSectorIndex results against the start and end pages, and all three values,
        /// together with the state, are given to FormFlashMapping.
        /// </summary>
        private int m_SlibStartPage;
        private int m_SlibStartDataPage;
        private int m_SlibEndPage;
        /// <summary>
        /// Designer container, released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Public accessors for the three sector index arrays, so code outside this class can set
        /// the pages that Erase, Protection and Upload use.
        /// </summary>
        public int[] m_AEraseSectorIndexs
        {
            get { return m_aEraseSectorIndexs; }
            set { m_aEraseSectorIndexs = value; }
        }
        public int[] m_AWRPSectorIndexs
        {
            get { return m_aWRPSectorIndexs; }
            set { m_aWRPSectorIndexs = value; }
        }
        public int[] m_AUploadSectorIndexs
        {
            get { return m_aUploadSectorIndexs; }
            set { m_aUploadSectorIndexs = value; }
        }

        /// <summary>
        /// Field initializers run before the constructor body, so these filter indices come from
        /// the config when the form is created. The file dialogs update them and SaveConfigs writes
        /// them back.
        /// </summary>
        private int m_DownloadFilterIndex = CConfig.GetDownloadPathFilterIndex();
        private int m_UploadFilterIndex = CConfig.GetUploadPathFilterIndex();
        private int m_OptionByteFilterIndex = CConfig.GetDownloadOptionByteFilePathFilterIndex();

        /// <summary>
        /// Full option byte file path. The text box shows only an abbreviated copy, so every check
        /// and read uses this field instead of the box.
        /// </summary>
        private string m_OptionBytePathText = string.Empty;
        /// <summary>
        /// Full upload target path. The text box shows an abbreviated copy.
        /// </summary>
        private string m_UploadPathText = string.Empty;

        /// <summary>
        /// 记录读出保护消息框是否显示的标志。
        /// true: 显示，false: 不显示
        /// </summary>
        private bool m_RDPMessageShowFlag = true;

        /// <summary>
        /// Builds the controls only; the main form and the boot loader stay null and Init is not
        /// called.
        /// </summary>
        public FormOperation()
        {
            InitializeComponent();

            m_OptionBytePathText = string.Empty;
            m_UploadPathText = string.Empty;
        }

        /// <summary>
        /// Builds the page for a connected device. Before Init it decides from the config and the
        /// serial code whether an external bank is used and, if so, applies the SPIM remap and
        /// enable through native calls. Any exception in that work, whether from parsing the size
        /// string, the serial code or the EnableSPIM config fields, lands in the catch and leaves
        /// the bank off.
        /// </summary>
        public FormOperation(FormMain obMainForm, CCom obCCom)
        {
            InitializeComponent();

            m_OptionBytePathText = string.Empty;
            m_UploadPathText = string.Empty;
            m_obMainForm = obMainForm;
            m_obCCom = obCCom;

            if (m_obCCom != null)
            {
                // Init and the height fit below read m_obBootLoader and m_obMainForm without a
                // null test, so this constructor needs both arguments set.
                m_obBootLoader = m_obCCom.m_ObBootLoader;
            }

            // A page taller than the host panel is shrunk to fit; a shorter one keeps its designed
            // height.
            Int32 ClientHeight = this.m_obMainForm.PannelHeight;

            if (this.Height > ClientHeight)
            {
                this.Height = ClientHeight;
            }

            bProtectEnable = false;

            // The config stores the flag as the text "true"; any other text leaves the bank off.
            if (CConfig.GetExtBank3Flag() == "true")
            {
                try
                {
                    // Takes the digits before "MB" in base 10 and scales them to KB, so "8MB"
                    // gives 8192. A string without "MB" makes IndexOf return -1 and Substring
                    // throw, which the catch turns into no bank.
                    m_Bank3Szie = Convert.ToUInt32(CConfig.GetEnBank3FlashSize().Substring(0, CConfig.GetEnBank3FlashSize().IndexOf("MB")), 10) * 1024u;
                    m_haveBank3 = true;

                    //supported AT32F403A, AT32F407
                    if (Int32.Parse(m_obBootLoader.m_ObDevice.m_StrSerial) == 1 || Int32.Parse(m_obBootLoader.m_ObDevice.m_StrSerial) == 2)
                    {
                        // Serials 1 and 2 never remap. They enable the bank unless the port is USB
                        // DFU.
                        m_NeedRemap = false;

                        if (CConfig.GetPortType() != "USB DFU")
                        {
                            //Enable Spim
                            EnableSPIM();
                        }
                    }
                    //supported AT32F415
                    else if (Int32.Parse(m_obBootLoader.m_ObDevice.m_StrSerial) == 4)
                    {
                        // Serial 4 over USB DFU enables the bank unless the device name is one of
                        // the two listed, and never remaps. Over other ports the two listed names
                        // skip only the remap, and every name calls EnableSPIM.
                        if (CConfig.GetPortType() == "USB DFU")
                        {
                            if (m_obBootLoader.m_ObDevice.m_StrName != "AT32F413KCU7-4" && m_obBootLoader.m_ObDevice.m_StrName != "AT32F413KBU7-4")
                            {
                                //Enable Spim
                                EnableSPIM();
                            }

                            m_NeedRemap = false;
                        }
                        else
                        {
                            if (m_obBootLoader.m_ObDevice.m_StrName == "AT32F413KCU7-4" || m_obBootLoader.m_ObDevice.m_StrName == "AT32F413KBU7-4")
                            {
                                m_NeedRemap = false;
                            }
                            else
                            {
                                // In this branch and in the 7/8 branch SPIMREMAP is always called
                                // before EnableSPIM.
                                m_NeedRemap = true;
                                //Spim Remap
                                SPIMREMAP();
                            }

                            //Enable Spim
                            EnableSPIM();
                        }
                    }
                    //supported AT32F402/AT32F405
                    else if (Int32.Parse(m_obBootLoader.m_ObDevice.m_StrSerial) == 5)
                    {
                        // Serial 5 turns the external bank off even when the config enables it.
                        m_NeedRemap = false;
                        m_haveBank3 = false;
                        m_Bank3Szie = 0;
                    }
                    //supported AT32F435/AT32F437
                    else if (Int32.Parse(m_obBootLoader.m_ObDevice.m_StrSerial) == 7 || Int32.Parse(m_obBootLoader.m_ObDevice.m_StrSerial) == 8 )
                    {
                        // Serials 7 and 8 remap unless the port is USB DFU, then enable the bank
                        // in either case.
                        if (CConfig.GetPortType() == "USB DFU")
                        {
                            m_NeedRemap = false;
                        }
                        else
                        {
                            m_NeedRemap = true;
                            //Spim Remap
                            SPIMREMAP();
                        }

                        //Enable Spim
                        EnableSPIM();
                    }
                    else
                    {
                        // Any other serial code has no external bank.
                        m_NeedRemap = false;
                        m_haveBank3 = false;
                        m_Bank3Szie = 0;
                    }
                }
                catch
                {
                    // Reached on any parse or native-call exception; the bank is off and no remap
                    // is requested.
                    m_NeedRemap = false;
                    m_Bank3Szie = 0;
                    m_haveBank3 = false;
                }
            }
            else
            {
                m_NeedRemap = false;
                m_haveBank3 = false;
                m_Bank3Szie = 0;
            }

            // Init runs last so that the bank fields are final before the page controls and the
            // checks use them.
            Init();
        }

        /// <summary>
        /// Sets SLIB support and RDP level visibility per family, fills every page from the config,
        /// reloads the file list, reads readout protection and checks one operation radio. Each
        /// InitXxx call starts with DisableAll, so these calls serve to load stored values into
        /// controls; the enabling that sticks comes from the CheckedChanged handler fired by the
        /// final radio check. That handler calls SaveConfigs first, which is why the controls must
        /// already hold the stored values at that point.
        /// </summary>
        public void Init()
        {
            switch (Int32.Parse(m_obBootLoader.m_ObDevice.m_StrSerial))
            { 
                //AT32F403A/AT32F407
                case 1:
                case 2:
                    m_HaveSlibFlag = false;
                    radioButton_DisableSlib.Enabled = false;
                    comboBox_ProtectLevel.Visible = false;
                    break;

                //AT32F415
                case 4:
                    // Serial 4 reads SLIB support from bits 4 to 6 of byte 9 of the 12-byte UID.
                    // Byte 9 = 0x35 gives (0x35 >> 4) & 7 = 3, so SLIB is supported; 0x05 gives 0,
                    // so it is not. If reading the UID fails, PartSelect stays 1 and SLIB counts
                    // as supported.
                    byte[] buffer = new byte[12];
                    byte PartSelect = 1;
                    if (m_obBootLoader.GetUID(buffer) == 0)
                    {
                        PartSelect = (byte)(((buffer[9] >> 4) & 0x07));
                    }
                    else
                    {
                        PartSelect = 1;
                    }

                    if (PartSelect == 0)
                    {
                        //0x0: 256K/384K Flash, 48K Sram.
                        m_HaveSlibFlag = false;
                        radioButton_DisableSlib.Enabled = false;
                    }
                    else
                    {
                        //0x1:128K/192K/256K/384K Flash, BOOT memory area 48K Sram. 
                        //0x2: 64K/128K Flash, 
                        //0x3: 32K/64K Flash,                        
                        //0x4: 128K/192K/256K/384K Flash, 
                        //0x5: 128K/192K/256K/384K Flash.
                        m_HaveSlibFlag = true;
                    }

                    comboBox_ProtectLevel.Visible = false;

                    break;

                //AT32F402/AT32F405
                case 5:
                    //AT32F402/AT32F405 Don't have "Flash 保护计数器"
                    label_SlibCount1.Visible = false;
                    label_SlibCount2.Visible = false;

                    // Only serial 5 shows the RDP level combo. DownloadToDevice sends the chosen
                    // level only while the combo is visible, and level 1 otherwise.
                    comboBox_ProtectLevel.Visible = true;
                    m_HaveSlibFlag = true;
                    break;
                //AT32F435/AT32F437
                case 7:
                case 8:
                    // Only serials 7 and 8 leave the SLIB disable radio enabled here; the readout
                    // protection step below can still turn it off.
                    m_HaveSlibFlag = true;
                    radioButton_DisableSlib.Enabled = true;
                    comboBox_ProtectLevel.Visible = false;
                    break;
                default:
                    m_HaveSlibFlag = false;
                    radioButton_DisableSlib.Enabled = false;
                    comboBox_ProtectLevel.Visible = false;
                    break;
            }

            // Two entries: level 1 at index 0 and level 2 at index 1. InitDownLoad later replaces
            // this default selection with the saved index.
            comboBox_ProtectLevel.Items.Clear();
            comboBox_ProtectLevel.Items.Add(CInfoStringName.GetInfoString("Info_RDP_Enable_Level1"));
            comboBox_ProtectLevel.Items.Add(CInfoStringName.GetInfoString("Info_RDP_Enable_Level2"));
            comboBox_ProtectLevel.SelectedIndex = 1;



            InitErase();
            InitDownLoad();
            InitUpload();
            InitProtection();
            InitOptionByte();
            InitFWCRC();

            // Runs after the page setup. Saved entries that fail to open or clash with entries
            // restored before them are dropped.
            OpenMultiFileForLoad();

            if (m_obBootLoader != null)
            {
                // The protection state comes from the device. When it is set, only the Protection
                // and FWCRC radios stay usable, and a saved operation other than Protection falls
                // back to FWCRC.
                m_obBootLoader.GetReadOutProtectiosStatus(out bProtectEnable);

                if (bProtectEnable)
                {
                    radioButtonErase.Enabled = false;
                    radioButtonEditOptionByte.Enabled = false;
                    radioButtonDownload.Enabled = false;
                    radioButtonUpload.Enabled = false;
                    radioButton_DisableSlib.Enabled = false;

                    switch (CConfig.GetOperationType())
                    {
                        case "Protection":
                            radioButtonProtection.Checked = true;
                            break;
                        case "FWCRC":
                            radioButtonFWCRC.Checked = true;
                            break;
                        default:
                            radioButtonFWCRC.Checked = true;
                            break;
                    }
                }
                else
                {
                    // Checking a radio fires its CheckedChanged handler, which saves the settings
                    // and builds that operation's page.
                    switch (CConfig.GetOperationType())
                    {
                        case "Erase":
                            radioButtonErase.Checked = true;
                            break;
                        case "Download":
                            radioButtonDownload.Checked = true;
                            break;
                        case "Upload":
                            radioButtonUpload.Checked = true;
                            break;
                        case "Protection":
                            radioButtonProtection.Checked = true;
                            break;
                        case "OptionByte":
                            radioButtonEditOptionByte.Checked = true;
                            break;
                        case "FWCRC":
                            radioButtonFWCRC.Checked = true;
                            break;
                        case "DisableSlib":
                            radioButton_DisableSlib.Checked = true;
                            break;
                        // An unknown saved operation checks no radio and only sets up the erase
                        // controls.
                        default:
                            InitErase();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// 路径过长自动缩略处理函数。
        /// </summary>
        /// <param name="filePath">原路径字符串</param>
        /// <param name="maxLen">最大长度</param>
        /// <returns>缩略后的字符串</returns>
        public string FilePathLengthProcess(string filePath, int maxLen)
        {
            // Shortens a path for display by replacing folder names with "..", starting with the
            // one just above the file name and moving up, until the text fits. With maxLen 20,
            // "C:\a\bbbb\cccc\file.bin" (23 characters) becomes "C:\a\bbbb\..\file.bin" (21) and
            // then "C:\a\..\..\file.bin" (19). A path of exactly maxLen characters skips the loop
            // and is returned unchanged.
            if (filePath.Length < maxLen)
            {
                return filePath;
            }

            string tempFilePath = filePath;
            // Split on the platform separator; the rebuild below puts the same separator back
            // between the parts, so parts that are not replaced keep their text.
            string[] SubFilePath = tempFilePath.Split(System.IO.Path.DirectorySeparatorChar);
            // SubIndex counts back from the end: 2 picks the last folder, 3 the one before it, and
            // so on.
            int SubIndex = 2;

            while (tempFilePath.Length > maxLen)
            {
                int CutLen = (tempFilePath.Length - maxLen);

                // When SubIndex reaches the part count, every folder except the first part has
                // been replaced, and the file name itself is cut. CutLen + 2 characters go from
                // its front and ".." is put back, a net cut of CutLen, which needs the name to be
                // longer than CutLen + 2. The first part, such as a drive, is never replaced.
                if (SubIndex == SubFilePath.Count())
                {
                    SubFilePath[SubFilePath.Count() - 1] = SubFilePath[SubFilePath.Count() - 1].Substring(CutLen + 2);
                    SubFilePath[SubFilePath.Count() - 1] = ".." + SubFilePath[SubFilePath.Count() - 1];
                }
                else
                {
                    SubFilePath[SubFilePath.Count() - SubIndex] = "..";
                }

                // Rebuilt from scratch each round so that the next length test sees the new text.
                tempFilePath = string.Empty;

                for (int i = 0; i < SubFilePath.Count(); i++)
                {
                    if ((i + 1) == SubFilePath.Count())
                    {
                        tempFilePath += SubFilePath[i];
                    }
                    else
                    {
                        tempFilePath = tempFilePath + SubFilePath[i] + System.IO.Path.DirectorySeparatorChar;
                    }
                }

                SubIndex++;
            }

            return tempFilePath;
        }

        /// <summary>
        /// 初始化擦除页面。
        /// </summary>
        private void InitErase()
        {
            // The sector picker button stays off after DisableAll until the Selection radio is
            // checked, which turns it on.
            DisableAll();
            radioButtonAll.Enabled = true;
            radioButtonSelection.Enabled = true;

            radioButtonAll.Checked = true;
        }

        /// <summary>
        /// 初始化SLIB页面。
        /// </summary>
        private void InitSlib()
        {
            // The SLIB disable page enables the status, password and count controls and then
            // rereads the state from the device, which also resets the cached page range.
            DisableAll();
            label_SLibStatus.Enabled = true;
            label_SlibStatusInfo.Enabled = true;
            label_SlibPassword1.Enabled = true;
            label_SlibPassword2.Enabled = true;
            textBox_SlibPassword.Enabled = true;
            label_SlibCount1.Enabled = true;
            label_SlibCount2.Enabled = true;

            // Gives DisableSlib the current state it needs; on a failed read the state stays
            // unknown and DisableSlib refuses.
            GetSlibStatus();
        }

        /// <summary>
        /// 初始化下载页面。
        /// </summary>
        private void InitDownLoad()
        {
            // The download page enables its controls, enables the SLIB group only for families
            // that support it, and loads every download option from the config.
            DisableAll();

			button_AddFile.Enabled = true;
			button_DeleteFile.Enabled = true;
            radioButtonEraseNecessary.Enabled = true;
            radioButtonNoErase.Enabled = true;
            radioButtonGlobalErase.Enabled = true;
            checkBoxJump.Enabled = true;
            checkBoxOptimize.Enabled = true;
            checkBoxVerify.Enabled = true;
            checkBoxOptionByte.Enabled = true;
            textBoxOptionBytePath.Enabled = true;
            buttonDlgOptionByte.Enabled = true;
            checkBoxEnableRDP.Enabled = true;

            if (m_HaveSlibFlag)
            {
                InitSlibPage();

                // GetSlibStatus selects combo entries by index, so it must run after InitSlibPage
                // has filled the lists.
                GetSlibStatus();

                label_SLibStatus.Enabled = true;
                label_SlibStatusInfo.Enabled = true;
                label_SlibCount1.Enabled = true;
                label_SlibCount2.Enabled = true;
                label_SlibPassword1.Enabled = true;
                label_SlibPassword2.Enabled = true;
                textBox_SlibPassword.Enabled = true;
                label_StartPage.Enabled = true;
                comboBox_StartPage.Enabled = true;
                label_StartDataPage.Enabled = true;
                comboBox_StartDataPage.Enabled = true;
                label_EndPage.Enabled = true;
                comboBox_EndPage.Enabled = true;
                checkBox_EnableSlib.Enabled = true;
                cbox_writeSN.Enabled = true;

                // Only the text "false" leaves the enable box clear; SaveConfigs stores the box as
                // lower-case "true" or "false".
                if (CConfig.GetEnableSlibFlag() == "false")
                {
                    checkBox_EnableSlib.Checked = false;
                }
                else
                {
                    checkBox_EnableSlib.Checked = true;
                }
            }
            else
            {
                label_SLibStatus.Enabled = false;
                label_SlibStatusInfo.Enabled = false;
                label_SlibCount1.Enabled = false;
                label_SlibCount2.Enabled = false;
                label_SlibPassword1.Enabled = false;
                label_SlibPassword2.Enabled = false;
                textBox_SlibPassword.Enabled = false;
                label_StartPage.Enabled = false;
                comboBox_StartPage.Enabled = false;
                label_StartDataPage.Enabled = false;
                comboBox_StartDataPage.Enabled = false;
                label_EndPage.Enabled = false;
                comboBox_EndPage.Enabled = false;
                checkBox_EnableSlib.Enabled = false;
            }

            // Saved erase codes are 0 for erase as needed, 1 for none and 2 for global; any other
            // value falls back to erase as needed. SaveConfigs writes the same codes.
            switch (CConfig.GetDownloadEraseOption())
            {
                case 0:
                    radioButtonEraseNecessary.Checked = true;
                    break;
                case 1:
                    radioButtonNoErase.Checked = true;
                    break;
                case 2:
                    radioButtonGlobalErase.Checked = true;
                    break;
                default:
                    radioButtonEraseNecessary.Checked = true;
                    break;
            }

            // Plain boolean options are copied straight from the config.
            checkBoxOptimize.Checked = CConfig.GetDownloadOptimize();
            checkBoxVerify.Checked = CConfig.GetDownloadVerify();
            checkBoxJump.Checked = CConfig.GetDownloadJump();
            checkBoxOptionByte.Checked = CConfig.GetDownloadOptionByte();

            //Read out protertion
            checkBoxEnableRDP.Checked = CConfig.GetDownloadEnableRDP();

            // A saved level index beyond the combo's entries clears the selection instead of
            // throwing.
            Int32 rdpLevelIndex = CConfig.GetDownloadEnableRDPLevel();

            if (rdpLevelIndex < comboBox_ProtectLevel.Items.Count)
            {
                comboBox_ProtectLevel.SelectedIndex = rdpLevelIndex;
            }
            else
            {
                comboBox_ProtectLevel.SelectedIndex = -1;
            }


            // The level combo is usable only while RDP is ticked; checkBoxEnableRDP_CheckedChanged
            // keeps this in step afterwards.
            if (checkBoxEnableRDP.Checked)
            {
                comboBox_ProtectLevel.Enabled = true;
            }
            else
            {
                comboBox_ProtectLevel.Enabled = false;
            }

            // The full path stays in the field and only an abbreviated copy goes to the box.
            m_OptionBytePathText = CConfig.GetDownloadOptionByteFilePath();
            textBoxOptionBytePath.Text = FilePathLengthProcess(m_OptionBytePathText, OPTIONBYTE_PATH_MAXLEN);

            // As with the SLIB flag, only the text "false" turns SN writing off.
            cbox_writeSN.Enabled = true;
            if (CConfig.GetDownloadSNFlag() == "false")
            {
                cbox_writeSN.Checked = false;
                SNControlDisplay(false);
            }
            else
            {
                cbox_writeSN.Checked = true;
                SNControlDisplay(true);
            }
            // SN address, step and last number are kept as hex text and parsed only when a
            // download uses them.
            textBox_SNAddr.Text = CConfig.GetDownloadSNAddr();
            textBox_SNStep.Text = CConfig.GetDownloadSNStep();
            textBox_SNNum.Text = CConfig.GetDownloadSNLastNum();
        }
        /// <summary>
        /// Turns all nine SN controls on or off together; cbox_writeSN_CheckedChanged does the same
        /// toggle inline.
        /// </summary>
        private void SNControlDisplay(bool enabled)
        {
            labeladdr1.Enabled = enabled;
            labeladdr2.Enabled = enabled;
            textBox_SNAddr.Enabled = enabled;
            labelcurrentsn1.Enabled = enabled;
            labelcurrentsn2.Enabled = enabled;
            textBox_SNNum.Enabled = enabled;
            labelstep1.Enabled = enabled;
            labelstep2.Enabled = enabled;
            textBox_SNStep.Enabled = enabled;
        }


        /// <summary>
        /// 初始化上传页面。
        /// </summary>
        private void InitUpload()
        {
            // The upload page needs only the path box and the dialog button; the sector choice
            // comes from the picker opened after a path is chosen.
            DisableAll();
            buttonDlgUpload.Enabled = true;
            textBoxUploadPath.Enabled = true;

            // The full path is kept in the field and an abbreviated copy is shown.
            m_UploadPathText = CConfig.GetUploadPath();
            textBoxUploadPath.Text = FilePathLengthProcess(m_UploadPathText, UPLOAD_PATH_MAXLEN);
        }

        /// <summary>
        /// 初始化写保护页面。
        /// </summary>
        private void InitProtection()
        {
            DisableAll();

            // Fills the two protection combos. The first picks disable (index 0) or enable (index
            // 1), and the second lists the kinds of protection. The meaning of the second combo's
            // indices depends on its contents: usually read protect at 0 and write protect at 1,
            // but serial 5 with enable chosen lists level 1, level 2 and write protect.
            // Protection() and the two selection handlers rely on these same layouts.
            Int32 TypeOfAT32= Int32.Parse(m_obBootLoader.m_ObDevice.m_StrSerial);

            // With readout protection on, the only choice left is to disable readout protection.
            if (bProtectEnable)
            {
                comboBoxProtectionED.Enabled = true;
                comboBoxProtectionED.Items.Clear();
                comboBoxProtectionED.Items.Add(CInfoStringName.GetInfoString("Info_Disable"));
                comboBoxProtectionRW.Enabled = true;
                comboBoxProtectionRW.Items.Clear();
                comboBoxProtectionRW.Items.Add(CInfoStringName.GetInfoString("Info_ReadProtect"));
                comboBoxProtectionED.SelectedIndex = 0;
                comboBoxProtectionRW.SelectedIndex = 0;
            }
            else
            {
                comboBoxProtectionED.Enabled = true;
                comboBoxProtectionRW.Enabled = true;
                comboBoxProtectionED.Enabled = true;
                comboBoxProtectionED.Items.Clear();
                comboBoxProtectionED.Items.Add(CInfoStringName.GetInfoString("Info_Disable"));
                comboBoxProtectionED.Items.Add(CInfoStringName.GetInfoString("Info_Enable"));

                // A saved index past the list clears the selection instead.
                if (CConfig.GetProtectionEnableDisable() < comboBoxProtectionED.Items.Count)
                {
                    comboBoxProtectionED.SelectedIndex = CConfig.GetProtectionEnableDisable();
                }
                else
                {
                    comboBoxProtectionED.SelectedIndex = -1;
                }

                comboBoxProtectionRW.Enabled = true;
                comboBoxProtectionRW.Items.Clear();

                // Serial 5 under enable lists the two RDP levels instead of a single read protect
                // entry.
                switch (TypeOfAT32)
                {                    
                    //AT32F403A/AT32F407/AT32F415/AT32F435/AT32F437
                    case 1:
                    case 2:
                    case 4:
                    case 7:
                    case 8:
                        comboBoxProtectionRW.Items.Add(CInfoStringName.GetInfoString("Info_ReadProtect"));
                        break;
                    //AT32F402/AT32F405
                    case 5:
                        if (comboBoxProtectionED.SelectedIndex == 0)
                        {
                            comboBoxProtectionRW.Items.Add(CInfoStringName.GetInfoString("Info_ReadProtect"));
                        }
                        else
                        {
                            comboBoxProtectionRW.Items.Add(CInfoStringName.GetInfoString("Info_RDP_Enable_Level1"));
                            comboBoxProtectionRW.Items.Add(CInfoStringName.GetInfoString("Info_RDP_Enable_Level2"));
                        }
                        break;
                    default:
                        comboBoxProtectionRW.Items.Add(CInfoStringName.GetInfoString("Info_ReadProtect"));
                        break;
                }


                // Write protect always goes last, at index 1, or at index 2 in the three-entry
                // serial 5 list.
                comboBoxProtectionRW.Items.Add(CInfoStringName.GetInfoString("Info_WriteProtect"));

                if (CConfig.GetProtectionReadWrite() < comboBoxProtectionRW.Items.Count)
                {
                    comboBoxProtectionRW.SelectedIndex = CConfig.GetProtectionReadWrite();
                }
                else
                {
                    comboBoxProtectionRW.SelectedIndex = -1;
                }

                // The sector picker button is enabled only for enable plus write protect, the only
                // combination whose action reads m_aWRPSectorIndexs.
                switch (TypeOfAT32)
                {                   
                    //AT32F403A/AT32F407
                    case 1:
                    case 2:
                        //AT32F415
                    case 4:
                    //AT32F435/AT32F437
                    case 7:
                    case 8:
                        if (comboBoxProtectionED.SelectedIndex == 1 && comboBoxProtectionRW.SelectedIndex == 1)
                        {
                            buttonDlgProtection.Enabled = true;
                        }
                        else
                        {
                            buttonDlgProtection.Enabled = false;
                        }
                        break;
                    //AT32F402/AT32F405
                    case 5: 
                        if (comboBoxProtectionED.SelectedIndex == 1 && comboBoxProtectionRW.SelectedIndex == 2)
                        {
                            buttonDlgProtection.Enabled = true;
                        }
                        else
                        {
                            buttonDlgProtection.Enabled = false;
                        }
                        break;
                    default:
                        if (comboBoxProtectionED.SelectedIndex == 1 && comboBoxProtectionRW.SelectedIndex == 1)
                        {
                            buttonDlgProtection.Enabled = true;
                        }
                        else
                        {
                            buttonDlgProtection.Enabled = false;
                        }
                        break;
                }
            }

        }

        /// <summary>
        /// 初始化INFO 页面。
        /// </summary>
        private void InitOptionByte()
        {
            // Option byte editing has no controls on this page; buttonNext_Click moves to the
            // option byte page instead.
            DisableAll();
        }


        /// <summary>
        /// 禁用所有的页面选项。
        /// </summary>
        private void DisableAll()
        {
            // Turns off the controls of every page so that each InitXxx can enable just its own
            // set. A control added to any page belongs in this list as well, or it stays enabled
            // when another operation is chosen.
            radioButtonAll.Enabled = false;
            radioButtonSelection.Enabled = false;
            buttonDlgErase.Enabled = false;
            button_AddFile.Enabled = false;
            button_DeleteFile.Enabled = false;
            radioButtonEraseNecessary.Enabled = false;
            radioButtonNoErase.Enabled = false;
            radioButtonGlobalErase.Enabled = false;
            checkBoxJump.Enabled = false;
            checkBoxOptimize.Enabled = false;
            checkBoxVerify.Enabled = false;
            checkBoxOptionByte.Enabled = false;
            textBoxOptionBytePath.Enabled = false;
            buttonDlgOptionByte.Enabled = false;
            checkBoxEnableRDP.Enabled = false;
            comboBox_ProtectLevel.Enabled = false;

            cbox_writeSN.Enabled = false;
            labeladdr1.Enabled = false;
            labeladdr2.Enabled = false;
            textBox_SNAddr.Enabled = false;
            labelcurrentsn1.Enabled = false;
            labelcurrentsn2.Enabled = false;
            textBox_SNNum.Enabled = false;
            labelstep1.Enabled = false;
            labelstep2.Enabled = false;
            textBox_SNStep.Enabled = false;
            textBoxUploadPath.Enabled = false;
            buttonDlgUpload.Enabled = false;
            comboBoxProtectionED.Enabled = false;
            comboBoxProtectionRW.Enabled = false;
            buttonDlgProtection.Enabled = false;
            label4.Enabled = false;
            textBoxFillData.Enabled = false;
            label_SLibStatus.Enabled = false;
            label_SlibStatusInfo.Enabled = false;
            label_SlibPassword1.Enabled = false;
            label_SlibPassword2.Enabled = false;
            textBox_SlibPassword.Enabled = false;
            label_StartPage.Enabled = false;
            comboBox_StartPage.Enabled = false;
            label_StartDataPage.Enabled = false;
            comboBox_StartDataPage.Enabled = false;
            label_EndPage.Enabled = false;
            comboBox_EndPage.Enabled = false;
            label_SlibCount1.Enabled = false;
            label_SlibCount2.Enabled = false;
            checkBox_EnableSlib.Enabled = false;
        }


        /// <summary>
        /// 初始化固件CRC 页面。
        /// </summary>
        private void InitFWCRC()
        {
            // The CRC page reuses the add and delete buttons and the shared file list of the
            // download page.
            DisableAll();
            label4.Enabled = true;
            textBoxFillData.Enabled = true;
            button_AddFile.Enabled = true;
            button_DeleteFile.Enabled = true;

            // Fill byte text from the config, later read as hex by FWCRCCheck.
            textBoxFillData.Text = CConfig.GetFWCRCFillValue();

        }

        /// <summary>
        /// 擦除操作。
        /// </summary>
        /// <returns>执行状态</returns>
        private bool Erase()
        {
            // Erasing the whole chip asks for confirmation first when SLIB is enabled on the
            // device, and a No stops it. A selective erase needs sector indices from the picker.
            // The boot loader receives null for a whole-chip erase and the index array otherwise.
            // A true result lets buttonNext_Click move to the progress page.
            if (m_obBootLoader == null)
            {
                return false;
            }

            if (radioButtonAll.Checked)
            {
                //AT32F403A/AT32F407/AT32F415
                if (m_SlibStaus == (int)MCUStruct.Slib_Status.SLIB_ENABLE && MessageBox.Show(CInfoStringName.GetInfoString("Info_Slib_No_Erase"), CInfoStringName.GetInfoString("Messagebox_Confirm_Info"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    return false;
                }

                m_obBootLoader.EraseFlash(null);
            }
            else
            {
                // Null here means the picker was never used or gave no selection.
                if (m_aEraseSectorIndexs == null)
                {
                    MessageBox.Show(CInfoStringName.GetInfoString("Info_Operation_Erase_Page"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                m_obBootLoader.EraseFlash(m_aEraseSectorIndexs);
            }

            return true;
        }

        /// <summary>
        /// 检查下载文件是否合法。
        /// </summary>
        /// <returns>true: 合法，false: 不合法</returns>
        private bool DownloadFileAndSNCheck()
        {
            // Checks every listed file against the device ranges, then the serial number address.
            // Internal flash is treated as running from 0x08000000 for m_IFlashSize KB, and the
            // external bank from 0x08400000 for m_Bank3Szie KB. On a 256 KB device iBank1 is
            // 262144, so a BIN at 0x0803F000 of 0x2000 bytes would end at 0x08041000, past
            // 0x08040000, and is refused.
            if(listFileInfo.Count==0)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_Operation_Download_File"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            // Each file is opened again here, so a file changed or removed since it was added is
            // caught before the download starts.
            for (int i = 0; i < listFileInfo.Count; i++)
            {
                SFileInfo tempFileInfo = listFileInfo[i];
                // A missing path or missing file gets the same warning as an empty list.
                if (string.IsNullOrEmpty(tempFileInfo.FilePath) || !File.Exists(tempFileInfo.FilePath))
                {
                    MessageBox.Show(CInfoStringName.GetInfoString("Info_Operation_Download_File"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                CProgramFile ofProgramFile = new CProgramFile();

                // An open failure shows the message matching its result code.
                Int32 iRes = ofProgramFile.Open(tempFileInfo.FilePath, m_obBootLoader.m_ObDevice);

                if (iRes != (Int32)CResult.Result.RESULT_SUCCESS)
                {
                    MessageBox.Show(CInfoStringName.GetInfoString(CResult.GetInfoStringName(iRes)), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                Int32 iElementCount = ofProgramFile.GetElementCount();
                // Both sizes are converted from KB to bytes.
                Int32 iBank1 = m_obBootLoader.m_ObDevice.m_IFlashSize * 1024;
                Int32 iExternBank = ((Int32)m_Bank3Szie) * 1024;
                // Read by index, which relies on m_listStartAddress matching listFileInfo entry
                // for entry.
                UInt32 tempStartAddress = m_listStartAddress[i];
                //获取文件起始地址。
                UInt32 tempFileInfoStartAddr = 0;
                iRes = ofProgramFile.GetStartAddress(out tempFileInfoStartAddr);
                if (iRes != (Int32)CResult.Result.RESULT_SUCCESS)
                {
                    return false;
                }
                //获取文件起始地址和靶向机起始地址的偏差。
                UInt32 addressOffset = tempStartAddress - tempFileInfoStartAddr;

                // A BIN file is checked as one block from its chosen start address, and the bank
                // is chosen by where that block starts. Hex and S-record files are checked element
                // by element at the addresses stored in the file. Any element at or above
                // 0x08400000 needs the external bank.
                if (ofProgramFile.m_Type == CFiles.Type.BIN)
                {
                    // Below 0x08400000 the end must fit inside internal flash; from 0x08400000 up
                    // it must fit inside the external bank.
                    if (tempStartAddress < 0x08400000)
                    {
                        if ((tempStartAddress + ofProgramFile.m_UiFileSize) > 0x08000000 + iBank1)
                        {
                            MessageBox.Show(CInfoStringName.GetInfoString("File_Addr_Invalid_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return false;
                        }
                    } 
                    else
                    {
                        if ((tempStartAddress + ofProgramFile.m_UiFileSize) > 0x08400000 + iExternBank)
                        {
                            MessageBox.Show(CInfoStringName.GetInfoString("File_Addr_Invalid_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return false;
                        }
                    }
                }
                else
                {
                    // Called before each walk over the elements with GetElement; the SN check
                    // below calls it again before its own walk.
                    ofProgramFile.ResetElement();
                    //for the orimaging type of Hex or Srec
                    for (Int32 m = 0; m < iElementCount; m++)
                    {
                        CFiles.CImageElement iEl = ofProgramFile.GetElement();
                        if (iEl != null)
                        {
                            // An element is placed in a bank by its start address only, and its
                            // end is then checked against that bank.
                            if (iEl.scElement.dwAddress >= 0x08400000)
                            {
                                if (!m_haveBank3)
                                {
                                    MessageBox.Show(CInfoStringName.GetInfoString("Not_UserBank3_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    return false;
                                }
                                else if ((iEl.scElement.dwAddress + iEl.scElement.dwDataLength) > 0x08400000 + iExternBank)
                                {
                                    MessageBox.Show(CInfoStringName.GetInfoString("File_Addr_Invalid_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    return false;
                                }
                            }
                            else
                            {
                                if ((iEl.scElement.dwAddress + iEl.scElement.dwDataLength) > 0x08000000 + iBank1)
                                {
                                    MessageBox.Show(CInfoStringName.GetInfoString("File_Addr_Invalid_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    return false;
                                }
                            }
                        }
                    }
                }

                // The serial number takes 4 bytes, so its first and last byte must each lie inside
                // internal flash or inside the external bank, and neither may fall inside any
                // element of the file once shifted by addressOffset. On a 64 KB device, address
                // 0x0800FFFE ends at 0x08010001, past 0x08010000, and is refused. The check runs
                // for every listed file, so the SN has to clear all of them.
                if (cbox_writeSN.Checked)
                {
                    if(textBox_SNAddr.Text==string.Empty)
                    {
                        MessageBox.Show(CInfoStringName.GetInfoString("Info_SN_Null_Error"), CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }

                    // The text is parsed as hex; the key filter on this box lets only hex digits
                    // and backspace be typed.
                    Int32 iSNStartAddr = int.Parse(textBox_SNAddr.Text, System.Globalization.NumberStyles.HexNumber);
                    Int32 iSNEndAddr = iSNStartAddr + 4 - 1;

                    // The start must be inside internal flash, or failing that inside the external
                    // bank.
                    if (iSNStartAddr < 0x08000000 || iSNStartAddr >= (0x08000000 + iBank1))
                    {
                        if (iSNStartAddr < 0x08400000 || iSNStartAddr >= (0x08400000 + iExternBank))
                        {
                            MessageBox.Show(CInfoStringName.GetInfoString("SN_Addr_Invalid_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return false;
                        }
                    }

                    if (iSNEndAddr < 0x08000000 || iSNEndAddr >= (0x08000000 + iBank1))
                    {
                        if (iSNEndAddr < 0x08400000 || iSNEndAddr >= (0x08400000 + iExternBank))
                        {
                            MessageBox.Show(CInfoStringName.GetInfoString("SN_Addr_Invalid_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return false;
                        }
                    }

                    // Walks the elements again because the range walk above has already consumed
                    // them.
                    ofProgramFile.ResetElement();

                    for (Int32 m = 0; m < iElementCount; m++)
                    {
                        CFiles.CImageElement iEl = ofProgramFile.GetElement();
                        if (iEl != null)
                        {
                            // addressOffset is the chosen start minus the file start, computed
                            // with unsigned wrap-around, so adding it to an element address lands
                            // on the element's target address even when the chosen start is lower
                            // than the file's.
                            if (iSNStartAddr >= (iEl.scElement.dwAddress + addressOffset) && iSNStartAddr < (iEl.scElement.dwAddress + addressOffset + iEl.scElement.dwDataLength))
                            {
                                MessageBox.Show(CInfoStringName.GetInfoString("SN_Addr_Invalid_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return false;
                            }

                            if (iSNEndAddr >= (iEl.scElement.dwAddress + addressOffset) && iSNEndAddr < (iEl.scElement.dwAddress + addressOffset + iEl.scElement.dwDataLength))
                            {
                                MessageBox.Show(CInfoStringName.GetInfoString("SN_Addr_Invalid_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return false;
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 判断选项字节文件路径，和文件是否合法。
        /// </summary>
        /// <returns>true: 合法，false: 不合法</returns>
        private bool OptionBytesFileCheck()
        {
            // Passes at once when no option byte file is used. Otherwise the full path must exist,
            // open through COptionByteFile and give one element of exactly 48 bytes, and each
            // failure shows the same warning.
            if (!checkBoxOptionByte.Checked)
            {
                return true;
            }

            if (checkBoxOptionByte.Checked)
            {
                if (m_OptionBytePathText == "" || !File.Exists(m_OptionBytePathText))
                {
                    MessageBox.Show(CInfoStringName.GetInfoString("Info_Operation_OptionByte_File"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }

            // Opened with a null device, so only the file format is checked here.
            COptionByteFile ofOption = new COptionByteFile();
            if (ofOption.Open(m_OptionBytePathText, null) != (Int32)CResult.Result.RESULT_SUCCESS)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_Operation_OptionByte_File"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            CFiles.CImageElement iEl = ofOption.GetElement();
            if (iEl == null)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_Operation_OptionByte_File"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // Every option byte file accepted anywhere in this class must hold exactly 48 bytes.
            if (iEl.scElement.dwDataLength != 48)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_Operation_OptionByte_File"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 判断写入文件选项字节中，读出保护的状态是否使能。
        /// </summary>
        /// <returns></returns>
        private bool RDPStatusInFile()
        {
            //option byte file not checked
            if (!checkBoxOptionByte.Checked)
            {
                return false;
            }

            //Option byte file path empty or unspecific
            if (string.IsNullOrEmpty(m_OptionBytePathText) || !File.Exists(m_OptionBytePathText))
            {
                return false;
            }

            // Repeats the checks of OptionBytesFileCheck without any message and reports whether
            // the file turns readout protection on. It returns false whenever the file is unused,
            // missing or invalid, so callers can't tell a protection-off file from no usable file.
            COptionByteFile ofOption = new COptionByteFile();

            //Open file
            if (ofOption.Open(m_OptionBytePathText, null) != (Int32)CResult.Result.RESULT_SUCCESS)
            {
                return false;
            }

            //Get file's option byte data
            CFiles.CImageElement iEl = ofOption.GetElement();
            if (iEl == null)
            {
                return false;
            }

            //File data length must be 48 Bytes
            if (iEl.scElement.dwDataLength != 48)
            {
                return false;
            }

            //Convert data from IntPtr to byte[]
            byte[] ObyteArry = new byte[iEl.scElement.dwDataLength];
            // The element data is reached through a pointer; Marshal.Copy copies the 48 bytes into
            // a managed array before they are indexed.
            System.Runtime.InteropServices.Marshal.Copy(iEl.scElement.Data, ObyteArry, 0, (int)iEl.scElement.dwDataLength);


            // Any first byte other than 0xA5 counts as readout protection on.
            if (ObyteArry[0] != 0xA5)
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// 获取写入option byte 数组
        /// </summary>
        /// <returns></returns>
        private byte[] GetOptionBytesFromFile(string optionBytesPath)
        {
            //option byte file not checked
            if (!checkBoxOptionByte.Checked)
            {
                return null;
            }

            //Option byte file path empty or unspecific
            if (string.IsNullOrEmpty(optionBytesPath) || !File.Exists(optionBytesPath))
            {
                return null;
            }

            // Applies the same gate as RDPStatusInFile and returns the 48 bytes, or null.
            // DownloadToDevice, and ISWriteEOPB0_403A through it, call it only after
            // OptionBytesFileCheck has passed, so there it returns an array.
            COptionByteFile ofOption = new COptionByteFile();

            //Open file
            if (ofOption.Open(optionBytesPath, null) != (Int32)CResult.Result.RESULT_SUCCESS)
            {
                return null;
            }

            //Get file's option byte data
            CFiles.CImageElement iEl = ofOption.GetElement();
            if (iEl == null)
            {
                return null;
            }

            //File data length must be 48 Bytes
            if (iEl.scElement.dwDataLength != 48)
            {
                return null;
            }

            //Convert data from IntPtr to byte[]
            byte[] ObyteArry = new byte[iEl.scElement.dwDataLength];
            System.Runtime.InteropServices.Marshal.Copy(iEl.scElement.Data, ObyteArry, 0, (int)iEl.scElement.dwDataLength);

            return ObyteArry;
        }

        private bool RDPMessageContinue()
        {
            // Decides whether a download without readout protection goes ahead. Only when RDP is
            // unticked, the reminder is enabled in the config and the option byte file does not
            // turn protection on is RDPMessageBox shown. The dialog's show-again choice is saved
            // right away and its continue choice is returned. Every other path returns true.
            if (!checkBoxEnableRDP.Checked)
            {
                // The reminder flag is read from the config on each download, so a choice saved by
                // an earlier dialog applies at once.
                m_RDPMessageShowFlag = CConfig.GetRDPMessageShow();

                if (m_RDPMessageShowFlag)
                {
                    if (!RDPStatusInFile())
                    {
                        RDPMessageBox ofRDPMessageBox = new RDPMessageBox();
                        ofRDPMessageBox.ShowDialog();
                        // Both dialog flags are read after ShowDialog returns; the show-again
                        // value is stored through SetRDPMessageShow.
                        m_RDPMessageShowFlag = ofRDPMessageBox.m_showAgainFlag;

                        CConfig.SetRDPMessageShow(m_RDPMessageShowFlag, true);

                        return ofRDPMessageBox.m_continueFlag;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }

            return true;
        }

        /// <summary>
        /// 下载到设备。
        /// </summary>
        /// <returns>true: 成功，false: 不成功</returns>
        private bool DownloadToDevice()
        {
            // Runs every download check in order, stops at the first failure, then fills a
            // CDownload.CParameters and hands it to the boot loader. The file and SN check comes
            // first, so the SLIB checks that reopen the files only see files that already parsed.
            // OptionBytesFileCheck must come before any read of the option byte array.
            if (m_obBootLoader == null)
            {
                return false;
            }

            //Check download file, if not, return false
            if (!DownloadFileAndSNCheck())
            {
                return false;
            }

            //Check Option byte file path and file, if not, return false
            if (!OptionBytesFileCheck())
            {
                return false;
            }

            // Runs after the option byte check, so RDPStatusInFile inside it reads a file that is
            // known to be valid.
            if (!RDPMessageContinue())
            {
                return false;
            }

            // Turning on readout protection, by checkbox or through the option byte file, rules
            // out a download that also jumps to the program.
            if (RDPStatusInFile() || checkBoxEnableRDP.Checked)
            {              
                if (checkBoxJump.Checked)
                {
                    MessageBox.Show(CInfoStringName.GetInfoString("Info_RDP_Jump_Error"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                  
                }
            }

            // Asking for readout protection from both sources at once is refused as a conflict.
            if (RDPStatusInFile() && checkBoxEnableRDP.Checked)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_RDP_Conflict_Error"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            //check the slib setting
            if (checkBox_EnableSlib.Checked)
            {
                // Enabling SLIB needs a known, currently disabled state, a usable password and a
                // consistent page range.
                if (!EnableSlibParameterCheck())
                {
                    return false;
                }
            }


            //The flash has been written and enable function, It should be to judge the page to write the conflict
            if (m_SlibStaus == (int)MCUStruct.Slib_Status.SLIB_ENABLE)
            {                
                //Check download file in range
                if (!DownloadFileInSlibCheck())
                {
                    return false;
                }
    
                //Check if sn address in range
                if (!SNAddressInSlibCheck())
                {
                    return false;
                }

                // The option byte rule for serials 7 and 8 applies only while SLIB is enabled on
                // the device; other serials pass.
                if (!ISWriteEOPB0_403A())
                {
                    return false;
                }
            }

            //Set download paremeters
            CDownload.CParameters obDownloadParameters = new CDownload.CParameters();

            // Paths and addresses come from the parallel static lists, in the same order as
            // listFileInfo.
            obDownloadParameters.m_strDownPathFile = m_listFilePath;

            // Global erase is used whenever neither of the other two erase radios is checked.
            if (radioButtonEraseNecessary.Checked)
            {
                obDownloadParameters.m_enEraseMode = CDownload.CParameters.EraseMode.NECESSARY;
            }
            else if (radioButtonNoErase.Checked)
            {
                obDownloadParameters.m_enEraseMode = CDownload.CParameters.EraseMode.NONE;
            }
            else
            {
                obDownloadParameters.m_enEraseMode = CDownload.CParameters.EraseMode.GLOBAL;
            }

            // Each address pairs with the path at the same index.
            obDownloadParameters.m_uiStartAddress = m_listStartAddress;
            obDownloadParameters.m_bOptimize = checkBoxOptimize.Checked;
            obDownloadParameters.m_bJump = checkBoxJump.Checked;
            obDownloadParameters.m_bVerify = checkBoxVerify.Checked;

            if (checkBoxOptionByte.Checked)
            {
                // The array is read again from the full path; OptionBytesFileCheck has already
                // made sure the file exists and holds 48 bytes.
                obDownloadParameters.m_OptionBytesArray = GetOptionBytesFromFile(m_OptionBytePathText);
            }
            else
            {
                obDownloadParameters.m_OptionBytesArray = null;
            }

            obDownloadParameters.m_bWriteSN = this.cbox_writeSN.Checked;
            // The SN boxes are read only when the SN is written; they may be empty otherwise.
            if (obDownloadParameters.m_bWriteSN)
            {
                obDownloadParameters.m_uiSNAddress = uint.Parse(this.textBox_SNAddr.Text, System.Globalization.NumberStyles.HexNumber);
                obDownloadParameters.m_uiSNNumber = uint.Parse(this.textBox_SNNum.Text, System.Globalization.NumberStyles.HexNumber);
                obDownloadParameters.m_uiSNStep = uint.Parse(this.textBox_SNStep.Text, System.Globalization.NumberStyles.HexNumber);
            }
            // Page values are filled only when SLIB is being enabled; otherwise all four SLIB
            // fields are zero.
            obDownloadParameters.m_bEnableSlib = this.checkBox_EnableSlib.Checked;
            if (obDownloadParameters.m_bEnableSlib)
            {
                // The password is parsed as hex; EnableSlibParameterCheck has already refused
                // empty text and the values 0 and 0xFFFFFFFF.
                obDownloadParameters.m_uiPassword = uint.Parse(this.textBox_SlibPassword.Text, System.Globalization.NumberStyles.HexNumber);
                if (m_obBootLoader.m_ObDevice.m_IPageSize == 1024)
                {
                    // Page 2-3 must be a reserved page with a 1K page size
                    // If you don’t start at page4 here, the DLL will report an error
                    obDownloadParameters.m_usStartPage = (UInt16)(this.comboBox_StartPage.SelectedIndex + 4);
                }
                else
                {
                    // Combo index to device page: the lists start at page 4 for 1 KB pages and at
                    // page 2 otherwise, so index 0 maps to that first page. With 2 KB pages, index
                    // 5 gives page 7.
                    obDownloadParameters.m_usStartPage = (UInt16)(this.comboBox_StartPage.SelectedIndex + 2);
                }

                // "None" is the last data page entry and is sent as 2047 (0x7FF), the value
                // GetSlibStatus maps back to that last entry.
                if (this.comboBox_StartDataPage.SelectedIndex == (this.comboBox_StartDataPage.Items.Count - 1))
                {
                    obDownloadParameters.m_usStartDataPage = 2047;
                }
                else
                {
                    if (m_obBootLoader.m_ObDevice.m_IPageSize == 1024)
                    {
                        obDownloadParameters.m_usStartDataPage = (UInt16)(this.comboBox_StartDataPage.SelectedIndex + 4);
                    }
                    else
                    {
                        obDownloadParameters.m_usStartDataPage = (UInt16)(this.comboBox_StartDataPage.SelectedIndex + 2);
                    }
                }
                
                // The end page uses the same index offset as the start page.
                if (m_obBootLoader.m_ObDevice.m_IPageSize == 1024)
                {
                    obDownloadParameters.m_usEndPage = (UInt16)(this.comboBox_EndPage.SelectedIndex + 4);
                }
                else
                {
                    obDownloadParameters.m_usEndPage = (UInt16)(this.comboBox_EndPage.SelectedIndex + 2);
                }
            }
            else
            {
                obDownloadParameters.m_uiPassword = 0;
                obDownloadParameters.m_usStartPage = 0;
                obDownloadParameters.m_usStartDataPage = 0;
                obDownloadParameters.m_usEndPage = 0;
            }

            // The bank fields carry what the constructor set up; without the bank all of them are
            // zeroed.
            if (m_haveBank3)
            {
                obDownloadParameters.m_bEnBank3 = true;
                obDownloadParameters.m_uiFlashSize = m_Bank3Szie;
                obDownloadParameters.m_bFlashType = m_bFlashType;
                obDownloadParameters.m_uiFlashDA = m_FlashDA;
                obDownloadParameters.m_bNeedRemap = this.m_NeedRemap;
                obDownloadParameters.m_bRemapFlag = (this.m_RemapFlag == 0)? false : true;
            }
            else
            {
                obDownloadParameters.m_bEnBank3 = false;
                obDownloadParameters.m_uiFlashSize = 0;
                obDownloadParameters.m_bFlashType = 0;
                obDownloadParameters.m_uiFlashDA = 0;
                obDownloadParameters.m_bNeedRemap = false;
                obDownloadParameters.m_bRemapFlag = false;
            }

            //Read out protertion
            obDownloadParameters.m_bRDP = checkBoxEnableRDP.Checked;
            // The visible level combo maps index 0 to level 1 and index 1 to level 2.
            if (comboBox_ProtectLevel.Visible)
            {
                obDownloadParameters.m_bRDPLevel = (byte)(comboBox_ProtectLevel.SelectedIndex + 1);//0->1 or  1->2
            }
            else
            {
                obDownloadParameters.m_bRDPLevel = 1;
            }

            //Downlaod ro device
            m_obBootLoader.DownloadToDevice(obDownloadParameters);

            // Returns true once DownloadToDevice has been called on the boot loader; that call's
            // outcome is not read here, and buttonNext_Click then moves to the progress page.
            return true;
        }





        /// <summary>
        /// 上传操作。
        /// </summary>
        /// <returns>执行状态。</returns>
        private bool Upload()
        {
            // Needs the full save path and the upload sector indices. The bank size is passed in
            // KB as m_bank3Size.
            if (m_obBootLoader == null)
            {
                return false;
            }

            // The path must have been chosen through OpenUploadFileDialog or loaded from the
            // config.
            if (m_UploadPathText == "")
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_Operation_Upload_File"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            if (m_aUploadSectorIndexs == null)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_Operation_Upload_Page"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            CUpload.CParameters obUploadParameters = new CUpload.CParameters();

            obUploadParameters.m_strUploadPathFile = m_UploadPathText;
            obUploadParameters.m_aSectorIndexs = m_aUploadSectorIndexs;
            // Narrowed to int; in KB, so a 16 MB bank gives 16384.
            obUploadParameters.m_bank3Size = (int)m_Bank3Szie;

            m_obBootLoader.UploadFromDevice(obUploadParameters);

            return true;
        }

        /// <summary>
        /// 固件CRC校验操作。
        /// </summary>
        /// <returns>执行状态。</returns>
        private bool FWCRCCheck()
        {
            // Checks the listed files the same way as DownloadFileAndSNCheck, without the SN and
            // offset tests. It then passes the same static path and address lists and the fill
            // byte to the boot loader's CRC check.
            if (m_obBootLoader == null)
            {
                return false;
            }

            // An empty list is refused before anything is opened.
            if (listFileInfo.Count == 0)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_Operation_FWCRC_File"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            
            for(int i = 0; i < listFileInfo.Count; i++)
            {
                SFileInfo tempFileInfo = listFileInfo[i];
                if (string.IsNullOrEmpty(tempFileInfo.FilePath) || !File.Exists(tempFileInfo.FilePath))
                {
                    MessageBox.Show(CInfoStringName.GetInfoString("Info_Operation_FWCRC_File"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                CProgramFile ofProgramFile = new CProgramFile();

                Int32 iRes = ofProgramFile.Open(tempFileInfo.FilePath, m_obBootLoader.m_ObDevice);

                if (iRes != (Int32)CResult.Result.RESULT_SUCCESS)
                {
                    MessageBox.Show(CInfoStringName.GetInfoString(CResult.GetInfoStringName(iRes)), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                Int32 iElementCount = ofProgramFile.GetElementCount();
                Int32 iBank1 = m_obBootLoader.m_ObDevice.m_IFlashSize * 1024;
                Int32 iExternBank = ((Int32)m_Bank3Szie) * 1024;
                UInt32 tempStartAddress = m_listStartAddress[i];
                //获取文件起始地址。
                UInt32 tempFileInfoStartAddr = 0;
                iRes = ofProgramFile.GetStartAddress(out tempFileInfoStartAddr);
                if (iRes != (Int32)CResult.Result.RESULT_SUCCESS)
                {
                    return false;
                }

                // The same range rules as for download: a BIN file is one block from its chosen
                // address, and hex and S-record elements are checked at their own addresses.
                if (ofProgramFile.m_Type == CFiles.Type.BIN)
                {
                    if (tempStartAddress < 0x08400000)
                    {
                        if ((tempStartAddress + ofProgramFile.m_UiFileSize) > 0x08000000 + iBank1)
                        {
                            MessageBox.Show(CInfoStringName.GetInfoString("File_Addr_Invalid_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return false;
                        }
                    }
                    else
                    {
                        if ((tempStartAddress + ofProgramFile.m_UiFileSize) > 0x08400000 + iExternBank)
                        {
                            MessageBox.Show(CInfoStringName.GetInfoString("File_Addr_Invalid_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return false;
                        }
                    }
                }
                else
                {
                    ofProgramFile.ResetElement();
                    //for the orimaging type of Hex or Srec
                    for (Int32 m = 0; m < iElementCount; m++)
                    {
                        CFiles.CImageElement iEl = ofProgramFile.GetElement();
                        if (iEl != null)
                        {
                            if (iEl.scElement.dwAddress >= 0x08400000)
                            {
                                if (!m_haveBank3)
                                {
                                    MessageBox.Show(CInfoStringName.GetInfoString("Not_UserBank3_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    return false;
                                }
                                else if ((iEl.scElement.dwAddress + iEl.scElement.dwDataLength) > 0x08400000 + iExternBank)
                                {
                                    MessageBox.Show(CInfoStringName.GetInfoString("File_Addr_Invalid_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    return false;
                                }
                            }
                            else
                            {
                                if ((iEl.scElement.dwAddress + iEl.scElement.dwDataLength) > 0x08000000 + iBank1)
                                {
                                    MessageBox.Show(CInfoStringName.GetInfoString("File_Addr_Invalid_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    return false;
                                }
                            }
                        }
                    }
                }
            }

            // Built only after every file has passed.
            CFWCRC.CParameters obFWCRCParameters = new CFWCRC.CParameters();

            obFWCRCParameters.m_strDownPathFile = m_listFilePath;
            obFWCRCParameters.m_uiStartAddress = m_listStartAddress;
            // The fill byte text is read as hex: "FF" gives 255. An empty box is refused.
            if (textBoxFillData.Text == string.Empty)
            {
                MessageBox.Show("\"" + label4.Text + "\"" + CInfoStringName.GetInfoString("Input_Null_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            obFWCRCParameters.m_fillData = Convert.ToByte(textBoxFillData.Text, 16);

            m_obBootLoader.FirmwareCRCCheck(obFWCRCParameters);
        
            return true;
        }

        /// <summary>
        /// Same parse as the constructor: "32MB" gives 32 * 1024 = 32768 KB. An empty config value,
        /// or text without a number before "MB", gives 0.
        /// </summary>
        private UInt32 GetExtFlashSize()
        {
            if (string.IsNullOrEmpty(CConfig.GetEnBank3FlashSize()))
            {
                return 0;
            }

            UInt32 ExternFlashSize = 0;

            try
            {
                // The exception from a missing "MB" or a bad number is swallowed and the size
                // becomes 0.
                ExternFlashSize = Convert.ToUInt32(CConfig.GetEnBank3FlashSize().Substring(0, CConfig.GetEnBank3FlashSize().IndexOf("MB")), 10) * 1024u;
            }
            catch
            {
                ExternFlashSize = 0;
            }

            return ExternFlashSize;

        }

        private bool SPIMREMAP()
        {
            if (m_obBootLoader == null)
            {
                return false;
            }

            // Sends 1 or 0 from the config remap flag to the native remap call on the loader
            // handle, and keeps it in m_RemapFlag for the download parameters. Returns false for a
            // null loader or a failed call.
            m_RemapFlag = 0;

            if (CConfig.GetSPIMRemapFlag() == "true")
            {
                m_RemapFlag = 1;
            }
            else
            {
                m_RemapFlag = 0;
            }

            if (ATBLLIB.ATBL_SPIMREMAP(m_obBootLoader.m_hHandle, m_RemapFlag) != (int)CResult.Result.RESULT_SUCCESS)
            {
                return false;
            }

            return true;
        }

        private bool EnableSPIM()
        {
            if (m_obBootLoader == null)
            {
                return false;
            }

            // Reads the type, size and hex field from the config and calls the native bank enable
            // with the size in bytes. An empty type string returns false before any field changes.
            // Byte.Parse and UInt32.Parse throw on bad text, and the constructor's catch then
            // turns the bank off.
            if (string.IsNullOrEmpty(CConfig.GetEnBank3FlashType()))
            {
                return false;
            }

            // Config type 1 becomes 0x91 and any other type 0x90.
            m_bFlashType = Byte.Parse(CConfig.GetEnBank3FlashType());

            if(m_bFlashType == 1) //Bank3使能QSPI
			{
				m_bFlashType = 0x91;
			}
			else //Bank3使能SPI
			{
				m_bFlashType = 0x90;
			}
            
            m_Bank3Szie = GetExtFlashSize();
            
            // The field is read from the config as hex text.
            m_FlashDA = UInt32.Parse(CConfig.GetEnBank3FlashDA(), System.Globalization.NumberStyles.HexNumber);
            
            // m_Bank3Szie is in KB, so * 1024u gives bytes: 16384 KB becomes 16777216.
            if (ATBLLIB.ATBL_EnableBank3(m_obBootLoader.m_hHandle, m_bFlashType, m_Bank3Szie * 1024u, m_FlashDA) != (int)CResult.Result.RESULT_SUCCESS)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 写保护状态修改操作。
        /// </summary>
        /// <returns>执行状态。</returns>
        private bool Protection()
        {
            if (m_obBootLoader == null)
            {
                return false;
            }

            // Picks the action from the two combo indices. Under disable, index 0 removes readout
            // protection after one confirmation, or two when SLIB is enabled, and index 1 removes
            // write protection. Under enable, index 0 sets readout level 1; index 1 sets level 2
            // when the list has three entries, and write protection otherwise; any other index
            // writes protection on the picked sectors. Enabling write protection needs
            // m_aWRPSectorIndexs from the picker.
            if (comboBoxProtectionED.SelectedIndex == 0)
            {
                if (comboBoxProtectionRW.SelectedIndex == 0)
                {
                    if (MessageBox.Show(CInfoStringName.GetInfoString("Info_Operation_RP_D_Message"), CInfoStringName.GetInfoString("Messagebox_Confirm_Info"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        return false;
                    }

                    //AT32F403A/AT32F407/AT32F415
                    if (m_SlibStaus == (int)MCUStruct.Slib_Status.SLIB_ENABLE && MessageBox.Show(CInfoStringName.GetInfoString("Info_Slib_No_Erase"), CInfoStringName.GetInfoString("Messagebox_Confirm_Info"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        return false;
                    }
                    // Reached only after the user has confirmed every question asked.
                    m_obBootLoader.ReadoutUnProtect();
                }
                else if (comboBoxProtectionRW.SelectedIndex == 1)
                {
                    if (MessageBox.Show(CInfoStringName.GetInfoString("Info_Operation_WP_D_Message"), CInfoStringName.GetInfoString("Messagebox_Confirm_Info"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        return false;
                    }

                    m_obBootLoader.WriteUnProtect();
                }
            }
            else
            {
                if (comboBoxProtectionRW.SelectedIndex == 0)
                {
                    if (MessageBox.Show(CInfoStringName.GetInfoString("Info_Operation_RP_E_Message"), CInfoStringName.GetInfoString("Messagebox_Confirm_Info"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        return false;
                    }

                    m_obBootLoader.ReadoutProtect(1);
                }
                else if (comboBoxProtectionRW.SelectedIndex == 1)
                {
                    // Three entries means the serial 5 list of level 1, level 2 and write protect,
                    // so index 1 means level 2 here.
                    if (comboBoxProtectionRW.Items.Count == 3)
                    {
                        if (MessageBox.Show(CInfoStringName.GetInfoString("Info_Operation_RP_E_Message"), CInfoStringName.GetInfoString("Messagebox_Confirm_Info"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                        {
                            return false;
                        }

                        m_obBootLoader.ReadoutProtect(2);
                    }
                    else
                    {
                        if (MessageBox.Show(CInfoStringName.GetInfoString("Info_Operation_WP_E_Message"), CInfoStringName.GetInfoString("Messagebox_Confirm_Info"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                        {
                            return false;
                        }

                        // Checked only after confirmation, so the user answers the question before
                        // learning that no sectors were picked.
                        if (m_aWRPSectorIndexs == null)
                        {
                            MessageBox.Show(CInfoStringName.GetInfoString("Info_Operation_WRP_Page"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return false;
                        }

                        m_obBootLoader.WriteProtect(m_aWRPSectorIndexs);
                    }
                }
                else
                {
                    if (MessageBox.Show(CInfoStringName.GetInfoString("Info_Operation_WP_E_Message"), CInfoStringName.GetInfoString("Messagebox_Confirm_Info"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        return false;
                    }

                    if (m_aWRPSectorIndexs == null)
                    {
                        MessageBox.Show(CInfoStringName.GetInfoString("Info_Operation_WRP_Page"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }

                    m_obBootLoader.WriteProtect(m_aWRPSectorIndexs);
                }
            }

            return true;
        }

        /// <summary>
        /// 保存本次针对各项的选择。
        /// </summary>
        private void SaveConfigs()
        {
            // Writes the file list, the chosen operation and the values of every page's controls,
            // passing false to each setter, then calls CConfig.Save once. Pages that are not shown
            // are written too, which is why Init loads every page before any radio is checked.
            CConfig.AddMultiFileInfo(listFileInfo);


            // With no radio checked the stored operation is left as it was.
            if (radioButtonErase.Checked)
            {
                CConfig.SetOperationType("Erase", false);
            }
            else if (radioButton_DisableSlib.Checked)
            {
                CConfig.SetOperationType("DisableSlib", false);
            }
			else if (radioButtonDownload.Checked)
            {
                CConfig.SetOperationType("Download", false);
            }
            else if (radioButtonUpload.Checked)
            {
                CConfig.SetOperationType("Upload", false);
            }
            else if (radioButtonProtection.Checked)
            {
                CConfig.SetOperationType("Protection", false);
            }
            else if (radioButtonEditOptionByte.Checked)
            {
                CConfig.SetOperationType("OptionByte", false);
            }
            else if (radioButtonFWCRC.Checked)
            {
                CConfig.SetOperationType("FWCRC", false);
            }

            // Filter indices are saved as last set by the dialogs.
            CConfig.SetDownloadPathFilterIndex(m_DownloadFilterIndex, false);

            Int32 eraseOption;
            if (radioButtonEraseNecessary.Checked)
            {
                eraseOption = 0;
            }
            else if (radioButtonNoErase.Checked)
            {
                eraseOption = 1;
            }
            else
            {
                eraseOption = 2;
            }

            CConfig.SetDownloadEraseOption(eraseOption, false);
            CConfig.SetDownloadOptimize(checkBoxOptimize.Checked, false);
            CConfig.SetDownloadVerify(checkBoxVerify.Checked, false);
            CConfig.SetDownloadJump(checkBoxJump.Checked, false);
            CConfig.SetDownloadOptionByte(checkBoxOptionByte.Checked, false);
            CConfig.SetDownloadEnableRDP(checkBoxEnableRDP.Checked, false);
            // A cleared level selection is saved as -1; InitDownLoad accepts that back because -1
            // is below the item count.
            CConfig.SetDownloadEnableRDPLevel(comboBox_ProtectLevel.SelectedIndex, false);
            CConfig.SetDownloadOptionByteFilePath(m_OptionBytePathText, false);
            CConfig.SetDownloadOptionByteFilePathFilterIndex(m_OptionByteFilterIndex, false);

            // Booleans are stored as lower-case "true" or "false" text, which is what the string
            // compares in InitDownLoad expect.
            CConfig.SetDownloadSNFlag(cbox_writeSN.Checked.ToString().ToLower(), false);
            CConfig.SetDownloadSNAddr(textBox_SNAddr.Text, false);
            CConfig.SetDownloadSNStep(textBox_SNStep.Text, false);
            CConfig.SetDownloadSNLastNum(textBox_SNNum.Text, false);
            CConfig.SetEnableSlibFlag(checkBox_EnableSlib.Checked.ToString().ToLower(), false);


            CConfig.SetUploadPath(m_UploadPathText, false);
            CConfig.SetUploadPathFilterIndex(m_UploadFilterIndex, false);

            CConfig.SetProtectionEnableDisable(comboBoxProtectionED.SelectedIndex, false);
            CConfig.SetProtectionReadWrite(comboBoxProtectionRW.SelectedIndex, false);
            CConfig.SetFWCRCFillValue(textBoxFillData.Text, false);

            CConfig.Save();
        }

        /// <summary>
        /// Back 按键消息响应。
        /// </summary>
        /// <param name="sender">消息发送者</param>
        /// <param name="e">事件响应结果</param>
        private void buttonBack_Click(object sender, EventArgs e)
        {
            // Saves, then returns to the connection page when the loader reports that a reconnect
            // is needed, and to the device info page otherwise.
            SaveConfigs();

            if (m_obBootLoader.IsNeedReeonnect())
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Disconnect_Error_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);

                if (m_obMainForm != null)
                {
                    m_obMainForm.SetChildForm(FormMain.ChildFormType.CONNECTION);
                }
            }
            else
            {
                if (m_obMainForm != null)
                {
                    m_obMainForm.SetChildForm(FormMain.ChildFormType.DEVICEINFO);
                }
            }
        }

        /// <summary>
        /// 出现Close 按键（图片X)的消息响应。
        /// </summary>
        /// <param name="sender">消息发送者</param>
        /// <param name="e">事件对象</param>
        private void buttonClose_Click(object sender, EventArgs e)
        {
            // Settings are saved before the main form closes.
            SaveConfigs();

            if (m_obMainForm != null)
            {
                m_obMainForm.CloseForm();
            }
        }

        /// <summary>
        /// Next 按键消息响应。
        /// </summary>
        /// <param name="sender">消息的发送者</param>
        /// <param name="e">事件类型</param>
        private void buttonNext_Click(object sender, EventArgs e)
        {
            // Saves, then sends the user to the connection page if a reconnect is needed, or to
            // the option byte page for that operation. Any other operation runs its method: false
            // keeps the user on this page, true moves to the progress page. With no radio checked
            // nothing runs and the progress page still opens.
            SaveConfigs();

            if (m_obBootLoader.IsNeedReeonnect())
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Disconnect_Error_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);

                if (m_obMainForm != null)
                {
                    m_obMainForm.SetChildForm(FormMain.ChildFormType.CONNECTION);
                }

                return;
            }

            // Option byte editing runs nothing here; it only changes pages.
            if (radioButtonEditOptionByte.Checked)
            {
                SaveConfigs();

                if (m_obMainForm != null)
                {
                    m_obMainForm.SetChildForm(FormMain.ChildFormType.OPTIONBYTE);
                }

                return;
            }

            if (radioButtonErase.Checked)
            {
                if (!Erase())
                {
                    return;
                }
            }
            else if (radioButtonDownload.Checked)
            {
                if (!DownloadToDevice())
                {
                    return;
                }
            }
            else if (radioButtonUpload.Checked)
            {
                if (!Upload())
                {
                    return;
                }
            }
            else if (radioButtonProtection.Checked)
            {
                if (!Protection())
                {
                    return;
                }
            }
            else if (radioButtonFWCRC.Checked)
            {
                if (!FWCRCCheck())
                {
                    return;
                }
            }
            else if (radioButton_DisableSlib.Checked)
            {
                if (!DisableSlib())
                {
                    return;
                }
            }

            // Reached only after the chosen operation returned true.
            if (m_obMainForm != null)
            {
                m_obMainForm.SetChildForm(FormMain.ChildFormType.PROGRESS);
            }
        }

        /// <summary>
        /// 选择上传文件向导对话框。
        /// </summary>
        /// <returns>true：有选择文件，false：用户取消</returns>
        public bool OpenUploadFileDialog()
        {
            // Save dialog starting in the saved upload path. Only OK updates the full path, the
            // abbreviated display and the filter index; the config is written later by
            // SaveConfigs.
            SaveFileDialog ofd = new SaveFileDialog();
            ofd.InitialDirectory = CConfig.GetUploadPath();
            ofd.Filter = "Bin Files(*.bin)|*.bin|Hex Files(*.hex)|*.hex|S Files(*.s19)|*.s19|S Files(*.srec)|*.srec";
            ofd.RestoreDirectory = true;
            // Keeps the last filter the user picked.
            ofd.FilterIndex = m_UploadFilterIndex;


            if (ofd.ShowDialog() == DialogResult.OK)
            {
                m_UploadPathText = ofd.FileName;
                textBoxUploadPath.Text = FilePathLengthProcess(m_UploadPathText, UPLOAD_PATH_MAXLEN);

                m_UploadFilterIndex = ofd.FilterIndex;

                return true;
            }

            return false;

        }

        /// <summary>
        /// 选择选项字节文件向导对话框。
        /// </summary>
        public void OpenOptionFileDialog()
        {
            // Open dialog for the option byte file. Only OK changes the path, the display and the
            // filter index.
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.InitialDirectory = CConfig.GetDownloadOptionByteFilePath();
            ofd.Filter = "All FIles(*.*)|*.*|Bin Files(*.bin)|*.bin|Hex Files(*.hex)|*.hex|S Files(*.srec,*.s19)|*.srec;*.s19";
            ofd.RestoreDirectory = true;
            ofd.FilterIndex = m_OptionByteFilterIndex;

            if (ofd.ShowDialog() == DialogResult.OK)
            {
                m_OptionBytePathText = ofd.FileName;
                textBoxOptionBytePath.Text = FilePathLengthProcess(m_OptionBytePathText, OPTIONBYTE_PATH_MAXLEN);

                m_OptionByteFilterIndex = ofd.FilterIndex;
            }
        }

        #region 事件处理

        /// <summary>
        /// Upload Path选择路径。
        /// </summary>
        /// <param name="sender">消息发送者</param>
        /// <param name="e">消息对象</param>
        private void buttonDlgUpload_Click(object sender, EventArgs e)
        {
            // The sector picker opens only after a target file is chosen, and it is given the
            // cached SLIB page range and state.
            if (!OpenUploadFileDialog())
            {
                return;
            }

            //根据选择的上传地址重新校准扇区选择
            FormFlashMapping ofFlashMapping = new FormFlashMapping(m_obBootLoader,
                FormFlashMapping.FormType.UPLOAD, 
                m_SlibStartPage, 
                m_SlibStartDataPage, 
                m_SlibEndPage, 
                m_SlibStaus);

            // A modal child owned by this form, kept out of the taskbar.
            ofFlashMapping.ShowInTaskbar = false;
            ofFlashMapping.Owner = this;
            ofFlashMapping.ShowDialog();
        }

        /// <summary>
        /// Option Bytes的路径的选择的按钮。
        /// </summary>
        /// <param name="sender">消息发送者</param>
        /// <param name="e">消息对象</param>
        private void buttonDlgOptionByte_Click(object sender, EventArgs e)
        {
            // Saves before the dialog; the new path reaches the config at the next SaveConfigs.
            SaveConfigs();
            OpenOptionFileDialog();
        }

        /// <summary>
        /// 擦除按键事件。
        /// </summary>
        /// <param name="sender">消息发送者</param>
        /// <param name="e">消息对象</param>
        private void radioButtonErase_CheckedChanged(object sender, EventArgs e)
        {
            // Like every operation radio, this handler also fires when its radio is unchecked, so
            // SaveConfigs runs for both the old and the new radio during one switch, and only the
            // newly checked one rebuilds its page.
            SaveConfigs();

            if (radioButtonErase.Checked)
            {
                InitErase();
            }
        }

        /// <summary>
        /// 下载按键事件。
        /// </summary>
        /// <param name="sender">消息发送者</param>
        /// <param name="e">消息对象</param>
        private void radioButtonDownload_CheckedChanged(object sender, EventArgs e)
        {
            SaveConfigs();

            if (radioButtonDownload.Checked)
            {
                InitDownLoad();
            }
        }

        /// <summary>
        /// SLIB按键事件。
        /// </summary>
        /// <param name="sender">消息发送者</param>
        /// <param name="e">消息对象</param>
        private void radioButton_DisableSlib_CheckedChanged(object sender, EventArgs e)
        {
            // The SLIB page rereads the state from the device each time it is selected.
            SaveConfigs();

            if (radioButton_DisableSlib.Checked)
            {
                InitSlib();
            }
        }

        /// <summary>
        /// 上传按键事件。
        /// </summary>
        /// <param name="sender">消息发送者</param>
        /// <param name="e">消息对象</param>
        private void radioButtonUpload_CheckedChanged(object sender, EventArgs e)
        {
            SaveConfigs();

            if (radioButtonUpload.Checked)
            {
                InitUpload();
            }
        }

        /// <summary>
        /// 写保护按键事件。
        /// </summary>
        /// <param name="sender">消息发送者</param>
        /// <param name="e">消息对象</param>
        private void radioButtonProtection_CheckedChanged(object sender, EventArgs e)
        {
            SaveConfigs();

            if (radioButtonProtection.Checked)
            {
                InitProtection();
            }
        }

        /// <summary>
        /// INFO按键事件。
        /// </summary>
        /// <param name="sender">消息发送者</param>
        /// <param name="e">消息对象</param>
        private void radioButtonEditOptionByte_CheckedChanged(object sender, EventArgs e)
        {
            SaveConfigs();

            if (radioButtonEditOptionByte.Checked)
            {
                InitOptionByte();
            }
        }
        /// <summary>
        /// 擦除时扇区选择。
        /// </summary>
        /// <param name="sender">消息发送者</param>
        /// <param name="e">消息对象</param>
        private void buttonDlgErase_Click(object sender, EventArgs e)
        {
            if (m_obBootLoader == null)
            {
                return;
            }

            FormFlashMapping ofFlashMapping = new FormFlashMapping(
                m_obBootLoader,
                FormFlashMapping.FormType.ERASE,
                m_SlibStartPage,
                m_SlibStartDataPage,
                m_SlibEndPage,
                m_SlibStaus);

            ofFlashMapping.ShowInTaskbar = false;
            ofFlashMapping.Owner = this;
            ofFlashMapping.ShowDialog();
        }

        /// <summary>
        /// 全部擦除。
        /// </summary>
        /// <param name="sender">消息发送者</param>
        /// <param name="e">消息对象</param>
        private void radioButtonAll_CheckedChanged(object sender, EventArgs e)
        {
            // A whole-chip erase needs no sectors, so the picker button is turned off;
            // radioButtonSelection_CheckedChanged turns it back on.
            if (radioButtonAll.Checked)
            {
                buttonDlgErase.Enabled = false;
            }
        }

        /// <summary>
        /// 选择式擦除。
        /// </summary>
        /// <param name="sender">消息发送者</param>
        /// <param name="e">消息对象</param>
        private void radioButtonSelection_CheckedChanged(object sender, EventArgs e)
        {
            // Selective erase needs the picker to set m_aEraseSectorIndexs.
            if (radioButtonSelection.Checked)
            {
                buttonDlgErase.Enabled = true;
            }
        }

        /// <summary>
        /// 写保护选择页面。
        /// </summary>
        /// <param name="sender">消息发送者</param>
        /// <param name="e">消息对象</param>
        private void buttonDlgProtection_Click(object sender, EventArgs e)
        {
            if (m_obBootLoader == null)
            {
                return;
            }

            // The write protection picker is given zeros for the SLIB range and state.
            FormFlashMapping ofFlashMapping = new FormFlashMapping(m_obBootLoader, FormFlashMapping.FormType.WRITEPROTECTION, 0, 0, 0, 0);
            ofFlashMapping.ShowInTaskbar = false;
            ofFlashMapping.Owner = this;
            ofFlashMapping.ShowDialog();
        }

        /// <summary>
        /// 固件CRC按键事件。
        /// </summary>
        /// <param name="sender">消息发送者</param>
        /// <param name="e">消息对象</param>
        private void radioButtonFWCRC_CheckedChanged(object sender, EventArgs e)
        {
            SaveConfigs();

            if (radioButtonFWCRC.Checked)
            {
                InitFWCRC();
            }
        }

        /// <summary>
        /// FillData输入的内容仅限为0-9, A-F, a-f.
        /// </summary>
        /// <param name="sender">消息发送者</param>
        /// <param name="e">消息对象</param>
        private void textBoxFillData_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Blocks any key other than a hex digit or backspace by setting Handled. The character
            // is upper-cased before the lookup, so the lower-case letters in the list are never
            // the ones matched. The designer also wires this handler to the SN boxes and the SLIB
            // password box.
            e.Handled = "0123456789ABCDEFabcdef\b".IndexOf(Char.ToUpper(e.KeyChar)) < 0;
        }

        /// <summary>
        /// 当鼠标点击输入框时，完整显示文件路径。
        /// </summary>
        /// <param name="sender">消息发送者</param>
        /// <param name="e">消息对象</param>
        private void textBoxOptionBytePath_MouseClick(object sender, MouseEventArgs e)
        {
            // A click shows the full path and leaving restores the abbreviation. The box is
            // read-only, so its text is only for display.
            textBoxOptionBytePath.Text = m_OptionBytePathText;
        }

        /// <summary>
        /// 当鼠标离开选项字节文件输入框时，显示的文件路径为缩略后的内容。
        /// </summary>
        /// <param name="sender">消息发送者</param>
        /// <param name="e">消息对象</param>
        private void textBoxOptionBytePath_MouseLeave(object sender, EventArgs e)
        {
            textBoxOptionBytePath.Text = FilePathLengthProcess(m_OptionBytePathText, OPTIONBYTE_PATH_MAXLEN);
        }

        /// <summary>
        /// 当鼠标点击输入框时，完整显示文件路径。
        /// </summary>
        /// <param name="sender">消息发送者</param>
        /// <param name="e">消息对象</param>
        private void textBoxUploadPath_MouseClick(object sender, MouseEventArgs e)
        {
            // Same pair of handlers for the upload path box.
            textBoxUploadPath.Text = m_UploadPathText;
        }

        /// <summary>
        /// 当鼠标离开上传文件输入框时，显示的文件路径为缩略后的内容。
        /// </summary>
        /// <param name="sender">消息发送者</param>
        /// <param name="e">消息对象</param>
        private void textBoxUploadPath_MouseLeave(object sender, EventArgs e)
        {
            textBoxUploadPath.Text = FilePathLengthProcess(m_UploadPathText, UPLOAD_PATH_MAXLEN);
        }

        /// <summary>
        /// SN-number 选中状态改变。
        /// </summary>
        private void cbox_writeSN_CheckedChanged(object sender, EventArgs e)
        {
            // Same toggle as SNControlDisplay, triggered by the check box.
            if (cbox_writeSN.Checked == true)
            {
                labeladdr1.Enabled = true;
                labeladdr2.Enabled = true;
                textBox_SNAddr.Enabled = true;
                labelstep1.Enabled = true;
                labelstep2.Enabled = true;
                textBox_SNStep.Enabled = true;
                labelcurrentsn1.Enabled = true;
                labelcurrentsn2.Enabled = true;
                textBox_SNNum.Enabled = true;
            }
            else
            {
                labeladdr1.Enabled = false;
                labeladdr2.Enabled = false;
                textBox_SNAddr.Enabled = false;
                labelstep1.Enabled = false;
                labelstep2.Enabled = false;
                textBox_SNStep.Enabled = false;
                labelcurrentsn1.Enabled = false;
                labelcurrentsn2.Enabled = false;
                textBox_SNNum.Enabled = false;
            }
        }

        #region SLIB

        /// <summary>
        /// 初始化SLIB-SelectListBox UI
        /// </summary>
        private void InitSlibPage()
        {
            // Fills the three SLIB page combos from the device sector map, once each; a combo that
            // already has items is left as it is. Sectors starting at or below 0x08000C00 are
            // skipped, so with 1 KB sectors the first entry is page 4 and with 2 KB sectors page
            // 2, matching StartIndex. For serial 4 the list stops at 0x0800FC00 for 1 KB sectors
            // and at 0x0800F800 otherwise. An entry reads like "page4--0x8001000".
            Int32 PageNum = 0;
            Int32 StartIndex = 0;

            // The serial code matters only for the serial 4 stop address.
            Int32 TypeOfAT32 = Int32.Parse(m_obBootLoader.m_ObDevice.m_StrSerial);



            if (m_obBootLoader.m_ObDevice.m_IPageSize == 1024)
            {
                StartIndex = 4;
            }
            else
            {
                StartIndex = 2;
            }

            PageNum = StartIndex;



            // Filling only when empty keeps the entries from piling up when the download page is
            // shown again.
            if (comboBox_StartPage.Items.Count == 0)
            {
                foreach (RenvaTix.Files.MAPPINGSECTOR MappingSector in m_obBootLoader.m_ObDevice.m_CMapping.m_AMappingSector)
                {
                    //Support "AT32F403A/AT32F407/AT32F415/AT32F435/AT32F437"
                    if (MappingSector.dwSectorSize == 0x400)
                    {
                        // Sectors from 0x08001000 up are listed.
                        if (MappingSector.dwStartAddress <= 0x08000C00)
                        {
                            continue;
                        }
                        else if (MappingSector.dwStartAddress >= 0x0800FC00 && TypeOfAT32 == 4)
                        {
                            break;
                        }
                    }
                    else
                    {
                        if (MappingSector.dwStartAddress <= 0x08000C00)
                        {
                            continue;
                        }
                        else if (MappingSector.dwStartAddress >= 0x0800F800 && TypeOfAT32 == 4)
                        {
                            break;
                        }

                    }



                    comboBox_StartPage.Items.Add("page" + PageNum.ToString() + "--0x" + MappingSector.dwStartAddress.ToString("X"));
                    PageNum++;
                }
                comboBox_StartPage.SelectedIndex = -1;
            }

            PageNum = StartIndex;
            // Page numbering restarts for each combo, so index i names the same page in all three.
            if (comboBox_StartDataPage.Items.Count == 0)
            {
                foreach (RenvaTix.Files.MAPPINGSECTOR MappingSector in m_obBootLoader.m_ObDevice.m_CMapping.m_AMappingSector)
                {
                    //Support "AT32F403A/AT32F407/AT32F415/AT32F435/AT32F437"
                    if (MappingSector.dwSectorSize == 0x400)
                    {
                        if (MappingSector.dwStartAddress <= 0x08000C00)
                        {
                            continue;
                        }
                        else if (MappingSector.dwStartAddress >= 0x0800FC00 && TypeOfAT32 == 4)
                        {
                            break;
                        }
                    }
                    else
                    {
                        if (MappingSector.dwStartAddress <= 0x08000C00)
                        {
                            continue;
                        }
                        else if (MappingSector.dwStartAddress >= 0x0800F800 && TypeOfAT32 == 4)
                        {
                            break;
                        }

                    }



                    comboBox_StartDataPage.Items.Add("page" + PageNum.ToString() + "--0x" + MappingSector.dwStartAddress.ToString("X"));
                    PageNum++;
                }

                // "None" is appended only to a non-empty list; DownloadToDevice and GetSlibStatus
                // both treat the last entry as that choice.
                if (comboBox_StartDataPage.Items.Count > 0)
                {
                    comboBox_StartDataPage.Items.Add("None");
                }
                comboBox_StartDataPage.SelectedIndex = -1;
            }

            PageNum = StartIndex;
            if (comboBox_EndPage.Items.Count == 0)
            {
                foreach (RenvaTix.Files.MAPPINGSECTOR MappingSector in m_obBootLoader.m_ObDevice.m_CMapping.m_AMappingSector)
                {
                    //Support "AT32F403A/AT32F407/AT32F415/AT32F435/AT32F437"
                    if (MappingSector.dwSectorSize == 0x400)
                    {
                        if (MappingSector.dwStartAddress <= 0x08000C00)
                        {
                            continue;
                        }
                        else if (MappingSector.dwStartAddress >= 0x0800FC00 && TypeOfAT32 == 4)
                        {
                            break;
                        }
                    }
                    else
                    {
                        if (MappingSector.dwStartAddress <= 0x08000C00)
                        {
                            continue;
                        }
                        else if (MappingSector.dwStartAddress >= 0x0800F800 && TypeOfAT32 == 4)
                        {
                            break;
                        }

                    }



                    comboBox_EndPage.Items.Add("page" + PageNum.ToString() + "--0x" + MappingSector.dwStartAddress.ToString("X"));
                    PageNum++;
                }                
                comboBox_EndPage.SelectedIndex = -1;
            }
        }

        private bool GetSlibStatus()
        {
            if (m_obBootLoader == null)
            {
                return false;
            }

            // Resets the cached state, labels and combo selections, then reads three words through
            // the native call. If the call fails, everything stays at unknown and -1.
            UInt32 bitmask = 0;
            UInt32 state = 0;
            UInt32 count = 0;

            label_SlibStatusInfo.Text = "NA";
            label_SlibStatusInfo.ForeColor = System.Drawing.Color.Black;
            m_SlibStaus = (int)MCUStruct.Slib_Status.SLIB_UNKNOWN;
            label_SlibCount2.Text = "NA";
            m_SlibRemainTimes = 0;
            m_SlibStartPage = -1;
            comboBox_StartPage.SelectedIndex = -1;
            m_SlibStartDataPage = -1;
            comboBox_StartDataPage.SelectedIndex = -1;
            m_SlibEndPage = -1;
            comboBox_EndPage.SelectedIndex = -1;

            if (ATBLLIB.ATBL_GetSlibStatus(m_obBootLoader.m_hHandle, out bitmask, out state, out count) != (int)CResult.Result.RESULT_SUCCESS)
            {
                return false;
            }

            // Bit 3 of the first word is the enable flag; after masking it is 0 or 1.
            bitmask = ((bitmask >> 3) & 0x01);

            if (bitmask == 0x00)
            {
                label_SlibStatusInfo.Text = CInfoStringName.GetInfoString("Info_Disable");
                label_SlibStatusInfo.ForeColor = System.Drawing.Color.Black;
                m_SlibStaus = (int)MCUStruct.Slib_Status.SLIB_DISABLE;
            }
            else if (bitmask == 0x01)
            {
                label_SlibStatusInfo.Text = CInfoStringName.GetInfoString("Info_Enable");
                label_SlibStatusInfo.ForeColor = System.Drawing.Color.Green;
                m_SlibStaus = (int)MCUStruct.Slib_Status.SLIB_ENABLE;
            }
            else
            {
                label_SlibStatusInfo.Text = "NA";
                label_SlibStatusInfo.ForeColor = System.Drawing.Color.Black;
                m_SlibStaus = (int)MCUStruct.Slib_Status.SLIB_UNKNOWN;
            }

            // Bits 16 to 24 of the count word hold the remaining count: 0x00050000 gives 5.
            count = ((count >> 16) & 0x1FF);
            label_SlibCount2.Text = count.ToString();
            m_SlibRemainTimes = (int)count;


            // The state word holds the start page in bits 0 to 10, the start data page in bits 11
            // to 21 and the end page in bits 22 to 31. 0x02003004 gives 4, 6 and 8.
            UInt32 StartPage = (state & 0x7FF);
            UInt32 StartDataPage = ((state >> 11) & 0x7FF);
            UInt32 EndPage = ((state >> 22) & 0x3FF);
            m_SlibStartPage = (int)StartPage;
            m_SlibStartDataPage = (int)StartDataPage;
            m_SlibEndPage = (int)EndPage;

            UInt32 firstPage = 0;

            if (m_obBootLoader.m_ObDevice.m_IPageSize == 1024)
            {
                firstPage = 4;
            }
            else
            {
                firstPage = 2;
            }


            // A device page becomes a combo index by subtracting the first listed page. The values
            // are unsigned, so a page below firstPage wraps to a huge number, fails the Count test
            // and clears the selection, while every >= 0 test holds. With 1 KB pages, pages 4, 6
            // and 8 select indices 0, 2 and 4.
            StartPage = StartPage - firstPage;

            if (StartPage >= 0 && StartPage < comboBox_StartPage.Items.Count)
            {
                comboBox_StartPage.SelectedIndex = (int)StartPage;
            }
            else
            {
                comboBox_StartPage.SelectedIndex = -1;
            }

            // 0x7FF is mapped to the last entry, "None".
            if (StartDataPage == 0x7FF)
            {
                comboBox_StartDataPage.SelectedIndex = comboBox_StartDataPage.Items.Count - 1;
            }
            else
            {
                StartDataPage = StartDataPage - firstPage;
                if (StartDataPage >= 0 && StartDataPage < comboBox_StartDataPage.Items.Count)
                {
                    comboBox_StartDataPage.SelectedIndex = (int)StartDataPage;
                }
                else
                {
                    comboBox_StartDataPage.SelectedIndex = -1;
                }
            }

            // The end page is converted the same way as the start page.
            EndPage = EndPage - firstPage;
            if (EndPage >= 0 && EndPage < comboBox_EndPage.Items.Count)
            {
                comboBox_EndPage.SelectedIndex = (int)EndPage;
            }
            else
            {
                comboBox_EndPage.SelectedIndex = -1;
            }

            return true;
        }

        /// <summary>
        /// Slib Disable
        /// </summary>
        private bool DisableSlib()
        {
            // Only a device whose SLIB is known to be enabled can be disabled. The password must
            // be non-empty hex and must not be 0 or 0xFFFFFFFF. It is parsed twice: once through
            // ShareParameter for that test and once with uint.Parse for the parameters.
            if (m_obBootLoader == null)
            {
                return false;
            }

            if (m_SlibStaus == (int)MCUStruct.Slib_Status.SLIB_UNKNOWN)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_Slib_Status_Null"), CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            else if (m_SlibStaus == (int)MCUStruct.Slib_Status.SLIB_DISABLE)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_Slib_Hasbeen_Disable"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            //Check the SLIB password string
            if (textBox_SlibPassword.Text == string.Empty)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_Slib_Password_Null"), CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // Converted in base 16 for the range test below.
            UInt32 password = ShareParameter.StringToUInt32(this.textBox_SlibPassword.Text, 16);

            if (password == 0x00000000 || password == 0xFFFFFFFF)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_Slib_Password_InputError"), CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }


            // Handed to the boot loader like the other operations; buttonNext_Click then shows the
            // progress page.
            CDisableSlib.CParameters obDisableSlibClass = new CDisableSlib.CParameters();

            obDisableSlibClass.m_uiPassword = uint.Parse(this.textBox_SlibPassword.Text, System.Globalization.NumberStyles.HexNumber);

            m_obBootLoader.DisableSlib(obDisableSlibClass);


            return true;
        }

        /// <summary>
        /// Parameter Check before Slib is Enable
        /// </summary>
        private bool EnableSlibParameterCheck()
        {
            // Needs a device state of disabled, a usable password and all three pages chosen. With
            // "None" as the data page, start must not come after end; otherwise start < data start
            // <= end, all compared as combo indices. Start 2, data 5 and end 8 pass; a data page
            // of 2 fails the first test.
            if (m_SlibStaus == (int)MCUStruct.Slib_Status.SLIB_UNKNOWN)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_Slib_Status_Null"), CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            else if (m_SlibStaus == (int)MCUStruct.Slib_Status.SLIB_ENABLE)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_SLIB_HASBEEN_ENABLE_ERROR"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }


            //Check the SLIB password string
            if (textBox_SlibPassword.Text == string.Empty)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_Slib_Password_Null"), CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            UInt32 password = ShareParameter.StringToUInt32(this.textBox_SlibPassword.Text, 16);

            if (password == 0x00000000 || password == 0xFFFFFFFF)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_Slib_Password_InputError"), CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            //Start Page Must be select.
            if (comboBox_StartPage.SelectedIndex == -1)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_SLIB_STARTPAGE_ERROR"), CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            //Start Data Page Must be select.
            if (comboBox_StartDataPage.SelectedIndex == -1)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_SLIB_STARTDATAPAGE_ERROR"), CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            if (comboBox_EndPage.SelectedIndex == -1)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_SLIB_ENDPAGE_ERROR"), CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            


            // The "None" entry is the last one, so its index is Count - 1.
            if (comboBox_StartDataPage.SelectedIndex == (comboBox_StartDataPage.Items.Count - 1))
            {
                if (comboBox_StartPage.SelectedIndex > comboBox_EndPage.SelectedIndex)
                {
                    MessageBox.Show(CInfoStringName.GetInfoString("Info_Slib_Enable_Error1"), CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            else
            {
                if (comboBox_StartPage.SelectedIndex >= comboBox_StartDataPage.SelectedIndex)
                {
                    MessageBox.Show(CInfoStringName.GetInfoString("Info_Slib_Enable_Error2"), CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                if (comboBox_EndPage.SelectedIndex < comboBox_StartDataPage.SelectedIndex)
                {
                    MessageBox.Show(CInfoStringName.GetInfoString("Info_Slib_Enable_Error3"), CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }

            return true;
        }

        private bool SNAddressInSlibCheck()
        {
            // With SN writing on and SLIB enabled, both the first and the fourth byte of the SN
            // must lie outside the protected page range, compared by page index. With 1 KB pages
            // (flash under 256 KB) and SLIB pages 8 to 15, an SN at 0x08002000 is on page 8 and is
            // refused.
            if (!cbox_writeSN.Checked)
            {
                return true;
            }


            if (textBox_SNAddr.Text == string.Empty)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_SN_Null_Error"), CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // Passed in KB, as FlashGetSectorIndex expects.
            Int32 flashSize = m_obBootLoader.m_ObDevice.m_IFlashSize;
            UInt32 SN_addr = uint.Parse(this.textBox_SNAddr.Text, System.Globalization.NumberStyles.HexNumber);
            UInt32 SN_addr_end = SN_addr + 4 - 1;

            //Fetch the page index of sn address
            Int32 PageIndex = FlashGetSectorIndex(SN_addr, flashSize);

             if (PageIndex >= m_SlibStartPage && PageIndex <= m_SlibEndPage)
             {
                 MessageBox.Show(cbox_writeSN.Text + " " + labeladdr1.Text + " " + CInfoStringName.GetInfoString("Info_Slib_OperatePage_InSlib"), CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
             }

             //Fetch the page index of sn address + 3
             PageIndex = FlashGetSectorIndex(SN_addr_end, flashSize);
             if (PageIndex >= m_SlibStartPage && PageIndex <= m_SlibEndPage)
             {
                 MessageBox.Show(cbox_writeSN.Text + " " + labeladdr1.Text + " " + CInfoStringName.GetInfoString("Info_Slib_OperatePage_InSlib"), CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
             }
            

            return true;
        }

        private bool ISWriteEOPB0_403A()
        {
            // Other serials, and downloads without an option byte file, pass. GetOptionByte is
            // called before m_ObOptionByte.EOPB0 is read.
            Int32 DeviceType = Int32.Parse(m_obBootLoader.m_ObDevice.m_StrSerial);

            if (DeviceType == 7 || DeviceType == 8)
            {
                //Enable OptionByte File中MBRSEL(bit16)的配置为1
                if (checkBoxOptionByte.Checked)
                {
                    //获取写入option 数组
                    byte[] tempOptionData = GetOptionBytesFromFile(m_OptionBytePathText);
                    
                    //获取当前Flash中Option的数据
                    m_obBootLoader.GetOptionByte();

                    //如果将要写入的Option中的EOPB0位(MBRSEL)与Flash中选项字节中的配置不一致，则不能写入，因为Flash中Option字节是经过Slib保护的，无法修改
                    if ((tempOptionData[16] & 0x01) != (m_obBootLoader.m_ObOptionByte.EOPB0 & 0x01))
                    {
                        MessageBox.Show(CInfoStringName.GetInfoString("AT403A_EOPB0_Notset_Info"), CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 下载文件合法性检查
        /// </summary>
        /// <returns>true: 合法，false: 不合法</returns>
        private bool DownloadFileInSlibCheck()
        {
            //循环进行每一次下载文件的检验
            for (int i = 0; i < listFileInfo.Count; i++)
            {
                // Every page an element covers, from its first byte to its last, after the offset,
                // must lie outside the protected pages. m_IFlashSize is passed in KB, as
                // FlashGetSectorIndex expects.
                SFileInfo tempFileInfo = listFileInfo[i];

                // A file that has gone missing gets the same warning as in the first check.
                if (string.IsNullOrEmpty(tempFileInfo.FilePath) || !File.Exists(tempFileInfo.FilePath))
                {
                    MessageBox.Show(CInfoStringName.GetInfoString("Info_Operation_Download_File"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                // Collects the pages of every element before testing. With 2 KB pages, an element
                // at 0x08001F00 of 0x200 bytes runs to 0x080020FF and adds pages 3 and 4; one page
                // inside the SLIB range stops the download.
                List<int> FileRequiredIndex = new List<int>();
                CProgramFile ofProgramFile = new CProgramFile();

                Int32 iRes = ofProgramFile.Open(tempFileInfo.FilePath, m_obBootLoader.m_ObDevice);

                if (iRes != (Int32)CResult.Result.RESULT_SUCCESS)
                {
                    MessageBox.Show(CInfoStringName.GetInfoString(CResult.GetInfoStringName(iRes)), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                Int32 iElementCount = ofProgramFile.GetElementCount();
                Int32 flashSize = m_obBootLoader.m_ObDevice.m_IFlashSize;
                UInt32 tempStartAddress = m_listStartAddress[i];
                //获取文件起始地址。
                UInt32 tempFileInfoStartAddr = 0;
                iRes = ofProgramFile.GetStartAddress(out tempFileInfoStartAddr);
                if (iRes != (Int32)CResult.Result.RESULT_SUCCESS)
                {
                    return false;
                }
                //获取文件起始地址和靶向机起始地址的偏差。
                UInt32 addressOffset = tempStartAddress - tempFileInfoStartAddr;

                ofProgramFile.ResetElement();

                for (Int32 m = 0; m < iElementCount; m++)
                {
                    CFiles.CImageElement iEl = ofProgramFile.GetElement();
                    if (iEl != null)
                    {
                        // The element's target start and its last byte, both shifted by
                        // addressOffset, give the first and last page.
                        Int32 Index = FlashGetSectorIndex(iEl.scElement.dwAddress + addressOffset, flashSize);
                        Int32 EndIndex = FlashGetSectorIndex(iEl.scElement.dwAddress + addressOffset + iEl.scElement.dwDataLength - 1, flashSize);
                        for (; Index <= EndIndex; Index++)
                        {
                            FileRequiredIndex.Add(Index);
                        }
                    }
                }
                

                for (int d = 0; d < FileRequiredIndex.Count; d++)
                {
                    if (FileRequiredIndex[d] >= m_SlibStartPage && FileRequiredIndex[d] <= m_SlibEndPage)
                    {
                        MessageBox.Show(tempFileInfo.FilePath + " " + CInfoStringName.GetInfoString("Info_Slib_OperatePage_InSlib"), CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }

            }
              
            return true;
        }

        private int FlashGetSectorIndex(UInt32 addr, int flashSize)
        {           
            // Page index of an address. Internal flash under 256 KB uses 1 KB pages and larger
            // flash 2 KB pages. Addresses from 0x08400000 up get 0x8000 plus a 4 KB unit index, so
            // they never equal an internal index. 0x08001800 gives 6 on a 128 KB device and 3 on a
            // 512 KB one, 0x08401000 gives 0x8001, and anything below 0x08000000 gives -1.
            if (addr < 0x08400000 && addr >= 0x08000000)
            {
                int addrinc = (int)addr - 0x08000000;
                int index = 0;

                // flashSize is in KB, so 256 is the boundary between the two page sizes.
                if (flashSize < 256)
                {//page size is 1KB
                    index = addrinc / 0x400;
                }
                else
                {//page size is 2KB
                    index = addrinc / 0x800;//2048 bytes
                }
                return index;
            }
            else if (addr >= 0x08400000)
            {
                // External addresses are counted in 4096-byte units after the fixed 0x8000 base.
                int addrinc = (int)addr - 0x08400000;
                return 0x8000 + addrinc / 0x1000; //4096 bytes
            }

            return -1;
        }

        #endregion

        #endregion


        #region Multi_File_DownLoad

        /// <summary>
        /// 添加文件。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_AddFile_Click(object sender, EventArgs e)
        {
            // Adds one file, up to 10. A BIN file needs a start address from BinFileAddressForm,
            // and cancelling that dialog adds nothing. Other files are opened so their start
            // address can be read from the file. The file is then read into the SFileInfo by
            // OpenDownloadFile and checked for clashes with the files already listed, and only
            // then is it appended to all three lists and the view.
            if(listFileInfo.Count==10) //筛选等于10
            {
                MessageBox.Show(CInfoStringName.GetInfoString("MultiFile_Max_Number_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons .OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, (MessageBoxOptions)0);
                return;
            }
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.InitialDirectory = CConfig.GetDownloadPath();
            ofd.Filter = "All FIles(*.*)|*.*|Bin Files(*.bin)|*.bin|Hex Files(*.hex)|*.hex|S Files(*.srec,*.s19)|*.srec;*.s19";
            ofd.RestoreDirectory = true;
            // The dialog keeps the filter the user last picked.
            ofd.FilterIndex = m_DownloadFilterIndex;
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                m_DownloadFilterIndex = ofd.FilterIndex;


                string filePath = ofd.FileName;
                // The text after the last backslash is the file name. It is stored as
                // FileName, and its type is judged by its last 3 or 4 characters.
                string fileName = filePath.Substring(filePath.LastIndexOf(System.IO.Path.DirectorySeparatorChar)).Substring(1);


                // The type is judged from the upper-cased name, so ".bin" and ".BIN" match alike.
                string fileNameToUpper = fileName.ToUpper();
                SFileInfo tempFileInfo;
                tempFileInfo = default(SFileInfo);
                tempFileInfo.FilePath = filePath;
                tempFileInfo.FileName = fileName;


                UInt32 startAddr = 0;

                
                //如果文件为bin文件,弹出BinFileAddressForm界面让用户配置文件的起始地址
                if (fileNameToUpper.Substring(fileNameToUpper.Length - 3, 3) == "BIN")
                {
                    // The address form is given the boot loader; its text result is read as hex.
                    BinFileAddressForm tempBinFileAddressForm = new BinFileAddressForm(this.m_obBootLoader);
                    if (tempBinFileAddressForm.ShowDialog() == DialogResult.OK)
                    {
                        startAddr = ShareParameter.StringToUInt32(tempBinFileAddressForm.GetAddr(), 16);
                        tempFileInfo.StartAddress = startAddr;
                    }
                    else
                    {
                        return;
                    }
                }
                //如果文件为hex、s19、src文件时，直接获取文件的起始地址即可。
                else
                {
                    startAddr = 0;
                    // Hex and S-record files keep the address stored in the file.
                    CProgramFile tempProgramFile = new CProgramFile();

                    Int32 iRes = tempProgramFile.Open(tempFileInfo.FilePath, m_obBootLoader.m_ObDevice);

                    if (iRes != (Int32)CResult.Result.RESULT_SUCCESS)
                    {
                        MessageBox.Show(CInfoStringName.GetInfoString(CResult.GetInfoStringName(iRes)), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    tempProgramFile.GetStartAddress(out startAddr);
                }


                // A rejected file shows its message inside these helpers and is not added.
                if (OpenDownloadFile(ref tempFileInfo, false))
                {
                    //检查此文件地址是否与之前添加的文件存在重叠
                    if (MultiFileDownloadAddrCheck(tempFileInfo))
                    {
                        listFileInfo.Add(tempFileInfo);
                        AddFileInfoToUIList(listFileInfo);
                        m_listStartAddress.Add(startAddr);
                        m_listFilePath.Add(filePath);
                        return;
                    }
                }
			}
        }

        /// <summary>
        /// 删除文件。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_DeleteFile_Click(object sender, EventArgs e)
        {
            // Removes only the first selected row, at the same index from all three lists, then
            // redraws the view. Rows are built in list order, so row i is entry i.
            for (int i = 0; i < listView_MultiFileList.Items.Count; i++)
            {
                if (listView_MultiFileList.Items[i].Selected)
                {
                    listFileInfo.RemoveAt(i);
                    m_listStartAddress.RemoveAt(i);
                    m_listFilePath.RemoveAt(i);
                    AddFileInfoToUIList(listFileInfo);
                    return;
                }
            }
        }

        /// <summary>
        /// 添加文件信息到UI显示列表
        /// </summary>
        /// <param name="listFileInfo"></param>
        private void AddFileInfoToUIList(List<SFileInfo> listFileInfo)
        {
            // Redraws the whole view with number, name, size and address ranges. For hex and
            // S-record files, parts that follow on without a gap are merged: parts 0x08000000 to
            // 0x080000FF and 0x08000100 to 0x080001FF, then 0x08001000 to 0x0800100F, show as
            // "08000000-080001FF,08001000-0800100F". A gap in any file sets isLongLine, which
            // widens the address column.
            listView_MultiFileList.Items.Clear();
            bool isLongLine = false;
            for (int i = 0; i < listFileInfo.Count; i++)
            {
                SFileInfo tempFileInfo = listFileInfo[i];
                ListViewItem listViewItem = new ListViewItem();
                // Lets each sub-item keep its own style.
                listViewItem.UseItemStyleForSubItems = false;
                listViewItem.SubItems.Add(tempFileInfo.FileName);
                Int32 FileSize = tempFileInfo.FileSize;
                listViewItem.SubItems.Add(FileSize.ToString());

                string tempFileNameToUpper = tempFileInfo.FileName.ToUpper();

                // The file type is taken from the last three or four characters of the upper-cased
                // name.
                if (tempFileNameToUpper.Substring(tempFileNameToUpper.Length - 3, 3) == "HEX" || 
                    tempFileNameToUpper.Substring(tempFileNameToUpper.Length - 3, 3) == "S19" || 
                    tempFileNameToUpper.Substring(tempFileNameToUpper.Length - 4, 4) == "SREC")
                {
                    string tempAddrs = string.Empty;
                    UInt32 tempSegmentStartAddr = 0;
                    UInt32 tempSegmentEndAddr = 0;
                    // partInfo must hold at least one part.
                    tempSegmentStartAddr = tempFileInfo.partInfo[0].PartStartAddress;
                    for (int j = 0; j < tempFileInfo.partInfo.Count; j++)
                    {
                        if (j + 1 != tempFileInfo.partInfo.Count)
                        {
                            if (tempFileInfo.partInfo[j].PartStartAddress + tempFileInfo.partInfo[j].PartSize != tempFileInfo.partInfo[j + 1].PartStartAddress)
                            {
                                tempSegmentEndAddr = tempFileInfo.partInfo[j].PartEndAddress;
                                tempAddrs = tempAddrs + tempSegmentStartAddr.ToString("X8") + "-" + tempSegmentEndAddr.ToString("X8") + ",";
                                tempSegmentStartAddr = tempFileInfo.partInfo[j + 1].PartStartAddress;
                                //长行
                                isLongLine = true;
                            }
                        }
                        else
                        {
                            tempSegmentEndAddr = tempFileInfo.partInfo[j].PartEndAddress;
                            tempAddrs = tempAddrs+tempSegmentStartAddr.ToString("X8") + "-" + tempSegmentEndAddr.ToString("X8");
                        }
                    }
                    listViewItem.SubItems.Add(tempAddrs);                  
                }
                else if (tempFileNameToUpper.Substring(tempFileNameToUpper.Length - 3, 3) == "BIN")
                {
                    // A BIN range runs from start to start + size - 1: start 0x08004000 with
                    // 0x2000 bytes shows 08004000--08005FFF.
                    UInt32 tempLoadFileEndAddr=tempFileInfo.StartAddress + (UInt32)tempFileInfo.FileSize - 1;
                    listViewItem.SubItems.Add(tempFileInfo.StartAddress.ToString("X8") + "--" + tempLoadFileEndAddr.ToString("X8"));
                }
                

                // The row number is the count before this row is added, plus one, so rows are
                // numbered from 1.
                listViewItem.SubItems[0].Text = (listView_MultiFileList.Items.Count + 1).ToString();
                listView_MultiFileList.Items.Add(listViewItem);
            }

            if (isLongLine)
            {
                // Widths are shares of a 460-unit base. The regular layout gives 40, 200, 70 and
                // 150; the long layout moves width from the name column to the address column.
                this.listView_MultiFileList.Columns[0].Width = (int)(listView_MultiFileList.Width * 1.0 / 460 * 40);
                this.listView_MultiFileList.Columns[1].Width = (int)(listView_MultiFileList.Width * 1.0 / 460 * 110);
                this.listView_MultiFileList.Columns[2].Width = (int)(listView_MultiFileList.Width * 1.0 / 460 * 70);
                this.listView_MultiFileList.Columns[3].Width = (int)(listView_MultiFileList.Width * 1.0 / 460 * 260);

            }
            else
            {
                this.listView_MultiFileList.Columns[0].Width = (int)(listView_MultiFileList.Width * 1.0 / 460 * 40);
                this.listView_MultiFileList.Columns[1].Width = (int)(listView_MultiFileList.Width * 1.0 / 460 * 200);
                this.listView_MultiFileList.Columns[2].Width = (int)(listView_MultiFileList.Width * 1.0 / 460 * 70);
                this.listView_MultiFileList.Columns[3].Width = (int)(listView_MultiFileList.Width * 1.0 / 460 * 150);

            }
        }

        /// <summary>
        /// 打开下载文件。
        /// </summary>
        /// <param name="tempFileinfo"></param>
        /// <param name="ThreadDisplay">是否子线程显示</param>
        /// <returns></returns>
        public static bool OpenDownloadFile(ref SFileInfo tempFileinfo, bool ThreadDisplay = false)
        {
            // Static helper that fills the SFileInfo through FileOperation.OpenFile and turns the
            // three known failure codes into error boxes; any other code counts as success.
            // ThreadDisplay adds ServiceNotification to those message boxes.
            MessageBoxOptions tempOptions = (MessageBoxOptions)0;
            if (ThreadDisplay)
            {
                tempOptions = MessageBoxOptions.ServiceNotification;
            }

            // The SFileInfo is passed by ref, so the caller's copy receives what OpenFile fills
            // in.
            int res = FileOperation.OpenFile(ref tempFileinfo);

            if (res == (Int32)EOpenFileResult.filesEmpty)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_Files_Empty"), CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, tempOptions);
                return false;
            }
            else if (res == (Int32)EOpenFileResult.fileEmpty)
            {
                MessageBox.Show(tempFileinfo.FilePath + " " + CInfoStringName.GetInfoString("File_Empty_Error_Info"), CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, tempOptions);
                return false;
            }
            else if (res == (Int32)EOpenFileResult.badFormat)
            {
                MessageBox.Show(tempFileinfo.FilePath + " " + CInfoStringName.GetInfoString("Info_Files_BADFORMAT"), CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, tempOptions);
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 获取文件必要扇区。
        /// </summary>
        /// <param name="strFilePath">文件路径</param>
        /// <param name="uiStartAddress">文件对应的起始地址</param>
        private int[] GetNecessarySectorIndex(string strFilePath, uint uiStartAddress)
        {
            // Lists the page indices of a file's elements after shifting them by uiStartAddress
            // minus the file's start address, without duplicates and in first-seen order. Only the
            // page of each element's first byte is recorded, so an element spanning several pages
            // adds one index. Returns null when the file can't be opened or read or the device map
            // is missing, and callers treat null as failure.
            List<Int32> ofnecessarySectors = new List<int>();
            int[] arrayNecessarySectors = null;
            CProgramFile ofProgramFile = new CProgramFile();

            Int32 iRes = ofProgramFile.Open(strFilePath, m_obBootLoader.m_ObDevice);

            if (iRes != (Int32)CResult.Result.RESULT_SUCCESS)
            {
                MessageBox.Show(CInfoStringName.GetInfoString(CResult.GetInfoStringName(iRes)), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return arrayNecessarySectors;
            }

            UInt32 tempFileInfoStartAddr = 0;
            iRes = ofProgramFile.GetStartAddress(out tempFileInfoStartAddr);
            if (iRes != (Int32)CResult.Result.RESULT_SUCCESS)
            {
                return arrayNecessarySectors;
            }

            // Unsigned wrap-around makes the shift come out right even when the target start is
            // below the file start.
            UInt32 addressOffset = uiStartAddress - tempFileInfoStartAddr;//文件起始地址和坐标机起始地址的偏差。
            Int32 iElementCount = ofProgramFile.GetElementCount();

            // The device and its map are tested only after the file has been opened.
            if (m_obBootLoader == null || m_obBootLoader.m_ObDevice == null || m_obBootLoader.m_ObDevice.m_CMapping == null)
            {
                return null;
            }

            ofProgramFile.ResetElement();

            for (Int32 m = 0; m < iElementCount; m++)
            {
                CFiles.CImageElement iEl = ofProgramFile.GetElement();
                if (iEl != null)
                {
                    int iSectorIndex = 0;

                    // The device's m_IFlashSize is in KB, as FlashGetSectorIndex expects.
                    iSectorIndex = FlashGetSectorIndex(iEl.scElement.dwAddress + addressOffset, m_obBootLoader.m_ObDevice.m_IFlashSize);
                    ofnecessarySectors.Add(iSectorIndex);
                }
            }

            // Duplicates are removed in a second pass so the order stays that of first appearance.
            List<int> tempList = new List<int>();

            foreach(int index in ofnecessarySectors)
            {
                if(!tempList.Contains(index))
                {
                    tempList.Add(index);
                }
            }

            arrayNecessarySectors = tempList.ToArray();
            return arrayNecessarySectors;
        }

        /// <summary>
        /// 多固件下载新文件地址检查
        /// </summary>
        /// <param name="newFileInfo">新的下载文件信息</param>
        /// <returns>true：地址检查成功，false：检查失败</returns>
        private bool MultiFileDownloadAddrCheck(SFileInfo newFileInfo)
        {
            // Two-stage test of a new file against the listed ones: first ShareParameter's address
            // clash test, then a shared-page test. A clash in either stage shows the clashing
            // file's name and the new file's name. A failure to read a file (-1) returns false
            // with no further message here.
            string clashFileName=string.Empty;

            if (!ShareParameter.MultiFileDownloadAddrClashCheck(newFileInfo, listFileInfo, out clashFileName, -1))
            {
                MessageBox.Show(CInfoStringName.GetInfoString("MultiFile_Address_Same_Info") + clashFileName + " / " + newFileInfo.FileName, CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, (MessageBoxOptions)0);
                return false;
            }
            else
            {
                // 0 is a shared page, -1 a read failure, 1 a pass.
                int res = MultiFileDownloadAddrPageClashCheck(newFileInfo, listFileInfo, out clashFileName);
                if (res == 0)
                {
                    MessageBox.Show(CInfoStringName.GetInfoString("MultiFile_AddressPage_Same_Info") + clashFileName + " / " + newFileInfo.FileName, CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, (MessageBoxOptions)0);
                    return false;
                }
                else if (res == -1)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// 下载文件新添加的文件扇区和已选择下载的文件扇区重复检查。
        /// </summary>
        /// <remarks>注：如果并不是重复的扇区，说明不会重复覆盖</remarks>
        /// <param name="newFileInfo">新的文件下载选项</param>
        /// <param name="listFileInfo">已选择的文件下载选项</param>
        /// <param name="fileName">检查到有重复扇区的下载文件名</param>
        /// <returns></returns>
        public int MultiFileDownloadAddrPageClashCheck(SFileInfo newFileInfo, List<SFileInfo> listFileInfo, out string fileName,int currentIndex = -1)
        {
            // Returns 1 when no page of the new file is a page of any listed file, 0 at the first
            // shared page with that file's name in fileName, and -1 when any file can't be read.
            // currentIndex skips one listed entry; the default -1 compares against all of them.
            fileName = string.Empty;

            int[] NewFileIndexs = GetNecessarySectorIndex(newFileInfo.FilePath, newFileInfo.StartAddress);

            if (NewFileIndexs == null)
            {
                return -1;
            }

            // Every listed file is opened and mapped again for each check, so the cost grows with
            // the number of files already listed.
            for (int i = 0; i < listFileInfo.Count; i++)
            {
                //忽略索引为currentIndex的文件起始地址检查
                if (i != currentIndex)
                {
                    int[] OldFileIndexs = GetNecessarySectorIndex(listFileInfo[i].FilePath, listFileInfo[i].StartAddress);

                    if (OldFileIndexs == null)
                    {
                        return -1;
                    }
                    for (int m = 0; m < OldFileIndexs.Length; m++)
                    {
                        for (int n = 0; n < NewFileIndexs.Length; n++)
                        {
                            if (OldFileIndexs[m] == NewFileIndexs[n])
                            {
                                string tempFilePath = listFileInfo[i].FilePath;
                                // The name is the text after the last separator.
                                string tempFileName = tempFilePath.Substring(tempFilePath.LastIndexOf(System.IO.Path.DirectorySeparatorChar));
                                fileName = tempFileName.Substring(1);
                                return 0;
                            }
                        }
                    }
                }
            }

            
            return 1;
        }

        /// <summary>
        /// 打开多文件下载文件。
        /// </summary>
        public void OpenMultiFileForLoad()
        {
            // Rebuilds the static lists from the saved paths and hex start addresses. An empty
            // saved list leaves the current lists untouched. Each entry must end in HEX, BIN, S19
            // or SREC, open cleanly and pass the clash checks against entries restored before it;
            // failing entries are dropped, so the lists can come back shorter than saved.
            List<string> listFilePath = new List<string>();
            List<string> listStartAddressStr = new List<string>();

            CConfig.GetMultiFileInfo(ref listFilePath, ref listStartAddressStr);
            // The saved path and address lists are read as a pair, entry for entry.
            if (listFilePath.Count == 0)
            {
                return;
            }

            //rebuild files
            listFileInfo.Clear();
            m_listFilePath.Clear();
            m_listStartAddress.Clear();
            for (int i = 0; i < listFilePath.Count; i++)
            {
                string filePath = listFilePath[i];

                string fileName = filePath.Substring(filePath.LastIndexOf(System.IO.Path.DirectorySeparatorChar)).Substring(1);
                string fileNameToUpper = fileName.ToUpper();
                SFileInfo tempFileInfo;
                tempFileInfo = default(SFileInfo);
                tempFileInfo.FilePath = filePath;
                tempFileInfo.FileName = fileName;
                // Saved address text is hex; the same value goes into the SFileInfo and into
                // m_listStartAddress.
                tempFileInfo.StartAddress = ShareParameter.StringToUInt32(listStartAddressStr[i], 16);


                // Names with other endings are skipped without a message.
                if (
                    fileNameToUpper.Substring(fileNameToUpper.Length - 3, 3) == "HEX" ||
                    fileNameToUpper.Substring(fileNameToUpper.Length - 3, 3) == "BIN" ||
                    fileNameToUpper.Substring(fileNameToUpper.Length - 3, 3) == "S19" ||
                    fileNameToUpper.Substring(fileNameToUpper.Length - 4, 4) == "SREC")
                {
                    // The clash check runs against listFileInfo as rebuilt so far.
                    if (OpenDownloadFile(ref tempFileInfo) && MultiFileDownloadAddrCheck(tempFileInfo))
                    {
                        listFileInfo.Add(tempFileInfo);
                        m_listFilePath.Add(filePath);
                        m_listStartAddress.Add(ShareParameter.StringToUInt32(listStartAddressStr[i], 16));
                        AddFileInfoToUIList(listFileInfo);
                    }
                }
            }

        }

        #endregion 多文件实现

        #region 写保护

        /// <summary>
        /// 保护动作下拉选框1索引改变。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxProtectionED_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Keeps the write protection picker button in step with the two combos. For serial 5,
            // changing disable or enable also rebuilds the second combo, with two entries under
            // disable and three under enable, and reselects the saved index when it fits, since
            // index meanings shift between the two layouts.
            Int32 TypeOfAT32 = Int32.Parse(m_obBootLoader.m_ObDevice.m_StrSerial);

            switch (TypeOfAT32)
            {
                //AT32F403A/AT32F407/AT32F415/AT32F435/AT32F437
                case 1:
                case 2:
                case 4:
                case 7:
                case 8:
                    if (comboBoxProtectionED.SelectedIndex == 1 && comboBoxProtectionRW.SelectedIndex == 1)
                    {
                        buttonDlgProtection.Enabled = true;
                    }
                    else
                    {
                        buttonDlgProtection.Enabled = false;
                    }
                    break;
                //AT32F402/AT32F405
                case 5:
                    // Only serial 5 changes the second combo's layout with the first combo.
                    comboBoxProtectionRW.Items.Clear();

                    if (comboBoxProtectionED.SelectedIndex == 0)
                    {
                        comboBoxProtectionRW.Items.Add(CInfoStringName.GetInfoString("Info_ReadProtect"));
                    }
                    else
                    {
                        comboBoxProtectionRW.Items.Add(CInfoStringName.GetInfoString("Info_RDP_Enable_Level1"));
                        comboBoxProtectionRW.Items.Add(CInfoStringName.GetInfoString("Info_RDP_Enable_Level2"));
                    }

                    comboBoxProtectionRW.Items.Add(CInfoStringName.GetInfoString("Info_WriteProtect"));

                    // The saved index is reused as is, so in the other layout it may name a
                    // different kind of protection.
                    if (CConfig.GetProtectionReadWrite() < comboBoxProtectionRW.Items.Count)
                    {
                        comboBoxProtectionRW.SelectedIndex = CConfig.GetProtectionReadWrite();
                    }
                    else
                    {
                        comboBoxProtectionRW.SelectedIndex = -1;
                    }

                    if (comboBoxProtectionED.SelectedIndex == 1 && comboBoxProtectionRW.SelectedIndex == 2)
                    {
                        buttonDlgProtection.Enabled = true;
                    }
                    else
                    {
                        buttonDlgProtection.Enabled = false;
                    }

                    break;

                default:
                    if (comboBoxProtectionED.SelectedIndex == 1 && comboBoxProtectionRW.SelectedIndex == 1)
                    {
                        buttonDlgProtection.Enabled = true;
                    }
                    else
                    {
                        buttonDlgProtection.Enabled = false;
                    }
                    break;

            }


        }

        /// <summary>
        /// 保护动作下拉选框2索引改变。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxProtectionRW_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Same rule as the first combo's handler: write protect is index 1, or index 2 in the
            // three-entry serial 5 list, and only that index under enable turns the picker button
            // on.
            Int32 TypeOfAT32 = Int32.Parse(m_obBootLoader.m_ObDevice.m_StrSerial);

            switch (TypeOfAT32)
            {
                //AT32F403A/AT32F407/AT32F415/AT32F435/AT32F437
                case 1:
                case 2:
                case 4:
                case 7:
                case 8:
                    if (comboBoxProtectionED.SelectedIndex == 1 && comboBoxProtectionRW.SelectedIndex == 1)
                    {
                        buttonDlgProtection.Enabled = true;
                    }
                    else
                    {
                        buttonDlgProtection.Enabled = false;
                    }
                    break;
                //AT32F402/AT32F405
                case 5:

                    if (comboBoxProtectionED.SelectedIndex == 1 && comboBoxProtectionRW.SelectedIndex == 2)
                    {
                        buttonDlgProtection.Enabled = true;
                    }
                    else
                    {
                        buttonDlgProtection.Enabled = false;
                    }

                    break;

                default:
                    if (comboBoxProtectionED.SelectedIndex == 1 && comboBoxProtectionRW.SelectedIndex == 1)
                    {
                        buttonDlgProtection.Enabled = true;
                    }
                    else
                    {
                        buttonDlgProtection.Enabled = false;
                    }
                    break;

            }

        }
        #endregion 写保护
        #region 读出保护

        private void checkBoxEnableRDP_CheckedChanged(object sender, EventArgs e)
        {
            // Keeps the level combo usable only while RDP is ticked.
            if (checkBoxEnableRDP.Checked)
            {
                comboBox_ProtectLevel.Enabled = true;
            }
            else
            {
                comboBox_ProtectLevel.Enabled = false;
            }
        }
        #endregion 读出保护

        #region 读出保护

        /// <summary>
        /// 提示读出保护的2中解释
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxProtectionRW_MouseHover(object sender, EventArgs e)
        {
            // Shows the level 2 hint only while the three-entry list has level 2 chosen under
            // enable; mouse leave and click hide it again.
            Point MousePt = this.comboBoxProtectionRW.PointToClient(Control.MousePosition);

            if (comboBoxProtectionRW.SelectedIndex == 1 && comboBoxProtectionRW.Items.Count == 3 && comboBoxProtectionED.SelectedIndex == 1)
            {
                toolTip1.Show(CInfoStringName.GetInfoString("Senior_Protection_Info"), this.comboBoxProtectionRW, new Point(MousePt.X, MousePt.Y));
                toolTip1.Active = true;
            }

        }

        private void comboBoxProtectionRW_MouseLeave(object sender, EventArgs e)
        {
            toolTip1.Hide(this.comboBoxProtectionRW);
        }

        private void comboBoxProtectionRW_MouseClick(object sender, MouseEventArgs e)
        {
            toolTip1.Hide(this.comboBoxProtectionRW);
        }
        #endregion 读出保护



        #region FormOperation中 RDP等级提示

        /// <summary>
        /// 提示读出保护的2中解释
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBox_ProtectLevel_MouseHover(object sender, EventArgs e)
        {
            // Level 2 is index 1 of the download level combo.
            Point MousePt = this.comboBox_ProtectLevel.PointToClient(Control.MousePosition);

            if (comboBox_ProtectLevel.SelectedIndex==1)
            {
                toolTip1.Show(CInfoStringName.GetInfoString("Senior_Protection_Info"), this.comboBox_ProtectLevel, new Point(MousePt.X, MousePt.Y));
                toolTip1.Active = true;
            }

        }

        private void comboBox_ProtectLevel_MouseLeave(object sender, EventArgs e)
        {
            toolTip1.Hide(this.comboBox_ProtectLevel);
        }

        private void comboBox_ProtectLevel_MouseClick(object sender, MouseEventArgs e)
        {
            toolTip1.Hide(this.comboBox_ProtectLevel);
        }
        #endregion FormOperation中 RDP等级提示


        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer components before the base form is disposed.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormOperation));
            this.buttonBack = new System.Windows.Forms.Button();
            this.buttonNext = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.radioButtonErase = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.buttonDlgErase = new System.Windows.Forms.Button();
            this.radioButtonSelection = new System.Windows.Forms.RadioButton();
            this.radioButtonAll = new System.Windows.Forms.RadioButton();
            this.radioButtonDownload = new System.Windows.Forms.RadioButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.comboBox_ProtectLevel = new System.Windows.Forms.ComboBox();
            this.button_DeleteFile = new System.Windows.Forms.Button();
            this.listView_MultiFileList = new System.Windows.Forms.ListView();
            this.columnHeader1 = (new System.Windows.Forms.ColumnHeader());
            this.columnHeader2 = (new System.Windows.Forms.ColumnHeader());
            this.columnHeader3 = (new System.Windows.Forms.ColumnHeader());
            this.columnHeader4 = (new System.Windows.Forms.ColumnHeader());
            this.button_AddFile = new System.Windows.Forms.Button();
            this.checkBox_EnableSlib = new System.Windows.Forms.CheckBox();
            this.checkBoxEnableRDP = new System.Windows.Forms.CheckBox();
            this.cbox_writeSN = new System.Windows.Forms.CheckBox();
            this.groupBox8 = new System.Windows.Forms.GroupBox();
            this.textBox_SNNum = new System.Windows.Forms.TextBox();
            this.labelcurrentsn2 = new System.Windows.Forms.Label();
            this.labelcurrentsn1 = new System.Windows.Forms.Label();
            this.textBox_SNStep = new System.Windows.Forms.TextBox();
            this.labelstep2 = new System.Windows.Forms.Label();
            this.labelstep1 = new System.Windows.Forms.Label();
            this.textBox_SNAddr = new System.Windows.Forms.TextBox();
            this.labeladdr2 = new System.Windows.Forms.Label();
            this.labeladdr1 = new System.Windows.Forms.Label();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.radioButtonEraseNecessary = new System.Windows.Forms.RadioButton();
            this.radioButtonNoErase = new System.Windows.Forms.RadioButton();
            this.radioButtonGlobalErase = new System.Windows.Forms.RadioButton();
            this.buttonDlgOptionByte = new System.Windows.Forms.Button();
            this.textBoxOptionBytePath = new System.Windows.Forms.TextBox();
            this.checkBoxVerify = new System.Windows.Forms.CheckBox();
            this.checkBoxJump = new System.Windows.Forms.CheckBox();
            this.checkBoxOptionByte = new System.Windows.Forms.CheckBox();
            this.checkBoxOptimize = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.buttonDlgUpload = new System.Windows.Forms.Button();
            this.textBoxUploadPath = new System.Windows.Forms.TextBox();
            this.radioButtonUpload = new System.Windows.Forms.RadioButton();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.comboBoxProtectionRW = new System.Windows.Forms.ComboBox();
            this.comboBoxProtectionED = new System.Windows.Forms.ComboBox();
            this.buttonDlgProtection = new System.Windows.Forms.Button();
            this.radioButtonProtection = new System.Windows.Forms.RadioButton();
            this.radioButtonEditOptionByte = new System.Windows.Forms.RadioButton();
            this.radioButtonFWCRC = new System.Windows.Forms.RadioButton();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxFillData = new System.Windows.Forms.TextBox();
            this.textBox_SlibPassword = new System.Windows.Forms.TextBox();
            this.radioButton_DisableSlib = new System.Windows.Forms.RadioButton();
            this.label_SLibStatus = new System.Windows.Forms.Label();
            this.label_SlibStatusInfo = new System.Windows.Forms.Label();
            this.label_SlibPassword1 = new System.Windows.Forms.Label();
            this.label_SlibPassword2 = new System.Windows.Forms.Label();
            this.label_StartPage = new System.Windows.Forms.Label();
            this.comboBox_StartPage = new System.Windows.Forms.ComboBox();
            this.label_StartDataPage = new System.Windows.Forms.Label();
            this.comboBox_StartDataPage = new System.Windows.Forms.ComboBox();
            this.label_EndPage = new System.Windows.Forms.Label();
            this.comboBox_EndPage = new System.Windows.Forms.ComboBox();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.label_SlibCount2 = new System.Windows.Forms.Label();
            this.label_SlibCount1 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox8.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox7.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonBack
            // 
            resources.ApplyResources(this.buttonBack, "buttonBack");
            this.buttonBack.Name = "buttonBack";
            this.buttonBack.UseVisualStyleBackColor = true;
            this.buttonBack.Click += new System.EventHandler(this.buttonBack_Click);
            // 
            // buttonNext
            // 
            resources.ApplyResources(this.buttonNext, "buttonNext");
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.UseVisualStyleBackColor = true;
            this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonClose
            // 
            resources.ApplyResources(this.buttonClose, "buttonClose");
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // radioButtonErase
            // 
            resources.ApplyResources(this.radioButtonErase, "radioButtonErase");
            this.radioButtonErase.Name = "radioButtonErase";
            this.radioButtonErase.TabStop = true;
            this.radioButtonErase.UseVisualStyleBackColor = true;
            this.radioButtonErase.CheckedChanged += new System.EventHandler(this.radioButtonErase_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.buttonDlgErase);
            this.groupBox1.Controls.Add(this.radioButtonSelection);
            this.groupBox1.Controls.Add(this.radioButtonAll);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // buttonDlgErase
            // 
            resources.ApplyResources(this.buttonDlgErase, "buttonDlgErase");
            this.buttonDlgErase.Name = "buttonDlgErase";
            this.buttonDlgErase.UseVisualStyleBackColor = true;
            this.buttonDlgErase.Click += new System.EventHandler(this.buttonDlgErase_Click);
            // 
            // radioButtonSelection
            // 
            resources.ApplyResources(this.radioButtonSelection, "radioButtonSelection");
            this.radioButtonSelection.Name = "radioButtonSelection";
            this.radioButtonSelection.TabStop = true;
            this.radioButtonSelection.UseVisualStyleBackColor = true;
            this.radioButtonSelection.CheckedChanged += new System.EventHandler(this.radioButtonSelection_CheckedChanged);
            // 
            // radioButtonAll
            // 
            resources.ApplyResources(this.radioButtonAll, "radioButtonAll");
            this.radioButtonAll.Name = "radioButtonAll";
            this.radioButtonAll.TabStop = true;
            this.radioButtonAll.UseVisualStyleBackColor = true;
            this.radioButtonAll.CheckedChanged += new System.EventHandler(this.radioButtonAll_CheckedChanged);
            // 
            // radioButtonDownload
            // 
            resources.ApplyResources(this.radioButtonDownload, "radioButtonDownload");
            this.radioButtonDownload.Name = "radioButtonDownload";
            this.radioButtonDownload.TabStop = true;
            this.radioButtonDownload.UseVisualStyleBackColor = true;
            this.radioButtonDownload.CheckedChanged += new System.EventHandler(this.radioButtonDownload_CheckedChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.comboBox_ProtectLevel);
            this.groupBox2.Controls.Add(this.button_DeleteFile);
            this.groupBox2.Controls.Add(this.listView_MultiFileList);
            this.groupBox2.Controls.Add(this.button_AddFile);
            this.groupBox2.Controls.Add(this.checkBox_EnableSlib);
            this.groupBox2.Controls.Add(this.checkBoxEnableRDP);
            this.groupBox2.Controls.Add(this.cbox_writeSN);
            this.groupBox2.Controls.Add(this.groupBox8);
            this.groupBox2.Controls.Add(this.groupBox5);
            this.groupBox2.Controls.Add(this.buttonDlgOptionByte);
            this.groupBox2.Controls.Add(this.textBoxOptionBytePath);
            this.groupBox2.Controls.Add(this.checkBoxVerify);
            this.groupBox2.Controls.Add(this.checkBoxJump);
            this.groupBox2.Controls.Add(this.checkBoxOptionByte);
            this.groupBox2.Controls.Add(this.checkBoxOptimize);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // comboBox_ProtectLevel
            // 
            this.comboBox_ProtectLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_ProtectLevel.FormattingEnabled = true;
            resources.ApplyResources(this.comboBox_ProtectLevel, "comboBox_ProtectLevel");
            this.comboBox_ProtectLevel.Name = "comboBox_ProtectLevel";
            this.comboBox_ProtectLevel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.comboBox_ProtectLevel_MouseClick);
            this.comboBox_ProtectLevel.MouseLeave += new System.EventHandler(this.comboBox_ProtectLevel_MouseLeave);
            this.comboBox_ProtectLevel.MouseHover += new System.EventHandler(this.comboBox_ProtectLevel_MouseHover);
            // 
            // button_DeleteFile
            // 
            resources.ApplyResources(this.button_DeleteFile, "button_DeleteFile");
            this.button_DeleteFile.Name = "button_DeleteFile";
            this.button_DeleteFile.UseVisualStyleBackColor = true;
            this.button_DeleteFile.Click += new System.EventHandler(this.button_DeleteFile_Click);
            // 
            // listView_MultiFileList
            // 
            this.listView_MultiFileList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4});

            resources.ApplyResources(this.listView_MultiFileList, "listView_MultiFileList");
            this.listView_MultiFileList.FullRowSelect = true;
            this.listView_MultiFileList.GridLines = true;
            this.listView_MultiFileList.Name = "listView_MultiFileList";
            this.listView_MultiFileList.UseCompatibleStateImageBehavior = false;
            this.listView_MultiFileList.View = System.Windows.Forms.View.Details;

            // 
            // columnHeader1
            // 
            resources.ApplyResources((this.columnHeader1), "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources((this.columnHeader2), "columnHeader2");
            // 
            // columnHeader3
            // 
            resources.ApplyResources((this.columnHeader3), "columnHeader3");
            // 
            // columnHeader4
            // 
            resources.ApplyResources((this.columnHeader4), "columnHeader4");
            // 
            // button_AddFile
            // 
            resources.ApplyResources(this.button_AddFile, "button_AddFile");
            this.button_AddFile.Name = "button_AddFile";
            this.button_AddFile.UseVisualStyleBackColor = true;
            this.button_AddFile.Click += new System.EventHandler(this.button_AddFile_Click);
            // 
            // checkBox_EnableSlib
            // 
            resources.ApplyResources(this.checkBox_EnableSlib, "checkBox_EnableSlib");
            this.checkBox_EnableSlib.Name = "checkBox_EnableSlib";
            this.checkBox_EnableSlib.UseVisualStyleBackColor = true;
            // 
            // checkBoxEnableRDP
            // 
            resources.ApplyResources(this.checkBoxEnableRDP, "checkBoxEnableRDP");
            this.checkBoxEnableRDP.Name = "checkBoxEnableRDP";
            this.checkBoxEnableRDP.UseVisualStyleBackColor = true;
            this.checkBoxEnableRDP.CheckedChanged += new System.EventHandler(this.checkBoxEnableRDP_CheckedChanged);
            // 
            // cbox_writeSN
            // 
            resources.ApplyResources(this.cbox_writeSN, "cbox_writeSN");
            this.cbox_writeSN.Name = "cbox_writeSN";
            this.cbox_writeSN.UseVisualStyleBackColor = true;
            this.cbox_writeSN.CheckedChanged += new System.EventHandler(this.cbox_writeSN_CheckedChanged);
            // 
            // groupBox8
            // 
            this.groupBox8.Controls.Add(this.textBox_SNNum);
            this.groupBox8.Controls.Add(this.labelcurrentsn2);
            this.groupBox8.Controls.Add(this.labelcurrentsn1);
            this.groupBox8.Controls.Add(this.textBox_SNStep);
            this.groupBox8.Controls.Add(this.labelstep2);
            this.groupBox8.Controls.Add(this.labelstep1);
            this.groupBox8.Controls.Add(this.textBox_SNAddr);
            this.groupBox8.Controls.Add(this.labeladdr2);
            this.groupBox8.Controls.Add(this.labeladdr1);
            resources.ApplyResources(this.groupBox8, "groupBox8");
            this.groupBox8.Name = "groupBox8";
            this.groupBox8.TabStop = false;
            // 
            // textBox_SNNum
            // 
            resources.ApplyResources(this.textBox_SNNum, "textBox_SNNum");
            this.textBox_SNNum.Name = "textBox_SNNum";
            this.textBox_SNNum.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxFillData_KeyPress);
            // 
            // labelcurrentsn2
            // 
            resources.ApplyResources(this.labelcurrentsn2, "labelcurrentsn2");
            this.labelcurrentsn2.Name = "labelcurrentsn2";
            // 
            // labelcurrentsn1
            // 
            resources.ApplyResources(this.labelcurrentsn1, "labelcurrentsn1");
            this.labelcurrentsn1.Name = "labelcurrentsn1";
            // 
            // textBox_SNStep
            // 
            resources.ApplyResources(this.textBox_SNStep, "textBox_SNStep");
            this.textBox_SNStep.Name = "textBox_SNStep";
            this.textBox_SNStep.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxFillData_KeyPress);
            // 
            // labelstep2
            // 
            resources.ApplyResources(this.labelstep2, "labelstep2");
            this.labelstep2.Name = "labelstep2";
            // 
            // labelstep1
            // 
            resources.ApplyResources(this.labelstep1, "labelstep1");
            this.labelstep1.Name = "labelstep1";
            // 
            // textBox_SNAddr
            // 
            resources.ApplyResources(this.textBox_SNAddr, "textBox_SNAddr");
            this.textBox_SNAddr.Name = "textBox_SNAddr";
            this.textBox_SNAddr.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxFillData_KeyPress);
            // 
            // labeladdr2
            // 
            resources.ApplyResources(this.labeladdr2, "labeladdr2");
            this.labeladdr2.Name = "labeladdr2";
            // 
            // labeladdr1
            // 
            resources.ApplyResources(this.labeladdr1, "labeladdr1");
            this.labeladdr1.Name = "labeladdr1";
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.radioButtonEraseNecessary);
            this.groupBox5.Controls.Add(this.radioButtonNoErase);
            this.groupBox5.Controls.Add(this.radioButtonGlobalErase);
            resources.ApplyResources(this.groupBox5, "groupBox5");
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.TabStop = false;
            // 
            // radioButtonEraseNecessary
            // 
            resources.ApplyResources(this.radioButtonEraseNecessary, "radioButtonEraseNecessary");
            this.radioButtonEraseNecessary.Name = "radioButtonEraseNecessary";
            this.radioButtonEraseNecessary.TabStop = true;
            this.radioButtonEraseNecessary.UseVisualStyleBackColor = true;
            // 
            // radioButtonNoErase
            // 
            resources.ApplyResources(this.radioButtonNoErase, "radioButtonNoErase");
            this.radioButtonNoErase.Name = "radioButtonNoErase";
            this.radioButtonNoErase.TabStop = true;
            this.radioButtonNoErase.UseVisualStyleBackColor = true;
            // 
            // radioButtonGlobalErase
            // 
            resources.ApplyResources(this.radioButtonGlobalErase, "radioButtonGlobalErase");
            this.radioButtonGlobalErase.Name = "radioButtonGlobalErase";
            this.radioButtonGlobalErase.TabStop = true;
            this.radioButtonGlobalErase.UseVisualStyleBackColor = true;
            // 
            // buttonDlgOptionByte
            // 
            resources.ApplyResources(this.buttonDlgOptionByte, "buttonDlgOptionByte");
            this.buttonDlgOptionByte.Name = "buttonDlgOptionByte";
            this.buttonDlgOptionByte.UseVisualStyleBackColor = true;
            this.buttonDlgOptionByte.Click += new System.EventHandler(this.buttonDlgOptionByte_Click);
            // 
            // textBoxOptionBytePath
            // 
            resources.ApplyResources(this.textBoxOptionBytePath, "textBoxOptionBytePath");
            this.textBoxOptionBytePath.Name = "textBoxOptionBytePath";
            this.textBoxOptionBytePath.ReadOnly = true;
            this.textBoxOptionBytePath.MouseClick += new System.Windows.Forms.MouseEventHandler(this.textBoxOptionBytePath_MouseClick);
            this.textBoxOptionBytePath.MouseLeave += new System.EventHandler(this.textBoxOptionBytePath_MouseLeave);
            // 
            // checkBoxVerify
            // 
            resources.ApplyResources(this.checkBoxVerify, "checkBoxVerify");
            this.checkBoxVerify.Name = "checkBoxVerify";
            this.checkBoxVerify.UseVisualStyleBackColor = true;
            // 
            // checkBoxJump
            // 
            resources.ApplyResources(this.checkBoxJump, "checkBoxJump");
            this.checkBoxJump.Name = "checkBoxJump";
            this.checkBoxJump.UseVisualStyleBackColor = true;
            // 
            // checkBoxOptionByte
            // 
            resources.ApplyResources(this.checkBoxOptionByte, "checkBoxOptionByte");
            this.checkBoxOptionByte.Name = "checkBoxOptionByte";
            this.checkBoxOptionByte.UseVisualStyleBackColor = true;
            // 
            // checkBoxOptimize
            // 
            resources.ApplyResources(this.checkBoxOptimize, "checkBoxOptimize");
            this.checkBoxOptimize.Name = "checkBoxOptimize";
            this.checkBoxOptimize.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.buttonDlgUpload);
            this.groupBox3.Controls.Add(this.textBoxUploadPath);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // buttonDlgUpload
            // 
            resources.ApplyResources(this.buttonDlgUpload, "buttonDlgUpload");
            this.buttonDlgUpload.Name = "buttonDlgUpload";
            this.buttonDlgUpload.UseVisualStyleBackColor = true;
            this.buttonDlgUpload.Click += new System.EventHandler(this.buttonDlgUpload_Click);
            // 
            // textBoxUploadPath
            // 
            resources.ApplyResources(this.textBoxUploadPath, "textBoxUploadPath");
            this.textBoxUploadPath.Name = "textBoxUploadPath";
            this.textBoxUploadPath.ReadOnly = true;
            this.textBoxUploadPath.MouseClick += new System.Windows.Forms.MouseEventHandler(this.textBoxUploadPath_MouseClick);
            this.textBoxUploadPath.MouseLeave += new System.EventHandler(this.textBoxUploadPath_MouseLeave);
            // 
            // radioButtonUpload
            // 
            resources.ApplyResources(this.radioButtonUpload, "radioButtonUpload");
            this.radioButtonUpload.Name = "radioButtonUpload";
            this.radioButtonUpload.TabStop = true;
            this.radioButtonUpload.UseVisualStyleBackColor = true;
            this.radioButtonUpload.CheckedChanged += new System.EventHandler(this.radioButtonUpload_CheckedChanged);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.comboBoxProtectionRW);
            this.groupBox4.Controls.Add(this.comboBoxProtectionED);
            this.groupBox4.Controls.Add(this.buttonDlgProtection);
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            // 
            // comboBoxProtectionRW
            // 
            this.comboBoxProtectionRW.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxProtectionRW.FormattingEnabled = true;
            this.comboBoxProtectionRW.Items.AddRange(new object[] {
            resources.GetString("comboBoxProtectionRW.Items"),
            resources.GetString("comboBoxProtectionRW.Items1")});
            resources.ApplyResources(this.comboBoxProtectionRW, "comboBoxProtectionRW");
            this.comboBoxProtectionRW.Name = "comboBoxProtectionRW";
            this.comboBoxProtectionRW.SelectionChangeCommitted += new System.EventHandler(this.comboBoxProtectionRW_SelectionChangeCommitted);
            this.comboBoxProtectionRW.MouseClick += new System.Windows.Forms.MouseEventHandler(this.comboBoxProtectionRW_MouseClick);
            this.comboBoxProtectionRW.MouseLeave += new System.EventHandler(this.comboBoxProtectionRW_MouseLeave);
            this.comboBoxProtectionRW.MouseHover += new System.EventHandler(this.comboBoxProtectionRW_MouseHover);

            // 
            // comboBoxProtectionED
            // 
            this.comboBoxProtectionED.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxProtectionED.FormattingEnabled = true;
            this.comboBoxProtectionED.Items.AddRange(new object[] {
            resources.GetString("comboBoxProtectionED.Items"),
            resources.GetString("comboBoxProtectionED.Items1")});
            resources.ApplyResources(this.comboBoxProtectionED, "comboBoxProtectionED");
            this.comboBoxProtectionED.Name = "comboBoxProtectionED";
            this.comboBoxProtectionED.SelectionChangeCommitted += new System.EventHandler(this.comboBoxProtectionED_SelectionChangeCommitted);
            // 
            // buttonDlgProtection
            // 
            resources.ApplyResources(this.buttonDlgProtection, "buttonDlgProtection");
            this.buttonDlgProtection.Name = "buttonDlgProtection";
            this.buttonDlgProtection.UseVisualStyleBackColor = true;
            this.buttonDlgProtection.Click += new System.EventHandler(this.buttonDlgProtection_Click);
            // 
            // radioButtonProtection
            // 
            resources.ApplyResources(this.radioButtonProtection, "radioButtonProtection");
            this.radioButtonProtection.Name = "radioButtonProtection";
            this.radioButtonProtection.TabStop = true;
            this.radioButtonProtection.UseVisualStyleBackColor = true;
            this.radioButtonProtection.CheckedChanged += new System.EventHandler(this.radioButtonProtection_CheckedChanged);
            // 
            // radioButtonEditOptionByte
            // 
            resources.ApplyResources(this.radioButtonEditOptionByte, "radioButtonEditOptionByte");
            this.radioButtonEditOptionByte.Name = "radioButtonEditOptionByte";
            this.radioButtonEditOptionByte.TabStop = true;
            this.radioButtonEditOptionByte.UseVisualStyleBackColor = true;
            this.radioButtonEditOptionByte.CheckedChanged += new System.EventHandler(this.radioButtonEditOptionByte_CheckedChanged);
            // 
            // radioButtonFWCRC
            // 
            resources.ApplyResources(this.radioButtonFWCRC, "radioButtonFWCRC");
            this.radioButtonFWCRC.Name = "radioButtonFWCRC";
            this.radioButtonFWCRC.TabStop = true;
            this.radioButtonFWCRC.UseVisualStyleBackColor = true;
            this.radioButtonFWCRC.CheckedChanged += new System.EventHandler(this.radioButtonFWCRC_CheckedChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // textBoxFillData
            // 
            resources.ApplyResources(this.textBoxFillData, "textBoxFillData");
            this.textBoxFillData.Name = "textBoxFillData";
            this.textBoxFillData.ShortcutsEnabled = false;
            this.textBoxFillData.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxFillData_KeyPress);
            // 
            // textBox_SlibPassword
            // 
            resources.ApplyResources(this.textBox_SlibPassword, "textBox_SlibPassword");
            this.textBox_SlibPassword.Name = "textBox_SlibPassword";
            this.textBox_SlibPassword.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxFillData_KeyPress);
            // 
            // radioButton_DisableSlib
            // 
            resources.ApplyResources(this.radioButton_DisableSlib, "radioButton_DisableSlib");
            this.radioButton_DisableSlib.Name = "radioButton_DisableSlib";
            this.radioButton_DisableSlib.TabStop = true;
            this.radioButton_DisableSlib.UseVisualStyleBackColor = true;
            this.radioButton_DisableSlib.CheckedChanged += new System.EventHandler(this.radioButton_DisableSlib_CheckedChanged);
            // 
            // label_SLibStatus
            // 
            resources.ApplyResources(this.label_SLibStatus, "label_SLibStatus");
            this.label_SLibStatus.Name = "label_SLibStatus";
            // 
            // label_SlibStatusInfo
            // 
            resources.ApplyResources(this.label_SlibStatusInfo, "label_SlibStatusInfo");
            this.label_SlibStatusInfo.Name = "label_SlibStatusInfo";
            // 
            // label_SlibPassword1
            // 
            resources.ApplyResources(this.label_SlibPassword1, "label_SlibPassword1");
            this.label_SlibPassword1.Name = "label_SlibPassword1";
            // 
            // label_SlibPassword2
            // 
            resources.ApplyResources(this.label_SlibPassword2, "label_SlibPassword2");
            this.label_SlibPassword2.Name = "label_SlibPassword2";
            // 
            // label_StartPage
            // 
            resources.ApplyResources(this.label_StartPage, "label_StartPage");
            this.label_StartPage.Name = "label_StartPage";
            // 
            // comboBox_StartPage
            // 
            this.comboBox_StartPage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_StartPage.FormattingEnabled = true;
            resources.ApplyResources(this.comboBox_StartPage, "comboBox_StartPage");
            this.comboBox_StartPage.Name = "comboBox_StartPage";
            // 
            // label_StartDataPage
            // 
            resources.ApplyResources(this.label_StartDataPage, "label_StartDataPage");
            this.label_StartDataPage.Name = "label_StartDataPage";
            // 
            // comboBox_StartDataPage
            // 
            this.comboBox_StartDataPage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_StartDataPage.FormattingEnabled = true;
            resources.ApplyResources(this.comboBox_StartDataPage, "comboBox_StartDataPage");
            this.comboBox_StartDataPage.Name = "comboBox_StartDataPage";
            // 
            // label_EndPage
            // 
            resources.ApplyResources(this.label_EndPage, "label_EndPage");
            this.label_EndPage.Name = "label_EndPage";
            // 
            // comboBox_EndPage
            // 
            this.comboBox_EndPage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_EndPage.FormattingEnabled = true;
            resources.ApplyResources(this.comboBox_EndPage, "comboBox_EndPage");
            this.comboBox_EndPage.Name = "comboBox_EndPage";
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.Add(this.label_SlibCount2);
            this.groupBox7.Controls.Add(this.label_SlibCount1);
            this.groupBox7.Controls.Add(this.comboBox_EndPage);
            this.groupBox7.Controls.Add(this.label_EndPage);
            this.groupBox7.Controls.Add(this.textBox_SlibPassword);
            this.groupBox7.Controls.Add(this.comboBox_StartDataPage);
            this.groupBox7.Controls.Add(this.label_StartDataPage);
            this.groupBox7.Controls.Add(this.comboBox_StartPage);
            this.groupBox7.Controls.Add(this.label_StartPage);
            this.groupBox7.Controls.Add(this.label_SlibPassword2);
            this.groupBox7.Controls.Add(this.label_SlibPassword1);
            this.groupBox7.Controls.Add(this.label_SlibStatusInfo);
            this.groupBox7.Controls.Add(this.label_SLibStatus);
            resources.ApplyResources(this.groupBox7, "groupBox7");
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.TabStop = false;
            // 
            // label_SlibCount2
            // 
            resources.ApplyResources(this.label_SlibCount2, "label_SlibCount2");
            this.label_SlibCount2.Name = "label_SlibCount2";
            // 
            // label_SlibCount1
            // 
            resources.ApplyResources(this.label_SlibCount1, "label_SlibCount1");
            this.label_SlibCount1.Name = "label_SlibCount1";
            // 
            // FormOperation
            // 
            this.AllowDrop = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.label4);
            this.Controls.Add(this.textBoxFillData);
            this.Controls.Add(this.groupBox7);
            this.Controls.Add(this.radioButton_DisableSlib);
            this.Controls.Add(this.radioButtonFWCRC);
            this.Controls.Add(this.radioButtonEditOptionByte);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.radioButtonProtection);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.radioButtonUpload);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.radioButtonDownload);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.radioButtonErase);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonNext);
            this.Controls.Add(this.buttonBack);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormOperation";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox8.ResumeLayout(false);
            this.groupBox8.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private Button buttonBack;
        private Button buttonNext;
        private Button buttonCancel;
        private Button buttonClose;
        private RadioButton radioButtonErase;
        private GroupBox groupBox1;
        private RadioButton radioButtonSelection;
        private RadioButton radioButtonAll;
        private Button buttonDlgErase;
        private RadioButton radioButtonDownload;
        private GroupBox groupBox2;
        private GroupBox groupBox3;
        private RadioButton radioButtonUpload;
        private GroupBox groupBox4;
        private RadioButton radioButtonProtection;
        private RadioButton radioButtonEditOptionByte;
        private Button buttonDlgOptionByte;
        private TextBox textBoxOptionBytePath;
        private CheckBox checkBoxVerify;
        private CheckBox checkBoxJump;
        private CheckBox checkBoxOptionByte;
        private CheckBox checkBoxOptimize;
        private RadioButton radioButtonGlobalErase;
        private RadioButton radioButtonNoErase;
        private RadioButton radioButtonEraseNecessary;
        private Button buttonDlgUpload;
        private TextBox textBoxUploadPath;
        private ComboBox comboBoxProtectionRW;
        private ComboBox comboBoxProtectionED;
        private Button buttonDlgProtection;
        private GroupBox groupBox5;
        private RadioButton radioButtonFWCRC;
        private Label label4;
        private TextBox textBoxFillData;
        private CheckBox cbox_writeSN;
        private GroupBox groupBox8;
        private TextBox textBox_SNNum;
        private Label labelcurrentsn2;
        private Label labelcurrentsn1;
        private TextBox textBox_SNStep;
        private Label labelstep2;
        private Label labelstep1;
        private TextBox textBox_SNAddr;
        private Label labeladdr2;
        private Label labeladdr1;
        private CheckBox checkBoxEnableRDP;
        private TextBox textBox_SlibPassword;
        private RadioButton radioButton_DisableSlib;
        private Label label_SLibStatus;
        private Label label_SlibStatusInfo;
        private Label label_SlibPassword1;
        private Label label_SlibPassword2;
        private Label label_StartPage;
        private ComboBox comboBox_StartPage;
        private Label label_StartDataPage;
        private ComboBox comboBox_StartDataPage;
        private Label label_EndPage;
        private ComboBox comboBox_EndPage;
        private GroupBox groupBox7;
        private Label label_SlibCount2;
        private Label label_SlibCount1;
        private CheckBox checkBox_EnableSlib;
        private ComboBox comboBox_ProtectLevel;
        /// <summary>
        /// One tooltip shared by the protection kind combo and the RDP level combo; each hides it
        /// through its own control.
        /// </summary>
        private ToolTip toolTip1;
        private Button button_DeleteFile;
        /// <summary>
        /// Columns are row number, file name, size and address ranges; AddFileInfoToUIList sets
        /// their widths.
        /// </summary>
        private ListView listView_MultiFileList;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private Button button_AddFile;
        #endregion


    }
}
