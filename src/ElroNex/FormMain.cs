/*
 * Hosts one child page at a time inside panel1 and runs the HID link to the keyboard from two
 * background threads. The heartbeat thread either searches for and opens a matching device, then
 * queues a device-info read, or sends a fixed heartbeat frame each interval. The send thread polls
 * sendCommandFlag every 300 ms and sends commandList[sendCommandIndex]. DataReceive runs on the
 * HID reader's thread: it parses each reply, shows the result, and raises the flag again to chain
 * the next queued command. ReadDeviceInfo, SetDFUmode and RestoreFactory each replace commandList
 * and set the index before the flag. The SysPara flags, commandList, sendCommandIndex and
 * sendCommandFlag are the state these threads share.
 */
using RenvaTix;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace ElroNex
{
    public partial class FormMain : Form
    {
        /// <summary>
        /// Win32 values for system-menu calls. MF_BYPOSITION makes a menu call treat its position
        /// argument as a zero-based index rather than a command id.
        /// </summary>
        private const int WM_SYSCOMMAND = 0x112;
        private const int MF_STRING = 0x0;
        private const int MF_SEPARATOR = 0x800;
        private const int MF_BYPOSITION = 0x400;

        #region 显示菜单
        /// <summary>
        /// user32 system-menu imports. SetLastError lets Marshal.GetLastWin32Error report why a
        /// call returned false.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool AppendMenu(IntPtr hMenu, int uFlags, int uIDNewItem, string lpNewItem);
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool InsertMenu(IntPtr hMenu, int uPostion, int uFlags, int uIDNewItem, string lpNewItem);
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool RemoveMenu(IntPtr hMenu, int uPostion, int uFlags);
        #endregion

        /// <summary>
        /// Set to true in the constructor. The internal setter lets other classes in this assembly
        /// clear it.
        /// </summary>
        public bool firstOpenFlag { get; internal set; }

        /// <summary>
        /// Copied from panel1.Height each time SetChildForm builds a page.
        /// </summary>
        public int PannelHeight { get; private set; }// 获取和设置Panel面板高度


        // Child form enum
        public enum ChildFormType
        {
            /// <summary>
            /// NONE means no page. Passing it to SetChildForm closes the current page and shows
            /// nothing in its place.
            /// </summary>
            NONE = 0,
            CONNECTION, //连接
            FLASHSTATUS, //芯片信息
            DEVICEINFO,  //设备信息
            OPERATION, //重置
            PROGRESS, //进度控制
            OPTIONBYTE, //配置字
            MULTIPORTDOWNLOAD, //多口烧录
        }

        private const int SYSMENU_ABOUT_ID = 0x1;

        // Private member.
        private ChildFormType m_ChildFormType = ChildFormType.NONE;
        /// <summary>
        /// The single page now embedded in panel1. SetChildForm closes it before it builds the next
        /// one.
        /// </summary>
        private Form m_obChildForm;
        private List<CCom> m_lsCCom;
        /// <summary>
        /// Whatever SetSelectedCom last stored. It is handed to the port-based pages, and CloseForm
        /// closes it if it is open.
        /// </summary>
        private CCom m_obSelectedCCom;

        /// <summary>
        /// These delegate types match the status methods, so each method can re-invoke itself on
        /// the UI thread through Invoke.
        /// </summary>
        public delegate void DelegateStatusDisplay(string message, Color color, bool connectState);
        public delegate void DelegateOperateProgressDisplay(bool operateMark);
        public delegate void DelegateOperateResultDisplay(CommandType commandType, bool operateResult, int addr, String returnData, String errMsg);

        /// <summary>
        /// Both threads are started in FormMain_Shown as background threads, so they do not keep
        /// the process alive on their own.
        /// </summary>
        private Thread sendCommandThread;
        private Thread heartbeatThread;
        /// <summary>
        /// One HID link shared by the heartbeat thread, the send thread and the reader callback
        /// wired in the constructor.
        /// </summary>
        private HidDevice.Hid keyBoard = new HidDevice.Hid();
        /// <summary>
        /// Commands of the current operation, sent in order. Each queueing method clears the list
        /// and rebuilds it before it raises sendCommandFlag.
        /// </summary>
        public List<Command> commandList = new List<Command>();
        private KeyBoardCommProtocol kbProtocol = new KeyBoardCommProtocol();
        /// <summary>
        /// A one-shot send request. SendDatas clears it before it sends, and DataReceive sets it
        /// again to send the next command in the list.
        /// </summary>
        public bool sendCommandFlag = false;
        /// <summary>
        /// Starts at 100, beyond any list built in this class (those hold at most three commands).
        /// Every queueing method sets it to 0 before it raises the flag.
        /// </summary>
        public int sendCommandIndex = 100;
        /// <summary>
        /// Cleared while ConnectDevice searches. Set again after a failed connect and after the
        /// upgrade step that follows a software-version reply.
        /// </summary>
        private bool bSendHeartbeat = true;
        /// <summary>
        /// Compared only with "zh-CN" to choose Chinese messages. Any other value gives the English
        /// text.
        /// </summary>
        public string language = "zh-CN";
        public enum UpdateMode { manual = 0, automatic = 1 };

        /// <summary>
        /// Timer ticks since the last successful send. timer1_Tick times the command out once this
        /// count reaches 3.
        /// </summary>
        private int replyWaitTicks = 0;

        public FormMain()
        {
            // InitializeComponent must run before Init, because Init places the connection page in
            // panel1.
            this.InitializeComponent();
            this.firstOpenFlag = true;
            this.Init();

            // Overrides the 640 x 603 client size set by the designer.
            this.Width = 700;
            this.Height = 710;

            // DataReceive is then called on the HID reader's thread, not the UI thread.
            keyBoard.DataReceived = DataReceive;
        }
        /// <summary>
        /// Centres the title by putting spaces in front of it. Example: window width 700 and title
        /// width 300 give titleLeft = 200. With 4-pixel spaces the loop runs for i = 0, 4, …, 192,
        /// which is 49 passes; added to the starting space that makes 50 spaces, 200 pixels.
        /// Trimming first keeps old padding from piling up.
        /// </summary>
        private void UpdateTextPos()
        {
            Graphics g = CreateGraphics();
            double titleLeft = this.Width / 2 - g.MeasureString(this.Text.Trim(), this.Font).Width / 2;
            double spaceWidth = g.MeasureString(" ", this.Font).Width;

            string space = " ";
            for (double i = 0; (i + spaceWidth) < titleLeft; i = i + spaceWidth)
            {
                space = space + " ";
            }

            this.Text = space + this.Text.Trim();
            // The Graphics object from CreateGraphics holds a device context, so it is released
            // once measuring is done.
            g.Dispose();
        }

        private void Init()
        {
            // Without a configuration file the process ends here, before any page or thread
            // exists.
            if (!CConfig.hasFile())
            {
                MessageBox.Show("No configuration file.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                System.Environment.Exit(0);
            }
            // The UI culture is set before the connection page is built, so that page loads
            // resources for the chosen language.
            this.SetLanguage(GetLanguage());
            // 显示连接子界面
            this.SetChildForm(ChildFormType.CONNECTION);
        }

        /// <summary>
        /// The language field and the title change for any string. Only "en-US" and "zh-CN" also
        /// change the thread's UI culture and get saved to the configuration. Other values return
        /// false, but language has already been overwritten by then.
        /// </summary>
        public bool SetLanguage(string strLanguage)
        {
            this.language = strLanguage;
            this.SetTitle();
            if (strLanguage != "en-US" && strLanguage != "zh-CN")
                return false;

            Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(strLanguage);

            CConfig.SetLanguage(strLanguage, false);

            return true;
        }

        public string GetLanguage()
        {
            return CConfig.GetLanguage();
        }

        /// <summary>
        /// 设置显示子界面
        /// </summary>
        public void SetChildForm(ChildFormType type)
        {
            // 改变子界面显示状态
            if (m_ChildFormType != ChildFormType.NONE && m_obChildForm != null)
            {
                // At most one page lives in panel1, so the current page is closed before the new
                // type is recorded.
                m_obChildForm.Close();
                m_obChildForm = null;
            }

            // 立即退出函数
            m_ChildFormType = type;
            // For NONE the old page is gone and no new one is made.
            if (m_ChildFormType == ChildFormType.NONE)
            {
                return;
            }

            // Pages read this to keep within the panel that hosts them.
            this.PannelHeight = this.panel1.Height;

            //设置Form显示参数
            switch (type)
            {
                case ChildFormType.CONNECTION:
                    m_obChildForm = new FormConnection(this);
                    // Lets the connection page ask this form to queue an EnterDFU command through
                    // SetDFUmode.
                    FormConnection.SetDFUEvent += new FormConnection.SetDFUEventHandler(SetDFUmode);
                    break;
                case ChildFormType.FLASHSTATUS:
                    m_obChildForm = new FormFlashStatus(this, this.m_obSelectedCCom);
                    break;
                case ChildFormType.DEVICEINFO:
                    m_obChildForm = new FormDeviceInfo(this, this.m_obSelectedCCom);
                    break;
                case ChildFormType.OPERATION:
                    m_obChildForm = new FormOperation(this, this.m_obSelectedCCom);
                    break;
                case ChildFormType.PROGRESS:
                    m_obChildForm = new FormProgress(this, this.m_obSelectedCCom);
                    break;
                case ChildFormType.OPTIONBYTE:
                    m_obChildForm = new FormOptionByte(this, this.m_obSelectedCCom);
                    break;
                case ChildFormType.MULTIPORTDOWNLOAD:
                    m_obChildForm = new FormMultiPortDownload(this);
                    break;
                case ChildFormType.NONE:
                    return;
            }

            // 子界面属性定义
            if (m_obChildForm != null)
            {
                // A Form must stop being top-level before it can be given a parent control.
                // Assigning Parent to a top-level form throws.
                m_obChildForm.TopLevel = false;            //是否独立窗口
                m_obChildForm.Parent = this.panel1;        //父级关系
                m_obChildForm.Show();
            }
        }

        public void SetComList(List<CCom> lsCCom)
        {
            this.m_lsCCom = lsCCom;
        }

        public void SetSelectedCom(CCom obCCom)
        {
            this.m_obSelectedCCom = obCCom;
        }

        /// <summary>
        /// Closes the selected port first. Close then raises FormMain_FormClosing, which ends the
        /// process.
        /// </summary>
        public void CloseForm()
        {
            if (this.m_obSelectedCCom != null && this.m_obSelectedCCom.IsOpen())
            {
                this.m_obSelectedCCom.Close();
            }
            this.Close();
        }

        public delegate void UpdateControlStateEventHandler(bool state);
        /// <summary>
        /// Raised with true when an EnterDFU command succeeds.
        /// </summary>
        public static event UpdateControlStateEventHandler UpdateControlStateEvent;

        private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            CConfig.SetRDPMessageShow(true, true);
            // Closing the keyboard link makes the HID reader's pending read fail and its thread end;
            // a thread still inside a native read would keep Environment.Exit waiting for good.
            keyBoard.CloseDevice();
            // Ends the whole process, including any thread still running, instead of letting the
            // window close normally.
            System.Environment.Exit(0);
        }

        /// <summary>
        /// Rebuilds the title from the fixed text plus the version, then centres it. Starting over
        /// each time keeps the padding from growing.
        /// </summary>
        private void SetTitle()
        {
            this.Text = "Wellerel DFU Upgrade Programmer";
            this.Text = this.Text + "_" + SysPara.ProgVersion;
            UpdateTextPos();
        }

        private void FormMain_Load(object sender, EventArgs e)
        {
            this.SetTitle();

            // The marquee bar stays hidden until a command sequence starts.
            this.progressBar.Visible = false;

        }

        /// <summary>
        /// The threads start once the window is shown, so its handle exists for the Invoke calls
        /// they make.
        /// </summary>
        private void FormMain_Shown(object sender, EventArgs e)
        {
            this.sendCommandThread = new Thread(new ThreadStart(SendDatas));
            this.sendCommandThread.IsBackground = true;
            this.sendCommandThread.Start();

            this.heartbeatThread = new Thread(new ThreadStart(Heartbeat));
            this.heartbeatThread.IsBackground = true;
            this.heartbeatThread.Start();
        }

        private void SendDatas()
        {
            // Polls every 300 ms for the life of the thread, so a queued command can wait up to
            // 300 ms before it goes out.
            while (this.sendCommandThread.IsAlive)
            {
                try
                {
                    // Nothing is sent while disconnected. A raised flag stays raised until the
                    // link is back.
                    if (SysPara.connectFlag)
                    {
                        if (this.sendCommandFlag)
                        {
                            // The flag is cleared before sending, so one request sends exactly one
                            // command.
                            this.sendCommandFlag = false;
                            UpdateOperateProgressDisplay(true);
                            string sendHexStr = "";
                            string errMsg = "";
                            // An index outside commandList throws here. The catch below then
                            // clears commFlag and hides the progress bar.
                            bool assembled = kbProtocol.AssembleSendCommandFrame(commandList[sendCommandIndex], ref sendHexStr, ref errMsg);
                            if (!assembled)
                            {
                                UpdateOperateProgressDisplay(false);
                                if (this.language == "zh-CN")
                                    UpdateStatusDisplay("组装发送命令帧失败!", Color.Red, true);
                                else
                                    UpdateStatusDisplay("Failed to assemble send command frame!", Color.Red, true);
                            }
                            else
                            {
                                // Pads the frame with '0' digits to the report size. That is 128
                                // hex digits for a 64-byte report and 64 for a 32-byte VIA report.
                                byte[] buf = PublicCode.HexStr2Bytes(sendHexStr.PadRight(SysPara.FrameDataLen * 2, '0'));
                                // Set before the send, because a quick reply clears it in
                                // DataReceive.
                                SysPara.commFlag = true;
                                if (keyBoard.SendBytes(buf) == 0)
                                {
                                    // Restarts the timeout count for this command.
                                    replyWaitTicks = 0;
                                    // A Forms timer ticks only on the UI thread. A reply that came
                                    // first has already cleared commFlag, so the timer stays off.
                                    this.Invoke(new Action(() => timer1.Enabled = SysPara.commFlag));
                                }
                                else
                                {
                                    // Passing false to UpdateStatusDisplay clears
                                    // SysPara.connectFlag, so the next heartbeat round tries to
                                    // reconnect.
                                    SysPara.commFlag = false;
                                    UpdateOperateProgressDisplay(false);
                                    if (this.language == "zh-CN")
                                        UpdateStatusDisplay("命令发送失败!", Color.Red, false);
                                    else
                                        UpdateStatusDisplay("Command sending failure!", Color.Red, false);
                                }
                            }
                        }
                    }
                }
                catch
                {
                    SysPara.commFlag = false;
                    UpdateOperateProgressDisplay(false);
                }
                Thread.Sleep(300);
            }
        }

        private void Heartbeat()
        {
            while (this.heartbeatThread.IsAlive)
            {
                try
                {
                    // While disconnected, each round tries to connect. Once connected, each round
                    // sends one heartbeat.
                    if (!SysPara.connectFlag)
                    {
                        this.bSendHeartbeat = false;
                        ConnectDevice();
                    }
                    else
                    {
                        SendHeartbeat();// 发送心跳
                    }
                }
                catch { }
                // 按间隔发送心跳
                Thread.Sleep(SysPara.HeartbeatInterval);
            }
        }

        /// <summary>
        /// 连接设备
        /// </summary>
        private void ConnectDevice()
        {
            try
            {
                // Raised for the whole attempt and cleared at the end, even when an exception is
                // swallowed.
                SysPara.commFlag = true;
                // Shows the disconnected state, which also clears connectFlag, before the search
                // starts.
                UpdateStatusDisplay("", Color.Black, false);
                List<string> hidPaths = new List<string>();
                keyBoard.FindHid(out hidPaths);
                foreach (string path in hidPaths)
                {
                    // Compares the first HID_ID.Length characters of each path, lowercased, with
                    // the known ids. Standard ids use 64-byte frames and VIA ids use 32-byte
                    // frames. If no path matches, HID_Dir keeps whatever it held before.
                    if (path.Substring(0, SysPara.HID_ID.Length).ToLower() == SysPara.HID_ID || path.Substring(0, SysPara.HID_ID.Length).ToLower() == SysPara.HID_ID_New)
                    {
                        SysPara.HID_Dir = path;
                        SysPara.IsVIA = false;
                        SysPara.FrameDataLen = 64;
                        break;
                    }
                    else if (path.Substring(0, SysPara.HID_ID.Length).ToLower() == SysPara.VIA_HID_ID || path.Substring(0, SysPara.HID_ID.Length).ToLower() == SysPara.VIAL_HID_ID || path.Substring(0, SysPara.HID_ID.Length).ToLower() == SysPara.VIA_HID_ID_New)
                    {
                        SysPara.HID_Dir = path;
                        SysPara.IsVIA = true;
                        SysPara.FrameDataLen = 32;
                        break;
                    }
                }
                // On a successful open it waits 300 ms before the first heartbeat. Only a
                // heartbeat that sends sets connectFlag.
                if (ConnectDevice(SysPara.HID_Dir))// 连接设备后的操作
                {
                    Thread.Sleep(300);
                    SendHeartbeat();// 发送心跳
                }
                else
                {
                    // Closes the link and shows the disconnected state after a failed open.
                    this.DisConnectDevice();
                    this.bSendHeartbeat = true;
                }

                // Only a link confirmed by the heartbeat gets its model and versions read.
                if (SysPara.connectFlag)// 如果已连接
                {
                    Thread.Sleep(300);
                    this.ReadDeviceInfo();
                }
                else
                {
                    this.bSendHeartbeat = true;
                }
            }
            catch
            {
                
            }
            SysPara.commFlag = false;
        }

        /// <summary>
        /// 连接设备
        /// </summary>
        public bool ConnectDevice(string dir)
        {
            try
            {
                // An open link is closed before another device is opened.
                if (SysPara.connectFlag)
                {
                    DisConnectDevice();
                }
                // The return value 0 is treated as success. The path that opened is then saved to
                // the configuration.
                if (keyBoard.OpenDevice(dir) == 0)
                {
                    // Runs on the heartbeat thread; the status bar belongs to the UI thread.
                    this.Invoke(new Action(() => this.tsslMsg.Text = ""));

                    CConfig.SetHID_Dir(dir, true);
                    return true;
                }
                else
                {
                    // Passing false marks the link as disconnected, so Heartbeat retries on its
                    // next round.
                    if (this.language == "zh-CN")
                        UpdateStatusDisplay("连接设备失败!", Color.Red, false);
                    else
                        UpdateStatusDisplay("Device connection failure!", Color.Red, false);
                    return false;
                }
            }
            catch (Exception e)
            {
                // Shows a message box from the heartbeat thread when opening throws.
                if (this.language == "zh-CN")
                    MessageBox.Show("连接设备失败!\r\n" + e.Message, "错误");
                else
                    MessageBox.Show("Device connection failure!\r\n" + e.Message, "Error");
                return false;
            }
        }

        /// <summary>
        ///  发送心跳
        /// </summary>
        private bool SendHeartbeat()
        {
            try
            {
                // Two fixed frames, chosen by the device type found in ConnectDevice, each padded
                // to the report size like command frames.
                string frame = "120000000000D24E";
                if (SysPara.IsVIA)
                    frame = "1200000000000587";
                byte[] buffer = PublicCode.HexStr2Bytes(frame.PadRight(SysPara.FrameDataLen * 2, '0'));
                // Success means the report was sent. No reply is awaited, and DataReceive ignores
                // heartbeat replies when it chains commands.
                if (keyBoard.SendBytes(buffer) == 0)
                {
                    SysPara.connectFlag = true;
                    UpdateStatusDisplay("", Color.Black, true);
                    return true;
                }
                else
                {
                    // A failed send clears the device-info label and marks the link disconnected.
                    SysPara.connectFlag = false;
                    this.Invoke(new Action(() => this.tsslDeviceInfo.Text = ""));
                    UpdateStatusDisplay("", Color.Black, false);
                    return false;
                }
            }
            catch
            {
                // An exception only clears connectFlag and leaves the status bar unchanged.
                SysPara.connectFlag = false;
                return false;
            }
        }

        /// <summary>
        /// 更新状态栏
        /// </summary>
        /// <param name="message">显示信息</param>
        /// <param name="color">信息显示颜色</param>
        private void UpdateStatusDisplay(string message, Color color, bool connectState)
        {
            try
            {
                // Runs on the caller's thread before any marshalling. Every status message
                // therefore also sets the connection state, and a false here makes Heartbeat
                // reconnect.
                SysPara.connectFlag = connectState;
                // Called from worker threads, so it re-invokes itself on the UI thread and returns
                // there.
                if (this.statusStrip1.InvokeRequired)
                {
                    DelegateStatusDisplay setdisplay = new DelegateStatusDisplay(UpdateStatusDisplay);
                    this.Invoke(setdisplay, new object[] { message, color, connectState });
                }
                else
                {
                    this.tsslMsg.Text = message;
                    this.tsslMsg.ForeColor = color;
                    // Changes the strip icon and its tooltip to match the connection state.
                    if (connectState)
                    {
                        this.tsslConnectState.Image = Properties.Resources.connect_32px;
                        if (this.language == "zh-CN")
                            this.tsslConnectState.ToolTipText = "已连接";
                        else
                            this.tsslConnectState.ToolTipText = "Connected";
                    }
                    else
                    {
                        this.tsslConnectState.Image = Properties.Resources.disconnect_32px;
                        if (this.language == "zh-CN")
                            this.tsslConnectState.ToolTipText = "断开连接";
                        else
                            this.tsslConnectState.ToolTipText = "Disconnect";
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// 更新状态栏
        /// </summary>
        /// <param name="operateMark">操作标志</param>
        private void UpdateOperateProgressDisplay(bool operateMark)
        {
            try
            {
                // Marshals to the UI thread the same way as UpdateStatusDisplay.
                if (this.statusStrip1.InvokeRequired)
                {
                    DelegateOperateProgressDisplay setdisplay = new DelegateOperateProgressDisplay(UpdateOperateProgressDisplay);
                    this.Invoke(setdisplay, new object[] { operateMark });
                }
                else
                {
                    this.progressBar.Visible = operateMark;
                }
            }
            catch { }
        }

        /// <summary>
        /// 断开连接
        /// </summary>
        private void DisConnectDevice()
        {
            try
            {
                // Closing the device and showing a red, empty, disconnected status also clears
                // connectFlag.
                keyBoard.CloseDevice();
                UpdateStatusDisplay("", Color.Red, false);
            }
            catch (Exception e)
            {
                if (this.language == "zh-CN")
                    MessageBox.Show("断开连接失败!\r\n" + e.Message, "错误");
                else
                    MessageBox.Show("Disconnection failure!\r\n" + e.Message, "Error");
            }
        }

        /// <summary>
        /// 读取设备信息
        /// </summary>
        private void ReadDeviceInfo()
        {
            // The versions are cleared first, so the values left afterward come from this device's
            // replies.
            SysPara.SoftwareVer = "";
            SysPara.HardwareVer = "";
            this.Invoke(new Action(() => tsslDeviceInfo.Text = ""));

            // Three commands chained by DataReceive: model id, hardware version, software version.
            commandList.Clear();
            Command command = new Command(CommandType.GetDeviceModelID);
            commandList.Add(command);
            command = new Command(CommandType.GetHardwareVersion);
            commandList.Add(command);
            command = new Command(CommandType.GetSoftwareVersion);
            commandList.Add(command);

            // The index is set before the flag that SendDatas polls.
            this.sendCommandIndex = 0;
            this.sendCommandFlag = true;
        }

        /// <summary>
        /// 数据接收回调函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DataReceive(object sender, HidDevice.report e)
        {
            try
            {
                // A short report changes nothing, and the reply timer keeps running.
                if (e.reportBuff.Length < SysPara.FrameDataLen)
                    return;

                // Marks the exchange finished before parsing, so a later timer tick cannot report
                // a timeout for it.
                SysPara.commFlag = false;
                // Replies come on the HID reader's thread; the timer is stopped on the UI thread,
                // where it ticks and where it was started.
                this.Invoke(new Action(() => timer1.Enabled = false));
                byte[] rxBuffer = new byte[e.reportBuff.Length];
                Array.Copy(e.reportBuff, 0, rxBuffer, 0, e.reportBuff.Length);
                // This is only an initial value. AnalyticalData assigns commandType through its
                // ref parameter.
                CommandType commandType = CommandType.GetHardwareVersion;
                string receiveStr = PublicCode.Bytes2HexStr(rxBuffer);
                bool operateResult = false;
                string errMsg = "";
                int addr = 0;
                string returnData = "";
                // Fills commandType, operateResult, addr, returnData and errMsg through ref
                // parameters.
                bool parsed = kbProtocol.AnalyticalData(receiveStr, ref commandType, ref operateResult, ref addr, ref returnData, ref errMsg);
                if (parsed)
                {
                    this.OperateResultDisplay(commandType, operateResult, addr, returnData, errMsg);
                }
                else
                {
                    if (language == "zh-CN")
                        UpdateStatusDisplay("解析数据失败!", Color.Red, true);
                    else
                        UpdateStatusDisplay("Failed to parse data!", Color.Red, true);
                }

                // If parsing failed, operateResult stays false and the sequence stops below.
                // Heartbeat replies never move the queue.
                if (commandType != CommandType.OnlineHeartbeat)
                {
                    if (operateResult)
                    {
                        // Example with the three commands from ReadDeviceInfo: a good reply at
                        // index 0 waits CommandTimeDelay, then sends index 1. A good reply at
                        // index 2 fails the test 2 < 2 and hides the progress bar.
                        if (this.sendCommandIndex < commandList.Count - 1)
                        {
                            Thread.Sleep(SysPara.CommandTimeDelay);//延时
                            this.sendCommandIndex++;
                            this.sendCommandFlag = true;
                        }
                        else
                        {
                            this.UpdateOperateProgressDisplay(false);
                        }
                    }
                    else
                    {
                        // A failed reply stops the sequence. The remaining commands are not sent.
                        this.UpdateOperateProgressDisplay(false);
                    }
                }

            }
            catch
            {
                SysPara.commFlag = false;
                UpdateOperateProgressDisplay(false);
                if (language == "zh-CN")
                    UpdateStatusDisplay("接收数据异常!", Color.Red, true);
                else
                    UpdateStatusDisplay("Abnormal receiving data!", Color.Red, true);
            }
        }

        /// <summary>
        /// 执行操作结果显示
        /// </summary>
        /// <param name="commandType"></param>
        /// <param name="operateResult"></param>
        /// <param name="addr"></param>
        /// <param name="returnData"></param>
        /// <param name="errMsg"></param>
        private void OperateResultDisplay(CommandType commandType, bool operateResult, int addr, String returnData, String errMsg)
        {
            try
            {
                // Marshals to the UI thread, so the labels and SysPara values below are written
                // there.
                if (statusStrip1.InvokeRequired)
                {
                    DelegateOperateResultDisplay setdisplay = new DelegateOperateResultDisplay(OperateResultDisplay);
                    this.Invoke(setdisplay, new object[] { commandType, operateResult, addr, returnData, errMsg });
                }
                else
                {
                    if (!operateResult)
                    {
                        // Any error text from the parser is appended to the failure message.
                        if (errMsg != "")
                        {
                            if (language == "zh-CN")
                                UpdateStatusDisplay("操作失败!" + errMsg, Color.Red, true);
                            else
                                UpdateStatusDisplay("The operation failure!" + errMsg, Color.Red, true);
                        }
                        else
                        {
                            if (language == "zh-CN")
                                UpdateStatusDisplay("操作失败!", Color.Red, true);
                            else
                                UpdateStatusDisplay("The operation failure!", Color.Red, true);
                        }
                    }
                    else
                    {
                        switch (commandType)
                        {
                            case CommandType.GetDeviceModelID:
                                SysPara.ModelID = returnData;
                                // Shows the model name that PublicCode.GetDeviceModel maps from
                                // the stored id.
                                tsslDeviceInfo.Text = PublicCode.GetDeviceModel(SysPara.ModelID);
                                break;
                            case CommandType.GetHardwareVersion:
                                SysPara.HardwareVer = returnData.Trim();
                                break;
                            case CommandType.GetSoftwareVersion:
                                // The software version is the last reply of the ReadDeviceInfo
                                // sequence, so the upgrade step is decided here.
                                SysPara.SoftwareVer = returnData.Trim();
                                if(SysPara.AllowToUpgrade)
                                {
                                    // Cleared first, so the step runs once for each EnterDFU
                                    // success. It waits one second before queueing anything.
                                    SysPara.AllowToUpgrade = false;
                                    Thread.Sleep(1000);
                                    // A pending factory restore comes before the automatic DFU
                                    // switch. Only one of them is queued.
                                    if (SysPara.RestoreFactoryFlag)
                                    {
                                        SysPara.RestoreFactoryFlag = false;
                                        if (this.language == "zh-CN")
                                            UpdateStatusDisplay("正在恢复出厂设置...", Color.Orange, true);
                                        else
                                            UpdateStatusDisplay("Restoring factory Settings...", Color.Orange, true);
                                        RestoreFactory();
                                    }
                                    else if(SysPara.AutoDFUModeSwitch)
                                    {
                                        if (this.language == "zh-CN")
                                            UpdateStatusDisplay("正在切换到DFU模式...", Color.Orange, true);
                                        else
                                            UpdateStatusDisplay("Switching to DFU mode...", Color.Orange, true);
                                        SetDFUmode();
                                    }
                                    this.bSendHeartbeat = true;
                                }
                                else
                                {
                                    // If AllowToUpgrade is not set, this version reply only
                                    // reports the device as unsupported.
                                    if (this.language == "zh-CN")
                                        UpdateStatusDisplay("不支持该机型！", Color.Red, true);
                                    else
                                        UpdateStatusDisplay("This device is not supported！", Color.Red, true);
                                }
                                break;
                            case CommandType.EnterDFU:
                                // Enables the upgrade step for the next software-version reply.
                                // That reply comes from a later ReadDeviceInfo, which only
                                // ConnectDevice queues.
                                SysPara.AllowToUpgrade = true;
                                UpdateControlStateEvent(true);
                                // Arms a factory restore for that next version reply, when the
                                // restore switch is on.
                                if (SysPara.RestoreFactorySwitch)
                                    SysPara.RestoreFactoryFlag = true;
                                break;
                            case CommandType.ParaRestoreTheFactory:
                                if (this.language == "zh-CN")
                                    UpdateStatusDisplay("下载完成.", Color.Green, true);
                                else
                                    UpdateStatusDisplay("Download completes.", Color.Green, true);
                                break;
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Queues a single EnterDFU command. Also reached through FormConnection's event.
        /// </summary>
        private void SetDFUmode()
        {
            commandList.Clear();
            Command command = new Command(CommandType.EnterDFU);
            commandList.Add(command);

            this.sendCommandIndex = 0;
            this.sendCommandFlag = true;
        }

        /// <summary>
        /// Queues a single factory-restore command. Its success shows the download-complete
        /// message.
        /// </summary>
        private void RestoreFactory()
        {
            commandList.Clear();
            Command command = new Command(CommandType.ParaRestoreTheFactory);
            commandList.Add(command);

            this.sendCommandIndex = 0;
            this.sendCommandFlag = true;
        }

        /// <summary>
        /// Reply timeout of the command just sent: after 3 ticks without DataReceive the command
        /// ends and the status bar says so.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            // Example: with a 1000 ms interval, ticks 1 and 2 return early, and tick 3, about
            // three seconds after the send, times the command out.
            replyWaitTicks++;
            if (replyWaitTicks < 3)
                return;

            // Stops the timer and ends the exchange, so DataReceive and SendDatas no longer count
            // this command as pending.
            timer1.Enabled = false;
            SysPara.commFlag = false;
            UpdateOperateProgressDisplay(false);
            // Passing true keeps the link marked connected, so a timeout does not trigger a
            // reconnect.
            if (this.language == "zh-CN")
                UpdateStatusDisplay("命令响应超时!", Color.Red, true);
            else
                UpdateStatusDisplay("Command response timeout!", Color.Red, true);
        }
    }
}
