using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using ReplayManagerAPI.Extension;

namespace ReplayManagerExplorer.Extensions.Common
{
	/// <summary>
	/// Lower part of the expose dialog: the restore point's facts and a tree of its snapshots in
	/// which the user says where each one is exposed. Subclasses fill the tree and read it back.
	/// </summary>
	public class ExposeSnapshotDetailsBaseControl : XtraUserControl, IExposeSnapshotDetailsControl
	{
		protected IRMGlobalDataSource dataSource;
		protected readonly RMRestorePoint restorePoint;

		private LabelControl lblCreatedOn;
		private LabelControl lblStatus;
		private LabelControl lblVerified;
		private LabelControl lblSnapshotType;
		protected TreeList restoreTreeList;

		/// <summary>
		/// Parameterless for the designer; the labels keep empty text.
		/// </summary>
		public ExposeSnapshotDetailsBaseControl()
			: this(null, null)
		{
		}

		/// <summary>
		/// The labels are filled only here. Init later replaces the data source but never the
		/// restore point or its labels.
		/// </summary>
		public ExposeSnapshotDetailsBaseControl(IRMGlobalDataSource ds, RMRestorePoint rp)
		{
			dataSource = ds;
			restorePoint = rp;
			InitializeComponent();

			if (rp != null)
			{
				lblCreatedOn.Text = string.Format("Created On: {0}", rp.Created);
				lblStatus.Text = string.Format("Status: {0}", rp.Status);
				lblVerified.Text = string.Format("Verified: {0}", rp.Verified);
				lblSnapshotType.Text = string.Format("Snapshot Type: {0}", rp.SnapshotType);
			}
		}

		/// <summary>
		/// These expose the child controls to the dialog that hosts this control.
		/// </summary>
		public LabelControl getlblCreatedOn() { return lblCreatedOn; }
		public LabelControl getlblStatus() { return lblStatus; }
		public LabelControl getlblVerified() { return lblVerified; }
		public LabelControl getlblSnapshotType() { return lblSnapshotType; }
		public TreeList getrestoreTreeList() { return restoreTreeList; }

		public void Init(IRMGlobalDataSource ds)
		{
			dataSource = ds;
		}

		/// <summary>
		/// The base adds no rows; subclasses fill the tree here.
		/// </summary>
		public virtual void InitRestoreTree()
		{
		}

		/// <summary>
		/// Whether the user's choices can be handed to the mount; a subclass shows its own errors.
		/// </summary>
		public virtual bool ValidateExposeInfo()
		{
			return true;
		}

		/// <summary>
		/// The base exposes nothing.
		/// </summary>
		public virtual IList<ExposeInfo> GetSelectedMountPoints()
		{
			return new List<ExposeInfo>();
		}

		private void InitializeComponent()
		{
			this.lblCreatedOn = new LabelControl();
			this.lblStatus = new LabelControl();
			this.lblVerified = new LabelControl();
			this.lblSnapshotType = new LabelControl();
			this.restoreTreeList = new TreeList();
			((System.ComponentModel.ISupportInitialize)(this.restoreTreeList)).BeginInit();
			this.SuspendLayout();
			this.lblCreatedOn.Location = new Point(8, 8);
			this.lblCreatedOn.Name = "lblCreatedOn";
			this.lblCreatedOn.Size = new Size(240, 16);
			this.lblStatus.Location = new Point(256, 8);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new Size(240, 16);
			this.lblVerified.Location = new Point(8, 28);
			this.lblVerified.Name = "lblVerified";
			this.lblVerified.Size = new Size(240, 16);
			this.lblSnapshotType.Location = new Point(256, 28);
			this.lblSnapshotType.Name = "lblSnapshotType";
			this.lblSnapshotType.Size = new Size(240, 16);
			this.restoreTreeList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.restoreTreeList.Location = new Point(8, 52);
			this.restoreTreeList.Name = "restoreTreeList";
			this.restoreTreeList.Size = new Size(484, 140);
			this.Controls.Add(this.lblCreatedOn);
			this.Controls.Add(this.lblStatus);
			this.Controls.Add(this.lblVerified);
			this.Controls.Add(this.lblSnapshotType);
			this.Controls.Add(this.restoreTreeList);
			this.Name = "ExposeSnapshotDetailsBaseControl";
			this.Size = new Size(500, 200);
			((System.ComponentModel.ISupportInitialize)(this.restoreTreeList)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
