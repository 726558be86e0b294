// Stand-in for DevExpress.XtraTreeList (not served by any registry): a tree with columns drawn on a plain
// System.Windows.Forms control. Nodes come from AppendNode or from a bound list (KeyFieldName/ParentFieldName);
// it shows its columns and nodes (indent, expand button, check box, state and select images, cell text, preview),
// and raises its focus, expand, check, style and draw events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using DevExpress.XtraTreeList.StyleFormatConditions;
using DevExpress.XtraTreeList.ViewInfo;

namespace DevExpress.XtraTreeList
{
    public enum HitInfoType { None, Empty, Cell, Button, StateImage, SelectImage, Column, ColumnButton, ColumnEdge, RowIndicator, Row, PreviewRow, Preview, ColumnPanel, VScrollBar }
    public enum TreeListDragNodesMode { Standard, Advanced }
    public enum DragNodesMode { None, Standard, Advanced }

    public class TreeListHitInfo
    {
        public TreeListNode Node { get; internal set; }
        public TreeListColumn Column { get; internal set; }
        public HitInfoType HitInfoType { get; internal set; }
        public Point MousePoint { get; internal set; }
    }

    public class TreeListOptionsBehavior
    {
        public bool AllowExpandOnDblClick { get; set; } = true;
        public bool AutoFocusNewNode { get; set; }
        public bool DragNodes { get; set; }
        public bool Editable { get; set; } = true;
        public bool EnableFiltering { get; set; }
        public bool AllowIndeterminateCheckState { get; set; }
        public bool AutoChangeParent { get; set; }
        public bool ImmediateEditor { get; set; } = true;
        public bool KeepSelectedOnClick { get; set; }
        public bool ResizeNodes { get; set; }
        public bool PopulateServiceColumns { get; set; }
        public bool AutoPopulateColumns { get; set; } = true;
        /// <summary>
        /// AllowIndeterminateCheckState, AutoChangeParent, ImmediateEditor, KeepSelectedOnClick,
        /// ResizeNodes, PopulateServiceColumns and DragNodesMode are stored but never read in this
        /// stub, whereas DevExpress acts on them.
        /// </summary>
        public DragNodesMode DragNodesMode { get; set; }
    }

    /// <summary>
    /// Both switches are kept but never read, because this stub opens no column or footer menu;
    /// DevExpress shows these context menus when the switches are on.
    /// </summary>
    public class TreeListOptionsMenu
    {
        public bool EnableColumnMenu { get; set; } = true;
        public bool EnableFooterMenu { get; set; } = true;
    }

    public class TreeListOptionsSelection
    {
        public bool MultiSelect { get; set; }
        public bool EnableAppearanceFocusedCell { get; set; } = true;
        public bool EnableAppearanceFocusedRow { get; set; } = true;
        public bool UseIndicatorForSelection { get; set; }
        public bool InvertSelection { get; set; }
    }

    public class TreeListOptionsView
    {
        public bool ShowButtons { get; set; } = true;
        public bool ShowColumns { get; set; } = true;
        public bool ShowFocusedFrame { get; set; } = true;
        public bool ShowHorzLines { get; set; } = true;
        public bool ShowVertLines { get; set; } = true;
        public bool ShowIndicator { get; set; } = true;
        public bool ShowPreview { get; set; }
        public bool ShowRoot { get; set; } = true;
        public bool ShowCheckBoxes { get; set; }
        /// <summary>
        /// ShowSummaryFooter is kept, but this stub never draws a footer, unlike DevExpress, which
        /// shows the summary footer when it is on.
        /// </summary>
        public bool ShowSummaryFooter { get; set; }
        public bool AutoWidth { get; set; } = true;
        public bool AutoCalcPreviewLineCount { get; set; }
        public bool EnableAppearanceEvenRow { get; set; }
        public bool EnableAppearanceOddRow { get; set; }
    }

    /// <summary>
    /// None of these switches is read here, because this stub never sorts, filters, moves or
    /// resizes columns from the header; DevExpress lets the user do each of these when the switch
    /// allows it.
    /// </summary>
    public class TreeListOptionsCustomization
    {
        public bool AllowFilter { get; set; } = true;
        public bool AllowColumnMoving { get; set; } = true;
        public bool AllowColumnResizing { get; set; } = true;
        public bool AllowSort { get; set; } = true;
    }

    /// <summary>The tree's appearance sections; they colour rows, lines and the preview.</summary>
    public class TreeListAppearanceCollection
    {
        /// <summary>
        /// This stub reads only Row, OddRow, EvenRow, FocusedRow, HideSelectionRow, FocusedCell,
        /// Preview, HorzLine, VertLine and the font of HeaderPanel. The other sections, such as
        /// SelectedRow, TreeLine and FooterPanel, are kept but change nothing, whereas DevExpress
        /// uses each one.
        /// </summary>
        public AppearanceObject BandPanel { get; } = new AppearanceObject();
        public AppearanceObject ColumnFilterButton { get; } = new AppearanceObject();
        public AppearanceObject Empty { get; } = new AppearanceObject();
        public AppearanceObject EvenRow { get; } = new AppearanceObject();
        public AppearanceObject OddRow { get; } = new AppearanceObject();
        public AppearanceObject FocusedCell { get; } = new AppearanceObject();
        public AppearanceObject FocusedRow { get; } = new AppearanceObject();
        public AppearanceObject FooterPanel { get; } = new AppearanceObject();
        public AppearanceObject GroupButton { get; } = new AppearanceObject();
        public AppearanceObject GroupFooter { get; } = new AppearanceObject();
        public AppearanceObject HeaderPanel { get; } = new AppearanceObject();
        public AppearanceObject HideSelectionRow { get; } = new AppearanceObject();
        public AppearanceObject HorzLine { get; } = new AppearanceObject();
        public AppearanceObject Preview { get; } = new AppearanceObject();
        public AppearanceObject Row { get; } = new AppearanceObject();
        public AppearanceObject SelectedRow { get; } = new AppearanceObject();
        public AppearanceObject TreeLine { get; } = new AppearanceObject();
        public AppearanceObject VertLine { get; } = new AppearanceObject();
    }

    public class TreeListMultiSelection : IEnumerable<TreeListNode>
    {
        private readonly TreeList treeList;
        private readonly List<TreeListNode> nodes = new List<TreeListNode>();

        internal TreeListMultiSelection(TreeList treeList) { this.treeList = treeList; }

        public int Count { get { return nodes.Count; } }
        // An index past the selection gives null (callers read Selection[0] of an empty selection).
        public TreeListNode this[int index] { get { return index >= 0 && index < nodes.Count ? nodes[index] : null; } }
        /// <summary>
        /// Adding, removing and clearing here only repaint and raise no SelectionChanged in this
        /// stub; DevExpress raises SelectionChanged whenever the selection changes. In this stub
        /// the event comes only from SetFocused.
        /// </summary>
        public void Add(TreeListNode node) { if (node != null && !nodes.Contains(node)) { nodes.Add(node); treeList.Invalidate(); } }
        public void Add(IEnumerable<TreeListNode> range) { foreach (TreeListNode node in range) Add(node); }
        public void Remove(TreeListNode node) { if (nodes.Remove(node)) treeList.Invalidate(); }
        public void Clear() { if (nodes.Count > 0) { nodes.Clear(); treeList.Invalidate(); } }
        public bool Contains(TreeListNode node) { return nodes.Contains(node); }
        public void Set(TreeListNode node) { nodes.Clear(); Add(node); }
        public IEnumerator<TreeListNode> GetEnumerator() { return nodes.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return nodes.GetEnumerator(); }
    }

    public class TreeListNodesIterator
    {
        private readonly TreeList treeList;

        internal TreeListNodesIterator(TreeList treeList) { this.treeList = treeList; }

        public void DoOperation(TreeListOperation operation) { DoLocalOperation(operation, treeList.Nodes); }
        public void DoOperation(TreeListOperationDelegate operation) { DoLocalOperation(operation, treeList.Nodes); }
        public void DoLocalOperation(TreeListOperationDelegate operation, TreeListNodes nodes) { DoLocalOperation(new DelegateOperation(operation), nodes); }

        /// <summary>Visits the nodes depth-first; collapsed branches only when the operation needs a full iteration.</summary>
        public void DoLocalOperation(TreeListOperation operation, TreeListNodes nodes)
        {
            Visit(operation, nodes);
            operation.FinalizeOperation();
        }

        private static bool Visit(TreeListOperation operation, TreeListNodes nodes)
        {
            foreach (TreeListNode node in nodes.ToArray())
            {
                if (!operation.CanContinueIteration(node))
                    return false;
                operation.Execute(node);
                if (node.HasChildren && (node.Expanded || operation.NeedsFullIteration) && operation.NeedsVisitChildren(node))
                    if (!Visit(operation, node.Nodes))
                        return false;
            }
            return true;
        }

        private class DelegateOperation : TreeListOperation
        {
            private readonly TreeListOperationDelegate operation;
            public DelegateOperation(TreeListOperationDelegate operation) { this.operation = operation; }
            public override void Execute(TreeListNode node) { operation(node); }
            public override bool NeedsFullIteration { get { return true; } }
        }
    }

    public delegate void TreeListOperationDelegate(TreeListNode node);

