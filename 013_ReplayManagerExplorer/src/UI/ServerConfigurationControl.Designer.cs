namespace ReplayManagerExplorer.UI
{
  partial class ServerConfigurationControl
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
      this.xtraTabControl1 = new DevExpress.XtraTab.XtraTabControl();
      this.tabLicense = new DevExpress.XtraTab.XtraTabPage();
      this.licenseConfigControl1 = new ReplayManagerExplorer.UI.Config.LicenseConfigControl();
      this.tabSysConfig = new DevExpress.XtraTab.XtraTabPage();
      this.systemConfigControl1 = new ReplayManagerExplorer.UI.Config.SystemConfigControl();
      this.tabNotifications = new DevExpress.XtraTab.XtraTabPage();
      this.notificationConfigControl1 = new ReplayManagerExplorer.UI.Config.NotificationConfigControl();
      this.tabOptions = new DevExpress.XtraTab.XtraTabPage();
      this.optionConfigControl1 = new ReplayManagerExplorer.UI.Config.OptionConfigControl();
      this.tabVerify = new DevExpress.XtraTab.XtraTabPage();
      this.verificationConfigControl1 = new ReplayManagerExplorer.UI.Config.VerificationConfigControl();
      ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).BeginInit();
      this.xtraTabControl1.SuspendLayout();
      this.tabLicense.SuspendLayout();
      this.tabSysConfig.SuspendLayout();
      this.tabNotifications.SuspendLayout();
      this.tabOptions.SuspendLayout();
      this.tabVerify.SuspendLayout();
      this.SuspendLayout();
      // 
      // xtraTabControl1
      // 
      this.xtraTabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.xtraTabControl1.Location = new System.Drawing.Point(0, 0);
      this.xtraTabControl1.Name = "xtraTabControl1";
      this.xtraTabControl1.SelectedTabPage = this.tabLicense;
      this.xtraTabControl1.Size = new System.Drawing.Size(603, 466);
      this.xtraTabControl1.TabIndex = 4;
      this.xtraTabControl1.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.tabLicense,
            this.tabSysConfig,
            this.tabNotifications,
            this.tabOptions,
            this.tabVerify});
      // 
      // tabLicense
      // 
      this.tabLicense.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.tabLicense.Controls.Add(this.licenseConfigControl1);
      this.tabLicense.Name = "tabLicense";
      this.tabLicense.Size = new System.Drawing.Size(594, 436);
      this.tabLicense.Text = "License";
      // 
      // licenseConfigControl1
      // 
      this.licenseConfigControl1.AutoScroll = true;
      this.licenseConfigControl1.AutoSize = true;
      this.licenseConfigControl1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.licenseConfigControl1.Location = new System.Drawing.Point(0, 0);
      this.licenseConfigControl1.MinimumSize = new System.Drawing.Size(450, 0);
      this.licenseConfigControl1.Name = "licenseConfigControl1";
      this.licenseConfigControl1.Size = new System.Drawing.Size(594, 436);
      this.licenseConfigControl1.TabIndex = 0;
      // 
      // tabSysConfig
      // 
      this.tabSysConfig.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.tabSysConfig.Controls.Add(this.systemConfigControl1);
      this.tabSysConfig.Name = "tabSysConfig";
      this.tabSysConfig.Size = new System.Drawing.Size(594, 436);
      this.tabSysConfig.Text = "System Configuration";
      // 
      // systemConfigControl1
      // 
      this.systemConfigControl1.AutoScroll = true;
      this.systemConfigControl1.AutoSize = true;
      this.systemConfigControl1.ConfigurationControl = null;
      this.systemConfigControl1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.systemConfigControl1.Location = new System.Drawing.Point(0, 0);
      this.systemConfigControl1.MaximumSize = new System.Drawing.Size(800, 0);
      this.systemConfigControl1.MinimumSize = new System.Drawing.Size(0, 320);
      this.systemConfigControl1.Name = "systemConfigControl1";
      this.systemConfigControl1.Size = new System.Drawing.Size(578, 320);
      this.systemConfigControl1.TabIndex = 0;
      // 
      // tabNotifications
      // 
      this.tabNotifications.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.tabNotifications.Controls.Add(this.notificationConfigControl1);
      this.tabNotifications.Name = "tabNotifications";
      this.tabNotifications.Size = new System.Drawing.Size(594, 436);
      this.tabNotifications.Text = "Notifications";
      // 
      // notificationConfigControl1
      // 
      this.notificationConfigControl1.AutoScroll = true;
      this.notificationConfigControl1.AutoSize = true;
      this.notificationConfigControl1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.notificationConfigControl1.Location = new System.Drawing.Point(0, 0);
      this.notificationConfigControl1.Name = "notificationConfigControl1";
      this.notificationConfigControl1.Size = new System.Drawing.Size(578, 426);
      this.notificationConfigControl1.TabIndex = 0;
      // 
      // tabOptions
      // 
      this.tabOptions.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.tabOptions.Controls.Add(this.optionConfigControl1);
      this.tabOptions.Name = "tabOptions";
      this.tabOptions.Size = new System.Drawing.Size(594, 436);
      this.tabOptions.Text = "Options";
      // 
      // optionConfigControl1
      // 
      this.optionConfigControl1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.optionConfigControl1.Location = new System.Drawing.Point(0, 0);
      this.optionConfigControl1.MinimumSize = new System.Drawing.Size(500, 240);
      this.optionConfigControl1.Name = "optionConfigControl1";
      this.optionConfigControl1.Size = new System.Drawing.Size(578, 426);
      this.optionConfigControl1.TabIndex = 0;
      // 
      // tabVerify
      // 
      this.tabVerify.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.tabVerify.Controls.Add(this.verificationConfigControl1);
      this.tabVerify.Name = "tabVerify";
      this.tabVerify.Size = new System.Drawing.Size(594, 436);
      this.tabVerify.Text = "Exchange Verification";
      // 
      // verificationConfigControl1
      // 
      this.verificationConfigControl1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.verificationConfigControl1.Location = new System.Drawing.Point(0, 0);
      this.verificationConfigControl1.Name = "verificationConfigControl1";
      this.verificationConfigControl1.Size = new System.Drawing.Size(578, 426);
      this.verificationConfigControl1.TabIndex = 0;
      // 
      // ServerConfigurationControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.Transparent;
      this.Controls.Add(this.xtraTabControl1);
      this.Name = "ServerConfigurationControl";
      this.Size = new System.Drawing.Size(603, 466);
      ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).EndInit();
      this.xtraTabControl1.ResumeLayout(false);
      this.tabLicense.ResumeLayout(false);
      this.tabLicense.PerformLayout();
      this.tabSysConfig.ResumeLayout(false);
      this.tabSysConfig.PerformLayout();
      this.tabNotifications.ResumeLayout(false);
      this.tabNotifications.PerformLayout();
      this.tabOptions.ResumeLayout(false);
      this.tabVerify.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    private DevExpress.XtraTab.XtraTabControl xtraTabControl1;
    private DevExpress.XtraTab.XtraTabPage tabLicense;
    private DevExpress.XtraTab.XtraTabPage tabSysConfig;
    private DevExpress.XtraTab.XtraTabPage tabNotifications;
    private DevExpress.XtraTab.XtraTabPage tabOptions;
    private ReplayManagerExplorer.UI.Config.LicenseConfigControl licenseConfigControl1;
    private ReplayManagerExplorer.UI.Config.SystemConfigControl systemConfigControl1;
    private ReplayManagerExplorer.UI.Config.NotificationConfigControl notificationConfigControl1;
    private ReplayManagerExplorer.UI.Config.OptionConfigControl optionConfigControl1;
    private DevExpress.XtraTab.XtraTabPage tabVerify;
    private ReplayManagerExplorer.UI.Config.VerificationConfigControl verificationConfigControl1;
  }
}
