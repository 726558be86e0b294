namespace ReplayManagerExplorer.UI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Linq;
    using System.Windows.Forms;
    using DevExpress.Utils;
    using DevExpress.XtraBars;
    using DevExpress.XtraEditors;
    using DevExpress.XtraTreeList;
    using DevExpress.XtraTreeList.Columns;
    using DevExpress.XtraTreeList.Nodes;
    using DevExpress.XtraTreeList.Nodes.Operations;
    using global::ReplayManagerCommon;
    using ReplayManagerExplorer.Extensions.Common;

    /// <summary>
    /// Tree panel of restorable components. Check state lives on each node's ComponentItem tag, not
    /// on the TreeList node, so every toggle updates the tag first and then mirrors it onto the
    /// node.
    /// </summary>
    public class BackupSelectorControl : XtraUserControl
    {
        /// <summary>
        /// False while LoadComponentInfo is rebuilding the tree. The focus handler reads it to skip
        /// raising FocusedComponentEventHandler for nodes that are appended or focused during the
        /// load.
        /// </summary>
        private bool initTree = false;

        private ExplorerPluginInterfaceSet _ICurrentExtension = null;

        private IContainer components;
        private TreeList backupSelectorTreeList;
        private TreeListColumn treeListColumn1;
        private TreeListColumn treeListColumn2;
        private TreeListColumn treeListColumn3;
        private ImageList imageList;
        private ImageList checkImageList;
        private ToolTipController toolTipController1;
        private PopupMenu popupMenu1;
        private BarManager barManager1;
        private BarItem barSelectAll = new BarButtonItem();
        private BarItem barDeselectAll = new BarButtonItem();
        private BarItem barInvertSelection = new BarButtonItem();

        protected enum BackupSetNodeType
        {
            Server = 0,
            Folder,
            Component
        }

        #region Instance

        public BackupSelectorControl()
        {
            this.InitializeComponent();
            this.InitializeStandardPopupItems();
        }

        public ExplorerPluginInterfaceSet ICurrentExtension
        {
            get
            {
                return _ICurrentExtension;
            }

            set
            {
                _ICurrentExtension = value;
            }
        }

        public TreeList ListAccess
        {
            get
            {
                return this.backupSelectorTreeList;
            }
        }

        public TreeListColumn ListColumn1
        {
            get
            {
                return this.treeListColumn1;
            }
        }

        public TreeListColumn ListColumn2
        {
            get
            {
                return this.treeListColumn2;
            }
        }

        public TreeListColumn ListColumn3
        {
            get
            {
                return this.treeListColumn3;
            }
        }

        public ImageList BackupImageList
        {
            get
            {
                // Returns null when SelectImageList holds something other than a WinForms
                // ImageList, such as a DevExpress image collection.
                return this.backupSelectorTreeList.SelectImageList as ImageList;
            }

            set
            {
                this.backupSelectorTreeList.SelectImageList = value;
            }
        }

        /// <summary>
        /// Call this before bulk changes to the nodes so that focus changes do not reach listeners.
        /// It must be paired with StopInitBackupSelector, or focus events stay suppressed.
        /// </summary>
        public void StartInitBackupSelector()
        {
            this.initTree = false;
        }

        public void StopInitBackupSelector()
        {
            this.initTree = true;
        }

        [Category("Appearance")]
        [DefaultValue("")]
        [TypeConverter(typeof(DevExpress.Utils.Design.ImageCollectionImagesConverter))]
        [Description("Gets or sets the source of the images displayed within selected nodes.")]
        public object SelectImageList
        {
            get
            {
                return this.backupSelectorTreeList.SelectImageList;
            }

            set
            {
                this.backupSelectorTreeList.SelectImageList = value;
            }
        }

        [TypeConverter(typeof(DevExpress.Utils.Design.ImageCollectionImagesConverter))]
        [DefaultValue("")]
        [Description("Gets or sets the source of the images that indicate a node's state.")]
        [Category("Appearance")]
        public object StateImageList
        {
            get
            {
                return this.backupSelectorTreeList.StateImageList;
            }

            set
            {
                this.backupSelectorTreeList.StateImageList = value;
            }
        }

        #endregion // Instance

        #region Events

        /// <summary>
        /// An Event signifying when the selected node has changed, and information
        /// about it is available for parent processing.
        /// </summary>
        public event EventHandler<FocusedComponentEventArgs> FocusedComponentEventHandler;

        /// <summary>
        /// An event when the component nodes are checked or unchecked.
        /// </summary>
        public event EventHandler<SelectedComponentObjectEventArgs> SelectedComponentsEventHandler;

        public event EventHandler<SelectedComponentNameEventArgs> SelectedNamedComponentsEventHandler;

        /// <summary>
        /// Events proxied from TreeList.
        /// </summary>
        public event DevExpress.XtraTreeList.FocusedNodeChangedEventHandler FocusedNodeChanged
        {
            add
            {
                this.backupSelectorTreeList.FocusedNodeChanged += value;
            }
            remove
            {
                this.backupSelectorTreeList.FocusedNodeChanged -= value;
            }
        }

        [Description("Occurs after a node's check state has been changed by an end-user.")]
        public event NodeEventHandler AfterCheckNode
        {
            add
            {
                this.backupSelectorTreeList.AfterCheckNode += value;
            }
            remove
            {
                this.backupSelectorTreeList.AfterCheckNode -= value;
            }
        }

        #endregion // Events

        #region Helpers

        /// <summary>
        /// Raises FocusedComponentEventHandler with the component object, or with null when no node
        /// is focused.
        /// </summary>
        private void OnSelectedComponentChange(object componentDetails)
        {
            {
                EventHandler<FocusedComponentEventArgs> selectedComponentChange = this.FocusedComponentEventHandler;
                if (selectedComponentChange != null)
                {
                    selectedComponentChange(this, new FocusedComponentEventArgs(componentDetails));
                }
            }
        }

        /// <summary>
        /// Recursively gathers every checked ComponentItem in the subtree rooted at currentNode,
        /// parent before children. Nodes without a ComponentItem tag, such as folders and servers,
        /// contribute nothing, but their children are still visited.
        /// </summary>
        private ComponentItemList SetSelectedComponents(TreeListNode currentNode)
        {
            ComponentItemList returnComponents = new ComponentItemList();
            ComponentItem item;
            if (currentNode.Tag != null)
            {
                item = currentNode.Tag as ComponentItem;
                if (item != null && item.ItemCheckState == System.Windows.Forms.CheckState.Checked)
                {
                    returnComponents.Items.Add(item);
                }
            }

            if (currentNode.HasChildren)
            {
                foreach (TreeListNode child in currentNode.Nodes)
                {
                    returnComponents.Items.AddRange(this.SetSelectedComponents(child).Items);
                }
            }

            return returnComponents;
        }

        /// <summary>
        /// Clearing the nodes must happen on the UI thread, so a call from another thread is
        /// marshalled with Invoke and waits until the clear has finished.
        /// </summary>
        public void ClearComponents()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() =>
                {
                    this.ClearComponents();
                }));
                return;
            }

            this.backupSelectorTreeList.ClearNodes();
        }

        /// <summary>
        /// Walks the same subtree as SetSelectedComponents but fills two parallel lists: the column
        /// 0 display text and the ComponentItem of each checked node. The lists keep the same
        /// order, index for index.
        /// </summary>
        private void SetSelectedNamedComponents(TreeListNode currentNode, List<string> selectedComponents, List<ComponentItem> selectedItems)
        {
            ComponentItem item = currentNode.Tag as ComponentItem;
            if (item != null)
            {
                if (item.ItemCheckState == System.Windows.Forms.CheckState.Checked)
                {
                    selectedComponents.Add(currentNode.GetDisplayText(0));
                    selectedItems.Add(item);
                }
            }

            foreach (TreeListNode child in currentNode.Nodes)
            {
                this.SetSelectedNamedComponents(child, selectedComponents, selectedItems);
            }
        }

        #endregion // Helpers

        #region UIEvents

        private void backupSelectorTreeList_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyData must equal Space exactly, so Shift+Space or Ctrl+Space do not toggle.
            if (e.KeyData == Keys.Space)
            {
                TreeListNode focusedNode = this.backupSelectorTreeList.FocusedNode;
                if (focusedNode == null)
                {
                    return;
                }

                this.SetCheckedMultipleNodes(focusedNode);
            }
        }

        void backupSelectorTreeList_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                TreeListHitInfo hitInfo = this.backupSelectorTreeList.CalcHitInfo(new Point(e.X, e.Y));
                // Only a click on the state image, which is drawn as the check box, toggles the
                // node. A click on the row text only changes focus and selection.
                if (hitInfo.HitInfoType == HitInfoType.StateImage)
                {
                    this.SetCheckedMultipleNodes(hitInfo.Node);
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                TreeListHitInfo hitInfo = this.backupSelectorTreeList.CalcHitInfo(new Point(e.X, e.Y));
                // No menu is shown for empty space or for the column headers. Any row area opens
                // the menu.
                switch (hitInfo.HitInfoType)
                {
                    case HitInfoType.None:
                        return;
                    case HitInfoType.ColumnButton:
                        return;
                    case HitInfoType.Column:
                        return;
                    case HitInfoType.ColumnEdge:
                        return;
                    default:
                        break;
                }
                // A failure while building or showing the menu is logged and swallowed, so a right
                // click can never bring down the form.
                try
                {
                    this.ShowPopupMenu(hitInfo, Control.MousePosition);
                }
                catch (Exception ex)
                {
                    Galnoren.Common.Logging.Logger.WriteLog("Error showing right click menu: {0}", ex);
                }
            }
        }

        /// <summary>
        /// Toggles a group of highlighted rows together. When more than one row is selected and the
        /// clicked node is part of that selection, every selected node is driven to one shared
        /// target state. A node outside the selection is toggled on its own.
        /// </summary>
        private void SetCheckedMultipleNodes(TreeListNode node)
        {
            if (this.backupSelectorTreeList.Selection.Count > 1)
            {
                if (!node.Selected)
                {
                    this.SetCheckedNode(node);
                    return;
                }

                // The target is Checked if any selected non-root node is unchecked, and Unchecked
                // otherwise. Root nodes are ignored when choosing the target. For example, with A
                // checked and B unchecked, both end up checked; with A and B both checked, both
                // end up unchecked.
                CheckState targetState = CheckState.Unchecked;

                foreach (TreeListNode selectedNode in this.backupSelectorTreeList.Selection)
                {
                    // If this node has a parent, and it's not checked
                    // Then we know where we're headed...
                    if (selectedNode.ParentNode != null && GetCheckState(selectedNode.Tag) == System.Windows.Forms.CheckState.Unchecked)
                    {
                        targetState = CheckState.Checked;
                        break;
                    }
                }

                foreach (TreeListNode selectedNode in this.backupSelectorTreeList.Selection)
                {
                    var selectedTagState = GetCheckState(selectedNode.Tag);

                    // Indeterminate nodes, including nodes with no ComponentItem tag, are never
                    // touched. Nodes already at the target are skipped, because SetCheckedNode
                    // flips rather than sets.
                    if (selectedTagState != CheckState.Indeterminate && selectedTagState != targetState)
                    {
                        this.SetCheckedNode(selectedNode);
                    }
                }
            }
            else
            {
                this.SetCheckedNode(node);
            }
        }

        /// <summary>
        /// Flips a single node between Checked and Unchecked. Nodes with no tag and nodes whose
        /// item is Indeterminate are left unchanged. Listeners are notified on every flip, so a
        /// bulk operation raises one notification per changed node.
        /// </summary>
        private void SetCheckedNode(TreeListNode node)
        {
            if (node.Tag == null)
            {
                return;
            }

            // The tag is assumed to be a ComponentItem. Any other non-null tag would make ci null
            // here.
            ComponentItem ci = node.Tag as ComponentItem;

            CheckState targetState = ci.ItemCheckState;
            if (targetState == CheckState.Indeterminate)
            {
                return;
            }

            if (targetState == CheckState.Unchecked)
            {
                targetState = CheckState.Checked;
            }
            else
            {
                targetState = CheckState.Unchecked;
            }

            this.backupSelectorTreeList.BeginUpdate();
            ci.ItemCheckState = targetState;
            // The item state is set before listeners are told, so the selection lists they receive
            // already include this change.
            this.OnNodesChecked();
            node.CheckState = targetState;
            this.backupSelectorTreeList.EndUpdate();
        }

        /// <summary>
        /// Handles an event from children when their check box is changed.
        /// </summary>
        public void OnNodesChecked()
        {
            if (this.backupSelectorTreeList.Nodes.Count > 0)
            {
                // Consolidate up the tree and send an event if interested.
                {
                    // get the current values.
                    ComponentItemList selectedComponents = new ComponentItemList();
                    foreach (TreeListNode child in this.backupSelectorTreeList.Nodes)
                    {
                        selectedComponents.Items.AddRange(this.SetSelectedComponents(child).Items);
                    }

                    // send them as event.
                    EventHandler<SelectedComponentObjectEventArgs> selectedComponentEventHandler = this.SelectedComponentsEventHandler;
                    if (selectedComponentEventHandler != null)
                    {
                        selectedComponentEventHandler(this, new SelectedComponentObjectEventArgs(selectedComponents));
                    }
                }

                {
                    // get the current checked nodes real values.
                    List<string> checkedValues = new List<string>();
                    List<ComponentItem> checkedItems = new List<ComponentItem>();
                    foreach (TreeListNode child in this.backupSelectorTreeList.Nodes)
                    {
                        this.SetSelectedNamedComponents(child, checkedValues, checkedItems);
                    }

                    // send them as event.
                    EventHandler<SelectedComponentNameEventArgs> selectedNamedComponentEventHandler = this.SelectedNamedComponentsEventHandler;
                    if (selectedNamedComponentEventHandler != null)
                    {
                        selectedNamedComponentEventHandler(this, new SelectedComponentNameEventArgs(checkedValues, checkedItems));
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the check box image from the item state. Index 3 is checkbox_uncheck and index 4
        /// is checkbox_check in checkImageList. Untagged nodes and Indeterminate items keep the
        /// state image they were appended with.
        /// </summary>
        private void backupComponentsList_GetStateImage(object sender, GetStateImageEventArgs e)
        {
            if (e.Node.Tag == null)
            {
                return;
            }

            var checkState = ((ComponentItem)e.Node.Tag).ItemCheckState;

            if (checkState != CheckState.Indeterminate)
            {
                if (checkState == CheckState.Unchecked)
                {
                    e.NodeImageIndex = 3;
                }
                else
                {
                    e.NodeImageIndex = 4;
                }
            }
        }

        /// <summary>
        /// Accepts a boxed CheckState, a ComponentItem, or a TreeListNode, where the node's tag is
        /// resolved recursively. Anything else, including null, counts as Indeterminate, which
        /// every caller treats as "do not toggle".
        /// </summary>
        private CheckState GetCheckState(object obj)
        {
            CheckState? ret = obj as CheckState?;
            if (ret == null && obj is ComponentItem)
            {
                ret = (obj as ComponentItem).ItemCheckState;
            }

            if (ret == null && obj is TreeListNode)
            {
                TreeListNode node = obj as TreeListNode;
                ret = GetCheckState(node.Tag);
            }

            if (ret != null)
            {
                return ret.Value;
            }
            return CheckState.Indeterminate;
        }

        private void backupComponentsList_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            // Focus changes during a load are ignored. See initTree.
            if (!this.initTree)
            {
                return;
            }

            TreeListNode selectedNode = e.Node;
            if (selectedNode == null)
            {
                this.OnSelectedComponentChange(null);
                return;
            }

            // A folder or server node has no tag, so focus is reported for the nearest tagged
            // ancestor found by climbing at most two levels. If neither level is tagged, nothing
            // is raised.
            if (selectedNode.Tag == null)
            {
                selectedNode = selectedNode.ParentNode;
                if (selectedNode == null)
                {
                    return;
                }

                if (selectedNode.Tag == null && selectedNode.ParentNode != null)
                {
                    selectedNode = selectedNode.ParentNode;
                }
            }

            if (selectedNode.Tag != null)
            {
                OnSelectedComponentChange(((ComponentItem)selectedNode.Tag).Item);
            }
        }

        #endregion // UIEvents

        #region ToolTipEvents

        private void toolTipController1_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            IToolTipControlClient client = this.backupSelectorTreeList;

            if (client != null)
            {
                e.Info = client.GetObjectInfo(e.ControlMousePosition);
            }

            if (e.Info == null)
            {
                e.Info = new ToolTipControlInfo();
                e.Info.SuperTip = this.toolTipController1.GetSuperTip(this);
                e.Info.Object = this;
            }
        }

        #endregion // ToolTipEvents

        #region NodeBehaviors

        #region Popup items

        /// <summary>
        /// The three whole-tree items are created once and shared by every popup. Per-node items
        /// are rebuilt on each popup in ShowPopupMenu.
        /// </summary>
        private void InitializeStandardPopupItems()
        {
            this.barSelectAll.ItemClick += barSelectAll_ItemClick;
            this.barSelectAll.Name = "barSelectAll";
            this.barSelectAll.Caption = "Select &All";

            this.barDeselectAll.ItemClick += barDeselectAll_ItemClick;
            this.barDeselectAll.Name = "barDeselectAll";
            this.barDeselectAll.Caption = "&Deselect All";

            this.barInvertSelection.ItemClick += barInvertSelection_ItemClick;
            this.barInvertSelection.Name = "barInverSelection";
            this.barInvertSelection.Caption = "&Invert Selection";
        }

        private void ShowPopupMenu(TreeListHitInfo hitInfo, Point popupPosition)
        {
            // Links from the previous popup are removed before the menu is rebuilt, so items do
            // not pile up on repeated right clicks.
            this.popupMenu1.ClearLinks();
            foreach (var itemLink in this.popupMenu1.ItemLinks.Cast<BarItemLink>())
            {
                try
                {
                    itemLink.Dispose();
                }
                catch
                {
                }
            }

            this.popupMenu1.AddItem(this.barSelectAll);
            this.popupMenu1.AddItem(this.barDeselectAll);
            this.popupMenu1.AddItem(this.barInvertSelection);

            // Child-scoped commands appear only on nodes that have children. Each lambda captures
            // this hitInfo, so a command acts on the node that was right-clicked, not on the node
            // focused later.
            if (hitInfo != null && hitInfo.Node != null && hitInfo.Node.HasChildren)
            {
                BarItem barNodeSelectAll = new BarButtonItem();
                BarItem barNodeDeselectAll = new BarButtonItem();
                BarItem barNodeInvertSelection = new BarButtonItem();

                barNodeSelectAll.ItemClick += (s, e) => this.barNodeSelectAll_ItemClick(s, e, hitInfo);
                barNodeSelectAll.Name = "barSelectAll";
                barNodeSelectAll.Caption = "&Select All Children";

                barNodeDeselectAll.ItemClick += (s, e) => this.barNodeDeselectAll_ItemClick(s, e, hitInfo);
                barNodeDeselectAll.Name = "barDeselectAll";
                barNodeDeselectAll.Caption = "Deselect All &Children";

                barNodeInvertSelection.ItemClick += (s, e) => this.barNodeInvertSelection_ItemClick(s, e, hitInfo);
                barNodeInvertSelection.Name = "barInverSelection";
                barNodeInvertSelection.Caption = "Invert &Selection of Children";

                this.popupMenu1.AddItem(barNodeSelectAll).BeginGroup = true;
                this.popupMenu1.AddItem(barNodeDeselectAll);
                this.popupMenu1.AddItem(barNodeInvertSelection);

                // Expand and collapse make sense only in the folder hierarchy. A flattened tree is
                // just server headers with leaf children.
                if (!_ICurrentExtension.InterfaceSupportedActions.FlattenComponentHeirarchy)
                {
                    BarItem barNodeFolderExpand = new BarButtonItem();
                    BarItem barNodeFolderCollapse = new BarButtonItem();

                    barNodeFolderExpand.ItemClick += (s, e) => this.barNodeFolderExpand_ItemClick(s, e, hitInfo);
                    barNodeFolderExpand.Name = "barNodeFolderExpand";
                    barNodeFolderExpand.Caption = "&Folder Expand Children";

                    barNodeFolderCollapse.ItemClick += (s, e) => this.barNodeFolderCollapse_ItemClick(s, e, hitInfo);
                    barNodeFolderCollapse.Name = "barNodeFolderCollapse";
                    barNodeFolderCollapse.Caption = "&Folder Collapse Children";


                    this.popupMenu1.AddItem(barNodeFolderExpand).BeginGroup = true;
                    this.popupMenu1.AddItem(barNodeFolderCollapse);
                }
            }

            this.popupMenu1.ShowPopup(popupPosition);
        }

        private void barSelectAll_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Select All, Deselect All and the child variants only flip nodes whose state differs
            // from the target, so running one twice changes nothing the second time.
            this.ListAccess.NodesIterator.DoOperation(this.GetNodeCheckStateOperator(CheckState.Checked));
        }

        private void barDeselectAll_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.ListAccess.NodesIterator.DoOperation(this.GetNodeCheckStateOperator(CheckState.Unchecked));
        }

        private void barInvertSelection_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Invert flips every toggleable node. Indeterminate and untagged nodes stay as they
            // are.
            this.ListAccess.NodesIterator.DoOperation(this.SetCheckedNode);
        }

        private void barNodeSelectAll_ItemClick(object sender, ItemClickEventArgs e, TreeListHitInfo hitInfo)
        {
            this.ListAccess.NodesIterator.DoLocalOperation(this.GetNodeCheckStateOperator(CheckState.Checked), hitInfo.Node.Nodes);
        }

        private void barNodeDeselectAll_ItemClick(object sender, ItemClickEventArgs e, TreeListHitInfo hitInfo)
        {
            this.ListAccess.NodesIterator.DoLocalOperation(this.GetNodeCheckStateOperator(CheckState.Unchecked), hitInfo.Node.Nodes);
        }

        private void barNodeInvertSelection_ItemClick(object sender, ItemClickEventArgs e, TreeListHitInfo hitInfo)
        {
            this.ListAccess.NodesIterator.DoLocalOperation(this.SetCheckedNode, hitInfo.Node.Nodes);
        }

        private void barNodeFolderExpand_ItemClick(object sender, ItemClickEventArgs e, TreeListHitInfo hitInfo)
        {
            // DoLocalOperation covers the children, and the explicit Execute then applies the same
            // operation to the clicked node itself.
            ExpandChildrenOperation locOperation = new ExpandChildrenOperation(hitInfo.Node, true);
            this.ListAccess.NodesIterator.DoLocalOperation(locOperation, hitInfo.Node.Nodes);
            locOperation.Execute(hitInfo.Node);
        }

        private void barNodeFolderCollapse_ItemClick(object sender, ItemClickEventArgs e, TreeListHitInfo hitInfo)
        {
            ExpandChildrenOperation locOperation = new ExpandChildrenOperation(hitInfo.Node, false);
            this.ListAccess.NodesIterator.DoLocalOperation(locOperation, hitInfo.Node.Nodes);
            locOperation.Execute(hitInfo.Node);
        }

        /// <summary>
        /// Builds an operation that drives a node to targetState. Because SetCheckedNode only
        /// flips, it is called only when the node is at the opposite determinate state.
        /// </summary>
        private TreeListOperationDelegate GetNodeCheckStateOperator(CheckState targetState)
        {
            return (TreeListNode node) =>
            {
                var nodeCheckState = GetCheckState(node);
                if (nodeCheckState != CheckState.Indeterminate && nodeCheckState != targetState)
                {
                    this.SetCheckedNode(node);
                }
            };
        }

        private void backupComponentList_DoubleClick(object sender, EventArgs e)
        {
            TreeList treeList = sender as TreeList;
            if (treeList.FocusedNode != null)
            {
                Point pt = this.backupSelectorTreeList.PointToClient(MousePosition);
                TreeListHitInfo hi = this.backupSelectorTreeList.CalcHitInfo(pt);
                // A double click acts only on root-level rows and flips each of their direct
                // children. AllowExpandOnDblClick is off, so this does not also expand or collapse
                // the row.
                if (hi == null || hi.Node == null || hi.Node.Level > 0)
                {
                    return;
                }

                this.ListAccess.NodesIterator.DoLocalOperation(this.SetCheckedNode, treeList.FocusedNode.Nodes);
            }
        }
        #endregion // Popup items

        #endregion // NodeBehaviors

        #region LoadBackupSelection

        /// <summary>
        /// Swaps between the open and closed folder icons on expand and collapse, but only for
        /// non-root nodes that already show one of the extension's folder icons. A tagged node is
        /// always set to the closed icon.
        /// </summary>
        void BackupSelectorControl_HandleFolderImage(object sender, NodeEventArgs e)
        {
            TreeListNode node = e.Node;
            if (node.Level > 0)
            {
                if (node.ImageIndex == _ICurrentExtension.InterfaceComponentInfo.getComponentOpenFolderImageIndex(null)
                    || node.ImageIndex == _ICurrentExtension.InterfaceComponentInfo.getComponentClosedFolderImageIndex(null))
                {
                    if (node.Tag == null && node.Expanded)
                    {
                        node.SelectImageIndex = node.ImageIndex = _ICurrentExtension.InterfaceComponentInfo.getComponentOpenFolderImageIndex(null);
                    }
                    else
                    {
                        node.SelectImageIndex = node.ImageIndex = _ICurrentExtension.InterfaceComponentInfo.getComponentClosedFolderImageIndex(null);
                    }
                }
            }
        }

        /// <summary>
        /// Populates the tree view from component information in the incoming parameter.
        /// </summary>
        /// <param name="componentItems">All of the possible backup locations to populate the tree.</param>
        /// <param name="selectedComponents">Any of the locations from the current backup that need to be preselected.</param>
        /// <returns>true if the operation completed successfully, otherwise false.</returns>
        public bool LoadComponentInfo(string extensionName, ComponentItemList componentItems, List<ComponentItem> selectedComponents)
        {
            // On success or failure, the finally block expands the roots, resumes layout and turns
            // focus events back on.
            try
            {
                // Locking the Nodes collection serialises concurrent loads on this control
                // instance. It does not stop other code that edits nodes without taking the same
                // lock.
                var locationsLock = this.ListAccess.Nodes;

                lock (locationsLock)
                {
                    this.ICurrentExtension = RMGlobalDataSource.GetInstance().GetExplorerPluginInterface(extensionName);
                    this.SuspendLayout();

                    this.StartInitBackupSelector();

                    // The tree is rebuilt from scratch on each load. The parents map is keyed by
                    // slash-joined path, or by server name in flat mode, so each server or folder
                    // node is created once and shared.
                    this.ListAccess.Nodes.Clear();

                    Dictionary<string, TreeListNode> parents = new Dictionary<string, TreeListNode>();
                    // Sort the component items list so the children come after the parents.

                    var orderedComponentItems = new List<ComponentItem>(componentItems.Items.OrderBy(o => ((ReplayManagerAPI.Extension.RMComponentInfo)o.Item).Info));

                    // When the extension is missing or has no supported actions, the tree is left
                    // empty and the load still returns true.
                    if (ICurrentExtension != null && ICurrentExtension.InterfaceSupportedActions != null)
                    {
                        foreach (ComponentItem ci in orderedComponentItems)
                        {
                            if (ICurrentExtension.InterfaceSupportedActions.FlattenComponentHeirarchy)
                            {
                                // Flat mode puts one header row per server at the root. It shows
                                // the server name, the ServerVersion and "Header" in column 3,
                                // which makes the header's row style differ from "Row".
                                if (!parents.ContainsKey(ICurrentExtension.InterfaceComponentInfo.GetComponentServer(ci)))
                                {
                                    TreeListNode newHeaderNode = this.ListAccess.AppendNode(new object[] { ICurrentExtension.InterfaceComponentInfo.GetComponentServer(ci), ((ReplayManagerAPI.Extension.RMComponentInfo)ci.Item).ServerVersion, "Header" },
                                    -1, ICurrentExtension.InterfaceComponentInfo.GetComponentBaseImageIndex(), ICurrentExtension.InterfaceComponentInfo.GetComponentBaseImageIndex(), -1);
                                    parents[ICurrentExtension.InterfaceComponentInfo.GetComponentServer(ci)] = newHeaderNode;
                                }

                                this.addChildNodesToParent(parents, ci, new List<string>() { ICurrentExtension.InterfaceComponentInfo.GetComponentName(ci) }, selectedComponents);
                                continue;
                            }
                            else
                            {
                                // In hierarchy mode the Info path is split into segments. For
                                // example, "/srv1/dbs/" becomes ["srv1","dbs"], and
                                // addChildNodesToParent then recurses down them.
                                this.addChildNodesToParent(parents, ci, ICurrentExtension.InterfaceComponentInfo.GetComponentInfo(ci).Trim(new[] { '/' }).Split(new[] { '/' }).ToList(), selectedComponents);
                                continue;
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                XtraMessageBox.Show(ex.Message, "Load Info Exception");
                return false;
            }
            finally
            {
                // Make sure the root nodes are all expanded.
                var rootNodes = this.ListAccess.Nodes;
                foreach (TreeListNode tln in rootNodes)
                {
                    tln.Expanded = true;
                }

                this.ResumeLayout();
                this.StopInitBackupSelector();
            }
        }

        /// <summary>
        /// Adds one path segment per call and recurses on the rest. A null path means every segment
        /// has been placed and the component leaf itself is added next. A segment that equals the
        /// item's server name, compared without case, becomes a Server node, and every other
        /// segment becomes a Folder node.
        /// </summary>
        private void addChildNodesToParent(Dictionary<string, TreeListNode> parents, ComponentItem ci, List<string> path, List<ComponentItem> previouslySelectedComponentItems)
        {
            var item = (ReplayManagerAPI.Extension.RMComponentInfo)ci.Item;
            string currentNodeParentPath;
            string currentNodeFullPath;
            string label;
            string nodeColumn2;
            BackupSetNodeType nodeType = BackupSetNodeType.Component;

            if (ICurrentExtension.InterfaceSupportedActions.FlattenComponentHeirarchy)
            {
                // In flat mode the parent key is the server name, which matches the header key
                // added in LoadComponentInfo.
                currentNodeParentPath = item.Server;
                label = item.Name;
                currentNodeFullPath = string.Format("{0}/{1}", currentNodeParentPath, label);
                nodeType = BackupSetNodeType.Component;
                nodeColumn2 = ICurrentExtension.InterfaceComponentInfo.GetComponentColumn2Text(ci);
            }
            else
            {
                if (path == null)
                {
                    currentNodeParentPath = ICurrentExtension.InterfaceComponentInfo.GetComponentInfo(ci).Trim(new char[] { '/' });
                    label = ICurrentExtension.InterfaceComponentInfo.GetComponentName(ci);
                    currentNodeFullPath = string.Format("{0}/{1}", currentNodeParentPath, label);
                    nodeType = BackupSetNodeType.Component;
                }
                else
                {
                    string strPath = string.Join("/", path);

                    label = path[0];

                    // The parent path is the part of the Info string before the last occurrence of
                    // the remaining segments. For example, Info "/srv1/dbs" with path ["dbs"]
                    // gives parent "srv1" and full path "srv1/dbs".
                    currentNodeParentPath = ICurrentExtension.InterfaceComponentInfo.GetComponentInfo(ci).Substring(0, ICurrentExtension.InterfaceComponentInfo.GetComponentInfo(ci).LastIndexOf(strPath)).Trim(new char[] { '/' });

                    currentNodeFullPath = string.Format("{0}/{1}", currentNodeParentPath, label).Trim('/');
                    if (string.Equals(label, item.Server, StringComparison.InvariantCultureIgnoreCase))
                    {
                        nodeType = BackupSetNodeType.Server;
                    }
                    else
                    {
                        nodeType = BackupSetNodeType.Folder;
                    }
                }

                nodeColumn2 = currentNodeParentPath;
            }

            if (!parents.ContainsKey(currentNodeFullPath))
            {
                int parentId;
                // A missing or unknown parent puts the node at root level, since an id of -1
                // appends at the root.
                if (!string.IsNullOrEmpty(currentNodeParentPath) && parents.ContainsKey(currentNodeParentPath))
                {
                    parentId = parents[currentNodeParentPath].Id;
                }
                else
                {
                    parentId = -1;
                }

                TreeListNode theNode = null;
                switch (nodeType)
                {
                    case BackupSetNodeType.Component:
                        theNode = InternalAddLeafNodeToParent(parentId, ci, label, nodeColumn2);
                        break;
                    case BackupSetNodeType.Folder:
                        theNode = InternalAddFolderNodeToParent(parentId, ci, label, nodeColumn2);
                        break;
                    case BackupSetNodeType.Server:
                        theNode = InternalAddFolderServerToParent(parentId, ci, label, nodeColumn2);
                        break;
                    default:
                        break;
                }

                if (theNode != null)
                {
                    if (previouslySelectedComponentItems != null)
                    {
                        // Pre-ticks a node when any previously selected item matches it. The match
                        // is either on component name alone or on "server\name", as the extension
                        // decides, and compared without case. The match is tested for folder and
                        // server nodes as well as leaves.
                        for (int i = 0; i < previouslySelectedComponentItems.Count; i++)
                        {
                            string ciGetMatchingComponentName = ICurrentExtension.InterfaceComponentInfo.GetMatchingComponentName(ci);
                            if (String.Equals(ICurrentExtension.InterfaceComponentInfo.MatchOnComponentNameOnly() ? ICurrentExtension.InterfaceComponentInfo.GetComponentName(previouslySelectedComponentItems[i]) : string.Format(@"{0}\{1}",
                                    ICurrentExtension.InterfaceComponentInfo.GetComponentServer(previouslySelectedComponentItems[i]),
                                    ICurrentExtension.InterfaceComponentInfo.GetComponentName(previouslySelectedComponentItems[i])),
                                    ciGetMatchingComponentName, StringComparison.InvariantCultureIgnoreCase))
                            {
                                theNode.CheckState = CheckState.Checked;
                                ci.ItemCheckState = CheckState.Checked;
                            }
                        }
                    }

                    // ContainsKey was checked above, so Add cannot throw a duplicate-key exception
                    // here.
                    parents.Add(currentNodeFullPath, theNode);
                    // The ancestors of a pre-checked node are expanded so that the restored
                    // selection is visible.
                    if (theNode.ParentNode != null && theNode.Checked)
                    {
                        theNode.ParentNode.ExpandAll();
                    }
                }
            }

            // Leaf nodes end the recursion. Any failure further down is logged and replaced by a
            // general exception, which LoadComponentInfo shows in a message box.
            if (nodeType != BackupSetNodeType.Component)
            {
                try
                {
                    if (path.Count > 1)
                    {
                        path.RemoveAt(0);
                        this.addChildNodesToParent(parents, ci, path, previouslySelectedComponentItems);
                    }
                    else
                    {
                        this.addChildNodesToParent(parents, ci, null, previouslySelectedComponentItems);
                    }
                }
                catch (Exception e)
                {
                    Galnoren.Common.Logging.Logger.WriteLog("Exception enumerating components: {0}", e.ToString());
                    throw new Exception("An error occurred during component enumeration.  All components may not be displayed.");
                }
            }
        }

        private TreeListNode InternalAddLeafNodeToParent(int parentNodeId, ComponentItem ci, string nodeName, string nodeColumn2)
        {
            int imageIndex = ICurrentExtension.InterfaceComponentInfo.GetComponentImageIndex(ci);
            int selectImageIndex = ICurrentExtension.InterfaceComponentInfo.GetComponentSelectImageIndex(ci);
            int stateImageIndex = ICurrentExtension.InterfaceComponentInfo.GetComponentStateImageIndex(ci);

            TreeListNode theNode = this.ListAccess.AppendNode(new[] { ICurrentExtension.InterfaceComponentInfo.GetComponentName(ci), nodeColumn2, this.GetComponentColumn3TextWrapper(ci) }, parentNodeId,
                imageIndex, selectImageIndex, stateImageIndex);

            // Only leaf nodes get a tag. Folder and server nodes stay untagged, which makes them
            // Indeterminate and never toggleable.
            theNode.Tag = ci;

            return theNode;
        }

        private TreeListNode InternalAddFolderNodeToParent(int parentNodeId, ComponentItem ci, string nodeName, string nodeColumn2)
        {
            // Index 21 is vm-folder_16.png in imageList.
            int imageIndex = 21;
            int selectImageIndex = 21;
            int stateImageIndex = ICurrentExtension.InterfaceComponentInfo.GetComponentStateImageIndex(ci);
            nodeName = ICurrentExtension.InterfaceComponentInfo.DecodeComponentName(nodeName);

            return this.ListAccess.AppendNode(new[] { nodeName, nodeColumn2, this.GetComponentColumn3TextWrapper(ci) }, parentNodeId,
                imageIndex, selectImageIndex, stateImageIndex);
        }

        private TreeListNode InternalAddFolderServerToParent(int parentNodeId, ComponentItem ci, string nodeName, string nodeColumn2)
        {
            int imageIndex = ICurrentExtension.InterfaceComponentInfo.GetComponentBaseImageIndex();
            int selectImageIndex = ICurrentExtension.InterfaceComponentInfo.GetComponentBaseImageIndex();
            int stateImageIndex = -1;
            nodeName = ICurrentExtension.InterfaceComponentInfo.DecodeComponentName(nodeName);

            return this.ListAccess.AppendNode(new[] { nodeName, nodeColumn2, this.GetComponentColumn3TextWrapper(ci) }, parentNodeId,
                imageIndex, selectImageIndex, stateImageIndex);
        }

        /// <summary>
        /// An empty column 3 text falls back to "Row". The format condition highlights every row
        /// whose column 3 is not "Row".
        /// </summary>
        private string GetComponentColumn3TextWrapper(ComponentItem item)
        {
            string res = ICurrentExtension.InterfaceComponentInfo.GetComponentColumn3Text(item);
            if (string.IsNullOrEmpty(res))
            {
                return "Row";
            }

            return res;
        }

        #endregion // LoadBackupSelection

        #region Designer

        /// <summary>
        /// Items in the popup are disposed explicitly, because the per-node items made in
        /// ShowPopupMenu are not added to components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                if (this.popupMenu1 != null && this.popupMenu1.ItemLinks != null)
                {
                    List<BarItem> linkedItems = this.popupMenu1.ItemLinks.Cast<BarItemLink>().Select(link => link.Item).ToList();
                    foreach (BarItem linkedItem in linkedItems)
                    {
                        if (linkedItem != null)
                        {
                            linkedItem.Dispose();
                        }
                    }
                }

                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DevExpress.XtraTreeList.StyleFormatConditions.StyleFormatCondition styleFormatCondition1 = new DevExpress.XtraTreeList.StyleFormatConditions.StyleFormatCondition();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(BackupSelectorControl));
            SuperToolTip superToolTip1 = new SuperToolTip();
            ToolTipTitleItem toolTipTitleItem1 = new ToolTipTitleItem();
            ToolTipItem toolTipItem1 = new ToolTipItem();
            this.treeListColumn3 = new TreeListColumn();
            this.backupSelectorTreeList = new TreeList();
            this.treeListColumn1 = new TreeListColumn();
            this.treeListColumn2 = new TreeListColumn();
            this.imageList = new ImageList(this.components);
            this.checkImageList = new ImageList(this.components);
            this.toolTipController1 = new ToolTipController(this.components);
            this.popupMenu1 = new PopupMenu(this.components);
            this.barManager1 = new BarManager(this.components);
            ((ISupportInitialize)this.backupSelectorTreeList).BeginInit();
            ((ISupportInitialize)this.popupMenu1).BeginInit();
            ((ISupportInitialize)this.barManager1).BeginInit();
            this.SuspendLayout();

            // treeListColumn3
            this.treeListColumn3.Caption = "Column3";
            this.treeListColumn3.FieldName = "State";
            this.treeListColumn3.Name = "treeListColumn3";

            // backupSelectorTreeList
            this.backupSelectorTreeList.Appearance.Empty.BackColor = Color.White;
            this.backupSelectorTreeList.Appearance.Empty.Options.UseBackColor = true;
            this.backupSelectorTreeList.Appearance.EvenRow.BackColor = Color.FromArgb(243, 244, 250);
            this.backupSelectorTreeList.Appearance.EvenRow.ForeColor = Color.Black;
            this.backupSelectorTreeList.Appearance.EvenRow.Options.UseBackColor = true;
            this.backupSelectorTreeList.Appearance.EvenRow.Options.UseForeColor = true;
            this.backupSelectorTreeList.Appearance.FocusedRow.BackColor = Color.FromArgb(178, 180, 191);
            this.backupSelectorTreeList.Appearance.FocusedRow.ForeColor = Color.Black;
            this.backupSelectorTreeList.Appearance.FocusedRow.Options.UseBackColor = true;
            this.backupSelectorTreeList.Appearance.FocusedRow.Options.UseForeColor = true;
            this.backupSelectorTreeList.Appearance.FooterPanel.BackColor = Color.FromArgb(243, 244, 250);
            this.backupSelectorTreeList.Appearance.FooterPanel.BackColor2 = Color.FromArgb(154, 153, 182);
            this.backupSelectorTreeList.Appearance.FooterPanel.BorderColor = Color.FromArgb(243, 244, 250);
            this.backupSelectorTreeList.Appearance.FooterPanel.GradientMode = LinearGradientMode.Vertical;
            this.backupSelectorTreeList.Appearance.FooterPanel.Options.UseBackColor = true;
            this.backupSelectorTreeList.Appearance.FooterPanel.Options.UseBorderColor = true;
            this.backupSelectorTreeList.Appearance.GroupButton.BackColor = Color.FromArgb(215, 215, 229);
            this.backupSelectorTreeList.Appearance.GroupButton.BorderColor = Color.FromArgb(215, 215, 229);
            this.backupSelectorTreeList.Appearance.GroupButton.ForeColor = Color.Black;
            this.backupSelectorTreeList.Appearance.GroupButton.Options.UseBackColor = true;
            this.backupSelectorTreeList.Appearance.GroupButton.Options.UseBorderColor = true;
            this.backupSelectorTreeList.Appearance.GroupButton.Options.UseForeColor = true;
            this.backupSelectorTreeList.Appearance.GroupFooter.BackColor = Color.FromArgb(215, 215, 229);
            this.backupSelectorTreeList.Appearance.GroupFooter.BorderColor = Color.FromArgb(215, 215, 229);
            this.backupSelectorTreeList.Appearance.GroupFooter.ForeColor = Color.Black;
            this.backupSelectorTreeList.Appearance.GroupFooter.Options.UseBackColor = true;
            this.backupSelectorTreeList.Appearance.GroupFooter.Options.UseBorderColor = true;
            this.backupSelectorTreeList.Appearance.GroupFooter.Options.UseForeColor = true;
            this.backupSelectorTreeList.Appearance.HeaderPanel.BackColor = Color.FromArgb(243, 244, 250);
            this.backupSelectorTreeList.Appearance.HeaderPanel.BackColor2 = Color.FromArgb(154, 153, 182);
            this.backupSelectorTreeList.Appearance.HeaderPanel.BorderColor = Color.FromArgb(243, 244, 250);
            this.backupSelectorTreeList.Appearance.HeaderPanel.ForeColor = Color.Black;
            this.backupSelectorTreeList.Appearance.HeaderPanel.GradientMode = LinearGradientMode.Vertical;
            this.backupSelectorTreeList.Appearance.HeaderPanel.Options.UseBackColor = true;
            this.backupSelectorTreeList.Appearance.HeaderPanel.Options.UseBorderColor = true;
            this.backupSelectorTreeList.Appearance.HeaderPanel.Options.UseForeColor = true;
            this.backupSelectorTreeList.Appearance.HideSelectionRow.BackColor = Color.FromArgb(218, 219, 226);
            this.backupSelectorTreeList.Appearance.HideSelectionRow.ForeColor = Color.FromArgb(133, 131, 161);
            this.backupSelectorTreeList.Appearance.HideSelectionRow.Options.UseBackColor = true;
            this.backupSelectorTreeList.Appearance.HideSelectionRow.Options.UseForeColor = true;
            this.backupSelectorTreeList.Appearance.HorzLine.BackColor = Color.FromArgb(164, 164, 188);
            this.backupSelectorTreeList.Appearance.HorzLine.Options.UseBackColor = true;
            this.backupSelectorTreeList.Appearance.OddRow.BackColor = Color.White;
            this.backupSelectorTreeList.Appearance.OddRow.ForeColor = Color.Black;
            this.backupSelectorTreeList.Appearance.OddRow.Options.UseBackColor = true;
            this.backupSelectorTreeList.Appearance.OddRow.Options.UseForeColor = true;
            this.backupSelectorTreeList.Appearance.Preview.BackColor = Color.FromArgb(250, 250, 253);
            this.backupSelectorTreeList.Appearance.Preview.ForeColor = Color.FromArgb(163, 165, 177);
            this.backupSelectorTreeList.Appearance.Preview.Options.UseBackColor = true;
            this.backupSelectorTreeList.Appearance.Preview.Options.UseForeColor = true;
            this.backupSelectorTreeList.Appearance.Row.BackColor = Color.White;
            this.backupSelectorTreeList.Appearance.Row.ForeColor = Color.Black;
            this.backupSelectorTreeList.Appearance.Row.Options.UseBackColor = true;
            this.backupSelectorTreeList.Appearance.Row.Options.UseForeColor = true;
            this.backupSelectorTreeList.Appearance.SelectedRow.BackColor = Color.FromArgb(195, 197, 205);
            this.backupSelectorTreeList.Appearance.SelectedRow.ForeColor = Color.Black;
            this.backupSelectorTreeList.Appearance.SelectedRow.Options.UseBackColor = true;
            this.backupSelectorTreeList.Appearance.SelectedRow.Options.UseForeColor = true;
            this.backupSelectorTreeList.Appearance.TreeLine.BackColor = Color.FromArgb(124, 124, 148);
            this.backupSelectorTreeList.Appearance.TreeLine.Options.UseBackColor = true;
            this.backupSelectorTreeList.Appearance.VertLine.BackColor = Color.FromArgb(164, 164, 188);
            this.backupSelectorTreeList.Appearance.VertLine.Options.UseBackColor = true;
            this.backupSelectorTreeList.Columns.AddRange(new TreeListColumn[] { this.treeListColumn1, this.treeListColumn2, this.treeListColumn3 });
            this.backupSelectorTreeList.Dock = DockStyle.Fill;
            styleFormatCondition1.Appearance.BackColor = Color.LightSkyBlue;
            styleFormatCondition1.Appearance.BackColor2 = Color.Azure;
            styleFormatCondition1.Appearance.GradientMode = LinearGradientMode.Vertical;
            styleFormatCondition1.Appearance.Options.UseBackColor = true;
            styleFormatCondition1.ApplyToRow = true;
            styleFormatCondition1.Column = this.treeListColumn3;
            styleFormatCondition1.Condition = DevExpress.XtraGrid.FormatConditionEnum.NotEqual;
            styleFormatCondition1.Value1 = "Row";
            this.backupSelectorTreeList.FormatConditions.AddRange(new DevExpress.XtraTreeList.StyleFormatConditions.StyleFormatCondition[] { styleFormatCondition1 });
            this.backupSelectorTreeList.Location = new Point(0, 0);
            this.backupSelectorTreeList.LookAndFeel.SkinName = "ObriNor";
            this.backupSelectorTreeList.LookAndFeel.UseDefaultLookAndFeel = false;
            this.backupSelectorTreeList.Name = "backupSelectorTreeList";
            this.backupSelectorTreeList.OptionsBehavior.AllowExpandOnDblClick = false;
            this.backupSelectorTreeList.OptionsBehavior.Editable = false;
            this.backupSelectorTreeList.OptionsMenu.EnableColumnMenu = false;
            this.backupSelectorTreeList.OptionsMenu.EnableFooterMenu = false;
            this.backupSelectorTreeList.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.backupSelectorTreeList.OptionsSelection.MultiSelect = true;
            this.backupSelectorTreeList.OptionsSelection.UseIndicatorForSelection = true;
            this.backupSelectorTreeList.OptionsView.EnableAppearanceEvenRow = true;
            this.backupSelectorTreeList.OptionsView.EnableAppearanceOddRow = true;
            this.backupSelectorTreeList.OptionsView.ShowFocusedFrame = false;
            this.backupSelectorTreeList.OptionsView.ShowIndicator = false;
            this.backupSelectorTreeList.OptionsView.ShowRoot = false;
            this.backupSelectorTreeList.SelectImageList = this.imageList;
            this.backupSelectorTreeList.Size = new Size(324, 364);
            this.backupSelectorTreeList.StateImageList = this.checkImageList;
            this.backupSelectorTreeList.TabIndex = 7;
            this.backupSelectorTreeList.ToolTipController = this.toolTipController1;
            this.backupSelectorTreeList.GetStateImage += new GetStateImageEventHandler(this.backupComponentsList_GetStateImage);
            this.backupSelectorTreeList.AfterExpand += new NodeEventHandler(this.BackupSelectorControl_HandleFolderImage);
            this.backupSelectorTreeList.AfterCollapse += new NodeEventHandler(this.BackupSelectorControl_HandleFolderImage);
            this.backupSelectorTreeList.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.backupComponentsList_FocusedNodeChanged);
            this.backupSelectorTreeList.DoubleClick += new EventHandler(this.backupComponentList_DoubleClick);
            this.backupSelectorTreeList.KeyDown += new KeyEventHandler(this.backupSelectorTreeList_KeyDown);
            this.backupSelectorTreeList.MouseClick += new MouseEventHandler(this.backupSelectorTreeList_MouseClick);

            // treeListColumn1
            this.treeListColumn1.Caption = "Column1";
            this.treeListColumn1.FieldName = "Column1";
            this.treeListColumn1.MinWidth = 64;
            this.treeListColumn1.Name = "treeListColumn1";
            this.treeListColumn1.OptionsColumn.AllowEdit = false;
            this.treeListColumn1.OptionsColumn.AllowMove = false;
            this.treeListColumn1.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn1.OptionsColumn.ShowInCustomizationForm = false;
            this.treeListColumn1.Visible = true;
            this.treeListColumn1.VisibleIndex = 0;
            this.treeListColumn1.Width = 285;

            // treeListColumn2
            this.treeListColumn2.Caption = "Column2";
            this.treeListColumn2.FieldName = "Column2";
            this.treeListColumn2.Name = "treeListColumn2";
            this.treeListColumn2.OptionsColumn.AllowEdit = false;
            this.treeListColumn2.OptionsColumn.AllowMove = false;
            this.treeListColumn2.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn2.OptionsColumn.ShowInCustomizationForm = false;
            this.treeListColumn2.Visible = true;
            this.treeListColumn2.VisibleIndex = 1;
            this.treeListColumn2.Width = 111;

            // imageList
            ReplayManagerExplorer.Properties.Resources.SetPlaceholderImages(this.imageList, 23);
            this.imageList.TransparentColor = Color.Transparent;
            this.imageList.Images.SetKeyName(0, "");
            this.imageList.Images.SetKeyName(1, "");
            this.imageList.Images.SetKeyName(2, "");
            this.imageList.Images.SetKeyName(3, "");
            this.imageList.Images.SetKeyName(4, "");
            this.imageList.Images.SetKeyName(5, "");
            this.imageList.Images.SetKeyName(6, "");
            this.imageList.Images.SetKeyName(7, "");
            this.imageList.Images.SetKeyName(8, "cube_yellow.png");
            this.imageList.Images.SetKeyName(9, "server.png");
            this.imageList.Images.SetKeyName(10, "text_binary.png");
            this.imageList.Images.SetKeyName(11, "data.png");
            this.imageList.Images.SetKeyName(12, "data_copy.png");
            this.imageList.Images.SetKeyName(13, "database_server.png");
            this.imageList.Images.SetKeyName(14, "document_find.png");
            this.imageList.Images.SetKeyName(15, "node.png");
            this.imageList.Images.SetKeyName(16, "workplace.png");
            this.imageList.Images.SetKeyName(17, "scroll_information.png");
            this.imageList.Images.SetKeyName(18, "datacenter.png");
            this.imageList.Images.SetKeyName(19, "datastore.png");
            this.imageList.Images.SetKeyName(20, "virtualMachine.png");
            this.imageList.Images.SetKeyName(21, "vm-folder_16.png");
            this.imageList.Images.SetKeyName(22, "vm-folder-open.png");

            // checkImageList
            ReplayManagerExplorer.Properties.Resources.SetPlaceholderImages(this.checkImageList, 5);
            this.checkImageList.TransparentColor = Color.Transparent;
            this.checkImageList.Images.SetKeyName(0, "server.png");
            this.checkImageList.Images.SetKeyName(1, "nav_plain_blue.png");
            this.checkImageList.Images.SetKeyName(2, "add.png");
            this.checkImageList.Images.SetKeyName(3, "checkbox_uncheck.png");
            this.checkImageList.Images.SetKeyName(4, "checkbox_check.png");

            // toolTipController1
            this.toolTipController1.GetActiveObjectInfo += new ToolTipControllerGetActiveObjectInfoEventHandler(this.toolTipController1_GetActiveObjectInfo);

            // popupMenu1
            this.popupMenu1.Manager = this.barManager1;
            this.popupMenu1.Name = "popupMenu1";

            // barManager1
            this.barManager1.DockingEnabled = false;
            this.barManager1.Form = this;
            this.barManager1.MaxItemId = 0;

            // BackupSelectorControl
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.backupSelectorTreeList);
            this.LookAndFeel.SkinName = "ObriNor";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.Name = "BackupSelectorControl";
            this.Size = new Size(324, 364);
            toolTipTitleItem1.Text = "Selecting multiple components";
            toolTipItem1.LeftIndent = 6;
            toolTipItem1.Text = "You can select multiple components by holding the shift or control keys.  After highlighting them, simply click check box of one of them or press the space bar to select or deselect them.";
            superToolTip1.Items.Add(toolTipTitleItem1);
            superToolTip1.Items.Add(toolTipItem1);
            this.toolTipController1.SetSuperTip(this, superToolTip1);
            ((ISupportInitialize)this.backupSelectorTreeList).EndInit();
            ((ISupportInitialize)this.popupMenu1).EndInit();
            ((ISupportInitialize)this.barManager1).EndInit();
            this.ResumeLayout(false);
        }

        #endregion // Designer
    }
}
