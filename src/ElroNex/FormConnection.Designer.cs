namespace ElroNex
{
    partial class FormConnection
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormConnection));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.comboBox_PortType = new System.Windows.Forms.ComboBox();
            this.label10 = new System.Windows.Forms.Label();
            this.comboBoxBootOption = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.comboBoxTimeout = new System.Windows.Forms.ComboBox();
            this.comboBoxBootSwitch = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBoxParity = new System.Windows.Forms.ComboBox();
            this.comboBoxDataBits = new System.Windows.Forms.ComboBox();
            this.comboBoxBaudRate = new System.Windows.Forms.ComboBox();
            this.comboBoxPortName = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.buttonBack = new System.Windows.Forms.Button();
            this.buttonNext = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.button_DeleteFile = new System.Windows.Forms.Button();
            this.listView_MultiFileList = new System.Windows.Forms.ListView();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
            this.button_AddFile = new System.Windows.Forms.Button();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.label11 = new System.Windows.Forms.Label();
            this.labelTarget = new System.Windows.Forms.Label();
            this.textBoxFileName = new System.Windows.Forms.TextBox();
            this.labelFileSize = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.labelStatus = new System.Windows.Forms.Label();
            this.labelOperation = new System.Windows.Forms.Label();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.textBoxInfo = new System.Windows.Forms.TextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.labelTime = new System.Windows.Forms.Label();
            this.labelProgress = new System.Windows.Forms.Label();
            this.progressBarOperation = new System.Windows.Forms.ProgressBar();
            this.timerOperation = new System.Windows.Forms.Timer(this.components);
            this.ckAutoUpdate = new System.Windows.Forms.CheckBox();
            this.label8 = new System.Windows.Forms.Label();
            this.comboBoxLanguage = new System.Windows.Forms.ComboBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.cbDFU = new System.Windows.Forms.CheckBox();
            this.btnDFU = new System.Windows.Forms.Button();
            this.listView_DFUDevice = new DoubleBufferListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.btnUpdate = new System.Windows.Forms.Button();
            this.btnSelectFile = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.comboBox_PortType);
            this.groupBox1.Controls.Add(this.label10);
            this.groupBox1.Controls.Add(this.comboBoxBootOption);
            this.groupBox1.Controls.Add(this.label9);
            this.groupBox1.Controls.Add(this.comboBoxTimeout);
            this.groupBox1.Controls.Add(this.comboBoxBootSwitch);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.comboBoxParity);
            this.groupBox1.Controls.Add(this.comboBoxDataBits);
            this.groupBox1.Controls.Add(this.comboBoxBaudRate);
            this.groupBox1.Controls.Add(this.comboBoxPortName);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.listView_DFUDevice);
            this.groupBox1.ForeColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // comboBox_PortType
            // 
            this.comboBox_PortType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_PortType.FormattingEnabled = true;
            this.comboBox_PortType.Items.AddRange(new object[] {
            resources.GetString("comboBox_PortType.Items"),
            resources.GetString("comboBox_PortType.Items1")});
            resources.ApplyResources(this.comboBox_PortType, "comboBox_PortType");
            this.comboBox_PortType.Name = "comboBox_PortType";
            this.comboBox_PortType.SelectionChangeCommitted += new System.EventHandler(this.comboBox_PortType_SelectionChangeCommitted);
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // comboBoxBootOption
            // 
            this.comboBoxBootOption.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxBootOption.FormattingEnabled = true;
            this.comboBoxBootOption.Items.AddRange(new object[] {
            resources.GetString("comboBoxBootOption.Items"),
            resources.GetString("comboBoxBootOption.Items1"),
            resources.GetString("comboBoxBootOption.Items2"),
            resources.GetString("comboBoxBootOption.Items3"),
            resources.GetString("comboBoxBootOption.Items4"),
            resources.GetString("comboBoxBootOption.Items5"),
            resources.GetString("comboBoxBootOption.Items6"),
            resources.GetString("comboBoxBootOption.Items7"),
            resources.GetString("comboBoxBootOption.Items8"),
            resources.GetString("comboBoxBootOption.Items9"),
            resources.GetString("comboBoxBootOption.Items10"),
            resources.GetString("comboBoxBootOption.Items11"),
            resources.GetString("comboBoxBootOption.Items12")});
            resources.ApplyResources(this.comboBoxBootOption, "comboBoxBootOption");
            this.comboBoxBootOption.Name = "comboBoxBootOption";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // comboBoxTimeout
            // 
            this.comboBoxTimeout.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTimeout.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxTimeout, "comboBoxTimeout");
            this.comboBoxTimeout.Name = "comboBoxTimeout";
            // 
            // comboBoxBootSwitch
            // 
            this.comboBoxBootSwitch.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxBootSwitch.FormattingEnabled = true;
            this.comboBoxBootSwitch.Items.AddRange(new object[] {
            resources.GetString("comboBoxBootSwitch.Items"),
            resources.GetString("comboBoxBootSwitch.Items1")});
            resources.ApplyResources(this.comboBoxBootSwitch, "comboBoxBootSwitch");
            this.comboBoxBootSwitch.Name = "comboBoxBootSwitch";
            this.comboBoxBootSwitch.SelectedIndexChanged += new System.EventHandler(this.comboBoxBootSwitch_SelectedIndexChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // comboBoxParity
            // 
            this.comboBoxParity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxParity.FormattingEnabled = true;
            this.comboBoxParity.Items.AddRange(new object[] {
            resources.GetString("comboBoxParity.Items"),
            resources.GetString("comboBoxParity.Items1"),
            resources.GetString("comboBoxParity.Items2")});
            resources.ApplyResources(this.comboBoxParity, "comboBoxParity");
            this.comboBoxParity.Name = "comboBoxParity";
            // 
            // comboBoxDataBits
            // 
            this.comboBoxDataBits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDataBits.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxDataBits, "comboBoxDataBits");
            this.comboBoxDataBits.Name = "comboBoxDataBits";
            // 
            // comboBoxBaudRate
            // 
            this.comboBoxBaudRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxBaudRate.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxBaudRate, "comboBoxBaudRate");
            this.comboBoxBaudRate.Name = "comboBoxBaudRate";
            // 
            // comboBoxPortName
            // 
            this.comboBoxPortName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPortName.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxPortName, "comboBoxPortName");
            this.comboBoxPortName.Name = "comboBoxPortName";
            this.comboBoxPortName.SelectionChangeCommitted += new System.EventHandler(this.comboBoxPortName_SelectionChangeCommitted);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // buttonBack
            // 
            resources.ApplyResources(this.buttonBack, "buttonBack");
            this.buttonBack.Name = "buttonBack";
            this.buttonBack.UseVisualStyleBackColor = true;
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
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 2000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.btnSelectFile);
            this.groupBox3.Controls.Add(this.button_DeleteFile);
            this.groupBox3.Controls.Add(this.listView_MultiFileList);
            this.groupBox3.Controls.Add(this.button_AddFile);
            this.groupBox3.ForeColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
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
            this.listView_MultiFileList.BackColor = System.Drawing.SystemColors.ControlDark;
            this.listView_MultiFileList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader5,
            this.columnHeader6,
            this.columnHeader7,
            this.columnHeader8});
            resources.ApplyResources(this.listView_MultiFileList, "listView_MultiFileList");
            this.listView_MultiFileList.FullRowSelect = true;
            this.listView_MultiFileList.GridLines = true;
            this.listView_MultiFileList.HideSelection = false;
            this.listView_MultiFileList.Name = "listView_MultiFileList";
            this.listView_MultiFileList.UseCompatibleStateImageBehavior = false;
            this.listView_MultiFileList.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader5
            // 
            resources.ApplyResources(this.columnHeader5, "columnHeader5");
            // 
            // columnHeader6
            // 
            resources.ApplyResources(this.columnHeader6, "columnHeader6");
            // 
            // columnHeader7
            // 
            resources.ApplyResources(this.columnHeader7, "columnHeader7");
            // 
            // columnHeader8
            // 
            resources.ApplyResources(this.columnHeader8, "columnHeader8");
            // 
            // button_AddFile
            // 
            resources.ApplyResources(this.button_AddFile, "button_AddFile");
            this.button_AddFile.Name = "button_AddFile";
            this.button_AddFile.UseVisualStyleBackColor = true;
            this.button_AddFile.Click += new System.EventHandler(this.button_AddFile_Click);
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.label11);
            this.groupBox5.Controls.Add(this.labelTarget);
            this.groupBox5.Controls.Add(this.textBoxFileName);
            this.groupBox5.Controls.Add(this.labelFileSize);
            this.groupBox5.Controls.Add(this.label12);
            this.groupBox5.Controls.Add(this.label13);
            this.groupBox5.Controls.Add(this.label14);
            this.groupBox5.Controls.Add(this.label15);
            this.groupBox5.Controls.Add(this.labelStatus);
            this.groupBox5.Controls.Add(this.labelOperation);
            resources.ApplyResources(this.groupBox5, "groupBox5");
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.TabStop = false;
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.label11.Name = "label11";
            // 
            // labelTarget
            // 
            resources.ApplyResources(this.labelTarget, "labelTarget");
            this.labelTarget.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.labelTarget.Name = "labelTarget";
            // 
            // textBoxFileName
            // 
            this.textBoxFileName.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.textBoxFileName.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxFileName.ForeColor = System.Drawing.SystemColors.HotTrack;
            resources.ApplyResources(this.textBoxFileName, "textBoxFileName");
            this.textBoxFileName.Name = "textBoxFileName";
            this.textBoxFileName.ReadOnly = true;
            // 
            // labelFileSize
            // 
            resources.ApplyResources(this.labelFileSize, "labelFileSize");
            this.labelFileSize.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.labelFileSize.Name = "labelFileSize";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.label12.Name = "label12";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.label13.Name = "label13";
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.label14.Name = "label14";
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.label15.Name = "label15";
            // 
            // labelStatus
            // 
            resources.ApplyResources(this.labelStatus, "labelStatus");
            this.labelStatus.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.labelStatus.Name = "labelStatus";
            // 
            // labelOperation
            // 
            resources.ApplyResources(this.labelOperation, "labelOperation");
            this.labelOperation.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.labelOperation.Name = "labelOperation";
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.textBoxInfo);
            this.groupBox6.Controls.Add(this.label16);
            this.groupBox6.Controls.Add(this.labelTime);
            this.groupBox6.Controls.Add(this.labelProgress);
            this.groupBox6.Controls.Add(this.progressBarOperation);
            resources.ApplyResources(this.groupBox6, "groupBox6");
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.TabStop = false;
            // 
            // textBoxInfo
            // 
            this.textBoxInfo.BackColor = System.Drawing.SystemColors.ControlDark;
            this.textBoxInfo.ForeColor = System.Drawing.SystemColors.HotTrack;
            resources.ApplyResources(this.textBoxInfo, "textBoxInfo");
            this.textBoxInfo.Name = "textBoxInfo";
            this.textBoxInfo.ReadOnly = true;
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.label16.Name = "label16";
            // 
            // labelTime
            // 
            resources.ApplyResources(this.labelTime, "labelTime");
            this.labelTime.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.labelTime.Name = "labelTime";
            // 
            // labelProgress
            // 
            resources.ApplyResources(this.labelProgress, "labelProgress");
            this.labelProgress.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.labelProgress.Name = "labelProgress";
            // 
            // progressBarOperation
            // 
            this.progressBarOperation.ForeColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.progressBarOperation, "progressBarOperation");
            this.progressBarOperation.Name = "progressBarOperation";
            // 
            // timerOperation
            // 
            this.timerOperation.Interval = 1000;
            this.timerOperation.Tick += new System.EventHandler(this.timerOperation_Tick);
            // 
            // ckAutoUpdate
            // 
            resources.ApplyResources(this.ckAutoUpdate, "ckAutoUpdate");
            this.ckAutoUpdate.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.ckAutoUpdate.Name = "ckAutoUpdate";
            this.ckAutoUpdate.UseVisualStyleBackColor = true;
            this.ckAutoUpdate.CheckedChanged += new System.EventHandler(this.ckAutoUpdate_CheckedChanged);
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.label8.Name = "label8";
            // 
            // comboBoxLanguage
            // 
            this.comboBoxLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxLanguage.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxLanguage, "comboBoxLanguage");
            this.comboBoxLanguage.Name = "comboBoxLanguage";
            this.comboBoxLanguage.SelectionChangeCommitted += new System.EventHandler(this.comboBoxLanguage_SelectionChangeCommitted);
            // 
            // checkBox1
            // 
            this.checkBox1.Checked = true;
            this.checkBox1.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.checkBox1, "checkBox1");
            this.checkBox1.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // cbDFU
            // 
            this.cbDFU.Checked = true;
            this.cbDFU.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.cbDFU, "cbDFU");
            this.cbDFU.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.cbDFU.Name = "cbDFU";
            this.cbDFU.UseVisualStyleBackColor = true;
            this.cbDFU.CheckedChanged += new System.EventHandler(this.cbDFU_CheckedChanged);
            // 
            // btnDFU
            // 
            resources.ApplyResources(this.btnDFU, "btnDFU");
            this.btnDFU.Name = "btnDFU";
            this.btnDFU.UseVisualStyleBackColor = true;
            this.btnDFU.Click += new System.EventHandler(this.btnDFU_Click);
            // 
            // listView_DFUDevice
            // 
            this.listView_DFUDevice.BackColor = System.Drawing.SystemColors.ControlDark;
            this.listView_DFUDevice.CheckBoxes = true;
            this.listView_DFUDevice.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4});
            resources.ApplyResources(this.listView_DFUDevice, "listView_DFUDevice");
            this.listView_DFUDevice.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.listView_DFUDevice.GridLines = true;
            this.listView_DFUDevice.HideSelection = false;
            this.listView_DFUDevice.Name = "listView_DFUDevice";
            this.listView_DFUDevice.UseCompatibleStateImageBehavior = false;
            this.listView_DFUDevice.View = System.Windows.Forms.View.Details;
            this.listView_DFUDevice.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listView_DFUDevice_ItemChecked);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // columnHeader3
            // 
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            // 
            // columnHeader4
            // 
            resources.ApplyResources(this.columnHeader4, "columnHeader4");
            // 
            // btnUpdate
            // 
            this.btnUpdate.Image = global::ElroNex.Properties.Resources.down;
            resources.ApplyResources(this.btnUpdate, "btnUpdate");
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.UseVisualStyleBackColor = true;
            this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
            // 
            // btnSelectFile
            // 
            resources.ApplyResources(this.btnSelectFile, "btnSelectFile");
            this.btnSelectFile.Image = global::ElroNex.Properties.Resources.file32;
            this.btnSelectFile.Name = "btnSelectFile";
            this.btnSelectFile.UseVisualStyleBackColor = true;
            this.btnSelectFile.Click += new System.EventHandler(this.btnSelectFile_Click);
            // 
            // FormConnection
            // 
            this.AllowDrop = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.ControlBox = false;
            this.Controls.Add(this.btnDFU);
            this.Controls.Add(this.cbDFU);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.comboBoxLanguage);
            this.Controls.Add(this.ckAutoUpdate);
            this.Controls.Add(this.groupBox6);
            this.Controls.Add(this.groupBox5);
            this.Controls.Add(this.btnUpdate);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonNext);
            this.Controls.Add(this.buttonBack);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormConnection";
            this.Load += new System.EventHandler(this.FormConnection_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button buttonBack;
        private System.Windows.Forms.Button buttonNext;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboBoxTimeout;
        private System.Windows.Forms.ComboBox comboBoxBootSwitch;
        private System.Windows.Forms.ComboBox comboBoxParity;
        private System.Windows.Forms.ComboBox comboBoxDataBits;
        private System.Windows.Forms.ComboBox comboBoxBaudRate;
        private System.Windows.Forms.ComboBox comboBoxPortName;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox comboBoxBootOption;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.ComboBox comboBox_PortType;
        private System.Windows.Forms.Label label10;
        private DoubleBufferListView listView_DFUDevice;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        public System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button button_DeleteFile;
        private System.Windows.Forms.ListView listView_MultiFileList;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.ColumnHeader columnHeader6;
        private System.Windows.Forms.ColumnHeader columnHeader7;
        private System.Windows.Forms.ColumnHeader columnHeader8;
        private System.Windows.Forms.Button button_AddFile;
        private System.Windows.Forms.Button btnUpdate;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.TextBox textBoxFileName;
        private System.Windows.Forms.Label labelFileSize;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label labelStatus;
        private System.Windows.Forms.Label labelOperation;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.TextBox textBoxInfo;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label labelTime;
        private System.Windows.Forms.Label labelProgress;
        private System.Windows.Forms.ProgressBar progressBarOperation;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label labelTarget;
        private System.Windows.Forms.Timer timerOperation;
        private System.Windows.Forms.CheckBox ckAutoUpdate;
        private System.Windows.Forms.Button btnSelectFile;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ComboBox comboBoxLanguage;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.CheckBox cbDFU;
        private System.Windows.Forms.Button btnDFU;
    }
}
