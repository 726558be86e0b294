namespace ReplayManagerExplorer
{
    partial class ExplorerMainRibbon
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExplorerMainRibbon));
            DevExpress.Utils.SuperToolTip superToolTip1 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem1 = new DevExpress.Utils.ToolTipTitleItem();
            this.ribbon = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.applicationMenu = new DevExpress.XtraBars.Ribbon.ApplicationMenu(this.components);
            this.refreshQuickButtonItem = new DevExpress.XtraBars.BarButtonItem();
            this.helpButtonItem = new DevExpress.XtraBars.BarButtonItem();
            this.exitButtonItem = new DevExpress.XtraBars.BarButtonItem();
            this.imageListSmall = new System.Windows.Forms.ImageList(this.components);
            this.configSubItem = new DevExpress.XtraBars.BarSubItem();
            this.prefButtonItem = new DevExpress.XtraBars.BarButtonItem();
            this.configQuickButtonItem = new DevExpress.XtraBars.BarButtonItem();
            this.sysQuickButtonItem = new DevExpress.XtraBars.BarButtonItem();
            this.prefQuickButtonItem = new DevExpress.XtraBars.BarButtonItem();
            this.versionQuickButtonItem = new DevExpress.XtraBars.BarButtonItem();
            this.refreshButtonItem = new DevExpress.XtraBars.BarButtonItem();
            this.loadProgressItem = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemMarqueeProgressBar1 = new DevExpress.XtraEditors.Repository.RepositoryItemMarqueeProgressBar();
            this.helpQuickButtonItem = new DevExpress.XtraBars.BarButtonItem();
            this.connectBarStatus = new DevExpress.XtraBars.BarStaticItem();
            this.currentTaskBarItem = new DevExpress.XtraBars.BarStaticItem();
            this.barJobQueue = new DevExpress.XtraBars.BarStaticItem();
            this.barTaskQueue = new DevExpress.XtraBars.BarStaticItem();
            this.imageListLarge = new System.Windows.Forms.ImageList(this.components);
            this.ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
            this.clientPanel = new DevExpress.XtraEditors.PanelControl();
            this.explorerTabControl = new DevExpress.XtraTab.XtraTabControl();
            this.pluginTabPage = new DevExpress.XtraTab.XtraTabPage();
            this.jobsTabPage = new DevExpress.XtraTab.XtraTabPage();
            this.schedGroupControl = new DevExpress.XtraEditors.GroupControl();
            this.scheduleManagerControl = new ReplayManagerExplorer.UI.ScheduleManagerControl();
            this.reportsTabPage = new DevExpress.XtraTab.XtraTabPage();
            this.repGroupControl = new DevExpress.XtraEditors.GroupControl();
            this.reportsManagerControl = new ReplayManagerExplorer.UI.ReportsManagerControl();
            this.configTabPage = new DevExpress.XtraTab.XtraTabPage();
            this.configGroupControl = new DevExpress.XtraEditors.GroupControl();
            this.serverConfigManagerControl = new ReplayManagerExplorer.UI.ServerConfigurationControl();
            this.processTabPage = new DevExpress.XtraTab.XtraTabPage();
            this.processGroupControl = new DevExpress.XtraEditors.GroupControl();
            this.jobQueueListControl1 = new ReplayManagerExplorer.UI.Controls.JobQueueListControl();
            this.navBarControl = new DevExpress.XtraNavBar.NavBarControl();
            this.navBarGroup4 = new DevExpress.XtraNavBar.NavBarGroup();
            this.configServerNavBarItem = new DevExpress.XtraNavBar.NavBarItem();
            this.navBarGroupControlContainer1 = new DevExpress.XtraNavBar.NavBarGroupControlContainer();
            this.serverTreeList = new ReplayManagerExplorer.UI.Controls.ServerListControl();
            this.navBarGroup1 = new DevExpress.XtraNavBar.NavBarGroup();
            this.navBarGroup3 = new DevExpress.XtraNavBar.NavBarGroup();
            this.jobsNavBarItem = new DevExpress.XtraNavBar.NavBarItem();
            this.reportsNavBarItem = new DevExpress.XtraNavBar.NavBarItem();
            this.jobQueueNavBarItem = new DevExpress.XtraNavBar.NavBarItem();
            this.navBarGroup2 = new DevExpress.XtraNavBar.NavBarGroup();
            this.defaultLookAndFeel = new DevExpress.LookAndFeel.DefaultLookAndFeel(this.components);
            this.toolTipController = new DevExpress.Utils.ToolTipController(this.components);
            this.defaultBarAndDockingController = new DevExpress.XtraBars.DefaultBarAndDockingController(this.components);
            this.serverPopupMenu = new DevExpress.XtraBars.PopupMenu(this.components);
            this.splitterControl1 = new DevExpress.XtraEditors.SplitterControl();
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.applicationMenu)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemMarqueeProgressBar1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).BeginInit();
            this.clientPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.explorerTabControl)).BeginInit();
            this.explorerTabControl.SuspendLayout();
            this.jobsTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.schedGroupControl)).BeginInit();
            this.schedGroupControl.SuspendLayout();
            this.reportsTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.repGroupControl)).BeginInit();
            this.repGroupControl.SuspendLayout();
            this.configTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.configGroupControl)).BeginInit();
            this.configGroupControl.SuspendLayout();
            this.processTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.processGroupControl)).BeginInit();
            this.processGroupControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.navBarControl)).BeginInit();
            this.navBarControl.SuspendLayout();
            this.navBarGroupControlContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.defaultBarAndDockingController.Controller)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.serverPopupMenu)).BeginInit();
            this.SuspendLayout();
            // 
            // ribbon
            // 
            this.ribbon.ApplicationButtonDropDownControl = this.applicationMenu;
            this.ribbon.ApplicationButtonKeyTip = " ";
            this.ribbon.ApplicationIcon = global::ReplayManagerExplorer.Properties.Resources.comp_logo;
            this.ribbon.ExpandCollapseItem.Id = 0;
            this.ribbon.Images = this.imageListSmall;
            this.ribbon.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.ribbon.ExpandCollapseItem,
            this.configSubItem,
            this.exitButtonItem,
            this.prefButtonItem,
            this.configQuickButtonItem,
            this.sysQuickButtonItem,
            this.prefQuickButtonItem,
            this.versionQuickButtonItem,
            this.refreshButtonItem,
            this.refreshQuickButtonItem,
            this.loadProgressItem,
            this.helpButtonItem,
            this.helpQuickButtonItem,
            this.connectBarStatus,
            this.currentTaskBarItem,
            this.barJobQueue,
            this.barTaskQueue});
            this.ribbon.LargeImages = this.imageListLarge;
            this.ribbon.Location = new System.Drawing.Point(0, 0);
            this.ribbon.MaxItemId = 23;
            this.ribbon.Name = "ribbon";
            this.ribbon.PageHeaderItemLinks.Add(this.helpQuickButtonItem);
            this.ribbon.SetPopupContextMenu(this.ribbon, this.applicationMenu);
            this.ribbon.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemMarqueeProgressBar1});
            this.ribbon.Size = new System.Drawing.Size(804, 48);
            this.ribbon.StatusBar = this.ribbonStatusBar;
            this.ribbon.Toolbar.ItemLinks.Add(this.refreshQuickButtonItem);
            this.ribbon.Toolbar.ItemLinks.Add(this.versionQuickButtonItem);
            // 
            // applicationMenu
            // 
            this.applicationMenu.ItemLinks.Add(this.refreshQuickButtonItem);
            this.applicationMenu.ItemLinks.Add(this.helpButtonItem);
            this.applicationMenu.ItemLinks.Add(this.exitButtonItem, true);
            this.applicationMenu.Name = "applicationMenu";
            this.applicationMenu.Ribbon = this.ribbon;
            // 
            // refreshQuickButtonItem
            // 
            this.refreshQuickButtonItem.Caption = "Refresh";
            this.refreshQuickButtonItem.Description = "Refresh current content.";
            this.refreshQuickButtonItem.Hint = "Refresh current content.";
            this.refreshQuickButtonItem.Id = 12;
            this.refreshQuickButtonItem.ImageIndex = 6;
            this.refreshQuickButtonItem.ItemShortcut = new DevExpress.XtraBars.BarShortcut(System.Windows.Forms.Keys.F5);
            this.refreshQuickButtonItem.LargeImageIndex = 5;
            this.refreshQuickButtonItem.Name = "refreshQuickButtonItem";
            this.refreshQuickButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.refreshQuickButtonItem_ItemClick);
            // 
            // helpButtonItem
            // 
            this.helpButtonItem.Caption = "Help";
            this.helpButtonItem.Description = "Replay Manager Help system";
            this.helpButtonItem.Hint = "Replay Manager Help system";
            this.helpButtonItem.Id = 15;
            this.helpButtonItem.LargeImageIndex = 6;
            this.helpButtonItem.Name = "helpButtonItem";
            this.helpButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.helpButtonItem_ItemClick);
            // 
            // exitButtonItem
            // 
            this.exitButtonItem.Caption = "Exit";
            this.exitButtonItem.Description = "Exit Replay Manager";
            this.exitButtonItem.Hint = "Exit Replay Manager";
            this.exitButtonItem.Id = 2;
            this.exitButtonItem.LargeImageIndex = 3;
            this.exitButtonItem.Name = "exitButtonItem";
            this.exitButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.exitButtonItem_ItemClick);
            // 
            // imageListSmall
            // 
            ReplayManagerExplorer.Properties.Resources.SetPlaceholderImages(this.imageListSmall, 11);
            this.imageListSmall.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListSmall.Images.SetKeyName(0, "preferences16.png");
            this.imageListSmall.Images.SetKeyName(1, "clients16.png");
            this.imageListSmall.Images.SetKeyName(2, "edit16.png");
            this.imageListSmall.Images.SetKeyName(3, "exit16.png");
            this.imageListSmall.Images.SetKeyName(4, "mail_write16.png");
            this.imageListSmall.Images.SetKeyName(5, "pens.png");
            this.imageListSmall.Images.SetKeyName(6, "refresh.png");
            this.imageListSmall.Images.SetKeyName(7, "help2.png");
            this.imageListSmall.Images.SetKeyName(8, "magic-wand2.png");
            this.imageListSmall.Images.SetKeyName(9, "eventlogInfo.ico");
            this.imageListSmall.Images.SetKeyName(10, "information2.png");
            // 
            // configSubItem
            // 
            this.configSubItem.Caption = "Configure";
            this.configSubItem.Description = "Replay Manager Configuration Tools.";
            this.configSubItem.Hint = "Replay Manager Configuration Tools.";
            this.configSubItem.Id = 1;
            this.configSubItem.LargeImageIndex = 2;
            this.configSubItem.Name = "configSubItem";
            // 
            // prefButtonItem
            // 
            this.prefButtonItem.Caption = "Options";
            this.prefButtonItem.Description = "Replay Manager Options";
            this.prefButtonItem.Hint = "Replay Manager Options";
            this.prefButtonItem.Id = 5;
            this.prefButtonItem.LargeImageIndex = 0;
            this.prefButtonItem.Name = "prefButtonItem";
            // 
            // configQuickButtonItem
            // 
            this.configQuickButtonItem.Caption = "Configuration";
            this.configQuickButtonItem.Description = "Replay Manager Configuration wizard.";
            this.configQuickButtonItem.Hint = "Replay Manager Configuration wizard.";
            this.configQuickButtonItem.Id = 6;
            this.configQuickButtonItem.ImageIndex = 8;
            this.configQuickButtonItem.ItemShortcut = new DevExpress.XtraBars.BarShortcut(System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.C);
            this.configQuickButtonItem.LargeImageIndex = 7;
            this.configQuickButtonItem.Name = "configQuickButtonItem";
            // 
            // sysQuickButtonItem
            // 
            this.sysQuickButtonItem.Caption = "Storage Systems Access";
            this.sysQuickButtonItem.Description = "Configure Galnoren Storage Systems access.";
            this.sysQuickButtonItem.Hint = "Configure Galnoren Storage Systems access.";
            this.sysQuickButtonItem.Id = 7;
            this.sysQuickButtonItem.ImageIndex = 1;
            this.sysQuickButtonItem.Name = "sysQuickButtonItem";
            // 
            // prefQuickButtonItem
            // 
            this.prefQuickButtonItem.Caption = "Options";
            this.prefQuickButtonItem.Description = "Replay Manager Options";
            this.prefQuickButtonItem.Hint = "Replay Manager Options";
            this.prefQuickButtonItem.Id = 8;
            this.prefQuickButtonItem.ImageIndex = 0;
            this.prefQuickButtonItem.Name = "prefQuickButtonItem";
            // 
            // versionQuickButtonItem
            // 
            this.versionQuickButtonItem.Caption = "Version";
            this.versionQuickButtonItem.Description = "Application Version";
            this.versionQuickButtonItem.Hint = "Application Version";
            this.versionQuickButtonItem.Id = 10;
            this.versionQuickButtonItem.ImageIndex = 10;
            this.versionQuickButtonItem.ItemShortcut = new DevExpress.XtraBars.BarShortcut(System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.V);
            this.versionQuickButtonItem.Name = "versionQuickButtonItem";
            toolTipTitleItem1.Text = "Version";
            superToolTip1.Items.Add(toolTipTitleItem1);
            this.versionQuickButtonItem.SuperTip = superToolTip1;
            this.versionQuickButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.versionButtonItem_ItemClick);
            // 
            // refreshButtonItem
            // 
            this.refreshButtonItem.Caption = "Refresh";
            this.refreshButtonItem.Description = "Refresh current content.";
            this.refreshButtonItem.Hint = "Refresh current content.";
            this.refreshButtonItem.Id = 11;
            this.refreshButtonItem.LargeImageIndex = 5;
            this.refreshButtonItem.Name = "refreshButtonItem";
            this.refreshButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.refreshButtonItem_ItemClick);
            // 
            // loadProgressItem
            // 
            this.loadProgressItem.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.loadProgressItem.Caption = "Loading";
            this.loadProgressItem.Edit = this.repositoryItemMarqueeProgressBar1;
            this.loadProgressItem.Id = 14;
            this.loadProgressItem.Name = "loadProgressItem";
            this.loadProgressItem.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.loadProgressItem.Width = 200;
            // 
            // repositoryItemMarqueeProgressBar1
            // 
            this.repositoryItemMarqueeProgressBar1.Name = "repositoryItemMarqueeProgressBar1";
            // 
            // helpQuickButtonItem
            // 
            this.helpQuickButtonItem.Caption = "Help";
            this.helpQuickButtonItem.Description = "Replay Manager Help system";
            this.helpQuickButtonItem.Hint = "Replay Manager Help system";
            this.helpQuickButtonItem.Id = 16;
            this.helpQuickButtonItem.ImageIndex = 7;
            this.helpQuickButtonItem.ItemShortcut = new DevExpress.XtraBars.BarShortcut(System.Windows.Forms.Keys.F1);
            this.helpQuickButtonItem.Name = "helpQuickButtonItem";
            this.helpQuickButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.helpQuickButtonItem_ItemClick);
            // 
            // connectBarStatus
            // 
            this.connectBarStatus.Caption = "Not Connected";
            this.connectBarStatus.Id = 17;
            this.connectBarStatus.Name = "connectBarStatus";
            this.connectBarStatus.TextAlignment = System.Drawing.StringAlignment.Near;
            // 
            // currentTaskBarItem
            // 
            this.currentTaskBarItem.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.currentTaskBarItem.Caption = "Current Task:";
            this.currentTaskBarItem.Id = 20;
            this.currentTaskBarItem.Name = "currentTaskBarItem";
            this.currentTaskBarItem.RightIndent = 16;
            this.currentTaskBarItem.TextAlignment = System.Drawing.StringAlignment.Near;
            // 
            // barJobQueue
            // 
            this.barJobQueue.Caption = "Queued Jobs: 0";
            this.barJobQueue.Id = 21;
            this.barJobQueue.LeftIndent = 10;
            this.barJobQueue.Name = "barJobQueue";
            this.barJobQueue.TextAlignment = System.Drawing.StringAlignment.Near;
            // 
            // barTaskQueue
            // 
            this.barTaskQueue.Caption = "Queued Tasks: 0";
            this.barTaskQueue.Id = 22;
            this.barTaskQueue.LeftIndent = 10;
            this.barTaskQueue.Name = "barTaskQueue";
            this.barTaskQueue.TextAlignment = System.Drawing.StringAlignment.Near;
            // 
            // imageListLarge
            // 
            ReplayManagerExplorer.Properties.Resources.SetPlaceholderImages(this.imageListLarge, 8);
            this.imageListLarge.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListLarge.Images.SetKeyName(0, "preferences32.png");
            this.imageListLarge.Images.SetKeyName(1, "clients32.png");
            this.imageListLarge.Images.SetKeyName(2, "edit32.png");
            this.imageListLarge.Images.SetKeyName(3, "exit32.png");
            this.imageListLarge.Images.SetKeyName(4, "mail_write32.png");
            this.imageListLarge.Images.SetKeyName(5, "refresh.png");
            this.imageListLarge.Images.SetKeyName(6, "help2.png");
            this.imageListLarge.Images.SetKeyName(7, "magic-wand2.png");
            // 
            // ribbonStatusBar
            // 
            this.ribbonStatusBar.ItemLinks.Add(this.connectBarStatus);
            this.ribbonStatusBar.ItemLinks.Add(this.barJobQueue);
            this.ribbonStatusBar.ItemLinks.Add(this.currentTaskBarItem);
            this.ribbonStatusBar.ItemLinks.Add(this.loadProgressItem);
            this.ribbonStatusBar.ItemLinks.Add(this.barTaskQueue);
            this.ribbonStatusBar.Location = new System.Drawing.Point(0, 588);
            this.ribbonStatusBar.Name = "ribbonStatusBar";
            this.ribbonStatusBar.Ribbon = this.ribbon;
            this.ribbonStatusBar.Size = new System.Drawing.Size(804, 23);
            // 
            // clientPanel
            // 
            this.clientPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.clientPanel.Controls.Add(this.explorerTabControl);
            this.clientPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.clientPanel.Location = new System.Drawing.Point(188, 48);
            this.clientPanel.LookAndFeel.SkinName = "ObriNor";
            this.clientPanel.LookAndFeel.UseDefaultLookAndFeel = false;
            this.clientPanel.Name = "clientPanel";
            this.clientPanel.Padding = new System.Windows.Forms.Padding(3);
            this.clientPanel.Size = new System.Drawing.Size(616, 540);
            this.clientPanel.TabIndex = 2;
            // 
            // explorerTabControl
            // 
            this.explorerTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.explorerTabControl.HeaderButtons = DevExpress.XtraTab.TabButtons.None;
            this.explorerTabControl.HeaderButtonsShowMode = DevExpress.XtraTab.TabButtonShowMode.WhenNeeded;
            this.explorerTabControl.Location = new System.Drawing.Point(3, 3);
            this.explorerTabControl.LookAndFeel.SkinName = "ObriNor";
            this.explorerTabControl.LookAndFeel.UseDefaultLookAndFeel = false;
            this.explorerTabControl.Name = "explorerTabControl";
            this.explorerTabControl.SelectedTabPage = this.pluginTabPage;
            this.explorerTabControl.Size = new System.Drawing.Size(610, 534);
            this.explorerTabControl.TabIndex = 0;
            this.explorerTabControl.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.pluginTabPage,
            this.jobsTabPage,
            this.reportsTabPage,
            this.configTabPage,
            this.processTabPage});
            this.explorerTabControl.TabStop = false;
            // 
            // pluginTabPage
            // 
            this.pluginTabPage.Name = "pluginTabPage";
            this.pluginTabPage.Size = new System.Drawing.Size(601, 505);
            this.pluginTabPage.Text = "pluginTabPage";
            // 
            // jobsTabPage
            // 
            this.jobsTabPage.Controls.Add(this.schedGroupControl);
            this.jobsTabPage.Name = "jobsTabPage";
            this.jobsTabPage.Size = new System.Drawing.Size(601, 505);
            this.jobsTabPage.Text = "jobsTabPage";
            // 
            // schedGroupControl
            // 
            this.schedGroupControl.AppearanceCaption.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.schedGroupControl.AppearanceCaption.ForeColor = System.Drawing.Color.FromArgb(13, 130, 192);
            this.schedGroupControl.AppearanceCaption.Options.UseFont = true;
            this.schedGroupControl.AppearanceCaption.Options.UseForeColor = true;
            this.schedGroupControl.AppearanceCaption.Options.UseTextOptions = true;
            this.schedGroupControl.AppearanceCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.schedGroupControl.Controls.Add(this.scheduleManagerControl);
            this.schedGroupControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.schedGroupControl.Location = new System.Drawing.Point(0, 0);
            this.schedGroupControl.LookAndFeel.SkinName = "ObriNor";
            this.schedGroupControl.LookAndFeel.UseDefaultLookAndFeel = false;
            this.schedGroupControl.Name = "schedGroupControl";
            this.schedGroupControl.Size = new System.Drawing.Size(601, 505);
            this.schedGroupControl.TabIndex = 4;
            this.schedGroupControl.Text = "Backup Jobs";
            // 
            // scheduleManagerControl
            // 
            this.scheduleManagerControl.Active = false;
            this.scheduleManagerControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scheduleManagerControl.Location = new System.Drawing.Point(2, 22);
            this.scheduleManagerControl.Name = "scheduleManagerControl";
            this.scheduleManagerControl.Size = new System.Drawing.Size(597, 481);
            this.scheduleManagerControl.TabIndex = 0;
            // 
            // reportsTabPage
            // 
            this.reportsTabPage.Controls.Add(this.repGroupControl);
            this.reportsTabPage.Name = "reportsTabPage";
            this.reportsTabPage.Size = new System.Drawing.Size(601, 505);
            this.reportsTabPage.Text = "reportsTabPage";
            // 
            // repGroupControl
            // 
            this.repGroupControl.AppearanceCaption.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.repGroupControl.AppearanceCaption.ForeColor = System.Drawing.Color.FromArgb(13, 130, 192);
            this.repGroupControl.AppearanceCaption.Options.UseFont = true;
            this.repGroupControl.AppearanceCaption.Options.UseForeColor = true;
            this.repGroupControl.AppearanceCaption.Options.UseTextOptions = true;
            this.repGroupControl.AppearanceCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.repGroupControl.Controls.Add(this.reportsManagerControl);
            this.repGroupControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.repGroupControl.Location = new System.Drawing.Point(0, 0);
            this.repGroupControl.Name = "repGroupControl";
            this.repGroupControl.Size = new System.Drawing.Size(601, 505);
            this.repGroupControl.TabIndex = 4;
            this.repGroupControl.Text = "Reports";
            // 
            // reportsManagerControl
            // 
            this.reportsManagerControl.Active = false;
            this.reportsManagerControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.reportsManagerControl.Location = new System.Drawing.Point(2, 22);
            this.reportsManagerControl.Name = "reportsManagerControl";
            this.reportsManagerControl.Size = new System.Drawing.Size(597, 481);
            this.reportsManagerControl.TabIndex = 0;
            // 
            // configTabPage
            // 
            this.configTabPage.Controls.Add(this.configGroupControl);
            this.configTabPage.Name = "configTabPage";
            this.configTabPage.Size = new System.Drawing.Size(601, 505);
            this.configTabPage.Text = "configTabPage";
            // 
            // configGroupControl
            // 
            this.configGroupControl.AppearanceCaption.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.configGroupControl.AppearanceCaption.ForeColor = System.Drawing.Color.FromArgb(13, 130, 192);
            this.configGroupControl.AppearanceCaption.Options.UseFont = true;
            this.configGroupControl.AppearanceCaption.Options.UseForeColor = true;
            this.configGroupControl.AppearanceCaption.Options.UseTextOptions = true;
            this.configGroupControl.AppearanceCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.configGroupControl.Controls.Add(this.serverConfigManagerControl);
            this.configGroupControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.configGroupControl.Location = new System.Drawing.Point(0, 0);
            this.configGroupControl.Name = "configGroupControl";
            this.configGroupControl.Size = new System.Drawing.Size(601, 505);
            this.configGroupControl.TabIndex = 5;
            this.configGroupControl.Text = "Configure";
            // 
            // serverConfigManagerControl
            // 
            this.serverConfigManagerControl.Active = false;
            this.serverConfigManagerControl.AutoSize = true;
            this.serverConfigManagerControl.BackColor = System.Drawing.Color.Transparent;
            this.serverConfigManagerControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.serverConfigManagerControl.Location = new System.Drawing.Point(2, 22);
            this.serverConfigManagerControl.Name = "serverConfigManagerControl";
            this.serverConfigManagerControl.Size = new System.Drawing.Size(597, 481);
            this.serverConfigManagerControl.TabIndex = 0;
            // 
            // processTabPage
            // 
            this.processTabPage.Controls.Add(this.processGroupControl);
            this.processTabPage.Name = "processTabPage";
            this.processTabPage.Size = new System.Drawing.Size(601, 505);
            this.processTabPage.Text = "processTabPage";
            // 
            // processGroupControl
            // 
            this.processGroupControl.AppearanceCaption.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.processGroupControl.AppearanceCaption.ForeColor = System.Drawing.Color.FromArgb(13, 130, 192);
            this.processGroupControl.AppearanceCaption.Options.UseFont = true;
            this.processGroupControl.AppearanceCaption.Options.UseForeColor = true;
            this.processGroupControl.AppearanceCaption.Options.UseTextOptions = true;
            this.processGroupControl.AppearanceCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.processGroupControl.Controls.Add(this.jobQueueListControl1);
            this.processGroupControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.processGroupControl.Location = new System.Drawing.Point(0, 0);
            this.processGroupControl.Name = "processGroupControl";
            this.processGroupControl.Size = new System.Drawing.Size(601, 505);
            this.processGroupControl.TabIndex = 1;
            this.processGroupControl.Text = "Queued Items";
            // 
            // jobQueueListControl1
            // 
            this.jobQueueListControl1.Active = false;
            this.jobQueueListControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.jobQueueListControl1.Location = new System.Drawing.Point(2, 22);
            this.jobQueueListControl1.Name = "jobQueueListControl1";
            this.jobQueueListControl1.Size = new System.Drawing.Size(597, 481);
            this.jobQueueListControl1.TabIndex = 0;
            // 
            // navBarControl
            // 
            this.navBarControl.ActiveGroup = this.navBarGroup4;
            this.navBarControl.AllowDrop = false;
            this.navBarControl.AllowSelectedLink = true;
            this.navBarControl.ContentButtonHint = null;
            this.navBarControl.Controls.Add(this.navBarGroupControlContainer1);
            this.navBarControl.Dock = System.Windows.Forms.DockStyle.Left;
            this.navBarControl.DragDropFlags = DevExpress.XtraNavBar.NavBarDragDrop.None;
            this.navBarControl.Groups.AddRange(new DevExpress.XtraNavBar.NavBarGroup[] {
            this.navBarGroup1,
            this.navBarGroup4,
            this.navBarGroup3,
            this.navBarGroup2});
            this.navBarControl.Items.AddRange(new DevExpress.XtraNavBar.NavBarItem[] {
            this.jobsNavBarItem,
            this.reportsNavBarItem,
            this.configServerNavBarItem,
            this.jobQueueNavBarItem});
            this.navBarControl.LinkInterval = 10;
            this.navBarControl.Location = new System.Drawing.Point(0, 48);
            this.navBarControl.LookAndFeel.SkinName = "ObriNor";
            this.navBarControl.LookAndFeel.UseDefaultLookAndFeel = false;
            this.navBarControl.MinimumSize = new System.Drawing.Size(64, 0);
            this.navBarControl.Name = "navBarControl";
            this.navBarControl.OptionsNavPane.ExpandedWidth = 188;
            this.navBarControl.OptionsNavPane.ShowSplitter = false;
            this.navBarControl.PaintStyleKind = DevExpress.XtraNavBar.NavBarViewKind.ExplorerBar;
            this.navBarControl.Size = new System.Drawing.Size(188, 540);
            this.navBarControl.SkinExplorerBarViewScrollStyle = DevExpress.XtraNavBar.SkinExplorerBarViewScrollStyle.ScrollBar;
            this.navBarControl.StoreDefaultPaintStyleName = true;
            this.navBarControl.TabIndex = 0;
            this.navBarControl.Text = "Connect to Server";
            this.navBarControl.CustomDrawLink += new DevExpress.XtraNavBar.ViewInfo.CustomDrawNavBarElementEventHandler(this.navBarControl_CustomDrawLink);
            this.navBarControl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.navBarControl_MouseDown);
            this.navBarControl.MouseLeave += new System.EventHandler(this.navBarControl1_MouseLeave);
            this.navBarControl.MouseMove += new System.Windows.Forms.MouseEventHandler(this.navBarControl1_MouseMove);
            this.navBarControl.MouseUp += new System.Windows.Forms.MouseEventHandler(this.navBarControl_MouseUp);
            // 
            // navBarGroup4
            // 
            this.navBarGroup4.Caption = "Configuration";
            this.navBarGroup4.Expanded = true;
            this.navBarGroup4.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.LargeIconsText;
            this.navBarGroup4.ItemLinks.AddRange(new DevExpress.XtraNavBar.NavBarItemLink[] {
            new DevExpress.XtraNavBar.NavBarItemLink(this.configServerNavBarItem)});
            this.navBarGroup4.LargeImage = global::ReplayManagerExplorer.Properties.Resources.server_preferences;
            this.navBarGroup4.Name = "navBarGroup4";
            this.navBarGroup4.SmallImage = global::ReplayManagerExplorer.Properties.Resources.server_preferences;
            // 
            // configServerNavBarItem
            // 
            this.configServerNavBarItem.Caption = "Configure Server";
            this.configServerNavBarItem.LargeImage = global::ReplayManagerExplorer.Properties.Resources.preferences;
            this.configServerNavBarItem.Name = "configServerNavBarItem";
            this.configServerNavBarItem.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.StandardNavBarItemClicked);
            // 
            // navBarGroupControlContainer1
            // 
            this.navBarGroupControlContainer1.Controls.Add(this.serverTreeList);
            this.navBarGroupControlContainer1.Name = "navBarGroupControlContainer1";
            this.navBarGroupControlContainer1.Size = new System.Drawing.Size(184, 110);
            this.navBarGroupControlContainer1.TabIndex = 0;
            // 
            // serverTreeList
            // 
            this.serverTreeList.AutoSize = true;
            this.serverTreeList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.serverTreeList.Location = new System.Drawing.Point(0, 0);
            this.serverTreeList.Name = "serverTreeList";
            this.serverTreeList.Ribbon = this.ribbon;
            this.serverTreeList.RMEMainRibbon = null;
            this.serverTreeList.Size = new System.Drawing.Size(184, 110);
            this.serverTreeList.TabIndex = 1;
            this.serverTreeList.ItemClick += new DevExpress.XtraTreeList.NodeClickEventHandler(this.serverTreeList_ItemClick);
            this.serverTreeList.ItemRename += new DevExpress.XtraTreeList.NodeClickEventHandler(this.serverTreeList_ItemRename);
            this.serverTreeList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.serverTreeList_KeyDown);
            // 
            // navBarGroup1
            // 
            this.navBarGroup1.Caption = "Server Connections";
            this.navBarGroup1.ControlContainer = this.navBarGroupControlContainer1;
            this.navBarGroup1.Expanded = true;
            this.navBarGroup1.GroupClientHeight = 112;
            this.navBarGroup1.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.ControlContainer;
            this.navBarGroup1.LargeImage = global::ReplayManagerExplorer.Properties.Resources.workstation_network;
            this.navBarGroup1.Name = "navBarGroup1";
            this.navBarGroup1.SmallImage = global::ReplayManagerExplorer.Properties.Resources.workstation_network;
            // 
            // navBarGroup3
            // 
            this.navBarGroup3.Caption = "Backup Sets";
            this.navBarGroup3.Expanded = true;
            this.navBarGroup3.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.LargeIconsText;
            this.navBarGroup3.ItemLinks.AddRange(new DevExpress.XtraNavBar.NavBarItemLink[] {
            new DevExpress.XtraNavBar.NavBarItemLink(this.jobsNavBarItem),
            new DevExpress.XtraNavBar.NavBarItemLink(this.reportsNavBarItem),
            new DevExpress.XtraNavBar.NavBarItemLink(this.jobQueueNavBarItem)});
            this.navBarGroup3.LargeImage = global::ReplayManagerExplorer.Properties.Resources.environment_preferences;
            this.navBarGroup3.Name = "navBarGroup3";
            this.navBarGroup3.SelectedLinkIndex = 2;
            this.navBarGroup3.SmallImage = global::ReplayManagerExplorer.Properties.Resources.environment_preferences;
            // 
            // jobsNavBarItem
            // 
            this.jobsNavBarItem.Caption = "Jobs";
            this.jobsNavBarItem.LargeImage = global::ReplayManagerExplorer.Properties.Resources.date_time;
            this.jobsNavBarItem.Name = "jobsNavBarItem";
            this.jobsNavBarItem.SmallImage = global::ReplayManagerExplorer.Properties.Resources.date_time;
            this.jobsNavBarItem.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.StandardNavBarItemClicked);
            // 
            // reportsNavBarItem
            // 
            this.reportsNavBarItem.Caption = "Reports";
            this.reportsNavBarItem.LargeImage = global::ReplayManagerExplorer.Properties.Resources.folder_document;
            this.reportsNavBarItem.Name = "reportsNavBarItem";
            this.reportsNavBarItem.SmallImage = global::ReplayManagerExplorer.Properties.Resources.folder_document;
            this.reportsNavBarItem.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.StandardNavBarItemClicked);
            // 
            // jobQueueNavBarItem
            // 
            this.jobQueueNavBarItem.Caption = "Queued Items";
            this.jobQueueNavBarItem.LargeImage = global::ReplayManagerExplorer.Properties.Resources.note_pinned;
            this.jobQueueNavBarItem.Name = "jobQueueNavBarItem";
            this.jobQueueNavBarItem.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.StandardNavBarItemClicked);
            // 
            // navBarGroup2
            // 
            this.navBarGroup2.Caption = "Backup Extensions";
            this.navBarGroup2.Expanded = true;
            this.navBarGroup2.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.LargeIconsText;
            this.navBarGroup2.LargeImage = global::ReplayManagerExplorer.Properties.Resources.data_gear;
            this.navBarGroup2.Name = "navBarGroup2";
            this.navBarGroup2.SmallImage = global::ReplayManagerExplorer.Properties.Resources.data_gear;
            // 
            // defaultLookAndFeel
            // 
            this.defaultLookAndFeel.LookAndFeel.SkinName = "ObriNor";
            // 
            // defaultBarAndDockingController
            // 
            this.defaultBarAndDockingController.Controller.LookAndFeel.SkinName = "ObriNor";
            this.defaultBarAndDockingController.Controller.LookAndFeel.UseDefaultLookAndFeel = false;
            // 
            // serverPopupMenu
            // 
            this.serverPopupMenu.Name = "serverPopupMenu";
            this.serverPopupMenu.Ribbon = this.ribbon;
            // 
            // splitterControl1
            // 
            this.splitterControl1.Location = new System.Drawing.Point(188, 48);
            this.splitterControl1.Name = "splitterControl1";
            this.splitterControl1.Size = new System.Drawing.Size(6, 540);
            this.splitterControl1.TabIndex = 1;
            this.splitterControl1.TabStop = false;
            // 
            // ExplorerMainRibbon
            // 
            this.ClientSize = new System.Drawing.Size(804, 611);
            this.Controls.Add(this.splitterControl1);
            this.Controls.Add(this.clientPanel);
            this.Controls.Add(this.navBarControl);
            this.Controls.Add(this.ribbonStatusBar);
            this.Controls.Add(this.ribbon);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(798, 516);
            this.Name = "ExplorerMainRibbon";
            this.Ribbon = this.ribbon;
            this.StatusBar = this.ribbonStatusBar;
            this.Text = "Replay Manager Explorer";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ExplorerMainRibbon_FormClosing);
            this.Load += new System.EventHandler(this.ExplorerMainRibbon_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.applicationMenu)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemMarqueeProgressBar1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).EndInit();
            this.clientPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.explorerTabControl)).EndInit();
            this.explorerTabControl.ResumeLayout(false);
            this.jobsTabPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.schedGroupControl)).EndInit();
            this.schedGroupControl.ResumeLayout(false);
            this.reportsTabPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.repGroupControl)).EndInit();
            this.repGroupControl.ResumeLayout(false);
            this.configTabPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.configGroupControl)).EndInit();
            this.configGroupControl.ResumeLayout(false);
            this.configGroupControl.PerformLayout();
            this.processTabPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.processGroupControl)).EndInit();
            this.processGroupControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.navBarControl)).EndInit();
            this.navBarControl.ResumeLayout(false);
            this.navBarGroupControlContainer1.ResumeLayout(false);
            this.navBarGroupControlContainer1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.defaultBarAndDockingController.Controller)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.serverPopupMenu)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraBars.Ribbon.RibbonControl ribbon;
        private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar;
        private DevExpress.XtraEditors.PanelControl clientPanel;
        private DevExpress.XtraBars.Ribbon.ApplicationMenu applicationMenu;
        private DevExpress.LookAndFeel.DefaultLookAndFeel defaultLookAndFeel;
        private DevExpress.XtraBars.BarSubItem configSubItem;
        private DevExpress.XtraBars.BarButtonItem exitButtonItem;
        private System.Windows.Forms.ImageList imageListLarge;
        private System.Windows.Forms.ImageList imageListSmall;
        private DevExpress.XtraBars.BarButtonItem prefButtonItem;
        private DevExpress.XtraBars.BarButtonItem configQuickButtonItem;
        private DevExpress.XtraBars.BarButtonItem sysQuickButtonItem;
        private DevExpress.XtraBars.BarButtonItem prefQuickButtonItem;
        private DevExpress.XtraBars.BarButtonItem versionQuickButtonItem;
        private DevExpress.Utils.ToolTipController toolTipController;
        private DevExpress.XtraBars.BarButtonItem refreshButtonItem;
        private DevExpress.XtraBars.BarButtonItem refreshQuickButtonItem;
        private DevExpress.XtraBars.BarEditItem loadProgressItem;
        private DevExpress.XtraEditors.Repository.RepositoryItemMarqueeProgressBar repositoryItemMarqueeProgressBar1;
        private DevExpress.XtraBars.BarButtonItem helpButtonItem;
        private DevExpress.XtraBars.BarButtonItem helpQuickButtonItem;
        private DevExpress.XtraNavBar.NavBarControl navBarControl;
        private DevExpress.XtraNavBar.NavBarGroup navBarGroup1;
        private DevExpress.XtraNavBar.NavBarGroupControlContainer navBarGroupControlContainer1;
        private DevExpress.XtraNavBar.NavBarGroup navBarGroup2;
        private DevExpress.XtraNavBar.NavBarGroup navBarGroup3;
        private DevExpress.XtraNavBar.NavBarItem jobsNavBarItem;
        private DevExpress.XtraNavBar.NavBarItem reportsNavBarItem;
        private DevExpress.XtraBars.DefaultBarAndDockingController defaultBarAndDockingController;
        private DevExpress.XtraBars.BarStaticItem connectBarStatus;
        private DevExpress.XtraTab.XtraTabControl explorerTabControl;
        private DevExpress.XtraTab.XtraTabPage pluginTabPage;
        private DevExpress.XtraTab.XtraTabPage jobsTabPage;
        private DevExpress.XtraTab.XtraTabPage reportsTabPage;
        private DevExpress.XtraEditors.GroupControl repGroupControl;
        private DevExpress.XtraEditors.GroupControl schedGroupControl;
        private ReplayManagerExplorer.UI.ScheduleManagerControl scheduleManagerControl;
        private ReplayManagerExplorer.UI.ReportsManagerControl reportsManagerControl;
        private DevExpress.XtraBars.PopupMenu serverPopupMenu;
        private DevExpress.XtraTab.XtraTabPage configTabPage;
        private DevExpress.XtraEditors.GroupControl configGroupControl;
        private DevExpress.XtraNavBar.NavBarGroup navBarGroup4;
        private DevExpress.XtraNavBar.NavBarItem configServerNavBarItem;
        private DevExpress.XtraEditors.SplitterControl splitterControl1;
        private ReplayManagerExplorer.UI.ServerConfigurationControl serverConfigManagerControl;
        private DevExpress.XtraBars.BarStaticItem currentTaskBarItem;
        private ReplayManagerExplorer.UI.Controls.ServerListControl serverTreeList;
        private DevExpress.XtraTab.XtraTabPage processTabPage;
        private DevExpress.XtraEditors.GroupControl processGroupControl;
        private ReplayManagerExplorer.UI.Controls.JobQueueListControl jobQueueListControl1;
        private DevExpress.XtraNavBar.NavBarItem jobQueueNavBarItem;
        private DevExpress.XtraBars.BarStaticItem barJobQueue;
        private DevExpress.XtraBars.BarStaticItem barTaskQueue;
    }
}
