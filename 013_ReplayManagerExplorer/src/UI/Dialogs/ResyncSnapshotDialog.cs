/*
 * Confirmation dialog for rolling a backup set's volumes back to a restore point. The constructor
 * fills in the warning text. It also shows the no-recovery option only when the set's extension is
 * "SqlServer", compared ignoring case.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using NormeNia.CompControls;
using ReplayManagerAPI.Extension;

namespace ReplayManagerExplorer.UI.Dialogs
{
    /// <summary>
    /// Confirms a resync: the backup set's volumes are rolled back to the restore point, losing
    /// later changes. SQL Server databases may be left restoring (no recovery).
    /// </summary>
    public class ResyncSnapshotDialog : XtraForm
    {
        private LabelControl lblInfo;
        private CheckEdit noRecoveryCheckEdit;
        private CompButton btnResync;
        private CompButton btnCancel;

        /// <summary>
        /// Both backupSet and restorePoint are dereferenced here, so neither may be null.
        /// </summary>
        public ResyncSnapshotDialog(string hostName, RMBackupSet backupSet, RMRestorePoint restorePoint)
        {
            InitializeComponent();
            lblInfo.Text = string.Format("Resync {0} on {1} to the restore point taken at {2}.\n\nAll changes made to its volumes after that time are lost.",
                backupSet.BackupSubject, hostName, restorePoint.Created);
            noRecoveryCheckEdit.Visible = string.Equals(backupSet.Extension, "SqlServer", StringComparison.InvariantCultureIgnoreCase);
        }

        public bool ResyncWithNoRecovery
        {
            // Also requires the checkbox to be visible, so a set whose extension is not
            // "SqlServer" never reports a no-recovery resync.
            get { return noRecoveryCheckEdit.Visible && noRecoveryCheckEdit.Checked; }
        }

        private void InitializeComponent()
        {
            this.lblInfo = new LabelControl();
            this.noRecoveryCheckEdit = new CheckEdit();
            this.btnResync = new CompButton();
            this.btnCancel = new CompButton();
            this.SuspendLayout();
            this.lblInfo.AutoSizeMode = LabelAutoSizeMode.None;
            this.lblInfo.Location = new Point(12, 12);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new Size(376, 80);
            this.noRecoveryCheckEdit.Location = new Point(10, 100);
            this.noRecoveryCheckEdit.Name = "noRecoveryCheckEdit";
            this.noRecoveryCheckEdit.Size = new Size(376, 19);
            this.noRecoveryCheckEdit.Text = "Resync with no recovery";
            this.btnResync.DialogResult = DialogResult.OK;
            this.btnResync.Location = new Point(232, 132);
            this.btnResync.Name = "btnResync";
            this.btnResync.Size = new Size(75, 23);
            this.btnResync.Text = "&Resync";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(313, 132);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.Text = "&Cancel";
            this.AcceptButton = this.btnResync;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(400, 167);
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.noRecoveryCheckEdit);
            this.Controls.Add(this.btnResync);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ResyncSnapshotDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Resync Restore Point";
            this.ResumeLayout(false);
        }
    }
}
