/*
 * Shows the saved server-connection tree (folders, Windows servers and VMware servers) in a
 * DevExpress TreeList and keeps that view in step with the XmlConnectionStore model.
 * LoadServerList rebuilds the tree from XmlConnectionStore.Root under one top node. Each node's
 * Tag holds its model item, and every handler reads it back through GetNodeDataTag. The add,
 * rename, remove, create-folder, expand/collapse and drag-drop handlers change the model and the
 * tree together, then persist through SaveXmlConnectionStore. The attached IRMGlobalDataSource
 * names the current server; its ServerChanged event drives icon refreshes, and that host also
 * decides bold text and the selection flag passed to menu items. LoadServerList must run before
 * anything that reads serverTreeList.Nodes[0].
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using Galnoren.Common.Logging;
using ReplayManagerExplorer.UI.Dialogs;
using ReplayManagerCommon.UI;
using ReplayManagerExplorer.Extensions.Common;

using NormeNia;

namespace ReplayManagerExplorer.UI.Controls
{
    /// <summary>
    /// Hosts the server tree and its popup menu, and satisfies IRMDataSourceCapable through
    /// RMDataSource and SetRmDataSurce.
    /// </summary>
    public class ServerListControl : UserControl, IRMDataSourceCapable
    {
        /// <summary>
        /// Values work as bit flags, so Any equals SiblingOnly | ChildOnly. GetAllowedDropTypes
        /// turns a request for Any into ChildOnly, so a drop check ends in None, SiblingOnly or
        /// ChildOnly.
        /// </summary>
        private enum DropType { None = 0x00, SiblingOnly = 0x01, ChildOnly = 0x02, Any = 0x03 }

        /// <summary>
        /// The single top-level node appended by LoadServerList; every loaded folder and server
        /// hangs below it. Its Tag stays null, so GetNodeDataTag maps it to
        /// XmlConnectionStore.Root. The menu, drag and drop code compare against it by reference to
        /// offer add items, block dragging and force child drops.
        /// </summary>
        TreeListNode loadNode;
        /// <summary>
        /// Caller-supplied menu items from AddRightClickMenuItem; FillServerPopupMenu appends each
        /// of them for every folder and server node whose item has a parent.
        /// </summary>
        private List<RightClickMenuItem> buttons = new List<RightClickMenuItem>();
        RightClickMenuItem removeServerRightClickMenuItem;
        RightClickMenuItem removeFolderRightClickMenuItem;
        RightClickMenuItem addServerRightClickMenu;
        RightClickMenuItem addFolderRightClickMenu;
        RightClickMenuItem renameFolderRightClickMenuItem;

        /// <summary>
        /// These indexes point into imageListServer and must stay aligned with the order of the
        /// SetKeyName calls in InitializeComponent. Servers use one image while they are the
        /// current server and another otherwise; folders use open or closed.
        /// </summary>
        readonly int AddServerImageIndex = 0;
        readonly int ConnectedWinServerIconIndex = 1;
        readonly int UnconnectedWinServerIconIndex = 3;
        readonly int ConnectedVMwareServerIconIndex = 7;
        readonly int UnconnectedVMwareServerIconIndex = 6;
        readonly int OpenFolderIconIndex = 4;
        readonly int ClosedFolderIconIndex = 5;

        /// <summary>
        /// True only while LoadServerList fills the tree, so AfterExpand and AfterCollapse do not
        /// write folder state back and save the store for each node expanded during loading.
        /// </summary>
        bool loading = false;
        /// <summary>
        /// Outcome of the latest drag check. BeforeDragNode and CalcNodeDragImageIndex write it,
        /// and DragOver and DragDrop read it to pick the drag effect.
        /// </summary>
        private DropType allowDrag = DropType.None;

        private System.ComponentModel.IContainer components;
        private DevExpress.XtraTreeList.TreeList serverTreeList;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1;
        private DevExpress.XtraBars.PopupMenu serverPopupMenu;
        private System.Windows.Forms.ImageList imageListServer;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn2;

        /// <summary>
        /// Initializes a new instance of the <see cref="ServerListControl"/> class.
        /// </summary>
        public ServerListControl()
        {
            InitializeComponent();

            // Assigned here because the DefaultValue attributes on these properties only describe
            // the default to the designer and do not set it.
            AllowServersToBeAdded = true;
            AllowServersToBeDeleted = true;

            // Shown for every selection state; it routes to popupMenuRemoveServer_ItemClick and so
            // to RemoveServer, the same path as the folder variant below.
            removeServerRightClickMenuItem = new RightClickMenuItem(new EventHandler<ItemClickNodeEventArgs>(popupMenuRemoveServer_ItemClick))
            {
                ShowForNodeType = NodeMenuType.Server | NodeMenuType.Folder,
                ShowForServerSelectionType = ServerMenuAssociation.ShowForAll,
                FormatString = "Remove {0}"
            };

            // Same handler and text as the server variant, but flagged to hide when the node is
            // the selected server; FillServerPopupMenu uses this one for folders.
            removeFolderRightClickMenuItem = new RightClickMenuItem(new EventHandler<ItemClickNodeEventArgs>(popupMenuRemoveServer_ItemClick))
            {
                ShowForNodeType = NodeMenuType.Server | NodeMenuType.Folder,
                ShowForServerSelectionType = ServerMenuAssociation.HideForSelectedServer,
                FormatString = "Remove {0}"
            };

            // Add Server and Create Folder are flagged for the add-new node and folders, which are
            // the only nodes FillServerPopupMenu offers them on.
            addServerRightClickMenu = new RightClickMenuItem(new EventHandler<ItemClickNodeEventArgs>(popupMenuAddServer_ItemClick))
            {
                ShowForNodeType = NodeMenuType.AddNewItem | NodeMenuType.Folder,
                ShowForServerSelectionType = ServerMenuAssociation.ShowForAll,
                FormatString = "Add Server"
            };

            addFolderRightClickMenu = new RightClickMenuItem(new EventHandler<ItemClickNodeEventArgs>(popupMenuCreateFolder_ItemClick))
            {
                FormatString = "Create Folder",
                ShowForServerSelectionType = ServerMenuAssociation.ShowForAll,
                ShowForNodeType = NodeMenuType.AddNewItem | NodeMenuType.Folder
            };

            // One rename item serves both folders and servers; popupMenuRenameFolder_ItemClick
            // branches on the tag's type.
            renameFolderRightClickMenuItem = new RightClickMenuItem(new EventHandler<ItemClickNodeEventArgs>(popupMenuRenameFolder_ItemClick))
            {
                FormatString = "Rename {0}",
                ShowForServerSelectionType = ServerMenuAssociation.ShowForAll,
                ShowForNodeType = NodeMenuType.Server | NodeMenuType.Folder
            };
        }

        /// <summary>
        /// Gets the server tree list.
        /// </summary>
        /// <value>The server tree list.</value>

        public TreeList ServerTreeList
        {
            get
            {
                return this.serverTreeList;
            }
        }

        /// <summary>
        /// Gets or sets the RME main ribbon.
        /// </summary>
        /// <value>The RME main ribbon.</value>
        public ExplorerMainRibbon RMEMainRibbon { get; set; }

        /// <summary>
        /// Verifies the server.
        /// </summary>
        /// <param name="selectServer">The select server.</param>
        /// <returns></returns>
        private static ServerConnection VerifyServer(string selectServer)
        {
            // Maps the outcome of a ping to a ServerConnection value instead of throwing. A null
            // or empty name returns Unknown with no network call, and a false ping result becomes
            // ConnectionRefused. The ping always uses the Windows host type.
            if (string.IsNullOrEmpty(selectServer))
                return ServerConnection.Unknown;

            try
            {
                if (ReplayManagerAPI.ReplayManagerService.Ping(selectServer, ReplayManagerAPI.ReplayManagerServiceHostType.Windows))
                    return ServerConnection.Available;
                else
                    return ServerConnection.ConnectionRefused;
            }
            catch (System.ServiceModel.EndpointNotFoundException ex)
            {
                // A missing endpoint counts as a refused connection and is logged with its message
                // and the target name.
                Logger.WriteLog("Exception caught during server verification: System.ServiceModel.EndpointNotFoundException: {0}, {1}",
                    ex.Message,
                    selectServer);
                return ServerConnection.ConnectionRefused;
            }
            catch (ReplayManagerAPI.Exceptions.RMAuthorizationFailedException)
            {
                // An authorization failure means the service answered, so it maps to
                // CredentialsNeeded, which AddServerToMenu accepts the same as Available.
                return ServerConnection.CredentialsNeeded;
            }
            catch (ReplayManagerAPI.Exceptions.RMCredentialsRequiredException)
            {
                return ServerConnection.CredentialsNeeded;
            }
            catch (Exception ex)
            {
                // Any other exception is written to both the log and the event output and reported
                // as OtherError, which AddServerToMenu handles in its default branch.
                Logger.WriteLog("Exception caught during server verification '{0}':  {1}",
                    selectServer,
                    ex);
                Logger.WriteEvent("There was an unexpected exception while attempting to verify a new server '{0}'.  Exception: {1}",
                    selectServer,
                    ex.Message);
                return ServerConnection.OtherError;
            }
        }

        /// <summary>
        /// Updates the server list.
        /// </summary>
        public void UpdateExplorerServerList()
        {
            // Callers such as the ServerChanged handler may run off the UI thread; Invoke re-runs
            // this method on the control's thread and blocks until it finishes, so node images
            // change only on that thread.
            if (this.InvokeRequired)
            {
                Invoke(new Action(() => UpdateExplorerServerList()));
                return;
            }

            // Nodes[0] is the top node made by LoadServerList. The top node keeps its own image,
            // and only its descendants are refreshed.
            foreach (TreeListNode childNode in serverTreeList.Nodes[0].Nodes)
            {
                UpdateNodeImages(childNode);
            }
        }

        /// <summary>
        /// Recursively sets the icon of a node and its subtree from the item type. A server gets
        /// its connected icon when IsNodeSelected matches it to the data source's host, and the
        /// unconnected icon otherwise. A folder shows open when it is expanded or empty.
        /// </summary>
        private void UpdateNodeImages(TreeListNode node)
        {
            if (node == null)
                return;

            IXmlConnectionItem nodeData = GetNodeDataTag(node);

            // A tag that is not an IXmlConnectionItem yields null here, and then that node and its
            // subtree are skipped.
            if (nodeData == null)
                return;

            int indexVal;

            switch (nodeData.ItemType)
            {
                case ConnectionItemType.WinServer:
                    if (IsNodeSelected(node))
                        indexVal = ConnectedWinServerIconIndex;
                    else
                        indexVal = UnconnectedWinServerIconIndex;
                    break;
                case ConnectionItemType.Folder:
                    // An empty folder always shows the open icon. A folder holding two servers
                    // shows closed until the user expands it.
                    if (node.Nodes.Count == 0 || node.Expanded)
                        indexVal = OpenFolderIconIndex;
                    else
                        indexVal = ClosedFolderIconIndex;
                    break;
                case ConnectionItemType.VMwareServer:
                    if (IsNodeSelected(node))
                        indexVal = ConnectedVMwareServerIconIndex;
                    else
                        indexVal = UnconnectedVMwareServerIconIndex;
                    break;
                // Any other item type returns before the loop below, so nodes beneath it are not
                // visited.
                default:
                    return;
            }

            // Setting the select image as well keeps the icon unchanged when the node gains focus.
            node.ImageIndex = indexVal;
            node.SelectImageIndex = indexVal;

            foreach (TreeListNode childNode in node.Nodes)
            {
                UpdateNodeImages(childNode);
            }
        }

        /// <summary>
        /// Loads the server list from the connection store.  The context menu and server list in the tree view is populated from the stored data.
        /// </summary>
        public void LoadServerList()
        {
            // Locks on the control so two reloads cannot interleave clearing and appending; the
            // other mutating methods lock serverTreeList instead.
            lock (this)
            {
                // Clearing removes every node, including any hidden by HideServer, before the tree
                // is rebuilt.
                serverTreeList.Nodes.Clear();

                // The top node's caption depends on whether adding is allowed. The format
                // condition in InitializeComponent shades the row whose text is exactly " ... Add
                // Server", so only the adding variant is highlighted.
                if (this.AllowServersToBeAdded)
                    loadNode = serverTreeList.AppendNode(new object[] { " ... Add Server" }, -1, AddServerImageIndex, AddServerImageIndex, AddServerImageIndex);
                else
                    loadNode = serverTreeList.AppendNode(new object[] { "Server List" }, -1, AddServerImageIndex, AddServerImageIndex, AddServerImageIndex);

                try
                {
                    // Reads the stored tree into XmlConnectionStore.Root. A missing file triggers
                    // the legacy upgrade instead. Any other failure is logged, the user is warned
                    // that changes will not persist, and loading goes on with whatever Root holds.
                    ReplayManagerCommon.UI.XmlConnectionStore.Load();
                }
                catch (System.IO.FileNotFoundException)
                {
                    ReplayManagerCommon.UI.Legacy.ConnectionItemBase.UpgradeToXml();
                    Logger.WriteLog("Connection Tree loaded from Registry rather than Xml.");
                }
                catch (Exception ex)
                {
                    Logger.WriteLog("Error {0:s}", ex.Message);
                    XtraMessageBox.Show(this.TopLevelControl, "Changes made to the Server Connection Tree will not be available in your next Replay Manager Explorer session.", "Read Only Server Connection List", MessageBoxButtons.OK);
                }

                TreeListNode addNode = loadNode;

                try
                {
                    // Set before any node is expanded so the expand handler skips saving. The
                    // finally block clears it and ends the update and sort even if
                    // LoadDataIntoTree throws.
                    loading = true;
                    //suspend the sorting and tree list redraws until we are finished loading the data.
                    serverTreeList.BeginSort();
                    serverTreeList.BeginUpdate();

                    // Fills the top node's subtree from the store root; the top node is then
                    // expanded so the first level is visible.
                    LoadDataIntoTree(ReplayManagerCommon.UI.XmlConnectionStore.Root, addNode);

                    addNode.Expanded = true;
                }
                finally
                {
                    serverTreeList.EndUpdate();
                    serverTreeList.EndSort();
                    loading = false;
                }

                // Focus lands on the top node after every reload.
                serverTreeList.FocusedNode = serverTreeList.Nodes[0];
            }
        }

        /// <summary>
        /// Loads the info into tree.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="parentNode">The parent node.</param>
        private void LoadDataIntoTree(XmlConnectionFolder data, TreeListNode parentNode)
        {
            // Works depth-first: each subfolder's node is created and its contents loaded before
            // its stored Expanded state is applied and its icon chosen. A folder's servers are
            // appended after its subfolders; the order shown on screen comes from
            // CompareNodeValues.
            foreach (XmlConnectionFolder subFolder in data.SubFolders)
            {
                TreeListNode currentNode = AddItemToMenu(subFolder, parentNode);
                LoadDataIntoTree(subFolder, currentNode);
                currentNode.Expanded = subFolder.Expanded;
                if (currentNode.Expanded)
                    currentNode.ImageIndex = OpenFolderIconIndex;
                else
                    currentNode.ImageIndex = ClosedFolderIconIndex;
            }

            foreach (XmlConnectionServer server in data.Servers)
            {
                AddItemToMenu(server, parentNode);
            }
        }

        /// <summary>
        /// Adds the right click menu item.
        /// </summary>
        /// <param name="item">The item.</param>
        public void AddRightClickMenuItem(RightClickMenuItem item)
        {
            // Items keep call order; adding the same item twice lists it twice in the menu.
            buttons.Add(item);
        }

        /// <summary>
        /// Adds an item to the tree list.
        /// </summary>
        /// <param name="item">The item to add to the list.</param>
        /// <param name="parent">The parent node in the tree.  If item should be at the root level pass null.</param>
        public TreeListNode AddItemToMenu(IXmlConnectionItem item, TreeListNode parent)
        {
            // Creates one unbound node for a folder or server, stores the item in its Tag and
            // returns the node. Any other item type gets no node, and the method returns null.
            TreeListNode node = null;
            // A null parent is sent as id 0 rather than -1, so the new node is placed under the
            // node with id 0; KeyDown treats that same id as the top node.
            int parentNodeId = parent == null ? 0 : parent.Id; //make the new node a child of the parent item, add to 0 if it is the root
            // -1 marks an item type this method does not display; it is checked below before
            // appending.
            int index = -1;
            string label = string.Empty;

            // BeginUnboundLoad and EndUnboundLoad bracket the append. EndUnboundLoad sits in
            // finally, so an exception from ToString cannot leave the tree in load mode.
            serverTreeList.BeginUnboundLoad();
            try
            {
                switch (item.ItemType)
                {
                    case ConnectionItemType.Folder:
                        label = item.Name;
                        index = OpenFolderIconIndex;
                        break;
                    case ConnectionItemType.WinServer:
                        // Servers are labeled with the item's ToString and folders with their
                        // Name; the rename handler writes back the same forms.
                        label = item.ToString();
                        index = UnconnectedWinServerIconIndex;
                        break;
                    case ConnectionItemType.VMwareServer:
                        label = item.ToString();
                        index = UnconnectedVMwareServerIconIndex;
                        break;
                }

                if (index != -1)
                {
                    node = serverTreeList.AppendNode(new object[] { label }, parentNodeId, index, index, index);
                    // Every other method recovers the model item from this Tag through
                    // GetNodeDataTag.
                    node.Tag = item;
                }
            }
            finally
            {
                serverTreeList.EndUnboundLoad();
            }

            return node;
        }

        /// <summary>
        /// Method called to add a server to the tree list.  A dialog is called to prompt for the new server and then a connection is attempted.
        /// </summary>
        /// <returns></returns>
        public TreeListNode AddServerToMenu(TreeListNode node)
        {
            // Returns the new node. It returns null when adding is disabled, the dialog is
            // cancelled, the name is empty, the server cannot be reached or the entry is a
            // duplicate.
            if (AllowServersToBeAdded == false)
            {
                Logger.WriteLogDebug("AllowServersToBeAdded is false.");
                return null;
            }

            using (ServerFolderInputTextDialog inputDlg = new ServerFolderInputTextDialog())
            {
                if (inputDlg.ShowDialog() == DialogResult.OK)
                {
                    if (string.IsNullOrEmpty(inputDlg.InputText))
                        return null;

                    string serverAlias = inputDlg.ServerAlias;
                    string serverName = inputDlg.InputText;

                    // The node's tag must be a folder. A null node or the top node maps to the
                    // store root, and Add Server is offered only on the top node and on folders;
                    // any other tag type makes this cast throw.
                    var parentFolder = (XmlConnectionFolder)GetNodeDataTag(node);

                    // The server is pinged before anything is stored, on the calling thread, so
                    // the UI waits for the ping. CredentialsNeeded passes because the service did
                    // answer.
                    ServerConnection connect = VerifyServer(serverName);
                    switch (connect)
                    {
                        case ServerConnection.CredentialsNeeded:
                        case ServerConnection.Available:
                            lock (serverTreeList)
                            {
                                // The store is searched with both the alias and the address; any
                                // non-null result is treated as a duplicate and nothing is added.
                                XmlConnectionServer newConServ = XmlConnectionStore.FindServer(name: serverAlias, address: serverName);
                                if (newConServ == null)
                                {
                                    // New entries start with rememberPassword set to 0.
                                    newConServ = new XmlConnectionServer(
                                       parent: parentFolder,
                                       name: serverAlias,
                                       address: serverName,
                                       rememberPassword: 0);
                                    parentFolder.Servers.Add(newConServ);

                                    // The item joins its folder in the model before its node is
                                    // created under the clicked node. Then the node is focused and
                                    // the store saved, so on return the tree, the model and the
                                    // file agree.
                                    TreeListNode subnode = AddItemToMenu(newConServ, node);
                                    serverTreeList.FocusedNode = subnode;
                                    SaveXmlConnectionStore();                                    
                                    return subnode; //exit cause we are done                            
                                }
                                else
                                {
                                    XtraMessageBox.Show(this.TopLevelControl, string.Format("The requested server name {0:s} or server alias {1:s} already exists.", serverName, serverAlias),
                                        "Specified Server Name Already Exists", MessageBoxButtons.OK);
                                }
                            }
                            // A duplicate falls out of the switch and reaches the null return.
                            break;
                        case ServerConnection.ConnectionRefused:
                            XtraMessageBox.Show(this.TopLevelControl, "The connection was refused by the server.  The address or server name could be wrong, the ReplayManagerService is not running on the machine, or something is blocking the connection to port 27444 on the target machine, such as a firewall. ",
                                "Connection refused by server", MessageBoxButtons.OK);
                            break;                      
                        // Unknown, returned for an empty name, and OtherError share this generic
                        // message.
                        case ServerConnection.Unknown:
                        default:
                            XtraMessageBox.Show(this.TopLevelControl, "An error occured while connecting to the server.  Please check the settings and try again.",
                                         "Unable to Connect to server", MessageBoxButtons.OK);
                            break;
                    }
                }
            }

            return null; //default no add.
        }

        /// <summary>
        /// Adds under the store root: GetNodeDataTag(null) returns Root, and AddItemToMenu puts the
        /// node under id 0.
        /// </summary>
        public TreeListNode AddServerToMenu()
        {
            return AddServerToMenu(null);
        }

        /// <summary>
        /// Called by the context menu to remove a selected server from the tree view. 
        /// </summary>
        public void RemoveServer(TreeListNode node)
        {
            // Closes the popup and asks for confirmation. If the current server is being removed
            // it disconnects first. It then removes the item from the model and the node from the
            // tree, clears cached credentials for the address and saves.
            HidePopup();

            IXmlConnectionItem connData = GetNodeDataTag(node);
            // Folders keep itemAddress empty and their prompt fills only {0}; for servers the {1}
            // placeholder shows the address.
            string itemName = connData.Name;
            string itemAddress = string.Empty;

            string removeMsg = @"Are you sure you want to remove {0} from the server list?";
            if (connData.GetType() == typeof(XmlConnectionServer))
            {
                itemAddress = ((XmlConnectionServer)connData).Address;
                removeMsg = "Are you sure you want to remove {0} ({1}) from the server list?";
            }

            // The warnings are appended to the template before formatting, so the placeholders
            // survive. For a folder "Lab" that has children the prompt reads "Are you sure you
            // want to remove Lab from the server list?  All subnodes will also be removed.  This
            // operation cannot be undone."
            if (connData.ChildCount > 0)
            {
                Logger.WriteLog("ConnectionBaseItem has children while node does not.");
                removeMsg = string.Format("{0}  All subnodes will also be removed.", removeMsg);
            }

            removeMsg = string.Format("{0}  This operation cannot be undone.", removeMsg);

            IXmlConnectionItem item = GetNodeDataTag(node);
            if (XtraMessageBox.Show(this.TopLevelControl, string.Format(removeMsg, itemName, itemAddress), string.Format("Remove {0}", item.ItemType), MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                if (connData.GetType() == typeof(XmlConnectionServer))
                {
                    // When a main ribbon is attached and the removed server is the current one,
                    // the client disconnects before the entry disappears.
                    if (ExplorerMainRibbon.CurrentServer.Equals(itemAddress) && RMEMainRibbon != null)
                        RMEMainRibbon.DisconnectFromServer();
                }
                else
                {
                    // For a folder, the store is searched under that folder for the current
                    // server's address, and a hit also disconnects.
                    if (XmlConnectionStore.FindServer((XmlConnectionFolder)connData, string.Empty, ExplorerMainRibbon.CurrentServer) != null && RMEMainRibbon != null)
                        RMEMainRibbon.DisconnectFromServer();
                }

                lock (serverTreeList)
                {
                    // An item with no parent is treated as the store root; removing it resets the
                    // whole store instead of editing a parent list.
                    XmlConnectionFolder fldr = connData.Parent;
                    if (fldr == null)
                        XmlConnectionStore.Reset();
                    else
                    {
                        if (connData.ItemType == ConnectionItemType.Folder)
                            fldr.SubFolders.Remove((XmlConnectionFolder)connData);
                        else if (connData.ItemType == ConnectionItemType.WinServer)
                            fldr.Servers.Remove((XmlConnectionServer)connData);
                        else if (connData.ItemType == ConnectionItemType.VMwareServer)
                            fldr.Servers.Remove((XmlConnectionServer)connData);
                    }

                    (node.ParentNode != null ? node.ParentNode.Nodes : serverTreeList.Nodes).Remove(node);

                    //remove any cached pws
                    new CredentialsDialog(itemAddress, null).Delete();
                    // The data source's authentication is dropped by address as well; for a folder
                    // the address passed is empty.
                    RMGlobalDataSource.GetInstance().RemoveAuthentication(itemAddress);

                    SaveXmlConnectionStore();
                }
            }
        }

        /// <summary>
        /// Saves the XML connection store.
        /// </summary>
        private void SaveXmlConnectionStore()
        {
            // Only IOException is caught and turned into the read-only warning; any other
            // exception from Save reaches the caller.
            try
            {
                XmlConnectionStore.Save();
            }
            catch (System.IO.IOException)
            {
                XtraMessageBox.Show(this.TopLevelControl, "Changes made to the Server Connection Tree will not be available in your next Replay Manager Explorer session.", "Read Only Server Connection List", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Hides the server in the explorer.  This is called when the explorer determines that it can't connect to the indicated server.
        /// </summary>
        /// <param name="name">The name.</param>
        public void HideServer(string name)
        {
            // Matches on address, ignoring case, and hides only the first match in depth-first
            // order. The node stays in the tree and in the store, so a reload shows it again.
            lock (serverTreeList)
            {
                TreeListNode node = FindFirstServerNodeByName(name);

                if (node != null)
                    node.Visible = false;
            }
        }

        /// <summary>
        /// Hides the popup menu.
        /// </summary>
        public void HidePopup()
        {
            this.serverPopupMenu.HidePopup();
        }

        /// <summary>
        /// Gets the focused node.
        /// </summary>
        /// <value>The focused node.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public TreeListNode FocusedNode
        {
            get
            {
                return this.serverTreeList.FocusedNode;
            }
        }

        /// <summary>
        /// Calculates the hit info.
        /// </summary>
        /// <param name="pt">The pt.</param>
        /// <returns></returns>
        public TreeListHitInfo CalcHitInfo(Point pt)
        {
            // Expects a point in the tree list's client coordinates.
            return this.serverTreeList.CalcHitInfo(pt);
        }

        /// <summary>
        /// Gets or sets the parent Ribbon object.
        /// </summary>
        [DefaultValue(""), Category("Manager"), Description("Gets the ribbon control which owns the popup menu."), RefreshProperties(RefreshProperties.All)]
        public DevExpress.XtraBars.Ribbon.RibbonControl Ribbon
        {
            get { return serverPopupMenu.Ribbon; }
            set
            {
                serverPopupMenu.Ribbon = value;
            }

        }

        /// <summary>
        /// Gets or sets a value indicating whether [allow servers to be added].
        /// </summary>
        /// <value><c>true</c> if [allow servers to be added]; otherwise, <c>false</c>.</value>
        [DefaultValue(true), Category("Customization"), Description("Defines whether the Add Server menu item is shown.")]
        public bool AllowServersToBeAdded { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [allow servers to be deleted].
        /// </summary>
        /// <value><c>true</c> if [allow servers to be deleted]; otherwise, <c>false</c>.</value>
        [DefaultValue(true), Category("Customization"), Description("Defines whether servers are allowed to be deleted.")]
        public bool AllowServersToBeDeleted { get; set; }

        /// <summary>
        /// Gets or sets the allow drag drop rearrange.
        /// </summary>
        /// <value>The allow drag drop rearrange.</value>
        [DefaultValue(false), Category("Customization"), Description("Defines whether the nodes can be dragged and dropped in order to rearrange them.")]
        public bool AllowDragDropRearrange { get; set; }

        /// <summary>
        /// Occurs when the Item is clicked.
        /// </summary>
        public event NodeClickEventHandler ItemClick;

        /// <summary>
        /// Occurs when the Item is renamed.
        /// </summary>
        public event NodeClickEventHandler ItemRename;

        /// <summary>
        /// Creates a subfolder under the clicked folder, or under the root when the top node was
        /// clicked. A name already used by a sibling folder is refused. The folder is added to the
        /// model, shown in the tree and saved.
        /// </summary>
        private void popupMenuCreateFolder_ItemClick(object sender, ItemClickNodeEventArgs e)
        {
            HidePopup();

            XmlConnectionFolder pFolder = (XmlConnectionFolder)GetNodeDataTag(e.Node);
            string fldrName = string.Empty;

            using (ServerFolderInputTextDialog dlg = new ServerFolderInputTextDialog())
            {
                dlg.ConfigureForNewFolder();

                if (dlg.ShowDialog() == DialogResult.OK && !String.IsNullOrEmpty(dlg.InputText))
                {
                    fldrName = dlg.InputText;

                    // Only subfolders are checked, so a folder may share its name with a server in
                    // the same folder.
                    if (pFolder.SubFolderExists(fldrName))
                    {
                        XtraMessageBox.Show(this.TopLevelControl, "An item with that name already exists.", "Item Already Exists", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    XmlConnectionFolder newFldr = new XmlConnectionFolder(pFolder, fldrName);
                    pFolder.SubFolders.Add(newFldr);
                    AddItemToMenu(newFldr, e.Node);

                    SaveXmlConnectionStore();
                }
            }
        }

        private void popupMenuAddServer_ItemClick(object sender, ItemClickNodeEventArgs e)
        {
            HidePopup();
            AddServerToMenu(e.Node);
        }

        private void popupMenuRemoveServer_ItemClick(object sender, ItemClickNodeEventArgs e)
        {
            HidePopup();
            RemoveServer(e.Node);
        }

        /// <summary>
        /// Renames a server or a folder. A server gets a new alias and address; a folder gets a new
        /// name that is unique among its siblings. Nothing changes when the dialog is cancelled, a
        /// field is empty or the name is unchanged.
        /// </summary>
        private void popupMenuRenameFolder_ItemClick(object sender, ItemClickNodeEventArgs e)
        {
            HidePopup();

            IXmlConnectionItem item = GetNodeDataTag(e.Node);

            XmlConnectionFolder pFolder = item.Parent;
            string fldrName = string.Empty;

            using (ServerFolderInputTextDialog dlg = new ServerFolderInputTextDialog())
            {
                if (item.GetType() == typeof(XmlConnectionServer))
                {
                    dlg.ConfigureForRenameServer(item.Name, ((XmlConnectionServer)item).Address);

                    // The alias must differ from the current name; an edit that changes only the
                    // address while keeping the alias is dropped.
                    if (dlg.ShowDialog() == DialogResult.OK && !String.IsNullOrEmpty(dlg.ServerAlias) && !String.IsNullOrEmpty(dlg.InputText) && !item.Name.Equals(dlg.ServerAlias))
                    {
                        //check the alias and make sure it is unique
                        if (XmlConnectionStore.FindServer(name: dlg.ServerAlias, address: string.Empty) == null)
                        {
                            item.Name = dlg.ServerAlias;
                            ((XmlConnectionServer)item).Address = dlg.InputText;
                            e.Node.SetValue(0, item.ToString()); //do not update the server property at this point or it will break the link                        
                            SaveXmlConnectionStore();

                            // Listeners get the node and an empty point, while ItemClick passes
                            // the mouse position.
                            if (ItemRename != null)
                                if (e.Node != null)
                                    ItemRename(this,
                                     new NodeClickEventArgs(e.Node, new System.Drawing.Point()));
                        }
                        else
                        {
                            XtraMessageBox.Show(this.TopLevelControl, string.Format("The requested server alias {0:s} already exists.", dlg.ServerAlias),
                                "Specified Server Alias Already Exists", MessageBoxButtons.OK);
                            return; //we are done we can't rename
                        }
                    }
                }
                else
                {
                    dlg.ConfigureForRenameFolder(item.Name);

                    // pFolder is the item's parent. Rename is offered only on items that have a
                    // parent, so pFolder is set here.
                    if (dlg.ShowDialog() == DialogResult.OK && !String.IsNullOrEmpty(dlg.InputText) && !item.Name.Equals(dlg.InputText))
                    {
                        fldrName = dlg.InputText;

                        if (pFolder.SubFolderExists(fldrName))
                        {
                            XtraMessageBox.Show(this.TopLevelControl, "An item with that name already exists.", "Item Already Exists", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }

                        item.Name = fldrName;
                        e.Node.SetValue(0, fldrName);
                        SaveXmlConnectionStore();
                    }
                }
            }
        }

        /// <summary>
        /// A right click hit-tests in client coordinates, fills the menu for the hit node and shows
        /// it at the screen mouse position only when FillServerPopupMenu returns true. Any other
        /// button raises ItemClick for the node under the mouse.
        /// </summary>
        private void serverTreeList_MouseClick(object sender, MouseEventArgs e)
        {
            TreeList tl = (TreeList)sender;

            if (e.Button == MouseButtons.Right)
            {
                Point p = new Point(e.X, e.Y);
                Point ppMenu = Control.MousePosition;
                TreeListHitInfo hi = serverTreeList.CalcHitInfo(p);

                // Only a cell or row-indicator hit opens the menu; empty space below the nodes
                // does not.
                if ((hi.HitInfoType == HitInfoType.Cell || hi.HitInfoType == HitInfoType.RowIndicator) && FillServerPopupMenu(hi.Node))
                {
                    serverPopupMenu.ShowPopup(ppMenu);
                }
            }
            else
            {
                // The hit position is Control.MousePosition converted to client coordinates rather
                // than the event's X and Y; ItemClick receives the screen position.
                Point mpos = Control.MousePosition;
                Point cp = serverTreeList.PointToClient(mpos);
                TreeListHitInfo hi = serverTreeList.CalcHitInfo(cp);
                TreeListNode node = hi.Node;            

                if (ItemClick != null)
                {
                    if (node != null)
                        ItemClick(this, new NodeClickEventArgs(node, mpos));
                }
            }
        }

        private void serverTreeList_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Apps)
            {
                lock (serverTreeList)
                {
                    // The Apps key opens the menu for the focused node, except for the node with
                    // id 0.
                    if (serverTreeList.FocusedNode != null && serverTreeList.FocusedNode.Id == 0)
                    {
                        return;
                    }
                    FillServerPopupMenu(serverTreeList.FocusedNode);
                    // The point at (Width, 0) in client coordinates, the tree's top-right corner,
                    // is converted to screen coordinates for the popup.
                    serverPopupMenu.ShowPopup(serverTreeList.PointToScreen(new Point(serverTreeList.Width, 0)));
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Two styling modes. Without a main ribbon, rows whose isDisabled column holds true get
        /// gray text. With a ribbon, the current server's row is drawn bold.
        /// </summary>
        private void serverTreeList_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
        {
            if (this.RMEMainRibbon == null)
            {
                //Styles for the converged Replay Manager
                if ((e.Node.GetValue("isDisabled") != null) &&
                   ((bool)e.Node.GetValue("isDisabled") == true))
                {
                    e.Appearance.ForeColor = System.Drawing.SystemColors.GrayText;
                }
            }
            else
            {
                if (e == null || RMDataSource == null || e.Node == null || String.IsNullOrEmpty(RMDataSource.ServerHostName))
                    return;

                // A new bold Font is built from the current one each time the cell is styled.
                if (IsNodeSelected(e.Node))
                    e.Appearance.Font = new Font(e.Appearance.Font, FontStyle.Bold);
            }
        }

        /// <summary>
        /// Orders sibling nodes. The LoadTreeNode type comes first, then folders, then other types
        /// with the higher enum value first. Items of the same type compare by Name using
        /// culture-aware string.Compare. A null node or null tag sorts first, and Descending
        /// reverses the order.
        /// </summary>
        private void serverTreeList_CompareNodeValues(object sender, CompareNodeValuesEventArgs e)
        {
            if (e.SortOrder == System.Windows.Forms.SortOrder.None)
                return;

            if (e.Node1 == e.Node2)
            {
                e.Result = 0; //nodes are the same cannot be compared
                return;
            }

            int result = 0;
            if (e.Node1 == null) //Null should be less then node two
            {
                result = -1;
            }
            else if (e.Node2 == null) //node 1 is not null and node two is so node 1 should be greater then node 2
            {
                result = 1;
            }
            else
            {
                IXmlConnectionItem node1 = GetNodeDataTag(e.Node1);
                IXmlConnectionItem node2 = GetNodeDataTag(e.Node2);

                if (node1 == null) //Node1 tage is null but node two is not
                {
                    result = -1;
                }
                else if (node2 == null) //Node 1 is not null and node 2 is so node 1 should be greater then node 2
                {
                    result = 1;
                }
                else
                    if (node1.ItemType == node2.ItemType)
                    {
                        // Names compare culture-aware; "Web1" comes before "web2" because the
                        // digits decide once case is set aside.
                        result = string.Compare(node1.Name, node2.Name);
                    }
                    else
                    {
                        //Show the add Server node on top.

                        if (node1.ItemType == ConnectionItemType.LoadTreeNode)
                        {
                            // Between two different non-folder types, such as a Windows and a
                            // VMware server, the one with the greater ItemType value goes first.
                            result = -1;
                        }
                        else if (node2.ItemType == ConnectionItemType.LoadTreeNode)
                        {
                            result = 1;
                        }
                        else
                        {
                            //sort folders to the top
                            if (node1.ItemType == ConnectionItemType.Folder)
                                result = -1;
                            else if (node2.ItemType == ConnectionItemType.Folder)
                                result = 1;
                            else
                                //not same type and neither is a folder just go by type
                                result = node1.ItemType > node2.ItemType ? -1 : 1;
                        }
                    }
            }

            // Descending flips the sign; the column is set to Ascending in InitializeComponent.
            switch (e.SortOrder)
            {
                case System.Windows.Forms.SortOrder.Descending:
                    result = result * -1;
                    break;
            }

            e.Result = result;

        }

        /// <summary>
        /// In converged mode, meaning no main ribbon, a node whose isDisabled value is true cannot
        /// take focus.
        /// </summary>
        private void serverTreeList_BeforeFocusNode(object sender, BeforeFocusNodeEventArgs e)
        {
            if (this.RMEMainRibbon == null)
                if (e.Node != null && e.Node["isDisabled"] != null)
                    e.CanFocus = !(bool)e.Node["isDisabled"];
        }

        /// <summary>
        /// Writes the folder's new Expanded state to its model item, refreshes every icon so folder
        /// images follow, and saves the store on each toggle. It is skipped while loading.
        /// </summary>
        private void serverTreeList_AfterExpand(object sender, NodeEventArgs e)
        {
            if (!loading)
            {
                if (e.Node.Tag is XmlConnectionFolder)
                    ((XmlConnectionFolder)e.Node.Tag).Expanded = e.Node.Expanded;

                UpdateExplorerServerList();
                SaveXmlConnectionStore();
            }
        }

        /// <summary>
        /// Mirrors the expand handler for collapse, keeping the stored Expanded flag and the folder
        /// icon in step.
        /// </summary>
        private void serverTreeList_AfterCollapse(object sender, NodeEventArgs e)
        {
            if (!loading)
            {
                if (e.Node.Tag is XmlConnectionFolder)
                    ((XmlConnectionFolder)e.Node.Tag).Expanded = e.Node.Expanded;

                UpdateExplorerServerList();
                SaveXmlConnectionStore();
            }
        }

        /// <summary>
        /// True only for a server item whose Address equals the data source's ServerHostName,
        /// ignoring case. Folders compare against an empty address, which never matches because an
        /// empty host has already returned false.
        /// </summary>
        private bool IsNodeSelected(TreeListNode node)
        {
            IXmlConnectionItem item = GetNodeDataTag(node);
            if (item == null || RMDataSource == null || String.IsNullOrEmpty(this.RMDataSource.ServerHostName))
                return false;

            string addr = string.Empty;
            if (item.GetType() == typeof(XmlConnectionServer))
                addr = ((XmlConnectionServer)item).Address;

            return this.RMDataSource.ServerHostName.Equals(addr, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Rebuilds the popup menu for a node and returns whether it got any items. The top node
        /// gets Add Server and Create Folder. Folders with a parent get those when adding is
        /// allowed, plus the custom buttons, remove and rename. Servers get the custom buttons,
        /// remove and rename.
        /// </summary>
        private bool FillServerPopupMenu(TreeListNode node)
        {
            if (node == null) return false;

            bool isNodeSelected = IsNodeSelected(node);
            List<BarItem> newItems = new List<BarItem>();

            IXmlConnectionItem item = GetNodeDataTag(node);

            if (node == loadNode && this.AllowServersToBeAdded)
            {
                newItems.Add(addServerRightClickMenu.GetBarItem(node, isNodeSelected));
                newItems.Add(addFolderRightClickMenu.GetBarItem(node, isNodeSelected));
            }

            // Items without a parent get no further entries; RemoveServer treats such an item as
            // the root.
            if (item.Parent != null)
            {
                switch (item.ItemType)
                {
                    case ConnectionItemType.Folder:
                        if (this.AllowServersToBeAdded)
                        {
                            newItems.Add(addServerRightClickMenu.GetBarItem(node, isNodeSelected));
                            newItems.Add(addFolderRightClickMenu.GetBarItem(node, isNodeSelected));
                        }

                        foreach (var rcmItem in buttons)
                            newItems.Add(rcmItem.GetBarItem(node, isNodeSelected));

                        if (this.AllowServersToBeDeleted == true && removeServerRightClickMenuItem != null)
                            newItems.Add(removeFolderRightClickMenuItem.GetBarItem(node, isNodeSelected));

                        newItems.Add(renameFolderRightClickMenuItem.GetBarItem(node, isNodeSelected));
                        break;

                    case ConnectionItemType.WinServer:
                    case ConnectionItemType.VMwareServer:
                        foreach (var rcmItem in buttons)
                            newItems.Add(rcmItem.GetBarItem(node, isNodeSelected));

                        if (this.AllowServersToBeDeleted && removeServerRightClickMenuItem != null)
                            newItems.Add(removeServerRightClickMenuItem.GetBarItem(node, isNodeSelected));

                        newItems.Add(renameFolderRightClickMenuItem.GetBarItem(node, isNodeSelected));
                        break;
                }
            }

            // The old links are gathered into a list first, so ItemLinks is not being enumerated
            // while the disposals run.
            List<IDisposable> itemsToRemove = new List<IDisposable>();

            foreach (object obj in this.serverPopupMenu.ItemLinks)
            {
                if (obj is IDisposable)
                {
                    IDisposable disposable = (IDisposable)(obj);
                    itemsToRemove.Add(disposable);
                }
            }

            foreach (IDisposable disposable in itemsToRemove)
            {
                //reduce crash rate by double checking for null and adding a try block; callstacks
                //indicated this might prevent it from happening.
                try
                {
                    if (disposable != null)
                        disposable.Dispose();
                }
                catch
                {
                }
            }

            // ClearLinks runs after disposal, so the menu starts empty for the new items.
            this.serverPopupMenu.ClearLinks();

            // An empty list returns false so callers do not show an empty menu; MouseClick follows
            // this result.
            if (newItems == null || newItems.Count == 0)
                return false; // no context menu, return false since we shouldn't show an empty control

            // Null entries from GetBarItem are dropped before the items are added.
            newItems.RemoveAll(bi => bi == null);
            this.serverPopupMenu.AddItems(newItems.ToArray());
            return true;
        }

        /// <summary>
        /// Starts from Nodes[0], so the tree must already be loaded.
        /// </summary>
        private TreeListNode FindFirstServerNodeByName(string name)
        {
            TreeListNode rootNode = this.serverTreeList.Nodes[0];
            return FindFirstServerNodeByName(name, rootNode);
        }

        /// <summary>
        /// Searches pre-order and depth-first: a node is tested before its children, and children
        /// in tree order. It compares the server Address, not the alias, ignoring case.
        /// </summary>
        private static TreeListNode FindFirstServerNodeByName(string name, TreeListNode rootnode)
        {
            IXmlConnectionItem item = GetNodeDataTag(rootnode);

            if (item != null && item.GetType() == typeof(XmlConnectionServer))
            {
                if (string.Compare(((XmlConnectionServer)item).Address, name, StringComparison.InvariantCultureIgnoreCase) == 0)
                    return rootnode;
            }

            foreach (TreeListNode childNode in rootnode.Nodes)
            {
                TreeListNode ret = FindFirstServerNodeByName(name, childNode);
                if (ret != null)
                {
                    return ret;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the node data tag.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns></returns>
        public static IXmlConnectionItem GetNodeDataTag(TreeListNode node)
        {
            // A null node, or an untagged one such as the top node, maps to the store root, so
            // menu actions on the top node act on the root folder. A tag of any other type gives
            // null.
            if (node == null || node.Tag == null)
                return ReplayManagerCommon.UI.XmlConnectionStore.Root;

            return node.Tag as IXmlConnectionItem;
        }

        #region Drag and Drop Code
        /// <summary>
        /// Decides which drop is legal when dragNode is over targetNode. A request for Any becomes
        /// ChildOnly. Null nodes, a drop on itself or a request for None give None. The top node
        /// accepts only children, and items that cannot hold children accept only siblings. The
        /// destination parent is then refused if it is the current parent, if dragNode is an
        /// ancestor of the target, or if it already holds a child with the same display text.
        /// </summary>
        private DropType GetAllowedDropTypes(TreeListNode dragNode, TreeListNode targetNode, DropType requested)
        {
            DropType allow = requested;

            if (allow == DropType.Any)
                allow = DropType.ChildOnly;

            if (dragNode == null || targetNode == null || dragNode == targetNode || allow == DropType.None)
                return DropType.None;

            // The top node has no parent to drop beside, so only dropping into it is allowed.
            if (targetNode == loadNode)
                allow = DropType.ChildOnly;

            IXmlConnectionItem targetItem = GetNodeDataTag(targetNode);
            IXmlConnectionItem dragItem = GetNodeDataTag(dragNode);

            // Servers cannot hold children, so a drop onto one is turned into a drop beside it.
            if (targetNode != loadNode && !targetItem.SupportsChildItems)
                allow = DropType.SiblingOnly;

            // Example: server "db" in folder A is dragged onto server "web" in folder B. "web"
            // cannot hold children, so the drop is SiblingOnly and the destination is B. B is not
            // A, and "db" is not an ancestor of "web". If B holds no "DB", the result is
            // SiblingOnly.
            TreeListNode parentNode = allow == DropType.ChildOnly ? targetNode : targetNode.ParentNode;

            //Same folder, clear options
            if (dragNode.ParentNode == parentNode)
            {
                return DropType.None;
            }

            //Drag into a child folder? Exit
            TreeListNode parentCheckNode;
            // Walking up from the target catches a folder being dropped into its own subtree.
            for (parentCheckNode = targetNode.ParentNode; parentCheckNode != null; parentCheckNode = parentCheckNode.ParentNode)
            {
                if (parentCheckNode == dragNode)
                {
                    return DropType.None;
                }
            }

            //Dest folder already contains a node with the same display text? Exit.
            string dragItemName = dragNode.GetDisplayText(0);

            // Display text compares without case, so "Lab" and "lab" clash.
            foreach (TreeListNode childNode in parentNode.Nodes)
            {
                if (childNode.GetDisplayText(0).Equals(dragItemName, StringComparison.InvariantCultureIgnoreCase))
                {
                    return DropType.None;
                }
            }

            return allow;
        }

        private void serverTreeList_BeforeDragNode(object sender, BeforeDragNodeEventArgs e)
        {
            // The top node cannot be dragged. allowDrag starts at Any or None for the checks that
            // follow.
            if (e.Node == loadNode)
                e.CanDrag = false;

            allowDrag = e.CanDrag ? DropType.Any : DropType.None;
        }

        /// <summary>
        /// Runs after the tree has moved the node, and the model follows. The item leaves its old
        /// parent's list, its Parent becomes the new parent node's item (the store root under the
        /// top node), it joins that folder's list, and the store is saved.
        /// </summary>
        private void serverTreeList_AfterDragNode(object sender, NodeEventArgs e)
        {
            IXmlConnectionItem item = GetNodeDataTag(e.Node);

            //Store the object
            XmlConnectionServer cServer = null;
            XmlConnectionFolder cFolder = null;

            if (item.GetType() == typeof(XmlConnectionServer))
            {
                cServer = (XmlConnectionServer)item;
                item.Parent.Servers.Remove(cServer);
            }
            else if (item.GetType() == typeof(XmlConnectionFolder))
            {
                cFolder = (XmlConnectionFolder)item;
                item.Parent.SubFolders.Remove(cFolder);
            }

            //Change the parent, and add to the new parent
            XmlConnectionFolder newParent = null;

            // GetNodeDataTag on the new parent node must return a folder for this cast.
            if (e.Node.ParentNode != null)
                newParent = (XmlConnectionFolder)GetNodeDataTag(e.Node.ParentNode);

            item.Parent = newParent;

            if (item.GetType() == typeof(XmlConnectionServer))
                newParent.Servers.Add(cServer);
            else if (item.GetType() == typeof(XmlConnectionFolder))
                newParent.SubFolders.Add(cFolder);

            SaveXmlConnectionStore();
        }

        /// <summary>
        /// Recomputes the drop rule at each drag position. The tree proposes ImageIndex 0 for
        /// dropping into the target and 1 for dropping beside it. The proposal goes through
        /// GetAllowedDropTypes and the result is written back; -1 hides the indicator when the drop
        /// is refused.
        /// </summary>
        private void serverTreeList_CalcNodeDragImageIndex(object sender, CalcNodeDragImageIndexEventArgs e)
        {
            TreeListNode dragNode = e.DragArgs.Data.GetData(typeof(TreeListNode)) as TreeListNode;
            TreeListNode targetNode;

            Point p = serverTreeList.PointToClient(new Point(e.DragArgs.X, e.DragArgs.Y));
            targetNode = serverTreeList.CalcHitInfo(p).Node;

            DropType requestedAction = DropType.None;
            // Any other proposed index requests None, which GetAllowedDropTypes turns into a
            // refusal.
            if (e.ImageIndex == 0)
                requestedAction = DropType.ChildOnly;
            else if (e.ImageIndex == 1)
                requestedAction = DropType.SiblingOnly;

            // Kept in allowDrag so DragOver and DragDrop report the same decision as the
            // indicator.
            allowDrag = GetAllowedDropTypes(dragNode, targetNode, requestedAction);

            if (allowDrag == DropType.Any) //default to child unless requested action was sibling
                allowDrag = requestedAction;

            switch (allowDrag)
            {
                case DropType.SiblingOnly:
                    e.ImageIndex = 1;
                    break;
                case DropType.ChildOnly:
                    e.ImageIndex = 0;
                    break;
                default:
                    e.ImageIndex = -1;
                    break;
            }

        }

        private void serverTreeList_DragDrop(object sender, DragEventArgs e)
        {
            // Move is the only effect offered; DragDrop and DragOver read the same flag.
            e.Effect = allowDrag == DropType.None ? DragDropEffects.None : DragDropEffects.Move;
        }

        private void serverTreeList_DragOver(object sender, DragEventArgs e)
        {
            e.Effect = allowDrag == DropType.None ? DragDropEffects.None : DragDropEffects.Move;
        }
        #endregion

        /// <summary>
        /// Set only through SetRmDataSurce. Until then it is null, which IsNodeSelected and the
        /// cell styling treat as no current server.
        /// </summary>
        public IRMGlobalDataSource RMDataSource { get; private set; }

        /// <summary>
        /// Moves the ServerChanged subscription from the old source to the new one so only one
        /// source drives icon refreshes. ds must not be null, because it is subscribed to without a
        /// check.
        /// </summary>
        public void SetRmDataSurce(IRMGlobalDataSource ds)
        {
            if (this.RMDataSource != null)
                this.RMDataSource.ServerChanged -= RMDataSource_ServerChanged;

            this.RMDataSource = ds;

            this.RMDataSource.ServerChanged += RMDataSource_ServerChanged;
        }

        /// <summary>
        /// May fire on any thread; UpdateExplorerServerList marshals to the UI thread itself.
        /// </summary>
        private void RMDataSource_ServerChanged(object sender, ServerChangedEventArgs e)
        {
            this.UpdateExplorerServerList();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container, which owns the image list and the popup menu.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Designer-built layout. The second column is bound to the isDisabled field read by the
        /// cell styling and the focus check. The format condition shades the " ... Add Server" row.
        /// DragNodes and the Advanced drag mode feed the drag handlers above. The first column
        /// sorts Ascending, so CompareNodeValues decides node order. The image list order must
        /// match the icon index fields.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DevExpress.XtraTreeList.StyleFormatConditions.StyleFormatCondition styleFormatCondition1 = new DevExpress.XtraTreeList.StyleFormatConditions.StyleFormatCondition();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ServerListControl));
            this.treeListColumn1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.serverTreeList = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumn2 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.imageListServer = new System.Windows.Forms.ImageList(this.components);
            this.serverPopupMenu = new DevExpress.XtraBars.PopupMenu(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.serverTreeList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.serverPopupMenu)).BeginInit();
            this.SuspendLayout();
            // 
            // treeListColumn1
            // 
            this.treeListColumn1.Caption = "Servers";
            this.treeListColumn1.FieldName = "Servers";
            this.treeListColumn1.MinWidth = 35;
            this.treeListColumn1.Name = "treeListColumn1";
            this.treeListColumn1.OptionsColumn.AllowEdit = false;
            this.treeListColumn1.OptionsColumn.AllowMove = false;
            this.treeListColumn1.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn1.OptionsColumn.AllowSize = false;
            this.treeListColumn1.OptionsColumn.AllowSort = false;
            this.treeListColumn1.OptionsColumn.ShowInCustomizationForm = false;
            this.treeListColumn1.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            this.treeListColumn1.Visible = true;
            this.treeListColumn1.VisibleIndex = 0;
            // 
            // serverTreeList
            // 
            this.serverTreeList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn1,
            this.treeListColumn2});
            this.serverTreeList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.serverTreeList.DragNodesMode = DevExpress.XtraTreeList.TreeListDragNodesMode.Advanced;
            styleFormatCondition1.Appearance.BackColor = System.Drawing.Color.Azure;
            styleFormatCondition1.Appearance.BackColor2 = System.Drawing.Color.LightBlue;
            styleFormatCondition1.Appearance.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            styleFormatCondition1.Appearance.Options.UseBackColor = true;
            styleFormatCondition1.ApplyToRow = true;
            styleFormatCondition1.Column = this.treeListColumn1;
            styleFormatCondition1.Condition = DevExpress.XtraGrid.FormatConditionEnum.Equal;
            styleFormatCondition1.Value1 = " ... Add Server";
            this.serverTreeList.FormatConditions.AddRange(new DevExpress.XtraTreeList.StyleFormatConditions.StyleFormatCondition[] {
            styleFormatCondition1});
            this.serverTreeList.Location = new System.Drawing.Point(0, 0);
            this.serverTreeList.LookAndFeel.SkinName = "ObriNor";
            this.serverTreeList.LookAndFeel.UseDefaultLookAndFeel = false;
            this.serverTreeList.Name = "serverTreeList";
            this.serverTreeList.OptionsBehavior.AutoFocusNewNode = true;
            this.serverTreeList.OptionsBehavior.DragNodes = true;
            this.serverTreeList.OptionsBehavior.Editable = false;
            this.serverTreeList.OptionsMenu.EnableColumnMenu = false;
            this.serverTreeList.OptionsMenu.EnableFooterMenu = false;
            this.serverTreeList.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.serverTreeList.OptionsView.ShowColumns = false;
            this.serverTreeList.OptionsView.ShowFocusedFrame = false;
            this.serverTreeList.OptionsView.ShowIndicator = false;
            this.serverTreeList.OptionsView.ShowRoot = false;
            this.serverTreeList.SelectImageList = this.imageListServer;
            this.serverTreeList.Size = new System.Drawing.Size(290, 191);
            this.serverTreeList.TabIndex = 1;
            this.serverTreeList.NodeCellStyle += new DevExpress.XtraTreeList.GetCustomNodeCellStyleEventHandler(this.serverTreeList_NodeCellStyle);
            this.serverTreeList.BeforeDragNode += new DevExpress.XtraTreeList.BeforeDragNodeEventHandler(this.serverTreeList_BeforeDragNode);
            this.serverTreeList.BeforeFocusNode += new DevExpress.XtraTreeList.BeforeFocusNodeEventHandler(this.serverTreeList_BeforeFocusNode);
            this.serverTreeList.AfterExpand += new DevExpress.XtraTreeList.NodeEventHandler(this.serverTreeList_AfterExpand);
            this.serverTreeList.AfterCollapse += new DevExpress.XtraTreeList.NodeEventHandler(this.serverTreeList_AfterCollapse);
            this.serverTreeList.AfterDragNode += new DevExpress.XtraTreeList.NodeEventHandler(this.serverTreeList_AfterDragNode);
            this.serverTreeList.CompareNodeValues += new DevExpress.XtraTreeList.CompareNodeValuesEventHandler(this.serverTreeList_CompareNodeValues);
            this.serverTreeList.CalcNodeDragImageIndex += new DevExpress.XtraTreeList.CalcNodeDragImageIndexEventHandler(this.serverTreeList_CalcNodeDragImageIndex);
            this.serverTreeList.DragDrop += new System.Windows.Forms.DragEventHandler(this.serverTreeList_DragDrop);
            this.serverTreeList.DragOver += new System.Windows.Forms.DragEventHandler(this.serverTreeList_DragOver);
            this.serverTreeList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.serverTreeList_KeyDown);
            this.serverTreeList.MouseClick += new System.Windows.Forms.MouseEventHandler(this.serverTreeList_MouseClick);
            // 
            // treeListColumn2
            // 
            this.treeListColumn2.Caption = "treeListColumn2";
            this.treeListColumn2.FieldName = "isDisabled";
            this.treeListColumn2.Name = "treeListColumn2";
            this.treeListColumn2.OptionsColumn.AllowEdit = false;
            this.treeListColumn2.OptionsColumn.AllowFocus = false;
            this.treeListColumn2.OptionsColumn.AllowMove = false;
            this.treeListColumn2.OptionsColumn.AllowMoveToCustomizationForm = false;
            // 
            // imageListServer
            // 
            ReplayManagerExplorer.Properties.Resources.SetPlaceholderImages(this.imageListServer, 8);
            this.imageListServer.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListServer.Images.SetKeyName(0, "add2.png");
            this.imageListServer.Images.SetKeyName(1, "server_network.png");
            this.imageListServer.Images.SetKeyName(2, "server_network_g.png");
            this.imageListServer.Images.SetKeyName(3, "server_network_g.png");
            this.imageListServer.Images.SetKeyName(4, "folder.png");
            this.imageListServer.Images.SetKeyName(5, "folder_closed.png");
            this.imageListServer.Images.SetKeyName(6, "vi_shortcut.png");
            this.imageListServer.Images.SetKeyName(7, "vi_shortcut_g.png");
            // 
            // serverPopupMenu
            // 
            this.serverPopupMenu.Name = "serverPopupMenu";
            // 
            // ServerListControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.serverTreeList);
            this.Name = "ServerListControl";
            this.Size = new System.Drawing.Size(290, 191);
            ((System.ComponentModel.ISupportInitialize)(this.serverTreeList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.serverPopupMenu)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
