namespace ReplayManagerExplorer.UI
{
    partial class ScheduleManagerControl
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
            DevExpress.XtraTreeList.StyleFormatConditions.StyleFormatCondition styleFormatCondition1 = new DevExpress.XtraTreeList.StyleFormatConditions.StyleFormatCondition();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScheduleManagerControl));
            this.columnStatus = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.columnSubject = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.schedulerLayoutControl = new DevExpress.XtraLayout.LayoutControl();
            this.splitContainerControl1 = new DevExpress.XtraEditors.SplitContainerControl();
            this.scheduleTreeList = new DevExpress.XtraTreeList.TreeList();
            this.columnScheduleState = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.columnExtension = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.restorePointDetails1 = new ReplayManagerExplorer.UI.Controls.XtraRestorePointDetails();
            this.scheduleBarControl = new DevExpress.XtraNavBar.NavBarControl();
            this.schedReportNavBarGroup = new DevExpress.XtraNavBar.NavBarGroup();
            this.schedReportNavBarItem = new DevExpress.XtraNavBar.NavBarItem();
            this.schedOverReportNavBarItem = new DevExpress.XtraNavBar.NavBarItem();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.splitterItem1 = new DevExpress.XtraLayout.SplitterItem();
            this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            this.tlcDateTime = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcStatus = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            ((System.ComponentModel.ISupportInitialize)(this.schedulerLayoutControl)).BeginInit();
            this.schedulerLayoutControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).BeginInit();
            this.splitContainerControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.scheduleTreeList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.scheduleBarControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitterItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).BeginInit();
            this.SuspendLayout();
            // 
            // columnStatus
            // 
            this.columnStatus.Caption = "Status";
            this.columnStatus.FieldName = "Status";
            this.columnStatus.Name = "columnStatus";
            this.columnStatus.Width = 110;
            // 
            // columnSubject
            // 
            this.columnSubject.Caption = "Backup Sets scheduler";
            this.columnSubject.FieldName = "BackupSubject";
            this.columnSubject.Name = "columnSubject";
            this.columnSubject.OptionsColumn.AllowEdit = false;
            this.columnSubject.OptionsColumn.AllowMove = false;
            this.columnSubject.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.columnSubject.OptionsColumn.ShowInCustomizationForm = false;
            this.columnSubject.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            this.columnSubject.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;
            this.columnSubject.Visible = true;
            this.columnSubject.VisibleIndex = 1;
            this.columnSubject.Width = 478;
            // 
            // schedulerLayoutControl
            // 
            this.schedulerLayoutControl.AllowCustomizationMenu = false;
            this.schedulerLayoutControl.Controls.Add(this.splitContainerControl1);
            this.schedulerLayoutControl.Controls.Add(this.scheduleBarControl);
            this.schedulerLayoutControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.schedulerLayoutControl.Location = new System.Drawing.Point(0, 0);
            this.schedulerLayoutControl.LookAndFeel.SkinName = "ObriNor";
            this.schedulerLayoutControl.LookAndFeel.UseDefaultLookAndFeel = false;
            this.schedulerLayoutControl.Name = "schedulerLayoutControl";
            this.schedulerLayoutControl.OptionsView.AllowHotTrack = true;
            this.schedulerLayoutControl.Root = this.layoutControlGroup1;
            this.schedulerLayoutControl.Size = new System.Drawing.Size(857, 591);
            this.schedulerLayoutControl.TabIndex = 0;
            this.schedulerLayoutControl.Text = "layoutControl1";
            // 
            // splitContainerControl1
            // 
            this.splitContainerControl1.FixedPanel = DevExpress.XtraEditors.SplitFixedPanel.Panel2;
            this.splitContainerControl1.Horizontal = false;
            this.splitContainerControl1.Location = new System.Drawing.Point(7, 7);
            this.splitContainerControl1.Name = "splitContainerControl1";
            this.splitContainerControl1.Panel1.Controls.Add(this.scheduleTreeList);
            this.splitContainerControl1.Panel1.MinSize = 64;
            this.splitContainerControl1.Panel1.Text = "Panel1";
            this.splitContainerControl1.Panel2.Controls.Add(this.restorePointDetails1);
            this.splitContainerControl1.Panel2.MinSize = 64;
            this.splitContainerControl1.Panel2.Text = "Panel2";
            this.splitContainerControl1.Size = new System.Drawing.Size(659, 578);
            this.splitContainerControl1.SplitterPosition = 214;
            this.splitContainerControl1.TabIndex = 21;
            this.splitContainerControl1.Text = "splitContainerControl1";
            // 
            // scheduleTreeList
            // 
            this.scheduleTreeList.Appearance.OddRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.scheduleTreeList.Appearance.OddRow.Options.UseBackColor = true;
            this.scheduleTreeList.Appearance.Preview.ForeColor = System.Drawing.Color.DarkBlue;
            this.scheduleTreeList.Appearance.Preview.Options.UseForeColor = true;
            this.scheduleTreeList.Appearance.Row.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.scheduleTreeList.Appearance.Row.Options.UseFont = true;
            this.scheduleTreeList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.columnSubject,
            this.columnScheduleState,
            this.columnExtension,
            this.columnStatus});
            this.scheduleTreeList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scheduleTreeList.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            styleFormatCondition1.Appearance.BackColor = System.Drawing.Color.White;
            styleFormatCondition1.Appearance.BackColor2 = System.Drawing.Color.LightGray;
            styleFormatCondition1.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            styleFormatCondition1.Appearance.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            styleFormatCondition1.Appearance.Options.UseBackColor = true;
            styleFormatCondition1.Appearance.Options.UseFont = true;
            styleFormatCondition1.ApplyToRow = true;
            styleFormatCondition1.Column = this.columnStatus;
            styleFormatCondition1.Condition = DevExpress.XtraGrid.FormatConditionEnum.Equal;
            styleFormatCondition1.Value1 = "Backup Set";
            this.scheduleTreeList.FormatConditions.AddRange(new DevExpress.XtraTreeList.StyleFormatConditions.StyleFormatCondition[] {
            styleFormatCondition1});
            this.scheduleTreeList.KeyFieldName = "BackupSetID";
            this.scheduleTreeList.Location = new System.Drawing.Point(0, 0);
            this.scheduleTreeList.LookAndFeel.SkinName = "ObriNor";
            this.scheduleTreeList.LookAndFeel.UseDefaultLookAndFeel = false;
            this.scheduleTreeList.Name = "scheduleTreeList";
            this.scheduleTreeList.OptionsBehavior.AllowExpandOnDblClick = false;
            this.scheduleTreeList.OptionsBehavior.Editable = false;
            this.scheduleTreeList.OptionsMenu.EnableColumnMenu = false;
            this.scheduleTreeList.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.scheduleTreeList.OptionsView.AutoCalcPreviewLineCount = true;
            this.scheduleTreeList.OptionsView.EnableAppearanceOddRow = true;
            this.scheduleTreeList.OptionsView.ShowButtons = false;
            this.scheduleTreeList.OptionsView.ShowFocusedFrame = false;
            this.scheduleTreeList.OptionsView.ShowHorzLines = false;
            this.scheduleTreeList.OptionsView.ShowIndicator = false;
            this.scheduleTreeList.OptionsView.ShowPreview = true;
            this.scheduleTreeList.OptionsView.ShowRoot = false;
            this.scheduleTreeList.OptionsView.ShowVertLines = false;
            this.scheduleTreeList.Padding = new System.Windows.Forms.Padding(5);
            this.scheduleTreeList.ParentFieldName = "";
            this.scheduleTreeList.PreviewFieldName = "ScheduleSummary";
            this.scheduleTreeList.PreviewLineCount = 2;
            this.scheduleTreeList.SelectImageList = this.imageList;
            this.scheduleTreeList.Size = new System.Drawing.Size(659, 358);
            this.scheduleTreeList.TabIndex = 5;
            this.scheduleTreeList.GetPreviewText += new DevExpress.XtraTreeList.GetPreviewTextEventHandler(this.scheduleTreeList_GetPreviewText);
            this.scheduleTreeList.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.scheduleTreeList_FocusedNodeChanged);
            this.scheduleTreeList.CustomDrawNodePreview += new DevExpress.XtraTreeList.CustomDrawNodePreviewEventHandler(this.scheduleTreeList_CustomDrawNodePreview);
            this.scheduleTreeList.CustomDrawNodeCell += new DevExpress.XtraTreeList.CustomDrawNodeCellEventHandler(this.scheduleTreeList_CustomDrawNodeCell);
            // 
            // columnScheduleState
            // 
            this.columnScheduleState.AppearanceCell.Options.UseTextOptions = true;
            this.columnScheduleState.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.columnScheduleState.Caption = "Schedule State";
            this.columnScheduleState.FieldName = "ScheduleState";
            this.columnScheduleState.Name = "columnScheduleState";
            this.columnScheduleState.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;
            this.columnScheduleState.Visible = true;
            this.columnScheduleState.VisibleIndex = 2;
            this.columnScheduleState.Width = 104;
            // 
            // columnExtension
            // 
            this.columnExtension.Caption = "Extension";
            this.columnExtension.FieldName = "Extension";
            this.columnExtension.MinWidth = 33;
            this.columnExtension.Name = "columnExtension";
            this.columnExtension.OptionsColumn.AllowEdit = false;
            this.columnExtension.OptionsColumn.AllowMove = false;
            this.columnExtension.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.columnExtension.OptionsColumn.ShowInCustomizationForm = false;
            this.columnExtension.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            this.columnExtension.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;
            this.columnExtension.Visible = true;
            this.columnExtension.VisibleIndex = 0;
            this.columnExtension.Width = 72;
            // 
            // imageList
            // 
            ReplayManagerExplorer.Properties.Resources.SetPlaceholderImages(this.imageList, 2);
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "history2.png");
            this.imageList.Images.SetKeyName(1, "gears.png");
            // 
            // restorePointDetails1
            // 
            this.restorePointDetails1.AutoScroll = true;
            this.restorePointDetails1.AutoSize = true;
            this.restorePointDetails1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.restorePointDetails1.InterfaceComponentInfo = null;
            this.restorePointDetails1.Location = new System.Drawing.Point(0, 0);
            this.restorePointDetails1.Name = "restorePointDetails1";
            this.restorePointDetails1.Size = new System.Drawing.Size(659, 214);
            this.restorePointDetails1.TabIndex = 0;
            // 
            // scheduleBarControl
            // 
            this.scheduleBarControl.ActiveGroup = this.schedReportNavBarGroup;
            this.scheduleBarControl.ContentButtonHint = null;
            this.scheduleBarControl.DragDropFlags = DevExpress.XtraNavBar.NavBarDragDrop.None;
            this.scheduleBarControl.Groups.AddRange(new DevExpress.XtraNavBar.NavBarGroup[] {
            this.schedReportNavBarGroup});
            this.scheduleBarControl.Items.AddRange(new DevExpress.XtraNavBar.NavBarItem[] {
            this.schedReportNavBarItem,
            this.schedOverReportNavBarItem});
            this.scheduleBarControl.Location = new System.Drawing.Point(677, 7);
            this.scheduleBarControl.LookAndFeel.SkinName = "ObriNor";
            this.scheduleBarControl.LookAndFeel.UseDefaultLookAndFeel = false;
            this.scheduleBarControl.MinimumSize = new System.Drawing.Size(64, 0);
            this.scheduleBarControl.Name = "scheduleBarControl";
            this.scheduleBarControl.OptionsNavPane.ExpandedWidth = 174;
            this.scheduleBarControl.OptionsNavPane.ShowOverflowPanel = false;
            this.scheduleBarControl.OptionsNavPane.ShowSplitter = false;
            this.scheduleBarControl.Size = new System.Drawing.Size(174, 578);
            this.scheduleBarControl.StoreDefaultPaintStyleName = true;
            this.scheduleBarControl.TabIndex = 19;
            this.scheduleBarControl.Text = "navBarControl1";
            // 
            // schedReportNavBarGroup
            // 
            this.schedReportNavBarGroup.Caption = "Schedule Reports";
            this.schedReportNavBarGroup.Expanded = true;
            this.schedReportNavBarGroup.ItemLinks.AddRange(new DevExpress.XtraNavBar.NavBarItemLink[] {
            new DevExpress.XtraNavBar.NavBarItemLink(this.schedReportNavBarItem),
            new DevExpress.XtraNavBar.NavBarItemLink(this.schedOverReportNavBarItem)});
            this.schedReportNavBarGroup.Name = "schedReportNavBarGroup";
            // 
            // schedReportNavBarItem
            // 
            this.schedReportNavBarItem.Caption = "Schedule Run Time";
            this.schedReportNavBarItem.Hint = "Latest scheduled jobs runtime report.";
            this.schedReportNavBarItem.Name = "schedReportNavBarItem";
            this.schedReportNavBarItem.SmallImage = global::ReplayManagerExplorer.Properties.Resources.folder_time;
            this.schedReportNavBarItem.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.schedReportNavBarItem_LinkClicked);
            // 
            // schedOverReportNavBarItem
            // 
            this.schedOverReportNavBarItem.Caption = "Schedule Conflicts";
            this.schedOverReportNavBarItem.Hint = "Reports on Backup Sets schedule conflicts.";
            this.schedOverReportNavBarItem.Name = "schedOverReportNavBarItem";
            this.schedOverReportNavBarItem.SmallImage = global::ReplayManagerExplorer.Properties.Resources.note_warning;
            this.schedOverReportNavBarItem.Visible = false;
            this.schedOverReportNavBarItem.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.schedOverReportNavBarItem_LinkClicked);
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.CustomizationFormText = "layoutControlGroup1";
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem1,
            this.splitterItem1,
            this.layoutControlItem4});
            this.layoutControlGroup1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroup1.Name = "Root";
            this.layoutControlGroup1.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutControlGroup1.Size = new System.Drawing.Size(857, 591);
            this.layoutControlGroup1.Text = "Root";
            this.layoutControlGroup1.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.AllowHotTrack = false;
            this.layoutControlItem1.Control = this.scheduleBarControl;
            this.layoutControlItem1.CustomizationFormText = "layoutControlItem1";
            this.layoutControlItem1.Location = new System.Drawing.Point(670, 0);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.ShowInCustomizationForm = false;
            this.layoutControlItem1.Size = new System.Drawing.Size(179, 583);
            this.layoutControlItem1.Text = "layoutControlItem1";
            this.layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem1.TextToControlDistance = 0;
            this.layoutControlItem1.TextVisible = false;
            // 
            // splitterItem1
            // 
            this.splitterItem1.AllowHotTrack = true;
            this.splitterItem1.CustomizationFormText = "splitterItem1";
            this.splitterItem1.Location = new System.Drawing.Point(664, 0);
            this.splitterItem1.Name = "splitterItem1";
            this.splitterItem1.Size = new System.Drawing.Size(6, 583);
            // 
            // layoutControlItem4
            // 
            this.layoutControlItem4.AllowHotTrack = false;
            this.layoutControlItem4.Control = this.splitContainerControl1;
            this.layoutControlItem4.CustomizationFormText = "layoutControlItem4";
            this.layoutControlItem4.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem4.Name = "layoutControlItem4";
            this.layoutControlItem4.Size = new System.Drawing.Size(664, 583);
            this.layoutControlItem4.Text = "layoutControlItem4";
            this.layoutControlItem4.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem4.TextToControlDistance = 0;
            this.layoutControlItem4.TextVisible = false;
            // 
            // tlcDateTime
            // 
            this.tlcDateTime.Caption = "Available Restore Points";
            this.tlcDateTime.FieldName = "Date/Time";
            this.tlcDateTime.Name = "tlcDateTime";
            this.tlcDateTime.OptionsColumn.AllowEdit = false;
            this.tlcDateTime.OptionsColumn.AllowMove = false;
            this.tlcDateTime.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcDateTime.OptionsColumn.AllowSort = false;
            this.tlcDateTime.OptionsColumn.ShowInCustomizationForm = false;
            this.tlcDateTime.Visible = true;
            this.tlcDateTime.VisibleIndex = 0;
            this.tlcDateTime.Width = 360;
            // 
            // tlcStatus
            // 
            this.tlcStatus.Caption = "Status";
            this.tlcStatus.FieldName = "Status";
            this.tlcStatus.Name = "tlcStatus";
            this.tlcStatus.Width = 110;
            // 
            // ScheduleManagerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.schedulerLayoutControl);
            this.Name = "ScheduleManagerControl";
            this.Size = new System.Drawing.Size(857, 591);
            ((System.ComponentModel.ISupportInitialize)(this.schedulerLayoutControl)).EndInit();
            this.schedulerLayoutControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).EndInit();
            this.splitContainerControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.scheduleTreeList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.scheduleBarControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitterItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private DevExpress.XtraLayout.LayoutControl schedulerLayoutControl;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraNavBar.NavBarControl scheduleBarControl;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraTreeList.TreeList scheduleTreeList;
        private DevExpress.XtraTreeList.Columns.TreeListColumn columnSubject;
        private DevExpress.XtraTreeList.Columns.TreeListColumn columnStatus;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcDateTime;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcStatus;
        private System.Windows.Forms.ImageList imageList;
        private DevExpress.XtraNavBar.NavBarGroup schedReportNavBarGroup;
        private DevExpress.XtraNavBar.NavBarItem schedReportNavBarItem;
        private DevExpress.XtraNavBar.NavBarItem schedOverReportNavBarItem;
        private DevExpress.XtraLayout.SplitterItem splitterItem1;
        private ReplayManagerExplorer.UI.Controls.XtraRestorePointDetails restorePointDetails1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn columnExtension;
        private DevExpress.XtraTreeList.Columns.TreeListColumn columnScheduleState;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
    }
}
