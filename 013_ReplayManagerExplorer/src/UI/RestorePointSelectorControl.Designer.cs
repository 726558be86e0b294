namespace ReplayManagerExplorer.UI
{
    partial class RestorePointSelectorControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private DevExpress.XtraTreeList.TreeList restorePointTreeList;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn2;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn5;
        private System.Windows.Forms.ImageList imageList;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DevExpress.XtraTreeList.StyleFormatConditions.StyleFormatCondition styleFormatCondition1 = new DevExpress.XtraTreeList.StyleFormatConditions.StyleFormatCondition();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RestorePointSelectorControl));
            this.treeListColumn2 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.restorePointTreeList = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumn1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn5 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.restorePointTreeList)).BeginInit();
            this.SuspendLayout();
            // 
            // treeListColumn2
            // 
            this.treeListColumn2.Caption = "Status";
            this.treeListColumn2.FieldName = "Status";
            this.treeListColumn2.Name = "treeListColumn2";
            this.treeListColumn2.OptionsColumn.AllowEdit = false;
            this.treeListColumn2.OptionsColumn.AllowMove = false;
            this.treeListColumn2.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn2.OptionsColumn.AllowSort = false;
            this.treeListColumn2.OptionsColumn.ReadOnly = true;
            this.treeListColumn2.OptionsColumn.ShowInCustomizationForm = false;
            this.treeListColumn2.Visible = true;
            this.treeListColumn2.VisibleIndex = 2;
            // 
            // restorePointTreeList
            // 
            this.restorePointTreeList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn1,
            this.treeListColumn2,
            this.treeListColumn5});
            this.restorePointTreeList.Dock = System.Windows.Forms.DockStyle.Fill;
            styleFormatCondition1.Appearance.BackColor = System.Drawing.Color.White;
            styleFormatCondition1.Appearance.BackColor2 = System.Drawing.Color.Gainsboro;
            styleFormatCondition1.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            styleFormatCondition1.Appearance.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            styleFormatCondition1.Appearance.Options.UseBackColor = true;
            styleFormatCondition1.Appearance.Options.UseFont = true;
            styleFormatCondition1.ApplyToRow = true;
            styleFormatCondition1.Column = this.treeListColumn2;
            styleFormatCondition1.Condition = DevExpress.XtraGrid.FormatConditionEnum.Equal;
            styleFormatCondition1.Value1 = "\"\"";
            this.restorePointTreeList.FormatConditions.AddRange(new DevExpress.XtraTreeList.StyleFormatConditions.StyleFormatCondition[] {
            styleFormatCondition1});
            this.restorePointTreeList.Location = new System.Drawing.Point(0, 0);
            this.restorePointTreeList.LookAndFeel.SkinName = "ObriNor";
            this.restorePointTreeList.LookAndFeel.UseDefaultLookAndFeel = false;
            this.restorePointTreeList.Name = "restorePointTreeList";
            this.restorePointTreeList.OptionsBehavior.AllowExpandOnDblClick = false;
            this.restorePointTreeList.OptionsBehavior.Editable = false;
            this.restorePointTreeList.OptionsBehavior.EnableFiltering = true;
            this.restorePointTreeList.OptionsMenu.EnableColumnMenu = false;
            this.restorePointTreeList.OptionsMenu.EnableFooterMenu = false;
            this.restorePointTreeList.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.restorePointTreeList.OptionsSelection.MultiSelect = true;
            this.restorePointTreeList.OptionsView.ShowButtons = false;
            this.restorePointTreeList.OptionsView.ShowFocusedFrame = false;
            this.restorePointTreeList.OptionsView.ShowHorzLines = false;
            this.restorePointTreeList.OptionsView.ShowIndicator = false;
            this.restorePointTreeList.OptionsView.ShowRoot = false;
            this.restorePointTreeList.OptionsView.ShowVertLines = false;
            this.restorePointTreeList.SelectImageList = this.imageList;
            this.restorePointTreeList.Size = new System.Drawing.Size(400, 440);
            this.restorePointTreeList.TabIndex = 1;
            this.restorePointTreeList.CustomDrawNodeImages += new DevExpress.XtraTreeList.CustomDrawNodeImagesEventHandler(this.restorePointTreeList_CustomDrawNodeImages);
            this.restorePointTreeList.BeforeFocusNode += new DevExpress.XtraTreeList.BeforeFocusNodeEventHandler(this.restorePointTreeList_BeforeFocusNode);
            this.restorePointTreeList.DoubleClick += new System.EventHandler(this.restorePointTreeList_DoubleClick);
            this.restorePointTreeList.GetSelectImage += new DevExpress.XtraTreeList.GetSelectImageEventHandler(this.restorePointTreeList_getSelectImages);
            // 
            // treeListColumn1
            // 
            this.treeListColumn1.Caption = "Backup Set / Restore Point";
            this.treeListColumn1.FieldName = "BackupSubject";
            this.treeListColumn1.MinWidth = 37;
            this.treeListColumn1.Name = "treeListColumn1";
            this.treeListColumn1.OptionsColumn.AllowEdit = false;
            this.treeListColumn1.OptionsColumn.AllowMove = false;
            this.treeListColumn1.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn1.OptionsColumn.AllowSort = false;
            this.treeListColumn1.OptionsColumn.ReadOnly = true;
            this.treeListColumn1.OptionsColumn.ShowInCustomizationForm = false;
            this.treeListColumn1.Visible = true;
            this.treeListColumn1.VisibleIndex = 0;
            this.treeListColumn1.Width = 246;
            // 
            // treeListColumn5
            // 
            this.treeListColumn5.Caption = "Create Time";
            this.treeListColumn5.FieldName = "CreationTime";
            this.treeListColumn5.Name = "treeListColumn5";
            this.treeListColumn5.OptionsColumn.AllowEdit = false;
            this.treeListColumn5.OptionsColumn.AllowMove = false;
            this.treeListColumn5.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn5.OptionsColumn.ReadOnly = true;
            this.treeListColumn5.OptionsColumn.ShowInCustomizationForm = false;
            this.treeListColumn5.Visible = true;
            this.treeListColumn5.VisibleIndex = 1;
            // 
            // imageList
            // 
            ReplayManagerExplorer.Properties.Resources.SetPlaceholderImages(this.imageList, 19);
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "server.png");
            this.imageList.Images.SetKeyName(1, "data_scroll.png");
            this.imageList.Images.SetKeyName(2, "data_copy.png");
            this.imageList.Images.SetKeyName(3, "application_server.png");
            this.imageList.Images.SetKeyName(4, "data.png");
            this.imageList.Images.SetKeyName(5, "note.png");
            this.imageList.Images.SetKeyName(6, "disk_blue.png");
            this.imageList.Images.SetKeyName(7, "disks.png");
            this.imageList.Images.SetKeyName(8, "gear.png");
            this.imageList.Images.SetKeyName(9, "gear_error.png");
            this.imageList.Images.SetKeyName(10, "gear_ok.png");
            this.imageList.Images.SetKeyName(11, "gear_warning.png");
            this.imageList.Images.SetKeyName(12, "gears.png");
            this.imageList.Images.SetKeyName(13, "gear_new.png");
            this.imageList.Images.SetKeyName(14, "lock.png");
            this.imageList.Images.SetKeyName(15, "lock_error.png");
            this.imageList.Images.SetKeyName(16, "lock_ok.png");
            this.imageList.Images.SetKeyName(17, "lock_warning.png");
            this.imageList.Images.SetKeyName(18, "lock_new.png");
            // 
            // RestorePointSelectorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.restorePointTreeList);
            this.Name = "RestorePointSelectorControl";
            this.Size = new System.Drawing.Size(400, 440);
            ((System.ComponentModel.ISupportInitialize)(this.restorePointTreeList)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion


    }
}
