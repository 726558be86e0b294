using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using Galnoren.Common.Logging;
using ReplayManagerAPI.Extension;
using ReplayManagerAPI.Server;

namespace ReplayManagerExplorer.Extensions.Common
{
	/// <summary>
	/// VMware expose details: one row per snapshot datastore; the datacenter, host and new
	/// datastore name of the focused row are chosen below the tree and checked against what the
	/// server's vCenter reports (ExposeValidateTree, ExposeVMwareTreeDups).
	/// </summary>
	public class ExposeSnapshotDetailsVMDataStoresControl : ExposeSnapshotDetailsBaseControl
	{
		private ComboBoxEdit cbDataCenter;
		private ComboBoxEdit cbHost;
		private TextEdit txtDataStoreName;
		private bool loadingNode;

		private List<RMVMwareDataStoreInfo> dataStores = new List<RMVMwareDataStoreInfo>();
		private List<RMVMwareHostInfo> hosts = new List<RMVMwareHostInfo>();

		public ExposeSnapshotDetailsVMDataStoresControl(IRMGlobalDataSource ds, RMRestorePoint rp)
			: base(ds, rp)
		{
			// These are parallel arrays: entry i of each makes column i, so they must keep the
			// same length and order.
			string[] fields = { "Datastore", "DataCenter", "Host", "DataStoreName" };
			string[] captions = { "Datastore", "Datacenter", "Host", "Exposed Datastore Name" };
			for (int i = 0; i < fields.Length; i++)
			{
				TreeListColumn col = new TreeListColumn();
				col.Caption = captions[i];
				col.FieldName = fields[i];
				col.Name = "col" + fields[i];
				// Cells are not edited in place; values change only through the editors below the
				// tree.
				col.OptionsColumn.AllowEdit = false;
				col.Visible = true;
				col.VisibleIndex = i;
				restoreTreeList.Columns.Add(col);
			}
			restoreTreeList.Height = 96;
			restoreTreeList.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			restoreTreeList.FocusedNodeChanged += restoreTreeList_FocusedNodeChanged;

			// The tree height must be set before this line, since the editors sit 6 pixels under
			// its bottom.
			int top = restoreTreeList.Bottom + 6;
			cbDataCenter = new ComboBoxEdit { Location = new Point(8, top), Size = new Size(150, 20), Name = "cbDataCenter" };
			cbHost = new ComboBoxEdit { Location = new Point(166, top), Size = new Size(150, 20), Name = "cbHost" };
			txtDataStoreName = new TextEdit { Location = new Point(324, top), Size = new Size(168, 20), Name = "txtDataStoreName" };
			// The host list follows the data center, so it is refilled before the row is stored.
			cbDataCenter.SelectedIndexChanged += (s, e) => { FillHosts(); StoreFocusedRow(); };
			cbHost.SelectedIndexChanged += (s, e) => StoreFocusedRow();
			txtDataStoreName.EditValueChanged += (s, e) => StoreFocusedRow();
			this.Controls.Add(cbDataCenter);
			this.Controls.Add(cbHost);
			this.Controls.Add(txtDataStoreName);
			this.Height = top + 30;
		}

