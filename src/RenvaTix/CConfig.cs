/*
 * Keeps the application's settings in the executable's .config file. One cached Configuration
 * object, opened by the static constructor, backs typed getters and setters over appSettings keys.
 * A group of helpers edits two custom XML sections, Bank3TypeList and MultiFileList, by loading
 * the same file as a plain XmlDocument. Setters change only the cache and reach disk through Save,
 * either at once when bSavedImmediately is true or later. Each XML helper that writes first calls
 * SavePending, then saves the document and reopens the cache from the file. Getters fall back to
 * fixed defaults for an absent key, and setters do nothing for one.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace RenvaTix
{
    static public class CConfig
    {
        /// <summary>
        /// This holds the single in-memory view of the .exe.config. Every XML helper that writes
        /// the file replaces it with a freshly opened instance afterwards, so each first saves the
        /// AppSettings changes made through the setters and not yet saved (SavePending).
        /// </summary>
        private static System.Configuration.Configuration m_Config;

        /// <summary>
        /// Runs once, before the first use of any member. ConfigurationUserLevel.None opens the
        /// configuration file that sits beside the executable, not a per-user file.
        /// </summary>
        static CConfig()
        {
            m_Config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);  
        }
     
        /// <summary>
        /// Fills three parallel lists from the Member children of configuration/Bank3TypeList, so
        /// index i of TypeName, TypeValue and TypeSize describes one entry. The result only says
        /// whether the file exists: true also comes back when reading the section fails, and then
        /// the lists are empty. It writes nothing, so it neither calls SavePending nor reopens
        /// m_Config.
        /// </summary>
        public static bool GetFlashTypeFromXml(ref List<string> TypeName , ref List<int> TypeValue, ref List<string> TypeSize)
        {
            // FilePath is the full path m_Config was opened from. The section is read straight
            // from disk, so setter edits not yet saved play no part here.
            string config_path = m_Config.FilePath;
           
            if (File.Exists(config_path))
            {
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(config_path);

                // The lists are cleared only once the file is found. With no file, false is
                // returned and the caller's lists keep whatever they held.
                TypeName.Clear();
                TypeValue.Clear();
                TypeSize.Clear();
                //遍历孩子节点
                try
                {
                    // A missing configuration or Bank3TypeList node makes SelectSingleNode return
                    // null, so the chained call throws and control lands in the catch below.
                    foreach (XmlNode Item in xmldoc.SelectSingleNode("configuration").SelectSingleNode("Bank3TypeList").ChildNodes)
                    {
                        // Every child is cast to XmlElement, so a comment or text node inside the
                        // section throws InvalidCastException and ends in the catch.
                        XmlElement member = (XmlElement)Item;

                        // Value is stored as hex text without a prefix: "1A" parses to 26, the
                        // same form AddOneEXTFlashInfo writes with ToString("X"). Empty or non-hex
                        // text throws FormatException.
                        int Value = int.Parse(member.GetAttribute("Value"), System.Globalization.NumberStyles.HexNumber);
                        // Name and Size stay as text. A missing attribute gives an empty string,
                        // not null.
                        string Name = member.GetAttribute("Name");
                        string Size = member.GetAttribute("Size");

                        TypeName.Add(Name);
                        TypeValue.Add(Value);
                        TypeSize.Add(Size);
                    }
                }
                catch
                {
                    // Clearing on any failure drops entries already added, so callers never get a
                    // partial list. One bad Member empties the whole result.
                    TypeName.Clear();
                    TypeValue.Clear();
                    TypeSize.Clear();
                }

                return true; //读取xml文件成功
            }
            else
            {
                return false; //找不到xml文件
            }
        }
     
        /// <summary>
        /// Appends a new Member with Name, hex Value and Size to the end of Bank3TypeList. An
        /// existing Name is not checked for, so adding the same name twice leaves two entries, and
        /// ModifyOneEXTFlashInfo and DeleteOneEXTFlashInfo then act only on the first. Returns
        /// false when the file is absent, or when the section is missing or the save fails inside
        /// the try.
        /// </summary>
        public static bool AddOneEXTFlashInfo(string typeName, int type, string typeSize)
        {
            string config_path = m_Config.FilePath;
            if (File.Exists(config_path))
            {
                // SavePending and Load sit outside the try. An exception from either, such as
                // malformed XML, reaches the caller instead of turning into false.
                SavePending();
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(config_path);
                try
                {
                    XmlNode xmlNode_Bank3TypeList = xmldoc.SelectSingleNode("configuration").SelectSingleNode("Bank3TypeList");
                    XmlElement xe = xmldoc.CreateElement("Member");

                    xe.SetAttribute("Name", typeName);
                    // Uppercase hex with no prefix or padding: 26 is written as "1A", which
                    // GetFlashTypeFromXml parses back to 26.
                    xe.SetAttribute("Value", type.ToString("X"));
                    xe.SetAttribute("Size", typeSize);

                    xmlNode_Bank3TypeList.AppendChild(xe);
          
                    // Saving rewrites the whole file, appSettings included as they stand on disk.
                    // The reopen that follows gives m_Config the file as just written, so its
                    // later saves start from the current content.
                    xmldoc.Save(config_path);
                    m_Config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Sets Size on the first Member whose Name equals typeName exactly, with an ordinal,
        /// case-sensitive compare. Name and Value are never changed. When nothing matches, the file
        /// is still saved unchanged and true is returned, so true does not prove an entry was
        /// changed.
        /// </summary>
        public static bool ModifyOneEXTFlashInfo(string typeName, string typeSize)
        {
            string config_path = m_Config.FilePath;
            if (File.Exists(config_path))
            {
                SavePending();
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(config_path);
                try
                {
                    foreach (XmlNode xn1 in xmldoc.SelectSingleNode("configuration").SelectSingleNode("Bank3TypeList").ChildNodes)
                    {
                        XmlElement xe = (XmlElement)xn1;

                        if (xe.GetAttribute("Name").Equals(typeName))
                        {
                            xe.SetAttribute("Size", typeSize);
                            // Stopping at the first match leaves any later Member with the same
                            // Name at its old Size.
                            break;
                        }
                    }

                    xmldoc.Save(config_path);
                    m_Config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Removes the first Member whose Name equals typeName, compared ordinally and
        /// case-sensitively. As in ModifyOneEXTFlashInfo, a name that matches nothing still saves
        /// the file and returns true, and a missing section gives false.
        /// </summary>
        public static bool DeleteOneEXTFlashInfo(string typeName)
        {
            string config_path = m_Config.FilePath;
            if (File.Exists(config_path))
            {
                SavePending();
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(config_path);
                try
                {
                    XmlNode xmlNode_Bank3TypeList = xmldoc.SelectSingleNode("configuration").SelectSingleNode("Bank3TypeList");
                    foreach (XmlNode xn1 in xmlNode_Bank3TypeList.ChildNodes)
                    {
                        XmlElement xe = (XmlElement)xn1;

                        if (xe.GetAttribute("Name").Equals(typeName))
                        {
                            // The break right after RemoveChild keeps the foreach from advancing
                            // over a child list it has just changed.
                            xmlNode_Bank3TypeList.RemoveChild(xe);
                            break;
                        }
                    }

                    xmldoc.Save(config_path);
                    m_Config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Replaces configuration/MultiFileList with one Member per entry of listFileInfo, in list
        /// order, each holding FilePath and StartAddress. An empty list removes the section
        /// entirely instead of leaving an empty element. Nothing is returned and every failure is
        /// swallowed. An error inside the inner try leaves the sections on disk as they were,
        /// because saving comes last.
        /// </summary>
        public static void AddMultiFileInfo(List<SFileInfo> listFileInfo)
        {
            // This outer try catches what the inner one cannot reach: exceptions from SavePending
            // and from Load.
            try
            {
                string config_path = m_Config.FilePath;
                if (File.Exists(config_path))
                {
                    SavePending();
                    XmlDocument xmldoc = new XmlDocument();
                    xmldoc.Load(config_path);
                    try
                    {
                        XmlNode xmlNodeout = xmldoc.SelectSingleNode("configuration");
                        XmlNode xmlNodeIn = xmlNodeout.SelectSingleNode("MultiFileList");

                        if (xmlNodeIn != null)
                        {
                            // The old section is dropped first, so the new one replaces it instead
                            // of adding to it.
                            xmlNodeout.RemoveChild(xmlNodeIn);
                        }

                        XmlElement xmlElementFileList = null;
                        if (listFileInfo.Count > 0)
                        {
                            xmlElementFileList = xmldoc.CreateElement("MultiFileList");
                        }
                        else
                        {
                            // With an empty list, the removal above is saved as it is, so a later
                            // GetMultiFileInfo finds no section and returns empty lists.
                            xmldoc.Save(config_path);
                            m_Config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                            return;
                        }

                        for (int i = 0; i < listFileInfo.Count; i++)
                        {
                            XmlElement xe = xmldoc.CreateElement("Member");

                            xe.SetAttribute("Path", listFileInfo[i].FilePath);
                            // StartAddress is written as eight uppercase hex digits, zero-padded:
                            // 0x8000000 becomes "08000000". GetMultiFileInfo hands this text back
                            // unparsed.
                            xe.SetAttribute("Address", listFileInfo[i].StartAddress.ToString("X8"));

                            xmlElementFileList.AppendChild(xe);

                            // AppendChild on a node already in the document moves it to the end
                            // instead of copying it. Repeating this call for every entry therefore
                            // still leaves one MultiFileList, placed last under configuration.
                            xmlNodeout.AppendChild(xmlElementFileList);
                        }
                        xmldoc.Save(config_path);
                        m_Config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

                        return;
                    }
                    catch
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads the Path and Address attributes of each Member under configuration/MultiFileList
        /// into two parallel lists, in file order. Address comes back as the stored hex text, such
        /// as "08000000", not as a number. Both lists are cleared first, so an absent file or an
        /// absent section gives empty lists. Exceptions from SavePending or Load are not caught and
        /// reach the caller.
        /// </summary>
        public static void GetMultiFileInfo(ref List<string> pathList, ref List<string> adressList)
        {
            pathList.Clear();
            adressList.Clear();
            string config_path = m_Config.FilePath;

            if (File.Exists(config_path))
            {
                SavePending();
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(config_path);
                try
                {
                    XmlNode xNode = xmldoc.SelectSingleNode("configuration").SelectSingleNode("MultiFileList");

                    // A missing section returns before the save and reopen below, so m_Config
                    // stays the same instance.
                    if (xNode == null)
                    {
                        return;
                    }
                    XmlNodeList nodeList = xNode.ChildNodes;

                    if (nodeList == null)
                    {
                        return;
                    }

                    foreach (XmlNode Item in nodeList)
                    {
                        // A non-element child throws here. The empty catch then leaves in both
                        // lists the entries read so far, and it skips the save and reopen.
                        XmlElement member = (XmlElement)Item;

                        string Path = member.GetAttribute("Path");
                        string Address = member.GetAttribute("Address");
                        pathList.Add(Path);
                        adressList.Add(Address);
                    }

                    // This saves the unchanged document and reopens the configuration, which
                    // holds the AppSettings edits SavePending wrote above.
                    xmldoc.Save(config_path);
                    m_Config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                }
                catch
                {
                }
            }
            else
            {
                return;
            }
        }


        /// <summary>
        /// Saves the setters' changes that are not yet in the file, before an XML helper rewrites
        /// the file and reloads the cached configuration, so the reload keeps them. With nothing
        /// pending it writes nothing.
        /// </summary>
        private static void SavePending()
        {
            // A second, fresh view of the file stands for what is saved on disk, kept apart from
            // m_Config, whose in-memory values may differ.
            KeyValueConfigurationCollection obSaved = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings;
            foreach (KeyValueConfigurationElement obSetting in m_Config.AppSettings.Settings)
            {
                // A key the file lacks, or a value that differs, counts as pending. Example:
                // language set to "en-US" without bSavedImmediately while the file still holds
                // "zh-CN"; the values differ, so Save runs once and writes every modified setting
                // together, and the loop stops.
                if (obSaved[obSetting.Key] == null || obSaved[obSetting.Key].Value != obSetting.Value)
                {
                    Save();
                    return;
                }
            }
        }

        /// <summary>
        /// Reflects m_Config as last opened, either by the static constructor or by the reopen
        /// after an XML helper writes.
        /// </summary>
        public static bool hasFile()
        {
            return m_Config.HasFile;
        }

        /// <summary>
        /// Writes the cached configuration back; ConfigurationSaveMode.Modified limits the output
        /// to properties that changed. Any exception is swallowed, so callers cannot tell whether
        /// the write happened. A value that failed to save stays only in memory, and a later
        /// SavePending finds it still differing.
        /// </summary>
        public static void Save()
        {
            try
            {
                m_Config.Save(ConfigurationSaveMode.Modified);          
            }
            catch
            {
            }
        }



     

        #region language
        /// <summary>
        /// Without a language key, the fixed culture name "zh-CN" is returned. Otherwise the stored
        /// text comes back as it is, unchecked.
        /// </summary>
        public static string GetLanguage()
        {
            if(m_Config.AppSettings.Settings["language"] == null)
            {
                return "zh-CN";
            }
            return m_Config.AppSettings.Settings["language"].Value;
        }
        /// <summary>
        /// Like every setter here, it only changes an existing key: with no language entry in the
        /// file the call returns and nothing is added. Without bSavedImmediately, the value lives
        /// only in m_Config until Save, or an XML helper's SavePending, writes it.
        /// </summary>
        public static void SetLanguage(string strLanguage, bool bSavedImmediately = false)
        {
            if(m_Config.AppSettings.Settings["language"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["language"].Value = strLanguage;
            
            if(bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        #endregion


        #region MaxPortNums
        /// <summary>
        /// Int32.Parse throws FormatException for non-numeric text, including an empty value, and
        /// OverflowException for numbers beyond Int32. A present but malformed key therefore fails
        /// here instead of falling back to 255.
        /// </summary>
        public static int GetMaxPortNums()
        {
            if(m_Config.AppSettings.Settings["MaxPortNums"] == null)
            {
                return 255;
            }
            return Int32.Parse(m_Config.AppSettings.Settings["MaxPortNums"].Value);
        }
        public static void SetMaxPortNums(int iMaxPortNums, bool bSavedImmediately = false)
        {
            if(m_Config.AppSettings.Settings["MaxPortNums"] == null)
            {
                return;
            }

            // ToString() writes the number in decimal, the form Int32.Parse in GetMaxPortNums
            // reads back.
            m_Config.AppSettings.Settings["MaxPortNums"].Value = iMaxPortNums.ToString();

            if(bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        #endregion

        #region PortName
        /// <summary>
        /// An absent key gives an empty string, which callers cannot tell apart from a key stored
        /// with no text.
        /// </summary>
        public static string GetPortName()
        {
            if(m_Config.AppSettings.Settings["PortName"] == null)
            {
                return string.Empty;
            }
            return m_Config.AppSettings.Settings["PortName"].Value;
        }
        /// <summary>
        /// The name is stored unchecked; any text, empty included, replaces the previous value.
        /// </summary>
        public static void SetPortName(string strPortName, bool bSavedImmediately = false)
        {
            if(m_Config.AppSettings.Settings["PortName"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["PortName"].Value = strPortName;

            if(bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        #endregion


        #region BaudRate
        /// <summary>
        /// Defaults to 115200 when the key is absent. A stored value is parsed as decimal with no
        /// range check, so 0 or a negative number passes through.
        /// </summary>
        public static int GetBaudRate()
        {
            if(m_Config.AppSettings.Settings["BaudRate"] == null)
            {
                return 115200;
            }
            return Int32.Parse(m_Config.AppSettings.Settings["BaudRate"].Value);
        }
        /// <summary>
        /// Stored as decimal text, so 9600 becomes "9600". No list of allowed rates is checked.
        /// </summary>
        public static void SetBaudRate(int iBaudRate, bool bSavedImmediately = false)
        {
            if(m_Config.AppSettings.Settings["BaudRate"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["BaudRate"].Value = iBaudRate.ToString();

            if(bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        #endregion

        #region DataBits
        /// <summary>
        /// Defaults to 8. It is parsed like the other integer settings, so malformed text throws
        /// instead of falling back.
        /// </summary>
        public static int GetDataBits()
        {
            if(m_Config.AppSettings.Settings["DataBits"] == null)
            {
                return 8;
            }
            return Int32.Parse(m_Config.AppSettings.Settings["DataBits"].Value);
        }
        /// <summary>
        /// Only an existing DataBits key is updated, and any int is accepted.
        /// </summary>
        public static void SetDataBits(int iDataBits, bool bSavedImmediately = false)
        {
            if(m_Config.AppSettings.Settings["DataBits"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["DataBits"].Value = iDataBits.ToString();

            if(bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        #endregion


        #region Parity
        /// <summary>
        /// Kept as a plain int with default 2. No conversion to an enumeration happens here, so the
        /// meaning of each number rests with the caller.
        /// </summary>
        public static int GetParity()
        {
            if(m_Config.AppSettings.Settings["Parity"] == null)
            {
                return 2;
            }
            return Int32.Parse(m_Config.AppSettings.Settings["Parity"].Value);
        }
        /// <summary>
        /// Writes the number as decimal text, read back by Int32.Parse in GetParity.
        /// </summary>
        public static void SetParity(int iParity, bool bSavedImmediately = false)
        {
            if(m_Config.AppSettings.Settings["Parity"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["Parity"].Value = iParity.ToString();

            if(bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        #endregion


        #region BootSwitch
        /// <summary>
        /// Defaults to 0 when absent and returns the parsed number without a range check.
        /// </summary>
        public static int GetBootSwitch()
        {
            if(m_Config.AppSettings.Settings["BootSwitch"] == null)
            {
                return 0;
            }
            return Int32.Parse(m_Config.AppSettings.Settings["BootSwitch"].Value);
        }
        /// <summary>
        /// Stores the decimal text of any int; the key must already exist.
        /// </summary>
        public static void SetBootSwitch(int iBootSwitch, bool bSavedImmediately = false)
        {
            if(m_Config.AppSettings.Settings["BootSwitch"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["BootSwitch"].Value = iBootSwitch.ToString();

            if(bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        #endregion

        #region BootOption
        /// <summary>
        /// Shares the BootSwitch pattern: default 0, decimal parse, and an exception on malformed
        /// text.
        /// </summary>
        public static int GetBootOption()
        {
            if(m_Config.AppSettings.Settings["BootOption"] == null)
            {
                return 0;
            }
            return Int32.Parse(m_Config.AppSettings.Settings["BootOption"].Value);
        }
        /// <summary>
        /// With bSavedImmediately false, the change waits in m_Config until some later Save.
        /// </summary>
        public static void SetBootOption(int iBootOption, bool bSavedImmediately = false)
        {
            if(m_Config.AppSettings.Settings["BootOption"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["BootOption"].Value = iBootOption.ToString();

            if(bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        #endregion

        #region TimeOut
        /// <summary>
        /// Defaults to 5 when the key is absent. Only the number is stored; no unit is attached to
        /// it here.
        /// </summary>
        public static int GetTimeOut()
        {
            if(m_Config.AppSettings.Settings["TimeOut"] == null)
            {
                return 5;
            }
            return Int32.Parse(m_Config.AppSettings.Settings["TimeOut"].Value);
        }
        /// <summary>
        /// Stores the decimal text of iTimeOut; a missing key makes the call do nothing.
        /// </summary>
        public static void SetTimeOut(int iTimeOut, bool bSavedImmediately = false)
        {
            if(m_Config.AppSettings.Settings["TimeOut"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["TimeOut"].Value = iTimeOut.ToString();

            if(bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        #endregion


        #region OperationType
        /// <summary>
        /// Only an absent key gives "Download". A stored empty value comes back as an empty string,
        /// and any other text is returned unchecked.
        /// </summary>
        public static string GetOperationType()
        {
            if(m_Config.AppSettings.Settings["OperationType"] == null)
            {
                return "Download";
            }
            return m_Config.AppSettings.Settings["OperationType"].Value;
        }
        /// <summary>
        /// Accepts any text; nothing limits the value to the names callers compare against.
        /// </summary>
        public static void SetOperationType(string strOperationType, bool bSavedImmediately = false)
        {
            if(m_Config.AppSettings.Settings["OperationType"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["OperationType"].Value = strOperationType;

            if(bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        #endregion



        #region DownloadPath
        /// <summary>
        /// Empty string when absent. The path is returned as stored and not checked for existence.
        /// </summary>
        public static string GetDownloadPath()
        {
            if(m_Config.AppSettings.Settings["DownloadPath"] == null)
            {
                return string.Empty;
            }
            return m_Config.AppSettings.Settings["DownloadPath"].Value;
        }
        /// <summary>
        /// The path is stored as given, with no normalisation or existence check.
        /// </summary>
        public static void SetDownloadPath(string strDownloadPath, bool bSavedImmediately = false)
        {
            if(m_Config.AppSettings.Settings["DownloadPath"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["DownloadPath"].Value = strDownloadPath;

            if(bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        #endregion


        #region DownloadEraseOption
        /// <summary>
        /// Defaults to 0; a stored value is parsed as decimal and throws on malformed text.
        /// </summary>
        public static int GetDownloadEraseOption()
        {
            if(m_Config.AppSettings.Settings["DownloadEraseOption"] == null)
            {
                return 0;
            }
            return Int32.Parse(m_Config.AppSettings.Settings["DownloadEraseOption"].Value);
        }
        /// <summary>
        /// Stores the decimal text of the option number.
        /// </summary>
        public static void SetDownloadEraseOption(int iDownloadEraseOption, bool bSavedImmediately = false)
        {
            if(m_Config.AppSettings.Settings["DownloadEraseOption"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["DownloadEraseOption"].Value = iDownloadEraseOption.ToString();

            if(bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        #endregion


        #region DownloadOptimize
        /// <summary>
        /// Only the exact text "0" reads as false; any other stored value, such as "1", "false" or
        /// an empty string, reads as true. An absent key gives false.
        /// </summary>
        public static bool GetDownloadOptimize()
        {
            if(m_Config.AppSettings.Settings["DownloadOptimize"] == null)
            {
                return false;
            }
            else if(m_Config.AppSettings.Settings["DownloadOptimize"].Value == "0")
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Writes "1" or "0", the two forms the getter tells apart.
        /// </summary>
        public static void SetDownloadOptimize(bool bDownloadOptimize, bool bSavedImmediately = false)
        {
            if(m_Config.AppSettings.Settings["DownloadOptimize"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["DownloadOptimize"].Value = bDownloadOptimize ? "1" : "0";

            if(bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        #endregion

        #region DownloadVerify
        /// <summary>
        /// Unlike the other flag getters, an absent key gives true, so this flag is on by default.
        /// Only "0" turns it off.
        /// </summary>
        public static bool GetDownloadVerify()
        {
            if(m_Config.AppSettings.Settings["DownloadVerify"] == null)
            {
                return true;
            }
            else if(m_Config.AppSettings.Settings["DownloadVerify"].Value == "0")
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Stored as "1" or "0", matching the getter's test for "0".
        /// </summary>
        public static void SetDownloadVerify(bool bDownloadVerify, bool bSavedImmediately = false)
        {
            if(m_Config.AppSettings.Settings["DownloadVerify"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["DownloadVerify"].Value = bDownloadVerify ? "1" : "0";

            if(bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        #endregion

        #region DownloadJump
        /// <summary>
        /// Same rule as DownloadOptimize: an absent key or "0" reads as false, any other text as
        /// true.
        /// </summary>
        public static bool GetDownloadJump()
        {
            if(m_Config.AppSettings.Settings["DownloadJump"] == null)
            {
                return false;
            }
            else if(m_Config.AppSettings.Settings["DownloadJump"].Value == "0")
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Writes "1" for true and "0" for false.
        /// </summary>
        public static void SetDownloadJump(bool bDownloadJump, bool bSavedImmediately = false)
        {
            if(m_Config.AppSettings.Settings["DownloadJump"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["DownloadJump"].Value = bDownloadJump ? "1" : "0";

            if(bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        #endregion


        #region DownloadOptionByte
        /// <summary>
        /// An absent key or "0" gives false; any other value gives true.
        /// </summary>
        public static bool GetDownloadOptionByte()
        {
            if(m_Config.AppSettings.Settings["DownloadOptionByte"] == null)
            {
                return false;
            }
            else if(m_Config.AppSettings.Settings["DownloadOptionByte"].Value == "0")
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Stores "1" or "0"; an absent key leaves the file without this setting.
        /// </summary>
        public static void SetDownloadOptionByte(bool bDownloadOptionByte, bool bSavedImmediately = false)
        {
            if(m_Config.AppSettings.Settings["DownloadOptionByte"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["DownloadOptionByte"].Value = bDownloadOptionByte ? "1" : "0";

            if(bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        #endregion


        #region DownloadEnableRDP
        /// <summary>
        /// Follows the same "0"-is-false rule, with false for an absent key.
        /// </summary>
        public static bool GetDownloadEnableRDP()
        {
            if(m_Config.AppSettings.Settings["DownloadEnableRDP"] == null)
            {
                return false;
            }
            else if(m_Config.AppSettings.Settings["DownloadEnableRDP"].Value == "0")
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Writes "1" or "0" for the flag, and only when the key already exists.
        /// </summary>
        public static void SetDownloadEnableRDP(bool bDownloadEnableRDP, bool bSavedImmediately = false)
        {
            if(m_Config.AppSettings.Settings["DownloadEnableRDP"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["DownloadEnableRDP"].Value = bDownloadEnableRDP ? "1" : "0";

            if(bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        #endregion


        #region DownloadEnableRDPLevel
        /// <summary>
        /// Integer setting with default 0; kept apart from the DownloadEnableRDP flag and read by
        /// its own getter.
        /// </summary>
        public static int GetDownloadEnableRDPLevel()
        {
            if(m_Config.AppSettings.Settings["DownloadEnableRDPLevel"] == null)
            {
                return 0;
            }
            return Int32.Parse(m_Config.AppSettings.Settings["DownloadEnableRDPLevel"].Value);
        }
        /// <summary>
        /// Stores the decimal text of the level with no range check.
        /// </summary>
        public static void SetDownloadEnableRDPLevel(int iDownloadEnableRDPLevel, bool bSavedImmediately = false)
        {
            if(m_Config.AppSettings.Settings["DownloadEnableRDPLevel"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["DownloadEnableRDPLevel"].Value = iDownloadEnableRDPLevel.ToString();

            if(bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        #endregion

        #region RDPMessageShow
        /// <summary>
        /// Absent or "0" reads as false; any other value reads as true.
        /// </summary>
        public static bool GetRDPMessageShow()
        {
            if (m_Config.AppSettings.Settings["RDPMessageShow"] == null)
            {
                return false;
            }
            else if (m_Config.AppSettings.Settings["RDPMessageShow"].Value == "0")
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Writes "1" or "0"; pass bSavedImmediately to write it to disk at once.
        /// </summary>
        public static void SetRDPMessageShow(bool bRDPMessageShow, bool bSavedImmediately = false)
        {
            if (m_Config.AppSettings.Settings["RDPMessageShow"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["RDPMessageShow"].Value = bRDPMessageShow ? "1" : "0";

            if (bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        #endregion

        #region DownloadOptionByteFilePath
        /// <summary>
        /// Empty string when absent; the stored path is returned unchecked.
        /// </summary>
        public static string GetDownloadOptionByteFilePath()
        {
            if(m_Config.AppSettings.Settings["DownloadOptionByteFilePath"] == null)
            {
                return string.Empty;
            }
            return m_Config.AppSettings.Settings["DownloadOptionByteFilePath"].Value;
        }
        /// <summary>
        /// Stores the path as given; the key must already exist in the file.
        /// </summary>
        public static void SetDownloadOptionByteFilePath(string strDownloadOptionByteFilePath, bool bSavedImmediately = false)
        {
            if(m_Config.AppSettings.Settings["DownloadOptionByteFilePath"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["DownloadOptionByteFilePath"].Value = strDownloadOptionByteFilePath;

            if(bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        #endregion

        #region UploadPath
        /// <summary>
        /// Empty string when the key is absent.
        /// </summary>
        public static string GetUploadPath()
        {
            if(m_Config.AppSettings.Settings["UploadPath"] == null)
            {
                return string.Empty;
            }
            return m_Config.AppSettings.Settings["UploadPath"].Value;
        }
        /// <summary>
        /// Replaces the stored path with the given text, empty included.
        /// </summary>
        public static void SetUploadPath(string strUploadPath, bool bSavedImmediately = false)
        {
            if(m_Config.AppSettings.Settings["UploadPath"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["UploadPath"].Value = strUploadPath;

            if(bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        #endregion


        #region ProtectionEnableDisable
        /// <summary>
        /// Defaults to 0; parsed as decimal, and throws on malformed text.
        /// </summary>
        public static int GetProtectionEnableDisable()
        {
            if(m_Config.AppSettings.Settings["ProtectionEnableDisable"] == null)
            {
                return 0;
            }
            return Int32.Parse(m_Config.AppSettings.Settings["ProtectionEnableDisable"].Value);
        }
        /// <summary>
        /// Stores the decimal text of the value.
        /// </summary>
        public static void SetProtectionEnableDisable(int iProtectionEnableDisable, bool bSavedImmediately = false)
        {
            if(m_Config.AppSettings.Settings["ProtectionEnableDisable"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["ProtectionEnableDisable"].Value = iProtectionEnableDisable.ToString();

            if(bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        #endregion


        #region ProtectionReadWrite
        /// <summary>
        /// Defaults to 0 and parses the stored text as a decimal int.
        /// </summary>
        public static int GetProtectionReadWrite()
        {
            if(m_Config.AppSettings.Settings["ProtectionReadWrite"] == null)
            {
                return 0;
            }
            return Int32.Parse(m_Config.AppSettings.Settings["ProtectionReadWrite"].Value);
        }
        /// <summary>
        /// Writes decimal text; the key must already be present.
        /// </summary>
        public static void SetProtectionReadWrite(int iProtectionReadWrite, bool bSavedImmediately = false)
        {
            if(m_Config.AppSettings.Settings["ProtectionReadWrite"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["ProtectionReadWrite"].Value = iProtectionReadWrite.ToString();

            if(bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        #endregion


        #region DownloadPathFilterIndex
        /// <summary>
        /// Defaults to 1 rather than 0, unlike most integer settings here.
        /// </summary>
        public static int GetDownloadPathFilterIndex()
        {
            if(m_Config.AppSettings.Settings["DownloadPathFilterIndex"] == null)
            {
                return 1;
            }
            return Int32.Parse(m_Config.AppSettings.Settings["DownloadPathFilterIndex"].Value);
        }
        /// <summary>
        /// Stores the index as decimal text with no range check.
        /// </summary>
        public static void SetDownloadPathFilterIndex(int iDownloadPathFilterIndex, bool bSavedImmediately = false)
        {
            if(m_Config.AppSettings.Settings["DownloadPathFilterIndex"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["DownloadPathFilterIndex"].Value = iDownloadPathFilterIndex.ToString();

            if(bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        #endregion


        #region DownloadOptionByteFilePathFilterIndex
        /// <summary>
        /// Default 1 when absent, as with the other FilterIndex settings.
        /// </summary>
        public static int GetDownloadOptionByteFilePathFilterIndex()
        {
            if(m_Config.AppSettings.Settings["DownloadOptionByteFilePathFilterIndex"] == null)
            {
                return 1;
            }
            return Int32.Parse(m_Config.AppSettings.Settings["DownloadOptionByteFilePathFilterIndex"].Value);
        }
        /// <summary>
        /// Stores the decimal text of the index.
        /// </summary>
        public static void SetDownloadOptionByteFilePathFilterIndex(int iDownloadOptionByteFilePathFilterIndex, bool bSavedImmediately = false)
        {
            if(m_Config.AppSettings.Settings["DownloadOptionByteFilePathFilterIndex"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["DownloadOptionByteFilePathFilterIndex"].Value = iDownloadOptionByteFilePathFilterIndex.ToString();

            if(bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        #endregion


        #region UploadPathFilterIndex
        /// <summary>
        /// Default 1 when absent; malformed text throws in Int32.Parse.
        /// </summary>
        public static int GetUploadPathFilterIndex()
        {
            if(m_Config.AppSettings.Settings["UploadPathFilterIndex"] == null)
            {
                return 1;
            }
            return Int32.Parse(m_Config.AppSettings.Settings["UploadPathFilterIndex"].Value);
        }
        /// <summary>
        /// Writes the index as decimal text.
        /// </summary>
        public static void SetUploadPathFilterIndex(int iUploadPathFilterIndex, bool bSavedImmediately = false)
        {
            if(m_Config.AppSettings.Settings["UploadPathFilterIndex"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["UploadPathFilterIndex"].Value = iUploadPathFilterIndex.ToString();

            if(bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        #endregion

        #region FWCRCFillValue
        /// <summary>
        /// Kept as text: the default "FF" is returned as a string and not parsed here, so a caller
        /// that reads it as a number must handle malformed text.
        /// </summary>
        public static string GetFWCRCFillValue()
        {
            if (m_Config.AppSettings.Settings["FWCRCFillValue"] == null)
            {
                return "FF";
            }
            return m_Config.AppSettings.Settings["FWCRCFillValue"].Value;                       
        }
        /// <summary>
        /// Stores the text unchecked; nothing here confirms that it is valid hex.
        /// </summary>
        public static void SetFWCRCFillValue(string strFWCRCFillValue, bool bSavedImmediately = false)
        {
            if (m_Config.AppSettings.Settings["FWCRCFillValue"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["FWCRCFillValue"].Value = strFWCRCFillValue;

            if (bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        #endregion

        #region ExtBank3Flag
        /// <summary>
        /// Behaves like a flag but is stored and returned as raw text, with default "false". Unlike
        /// the "0"/"1" flags above, no conversion happens, so callers compare the string
        /// themselves.
        /// </summary>
        public static string GetExtBank3Flag()
        {
            if (m_Config.AppSettings.Settings["ExtBank3Flag"] == null)
            {
                return "false";
            }
            return m_Config.AppSettings.Settings["ExtBank3Flag"].Value;
        }
        /// <summary>
        /// Any text is stored, so "true", "True" and "1" are all kept as different values.
        /// </summary>
        public static void SetExtBank3Flag(string strExtBank3Flag, bool bSavedImmediately = false)
        {
            if (m_Config.AppSettings.Settings["ExtBank3Flag"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["ExtBank3Flag"].Value = strExtBank3Flag;

            if (bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        #endregion

        #region SPIMRemapFlag
        /// <summary>
        /// Raw-text flag with default "false", returned without conversion.
        /// </summary>
        public static string GetSPIMRemapFlag()
        {
            if (m_Config.AppSettings.Settings["SPIMRemapFlag"] == null)
            {
                return "false";
            }
            return m_Config.AppSettings.Settings["SPIMRemapFlag"].Value;
        }
        /// <summary>
        /// Stores the given text unchanged.
        /// </summary>
        public static void SetSPIMRemapFlag(string strSPIMRemapFlag, bool bSavedImmediately = false)
        {
            if (m_Config.AppSettings.Settings["SPIMRemapFlag"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["SPIMRemapFlag"].Value = strSPIMRemapFlag;

            if (bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        #endregion

        #region EnBank3FlashType
        /// <summary>
        /// Returns text, with default "1"; no parsing happens here.
        /// </summary>
        public static string GetEnBank3FlashType()
        {
            if (m_Config.AppSettings.Settings["EnBank3FlashType"] == null)
            {
                return "1";
            }
            return m_Config.AppSettings.Settings["EnBank3FlashType"].Value;
        }
        /// <summary>
        /// Stores the text unchanged; nothing ties it to an entry of Bank3TypeList.
        /// </summary>
        public static void SetEnBank3FlashType(string strEnBank3FlashType, bool bSavedImmediately = false)
        {
            if (m_Config.AppSettings.Settings["EnBank3FlashType"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["EnBank3FlashType"].Value = strEnBank3FlashType;

            if (bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        #endregion

        #region EnBank3FlashTypeName
        /// <summary>
        /// Empty string when the key is absent.
        /// </summary>
        public static string GetEnBank3FlashTypeName()
        {
            if (m_Config.AppSettings.Settings["EnBank3FlashTypeName"] == null)
            {
                return "";
            }
            return m_Config.AppSettings.Settings["EnBank3FlashTypeName"].Value;
        }
        /// <summary>
        /// Stores the name as given. It is not checked against the Member names in Bank3TypeList.
        /// </summary>
        public static void SetEnBank3FlashTypeName(string strEnBank3FlashTypeName, bool bSavedImmediately = false)
        {
            if (m_Config.AppSettings.Settings["EnBank3FlashTypeName"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["EnBank3FlashTypeName"].Value = strEnBank3FlashTypeName;

            if (bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        #endregion


        #region EnBank3FlashSize
        /// <summary>
        /// Empty string when absent; the size stays text, like the Size attribute in Bank3TypeList.
        /// </summary>
        public static string GetEnBank3FlashSize()
        {
            if (m_Config.AppSettings.Settings["EnBank3FlashSize"] == null)
            {
                return "";
            }
            return m_Config.AppSettings.Settings["EnBank3FlashSize"].Value;
        }
        /// <summary>
        /// Stores the text unchanged.
        /// </summary>
        public static void SetEnBank3FlashSize(string strEnBank3FlashSize, bool bSavedImmediately = false)
        {
            if (m_Config.AppSettings.Settings["EnBank3FlashSize"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["EnBank3FlashSize"].Value = strEnBank3FlashSize;

            if (bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        #endregion

        #region EnBank3FlashDA
        /// <summary>
        /// Returns text with default "0".
        /// </summary>
        public static string GetEnBank3FlashDA()
        {
            if (m_Config.AppSettings.Settings["EnBank3FlashDA"] == null)
            {
                return "0";
            }
            return m_Config.AppSettings.Settings["EnBank3FlashDA"].Value;
        }
        /// <summary>
        /// Stores the text as given.
        /// </summary>
        public static void SetEnBank3FlashDA(string strEnBank3FlashDA, bool bSavedImmediately = false)
        {
            if (m_Config.AppSettings.Settings["EnBank3FlashDA"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["EnBank3FlashDA"].Value = strEnBank3FlashDA;

            if (bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        #endregion


        #region DownloadSNFlag
        /// <summary>
        /// Raw-text flag, default "false".
        /// </summary>
        public static string GetDownloadSNFlag()
        {
            if (m_Config.AppSettings.Settings["DownloadSNFlag"] == null)
            {
                return "false";
            }
            return m_Config.AppSettings.Settings["DownloadSNFlag"].Value;
        }
        /// <summary>
        /// Stores the given text unchanged.
        /// </summary>
        public static void SetDownloadSNFlag(string DownloadSNFlag, bool bSavedImmediately = false)
        {
            if (m_Config.AppSettings.Settings["DownloadSNFlag"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["DownloadSNFlag"].Value = DownloadSNFlag;

            if (bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        #endregion


        #region DownloadSNAddr
        /// <summary>
        /// An absent key gives the text "false", so callers should not assume the result parses as
        /// an address.
        /// </summary>
        public static string GetDownloadSNAddr()
        {
            if (m_Config.AppSettings.Settings["DownloadSNAddr"] == null)
            {
                return "false";
            }
            return m_Config.AppSettings.Settings["DownloadSNAddr"].Value;
        }
        /// <summary>
        /// Stores any text; no address format is enforced.
        /// </summary>
        public static void SetDownloadSNAddr(string DownloadSNAddr, bool bSavedImmediately = false)
        {
            if (m_Config.AppSettings.Settings["DownloadSNAddr"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["DownloadSNAddr"].Value = DownloadSNAddr;

            if (bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        #endregion


        #region DownloadSNStep
        /// <summary>
        /// Also defaults to the text "false", so the result may not parse as a number.
        /// </summary>
        public static string GetDownloadSNStep()
        {
            if (m_Config.AppSettings.Settings["DownloadSNStep"] == null)
            {
                return "false";
            }
            return m_Config.AppSettings.Settings["DownloadSNStep"].Value;
        }
        /// <summary>
        /// Stores the text unchanged.
        /// </summary>
        public static void SetDownloadSNStep(string DownloadSNStep, bool bSavedImmediately = false)
        {
            if (m_Config.AppSettings.Settings["DownloadSNStep"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["DownloadSNStep"].Value = DownloadSNStep;

            if (bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        #endregion

        #region DownloadSNLastNum
        /// <summary>
        /// Default is the text "false"; a stored value is returned unparsed.
        /// </summary>
        public static string GetDownloadSNLastNum()
        {
            if (m_Config.AppSettings.Settings["DownloadSNLastNum"] == null)
            {
                return "false";
            }
            return m_Config.AppSettings.Settings["DownloadSNLastNum"].Value;
        }
        /// <summary>
        /// Stores the given text unchanged.
        /// </summary>
        public static void SetDownloadSNLastNum(string DownloadSNLastNum, bool bSavedImmediately = false)
        {
            if (m_Config.AppSettings.Settings["DownloadSNLastNum"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["DownloadSNLastNum"].Value = DownloadSNLastNum;

            if (bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        #endregion

        #region PortType
        /// <summary>
        /// Updates PortType only when the key already exists.
        /// </summary>
        public static void SetPortType(string PortType, bool bSavedImmediately = false)
        {
            if (m_Config.AppSettings.Settings["PortType"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["PortType"].Value = PortType;

            if (bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        /// <summary>
        /// Empty string when the key is absent.
        /// </summary>
        public static string GetPortType()
        {
            if(m_Config.AppSettings.Settings["PortType"] == null)
            {
                return "";
            }
            return m_Config.AppSettings.Settings["PortType"].Value;
        }

        #endregion

        
        #region DFUPid
        /// <summary>
        /// The value is stored as given, with no format check.
        /// </summary>
        public static void SetDFUPid(string DFUPid, bool bSavedImmediately = false)
        {
            if (m_Config.AppSettings.Settings["DFUPid"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["DFUPid"].Value = DFUPid;

            if (bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        /// <summary>
        /// Empty string when the key is absent; the text is returned unparsed.
        /// </summary>
        public static string GetDFUPid()
        {
            if(m_Config.AppSettings.Settings["DFUPid"] == null)
            {
                return "";
            }
            return m_Config.AppSettings.Settings["DFUPid"].Value;
        }

        #endregion

        #region DFUVid
        /// <summary>
        /// Stores the text unchanged, and only for an existing key.
        /// </summary>
        public static void SetDFUVid(string DFUVid, bool bSavedImmediately = false)
        {
            if (m_Config.AppSettings.Settings["DFUVid"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["DFUVid"].Value = DFUVid;

            if (bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        /// <summary>
        /// Empty string when absent.
        /// </summary>
        public static string GetDFUVid()
        {
            if(m_Config.AppSettings.Settings["DFUVid"] == null)
            {
                return "";
            }
            return m_Config.AppSettings.Settings["DFUVid"].Value;
        }

        #endregion
        #region DFUSN
        /// <summary>
        /// Stores the text unchanged.
        /// </summary>
        public static void SetDFUSN(string DFUSN, bool bSavedImmediately = false)
        {
            if (m_Config.AppSettings.Settings["DFUSN"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["DFUSN"].Value = DFUSN;

            if (bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        /// <summary>
        /// Empty string when the key is absent.
        /// </summary>
        public static string GetDFUSN()
        {
            if(m_Config.AppSettings.Settings["DFUSN"] == null)
            {
                return "";
            }
            return m_Config.AppSettings.Settings["DFUSN"].Value;
        }

        #endregion


        #region DFUCheckItem
        /// <summary>
        /// Stores any text; the key must already exist.
        /// </summary>
        public static void SetDFUCheckItem(string DFUCheckItem, bool bSavedImmediately = false)
        {
            if (m_Config.AppSettings.Settings["DFUCheckItem"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["DFUCheckItem"].Value = DFUCheckItem;

            if (bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        /// <summary>
        /// Empty string when absent; otherwise the stored text.
        /// </summary>
        public static string GetDFUCheckItem()
        {
            if(m_Config.AppSettings.Settings["DFUCheckItem"] == null)
            {
                return "";
            }
            return m_Config.AppSettings.Settings["DFUCheckItem"].Value;
        }

        #endregion

        #region EnableSlibFlag
        /// <summary>
        /// Raw-text flag with default "false".
        /// </summary>
        public static string GetEnableSlibFlag()
        {
            if (m_Config.AppSettings.Settings["EnableSlibFlag"] == null)
            {
                return "false";
            }
            return m_Config.AppSettings.Settings["EnableSlibFlag"].Value;
        }
        /// <summary>
        /// Stores the text as given, without conversion to "0"/"1".
        /// </summary>
        public static void SetEnableSlibFlag(string EnableSlibFlag, bool bSavedImmediately = false)
        {
            if (m_Config.AppSettings.Settings["EnableSlibFlag"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["EnableSlibFlag"].Value = EnableSlibFlag;

            if (bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        #endregion

        #region HeartbeatInterval
        /// <summary>
        /// This class offers no setter for it, so the value changes only by editing the file. The
        /// default "3000" is text and is not parsed, so callers convert it themselves.
        /// </summary>
        public static string GetHeartbeatInterval()
        {
            if (m_Config.AppSettings.Settings["HeartbeatInterval"] == null)
            {
                return "3000";
            }
            return m_Config.AppSettings.Settings["HeartbeatInterval"].Value;
        }
        #endregion

        #region HID_Dir
        /// <summary>
        /// Empty string when the key is absent.
        /// </summary>
        public static string GetHID_Dir()
        {
            if (m_Config.AppSettings.Settings["HID_Dir"] == null)
            {
                return "";
            }
            return m_Config.AppSettings.Settings["HID_Dir"].Value;
        }
        /// <summary>
        /// Stores the directory text as given, with no existence check.
        /// </summary>
        public static void SetHID_Dir(string strHID_Dir, bool bSavedImmediately = false)
        {
            if (m_Config.AppSettings.Settings["HID_Dir"] == null)
            {
                return;
            }

            m_Config.AppSettings.Settings["HID_Dir"].Value = strHID_Dir;

            if (bSavedImmediately)
            {
                CConfig.Save();
            }
        }
        #endregion
    }
}
