using System;
using System.Diagnostics;
using System.Windows.Forms;
using RenvaTix;

namespace ElroNex
{
    /// <summary>
    /// Wizard page that runs the operation FormOperation left in CBootLoader.m_ObOperation and
    /// shows its name, file, progress, time and result. Back is closed while it runs; Cancel is
    /// open only then.
    /// </summary>
    public partial class FormProgress : Form
    {
        private FormMain m_obMainForm;
        private CCom m_obCCom;
        private COperation m_obOperation;
        private Stopwatch stw = new Stopwatch();

        public FormProgress(FormMain obMainForm, CCom obCCom)
        {
            this.InitializeComponent();

            this.m_obMainForm = obMainForm;
            this.m_obCCom = obCCom;

            this.Init();
        }

        /// <summary>
        /// Shows the part of the target name after the first underscore, then starts the
        /// operation.
        /// </summary>
        private void Init()
        {
            CBootLoader obBootLoader = null;
            if (this.m_obCCom != null)
            {
                obBootLoader = this.m_obCCom.m_ObBootLoader;
            }
            if (obBootLoader == null)
            {
                return;
            }
            if (obBootLoader.m_ObDevice != null && obBootLoader.m_ObDevice.m_CMapping != null)
            {
                string strTemp = obBootLoader.m_ObDevice.m_CMapping.m_StrTarget;
                if (strTemp.IndexOf('_') >= 0)
                {
                    this.labelTarget.Text = strTemp.Split('_')[1].Trim();
                }
            }

            this.Start(obBootLoader);
        }

        /// <summary>
        /// The info delegate is attached before Start so no early report is missed. The reports
        /// come from the operation's thread and wait until this page's window belongs to the UI
        /// thread: under Mono the handle counts as created while the window is still being made,
        /// and Invoke would then run a report on the operation's thread before the controls exist.
        /// </summary>
        private void Start(CBootLoader obBootLoader)
        {
            this.m_obOperation = obBootLoader.m_ObOperation;

            if (this.m_obOperation != null)
            {
                this.buttonBack.Enabled = false;
                this.buttonCancel.Enabled = true;

                this.m_obOperation.SetOperationInfoDelegate(this.GetOperationInfo);

                this.m_obOperation.Start();

                this.stw.Start();
                this.timerOperation.Start();
            }
        }

        /// <summary>
        /// Runs on the UI thread at the end of the operation, however it ended.
        /// </summary>
        private void Stop()
        {
            if (this.m_obOperation != null)
            {
                this.m_obOperation.SetOperationInfoDelegate(null);
            }
            this.stw.Stop();
            this.timerOperation.Stop();
            this.labelTime.Text = (this.stw.Elapsed.ToString()).Substring(0, 8);
            this.buttonCancel.Enabled = false;
            this.buttonBack.Enabled = true;
        }

