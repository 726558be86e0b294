namespace ReplayManagerExplorer.UI.Controls
{
	partial class JobQueueListControl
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
			this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.gridAsyncProcesses = new DevExpress.XtraGrid.GridControl();
			this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
			this.colId = new DevExpress.XtraGrid.Columns.GridColumn();
			this.colOrder = new DevExpress.XtraGrid.Columns.GridColumn();
			this.colExtension = new DevExpress.XtraGrid.Columns.GridColumn();
			this.colBackupSetId = new DevExpress.XtraGrid.Columns.GridColumn();
			this.colRestorePointID = new DevExpress.XtraGrid.Columns.GridColumn();
			this.colTitle = new DevExpress.XtraGrid.Columns.GridColumn();
			this.colProgress = new DevExpress.XtraGrid.Columns.GridColumn();
			this.colStatus = new DevExpress.XtraGrid.Columns.GridColumn();
			this.colCompletionState = new DevExpress.XtraGrid.Columns.GridColumn();
			this.colBackupSetName = new DevExpress.XtraGrid.Columns.GridColumn();
			this.xtraTabTask = new DevExpress.XtraTab.XtraTabControl();
			this.xtraTabDetails = new DevExpress.XtraTab.XtraTabPage();
			this.xtraTaskDetails1 = new XtraTaskDetails();
			this.navBarControl1 = new DevExpress.XtraNavBar.NavBarControl();
			this.groupActions = new DevExpress.XtraNavBar.NavBarGroup();
			this.navBarItemRefresh = new DevExpress.XtraNavBar.NavBarItem();
			this.navBarGroup1 = new DevExpress.XtraNavBar.NavBarGroup();
			this.navBarItemAllQueues = new DevExpress.XtraNavBar.NavBarItem();
			this.navBarItemShowBackupJobs = new DevExpress.XtraNavBar.NavBarItem();
			this.navBarItemShowTasks = new DevExpress.XtraNavBar.NavBarItem();
			this.groupFilters = new DevExpress.XtraNavBar.NavBarGroup();
			this.navBarItemAllStates = new DevExpress.XtraNavBar.NavBarItem();
			this.navBarItemInProgress = new DevExpress.XtraNavBar.NavBarItem();
			this.navBarItemCompleted = new DevExpress.XtraNavBar.NavBarItem();
			this.navBarItemSuccessfull = new DevExpress.XtraNavBar.NavBarItem();
			this.navBarItemFailed = new DevExpress.XtraNavBar.NavBarItem();
			this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
			this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
			this.splitterItem1 = new DevExpress.XtraLayout.SplitterItem();
			this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
			this.jobMessages = new DevExpress.XtraEditors.MemoEdit();
			this.pnlDataLoading = new LoadingPanel();
			((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
			this.layoutControl1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridAsyncProcesses)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.xtraTabTask)).BeginInit();
			this.xtraTabTask.SuspendLayout();
			this.xtraTabDetails.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.navBarControl1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.splitterItem1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.jobMessages.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// layoutControl1
			// 
			this.layoutControl1.Controls.Add(this.splitContainer1);
			this.layoutControl1.Controls.Add(this.navBarControl1);
			this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.layoutControl1.Location = new System.Drawing.Point(0, 0);
			this.layoutControl1.Name = "layoutControl1";
			this.layoutControl1.Root = this.layoutControlGroup1;
			this.layoutControl1.Size = new System.Drawing.Size(857, 591);
			this.layoutControl1.TabIndex = 0;
			this.layoutControl1.Text = "layoutControl1";
			// 
			// splitContainer1
			// 
			this.splitContainer1.Location = new System.Drawing.Point(12, 12);
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.gridAsyncProcesses);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.xtraTabTask);
			this.splitContainer1.Size = new System.Drawing.Size(659, 567);
			this.splitContainer1.SplitterDistance = 410;
			this.splitContainer1.TabIndex = 7;
			// 
			// gridAsyncProcesses
			// 
			this.gridAsyncProcesses.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gridAsyncProcesses.Location = new System.Drawing.Point(0, 0);
			this.gridAsyncProcesses.LookAndFeel.SkinName = "ObriNor";
			this.gridAsyncProcesses.MainView = this.gridView1;
			this.gridAsyncProcesses.Name = "gridAsyncProcesses";
			this.gridAsyncProcesses.Size = new System.Drawing.Size(659, 410);
			this.gridAsyncProcesses.TabIndex = 6;
			this.gridAsyncProcesses.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
			this.gridAsyncProcesses.DoubleClick += new System.EventHandler(this.gridAsyncProcesses_DoubleClick);
			this.gridAsyncProcesses.Move += new System.EventHandler(this.gridAsyncProcesses_Move);
			this.gridAsyncProcesses.Resize += new System.EventHandler(this.gridAsyncProcesses_Move);
			// 
			// gridView1
			// 
			this.gridView1.Appearance.EvenRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.gridView1.Appearance.EvenRow.Options.UseBackColor = true;
			this.gridView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colId,
            this.colOrder,
            this.colExtension,
            this.colBackupSetId,
            this.colRestorePointID,
            this.colTitle,
            this.colProgress,
            this.colStatus,
            this.colCompletionState,
            this.colBackupSetName});
			this.gridView1.GridControl = this.gridAsyncProcesses;
			this.gridView1.Name = "gridView1";
			this.gridView1.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowForFocusedRow;
			this.gridView1.ColumnWidthChanged += new DevExpress.XtraGrid.Views.Base.ColumnEventHandler(this.gridView1_ColumnWidthChanged);
			this.gridView1.ColumnPositionChanged += new System.EventHandler(this.gridView1_ColumnPositionChanged);
			this.gridView1.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gridView1_FocusedRowChanged);
			this.gridView1.CustomUnboundColumnData += new DevExpress.XtraGrid.Views.Base.CustomColumnDataEventHandler(this.gridView1_CustomUnboundColumnData);
			// 
			// colId
			// 
			this.colId.Caption = "ID";
			this.colId.FieldName = "AsyncID";
			this.colId.Name = "colId";
			this.colId.OptionsColumn.AllowEdit = false;
			this.colId.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.True;
			this.colId.OptionsColumn.ReadOnly = true;
			this.colId.Visible = true;
			this.colId.VisibleIndex = 0;
			this.colId.Width = 23;
			// 
			// colOrder
			// 
			this.colOrder.Caption = "Order";
			this.colOrder.FieldName = "QueueOrder";
			this.colOrder.Name = "colOrder";
			this.colOrder.OptionsColumn.AllowEdit = false;
			this.colOrder.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.True;
			this.colOrder.OptionsColumn.ReadOnly = true;
			this.colOrder.Width = 37;
			// 
			// colExtension
			// 
			this.colExtension.Caption = "Extension";
			this.colExtension.FieldName = "Extension";
			this.colExtension.Name = "colExtension";
			this.colExtension.OptionsColumn.AllowEdit = false;
			this.colExtension.OptionsColumn.ReadOnly = true;
			this.colExtension.Visible = true;
			this.colExtension.VisibleIndex = 1;
			this.colExtension.Width = 58;
			// 
			// colBackupSetId
			// 
			this.colBackupSetId.Caption = "Backup Set ID";
			this.colBackupSetId.FieldName = "BackupSetId";
			this.colBackupSetId.Name = "colBackupSetId";
			this.colBackupSetId.OptionsColumn.AllowEdit = false;
			this.colBackupSetId.OptionsColumn.ReadOnly = true;
			this.colBackupSetId.Width = 34;
			// 
			// colRestorePointID
			// 
			this.colRestorePointID.Caption = "Restore Point ID";
			this.colRestorePointID.FieldName = "RestorePointId";
			this.colRestorePointID.Name = "colRestorePointID";
			this.colRestorePointID.OptionsColumn.AllowEdit = false;
			this.colRestorePointID.OptionsColumn.ReadOnly = true;
			this.colRestorePointID.Visible = true;
			this.colRestorePointID.VisibleIndex = 7;
			this.colRestorePointID.Width = 30;
			// 
			// colTitle
			// 
			this.colTitle.Caption = "Title";
			this.colTitle.FieldName = "TaskTitle";
			this.colTitle.Name = "colTitle";
			this.colTitle.OptionsColumn.AllowEdit = false;
			this.colTitle.OptionsColumn.ReadOnly = true;
			this.colTitle.Visible = true;
			this.colTitle.VisibleIndex = 2;
			this.colTitle.Width = 118;
			// 
			// colProgress
			// 
			this.colProgress.Caption = "Progress";
			this.colProgress.FieldName = "colProgress";
			this.colProgress.Name = "colProgress";
			this.colProgress.OptionsColumn.AllowEdit = false;
			this.colProgress.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
			this.colProgress.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
			this.colProgress.OptionsColumn.ReadOnly = true;
			this.colProgress.UnboundType = DevExpress.Data.UnboundColumnType.String;
			this.colProgress.Visible = true;
			this.colProgress.VisibleIndex = 4;
			this.colProgress.Width = 59;
			// 
			// colStatus
			// 
			this.colStatus.Caption = "Current Status";
			this.colStatus.FieldName = "Status";
			this.colStatus.Name = "colStatus";
			this.colStatus.OptionsColumn.AllowEdit = false;
			this.colStatus.OptionsColumn.ReadOnly = true;
			this.colStatus.Visible = true;
			this.colStatus.VisibleIndex = 5;
			this.colStatus.Width = 188;
			// 
			// colCompletionState
			// 
			this.colCompletionState.AppearanceCell.Options.UseTextOptions = true;
			this.colCompletionState.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			this.colCompletionState.Caption = "State";
			this.colCompletionState.FieldName = "colCompletionState";
			this.colCompletionState.Name = "colCompletionState";
			this.colCompletionState.OptionsColumn.AllowEdit = false;
			this.colCompletionState.OptionsColumn.ReadOnly = true;
			this.colCompletionState.SortMode = DevExpress.XtraGrid.ColumnSortMode.Value;
			this.colCompletionState.UnboundType = DevExpress.Data.UnboundColumnType.String;
			this.colCompletionState.Visible = true;
			this.colCompletionState.VisibleIndex = 3;
			// 
			// colBackupSetName
			// 
			this.colBackupSetName.Caption = "Backup Set Name";
			this.colBackupSetName.FieldName = "colBackupSetName";
			this.colBackupSetName.Name = "colBackupSetName";
			this.colBackupSetName.OptionsColumn.AllowEdit = false;
			this.colBackupSetName.OptionsColumn.ReadOnly = true;
			this.colBackupSetName.SortMode = DevExpress.XtraGrid.ColumnSortMode.DisplayText;
			this.colBackupSetName.UnboundType = DevExpress.Data.UnboundColumnType.String;
			this.colBackupSetName.Visible = true;
			this.colBackupSetName.VisibleIndex = 6;
			// 
			// xtraTabTask
			// 
			this.xtraTabTask.Dock = System.Windows.Forms.DockStyle.Fill;
			this.xtraTabTask.Location = new System.Drawing.Point(0, 0);
			this.xtraTabTask.Name = "xtraTabTask";
			this.xtraTabTask.SelectedTabPage = this.xtraTabDetails;
			this.xtraTabTask.Size = new System.Drawing.Size(659, 153);
			this.xtraTabTask.TabIndex = 0;
			this.xtraTabTask.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.xtraTabDetails});
			// 
			// xtraTabDetails
			// 
			this.xtraTabDetails.Controls.Add(this.xtraTaskDetails1);
			this.xtraTabDetails.Name = "xtraTabDetails";
			this.xtraTabDetails.Size = new System.Drawing.Size(653, 125);
			this.xtraTabDetails.Text = "Details";
			// 
			// xtraTaskDetails1
			// 
			this.xtraTaskDetails1.AutoSize = true;
			this.xtraTaskDetails1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.xtraTaskDetails1.Location = new System.Drawing.Point(0, 0);
			this.xtraTaskDetails1.Name = "xtraTaskDetails1";
			this.xtraTaskDetails1.Size = new System.Drawing.Size(653, 125);
			this.xtraTaskDetails1.TabIndex = 0;
			// 
			// navBarControl1
			// 
			this.navBarControl1.ActiveGroup = this.groupActions;
			this.navBarControl1.ContentButtonHint = null;
			this.navBarControl1.Groups.AddRange(new DevExpress.XtraNavBar.NavBarGroup[] {
            this.groupActions,
            this.navBarGroup1,
            this.groupFilters});
			this.navBarControl1.Items.AddRange(new DevExpress.XtraNavBar.NavBarItem[] {
            this.navBarItemCompleted,
            this.navBarItemSuccessfull,
            this.navBarItemRefresh,
            this.navBarItemShowBackupJobs,
            this.navBarItemShowTasks,
            this.navBarItemAllQueues,
            this.navBarItemInProgress,
            this.navBarItemFailed,
            this.navBarItemAllStates});
			this.navBarControl1.Location = new System.Drawing.Point(680, 12);
			this.navBarControl1.Name = "navBarControl1";
			this.navBarControl1.OptionsNavPane.ExpandedWidth = 165;
			this.navBarControl1.Size = new System.Drawing.Size(165, 567);
			this.navBarControl1.TabIndex = 5;
			this.navBarControl1.Text = "navBarControl1";
			// 
			// groupActions
			// 
			this.groupActions.Caption = "Actions";
			this.groupActions.Expanded = true;
			this.groupActions.ItemLinks.AddRange(new DevExpress.XtraNavBar.NavBarItemLink[] {
            new DevExpress.XtraNavBar.NavBarItemLink(this.navBarItemRefresh)});
			this.groupActions.Name = "groupActions";
			// 
			// navBarItemRefresh
			// 
			this.navBarItemRefresh.Caption = "Force Refresh";
			this.navBarItemRefresh.Name = "navBarItemRefresh";
			this.navBarItemRefresh.SmallImage = global::ReplayManagerExplorer.Properties.Resources.data_refresh;
			this.navBarItemRefresh.LinkPressed += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.navBarItemRefresh_LinkPressed);
			// 
			// navBarGroup1
			// 
			this.navBarGroup1.Caption = "Queue";
			this.navBarGroup1.Expanded = true;
			this.navBarGroup1.ItemLinks.AddRange(new DevExpress.XtraNavBar.NavBarItemLink[] {
            new DevExpress.XtraNavBar.NavBarItemLink(this.navBarItemAllQueues),
            new DevExpress.XtraNavBar.NavBarItemLink(this.navBarItemShowBackupJobs),
            new DevExpress.XtraNavBar.NavBarItemLink(this.navBarItemShowTasks)});
			this.navBarGroup1.Name = "navBarGroup1";
			// 
			// navBarItemAllQueues
			// 
			this.navBarItemAllQueues.Caption = "Show All";
			this.navBarItemAllQueues.Name = "navBarItemAllQueues";
			this.navBarItemAllQueues.SmallImage = global::ReplayManagerExplorer.Properties.Resources.check;
			this.navBarItemAllQueues.Tag = true;
			this.navBarItemAllQueues.LinkPressed += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.queueNavBarItems_LinkPressed);
			// 
			// navBarItemShowBackupJobs
			// 
			this.navBarItemShowBackupJobs.Caption = "Show Job Queue";
			this.navBarItemShowBackupJobs.Name = "navBarItemShowBackupJobs";
			this.navBarItemShowBackupJobs.Tag = false;
			this.navBarItemShowBackupJobs.LinkPressed += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.queueNavBarItems_LinkPressed);
			// 
			// navBarItemShowTasks
			// 
			this.navBarItemShowTasks.Caption = "Show Task Queue";
			this.navBarItemShowTasks.Name = "navBarItemShowTasks";
			this.navBarItemShowTasks.Tag = false;
			this.navBarItemShowTasks.LinkPressed += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.queueNavBarItems_LinkPressed);
			// 
			// groupFilters
			// 
			this.groupFilters.Caption = "State";
			this.groupFilters.Expanded = true;
			this.groupFilters.ItemLinks.AddRange(new DevExpress.XtraNavBar.NavBarItemLink[] {
            new DevExpress.XtraNavBar.NavBarItemLink(this.navBarItemAllStates),
            new DevExpress.XtraNavBar.NavBarItemLink(this.navBarItemInProgress),
            new DevExpress.XtraNavBar.NavBarItemLink(this.navBarItemCompleted),
            new DevExpress.XtraNavBar.NavBarItemLink(this.navBarItemSuccessfull),
            new DevExpress.XtraNavBar.NavBarItemLink(this.navBarItemFailed)});
			this.groupFilters.Name = "groupFilters";
			// 
			// navBarItemAllStates
			// 
			this.navBarItemAllStates.Caption = "Show All";
			this.navBarItemAllStates.Name = "navBarItemAllStates";
			this.navBarItemAllStates.LinkPressed += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.stateNavBarItems_LinkPressed);
			// 
			// navBarItemInProgress
			// 
			this.navBarItemInProgress.Caption = "In Progress";
			this.navBarItemInProgress.Name = "navBarItemInProgress";
			this.navBarItemInProgress.SmallImage = global::ReplayManagerExplorer.Properties.Resources.check;
			this.navBarItemInProgress.Tag = true;
			this.navBarItemInProgress.LinkPressed += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.stateNavBarItems_LinkPressed);
			// 
			// navBarItemCompleted
			// 
			this.navBarItemCompleted.Caption = "Completed";
			this.navBarItemCompleted.Name = "navBarItemCompleted";
			this.navBarItemCompleted.Tag = false;
			this.navBarItemCompleted.LinkPressed += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.stateNavBarItems_LinkPressed);
			// 
			// navBarItemSuccessfull
			// 
			this.navBarItemSuccessfull.Caption = "Successful";
			this.navBarItemSuccessfull.Name = "navBarItemSuccessfull";
			this.navBarItemSuccessfull.Tag = false;
			this.navBarItemSuccessfull.LinkPressed += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.stateNavBarItems_LinkPressed);
			// 
			// navBarItemFailed
			// 
			this.navBarItemFailed.Caption = "Failed";
			this.navBarItemFailed.Name = "navBarItemFailed";
			this.navBarItemFailed.Tag = false;
			this.navBarItemFailed.LinkPressed += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.stateNavBarItems_LinkPressed);
			// 
			// layoutControlGroup1
			// 
			this.layoutControlGroup1.CustomizationFormText = "Root";
			this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem2,
            this.splitterItem1,
            this.layoutControlItem3});
			this.layoutControlGroup1.Location = new System.Drawing.Point(0, 0);
			this.layoutControlGroup1.Name = "Root";
			this.layoutControlGroup1.Size = new System.Drawing.Size(857, 591);
			this.layoutControlGroup1.Text = "Root";
			this.layoutControlGroup1.TextVisible = false;
			// 
			// layoutControlItem2
			// 
			this.layoutControlItem2.Control = this.navBarControl1;
			this.layoutControlItem2.CustomizationFormText = "layoutControlItem2";
			this.layoutControlItem2.Location = new System.Drawing.Point(668, 0);
			this.layoutControlItem2.Name = "layoutControlItem2";
			this.layoutControlItem2.Size = new System.Drawing.Size(169, 571);
			this.layoutControlItem2.Text = "layoutControlItem2";
			this.layoutControlItem2.TextSize = new System.Drawing.Size(0, 0);
			this.layoutControlItem2.TextToControlDistance = 0;
			this.layoutControlItem2.TextVisible = false;
			// 
			// splitterItem1
			// 
			this.splitterItem1.AllowHotTrack = true;
			this.splitterItem1.CustomizationFormText = "splitterItem1";
			this.splitterItem1.Location = new System.Drawing.Point(663, 0);
			this.splitterItem1.Name = "splitterItem1";
			this.splitterItem1.Size = new System.Drawing.Size(5, 571);
			// 
			// layoutControlItem3
			// 
			this.layoutControlItem3.Control = this.splitContainer1;
			this.layoutControlItem3.CustomizationFormText = "layoutControlItem3";
			this.layoutControlItem3.Location = new System.Drawing.Point(0, 0);
			this.layoutControlItem3.Name = "layoutControlItem3";
			this.layoutControlItem3.Size = new System.Drawing.Size(663, 571);
			this.layoutControlItem3.Text = "layoutControlItem3";
			this.layoutControlItem3.TextSize = new System.Drawing.Size(0, 0);
			this.layoutControlItem3.TextToControlDistance = 0;
			this.layoutControlItem3.TextVisible = false;
			// 
			// jobMessages
			// 
			this.jobMessages.Dock = System.Windows.Forms.DockStyle.Fill;
			this.jobMessages.Location = new System.Drawing.Point(0, 0);
			this.jobMessages.Name = "jobMessages";
			this.jobMessages.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.jobMessages.Properties.Appearance.Options.UseBackColor = true;
			this.jobMessages.Properties.LookAndFeel.SkinName = "ObriNor";
			this.jobMessages.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.jobMessages.Properties.ReadOnly = true;
			this.jobMessages.Properties.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.jobMessages.Properties.WordWrap = false;
			this.jobMessages.Size = new System.Drawing.Size(653, 125);
			this.jobMessages.TabIndex = 6;
			// 
			// pnlDataLoading
			// 
			this.pnlDataLoading.Active = true;
			this.pnlDataLoading.Color = System.Drawing.Color.DarkGray;
			this.pnlDataLoading.InnerCircleRadius = 8;
			this.pnlDataLoading.Location = new System.Drawing.Point(14, 68);
			this.pnlDataLoading.Name = "pnlDataLoading";
			this.pnlDataLoading.NumberOfSpokes = 12;
			this.pnlDataLoading.OuterCircleRadius = 9;
			this.pnlDataLoading.RotationSpeed = 100;
			this.pnlDataLoading.Size = new System.Drawing.Size(184, 110);
			this.pnlDataLoading.SpokeThickness = 4;
			this.pnlDataLoading.TabIndex = 25;
			// 
			// JobQueueListControl
			// 
			this.Controls.Add(this.pnlDataLoading);
			this.Controls.Add(this.layoutControl1);
			this.Name = "JobQueueListControl";
			this.Size = new System.Drawing.Size(857, 591);
			this.Load += new System.EventHandler(this.JobQueueListControl_Load);
			this.Leave += new System.EventHandler(this.JobQueueListControl_Leave);
			((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
			this.layoutControl1.ResumeLayout(false);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gridAsyncProcesses)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.xtraTabTask)).EndInit();
			this.xtraTabTask.ResumeLayout(false);
			this.xtraTabDetails.ResumeLayout(false);
			this.xtraTabDetails.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.navBarControl1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.splitterItem1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.jobMessages.Properties)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private DevExpress.XtraLayout.LayoutControl layoutControl1;
		private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
		private DevExpress.XtraNavBar.NavBarControl navBarControl1;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
		private DevExpress.XtraNavBar.NavBarGroup groupFilters;
		private DevExpress.XtraNavBar.NavBarItem navBarItemCompleted;
		private DevExpress.XtraNavBar.NavBarItem navBarItemSuccessfull;
		private DevExpress.XtraNavBar.NavBarGroup groupActions;
		private DevExpress.XtraNavBar.NavBarItem navBarItemRefresh;
		private DevExpress.XtraNavBar.NavBarItem navBarItemShowTasks;
		private DevExpress.XtraNavBar.NavBarItem navBarItemShowBackupJobs;
		private DevExpress.XtraNavBar.NavBarGroup navBarGroup1;
		private DevExpress.XtraNavBar.NavBarItem navBarItemAllQueues;
		private DevExpress.XtraGrid.GridControl gridAsyncProcesses;
		private DevExpress.XtraLayout.SplitterItem splitterItem1;
		private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
		private DevExpress.XtraGrid.Columns.GridColumn colId;
		private DevExpress.XtraGrid.Columns.GridColumn colOrder;
		private DevExpress.XtraGrid.Columns.GridColumn colExtension;
		private DevExpress.XtraGrid.Columns.GridColumn colTitle;
		private DevExpress.XtraGrid.Columns.GridColumn colProgress;
		private DevExpress.XtraGrid.Columns.GridColumn colStatus;
		private DevExpress.XtraGrid.Columns.GridColumn colBackupSetId;
		private DevExpress.XtraGrid.Columns.GridColumn colRestorePointID;
		private DevExpress.XtraNavBar.NavBarItem navBarItemInProgress;
		private DevExpress.XtraNavBar.NavBarItem navBarItemFailed;
		private DevExpress.XtraNavBar.NavBarItem navBarItemAllStates;
		private DevExpress.XtraGrid.Columns.GridColumn colCompletionState;
		private DevExpress.XtraGrid.Columns.GridColumn colBackupSetName;
		private LoadingPanel pnlDataLoading;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
		private DevExpress.XtraTab.XtraTabControl xtraTabTask;
		private DevExpress.XtraTab.XtraTabPage xtraTabDetails;
		private XtraTaskDetails xtraTaskDetails1;
		private DevExpress.XtraEditors.MemoEdit jobMessages;
	}
}
