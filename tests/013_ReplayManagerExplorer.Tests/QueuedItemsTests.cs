/*
 * Exercises the main window's Queued Items view in two tests. Both connect, open the view through
 * the window's nav-bar handler, and switch its state filter to all states. They then read jobs
 * from the grid's data source as AsyncProcess rows, matched by backup set ID. The first test
 * starts a Run Now on a fresh set and waits for its job to appear and complete. The second uses
 * two sets that already ran, checking that drawing one job's progress cell leaves the details
 * panel showing the focused job. Each test deactivates the view and deletes its sets in finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraNavBar;
using ReplayManagerAPI;
using ReplayManagerAPI.Extension;
using ReplayManagerExplorer.Common.Processes;
using ReplayManagerExplorer.UI.Controls;
using Xunit;

namespace ReplayManagerExplorer.Tests
{
    /// <summary> Queued Items: a Run Now's job shows in the view's grid and is followed to its end. </summary>
    [Collection("explorer")]
    public class QueuedItemsTests
    {
        readonly Explorer explorer;

        public QueuedItemsTests(Explorer explorer)
        {
            this.explorer = explorer;
        }

        [Fact]
        public void QueuedItems_ShowsARunNowJob()
        {
            Ui.RunSta(() =>
            {
                explorer.Connect();
                RMBackupSet set = Rm.CreateSet("rm-013 queued", false);
                var queued = Ui.Field<JobQueueListControl>(explorer.Main, "jobQueueListControl1");
                var grid = Ui.Field<GridControl>(queued, "gridAsyncProcesses");
                Ui.Call(explorer.Main, "StandardNavBarItemClicked", null, new NavBarLinkEventArgs(Ui.Field<NavBarItem>(explorer.Main, "jobQueueNavBarItem").Links[0]));
                // All states: a short job may end between two looks at the queue.
                Ui.Call(queued, "stateNavBarItems_LinkPressed", Ui.Field<NavBarItem>(queued, "navBarItemAllStates"), null);
                try
                {
                    var run = new RunNowProcess(Rm.Data.ServerHostName, set);
                    Assert.True(run.BeginProcess());
                    // The data source is re-read on every call; a null source counts as empty, so
                    // the first wait does not throw before the grid is loaded.
                    Func<AsyncProcess> shown = () => ((IEnumerable<AsyncProcess>)grid.DataSource ?? new AsyncProcess[0]).FirstOrDefault(j => j.BackupSetId == set.BackupSetID);
                    Assert.True(Ui.PumpUntil(() => shown() != null, 60000));
                    // There are two separate waits, up to 60 seconds to appear and up to 120 to
                    // complete, so a timeout shows which stage failed.
                    Assert.True(Ui.PumpUntil(() => shown().IsComplete, 120000));
                }
                finally
                {
                    // This runs even when an assert fails, so later tests on the shared window
                    // find the view inactive and no set of this name left.
                    queued.Active = false;
                    set.Delete(Rm.Data.ServerHostName);
                }
            });
        }

        [Fact]
        public void QueuedItems_DrawingAnotherRow_KeepsTheFocusedJobsDetails()
        {
            Ui.RunSta(() =>
            {
                explorer.Connect();
                // Both sets are made with runNow, so their jobs have already ended by now; only
                // the all-states filter keeps them in the grid.
                RMBackupSet first = Rm.CreateSet("rm-013 details one", true);
                RMBackupSet second = Rm.CreateSet("rm-013 details two", true);
                var queued = Ui.Field<JobQueueListControl>(explorer.Main, "jobQueueListControl1");
                var grid = Ui.Field<GridControl>(queued, "gridAsyncProcesses");
                var view = Ui.Field<GridView>(queued, "gridView1");
                Ui.Call(explorer.Main, "StandardNavBarItemClicked", null, new NavBarLinkEventArgs(Ui.Field<NavBarItem>(explorer.Main, "jobQueueNavBarItem").Links[0]));
                Ui.Call(queued, "stateNavBarItems_LinkPressed", Ui.Field<NavBarItem>(queued, "navBarItemAllStates"), null);
                try
                {
                    // Gives the index of a set's job in the data source list, or -1 when it is
                    // absent or the source is null. The index is then used directly as a row
                    // handle, which assumes the grid keeps data-source order with no sorting or
                    // grouping.
                    Func<RMBackupSet, int> row = set => ((IEnumerable<AsyncProcess>)grid.DataSource ?? new AsyncProcess[0]).ToList().FindIndex(j => j.BackupSetId == set.BackupSetID);
                    Assert.True(Ui.PumpUntil(() => row(first) >= 0 && row(second) >= 0, 60000));

                    // The user picks the first set's job; the grid then draws the other job's row.
                    view.FocusedRowHandle = row(first);
                    // Reading the second row's progress cell is how the test makes the grid draw
                    // that row; the returned value is not used.
                    view.GetRowCellValue(row(second), Ui.Field<GridColumn>(queued, "colProgress"));
                    var focused = (AsyncProcess)view.GetFocusedRow();
                    Assert.Equal(first.BackupSetID, focused.BackupSetId);
                    ListView details = Ui.Field<ListView>(Ui.Field<XtraTaskDetails>(queued, "xtraTaskDetails1"), "detailsList");
                    // Single requires exactly one Created row. Its second column must match the
                    // focused job's TimeCreated in default ToString form, so details taken from
                    // the second job would fail whenever its creation time differs.
                    string created = details.Items.Cast<ListViewItem>().Single(i => i.Text == "Created").SubItems[1].Text;
                    Assert.Equal(focused.TimeCreated.ToString(), created);
                }
                finally
                {
                    queued.Active = false;
                    first.Delete(Rm.Data.ServerHostName);
                    second.Delete(Rm.Data.ServerHostName);
                }
            });
        }
    }
}
