/*
 * Runs the restore-point actions against a storage center registered on the service for this test.
 * The test copies the disk layout file into the service's output folder and registers the storage
 * center, removing any registration left by another run. It then creates a set with a first run
 * and expects exactly one restore point. RestorePointActionGroup's handlers set Keep, write a
 * note, clear Keep and delete the point, with restore points re-read after each step. The
 * registration is removed in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ReplayManager.Tests.Shared;
using ReplayManagerAPI.Extension;
using ReplayManagerAPI.Server;
using ReplayManagerExplorer.Extensions.Common;
using ReplayManagerExplorer.UI.ActionGroups;
using Xunit;

namespace ReplayManagerExplorer.Tests
{
    /// <summary>
    /// Restore-point actions: Run Now on a Volumes set makes a restore point (E: lies on volume 26
    /// of Storage Center 25809, the array stand-in of ActionsArray);
    /// then Force Keep, notes, Allow Auto-Deletion and delete through the Restore Points group.
    /// </summary>
    [Collection("explorer")]
    public class RestorePointTests
    {
        /// <summary>
        /// The same serial looks up and deletes the storage center registration before, during and
        /// after the test.
        /// </summary>
        const uint Serial = ActionsArray.Serial;
        readonly Explorer explorer;

        public RestorePointTests(Explorer explorer, ActionsArray array)
        {
            this.explorer = explorer;
        }

        [Fact]
        public void RunNowMakesARestorePoint_KeepNotesDelete()
        {
            // The machine's disks as installed (E: on the array's volume 26), no shadow copies yet.
            string outDir = explorer.Service.OutDir;
            // The overwrite flag replaces any copy already in the output folder, and this happens
            // before any STA work starts.
            File.Copy(Path.Combine(explorer.Service.RepoDir, "stubs", "WindowsStorageStandIn", "WindowsStorageStandIn.xml"), Path.Combine(outDir, "WindowsStorageStandIn.xml"), true);
            Ui.RunSta(() =>
            {
                explorer.Connect();
                string host = Rm.Data.ServerHostName;
                // Get yields null when nothing is registered, and the null-conditional then skips
                // the delete.
                RMStorageCenter.Get(host, Serial)?.Delete(host); // left by another run
                Assert.NotNull(RMStorageCenter.Create(host, ActionsArray.Host, "Admin", "mmm", "SC25809"));
                try
                {
                    RMBackupSet set = Rm.CreateSet("rm-013 restore point", true);
                    // Assert.Single checks that the first run made exactly one point and returns
                    // that point.
                    RMRestorePoint point = Assert.Single(Rm.RestorePoints(set));
                    var selection = new Selection { SelectedBackupSet = set, SelectedRestorePointList = new List<RMRestorePoint> { point } };
                    var group = new RestorePointActionGroup(null, selection, new DefaultSupportedActions());
                    // Called by hand since the group is built outside any window, so it takes up
                    // the selection set above.
                    group.OnSelectionChanged(null, EventArgs.Empty);
                    Ui.CloseIfStuck(120000);

                    // The keep handler toggles: this call sets Keep and the call after the notes
                    // clears it. After each step the selection is reloaded through
                    // Rm.RestorePoints so the asserts see the service's state.
                    Ui.Call(group, "btnToggleKeepFlag_LinkClicked", null, null);
                    selection.SelectedRestorePointList = Rm.RestorePoints(set);
                    Assert.True(selection.SelectedRestorePointList[0].Keep);

                    Ui.Answer("RestorePointNotesDialog", DialogResult.OK, "noteMemoEdit", "before the upgrade");
                    Ui.Call(group, "btnNotes_LinkClicked", null, null);
                    selection.SelectedRestorePointList = Rm.RestorePoints(set);
                    Assert.Equal("before the upgrade", selection.SelectedRestorePointList[0].Notes);

                    Ui.Call(group, "btnToggleKeepFlag_LinkClicked", null, null);
                    selection.SelectedRestorePointList = Rm.RestorePoints(set);
                    Assert.False(selection.SelectedRestorePointList[0].Keep);

                    Ui.AnswerMessageBox(DialogResult.OK);
                    Ui.Call(group, "btnDeleteRestorePoint_LinkClicked", null, null);
                    // Deletion is polled for up to 60 seconds until the set has no restore points,
                    // since it may finish after the handler returns.
                    Assert.True(Ui.PumpUntil(() => Rm.RestorePoints(set).Count == 0, 60000));
                    set.Delete(host);
                }
                finally
                {
                    // Runs even after a failure, so the next run's Create does not meet this
                    // registration.
                    RMStorageCenter.Get(host, Serial)?.Delete(host);
                }
            });
        }
    }
}