    public class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(TreeListNode node) { Node = node; }
        public TreeListNode Node { get; private set; }
    }
    public delegate void NodeEventHandler(object sender, NodeEventArgs e);

    public class NodeClickEventArgs : NodeEventArgs
    {
        public NodeClickEventArgs(TreeListNode node, Point point) : base(node) { Point = point; }
        public Point Point { get; private set; }
    }
    public delegate void NodeClickEventHandler(object sender, NodeClickEventArgs e);

    public class FocusedNodeChangedEventArgs : NodeEventArgs
    {
        public FocusedNodeChangedEventArgs(TreeListNode oldNode, TreeListNode node) : base(node) { OldNode = oldNode; }
        public TreeListNode OldNode { get; private set; }
    }
    public delegate void FocusedNodeChangedEventHandler(object sender, FocusedNodeChangedEventArgs e);

    public class BeforeFocusNodeEventArgs : NodeEventArgs
    {
        public BeforeFocusNodeEventArgs(TreeListNode oldNode, TreeListNode node) : base(node) { OldNode = oldNode; CanFocus = true; }
        public TreeListNode OldNode { get; private set; }
        public bool CanFocus { get; set; }
    }
    public delegate void BeforeFocusNodeEventHandler(object sender, BeforeFocusNodeEventArgs e);

    public class BeforeDragNodeEventArgs : NodeEventArgs
    {
        public BeforeDragNodeEventArgs(TreeListNode node) : base(node) { CanDrag = true; }
        public bool CanDrag { get; set; }
    }
    public delegate void BeforeDragNodeEventHandler(object sender, BeforeDragNodeEventArgs e);

    public class CalcNodeDragImageIndexEventArgs : NodeEventArgs
    {
        public CalcNodeDragImageIndexEventArgs(TreeListNode node, Point pt, DragEventArgs dragArgs) : base(node) { PtClient = pt; DragArgs = dragArgs; ImageIndex = -1; }
        public Point PtClient { get; private set; }
        public DragEventArgs DragArgs { get; private set; }
        public int ImageIndex { get; set; }
    }
    public delegate void CalcNodeDragImageIndexEventHandler(object sender, CalcNodeDragImageIndexEventArgs e);

    public class CompareNodeValuesEventArgs : EventArgs
    {
        public CompareNodeValuesEventArgs(TreeListNode node1, TreeListNode node2, object value1, object value2, TreeListColumn column, SortOrder order)
        { Node1 = node1; Node2 = node2; NodeValue1 = value1; NodeValue2 = value2; Column = column; SortOrder = order; }
        public TreeListNode Node1 { get; private set; }
        public TreeListNode Node2 { get; private set; }
        public object NodeValue1 { get; private set; }
        public object NodeValue2 { get; private set; }
        public TreeListColumn Column { get; private set; }
        public SortOrder SortOrder { get; private set; }
        public int Result { get; set; }
    }
    public delegate void CompareNodeValuesEventHandler(object sender, CompareNodeValuesEventArgs e);

    public class CustomDrawEventArgs : EventArgs
    {
        internal CustomDrawEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance) { Cache = cache; Bounds = bounds; Appearance = appearance; }
        public GraphicsCache Cache { get; private set; }
        public Graphics Graphics { get { return Cache.Graphics; } }
        public Rectangle Bounds { get; private set; }
        public AppearanceObject Appearance { get; private set; }
        public bool Handled { get; set; }
    }

    public class CustomDrawNodeCellEventArgs : CustomDrawEventArgs
    {
        internal CustomDrawNodeCellEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, TreeListNode node, TreeListColumn column, string text)
            : base(cache, bounds, appearance) { Node = node; Column = column; CellText = text; CellValue = node.GetValue(column); }
        public TreeListNode Node { get; private set; }
        public TreeListColumn Column { get; private set; }
        public string CellText { get; set; }
        public object CellValue { get; private set; }
        public bool Focused { get; internal set; }
    }
    public delegate void CustomDrawNodeCellEventHandler(object sender, CustomDrawNodeCellEventArgs e);

    public class CustomDrawNodeImagesEventArgs : CustomDrawEventArgs
    {
        internal CustomDrawNodeImagesEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, TreeListNode node, Rectangle selectRect, Rectangle stateRect, int selectImageIndex, int stateImageIndex)
            : base(cache, bounds, appearance) { Node = node; SelectRect = selectRect; StateRect = stateRect; SelectImageIndex = selectImageIndex; StateImageIndex = stateImageIndex; }
        public TreeListNode Node { get; private set; }
        public Rectangle SelectRect { get; private set; }
        public Rectangle StateRect { get; private set; }
        public int SelectImageIndex { get; set; }
        public int StateImageIndex { get; set; }
    }
    public delegate void CustomDrawNodeImagesEventHandler(object sender, CustomDrawNodeImagesEventArgs e);

    public class CustomDrawNodePreviewEventArgs : CustomDrawEventArgs
    {
        internal CustomDrawNodePreviewEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, TreeListNode node, string text)
            : base(cache, bounds, appearance) { Node = node; PreviewText = text; }
        public TreeListNode Node { get; private set; }
        public string PreviewText { get; set; }
    }
    public delegate void CustomDrawNodePreviewEventHandler(object sender, CustomDrawNodePreviewEventArgs e);

    public class GetCustomNodeCellEditEventArgs : NodeEventArgs
    {
        public GetCustomNodeCellEditEventArgs(TreeListNode node, TreeListColumn column, RepositoryItem item) : base(node) { Column = column; RepositoryItem = item; }
        public TreeListColumn Column { get; private set; }
        public RepositoryItem RepositoryItem { get; set; }
    }
    public delegate void GetCustomNodeCellEditEventHandler(object sender, GetCustomNodeCellEditEventArgs e);

    public class GetCustomNodeCellStyleEventArgs : NodeEventArgs
    {
        public GetCustomNodeCellStyleEventArgs(TreeListNode node, TreeListColumn column, AppearanceObject appearance) : base(node) { Column = column; Appearance = appearance; }
        public TreeListColumn Column { get; private set; }
        public AppearanceObject Appearance { get; private set; }
    }
    public delegate void GetCustomNodeCellStyleEventHandler(object sender, GetCustomNodeCellStyleEventArgs e);

    public class FilterNodeEventArgs : NodeEventArgs
    {
        public FilterNodeEventArgs(TreeListNode node) : base(node) { }
        public bool Handled { get; set; }
    }
    public delegate void FilterNodeEventHandler(object sender, FilterNodeEventArgs e);

    public class GetPreviewTextEventArgs : NodeEventArgs
    {
        public GetPreviewTextEventArgs(TreeListNode node, string text) : base(node) { PreviewText = text; }
        public string PreviewText { get; set; }
    }
    public delegate void GetPreviewTextEventHandler(object sender, GetPreviewTextEventArgs e);

    public class GetSelectImageEventArgs : NodeEventArgs
    {
        public GetSelectImageEventArgs(TreeListNode node, int index, bool focused) : base(node) { NodeImageIndex = index; FocusedNode = focused; }
        public int NodeImageIndex { get; set; }
        public bool FocusedNode { get; private set; }
    }
    public delegate void GetSelectImageEventHandler(object sender, GetSelectImageEventArgs e);

    public class GetStateImageEventArgs : NodeEventArgs
    {
        public GetStateImageEventArgs(TreeListNode node, int index) : base(node) { NodeImageIndex = index; }
        public int NodeImageIndex { get; set; }
    }
    public delegate void GetStateImageEventHandler(object sender, GetStateImageEventArgs e);

    /// <summary>A tree of nodes with columns.</summary>
    public class TreeList : Control, ISupportInitialize, IToolTipControlClient
    {
        private const int ButtonSize = 9;
        private const int ImageSize = 16;
        private readonly TreeListNodes nodes;
        /// <summary>
        /// This stub has only a vertical scroll bar. With AutoWidth off, columns wider than the
        /// control are cut off, while DevExpress scrolls them horizontally.
        /// </summary>
        private readonly VScrollBar vScroll = new VScrollBar();
        private readonly Dictionary<TreeListNode, object> records = new Dictionary<TreeListNode, object>();
        private TreeListNode focusedNode;
        private int nextId;
        private int updateCount;
        private object dataSource;
        private List<TreeListNode> visibleRows = new List<TreeListNode>();
        private ToolTip toolTip;

        public TreeList()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.Selectable, true);
            nodes = new TreeListNodes(this, null);
            Columns = new TreeListColumnCollection(this);
            Selection = new TreeListMultiSelection(this);
            NodesIterator = new TreeListNodesIterator(this);
            ViewInfo = new TreeListViewInfo(this);
            BackColor = SystemColors.Window;
            vScroll.Dock = DockStyle.Right;
            vScroll.Visible = false;
            vScroll.ValueChanged += (s, e) => Invalidate();
            Controls.Add(vScroll);
        }

        public TreeListNodes Nodes { get { return nodes; } }
        public TreeListColumnCollection Columns { get; private set; }
        public TreeListMultiSelection Selection { get; private set; }
        public TreeListNodesIterator NodesIterator { get; private set; }
        public TreeListViewInfo ViewInfo { get; private set; }
        public TreeListOptionsBehavior OptionsBehavior { get; } = new TreeListOptionsBehavior();
        public TreeListOptionsMenu OptionsMenu { get; } = new TreeListOptionsMenu();
        public TreeListOptionsSelection OptionsSelection { get; } = new TreeListOptionsSelection();
        public TreeListOptionsView OptionsView { get; } = new TreeListOptionsView();
        public TreeListOptionsCustomization OptionsCustomization { get; } = new TreeListOptionsCustomization();
        public TreeListAppearanceCollection Appearance { get; } = new TreeListAppearanceCollection();
        public StyleFormatConditionCollection FormatConditions { get; } = new StyleFormatConditionCollection();
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public ToolTipController ToolTipController { get; set; }
        /// <summary>
        /// BorderStyle is kept but nothing reads it, so this stub draws no border; DevExpress draws
        /// the control's border to match it.
        /// </summary>
        public BorderStyle BorderStyle { get; set; }
        public object SelectImageList { get; set; }
        public object StateImageList { get; set; }
        public TreeListDragNodesMode DragNodesMode { get; set; }
        public string KeyFieldName { get; set; } = "ID";
        public string ParentFieldName { get; set; } = "ParentID";
        public string PreviewFieldName { get; set; } = "";
        public object RootValue { get; set; }
        public int PreviewLineCount { get; set; } = -1;
        public int RowHeight { get; set; } = -1;
        public bool IsUnboundLoad { get; private set; }

        /// <summary>
        /// BeforeCheckNode, BeforeExpand and BeforeCollapse are declared but never raised in this
        /// stub, so unlike DevExpress they cannot cancel a check or an expand. AfterCheckNode is
        /// raised only for a mouse click on the check box or for Space.
        /// </summary>
        public event NodeEventHandler AfterCheckNode, BeforeCheckNode, AfterCollapse, AfterExpand, AfterDragNode, BeforeCollapse, BeforeExpand;
        public event NodeClickEventHandler NodeClick;
        public event BeforeDragNodeEventHandler BeforeDragNode;
        public event BeforeFocusNodeEventHandler BeforeFocusNode;
        public event FocusedNodeChangedEventHandler FocusedNodeChanged;
        public event CalcNodeDragImageIndexEventHandler CalcNodeDragImageIndex;
        public event CompareNodeValuesEventHandler CompareNodeValues;
        public event CustomDrawNodeCellEventHandler CustomDrawNodeCell;
        public event CustomDrawNodeImagesEventHandler CustomDrawNodeImages;
        public event CustomDrawNodePreviewEventHandler CustomDrawNodePreview;
        public event GetCustomNodeCellEditEventHandler CustomNodeCellEdit;
        public event GetCustomNodeCellStyleEventHandler NodeCellStyle;
        public event FilterNodeEventHandler FilterNode;
        public event GetPreviewTextEventHandler GetPreviewText;
        public event GetSelectImageEventHandler GetSelectImage;
        public event GetStateImageEventHandler GetStateImage;
        public event EventHandler SelectionChanged;

        #region nodes

        internal int NewNodeId() { return nextId++; }
        /// <summary>A tree emptied of its nodes numbers new nodes from 0 again (the root that is added first is node 0).</summary>
        internal void ResetNodeIds() { nextId = 0; }

        public TreeListNode AppendNode(object nodeData, TreeListNode parentNode)
        {
            return AppendNode(nodeData, parentNode == null ? -1 : parentNode.Id, -1, -1, -1, null);
        }

        public TreeListNode AppendNode(object nodeData, int parentNodeId)
        {
            return AppendNode(nodeData, parentNodeId, -1, -1, -1, null);
        }

        public TreeListNode AppendNode(object nodeData, int parentNodeId, int imageIndex, int selectImageIndex, int stateImageIndex)
        {
            return AppendNode(nodeData, parentNodeId, imageIndex, selectImageIndex, stateImageIndex, null);
        }

        public TreeListNode AppendNode(object nodeData, TreeListNode parentNode, object tag)
        {
            return AppendNode(nodeData, parentNode == null ? -1 : parentNode.Id, -1, -1, -1, tag);
        }

        /// <summary>Adds a node under the node with the given id (-1: a root node); nodeData holds the column values.</summary>
        public TreeListNode AppendNode(object nodeData, int parentNodeId, int imageIndex, int selectImageIndex, int stateImageIndex, object tag)
        {
            TreeListNode parent = parentNodeId < 0 ? null : FindNodeByID(parentNodeId);
            TreeListNodes owner = parent == null ? nodes : parent.Nodes;
            TreeListNode node = new TreeListNode(NewNodeId(), owner) { ImageIndex = imageIndex, SelectImageIndex = selectImageIndex, StateImageIndex = stateImageIndex, Tag = tag };
            object[] values = nodeData as object[];
            if (values == null && nodeData is IEnumerable && !(nodeData is string))
                values = ((IEnumerable)nodeData).Cast<object>().ToArray();
            if (values != null)
                for (int i = 0; i < values.Length && i < Columns.Count; i++)
                    node.SetValueInternal(Columns[i], values[i]);
            owner.AddNode(node);
            if (OptionsBehavior.AutoFocusNewNode)
                FocusedNode = node;
            return node;
        }

        public void DeleteNode(TreeListNode node) { if (node != null && node.owner != null) node.owner.Remove(node); }

        public void ClearNodes()
        {
            Selection.Clear();
            nodes.ClearNodes();
            records.Clear();
            ResetNodeIds();
            SetFocused(null, false);
            LayoutChanged();
        }

        internal void NodeRemoved(TreeListNode node)
        {
            Selection.Remove(node);
            if (focusedNode != null && (focusedNode == node || focusedNode.IsDescendantOf(node)))
                SetFocused(node.owner.Count > 0 ? node.owner[0] : node.ParentNode, false);
            LayoutChanged();
        }

        public TreeListNode FindNodeByID(int id)
        {
            TreeListNode found = null;
            Walk(nodes, n => { if (found == null && n.Id == id) found = n; });
            return found;
        }

        public TreeListNode FindNodeByKeyID(object keyID)
        {
            return FindNodeByFieldValue(KeyFieldName, keyID);
        }

        public TreeListNode FindNodeByFieldValue(string fieldName, object cellValue)
        {
            TreeListNode found = null;
            Walk(nodes, n => { if (found == null && Equals(n.GetValue(fieldName), cellValue)) found = n; });
            return found;
        }

        public object GetDataRecordByNode(TreeListNode node)
        {
            object record;
            return node != null && records.TryGetValue(node, out record) ? record : null;
        }

        public TreeListNode GetNodeByVisibleIndex(int index)
        {
            return index >= 0 && index < visibleRows.Count ? visibleRows[index] : null;
        }

        public int GetVisibleIndexByNode(TreeListNode node) { return visibleRows.IndexOf(node); }

        internal static void Walk(TreeListNodes list, Action<TreeListNode> action)
        {
            foreach (TreeListNode node in list.ToArray())
            {
                action(node);
                Walk(node.Nodes, action);
            }
        }

        public void ExpandAll() { BeginUpdate(); Walk(nodes, n => n.Expanded = true); EndUpdate(); }
        public void CollapseAll() { BeginUpdate(); Walk(nodes, n => n.Expanded = false); EndUpdate(); }

        /// <summary>
        /// Always allows the change and raises no event in this stub, and the Expanded setter does
        /// not even call it; DevExpress raises BeforeExpand or BeforeCollapse, whose handlers can
        /// refuse the change.
        /// </summary>
        internal bool RaiseExpanding(TreeListNode node, bool expand)
        {
            return true;
        }

        internal void RaiseExpanded(TreeListNode node, bool expanded)
        {
            LayoutChanged();
            if (expanded) AfterExpand?.Invoke(this, new NodeEventArgs(node));
            else AfterCollapse?.Invoke(this, new NodeEventArgs(node));
        }

        internal void RaiseChecked(TreeListNode node)
        {
            Invalidate();
            AfterCheckNode?.Invoke(this, new NodeEventArgs(node));
        }

        #endregion

        #region data binding

        public object DataSource
        {
            get { return dataSource; }
            set { dataSource = value; RefreshDataSource(); }
        }

        /// <summary>Rebuilds the nodes from the bound list: each record is a node, placed under the record whose
        /// KeyFieldName value equals its ParentFieldName value (or at the root).</summary>
        public void RefreshDataSource()
        {
            if (dataSource == null)
            {
                if (records.Count > 0)
                    ClearNodes();
                return;
            }
            object focusedKey = focusedNode == null ? null : GetRecordValue(GetDataRecordByNode(focusedNode), KeyFieldName);
            HashSet<object> expandedKeys = new HashSet<object>();
            Walk(nodes, n => { if (n.Expanded) { object key = GetRecordValue(GetDataRecordByNode(n), KeyFieldName); if (key != null) expandedKeys.Add(key); } });
            BeginUpdate();
            try
            {
                ClearNodes();
                IEnumerable list = dataSource as IEnumerable;
                if (dataSource is IListSource)
                    list = ((IListSource)dataSource).GetList();
                if (list == null)
                    return;
                List<object> items = list.Cast<object>().ToList();
                if (Columns.Count == 0 && items.Count > 0 && OptionsBehavior.AutoPopulateColumns)
                    foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(items[0]))
                        Columns.Add().FieldName = property.Name;
                Dictionary<object, TreeListNode> byKey = new Dictionary<object, TreeListNode>();
                List<KeyValuePair<TreeListNode, object>> pending = new List<KeyValuePair<TreeListNode, object>>();
                bool hierarchical = !string.IsNullOrEmpty(KeyFieldName) && !string.IsNullOrEmpty(ParentFieldName);
                foreach (object item in items)
                {
                    TreeListNode node = new TreeListNode(NewNodeId(), nodes);
                    records[node] = item;
                    object key = GetRecordValue(item, KeyFieldName);
                    if (key != null && !byKey.ContainsKey(key))
                        byKey[key] = node;
                    pending.Add(new KeyValuePair<TreeListNode, object>(node, hierarchical ? GetRecordValue(item, ParentFieldName) : null));
                }
                foreach (KeyValuePair<TreeListNode, object> entry in pending)
                {
                    TreeListNode parent;
                    if (entry.Value != null && !Equals(entry.Value, RootValue) && byKey.TryGetValue(entry.Value, out parent) && parent != entry.Key && !parent.IsDescendantOf(entry.Key))
                    {
                        entry.Key.owner = parent.Nodes;
                        parent.Nodes.AddNode(entry.Key);
                    }
                    else
                        nodes.AddNode(entry.Key);
                }
                Walk(nodes, n => { object key = GetRecordValue(GetDataRecordByNode(n), KeyFieldName); if (key != null && expandedKeys.Contains(key)) n.expanded = true; });
                if (focusedKey != null)
                    SetFocused(FindNodeByFieldValue(KeyFieldName, focusedKey), true);
                if (focusedNode == null && nodes.Count > 0)
                    SetFocused(nodes[0], true);
            }
            finally { EndUpdate(); }
        }

        internal static object GetRecordValue(object record, string fieldName)
        {
            if (record == null || string.IsNullOrEmpty(fieldName))
                return null;
            PropertyDescriptor property = TypeDescriptor.GetProperties(record).Find(fieldName, false);
            if (property != null)
                return property.GetValue(record);
            System.Data.DataRowView row = record as System.Data.DataRowView;
            if (row != null && row.Row.Table.Columns.Contains(fieldName))
                return row[fieldName];
            return null;
        }

        /// <summary>Writes an edited cell value to the bound record's property (converted to its type).</summary>
        internal void WriteRecordValue(TreeListNode node, TreeListColumn column, object value)
        {
            object record;
            if (column.UnboundType != Data.UnboundColumnType.Bound || !records.TryGetValue(node, out record) || string.IsNullOrEmpty(column.FieldName))
                return;
            PropertyDescriptor property = TypeDescriptor.GetProperties(record).Find(column.FieldName, false);
            if (property == null || property.IsReadOnly)
                return;
            try
            {
                Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                property.SetValue(record, value == null || type.IsInstanceOfType(value) ? value : Convert.ChangeType(value, type));
            }
            catch (Exception ex) when (ex is InvalidCastException || ex is FormatException || ex is OverflowException)
            {
            }
        }

        /// <summary>A bound node's cell value: its record's FieldName field, for an unbound column too when the
        /// record has that field.</summary>
        internal bool TryGetRecordValue(TreeListNode node, TreeListColumn column, out object value)
        {
            value = null;
            object record;
            if (!records.TryGetValue(node, out record))
                return false;
            value = GetRecordValue(record, column.FieldName);
            return true;
        }

        #endregion

        #region focus and selection

        public TreeListNode FocusedNode
        {
            get { return focusedNode; }
            set { SetFocused(value, true); }
        }

        public TreeListColumn FocusedColumn { get; set; }

        public void SetFocusedNode(TreeListNode node) { SetFocused(node, true); }

        private void SetFocused(TreeListNode node, bool ask)
        {
            if (node == focusedNode)
                return;
            if (ask && node != null)
            {
                BeforeFocusNodeEventArgs before = new BeforeFocusNodeEventArgs(focusedNode, node);
                BeforeFocusNode?.Invoke(this, before);
                if (!before.CanFocus)
                    return;
            }
            TreeListNode old = focusedNode;
            focusedNode = node;
            if (node != null)
                for (TreeListNode parent = node.ParentNode; parent != null; parent = parent.ParentNode)
                    parent.expanded = true;
            if (!OptionsSelection.MultiSelect || node == null)
                Selection.Set(node);
            else if (!Selection.Contains(node))
                Selection.Add(node);
            LayoutChanged();
            EnsureVisible(node);
            FocusedNodeChanged?.Invoke(this, new FocusedNodeChangedEventArgs(old, node));
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        public void MoveFirst() { if (visibleRows.Count > 0) FocusedNode = visibleRows[0]; }

        #endregion

        #region update, sort, layout

        public void BeginUpdate() { updateCount++; }
        public void EndUpdate() { if (updateCount > 0) updateCount--; LayoutChanged(); }
        public void BeginUnboundLoad() { IsUnboundLoad = true; BeginUpdate(); }
        public void EndUnboundLoad() { IsUnboundLoad = false; EndUpdate(); }
        public void BeginSort() { BeginUpdate(); }
        public void EndSort() { EndUpdate(); }
        public void BeginInit() { BeginUpdate(); }
        public void EndInit() { EndUpdate(); }
        public void ForceInitialize() { LayoutChanged(); }
        public void FilterNodes() { LayoutChanged(); }
        public void RefreshNode(TreeListNode node) { Invalidate(); }
        public void LayoutChanged() { if (updateCount == 0) { RebuildRows(); Invalidate(); } }
        public void BestFitColumns()
        {
            using (Graphics g = CreateGraphics())
                foreach (TreeListColumn column in Columns.VisibleColumns)
                {
                    int width = (int)g.MeasureString(column.GetCaption(), Font).Width + 12;
                    foreach (TreeListNode node in visibleRows)
                        width = Math.Max(width, (int)g.MeasureString(node.GetDisplayText(column), Font).Width + 12 + (column.VisibleIndex == 0 ? TreeIndent(node) : 0));
                    column.Width = Math.Max(column.MinWidth, width);
                }
            Invalidate();
        }

        /// <summary>
        /// Does nothing in this stub; DevExpress opens the customization form, from which hidden
        /// columns can be dragged back.
        /// </summary>
        public void ShowCustomization() { }

        #region in-place editing

        private XtraEditors.BaseEdit activeEditor;
        private TreeListNode editNode;
        private TreeListColumn editColumn;

        public XtraEditors.BaseEdit ActiveEditor { get { return activeEditor; } }

        /// <summary>Opens the editor of the focused cell: the item CustomNodeCellEdit gives, else the column's
        /// ColumnEdit, else a text editor; it is placed over the cell and its value goes to the node.</summary>
        public void ShowEditor()
        {
            CloseEditor();
            TreeListNode node = focusedNode;
            TreeListColumn column = FocusedColumn;
            if (node == null || column == null || !OptionsBehavior.Editable || !column.OptionsColumn.AllowEdit || column.OptionsColumn.ReadOnly)
                return;
            RepositoryItem item = RaiseCustomNodeCellEdit(node, column) ?? new RepositoryItemTextEdit();
            XtraEditors.BaseEdit editor = item.CreateEditor();
            if (editor == null)
                return;
            Rectangle cell = Rectangle.Empty;
            foreach (KeyValuePair<TreeListNode, Rectangle> row in RowBounds())
                if (row.Key == node)
                    foreach (KeyValuePair<TreeListColumn, Rectangle> c in ColumnBounds())
                        if (c.Key == column)
                        {
                            int indent = c.Key == ColumnBounds()[0].Key ? TreeIndent(node) : 0;
                            cell = new Rectangle(c.Value.X + indent, row.Value.Y, c.Value.Width - indent, LineHeight);
                        }
            if (cell.IsEmpty)
            {
                editor.Dispose();
                return;
            }
            editNode = node;
            editColumn = column;
            editor.EditValue = node.GetValue(column);
            editor.Bounds = cell;
            editor.EditValueChanged += (s, e) => { if (activeEditor == s) editNode.SetValue(editColumn, ((XtraEditors.BaseEdit)s).EditValue); };
            editor.Leave += (s, e) => { if (activeEditor == s) BeginInvoke((Action)CloseEditor); };
            activeEditor = editor;
            Controls.Add(editor);
            editor.Focus();
        }

        public void PostEditor()
        {
            if (activeEditor != null)
                editNode.SetValue(editColumn, activeEditor.EditValue);
        }

        public void CloseEditor()
        {
            if (activeEditor == null)
                return;
            XtraEditors.BaseEdit editor = activeEditor;
            PostEditor();
            activeEditor = null;
            Controls.Remove(editor);
            editor.Dispose();
            Invalidate();
        }

        public void HideEditor() { CloseEditor(); }

        #endregion
        /// <summary>
        /// Errors are only stored and read back here, keyed by column and not tied to the focused
        /// node. No error icon is drawn, unlike DevExpress, which marks the focused node's cell or
        /// row with an error icon.
        /// </summary>
        public void SetColumnError(TreeListColumn column, string errorText) { columnErrors[column ?? dummyColumn] = errorText; }
        public bool HasColumnErrors { get { return columnErrors.Values.Any(v => !string.IsNullOrEmpty(v)); } }
        public string GetColumnError(TreeListColumn column) { string text; return columnErrors.TryGetValue(column ?? dummyColumn, out text) ? text : ""; }
        public void ClearColumnErrors() { columnErrors.Clear(); }
        private readonly Dictionary<TreeListColumn, string> columnErrors = new Dictionary<TreeListColumn, string>();
        private readonly TreeListColumn dummyColumn = new TreeListColumn();

        /// <summary>Sorts the nodes of every level by the columns with a sort order, asking CompareNodeValues first.</summary>
        private void SortNodes(TreeListNodes list)
        {
            List<TreeListColumn> sortColumns = Columns.Cast<TreeListColumn>().Where(c => c.SortOrder != SortOrder.None).OrderBy(c => c.SortIndex < 0 ? int.MaxValue : c.SortIndex).ToList();
            if (sortColumns.Count == 0)
                return;
            Walk(list, n => { });
            SortLevel(list, sortColumns);
        }

        private void SortLevel(TreeListNodes list, List<TreeListColumn> sortColumns)
        {
            list.Sort((a, b) =>
            {
                foreach (TreeListColumn column in sortColumns)
                {
                    object v1 = a.GetValue(column), v2 = b.GetValue(column);
                    CompareNodeValuesEventArgs args = new CompareNodeValuesEventArgs(a, b, v1, v2, column, column.SortOrder);
                    args.Result = Comparer.Default.Compare(v1 is IComparable || v1 == null ? v1 : v1.ToString(), v2 is IComparable || v2 == null ? v2 : v2.ToString());
                    CompareNodeValues?.Invoke(this, args);
                    int result = column.SortOrder == SortOrder.Descending ? -args.Result : args.Result;
                    if (result != 0)
                        return result;
                }
                return a.Id.CompareTo(b.Id);
            });
            foreach (TreeListNode node in list)
                SortLevel(node.Nodes, sortColumns);
        }

        private void RebuildRows()
        {
            SortNodes(nodes);
            List<TreeListNode> rows = new List<TreeListNode>();
            AddRows(rows, nodes);
            visibleRows = rows;
            UpdateScroll();
        }

        private void AddRows(List<TreeListNode> rows, TreeListNodes list)
        {
            foreach (TreeListNode node in list)
            {
                bool visible = node.Visible;
                if (visible && OptionsBehavior.EnableFiltering && FilterNode != null)
                {
                    FilterNodeEventArgs args = new FilterNodeEventArgs(node);
                    FilterNode(this, args);
                    visible = node.Visible;
                }
                if (!visible)
                    continue;
                rows.Add(node);
                if (node.Expanded)
                    AddRows(rows, node.Nodes);
            }
        }

        #endregion

        #region drawing

        internal int LineHeight { get { return RowHeight > 0 ? RowHeight : Math.Max(Font.Height + 4, ImageSize + 2); } }
        internal int HeaderHeight { get { return OptionsView.ShowColumns ? Font.Height + 8 : 0; } }
        internal int IndicatorWidth { get { return OptionsView.ShowIndicator ? 12 : 0; } }

        internal int PreviewHeight(TreeListNode node)
        {
            if (!OptionsView.ShowPreview)
                return 0;
            int lines = PreviewLineCount > 0 ? PreviewLineCount : 1;
            if (OptionsView.AutoCalcPreviewLineCount)
            {
                string text = GetNodePreviewText(node);
                lines = string.IsNullOrEmpty(text) ? 0 : text.Split('\n').Length;
            }
            return lines * Font.Height + (lines > 0 ? 2 : 0);
        }

        internal int RowTotalHeight(TreeListNode node) { return LineHeight + PreviewHeight(node); }

        internal string GetNodePreviewText(TreeListNode node)
        {
            string text = "";
            if (!string.IsNullOrEmpty(PreviewFieldName))
            {
                object value = node.GetValue(PreviewFieldName);
                text = value == null ? "" : value.ToString();
            }
            if (GetPreviewText != null)
            {
                GetPreviewTextEventArgs args = new GetPreviewTextEventArgs(node, text);
                GetPreviewText(this, args);
                text = args.PreviewText;
            }
            return text ?? "";
        }

        private int TreeIndent(TreeListNode node)
        {
            int level = node.Level + (OptionsView.ShowRoot ? 1 : 0);
            return level * 18 + (StateImageList != null ? ImageSize + 2 : 0) + (SelectImageList != null ? ImageSize + 2 : 0) + (OptionsView.ShowCheckBoxes ? ImageSize : 0);
        }

        private void UpdateScroll()
        {
            int total = 0;
            foreach (TreeListNode node in visibleRows)
                total += RowTotalHeight(node);
            int room = Math.Max(0, ClientSize.Height - HeaderHeight);
            vScroll.Visible = total > room;
            vScroll.Maximum = Math.Max(0, total);
            vScroll.LargeChange = Math.Max(1, room);
            vScroll.SmallChange = LineHeight;
            if (!vScroll.Visible)
                vScroll.Value = 0;
            else if (vScroll.Value > total - room)
                vScroll.Value = Math.Max(0, total - room);
        }

        protected override void OnSizeChanged(EventArgs e) { base.OnSizeChanged(e); UpdateScroll(); }

        internal IEnumerable<KeyValuePair<TreeListNode, Rectangle>> RowBounds()
        {
            int y = HeaderHeight - (vScroll.Visible ? vScroll.Value : 0);
            foreach (TreeListNode node in visibleRows)
            {
                int height = RowTotalHeight(node);
                if (y + height > HeaderHeight && y < ClientSize.Height)
                    yield return new KeyValuePair<TreeListNode, Rectangle>(node, new Rectangle(0, y, RowsWidth, height));
                y += height;
            }
        }

        private int RowsWidth { get { return ClientSize.Width - (vScroll.Visible ? vScroll.Width : 0); } }

        /// <summary>Column left edges and widths; with AutoWidth the columns share the width.</summary>
        internal List<KeyValuePair<TreeListColumn, Rectangle>> ColumnBounds()
        {
            List<KeyValuePair<TreeListColumn, Rectangle>> result = new List<KeyValuePair<TreeListColumn, Rectangle>>();
            List<TreeListColumn> visible = Columns.VisibleColumns;
            int available = RowsWidth - IndicatorWidth;
            int total = visible.Sum(c => c.Width);
            int x = IndicatorWidth;
            for (int i = 0; i < visible.Count; i++)
            {
                int width = visible[i].Width;
                if (OptionsView.AutoWidth && total > 0)
                    width = i == visible.Count - 1 ? available - (x - IndicatorWidth) : available * visible[i].Width / total;
                result.Add(new KeyValuePair<TreeListColumn, Rectangle>(visible[i], new Rectangle(x, 0, Math.Max(0, width), HeaderHeight)));
                x += width;
            }
            return result;
        }

        internal AppearanceObject CellAppearance(TreeListNode node, TreeListColumn column, int visibleIndex)
        {
            AppearanceObject appearance = new AppearanceObject();
            appearance.Assign(Appearance.Row);
            appearance.Font = Appearance.Row.HasFontValue ? Appearance.Row.Font : Font;
            if (OptionsView.EnableAppearanceOddRow && visibleIndex % 2 == 1) Merge(appearance, Appearance.OddRow);
            if (OptionsView.EnableAppearanceEvenRow && visibleIndex % 2 == 0) Merge(appearance, Appearance.EvenRow);
            foreach (StyleFormatCondition condition in FormatConditions)
                if (condition.Matches(node, column))
                    Merge(appearance, condition.Appearance);
            if (column != null)
                Merge(appearance, column.AppearanceCell);
            if (Selection.Contains(node) || node == focusedNode)
            {
                // In this stub every selected row, not only the focused one, takes FocusedRow, or
                // HideSelectionRow while the tree lacks focus. DevExpress colours selected rows
                // that are not focused with the SelectedRow section.
                if (OptionsSelection.EnableAppearanceFocusedRow || OptionsSelection.MultiSelect)
                    Merge(appearance, Focused ? Appearance.FocusedRow : Appearance.HideSelectionRow, Focused ? SystemColors.Highlight : SystemColors.ControlLight, Focused ? SystemColors.HighlightText : SystemColors.ControlText);
                if (OptionsSelection.EnableAppearanceFocusedCell && node == focusedNode && column != null && column == FocusedColumn)
                    Merge(appearance, Appearance.FocusedCell);
            }
            if (column != null && NodeCellStyle != null)
                NodeCellStyle(this, new GetCustomNodeCellStyleEventArgs(node, column, appearance));
            return appearance;
        }

        private static void Merge(AppearanceObject target, AppearanceObject source, Color defaultBack, Color defaultFore)
        {
            target.BackColor = source.BackColor.IsEmpty ? defaultBack : source.BackColor;
            target.BackColor2 = source.BackColor2;
            target.ForeColor = source.ForeColor.IsEmpty ? defaultFore : source.ForeColor;
            if (source.HasFontValue) target.Font = source.Font;
        }

        private static void Merge(AppearanceObject target, AppearanceObject source)
        {
            if (!source.BackColor.IsEmpty) { target.BackColor = source.BackColor; target.BackColor2 = source.BackColor2; target.GradientMode = source.GradientMode; }
            if (!source.ForeColor.IsEmpty) target.ForeColor = source.ForeColor;
            if (source.HasFontValue) target.Font = source.Font;
            if (source.TextOptions.HAlignment != HorzAlignment.Default) target.TextOptions.HAlignment = source.TextOptions.HAlignment;
            if (source.TextOptions.WordWrap != WordWrap.Default) target.TextOptions.WordWrap = source.TextOptions.WordWrap;
        }

        private static Image ImageAt(object list, int index)
        {
            if (index < 0 || list == null)
                return null;
            ImageList images = list as ImageList;
            if (images != null)
                return index < images.Images.Count ? images.Images[index] : null;
            IList other = list as IList ?? (list as ImageCollection)?.Images;
            return other != null && index < other.Count ? other[index] as Image : null;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            GraphicsCache cache = new GraphicsCache(g);
            List<KeyValuePair<TreeListColumn, Rectangle>> columns = ColumnBounds();
            ViewInfo.Rows.Clear();
            int index = 0;
            foreach (KeyValuePair<TreeListNode, Rectangle> row in RowBounds())
            {
                TreeListNode node = row.Key;
                Rectangle bounds = row.Value;
                int visibleIndex = visibleRows.IndexOf(node);
                // RowState here only ever holds Odd or Even. The Focused, Selected, FirstChild and
                // LastChild flags that DevExpress sets are never set by this stub.
                ViewInfo.Rows[node] = new RowInfo(node, bounds, visibleIndex % 2 == 1 ? TreeNodeCellState.Odd : TreeNodeCellState.Even);
                Rectangle line = new Rectangle(bounds.X, bounds.Y, bounds.Width, LineHeight);
                foreach (KeyValuePair<TreeListColumn, Rectangle> column in columns)
                {
                    Rectangle cell = new Rectangle(column.Value.X, line.Y, column.Value.Width, line.Height);
                    AppearanceObject appearance = CellAppearance(node, column.Key, visibleIndex);
                    if (column.Key.VisibleIndex == 0 || column.Key == columns[0].Key)
                        cell = DrawTreePart(cache, node, cell, appearance);
                    // The cell always shows its value as plain text in this stub, even when the
                    // column has a ColumnEdit. DevExpress draws the cell through its repository
                    // item, so for example a check edit shows a check box.
                    string text = node.GetDisplayText(column.Key);
                    CustomDrawNodeCellEventArgs args = new CustomDrawNodeCellEventArgs(cache, cell, appearance, node, column.Key, text) { Focused = node == focusedNode };
                    CustomDrawNodeCell?.Invoke(this, args);
                    if (!args.Handled)
                    {
                        if (!appearance.BackColor.IsEmpty)
                            appearance.DrawBackground(cache, cell);
                        TextRenderer.DrawText(g, args.CellText, appearance.Font, Rectangle.Inflate(cell, -2, 0), appearance.GetForeColor(),
                            XtraEditors.Appearances.FlagsOf(appearance, false) | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                    }
                    if (OptionsView.ShowVertLines)
                        using (Pen pen = new Pen(Appearance.VertLine.BackColor.IsEmpty ? SystemColors.ControlLight : Appearance.VertLine.BackColor))
                            g.DrawLine(pen, cell.Right - 1, cell.Top, cell.Right - 1, cell.Bottom - 1);
                }
                if (OptionsView.ShowPreview && bounds.Height > LineHeight)
                {
                    Rectangle preview = new Rectangle(IndicatorWidth + TreeIndent(node), line.Bottom, bounds.Width - IndicatorWidth - TreeIndent(node), bounds.Height - LineHeight);
                    AppearanceObject appearance = new AppearanceObject();
                    appearance.Assign(Appearance.Preview);
                    CustomDrawNodePreviewEventArgs args = new CustomDrawNodePreviewEventArgs(cache, preview, appearance, node, GetNodePreviewText(node));
                    CustomDrawNodePreview?.Invoke(this, args);
                    if (!args.Handled)
                        TextRenderer.DrawText(g, args.PreviewText, Appearance.Preview.HasFontValue ? Appearance.Preview.Font : Font, preview,
                            Appearance.Preview.ForeColor.IsEmpty ? SystemColors.GrayText : Appearance.Preview.ForeColor, TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix);
                }
                if (OptionsView.ShowHorzLines)
                    using (Pen pen = new Pen(Appearance.HorzLine.BackColor.IsEmpty ? SystemColors.ControlLight : Appearance.HorzLine.BackColor))
                        g.DrawLine(pen, bounds.Left, bounds.Bottom - 1, bounds.Right, bounds.Bottom - 1);
                if (OptionsView.ShowIndicator && node == focusedNode)
                    g.FillPolygon(SystemBrushes.ControlText, new[] { new Point(3, line.Top + line.Height / 2 - 4), new Point(8, line.Top + line.Height / 2), new Point(3, line.Top + line.Height / 2 + 4) });
                if (OptionsView.ShowFocusedFrame && node == focusedNode && Focused)
                    ControlPaint.DrawFocusRectangle(g, new Rectangle(IndicatorWidth, line.Top, bounds.Width - IndicatorWidth, line.Height));
                index++;
            }
            if (OptionsView.ShowColumns)
                foreach (KeyValuePair<TreeListColumn, Rectangle> column in columns)
                {
                    Rectangle header = column.Value;
                    ControlPaint.DrawButton(g, header, ButtonState.Normal);
                    // Headers are drawn with the system text colour and, at most, the HeaderPanel
                    // font. Each column's AppearanceHeader and any sort glyph are ignored in this
                    // stub; DevExpress applies both.
                    TextRenderer.DrawText(g, column.Key.GetCaption(), Appearance.HeaderPanel.HasFontValue ? Appearance.HeaderPanel.Font : Font, Rectangle.Inflate(header, -3, 0),
                        SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
                }
        }

        /// <summary>Draws indent, expand button, check box, state and select image; returns the room left for the text.</summary>
        private Rectangle DrawTreePart(GraphicsCache cache, TreeListNode node, Rectangle cell, AppearanceObject appearance)
        {
            Graphics g = cache.Graphics;
            int x = cell.X + (node.Level + (OptionsView.ShowRoot ? 1 : 0)) * 18;
            int mid = cell.Y + cell.Height / 2;
            if (!appearance.BackColor.IsEmpty)
                appearance.DrawBackground(cache, cell);
            if (OptionsView.ShowButtons && node.HasChildren && (OptionsView.ShowRoot || node.Level > 0))
            {
                Rectangle button = new Rectangle(x - 14, mid - ButtonSize / 2, ButtonSize, ButtonSize);
                g.FillRectangle(SystemBrushes.Window, button);
                g.DrawRectangle(SystemPens.ControlDark, button);
                g.DrawLine(SystemPens.ControlText, button.Left + 2, mid, button.Right - 2, mid);
                if (!node.Expanded)
                    g.DrawLine(SystemPens.ControlText, button.Left + ButtonSize / 2, button.Top + 2, button.Left + ButtonSize / 2, button.Bottom - 2);
            }
            Rectangle checkRect = Rectangle.Empty, stateRect = Rectangle.Empty, selectRect = Rectangle.Empty;
            if (OptionsView.ShowCheckBoxes)
            {
                checkRect = new Rectangle(x, mid - 7, 14, 14);
                ControlPaint.DrawCheckBox(g, checkRect, node.CheckState == CheckState.Checked ? ButtonState.Checked : node.CheckState == CheckState.Indeterminate ? ButtonState.Checked | ButtonState.Inactive : ButtonState.Normal);
                x += ImageSize;
            }
            int stateIndex = node.StateImageIndex, selectIndex = node == focusedNode && node.SelectImageIndex >= 0 ? node.SelectImageIndex : node.ImageIndex;
            if (StateImageList != null)
            {
                if (GetStateImage != null) { GetStateImageEventArgs args = new GetStateImageEventArgs(node, stateIndex); GetStateImage(this, args); stateIndex = args.NodeImageIndex; }
                stateRect = new Rectangle(x, mid - ImageSize / 2, ImageSize, ImageSize);
                x += ImageSize + 2;
            }
            if (SelectImageList != null)
            {
                if (GetSelectImage != null) { GetSelectImageEventArgs args = new GetSelectImageEventArgs(node, selectIndex, node == focusedNode); GetSelectImage(this, args); selectIndex = args.NodeImageIndex; }
                selectRect = new Rectangle(x, mid - ImageSize / 2, ImageSize, ImageSize);
                x += ImageSize + 2;
            }
            CustomDrawNodeImagesEventArgs images = new CustomDrawNodeImagesEventArgs(cache, new Rectangle(cell.X, cell.Y, x - cell.X, cell.Height), appearance, node, selectRect, stateRect, selectIndex, stateIndex);
            CustomDrawNodeImages?.Invoke(this, images);
            if (!images.Handled)
            {
                Image state = ImageAt(StateImageList, images.StateImageIndex);
                if (state != null) g.DrawImage(state, stateRect);
                Image select = ImageAt(SelectImageList, images.SelectImageIndex);
                if (select != null) g.DrawImage(select, selectRect);
            }
            return new Rectangle(x, cell.Y, Math.Max(0, cell.Right - x), cell.Height);
        }

        #endregion

        #region mouse and keys

        /// <summary>Tells what lies at a point: a column header, a node's button, check box, state image, image or cell.</summary>
        public TreeListHitInfo CalcHitInfo(Point point)
        {
            TreeListHitInfo info = new TreeListHitInfo { MousePoint = point, HitInfoType = HitInfoType.None };
            List<KeyValuePair<TreeListColumn, Rectangle>> columns = ColumnBounds();
            if (point.Y < HeaderHeight)
            {
                foreach (KeyValuePair<TreeListColumn, Rectangle> column in columns)
                    if (column.Value.Contains(point))
                    {
                        info.Column = column.Key;
                        info.HitInfoType = point.X >= column.Value.Right - 3 ? HitInfoType.ColumnEdge : HitInfoType.Column;
                    }
                if (info.Column == null && point.X < IndicatorWidth)
                    info.HitInfoType = HitInfoType.ColumnButton;
                else if (info.Column == null)
                    info.HitInfoType = HitInfoType.ColumnPanel;
                return info;
            }
            foreach (KeyValuePair<TreeListNode, Rectangle> row in RowBounds())
            {
                if (!row.Value.Contains(point) && !(point.X < IndicatorWidth && point.Y >= row.Value.Top && point.Y < row.Value.Bottom))
                    continue;
                TreeListNode node = row.Key;
                info.Node = node;
                if (point.Y >= row.Value.Top + LineHeight) { info.HitInfoType = HitInfoType.Preview; return info; }
                if (point.X < IndicatorWidth) { info.HitInfoType = HitInfoType.RowIndicator; return info; }
                foreach (KeyValuePair<TreeListColumn, Rectangle> column in columns)
                    if (point.X >= column.Value.Left && point.X < column.Value.Right)
                        info.Column = column.Key;
                int x = (columns.Count > 0 ? columns[0].Value.X : IndicatorWidth) + (node.Level + (OptionsView.ShowRoot ? 1 : 0)) * 18;
                if (node.HasChildren && OptionsView.ShowButtons && point.X >= x - 16 && point.X < x) info.HitInfoType = HitInfoType.Button;
                else if (point.X < x) info.HitInfoType = HitInfoType.Empty;
                else
                {
                    if (OptionsView.ShowCheckBoxes) { if (point.X < x + ImageSize) { info.HitInfoType = HitInfoType.StateImage; return info; } x += ImageSize; }
                    if (StateImageList != null) { if (point.X < x + ImageSize + 2) { info.HitInfoType = HitInfoType.StateImage; return info; } x += ImageSize + 2; }
                    if (SelectImageList != null) { if (point.X < x + ImageSize + 2) { info.HitInfoType = HitInfoType.SelectImage; return info; } x += ImageSize + 2; }
                    info.HitInfoType = HitInfoType.Cell;
                }
                return info;
            }
            info.HitInfoType = HitInfoType.Empty;
            return info;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            TreeListHitInfo info = CalcHitInfo(e.Location);
            dragStart = e.Location;
            dragCandidate = info.HitInfoType == HitInfoType.Cell || info.HitInfoType == HitInfoType.SelectImage ? info.Node : null;
            // A click on a column header has no node and so does nothing here. This stub neither
            // sorts, resizes or moves columns nor opens a column menu, while DevExpress does these
            // on header clicks and drags when the options allow.
            if (info.Node != null)
            {
                if (info.HitInfoType == HitInfoType.Button)
                    info.Node.Expanded = !info.Node.Expanded;
                else
                {
                    if (OptionsSelection.MultiSelect && (ModifierKeys & Keys.Control) == Keys.Control && info.Node != focusedNode)
                    {
                        if (Selection.Contains(info.Node)) Selection.Remove(info.Node); else Selection.Add(info.Node);
                    }
                    CloseEditor();
                    if (info.Column != null) FocusedColumn = info.Column;
                    SetFocused(info.Node, true);
                    if (info.HitInfoType == HitInfoType.Cell && e.Button == MouseButtons.Left && OptionsBehavior.Editable && focusedNode == info.Node)
                        BeginInvoke((Action)ShowEditor);
                    if (info.HitInfoType == HitInfoType.StateImage && OptionsView.ShowCheckBoxes && e.Button == MouseButtons.Left)
                    {
                        info.Node.Checked = !info.Node.Checked;
                        RaiseChecked(info.Node);
                    }
                }
                NodeClick?.Invoke(this, new NodeClickEventArgs(info.Node, e.Location));
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            ToolTipController?.HideHint();
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            TreeListHitInfo info = CalcHitInfo(PointToClient(MousePosition));
            if (info.Node != null && info.HitInfoType == HitInfoType.Cell && OptionsBehavior.AllowExpandOnDblClick && info.Node.HasChildren)
                info.Node.Expanded = !info.Node.Expanded;
            base.OnDoubleClick(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            CloseEditor();
            base.OnMouseWheel(e);
            if (vScroll.Visible)
                vScroll.Value = Math.Max(0, Math.Min(vScroll.Maximum - vScroll.LargeChange + 1, vScroll.Value - e.Delta / 120 * LineHeight * 3));
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up: case Keys.Down: case Keys.Left: case Keys.Right: return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            int index = visibleRows.IndexOf(focusedNode);
            // Only Up, Down, Left, Right and Space are handled in this stub. DevExpress also moves
            // with Home, End, PageUp and PageDown, expands and collapses with the plus and minus
            // keys, and opens the editor with Enter or F2.
            switch (e.KeyCode)
            {
                case Keys.Down: if (index + 1 < visibleRows.Count) FocusedNode = visibleRows[index + 1]; break;
                case Keys.Up: if (index > 0) FocusedNode = visibleRows[index - 1]; break;
                case Keys.Right: if (focusedNode != null) focusedNode.Expanded = true; break;
                case Keys.Left: if (focusedNode != null) { if (focusedNode.Expanded) focusedNode.Expanded = false; else if (focusedNode.ParentNode != null) FocusedNode = focusedNode.ParentNode; } break;
                case Keys.Space: if (focusedNode != null && OptionsView.ShowCheckBoxes) { focusedNode.Checked = !focusedNode.Checked; RaiseChecked(focusedNode); } break;
            }
            base.OnKeyDown(e);
        }

        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
        protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }

        public void MakeNodeVisible(TreeListNode node) { EnsureVisible(node); }

        private void EnsureVisible(TreeListNode node)
        {
            if (node == null || !vScroll.Visible || updateCount > 0)
                return;
            int y = 0;
            foreach (TreeListNode row in visibleRows)
            {
                if (row == node)
                    break;
                y += RowTotalHeight(row);
            }
            int room = ClientSize.Height - HeaderHeight;
            if (y < vScroll.Value)
                vScroll.Value = y;
            else if (y + RowTotalHeight(node) > vScroll.Value + room)
                vScroll.Value = Math.Min(vScroll.Maximum, y + RowTotalHeight(node) - room);
        }

        private Point dragStart = Point.Empty;
        private TreeListNode dragCandidate;
        private int dragImageIndex = -1;
        private TreeListNode dragTarget;

        /// <summary>With OptionsBehavior.DragNodes, dragging a node starts a Move drag carrying the node.</summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            ToolTipController?.OnControlMouseMove(this, e.Location);
            if (e.Button != MouseButtons.Left || dragCandidate == null || !OptionsBehavior.DragNodes)
                return;
            Size drag = SystemInformation.DragSize;
            if (Math.Abs(e.X - dragStart.X) < drag.Width && Math.Abs(e.Y - dragStart.Y) < drag.Height)
                return;
            TreeListNode node = dragCandidate;
            dragCandidate = null;
            BeforeDragNodeEventArgs before = new BeforeDragNodeEventArgs(node);
            BeforeDragNode?.Invoke(this, before);
            if (!before.CanDrag)
                return;
            AllowDrop = true;
            DataObject data = new DataObject();
            data.SetData(typeof(TreeListNode), node);
            DoDragDrop(data, DragDropEffects.Move);
        }

        protected override void OnMouseUp(MouseEventArgs e) { base.OnMouseUp(e); dragCandidate = null; }

        /// <summary>Proposes child (0) or sibling (1) for the row under the pointer and lets CalcNodeDragImageIndex change it.</summary>
        protected override void OnDragOver(DragEventArgs e)
        {
            TreeListNode node = e.Data.GetData(typeof(TreeListNode)) as TreeListNode;
            if (node != null)
            {
                Point p = PointToClient(new Point(e.X, e.Y));
                TreeListHitInfo info = CalcHitInfo(p);
                dragTarget = info.Node;
                int proposed = -1;
                if (dragTarget != null && dragTarget != node && !dragTarget.IsDescendantOf(node))
                {
                    Rectangle row = RowBounds().Where(r => r.Key == dragTarget).Select(r => r.Value).FirstOrDefault();
                    proposed = p.Y < row.Top + row.Height / 4 || p.Y > row.Bottom - row.Height / 4 ? 1 : 0;
                }
                CalcNodeDragImageIndexEventArgs args = new CalcNodeDragImageIndexEventArgs(node, p, e) { ImageIndex = proposed };
                CalcNodeDragImageIndex?.Invoke(this, args);
                dragImageIndex = dragTarget == null ? -1 : args.ImageIndex;
                e.Effect = dragImageIndex < 0 ? DragDropEffects.None : DragDropEffects.Move;
            }
            base.OnDragOver(e);
        }

        /// <summary>Moves the node under (image 0) or beside (image 1) the target, then raises AfterDragNode.</summary>
        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);
            TreeListNode node = e.Data.GetData(typeof(TreeListNode)) as TreeListNode;
            if (node == null || dragTarget == null || dragImageIndex < 0 || e.Effect == DragDropEffects.None || dragTarget == node || dragTarget.IsDescendantOf(node))
                return;
            node.owner.RemoveNode(node);
            if (dragImageIndex == 0)
            {
                node.owner = dragTarget.Nodes;
                dragTarget.Nodes.InsertNode(dragTarget.Nodes.Count, node);
                dragTarget.expanded = true;
            }
            else
            {
                node.owner = dragTarget.owner;
                dragTarget.owner.InsertNode(dragTarget.owner.IndexOf(dragTarget) + 1, node);
            }
            LayoutChanged();
            AfterDragNode?.Invoke(this, new NodeEventArgs(node));
        }

        internal RepositoryItem RaiseCustomNodeCellEdit(TreeListNode node, TreeListColumn column) { GetCustomNodeCellEditEventArgs args = new GetCustomNodeCellEditEventArgs(node, column, column.ColumnEdit); CustomNodeCellEdit?.Invoke(this, args); return args.RepositoryItem; }

        /// <summary>The hint for a cell whose text does not fit.</summary>
        public ToolTipControlInfo GetObjectInfo(Point point)
        {
            TreeListHitInfo info = CalcHitInfo(point);
            if (info.Node == null || info.Column == null || info.HitInfoType != HitInfoType.Cell)
                return null;
            string text = info.Node.GetDisplayText(info.Column);
            foreach (KeyValuePair<TreeListColumn, Rectangle> column in ColumnBounds())
                if (column.Key == info.Column && TextRenderer.MeasureText(text, Font).Width + (column.Key == ColumnBounds()[0].Key ? TreeIndent(info.Node) : 0) > column.Value.Width)
                    return new ToolTipControlInfo(info.Node.Id + ":" + info.Column.AbsoluteIndex, text);
            return null;
        }

        /// <summary>
        /// Always true here, so hints are shown whenever a cell's text does not fit; this stub has
        /// no setting that turns them off.
        /// </summary>
        public bool ShowToolTips { get { return true; } }

        #endregion
    }
}

