/*
 * Runs each restore-point job end to end through the service API. The ServiceMachine fixture
 * starts the service from the out directory with a seeded array registered as its Storage Center.
 * Each test makes its own backup set on E:\ under a distinct name and mostly runs it at once
 * through RunNow. It then checks the service's records and the array's replay count before and
 * after. Every test of the "service machine" collection shares one fixture, so they run one at a
 * time against the same service and array.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ReplayManager.Tests.Shared;
using ReplayManagerAPI;
using ReplayManagerAPI.Extension;
using ReplayManagerAPI.Server;
using Xunit;

namespace ReplayManagerRequestor.Tests
{
    /// <summary>
    /// The service running from out/ (tests/Shared/RunningService.cs) with the array stand-in added as
    /// its Storage Center, the machine's disks as installed and no shadow copies yet.
    /// </summary>
    public sealed class ServiceMachine : IDisposable
    {
        public const string Host = RunningService.Host;
        public readonly SeededArray Array;
        public readonly RunningService Service;

        public ServiceMachine()
        {
            string outDir = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test binary's folder until one holds out/ReplayManagerService.exe;
            // trimming the slash makes GetDirectoryName drop a whole segment.
            while (!File.Exists(Path.Combine(outDir, "out", "ReplayManagerService.exe")))
                outDir = Path.GetDirectoryName(outDir.TrimEnd('/'));
            // Restores the disk description and deletes the saved snapshot list, so the service
            // starts with disks as installed and no shadow copies.
            File.Copy(Path.Combine(outDir, "stubs", "WindowsStorageStandIn", "WindowsStorageStandIn.xml"), Path.Combine(outDir, "out", "WindowsStorageStandIn.xml"), true);
            File.Delete(Path.Combine(outDir, "out", "WindowsVssStandIn.snapshots.xml"));

            Array = new SeededArray();
            Service = new RunningService();
            try
            {
                ReplayManagerService.Authenticate(Host, Service.UserName, Service.Password);
                // An entry left by another run is deleted first; null means there was none.
                RMStorageCenter.Get(Host, SeededArray.Serial)?.Delete(Host); // left by another run
                Assert.True(RMStorageCenter.Create(Host, SeededArray.Host, "Admin", "mmm", "SC25809") != null, ReplayManagerObject.ErrorMessage);
            }
            catch
            {
                // Stops whatever was started before rethrowing, so a failed setup leaves no
                // service or array running.
                Dispose();
                throw;
            }
        }

        public void Dispose()
        {
            // The delete sits in try so the service and array stop even when it throws.
            try
            {
                RMStorageCenter.Get(Host, SeededArray.Serial)?.Delete(Host);
            }
            finally
            {
                Service.Dispose();
                Array.Dispose();
            }
        }
    }

    [CollectionDefinition("service machine")]
    public class ServiceMachineCollection : ICollectionFixture<ServiceMachine> { }

    /// <summary>
    /// The restore-point jobs through the running service and the 011 API.
    /// </summary>
    [Collection("service machine")]
    public class ServiceJobTests
    {
        private const string Host = ServiceMachine.Host;
        private const string Volumes = "Volumes";
        private readonly ServiceMachine machine;

        public ServiceJobTests(ServiceMachine machine)
        {
            this.machine = machine;
            // xUnit makes a new instance for each test, so every test authenticates again.
            ReplayManagerService.Authenticate(Host, machine.Service.UserName, machine.Service.Password);
        }

        private static RMBackupSet NewSet(string name, bool transportable, uint retention = 3)
        {
            // Retention type is always "Sets"; transportable only picks which of two type strings
            // is sent.
            RMBackupSet set = RMBackupSet.Create(Host, Volumes, name, new[] { "E:\\" }, "Full", transportable ? "Transportable" : "NonTransportable", "Sets", retention);
            Assert.True(set != null, ReplayManagerObject.ErrorMessage);
            return set;
        }

        private static RMRestorePoint RunNow(RMBackupSet set)
        {
            // SubmitBegin then SubmitEnd runs the set now; the result is read again with Get so
            // callers see the stored point with its snapshots.
            RMRestorePoint restorePoint = RMBackupSet.SubmitEnd(Host, set.SubmitBegin(Host));
            Assert.True(restorePoint != null, ReplayManagerObject.ErrorMessage);
            return RMRestorePoint.Get(Host, Volumes, restorePoint.SnapshotSetID);
        }

        [Fact]
        public void RunNow_MakesRestorePointWithSnapshotAndReplay()
        {
            // Counted before the run, so one run must add exactly one replay.
            int replays = machine.Array.Replays(26);
            RMBackupSet set = NewSet("rm-016-run", false);

            RMRestorePoint restorePoint = RunNow(set);

            RMSnapshot snapshot = Assert.Single(restorePoint.Snapshots);
            Assert.Equal("E:\\", snapshot.OriginalMountPoint);
            Assert.Equal(replays + 1, machine.Array.Replays(26));
            Assert.Contains(RMRestorePoint.GetBulk(Host, Volumes), rp => rp.SnapshotSetID == restorePoint.SnapshotSetID);
            Assert.Contains("VSS Backup Completed", restorePoint.GetReportText(Host));
        }
    
        [Fact]
        public void MountAndUnmount_ExposesTheSnapshotAtItsPath()
        {
            RMRestorePoint restorePoint = RunNow(NewSet("rm-016-expose", false));
            Guid snapshotId = restorePoint.Snapshots.Single().SnapshotID;

            Assert.True(restorePoint.Mount(Host, new List<ExposeInfo> { new ExposeInfo { SnapshotID = snapshotId, ExposePath = "X:\\" } }, false), ReplayManagerObject.ErrorMessage);
            // Read again after mount and after unmount so the asserts see what the service stored.
            restorePoint = RMRestorePoint.Get(Host, Volumes, restorePoint.SnapshotSetID);
            Assert.True(restorePoint.Exposed);
            Assert.Equal("X:\\", restorePoint.Snapshots.Single().ExposedMountPoint);

            Assert.True(restorePoint.Unmount(Host), ReplayManagerObject.ErrorMessage);
            restorePoint = RMRestorePoint.Get(Host, Volumes, restorePoint.SnapshotSetID);
            Assert.False(restorePoint.Exposed);
            // After unmount the mount point is an empty string, not null.
            Assert.Equal("", restorePoint.Snapshots.Single().ExposedMountPoint);
        }

        [Fact]
        public void ImportThenMask_Transportable()
        {
            RMRestorePoint restorePoint = RunNow(NewSet("rm-016-import", true));
            // A transportable point starts not imported; Import sets the flag and Mask clears it.
            Assert.False(restorePoint.Imported);

            Assert.True(restorePoint.Import(Host), ReplayManagerObject.ErrorMessage);
            Assert.True(RMRestorePoint.Get(Host, Volumes, restorePoint.SnapshotSetID).Imported);

            Assert.True(restorePoint.Mask(Host), ReplayManagerObject.ErrorMessage);
            Assert.False(RMRestorePoint.Get(Host, Volumes, restorePoint.SnapshotSetID).Imported);
        }

        [Fact]
        public void Remove_DeletesTheReplayAndTheRestorePoint()
        {
            RMRestorePoint restorePoint = RunNow(NewSet("rm-016-remove", true));
            // Counted after the run, so Remove must drop exactly one replay.
            int replays = machine.Array.Replays(26);

            Assert.True(restorePoint.Remove(Host), ReplayManagerObject.ErrorMessage);

            Assert.Equal(replays - 1, machine.Array.Replays(26));
            Assert.DoesNotContain(RMRestorePoint.GetBulk(Host, Volumes), rp => rp.SnapshotSetID == restorePoint.SnapshotSetID);
        }

        [Fact]
        public void KeepAndNotes_AreSaved()
        {
            RMRestorePoint restorePoint = RunNow(NewSet("rm-016-keep", false));

            restorePoint.Keep = true;
            restorePoint.Notes = "before the upgrade";
            // The changes are made on the local object and sent with ModifyObject; reading it back
            // proves they were stored.
            Assert.True(restorePoint.ModifyObject(Host, Volumes), ReplayManagerObject.ErrorMessage);

            restorePoint = RMRestorePoint.Get(Host, Volumes, restorePoint.SnapshotSetID);
            Assert.True(restorePoint.Keep);
            Assert.Equal("before the upgrade", restorePoint.Notes);
        }

        [Fact]
        public void BackupComponentAndWriterDocuments_AreReturned()
        {
            RMRestorePoint restorePoint = RunNow(NewSet("rm-016-docs", false));

            // Only the start of the destination LUN serial is checked.
            Assert.Contains("<DESTINATION_LUN serialNumber=\"000064d1-", restorePoint.GetBackupComponentDoc(Host));
            // The writers whose files lie on the volume (from the applications' stand-ins, if any) are recorded.
            string writers = restorePoint.GetWriterMetadataDoc(Host);
            Assert.NotNull(writers);
            // "rror" matches both "Error" and "error".
            Assert.DoesNotContain("rror", writers);
        }

        [Fact]
        public void Retention_RemovesTheOldestPointPastTheCount()
        {
            // With retention 1, the second run must remove the first point; if the count is n
            // after the first run, the second adds one replay and the removal takes one away,
            // leaving n.
            RMBackupSet set = NewSet("rm-016-retention", true, 1);
            RMRestorePoint first = RunNow(set);
            int replays = machine.Array.Replays(26);

            RMRestorePoint second = RunNow(set);

            List<RMRestorePoint> kept = RMRestorePoint.GetBulk(Host, Volumes).Where(rp => rp.BackupSetID == set.BackupSetID).ToList();
            Assert.Equal(second.SnapshotSetID, Assert.Single(kept).SnapshotSetID);
            Assert.Equal(replays, machine.Array.Replays(26));
        }

        [Fact]
        public void Resync_Transportable_AttachesTheReplayToTheVolume()
        {
            // The folder E: under the service's out directory is used as volume E:\; the file is
            // changed after the backup, and Resync must bring back the backup-time text.
            string file = Path.Combine(machine.Service.OutDir, "E:", "rm-016-resync.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "at the backup");
            RMRestorePoint restorePoint = RunNow(NewSet("rm-016-resync", true));
            File.WriteAllText(file, "changed after the backup");

            Assert.True(restorePoint.Resync(Host), ReplayManagerObject.ErrorMessage);

            Assert.Equal("at the backup", File.ReadAllText(file));

            // Finds the replay with History 26 whose AppIdStr holds the set ID in "N" form and
            // captures its Index; the tempered group keeps the match inside one PITC element.
            string replay = Regex.Match(machine.Array.Command("NAME_GETBULK", "PITC", null, ""), "<PITC>\\s*<History>26</History>\\s*<Index>(\\d+)</Index>(?:(?!</PITC>)[\\s\\S])*?<AppIdStr>" + restorePoint.SnapshotSetID.ToString("N")).Groups[1].Value;
            Assert.NotEqual("", replay);
            // The volume record must name that replay as its attached one.
            Assert.Contains("<AttachedPitcIndex>" + replay + "</AttachedPitcIndex>", machine.Array.Command("NAME_GET", "VOLUME", null, "<Index>26</Index>"));
        }

        [Fact]
        public void RemoveEntry_ForMove_DropsTheRecordAndKeepsTheReplay()
        {
            RMRestorePoint restorePoint = RunNow(NewSet("rm-016-entry", true));
            int replays = machine.Array.Replays(26);

            // Drops only the service's record; the replay count stays the same.
            Assert.True(restorePoint.RemoveEntry(Host, true), ReplayManagerObject.ErrorMessage);

            Assert.DoesNotContain(RMRestorePoint.GetBulk(Host, Volumes), rp => rp.SnapshotSetID == restorePoint.SnapshotSetID);
            Assert.Equal(replays, machine.Array.Replays(26));
        }

        [Fact]
        public void Schedule_RunsTheBackupAtItsTime()
        {
            RMBackupSet set = NewSet("rm-016-scheduled", false);
            // 20 seconds ahead leaves time to save the schedule before it is due.
            DateTime at = DateTime.Now.AddSeconds(20);
            Assert.True(set.SetSchedule(Host, false, false, false, false, 0, 0, 0, 1, RMBackupSet.ConvertDateTimeToStartDate(at), at.ToString("HH:mm:ss"), null, TimeSpan.Zero, 1, 0), ReplayManagerObject.ErrorMessage);

            RMRestorePoint made = null;
            // Polls every 2 seconds until 90 seconds past the due time, counting only successful
            // points of this set.
            while (made == null && DateTime.Now < at.AddSeconds(90))
            {
                System.Threading.Thread.Sleep(2000);
                made = RMRestorePoint.GetBulk(Host, Volumes).FirstOrDefault(rp => rp.BackupSetID == set.BackupSetID && rp.BackupState == BackupState.Successful);
            }

            Assert.True(made != null, "no restore point by " + at.AddSeconds(90));
            // Fails if the backup ran before its time.
            Assert.True(DateTime.Now >= at, "made before its time");
            Assert.Equal("E:\\", Assert.Single(made.Snapshots).OriginalMountPoint);
        }

        [Fact]
        public void CreateCopy_ToTheServiceByName_MovesThePointIntoTheTargetSet()
        {
            RMRestorePoint restorePoint = RunNow(NewSet("rm-016-copy-from", true));
            RMBackupSet target = NewSet("rm-016-copy-to", true);
            // The copy's target is addressed as "localhost", so that host name needs its own
            // authentication.
            ReplayManagerService.Authenticate("localhost", machine.Service.UserName, machine.Service.Password);

            RMRestorePoint copy = RMRestorePoint.CreateCopy(Host, "localhost", Volumes, restorePoint, target.BackupSetID);

            Assert.True(copy != null, ReplayManagerObject.ErrorMessage);
            // The original ID must now belong to the target set with the same snapshot and report,
            // so the copy moved the point rather than duplicating it.
            RMRestorePoint moved = RMRestorePoint.Get(Host, Volumes, restorePoint.SnapshotSetID);
            Assert.Equal(target.BackupSetID, moved.BackupSetID);
            Assert.Equal(restorePoint.Snapshots.Single().SnapshotID, moved.Snapshots.Single().SnapshotID);
            Assert.Contains("VSS Backup Completed", moved.GetReportText(Host));
        }
}
}
