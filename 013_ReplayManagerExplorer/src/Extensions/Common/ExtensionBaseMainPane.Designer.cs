namespace ReplayManagerExplorer.Extensions.Common
{
    partial class ExtensionBaseMainPane
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.filterCheckBox = new NormeNia.CompControls.CompCheckBox();
            this.splitContainerControl2 = new DevExpress.XtraEditors.SplitContainerControl();
            this.splitContainerControl1 = new DevExpress.XtraEditors.SplitContainerControl();
            this.pnlComponentsLoading = new ReplayManagerExplorer.UI.Controls.LoadingPanel();
            this.backupSelectorControl = new ReplayManagerExplorer.UI.BackupSelectorControl();
            this.restorePointSelectorControl = new ReplayManagerExplorer.UI.RestorePointSelectorControl();
            this.xtraTabControl1 = new DevExpress.XtraTab.XtraTabControl();
            this.xtraTabComponentDetails = new DevExpress.XtraTab.XtraTabPage();
            this.selectedComponentDetail = new ReplayManagerExplorer.UI.SelectedStorageDetail();
            this.xtraTabRestorePointDetails = new DevExpress.XtraTab.XtraTabPage();
            this.restorePointDetails1 = new ReplayManagerExplorer.UI.Controls.XtraRestorePointDetails();
            this.xtraTabReport = new DevExpress.XtraTab.XtraTabPage();
            this.reportText = new DevExpress.XtraEditors.MemoEdit();
            this.restoreBarControl = new DevExpress.XtraNavBar.NavBarControl();
            this.navBarRefresh = new DevExpress.XtraNavBar.NavBarGroup();
            this.btnRefreshComponents = new DevExpress.XtraNavBar.NavBarItem();
            this.navBarBackup = new DevExpress.XtraNavBar.NavBarGroup();
            this.btnCreateBackupSet = new DevExpress.XtraNavBar.NavBarItem();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
            this.splitterItem1 = new DevExpress.XtraLayout.SplitterItem();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.filterLayoutItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.backupNavBarGroup = new DevExpress.XtraNavBar.NavBarGroup();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.filterCheckBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl2)).BeginInit();
            this.splitContainerControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).BeginInit();
            this.splitContainerControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).BeginInit();
            this.xtraTabControl1.SuspendLayout();
            this.xtraTabComponentDetails.SuspendLayout();
            this.xtraTabRestorePointDetails.SuspendLayout();
            this.xtraTabReport.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.reportText.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.restoreBarControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitterItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.filterLayoutItem)).BeginInit();
            this.SuspendLayout();
            // 
            // layoutControl1
            // 
            this.layoutControl1.Controls.Add(this.filterCheckBox);
            this.layoutControl1.Controls.Add(this.splitContainerControl2);
            this.layoutControl1.Controls.Add(this.restoreBarControl);
            this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl1.Location = new System.Drawing.Point(0, 0);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(984, 303, 250, 350);
            this.layoutControl1.OptionsView.AllowHotTrack = true;
            this.layoutControl1.Root = this.layoutControlGroup1;
            this.layoutControl1.Size = new System.Drawing.Size(887, 537);
            this.layoutControl1.TabIndex = 0;
            this.layoutControl1.Text = "Backup Sets / Points";
            // 
            // filterCheckBox
            // 
            this.filterCheckBox.Location = new System.Drawing.Point(7, 7);
            this.filterCheckBox.Name = "filterCheckBox";
            this.filterCheckBox.Properties.Caption = "Filter on Available Instances";
            this.filterCheckBox.Size = new System.Drawing.Size(874, 19);
            this.filterCheckBox.StyleController = this.layoutControl1;
            this.filterCheckBox.TabIndex = 25;
            this.filterCheckBox.ToolTip = "Filter Backup Sets and Restore Points based on the available instances.\r\n(SQL Ser" +
    "ver only)";
            this.filterCheckBox.CheckedChanged += new System.EventHandler(this.filterCheckBox_CheckedChanged);
            // 
            // splitContainerControl2
            // 
            this.splitContainerControl2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainerControl2.FixedPanel = DevExpress.XtraEditors.SplitFixedPanel.Panel2;
            this.splitContainerControl2.Horizontal = false;
            this.splitContainerControl2.Location = new System.Drawing.Point(7, 31);
            this.splitContainerControl2.Margin = new System.Windows.Forms.Padding(0);
            this.splitContainerControl2.Name = "splitContainerControl2";
            // 
            // splitContainerControl2.Panel1
            // 
            this.splitContainerControl2.Panel1.Controls.Add(this.splitContainerControl1);
            this.splitContainerControl2.Panel1.MinSize = 64;
            this.splitContainerControl2.Panel1.Text = "Panel1";
            // 
            // splitContainerControl2.Panel2
            // 
            this.splitContainerControl2.Panel2.Controls.Add(this.xtraTabControl1);
            this.splitContainerControl2.Panel2.MinSize = 64;
            this.splitContainerControl2.Panel2.Text = "Panel2";
            this.splitContainerControl2.Size = new System.Drawing.Size(698, 500);
            this.splitContainerControl2.SplitterPosition = 245;
            this.splitContainerControl2.TabIndex = 24;
            this.splitContainerControl2.Text = "splitContainerControl2";
            // 
            // splitContainerControl1
            // 
            this.splitContainerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerControl1.FixedPanel = DevExpress.XtraEditors.SplitFixedPanel.None;
            this.splitContainerControl1.Location = new System.Drawing.Point(0, 0);
            this.splitContainerControl1.Name = "splitContainerControl1";
            // 
            // splitContainerControl1.Panel1
            // 
            this.splitContainerControl1.Panel1.CaptionLocation = DevExpress.Utils.Locations.Left;
            this.splitContainerControl1.Panel1.Controls.Add(this.pnlComponentsLoading);
            this.splitContainerControl1.Panel1.Controls.Add(this.backupSelectorControl);
            this.splitContainerControl1.Panel1.ShowCaption = true;
            this.splitContainerControl1.Panel1.Text = "Components";
            // 
            // splitContainerControl1.Panel2
            // 
            this.splitContainerControl1.Panel2.Controls.Add(this.restorePointSelectorControl);
            this.splitContainerControl1.Panel2.ShowCaption = true;
            this.splitContainerControl1.Panel2.Text = "Panel2";
            this.splitContainerControl1.Size = new System.Drawing.Size(698, 249);
            this.splitContainerControl1.SplitterPosition = 354;
            this.splitContainerControl1.TabIndex = 23;
            this.splitContainerControl1.Text = "splitContainerControl1";
            // 
            // pnlComponentsLoading
            // 
            this.pnlComponentsLoading.Active = true;
            this.pnlComponentsLoading.Color = System.Drawing.Color.DarkGray;
            this.pnlComponentsLoading.InnerCircleRadius = 8;
            this.pnlComponentsLoading.Location = new System.Drawing.Point(3, 24);
            this.pnlComponentsLoading.Name = "pnlComponentsLoading";
            this.pnlComponentsLoading.NumberOfSpokes = 12;
            this.pnlComponentsLoading.OuterCircleRadius = 9;
            this.pnlComponentsLoading.RotationSpeed = 100;
            this.pnlComponentsLoading.Size = new System.Drawing.Size(184, 110);
            this.pnlComponentsLoading.SpokeThickness = 4;
            this.pnlComponentsLoading.TabIndex = 7;
            // 
            // backupSelectorControl
            // 
            this.backupSelectorControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.backupSelectorControl.ICurrentExtension = null;
            this.backupSelectorControl.Location = new System.Drawing.Point(0, 0);
            this.backupSelectorControl.LookAndFeel.SkinName = "ObriNor";
            this.backupSelectorControl.LookAndFeel.UseDefaultLookAndFeel = false;
            this.backupSelectorControl.Name = "backupSelectorControl";
            this.backupSelectorControl.Size = new System.Drawing.Size(354, 249);
            this.backupSelectorControl.TabIndex = 5;
            this.backupSelectorControl.SelectedComponentsEventHandler += new System.EventHandler<ReplayManagerExplorer.UI.SelectedComponentObjectEventArgs>(this.backupSelectorControl_SelectedComponentsEventHandler);
            this.backupSelectorControl.SelectedNamedComponentsEventHandler += new System.EventHandler<ReplayManagerExplorer.UI.SelectedComponentNameEventArgs>(this.backupSelectorControl_SelectedNamedComponentsEventHandler);
            this.backupSelectorControl.Move += new System.EventHandler(this.backupSelectorControl_Move);
            this.backupSelectorControl.Resize += new System.EventHandler(this.backupSelectorControl_Move);
            // 
            // restorePointSelectorControl
            // 
            this.restorePointSelectorControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.restorePointSelectorControl.Location = new System.Drawing.Point(0, 0);
            this.restorePointSelectorControl.Name = "restorePointSelectorControl";
            this.restorePointSelectorControl.Size = new System.Drawing.Size(338, 249);
            this.restorePointSelectorControl.TabIndex = 23;
            this.restorePointSelectorControl.NodeDoubleClicked += new DevExpress.XtraTreeList.NodeEventHandler(this.restorePointSelectorControl_NodeDoubleClicked);
            this.restorePointSelectorControl.FilterNodes += new DevExpress.XtraTreeList.FilterNodeEventHandler(this.restorePointSelectorControl_FilterNodes);
            this.restorePointSelectorControl.SelectionChanged += new System.EventHandler(this.restorePointSelectorControl_SelectionChanged);
            // 
            // xtraTabControl1
            // 
            this.xtraTabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xtraTabControl1.Location = new System.Drawing.Point(0, 0);
            this.xtraTabControl1.Name = "xtraTabControl1";
            this.xtraTabControl1.SelectedTabPage = this.xtraTabComponentDetails;
            this.xtraTabControl1.Size = new System.Drawing.Size(698, 245);
            this.xtraTabControl1.TabIndex = 5;
            this.xtraTabControl1.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.xtraTabComponentDetails,
            this.xtraTabRestorePointDetails,
            this.xtraTabReport});
            this.xtraTabControl1.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(this.xtraTabControl1_SelectedPageChanged);
            // 
            // xtraTabComponentDetails
            // 
            this.xtraTabComponentDetails.Controls.Add(this.selectedComponentDetail);
            this.xtraTabComponentDetails.Name = "xtraTabComponentDetails";
            this.xtraTabComponentDetails.Size = new System.Drawing.Size(689, 216);
            this.xtraTabComponentDetails.Text = "Component Details";
            // 
            // selectedComponentDetail
            // 
            this.selectedComponentDetail.ComponentColumnCaption = "Component";
            this.selectedComponentDetail.Dock = System.Windows.Forms.DockStyle.Fill;
            this.selectedComponentDetail.Location = new System.Drawing.Point(0, 0);
            this.selectedComponentDetail.Name = "selectedComponentDetail";
            this.selectedComponentDetail.ProductIdColumnCaption = "Product ID";
            this.selectedComponentDetail.SerialNumberColumnCaption = "Serial Number";
            this.selectedComponentDetail.Size = new System.Drawing.Size(689, 216);
            this.selectedComponentDetail.TabIndex = 0;
            this.selectedComponentDetail.VendorIdColumnCaption = "Label";
            // 
            // xtraTabRestorePointDetails
            // 
            this.xtraTabRestorePointDetails.AutoScroll = true;
            this.xtraTabRestorePointDetails.Controls.Add(this.restorePointDetails1);
            this.xtraTabRestorePointDetails.Name = "xtraTabRestorePointDetails";
            this.xtraTabRestorePointDetails.Size = new System.Drawing.Size(689, 216);
            this.xtraTabRestorePointDetails.Text = "Restore Point Details";
            // 
            // restorePointDetails1
            // 
            this.restorePointDetails1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.restorePointDetails1.AutoScroll = true;
            this.restorePointDetails1.AutoSize = true;
            this.restorePointDetails1.InterfaceComponentInfo = null;
            this.restorePointDetails1.Location = new System.Drawing.Point(0, 0);
            this.restorePointDetails1.Name = "restorePointDetails1";
            this.restorePointDetails1.Size = new System.Drawing.Size(688, 214);
            this.restorePointDetails1.TabIndex = 2;
            // 
            // xtraTabReport
            // 
            this.xtraTabReport.Controls.Add(this.reportText);
            this.xtraTabReport.Name = "xtraTabReport";
            this.xtraTabReport.Size = new System.Drawing.Size(689, 216);
            this.xtraTabReport.Text = "Restore Point Report";
            // 
            // reportText
            // 
            this.reportText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.reportText.Location = new System.Drawing.Point(0, 0);
            this.reportText.Name = "reportText";
            this.reportText.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.reportText.Properties.Appearance.Options.UseBackColor = true;
            this.reportText.Properties.LookAndFeel.SkinName = "ObriNor";
            this.reportText.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.reportText.Properties.ReadOnly = true;
            this.reportText.Properties.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.reportText.Properties.WordWrap = false;
            this.reportText.Size = new System.Drawing.Size(689, 216);
            this.reportText.TabIndex = 5;
            // 
            // restoreBarControl
            // 
            this.restoreBarControl.ActiveGroup = this.navBarRefresh;
            this.restoreBarControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.restoreBarControl.ContentButtonHint = null;
            this.restoreBarControl.DragDropFlags = DevExpress.XtraNavBar.NavBarDragDrop.None;
            this.restoreBarControl.Groups.AddRange(new DevExpress.XtraNavBar.NavBarGroup[] {
            this.navBarRefresh,
            this.navBarBackup});
            this.restoreBarControl.Items.AddRange(new DevExpress.XtraNavBar.NavBarItem[] {
            this.btnCreateBackupSet,
            this.btnRefreshComponents});
            this.restoreBarControl.Location = new System.Drawing.Point(716, 31);
            this.restoreBarControl.LookAndFeel.SkinName = "ObriNor";
            this.restoreBarControl.LookAndFeel.UseDefaultLookAndFeel = false;
            this.restoreBarControl.MinimumSize = new System.Drawing.Size(148, 0);
            this.restoreBarControl.Name = "restoreBarControl";
            this.restoreBarControl.OptionsNavPane.ExpandedWidth = 165;
            this.restoreBarControl.OptionsNavPane.ShowOverflowPanel = false;
            this.restoreBarControl.OptionsNavPane.ShowSplitter = false;
            this.restoreBarControl.Size = new System.Drawing.Size(165, 500);
            this.restoreBarControl.StoreDefaultPaintStyleName = true;
            this.restoreBarControl.TabIndex = 20;
            this.restoreBarControl.Text = "navBarControl1";
            // 
            // navBarRefresh
            // 
            this.navBarRefresh.Caption = "Components";
            this.navBarRefresh.Expanded = true;
            this.navBarRefresh.ItemLinks.AddRange(new DevExpress.XtraNavBar.NavBarItemLink[] {
            new DevExpress.XtraNavBar.NavBarItemLink(this.btnRefreshComponents)});
            this.navBarRefresh.Name = "navBarRefresh";
            // 
            // btnRefreshComponents
            // 
            this.btnRefreshComponents.Caption = "Refresh Components";
            this.btnRefreshComponents.Name = "btnRefreshComponents";
            this.btnRefreshComponents.SmallImage = global::ReplayManagerExplorer.Properties.Resources.data_refresh;
            this.btnRefreshComponents.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.btnRefreshComponents_LinkClicked);
            // 
            // navBarBackup
            // 
            this.navBarBackup.Caption = "Backup";
            this.navBarBackup.Expanded = true;
            this.navBarBackup.ItemLinks.AddRange(new DevExpress.XtraNavBar.NavBarItemLink[] {
            new DevExpress.XtraNavBar.NavBarItemLink(this.btnCreateBackupSet)});
            this.navBarBackup.Name = "navBarBackup";
            // 
            // btnCreateBackupSet
            // 
            this.btnCreateBackupSet.Caption = "Create Backup Set";
            this.btnCreateBackupSet.Name = "btnCreateBackupSet";
            this.btnCreateBackupSet.SmallImage = global::ReplayManagerExplorer.Properties.Resources.data_up;
            this.btnCreateBackupSet.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.btnCreateBackupSet_LinkClicked);
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.CustomizationFormText = "layoutControlGroup1";
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem5,
            this.splitterItem1,
            this.layoutControlItem1,
            this.filterLayoutItem});
            this.layoutControlGroup1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroup1.Name = "Root";
            this.layoutControlGroup1.Size = new System.Drawing.Size(887, 537);
            this.layoutControlGroup1.Text = "Root";
            this.layoutControlGroup1.TextVisible = false;
            // 
            // layoutControlItem5
            // 
            this.layoutControlItem5.AllowHotTrack = false;
            this.layoutControlItem5.Control = this.restoreBarControl;
            this.layoutControlItem5.CustomizationFormText = "NavMenu";
            this.layoutControlItem5.Location = new System.Drawing.Point(709, 24);
            this.layoutControlItem5.Name = "layoutControlItem5";
            this.layoutControlItem5.Size = new System.Drawing.Size(170, 505);
            this.layoutControlItem5.Text = "NavMenu";
            this.layoutControlItem5.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem5.TextToControlDistance = 0;
            this.layoutControlItem5.TextVisible = false;
            // 
            // splitterItem1
            // 
            this.splitterItem1.AllowHotTrack = true;
            this.splitterItem1.CustomizationFormText = "splitterItem1";
            this.splitterItem1.Location = new System.Drawing.Point(703, 24);
            this.splitterItem1.Name = "splitterItem1";
            this.splitterItem1.Size = new System.Drawing.Size(6, 505);
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.AllowHotTrack = false;
            this.layoutControlItem1.Control = this.splitContainerControl2;
            this.layoutControlItem1.CustomizationFormText = "layoutControlItem1";
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 24);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Size = new System.Drawing.Size(703, 505);
            this.layoutControlItem1.Text = "layoutControlItem1";
            this.layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem1.TextToControlDistance = 0;
            this.layoutControlItem1.TextVisible = false;
            // 
            // filterLayoutItem
            // 
            this.filterLayoutItem.Control = this.filterCheckBox;
            this.filterLayoutItem.CustomizationFormText = "layoutControlItem2";
            this.filterLayoutItem.Location = new System.Drawing.Point(0, 0);
            this.filterLayoutItem.Name = "filterLayoutItem";
            this.filterLayoutItem.Size = new System.Drawing.Size(879, 24);
            this.filterLayoutItem.Text = "filterLayoutItem";
            this.filterLayoutItem.TextSize = new System.Drawing.Size(0, 0);
            this.filterLayoutItem.TextToControlDistance = 0;
            this.filterLayoutItem.TextVisible = false;
            this.filterLayoutItem.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
            // 
            // backupNavBarGroup
            // 
            this.backupNavBarGroup.Caption = "Actions";
            this.backupNavBarGroup.Expanded = true;
            this.backupNavBarGroup.GroupCaptionUseImage = DevExpress.XtraNavBar.NavBarImage.Large;
            this.backupNavBarGroup.Name = "backupNavBarGroup";
            this.backupNavBarGroup.NavigationPaneVisible = false;
            // 
            // ExtensionBaseMainPane
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.layoutControl1);
            this.DoubleBuffered = true;
            this.Name = "ExtensionBaseMainPane";
            this.Size = new System.Drawing.Size(887, 537);
            this.Load += new System.EventHandler(this.ExtensionBaseMainPane_Load);
            this.ParentChanged += new System.EventHandler(this.ExtensionBaseMainPane_ParentChanged);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.filterCheckBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl2)).EndInit();
            this.splitContainerControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).EndInit();
            this.splitContainerControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).EndInit();
            this.xtraTabControl1.ResumeLayout(false);
            this.xtraTabComponentDetails.ResumeLayout(false);
            this.xtraTabRestorePointDetails.ResumeLayout(false);
            this.xtraTabRestorePointDetails.PerformLayout();
            this.xtraTabReport.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.reportText.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.restoreBarControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitterItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.filterLayoutItem)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        protected DevExpress.XtraTab.XtraTabControl xtraTabControl1;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl1;
        private DevExpress.XtraNavBar.NavBarControl restoreBarControl;
        private DevExpress.XtraNavBar.NavBarGroup navBarBackup;
        private DevExpress.XtraTab.XtraTabPage xtraTabComponentDetails;
        private DevExpress.XtraNavBar.NavBarItem btnCreateBackupSet;
        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraTab.XtraTabPage xtraTabRestorePointDetails;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;
        private DevExpress.XtraNavBar.NavBarGroup backupNavBarGroup;
        private ReplayManagerExplorer.UI.SelectedStorageDetail selectedComponentDetail;
        private ReplayManagerExplorer.UI.BackupSelectorControl backupSelectorControl;
        private ReplayManagerExplorer.UI.RestorePointSelectorControl restorePointSelectorControl;
        private DevExpress.XtraTab.XtraTabPage xtraTabReport;
        private DevExpress.XtraEditors.MemoEdit reportText;
        private ReplayManagerExplorer.UI.Controls.XtraRestorePointDetails restorePointDetails1;
        private DevExpress.XtraLayout.SplitterItem splitterItem1;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl2;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraNavBar.NavBarItem btnRefreshComponents;
        private DevExpress.XtraNavBar.NavBarGroup navBarRefresh;
        private ReplayManagerExplorer.UI.Controls.LoadingPanel pnlComponentsLoading;
        private NormeNia.CompControls.CompCheckBox filterCheckBox;
        private DevExpress.XtraLayout.LayoutControlItem filterLayoutItem;
    }
}