namespace DevExpress.XtraTreeList.ViewInfo
{
    [Flags]
    public enum TreeNodeCellState { Dirty = 0, Even = 1, Odd = 2, Focused = 4, Selected = 8, FirstChild = 16, LastChild = 32 }

    public class RowInfo
    {
        internal RowInfo(TreeListNode node, Rectangle bounds, TreeNodeCellState state) { Node = node; Bounds = bounds; RowState = state; }
        public TreeListNode Node { get; private set; }
        public Rectangle Bounds { get; private set; }
        public TreeNodeCellState RowState { get; private set; }
    }

    public class RowsInfo
    {
        private readonly Dictionary<TreeListNode, RowInfo> rows = new Dictionary<TreeListNode, RowInfo>();
        public RowInfo this[TreeListNode node] { get { RowInfo info; return rows.TryGetValue(node, out info) ? info : null; } internal set { rows[node] = value; } }
        public int Count { get { return rows.Count; } }
        internal void Clear() { rows.Clear(); }
    }

    /// <summary>The rows laid out on screen (bounds and odd/even state), filled when the tree paints.</summary>
    public class TreeListViewInfo
    {
        private readonly TreeList treeList;
        internal TreeListViewInfo(TreeList treeList) { this.treeList = treeList; }
        internal RowsInfo Rows { get; } = new RowsInfo();
        public RowsInfo RowsInfo { get { return Rows; } }

