/*
 * Shows a connected device's option bytes and lets the user edit them, write them back, save them
 * to a file or load them from one. The constructor reads the bank-3 size from configuration and
 * then calls Init, which takes the bootloader, device and option-byte object from the CCom, reads
 * the bytes and fills each group of controls through the InitRDP, InitUSER, InitData, InitWRP,
 * InitEOPB0 and InitBANK3KEY helpers. Reading, loading and applying all re-run most of these
 * helpers, so the controls follow the shared COptionByte object. Check boxes, radio buttons, the
 * RDP combo and the WRP sector list write into that object as soon as they change, but the Data
 * and bank-3 key text boxes are parsed into it only when applying or saving. Nearly every branch
 * switches on the device serial string parsed as an integer, and serial 5 hides the EOPB0, BFB2
 * and key controls and offers a third RDP entry.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RenvaTix;

namespace ElroNex
{
    /// <summary>
    /// A borderless form with no control box, shown inside the main form and swapped out through
    /// its SetChildForm. Every device read and write goes through the bootloader taken from the
    /// CCom passed to the constructor.
    /// </summary>
    public class FormOptionByte : Form
    {
        /// <summary>
        /// Host form: supplies the panel height, switches child forms and closes the form.
        /// </summary>
        private FormMain m_obMainForm;
        /// <summary>
        /// Used only for serial 4, where it picks one of two EOPB0 encodings: 0 selects one, any
        /// other value the other. It defaults to 1 and is replaced from UID byte 9, bits 4 to 6,
        /// each time InitEOPB0 runs. For example, a byte of 0x35 gives (0x35 &gt;&gt; 4) &amp; 7 =
        /// 3.
        /// </summary>
        private byte m_413MCUMashVersion = 1;
        /// <summary>
        /// Source of the bootloader; the Apply and Save handlers read the bootloader through it
        /// again on each click.
        /// </summary>
        private CCom m_obCCom;
        private CBootLoader m_obBootLoader;
        private CDevice m_obDevice;
        /// <summary>
        /// The bootloader's option-byte object, edited in place by every handler. It is taken again
        /// after each successful read or load.
        /// </summary>
        private COptionByte m_obOptionByte;
        /// <summary>
        /// Cached EOPB0 for serials 7 and 8. It is set in Init, after each read and after each
        /// successful write, and the SRAM guard in SetOptionByte compares the radio choice against
        /// its bit 0. It starts at 0xFF.
        /// </summary>
        private byte m_403AEOPB0_Value = 0xFF;

       

        private bool m_haveBank3;
        /// <summary>
        /// Derived from configuration text such as "16MB", giving 16 * 1024 = 16384. It is zero
        /// when the flag is off or parsing fails. Any nonzero value is passed as true to the
        /// all-sector WRP calls and also goes to the sector list.
        /// </summary>
        private int m_Bank3Szie;// KB


        #region WinForm Code

        /// <summary>
        /// Owns the timer and the tooltip, and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button buttonBack;
        private System.Windows.Forms.Button buttonNext;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.TextBox textBoxRDP;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox checkBoxnRST_STOP;
        private System.Windows.Forms.CheckBox checkBoxBFB2;
        private System.Windows.Forms.CheckBox checkBoxnRST_STDBY;
        private System.Windows.Forms.CheckBox checkBoxWDG_SW;
        private System.Windows.Forms.TextBox textBoxUSER;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textBoxData1;
        private System.Windows.Forms.TextBox textBoxData0;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox checkBoxSelectAll;
        private System.Windows.Forms.TextBox textBoxWRP3;
        private System.Windows.Forms.TextBox textBoxWRP2;
        private System.Windows.Forms.TextBox textBoxWRP1;
        private System.Windows.Forms.TextBox textBoxWRP0;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.Button buttonApply;
        private System.Windows.Forms.Button buttonLoad;
        /// <summary>
        /// Sector list for write protection. InitWRP turns its check boxes on and routes item
        /// checks to WRPListItemChecked, where the item index selects the sector bit.
        /// </summary>
        private MapingList mapingListWRP;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label_SPIMKey7;
        private System.Windows.Forms.TextBox textBox_SPIMKey7;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label label_SPIMKey6;
        private System.Windows.Forms.TextBox textBox_SPIMKey6;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.Label label_SPIMKey5;
        private System.Windows.Forms.TextBox textBox_SPIMKey5;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.Label label_SPIMKey4;
        private System.Windows.Forms.TextBox textBox_SPIMKey4;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label_SPIMKey3;
        private System.Windows.Forms.TextBox textBox_SPIMKey3;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label_SPIMKey2;
        private System.Windows.Forms.TextBox textBox_SPIMKey2;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label_SPIMKey1;
        private System.Windows.Forms.TextBox textBox_SPIMKey1;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label_SPIMKey0;
        private System.Windows.Forms.TextBox textBox_SPIMKey0;
        private System.Windows.Forms.Button button_loadfile;
        private System.Windows.Forms.RadioButton radioButton_96KB;
        private System.Windows.Forms.GroupBox groupBox_EOPB0;
        private System.Windows.Forms.RadioButton radioButton_224KB;
        private System.Windows.Forms.RadioButton radioButton_16KB;
        /// <summary>
        /// Its items are rebuilt in Init for each serial, so index 0 is always the disable entry
        /// and index 2 exists only for serial 5.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBox_RDP;
        private System.Windows.Forms.ToolTip toolTip1;

        /// <summary>
        /// Builds the controls only. No connection objects are set and Init is not called.
        /// </summary>
        public FormOptionByte()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stores the host and connection first, because the height clip and Init both depend on
        /// them.
        /// </summary>
        public FormOptionByte(FormMain obMainForm, CCom obCCom)
        {
            InitializeComponent();

            m_obMainForm = obMainForm;
            m_obCCom = obCCom;

            // Shrinks the form to the host panel height when it is taller, and never enlarges it.
            int height = m_obMainForm.PannelHeight;
            {
                if (this.Height > height)
                {
                    this.Height = height;
                }
            }

            // The flag must equal "true" exactly, because the comparison is case-sensitive.
            if (CConfig.GetExtBank3Flag() == "true")
            {
                m_haveBank3 = true;
                try
                {
                // Takes the text before "MB" as a base-10 integer. If "MB" is missing, IndexOf
                // returns -1 and Substring throws, and the catch sets the size to zero.
                int sizeMB = System.Convert.ToInt32(CConfig.GetEnBank3FlashSize().Substring(0, CConfig.GetEnBank3FlashSize().IndexOf("MB")), 10);
                m_Bank3Szie = sizeMB * 1024;
                }
                catch
                {
                    m_Bank3Szie = 0;
                }
            }
            else
            {
                m_haveBank3 = false;
                m_Bank3Szie = 0;
            }

            // Runs last because InitWRP hands m_Bank3Szie to the sector list.
            Init();
        }

        /// <summary>
        /// Pulls the connection objects and reads the option bytes before filling the RDP combo. It
        /// then fills each control group, and the combo items have to exist before InitRDP sets
        /// SelectedIndex.
        /// </summary>
        private void Init()
        {
            m_obBootLoader = m_obCCom.m_ObBootLoader;

            if (m_obBootLoader != null)
            {
                m_obDevice = m_obBootLoader.m_ObDevice;
                // Reads from the device so that m_ObOptionByte holds current values. The return
                // code is not checked here.
                m_obBootLoader.GetOptionByte();
                m_obOptionByte = m_obBootLoader.m_ObOptionByte;
            }
            // The list is cleared and refilled so that its indices match those InitRDP and the
            // combo handler assume.
            comboBox_RDP.Items.Clear();
            // The serial string is parsed in every switch of this class, and a non-numeric value
            // throws FormatException.
            switch (int.Parse(m_obDevice.m_StrSerial))
            {
                case 1:
                case 2:
                case 4:
                    comboBox_RDP.Items.Add(CInfoStringName.GetInfoString("Info_RDP_Disable"));
                    comboBox_RDP.Items.Add(CInfoStringName.GetInfoString("Info_RDP_Enable"));
                    break;
                case 5:
                    comboBox_RDP.Items.Add(CInfoStringName.GetInfoString("Info_RDP_Disable"));
                    comboBox_RDP.Items.Add(CInfoStringName.GetInfoString("Info_RDP_Enable_Level1"));
                    comboBox_RDP.Items.Add(CInfoStringName.GetInfoString("Info_RDP_Enable_Level2"));
                    break;
                case 7:
                case 8:
                    // Caches EOPB0 before any edit, to serve as the baseline for the SRAM guard in
                    // SetOptionByte.
                    m_403AEOPB0_Value = m_obOptionByte.EOPB0;
                    comboBox_RDP.Items.Add(CInfoStringName.GetInfoString("Info_RDP_Disable"));
                    comboBox_RDP.Items.Add(CInfoStringName.GetInfoString("Info_RDP_Enable"));
                    break;
                default:
                    comboBox_RDP.Items.Add(CInfoStringName.GetInfoString("Info_RDP_Disable"));
                    comboBox_RDP.Items.Add(CInfoStringName.GetInfoString("Info_RDP_Enable"));
                    break;
            }
            InitRDP();
            InitUSER();
            InitData();
            InitWRP();

            // Runs after the RDP, USER, Data and WRP helpers. It needs the bootloader for the UID
            // read on serial 4.
            InitEOPB0();
            InitBANK3KEY();
        }

        /// <summary>
        /// First sets the visibility and captions of the SRAM radio buttons for each serial, then
        /// checks the button that matches the current EOPB0. The control names stay fixed while the
        /// captions change, so the click handlers branch on serial rather than on the caption.
        /// </summary>
        private void InitEOPB0()
        {
            switch (int.Parse(m_obDevice.m_StrSerial))
            {
                case 1:
                case 2:
                case 7:
                case 8:
                    groupBox_EOPB0.Visible = true;
                    radioButton_224KB.Visible = true;
                    radioButton_96KB.Visible = true;
                    radioButton_16KB.Visible = false;
                    radioButton_224KB.Text = "224KB SRAM";
                    radioButton_96KB.Text = "96KB SRAM";
                    // One named part in these series hides the whole EOPB0 group.
                    if (m_obDevice.m_StrName == "AT32F403CBT6")
                    {
                        groupBox_EOPB0.Visible = false;
                        radioButton_224KB.Visible = false;
                        radioButton_96KB.Visible = false;
                    }
                    break;
                case 4:
                    groupBox_EOPB0.Visible = true;
                    radioButton_224KB.Visible = true;
                    radioButton_96KB.Visible = true;
                    radioButton_16KB.Visible = true;
                    // Serial 4 reuses the same buttons with other captions: the 224KB button shows
                    // 64KB, the 96KB button shows 32KB, and the 16KB button keeps its resource
                    // text.
                    radioButton_224KB.Text = "64KB SRAM";
                    radioButton_96KB.Text = "32KB SRAM";
                    if (m_obDevice.m_StrName == "AT32F413C8T7"
                        || m_obDevice.m_StrName == "AT32FEBKC8T7")
                    {
                        groupBox_EOPB0.Visible = false;
                        radioButton_224KB.Visible = false;
                        radioButton_96KB.Visible = false;
                        radioButton_16KB.Visible = false;
                    }
                    // Reads the 12-byte UID. A return of 0 means success, and on any failure the
                    // version falls back to 1.
                    byte[] id_value = new byte[12];
                    if (m_obBootLoader.GetUID(id_value) == 0)
                    {
                        m_413MCUMashVersion = (byte)((id_value[9] >> 4) & 0x07);
                    }
                    else
                    {
                        m_413MCUMashVersion = 1;
                    }
                    break;
                case 5:
                    groupBox_EOPB0.Visible = false;
                    radioButton_224KB.Visible = false;
                    radioButton_96KB.Visible = false;
                    radioButton_16KB.Visible = false;
                    break;
                default:
                    break;
            }
            if (m_obOptionByte != null)
            {
                switch (int.Parse(m_obDevice.m_StrSerial))
                {
                    case 1:
                    case 2:
                    case 7:
                    case 8:
                        // An EOPB0 of exactly 0xFF checks the 96KB button and any other value
                        // checks 224KB, matching the 0xFF and 0xFE the click handlers write.
                        if (m_obOptionByte.EOPB0 == 0xFF)
                        {
                            radioButton_96KB.Checked = true;
                        }
                        else
                        {
                            radioButton_224KB.Checked = true;
                        }
                        break;
                    case 4:
                        // Decodes the low two bits. With version 0, 0 checks 224KB, 1 checks 96KB
                        // and 3 checks 16KB, while 2 checks none. With any other version, 0 or 2
                        // checks 224KB, 3 checks 96KB and 1 checks 16KB. For example, 0xFD & 3 = 1
                        // gives 96KB under version 0 and 16KB otherwise.
                        if (m_413MCUMashVersion == 0)
                        {
                            if ((m_obOptionByte.EOPB0 & 0x03) == 0)
                            {
                                radioButton_224KB.Checked = true;
                            }
                            else if ((m_obOptionByte.EOPB0 & 0x03) == 1)
                            {
                                radioButton_96KB.Checked = true;
                            }
                            else if ((m_obOptionByte.EOPB0 & 0x03) == 3)
                            {
                                radioButton_16KB.Checked = true;
                            }
                        }
                        else
                        {
                            if (((m_obOptionByte.EOPB0 & 0x03) == 2) || ((m_obOptionByte.EOPB0 & 0x03) == 0))
                            {
                                radioButton_224KB.Checked = true;
                            }
                            else if ((m_obOptionByte.EOPB0 & 0x03) == 3)
                            {
                                radioButton_96KB.Checked = true;
                            }
                            else if ((m_obOptionByte.EOPB0 & 0x03) == 1)
                            {
                                radioButton_16KB.Checked = true;
                            }
                        }

                        break;
                    default:
                        break;

                }
            }
        }
        /// <summary>
        /// Shows the eight bank-3 key bytes as two-digit hex for serials 1, 2, 4, 7 and 8, and
        /// hides the key group for every other serial. The boxes keep their prior text when no
        /// option-byte object exists.
        /// </summary>
        private void InitBANK3KEY()
        {
            switch (int.Parse(m_obDevice.m_StrSerial))
            {
                case 1:
                case 2:
                case 4:
                case 7:
                case 8:
                    if (m_obOptionByte != null)
                    {
                        textBox_SPIMKey0.Text = m_obOptionByte.BANK3KEY0.ToString("X2");
                        textBox_SPIMKey1.Text = m_obOptionByte.BANK3KEY1.ToString("X2");
                        textBox_SPIMKey2.Text = m_obOptionByte.BANK3KEY2.ToString("X2");
                        textBox_SPIMKey3.Text = m_obOptionByte.BANK3KEY3.ToString("X2");
                        textBox_SPIMKey4.Text = m_obOptionByte.BANK3KEY4.ToString("X2");
                        textBox_SPIMKey5.Text = m_obOptionByte.BANK3KEY5.ToString("X2");
                        textBox_SPIMKey6.Text = m_obOptionByte.BANK3KEY6.ToString("X2");
                        textBox_SPIMKey7.Text = m_obOptionByte.BANK3KEY7.ToString("X2");
                    }
                    break;
                case 5:
                    groupBox5.Visible = false;
                    break;
                default:
                    groupBox5.Visible = false;
                    break;
            }
        }
        /// <summary>
        /// Shows RDP as hex and picks the combo entry: 0xA5 gives index 0, 0xCC gives index 2 on
        /// serial 5 only, and any other value gives index 1. For example, RDP 0x00 gives index 1.
        /// </summary>
        private void InitRDP()
        {
            if (m_obOptionByte != null)
            {
                textBoxRDP.Text = m_obOptionByte.RDP.ToString("X2");

                switch (int.Parse(m_obDevice.m_StrSerial))
                {
                    case 1:
                    case 2:
                    case 4:
                    case 7:
                    case 8:
                        if (m_obOptionByte.RDP == 0xA5)
                        {
                            comboBox_RDP.SelectedIndex = 0;
                        }
                        else
                        {
                            comboBox_RDP.SelectedIndex = 1;
                        }
                        break;
                    case 5:
                        if (m_obOptionByte.RDP == 0xA5)
                        {
                            comboBox_RDP.SelectedIndex = 0;
                        }
                        else if (m_obOptionByte.RDP == 0xcc)
                        {
                            comboBox_RDP.SelectedIndex = 2;
                        }
                        else
                        {
                            comboBox_RDP.SelectedIndex = 1;
                        }
                        break;
                    default:
                        if (m_obOptionByte.RDP == 0xA5)
                        {
                            comboBox_RDP.SelectedIndex = 0;
                        }
                        else
                        {
                            comboBox_RDP.SelectedIndex = 1;
                        }
                        break;
                }

                // Any entry other than index 0 disables the read and apply buttons. The combo
                // handler applies the same rule after a user change.
                if (comboBox_RDP.SelectedIndex == 1 || comboBox_RDP.SelectedIndex == 2)
                {
                    buttonLoad.Enabled = false;
                    buttonApply.Enabled = false;
                }
                else
                {
                    buttonLoad.Enabled = true;
                    buttonApply.Enabled = true;
                }
            }
        }
        /// <summary>
        /// Shows the USER byte as hex and sets the flag boxes from the object's decoded booleans.
        /// BFB2 is hidden on serial 5 and left unchanged there.
        /// </summary>
        private void InitUSER()
        {
            if (m_obOptionByte != null)
            {
                textBoxUSER.Text = m_obOptionByte.USER.ToString("X2");

                checkBoxWDG_SW.Checked = m_obOptionByte.m_BWDG_SW;
                checkBoxnRST_STOP.Checked = m_obOptionByte.m_BnRST_STOP;
                checkBoxnRST_STDBY.Checked = m_obOptionByte.m_BRST_STDBY;
                switch (int.Parse(m_obDevice.m_StrSerial))
                {

                    case 1:
                    case 2:
                    case 4:
                    case 7:
                    case 8:
                        checkBoxBFB2.Checked = m_obOptionByte.m_BBFB2;
                        break;

                    case 5:
                        checkBoxBFB2.Visible = false;
                        break;
                    default:
                        checkBoxBFB2.Checked = m_obOptionByte.m_BBFB2;
                        break;
                }

            }
        }
        /// <summary>
        /// Shows the two user data bytes as hex. ParamCheck later refuses to apply or save while
        /// either box is empty.
        /// </summary>
        private void InitData()
        {
            if (m_obOptionByte != null)
            {
                textBoxData0.Text = m_obOptionByte.Data0.ToString("X2");
                textBoxData1.Text = m_obOptionByte.Data1.ToString("X2");
            }

        }
        /// <summary>
        /// Prepares the sector list once, in order: turn on check boxes, remove a column, pass the
        /// bank-3 size, build items from the bootloader, then register the check delegate. It then
        /// checks the protected sectors and shows the four WRP bytes.
        /// </summary>
        private void InitWRP()
        {
            if (m_obOptionByte != null)
            {
                mapingListWRP.CheckBoxes = true;
                mapingListWRP.RemoveColumnR();
                mapingListWRP.SetBank3Size(m_Bank3Szie);
                mapingListWRP.AddItems(m_obBootLoader);
                mapingListWRP.SetItemCheckedDelegate(WRPListItemChecked);
                // GetWRPMapSectorIndex receives the item count so that it can map protection bits
                // onto the sectors the list holds.
                mapingListWRP.Check(m_obOptionByte.GetWRPMapSectorIndex(mapingListWRP.GetItemsNum()), true);
                textBoxWRP0.Text = m_obOptionByte.WRP0.ToString("X2");
                textBoxWRP1.Text = m_obOptionByte.WRP1.ToString("X2");
                textBoxWRP2.Text = m_obOptionByte.WRP2.ToString("X2");
                textBoxWRP3.Text = m_obOptionByte.WRP3.ToString("X2");
                // Select-all mirrors whether every sector is protected, with bank 3 included only
                // when its size is nonzero.
                checkBoxSelectAll.Checked = m_obOptionByte.GetAllSectorsISWRPStatus(m_Bank3Szie != 0);
            }
        }
        #endregion

        /// <summary>
        /// Re-reads the option bytes from the device and refreshes all control groups. On a failed
        /// read it shows an error and leaves the controls and object as they were.
        /// </summary>
        private void GetOptionByte()
        {
            if (m_obBootLoader != null)
            {
                if (m_obBootLoader.GetOptionByte() != 0)
                {
                    MessageBox.Show(CInfoStringName.GetInfoString("Info_OptionByte_Operation_Failed"),
                    CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Takes the object again after the read so that later edits go to the object the
                // bootloader holds now.
                m_obOptionByte = m_obBootLoader.m_ObOptionByte;

                switch (int.Parse(m_obDevice.m_StrSerial))
                {
                    case 7:
                    case 8:
                        // Refreshes the SRAM guard baseline for serials 7 and 8 from the bytes
                        // just read.
                        m_403AEOPB0_Value = m_obOptionByte.EOPB0;
                        break;
                    default: break;
                }


                InitRDP();
                InitUSER();
                InitData();

                InitEOPB0();
                InitBANK3KEY();

                // Clears every check before re-checking, so sectors that are no longer protected
                // lose their marks. InitWRP is not re-run, so the list items are not rebuilt.
                mapingListWRP.CheckAll(false);
                mapingListWRP.Check(m_obOptionByte.GetWRPMapSectorIndex(mapingListWRP.GetItemsNum()), true);

                textBoxWRP0.Text = m_obOptionByte.WRP0.ToString("X2");
                textBoxWRP1.Text = m_obOptionByte.WRP1.ToString("X2");
                textBoxWRP2.Text = m_obOptionByte.WRP2.ToString("X2");
                textBoxWRP3.Text = m_obOptionByte.WRP3.ToString("X2");
                // Updates the list's value column after the check state changes.
                mapingListWRP.RefreshIteamWValue();
                MessageBox.Show(CInfoStringName.GetInfoString("Info_OptionByte_Operation_Succeed"),
                CInfoStringName.GetInfoString("Messagebox_Confirm_Info"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                checkBoxSelectAll.Checked = m_obOptionByte.GetAllSectorsISWRPStatus(m_Bank3Szie != 0);

            }
        }
        /// <summary>
        /// Tests only for empty boxes, in order: Data0, Data1, then keys 0 to 7. The first empty
        /// box is reported by its quoted label text. Hex-only content comes from the KeyPress
        /// filter, and serial 5 skips the key checks.
        /// </summary>
        private bool ParamCheck()
        {
            if (string.IsNullOrEmpty(textBoxData0.Text))
            {
                MessageBox.Show("\"" + label3.Text + "\"" + CInfoStringName.GetInfoString("Input_Null_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            if (string.IsNullOrEmpty(textBoxData1.Text))
            {
                MessageBox.Show("\"" + label4.Text + "\"" + CInfoStringName.GetInfoString("Input_Null_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            switch (int.Parse(m_obDevice.m_StrSerial))
            {
                case 5: return true;

                case 1:
                case 2:
                case 4:
                case 7:
                case 8:
                default:
                    if (string.IsNullOrEmpty(textBox_SPIMKey0.Text))
                    {
                        MessageBox.Show("\"" + label_SPIMKey0.Text + "\"" + CInfoStringName.GetInfoString("Input_Null_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                    if (string.IsNullOrEmpty(textBox_SPIMKey1.Text))
                    {
                        MessageBox.Show("\"" + label_SPIMKey1.Text + "\"" + CInfoStringName.GetInfoString("Input_Null_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                    if (string.IsNullOrEmpty(textBox_SPIMKey2.Text))
                    {
                        MessageBox.Show("\"" + label_SPIMKey2.Text + "\"" + CInfoStringName.GetInfoString("Input_Null_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                    if (string.IsNullOrEmpty(textBox_SPIMKey3.Text))
                    {
                        MessageBox.Show("\"" + label_SPIMKey3.Text + "\"" + CInfoStringName.GetInfoString("Input_Null_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                    if (string.IsNullOrEmpty(textBox_SPIMKey4.Text))
                    {
                        MessageBox.Show("\"" + label_SPIMKey4.Text + "\"" + CInfoStringName.GetInfoString("Input_Null_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                    if (string.IsNullOrEmpty(textBox_SPIMKey5.Text))
                    {
                        MessageBox.Show("\"" + label_SPIMKey5.Text + "\"" + CInfoStringName.GetInfoString("Input_Null_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                    if (string.IsNullOrEmpty(textBox_SPIMKey6.Text))
                    {
                        MessageBox.Show("\"" + label_SPIMKey6.Text + "\"" + CInfoStringName.GetInfoString("Input_Null_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                    if (string.IsNullOrEmpty(textBox_SPIMKey7.Text))
                    {
                        MessageBox.Show("\"" + label_SPIMKey7.Text + "\"" + CInfoStringName.GetInfoString("Input_Null_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// Validates the boxes, copies the text values into the object, applies the SRAM guard for
        /// serials 7 and 8, then writes through the bootloader. Values copied before the guard stay
        /// in the object even when the guard refuses the write.
        /// </summary>
        private void SetOptionByte()
        {
            if (!ParamCheck())
            {
                return;
            }

            if (m_obOptionByte != null)
            {
                {
                    // Parses base-16 text, so "7F" becomes 127. Convert.ToByte throws on text
                    // above FF.
                    m_obOptionByte.SetData0(Convert.ToByte(textBoxData0.Text, 16));
                    m_obOptionByte.SetData1(Convert.ToByte(textBoxData1.Text, 16));


                }
                switch (int.Parse(m_obDevice.m_StrSerial))
                {
                    case 1:
                    case 2:
                    case 4:
                    case 7:
                    case 8:
                        // Key bytes are copied only for serials that show the key group.
                        m_obOptionByte.SetBANK3KEY0(Convert.ToByte(textBox_SPIMKey0.Text, 16));
                        m_obOptionByte.SetBANK3KEY1(Convert.ToByte(textBox_SPIMKey1.Text, 16));
                        m_obOptionByte.SetBANK3KEY2(Convert.ToByte(textBox_SPIMKey2.Text, 16));
                        m_obOptionByte.SetBANK3KEY3(Convert.ToByte(textBox_SPIMKey3.Text, 16));
                        m_obOptionByte.SetBANK3KEY4(Convert.ToByte(textBox_SPIMKey4.Text, 16));
                        m_obOptionByte.SetBANK3KEY5(Convert.ToByte(textBox_SPIMKey5.Text, 16));
                        m_obOptionByte.SetBANK3KEY6(Convert.ToByte(textBox_SPIMKey6.Text, 16));
                        m_obOptionByte.SetBANK3KEY7(Convert.ToByte(textBox_SPIMKey7.Text, 16));
                        break;
                    default: break;
                }
            }

            // The SRAM guard runs only for serial 7 and 8. It triggers when the chosen size
            // disagrees with bit 0 of the cached chip value: 224KB checked while bit 0 is set, or
            // 96KB checked while bit 0 is clear. Then bit 3 of the SLIB status decides. For
            // example, status 0x08 gives (0x08 >> 3) & 1 = 1, and the write is refused with a
            // message. If the status call itself fails, the method returns with no message and
            // nothing is written.
            switch (int.Parse(m_obDevice.m_StrSerial))
            {
                case 7:
                case 8:
                    if (((radioButton_224KB.Checked == true) && ((m_403AEOPB0_Value & 0x01) == 1))
                    || ((radioButton_96KB.Checked == true) && ((m_403AEOPB0_Value & 0x01) == 0)))
                    {
                        uint slibStatus = 0;
                        uint pageStatus = 0;
                        uint passwordStatus = 0;
                        if (ATBLLIB.ATBL_GetSlibStatus(m_obBootLoader.m_hHandle, out slibStatus, out pageStatus, out passwordStatus)
                       != 0)
                        {
                            return;
                        }
                        slibStatus = (slibStatus >> 3) & 1;
                        if (slibStatus == 1)
                        {
                            MessageBox.Show(CInfoStringName.GetInfoString("AT403A_EOPB0_Notset_Info"),
                                  CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }
                    break;
                default: break;
            }






            // SetOptionByte sends the bootloader's object to the device, and a return of 0 means
            // success.
            if (m_obBootLoader != null)
            {
                if (m_obBootLoader.SetOptionByte() == 0)
                {
                    switch (int.Parse(m_obDevice.m_StrSerial))
                    {
                        case 7:
                        case 8:
                            // Moves the guard baseline to the EOPB0 just written, so the next
                            // apply compares against the value now on the device.
                            m_403AEOPB0_Value = m_obOptionByte.EOPB0;
                            break;
                        default: break;
                    }

                    // Re-marks the list from the written bits and shows a success message. A
                    // failed write leaves the list unchanged and reports an error.
                    mapingListWRP.CheckAll(false);
                    mapingListWRP.Check(m_obOptionByte.GetWRPMapSectorIndex(mapingListWRP.GetItemsNum()), true);
                    mapingListWRP.RefreshIteamWValue();
                    MessageBox.Show(CInfoStringName.GetInfoString("Info_OptionByte_Operation_Succeed"),
                    CInfoStringName.GetInfoString("Messagebox_Confirm_Info"), MessageBoxButtons.OK, MessageBoxIcon.Information);

                }
                else
                {
                    MessageBox.Show(CInfoStringName.GetInfoString("Info_OptionByte_Operation_Failed"),
                      CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Returns the chosen path, or null on cancel. Bin is the preselected filter, and
        /// RestoreDirectory puts the working directory back after the dialog closes.
        /// </summary>
        public string SaveFileDialog()
        {
            SaveFileDialog dlg = new SaveFileDialog();

            dlg.Filter = "Bin Files(*.bin)|*.bin|Hex Files(*.hex)|*.hex|S Files(*.s19)|*.s19|S Files(*.srec)|*.srec";
            dlg.RestoreDirectory = true;
            dlg.FilterIndex = 1;

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                return dlg.FileName;
            }
            return null;
        }

        /// <summary>
        /// Returns the chosen path, or null on cancel, with all files listed first.
        /// </summary>
        public string LoadFileDialog()
        {
            OpenFileDialog dlg = new OpenFileDialog();

            dlg.Filter = "All FIles(*.*)|*.*|Bin Files(*.bin)|*.bin|Hex Files(*.hex)|*.hex|S Files(*.srec,*.s19)|*.srec;*.s19";
            dlg.RestoreDirectory = true;
            dlg.FilterIndex = 1;

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                return dlg.FileName;
            }
            return null;
        }

        /// <summary>
        /// Checks the fields before the dialog opens, so an empty field stops the save without
        /// prompting. The text values are copied into the object because SaveOptionBytetoFile
        /// receives only the path.
        /// </summary>
        private void SavetoFile()
        {
            if (!ParamCheck())
            {
                return;
            }

            string path = SaveFileDialog();
            if (path == null)
            {
                return;
            }
            if (m_obOptionByte != null)
            {
                m_obOptionByte.SetData0(Convert.ToByte(textBoxData0.Text, 16));
                m_obOptionByte.SetData1(Convert.ToByte(textBoxData1.Text, 16));
                switch (int.Parse(m_obDevice.m_StrSerial))
                {
                    case 1:
                    case 2:
                    case 4:
                    case 7:
                    case 8:
                        m_obOptionByte.SetBANK3KEY0(Convert.ToByte(textBox_SPIMKey0.Text, 16));
                        m_obOptionByte.SetBANK3KEY1(Convert.ToByte(textBox_SPIMKey1.Text, 16));
                        m_obOptionByte.SetBANK3KEY2(Convert.ToByte(textBox_SPIMKey2.Text, 16));
                        m_obOptionByte.SetBANK3KEY3(Convert.ToByte(textBox_SPIMKey3.Text, 16));
                        m_obOptionByte.SetBANK3KEY4(Convert.ToByte(textBox_SPIMKey4.Text, 16));
                        m_obOptionByte.SetBANK3KEY5(Convert.ToByte(textBox_SPIMKey5.Text, 16));
                        m_obOptionByte.SetBANK3KEY6(Convert.ToByte(textBox_SPIMKey6.Text, 16));
                        m_obOptionByte.SetBANK3KEY7(Convert.ToByte(textBox_SPIMKey7.Text, 16));
                        break;
                    default: break;
                }
            }




            if (m_obBootLoader != null)
            {
                // A return of 0 means the file was written, and the list is then re-marked from
                // the object's protection bits.
                if (m_obBootLoader.SaveOptionBytetoFile(path) == 0)
                {
                    mapingListWRP.CheckAll(false);
                    mapingListWRP.Check(m_obOptionByte.GetWRPMapSectorIndex(mapingListWRP.GetItemsNum()), true);
                    MessageBox.Show(CInfoStringName.GetInfoString("Info_OptionByte_Save_Succeed"),
                                 CInfoStringName.GetInfoString("Messagebox_Confirm_Info"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show(CInfoStringName.GetInfoString("Info_OptionByte_Save_Failed"),
                     CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
        /// <summary>
        /// Loads option bytes from a file into the bootloader, takes its object again and refreshes
        /// every group. Values typed but not yet applied or saved are replaced by the file's
        /// values. No parameter check runs here.
        /// </summary>
        private void LoadFromFile()
        {
            string fileName = LoadFileDialog();
            if (fileName == null)
            {
                return;
            }

            if (m_obBootLoader != null)
            {
                if (m_obBootLoader.LoadOptionByteFromFile(fileName)
                    == 0)
                {
                    m_obOptionByte = m_obBootLoader.m_ObOptionByte;
                    InitRDP();
                    InitUSER();
                    InitData();

                    InitEOPB0();
                    InitBANK3KEY();
                    mapingListWRP.CheckAll(false);
                    mapingListWRP.Check(m_obOptionByte.GetWRPMapSectorIndex(mapingListWRP.GetItemsNum()), true);

                    textBoxWRP0.Text = m_obOptionByte.WRP0.ToString("X2");
                    textBoxWRP1.Text = m_obOptionByte.WRP1.ToString("X2");
                    textBoxWRP2.Text = m_obOptionByte.WRP2.ToString("X2");
                    textBoxWRP3.Text = m_obOptionByte.WRP3.ToString("X2");
                    checkBoxSelectAll.Checked = m_obOptionByte.GetAllSectorsISWRPStatus(m_Bank3Szie != 0);
                    mapingListWRP.RefreshIteamWValue();
                    MessageBox.Show(CInfoStringName.GetInfoString("Info_OptionByte_Operation_Succeed"),
                      CInfoStringName.GetInfoString("Messagebox_Confirm_Info"), MessageBoxButtons.OK, MessageBoxIcon.Information);

                }
                else
                {
                    MessageBox.Show(CInfoStringName.GetInfoString("Info_OptionByte_Operation_Failed"),
                      CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }


        }

        #region Control Events

        /// <summary>
        /// Returns to the connection form if the device has jumped to user program code or the
        /// bootloader reports that it needs to reconnect, and to the operation form otherwise.
        /// </summary>
        private void buttonBack_Click(Object sender, EventArgs e)
        {
            FormMain.ChildFormType formType = FormMain.ChildFormType.OPERATION;
            if (m_obBootLoader != null)
            {
                if (m_obBootLoader.m_bHasJumpToUserProgram || m_obBootLoader.IsNeedReeonnect())
                {
                    formType = FormMain.ChildFormType.CONNECTION;
                }
            }
            if (m_obMainForm != null)
            {
                m_obMainForm.SetChildForm(formType);
            }
        }

        private void buttonClose_Click(Object sender, EventArgs e)
        {
            m_obMainForm.CloseForm();
        }

        #endregion

        /// <summary>
        /// The key is upper-cased before the lookup, so 'g' becomes 'G', is not found and is
        /// discarded. Hex digits and backspace pass through.
        /// </summary>
        private void textBoxData_KeyPress(object sender, KeyPressEventArgs e)
        {
            //限制输入
            e.Handled = ("0123456789ABCDEFabcdef\b".IndexOf(char.ToUpper(e.KeyChar)) < 0);
        }

        private void textBoxData_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Reads from the device; InitRDP and the combo handler disable this button for RDP entries
        /// other than index 0.
        /// </summary>
        private void buttonLoad_Click(object sender, EventArgs e)
        {
            GetOptionByte();
        }

        /// <summary>
        /// If the bootloader needs to reconnect and a host form exists, warns and switches to the
        /// connection form instead of writing. Without a host form it goes on to SetOptionByte.
        /// </summary>
        private void buttonApply_Click(object sender, EventArgs e)
        {
            CBootLoader bootloader = null;
            if (m_obCCom != null)
            {
                bootloader = m_obCCom.m_ObBootLoader;
            }
            else
            {
                return;
            }
            if (bootloader.IsNeedReeonnect())
            {
                if (m_obMainForm != null)
                {
                    MessageBox.Show(CInfoStringName.GetInfoString("Disconnect_Error_Info"),
                                     CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    m_obMainForm.SetChildForm(FormMain.ChildFormType.CONNECTION);
                    return;
                }
            }

            SetOptionByte();

        }

        /// <summary>
        /// Applies the same reconnect check as Apply before saving, although the save writes only a
        /// file.
        /// </summary>
        private void buttonSave_Click(object sender, EventArgs e)
        {
            CBootLoader bootloader = null;
            if (m_obCCom != null)
            {
                bootloader = m_obCCom.m_ObBootLoader;
            }
            else
            {
                return;
            }
            if (bootloader.IsNeedReeonnect())
            {
                if (m_obMainForm != null)
                {
                    MessageBox.Show(CInfoStringName.GetInfoString("Disconnect_Error_Info"),
                                     CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    m_obMainForm.SetChildForm(FormMain.ChildFormType.CONNECTION);
                    return;
                }
            }
            SavetoFile();
        }

        /// <summary>
        /// Rebuilds the USER byte from all four flag boxes on each click. A hidden BFB2 box still
        /// contributes its Checked state.
        /// </summary>
        private void checkBoxUSER_MouseClick(object sender, MouseEventArgs e)
        {
            if (m_obOptionByte != null)
            {
                m_obOptionByte.SetUSER(checkBoxWDG_SW.Checked, checkBoxnRST_STOP.Checked,
                 checkBoxnRST_STDBY.Checked, checkBoxBFB2.Checked);

            }

            textBoxUSER.Text = m_obOptionByte.USER.ToString("X2");
        }

        /// <summary>
        /// Public because it is handed to the sector list as its item-checked delegate. The item
        /// index selects the sector bit in SetWRP, and afterwards the WRP bytes, select-all and the
        /// value column are refreshed.
        /// </summary>
        public void WRPListItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (m_obOptionByte != null)
            {
                m_obOptionByte.SetWRP(e.Item.Index, e.Item.Checked);
                textBoxWRP0.Text = m_obOptionByte.WRP0.ToString("X2");
                textBoxWRP1.Text = m_obOptionByte.WRP1.ToString("X2");
                textBoxWRP2.Text = m_obOptionByte.WRP2.ToString("X2");
                textBoxWRP3.Text = m_obOptionByte.WRP3.ToString("X2");
            }
            checkBoxSelectAll.Checked = m_obOptionByte.GetAllSectorsISWRPStatus(m_Bank3Szie != 0);
            mapingListWRP.RefreshIteamWValue();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Checks or unchecks every list item, then sets all protection bits in the object at once,
        /// including bank 3 when its size is nonzero.
        /// </summary>
        private void checkBoxSelectAll_MouseClick(object sender, MouseEventArgs e)
        {
            mapingListWRP.CheckAll(checkBoxSelectAll.Checked);
            if (m_obOptionByte != null)
            {
                m_obOptionByte.SetWRP(checkBoxSelectAll.Checked, m_Bank3Szie != 0);
                textBoxWRP0.Text = m_obOptionByte.WRP0.ToString("X2");
                textBoxWRP1.Text = m_obOptionByte.WRP1.ToString("X2");
                textBoxWRP2.Text = m_obOptionByte.WRP2.ToString("X2");
                textBoxWRP3.Text = m_obOptionByte.WRP3.ToString("X2");
            }
            mapingListWRP.RefreshIteamWValue();
        }

        private void button_loadfile_Click(object sender, EventArgs e)
        {
            LoadFromFile();
        }

        /// <summary>
        /// MouseClick fires after the button becomes checked, so the Checked test passes only for
        /// the clicked button. Serials 1, 2, 7 and 8 write 0xFE. Serial 4 writes 0xFC for version 0
        /// and 0xFE otherwise, values that InitEOPB0 decodes back to this button.
        /// </summary>
        private void radioButton_224KB_MouseClick(object sender, MouseEventArgs e)
        {
            if (m_obOptionByte != null && radioButton_224KB.Checked == true)
            {
                switch (int.Parse(m_obDevice.m_StrSerial))
                {
                    case 1:
                    case 2:
                    case 7:
                    case 8:
                        m_obOptionByte.SetEOPB0(0xFE);
                        break;
                    case 4:
                        if (m_413MCUMashVersion == 0)
                        {
                            m_obOptionByte.SetEOPB0(0xFC);
                        }
                        else
                        {
                            m_obOptionByte.SetEOPB0(0xFE);
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Serials 1, 2, 7 and 8 write 0xFF. Serial 4 writes 0xFD for version 0 and 0xFF otherwise,
        /// both of which decode back to this button.
        /// </summary>
        private void radioButton_96KB_MouseClick(object sender, MouseEventArgs e)
        {
            if (m_obOptionByte != null && radioButton_96KB.Checked == true)
            {
                switch (int.Parse(m_obDevice.m_StrSerial))
                {
                    case 1:
                    case 2:
                    case 7:
                    case 8:
                        m_obOptionByte.SetEOPB0(0xFF);
                        break;
                    case 4:
                        if (m_413MCUMashVersion == 0)
                        {
                            m_obOptionByte.SetEOPB0(0xFD);
                        }
                        else
                        {
                            m_obOptionByte.SetEOPB0(0xFF);
                        }
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Writes only for serial 4: 0xFF for version 0 and 0xFD otherwise. Other serials keep this
        /// button hidden, and a click changes nothing.
        /// </summary>
        private void radioButton_16KB_MouseClick(object sender, MouseEventArgs e)
        {
            if (m_obOptionByte != null && radioButton_16KB.Checked == true)
            {
                switch (int.Parse(m_obDevice.m_StrSerial))
                {
                    case 1:
                    case 2:
                    case 7:
                    case 8:

                        break;
                    case 4:
                        if (m_413MCUMashVersion == 0)
                        {
                            m_obOptionByte.SetEOPB0(0xFF);
                        }
                        else
                        {
                            m_obOptionByte.SetEOPB0(0xFD);
                        }
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// SelectionChangeCommitted fires only on a user choice, not on the SelectedIndex set in
        /// InitRDP, so loading never writes RDP. Index 0 gives 0xA5. On serial 5, index 2 gives
        /// 0xCC and index 1 gives 0xFF, and on the other listed serials any nonzero index gives
        /// 0xFF.
        /// </summary>
        private void comboBox_RDP_SelectionChangeCommitted(object sender, EventArgs e)
        {
            byte RDP_Value = 0xff;
            if (m_obOptionByte != null)
            {
                switch (int.Parse(m_obDevice.m_StrSerial))
                {
                    case 1:
                    case 2:
                    case 4:
                    case 7:
                    case 8:

                        if (comboBox_RDP.SelectedIndex == 0)
                        {
                            RDP_Value = 0xa5;
                        }
                        else
                        {
                            RDP_Value = 0xff;
                        }
                        break;
                    case 5:
                        if (comboBox_RDP.SelectedIndex == 0)
                        {
                            RDP_Value = 0xa5;
                        }
                        else if (comboBox_RDP.SelectedIndex == 2)
                        {
                            RDP_Value = 0xcc;
                        }
                        else
                        {
                            RDP_Value = 0xff;
                        }
                        break;
                    default:
                        if (comboBox_RDP.SelectedIndex == 0)
                        {
                            RDP_Value = 0xa5;
                        }
                        break;
                }
            }
            // The chosen value goes into the object and the hex box right away, but it reaches the
            // device only through Apply or a saved file.
            m_obOptionByte.SetRDP(RDP_Value);
            textBoxRDP.Text = RDP_Value.ToString("X2");

            // Apply and read stay disabled for as long as the entry is not index 0.
            if (comboBox_RDP.SelectedIndex == 1 || comboBox_RDP.SelectedIndex == 2)
            {
                buttonLoad.Enabled = false;
                buttonApply.Enabled = false;
            }
            else
            {
                buttonLoad.Enabled = true;
                buttonApply.Enabled = true;
            }

        }

        /// <summary>
        /// Shows the extra-level tooltip only while index 2 is selected, at the mouse position
        /// converted to combo coordinates.
        /// </summary>
        private void comboBox_RDP_MouseHover(object sender, EventArgs e)
        {
            Point p = comboBox_RDP.PointToClient(Control.MousePosition);
            if (this.comboBox_RDP.SelectedIndex == 2)
            {
                this.toolTip1.Show(CInfoStringName.GetInfoString("Senior_Protection_Info"), this.comboBox_RDP, new Point(p.X, p.Y));
                this.toolTip1.Active = true;
            }
        }

        /// <summary>
        /// Hides the tooltip when the pointer leaves, so it does not linger.
        /// </summary>
        private void comboBox_RDP_MouseLeave(object sender, EventArgs e)
        {
            this.toolTip1.Hide(this.comboBox_RDP);
        }

        /// <summary>
        /// Hides the tooltip on click so that it does not cover the opening list.
        /// </summary>
        private void comboBox_RDP_MouseClick(object sender, MouseEventArgs e)
        {
            this.toolTip1.Hide(this.comboBox_RDP);
        }



        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components holds the timer and tooltip, so disposing it releases both.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormOptionByte));
            this.buttonBack = new System.Windows.Forms.Button();
            this.buttonNext = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.comboBox_RDP = new System.Windows.Forms.ComboBox();
            this.textBoxRDP = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.checkBoxnRST_STOP = new System.Windows.Forms.CheckBox();
            this.checkBoxBFB2 = new System.Windows.Forms.CheckBox();
            this.checkBoxnRST_STDBY = new System.Windows.Forms.CheckBox();
            this.checkBoxWDG_SW = new System.Windows.Forms.CheckBox();
            this.textBoxUSER = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxData1 = new System.Windows.Forms.TextBox();
            this.textBoxData0 = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.checkBoxSelectAll = new System.Windows.Forms.CheckBox();
            this.textBoxWRP3 = new System.Windows.Forms.TextBox();
            this.textBoxWRP2 = new System.Windows.Forms.TextBox();
            this.textBoxWRP1 = new System.Windows.Forms.TextBox();
            this.textBoxWRP0 = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.mapingListWRP = new ElroNex.MapingList();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonApply = new System.Windows.Forms.Button();
            this.buttonLoad = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.label18 = new System.Windows.Forms.Label();
            this.label_SPIMKey7 = new System.Windows.Forms.Label();
            this.textBox_SPIMKey7 = new System.Windows.Forms.TextBox();
            this.label20 = new System.Windows.Forms.Label();
            this.label_SPIMKey6 = new System.Windows.Forms.Label();
            this.textBox_SPIMKey6 = new System.Windows.Forms.TextBox();
            this.label22 = new System.Windows.Forms.Label();
            this.label_SPIMKey5 = new System.Windows.Forms.Label();
            this.textBox_SPIMKey5 = new System.Windows.Forms.TextBox();
            this.label24 = new System.Windows.Forms.Label();
            this.label_SPIMKey4 = new System.Windows.Forms.Label();
            this.textBox_SPIMKey4 = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.label_SPIMKey3 = new System.Windows.Forms.Label();
            this.textBox_SPIMKey3 = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.label_SPIMKey2 = new System.Windows.Forms.Label();
            this.textBox_SPIMKey2 = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.label_SPIMKey1 = new System.Windows.Forms.Label();
            this.textBox_SPIMKey1 = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label_SPIMKey0 = new System.Windows.Forms.Label();
            this.textBox_SPIMKey0 = new System.Windows.Forms.TextBox();
            this.button_loadfile = new System.Windows.Forms.Button();
            this.radioButton_96KB = new System.Windows.Forms.RadioButton();
            this.groupBox_EOPB0 = new System.Windows.Forms.GroupBox();
            this.radioButton_16KB = new System.Windows.Forms.RadioButton();
            this.radioButton_224KB = new System.Windows.Forms.RadioButton();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox_EOPB0.SuspendLayout();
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
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.comboBox_RDP);
            this.groupBox1.Controls.Add(this.textBoxRDP);
            this.groupBox1.Controls.Add(this.label1);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // comboBox_RDP
            // 
            this.comboBox_RDP.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_RDP.FormattingEnabled = true;
            resources.ApplyResources(this.comboBox_RDP, "comboBox_RDP");
            this.comboBox_RDP.Name = "comboBox_RDP";
            this.comboBox_RDP.SelectionChangeCommitted += new System.EventHandler(this.comboBox_RDP_SelectionChangeCommitted);
            this.comboBox_RDP.MouseClick += new System.Windows.Forms.MouseEventHandler(this.comboBox_RDP_MouseClick);
            this.comboBox_RDP.MouseLeave += new System.EventHandler(this.comboBox_RDP_MouseLeave);
            this.comboBox_RDP.MouseHover += new System.EventHandler(this.comboBox_RDP_MouseHover);
            // 
            // textBoxRDP
            // 
            resources.ApplyResources(this.textBoxRDP, "textBoxRDP");
            this.textBoxRDP.Name = "textBoxRDP";
            this.textBoxRDP.ReadOnly = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.checkBoxnRST_STOP);
            this.groupBox2.Controls.Add(this.checkBoxBFB2);
            this.groupBox2.Controls.Add(this.checkBoxnRST_STDBY);
            this.groupBox2.Controls.Add(this.checkBoxWDG_SW);
            this.groupBox2.Controls.Add(this.textBoxUSER);
            this.groupBox2.Controls.Add(this.label2);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // checkBoxnRST_STOP
            // 
            resources.ApplyResources(this.checkBoxnRST_STOP, "checkBoxnRST_STOP");
            this.checkBoxnRST_STOP.Name = "checkBoxnRST_STOP";
            this.checkBoxnRST_STOP.UseVisualStyleBackColor = true;
            this.checkBoxnRST_STOP.MouseClick += new System.Windows.Forms.MouseEventHandler(this.checkBoxUSER_MouseClick);
            // 
            // checkBoxBFB2
            // 
            resources.ApplyResources(this.checkBoxBFB2, "checkBoxBFB2");
            this.checkBoxBFB2.Name = "checkBoxBFB2";
            this.checkBoxBFB2.UseVisualStyleBackColor = true;
            this.checkBoxBFB2.MouseClick += new System.Windows.Forms.MouseEventHandler(this.checkBoxUSER_MouseClick);
            // 
            // checkBoxnRST_STDBY
            // 
            resources.ApplyResources(this.checkBoxnRST_STDBY, "checkBoxnRST_STDBY");
            this.checkBoxnRST_STDBY.Name = "checkBoxnRST_STDBY";
            this.checkBoxnRST_STDBY.UseVisualStyleBackColor = true;
            this.checkBoxnRST_STDBY.MouseClick += new System.Windows.Forms.MouseEventHandler(this.checkBoxUSER_MouseClick);
            // 
            // checkBoxWDG_SW
            // 
            resources.ApplyResources(this.checkBoxWDG_SW, "checkBoxWDG_SW");
            this.checkBoxWDG_SW.Name = "checkBoxWDG_SW";
            this.checkBoxWDG_SW.UseVisualStyleBackColor = true;
            this.checkBoxWDG_SW.MouseClick += new System.Windows.Forms.MouseEventHandler(this.checkBoxUSER_MouseClick);
            // 
            // textBoxUSER
            // 
            resources.ApplyResources(this.textBoxUSER, "textBoxUSER");
            this.textBoxUSER.Name = "textBoxUSER";
            this.textBoxUSER.ReadOnly = true;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Controls.Add(this.textBoxData1);
            this.groupBox3.Controls.Add(this.textBoxData0);
            this.groupBox3.Controls.Add(this.label3);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // textBoxData1
            // 
            resources.ApplyResources(this.textBoxData1, "textBoxData1");
            this.textBoxData1.Name = "textBoxData1";
            this.textBoxData1.ShortcutsEnabled = false;
            this.textBoxData1.TextChanged += new System.EventHandler(this.textBoxData_TextChanged);
            this.textBoxData1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxData_KeyPress);
            // 
            // textBoxData0
            // 
            resources.ApplyResources(this.textBoxData0, "textBoxData0");
            this.textBoxData0.Name = "textBoxData0";
            this.textBoxData0.ShortcutsEnabled = false;
            this.textBoxData0.TextChanged += new System.EventHandler(this.textBoxData_TextChanged);
            this.textBoxData0.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxData_KeyPress);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.checkBoxSelectAll);
            this.groupBox4.Controls.Add(this.textBoxWRP3);
            this.groupBox4.Controls.Add(this.textBoxWRP2);
            this.groupBox4.Controls.Add(this.textBoxWRP1);
            this.groupBox4.Controls.Add(this.textBoxWRP0);
            this.groupBox4.Controls.Add(this.label8);
            this.groupBox4.Controls.Add(this.label7);
            this.groupBox4.Controls.Add(this.label6);
            this.groupBox4.Controls.Add(this.label5);
            this.groupBox4.Controls.Add(this.mapingListWRP);
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            // 
            // checkBoxSelectAll
            // 
            resources.ApplyResources(this.checkBoxSelectAll, "checkBoxSelectAll");
            this.checkBoxSelectAll.Name = "checkBoxSelectAll";
            this.checkBoxSelectAll.UseVisualStyleBackColor = true;
            this.checkBoxSelectAll.MouseClick += new System.Windows.Forms.MouseEventHandler(this.checkBoxSelectAll_MouseClick);
            // 
            // textBoxWRP3
            // 
            resources.ApplyResources(this.textBoxWRP3, "textBoxWRP3");
            this.textBoxWRP3.Name = "textBoxWRP3";
            this.textBoxWRP3.ReadOnly = true;
            // 
            // textBoxWRP2
            // 
            resources.ApplyResources(this.textBoxWRP2, "textBoxWRP2");
            this.textBoxWRP2.Name = "textBoxWRP2";
            this.textBoxWRP2.ReadOnly = true;
            // 
            // textBoxWRP1
            // 
            resources.ApplyResources(this.textBoxWRP1, "textBoxWRP1");
            this.textBoxWRP1.Name = "textBoxWRP1";
            this.textBoxWRP1.ReadOnly = true;
            // 
            // textBoxWRP0
            // 
            resources.ApplyResources(this.textBoxWRP0, "textBoxWRP0");
            this.textBoxWRP0.Name = "textBoxWRP0";
            this.textBoxWRP0.ReadOnly = true;
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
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
            // mapingListWRP
            // 
            this.mapingListWRP.CheckBoxes = false;
            resources.ApplyResources(this.mapingListWRP, "mapingListWRP");
            this.mapingListWRP.Name = "mapingListWRP";
            // 
            // buttonSave
            // 
            resources.ApplyResources(this.buttonSave, "buttonSave");
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.UseVisualStyleBackColor = true;
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // buttonApply
            // 
            resources.ApplyResources(this.buttonApply, "buttonApply");
            this.buttonApply.Name = "buttonApply";
            this.buttonApply.UseVisualStyleBackColor = true;
            this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
            // 
            // buttonLoad
            // 
            resources.ApplyResources(this.buttonLoad, "buttonLoad");
            this.buttonLoad.Name = "buttonLoad";
            this.buttonLoad.UseVisualStyleBackColor = true;
            this.buttonLoad.Click += new System.EventHandler(this.buttonLoad_Click);
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.label18);
            this.groupBox5.Controls.Add(this.label_SPIMKey7);
            this.groupBox5.Controls.Add(this.textBox_SPIMKey7);
            this.groupBox5.Controls.Add(this.label20);
            this.groupBox5.Controls.Add(this.label_SPIMKey6);
            this.groupBox5.Controls.Add(this.textBox_SPIMKey6);
            this.groupBox5.Controls.Add(this.label22);
            this.groupBox5.Controls.Add(this.label_SPIMKey5);
            this.groupBox5.Controls.Add(this.textBox_SPIMKey5);
            this.groupBox5.Controls.Add(this.label24);
            this.groupBox5.Controls.Add(this.label_SPIMKey4);
            this.groupBox5.Controls.Add(this.textBox_SPIMKey4);
            this.groupBox5.Controls.Add(this.label15);
            this.groupBox5.Controls.Add(this.label_SPIMKey3);
            this.groupBox5.Controls.Add(this.textBox_SPIMKey3);
            this.groupBox5.Controls.Add(this.label13);
            this.groupBox5.Controls.Add(this.label_SPIMKey2);
            this.groupBox5.Controls.Add(this.textBox_SPIMKey2);
            this.groupBox5.Controls.Add(this.label11);
            this.groupBox5.Controls.Add(this.label_SPIMKey1);
            this.groupBox5.Controls.Add(this.textBox_SPIMKey1);
            this.groupBox5.Controls.Add(this.label10);
            this.groupBox5.Controls.Add(this.label_SPIMKey0);
            this.groupBox5.Controls.Add(this.textBox_SPIMKey0);
            resources.ApplyResources(this.groupBox5, "groupBox5");
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.TabStop = false;
            // 
            // label18
            // 
            resources.ApplyResources(this.label18, "label18");
            this.label18.Name = "label18";
            // 
            // label_SPIMKey7
            // 
            resources.ApplyResources(this.label_SPIMKey7, "label_SPIMKey7");
            this.label_SPIMKey7.Name = "label_SPIMKey7";
            // 
            // textBox_SPIMKey7
            // 
            resources.ApplyResources(this.textBox_SPIMKey7, "textBox_SPIMKey7");
            this.textBox_SPIMKey7.Name = "textBox_SPIMKey7";
            this.textBox_SPIMKey7.ShortcutsEnabled = false;
            this.textBox_SPIMKey7.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxData_KeyPress);
            // 
            // label20
            // 
            resources.ApplyResources(this.label20, "label20");
            this.label20.Name = "label20";
            // 
            // label_SPIMKey6
            // 
            resources.ApplyResources(this.label_SPIMKey6, "label_SPIMKey6");
            this.label_SPIMKey6.Name = "label_SPIMKey6";
            // 
            // textBox_SPIMKey6
            // 
            resources.ApplyResources(this.textBox_SPIMKey6, "textBox_SPIMKey6");
            this.textBox_SPIMKey6.Name = "textBox_SPIMKey6";
            this.textBox_SPIMKey6.ShortcutsEnabled = false;
            this.textBox_SPIMKey6.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxData_KeyPress);
            // 
            // label22
            // 
            resources.ApplyResources(this.label22, "label22");
            this.label22.Name = "label22";
            // 
            // label_SPIMKey5
            // 
            resources.ApplyResources(this.label_SPIMKey5, "label_SPIMKey5");
            this.label_SPIMKey5.Name = "label_SPIMKey5";
            // 
            // textBox_SPIMKey5
            // 
            resources.ApplyResources(this.textBox_SPIMKey5, "textBox_SPIMKey5");
            this.textBox_SPIMKey5.Name = "textBox_SPIMKey5";
            this.textBox_SPIMKey5.ShortcutsEnabled = false;
            this.textBox_SPIMKey5.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxData_KeyPress);
            // 
            // label24
            // 
            resources.ApplyResources(this.label24, "label24");
            this.label24.Name = "label24";
            // 
            // label_SPIMKey4
            // 
            resources.ApplyResources(this.label_SPIMKey4, "label_SPIMKey4");
            this.label_SPIMKey4.Name = "label_SPIMKey4";
            // 
            // textBox_SPIMKey4
            // 
            resources.ApplyResources(this.textBox_SPIMKey4, "textBox_SPIMKey4");
            this.textBox_SPIMKey4.Name = "textBox_SPIMKey4";
            this.textBox_SPIMKey4.ShortcutsEnabled = false;
            this.textBox_SPIMKey4.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxData_KeyPress);
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // 
            // label_SPIMKey3
            // 
            resources.ApplyResources(this.label_SPIMKey3, "label_SPIMKey3");
            this.label_SPIMKey3.Name = "label_SPIMKey3";
            // 
            // textBox_SPIMKey3
            // 
            resources.ApplyResources(this.textBox_SPIMKey3, "textBox_SPIMKey3");
            this.textBox_SPIMKey3.Name = "textBox_SPIMKey3";
            this.textBox_SPIMKey3.ShortcutsEnabled = false;
            this.textBox_SPIMKey3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxData_KeyPress);
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // label_SPIMKey2
            // 
            resources.ApplyResources(this.label_SPIMKey2, "label_SPIMKey2");
            this.label_SPIMKey2.Name = "label_SPIMKey2";
            // 
            // textBox_SPIMKey2
            // 
            resources.ApplyResources(this.textBox_SPIMKey2, "textBox_SPIMKey2");
            this.textBox_SPIMKey2.Name = "textBox_SPIMKey2";
            this.textBox_SPIMKey2.ShortcutsEnabled = false;
            this.textBox_SPIMKey2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxData_KeyPress);
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // label_SPIMKey1
            // 
            resources.ApplyResources(this.label_SPIMKey1, "label_SPIMKey1");
            this.label_SPIMKey1.Name = "label_SPIMKey1";
            // 
            // textBox_SPIMKey1
            // 
            resources.ApplyResources(this.textBox_SPIMKey1, "textBox_SPIMKey1");
            this.textBox_SPIMKey1.Name = "textBox_SPIMKey1";
            this.textBox_SPIMKey1.ShortcutsEnabled = false;
            this.textBox_SPIMKey1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxData_KeyPress);
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // label_SPIMKey0
            // 
            resources.ApplyResources(this.label_SPIMKey0, "label_SPIMKey0");
            this.label_SPIMKey0.Name = "label_SPIMKey0";
            // 
            // textBox_SPIMKey0
            // 
            resources.ApplyResources(this.textBox_SPIMKey0, "textBox_SPIMKey0");
            this.textBox_SPIMKey0.Name = "textBox_SPIMKey0";
            this.textBox_SPIMKey0.ShortcutsEnabled = false;
            this.textBox_SPIMKey0.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxData_KeyPress);
            // 
            // button_loadfile
            // 
            resources.ApplyResources(this.button_loadfile, "button_loadfile");
            this.button_loadfile.Name = "button_loadfile";
            this.button_loadfile.UseVisualStyleBackColor = true;
            this.button_loadfile.Click += new System.EventHandler(this.button_loadfile_Click);
            // 
            // radioButton_96KB
            // 
            resources.ApplyResources(this.radioButton_96KB, "radioButton_96KB");
            this.radioButton_96KB.Name = "radioButton_96KB";
            this.radioButton_96KB.TabStop = true;
            this.radioButton_96KB.UseVisualStyleBackColor = true;
            this.radioButton_96KB.MouseClick += new System.Windows.Forms.MouseEventHandler(this.radioButton_96KB_MouseClick);
            // 
            // groupBox_EOPB0
            // 
            this.groupBox_EOPB0.Controls.Add(this.radioButton_16KB);
            this.groupBox_EOPB0.Controls.Add(this.radioButton_96KB);
            this.groupBox_EOPB0.Controls.Add(this.radioButton_224KB);
            resources.ApplyResources(this.groupBox_EOPB0, "groupBox_EOPB0");
            this.groupBox_EOPB0.Name = "groupBox_EOPB0";
            this.groupBox_EOPB0.TabStop = false;
            // 
            // radioButton_16KB
            // 
            resources.ApplyResources(this.radioButton_16KB, "radioButton_16KB");
            this.radioButton_16KB.Name = "radioButton_16KB";
            this.radioButton_16KB.TabStop = true;
            this.radioButton_16KB.UseVisualStyleBackColor = true;
            this.radioButton_16KB.MouseClick += new System.Windows.Forms.MouseEventHandler(this.radioButton_16KB_MouseClick);
            // 
            // radioButton_224KB
            // 
            resources.ApplyResources(this.radioButton_224KB, "radioButton_224KB");
            this.radioButton_224KB.Name = "radioButton_224KB";
            this.radioButton_224KB.TabStop = true;
            this.radioButton_224KB.UseVisualStyleBackColor = true;
            this.radioButton_224KB.MouseClick += new System.Windows.Forms.MouseEventHandler(this.radioButton_224KB_MouseClick);
            // 
            // FormOptionByte
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.groupBox_EOPB0);
            this.Controls.Add(this.button_loadfile);
            this.Controls.Add(this.groupBox5);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonNext);
            this.Controls.Add(this.buttonBack);
            this.Controls.Add(this.buttonSave);
            this.Controls.Add(this.buttonApply);
            this.Controls.Add(this.buttonLoad);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormOptionByte";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox_EOPB0.ResumeLayout(false);
            this.groupBox_EOPB0.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

    }
}
