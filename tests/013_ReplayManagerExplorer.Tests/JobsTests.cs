/*
 * Checks the Jobs side of the explorer on a set made by Rm.CreateSet without a first run. A
 * one-time schedule an hour ahead is attached, and the schedule page is refreshed to find the
 * set's row and read its extension and subject columns. ScheduleActionGroup's suspend handler is
 * called twice, giving Suspended and then Active again, and its delete handler removes the
 * schedule. Before each check the set is re-read through Rm.Set, so every assert sees the
 * service's current state.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using ReplayManagerAPI.Extension;
using ReplayManagerExplorer.Data;
using ReplayManagerExplorer.Extensions.Common;
using ReplayManagerExplorer.UI;
using ReplayManagerExplorer.UI.ActionGroups;
using Xunit;

namespace ReplayManagerExplorer.Tests
{
    /// <summary>
    /// Jobs: a set given a schedule appears in the schedule list with its extension and name; the
    /// Jobs group suspends, resumes and deletes its schedule.
    /// </summary>
    [Collection("explorer")]
    public class JobsTests
    {
        readonly Explorer explorer;

        public JobsTests(Explorer explorer)
        {
            this.explorer = explorer;
        }

        [Fact]
        public void ScheduleList_SuspendResume_DeleteSchedule()
        {
            Ui.RunSta(() =>
            {
                explorer.Connect();
                RMBackupSet set = Rm.CreateSet("rm-013 jobs", false);
                // The schedule the schedule dialog makes: once, an hour from now.
                Assert.True(new BackupSetSchedule(DateTime.Now, 60).SetSchedule(Rm.Data.ServerHostName, set));
                // The re-fetched copy is kept both in set and in the Selection that the action
                // group reads.
                var selection = new Selection { SelectedBackupSet = set = Rm.Set(set) };
                Assert.Equal(ScheduleType.OneTime, set.ScheduleType);

                var schedules = Ui.Field<ScheduleManagerControl>(explorer.Main, "scheduleManagerControl");
                schedules.RefreshPage();
                var tree = Ui.Field<TreeList>(schedules, "scheduleTreeList");
                // Single fails unless exactly one row maps to this set's ID; the null-conditional
                // makes a row without a set count as a non-match.
                TreeListNode node = tree.Nodes.Cast<TreeListNode>().Single(n => ((RMBackupSet)Ui.Call(schedules, "GetNodeData", n))?.BackupSetID == set.BackupSetID);
                // The row shows the set's extension and name.
                Assert.Equal(Rm.Volumes, node.GetDisplayText(Ui.Field<TreeListColumn>(schedules, "columnExtension")));
                Assert.Equal("rm-013 jobs", node.GetDisplayText(Ui.Field<TreeListColumn>(schedules, "columnSubject")));

                var jobs = new ScheduleActionGroup(selection, new DefaultSupportedActions());
                // The same link toggles the state: this call suspends and the next one resumes.
                // The selection is refreshed in between so the group acts on the new state.
                Ui.Call(jobs, "suspendNowNavBarItem_LinkClicked", null, null);
                selection.SelectedBackupSet = set = Rm.Set(set);
                Assert.Equal(ScheduleState.Suspended, set.ScheduleState);
                Ui.Call(jobs, "suspendNowNavBarItem_LinkClicked", null, null);
                selection.SelectedBackupSet = set = Rm.Set(set);
                Assert.Equal(ScheduleState.Active, set.ScheduleState);

                // The Yes answer is registered before the call, so a confirmation box raised by
                // the delete is answered.
                Ui.AnswerMessageBox(DialogResult.Yes);
                Ui.Call(jobs, "deleteSchedNavBarItem_LinkClicked", null, null);
                Assert.Equal(ScheduleType.NotScheduled, Rm.Set(set).ScheduleType);
                set.Delete(Rm.Data.ServerHostName);
            });
        }
    }
}
