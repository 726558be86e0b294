/*
 * Wraps a multi-select tree list of backup sets and restore points and exposes its nodes,
 * selection, select image list and filter hook. Focus changes are intercepted: a plain click
 * replaces the selection, while a Ctrl or Shift click adds a restore point only when every
 * selected node is a restore point of the same backup set. Restore points marked Keep get their
 * images redrawn with lock variants through lockIndex. Double clicks on a node and selection
 * updates are raised again as the control's own events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using ReplayManagerAPI.Extension;
using Galnoren.Common.Logging;
using ReplayManagerExplorer.Data;
using System.Drawing;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.StyleFormatConditions;
using DevExpress.XtraGrid;
using DevExpress.Utils.Drawing;
using DevExpress.Utils;
using NormeNia;

namespace ReplayManagerExplorer.UI
{
    public partial class RestorePointSelectorControl : XtraUserControl
    {
        /// <summary>
        /// Maps gear image indices to their lock counterparts in the designer image list: 8 to 14,
        /// 9 to 15, 10 to 16, 11 to 17 and 13 to 18. Index 12 has no entry, so it is drawn
        /// unchanged.
        /// </summary>
        Dictionary<int, int> lockIndex = new Dictionary<int, int>();

        public RestorePointSelectorControl()
        {
            InitializeComponent();

            lockIndex[8] = 14;
            lockIndex[9] = 15;
            lockIndex[10] = 16;
            lockIndex[11] = 17;
            lockIndex[13] = 18;

            // DefaultValue only informs the designer, so the actual default of true has to be
            // assigned here.
            ShowLockSymbols = true;
        }

        public TreeList ListAccess
        {
            get
            {
                return this.restorePointTreeList;
            }
        }

        public ImageList ImageList
        {
            get
            {
                // Returns null when the tree list's select images are not held in an ImageList.
                return this.restorePointTreeList.SelectImageList as ImageList;
            }
            set
            {
                this.restorePointTreeList.SelectImageList = value;
            }
        }

        [DefaultValue(true)]
        public bool ShowLockSymbols
        {
            get;
            set;
        }

        public event NodeEventHandler NodeDoubleClicked;

        /// <summary>
        /// Handlers are attached directly to the tree list's FilterNode event; filtering is turned
        /// on in the designer setup.
        /// </summary>
        [Description("Enables you to hide particular nodes.")]
        public event FilterNodeEventHandler FilterNodes
        {
            add
            {
                this.restorePointTreeList.FilterNode += value;
            }
            remove
            {
                this.restorePointTreeList.FilterNode -= value;
            }
        }

        public TreeListNodes Nodes
        {
            get
            {
                return this.restorePointTreeList.Nodes;
            }
        }

        public TreeListMultiSelection Selection
        {
            get
            {
                return this.restorePointTreeList.Selection;
            }
        }

        private void restorePointTreeList_DoubleClick(object sender, EventArgs e)
        {
            // Hit-tests the current mouse position in tree coordinates, so a double click where
            // there is no node raises nothing.
            TreeListHitInfo hi = (sender as TreeList).CalcHitInfo((sender as TreeList).PointToClient(MousePosition));
            if (hi.Node != null && this.NodeDoubleClicked != null)
            {
                NodeDoubleClicked(this, new NodeEventArgs(hi.Node));
            }
        }

        /// <summary>
        /// Centers one image of the list's size inside baseRect. For example, a 16x16 image in a
        /// 20x24 rect at (0,0) is drawn at (2,4). A null list or a negative index draws nothing.
        /// </summary>
        private void DrawImage(GraphicsCache cache, object images, int index, Rectangle baseRect)
        {
            if (images == null || index < 0)
                return;
            Size sz = ImageCollection.GetImageListSize(images);
            Point center = new Point(
                baseRect.X + (baseRect.Width - sz.Width) / 2,
                baseRect.Y + (baseRect.Height - sz.Height) / 2);
            Rectangle r = new Rectangle((center), sz);
            ImageCollection.DrawImageListImage(cache, images, index, r);
        }

        private void restorePointTreeList_CustomDrawNodeImages(object sender, CustomDrawNodeImagesEventArgs e)
        {
            if(!this.ShowLockSymbols)return;
            
            RMRestorePoint rp = BackupSetRestorePointTreeItem.GetRestorePoint(e.Node);
            // Other nodes return without setting Handled, so the tree list draws their images
            // normally.
            if (rp == null || !rp.Keep) return;

            int stateIdx = e.StateImageIndex;
            int selIdx = e.SelectImageIndex;

            // For example, select index 10 becomes 16; indices with no entry are drawn as they
            // are.
            if (lockIndex.ContainsKey(selIdx)) selIdx = lockIndex[selIdx];
            if (lockIndex.ContainsKey(stateIdx)) stateIdx = lockIndex[stateIdx];
            
            DrawImage(e.Cache, this.restorePointTreeList.SelectImageList, selIdx, e.SelectRect);
            DrawImage(e.Cache, this.restorePointTreeList.StateImageList, stateIdx, e.StateRect);
            e.Handled = true;
        }

        private void restorePointTreeList_BeforeFocusNode(object sender, BeforeFocusNodeEventArgs e)
        {
            // BeginUpdate and EndUpdate bracket the selection changes so the tree repaints once.
            this.restorePointTreeList.BeginUpdate();
            // True means the node may take focus; the value is assigned to e.CanFocus at the end.
            bool cancelFocus = true;
            if (e.Node != null)
            {
                if ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control ||
                    (System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Shift) == System.Windows.Forms.Keys.Shift)
                {
                    RMBackupSet bus = BackupSetRestorePointTreeItem.GetBackupSet(e.Node, true);
                    RMRestorePoint rp = BackupSetRestorePointTreeItem.GetRestorePoint(e.Node);
                    if (rp != null)
                    {
                        // A selected node that is not a restore point refuses focus but the scan
                        // continues. A restore point from another backup set refuses focus and
                        // stops the scan. Example: with two points of set 5 selected,
                        // Ctrl-clicking a point of set 7 leaves the selection unchanged.
                        for (int i = 0; i < this.restorePointTreeList.Selection.Count; ++i)
                        {
                            RMRestorePoint curr = BackupSetRestorePointTreeItem.GetRestorePoint(this.restorePointTreeList.Selection[i]);
                            if (curr == null)
                            {
                                cancelFocus = false;
                            }
                            else if (rp.BackupSetID != curr.BackupSetID)
                            {
                                cancelFocus = false;
                                break;
                            }
                        }
                        if (cancelFocus)
                        {
                            this.restorePointTreeList.Selection.Add(e.Node);
                        }
                    }
                    else if (bus != null && this.restorePointTreeList.Selection.Count > 0)
                    {
                        // A Ctrl or Shift click on a node that is not a restore point but belongs
                        // to a backup set is refused while anything is selected.
                        cancelFocus = false;
                    }
                }
                else
                {
                    // Without modifiers the clicked node becomes the only selected node.
                    this.restorePointTreeList.Selection.Clear();
                    this.restorePointTreeList.Selection.Add(e.Node);
                }
            }
            if (cancelFocus)
            {
                // Subscribers are notified only when focus is accepted, and they receive null
                // event args.
                restorePointTreeList_SelectionChanged(this, null);
            }
            e.CanFocus = cancelFocus;
            this.restorePointTreeList.EndUpdate();
        }

        private void restorePointTreeList_getSelectImages(object sender, GetSelectImageEventArgs e)
        {
            
            // This runs each time the tree list asks for a node's select image, so painting raises
            // SelectionChanged once for every selected node drawn.
            if (e.Node.Selected)
            {
                restorePointTreeList_SelectionChanged(sender, e);
            }
        }

        public event EventHandler SelectionChanged;
        /// <summary>
        /// The sender varies: it is this control when called from BeforeFocusNode and the tree list
        /// when called from the image callback.
        /// </summary>
        private void restorePointTreeList_SelectionChanged(object sender, EventArgs e)
        {
            if (this.SelectionChanged != null)
            {
                this.SelectionChanged(sender, e);
            }
        }

    }
}