		public override void InitRestoreTree()
		{
			if (dataSource != null)
			{
				try
				{
					// A failed call keeps the lists as they were (empty on first load). A null
					// reply counts as an empty list.
					dataStores = RMVMwareApplianceInfo.GetExistingDatastores(dataSource.ServerHostName) ?? new List<RMVMwareDataStoreInfo>();
					hosts = RMVMwareApplianceInfo.GetExistingHosts(dataSource.ServerHostName) ?? new List<RMVMwareHostInfo>();
				}
				catch (Exception e)
				{
					Logger.WriteLog("Unable to get the VMware datastores and hosts: {0}", e);
				}
			}

			cbDataCenter.Properties.Items.Clear();
			// Only distinct, non-empty data centers taken from the hosts are offered.
			cbDataCenter.Properties.Items.AddRange(hosts.Select(h => h.DataCenter).Where(d => !string.IsNullOrEmpty(d)).Distinct().ToArray());

			restoreTreeList.BeginUnboundLoad();
			restoreTreeList.ClearNodes();
			if (restorePoint != null && restorePoint.Snapshots != null)
			{
				foreach (RMSnapshot snapshot in restorePoint.Snapshots)
				{
					// Values follow the column order. Only Datastore is known; the rest stay empty
					// until the user chooses.
					TreeListNode node = restoreTreeList.AppendNode(new object[] { snapshot.OriginalMountPoint, string.Empty, string.Empty, string.Empty }, -1, -1, -1, -1);
					node.Tag = snapshot;
				}
			}
			restoreTreeList.EndUnboundLoad();
			// Loads the editors for whichever row holds focus after the reload.
			restoreTreeList_FocusedNodeChanged(this, null);
		}

		public override bool ValidateExposeInfo()
		{
			// The duplicate check runs only when the per-row check found no errors. All column
			// errors are then shown in one box.
			restoreTreeList.NodesIterator.DoOperation(new ExposeValidateTree(restoreTreeList, dataStores, hosts, cbDataCenter.Properties.Items));
			if (!restoreTreeList.HasColumnErrors)
			{
				restoreTreeList.NodesIterator.DoOperation(new ExposeVMwareTreeDups(restoreTreeList));
			}
			if (restoreTreeList.HasColumnErrors)
			{
				XtraMessageBox.Show(string.Join(Environment.NewLine, restoreTreeList.Columns.Cast<TreeListColumn>()
					.Select(c => restoreTreeList.GetColumnError(c)).Where(m => !string.IsNullOrEmpty(m))), "Expose", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
			return true;
		}

		public override IList<ExposeInfo> GetSelectedMountPoints()
		{
			List<ExposeInfo> list = new List<ExposeInfo>();
			foreach (TreeListNode node in restoreTreeList.Nodes)
			{
				RMSnapshot snapshot = node.Tag as RMSnapshot;
				if (snapshot != null)
				{
					list.Add(new ExposeInfo
					{
						SnapshotID = snapshot.SnapshotID,
						ExposePath = string.Format("{0}\\{1}\\{2}", node["DataCenter"], node["Host"], node["DataStoreName"])
					});
				}
			}
			return list;
		}

		private void FillHosts()
		{
			string dc = cbDataCenter.Text;
			cbHost.Properties.Items.Clear();
			// Hosts match the data center text case-insensitively.
			cbHost.Properties.Items.AddRange(hosts.Where(h => string.Equals(h.DataCenter, dc, StringComparison.InvariantCultureIgnoreCase)).Select(h => h.HostName).ToArray());
		}

		private void restoreTreeList_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
		{
			TreeListNode node = restoreTreeList.FocusedNode;
			// Setting the editors raises their change events. The flag keeps StoreFocusedRow from
			// writing a half-loaded row, such as the new data center with the old host. The data
			// center comes first so the host list is refilled before the host is set.
			loadingNode = true;
			try
			{
				cbDataCenter.Text = node == null ? string.Empty : Convert.ToString(node["DataCenter"]);
				FillHosts();
				cbHost.Text = node == null ? string.Empty : Convert.ToString(node["Host"]);
				txtDataStoreName.Text = node == null ? string.Empty : Convert.ToString(node["DataStoreName"]);
			}
			finally
			{
				loadingNode = false;
			}
		}

		private void StoreFocusedRow()
		{
			TreeListNode node = restoreTreeList.FocusedNode;
			// Ignores editor changes made while a row is loading or when no row has focus.
			if (loadingNode || node == null)
			{
				return;
			}
			node.SetValue("DataCenter", cbDataCenter.Text);
			node.SetValue("Host", cbHost.Text);
			node.SetValue("DataStoreName", txtDataStoreName.Text);
		}
	}
}
