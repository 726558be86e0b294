/*
 * Checks two ribbon buttons against the connected service. A Volumes set is created directly
 * through RMBackupSet.Create, outside the window. After Refresh is clicked, the test waits until
 * the window's data source lists that set, then deletes it. The About dialog opened by Version is
 * answered by a handler that joins all its controls' texts, and these must contain the explorer
 * assembly's version and the connected host.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ReplayManagerAPI.Extension;
using Xunit;

namespace ReplayManagerExplorer.Tests
{
    /// <summary> Refresh re-pulls the server's data; Version shows the explorer's and the service's. </summary>
    [Collection("explorer")]
    public class RefreshVersionTests
    {
        readonly Explorer explorer;

        public RefreshVersionTests(Explorer explorer)
        {
            this.explorer = explorer;
        }

        [Fact]
        public void Refresh_PullsNewSets_Version_ShowsBoth()
        {
            Ui.RunSta(() =>
            {
                explorer.Connect();
                string host = Rm.Data.ServerHostName;
                // Rm.Sets forces an update, so sets with this subject left by a failed run are
                // found and removed.
                foreach (RMBackupSet left in Rm.Sets().Where(s => s.BackupSubject == "rm-013 refresh"))
                    left.Delete(host);
                // A set made elsewhere (another console) shows after Refresh.
                string volume = Rm.Volume().Name;
                RMBackupSet set = RMBackupSet.Create(host, Rm.Volumes, "rm-013 refresh", new[] { volume }, "Full", "NonTransportable", "Sets", 1);
                try
                {
                    Ui.Call(explorer.Main, "refreshQuickButtonItem_ItemClick", null, null);
                    // The window refreshes in the background.
                    Assert.True(Ui.PumpUntil(() => (Rm.Data.GetBackupSets(Rm.Volumes) ?? new List<RMBackupSet>()).Any(s => s.BackupSetID == set.BackupSetID), 60000));
                }
                finally
                {
                    set.Delete(host);
                }

                string shown = null;
                // Registered before the click; setting DialogResult closes the modal About dialog,
                // so versionButtonItem_ItemClick can return.
                Ui.Answer(f => f.Name == "ReplayManagerAboutDialog", f =>
                {
                    shown = string.Join("\n", f.Controls.Cast<Control>().Select(c => c.Text));
                    f.DialogResult = DialogResult.OK;
                });
                Ui.Call(explorer.Main, "versionButtonItem_ItemClick", null, null);
                Assert.Contains("Version " + typeof(ExplorerMainRibbon).Assembly.GetName().Version, shown);
                Assert.Contains("Connected to " + host, shown);
            });
        }
    }
}