        /// <summary>
        /// Receives the operation's reports and hands them to the UI thread, once this page's
        /// window belongs to that thread (see Start).
        /// </summary>
        public void GetOperationInfo(COperation.InfoType Type, Object ob)
        {
            while (!(this.IsHandleCreated && this.InvokeRequired)) ;

            if (Type == COperation.InfoType.INIT)
            {
                Action<COperation.CInitInfo> ReportInitInfoAction = delegate(COperation.CInitInfo ObInfo)
                {
                    this.labelOperation.Text = CInfoStringName.GetInfoString(FormConnection.GetOperatioStringName(ObInfo.m_emType));

                    this.textBoxFileName.Text = ObInfo.m_strFilePath;

                    this.labelFileSize.Text = ObInfo.m_uiFileSize.ToString() + @"B";

                    this.OperatioDisplayControl(ObInfo.m_emType);

                    this.ShowInfoDirect(ObInfo.m_strName);

                    this.ShowInfo(@"Info_Progress_Running");
                };

                COperation.CInitInfo Info = ob as COperation.CInitInfo;

                this.Invoke(ReportInitInfoAction, Info);
            }
            else if (Type == COperation.InfoType.ACTION)
            {
                Action<COperation.CActionInfo> ReportActionInfoAction = delegate(COperation.CActionInfo ObInfo)
                {
                    this.labelStatus.Text = ObInfo.m_uiFileStatus.ToString() + @"B";

                    this.progressBarOperation.Value = ObInfo.m_iPercent;
                    this.labelProgress.Text = ObInfo.m_iPercent.ToString() + @"%";
                };

                COperation.CActionInfo Info = ob as COperation.CActionInfo;

                this.BeginInvoke(ReportActionInfoAction, Info);
            }
            else if (Type == COperation.InfoType.ABEND)
            {
                Action<COperation.CAbendInfo> ReportAbendInfoAction = delegate(COperation.CAbendInfo ObInfo)
                {
                    this.ShowInfo(CResult.GetInfoStringName(ObInfo.m_iResult));
                    this.Stop();
                };

                COperation.CAbendInfo Info = ob as COperation.CAbendInfo;

                this.BeginInvoke(ReportAbendInfoAction, Info);
            }
            else if (Type == COperation.InfoType.CANCEL)
            {
                Action<string> ReportOperationCancelAction = delegate(string Str)
                {
                    this.ShowInfo(@"Info_Progress_Operation_Cancel");
                    this.Stop();
                };

                this.BeginInvoke(ReportOperationCancelAction, new object[] { "" });
            }
            else if (Type == COperation.InfoType.DONE)
            {
                Action<string> ReportOperationDoneAction = delegate(string Str)
                {
                    COperation.Type OperationType = (ob as COperation.CBaseInfo).m_emType;
                    switch (OperationType)
                    {
                        case COperation.Type.ERASE:
                            this.ShowInfo(@"Info_Erase_Operation_Success");
                            break;
                        case COperation.Type.UPLOAD:
                            this.ShowInfo(@"Info_Upload_Operation_Success");
                            break;
                        case COperation.Type.FWCRC:
                            this.ShowInfo(@"Info_FWCRC_Operation_Success");
                            break;
                        case COperation.Type.READOUT_PROTECT:
                            this.ShowInfo(@"Info_EnableRP_Operation_Success");
                            break;
                        case COperation.Type.READOUT_UNPROTECT:
                            this.ShowInfo(@"Info_DisableRP_Operation_Success");
                            break;
                        case COperation.Type.WRITE_PROTECT:
                            this.ShowInfo(@"Info_EnableWP_Operation_Success");
                            break;
                        case COperation.Type.WRITE_UNPROTECT:
                            this.ShowInfo(@"Info_DisableWP_Operation_Success");
                            break;
                        case COperation.Type.DOWNLOAD:
                            // When serial writing was on, the next serial number is saved at once.
                            CDownload obDownload = (CDownload)this.m_obOperation;
                            if (obDownload.m_Parameters.m_bWriteSN == true)
                            {
                                CConfig.SetDownloadSNLastNum(obDownload.m_Parameters.m_uiSNNumber.ToString("X8"), true);
                            }
                            this.ShowInfo(@"Info_Progress_Operation_Success");
                            break;
                        default:
                            this.ShowInfo(@"Info_Progress_Operation_Success");
                            break;
                    }

                    this.Stop();
                };

                this.BeginInvoke(ReportOperationDoneAction, new object[] { "" });
            }
        }

        private void ShowInfo(string strName)
        {
            this.ShowInfoDirect(CInfoStringName.GetInfoString(strName));
        }

        private void ShowInfoDirect(string strText)
        {
            if (this.textBoxInfo.TextLength != 0)
            {
                this.textBoxInfo.AppendText("\r\n");
            }
            this.textBoxInfo.AppendText(strText);
        }

        /// <summary>
        /// Operations without a file grey out the file, size and status fields.
        /// </summary>
        private void OperatioDisplayControl(COperation.Type type)
        {
            bool bHasFile;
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
                    bHasFile = false;
                    break;
                default:
                    bHasFile = true;
                    break;
            }
            this.label3.Enabled = bHasFile;
            this.label4.Enabled = bHasFile;
            this.label5.Enabled = bHasFile;
            this.textBoxFileName.Enabled = bHasFile;
            this.labelFileSize.Enabled = bHasFile;
            this.labelStatus.Enabled = bHasFile;
        }

        /// <summary>
        /// TimeSpan's text starts with "hh:mm:ss" for spans under a day; the first 8 chars drop the
        /// fraction.
        /// </summary>
        private void timerOperation_Tick(object sender, EventArgs e)
        {
            this.labelTime.Text = (this.stw.Elapsed.ToString()).Substring(0, 8);
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            if (this.m_obOperation != null)
            {
                this.m_obOperation.Cancel();
            }
        }

        private void buttonBack_Click(object sender, EventArgs e)
        {
            if (!(this.m_obMainForm == null))
            {
                this.m_obMainForm.SetChildForm(FormMain.ChildFormType.OPERATION);
            }
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            if (!(this.m_obMainForm == null))
            {
                this.m_obMainForm.CloseForm();
            }
        }
    }
}
