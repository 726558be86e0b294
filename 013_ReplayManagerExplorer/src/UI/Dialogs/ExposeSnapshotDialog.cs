/*
 * Hosts extension-supplied header and details controls for exposing a snapshot, with fixed Expose
 * and Cancel buttons along the bottom. The caller places the controls through SetControls, which
 * passes the data source to the details control. The Expose button closes the dialog with OK only
 * once that control accepts its input.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using NormeNia.CompControls;
using ReplayManagerAPI.Extension;
using ReplayManagerExplorer.Extensions.Common;

namespace ReplayManagerExplorer.UI.Dialogs
{
	/// <summary>
	/// Expose dialog shared by all extensions: the extension's IExposeDialog supplies the header
	/// and details controls (SetControls) and reads the choices back after OK.
	/// </summary>
	public class ExposeSnapshotDialog : XtraForm
	{
		private readonly string applicationDescription;
		private readonly string applicationType;
		private readonly RMBackupSet backupSet;
		private readonly RMRestorePoint restorePoint;
		private readonly IRMGlobalDataSource dataSource;

		private ExposeSnapshotHeaderBaseControl headerControl;
		private ExposeSnapshotDetailsBaseControl detailsControl;

		private Panel buttonPanel;
		private CompButton btnExpose;
		private CompButton btnCancel;

		public ExposeSnapshotDialog(string appDesc, string appType, RMBackupSet set, RMRestorePoint rp, IRMGlobalDataSource ds)
		{
			applicationDescription = appDesc;
			applicationType = appType;
			backupSet = set;
			restorePoint = rp;
			dataSource = ds;
			InitializeComponent();
			this.Text = appDesc;
		}

		/// <summary>
		/// Places the extension's controls, replacing any placed before.
		/// </summary>
		public void SetControls(ExposeSnapshotHeaderBaseControl header, ExposeSnapshotDetailsBaseControl details)
		{
			// Z-order decides docking. The button panel is sent furthest back so it docks to the
			// bottom first, the header then takes the top, and the details control, brought to
			// front, fills the rest. Removing the previous pair first lets SetControls be called
			// more than once.
			this.SuspendLayout();
			if (headerControl != null) this.Controls.Remove(headerControl);
			if (detailsControl != null) this.Controls.Remove(detailsControl);

			headerControl = header;
			detailsControl = details;
			if (details != null)
			{
				// Init runs before the control is added and laid out, so it has the data source
				// from the start.
				details.Init(dataSource);
				details.Dock = DockStyle.Fill;
				this.Controls.Add(details);
				details.BringToFront();
			}
			if (header != null)
			{
				header.Dock = DockStyle.Top;
				this.Controls.Add(header);
				header.SendToBack();
			}
			buttonPanel.SendToBack();
			this.ResumeLayout(true);
		}

		/// <summary>
		/// The Expose button has no DialogResult of its own, so closing depends on this handler and
		/// its check.
		/// </summary>
		private void btnExpose_Click(object sender, EventArgs e)
		{
			// Invalid input keeps the dialog open. With no details control, the dialog closes with
			// OK at once.
			if (detailsControl != null && !detailsControl.ValidateExposeInfo())
			{
				return;
			}
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void InitializeComponent()
		{
			this.buttonPanel = new Panel();
			this.btnExpose = new CompButton();
			this.btnCancel = new CompButton();
			this.buttonPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnExpose
			// 
			this.btnExpose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnExpose.Location = new Point(334, 8);
			this.btnExpose.Name = "btnExpose";
			this.btnExpose.Size = new Size(75, 23);
			this.btnExpose.TabIndex = 0;
			this.btnExpose.Text = "&Expose";
			this.btnExpose.Click += new EventHandler(this.btnExpose_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(415, 8);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "&Cancel";
			// 
			// buttonPanel
			// 
			this.buttonPanel.Controls.Add(this.btnExpose);
			this.buttonPanel.Controls.Add(this.btnCancel);
			this.buttonPanel.Dock = DockStyle.Bottom;
			this.buttonPanel.Height = 40;
			this.buttonPanel.Name = "buttonPanel";
			// 
			// ExposeSnapshotDialog
			// 
			this.AcceptButton = this.btnExpose;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(500, 400);
			this.Controls.Add(this.buttonPanel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ExposeSnapshotDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.buttonPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
