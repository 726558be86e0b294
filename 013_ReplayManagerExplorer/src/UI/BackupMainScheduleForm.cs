/*
 * Callers set Schedule before showing the dialog and read it back after an OK result; both go
 * straight to the scheduler control's SchedulerInfo. Cancel closes through the button's
 * DialogResult and the form's CancelButton, with no handler and no checks.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using NormeNia.CompControls;
using ReplayManagerExplorer.Data;
using ReplayManagerExplorer.Extensions.Common;
using ReplayManagerExplorer.UI.Internal;

namespace ReplayManagerExplorer.UI
{
    /// <summary>
    /// Dialog around BackupSchedulerControl: edits a backup set's schedule and hands it back only
    /// when the schedule and its time pass the control's checks.
    /// </summary>
    public class BackupMainScheduleForm : XtraForm
    {
        private BackupSchedulerControl schedulerControl;
        private Panel buttonPanel;
        private CompButton btnOK;
        private CompButton btnCancel;

        public BackupMainScheduleForm(ISupportedActions supportedActions)
        {
            InitializeComponent();
            // A null argument leaves the control's own SupportedActions in place.
            if (supportedActions != null)
            {
                schedulerControl.SupportedActions = supportedActions;
            }
        }

        public BackupSetSchedule Schedule
        {
            get { return schedulerControl.SchedulerInfo; }
            set { schedulerControl.SchedulerInfo = value; }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // CheckScheduledTime runs only once CheckSchedule has passed. On either failure the
            // dialog stays open with no DialogResult set, so the user can correct the schedule.
            if (!schedulerControl.CheckSchedule() || !schedulerControl.CheckScheduledTime())
            {
                return;
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void InitializeComponent()
        {
            this.schedulerControl = new BackupSchedulerControl();
            this.buttonPanel = new Panel();
            this.btnOK = new CompButton();
            this.btnCancel = new CompButton();
            this.buttonPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // schedulerControl
            // 
            this.schedulerControl.Dock = DockStyle.Fill;
            this.schedulerControl.Name = "schedulerControl";
            // 
            // btnOK
            // 
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.Location = new Point(404, 8);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "&OK";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(485, 8);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "&Cancel";
            // 
            // buttonPanel
            // 
            this.buttonPanel.Controls.Add(this.btnOK);
            this.buttonPanel.Controls.Add(this.btnCancel);
            this.buttonPanel.Dock = DockStyle.Bottom;
            this.buttonPanel.Height = 40;
            // 
            // BackupMainScheduleForm
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(570, 460);
            this.Controls.Add(this.schedulerControl);
            this.Controls.Add(this.buttonPanel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BackupMainScheduleForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Backup Schedule";
            this.buttonPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
