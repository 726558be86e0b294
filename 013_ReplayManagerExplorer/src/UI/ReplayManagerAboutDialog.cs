/*
 * Shows the explorer version passed in. When the shared data source reports service version
 * information, it also shows the connected server's name with that information.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using NormeNia.CompControls;

namespace ReplayManagerExplorer.UI
{
    /// <summary>
    /// Version box (QAT "Version", Ctrl+Shift+V): the explorer's version and the connected
    /// service's version summary.
    /// </summary>
    public class ReplayManagerAboutDialog : XtraForm
    {
        private LabelControl lblTitle;
        private LabelControl lblVersion;
        private LabelControl lblServer;
        private CompButton btnOK;

        public ReplayManagerAboutDialog(string versionString)
        {
            InitializeComponent();
            lblVersion.Text = string.Format("Version {0}", versionString);
            var ds = RMGlobalDataSource.GetInstance();
            // The server line stays empty when there is no data source or it has no version
            // information.
            var rms = ds != null ? ds.RmsVersionInfo : null;
            lblServer.Text = rms != null ? string.Format("Connected to {0}: {1}", ds.ServerHostName, rms) : string.Empty;
        }

        private void InitializeComponent()
        {
            this.lblTitle = new LabelControl();
            this.lblVersion = new LabelControl();
            this.lblServer = new LabelControl();
            this.btnOK = new CompButton();
            this.SuspendLayout();
            this.lblTitle.Appearance.Font = new Font("Arial", 12F, FontStyle.Bold);
            this.lblTitle.Location = new Point(16, 16);
            this.lblTitle.Text = "Replay Manager Explorer";
            this.lblVersion.Location = new Point(16, 48);
            this.lblServer.Location = new Point(16, 70);
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(262, 100);
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.Text = "&OK";
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnOK;
            this.ClientSize = new Size(350, 135);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.lblServer);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ReplayManagerAboutDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "About Replay Manager Explorer";
            this.ResumeLayout(false);
        }
    }
}
