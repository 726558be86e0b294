using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraGrid;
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
                    Func<AsyncProcess> shown = () => ((IEnumerable<AsyncProcess>)grid.DataSource ?? new AsyncProcess[0]).FirstOrDefault(j => j.BackupSetId == set.BackupSetID);
                    Assert.True(Ui.PumpUntil(() => shown() != null, 60000));
                    Assert.True(Ui.PumpUntil(() => shown().IsComplete, 120000));
                }
                finally
                {
                    queued.Active = false;
                    set.Delete(Rm.Data.ServerHostName);
                }
            });
        }
    }
}
