/*
 * Walks the Create Backup Set path through the Volumes pane of the Backup Extensions group. The
 * test clears sets left by earlier runs and opens the pane through the ribbon's static plug-in
 * table. It checks the E: component in the selector tree, then answers the BackupMain dialog with
 * a name, a limit of 3 restore points and a schedule. Finally it checks that the dialog listed
 * only that component, waits for the pane to take up the new set, compares the set the service
 * holds, and deletes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DevExpress.XtraEditors;
using DevExpress.XtraNavBar;
using DevExpress.XtraTreeList.Nodes;
using ReplayManagerAPI.Extension;
using ReplayManagerExplorer.Extensions;
using ReplayManagerExplorer.Extensions.Common;
using ReplayManagerExplorer.UI;
using Xunit;

namespace ReplayManagerExplorer.Tests
{
    /// <summary>
    /// Backup Extensions -> Volumes -> a component checked -> Create Backup Set (name, retention
    /// option, schedule for later) -> the set appears on the service and in the pane.
    /// </summary>
    [Collection("explorer")]
    public class CreateBackupSetTests
    {
        /// <summary>
        /// This subject both finds leftovers from earlier runs and singles out the created set
        /// afterwards.
        /// </summary>
        const string Name = "rm-013 created";
        readonly Explorer explorer;

        public CreateBackupSetTests(Explorer explorer)
        {
            this.explorer = explorer;
        }

        [Fact]
        public void VolumesPane_CreateBackupSet_SetAppears()
        {
            Ui.RunSta(() =>
            {
                explorer.Connect();
                string host = Rm.Data.ServerHostName;
                // Sets() forces a refresh first, so a set of this name left by a failed run is
                // seen and removed here; otherwise Single below would find two.
                foreach (RMBackupSet left in Rm.Sets().Where(s => s.BackupSubject == Name))
                    left.Delete(host);

                // The Volumes item of the Backup Extensions group opens its pane.
                var plugins = (Dictionary<string, ExplorerGUIPlugin>)typeof(ExplorerMainRibbon).GetField("pluginControls", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                NavExplorerControl volumes = plugins[Rm.Volumes].GetNavigationControl();
                volumes.NavItem.Links[0].PerformClick();
                var pane = (ExtensionBaseMainPane)volumes.MainPane;
                var selector = Ui.Field<BackupSelectorControl>(pane, "backupSelectorControl");
                TreeListNode volume = null;
                // The selector tree fills in asynchronously, so messages are pumped for up to 60
                // seconds until the pane has a parent and Find returns the E: node; the assignment
                // inside the condition keeps that node for the check-off below.
                Assert.True(Ui.PumpUntil(() => pane.Parent != null && (volume = Find(selector.ListAccess.Nodes)) != null, 60000));
                Ui.Call(selector, "SetCheckedNode", volume);

                // The dialog comes with the checked component; keep 3 restore points, run in 15 minutes.
                List<string> components = null;
                // The handler is registered before the click that opens the dialog; components is
                // captured inside it and checked only after the click returns.
                Ui.Answer(f => f is BackupMain, f =>
                {
                    components = Ui.Field<ListBoxControl>(f, "lstItems").Items.Cast<object>().Select(i => i.ToString()).ToList();
                    f.Controls.Find("txtName", true)[0].Text = Name;
                    ((CheckEdit)f.Controls.Find("deleteCheckBox", true)[0]).Checked = true;
                    ((CheckEdit)f.Controls.Find("restorePointCountThreshold", true)[0]).Checked = true;
                    ((SpinEdit)f.Controls.Find("snapsSpinEdit", true)[0]).Value = 3;
                    ((CheckEdit)f.Controls.Find("chkSchedule", true)[0]).Checked = true;
                    Ui.Call(f, "submitCompButton_Click", null, EventArgs.Empty);
                });
                Ui.CloseIfStuck(60000);
                Ui.Call(pane, "btnCreateBackupSet_LinkClicked", null, null);
                // Exactly one component was listed, the E: volume's name, which shows the checked
                // node was carried into the dialog.
                Assert.Equal(new[] { Rm.Volume().Name }, components);

                // The pane's list takes the new set when the data source's update comes in.
                Assert.True(Ui.PumpUntil(() => pane.BackupSets.Any(s => s.BackupSubject == Name), 30000));
                RMBackupSet set = Rm.Sets().Single(s => s.BackupSubject == Name);
                Assert.Equal(new[] { Rm.Volume().Name }, set.Components);
                // 3 is the value entered in snapsSpinEdit; OneTime and Active are what ticking
                // chkSchedule is expected to produce.
                Assert.Equal(3, set.RetentionSets);
                Assert.Equal(ScheduleType.OneTime, set.ScheduleType);
                Assert.Equal(ScheduleState.Active, set.ScheduleState);
                Assert.True(set.Delete(host));
            });
        }

        /// <summary>
        /// Depth-first search that checks each node before its children. It returns the first node
        /// whose tag is a ComponentItem wrapping an RMComponentInfo whose name starts with "E:", or
        /// null for no match or an empty collection.
        /// </summary>
        private static TreeListNode Find(TreeListNodes nodes)
        {
            foreach (TreeListNode node in nodes)
            {
                var item = node.Tag as ComponentItem;
                if (item != null && item.Item is RMComponentInfo && ((RMComponentInfo)item.Item).Name.StartsWith("E:")) return node;
                TreeListNode found = Find(node.Nodes);
                if (found != null) return found;
            }
            return null;
        }
    }
}
