using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ReplayManagerAPI.Extension;

namespace ReplayManagerExplorer.Extensions.Common
{
	/// <summary>
	/// Top part of the expose dialog: what the operation does, whether the restore point is
	/// already exposed, and the check box that breaks it away (writable / unmanaged).
	/// </summary>
	public class ExposeSnapshotHeaderBaseControl : XtraUserControl, IExposeSnapshotHeaderControl
	{
		protected readonly RMRestorePoint restorePoint;

		private LabelControl lblExposeOperationDesc;
		private LabelControl lblAlreadyExposed;
		private LabelControl lblWritable;
		private CheckEdit breakCheckEdit;
		private LabelControl lblBreakCheck;

		public ExposeSnapshotHeaderBaseControl()
			: this(null)
		{
		}

		public ExposeSnapshotHeaderBaseControl(RMRestorePoint rp)
		{
			restorePoint = rp;
			InitializeComponent();
			InitControls();
		}

		/// <summary>
		/// The writable flag handed to the mount: the state of the break check box.
		/// </summary>
		public bool MakeWritable
		{
			get { return breakCheckEdit.Checked; }
		}

		public virtual bool AllowSettingPaths()
		{
			return true;
		}

		public LabelControl getlblExposeOperationDesc() { return lblExposeOperationDesc; }
		public CheckEdit getBreakCheckEdit() { return breakCheckEdit; }
		public LabelControl getBreakCheckLabel() { return lblBreakCheck; }
		public LabelControl getlblAlreadyExposed() { return lblAlreadyExposed; }
		public LabelControl getlblWritable() { return lblWritable; }

		/// <summary>
		/// The "already exposed" warning shows only for a restore point that is exposed now; the
		/// writable explanation shows while the box is checked.
		/// </summary>
		public virtual void InitControls()
		{
			lblAlreadyExposed.Visible = restorePoint != null && restorePoint.Exposed;
			lblWritable.Visible = breakCheckEdit.Checked;
		}

		private void breakCheckEdit_CheckedChanged(object sender, System.EventArgs e)
		{
			lblWritable.Visible = breakCheckEdit.Checked;
		}

		private void InitializeComponent()
		{
			this.lblExposeOperationDesc = new LabelControl();
			this.lblAlreadyExposed = new LabelControl();
			this.breakCheckEdit = new CheckEdit();
			this.lblWritable = new LabelControl();
			this.lblBreakCheck = new LabelControl();
			this.SuspendLayout();
			// 
			// lblExposeOperationDesc
			// 
			this.lblExposeOperationDesc.Location = new Point(8, 8);
			this.lblExposeOperationDesc.Name = "lblExposeOperationDesc";
			this.lblExposeOperationDesc.Size = new Size(480, 30);
			this.lblExposeOperationDesc.Text = "Expose the snapshots of this restore point by choosing where each one is mounted.";
			// 
			// lblAlreadyExposed
			// 
			this.lblAlreadyExposed.Location = new Point(8, 40);
			this.lblAlreadyExposed.Name = "lblAlreadyExposed";
			this.lblAlreadyExposed.Size = new Size(480, 16);
			this.lblAlreadyExposed.Text = "This restore point is already exposed.";
			this.lblAlreadyExposed.Appearance.ForeColor = Color.Red;
			// 
			// breakCheckEdit
			// 
			this.breakCheckEdit.Location = new Point(6, 60);
			this.breakCheckEdit.Name = "breakCheckEdit";
			this.breakCheckEdit.Size = new Size(130, 19);
			this.breakCheckEdit.Text = "Make Writable";
			this.breakCheckEdit.CheckedChanged += new System.EventHandler(this.breakCheckEdit_CheckedChanged);
			// 
			// lblBreakCheck: why the break check box is unavailable, when it is
			// 
			this.lblBreakCheck.Location = new Point(140, 62);
			this.lblBreakCheck.Name = "lblBreakCheck";
			this.lblBreakCheck.Size = new Size(350, 16);
			this.lblBreakCheck.Text = "";
			// 
			// lblWritable
			// 
			this.lblWritable.Location = new Point(8, 82);
			this.lblWritable.Name = "lblWritable";
			this.lblWritable.Size = new Size(480, 30);
			this.lblWritable.Text = "A writable restore point is no longer managed by Replay Manager once it is unexposed.";
			// 
			// ExposeSnapshotHeaderBaseControl
			// 
			this.Controls.Add(this.lblExposeOperationDesc);
			this.Controls.Add(this.lblAlreadyExposed);
			this.Controls.Add(this.breakCheckEdit);
			this.Controls.Add(this.lblBreakCheck);
			this.Controls.Add(this.lblWritable);
			this.Name = "ExposeSnapshotHeaderBaseControl";
			this.Size = new Size(500, 116);
			this.ResumeLayout(false);
		}
	}
}
