/*
 * Tree-list operation that sets the Expanded flag of each node it visits to one fixed value.
 */
using DevExpress.XtraTreeList.Nodes.Operations;
using DevExpress.XtraTreeList.Nodes;

namespace ReplayManagerExplorer.UI
{
    public class ExpandChildrenOperation : TreeListOperation
    {
        TreeListNode visibleNode;
        bool expand;

        public ExpandChildrenOperation(TreeListNode visibleNode, bool expand)
        {
            this.visibleNode = visibleNode;
            this.expand = expand;
        }

        public override void Execute(TreeListNode node)
        {
            // When collapsing, top-level nodes are skipped, so nested levels fold up while the
            // roots stay open.
            if (expand == false && node.Level == 0)
                return;
            
            node.Expanded = expand;
            
        }

        /// <summary>
        /// Returning true makes the tree list also visit nodes under collapsed parents, so the
        /// whole tree is affected.
        /// </summary>
        public override bool NeedsFullIteration
        {
            get
            {
                return true;
            }
        }
    }
}
