namespace ReplayManagerExplorer.UI
{
    partial class BackupButtonsNavControl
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

        private void InitializeComponent()
        {
            this.backupBarControl = new DevExpress.XtraNavBar.NavBarControl();
            this.backupNavBarGroup = new DevExpress.XtraNavBar.NavBarGroup();
            this.backNowNavBarItem = new DevExpress.XtraNavBar.NavBarItem();
            this.schedNavBarItem = new DevExpress.XtraNavBar.NavBarItem();
            this.scriptNavBarItem = new DevExpress.XtraNavBar.NavBarItem();
            ((System.ComponentModel.ISupportInitialize)(this.backupBarControl)).BeginInit();
            this.SuspendLayout();
            // 
            // backupBarControl
            // 
            this.backupBarControl.ActiveGroup = this.backupNavBarGroup;
            this.backupBarControl.ContentButtonHint = null;
            this.backupBarControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.backupBarControl.DragDropFlags = DevExpress.XtraNavBar.NavBarDragDrop.None;
            this.backupBarControl.Groups.AddRange(new DevExpress.XtraNavBar.NavBarGroup[] {
            this.backupNavBarGroup});
            this.backupBarControl.Items.AddRange(new DevExpress.XtraNavBar.NavBarItem[] {
            this.backNowNavBarItem,
            this.schedNavBarItem,
            this.scriptNavBarItem});
            this.backupBarControl.Location = new System.Drawing.Point(0, 0);
            this.backupBarControl.LookAndFeel.SkinName = "ObriNor";
            this.backupBarControl.LookAndFeel.UseDefaultLookAndFeel = false;
            this.backupBarControl.Name = "backupBarControl";
            this.backupBarControl.OptionsNavPane.ExpandedWidth = 143;
            this.backupBarControl.OptionsNavPane.ShowOverflowPanel = false;
            this.backupBarControl.OptionsNavPane.ShowSplitter = false;
            this.backupBarControl.Size = new System.Drawing.Size(135, 554);
            this.backupBarControl.TabIndex = 18;
            this.backupBarControl.Text = "navBarControl1";
            this.backupBarControl.View = new DevExpress.XtraNavBar.ViewInfo.StandardSkinExplorerBarViewInfoRegistrator("Lilian");
            // 
            // backupNavBarGroup
            // 
            this.backupNavBarGroup.Caption = "Actions";
            this.backupNavBarGroup.Expanded = true;
            this.backupNavBarGroup.GroupCaptionUseImage = DevExpress.XtraNavBar.NavBarImage.Large;
            this.backupNavBarGroup.ItemLinks.AddRange(new DevExpress.XtraNavBar.NavBarItemLink[] {
            new DevExpress.XtraNavBar.NavBarItemLink(this.backNowNavBarItem),
            new DevExpress.XtraNavBar.NavBarItemLink(this.schedNavBarItem),
            new DevExpress.XtraNavBar.NavBarItemLink(this.scriptNavBarItem)});
            this.backupNavBarGroup.Name = "backupNavBarGroup";
            this.backupNavBarGroup.NavigationPaneVisible = false;
            // 
            // backNowNavBarItem
            // 
            this.backNowNavBarItem.Caption = "Backup Now";
            this.backNowNavBarItem.Name = "backNowNavBarItem";
            this.backNowNavBarItem.SmallImage = global::ReplayManagerExplorer.Properties.Resources.data_up;
            this.backNowNavBarItem.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.backNowNavBarItem_LinkClicked);
            // 
            // schedNavBarItem
            // 
            this.schedNavBarItem.Caption = "Schedule Backup";
            this.schedNavBarItem.Name = "schedNavBarItem";
            this.schedNavBarItem.SmallImage = global::ReplayManagerExplorer.Properties.Resources.data_time;
            this.schedNavBarItem.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.schedNavBarItem_LinkClicked);
            // 
            // scriptNavBarItem
            // 
            this.scriptNavBarItem.Caption = "Prepare for Script";
            this.scriptNavBarItem.Hint = "Define a backup for command line execution";
            this.scriptNavBarItem.Name = "scriptNavBarItem";
            this.scriptNavBarItem.SmallImage = global::ReplayManagerExplorer.Properties.Resources.data_scroll;
            this.scriptNavBarItem.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.scriptNavBarItem_LinkClicked);
            // 
            // BackupButtonsNavControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.backupBarControl);
            this.Name = "BackupButtonsNavControl";
            this.Size = new System.Drawing.Size(135, 554);
            ((System.ComponentModel.ISupportInitialize)(this.backupBarControl)).EndInit();
            this.ResumeLayout(false);
        }

        private DevExpress.XtraNavBar.NavBarControl backupBarControl;
        private DevExpress.XtraNavBar.NavBarGroup backupNavBarGroup;
        private DevExpress.XtraNavBar.NavBarItem backNowNavBarItem;
        private DevExpress.XtraNavBar.NavBarItem schedNavBarItem;
        private DevExpress.XtraNavBar.NavBarItem scriptNavBarItem;
    }
}