        public void CalcRowsInfo()
        {
            Rows.Clear();
            foreach (KeyValuePair<TreeListNode, Rectangle> row in treeList.RowBounds())
                Rows[row.Key] = new RowInfo(row.Key, row.Value, treeList.GetVisibleIndexByNode(row.Key) % 2 == 1 ? TreeNodeCellState.Odd : TreeNodeCellState.Even);
        }
    }
}

namespace DevExpress.XtraTreeList.Columns
{
    public class TreeListOptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public bool AllowFocus { get; set; } = true;
        public bool AllowMove { get; set; } = true;
        public bool AllowMoveToCustomizationForm { get; set; } = true;
        public bool AllowSize { get; set; } = true;
        public bool AllowSort { get; set; } = true;
        public bool ReadOnly { get; set; }
        public bool ShowInCustomizationForm { get; set; } = true;
        public bool FixedWidth { get; set; }
    }

    public class TreeListColumn : Component
    {
        private int width = 75;
        private bool visible;
        private int visibleIndex = -1;

        public TreeListColumn() { }

        internal TreeListColumnCollection Collection { get; set; }
        public TreeList TreeList { get { return Collection == null ? null : Collection.TreeList; } }
        public string Caption { get; set; } = "";
        public string FieldName { get; set; } = "";
        public string Name { get; set; } = "";
        public int MinWidth { get; set; } = 20;
        public int Width { get { return width; } set { width = Math.Max(MinWidth, value); TreeList?.Invalidate(); } }
        public int SortIndex { get; set; } = -1;
        public SortOrder SortOrder { get; set; }
        public Data.UnboundColumnType UnboundType { get; set; }
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();
        public TreeListOptionsColumn OptionsColumn { get; } = new TreeListOptionsColumn();
        public RepositoryItem ColumnEdit { get; set; }
        public object Tag { get; set; }
        public int AbsoluteIndex { get { return Collection == null ? -1 : Collection.IndexOf(this); } }
        public Utils.FormatInfo Format { get; } = new Utils.FormatInfo();

        public bool Visible
        {
            get { return visible; }
            set
            {
                if (visible == value) return;
                visible = value;
                if (value && visibleIndex < 0 && Collection != null) visibleIndex = Collection.VisibleColumns.Count;
                if (!value) visibleIndex = -1;
                TreeList?.LayoutChanged();
            }
        }

        public int VisibleIndex
        {
            get { return visible ? visibleIndex : -1; }
            set { visibleIndex = value; visible = value >= 0; TreeList?.LayoutChanged(); }
        }

        public string GetCaption() { return string.IsNullOrEmpty(Caption) ? FieldName : Caption; }
        public override string ToString() { return GetCaption(); }
    }

    public class TreeListColumnCollection : CollectionBase
    {
        internal TreeListColumnCollection(TreeList treeList) { TreeList = treeList; }

        public TreeList TreeList { get; private set; }
        public TreeListColumn this[int index] { get { return (TreeListColumn)List[index]; } }
        public TreeListColumn this[string fieldName] { get { return ColumnByFieldName(fieldName); } }

        public TreeListColumn Add() { TreeListColumn column = new TreeListColumn(); Add(column); column.Visible = true; return column; }
        public void Add(TreeListColumn column) { column.Collection = this; List.Add(column); TreeList.LayoutChanged(); }
        public void AddRange(TreeListColumn[] columns) { foreach (TreeListColumn column in columns) Add(column); }
        public void Remove(TreeListColumn column) { List.Remove(column); TreeList.LayoutChanged(); }
        public int IndexOf(TreeListColumn column) { return List.IndexOf(column); }
        public TreeListColumn ColumnByFieldName(string fieldName) { return this.Cast<TreeListColumn>().FirstOrDefault(c => c.FieldName == fieldName); }
        public TreeListColumn ColumnByName(string name) { return this.Cast<TreeListColumn>().FirstOrDefault(c => c.Name == name); }

        internal List<TreeListColumn> VisibleColumns { get { return this.Cast<TreeListColumn>().Where(c => c.Visible).OrderBy(c => c.VisibleIndex).ToList(); } }
    }
}

