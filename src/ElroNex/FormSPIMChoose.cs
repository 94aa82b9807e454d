/*
 * A dialog that lists the external SPI flash types read from configuration. The user checks one
 * type, sets its size, deletes user-added types or auto-detects a new one, and the confirmed
 * choice goes out through ShowSPIMTypeEvent. The three parallel lists TypeName, TypeValue and
 * TypeSize hold one entry per type at the same index, and every rebuild of the list view reads
 * from them. Auto-detection drives the boot loader through ATBLLIB: an optional remap, then for
 * each candidate type it enables bank 3, erases one page, downloads a test pattern, verifies it
 * and erases again. Checking a row goes through listView_SPIMType_ItemChecked, which keeps one row
 * checked, syncs the size combo and records m_lastName.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using RenvaTix;

namespace ElroNex
{
    // SPIM选择弹框
    public partial class FormSPIMChoose : Form
    {
        /// <summary>
        /// m_obCCom and m_obBootLoader stay null when the parameterless constructor is used.
        /// SPIMREMAP, EnableSPIM and AutoDetectOpration then return false.
        /// </summary>
        private CCom m_obCCom = null;
        private CBootLoader m_obBootLoader = null;

        /// <summary>
        /// Parallel lists filled by CConfig.GetFlashTypeFromXml. Entry i of each list describes the
        /// same flash type, so every add or remove must touch all three at the same index.
        /// </summary>
        private List<string> TypeName = new List<string>();
        private List<int> TypeValue = new List<int>();
        private List<string> TypeSize = new List<string>();
        /// <summary>
        /// Name of the row most recently checked; after the rows are rebuilt, SetDefaultChecked is
        /// called with it to restore that check.
        /// </summary>
        private string m_lastName = string.Empty;
        /// <summary>
        /// Raised by the OK and delete handlers with the chosen type name, its numeric value and
        /// its size text.
        /// </summary>
        public delegate void ShowSPIMTypeDelegate(string typeName, int typeValue, string size);
        public event ShowSPIMTypeDelegate ShowSPIMTypeEvent;
        public FormSPIMChoose()
        {
            InitializeComponent();

            // The lists must be loaded before AddItems, which builds the rows from them.
            CConfig.GetFlashTypeFromXml(ref TypeName, ref TypeValue, ref TypeSize);

            AddItems();
        }

        /// <summary>
        /// Takes the boot loader from the given connection. A null obCCom leaves both device fields
        /// null, so SPIMREMAP, EnableSPIM and AutoDetectOpration return false.
        /// </summary>
        public FormSPIMChoose(CCom obCCom)
        {
            InitializeComponent();
            m_obCCom = obCCom;
            if (m_obCCom != null)
            {
                m_obBootLoader = m_obCCom.m_ObBootLoader;
            }

            CConfig.GetFlashTypeFromXml(ref TypeName, ref TypeValue, ref TypeSize);

            AddItems();

            // Clears any name that AddItems recorded while checking the configured type.
            m_lastName = string.Empty;

            // 屏幕分辨率高度或过小，请适当调整对话框大小
            int heigth = Screen.PrimaryScreen.WorkingArea.Height;
            // Clamps the dialog to the primary screen's working-area height so it fits on small
            // displays.
            if (this.Height > heigth)
            {
                this.Height = heigth;
            }

        }

        // 添加表格信息
        public void AddItems()
        {
            // Columns split the view width 1:2:1; a 400-pixel view gives 100, 200 and 100.
            listView_SPIMType.Columns[0].Width = listView_SPIMType.Width / 4;
            listView_SPIMType.Columns[1].Width = listView_SPIMType.Width / 2;
            listView_SPIMType.Columns[2].Width = listView_SPIMType.Width / 4;

            // Each row shows a 1-based number, the type name and its size. Existing rows are not
            // cleared here, so callers clear listView_SPIMType.Items before calling again.
            for (int i = 0; i < TypeName.Count; i++)
            {
                ListViewItem item = new ListViewItem();
                item.UseItemStyleForSubItems = false;
                item.SubItems.Add(TypeName[i]);
                item.SubItems.Add(TypeSize[i]);
                item.SubItems[0].Text = (i + 1).ToString();
                listView_SPIMType.Items.Add(item);
            }

            // 设置需要选中的型号
            for (int j = 0; j < listView_SPIMType.Items.Count; j++)
            {
                // Checks the row whose name equals the configured type. Setting Checked raises
                // ItemChecked, which also syncs the size combo. If no row matches, nothing is
                // checked.
                if (listView_SPIMType.Items[j].SubItems[1].Text == CConfig.GetEnBank3FlashTypeName())
                {
                    listView_SPIMType.Items[j].Checked = true;
                    m_lastName = CConfig.GetEnBank3FlashTypeName();
                    break;
                }
            }

            listView_SPIMType.EndUpdate();
        }

        /// <summary>
        /// Checks the row named typename, or the configured type when typename is null or empty.
        /// With no matching row nothing changes and m_lastName keeps its value.
        /// </summary>
        public void SetDefaultChecked(string typename = null)
        {
            string name = string.Empty;
            if (String.IsNullOrEmpty(typename))
            {
                name = CConfig.GetEnBank3FlashTypeName();
            }
            else
            {
                name = typename;
            }

            for (int i = 0; i < listView_SPIMType.Items.Count; i++)
            {
                if (listView_SPIMType.Items[i].SubItems[1].Text == name)
                {
                    listView_SPIMType.Items[i].Checked = true;

                    m_lastName = name;
                    break;
                }
            }
        }

        // type check change
        private void listView_SPIMType_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Only a newly checked row is handled. The unchecks made below re-enter this handler
            // with Checked false and do nothing.
            if (e.Item.Checked == true)
            {
                // Makes the checkboxes act as a single choice: every row other than the one just
                // checked is unchecked.
                for (int i = 0; i < listView_SPIMType.Items.Count; i++)
                {
                    if (i == e.Item.Index)
                    {
                        int j = 0;
                        // Selects the combo entry whose text equals the row's size column.
                        for (j = 0; j < comboBox_Bank3Size.Items.Count; j++)
                        {
                            if (comboBox_Bank3Size.Items[j].ToString() == e.Item.SubItems[2].Text)
                            {
                                comboBox_Bank3Size.SelectedIndex = j;
                                break;
                            }
                        }

                        // The loop ran off the end, so no entry matched, as with an auto-detected
                        // type saved with an empty size. Clearing the selection makes the OK
                        // button ask for a size.
                        if (j == comboBox_Bank3Size.Items.Count)
                        {
                            comboBox_Bank3Size.SelectedIndex = -1;
                        }

                        // 选择size不可更改的项
                        switch (e.Item.SubItems[1].Text)
                        {
                            // These types have a fixed size, so the combo is locked; for any other
                            // type the user can change it.
                            case "W25Q128V":
                            case "GD25Q128C":
                            case "EN25QH128A":
                            case "GD25Q127C":
                            case "GD25Q64C":
                            case "GD25Q32C":
                            case "GD25Q16C":
                            case "GD25Q80C":
                                comboBox_Bank3Size.Enabled = false;
                                break;
                            default:
                                comboBox_Bank3Size.Enabled = true;
                                break;
                        }

                        // Remembered so that rebuilds can restore this row's check.
                        m_lastName = e.Item.SubItems[1].Text;
                    }
                    else
                    {
                        listView_SPIMType.Items[i].Checked = false;
                    }
                }
            }
        }

        // delete
        private void button_delete_Click(object sender, EventArgs e)
        {
            // Deletion acts on the first checked row and needs one to exist.
            if (listView_SPIMType.CheckedItems.Count == 0)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("SPIMType_NoChoose_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // 获取选择项，选中的项目为1
            string seltype = string.Empty;

            foreach(ListViewItem item in listView_SPIMType.CheckedItems)
            {
                seltype = item.SubItems[1].Text;
                break;
            }

            // Built-in types are refused; only names outside DeleteItemCheck's list reach the
            // configuration.
            if (DeleteItemCheck(seltype) == false)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("SPIM_Cannot_Delete_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            else
            {
                // The lists and rows change only if the configuration entry was removed.
                bool bRet = CConfig.DeleteOneEXTFlashInfo(seltype);

                if (bRet == true)
                {
                    // 列表中也要删除一个
                    for (int i = 0; i < TypeName.Count; i++)
                    {
                        if (seltype == TypeName[i])
                        {
                            TypeName.Remove(seltype);
                            TypeValue.RemoveAt(i);
                            TypeSize.RemoveAt(i);
                        }
                    }

                    // Rebuilds the rows from the updated lists, then checks the first row so a row
                    // stays selected after the deleted one disappears.
                    listView_SPIMType.Items.Clear();
                    AddItems();

                    if (listView_SPIMType.Items.Count != 0)
                    {
                        listView_SPIMType.Items[0].Checked = true;
                    }

                    // If the deleted type was the configured one, the configuration falls back to
                    // the fixed default type with value 1 and size 16MB, and subscribers are told.
                    if (CConfig.GetEnBank3FlashTypeName().Equals(seltype))
                    {
                        CConfig.SetEnBank3FlashType("1", true);
                        CConfig.SetEnBank3FlashTypeName("GD25Q127C", true);
                        ShowSPIMTypeEvent("GD25Q127C", 1, "16MB");
                    }
                    // Re-checks the row named by m_lastName, which the check steps above update
                    // through ItemChecked.
                    SetDefaultChecked(m_lastName);
                }
            }
        }


        /// <summary>
        /// 判断删除项
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private bool DeleteItemCheck(string str)
        {
            // Returns false for the built-in names: the two common types and the fixed-size types
            // also listed in ItemChecked. Any other name returns true, including an empty one.
            bool bRet = false;
            switch(str)
            {
                case "Common Type1":
                case "Common Type2":
                case "W25Q128V":
                case "GD25Q128C":
                case "EN25QH128A":
                case "GD25Q127C":
                case "GD25Q64C":
                case "GD25Q32C":
                case "GD25Q16C":
                case "GD25Q80C":
                    bRet = false;
                    break;
                default:
                    bRet = true;
                    break;
            }
            return bRet;
        }


        // 确定 选择这个flash
        private void button_OK_Click(object sender, EventArgs e)
        {
            // OK needs both a checked row and a size. A row whose size matched no combo entry
            // leaves SelectedIndex at -1 and stops here.
            if (listView_SPIMType.CheckedItems.Count == 0)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("SPIMType_NoChoose_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (comboBox_Bank3Size.SelectedIndex == -1)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Bank3_Size_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // 获取选择项，选中的项目为1
            string seltype = string.Empty;
            int seltypevalue;
            foreach (ListViewItem item in listView_SPIMType.CheckedItems)
            {
                seltype = item.SubItems[1].Text;
                break;
            }
            // Looks up the numeric type value by name; 0 is reported if the name is not in
            // TypeName.
            seltypevalue = 0;
            for (int i = 0; i < TypeName.Count; i++)
            {
                if (seltype == TypeName[i])
                {
                    seltypevalue = TypeValue[i];
                    break;
                }
            }

            // Reports the name, the value and the combo's size text to subscribers, then closes
            // with OK.
            ShowSPIMTypeEvent(seltype, seltypevalue, comboBox_Bank3Size.Text);

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        // 取消
        private void button_Cancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private bool SPIMREMAP()//直接调底层
        {
            // Remap is set to 1 only when the config flag is exactly the string "true", otherwise
            // 0. A nonzero return from ATBL_SPIMREMAP counts as failure.
            if (m_obBootLoader == null)
            {
                return false;
            }

            byte remap = 0;
            //默认不开，点SPIM映射开关才重映射
            if (CConfig.GetSPIMRemapFlag() == "true")
            {
                remap = 1;
            }
            else
            {
                remap = 0;
            }

            if (ATBLLIB.ATBL_SPIMREMAP(m_obBootLoader.m_hHandle, remap) != 0)
            {
                return false;
            }

            return true;
        }

        // 使能SPIM
        private bool EnableSPIM(byte typeN)
        {
            // Maps typeN 1 to 0x91 and any other value to 0x90. Bank 3 is then enabled with a size
            // argument of 1 * 1024 = 1024 and an address argument of 0; a nonzero return is
            // failure.
            if (m_obBootLoader == null)
            {
                return false;
            }
            byte enablespitype = typeN;

            //讲选择的SPI类型映射成实现的映射值
            if (enablespitype == 1)
            {
                enablespitype = 0x91;
            }
            else
            {
                enablespitype = 0x90;
            }

            uint size = 1;
            uint addrunused = 0;
            if (ATBLLIB.ATBL_EnableBank3(m_obBootLoader.m_hHandle, enablespitype, size * 1024, addrunused) != 0)
            {
                return false;
            }

            return true;
        }

        // 擦除SPIM的1页，选择size，看具体是什么大小，然后擦除操作
        private bool EraseBank3OnePage()
        {
            // Passes a count of 1 with this two-byte address array to ATBL_ERASE. The boot loader
            // is not null-checked because this method is only called after EnableSPIM succeeded,
            // which needs one.
            byte[] addr = new Byte[2];
            addr[0] = 0;
            addr[1] = 0x80;

            if (ATBLLIB.ATBL_ERASE(m_obBootLoader.m_hHandle, 1, addr, 0) != 0)
            {
                return false;
            }
            return true;
        }

        // 下载数据
        private bool DownloadToBank3(byte[] sendData, uint length)
        {
            // Copies the first length bytes into unmanaged memory and downloads them to the fixed
            // address 0x08400000, the same address VerifyFromBank3 checks. Length must not exceed
            // sendData.Length, or Marshal.Copy throws; a null buffer returns false.
            if (sendData != null)
            {
                IntPtr unmanagedPointer = Marshal.AllocHGlobal((int)length);
                //把buffer拷贝到非托管内存中
                Marshal.Copy(sendData, 0, unmanagedPointer, (int)length);

                byte res = ATBLLIB.ATBL_DNLOAD(m_obBootLoader.m_hHandle, 0x08400000, unmanagedPointer, length, 0);
                // Freed before the result is checked, so both the success and failure returns
                // release it.
                Marshal.FreeHGlobal(unmanagedPointer);

                if (res != 0)
                {
                    return false;
                }

                return true;
            }
            else
            {
                return false;
            }
        }

        // DownloadToBank3后对读取出来的数据进行校验
        private bool VerifyFromBank3(byte[] sendData, uint length)
        {
            if (sendData != null)
            {
                IntPtr unmanagedPointer = Marshal.AllocHGlobal((int)length);
                //把buffer拷贝到非托管内存中
                Marshal.Copy(sendData, 0, unmanagedPointer, (int)length);

                // Hands the same bytes to ATBL_VERIFY at the download address; a nonzero return is
                // reported as failure.
                byte res = ATBLLIB.ATBL_VERIFY(m_obBootLoader.m_hHandle, 0x08400000, unmanagedPointer, length, 0);
                Marshal.FreeHGlobal(unmanagedPointer);

                if (res != 0)
                {
                    return false;
                }

                return true;
            }
            else
            {
                return false;
            }
        }

        //自动检测
        private bool AutoDetectOpration(out int bank3type)
        {
            // bank3type stays 0 unless a candidate type passes; without a boot loader nothing is
            // tried.
            bank3type = 0;
            if (m_obBootLoader == null)
            {
                return false;
            }

            //对低功耗系列，如果是UART通讯，且从BOOT1启动，则bank3先映射再实施操作，否则会将USART参数读到映射的SPIM里，猜测芯片内部是在读bank3特定地址检查数据
            int series = int.Parse(m_obBootLoader.m_ObDevice.m_StrSerial);

            // Over UART, remap comes first for series 4 except the two named parts, and for
            // series 7 and 8.
            if (CConfig.GetPortType() == "UART")
            {
                //新的type的判断
                if (series == 4)
                {
                    if (m_obBootLoader.m_ObDevice.m_StrName != "AT32F413KCU7-4")
                    {
                        if (m_obBootLoader.m_ObDevice.m_StrName != "AT32F413KBU7-4")
                        {
                            if (SPIMREMAP() == false)
                            {
                                return false;
                            }
                        }
                    }
                }

                else
                {
                    if (series == 7 || series == 8)
                    {
                        if (SPIMREMAP() == false)
                        {
                            return false;
                        }
                    }
                }

            }


            // Tries type 1, then type 2. A failed enable ends detection at once, while a failed
            // download or verify erases the page again and moves on to the next type.
            for (byte typeN = 0x01; typeN < 0x03; typeN++)
            {
                if (EnableSPIM(typeN) == true)
                {
                    if (EraseBank3OnePage() == false)
                    {
                        return false;
                    }

                    // The test pattern counts 0 to 255 and repeats, so byte 300 holds 300 % 256 =
                    // 44.
                    byte[] tmpbuffer = new byte[1024];
                    for (int i = 0; i < 1024; i++)
                    {
                        tmpbuffer[i] = (byte)(i % 256);
                    }

                    if (DownloadToBank3(tmpbuffer, 1024) == true)
                    {
                        if (VerifyFromBank3(tmpbuffer, 1024) == true)
                        {
                            // Set before the final erase. If that erase fails, the method returns
                            // false and the caller ignores bank3type.
                            bank3type = typeN;

                            //回复深片子擦除未开bank3前状态
                            if (EraseBank3OnePage() == false)
                            {
                                return false;
                            }

                            return true;

                        }
                        else
                        {
                            if (EraseBank3OnePage() == false)
                            {
                                return false;
                            }
                            else
                            {
                                continue;
                            }
                        }
                    }
                    else
                    {
                        if (EraseBank3OnePage() == false)
                        {
                            return false;
                        }
                        else
                        {
                            continue;
                        }
                    }


                }
                else
                {
                    return false;
                }
            }

            // Neither type passed the write-and-verify test.
            return false;
        }


        // 自动检测
        private void button_AutoDetect_Click(object sender, EventArgs e)
        {
            // With a boot loader present, detection is refused if it needs reconnecting or
            // read-out protection is on. Without one these checks are skipped and
            // AutoDetectOpration returns false.
            bool isrdpstatus = false;
            if (m_obBootLoader != null)
            {
                if (m_obBootLoader.IsNeedReeonnect() == true)
                {
                    MessageBox.Show(CInfoStringName.GetInfoString("Disconnect_Error_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                else
                {
                    m_obBootLoader.GetReadOutProtectiosStatus(out isrdpstatus);
                    if (isrdpstatus == true)
                        {
                            MessageBox.Show(CInfoStringName.GetInfoString("Info_FlashStatus_RDP_Warning2"), CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                }
            }

            if (MessageBox.Show(CInfoStringName.GetInfoString("SPIM_Autodetect_Info"), CInfoStringName.GetInfoString("Messagebox_Confirm_Info"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                return;
            }

            int bank3type = 0;

            if (AutoDetectOpration(out bank3type) == true)
            {
                //比较名称是否存在，重复检测给出提示
                FormAutoDetectName dlg = new FormAutoDetectName();
                // The name dialog is given the current TypeName list. A confirmed name is appended
                // to all three lists and saved to the configuration, then the rows are rebuilt and
                // the last check restored.
                dlg.SetTempNameList(TypeName);
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    TypeName.Add(dlg.GetName());
                    TypeValue.Add(bank3type);
                    // The empty size matches no combo entry, so checking the new row leaves the
                    // size unselected until the user picks one.
                    TypeSize.Add("");
                    CConfig.AddOneEXTFlashInfo(dlg.GetName(), bank3type, "");
                    listView_SPIMType.Items.Clear();
                    AddItems();
                    SetDefaultChecked(m_lastName);
                }
            }
            else
            {
                MessageBox.Show(CInfoStringName.GetInfoString("SPIM_Autodetect_Failed_Info"), CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // 修改COMBOBOX中的SIZE项
        private void comboBox_Bank3Size_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // SelectionChangeCommitted fires on a user's selection, not on the SelectedIndex
            // changes made in ItemChecked, so only a user's pick is written back.
            if (listView_SPIMType.CheckedItems.Count == 0)
            {
                //列表为空，不选择时
                return;
            }

            // 获取选择项，选中的项目为1
            foreach (ListViewItem item in listView_SPIMType.CheckedItems)
            {
                // Writes the chosen size to the first checked row and to its configuration entry.
                item.SubItems[2].Text = comboBox_Bank3Size.Text;
                //修改配置文件的对应项
                CConfig.ModifyOneEXTFlashInfo(item.SubItems[1].Text, item.SubItems[2].Text);
                break;
            }
        }

    }
}
