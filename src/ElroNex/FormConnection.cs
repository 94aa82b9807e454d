/*
 * Lets the user pick a serial port or a USB device in DFU mode, connects to its bootloader, keeps
 * a list of firmware files and starts a download while showing its progress. The constructor runs
 * Init and then InitInterface, which fill the controls from CConfig. timer1 then polls every two
 * seconds to refresh ports, list devices again or check that the connected bootloader still
 * answers. Buttons wrap DisConnect and Connect in lockThis, and a bootloader is kept in
 * m_obBootLoader only after its protection status was read. Files pass overlap checks before they
 * join three static lists that share one index, and SaveConfigs_Operation saves them; an upgrade
 * reloads that saved list, validates bounds, starts the bootloader's operation and turns its
 * callbacks into UI updates through BeginInvoke until Stop resets the state.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using RenvaTix;

namespace ElroNex
{
    public partial class FormConnection : Form
    {
        /// <summary>
        /// When true, DownloadToDevice passes the bank3 fields below, and DownloadFileAndSNCheck
        /// accepts file elements at or above 0x83F8000.
        /// </summary>
        bool m_haveBank3 = false;
        /// <summary>
        /// Read as kilobytes: DownloadFileAndSNCheck multiplies it by 1024. A value of 16 gives
        /// 16384 bytes, so the bank3 limit becomes 0x83F8000 + 0x4000 = 0x83FC000.
        /// </summary>
        uint m_Bank3Szie = 0;
        uint m_FlashDA = 0;
        byte m_bFlashType = 0;
        byte m_RemapFlag = 0;
        bool m_NeedRemap = false;

        /// <summary>
        /// Filled by GetSlibStatus from the bootloader's reply; the page fields hold -1 until a
        /// read succeeds.
        /// </summary>
        int m_SlibStaus = 0;
        int m_SlibRemainTimes = 0;
        int m_SlibStartPage = 0;
        int m_SlibStartDataPage = 0;
        int m_SlibEndPage = 0;
        bool m_HaveSlibFlag = false;

        bool bProtectEnable = false;

        /// <summary>
        /// The running operation taken from the bootloader in Start; the DONE callback casts it to
        /// CDownload to read its parameters.
        /// </summary>
        COperation m_obOperation;

        /// <summary>
        /// True from Start until Stop. While it is set, timer1 skips its device checks and neither
        /// path into automatic update starts another run.
        /// </summary>
        private bool updateFlag = false;

        /// <summary>
        /// Set only by ckAutoUpdate_CheckedChanged; InitInterface starts an automatic upgrade only
        /// when it is automatic.
        /// </summary>
        private FormMain.UpdateMode UpdateMode;

        /// <summary>
        /// Read from CConfig when the form is built. The file dialogs update the download index,
        /// and SaveConfigs_Operation writes all three back.
        /// </summary>
        int m_DownloadFilterIndex = CConfig.GetDownloadPathFilterIndex();
        int m_UploadFilterIndex = CConfig.GetUploadPathFilterIndex();
        int m_OptionByteFilterIndex = CConfig.GetDownloadOptionByteFilePathFilterIndex();
        /// <summary>
        /// Written back as they are by SaveConfigs_Operation; nothing in this form assigns another
        /// value.
        /// </summary>
        string m_UploadPathText = string.Empty;
        string m_OptionBytePathText = string.Empty;
        /// <summary>
        /// Cached copy of the configured "show RDP message" choice, refreshed and stored by
        /// RDPMessageContinue.
        /// </summary>
        bool m_RDPMessageShowFlag = true;

        /// <summary>
        /// DFUDevCheck loops for as long as this thread reports itself alive.
        /// </summary>
        Thread DFUDevCheckThread = null;

        /// <summary>
        /// Static, so every instance of the form shares these lists. Entry i of listFileInfo,
        /// m_listFilePath and m_listStartAddress describe the same file, and each add, delete or
        /// reload changes all three together.
        /// </summary>
        public static List<RenvaTix.SFileInfo> listFileInfo = new List<SFileInfo>();
        public static List<string> m_listFilePath = new List<string>();
        public static List<uint> m_listStartAddress = new List<uint>();
        /// <summary>
        /// Full path of the file named by the last INIT report from the operation.
        /// </summary>
        private string m_FilePath = string.Empty;
        /// <summary>
        /// Held around each DisConnect and Connect pair in the button handlers and around the whole
        /// body of timer1_Tick.
        /// </summary>
        private object lockThis = new object();

        /// <summary>
        /// Times the current operation. Start restarts it, Stop halts it, and timerOperation shows
        /// its value once per second.
        /// </summary>
        private Stopwatch stw = new Stopwatch();
        /// <summary>
        /// Null when the form is built without a main form; every call into the main form checks
        /// for that first.
        /// </summary>
        FormMain m_obMainForm = null;
        /// <summary>
        /// One CCom per serial port or per listed DFU device, in the same order as the combo box
        /// items or device rows.
        /// </summary>
        List<CCom> m_lsCCom = null;
        CCom m_obCCom = null;
        /// <summary>
        /// Non-null only after a connect read the protection status. Stop and a failed probe in
        /// timer1 set it back to null, so the next action connects again.
        /// </summary>
        CBootLoader m_obBootLoader = null;
        /// <summary>
        /// Lets ClearDeviceList pass itself to Control.Invoke when it is called from a thread other
        /// than the list's.
        /// </summary>
        private delegate void delClearDeviceList();

        /// <summary>
        /// Starts signalled and lets one waiter through per Set. Connect(object) and the language
        /// handler take it with WaitOne before their work and Set it afterwards. Because the field
        /// is static, they run one at a time across all instances.
        /// </summary>
        private static System.Threading.AutoResetEvent m_autoEvent = new System.Threading.AutoResetEvent(true);

        /// <summary>
        /// Builds only the designer controls; Init is not called, so ports, devices and the
        /// language list stay empty.
        /// </summary>
        public FormConnection()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Init fills every control, and the size is set after it, so layout work done during Init
        /// uses the designer size.
        /// </summary>
        public FormConnection(FormMain obMainForm)
        {
            InitializeComponent();
            m_obMainForm = obMainForm;

            // FormMain raises this static event to enable or disable the two update controls
            // together.
            FormMain.UpdateControlStateEvent += new FormMain.UpdateControlStateEventHandler(UpdateControlState);
            Init();
            this.Width = 660;
            this.Height = 660;
        }

        /// <summary>
        /// ckAutoUpdate and btnUpdate move together here, as they do in Stop and in the Load
        /// handler.
        /// </summary>
        private void UpdateControlState(bool state)
        {
            ckAutoUpdate.Enabled = state;
            btnUpdate.Enabled = state;
        }

        /// <summary>
        /// Registers the resource set before anything else, because Init calls
        /// CInfoStringName.GetInfoString right after this to set label1.
        /// </summary>
        private void InitLanguage()
        {
            CInfoStringName.SetResource("ElroNex.MainResource", typeof(MainResource));

            // Item 0 is English and item 1 is Chinese. comboBoxLanguage_SelectionChangeCommitted
            // and the message boxes elsewhere rely on this order.
            comboBoxLanguage.Items.AddRange(new string[] { "English", "简体中文" });

            // Without a main form there is no current language, so no item is selected.
            if (m_obMainForm == null)
            {
                return;
            }

            // Any culture other than "zh-CN" selects English, including "en-US" and unknown names.
            switch (m_obMainForm.GetLanguage())
            {
                case "en-US":
                    comboBoxLanguage.SelectedIndex = 0;
                    break;
                case "zh-CN":
                    comboBoxLanguage.SelectedIndex = 1;
                    break;
                default:
                    comboBoxLanguage.SelectedIndex = 0;
                    break;
            }
        }
        /// <summary>
        /// btnDFU_Click raises this directly; the handlers are attached outside this form.
        /// </summary>
        public static event SetDFUEventHandler SetDFUEvent;

        public delegate void SetDFUEventHandler();

        /// <summary>
        /// Lists up to CConfig.GetMaxPortNums() serial ports, closes any that are open, fills
        /// comboBoxPortName and selects the saved port or the first one. timer1 runs it every two
        /// seconds while the serial type is selected.
        /// </summary>
        private void InitComPort(bool bRefreshCom)
        {
            CComManager.SetInterfaceType((int)CComManager.Interface_Type.COM);

            // Switches the manager to serial mode first, so getCom returns serial ports and not
            // DFU devices.
            m_lsCCom = CComManager.getCom(CConfig.GetMaxPortNums());

            comboBoxPortName.Items.Clear();

            CCom CommAdded;
            string lastSelectedPort = CConfig.GetPortName();

            for (int i = 0; i < m_lsCCom.Count; i++)
            {
                CommAdded = m_lsCCom.ElementAt(i);
                // The list starts from closed ports; Connect opens only the chosen one.
                if (CommAdded.IsOpen())
                {
                    CommAdded.Close();
                }
                // Names are added in the same order as m_lsCCom, so Connect can turn SelectedIndex
                // into a list index.
                comboBoxPortName.Items.Add(CommAdded.m_StrPortName);
                if (lastSelectedPort == CommAdded.m_StrPortName)
                {
                    comboBoxPortName.SelectedIndex = comboBoxPortName.Items.Count - 1;
                }
            }

            // If the saved name is not present, the first port is selected. With no ports the
            // index stays -1, which Connect reports as a port that cannot be opened.
            if (comboBoxPortName.SelectedIndex < 0)
            {
                if (m_lsCCom.Count > 0)
                {
                    comboBoxPortName.SelectedIndex = 0;
                }
            }

            // The main form gets the same list object, so clearing it in InitInterface also
            // empties the main form's copy.
            if (m_obMainForm != null)
            {
                m_obMainForm.SetComList(m_lsCCom);
            }
        }

        /// <summary>
        /// The saved index is used as it is; it must lie in 0..2 to match the three parity items
        /// from the designer resources.
        /// </summary>
        private void InitParity()
        {
            comboBoxParity.SelectedIndex = CConfig.GetParity();
        }

        /// <summary>
        /// Returns at once when the combo box is already filled, so the repeated InitInterface
        /// calls from timer1 neither duplicate items nor reset the user's choice.
        /// </summary>
        private void InitBaudRate()
        {
            int lastSelectedBaudRate = CConfig.GetBaudRate();
            List<int> lsSupSpeedInBaud = CCom.m_LsSupSpeedInBaud;

            if (comboBoxBaudRate.Items.Count > 0)
            {
                return;
            }

            // Items come from CCom.m_LsSupSpeedInBaud in order. The saved rate is selected only if
            // it is in that list; otherwise nothing is selected.
            foreach (int baudRate in lsSupSpeedInBaud)
            {
                comboBoxBaudRate.Items.Add(baudRate.ToString());
                if (baudRate == lastSelectedBaudRate)
                {
                    comboBoxBaudRate.SelectedIndex = comboBoxBaudRate.Items.Count - 1;
                }
            }
        }

        /// <summary>
        /// Same fill-once rule as InitBaudRate, applied to the supported data-bit counts from
        /// CCom.m_LsSupiBit.
        /// </summary>
        private void InitDataBits()
        {
            int lastSelectedDataBits = CConfig.GetDataBits();
            List<int> lsSupDataBits = CCom.m_LsSupiBit;

            if (comboBoxDataBits.Items.Count > 0)
            {
                return;
            }

            foreach (int i in lsSupDataBits)
            {
                comboBoxDataBits.Items.Add(i.ToString());
                if (lastSelectedDataBits == i)
                {
                    comboBoxDataBits.SelectedIndex = comboBoxDataBits.Items.Count - 1;
                }
            }
        }

        /// <summary>
        /// Same fill-once rule for the timeout list. The items are seconds: Connect multiplies the
        /// chosen value by 1000 to get milliseconds.
        /// </summary>
        private void InitTimeOut()
        {
            int lastSelectedTimeOut = CConfig.GetTimeOut();
            List<int> lsSupTimeOut = CCom.m_LsSupiTimeOut;

            if (comboBoxTimeout.Items.Count > 0)
            {
                return;
            }

            foreach (int i in lsSupTimeOut)
            {
                comboBoxTimeout.Items.Add(i.ToString());
                if (lastSelectedTimeOut == i)
                {
                    comboBoxTimeout.SelectedIndex = comboBoxTimeout.Items.Count - 1;
                }
            }
        }

        /// <summary>
        /// The saved index must be 0 or 1 to match the two designer items. Selecting it fires
        /// comboBoxBootSwitch_SelectedIndexChanged, which enables or disables the boot option list.
        /// </summary>
        private void InitBootSwitch()
        {
            comboBoxBootSwitch.SelectedIndex = CConfig.GetBootSwitch();
        }

        /// <summary>
        /// The saved index must fall within the thirteen designer items.
        /// </summary>
        private void InitBootOption()
        {
            comboBoxBootOption.SelectedIndex = CConfig.GetBootOption();
        }

        /// <summary>
        /// Order matters: language first so strings resolve, then the port type, then visibility,
        /// then InitInterface, which reads the selected type.
        /// </summary>
        private void Init()
        {
            //init interface
            InitLanguage();

            // DFU (index 1) is the default when no saved type matches.
            comboBox_PortType.SelectedIndex = 1;
            string lastSelectedPortType = CConfig.GetPortType();
            // Matches the saved type by the item's display text. A saved text that equals no item
            // leaves the default in place.
            for (int i = 0; i < comboBox_PortType.Items.Count; i++)
            {
                if (lastSelectedPortType == comboBox_PortType.Items[i].ToString())
                {
                    comboBox_PortType.SelectedIndex = i;
                    break;
                }
            }

            // Only one of the two panels is visible at a time: serial settings for index 0, the
            // DFU device list for index 1.
            if (comboBox_PortType.SelectedIndex == 0)
            {
                this.label1.Text = CInfoStringName.GetInfoString(@"Info_OPEN_COM_DEVICE");
                this.SetDFUPortDisp(false);
                this.SetComPortDisp(true);
            }
            else if (comboBox_PortType.SelectedIndex == 1)
            {
                this.label1.Text = CInfoStringName.GetInfoString(@"Info_OPEN_DFU_DEVICE");
                this.SetDFUPortDisp(true);
                this.SetComPortDisp(false);
            }

            // Also reached from the port type handler and from timer1 when the device list is
            // empty.
            InitInterface();
        }

        /// <summary>
        /// Rebuilds the connection choices for the selected type. For DFU it lists the devices and
        /// their rows, and when upgrading is allowed it may start an automatic upgrade at once.
        /// </summary>
        private void InitInterface()
        {
            // Serial mode only fills controls; no port is opened until Connect runs.
            if (comboBox_PortType.SelectedIndex == 0)
            {
                CComManager.SetInterfaceType((int)CComManager.Interface_Type.COM);
                InitComPort(false);
                InitParity();
                InitBaudRate();
                InitDataBits();
                InitTimeOut();
                InitBootSwitch();
                InitBootOption();
            }
            else if (comboBox_PortType.SelectedIndex == 1)//USb模式
            {
                // The old list is cleared before listing devices, so a failed listing below leaves
                // m_lsCCom empty.
                if (m_lsCCom != null)
                {
                    m_lsCCom.Clear();
                }
                // getCom below then returns DFU handles instead of serial ports.
                CComManager.SetInterfaceType((int)CComManager.Interface_Type.AT);

                // The starting value is overwritten by the out parameter of ATBL_GetATDeviceList.
                byte ATDeviceNumber = 99;
                UInt16[] VIDList = new UInt16[ATBLLIB.MAX_INTERFACE_NUMS];
                UInt16[] PIDList = new UInt16[ATBLLIB.MAX_INTERFACE_NUMS];
                char[] tempSerialArr = new char[255 * 255];

                for (int i = 0; i < 255 * 255; i++)
                {
                    tempSerialArr[i] = '\0';
                }

                // deviceInfo holds 255 slots of 255 chars each; device i's name starts at i * 255
                // and ends at its first NUL.
                DeviceNameInfo deviceNames = new DeviceNameInfo();
                deviceNames.deviceInfo = new char[255 * 255];
                string[] serialString = new string[ATBLLIB.MAX_INTERFACE_NUMS];
                // A nonzero result returns at once and also skips the automatic upgrade block at
                // the end.
                uint result = ATBLLIB.ATBL_GetATDeviceList(out ATDeviceNumber, VIDList, PIDList, out deviceNames);

                if (result != 0)
                {
                    return;
                }

                // Copies each device's characters until a NUL or 255 chars. Device 1, for example,
                // is read from deviceInfo[255] onward. A name that starts with NUL leaves its
                // serialString entry null.
                for (int itemIndex = 0; itemIndex < ATDeviceNumber; itemIndex++)
                {
                    for (int j = 0; j < 255; j++)
                    {
                        if (deviceNames.deviceInfo[itemIndex * 255 + j] == 0)
                        {
                            break;
                        }

                        serialString[itemIndex] += deviceNames.deviceInfo[itemIndex * 255 + j].ToString();
                    }

                }

                // Rows are rebuilt in device order, and AddItems may restore the checked row from
                // the config.
                AddItems(ATDeviceNumber, VIDList, PIDList, serialString);

                // One CCom per listed device, in row order. Connect picks the entry whose index
                // equals the checked row.
                m_lsCCom = CComManager.getCom(ATDeviceNumber);
            }

            //在自动升级模式下，如果打开软件后设置了该选项为true，则执行自动升级
            if (SysPara.AllowToUpgrade)
            {
                // Enabled here on each pass; the Load handler disables both again right after the
                // constructor's call.
                ckAutoUpdate.Enabled = true;
                btnUpdate.Enabled = true;
                // Automatic upgrade needs automatic mode, no upgrade in progress, at least one
                // device row and at least one file row.
                if (UpdateMode == FormMain.UpdateMode.automatic && updateFlag == false && listView_DFUDevice.Items.Count > 0 && listView_MultiFileList.Items.Count > 0)
                {
                    AntoUpdateProgram();
                }
            }
        }

        /// <summary>
        /// Rebuilds the device rows and checks one of them. The columns are a 1-based number, VID
        /// and PID as four hex digits (1155 becomes "0483") and fixed text. To restore the checked
        /// row it tries an exact match on the saved VID, PID, text and row index, then a match
        /// without the index, then the first row.
        /// </summary>
        public void AddItems(byte num, UInt16[] vidlist, UInt16[] pidlist, string[] serialname)
        {
            // Clearing first means row i always stands for device i of the latest listing.
            listView_DFUDevice.Items.Clear();
            for (int i = 0; i < num; i++)
            {
                ListViewItem li = new ListViewItem();
                li.UseItemStyleForSubItems = false;
                li.SubItems.Add(vidlist[i].ToString("X4"));
                li.SubItems.Add(pidlist[i].ToString("X4"));
                li.SubItems.Add(@"SM32");
                // SubItems[0] is the item's own text; it is set after the other columns are added
                // and becomes a 1-based number.
                li.SubItems[0].Text = (i + 1).ToString();
                listView_DFUDevice.Items.Add(li);
            }

            //获得上次运行软件最后勾选的设备状态并设置
            for (int i = 0; i < listView_DFUDevice.Items.Count; i++)
            {
                // Checking a row raises listView_DFUDevice_ItemChecked, which saves that row to
                // CConfig and unchecks the others.
                if ((listView_DFUDevice.Items[i].SubItems[1].Text == CConfig.GetDFUVid()) &&
                    (listView_DFUDevice.Items[i].SubItems[2].Text == CConfig.GetDFUPid()) &&
                    (listView_DFUDevice.Items[i].SubItems[3].Text == CConfig.GetDFUSN()) &&
                    i.ToString() == CConfig.GetDFUCheckItem())
                {
                    listView_DFUDevice.Items[i].Checked = true;
                    break;
                }
            }

            //如果找不到对应项目就手动设置一个匹配的
            if (listView_DFUDevice.Items.Count > 0 && listView_DFUDevice.CheckedItems.Count == 0)
            {
                // Second pass, used when the device order has changed: any row with the saved VID,
                // PID and text qualifies.
                for (int i = 0; i < listView_DFUDevice.Items.Count; i++)
                {
                    if ((listView_DFUDevice.Items[i].SubItems[1].Text == CConfig.GetDFUVid()) &&
                        (listView_DFUDevice.Items[i].SubItems[2].Text == CConfig.GetDFUPid()) &&
                        (listView_DFUDevice.Items[i].SubItems[3].Text == CConfig.GetDFUSN()))
                    {
                        listView_DFUDevice.Items[i].Checked = true;
                        break;
                    }
                }
            }

            //如果还是找不到对应项目就选择第一个
            if (listView_DFUDevice.Items.Count > 0 && listView_DFUDevice.CheckedItems.Count == 0)
            {
                // Last resort: with devices present, one row is always left checked.
                listView_DFUDevice.Items[0].Checked = true;
            }
        }

        /// <summary>
        /// Stores the current connection choices. Each setter gets false, and the single
        /// CConfig.Save call at the end follows them.
        /// </summary>
        private void SaveConfigs()
        {
            // The display text is stored, which is what Init compares against when it restores the
            // type.
            CConfig.SetPortType(comboBox_PortType.Text, false);

            if (comboBox_PortType.SelectedIndex == 0)
            {
                CConfig.SetPortName(comboBoxPortName.Text, false);
                CConfig.SetParity(comboBoxParity.SelectedIndex, false);
                // int.Parse throws on an empty combo box text, so each of these lists needs a
                // selection before this runs.
                CConfig.SetBaudRate(int.Parse(comboBoxBaudRate.Text), false);
                CConfig.SetDataBits(int.Parse(comboBoxDataBits.Text), false);
                CConfig.SetTimeOut(int.Parse(comboBoxTimeout.Text), false);
                CConfig.SetBootSwitch(comboBoxBootSwitch.SelectedIndex, false);
                CConfig.SetBootOption(comboBoxBootOption.SelectedIndex, false);
            }
            else if (comboBox_PortType.SelectedIndex == 1)
            {
                // Only the first checked row is saved, together with its index, which AddItems
                // uses for its exact match.
                for (int i = 0; i < listView_DFUDevice.Items.Count; i++)
                {
                    if (listView_DFUDevice.Items[i].Checked)
                    {
                        CConfig.SetDFUVid(listView_DFUDevice.Items[i].SubItems[1].Text, false);
                        CConfig.SetDFUPid(listView_DFUDevice.Items[i].SubItems[2].Text, false);
                        CConfig.SetDFUSN(listView_DFUDevice.Items[i].SubItems[3].Text, false);
                        CConfig.SetDFUCheckItem(i.ToString(), false);
                        break;
                    }
                }
            }
            CConfig.Save();
        }

        /// <summary>
        /// Opens the chosen port or device and then calls Connect(object) synchronously on the same
        /// thread. It returns true whenever that call is reached, even if the bootloader handshake
        /// inside it failed; callers check m_obBootLoader to learn whether the device is usable.
        /// </summary>
        private bool Connect()
        {
            // Disables Next before the work so a repeated Enter key press cannot start a second
            // connect.
            EnableNextButton(false, false);
            //回车键按下会导致键盘输入模拟“确认”操作，点击后禁止操作
            ShowInfo(@"Info_Wait", false);

            // Saves the choices first, so they persist even when the connect fails.
            SaveConfigs();

            if (comboBox_PortType.SelectedIndex == 0)
            {
                int result = 0;

                // -1 means there was no port to select.
                if (comboBoxPortName.SelectedIndex == -1)
                {
                    ShowInfo(@"Info_Com_CantOpen", false);
                    return false;
                }

                // The combo box index doubles as the m_lsCCom index because InitComPort adds both
                // in the same order.
                m_obCCom = m_lsCCom.ElementAt(comboBoxPortName.SelectedIndex);
                result = m_obCCom.SetSettings(int.Parse(comboBoxBaudRate.Text),
                                                   int.Parse(comboBoxDataBits.Text), comboBoxParity.SelectedIndex);
                if (result != (int)CResult.Result.RESULT_OK)
                {
                    ShowInfo(CResult.GetInfoStringName(result), false);
                    return false;
                }

                // Settings are applied before Open, and the timeout after Open.
                result = m_obCCom.Open();
                if (result != (int)CResult.Result.RESULT_OK)
                {
                    ShowInfo(CResult.GetInfoStringName(result), false);
                    return false;
                }

                // The combo value is in seconds; for example, 5 becomes 5000 ms.
                result = m_obCCom.SetTimeOut(int.Parse(comboBoxTimeout.Text) * 1000);
                if (result != (int)CResult.Result.RESULT_OK)
                {
                    ShowInfo(CResult.GetInfoStringName(result), false);
                    return false;
                }

                // The boot switch index is cast straight to CCom.BootSwitch, so the designer items
                // must keep the enum's order.
                m_obCCom.SetBootSwitch((CCom.BootSwitch)comboBoxBootSwitch.SelectedIndex);
                m_obCCom.SetBootOption(comboBoxBootOption.SelectedIndex);
            }
            else if (comboBox_PortType.SelectedIndex == 1)
            {
                int result = 0;
                int checkedIndex = 0;

                // With no row checked, checkedIndex ends at Items.Count. The count check below then
                // rejects it whenever m_lsCCom has no more entries than the list.
                for (checkedIndex = 0; checkedIndex < listView_DFUDevice.Items.Count; checkedIndex++)
                {
                    if (listView_DFUDevice.Items[checkedIndex].Checked == true)
                    {
                        break;
                    }
                }

                if (m_lsCCom == null)
                {
                    ShowInfo(@"Info_NO_DFU_DEVICE", false);
                    return false;
                }

                if (m_lsCCom.Count <= checkedIndex)
                {
                    ShowInfo(@"Info_NO_DFU_DEVICE", false);
                    return false;
                }

                // The checked row's index selects the device handle, which relies on rows and
                // m_lsCCom sharing one order.
                m_obCCom = m_lsCCom.ElementAt(checkedIndex);

                // Closed first so that Open starts from a fresh handle even after an earlier
                // connection.
                m_obCCom.Close();

                result = m_obCCom.Open();

                if (result != (int)CResult.Result.RESULT_OK)
                {
                    ShowInfo(CResult.GetInfoStringName(result), false);
                    return false;
                }
            }
            // Called directly and not on a worker thread, so the WaitOne inside it blocks the UI
            // thread while another holder has the event.
            Connect(new CConnectionParameter(m_obCCom, m_autoEvent));
            return true;
        }

        /// <summary>
        /// Packs the port and the shared event into one object, as required by the object-typed
        /// Connect overload.
        /// </summary>
        public class CConnectionParameter
        {
            public CCom m_obCCom = null;
            public System.Threading.AutoResetEvent m_autoEvent = null;
            System.IO.Ports.SerialPort m_SerialPort = new System.IO.Ports.SerialPort();

            /// <summary>
            /// Stores references only; nothing is opened here.
            /// </summary>
            public CConnectionParameter(CCom obCCom, System.Threading.AutoResetEvent autoEvent)
            {
                m_obCCom = obCCom;
                m_autoEvent = autoEvent;

            }
        }

        /// <summary>
        /// Performs the bootloader handshake on an already opened port. Serial mode retries with a
        /// short timeout, while DFU mode makes one attempt. It then registers the port with the
        /// main form and, if no bootloader is held yet, reads protection and device data through
        /// InitFlashStatus.
        /// </summary>
        private void Connect(object obj)
        {
            CConnectionParameter obConnectionParameter = obj as CConnectionParameter;
            CCom obCcom = obConnectionParameter.m_obCCom;
            // Blocks until no other connect or language switch holds the shared event.
            obConnectionParameter.m_autoEvent.WaitOne();

            int result = 0;
            // Ports without a bootloader object skip the handshake but are still registered with
            // the main form below.
            CBootLoader BootLoader = obCcom.m_ObBootLoader;
            if (BootLoader != null)
            {
                // The port type is read from the combo box at this point and not taken from the
                // parameter.
                if (this.comboBox_PortType.SelectedIndex == 0)
                {
                    int lastTimeOut = int.Parse(comboBoxTimeout.Text) * 1000;
                    // Each attempt waits at most 500 ms, so a device that is not yet in boot mode
                    // gets several short tries and not one long one.
                    result = m_obCCom.SetTimeOut(500);
                    if (result != (int)CResult.Result.RESULT_OK)
                    {
                        ShowInfo(CResult.GetInfoStringName(result), false);
                        EnableNextButton(true, false);
                        obConnectionParameter.m_autoEvent.Set();
                        return;
                    }
                    int i = 0;
                    // Keeps the total wait near the configured timeout: 5 seconds gives 5000 / 500
                    // = 10 attempts.
                    int attempts = lastTimeOut / 500;
                    for (i = 0; i < attempts; i++)
                    {
                        result = BootLoader.Connect();

                        if (result == (int)CResult.Result.RESULT_OK)
                        {
                            break;
                        }
                    }

                    if (result != (int)CResult.Result.RESULT_OK)
                    {
                        ShowInfo(CResult.GetInfoStringName(result), false);
                        EnableNextButton(true, false);
                        obConnectionParameter.m_autoEvent.Set();
                        return;
                    }

                    // Puts the configured timeout back for the transfers that follow the
                    // handshake.
                    result = m_obCCom.SetTimeOut(int.Parse(comboBoxTimeout.Text) * 1000);

                    if (result != (int)CResult.Result.RESULT_OK)
                    {
                        ShowInfo(CResult.GetInfoStringName(result), false);
                        EnableNextButton(true, false);
                        obConnectionParameter.m_autoEvent.Set();
                        return;
                    }
                }
                else if (this.comboBox_PortType.SelectedIndex == 1)
                {
                    // DFU devices get a single handshake attempt with whatever timeout the handle
                    // already has.
                    result = BootLoader.Connect();
                    if (result != (int)CResult.Result.RESULT_OK)
                    {
                        ShowInfo(CResult.GetInfoStringName(result), false);
                        EnableNextButton(true, false);
                        obConnectionParameter.m_autoEvent.Set();
                        return;
                    }
                }
                else
                {
                    return;
                }
            }

            // The main form learns about the port even when no bootloader handshake was needed.
            if (m_obMainForm != null)
            {
                m_obMainForm.SetSelectedCom(m_obCCom);
            }

            // Only the first successful connect reads the flash status; later connects reuse the
            // held bootloader until Stop or timer1 drops it.
            if (m_obBootLoader == null)
            {
                InitFlashStatus();
            }
            // Releases the shared event on the success path.
            obConnectionParameter.m_autoEvent.Set();
        }

        /// <summary>
        /// Keeps the port's bootloader in m_obBootLoader only if its protection status can be read.
        /// Otherwise the field stays null, so buttonNext does not advance and the upgrade paths see
        /// no device.
        /// </summary>
        private void InitFlashStatus()
        {
            CBootLoader BootLoader = null;

            if (m_obCCom != null)
            {
                BootLoader = m_obCCom.m_ObBootLoader;
            }

            bool bProtectEnable;
            // InitDevice runs only after a successful protection read, and its result is read
            // later through BootLoader.m_ObDevice.
            if (InitProtection(BootLoader, out bProtectEnable))
            {
                InitDevice(BootLoader);
                m_obBootLoader = BootLoader;
            }
        }

        /// <summary>
        /// Returns true only when a bootloader exists and its status read returns RESULT_OK. The
        /// out value stays false on every failure path.
        /// </summary>
        private bool InitProtection(CBootLoader obBootLoader, out bool bProtectEnable)
        {
            bProtectEnable = false;
            if (obBootLoader != null)
            {
                if (obBootLoader.GetReadOutProtectiosStatus(out bProtectEnable) == (int)CResult.Result.RESULT_OK)
                {
                    return true;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Asks the bootloader to build its device description and returns it; a null bootloader
        /// gives null.
        /// </summary>
        private CDevice InitDevice(CBootLoader obBootLoader)
        {
            if (obBootLoader != null)
            {
                obBootLoader.InitDevice();
                return obBootLoader.m_ObDevice;
            }

            return null;
        }

        /// <summary>
        /// Closes the port and clears the main form's selection; m_obBootLoader is kept, so a later
        /// Connect skips InitFlashStatus.
        /// </summary>
        private void DisConnect()
        {
            if (m_obCCom != null)
            {
                m_obCCom.Close();
                if (m_obMainForm != null)
                {
                    m_obMainForm.SetSelectedCom(null);
                }
            }
        }

        /// <summary>
        /// Changes the main form's child page. With bCrossThread it spins until the window handle
        /// exists and then posts the change with BeginInvoke, so the call returns before the switch
        /// happens.
        /// </summary>
        private void SwitchForm(FormMain.ChildFormType type, bool bCrossThread)
        {
            if (bCrossThread)
            {
                Action<FormMain.ChildFormType> SwitchFormAction = delegate(FormMain.ChildFormType Type)
                {
                    if (m_obMainForm != null)
                    {
                        m_obMainForm.SetChildForm(Type);
                    }
                };

                while (!(this.IsHandleCreated)) ;

                // BeginInvoke runs the delegate on the thread that owns the form's handle.
                this.BeginInvoke(SwitchFormAction, type);
            }
            else
            {
                if (m_obMainForm != null)
                {
                    m_obMainForm.SetChildForm(type);
                }
            }
        }

        /// <summary>
        /// Same marshalling pattern as SwitchForm, applied to the Next button's Enabled state.
        /// </summary>
        private void EnableNextButton(bool bEnable, bool bCrossThread)
        {
            if (bCrossThread)
            {
                Action<bool> EnableNextButtonAction = delegate(bool bEn)
                {
                    buttonNext.Enabled = bEn;
                };

                while (!(this.IsHandleCreated)) ;

                this.BeginInvoke(EnableNextButtonAction, bEnable);
            }
            else
            {
                buttonNext.Enabled = bEnable;
            }
        }

        /// <summary>
        /// Posts or directly calls the single-argument ShowInfo, which looks up strName as a
        /// resource key.
        /// </summary>
        private void ShowInfo(string strName, bool bCrossThread)
        {
            if (bCrossThread)
            {
                Action<string> ShowInfoAction = delegate(string strInfo)
                {
                    ShowInfo(strInfo);
                };

                while (!(this.IsHandleCreated)) ;

                this.BeginInvoke(ShowInfoAction, strName);
            }
            else
            {
                ShowInfo(strName);
            }
        }

        /// <summary>
        /// Disconnects and connects again each time, so a changed port or device choice takes
        /// effect.
        /// </summary>
        private void buttonNext_Click(object sender, EventArgs e)
        {
            lock (lockThis)
            {
                // Closing first lets Connect reopen the same port without a busy-port error.
                DisConnect();
                if (!Connect())
                {
                    EnableNextButton(true, false);
                }
                // m_obBootLoader is set only by a connect that read the protection status; the
                // wizard then goes on to the flash status page.
                else if (m_obBootLoader != null)
                {
                    SwitchForm(FormMain.ChildFormType.FLASHSTATUS, false);
                }
            }
        }

        /// <summary>
        /// Closing is left to the main form, since this form has no control box or border.
        /// </summary>
        private void buttonClose_Click(object sender, EventArgs e)
        {
            if (m_obMainForm != null)
            {
                m_obMainForm.CloseForm();
            }
        }

        /// <summary>
        /// Maps item 0 to "en-US" and item 1 to "zh-CN". An unchanged language does nothing; a
        /// change waits for the shared event, applies the culture and rebuilds the connection page.
        /// </summary>
        private void comboBoxLanguage_SelectionChangeCommitted(object sender, EventArgs e)
        {
            string strLanguage = @"en-US";

            switch ((sender as ComboBox).SelectedIndex)
            {
                case 0:
                    strLanguage = @"en-US";
                    break;
                case 1:
                    strLanguage = @"zh-CN";
                    break;
            }

            if (m_obMainForm == null)
            {
                return;
            }
            // Selecting the current language again does not rebuild the page.
            if (m_obMainForm.GetLanguage() == strLanguage)
            {
                return;
            }
            // Waits so that the page is not rebuilt while a connect is in progress.
            m_autoEvent.WaitOne();
            m_obMainForm.SetLanguage(strLanguage);
            m_obMainForm.SetChildForm(FormMain.ChildFormType.CONNECTION);
            m_autoEvent.Set();
        }

        /// <summary>
        /// Boot option is editable only when boot switch is not item 0.
        /// </summary>
        private void comboBoxBootSwitch_SelectedIndexChanged(object sender, EventArgs e)
        {
            comboBoxBootOption.Enabled = (comboBoxBootSwitch.SelectedIndex == 0 ? false : true);
        }

        /// <summary>
        /// Runs every 2000 ms from form creation because the designer enables timer1. Any exception
        /// is swallowed so a failing poll cannot stop later ticks.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                lock (lockThis)
                {
                    // In serial mode the port list is rebuilt on each tick, which also closes any
                    // port InitComPort finds open.
                    if (comboBox_PortType.SelectedIndex == 0)
                    {
                        InitComPort(false);
                    }
                    else if (listView_DFUDevice.Items.Count == 0)
                    {
                        // An empty device list triggers a new listing, which can also start an
                        // automatic upgrade.
                        InitInterface();
                    }
                    else if (updateFlag == false)
                    {
                        //没有升级的时候才会去检查连接的状态
                        if (m_obBootLoader == null)
                        {
                            // Without a bootloader, only the device count is checked; a count of
                            // zero empties the list so the next tick lists devices again.
                            CheckDFUDeviceConnect();
                        }
                        else
                        {
                            // MyGetFlashSize serves as a probe. If it fails, the bootloader is
                            // dropped and the rows cleared, so the next tick lists devices again
                            // and the next action reconnects.
                            if (!m_obBootLoader.MyGetFlashSize())
                            {
                                if (listView_DFUDevice.Items.Count > 0)
                                {
                                    m_obBootLoader = null;
                                    listView_DFUDevice.Items.Clear();
                                }
                            }
                        }
                    }
                }
            }
            catch { }
        }

        private void CreateDFUDevCheckThread()
        {
        }

        /// <summary>
        /// Checks for devices once per second for as long as DFUDevCheckThread reports itself
        /// alive, swallowing any exception from a check.
        /// </summary>
        private void DFUDevCheck()
        {
            while (DFUDevCheckThread.IsAlive)
            {
                try
                {
                    CheckDFUDeviceConnect();
                }
                catch { }
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Lists devices only to see whether any remain. The rows are cleared only when the call
        /// succeeds and reports zero devices; a changed but nonzero set leaves them untouched.
        /// </summary>
        private void CheckDFUDeviceConnect()
        {
            try
            {
                byte deviceCount = 0;
                UInt16[] vidList = new UInt16[ATBLLIB.MAX_INTERFACE_NUMS];
                UInt16[] pidList = new UInt16[ATBLLIB.MAX_INTERFACE_NUMS];
                DeviceNameInfo deviceNames;
                deviceNames = new DeviceNameInfo();
                uint result = ATBLLIB.ATBL_GetATDeviceList(out deviceCount, vidList, pidList, out deviceNames);
                // A failed listing is treated as no news and leaves the rows as they are.
                if (result == 0)
                {
                    if (deviceCount == 0)
                    {
                        if (listView_DFUDevice.Items.Count > 0)
                        {
                            listView_DFUDevice.Items.Clear();
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Empties the device list on the list's own thread. From another thread it waits for the
        /// handle, gives up if the list is being or has been disposed, and then re-enters itself
        /// through a synchronous Invoke.
        /// </summary>
        private void ClearDeviceList()
        {
            if (this.listView_DFUDevice.InvokeRequired)
            {
                // Spins until the handle exists; a disposed list ends the wait without clearing.
                while (this.listView_DFUDevice.IsHandleCreated == false)
                {
                    if (this.listView_DFUDevice.Disposing || this.listView_DFUDevice.IsDisposed)
                        return;
                }
                delClearDeviceList inAction = new delClearDeviceList(ClearDeviceList);
                // Invoke blocks the caller until the UI thread has run the clear.
                this.listView_DFUDevice.Invoke(inAction);
            }
            else
            {
                if (listView_DFUDevice.Items.Count > 0)
                {
                    listView_DFUDevice.Items.Clear();
                }
            }
        }

        /// <summary>
        /// Saves at once so the port choice survives even if no connect follows.
        /// </summary>
        private void  comboBoxPortName_SelectionChangeCommitted(object sender, EventArgs e)
        {
            SaveConfigs();
        }

        /// <summary>
        /// Shows or hides the serial settings; label1, the port type list and its label stay
        /// visible in both modes.
        /// </summary>
        private void SetComPortDisp(bool visible)
        {
            this.label2.Visible = visible;
            this.label3.Visible = visible;
            this.label4.Visible = visible;
            this.label5.Visible = visible;
            this.label6.Visible = visible;
            this.label7.Visible = visible;
            this.label9.Visible = visible;

            this.comboBoxPortName.Visible = visible;
            this.comboBoxParity.Visible = visible;
            this.comboBoxBaudRate.Visible = visible;
            this.comboBoxBootSwitch.Visible = visible;
            this.comboBoxDataBits.Visible = visible;
            this.comboBoxTimeout.Visible = visible;
            this.comboBoxBootOption.Visible = visible;
        }

        /// <summary>
        /// Only the device list is toggled for DFU mode.
        /// </summary>
        private void SetDFUPortDisp(bool visible)
        {
            this.listView_DFUDevice.Visible = visible;
        }

        /// <summary>
        /// Makes the checkboxes behave as a single choice. Checking row 2, for example, saves row
        /// 2's VID, PID, text and index and unchecks every other row. Each uncheck raises this
        /// handler again with Checked false, which does nothing.
        /// </summary>
        private void listView_DFUDevice_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (e.Item.Checked == true)
            {
                for (int i = 0; i < this.listView_DFUDevice.Items.Count; i++)
                {
                    if (i == e.Item.Index)
                    {
                        CConfig.SetDFUVid(this.listView_DFUDevice.Items[i].SubItems[1].Text, false);
                        CConfig.SetDFUPid(this.listView_DFUDevice.Items[i].SubItems[2].Text, false);
                        CConfig.SetDFUSN(this.listView_DFUDevice.Items[i].SubItems[3].Text, false);
                        CConfig.SetDFUCheckItem(i.ToString(), false);
                        CConfig.Save();
                    }
                    else
                    {
                        // Unchecking another row here raises ItemChecked again, but with Checked
                        // false that call returns without work.
                        this.listView_DFUDevice.Items[i].Checked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Switches panels and lists ports or devices again; the new type is saved only on the next
        /// SaveConfigs call.
        /// </summary>
        private void comboBox_PortType_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (comboBox_PortType.SelectedIndex == 0)
            {
                this.SetComPortDisp(true);
                this.SetDFUPortDisp(false);
                this.label1.Text = CInfoStringName.GetInfoString(@"Info_OPEN_COM_DEVICE");
            }
            else if (comboBox_PortType.SelectedIndex == 1)
            {
                this.SetComPortDisp(false);
                this.SetDFUPortDisp(true);
                this.label1.Text = CInfoStringName.GetInfoString(@"Info_OPEN_DFU_DEVICE");
            }

            // Rebuilds the lists for the new type; in DFU mode this can start an automatic
            // upgrade.
            this.InitInterface();
        }

        /// <summary>
        /// Load runs after the constructor, so this turns off what InitInterface may have enabled.
        /// Later InitInterface passes and UpdateControlStateEvent turn the buttons on again.
        /// </summary>
        private void FormConnection_Load(object sender, EventArgs e)
        {
            ckAutoUpdate.Enabled = false;
            btnUpdate.Enabled = false;
        }

        /// <summary>
        /// Does nothing without a connected bootloader; otherwise it reads version data and parses
        /// the series text.
        /// </summary>
        private void Init_DeviceInfo()
        {
            if (m_obBootLoader == null)
            {
                return;
            }
            // Version data is fetched only when a bootloader is held.
            InitDeviceInfo(m_obBootLoader);
            // Throws FormatException when the series text is not a decimal integer.
            int series = int.Parse(m_obBootLoader.m_ObDevice.m_StrSerial);
        }

        /// <summary>
        /// Reads version and vendor text from the bootloader; all results stay in local variables.
        /// </summary>
        private void InitDeviceInfo(CBootLoader obBootLoader)
        {
            if (obBootLoader == null)
            {
                return;
            }
            CDevice obDevice = obBootLoader.m_ObDevice;

            string strVersion = string.Empty;
            string strVendorId = string.Empty;
            string strDeviceId = string.Empty;
            string strMappingVersion = string.Empty;
            // When the vendor text comes back as "NA", the BID query is used instead.
            obBootLoader.GetVersion(out strVersion, out strVendorId);
            if (strVendorId == "NA")
            {
                obBootLoader.GetBID(out strVendorId);
            }
        }

        /// <summary>
        /// Reconnects before every add, then allows at most 10 files. A BIN name asks for a hex
        /// start address. The file is opened before the overlap checks, which need its parts and
        /// size. The list is saved, so Init_Operation reloads it for the upgrade.
        /// </summary>
        private void button_AddFile_Click(object sender, EventArgs e)
        {
            // A failed Connect re-enables Next and still falls through to the checks below.
            lock (lockThis)
            {
                DisConnect();
                if (!Connect())
                {
                    EnableNextButton(true, false);
                }
            }
            // Returns at once when the reconnect gave no bootloader.
            Init_DeviceInfo();
            // Checked before the dialog opens; exactly 10 files stops further adds.
            if (listFileInfo.Count == 10)
            {
                MessageBox.Show(CInfoStringName.GetInfoString(@"MultiFile_Max_Number_Info"),
                  CInfoStringName.GetInfoString(@"Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, (MessageBoxOptions)0);
                return;
            }
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.InitialDirectory = CConfig.GetDownloadPath();
            // FilterIndex is 1-based: 1 all files, 2 BIN, 3 HEX, 4 S-record.
            openFileDialog.Filter = "All FIles(*.*)|*.*|Bin Files(*.bin)|*.bin|Hex Files(*.hex)|*.hex|S Files(*.srec,*.s19)|*.srec;*.s19";
            openFileDialog.RestoreDirectory = true;
            openFileDialog.FilterIndex = m_DownloadFilterIndex;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                m_DownloadFilterIndex = openFileDialog.FilterIndex;
                string FilePath = openFileDialog.FileName;
                // Keeps the text after the last separator: "C:\fw\app.bin" gives "\app.bin" and
                // then "app.bin".
                string strFileName = FilePath.Substring(FilePath.LastIndexOf(System.IO.Path.DirectorySeparatorChar)).Substring(1);
                string upperFileName = strFileName.ToUpper();
                SFileInfo newFileInfo = new SFileInfo();
                newFileInfo.FilePath = FilePath;
                newFileInfo.FileName = strFileName;
                uint StartAddress = 0;

                //判断该文件类型是否为bin类型
                if (upperFileName.Substring(upperFileName.Length - 3, 3) == @"BIN")
                {
                    // The address form gets the bootloader, which may be null if the reconnect
                    // failed.
                    BinFileAddressForm GetAddrForm = new BinFileAddressForm(m_obBootLoader);
                    if (GetAddrForm.ShowDialog() == DialogResult.OK)
                    {
                        // The typed text is read as hex: "08004000" gives 0x08004000, which sets
                        // the file's start for the overlap checks.
                        StartAddress = ShareParameter.StringToUInt32(GetAddrForm.GetAddr(), 16);
                        newFileInfo.StartAddress = StartAddress;
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    // For non-BIN files a new CProgramFile that has opened no file is asked for
                    // its start. That value is stored in m_listStartAddress, while
                    // newFileInfo.StartAddress is not set here.
                    StartAddress = 0;
                    CProgramFile obCProgramFile = new CProgramFile();
                    obCProgramFile.GetStartAddress(out StartAddress);
                }

                // Opening fills size and part data, which the overlap checks and the UI range
                // column need.
                if (OpenDownloadFile(ref newFileInfo))
                {
                    // Only a file that passes both overlap checks is appended to all three lists
                    // at the same index.
                    if (MultiFileDownloadAddrCheck(newFileInfo))
                    {
                        listFileInfo.Add(newFileInfo);
                        AddFileInfoToUIList(listFileInfo);
                        m_listStartAddress.Add(StartAddress);
                        m_listFilePath.Add(FilePath);
                        // Saves right away, because an upgrade reloads the list from the config
                        // and not from memory.
                        SaveConfigs_Operation();
                    }
                }
            }

        }

        /// <summary>
        /// Opens a file into tempFileinfo and shows an error box for result codes 1, 2 and 3; any
        /// other code counts as success.
        /// </summary>
        static public bool OpenDownloadFile(ref SFileInfo tempFileinfo, bool ThreadDisplay = false)
        {

            MessageBoxOptions options = (MessageBoxOptions)0;
            // ThreadDisplay switches the boxes to MessageBoxOptions.ServiceNotification.
            if (ThreadDisplay == true)
            {
                options = MessageBoxOptions.ServiceNotification;
            }
            // ref lets FileOperation.OpenFile fill the caller's size and part data.
            int openRes = FileOperation.OpenFile(ref tempFileinfo);

            if (openRes == 1)
            {
                MessageBox.Show(CInfoStringName.GetInfoString(@"Info_Files_Empty"),
                    CInfoStringName.GetInfoString(@"Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, options);
                return false;
            }
            else if (openRes == 2)
            {
                MessageBox.Show(tempFileinfo.FilePath + " " + CInfoStringName.GetInfoString(@"File_Empty_Error_Info"),
                    CInfoStringName.GetInfoString(@"Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, options);
                return false;
            }
            else if (openRes == 3)
            {
                MessageBox.Show(tempFileinfo.FilePath + " " + CInfoStringName.GetInfoString(@"Info_Files_BADFORMAT"),
                    CInfoStringName.GetInfoString(@"Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, options);
                return false;
            }

            // Reached for result 0 and for any code other than 1 to 3.
            return true;
        }

        /// <summary>
        /// Runs two checks against the current list: ShareParameter's address clash check, then the
        /// sector overlap check. Any failure or exception returns false, so the file is not added.
        /// </summary>
        private bool MultiFileDownloadAddrCheck(SFileInfo newFileInfo)
        {
            try
            {
                string wrongFileName = string.Empty;
                //检查下载文件的地址是否重叠
                if (!ShareParameter.MultiFileDownloadAddrClashCheck(newFileInfo, listFileInfo, out wrongFileName))
                {
                    MessageBox.Show(CInfoStringName.GetInfoString(@"MultiFile_Address_Same_Info") + wrongFileName + " / " + newFileInfo.FileName,
                       CInfoStringName.GetInfoString(@"Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, (MessageBoxOptions)0);

                    return false;
                }

                // 0 means a shared sector, and the name of the first clashing file is shown; 1
                // means no overlap.
                int res = MultiFileDownloadAddrPageClashCheck(newFileInfo, listFileInfo, out wrongFileName);
                if (res == 0)
                {
                    MessageBox.Show(CInfoStringName.GetInfoString(@"MultiFile_AddressPage_Same_Info") + wrongFileName + " / " + newFileInfo.FileName,
                       CInfoStringName.GetInfoString(@"Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, (MessageBoxOptions)0);
                    return false;
                }
                else if (res == -1)
                {
                    // -1 means a file's sectors could not be worked out; any message was already
                    // shown by GetNecessarySectorIndex.
                    return false;
                }

                return true;
            }
            catch
            {
                // Any exception, such as a null bootloader during sector lookup, rejects the file.
                return false;
            }
        }

        /// <summary>
        /// Compares the new file's sectors with those of every listed file except the one at
        /// currentIndex. It returns 1 when none are shared, 0 with the first clashing file's name,
        /// and -1 when any sector list cannot be built. For example, new sectors {8, 9} against a
        /// listed file with {9} give 0.
        /// </summary>
        public int MultiFileDownloadAddrPageClashCheck(SFileInfo newFileInfo, List<SFileInfo> listFileInfo, out string fileName, int currentIndex = -1)
        {
            fileName = string.Empty;

            //获取当前（待添加）下载文件起始地址和下载文件大小对应的扇区，如果地址在FLASH地址范围之外则返回-1
            int[] newFilePagesIndex = GetNecessarySectorIndex(newFileInfo.FilePath, newFileInfo.StartAddress);
            // A null array from GetNecessarySectorIndex means an open failure or a missing device.
            if (newFilePagesIndex == null)
            {
                return -1;
            }

            //通过遍历看是否存在扇区重复
            for (int i = 0; i < listFileInfo.Count; i++)
            {
                // currentIndex lets a caller skip the entry it is replacing; the default -1 skips
                // nothing.
                if (i != currentIndex)
                {
                    //获取每个文件对应的扇区. 每个文件所涉及的扇区范围
                    int[] tempPageIndex = GetNecessarySectorIndex(listFileInfo[i].FilePath, listFileInfo[i].StartAddress);
                    if (tempPageIndex == null)
                    {
                        return -1;
                    }

                    //获得文件0对应的扇区和当前下载文件扇区，两两比较，若出现相同扇区则表示扇区地址出现重叠
                    for (int j = 0; j < tempPageIndex.Length; j++)
                    {
                        for (int k = 0; k < newFilePagesIndex.Length; k++)
                        {
                            // The first shared sector ends the search, so only one clashing file
                            // is reported.
                            if (tempPageIndex[j] == newFilePagesIndex[k])
                            {
                                //获取文件名信息
                                string filePath = listFileInfo[i].FilePath;
                                // Takes the text after the last separator, as the add handlers do.
                                string strName = filePath.Substring(filePath.LastIndexOf(System.IO.Path.DirectorySeparatorChar));
                                fileName = strName.Substring(1);
                                return 0;
                            }
                        }
                    }
                }
            }

            // Reached only after every other file was compared.
            return 1; //检测成功，不存在扇区重叠

        }

        /// <summary>
        /// Opens the file against the connected device and returns the distinct sector numbers of
        /// its element start addresses, shifted from the file's own start to uiStartAddress. It
        /// returns null when opening or reading the start fails, or when no device mapping is
        /// present.
        /// </summary>
        private int[] GetNecessarySectorIndex(string strFilePath, uint uiStartAddress)
        {
            //存储下载文件的起始扇区和结束扇区
            List<int> tempSectorList = new List<int>();
            int[] pageArrayByInt = null;
            CProgramFile transferFile = new CProgramFile();
            int result = transferFile.Open(strFilePath, m_obBootLoader.m_ObDevice);

            if (result != (int)CResult.Result.RESULT_OK)
            {
                MessageBox.Show(CInfoStringName.GetInfoString(CResult.GetInfoStringName(result)), CInfoStringName.GetInfoString(@"Messagebox_Warning_Info"),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return pageArrayByInt;
            }

            // The file's own start, used to shift every element.
            uint offAddress = 0;
            result = transferFile.GetStartAddress(out offAddress);

            if (result != (int)CResult.Result.RESULT_OK)
            {
                return pageArrayByInt;
            }

            // Unsigned subtraction wraps when uiStartAddress is below the file's start, and adding
            // it back wraps again. The result still equals uiStartAddress + (element - file
            // start); for a file start of 0x08000000 and a request of 0x08004000, each element
            // moves up by 0x4000.
            uint operateOffAddress = uiStartAddress - offAddress;
            int iElementCount = transferFile.GetElementCount();
            // The mapping is required because the sector rule depends on the device's flash size.
            if ((m_obBootLoader == null) || (m_obBootLoader.m_ObDevice == null) || (m_obBootLoader.m_ObDevice.m_CMapping == null))
            {
                return null;
            }

            // Rewinds the file's element cursor so GetElement returns the first element.
            transferFile.ResetElement();
            for (int i = 0; i < iElementCount; i++)
            {
                CFiles.CImageElement Element = transferFile.GetElement();
                if (Element == null)
                {
                    continue;
                }

                int sectorIndex = 0;
                // Only each element's start address picks a sector; a long element that runs into
                // later sectors adds just its first sector.
                sectorIndex = FlashGetSectorIndex(Element.scElement.dwAddress + operateOffAddress, m_obBootLoader.m_ObDevice.m_IFlashSize);
                tempSectorList.Add(sectorIndex);
            }

            //----------------去掉列表中相同的值--------------------
            List<int> distinctSectors = new List<int>();
            // Keeps the first occurrence of each sector, in file order.
            foreach (int item in tempSectorList)
            {
                if (!distinctSectors.Contains(item))
                {
                    distinctSectors.Add(item);
                }
            }
            //返回该文件对应扇区数
            pageArrayByInt = distinctSectors.ToArray();
            return pageArrayByInt;
        }

        /// <summary>
        /// Maps an address to a sector number. From 0x8000000 up to 0x83F8000 it uses 1 KB sectors
        /// when flashSize is below 256 and 2 KB sectors otherwise. From 0x83F8000 up it uses 4 KB
        /// sectors numbered from 32768. Addresses below 0x8000000 give -1.
        /// </summary>
        private int FlashGetSectorIndex(uint addr, int flashSize)
        {
            const int FLASH_SECTOR_SMALL_SIZE = 1024;
            const int FLASH_SECTOR_LARGE_SIZE = 2048;
            const int FLASH_SMALL_FLASH_SIZE = 256;

            // For example, 0x08004000 gives offset 0x4000: sector 16 with flashSize 128, sector 8
            // with flashSize 512.
            if ((addr < 0x83F8000) && (addr >= 0x8000000))
            {
                int tempaddr = (int)addr - 0x8000000;
                int sectorNum = 0;

                if (flashSize < FLASH_SMALL_FLASH_SIZE)
                {
                    sectorNum = tempaddr / FLASH_SECTOR_SMALL_SIZE;
                }
                else
                {
                    sectorNum = tempaddr / FLASH_SECTOR_LARGE_SIZE;
                }

                return sectorNum;

            }
            else if (addr >= 0x83F8000)
            {
                // Numbering starts at 32768 so these sectors never equal a main-region sector,
                // whose largest value is 0x3F8000 / 1024 = 4064.
                int tempaddr = (int)addr - 0x83F8000;
                return 32768 + (tempaddr / 4096);
            }
            // Every address below 0x8000000 returns -1, so two such files compare as sharing a
            // sector.
            return -1;
        }

        /// <summary>
        /// Rebuilds the file table from the list, in list order, with a 1-based number, name, size
        /// in bytes and address range. HEX and S-record files show each run of back-to-back parts
        /// as one range. BIN files show start to start + size - 1. Other extensions get no range
        /// column.
        /// </summary>
        private void AddFileInfoToUIList(List<SFileInfo> listFileInfo)
        {
            // A full rebuild keeps row i matching listFileInfo[i], which the delete handler relies
            // on.
            listView_MultiFileList.Items.Clear();

            for (int i = 0; i < listFileInfo.Count; i++)
            {
                SFileInfo tempElement = listFileInfo[i];

                ListViewItem li = new ListViewItem();
                li.UseItemStyleForSubItems = false;
                li.SubItems.Add(tempElement.FileName);
                //添加文件大小
                int fileSize = tempElement.FileSize;

                li.SubItems.Add(fileSize.ToString());

                //判断该文件类型是否为bin类型
                string upperFileName = tempElement.FileName.ToUpper();
                // The extension is taken from the last 3 or 4 characters, so a name shorter than
                // four characters throws on the SREC test.
                if (upperFileName.Substring(upperFileName.Length - 3, 3) == @"HEX"
                    || upperFileName.Substring(upperFileName.Length - 3, 3) == @"S19"
                    || upperFileName.Substring(upperFileName.Length - 4, 4) == @"SREC")
                {
                    string AddressForUiShow = string.Empty;
                    uint rangeStart = 0;
                    uint rangeEnd = 0;

                    // Needs at least one part; the parts are expected in address order for the
                    // merge below.
                    rangeStart = tempElement.partInfo[0].PartStartAddress;

                    for (int j = 0; j < tempElement.partInfo.Count; j++)
                    {
                        if ((j + 1) != tempElement.partInfo.Count)
                        {
                            // A gap ends the current range. For example, parts 08000000 size 0x100
                            // and 08000100 merge, while a next part at 08001000 starts a new range
                            // after a comma.
                            if ((tempElement.partInfo[j].PartStartAddress + tempElement.partInfo[j].PartSize) != tempElement.partInfo[j + 1].PartStartAddress)
                            {
                                rangeEnd = tempElement.partInfo[j].PartEndAddress;

                                AddressForUiShow = AddressForUiShow + rangeStart.ToString("X8") + "-" + rangeEnd.ToString("X8") + ",";

                                rangeStart = tempElement.partInfo[j + 1].PartStartAddress;
                            }
                        }
                        else
                        {
                            // The last part always closes the range that is still open.
                            rangeEnd = tempElement.partInfo[j].PartEndAddress;
                            AddressForUiShow = AddressForUiShow + rangeStart.ToString("X8") + "-" + rangeEnd.ToString("X8");
                        }
                    }

                    li.SubItems.Add(AddressForUiShow);
                }
                else if (upperFileName.Substring(upperFileName.Length - 3, 3) == @"BIN")
                {
                    // 0x08004000 with 1024 bytes gives "08004000--080043FF".
                    uint endAddress = tempElement.StartAddress + (uint)(tempElement.FileSize) - 1;
                    li.SubItems.Add(tempElement.StartAddress.ToString("X8") + @"--" + endAddress.ToString("X8"));
                }

                // Numbers the row by how many rows already exist, which gives 1, 2, 3 in order.
                li.SubItems[0].Text = (listView_MultiFileList.Items.Count + 1).ToString();

                listView_MultiFileList.Items.Add(li);
            }
        }
        /// <summary>
        /// Connects if needed, clears the message box, reloads the saved file list and starts the
        /// download. Any exception is swallowed and leaves the buttons and updateFlag as they were.
        /// </summary>
        private void AntoUpdateProgram()
        {
            try
            {
                // A held bootloader is reused without reconnecting.
                if (m_obBootLoader == null)
                {
                    lock (lockThis)
                    {
                        DisConnect();

                        if (!Connect())
                        {
                            EnableNextButton(true, false);
                        }
                    }
                    Init_DeviceInfo();
                }

                // Each run starts with an empty message box so only its own messages show.
                textBoxInfo.Text = "";
                this.Init_Operation();

                this.UpdateProgrammer();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Manual upgrade. It requires a listed device and at least one file, connects if no
        /// bootloader is held, and disables both update controls before starting. An exception
        /// re-enables them and shows a bilingual error.
        /// </summary>
        private void btnUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                // An empty device list means nothing to program; the message follows the selected
                // language index.
                if (listView_DFUDevice.Items.Count == 0)
                {
                    if (this.comboBoxLanguage.SelectedIndex == 1)
                    {
                        MessageBox.Show(@"请连接设备！");
                    }
                    else
                    {
                        MessageBox.Show(@"Please connect the device！");
                    }
                    return;
                }

                if (listView_MultiFileList.Items.Count == 0)
                {
                    if (this.comboBoxLanguage.SelectedIndex == 1)
                    {
                        MessageBox.Show(@"请选择升级文件！");
                    }
                    else
                    {
                        MessageBox.Show(@"Please select the upgrade file！");
                    }
                    return;
                }

                // Reconnects only when no bootloader is held; a failed reconnect shows up later
                // when Init_Operation reads a null bootloader.
                if (m_obBootLoader == null)
                {
                    lock (lockThis)
                    {
                        DisConnect();

                        if (!Connect())
                        {
                            EnableNextButton(true, false);
                        }
                    }
                    Init_DeviceInfo();
                }

                textBoxInfo.Text = "";
                // Both controls stay off until Stop or the catch block changes them.
                ckAutoUpdate.Enabled = false;
                btnUpdate.Enabled = false;
                this.Init_Operation();

                this.UpdateProgrammer();
            }
            catch
            {
                // Clears the busy state and re-enables both update controls so the user can try
                // again.
                updateFlag = false;
                ckAutoUpdate.Enabled = true;
                btnUpdate.Enabled = true;
                if (this.comboBoxLanguage.SelectedIndex == 1)
                {
                    MessageBox.Show(@"操作异常！请检查设备");
                }
                else
                {
                    MessageBox.Show(@"Operation abnormal! Please check the device.");
                }
            }
        }

        /// <summary>
        /// Prepares an upgrade: reads SLIB data from the device and then replaces the in-memory
        /// file list with the saved one.
        /// </summary>
        private void Init_Operation()
        {
            // Throws if no bootloader is held or its series text is not a decimal integer; the
            // calling handlers catch that.
            int series = int.Parse(m_obBootLoader.m_ObDevice.m_StrSerial);
            // Set true on every call, so InitDownLoad always reads the SLIB status here.
            m_HaveSlibFlag = true;
            InitDownLoad();
            OpenMultiFileForLoad();
        }
        #region initDownload
        /// <summary>
        /// Runs both SLIB steps only when m_HaveSlibFlag is set.
        /// </summary>
        private void InitDownLoad()
        {
            if (m_HaveSlibFlag)
            {
                InitSlibPage();
                GetSlibStatus();
            }
        }

        /// <summary>
        /// Counts sectors that start above 0x8000C00, beginning from 4 for 1 KB pages and 2
        /// otherwise. When series is 4, counting stops at the first sector at or above 0x800FC00
        /// (1 KB sectors) or 0x800F800 (other sizes). The three passes below use the same rule.
        /// </summary>
        private void InitSlibPage()
        {
            int pageNum = 0;
            int firstPage = 0;
            // Parsed as decimal, and compared with 4 in the loops below.
            int series = int.Parse(m_obBootLoader.m_ObDevice.m_StrSerial);

            // The count starts from 4 for 1 KB pages and from 2 for others.
            if (m_obBootLoader.m_ObDevice.m_IPageSize == 1024)
            {
                firstPage = 4;
            }
            else
            {
                firstPage = 2;
            }

            //按页统计SLIB使用时需要保护的页面
            pageNum = firstPage;
            // For contiguous 1 KB sectors from 0x8000000 with series 4, sectors from 0x8001000
            // through 0x800F800 count: 0xEC00 / 0x400 = 59, giving 4 + 59 = 63. For 2 KB sectors
            // the count is 0xE800 / 0x800 = 29, giving 31.
            foreach (RenvaTix.Files.MAPPINGSECTOR Sector in m_obBootLoader.m_ObDevice.m_CMapping.m_AMappingSector)
            {
                if (Sector.dwSectorSize == (0x00000400))
                {
                    if (Sector.dwStartAddress > 0x8000C00)
                    {
                        if ((Sector.dwStartAddress >= 0x800FC00) && series == 4)
                        {
                            break;
                        }
                        else
                        {
                            pageNum++;
                        }
                    }
                }
                else
                {
                    if (Sector.dwStartAddress > 0x8000C00)
                    {
                        if ((Sector.dwStartAddress >= 0x800F800) && (series == 4))
                        {
                            break;
                        }
                        else
                        {
                            pageNum++;
                        }
                    }
                }
            }

            //SLIB起始页使用时需要写入的起始页，页大小为2K的时候，本程序定义的Page Size=2，若页大小为1K，本程序定义的Page Size=4
            pageNum = firstPage;
            // Second pass, with the same counting rule and start value as the first.
            foreach (RenvaTix.Files.MAPPINGSECTOR Sector in m_obBootLoader.m_ObDevice.m_CMapping.m_AMappingSector)
            {
                if (Sector.dwSectorSize == (0x00000400))
                {
                    if (Sector.dwStartAddress > 0x8000C00)
                    {
                        if ((Sector.dwStartAddress >= 0x800FC00) && series == 4)
                        {
                            break;
                        }
                        else
                        {
                            pageNum++;
                        }
                    }
                }
                else
                {
                    if (Sector.dwStartAddress > 0x8000C00)
                    {
                        if ((Sector.dwStartAddress >= 0x800F800) && (series == 4))
                        {
                            break;
                        }
                        else
                        {
                            pageNum++;
                        }
                    }
                }
            }

            //SLIBStartData is used to save the index of first enable data page.
            pageNum = firstPage;
            // Third pass, again with the same rule; each pass starts again from firstPage.
            foreach (RenvaTix.Files.MAPPINGSECTOR Sector in m_obBootLoader.m_ObDevice.m_CMapping.m_AMappingSector)
            {
                if (Sector.dwSectorSize == (0x00000400))
                {
                    if (Sector.dwStartAddress > 0x8000C00)
                    {
                        if ((Sector.dwStartAddress >= 0x800FC00) && series == 4)
                        {
                            break;
                        }
                        else
                        {
                            pageNum++;
                        }
                    }
                }
                else
                {
                    if (Sector.dwStartAddress > 0x8000C00)
                    {
                        if ((Sector.dwStartAddress >= 0x800F800) && (series == 4))
                        {
                            break;
                        }
                        else
                        {
                            pageNum++;
                        }
                    }
                }
            }
        }

        //check the SLIB whether is enable.
        private bool GetSlibStatus()
        {
            // Reads the SLIB state from the device and fills the SLIB fields. It returns false
            // when there is no bootloader or the library call fails; in that case the page fields
            // keep -1.
            if (m_obBootLoader == null)
            {
                return false;
            }
            // Raw words from the library; each packs several fields that are unpacked below.
            uint uiSlibStatus = 0;
            uint uiPageInfo = 0;
            uint uiRemainInfo = 0;
            // Reset before the call so that a failed read leaves known values.
            m_SlibStaus = (int)MCUStruct.Slib_Status.SLIB_UNKNOWN;
            m_SlibRemainTimes = 0;
            m_SlibStartPage = -1;
            m_SlibStartDataPage = -1;
            m_SlibEndPage = -1;

            // Uses the bootloader's native handle directly, not a CBootLoader method.
            if (ATBLLIB.ATBL_GetSlibStatus(m_obBootLoader.m_hHandle, out uiSlibStatus, out uiPageInfo, out uiRemainInfo) != (int)CResult.Result.RESULT_OK)
            {
                return false;
            }

            // Bit 3 of the status word is the enable bit: 0x08 gives enabled, 0x00 gives disabled.
            uiSlibStatus = (uiSlibStatus >> 3) & 0x01;
            if (uiSlibStatus == 0)
            {
                m_SlibStaus = (int)MCUStruct.Slib_Status.SLIB_DISABLE;

            }
            else if (uiSlibStatus == 1)
            {
                m_SlibStaus = (int)MCUStruct.Slib_Status.SLIB_ENABLE;

            }
            else
            {
                m_SlibStaus = (int)MCUStruct.Slib_Status.SLIB_UNKNOWN;
            }
            // Bits 16 to 24 hold the remaining count: 0x00050000 gives 5.
            uiRemainInfo = (uiRemainInfo >> 16) & 0x01FF;

            m_SlibRemainTimes = (int)uiRemainInfo;

            // The page word packs start in bits 0-10, data start in bits 11-21 and end in bits
            // 22-31. For example, (40 << 22) | (20 << 11) | 10 gives 10, 20 and 40.
            uint startPage = uiPageInfo & 0x7FF;
            uint startDataPage = (uiPageInfo >> 11) & 0x7FF;
            uint endPage = (uiPageInfo >> 22) & 0x3FF; /* page can't over 1023 */

            m_SlibStartPage = (int)startPage;
            m_SlibStartDataPage = (int)startDataPage;
            m_SlibEndPage = (int)endPage;

            uint firstPage = 0;
            if (m_obBootLoader.m_ObDevice.m_IPageSize == 1024)
            {
                firstPage = 4;
            }
            else
            {
                firstPage = 2;
            }
            startPage -= firstPage;
            startDataPage -= firstPage;
            endPage -= firstPage;

            return true;
        }
        #endregion

        /// <summary>
        /// Rebuilds the three file lists from the saved config. Entries with other extensions,
        /// files that fail to open and files that clash with entries already reloaded are skipped.
        /// An empty saved list keeps the in-memory lists, and an exception stops the rebuild where
        /// it is.
        /// </summary>
        private void OpenMultiFileForLoad()
        {
            try
            {
                List<string> tempFilePath = new List<string>();   //临时存储所有下载文件的绝对路径
                List<string> tempStartAddress = new List<string>();//临时存储所有下载文件的起始地址

                //获得记录在配置文件中的下载文件的绝对路径和起始地址路径
                CConfig.GetMultiFileInfo(ref tempFilePath, ref tempStartAddress);

                // With nothing saved, the lists built in this session are kept.
                if (tempFilePath.Count == 0)
                {
                    return;
                }
                // From here the in-memory lists are replaced by the saved ones.
                listFileInfo.Clear();
                // All three lists are cleared together so their indexes stay aligned.
                m_listFilePath.Clear();
                m_listStartAddress.Clear();

                // Saved order is kept, so each overlap check compares against the entries already
                // reloaded before it.
                for (int i = 0; i < tempFilePath.Count; i++)
                {
                    string FilePath = tempFilePath[i];
                    string strFileName = FilePath.Substring(FilePath.LastIndexOf(System.IO.Path.DirectorySeparatorChar)).Substring(1);
                    string upperFileName = strFileName.ToUpper();

                    SFileInfo newFileInfo = new SFileInfo();
                    newFileInfo.FilePath = FilePath;
                    newFileInfo.FileName = strFileName;
                    // The saved address text is read as hex for every entry, whatever its file
                    // type.
                    newFileInfo.StartAddress = ShareParameter.StringToUInt32(tempStartAddress[i], 16);

                    // Only HEX, BIN, S19 and SREC names are reloaded; a name shorter than four
                    // characters throws and ends the loop.
                    if ((upperFileName.Substring(upperFileName.Length - 3, 3) != @"HEX") && (upperFileName.Substring(upperFileName.Length - 3, 3) != @"BIN")
                        && (upperFileName.Substring(upperFileName.Length - 3, 3) != @"S19") && (upperFileName.Substring(upperFileName.Length - 4, 4) != @"SREC"))
                    {
                        continue;
                    }

                    // A file that no longer opens is left out and its error box is shown.
                    if (OpenDownloadFile(ref newFileInfo))
                    {
                     if (MultiFileDownloadAddrCheck(newFileInfo))
                        {
                            listFileInfo.Add(newFileInfo);
                            m_listFilePath.Add(FilePath);
                            m_listStartAddress.Add(ShareParameter.StringToUInt32(tempStartAddress[i], 16));
                            // The table is rebuilt after each accepted file, so it matches the
                            // list even if a later entry throws.
                            AddFileInfoToUIList(listFileInfo);
                        }
                  }                
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Saves the file list together with a fixed set of download settings. Each setter gets
        /// false, and the single CConfig.Save at the end follows them.
        /// </summary>
        private void SaveConfigs_Operation()
        {
            // Stores the current list, which Init_Operation's reload reads back.
            CConfig.AddMultiFileInfo(listFileInfo);

            CConfig.SetOperationType(@"Download", false);
            CConfig.SetDownloadPathFilterIndex(m_DownloadFilterIndex, false);
            // Erase option 0, verify and jump on, option bytes and RDP off.
            CConfig.SetDownloadEraseOption(0, false);
            CConfig.SetDownloadOptimize(false, false);
            CConfig.SetDownloadVerify(true, false);
            CConfig.SetDownloadJump(true, false);
            CConfig.SetDownloadOptionByte(false, false);
            CConfig.SetDownloadEnableRDP(false, false);
            CConfig.SetDownloadEnableRDPLevel(0, false);
            CConfig.SetDownloadOptionByteFilePath(m_OptionBytePathText, false);
            CConfig.SetDownloadOptionByteFilePathFilterIndex(m_OptionByteFilterIndex, false);
            // SN writing is turned off; the address, step and last number are reset to fixed
            // defaults.
            CConfig.SetDownloadSNFlag("false", false);
            CConfig.SetDownloadSNAddr("08010000", false);
            CConfig.SetDownloadSNStep("00000001", false);
            CConfig.SetDownloadSNLastNum("00000001", false);

            // SLIB stays off in the saved settings, matching DownloadToDevice, which passes
            // m_bEnableSlib false.
            CConfig.SetEnableSlibFlag("false", false);

            CConfig.SetUploadPath(m_UploadPathText, false);
            CConfig.SetUploadPathFilterIndex(m_UploadFilterIndex, false);

            CConfig.SetProtectionEnableDisable(0, false);
            CConfig.SetProtectionReadWrite(0, false);
            CConfig.SetFWCRCFillValue("FF", false);

            // One save at the end writes everything set above.
            CConfig.Save();
        }

        /// <summary>
        /// Validates the files and hands the download to the bootloader, waits 200 ms on the
        /// calling thread, then sets up the progress display and starts the operation.
        /// </summary>
        private void UpdateProgrammer()
        {
            if (!DownloadToDevice())
            {
                return;
            }

            // Blocks the UI thread for the pause.
            System.Threading.Thread.Sleep(200);

            Init_Progress();
        }

        /// <summary>
        /// Builds download parameters from the aligned static lists and passes them to the
        /// bootloader. It returns false without a bootloader or when validation fails, and true
        /// once the bootloader call has been made.
        /// </summary>
        private bool DownloadToDevice()
        {
            if (null == m_obBootLoader)
            {
                return false;
            }

            // Every file is checked against the device's flash bounds before anything is sent.
            if (!DownloadFileAndSNCheck())
            {
                return false;
            }

            CDownload.CParameters parameters = new CDownload.CParameters();

            // The lists are passed by reference, so the parameters see the same List objects that
            // this form edits.
            parameters.m_strDownPathFile = m_listFilePath;
            // NECESSARY erase together with verify and jump after download.
            parameters.m_enEraseMode = CDownload.CParameters.EraseMode.NECESSARY;
            parameters.m_uiStartAddress = m_listStartAddress;
            parameters.m_bOptimize = false;
            parameters.m_bJump = true;
            parameters.m_bVerify = true;
            parameters.m_OptionBytesArray = null;
            parameters.m_bWriteSN = false;

            parameters.m_bEnableSlib = false;

            parameters.m_uiPassword = 0;
            parameters.m_usStartPage = 0;
            parameters.m_usStartDataPage = 0;
            parameters.m_usEndPage = 0;

            // The bank3 size, type, address and remap values are passed only when m_haveBank3 is
            // set; otherwise they are zero or false.
            if (m_haveBank3)
            {
                parameters.m_bEnBank3 = true;
                parameters.m_uiFlashSize = m_Bank3Szie;
                parameters.m_bFlashType = m_bFlashType;
                parameters.m_uiFlashDA = m_FlashDA;
                parameters.m_bNeedRemap = m_NeedRemap;
                parameters.m_bRemapFlag = (m_RemapFlag == 0 ? false : true);
            }
            else
            {
                parameters.m_bEnBank3 = false;
                parameters.m_uiFlashSize = 0;
                parameters.m_bFlashType = 0;
                parameters.m_uiFlashDA = 0;
                parameters.m_bNeedRemap = false;
                parameters.m_bRemapFlag = false;
            }

            //判断是否需要做RDP操作
            parameters.m_bRDP = false;
            // Level 1 is filled in while m_bRDP is false.
            parameters.m_bRDPLevel = 1;

            //真正调用API下载函数
            m_obBootLoader.DownloadToDevice(parameters);

            // The actual transfer is started later by Start through the bootloader's operation
            // object.
            return true;
        }
        /// <summary>
        /// Checks that the list is not empty, that every path exists and opens, and that every byte
        /// lies inside the device's main flash or, when enabled, bank3. The first failure shows a
        /// warning and returns false.
        /// </summary>
        private bool DownloadFileAndSNCheck()
        {
            // An empty list is rejected with the same message as a missing file.
            if (listFileInfo.Count == 0)
            {
                MessageBox.Show(CInfoStringName.GetInfoString(@"Info_Operation_Download_File"),
                    CInfoStringName.GetInfoString(@"Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            for (int i = 0; i < listFileInfo.Count; i++)
            {
                SFileInfo tempElement = listFileInfo[i];
                // A file deleted or moved after it was added is caught here.
                if (string.IsNullOrEmpty(tempElement.FilePath) || !(System.IO.File.Exists(tempElement.FilePath)))
                {
                    MessageBox.Show(CInfoStringName.GetInfoString(@"Info_Operation_Download_File"),
                        CInfoStringName.GetInfoString(@"Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                //同时还要校验则里面对应的文件大小以及起始地址是否正确
                CProgramFile transferFile = new CProgramFile();
                // Each file is opened again against the current device, because the device may
                // differ from the one present when the file was added.
                int result = transferFile.Open(tempElement.FilePath, m_obBootLoader.m_ObDevice);

                if (result != (int)CResult.Result.RESULT_OK)
                {
                    MessageBox.Show(CInfoStringName.GetInfoString(CResult.GetInfoStringName(result)),
                                         CInfoStringName.GetInfoString(@"Messagebox_Warning_Info"),
                                         MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                //文件的块数量
                int iElementCount = transferFile.GetElementCount();

                // m_IFlashSize is in KB: 64 gives 65536 bytes, so main flash ends at 0x08010000.
                int flashsize = m_obBootLoader.m_ObDevice.m_IFlashSize * 1024; //应该是mcu正常区域的大小
                // Zero when no bank3 size is known, which makes the bank3 limit 0x83F8000 itself.
                int bank3SizeTemp = (int)(m_Bank3Szie) * 1024;//bank3的大小

                // The stored start at the same index as the file, which is what BIN files are
                // written to.
                uint startAddressNew = m_listStartAddress[i];
                uint offAddress = 0;
                result = transferFile.GetStartAddress(out offAddress);
                if (result != (int)CResult.Result.RESULT_OK)
                {
                    return false;
                }

                //判断文件类型
                if (transferFile.m_Type == CFiles.Type.BIN)
                {
                    // BIN files are checked as one block from their stored start.
                    if (startAddressNew < 0x83F8000)
                    {
                        // With 64 KB of flash, a BIN file at 0x0800F000 with 0x2000 bytes ends at
                        // 0x08011000, past 0x08010000, and is rejected.
                        if ((startAddressNew + transferFile.m_UiFileSize) > (0x8000000 + flashsize))
                        {
                            MessageBox.Show(CInfoStringName.GetInfoString(@"File_Addr_Invalid_Info"),
                                CInfoStringName.GetInfoString(@"Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);

                            return false;
                        }
                    }
                    else
                    {
                        // A BIN start at or above 0x83F8000 is checked against the bank3 limit
                        // instead.
                        if ((startAddressNew + transferFile.m_UiFileSize) > (0x83F8000 + bank3SizeTemp))
                        {
                            MessageBox.Show(CInfoStringName.GetInfoString(@"File_Addr_Invalid_Info"),
                                CInfoStringName.GetInfoString(@"Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);

                            return false;
                        }
                    }
                }
                else
                {
                    // Rewinds before walking the elements of HEX and S-record files.
                    transferFile.ResetElement();
                    for (int j = 0; j < iElementCount; j++)
                    {
                        CFiles.CImageElement Element = transferFile.GetElement();
                        if (Element == null)
                        {
                            continue;
                        }

                        // Elements at or above 0x83F8000 need bank3 support and must fit its size.
                        if (Element.scElement.dwAddress >= 0x83F8000)
                        {
                            if (!m_haveBank3)
                            {
                                MessageBox.Show(CInfoStringName.GetInfoString(@"Not_UserBank3_Info"),
                                    CInfoStringName.GetInfoString(@"Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return false;
                            }

                            if ((Element.scElement.dwAddress + Element.scElement.dwDataLength) > (0x83F8000 + bank3SizeTemp))
                            {
                                MessageBox.Show(CInfoStringName.GetInfoString(@"File_Addr_Invalid_Info"),
                                    CInfoStringName.GetInfoString(@"Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return false;
                            }
                        }
                        else
                        {
                            // Other elements must end within main flash; the element's own address
                            // is used, not a stored start.
                            if ((Element.scElement.dwAddress + Element.scElement.dwDataLength) > (0x8000000 + flashsize))
                            {
                                MessageBox.Show(CInfoStringName.GetInfoString(@"File_Addr_Invalid_Info"),
                                    CInfoStringName.GetInfoString(@"Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return false;
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns whether to go on with RDP. When the config says to show the notice, and
        /// RDPStatusInFile reports false, the dialog is shown, its "show again" choice is saved and
        /// its continue choice returned. Otherwise it returns true.
        /// </summary>
        private bool RDPMessageContinue()
        {
            // Refreshed from the config on each call, so a choice made elsewhere applies at once.
            m_RDPMessageShowFlag = CConfig.GetRDPMessageShow();
            if (m_RDPMessageShowFlag)
            {
                // With RDPStatusInFile reporting false, this branch runs whenever the notice is
                // enabled.
                if (!RDPStatusInFile())
                {
                    RDPMessageBox RDPMessage = new RDPMessageBox();
                    RDPMessage.ShowDialog();
                    m_RDPMessageShowFlag = RDPMessage.m_showAgainFlag;
                    CConfig.SetRDPMessageShow(m_RDPMessageShowFlag, true);
                    return RDPMessage.m_continueFlag;
                }
                return true;
            }
            return true;
        }

        /// <summary>
        /// Reports false in every case.
        /// </summary>
        private bool RDPStatusInFile()
        {
            return false;
        }

        /// <summary>
        /// Shows the target name and starts the bootloader's operation; without a bootloader it
        /// does nothing.
        /// </summary>
        private void Init_Progress()
        {
            if (m_obBootLoader == null)
            {
                return;
            }
            if (m_obBootLoader.m_ObDevice != null && m_obBootLoader.m_ObDevice.m_CMapping != null)
            {
                // The label shows the text between the first and second '_': "A_B_C" gives "B".
                // Text without '_' leaves the label as it was.
                string strTarget = m_obBootLoader.m_ObDevice.m_CMapping.m_StrTarget;
                if (strTarget.IndexOf('_') >= 0)
                {
                    labelTarget.Text = strTarget.Split('_')[1].Trim();
                }
            }

            // Started even when no target text was found.
            Start();
        }

        /// <summary>
        /// Hooks the callback before starting so no report from the operation is missed. With no
        /// operation nothing starts and updateFlag stays false.
        /// </summary>
        private void Start()
        {
            // Taken fresh each time, since each download sets up its own operation on the
            // bootloader.
            m_obOperation = m_obBootLoader.m_ObOperation;

            if (m_obOperation != null)
            {
                m_obOperation.SetOperationInfoDelegate(GetOperationInfo);

                m_obOperation.Start();

                // The page stays for the next upgrade, so each one times itself from zero.
                stw.Restart();
                // timerOperation shows the elapsed time once per second while the operation runs.
                this.timerOperation.Start();

                // Blocks timer1's device checks and further automatic starts until Stop.
                updateFlag = true;
            }
        }

        /// <summary>
        /// Ends an operation on the UI thread: it unhooks the callback, stops timing, clears the
        /// device rows, drops the bootloader and disables upgrading. The next timer1 tick then sees
        /// an empty list and lists devices again.
        /// </summary>
        private void Stop()
        {
            if (m_obOperation != null)
            {
                m_obOperation.SetOperationInfoDelegate(null);
            }
            stw.Stop();
            this.timerOperation.Stop();
            this.buttonCancel.Enabled = false;
            this.buttonBack.Enabled = true;

            // An empty list sends the next timer1 tick into InitInterface.
            listView_DFUDevice.Items.Clear();

            updateFlag = false;

            //设备信息清空，防止出现检查到设备的错误
            m_obBootLoader = null;
            //停止时默认不能升级
            ckAutoUpdate.Enabled = false;
            // Both update controls stay off until UpdateControlStateEvent or InitInterface turns
            // them on.
            btnUpdate.Enabled = false;
            // With this false, InitInterface neither enables the controls nor starts an automatic
            // upgrade.
            SysPara.AllowToUpgrade = false;

        }

        /// <summary>
        /// 用于导出Operation类中的Operation信息
        /// </summary>
        public void GetOperationInfo(COperation.InfoType Type, Object ob)
        {
            // Each report type posts its UI work with BeginInvoke, so labels and the progress bar
            // change on the form's thread whatever thread reports. INFO reports are ignored.
            if (Type == COperation.InfoType.INIT)
            {
                Action<COperation.CInitInfo> ReportInitInfoAction = delegate(COperation.CInitInfo ObInfo)
                {
                    labelOperation.Text = CInfoStringName.GetInfoString(GetOperatioStringName(ObInfo.m_emType));

                    textBoxFileName.Text = FilePathLengthProcess(ObInfo.m_strFilePath);

                    m_FilePath = ObInfo.m_strFilePath;

                    labelFileSize.Text = ObInfo.m_uiFileSize.ToString() + @"B";

                    OperatioDisplayControl(ObInfo.m_emType);

                    ShowInfoDirect(ObInfo.m_strName);

                    ShowInfo(@"Info_Progress_Running");
                };

                while (!(this.IsHandleCreated)) ;

                // as returns null for a mismatched payload, and the delegate would then fail on
                // first use.
                COperation.CInitInfo Info = ob as COperation.CInitInfo;

                // Posted, not sent, so the reporting thread does not wait for the UI.
                this.BeginInvoke(ReportInitInfoAction, Info);
            }
            else if (Type == COperation.InfoType.ACTION)
            {
                // Shows bytes done, percent and the bar for each progress report.
                Action<COperation.CActionInfo> ReportActionInfoAction = delegate(COperation.CActionInfo ObInfo)
                {
                    labelStatus.Text = ObInfo.m_uiFileStatus.ToString() + @"B";

                    // The percent is applied directly, so it must lie within the bar's range.
                    progressBarOperation.Value = ObInfo.m_iPercent;
                    labelProgress.Text = ObInfo.m_iPercent.ToString() + @"%";
                };

                while (!(this.IsHandleCreated)) ;

                COperation.CActionInfo Info = ob as COperation.CActionInfo;

                this.BeginInvoke(ReportActionInfoAction, Info);
            }
            else if (Type == COperation.InfoType.INFO)
            {

            }
            else if (Type == COperation.InfoType.ABEND)
            {
                // A failure shows the mapped result text and then calls Stop, as cancel and done
                // do.
                Action<COperation.CAbendInfo> ReportAbendInfoAction = delegate(COperation.CAbendInfo ObInfo)
                {
                    ShowInfo(CResult.GetInfoStringName(ObInfo.m_iResult));
                    // Stop runs after the message so the text stays visible while the device list
                    // is cleared.
                    Stop();
                };

                while (!(this.IsHandleCreated)) ;

                COperation.CAbendInfo Info = ob as COperation.CAbendInfo;

                this.BeginInvoke(ReportAbendInfoAction, Info);
            }
            else if (Type == COperation.InfoType.CANCEL)
            {
                // The string argument is unused; it only matches the Action<string> signature.
                Action<string> ReportOperationCancelAction = delegate(string Str)
                {
                    ShowInfo(@"Info_Progress_Operation_Cancel");
                    Stop();
                };

                while (!(this.IsHandleCreated)) ;

                this.BeginInvoke(ReportOperationCancelAction, new object[] { "" });
            }
            else if (Type == COperation.InfoType.DONE)
            {
                // Picks a success message by operation type, then calls Stop.
                Action<string> ReportOperationDoneAction = delegate(string Str)
                {
                    // ob is captured from the outer call and read on the UI thread.
                    COperation.Type OperationType = (ob as COperation.CBaseInfo).m_emType;
                    switch (OperationType)
                    {
                        case COperation.Type.ERASE:
                            ShowInfo(@"Info_Erase_Operation_Success");
                            break;
                        case COperation.Type.UPLOAD:
                            ShowInfo(@"Info_Upload_Operation_Success");
                            break;
                        case COperation.Type.FWCRC:
                            ShowInfo(@"Info_FWCRC_Operation_Success");
                            break;
                        case COperation.Type.READOUT_PROTECT:
                            ShowInfo(@"Info_EnableRP_Operation_Success");
                            break;
                        case COperation.Type.READOUT_UNPROTECT:
                            ShowInfo(@"Info_DisableRP_Operation_Success");
                            break;
                        case COperation.Type.WRITE_PROTECT:
                            ShowInfo(@"Info_EnableWP_Operation_Success");
                            break;
                        case COperation.Type.WRITE_UNPROTECT:
                            ShowInfo(@"Info_DisableWP_Operation_Success");
                            break;
                        case COperation.Type.DOWNLOAD:
                            // A DOWNLOAD report is handled as a CDownload so that a new SN number
                            // can be saved when SN writing was on.
                            CDownload obDownload = (CDownload)m_obOperation;
                            if (obDownload.m_Parameters.m_bWriteSN == true)
                            {
                                CConfig.SetDownloadSNLastNum(obDownload.m_Parameters.m_uiSNNumber.ToString("X8"), true);
                            }
                            ShowInfo(@"Info_Progress_Operation_Success");
                            break;
                        default:
                            ShowInfo(@"Info_Progress_Operation_Success");
                            break;
                    }

                    // Runs for every completed type, so each success ends in the same reset.
                    Stop();
                };

                while (!(this.IsHandleCreated)) ;

                // Posted like the others, so Stop runs on the UI thread.
                this.BeginInvoke(ReportOperationDoneAction, new object[] { "" });
            }
        }

        /// <summary>
        /// Maps an operation type to its resource key; types it does not list map to
        /// "Info_UnknownError".
        /// </summary>
        internal static string GetOperatioStringName(COperation.Type type)
        {
            string strOperation;

            switch (type)
            {
                case COperation.Type.ERASE:
                    strOperation = @"Info_Operation_Erase";
                    break;
                case COperation.Type.DOWNLOAD:
                    strOperation = @"Info_Operation_Download";
                    break;
                case COperation.Type.VERIFY:
                    strOperation = @"Info_Operation_Verify";
                    break;
                case COperation.Type.UPLOAD:
                    strOperation = @"Info_Operation_Upload";
                    break;
                case COperation.Type.READOUT_PROTECT:
                    strOperation = @"Info_Operation_RDP_E";
                    break;
                case COperation.Type.READOUT_UNPROTECT:
                    strOperation = @"Info_Operation_RDP_D";
                    break;
                case COperation.Type.WRITE_PROTECT:
                    strOperation = @"Info_Operation_WRP_E";
                    break;
                case COperation.Type.WRITE_UNPROTECT:
                    strOperation = @"Info_Operation_WRP_D";
                    break;
                case COperation.Type.FWCRC:
                    strOperation = @"Info_Operation_FWCRC";
                    break;
                case COperation.Type.ENBANK3:
                    strOperation = @"Info_Operation_ENBANK3";
                    break;
                case COperation.Type.WRITESN:
                    strOperation = @"Info_Operation_WRITESN";
                    break;
                case COperation.Type.WRITEOPTIONBYTES:
                    strOperation = @"Info_Operation_WRITEOPTIONBYTES";
                    break;          
                case COperation.Type.ENSLIB:
                    strOperation = @"Info_Operation_EnableSlib";
                    break;
                case COperation.Type.DISSLIB:
                    strOperation = @"Info_Operation_DisableSlib";
                    break;

                default:
                    strOperation = @"Info_UnknownError";
                    break;
            }

            return strOperation;
        }
        /// <summary>
        /// Appends the localized text for a resource key, putting each message after the first on a
        /// new line.
        /// </summary>
        private void ShowInfo(string strName)
        {
            if (this.textBoxInfo.TextLength != 0)
            {
                this.textBoxInfo.AppendText("\r\n");
            }
            this.textBoxInfo.AppendText(CInfoStringName.GetInfoString(strName));
        }

        /// <summary>
        /// Same layout as ShowInfo, but appends the text as given without a resource lookup.
        /// </summary>
        private void ShowInfoDirect(string strName)
        {
            if (this.textBoxInfo.TextLength != 0)
            {
                this.textBoxInfo.AppendText("\r\n");
            }
            this.textBoxInfo.AppendText(strName);
        }

        /// <summary>
        /// Shortens a path to at most 53 characters for display. It replaces directories with "..",
        /// starting at the one before the file name and moving toward the root; the first part is
        /// kept. If that is still too long, it trims the front of the file name and marks it with
        /// "..".
        /// </summary>
        private string FilePathLengthProcess(string filePath)
        {

            // Paths of 53 characters or fewer are returned unchanged.
            if (filePath.Length <= 53)
            {
                return filePath;
            }
            else
            {
                const int maxLen = 53;

                string tempPath = filePath;
                // Works on the split parts and joins them again after each step.
                string[] tempArray = tempPath.Split(System.IO.Path.DirectorySeparatorChar);

                // 2 points at the last directory: the part at Count - 2.
                int iIndex = 2;

                // For example, "C:\d1\d2\name.bin" becomes "C:\d1\..\name.bin", then
                // "C:\..\..\name.bin", until it fits or only the name is left to trim.
                while (tempPath.Length > maxLen)
                {
                    // How many characters are still over the limit at this step.
                    int iOver = tempPath.Length - maxLen;

                    //不显示路径的最后一部分
                    if (iIndex == tempArray.Count())
                    {
                        // Removing iOver + 2 leading characters and adding ".." shortens by
                        // exactly iOver. A 60-character path loses 9 name characters and gains 2,
                        // ending at 53.
                        tempArray[tempArray.Count() - 1] = tempArray[tempArray.Count() - 1].Substring(iOver + 2);
                        tempArray[tempArray.Count() - 1] = ".." + tempArray[tempArray.Count() - 1];
                    }
                    //不显示路径
                    else
                    {
                        // Each pass replaces one more directory, moving toward the root.
                        tempArray[tempArray.Count() - iIndex] = "..";
                    }

                    tempPath = string.Empty;

                    // Joins the parts again, with no separator after the last one.
                    for (int i = 0; i < tempArray.Count(); i++)
                    {
                        if ((i + 1) == tempArray.Count())
                        {
                            tempPath = tempPath + tempArray[i];
                        }
                        else
                        {
                            tempPath = tempPath + tempArray[i] + System.IO.Path.DirectorySeparatorChar;
                        }
                    }

                    iIndex += 1;

                }

                return tempPath;
            }

        }

        /// <summary>
        /// Dims the file name, size and status fields for operations that use no file, and enables
        /// them for all other types.
        /// </summary>
        private void OperatioDisplayControl(COperation.Type type)
        {
            switch (type)
            {
                case COperation.Type.ERASE:
                case COperation.Type.READOUT_PROTECT:
                case COperation.Type.READOUT_UNPROTECT:
                case COperation.Type.WRITE_PROTECT:
                case COperation.Type.WRITE_UNPROTECT:
                case COperation.Type.ENBANK3:
                case COperation.Type.WRITESN:
                case COperation.Type.WRITEOPTIONBYTES:
                case COperation.Type.ENSLIB:
                case COperation.Type.DISSLIB:

                    // These types have no file, so the file fields are disabled.
                    label3.Enabled = false;
                    label4.Enabled = false;
                    label13.Enabled = false;
                    textBoxFileName.Enabled = false;
                    labelFileSize.Enabled = false;
                    labelStatus.Enabled = false;
                    break;
                default:
                    label3.Enabled = true;
                    label4.Enabled = true;
                    label13.Enabled = true;
                    textBoxFileName.Enabled = true;
                    labelFileSize.Enabled = true;
                    labelStatus.Enabled = true;
                    break;
            }
        }

        private void timerOperation_Tick(object sender, EventArgs e)
        {
            // TimeSpan.ToString gives "hh:mm:ss.fffffff"; the first 8 characters, such as
            // "00:01:05", are shown.
            labelTime.Text = stw.Elapsed.ToString().Substring(0, 8);
        }

        /// <summary>
        /// Removes only the first selected row. Row order equals list order because
        /// AddFileInfoToUIList rebuilds the rows from listFileInfo, so i indexes all three lists.
        /// The list is saved, so Init_Operation reloads it for the upgrade.
        /// </summary>
        private void button_DeleteFile_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < listView_MultiFileList.Items.Count; i++)
            {
                if (listView_MultiFileList.Items[i].Selected)
                {
                    listFileInfo.RemoveAt(i);
                    m_listStartAddress.RemoveAt(i);
                    m_listFilePath.RemoveAt(i);
                    AddFileInfoToUIList(listFileInfo);
                    SaveConfigs_Operation();
                    break;
                }
            }
        }

        private void btnSelectFile_Click(object sender, EventArgs e)
        {
            // Picking a file requires a listed device, because the version check and the address
            // form need one.
            if (listView_DFUDevice.Items.Count == 0)
            {
                if (this.comboBoxLanguage.SelectedIndex == 1)
                {
                    MessageBox.Show(@"请连接设备！");
                }
                else
                {
                    MessageBox.Show(@"Please connect the device！");
                }
                return;
            }
            //清空选择前的信息
            listView_MultiFileList.Items.Clear();
            // Selecting replaces the whole list. The saved config still holds the old list until
            // SaveConfigs_Operation runs, so a cancelled dialog or failed check leaves that saved
            // list for Init_Operation to reload.
            listFileInfo.Clear();
            m_listStartAddress.Clear();
            m_listFilePath.Clear();

            // Connects only when no bootloader is held, as the update button does.
            if (m_obBootLoader == null)
            {
                lock (lockThis)
                {
                    DisConnect();

                    if (!Connect())
                    {
                        EnableNextButton(true, false);
                    }
                }
                Init_DeviceInfo();
            }

            if (listFileInfo.Count == 10)
            {
                MessageBox.Show(CInfoStringName.GetInfoString(@"MultiFile_Max_Number_Info"),
                  CInfoStringName.GetInfoString(@"Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, (MessageBoxOptions)0);
                return;
            }
            // Same dialog and filter setup as the add handler.
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.InitialDirectory = CConfig.GetDownloadPath();
            openFileDialog.Filter = "All FIles(*.*)|*.*|Bin Files(*.bin)|*.bin|Hex Files(*.hex)|*.hex|S Files(*.srec,*.s19)|*.srec;*.s19";
            openFileDialog.RestoreDirectory = true;
            openFileDialog.FilterIndex = m_DownloadFilterIndex;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                string sendVersion = "";
                string sendHWVersion = "";
                // Version text is read from the chosen file; a failed read ends the handler with a
                // message.
                bool GetVersionRes = PublicCode.GetVersionInfoFromHexFile(openFileDialog.FileName, ref sendVersion, ref sendHWVersion);
                if (GetVersionRes)
                {
                    // Both device version strings in SysPara must be non-empty before the file's
                    // versions can be compared.
                    if (string.IsNullOrEmpty(SysPara.SoftwareVer) || string.IsNullOrEmpty(SysPara.HardwareVer))
                    {
                        if (this.comboBoxLanguage.SelectedIndex == 1)
                        {
                            MessageBox.Show(@"设备必须在非DFU模式下连接，请重新连接设备！");
                        }
                        else
                        {
                            MessageBox.Show(@"The device must be connected in non-DFU mode. Please reconnect the device!");
                        }
                        return;
                    }
                    // A file whose versions do not match the device is refused.
                    if (!PublicCode.CheckHexFileVersionInfo(sendVersion, sendHWVersion))
                    {
                        if (this.comboBoxLanguage.SelectedIndex == 1)
                        {
                            MessageBox.Show(@"该文件版本与该设备不匹配，不能继续操作！");
                        }
                        else
                        {
                            MessageBox.Show(@"This file version does not match the device, cannot continue operation!");
                        }
                        return;
                    }
                }
                else
                {
                    // Reached when the file gives no version data.
                    if (this.comboBoxLanguage.SelectedIndex == 1)
                    {
                        MessageBox.Show(@"读取版本信息失败！");
                    }
                    else
                    {
                        MessageBox.Show(@"Failed to read the version information!");
                    }
                    return;
                }

                // The filter index is kept only after the version checks pass.
                m_DownloadFilterIndex = openFileDialog.FilterIndex;
                string FilePath = openFileDialog.FileName;
                string strFileName = FilePath.Substring(FilePath.LastIndexOf(System.IO.Path.DirectorySeparatorChar)).Substring(1);
                string upperFileName = strFileName.ToUpper();
                SFileInfo newFileInfo = new SFileInfo();
                newFileInfo.FilePath = FilePath;
                newFileInfo.FileName = strFileName;
                uint StartAddress = 0;

                //判断该文件类型是否为bin类型
                if (upperFileName.Substring(upperFileName.Length - 3, 3) == @"BIN")
                {
                    // BIN files need a typed hex start address; cancelling the form ends the
                    // handler.
                    BinFileAddressForm GetAddrForm = new BinFileAddressForm(m_obBootLoader);
                    if (GetAddrForm.ShowDialog() == DialogResult.OK)
                    {
                        StartAddress = ShareParameter.StringToUInt32(GetAddrForm.GetAddr(), 16);
                        newFileInfo.StartAddress = StartAddress;
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    // Non-BIN files take their start from a new CProgramFile with no file opened,
                    // as in the add handler.
                    StartAddress = 0;
                    CProgramFile obCProgramFile = new CProgramFile();
                    obCProgramFile.GetStartAddress(out StartAddress);
                }

                // Same open-then-overlap sequence as the add handler, with the list now holding at
                // most this file.
                if (OpenDownloadFile(ref newFileInfo))
                {
                    if (MultiFileDownloadAddrCheck(newFileInfo))
                    {
                        listFileInfo.Add(newFileInfo);
                        AddFileInfoToUIList(listFileInfo);
                        m_listStartAddress.Add(StartAddress);
                        m_listFilePath.Add(FilePath);
                    }
                    else
                        return;
                }
                else
                {
                    // A file that fails to open leaves the saved list as it was.
                    return;
                }

                // Saved only after the file is accepted, so a later upgrade reloads this single
                // file.
                SaveConfigs_Operation();
            }
        }

        /// <summary>
        /// Turns automatic mode on or off. Turning it on requires at least one file; it disables
        /// the manual button and starts an upgrade at once when idle with a device listed.
        /// </summary>
        private void ckAutoUpdate_CheckedChanged(object sender, EventArgs e)
        {
            if (ckAutoUpdate.Checked)
            {
                if (listView_MultiFileList.Items.Count == 0)
                {
                    if (this.comboBoxLanguage.SelectedIndex == 1)
                    {
                        MessageBox.Show(@"请选择升级文件！");
                    }
                    else
                    {
                        MessageBox.Show(@"Please select the upgrade file!");
                    }
                    // Setting Checked to false raises this handler again, which takes the else
                    // branch, re-enables the button and sets manual mode.
                    this.ckAutoUpdate.Checked = false;
                    return;
                }

                // Manual starts are blocked while automatic mode is on.
                btnUpdate.Enabled = false;
                UpdateMode = FormMain.UpdateMode.automatic;
                // Does not start while an upgrade is running or with no device listed; otherwise
                // InitInterface starts it later.
                if (updateFlag == false && listView_DFUDevice.Items.Count > 0)
                {
                    AntoUpdateProgram();
                }
            }
            else
            {
                // Back to manual mode; the button can start upgrades again.
                btnUpdate.Enabled = true;
                UpdateMode = FormMain.UpdateMode.manual;
            }
        }

        /// <summary>
        /// Copies the checkbox into SysPara.RestoreFactorySwitch. The designer sets Checked before
        /// attaching this handler, so the initial state is not copied until the user toggles the
        /// box.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox1.Checked)
            {
                SysPara.RestoreFactorySwitch = true;
            }
            else
            {
                SysPara.RestoreFactorySwitch = false;
                // Turning the switch off also clears RestoreFactoryFlag.
                SysPara.RestoreFactoryFlag = false;
            }
        }

        /// <summary>
        /// Raises the static SetDFUEvent; its handlers are attached outside this form.
        /// </summary>
        private void btnDFU_Click(object sender, EventArgs e)
        {
            SetDFUEvent();
        }

        /// <summary>
        /// Copies the checkbox into SysPara.AutoDFUModeSwitch. Like checkBox1, its designer default
        /// is not copied until the box is toggled.
        /// </summary>
        private void cbDFU_CheckedChanged(object sender, EventArgs e)
        {
            if (cbDFU.Checked)
            {
                SysPara.AutoDFUModeSwitch = true;
            }
            else
            {
                SysPara.AutoDFUModeSwitch = false;
            }
        }
    }
}