namespace DevExpress.XtraTreeList.Nodes
{
    public class TreeListNode
    {
        private readonly Dictionary<TreeListColumn, object> values = new Dictionary<TreeListColumn, object>();
        internal TreeListNodes owner;
        internal bool expanded;
        private CheckState checkState;
        private bool visible = true;

        internal TreeListNode(int id, TreeListNodes owner)
        {
            Id = id;
            this.owner = owner;
            Nodes = new TreeListNodes(owner.TreeList, this);
        }

        public int Id { get; private set; }
        public TreeListNodes Nodes { get; private set; }
        public TreeList TreeList { get { return owner.TreeList; } }
        public TreeListNodes Owner { get { return owner; } }
        public TreeListNode ParentNode { get { return owner.ParentNode; } }
        public int Level { get { return ParentNode == null ? 0 : ParentNode.Level + 1; } }
        public bool HasChildren { get { return Nodes.Count > 0; } }
        public object Tag { get; set; }
        public int ImageIndex { get; set; } = -1;
        public int SelectImageIndex { get; set; } = -1;
        public int StateImageIndex { get; set; } = -1;
        public bool Focused { get { return TreeList.FocusedNode == this; } }
        public TreeListNode FirstNode { get { return Nodes.FirstNode; } }
        public TreeListNode LastNode { get { return Nodes.LastNode; } }

