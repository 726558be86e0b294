/*
 * Lists each snapshot of a restore point as one row whose expose path starts empty, and lets a
 * single mount point editor below the tree edit whichever row has focus. A focus change copies the
 * row's path into the editor while loadingNode is set. Editor changes go through StoreFocusedPath
 * back into the row's ExposePath cell. GetSelectedMountPoints later reads back only rows with a
 * non-empty path, and ValidateExposeInfo checks them. Drive letters, path checks and folder
 * creation are asked of the data source's server host.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using Galnoren.Common.Logging;
using ReplayManagerAPI;
using ReplayManagerAPI.Extension;
using ReplayManagerExplorer.UI.Internal;

namespace ReplayManagerExplorer.Extensions.Common
{
	/// <summary>
	/// Windows expose details: one row per snapshot volume; the mount point control below the
	/// tree sets the drive letter or folder of the focused row. Rows left without a mount point
	/// are not exposed.
	/// </summary>
	public class ExposeSnapshotDetailsWinControl : ExposeSnapshotDetailsBaseControl
	{
		/// <summary>
		/// Column indexes used with GetValue/SetValue; they match the order of the AddRange call in
		/// the constructor.
		/// </summary>
		private const int COL_Volume = 0;
		private const int COL_ExposePath = 1;

		/// <summary>
		/// One shared editor for all rows; it holds no per-row state, so each row's choice lives
		/// only in its ExposePath cell.
		/// </summary>
		private ExposeControl mountPointControl;
		/// <summary>
		/// Set while the editor is filled from a row, so the editor's own change events do not
		/// write back into that row.
		/// </summary>
		private bool loadingNode;

		public ExposeSnapshotDetailsWinControl(IRMGlobalDataSource ds, RMRestorePoint rp)
			: base(ds, rp)
		{
			TreeListColumn colVolume = new TreeListColumn();
			colVolume.Caption = "Volume";
			colVolume.FieldName = "Volume";
			colVolume.Name = "colVolume";
			colVolume.OptionsColumn.AllowEdit = false;
			colVolume.Visible = true;
			colVolume.VisibleIndex = 0;
			TreeListColumn colExposePath = new TreeListColumn();
			colExposePath.Caption = "Expose At";
			colExposePath.FieldName = "ExposePath";
			colExposePath.Name = "colExposePath";
			colExposePath.OptionsColumn.AllowEdit = false;
			colExposePath.Visible = true;
			colExposePath.VisibleIndex = 1;
			restoreTreeList.Columns.AddRange(new TreeListColumn[] { colVolume, colExposePath });
			// The height is fixed before the editor is placed, so restoreTreeList.Bottom below
			// already has its final value.
			restoreTreeList.Height = 96;
			restoreTreeList.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			restoreTreeList.FocusedNodeChanged += restoreTreeList_FocusedNodeChanged;

			mountPointControl = new ExposeControl();
			mountPointControl.Location = new Point(8, restoreTreeList.Bottom + 4);
			mountPointControl.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;
			mountPointControl.SetVerifyMountPointCallback(VerifyMountPoint);
			mountPointControl.SetCreateMountPointCallback(CreateMountPoint);
			// All three editor events lead to the same store. Setting the editor in the focus
			// handler also raises them, which is why StoreFocusedPath checks loadingNode.
			mountPointControl.DriveGroup.SelectedIndexChanged += (s, e) => StoreFocusedPath();
			mountPointControl.DriveBox.SelectedIndexChanged += (s, e) => StoreFocusedPath();
			mountPointControl.PathEdit.EditValueChanged += (s, e) => StoreFocusedPath();
			this.Controls.Add(mountPointControl);
			// Sizes the control to end 8 pixels under the editor, which sits 4 pixels under the
			// tree.
			this.Height = mountPointControl.Bottom + 8;
		}

		public override void InitRestoreTree()
		{
			restoreTreeList.BeginUnboundLoad();
			restoreTreeList.ClearNodes();
			if (restorePoint != null && restorePoint.Snapshots != null)
			{
				foreach (RMSnapshot snapshot in restorePoint.Snapshots)
				{
					// Every reload starts each row with an empty path, so earlier choices are
					// dropped. Tag keeps the snapshot for GetSelectedMountPoints.
					TreeListNode node = restoreTreeList.AppendNode(new object[] { snapshot.OriginalMountPoint, string.Empty }, -1, -1, -1, -1);
					node.Tag = snapshot;
				}
			}
			restoreTreeList.EndUnboundLoad();

			// Drive letters the server has free; without a server the list stays empty and only
			// folders can be chosen.
			mountPointControl.DriveBox.Properties.Items.Clear();
			if (dataSource != null)
			{
				try
				{
					string[] letters = RMServiceHost.GetAvailableDriveLetters(dataSource.ServerHostName);
					if (letters != null)
					{
						mountPointControl.DriveBox.Properties.Items.AddRange(letters);
					}
				}
				catch (Exception e)
				{
					Logger.WriteLog("Unable to get the available drive letters: {0}", e);
				}
			}
			// Syncs the editor with the row that has focus after the reload, or disables it when
			// no rows were added. The handler never reads its event arguments, so null is passed.
			restoreTreeList_FocusedNodeChanged(this, null);
		}

		public override IList<ExposeInfo> GetSelectedMountPoints()
		{
			List<ExposeInfo> list = new List<ExposeInfo>();
			foreach (TreeListNode node in restoreTreeList.Nodes)
			{
				// Convert.ToString turns a null cell into an empty string, so rows never given a
				// path are skipped below.
				string path = Convert.ToString(node.GetValue(COL_ExposePath));
				RMSnapshot snapshot = node.Tag as RMSnapshot;
				if (snapshot != null && !string.IsNullOrEmpty(path))
				{
					list.Add(new ExposeInfo { SnapshotID = snapshot.SnapshotID, ExposePath = path });
				}
			}
			return list;
		}

		public override bool ValidateExposeInfo()
		{
			IList<ExposeInfo> selected = GetSelectedMountPoints();
			// An empty result means no row has a path. Paths differing only in case, such as "E:\"
			// and "e:\", count as duplicates in the next check.
			if (selected.Count == 0)
			{
				DevExpress.XtraEditors.XtraMessageBox.Show("Choose a drive letter or folder for at least one volume.", "Expose", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
			// One mount point cannot take two volumes.
			if (selected.GroupBy(i => i.ExposePath, StringComparer.InvariantCultureIgnoreCase).Any(g => g.Count() > 1))
			{
				DevExpress.XtraEditors.XtraMessageBox.Show("The same drive letter or folder is chosen for more than one volume.", "Expose", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
			return true;
		}

		private void restoreTreeList_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
		{
			TreeListNode node = restoreTreeList.FocusedNode;
			mountPointControl.Enabled = node != null;
			if (node == null)
			{
				return;
			}

			// Show the focused row's choice without writing it back while loading.
			loadingNode = true;
			try
			{
				string path = Convert.ToString(node.GetValue(COL_ExposePath));
				// Paths of three characters or fewer are treated as drive letters. For example,
				// "E:\" selects the drive option, while "C:\Mnt\Vol1" selects the folder option.
				// An empty path also shows the drive option with a blank box.
				bool isDrive = string.IsNullOrEmpty(path) || path.Length <= 3;
				mountPointControl.DriveGroup.SelectedIndex = isDrive ? 0 : 1;
				mountPointControl.DriveBox.Text = isDrive ? path : string.Empty;
				mountPointControl.PathEdit.Text = isDrive ? string.Empty : path;
			}
			finally
			{
				loadingNode = false;
			}
		}

		private void StoreFocusedPath()
		{
			TreeListNode node = restoreTreeList.FocusedNode;
			if (loadingNode || node == null)
			{
				return;
			}
			// Index 1 of the drive group means folder; any other index takes the drive box text.
			string path = mountPointControl.DriveGroup.SelectedIndex == 1 ? mountPointControl.PathEdit.Text : mountPointControl.DriveBox.Text;
			node.SetValue(COL_ExposePath, path ?? string.Empty);
		}

		private bool VerifyMountPoint(string path)
		{
			return dataSource != null && RMServiceHost.IsValidMountPath(dataSource.ServerHostName, path);
		}

		/// <summary>
		/// Checks the path again after creating it. If there is no data source or CreatePath
		/// returns null, the check short-circuits and returns false without validating.
		/// </summary>
		private bool CreateMountPoint(string path)
		{
			return dataSource != null && RMServiceHost.CreatePath(dataSource.ServerHostName, path) != null
				&& RMServiceHost.IsValidMountPath(dataSource.ServerHostName, path);
		}
	}
}
