using System;
using System.Linq;
using System.Windows.Forms;
using ReplayManagerAPI.Extension;
using ReplayManagerExplorer.Extensions.Common;
using ReplayManagerExplorer.UI;
using ReplayManagerExplorer.UI.Internal;
using Xunit;

namespace ReplayManagerExplorer.Tests
{
    /// <summary>
    /// Backup sets through the explorer's processes and the extension pane's Backup Set group,
    /// against the service's Volumes extension: create with Run Now, Run Now, Prepare for Script,
    /// modify, delete.
    /// </summary>
    [Collection("explorer")]
    public class BackupSetTests
    {
        readonly Explorer explorer;

        public BackupSetTests(Explorer explorer)
        {
            this.explorer = explorer;
        }

        [Fact]
        public void CreateWithRunNow_RunNow_Script_Modify_Delete()
        {
            Ui.RunSta(() =>
            {
                explorer.Connect();
                RMBackupSet set = Rm.CreateSet("rm-013 set", true);
                Assert.Single(Rm.Jobs(set));

                var selection = new Selection { SelectedBackupSet = set };
                // The backup set group of the extension's pane (internal to the explorer).
                object group = Activator.CreateInstance(typeof(ExplorerMainRibbon).Assembly.GetType("ReplayManagerExplorer.UI.ActionGroups.BackupSetActionGroup"), selection, new DefaultSupportedActions());

                // Run Now asks first; the job shows in Queued Items and ends before the set changes.
                Ui.AnswerMessageBox(DialogResult.Yes);
                Ui.Call(group, "runnowNavBarItem_LinkClicked", null, null);
                Assert.True(Ui.PumpUntil(() => Rm.Jobs(set).Count(j => j.IsComplete) == 2, 120000));

                // Prepare for Script shows the snap-in's lines that run this set.
                string script = null;
                Ui.Answer(f => f is CommandLineDisplay, f =>
                {
                    script = ((CommandLineDisplay)f).Submit_RMBackupSet;
                    f.Close();
                });
                Ui.Call(group, "prepScriptNavBarItem_LinkClicked", null, null);
                Assert.Contains("Submit-RMBackupSet -Computer " + Rm.Data.ServerHostName + " -ExtensionType Volumes -BackupSetID " + set.BackupSetID, script);

                // Modify with nothing changed: OK sends nothing and brings no job.
                Ui.Answer(f => f is BackupMain, f => Ui.Call(f, "submitCompButton_Click", null, EventArgs.Empty));
                Ui.Call(group, "modifyBackupSet_LinkClicked", null, null);

                // Modify: the backup set dialog (the extension's plug-in makes it) with a new name;
                // the set answers with a job, followed in a progress dialog.
                Assert.True(set.AsyncResponse);
                Ui.Answer(f => f is BackupMain, f =>
                {
                    f.Controls.Find("txtName", true)[0].Text = "rm-013 set renamed";
                    Ui.Call(f, "submitCompButton_Click", null, EventArgs.Empty);
                });
                Ui.Call(group, "modifyBackupSet_LinkClicked", null, null);
                Assert.Equal("", ReplayManagerAPI.ReplayManagerObject.ErrorMessage);
                Assert.Equal("rm-013 set renamed", Rm.Set(set).BackupSubject);

                // Delete asks first, then the set and its restore points go.
                Ui.AnswerMessageBox(DialogResult.Yes);
                Ui.Call(group, "deleteNavBarItem_LinkClicked", null, null);
                Assert.True(Ui.PumpUntil(() => Rm.Sets().All(s => s.BackupSetID != set.BackupSetID || s.Deleted != DeletionStateEnum.Active), 60000));
            });
        }
    }
}
