/*
 * These tests exercise the explorer's restore-point action groups against the shared, already
 * shown explorer window and a real service. ActionsArray serves an array over HTTPS and can also
 * answer commands directly. OnArray connects the explorer and registers that array as a Storage
 * Center on the service, runs the test body on the STA thread, then removes it again. Point makes
 * a backup set and one restore point. Each test builds a RestorePointActionGroup or
 * TransportActionGroup and refreshes it with OnSelectionChanged. It then calls the group's private
 * click handler, with Ui.Answer set up beforehand to work the dialog. Finally it re-reads the
 * point or queries the array to check what the service did.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraNavBar;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using ReplayManager.Tests.Shared;
using ReplayManagerAPI;
using ReplayManagerAPI.Extension;
using ReplayManagerAPI.Server;
using ReplayManagerCommon.UI;
using ReplayManagerExplorer.Common.Processes;
using ReplayManagerExplorer.Extensions.Common;
using ReplayManagerExplorer.Extensions.Volume;
using ReplayManagerExplorer.Processes;
using ReplayManagerExplorer.UI.ActionGroups;
using ReplayManagerExplorer.UI.Controls;
using ReplayManagerExplorer.UI.Internal;
using StorageArrayStandIn;
using Xunit;

namespace ReplayManagerExplorer.Tests
{
    /// <summary>
    /// The array stand-in (Storage Center 25809 of the machine's disks, volume 26 under E:, 27 under F:) on a loopback
    /// address of its own, one for the test run: the service keeps its session to an array address.
    /// </summary>
    public sealed class ActionsArray : IDisposable
    {
        /// <summary>
        /// RMStorageCenter.Get looks the registered Storage Center up by this serial, and each test
        /// deletes it by the same value.
        /// </summary>
        public const uint Serial = 25809;
        /// <summary>
        /// The environment variable, when set, replaces the loopback default. The same Host is used
        /// both for the certificate's name and for the address handed to RMStorageCenter.Create.
        /// </summary>
        public static readonly string Host = Environment.GetEnvironmentVariable("RM013_ACTIONS_ARRAY_ADDRESS") ?? "127.0.0.113";
        /// <summary>
        /// The account given here is the one the direct session below and the service's Storage
        /// Center creation both log in with.
        /// </summary>
        readonly ArrayState array = ArrayState.OfDisks("Admin", "mmm", RunningService.InstalledDisks);
        readonly string session;
        readonly ArrayServer server;

        public ActionsArray()
        {
            // Opens a session on the array state itself, not through the server. The lazy match
            // takes the text of the reply's first key element, which Command sends back as
            // sessionKey.
            session = Regex.Match(array.Handle("<xml><cmd><cmdname>NAME_OPEN</cmdname><cmdtype>TYPE_SESSION</cmdtype><object><username>Admin</username><userpassword>mmm</userpassword></object></cmd></xml>"), "<key>(.*?)</key>").Groups[1].Value;
            // The server answers requests from the same ArrayState object, so changes the service
            // makes over port 443 are what Command later reads.
            server = new ArrayServer(array, Certificate.MakeSelfSigned(Host), Host, 443);
            server.Start();
        }

        /// <summary>
        /// Wraps a single command in the session's envelope and adds a cmdmethod element only when
        /// method is non-null. For example, Command("NAME_GET", "VOLUME", null,
        /// "&lt;Index&gt;26&lt;/Index&gt;") sends cmdtype TYPE_VOLUME with no method. A reply
        /// without errcode 0 fails the calling test instead of being returned.
        /// </summary>
        public string Command(string name, string type, string method, string objectXml)
        {
            string reply = array.Handle("<xml><sessionKey>" + session + "</sessionKey><cmd><cmdname>" + name + "</cmdname><cmdtype>TYPE_" + type + "</cmdtype>"
                + (method == null ? "" : "<cmdmethod>" + method + "</cmdmethod>") + "<object>" + objectXml + "</object></cmd></xml>");
            Assert.Contains("<errcode>0</errcode>", reply);
            return reply;
        }

        public void Dispose()
        {
            // Only the server holds resources to release; the array state is simply dropped.
            server.Dispose();
        }
    }

    /// <summary>
    /// A second service, the target of a transport: out/ copied to a folder of its own and run
    /// in a network namespace of its own at 10.27.44.2 (a veth pair to this one), so it holds
    /// port 27444 there, with its own data folder (bound on /usr/share/Galnoren), HOME (the
    /// listener's certificate) and host name: its address, which make-certs.sh then names in its
    /// certificate. It logs in the first service's account.
    /// </summary>
    public sealed class TargetService : IDisposable
    {
        public const string Host = "10.27.44.2";
        const string Name = "rm-013-target";
        readonly string dir = Path.Combine(Path.GetTempPath(), Name);
        readonly Process service;

        public TargetService(RunningService source)
        {
            // The leading clean-up commands are joined by ';', so they may fail when nothing is
            // left over. Everything after them is joined by '&&', so the first failing step stops
            // the chain and Shell throws with the exit code.
            Shell($"ip netns del {Name}; ip link del rmt0; rm -rf {dir}; " // left by a run that did not end
                + $"ip netns add {Name} && ip link add rmt0 type veth peer name rmt1 netns {Name} && ip addr add 10.27.44.1/30 dev rmt0 && ip link set rmt0 up"
                + $" && ip netns exec {Name} sh -c 'ip link set lo up && ip addr add {Host}/30 dev rmt1 && ip link set rmt1 up'"
                + $" && mkdir -p {dir}/data {dir}/home /usr/share/Galnoren && cp -r {source.OutDir} {dir}/out");
            // Inside the namespace, unshare -m -u gives the service private mount and host-name
            // namespaces. The hostname and bind mount therefore touch only it, and make-certs.sh
            // runs with that host name already set. All output goes to service.out, which the
            // start-up wait puts in its exception.
            var start = new ProcessStartInfo("bash", $"-c \"exec ip netns exec {Name} unshare -m -u bash -c 'hostname {Host} && mount --bind {dir}/data /usr/share/Galnoren"
                + $" && bash {source.RepoDir}/017_ReplayManagerService/make-certs.sh {dir}/out && cd {dir}/out && exec mono-service --no-daemon -l:{dir}/lock ReplayManagerService.exe' > {dir}/service.out 2>&1\"")
            { UseShellExecute = false };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            // Set on the outer process so every step in the chain inherits it, make-certs.sh
            // included.
            start.EnvironmentVariables["HOME"] = dir + "/home";
            service = Process.Start(start);
            // Polls every 500 ms for up to 90 s, giving up early if the process has already
            // exited.
            DateTime until = DateTime.Now.AddSeconds(90);
            while (!Answers())
            {
                if (service.HasExited || DateTime.Now > until)
                    throw new InvalidOperationException("The target service did not answer: " + File.ReadAllText(dir + "/service.out"));
                Thread.Sleep(500);
            }
            // Runs only once the target answers a ping, so the log-in reaches a listening service.
            ReplayManagerService.Authenticate(Host, source.UserName, source.Password, ReplayManagerServiceHostType.Unknown, true);
        }

        /// <summary>
        /// A ping that throws, as it may before the listener is up, counts as no answer so the wait
        /// loop keeps polling.
        /// </summary>
        private static bool Answers()
        {
            try
            {
                return ReplayManagerService.Ping(Host);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static void Shell(string command)
        {
            // The command is wrapped in double quotes for bash -c, which is why the commands built
            // here quote inner scripts with single quotes only.
            using (Process shell = Process.Start(new ProcessStartInfo("bash", "-c \"" + command + "\"") { UseShellExecute = false }))
            {
                shell.WaitForExit();
                if (shell.ExitCode != 0)
                    throw new InvalidOperationException(command + ": exit code " + shell.ExitCode);
            }
        }

        public void Dispose()
        {
            // The process may already have ended, for example after a failed start; Kill is
            // skipped then.
            if (!service.HasExited)
            {
                service.Kill();
                service.WaitForExit();
            }
            // Deleting the namespace also destroys rmt1, and a veth pair is removed together, so
            // rmt0 is often already gone. The 2>/dev/null and the trailing true keep this exit
            // code 0 so Dispose does not throw.
            Shell($"ip netns del {Name}; ip link del rmt0 2>/dev/null; rm -rf {dir}; true");
        }
    }

    /// <summary>
    /// Restore-point actions of the Restore Points and Transfer groups on a point the service makes
    /// (E: on the array stand-in's volume 26): expose and unexpose, unimport
    /// of a point the service imported (the explorer offers no import), resync, restore of a
    /// Hyper-V point (WEB01's files on E:), and transport to another server (here this service by
    /// another name, which already holds the point, and a second service).
    /// </summary>
    [Collection("explorer")]
    public class RestorePointActionsTests
    {
        const uint Serial = ActionsArray.Serial;
        readonly Explorer explorer;
        readonly ActionsArray array;

        public RestorePointActionsTests(Explorer explorer, ActionsArray array)
        {
            this.explorer = explorer;
            this.array = array;
        }

        /// <summary> Runs the test on the explorer's thread, connected, with the array added as the service's Storage Center. </summary>
        private void OnArray(Action<string> test)
        {
            // Overwritten before every test, so each run starts from the repository's copy in the
            // service's out folder.
            File.Copy(Path.Combine(explorer.Service.RepoDir, "stubs", "WindowsStorageStandIn", "WindowsStorageStandIn.xml"), Path.Combine(explorer.Service.OutDir, "WindowsStorageStandIn.xml"), true);
            Ui.RunSta(() =>
            {
                explorer.Connect();
                // After Connect this is RunningService.Host, as Explorer.Connect asserts.
                string host = Rm.Data.ServerHostName;
                RMStorageCenter.Get(host, Serial)?.Delete(host); // left by another run
                // ReplayManagerObject.ErrorMessage is passed as the assertion message so a failed
                // creation shows the service's reason.
                Assert.True(RMStorageCenter.Create(host, ActionsArray.Host, "Admin", "mmm", "SC25809") != null, ReplayManagerObject.ErrorMessage);
                // The timer is disposed in the finally whether the body passes or throws. The
                // Storage Center is deleted there too, so the next test's Create does not meet an
                // existing one.
                System.Windows.Forms.Timer stuck = Ui.CloseIfStuck(120000);
                try
                {
                    test(host);
                }
                finally
                {
                    stuck.Dispose();
                    RMStorageCenter.Get(host, Serial)?.Delete(host);
                }
            });
        }

        /// <summary> A set of one component (an earlier run's set of that name removed first) and its first restore point. </summary>
        private static Selection Point(string host, string extension, string component, string subject, bool transportable)
        {
            // Only sets with this exact subject are removed, which is why every test passes its
            // own subject string.
            foreach (RMBackupSet left in RMBackupSet.GetBulk(host, extension).Where(s => s.BackupSubject == subject))
                left.Delete(host);
            // The transportable flag only picks between the two strings. The unimport, resync and
            // transport tests ask for a transportable set.
            RMBackupSet set = RMBackupSet.Create(host, extension, subject, new[] { component }, "Full", transportable ? "Transportable" : "NonTransportable", "Sets", 3);
            Assert.True(set != null, ReplayManagerObject.ErrorMessage);
            // SubmitBegin starts a backup of the set and SubmitEnd finishes it, returning the new
            // point.
            RMRestorePoint point = RMBackupSet.SubmitEnd(host, set.SubmitBegin(host));
            Assert.True(point != null, ReplayManagerObject.ErrorMessage);
            // The point is fetched again by its SnapshotSetID instead of using the object
            // SubmitEnd returned.
            return new Selection { SelectedBackupSet = set, SelectedRestorePointList = new List<RMRestorePoint> { RMRestorePoint.Get(host, extension, point.SnapshotSetID) } };
        }

        /// <summary>
        /// Only the first selected point is re-fetched, and the selection is updated in place.
        /// Action groups holding this Selection therefore see the service's current state.
        /// </summary>
        private static RMRestorePoint Reread(string host, Selection selection)
        {
            RMRestorePoint point = selection.SelectedRestorePointList[0];
            selection.SelectedRestorePointList = new List<RMRestorePoint> { RMRestorePoint.Get(host, point.Extension, point.SnapshotSetID) };
            return selection.SelectedRestorePointList[0];
        }

        /// <summary>
        /// Reads the group's private NavBarItem field by name; its Enabled value reflects the last
        /// OnSelectionChanged.
        /// </summary>
        private static NavBarItem Button(object group, string name)
        {
            return Ui.Field<NavBarItem>(group, name);
        }

        [Fact]
        public void Expose_AtAFreeDriveLetter_Unexpose()
        {
            OnArray(host =>
            {
                Selection selection = Point(host, Rm.Volumes, Rm.Volume().Name, "rm-013 expose", false);
                var group = new RestorePointActionGroup(new VolumeMainPaneInterfaces(), selection, new DefaultSupportedActions());
                // Called by hand so the group applies the selection before its buttons are read.
                group.OnSelectionChanged(null, EventArgs.Empty);
                Assert.True(Button(group, "btnExpose").Enabled);

                // The dialog lists the point's volume; the user picks the first free drive letter for it.
                string letter = null;
                // The answer must be set up before the click because the dialog blocks the click
                // handler. The using disposes the answering timer once the handler returns.
                using (Ui.Answer(f => f.Name == "ExposeSnapshotDialog", f =>
                {
                    var details = f.Controls.OfType<ExposeSnapshotDetailsWinControl>().Single();
                    TreeList volumes = details.getrestoreTreeList();
                    // The first node is the point's single volume; index 0 of both combo boxes
                    // takes the first group and the first free letter offered.
                    volumes.FocusedNode = volumes.Nodes[0];
                    var mountPoint = Ui.Field<ExposeControl>(details, "mountPointControl");
                    mountPoint.DriveGroup.SelectedIndex = 0;
                    mountPoint.DriveBox.SelectedIndex = 0;
                    // Read after the selection so the letter compared below is the one actually
                    // chosen.
                    letter = mountPoint.DriveBox.Text;
                    Ui.Call(f, "btnExpose_Click", null, EventArgs.Empty);
                }))
                    Ui.Call(group, "btnExpose_LinkClicked", null, null);
                RMRestorePoint point = Reread(host, selection);
                Assert.True(point.Exposed);
                // Single also asserts that the point has exactly one snapshot.
                Assert.Equal(letter, point.Snapshots.Single().ExposedMountPoint);

                // Re-evaluated after the expose so Unexpose is enabled for the re-read point.
                group.OnSelectionChanged(null, EventArgs.Empty);
                Assert.True(Button(group, "btnUnexpose").Enabled);
                // Queued before the click so the confirmation the handler shows is answered Yes.
                Ui.AnswerMessageBox(DialogResult.Yes);
                Ui.Call(group, "btnUnexpose_LinkClicked", null, null);
                point = Reread(host, selection);
                Assert.False(point.Exposed);
                Assert.Equal("", point.Snapshots.Single().ExposedMountPoint);
                selection.SelectedBackupSet.Delete(host);
            });
        }

        [Fact]
        public void Unexpose_OfAServiceBefore61_EndsOnceAfterCompleting()
        {
            OnArray(host =>
            {
                Selection selection = Point(host, Rm.Volumes, Rm.Volume().Name, "rm-013 unexpose", false);
                RMRestorePoint point = selection.SelectedRestorePointList[0];
                // Exposes through the API at X:\ so the test covers only the unexpose path.
                Assert.True(point.Mount(host, new List<ExposeInfo> { new ExposeInfo { SnapshotID = point.Snapshots.Single().SnapshotID, ExposePath = "X:\\" } }, false), ReplayManagerObject.ErrorMessage);

                // The unexpose the Unexpose button runs for a service older than 6.1.
                var unexpose = new UnexposeNonAsyncProcess(host, selection.SelectedBackupSet, point);
                // Records the state at every OperationEnd. Assert.Single then requires exactly one
                // end event, and the state at that moment must be Completed.
                var statesAtEnd = new List<OperationState>();
                unexpose.OperationEnd += (sender, e) => statesAtEnd.Add(unexpose.State);
                Assert.True(unexpose.BeginProcess());
                unexpose.WaitForCompletion();
                Assert.Equal(OperationState.Completed, Assert.Single(statesAtEnd));
                Assert.False(Reread(host, selection).Exposed);
                selection.SelectedBackupSet.Delete(host);
            });
        }

        [Fact]
        public void Unimport_APointTheServiceImported()
        {
            OnArray(host =>
            {
                Selection selection = Point(host, Rm.Volumes, Rm.Volume().Name, "rm-013 unimport", true);
                Assert.True(selection.SelectedRestorePointList[0].Import(host), ReplayManagerObject.ErrorMessage);
                Assert.True(Reread(host, selection).Imported);
                // Unlike the expose test, this group is given null for its pane interfaces.
                var group = new RestorePointActionGroup(null, selection, new DefaultSupportedActions());
                group.OnSelectionChanged(null, EventArgs.Empty);
                Assert.True(Button(group, "btnUnimport").Enabled);

                Ui.AnswerMessageBox(DialogResult.Yes);
                // The Unimport button's click handler is named btnMask_LinkClicked, so it is
                // called by that name.
                Ui.Call(group, "btnMask_LinkClicked", null, null);
                Assert.False(Reread(host, selection).Imported);
                selection.SelectedBackupSet.Delete(host);
            });
        }

        [Fact]
        public void Resync_AttachesTheReplayToTheVolume()
        {
            OnArray(host =>
            {
                Selection selection = Point(host, Rm.Volumes, Rm.Volume().Name, "rm-013 resync", true);
                var group = new RestorePointActionGroup(null, selection, new DefaultSupportedActions());
                // No OnSelectionChanged here; the handler is called directly and its dialog is
                // answered OK by form name.
                using (Ui.Answer("ResyncSnapshotDialog", DialogResult.OK))
                    Ui.Call(group, "btnResync_LinkClicked", null, null);
                // Finds the array replay of volume 26 whose AppIdStr carries the point's
                // SnapshotSetID in "N" form, 32 hex digits without dashes, and captures its Index.
                // The tempered token stops a match from running into the next PITC. For example,
                // History 26, Index 7, then that id gives "7"; no match gives "", which the next
                // assertion rejects.
                string replay = Regex.Match(array.Command("NAME_GETBULK", "PITC", null, ""), "<PITC>\\s*<History>26</History>\\s*<Index>(\\d+)</Index>(?:(?!</PITC>)[\\s\\S])*?<AppIdStr>"
                    + selection.SelectedRestorePointList[0].SnapshotSetID.ToString("N")).Groups[1].Value;
                Assert.NotEqual("", replay);
                // Volume 26 must now report that replay index as attached.
                Assert.Contains("<AttachedPitcIndex>" + replay + "</AttachedPitcIndex>", array.Command("NAME_GET", "VOLUME", null, "<Index>26</Index>"));
                selection.SelectedBackupSet.Delete(host);
            });
        }

        [Fact]
        public void Restore_HyperVPoint_PutsTheMachinesFilesBack()
        {
            // WEB01's files (HyperVStandIn.xml) on E:\, which is out/E: for the service.
            string folder = Path.Combine(explorer.Service.OutDir, "E:", "Hyper-V", "WEB01");
            string disk = Path.Combine(folder, "Virtual Hard Disks", "WEB01.vhdx");
            Directory.CreateDirectory(Path.Combine(folder, "Virtual Machines"));
            Directory.CreateDirectory(Path.GetDirectoryName(disk));
            // An empty configuration file under Virtual Machines, beside the disk whose content is
            // checked.
            File.WriteAllText(Path.Combine(folder, "Virtual Machines", "1CB58662-10B5-4A9A-9824-189E253EB158.xml"), "<configuration />");
            File.WriteAllText(disk, "WEB01 disk at backup");
            OnArray(host =>
            {
                Selection selection = Point(host, "HyperV", "web01", "rm-013 restore", false);
                // Changed after the point is taken, so the assertion below can only pass if the
                // restore wrote the backed-up content back.
                File.WriteAllText(disk, "WEB01 disk changed after the backup");
                var group = new RestorePointActionGroup(null, selection, new DefaultSupportedActions());
                group.OnSelectionChanged(null, EventArgs.Empty);
                Assert.True(Button(group, "btnRestore").Enabled);

                // All of the point's components stay checked; Restore.
                using (Ui.Answer(f => f.Name == "RestoreSnapshotDialog", f => Ui.Call(f, "btnRestore_Click", null, EventArgs.Empty)))
                    Ui.Call(group, "btnRestore_LinkClicked", null, null);
                Assert.Equal("WEB01 disk at backup", File.ReadAllText(disk));
                selection.SelectedBackupSet.Delete(host);
            });
        }

        [Fact]
        public void Restore_SqlServerPoint_DialogReadsTheFileGroupsOfTheWriterMetadata()
        {
            // SQL Server on this machine as the service fixture installed it (Sales on F:\).
            OnArray(host =>
            {
                // Forces the service to refresh its SQL Server component list before the set is
                // created, so Sales can be named as a component.
                Rm.Refresh(done => Rm.Data.ForceUpdateComponentInfo("SqlServer", done));
                Selection selection = Point(host, "SqlServer", "Sales", "rm-013 sql restore", false);
                var group = new RestorePointActionGroup(null, selection, new DefaultSupportedActions());
                DatabaseInfo sales = null;
                IDictionary<string, DatabaseRestoreInfo> restoreInfo = null;
                string shownFiles = null;
                // The user picks Sales and restores it as Sales_new with its files in F:\SQLNew; then cancels.
                using (Ui.Answer(f => f.Name == "RestoreSnapshotDialog", f =>
                {
                    // sqlInstanceInfo is keyed by machine name; Single also requires exactly one
                    // database named Sales.
                    sales = Ui.Field<Dictionary<string, IList<DatabaseInfo>>>(f, "sqlInstanceInfo")[Environment.MachineName].Single(d => d.DBName == "Sales");
                    var control = Ui.Field<RestoreSnapshotControl>(f, "restoreSnapshotControl");
                    Ui.Field<CheckedListBox>(control, "componentList").SelectedIndex = 0;
                    Ui.Field<DevExpress.XtraEditors.TextEdit>(control, "restoreNameEdit").Text = "Sales_new";
                    Ui.Field<DevExpress.XtraEditors.TextEdit>(control, "restoreFolderEdit").Text = @"F:\SQLNew";
                    restoreInfo = control.RestoreInfo;
                    shownFiles = Ui.Field<DevExpress.XtraEditors.LabelControl>(control, "filesLabel").Text;
                    // Everything is captured before the dialog is cancelled, so nothing is
                    // restored.
                    f.DialogResult = DialogResult.Cancel;
                }))
                    Ui.Call(group, "btnRestore_LinkClicked", null, null);
                Assert.Equal(new[] { @"F:\SQLData\Sales.mdf", @"F:\SQLLogs\Sales_log.ldf" }, sales.FileSpecPaths);
                Assert.Equal(string.Join(Environment.NewLine, sales.FileSpecPaths), shownFiles);
                // Keys take the form backslash, machine name, backslash, database: on a machine
                // named SRV1 the key is \SRV1\Sales.
                DatabaseRestoreInfo info = restoreInfo[@"\" + Environment.MachineName + @"\Sales"];
                Assert.Equal("Sales_new", info.RestoreName);
                // RestorePaths maps each original folder of the database's files to its new
                // folder; both map to F:\SQLNew here.
                Assert.Equal(new[] { @"F:\SQLData", @"F:\SQLLogs" }, info.RestorePaths.Keys.OrderBy(k => k));
                Assert.All(info.RestorePaths.Values, path => Assert.Equal(@"F:\SQLNew", path));
                selection.SelectedBackupSet.Delete(host);
            });
        }

        /// <summary>
        /// Clicks Transport to Server on the group, picks the target in the server list and returns
        /// how the move ended: "Completed: " or "Failed: " and its result.
        /// </summary>
        private static string Transport(TransportActionGroup group, string target)
        {
            // Both answers are armed before the click because each dialog blocks until answered.
            // The usings dispose both timers once the click handler returns.
            System.Windows.Forms.Timer select = Ui.Answer(f => f.Name == "SelectServerDialog", f =>
            {
                TreeList servers = Ui.Field<TreeList>(f, "serverTreeList");
                // Single requires exactly one listed server with this address; nodes tagged with
                // anything else yield null and never match.
                servers.FocusedNode = servers.Nodes.Cast<TreeListNode>().Single(n => (n.Tag as XmlConnectionServer)?.Address == target);
                Ui.Call(f, "btnOK_Click", null, EventArgs.Empty);
            });
            // A completed move closes its dialog by itself; a failed one waits for the user.
            string result = null;
            System.Windows.Forms.Timer read = Ui.Answer(f => f.Name == "AsyncProcessDialog", f =>
            {
                var move = Ui.Field<ReplayManagerExplorer.Common.Processes.IProgressiveOperation>(f, "process");
                // Waits for up to 60 s for the move to leave Running. A completed move with an
                // empty result gives "Completed: ", as the transport test expects.
                Ui.PumpUntil(() => move.State != ReplayManagerExplorer.Common.Processes.OperationState.Running, 60000);
                result = move.State + ": " + move.GetResult();
                if (move.State != ReplayManagerExplorer.Common.Processes.OperationState.Completed)
                    f.Close();
            });
            using (select)
            using (read)
                Ui.Call(group, "btnTransport_LinkClicked", null, null);
            return result;
        }

        [Fact]
        public void TransportToServer_AnotherService_MovesThePoint()
        {
            // The second service lives only for this test; disposing it kills the process and
            // removes its namespace after OnArray returns.
            using (var target = new TargetService(explorer.Service))
                OnArray(host =>
                {
                    Selection selection = Point(host, Rm.Volumes, Rm.Volume().Name, "rm-013 move", true);
                    Guid point = selection.SelectedRestorePointList[0].SnapshotSetID;
                    var group = new TransportActionGroup(selection, new DefaultSupportedActions());
                    group.OnSelectionChanged(null, EventArgs.Empty);
                    // The target's credentials are stored before it is added, so the explorer has
                    // a log-in for it when the move runs.
                    Assert.True(Rm.Data.SetAuthentication(TargetService.Host, explorer.Service.UserName, RMGlobalDataSource.ConvertToSecureString(explorer.Service.Password)));
                    TreeListNode node = explorer.AddServer(TargetService.Host, "rm-test target");
                    try
                    {
                        Assert.Equal("Completed: ", Transport(group, TargetService.Host));
                        // The set is copied under a "[Transported]" name with the point; the point leaves the source.
                        RMBackupSet copy = RMBackupSet.GetBulk(TargetService.Host, Rm.Volumes).Single(s => s.BackupSubject == "[Transported] - rm-013 move");
                        // The moved point must now belong to the copied set on the target.
                        Assert.Equal(copy.BackupSetID, RMRestorePoint.Get(TargetService.Host, Rm.Volumes, point).BackupSetID);
                        Assert.Null(RMRestorePoint.Get(host, Rm.Volumes, point));
                    }
                    finally
                    {
                        // Queued before RemoveServer so its confirmation is answered Yes. Being in
                        // the finally, the target leaves the list even when an assertion fails.
                        Ui.AnswerMessageBox(DialogResult.Yes);
                        explorer.ServerList.RemoveServer(node);
                    }
                    selection.SelectedBackupSet.Delete(host);
                });
        }

        [Fact]
        public void TransportToServer_TheSameServiceByAnotherName_IsRefused()
        {
            OnArray(host =>
            {
                Selection selection = Point(host, Rm.Volumes, Rm.Volume().Name, "rm-013 transport", true);
                var group = new TransportActionGroup(selection, new DefaultSupportedActions());
                group.OnSelectionChanged(null, EventArgs.Empty);
                Assert.True(Button(group, "btnTransport").Enabled);

                // The target: this service by another name, in the server list and logged in to.
                // The explorer takes both for Windows servers (it pings a listed server as one),
                // so 011's host checks pass and the move itself finds the point already on the
                // target.
                ReplayManagerService.Authenticate("localhost", explorer.Service.UserName, explorer.Service.Password, ReplayManagerServiceHostType.Unknown, true);
                // Stored under the name localhost, separately from the RunningService.Host entry
                // the explorer is connected with.
                Assert.True(Rm.Data.SetAuthentication("localhost", explorer.Service.UserName, RMGlobalDataSource.ConvertToSecureString(explorer.Service.Password)));
                TreeListNode target = explorer.AddServer("localhost", "rm-test target");
                try
                {
                    // The failure text must name localhost as the server that already holds the
                    // point.
                    Assert.Matches("^Failed: .*The Restore Point at time .* already exists on localhost", Transport(group, "localhost"));
                    // Nothing moved: the point is still the source set's, and no "[Transported]" set was made.
                    Assert.Equal(selection.SelectedBackupSet.BackupSetID, Reread(host, selection).BackupSetID);
                    // The check is on the source service, which here is also the target.
                    Assert.DoesNotContain(RMBackupSet.GetBulk(host, Rm.Volumes), s => s.BackupSubject.StartsWith("[Transported] - rm-013"));
                }
                finally
                {
                    Ui.AnswerMessageBox(DialogResult.Yes);
                    explorer.ServerList.RemoveServer(target);
                }
                selection.SelectedBackupSet.Delete(host);
            });
        }
    }
}
