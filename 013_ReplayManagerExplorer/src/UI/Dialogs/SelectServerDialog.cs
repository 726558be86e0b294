/*
 * Lets the user pick a destination server from the saved connection tree. The constructor stores
 * the source host, builds the tree by walking the connection store's folders recursively, and
 * expands it. When a source version and restore points are given, it then runs
 * TransportToServerDisableTreeListNodes over the nodes once per restore point. OK is enabled only
 * while the focused node is an enabled server; clicking it copies that server's address to
 * SelectedServerName and closes with DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using NormeNia.CompControls;
using ReplayManagerAPI.Extension;
using ReplayManagerAPI.Server;
using ReplayManagerCommon.UI;

namespace ReplayManagerExplorer.UI.Dialogs
{
    /// <summary>
    /// Picks the server restore points are transported to, from the server connection tree.
    /// The source server is left out; servers the restore points cannot go to (older version,
    /// other host type, VMware) are disabled by TransportToServerDisableTreeListNodes.
    /// </summary>
    public class SelectServerDialog : XtraForm
    {
        /// <summary>
        /// Address of the server the restore points come from. AddFolder compares each server's
        /// address to it, so it must be assigned before the tree is built.
        /// </summary>
        private readonly string sourceHost;

        private TreeList serverTreeList;
        private TreeListColumn colName;
        private TreeListColumn colDisabled;
        private CompButton btnOK;
        private CompButton btnCancel;

        public SelectServerDialog(string sourceHost, RMVersion sourceVersion, IList<RMRestorePoint> restorePoints)
        {
            this.sourceHost = sourceHost;
            InitializeComponent();

            // The unbound load batches all the node appends so the tree is not redrawn after each
            // one.
            serverTreeList.BeginUnboundLoad();
            // A parent ID of -1 makes the store root's direct children into top-level nodes.
            AddFolder(XmlConnectionStore.Root, -1);
            serverTreeList.EndUnboundLoad();
            serverTreeList.ExpandAll();

            if (sourceVersion != null && restorePoints != null)
            {
                ReplayManagerAPI.ReplayManagerServiceHostType hostType = RMGlobalDataSource.GetInstance().GetHostType;
                foreach (RMRestorePoint rp in restorePoints)
                {
                    // Each restore point gets its own pass over every node, so any one restore
                    // point can mark a server disabled.
                    serverTreeList.NodesIterator.DoOperation(new TransportToServerDisableTreeListNodes(rp, sourceHost, sourceVersion, hostType));
                }
            }
            // Called once by hand so the OK button starts in the right state. The handler ignores
            // its arguments, so passing null is fine.
            serverTreeList_FocusedNodeChanged(this, null);
        }

        /// <summary>
        /// The address of the chosen server.
        /// </summary>
        public string SelectedServerName { get; private set; }

        private void AddFolder(XmlConnectionFolder folder, int parentId)
        {
            if (folder == null)
            {
                return;
            }
            foreach (XmlConnectionFolder sub in folder.SubFolders)
            {
                // At each level, folders are added before servers. The false fills the hidden
                // isDisabled column, so every node starts enabled.
                TreeListNode node = serverTreeList.AppendNode(new object[] { sub.Name, false }, parentId, -1, -1, -1);
                node.Tag = sub;
                AddFolder(sub, node.Id);
            }
            foreach (XmlConnectionServer server in folder.Servers)
            {
                // The source server is left out of the tree, compared case-insensitively: a source
                // of SERVER1 hides a saved server1.
                if (string.Equals(server.Address, sourceHost, StringComparison.InvariantCultureIgnoreCase))
                {
                    continue;
                }
                TreeListNode node = serverTreeList.AppendNode(new object[] { server.ToString(), false }, parentId, -1, -1, -1);
                node.Tag = server;
            }
        }

        private XmlConnectionServer SelectableServer
        {
            get
            {
                TreeListNode node = serverTreeList.FocusedNode;
                // Gives null when nothing is focused, when a folder node is focused, or when the
                // node's hidden isDisabled value is true.
                if (node == null || !(node.Tag is XmlConnectionServer) || Convert.ToBoolean(node["isDisabled"]))
                {
                    return null;
                }
                return (XmlConnectionServer)node.Tag;
            }
        }

        private void serverTreeList_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            btnOK.Enabled = SelectableServer != null;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Checked again here so that SelectedServerName is only ever set from an enabled
            // server node.
            XmlConnectionServer server = SelectableServer;
            if (server == null)
            {
                return;
            }
            SelectedServerName = server.Address;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void InitializeComponent()
        {
            this.serverTreeList = new TreeList();
            this.colName = new TreeListColumn();
            this.colDisabled = new TreeListColumn();
            this.btnOK = new CompButton();
            this.btnCancel = new CompButton();
            ((System.ComponentModel.ISupportInitialize)(this.serverTreeList)).BeginInit();
            this.SuspendLayout();
            this.colName.Caption = "Server";
            this.colName.FieldName = "Name";
            this.colName.Name = "colName";
            this.colName.OptionsColumn.AllowEdit = false;
            this.colName.Visible = true;
            this.colName.VisibleIndex = 0;
            this.colDisabled.Caption = "isDisabled";
            this.colDisabled.FieldName = "isDisabled";
            this.colDisabled.Name = "colDisabled";
            this.colDisabled.Visible = false;
            this.serverTreeList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.serverTreeList.Columns.AddRange(new TreeListColumn[] { this.colName, this.colDisabled });
            this.serverTreeList.Location = new Point(12, 12);
            this.serverTreeList.Name = "serverTreeList";
            this.serverTreeList.Size = new Size(336, 250);
            this.serverTreeList.FocusedNodeChanged += new FocusedNodeChangedEventHandler(this.serverTreeList_FocusedNodeChanged);
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.Location = new Point(192, 272);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.Text = "&OK";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(273, 272);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.Text = "&Cancel";
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(360, 307);
            this.Controls.Add(this.serverTreeList);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectServerDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Transport to Server";
            ((System.ComponentModel.ISupportInitialize)(this.serverTreeList)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
