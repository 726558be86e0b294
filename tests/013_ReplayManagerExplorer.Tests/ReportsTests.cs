/*
 * Creates a Volumes set without a run and activates the Reports page. It then waits up to 30
 * seconds for any node in the page's tree, at any depth, to resolve to that set. The page is
 * deactivated and the set deleted in finally.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using ReplayManagerAPI.Extension;
using ReplayManagerExplorer.Data;
using ReplayManagerExplorer.UI;
using Xunit;

namespace ReplayManagerExplorer.Tests
{
    /// <summary> The Reports page lists the sets the service holds. </summary>
    [Collection("explorer")]
    public class ReportsTests
    {
        readonly Explorer explorer;

        public ReportsTests(Explorer explorer)
        {
            this.explorer = explorer;
        }

        /// <summary>
        /// Flattens the tree depth-first, each node before its descendants. Evaluation is lazy, so
        /// every poll walks the live tree.
        /// </summary>
        private static IEnumerable<TreeListNode> All(TreeListNodes nodes)
        {
            return nodes.Cast<TreeListNode>().SelectMany(n => new[] { n }.Concat(All(n.Nodes)));
        }

        [Fact]
        public void Reports_ListsTheSets()
        {
            Ui.RunSta(() =>
            {
                explorer.Connect();
                RMBackupSet set = Rm.CreateSet("rm-013 reports", false);
                var reports = Ui.Field<ReportsManagerControl>(explorer.Main, "reportsManagerControl");
                var tree = Ui.Field<TreeList>(reports, "reportSetsTreeList");
                reports.Active = true;
                try
                {
                    Assert.True(Ui.PumpUntil(() => All(tree.Nodes).Any(n => BackupSetRestorePointTreeItem.GetBackupSet(n)?.BackupSetID == set.BackupSetID), 30000));
                }
                finally
                {
                    reports.Active = false;
                    set.Delete(Rm.Data.ServerHostName);
                }
            });
        }
    }
}
