/*
 * Shows details of the connected device's bootloader (version, boot ID, target, PID) as a page of
 * the main form, and lets the user turn on and configure an extra flash bank called Bank3: its
 * size, type name, hex FLASHDA offset and a remap flag. Values are loaded from CConfig in Init and
 * UseSPIMSetting, edited through the text-box handlers and the FormSPIMChoose dialog, and written
 * back to CConfig when Next is pressed. Whenever Bank3 is switched or its size changes,
 * mapingListFlash is rebuilt through InitFlashMappingList or SetBank3Size followed by AddItems.
 * All page changes go through FormMain.SetChildForm, and that step is skipped when no main form is
 * set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO.Ports;

using RenvaTix;

namespace ElroNex
{
    /// <summary>
    /// Built without a control box or border, and its height is clamped to the main form's panel,
    /// so it is shown as an embedded page rather than a free window.
    /// </summary>
    public class FormDeviceInfo : System.Windows.Forms.Form
    {
        /// <summary>
        /// Owning main form. It supplies panel height, the first-open flag and navigation; null is
        /// tolerated only by the checks around navigation.
        /// </summary>
        private FormMain m_obMainForm;
        /// <summary>
        /// Connection whose m_ObBootLoader supplies device data and the reconnect check; handlers
        /// that need it return early when it is null.
        /// </summary>
        private CCom m_obCCom;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button buttonBack;
        private System.Windows.Forms.Button buttonNext;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox comboBoxTarget;
        private System.Windows.Forms.TextBox textBoxPID;
        private System.Windows.Forms.TextBox textBoxBID;
        private System.Windows.Forms.TextBox textBoxVersion;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label10;
        private MapingList mapingListFlash;
        private System.Windows.Forms.CheckBox checkBoxBank3;
        private System.Windows.Forms.TextBox textBoxBank3Size;
        private System.Windows.Forms.Label labelBank3Size;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button button_SPIMTypeChoose;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox textBoxBank3FLASHDA;
        private System.Windows.Forms.Label labelBank3FLASHDA;
        private System.Windows.Forms.TextBox textBoxBank3Type;
        private System.Windows.Forms.Label labelBank3Type;
        private System.Windows.Forms.CheckBox checkBox_Remap;

        /// <summary>
        /// Only builds the controls; no device data is loaded and both reference fields stay null.
        /// </summary>
        public FormDeviceInfo()
        {
            InitializeComponent();
        }

        /// <summary>
        /// InitializeComponent must run before Init, because Init writes into the controls it
        /// creates.
        /// </summary>
        public FormDeviceInfo(FormMain obMainForm, CCom obCCom)
        {
            this.InitializeComponent();

            this.m_obMainForm = obMainForm;
            this.m_obCCom = obCCom;
            int nPanelHeight = this.m_obMainForm.PannelHeight;

            // A page taller than the host panel is shrunk to fit; a shorter one keeps its designed
            // height.
            if (this.Height > nPanelHeight)
            {
                this.Height = nPanelHeight;
            }

            this.Init();
        }

        /// <summary>
        /// Fills the device fields, then decides from the device serial, port type and device name
        /// whether Bank3 can be enabled and whether the remap option is shown. The mapping list is
        /// built last because it reads the Bank3 checkbox and size text that UseSPIMSetting may
        /// have just set.
        /// </summary>
        private void Init()
        {
            CBootLoader obBootLoader = null;
            if (this.m_obCCom != null)
            {
                obBootLoader = this.m_obCCom.m_ObBootLoader;
            }
            this.InitDeviceInfo(obBootLoader);

            // The serial string must be numeric; int.Parse throws otherwise. Values 1 and 2 allow
            // Bank3 except on the "USB DFU" port; 4 also excludes two named device models; 5 and
            // any unlisted value always disable Bank3; 7 and 8 always allow it.
            int nPeripheralSerial = int.Parse(obBootLoader.m_ObDevice.m_StrSerial);
            if (nPeripheralSerial == 1 || nPeripheralSerial == 2)
            {
                if (CConfig.GetPortType() == "USB DFU")
                {
                    this.checkBoxBank3.Enabled = false;
                }
                else
                {
                    this.UseSPIMSetting();
                }
                this.checkBox_Remap.Visible = false;
            }
            else if (nPeripheralSerial == 4)
            {
                if (CConfig.GetPortType() == "USB DFU")
                {
                    if (obBootLoader.m_ObDevice.m_StrName == "AT32F413KCU7-4" || obBootLoader.m_ObDevice.m_StrName == "AT32F413KBU7-4")
                    {
                        this.checkBoxBank3.Enabled = false;
                    }
                    else
                    {
                        this.UseSPIMSetting();
                    }
                    this.checkBox_Remap.Visible = false;
                }
                else
                {
                    // For serial 4 on a non-DFU port, the two named models still get Bank3
                    // settings but never see the remap option.
                    if (obBootLoader.m_ObDevice.m_StrName == "AT32F413KCU7-4" || obBootLoader.m_ObDevice.m_StrName == "AT32F413KBU7-4")
                    {
                        this.checkBox_Remap.Visible = false;
                    }
                    else
                    {
                        this.checkBox_Remap.Visible = true;
                    }
                    this.UseSPIMSetting();
                }
            }
            else if (nPeripheralSerial == 5)
            {
                this.checkBoxBank3.Enabled = false;
                this.checkBox_Remap.Visible = false;
            }
            else if (nPeripheralSerial == 7 || nPeripheralSerial == 8)
            {
                if (CConfig.GetPortType() == "USB DFU")
                {
                    this.checkBox_Remap.Visible = false;
                }
                else
                {
                    this.checkBox_Remap.Visible = true;
                }
                this.UseSPIMSetting();
            }
            else
            {
                this.checkBoxBank3.Enabled = false;
                this.checkBox_Remap.Visible = false;
            }
            this.InitFlashMappingList(obBootLoader);
        }

        /// <summary>
        /// Enables Bank3 and restores its saved state. Changing Checked here raises
        /// checkBoxBank3_CheckedChanged, which enables the group controls and rebuilds the mapping
        /// list.
        /// </summary>
        private void UseSPIMSetting()
        {
            this.checkBoxBank3.Enabled = true;
            // On the main form's first opening, Bank3 starts unchecked whatever was saved. The
            // flag is then cleared, so later openings restore the stored "true"/"false" value.
            if (this.m_obMainForm.firstOpenFlag == true)
            {
                this.checkBoxBank3.Checked = false;
                this.m_obMainForm.firstOpenFlag = false;
            }
            else if (CConfig.GetExtBank3Flag() == "true")
            {
                this.checkBoxBank3.Checked = true;
            }
            else
            {
                this.checkBoxBank3.Checked = false;
            }

            // Assigning these texts raises their TextChanged handlers. The size handler rebuilds
            // the list when Bank3 is checked, and the FLASHDA handler saves and clamps the offset.
            this.textBoxBank3Size.Text = CConfig.GetEnBank3FlashSize();
            this.textBoxBank3Type.Text = CConfig.GetEnBank3FlashTypeName();
            this.textBoxBank3FLASHDA.Text = CConfig.GetEnBank3FlashDA();
            if (CConfig.GetSPIMRemapFlag() == "true")
            {
                this.checkBox_Remap.Checked = true;
            }
            else
            {
                this.checkBox_Remap.Checked = false;
            }
        }

        /// <summary>
        /// A null bootloader leaves version, boot ID, target and PID empty.
        /// </summary>
        private void InitDeviceInfo(CBootLoader obBootLoader)
        {
            CDevice obDevice = null;
            if (obBootLoader != null)
            {
                obDevice = obBootLoader.m_ObDevice;
                string strBootVersion = null;
                string strBootID = null;
                obBootLoader.GetVersion(out strBootVersion, out strBootID);
                this.textBoxVersion.Text = strBootVersion;
                this.textBoxBID.Text = strBootID;
                // When GetVersion returns "NA" as the boot ID, the ID is requested again through
                // GetBID and replaces the shown value.
                if (strBootID == "NA") //old bootloader
                {
                    obBootLoader.GetBID(out strBootID);
                    this.textBoxBID.Text = strBootID;
                }
            }
            if (obDevice != null)
            {
                //Target中只包含Device的名称
                this.comboBoxTarget.Items.Add(obDevice.m_StrTarget);
                // The combo box holds exactly one entry, so index 0 is always valid after the Add.
                this.comboBoxTarget.SelectedIndex = 0;
                this.textBoxPID.Text = obDevice.m_StrPID;
            }
        }

        /// <summary>
        /// Passes the Bank3 size to the list before AddItems so the rebuilt list includes it. The
        /// size is 0 when Bank3 is off or no size is known; "16MB" passes 16384.
        /// </summary>
        private void InitFlashMappingList(CBootLoader obBootLoader)
        {
            if (this.checkBoxBank3.Checked == true && (!string.IsNullOrEmpty(this.textBoxBank3Size.Text)))
            {
                this.mapingListFlash.SetBank3Size(this.GetExtFlashSize());
            }
            else
            {
                this.mapingListFlash.SetBank3Size(0);
            }
            this.mapingListFlash.AddItems(obBootLoader);
        }

        /// <summary>
        /// Goes back to the flash status page without saving anything.
        /// </summary>
        private void buttonBack_Click(object sender, System.EventArgs e)
        {
            if (!(this.m_obMainForm == null))
            {
                this.m_obMainForm.SetChildForm(FormMain.ChildFormType.FLASHSTATUS);
            }
        }

        private void buttonClose_Click(object sender, System.EventArgs e)
        {
            if (!(this.m_obMainForm == null))
            {
                this.m_obMainForm.CloseForm();
            }
        }

        /// <summary>
        /// Validates the page and saves Bank3 settings to CConfig, then moves on. An empty mapping
        /// list sends the user back to the connection page. A missing type or size, or a misaligned
        /// FLASHDA, keeps the user here.
        /// </summary>
        private void buttonNext_Click(object sender, System.EventArgs e)
        {
            if (this.mapingListFlash.GetItemsNum() <= 0)
            {
                if (!(this.m_obMainForm == null))
                {
                    MessageBox.Show(CInfoStringName.GetInfoString("No_Flash_Error_Info"), CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.m_obMainForm.SetChildForm(FormMain.ChildFormType.CONNECTION);
                }
                return;
            }

            CBootLoader obBootLoader = null;
            if (this.m_obCCom != null)
            {
                obBootLoader = this.m_obCCom.m_ObBootLoader;
            }
            else
            {
                if (!(this.m_obMainForm == null))
                {
                    MessageBox.Show(CInfoStringName.GetInfoString("Disconnect_Error_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    this.m_obMainForm.SetChildForm(FormMain.ChildFormType.CONNECTION);
                }
            }

            //相关设置信息
            if (checkBoxBank3.Checked == true)
            {              
                if (string.IsNullOrEmpty(this.textBoxBank3Type.Text) || string.IsNullOrEmpty(this.textBoxBank3Size.Text))
                {
                    MessageBox.Show(CInfoStringName.GetInfoString("NOSPIM_Type_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                CConfig.SetExtBank3Flag("true", true);               
                // FLASHDA is read in base 16 and must be a multiple of 4: "1000" (4096) passes,
                // while "1002" (4098, remainder 2) is rejected.
                if (ShareParameter.StringToUInt32(this.textBoxBank3FLASHDA.Text, 16) % 4 != 0)
                {
                    MessageBox.Show(CInfoStringName.GetInfoString("Bank3_FlashDA_not4BytesError_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                if (obBootLoader.m_ObOptionByte != null)
                {
                    // The watchdog warning is only advisory; execution continues to the save and
                    // navigation below.
                    if (obBootLoader.m_ObOptionByte.m_BWDG_SW == false)
                    {
                        MessageBox.Show(CInfoStringName.GetInfoString("OptionBytes_WDOG_Open_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
            else
            {
                CConfig.SetExtBank3Flag("false", true);
            }
            // Size, type name, FLASHDA and remap are saved whether or not Bank3 is checked, so
            // turning Bank3 off keeps the last entered values for next time.
            CConfig.SetEnBank3FlashSize(this.textBoxBank3Size.Text, true);
            CConfig.SetEnBank3FlashTypeName(this.textBoxBank3Type.Text, true);
            CConfig.SetEnBank3FlashDA(this.textBoxBank3FLASHDA.Text, true);
            if (this.checkBox_Remap.Checked == true)
            {
                CConfig.SetSPIMRemapFlag("true", true);
            }
            else
            {
                CConfig.SetSPIMRemapFlag("false", true);
            }

            // Even after saving, a bootloader that needs reconnecting sends the user to the
            // connection page instead of the operation page.
            if (obBootLoader.IsNeedReeonnect())
            {
                if (!(this.m_obMainForm == null))
                {
                    MessageBox.Show(CInfoStringName.GetInfoString("Disconnect_Error_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    this.m_obMainForm.SetChildForm(FormMain.ChildFormType.CONNECTION);
                }
            }
            else
            {
                if (!(this.m_obMainForm == null))
                {
                    this.m_obMainForm.SetChildForm(FormMain.ChildFormType.OPERATION);
                }
            }
        }

        /// <summary>
        /// Without a connection, the Bank3 controls are not updated. If a reconnect is needed, the
        /// user is sent to the connection page before anything changes. Otherwise every Bank3
        /// control follows the checkbox and the mapping list is rebuilt with or without the bank.
        /// </summary>
        private void checkBoxBank3_CheckedChanged(object sender, EventArgs e)
        {
            CBootLoader obBootLoader = null;
            if (this.m_obCCom != null)
            {
                obBootLoader = this.m_obCCom.m_ObBootLoader;
            }
            else
            {
                return;
            }
            if (obBootLoader.IsNeedReeonnect() && !(this.m_obMainForm == null))
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Disconnect_Error_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                this.m_obMainForm.SetChildForm(FormMain.ChildFormType.CONNECTION);
                return;
            }
            if (this.checkBoxBank3.Checked == true)
            {
                this.textBoxBank3Size.Enabled = true;
                this.labelBank3Size.Enabled = true;
                this.labelBank3Type.Enabled = true;
                this.textBoxBank3Type.Enabled = true;
                this.button_SPIMTypeChoose.Enabled = true;
                this.labelBank3FLASHDA.Enabled = true;
                this.label11.Enabled = true;
                this.textBoxBank3FLASHDA.Enabled = true;
                this.checkBox_Remap.Enabled = true;
            }
            else
            {
                this.textBoxBank3Size.Enabled = false;
                this.labelBank3Size.Enabled = false;
                this.labelBank3Type.Enabled = false;
                this.textBoxBank3Type.Enabled = false;
                this.button_SPIMTypeChoose.Enabled = false;
                this.labelBank3FLASHDA.Enabled = false;
                this.label11.Enabled = false;
                this.textBoxBank3FLASHDA.Enabled = false;
                this.checkBox_Remap.Enabled = false;
            }
            InitFlashMappingList(obBootLoader);
        }

        /// <summary>
        /// Drops any key except decimal digits and backspace. The box is read-only, so its value
        /// normally arrives from ShowSPIMTypeEvent.
        /// </summary>
        private void textBoxBank3Size_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = "0123456789\b".IndexOf(char.ToUpper(e.KeyChar)) < 0;
        }

        /// <summary>
        /// Acts only while Bank3 is checked. Empty text, as set when a dialog result is rejected,
        /// is ignored so the list is not rebuilt with a zero size.
        /// </summary>
        private void textBoxBank3Size_TextChanged(object sender, EventArgs e)
        {
            if (this.checkBoxBank3.Checked == true)
            {
                if (this.textBoxBank3Size.Text == string.Empty)
                {
                    return;
                }
                CBootLoader obBootLoader = null;
                if (this.m_obCCom != null)
                {
                    obBootLoader = this.m_obCCom.m_ObBootLoader;
                }
                this.mapingListFlash.SetBank3Size(this.GetExtFlashSize());              
                this.mapingListFlash.AddItems(obBootLoader);
                // Keeps FLASHDA inside the new bank without a warning. With "2MB", the limit is
                // 2048 × 1024 = 2097152 bytes (hex 200000), so an offset of 300000 becomes 200000.
                long FLASH_DA = long.Parse(this.textBoxBank3FLASHDA.Text, System.Globalization.NumberStyles.HexNumber);
                if (FLASH_DA > this.GetExtFlashSize() * 1024)
                {
                    FLASH_DA = this.GetExtFlashSize() * 1024;
                    this.textBoxBank3FLASHDA.Text = FLASH_DA.ToString("X");
                    CConfig.SetEnBank3FlashDA(FLASH_DA.ToString("X"), false);
                }
            }
        }

        /// <summary>
        /// Returns the size as the number before "MB" times 1024. "8MB" gives 8192. Text without
        /// "MB" makes IndexOf return -1, so Substring throws and the catch returns 0. A non-numeric
        /// prefix also gives 0.
        /// </summary>
        private int GetExtFlashSize()
        {
            if (string.IsNullOrEmpty(this.textBoxBank3Size.Text))
            {
                return 0;
            }
            int nSize = 0;
            {
                try
                {
                    nSize = Convert.ToInt32(this.textBoxBank3Size.Text.Substring(0, (this.textBoxBank3Size.Text.IndexOf("MB"))), 10) * 1024;
                }
                catch
                {
                    nSize = 0;
                }
            }
            return nSize;
        }

        /// <summary>
        /// Stores the current remap choice before opening the type dialog. The dialog reports its
        /// pick through ShowSPIMTypeEvent while it is open.
        /// </summary>
        private void button_SPIMTypeChoose_Click(object sender, EventArgs e)
        {
            CBootLoader obBootLoader = null;
            if (this.m_obCCom != null)
            {
                obBootLoader = this.m_obCCom.m_ObBootLoader;
            }
            else
            {
                return;
            }
            if (obBootLoader.IsNeedReeonnect() && !(this.m_obMainForm == null))
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Disconnect_Error_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                this.m_obMainForm.SetChildForm(FormMain.ChildFormType.CONNECTION);
                return;
            }

            if (this.checkBox_Remap.Checked == true)
            {
                CConfig.SetSPIMRemapFlag("true", true);
            }
            else
            {
                CConfig.SetSPIMRemapFlag("false", true);
            }

            FormSPIMChoose obForm = new FormSPIMChoose(this.m_obCCom);
            obForm.ShowSPIMTypeEvent += ShowSPIMTypeEvent;
            obForm.ShowDialog();
            // Runs after the modal dialog has closed and before it is disposed.
            obForm.SetDefaultChecked(null);
            obForm.Dispose();
        }

        /// <summary>
        /// Only type values 1 and 2 are accepted. Any other value clears the type and size in the
        /// boxes and in CConfig. Setting a new size raises textBoxBank3Size_TextChanged, which
        /// rebuilds the mapping list.
        /// </summary>
        public void ShowSPIMTypeEvent(string typeName, int typeValue, string size)
        {
            if (typeValue < 1 || typeValue > 2)
            {
                this.textBoxBank3Type.Text = string.Empty;
                this.textBoxBank3Size.Text = string.Empty;
                CConfig.SetEnBank3FlashType(string.Empty, true);
                CConfig.SetEnBank3FlashTypeName(string.Empty, true);
                CConfig.SetEnBank3FlashSize(string.Empty, true);
            }
            else
            {
                this.textBoxBank3Type.Text = typeName;
                this.textBoxBank3Size.Text = size;
                CConfig.SetEnBank3FlashType(typeValue.ToString(), true);
                CConfig.SetEnBank3FlashTypeName(typeName, true);
                CConfig.SetEnBank3FlashSize(size, true);
            }
        }

        /// <summary>
        /// Only hex digits and backspace get through; any other key is marked handled and dropped.
        /// </summary>
        private void textBoxBank3FLASHDA_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = "0123456789ABCDEFabcdef\b".IndexOf(char.ToUpper(e.KeyChar)) < 0;
        }

        /// <summary>
        /// Empty text is replaced by "0". That assignment raises this handler again with "0" before
        /// the rest of this call runs. The value is stored before the range check, and an
        /// out-of-range value is then overwritten with the clamped one.
        /// </summary>
        private void textBoxBank3FLASHDA_TextChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.textBoxBank3FLASHDA.Text))
            {
                this.textBoxBank3FLASHDA.Text = "0";
            }

            CConfig.SetEnBank3FlashDA(this.textBoxBank3FLASHDA.Text, false);

            long FLASH_DA = long.Parse(this.textBoxBank3FLASHDA.Text, System.Globalization.NumberStyles.HexNumber);
            // The limit is the bank size in bytes. With no valid size, GetExtFlashSize returns 0,
            // so any nonzero offset is clamped to 0 with a warning.
            if (FLASH_DA > this.GetExtFlashSize() * 1024)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Bank3_FLASHDA_Error_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                FLASH_DA = this.GetExtFlashSize() * 1024;
                this.textBoxBank3FLASHDA.Text = FLASH_DA.ToString("X");
                CConfig.SetEnBank3FlashDA(FLASH_DA.ToString("X"), false);
            }
        }


        #region GenerateCode
            /// <summary>
            /// Clean up any resources being used.
            /// </summary>
            /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
            protected override void Dispose( bool disposing )
            {
                // Disposes the designer container only during explicit disposal and only when it
                // exists. The base form then releases its child controls.
                if ( disposing && ( components != null ) )
                {
                    components.Dispose(  );
                }
                base.Dispose( disposing );
            }
            /// <summary>
            /// Required method for Designer support - do not modify
            /// the contents of this method with the code editor.
            /// </summary>
            private void InitializeComponent()
            {
                System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDeviceInfo));
                this.buttonBack = new System.Windows.Forms.Button();
                this.buttonNext = new System.Windows.Forms.Button();
                this.buttonCancel = new System.Windows.Forms.Button();
                this.buttonClose = new System.Windows.Forms.Button();
                this.label1 = new System.Windows.Forms.Label();
                this.label2 = new System.Windows.Forms.Label();
                this.label3 = new System.Windows.Forms.Label();
                this.label4 = new System.Windows.Forms.Label();
                this.label5 = new System.Windows.Forms.Label();
                this.comboBoxTarget = new System.Windows.Forms.ComboBox();
                this.textBoxPID = new System.Windows.Forms.TextBox();
                this.textBoxBID = new System.Windows.Forms.TextBox();
                this.textBoxVersion = new System.Windows.Forms.TextBox();
                this.label6 = new System.Windows.Forms.Label();
                this.label8 = new System.Windows.Forms.Label();
                this.label9 = new System.Windows.Forms.Label();
                this.label7 = new System.Windows.Forms.Label();
                this.label10 = new System.Windows.Forms.Label();
                this.checkBoxBank3 = new System.Windows.Forms.CheckBox();
                this.textBoxBank3Size = new System.Windows.Forms.TextBox();
                this.labelBank3Size = new System.Windows.Forms.Label();
                this.groupBox1 = new System.Windows.Forms.GroupBox();
                this.checkBox_Remap = new System.Windows.Forms.CheckBox();
                this.button_SPIMTypeChoose = new System.Windows.Forms.Button();
                this.label11 = new System.Windows.Forms.Label();
                this.textBoxBank3FLASHDA = new System.Windows.Forms.TextBox();
                this.labelBank3FLASHDA = new System.Windows.Forms.Label();
                this.textBoxBank3Type = new System.Windows.Forms.TextBox();
                this.labelBank3Type = new System.Windows.Forms.Label();
                this.mapingListFlash = new ElroNex.MapingList();
                this.groupBox1.SuspendLayout();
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
                // label1
                // 
                resources.ApplyResources(this.label1, "label1");
                this.label1.Name = "label1";
                // 
                // label2
                // 
                resources.ApplyResources(this.label2, "label2");
                this.label2.Name = "label2";
                // 
                // label3
                // 
                resources.ApplyResources(this.label3, "label3");
                this.label3.Name = "label3";
                // 
                // label4
                // 
                resources.ApplyResources(this.label4, "label4");
                this.label4.Name = "label4";
                // 
                // label5
                // 
                resources.ApplyResources(this.label5, "label5");
                this.label5.Name = "label5";
                // 
                // comboBoxTarget
                // 
                this.comboBoxTarget.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                this.comboBoxTarget.FormattingEnabled = true;
                resources.ApplyResources(this.comboBoxTarget, "comboBoxTarget");
                this.comboBoxTarget.Name = "comboBoxTarget";
                // 
                // textBoxPID
                // 
                resources.ApplyResources(this.textBoxPID, "textBoxPID");
                this.textBoxPID.Name = "textBoxPID";
                this.textBoxPID.ReadOnly = true;
                // 
                // textBoxBID
                // 
                resources.ApplyResources(this.textBoxBID, "textBoxBID");
                this.textBoxBID.Name = "textBoxBID";
                this.textBoxBID.ReadOnly = true;
                // 
                // textBoxVersion
                // 
                resources.ApplyResources(this.textBoxVersion, "textBoxVersion");
                this.textBoxVersion.Name = "textBoxVersion";
                this.textBoxVersion.ReadOnly = true;
                // 
                // label6
                // 
                resources.ApplyResources(this.label6, "label6");
                this.label6.Name = "label6";
                // 
                // label8
                // 
                resources.ApplyResources(this.label8, "label8");
                this.label8.Name = "label8";
                // 
                // label9
                // 
                resources.ApplyResources(this.label9, "label9");
                this.label9.Name = "label9";
                // 
                // label7
                // 
                resources.ApplyResources(this.label7, "label7");
                this.label7.Name = "label7";
                // 
                // label10
                // 
                resources.ApplyResources(this.label10, "label10");
                this.label10.Name = "label10";
                // 
                // checkBoxBank3
                // 
                resources.ApplyResources(this.checkBoxBank3, "checkBoxBank3");
                this.checkBoxBank3.Name = "checkBoxBank3";
                this.checkBoxBank3.UseVisualStyleBackColor = true;
                this.checkBoxBank3.CheckedChanged += new System.EventHandler(this.checkBoxBank3_CheckedChanged);
                // 
                // textBoxBank3Size
                // 
                resources.ApplyResources(this.textBoxBank3Size, "textBoxBank3Size");
                this.textBoxBank3Size.Name = "textBoxBank3Size";
                this.textBoxBank3Size.ReadOnly = true;
                this.textBoxBank3Size.TextChanged += new System.EventHandler(this.textBoxBank3Size_TextChanged);
                this.textBoxBank3Size.KeyPress += new KeyPressEventHandler(this.textBoxBank3Size_KeyPress);
                // 
                // labelBank3Size
                // 
                resources.ApplyResources(this.labelBank3Size, "labelBank3Size");
                this.labelBank3Size.Name = "labelBank3Size";
                // 
                // groupBox1
                // 
                this.groupBox1.Controls.Add(this.checkBox_Remap);
                this.groupBox1.Controls.Add(this.button_SPIMTypeChoose);
                this.groupBox1.Controls.Add(this.label11);
                this.groupBox1.Controls.Add(this.textBoxBank3FLASHDA);
                this.groupBox1.Controls.Add(this.labelBank3FLASHDA);
                this.groupBox1.Controls.Add(this.textBoxBank3Type);
                this.groupBox1.Controls.Add(this.labelBank3Type);
                this.groupBox1.Controls.Add(this.textBoxBank3Size);
                this.groupBox1.Controls.Add(this.labelBank3Size);
                resources.ApplyResources(this.groupBox1, "groupBox1");
                this.groupBox1.Name = "groupBox1";
                this.groupBox1.TabStop = false;

                // 
                // checkBox_Remap
                // 
                resources.ApplyResources(this.checkBox_Remap, "checkBox_Remap");
                this.checkBox_Remap.Name = "checkBox_Remap";
                this.checkBox_Remap.UseVisualStyleBackColor = true;
                // 
                // button_SPIMTypeChoose
                // 
                resources.ApplyResources(this.button_SPIMTypeChoose, "button_SPIMTypeChoose");
                this.button_SPIMTypeChoose.Name = "button_SPIMTypeChoose";
                this.button_SPIMTypeChoose.UseVisualStyleBackColor = true;
                this.button_SPIMTypeChoose.Click += new System.EventHandler(this.button_SPIMTypeChoose_Click);
                // 
                // label11
                // 
                resources.ApplyResources(this.label11, "label11");
                this.label11.Name = "label11";
                // 
                // textBoxBank3FLASHDA
                // 
                resources.ApplyResources(this.textBoxBank3FLASHDA, "textBoxBank3FLASHDA");
                this.textBoxBank3FLASHDA.Name = "textBoxBank3FLASHDA";
                this.textBoxBank3FLASHDA.TextChanged += new System.EventHandler(this.textBoxBank3FLASHDA_TextChanged);
                this.textBoxBank3FLASHDA.KeyPress += new KeyPressEventHandler(this.textBoxBank3FLASHDA_KeyPress);
                // 
                // labelBank3FLASHDA
                // 
                resources.ApplyResources(this.labelBank3FLASHDA, "labelBank3FLASHDA");
                this.labelBank3FLASHDA.Name = "labelBank3FLASHDA";
                // 
                // textBoxBank3Type
                // 
                resources.ApplyResources(this.textBoxBank3Type, "textBoxBank3Type");
                this.textBoxBank3Type.Name = "textBoxBank3Type";
                this.textBoxBank3Type.ReadOnly = true;

                // 
                // labelBank3Type
                // 
                resources.ApplyResources(this.labelBank3Type, "labelBank3Type");
                this.labelBank3Type.Name = "labelBank3Type";
                // 
                // mapingListFlash
                // 
                this.mapingListFlash.CheckBoxes = false;
                resources.ApplyResources(this.mapingListFlash, "mapingListFlash");
                this.mapingListFlash.Name = "mapingListFlash";
                resources.ApplyResources(this, "$this");
                this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                this.ControlBox = false;
                this.Controls.Add(this.groupBox1);
                this.Controls.Add(this.checkBoxBank3);
                this.Controls.Add(this.label10);
                this.Controls.Add(this.label7);
                this.Controls.Add(this.mapingListFlash);
                this.Controls.Add(this.label9);
                this.Controls.Add(this.label8);
                this.Controls.Add(this.label6);
                this.Controls.Add(this.textBoxVersion);
                this.Controls.Add(this.textBoxBID);
                this.Controls.Add(this.textBoxPID);
                this.Controls.Add(this.comboBoxTarget);
                this.Controls.Add(this.label5);
                this.Controls.Add(this.label4);
                this.Controls.Add(this.label3);
                this.Controls.Add(this.label2);
                this.Controls.Add(this.label1);
                this.Controls.Add(this.buttonClose);
                this.Controls.Add(this.buttonCancel);
                this.Controls.Add(this.buttonNext);
                this.Controls.Add(this.buttonBack);
                this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
                this.MaximizeBox = false;
                this.MinimizeBox = false;
                this.Name = "FormDeviceInfo";
                this.groupBox1.ResumeLayout(false);
                this.groupBox1.PerformLayout();
                this.ResumeLayout(false);
                this.PerformLayout();
            }
        #endregion
    }
}
