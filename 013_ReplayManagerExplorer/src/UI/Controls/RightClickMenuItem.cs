/*
 * Builds a context-menu button for a tree-list node, or returns null when that entry should not
 * appear for the node. GetBarItem sorts the node into a NodeMenuType from its data tag and tests
 * it against the ShowForNodeType flags. It then applies the selection rule in
 * ShowForServerSelectionType. The caption is FormatString filled with the node's first-column
 * text, and a click is passed to the stored handler with the node attached.
 */
using System;
using DevExpress.XtraBars;
using DevExpress.XtraTreeList.Nodes;
using ReplayManagerCommon.UI;

namespace ReplayManagerExplorer.UI.Controls
{
    public class RightClickMenuItem
    {
        /// <summary>
        /// Defaults show the item for folder and server nodes whatever the selection; FormatString
        /// is left unset here.
        /// </summary>
        public RightClickMenuItem(EventHandler<ItemClickNodeEventArgs> handler)
        {
            ButtonClickEventHandler = handler;
            ShowForServerSelectionType = ServerMenuAssociation.ShowForAll;
            ShowForNodeType = NodeMenuType.Folder | NodeMenuType.Server;
        }

        public EventHandler<ItemClickNodeEventArgs> ButtonClickEventHandler { get; private set; }

        public BarItem GetBarItem(TreeListNode node, bool isSelected)
        {
            // get caption - first column of tree list
            var caption = node.GetValue(0).ToString();

            // get node menu type
            var menuType = NodeMenuType.Invalid;
            var nodeData = ServerListControl.GetNodeDataTag(node);
            // A node without a data tag counts as None and becomes AddNewItem only if its Tag is
            // also null; otherwise menuType stays Invalid.
            switch (nodeData == null ? ConnectionItemType.None : nodeData.ItemType)
            {
                case ConnectionItemType.None:
                    if (node.Tag == null)
                    {
                        menuType = NodeMenuType.AddNewItem;
                    }
                    break;

                case ConnectionItemType.Folder:
                    menuType = NodeMenuType.Folder;
                    break;

                case ConnectionItemType.WinServer:
                case ConnectionItemType.VMwareServer:
                    menuType = NodeMenuType.Server;
                    break;
            }

            // With the default Folder | Server mask, a Folder node passes while an AddNewItem node
            // gets no item.
            if ((ShowForNodeType & menuType) == 0)
            {
                return null;
            }

            // ShowForAll, and any value not listed, falls through to build the item.
            switch (ShowForServerSelectionType)
            {
                case ServerMenuAssociation.HideForAll:
                    return null;

                case ServerMenuAssociation.ShowForSelectedServer:
                    if (!isSelected)
                    {
                        return null;
                    }
                    break;

                case ServerMenuAssociation.HideForSelectedServer:
                    if (isSelected)
                    {
                        return null;
                    }
                    break;
            }

            var item = new BarButtonItem();
            item.Caption = string.Format(FormatString, caption);
            // The lambda captures node, so each button reports the node it was built for.
            item.ItemClick += (s, ev) => ButtonClickEventHandler(s, new ItemClickNodeEventArgs(ev, node));
            return item;
        }

        public string FormatString { get; set; }

        public ServerMenuAssociation ShowForServerSelectionType { get; set; }

        public NodeMenuType ShowForNodeType { get; set; }
    }

    /// <summary>
    /// Adds the tree node of the clicked menu item to the bar click arguments.
    /// </summary>
    public class ItemClickNodeEventArgs : ItemClickEventArgs
    {
        public ItemClickNodeEventArgs(ItemClickEventArgs icea, TreeListNode node)
            : base(icea.Item, icea.Link)
        {
            Node = node;
        }

        public ItemClickNodeEventArgs(BarItem item, BarItemLink link, TreeListNode node)
            : base(item, link)
        {
            Node = node;
        }

        public TreeListNode Node { get; private set; }
    }
}
