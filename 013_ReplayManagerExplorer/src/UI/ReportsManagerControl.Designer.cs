namespace ReplayManagerExplorer.UI
{
    using System.ComponentModel;
    using System.Windows.Forms;

    partial class ReportsManagerControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportsManagerControl));
            this.columnStatus = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.columnSubject = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.reportSetsTreeList = new DevExpress.XtraTreeList.TreeList();
            this.columnExtension = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.columnTime = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.reportText = new DevExpress.XtraEditors.MemoEdit();
            this.reportWatcher = new System.IO.FileSystemWatcher();
            this.reportsLayoutControl = new DevExpress.XtraLayout.LayoutControl();
            this.splitContainerControl1 = new DevExpress.XtraEditors.SplitContainerControl();
            this.reportsTabControl = new DevExpress.XtraTab.XtraTabControl();
            this.reportsGeneralTabPage = new DevExpress.XtraTab.XtraTabPage();
            this.restorePointDetails1 = new ReplayManagerExplorer.UI.Controls.XtraRestorePointDetails();
            this.reportsDetailsTabPage = new DevExpress.XtraTab.XtraTabPage();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem12 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem13 = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(this.reportSetsTreeList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.reportText.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.reportWatcher)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.reportsLayoutControl)).BeginInit();
            this.reportsLayoutControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).BeginInit();
            this.splitContainerControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.reportsTabControl)).BeginInit();
            this.reportsTabControl.SuspendLayout();
            this.reportsGeneralTabPage.SuspendLayout();
            this.reportsDetailsTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem12)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem13)).BeginInit();
            this.SuspendLayout();
            // 
            // columnStatus
            // 
            this.columnStatus.Caption = "Status";
            this.columnStatus.FieldName = "Status";
            this.columnStatus.Name = "columnStatus";
            this.columnStatus.OptionsColumn.AllowEdit = false;
            this.columnStatus.OptionsColumn.AllowMove = false;
            this.columnStatus.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.columnStatus.OptionsColumn.AllowSort = false;
            this.columnStatus.OptionsColumn.ReadOnly = true;
            this.columnStatus.OptionsColumn.ShowInCustomizationForm = false;
            this.columnStatus.Visible = true;
            this.columnStatus.VisibleIndex = 2;
            this.columnStatus.Width = 121;
            // 
            // columnSubject
            // 
            this.columnSubject.Caption = "Backup Set / Restore Point";
            this.columnSubject.FieldName = "BackupSubject";
            this.columnSubject.Name = "columnSubject";
            this.columnSubject.OptionsColumn.AllowEdit = false;
            this.columnSubject.OptionsColumn.AllowMove = false;
            this.columnSubject.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.columnSubject.OptionsColumn.AllowSort = false;
            this.columnSubject.OptionsColumn.ReadOnly = true;
            this.columnSubject.OptionsColumn.ShowInCustomizationForm = false;
            this.columnSubject.Visible = true;
            this.columnSubject.VisibleIndex = 0;
            this.columnSubject.Width = 390;
            // 
            // reportSetsTreeList
            // 
            this.reportSetsTreeList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.columnExtension,
            this.columnSubject,
            this.columnStatus,
            this.columnTime});
            this.reportSetsTreeList.Dock = System.Windows.Forms.DockStyle.Fill;
            styleFormatCondition1.Appearance.BackColor = System.Drawing.Color.White;
            styleFormatCondition1.Appearance.BackColor2 = System.Drawing.Color.Gainsboro;
            styleFormatCondition1.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            styleFormatCondition1.Appearance.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            styleFormatCondition1.Appearance.Options.UseBackColor = true;
            styleFormatCondition1.Appearance.Options.UseFont = true;
            styleFormatCondition1.ApplyToRow = true;
            styleFormatCondition1.Column = this.columnStatus;
            styleFormatCondition1.Condition = DevExpress.XtraGrid.FormatConditionEnum.Equal;
            styleFormatCondition1.Value1 = "";
            this.reportSetsTreeList.FormatConditions.AddRange(new DevExpress.XtraTreeList.StyleFormatConditions.StyleFormatCondition[] {
            styleFormatCondition1});
            this.reportSetsTreeList.Location = new System.Drawing.Point(0, 0);
            this.reportSetsTreeList.LookAndFeel.SkinName = "ObriNor";
            this.reportSetsTreeList.LookAndFeel.UseDefaultLookAndFeel = false;
            this.reportSetsTreeList.Name = "reportSetsTreeList";
            this.reportSetsTreeList.OptionsBehavior.AllowExpandOnDblClick = false;
            this.reportSetsTreeList.OptionsBehavior.Editable = false;
            this.reportSetsTreeList.OptionsMenu.EnableColumnMenu = false;
            this.reportSetsTreeList.OptionsMenu.EnableFooterMenu = false;
            this.reportSetsTreeList.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.reportSetsTreeList.OptionsView.ShowButtons = false;
            this.reportSetsTreeList.OptionsView.ShowFocusedFrame = false;
            this.reportSetsTreeList.OptionsView.ShowHorzLines = false;
            this.reportSetsTreeList.OptionsView.ShowIndicator = false;
            this.reportSetsTreeList.OptionsView.ShowRoot = false;
            this.reportSetsTreeList.OptionsView.ShowVertLines = false;
            this.reportSetsTreeList.SelectImageList = this.imageList;
            this.reportSetsTreeList.Size = new System.Drawing.Size(853, 316);
            this.reportSetsTreeList.TabIndex = 0;
            this.reportSetsTreeList.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.reportSetsTreeList_FocusedNodeChanged);
            this.reportSetsTreeList.CustomDrawNodeImages += new DevExpress.XtraTreeList.CustomDrawNodeImagesEventHandler(this.reportSetsTreeList_CustomDrawNodeImages);
            // 
            // columnExtension
            // 
            this.columnExtension.Caption = "Extension";
            this.columnExtension.FieldName = "Extension";
            this.columnExtension.Name = "columnExtension";
            this.columnExtension.Visible = true;
            this.columnExtension.VisibleIndex = 3;
            // 
            // columnTime
            // 
            this.columnTime.Caption = "Created";
            this.columnTime.FieldName = "CreationTime";
            this.columnTime.Name = "columnTime";
            this.columnTime.OptionsColumn.AllowEdit = false;
            this.columnTime.OptionsColumn.AllowMove = false;
            this.columnTime.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.columnTime.OptionsColumn.ReadOnly = true;
            this.columnTime.OptionsColumn.ShowInCustomizationForm = false;
            this.columnTime.Visible = true;
            this.columnTime.VisibleIndex = 1;
            this.columnTime.Width = 121;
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
            // reportText
            // 
            this.reportText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.reportText.Location = new System.Drawing.Point(5, 5);
            this.reportText.Margin = new System.Windows.Forms.Padding(0);
            this.reportText.Name = "reportText";
            this.reportText.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.reportText.Properties.Appearance.Options.UseBackColor = true;
            this.reportText.Properties.LookAndFeel.SkinName = "ObriNor";
            this.reportText.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.reportText.Properties.ReadOnly = true;
            this.reportText.Properties.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.reportText.Properties.WordWrap = false;
            this.reportText.Size = new System.Drawing.Size(834, 204);
            this.reportText.TabIndex = 4;
            // 
            // reportWatcher
            // 
            this.reportWatcher.EnableRaisingEvents = true;
            this.reportWatcher.Filter = "*.txt";
            this.reportWatcher.SynchronizingObject = this.reportSetsTreeList;
            this.reportWatcher.Created += new System.IO.FileSystemEventHandler(this.reportWatcher_Created);
            // 
            // reportsLayoutControl
            // 
            this.reportsLayoutControl.AllowCustomizationMenu = false;
            this.reportsLayoutControl.Appearance.DisabledLayoutGroupCaption.ForeColor = System.Drawing.SystemColors.GrayText;
            this.reportsLayoutControl.Appearance.DisabledLayoutGroupCaption.Options.UseForeColor = true;
            this.reportsLayoutControl.Appearance.DisabledLayoutItem.ForeColor = System.Drawing.SystemColors.GrayText;
            this.reportsLayoutControl.Appearance.DisabledLayoutItem.Options.UseForeColor = true;
            this.reportsLayoutControl.Controls.Add(this.splitContainerControl1);
            this.reportsLayoutControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.reportsLayoutControl.Location = new System.Drawing.Point(0, 0);
            this.reportsLayoutControl.Name = "reportsLayoutControl";
            this.reportsLayoutControl.OptionsView.AllowHotTrack = true;
            this.reportsLayoutControl.Root = this.layoutControlGroup1;
            this.reportsLayoutControl.Size = new System.Drawing.Size(866, 580);
            this.reportsLayoutControl.TabIndex = 5;
            this.reportsLayoutControl.Text = "layoutControl1";
            // 
            // splitContainerControl1
            // 
            this.splitContainerControl1.FixedPanel = DevExpress.XtraEditors.SplitFixedPanel.Panel2;
            this.splitContainerControl1.Horizontal = false;
            this.splitContainerControl1.Location = new System.Drawing.Point(7, 7);
            this.splitContainerControl1.Name = "splitContainerControl1";
            // 
            // splitContainerControl1.Panel1
            // 
            this.splitContainerControl1.Panel1.Controls.Add(this.reportSetsTreeList);
            this.splitContainerControl1.Panel1.MinSize = 64;
            this.splitContainerControl1.Panel1.Text = "Panel1";
            // 
            // splitContainerControl1.Panel2
            // 
            this.splitContainerControl1.Panel2.Controls.Add(this.reportsTabControl);
            this.splitContainerControl1.Panel2.MinSize = 64;
            this.splitContainerControl1.Panel2.Text = "Panel2";
            this.splitContainerControl1.Size = new System.Drawing.Size(853, 567);
            this.splitContainerControl1.SplitterPosition = 245;
            this.splitContainerControl1.TabIndex = 7;
            this.splitContainerControl1.Text = "splitContainerControl1";
            // 
            // reportsTabControl
            // 
            this.reportsTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.reportsTabControl.Location = new System.Drawing.Point(0, 0);
            this.reportsTabControl.Margin = new System.Windows.Forms.Padding(0);
            this.reportsTabControl.Name = "reportsTabControl";
            this.reportsTabControl.SelectedTabPage = this.reportsGeneralTabPage;
            this.reportsTabControl.Size = new System.Drawing.Size(853, 245);
            this.reportsTabControl.TabIndex = 6;
            this.reportsTabControl.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.reportsGeneralTabPage,
            this.reportsDetailsTabPage});
            this.reportsTabControl.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(this.reportsTabControl_SelectedPageChanged);
            // 
            // reportsGeneralTabPage
            // 
            this.reportsGeneralTabPage.AutoScroll = true;
            this.reportsGeneralTabPage.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.reportsGeneralTabPage.Controls.Add(this.restorePointDetails1);
            this.reportsGeneralTabPage.Margin = new System.Windows.Forms.Padding(0);
            this.reportsGeneralTabPage.Name = "reportsGeneralTabPage";
            this.reportsGeneralTabPage.Size = new System.Drawing.Size(844, 214);
            this.reportsGeneralTabPage.Text = "General";
            // 
            // restorePointDetails1
            // 
            this.restorePointDetails1.AutoScroll = true;
            this.restorePointDetails1.AutoSize = true;
            this.restorePointDetails1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.restorePointDetails1.Location = new System.Drawing.Point(0, 0);
            this.restorePointDetails1.Margin = new System.Windows.Forms.Padding(0);
            this.restorePointDetails1.Name = "restorePointDetails1";
            this.restorePointDetails1.Size = new System.Drawing.Size(844, 214);
            this.restorePointDetails1.TabIndex = 0;
            // 
            // reportsDetailsTabPage
            // 
            this.reportsDetailsTabPage.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.reportsDetailsTabPage.Controls.Add(this.reportText);
            this.reportsDetailsTabPage.Name = "reportsDetailsTabPage";
            this.reportsDetailsTabPage.Padding = new System.Windows.Forms.Padding(5);
            this.reportsDetailsTabPage.Size = new System.Drawing.Size(844, 214);
            this.reportsDetailsTabPage.Text = "Details";
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.CustomizationFormText = "layoutControlGroup1";
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem3});
            this.layoutControlGroup1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroup1.Name = "Root";
            this.layoutControlGroup1.Size = new System.Drawing.Size(866, 580);
            this.layoutControlGroup1.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutControlGroup1.Text = "Root";
            this.layoutControlGroup1.TextVisible = false;
            // 
            // layoutControlItem3
            // 
            this.layoutControlItem3.AllowHotTrack = false;
            this.layoutControlItem3.Control = this.splitContainerControl1;
            this.layoutControlItem3.CustomizationFormText = "layoutControlItem3";
            this.layoutControlItem3.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.Size = new System.Drawing.Size(864, 578);
            this.layoutControlItem3.Text = "layoutControlItem3";
            this.layoutControlItem3.TextLocation = DevExpress.Utils.Locations.Left;
            this.layoutControlItem3.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem3.TextToControlDistance = 0;
            this.layoutControlItem3.TextVisible = false;
            // 
            // layoutControlItem12
            // 
            this.layoutControlItem12.CustomizationFormText = "layoutControlItem12";
            this.layoutControlItem12.Location = new System.Drawing.Point(0, 96);
            this.layoutControlItem12.MaxSize = new System.Drawing.Size(120, 24);
            this.layoutControlItem12.MinSize = new System.Drawing.Size(120, 24);
            this.layoutControlItem12.Name = "layoutControlItem12";
            this.layoutControlItem12.Size = new System.Drawing.Size(120, 24);
            this.layoutControlItem12.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem12.Text = "layoutControlItem12";
            this.layoutControlItem12.TextLocation = DevExpress.Utils.Locations.Left;
            this.layoutControlItem12.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem12.TextToControlDistance = 0;
            this.layoutControlItem12.TextVisible = false;
            // 
            // layoutControlItem13
            // 
            this.layoutControlItem13.CustomizationFormText = "layoutControlItem13";
            this.layoutControlItem13.Location = new System.Drawing.Point(120, 96);
            this.layoutControlItem13.Name = "layoutControlItem13";
            this.layoutControlItem13.Size = new System.Drawing.Size(547, 24);
            this.layoutControlItem13.Text = "layoutControlItem13";
            this.layoutControlItem13.TextLocation = DevExpress.Utils.Locations.Left;
            this.layoutControlItem13.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem13.TextToControlDistance = 0;
            this.layoutControlItem13.TextVisible = false;
            // 
            // ReportsManagerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.reportsLayoutControl);
            this.Name = "ReportsManagerControl";
            this.Size = new System.Drawing.Size(866, 580);
            ((System.ComponentModel.ISupportInitialize)(this.reportSetsTreeList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.reportText.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.reportWatcher)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.reportsLayoutControl)).EndInit();
            this.reportsLayoutControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).EndInit();
            this.splitContainerControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.reportsTabControl)).EndInit();
            this.reportsTabControl.ResumeLayout(false);
            this.reportsGeneralTabPage.ResumeLayout(false);
            this.reportsGeneralTabPage.PerformLayout();
            this.reportsDetailsTabPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem12)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem13)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        public System.IO.FileSystemWatcher reportWatcher;
        private DevExpress.XtraEditors.MemoEdit reportText;
        private DevExpress.XtraTreeList.TreeList reportSetsTreeList;
        private ImageList imageList;
        private DevExpress.XtraTreeList.Columns.TreeListColumn columnSubject;
        private DevExpress.XtraTreeList.Columns.TreeListColumn columnTime;
        private DevExpress.XtraLayout.LayoutControl reportsLayoutControl;
        private DevExpress.XtraTab.XtraTabControl reportsTabControl;
        private DevExpress.XtraTab.XtraTabPage reportsGeneralTabPage;
        private DevExpress.XtraTab.XtraTabPage reportsDetailsTabPage;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem12;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem13;
        private Controls.XtraRestorePointDetails restorePointDetails1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn columnExtension;
        private DevExpress.XtraTreeList.Columns.TreeListColumn columnStatus;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
    }
}