        public TreeListNode NextNode { get { int i = owner.IndexOf(this); return i + 1 < owner.Count ? owner[i + 1] : null; } }
        public TreeListNode PrevNode { get { int i = owner.IndexOf(this); return i > 0 ? owner[i - 1] : null; } }

        public bool Visible
        {
            get { return visible; }
            set { if (visible != value) { visible = value; TreeList.LayoutChanged(); } }
        }

        public bool Expanded
        {
            get { return expanded; }
            set
            {
                if (expanded == value || (value && !HasChildren && false))
                    return;
                expanded = value;
                TreeList.RaiseExpanded(this, value);
            }
        }

        public bool Selected
        {
            get { return TreeList.Selection.Contains(this); }
            set { if (value) TreeList.Selection.Add(this); else TreeList.Selection.Remove(this); }
        }

        public CheckState CheckState
        {
            get { return checkState; }
            set { checkState = value; TreeList.Invalidate(); }
        }

        public bool Checked
        {
            get { return checkState == CheckState.Checked; }
            set { CheckState = value ? CheckState.Checked : CheckState.Unchecked; }
        }

        public object this[object columnID] { get { return GetValue(columnID); } set { SetValue(columnID, value); } }

        private TreeListColumn ColumnOf(object columnID)
        {
            TreeListColumn column = columnID as TreeListColumn;
            if (column != null) return column;
            if (columnID is int) { int i = (int)columnID; return i >= 0 && i < TreeList.Columns.Count ? TreeList.Columns[i] : null; }
            return columnID == null ? null : TreeList.Columns.ColumnByFieldName(columnID.ToString()) ?? TreeList.Columns.ColumnByName(columnID.ToString());
        }

