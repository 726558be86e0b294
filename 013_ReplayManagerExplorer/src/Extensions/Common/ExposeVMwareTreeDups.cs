/*
 * Flags duplicate exposed paths among tree-list nodes. Each visited node yields a
 * DataCenter\Host\DataStoreName path, which is compared case-insensitively under the current
 * culture with the paths this instance has already seen. A repeat puts an error on the tree's
 * fourth column and is not stored again. A new path is recorded, so the results depend on visit
 * order and one instance should serve a single pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

using ReplayManagerAPI.Server;

namespace ReplayManagerExplorer.Extensions.Common
{
    class ExposeVMwareTreeDups : TreeListOperation, IDisposable
    {
    #region Private Fields
        /// <summary>
        /// Paths stored by earlier Execute calls on this instance; a new instance starts empty.
        /// </summary>
        private List<string> allExposedPaths;
        private TreeList tree;
    #endregion
    
    
    #region Public Methods    
        #region IDisposable Methods
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (tree != null)
                {
                    // Only drops the reference; the tree control itself is not disposed here.
                    tree = null;
                }
            }
        }
        ~ExposeVMwareTreeDups()
        {
            Dispose(false);
        }
        #endregion



        public ExposeVMwareTreeDups(TreeList tl)
        {
            allExposedPaths = new List<string>();
            tree = tl;
        }
        /// <summary>
        /// A missing value formats as empty, so DC1, a null host and DS1 give the path DC1\\DS1.
        /// </summary>
        public override void Execute(TreeListNode node)
        {
            // Concatonate the DataCenter, Host and DataStore names into one canonical path to make sure it's not a duplicate
            string cannonPath = System.Convert.ToString(string.Format("{0}\\{1}\\{2}",
                        node["DataCenter"],
                        node["Host"],
                        node["DataStoreName"]));

            // The match ignores case, so dc1\h\ds counts as a duplicate of an earlier DC1\H\DS.
            if (allExposedPaths.Contains(cannonPath, StringComparer.CurrentCultureIgnoreCase))
            {
                string error = string.Format("Duplicate Exposed Path.  The same path has been defined more than once.  [{0}]",cannonPath);
                // This only sets the error; nothing in this class clears it when no duplicate is
                // found.
                tree.SetColumnError(tree.Columns[3],error);
                return;
            }
            allExposedPaths.Add(cannonPath);
        }
    #endregion
    }
}
