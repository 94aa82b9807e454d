namespace ElroNex
{
    partial class MapingList
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MapingList));
            this.listViewMap = new System.Windows.Forms.ListView();
            this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderStartAddress = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderEndAddress = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderSize = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderR = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderW = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // listViewMap
            // 
            resources.ApplyResources(this.listViewMap, "listViewMap");
            this.listViewMap.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName,
            this.columnHeaderStartAddress,
            this.columnHeaderEndAddress,
            this.columnHeaderSize,
            this.columnHeaderR,
            this.columnHeaderW});
            this.listViewMap.GridLines = true;
            this.listViewMap.Name = "listViewMap";
            this.listViewMap.UseCompatibleStateImageBehavior = false;
            this.listViewMap.View = System.Windows.Forms.View.Details;
            this.listViewMap.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listViewMap_ItemChecked);
            this.listViewMap.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.listViewMap_ItemSelectionChanged);
            this.listViewMap.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listViewMap_MouseDown);
            // 
            // columnHeaderName
            // 
            resources.ApplyResources(this.columnHeaderName, "columnHeaderName");
            // 
            // columnHeaderStartAddress
            // 
            resources.ApplyResources(this.columnHeaderStartAddress, "columnHeaderStartAddress");
            // 
            // columnHeaderEndAddress
            // 
            resources.ApplyResources(this.columnHeaderEndAddress, "columnHeaderEndAddress");
            // 
            // columnHeaderSize
            // 
            resources.ApplyResources(this.columnHeaderSize, "columnHeaderSize");
            // 
            // columnHeaderR
            // 
            resources.ApplyResources(this.columnHeaderR, "columnHeaderR");
            // 
            // columnHeaderW
            // 
            resources.ApplyResources(this.columnHeaderW, "columnHeaderW");
            // 
            // MapingList
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.listViewMap);
            this.Name = "MapingList";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListView listViewMap;
        private System.Windows.Forms.ColumnHeader columnHeaderName;
        private System.Windows.Forms.ColumnHeader columnHeaderStartAddress;
        private System.Windows.Forms.ColumnHeader columnHeaderEndAddress;
        private System.Windows.Forms.ColumnHeader columnHeaderSize;
        private System.Windows.Forms.ColumnHeader columnHeaderR;
        private System.Windows.Forms.ColumnHeader columnHeaderW;
    }
}