        /// <summary>A cell value: by column, column index or field name; bound nodes read their record.</summary>
        public object GetValue(object columnID)
        {
            TreeListColumn column = ColumnOf(columnID);
            object value;
            if (column == null)
                return columnID is string ? TreeList.GetRecordValue(TreeList.GetDataRecordByNode(this), (string)columnID) : null;
            if (values.TryGetValue(column, out value))
                return value;
            if (TreeList.TryGetRecordValue(this, column, out value))
                return value;
            return null;
        }

        public void SetValue(object columnID, object value)
        {
            TreeListColumn column = ColumnOf(columnID);
            if (column == null)
                return;
            SetValueInternal(column, value);
            TreeList.WriteRecordValue(this, column, value);
            TreeList.Invalidate();
        }

        internal void SetValueInternal(TreeListColumn column, object value) { values[column] = value; }

        public string GetDisplayText(object columnID)
        {
            TreeListColumn column = ColumnOf(columnID);
            object value = GetValue(column != null ? (object)column : columnID);
            if (value == null || value == DBNull.Value)
                return "";
            if (column != null && !string.IsNullOrEmpty(column.Format.FormatString) && value is IFormattable)
                return ((IFormattable)value).ToString(column.Format.FormatString, null);
            return value.ToString();
        }

        internal bool IsDescendantOf(TreeListNode node)
        {
            for (TreeListNode parent = ParentNode; parent != null; parent = parent.ParentNode)
                if (parent == node) return true;
            return false;
        }

