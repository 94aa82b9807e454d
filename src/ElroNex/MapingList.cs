/*
 * Shows a flash memory map in a ListView: one row per sector of the bootloader's device mapping,
 * then fixed-size pages of a third bank, each row with an address range, a size and
 * read/write-protection cells. AddItems builds the rows, stores the bootloader and ends by calling
 * RefreshIteamWValue, which rewrites every write-protection cell from the option bytes. Check-box
 * changes arrive through ListView.ItemChecked and are acted on only after a MouseDown has set
 * m_bMouseClick, so checks made from code do not re-enter the handler. With a registered delegate,
 * a click is forwarded and mirrored onto linked rows; without one, Shift-click checks a range.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RenvaTix;
using static RenvaTix.Files;

namespace ElroNex
{
    public partial class MapingList : UserControl
    {
        public MapingList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Same shape as ItemCheckedEventHandler, so the owner's handler receives the ListView and
        /// its event arguments unchanged.
        /// </summary>
        public delegate void delegateItemChecked(object sender, ItemCheckedEventArgs e);

        /// <summary>
        /// When set, clicks are forwarded here and Shift range checking is off; when null, the
        /// control handles Shift ranges itself.
        /// </summary>
        private delegateItemChecked m_delegateItemChecked = null;
        /// <summary>
        /// Passes straight through to the ListView; the check boxes only appear while this is true.
        /// </summary>
        public bool CheckBoxes 
        { 
            get
            {
                return listViewMap.CheckBoxes;
            }
            set
            {
                listViewMap.CheckBoxes = value;
            }
        }

        /// <summary>
        /// Stored by AddItems and reused by RefreshIteamWValue and the ItemChecked handler; while
        /// it is null, those two do nothing with option bytes.
        /// </summary>
        private CBootLoader m_obBootloader = null;
        private bool m_bMouseClick = false;             // Mouse clicked, triggered event itemChecked, not to deal with keyboard

        private int m_bank3Addr = 0x08400000;           // BANK3 _Start address
        private int m_bank3Size = 0;                    // The selected flash size(0:0K，256：256K，512：512K,1024：1024K，2048：2048K，other:)
        private int m_bank3PageBeginIndex = 32768;      // page start index
        private int m_bank3PageSize = 4096;             // Page 4K
        private bool m_bColumnRExist = true;            // Sector reading and writing protection status, default existence
        private int m_iColumnRIndex = 4;                // Sector reading and writing protection status index
        /// <summary>
        /// Drops to 4 in RemoveColumnR, so it points at the last cell of rows built after that
        /// call.
        /// </summary>
        private int m_iColumnWIndex = 5;                // Whether the sector is protected index

        /// <summary>
        /// Row last clicked while no delegate is set; it anchors the next Shift-click range and
        /// starts at 0.
        /// </summary>
        private int m_lastItemIndex;
        #region interface
        /// <summary>
        /// Call before AddItems: rows get an R cell only while m_bColumnRExist is true, and the W
        /// index must match the layout of the rows already in the list.
        /// </summary>
        public void RemoveColumnR()
        {
            listViewMap.Columns.RemoveAt(m_iColumnRIndex);
            m_bColumnRExist = false;

            m_iColumnWIndex--;
        }

        // Gets whether all items are selected
        public bool GetAllCheckStatus()
        {
            // An empty list counts as all checked, since 0 equals 0.
            if (listViewMap.CheckedItems.Count == listViewMap.Items.Count)
                return true;
            else
                return false;
        }
        public void SetBank3Size(int size)
        {
            // Takes effect on the next AddItems only; rows already in the list are not changed.
            m_bank3Size= size;
        }

        // Gets the number of list items
        public int GetItemsNum()
        {
            return listViewMap.Items.Count;
        }

        // Fill all the sectors of Flash
        public void AddItems(CBootLoader obBootloader)
        {
            // Returns quietly, leaving the list and the stored bootloader unchanged, if any link
            // in the chain to the sector mapping is missing.
            if (obBootloader == null || obBootloader.m_ObDevice == null || obBootloader.m_ObDevice.m_CMapping == null)
            {
                return;
            }

            m_obBootloader = obBootloader;

            // The old rows are removed before the protection queries, so an early return below
            // leaves an empty list.
            listViewMap.Items.Clear();

            #region Determine if it is read-protected，If read protected，All displayed as write protection was added

            // Get read protection status
            string rpStatus = "N";
            bool readoutStatus = false;
            // Read protection is one value for the whole device: the same Y/N text and colour go
            // into every R cell.
            obBootloader.GetReadOutProtectiosStatus(out readoutStatus);
            rpStatus = readoutStatus ? "Y" : "N";
            Color rpColor = readoutStatus ? Color.OrangeRed : Color.Chartreuse;

            // Determines whether all sectors are read or write protected
            int[] WRPMapSectorIndexAll = null;

            // Write-protection indexes are fetched only when readout protection is off; otherwise
            // the array stays null and every sector first shows N.
            if (!readoutStatus)
            {
                #region Get the write protection status of the sector
                // A non-zero result from reading the option bytes aborts here with the list
                // already cleared.
                if (0 != obBootloader.GetOptionByte())
                {
                    return;
                }

                // Get the sector count index
                WRPMapSectorIndexAll = obBootloader.m_ObOptionByte.GetWRPMapSectorIndex(0);
                #endregion
            }
            #endregion

            #region Hit List
            // Row counter looked up in the write-protected index list; for sector rows it equals
            // the sector's position in the mapping.
            int i = 0;
            // Repainting is suspended until EndUpdate, after all sector and page rows are added.
            listViewMap.BeginUpdate();
            foreach (MAPPINGSECTOR item in obBootloader.m_ObDevice.m_CMapping.m_AMappingSector)
            {
                ListViewItem rows = new ListViewItem();
                // Needed so the per-cell colours given below are drawn instead of the row's own
                // style.
                rows.UseItemStyleForSubItems = false;
                rows.SubItems.Add("0x" + item.dwStartAddress.ToString("X8"));
                // The end address is inclusive, start plus size minus one: start 0x08000000 with
                // size 0x4000 shows 0x08003FFF.
                rows.SubItems.Add("0x" + (item.dwStartAddress + item.dwSectorSize - 1).ToString("X8"));
                // Size shows in hex and in whole K, e.g. 0x4000(16K); sizes under 1024 bytes show
                // 0K.
                rows.SubItems.Add("0x" + item.dwSectorSize.ToString("X") + "(" + (item.dwSectorSize / 1024).ToString() + "K)");

                if (m_bColumnRExist)
                {
                    rows.SubItems.Add(rpStatus, Color.Black, rpColor, this.Font);
                }

                // Get the write protection status of the sector
                if(WRPMapSectorIndexAll != null && Array.IndexOf(WRPMapSectorIndexAll, i) != -1)
                {
                    rows.SubItems.Add("Y", Color.Black, Color.OrangeRed, this.Font);
                }
                else
                {
                    rows.SubItems.Add("N", Color.Black, Color.Chartreuse, this.Font);
                }

                // The name goes into SubItems[0], the cell a new ListViewItem already has, so the
                // cells line up as name, start, end, size, optional R, W.
                rows.SubItems[0].Text = item.Nmae;
                i++;
                listViewMap.Items.Add(rows);
            }
            #endregion

            #region add Bank3'page
            int page = 0;
            // Page count is m_bank3Size * 1024 / 4096: 256 gives 64 pages, 512 gives 128, and 0
            // gives none.
            for (int j = 0; j < (m_bank3Size * 1024 / m_bank3PageSize); j++)
            {
                ListViewItem rows = new ListViewItem();
                rows.UseItemStyleForSubItems = false;
                rows.SubItems.Add("0x" + (m_bank3Addr + page).ToString("X8"));
                // page is the running byte offset; it advances by 4096 before the end address is
                // formed, so the first page spans 0x08400000 to 0x08400FFF.
                page = page + m_bank3PageSize;
                rows.SubItems.Add("0x" + (m_bank3Addr + page - 1).ToString("X8"));
                rows.SubItems.Add("0x" + m_bank3PageSize.ToString("X") + "(" + (m_bank3PageSize / 1024).ToString() + "K)");

                if (m_bColumnRExist)
                {
                    rows.SubItems.Add(rpStatus, Color.Black, rpColor, this.Font);
                }

                // Pages start as not write protected; the RefreshIteamWValue call at the end may
                // overwrite this.
                rows.SubItems.Add("N", Color.Black, Color.Chartreuse, this.Font);

                // Names run from page32768 upward; getCheckedIndex later reads the number back
                // from this text.
                rows.SubItems[0].Text = "page" + (m_bank3PageBeginIndex + j).ToString();
                i++;
                listViewMap.Items.Add(rows);
            }

            listViewMap.EndUpdate();
            #endregion

            // Resize Column
            if (m_bColumnRExist)
            {
                // With the R column the widths add up to the full width (four fifths plus two
                // tenths); without it they fill nine tenths.
                listViewMap.Columns[0].Width = listViewMap.Width / 5;
                listViewMap.Columns[1].Width = listViewMap.Width / 5;
                listViewMap.Columns[2].Width = listViewMap.Width / 5;
                listViewMap.Columns[3].Width = listViewMap.Width / 5;
                listViewMap.Columns[4].Width = listViewMap.Width / 10;
                listViewMap.Columns[5].Width = listViewMap.Width / 10;
            }
            else
            {
                listViewMap.Columns[0].Width = listViewMap.Width / 5;
                listViewMap.Columns[1].Width = listViewMap.Width / 5;
                listViewMap.Columns[2].Width = listViewMap.Width / 5;
                listViewMap.Columns[3].Width = listViewMap.Width / 5;
                listViewMap.Columns[4].Width = listViewMap.Width / 10;
            }

            // Reapplies the W cell to every row, sector and page alike, passing the current row
            // count to the option-byte map.
            RefreshIteamWValue();
        }

        // Refresh the sector write protection value
        public void RefreshIteamWValue()
        {
            // Does nothing until AddItems has stored a bootloader.
            if (m_obBootloader != null)
            {
                #region Get the write protection status of the sector
                int[] WRPMapSectorIndexAll = null;
                if (m_obBootloader.m_ObOptionByte == null)
                {
                    // Loads the option bytes on first use; if they are still null afterwards,
                    // every row is set to N.
                    m_obBootloader.GetOptionByte();
                }

                if (m_obBootloader.m_ObOptionByte != null)
                {
                    // Get the sector count index
                    WRPMapSectorIndexAll = m_obBootloader.m_ObOptionByte.GetWRPMapSectorIndex(GetItemsNum());
                }
                #endregion

                #region Hit List
                // Determine whether all sectors are write protected
                int i = 0;
                // The row position i is what gets looked up, so the map's indexes follow the row
                // order built by AddItems.
                foreach (ListViewItem item in listViewMap.Items)
                {
                    // Get the write protection status of the sector
                    if (WRPMapSectorIndexAll != null && Array.IndexOf(WRPMapSectorIndexAll, i) != -1)
                    {
                        // Writes through m_iColumnWIndex, which tracks whether the R column was
                        // removed.
                        item.SubItems[m_iColumnWIndex].BackColor = Color.OrangeRed;
                        item.SubItems[m_iColumnWIndex].Text = "Y";
                    }
                    else
                    {
                        item.SubItems[m_iColumnWIndex].BackColor = Color.Chartreuse;
                        item.SubItems[m_iColumnWIndex].Text = "N";
                    }

                    i++;
                }
                #endregion
            }
        }

        // Check or cancel the checkbox operation
        public void CheckAll(bool bChecked = true)
        {
            // Each change raises ItemChecked, but the handler ignores those events unless a mouse
            // press has just set m_bMouseClick.
            foreach (ListViewItem item in listViewMap.Items)
            {
                item.Checked = bChecked;
            }
        }

        // Check or cancel the checkbox operation
        public void Check(int[] aIndex, bool bChecked)
        {
            // Indexes must be valid row positions; an out-of-range one throws from the item
            // collection, after the earlier ones are already changed.
            foreach (int i in aIndex)
            {
                listViewMap.Items[i].Checked = bChecked;
            }
        }

        // Get the serial number of all selected items
        public int[] getCheckedIndex()
        {
            // Returns null, not an empty array, when nothing is checked.
            if (listViewMap.CheckedItems.Count == 0)
            {
                return null;
            }
            else
            {
                int[] iIndex = new int[listViewMap.CheckedItems.Count];
                int i = 0;
                foreach (ListViewItem item in listViewMap.CheckedItems)
                {
                    // Parses the text after the first four characters of the name cell, so a row
                    // named page32770 yields 32770, not its row position; the rest of the name
                    // must be a number for int.Parse.
                    iIndex[i] = int.Parse(item.SubItems[0].Text.Substring(4));
                    i++;
                }
                return iIndex;
            }
        }

        // Register write event
        public void SetItemCheckedDelegate(delegateItemChecked ItemChecked)
        {
            // Registering a handler switches ItemChecked from Shift range checking to forwarding;
            // passing null switches it back.
            m_delegateItemChecked = ItemChecked;
        }
        #endregion

        // Trigger when checkbox changes
        private void listViewMap_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Both conditions are needed: without the mouse flag, checks set by Check or CheckAll
            // would be forwarded and mirrored again.
            if (null != m_delegateItemChecked && m_bMouseClick)
            {
                m_delegateItemChecked(sender, e);
                // Cleared before Check below, so the checks it makes raise ItemChecked without
                // re-entering this block.
                m_bMouseClick = false;

                #region Synchronous 2-paragraph write protection

                if (m_obBootloader != null)
                {
                    // Refresh the sector write protection value
                    if (m_obBootloader.m_ObOptionByte == null)
                    {
                        m_obBootloader.GetOptionByte();
                    }

                    // Asks the option-byte map for the rows tied to the clicked one and mirrors
                    // the new check state onto them. If the option bytes are still null, no row
                    // follows.
                    int[] WRPMapSectorIndexAll = null;
                    if (m_obBootloader.m_ObOptionByte != null)
                    {
                        WRPMapSectorIndexAll = m_obBootloader.m_ObOptionByte.GetWRPMapSectorIndex(e.Item.Index, GetItemsNum());
                    }

                    if (WRPMapSectorIndexAll != null)
                    {
                        Check(WRPMapSectorIndexAll, e.Item.Checked);
                    }
                }
                #endregion
            }

            // Batch selected sectors
            if (m_delegateItemChecked == null && m_bMouseClick == true)
            {
                // Batch modified
                if ((ModifierKeys & Keys.Shift) == Keys.Shift)
                {
                    //  Gets the number of checked items before the current index
                    if (m_lastItemIndex > e.Item.Index)
                    {
                        // Range from the clicked row up to the anchor, inclusive: anchor 7 and
                        // click 4 give {4, 5, 6, 7}.
                        int[] iCheckIndex = new int[m_lastItemIndex - e.Item.Index + 1];

                        for (int i = e.Item.Index; i <= m_lastItemIndex; i++)
                        {
                            iCheckIndex[i - e.Item.Index] = i;
                        }

                        if (iCheckIndex != null)
                        {
                            // Cleared first so the range checks below are not treated as clicks.
                            m_bMouseClick = false;
                            Check(iCheckIndex, e.Item.Checked);
                        }
                    }
                    else if (m_lastItemIndex < e.Item.Index)
                    {
                        // Anchor 2 and click 5 give {2, 3, 4, 5}; clicking the anchor row itself
                        // builds no range.
                        int[] iCheckIndex = new int[e.Item.Index - m_lastItemIndex + 1];

                        for (int i = m_lastItemIndex; i <= e.Item.Index; i++)
                        {
                            iCheckIndex[i - m_lastItemIndex] = i;
                        }

                        if (iCheckIndex != null)
                        {
                            m_bMouseClick = false;
                            Check(iCheckIndex, e.Item.Checked);
                        }
                    }
                }

                // The clicked row becomes the next anchor whether or not Shift was held.
                m_lastItemIndex = e.Item.Index;
            }
        }

        // When the mouse is pressed, the tag is set to be manually clicked
        private void listViewMap_MouseDown(object sender, MouseEventArgs e)
        {
            // Marks the next ItemChecked as user-driven. Wired to MouseDown: Mono toggles the check
            // box on mouse down, before any MouseClick, so MouseClick came one check too late.
            m_bMouseClick = true;
        }

        // When selected state changed
        private void listViewMap_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
        }
    }
}