        public bool HasAsParent(TreeListNode node) { return IsDescendantOf(node); }
        public void ExpandAll() { Expanded = true; foreach (TreeListNode child in Nodes) child.ExpandAll(); }
        public override string ToString() { return GetDisplayText(0); }
    }

    public class TreeListNodes : IEnumerable<TreeListNode>, IEnumerable
    {
        private readonly List<TreeListNode> list = new List<TreeListNode>();

        internal TreeListNodes(TreeList treeList, TreeListNode parent) { TreeList = treeList; ParentNode = parent; }

        public TreeList TreeList { get; private set; }
        public TreeListNode ParentNode { get; private set; }
        public int Count { get { return list.Count; } }
        public TreeListNode this[int index] { get { return list[index]; } }
        public TreeListNode FirstNode { get { return list.Count > 0 ? list[0] : null; } }
        public TreeListNode LastNode { get { return list.Count > 0 ? list[list.Count - 1] : null; } }

        internal void AddNode(TreeListNode node) { list.Add(node); TreeList.LayoutChanged(); }
        internal void InsertNode(int index, TreeListNode node) { list.Insert(Math.Max(0, Math.Min(index, list.Count)), node); }
        internal void RemoveNode(TreeListNode node) { list.Remove(node); }
        internal void Sort(Comparison<TreeListNode> comparison) { list.Sort(comparison); }
        internal void ClearNodes() { list.Clear(); }

        public TreeListNode Add(object nodeData) { return TreeList.AppendNode(nodeData, ParentNode); }
        public int IndexOf(TreeListNode node) { return list.IndexOf(node); }
        public bool Contains(TreeListNode node) { return list.Contains(node); }
        public void Remove(TreeListNode node) { if (list.Remove(node)) TreeList.NodeRemoved(node); }
        public void Clear()
        {
            if (list.Count == 0) return;
            TreeListNode[] removed = list.ToArray();
            list.Clear();
            foreach (TreeListNode node in removed) TreeList.NodeRemoved(node);
            if (ParentNode == null) TreeList.ResetNodeIds();
        }

        public TreeListNode[] ToArray() { return list.ToArray(); }
        public IEnumerator<TreeListNode> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
    }
}

namespace DevExpress.XtraTreeList.Nodes.Operations
{
    /// <summary>An action run on each node by NodesIterator.</summary>
    public abstract class TreeListOperation
    {
        public abstract void Execute(TreeListNode node);
        public virtual bool CanContinueIteration(TreeListNode node) { return true; }
        public virtual bool NeedsVisitChildren(TreeListNode node) { return true; }
        public virtual bool NeedsFullIteration { get { return true; } }
        public virtual void FinalizeOperation() { }
    }
}

namespace DevExpress.XtraTreeList.StyleFormatConditions
{
    /// <summary>Colours a node's row or cell when its value in Column meets Condition against Value1/Value2.</summary>
    public class StyleFormatCondition : XtraGrid.StyleFormatConditionBase
    {
        public TreeListColumn Column { get; set; }

        internal bool Matches(TreeListNode node, TreeListColumn cell)
        {
            if (!Enabled || (!ApplyToRow && Column != cell))
                return false;
            return Evaluate(Column == null ? null : node.GetValue(Column));
        }
    }

    public class StyleFormatConditionCollection : List<StyleFormatCondition>
    {
        public new void AddRange(IEnumerable<StyleFormatCondition> conditions) { base.AddRange(conditions); }
    }
}

namespace DevExpress.XtraTreeList.Data
{
    public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }
}
