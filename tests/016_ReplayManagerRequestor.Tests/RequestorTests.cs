using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using MsStorLib.VSS;
using ReplayManagerCommon.Utils;
using ReplayManager.Data.Model;
using ReplayManagerRequestor.Common;
using RMSVolumes;
using WindowsVssStandIn;
using Xunit;

namespace ReplayManagerRequestor.Tests
{
    /// <summary>
    /// The restore-point jobs through VSSRequestor, as the service's job threads call it, against the
    /// VSS, storage and array stand-ins and the 015 provider.
    /// </summary>
    [Collection("machine")]
    public class RequestorTests
    {
        private readonly Machine machine;

        public RequestorTests(Machine machine)
        {
            this.machine = machine;
        }

        private static BackupSet NewVolumesSet(string description, bool transportable, params string[] mountPoints)
        {
            BackupSet set = new BackupSet
            {
                BackupSetID = Guid.NewGuid(),
                Description = description,
                ExtensionName = "Volumes",
                CreateTimeStamp = DateTime.Now,
                RetentionCount = 3,
                RetentionType = RetentionType.Sets,
                Transportable = transportable,
                VolumeBasedBackup = true
            };
            foreach (string mountPoint in mountPoints)
                set.SelectedComponents.Add(new BackupSetComponentInfo { BackupSetID = set.BackupSetID, Name = "", Caption = "", ServerInstance = "", LogicalPath = mountPoint, DisplayName = mountPoint });
            set.Save();
            return set;
        }

        private static RestorePoint Backup(BackupSet set)
        {
            RMSLocalVolumes extension = new RMSLocalVolumes();
            return new VSSRequestor(extension).RunVSSBackup(set, extension, new ServiceProgressReporter("Backup", set.Description, 10));
        }

        private static SnapshotRecord Known(Guid snapshotId)
        {
            return SnapshotStore.Snapshots().FirstOrDefault(s => s.SnapshotId == snapshotId);
        }

        [Fact]
        public void Backup_NonTransportable_ReplayOnArrayAndShadowCopyOnThisMachine()
        {
            int replays = machine.Replays(26);
            BackupSet set = NewVolumesSet("volume E", false, "E:\\");

            RestorePoint restorePoint = Backup(set);

            Assert.True(restorePoint.BackupState == BackupStatus.Successful, restorePoint.SnapshotReport);
            Snapshot snapshot = Assert.Single(restorePoint.Snapshots);
            Assert.Equal("E:\\", snapshot.SourceMountPoint);
            Assert.Equal(replays + 1, machine.Replays(26));
            SnapshotRecord shadowCopy = Known(snapshot.SnapshotID);
            Assert.NotNull(shadowCopy);
            Assert.Equal(restorePoint.RestorePointID, shadowCopy.SnapshotSetId);
            Assert.NotNull(shadowCopy.SnapshotDeviceObject);
            Assert.Contains("<DESTINATION_LUN", restorePoint.BackupComponentDocument);
        }
    
        private RestorePoint BackedUp(bool transportable, out BackupSet set)
        {
            set = NewVolumesSet(transportable ? "transportable E" : "volume E", transportable, "E:\\");
            RestorePoint restorePoint = Backup(set);
            Assert.True(restorePoint.BackupState == BackupStatus.Successful, restorePoint.SnapshotReport);
            return restorePoint;
        }

        [Fact]
        public void ExposeAndUnexpose_MountsTheSnapshotVolumeAndRemovesIt()
        {
            BackupSet set;
            RestorePoint restorePoint = BackedUp(false, out set);
            Snapshot snapshot = restorePoint.Snapshots.Single();

            Assert.True(new VSSRequestor().RunVSSExpose(set, restorePoint, new Dictionary<Guid, string> { { snapshot.SnapshotID, "X:\\" } }), restorePoint.SnapshotReport);
            Assert.True(restorePoint.Exposed);
            Assert.Equal("X:\\", snapshot.ExposedMountPoint);
            Assert.Equal(Known(snapshot.SnapshotID).SnapshotDeviceObject, VolumeUtilEx.CreateVolumeInfo().GetVolumeNameByMount("X:\\"));

            Assert.True(new VSSRequestor().RunVSSUnExpose(set, restorePoint), restorePoint.SnapshotReport);
            Assert.False(restorePoint.Exposed);
            Assert.Equal("", snapshot.ExposedMountPoint);
            Assert.Equal("", VolumeUtilEx.CreateVolumeInfo().GetVolumeNameByMount("X:\\"));
        }

        [Fact]
        public void Backup_Transportable_IsNotSurfacedUntilImported()
        {
            BackupSet set;
            RestorePoint restorePoint = BackedUp(true, out set);
            Snapshot snapshot = restorePoint.Snapshots.Single();
            Assert.Null(Known(snapshot.SnapshotID));
            Assert.False(restorePoint.Imported);

            Assert.True(new VSSRequestor().RunVSSImport(set, restorePoint), restorePoint.SnapshotReport);

            Assert.True(restorePoint.Imported);
            SnapshotRecord shadowCopy = Known(snapshot.SnapshotID);
            Assert.NotEqual(0, shadowCopy.Attributes & (int)VSS_VOLUME_SNAPSHOT_ATTRIBUTES.VSS_VOLSNAP_ATTR_IMPORTED);
            Assert.NotNull(VolumeUtilEx.CreateVolumeInfo().GetVolumeByName(shadowCopy.SnapshotDeviceObject));
        }

        [Fact]
        public void Mask_UnimportsTheSnapshotLunsFromThisMachine()
        {
            BackupSet set;
            RestorePoint restorePoint = BackedUp(true, out set);
            Assert.True(new VSSRequestor().RunVSSImport(set, restorePoint), restorePoint.SnapshotReport);
            SnapshotRecord shadowCopy = Known(restorePoint.Snapshots.Single().SnapshotID);

            Assert.True(new VSSRequestor().RunVSSMask(set, restorePoint), restorePoint.SnapshotReport);

            Assert.False(restorePoint.Imported);
            Assert.Null(Known(shadowCopy.SnapshotId));
            Assert.Null(VolumeUtilEx.CreateVolumeInfo().GetVolumeByName(shadowCopy.SnapshotDeviceObject));
        }

        [Fact]
        public void Delete_Transportable_RemovesReplayAndRecord()
        {
            BackupSet set;
            RestorePoint restorePoint = BackedUp(true, out set);
            int replays = machine.Replays(26);

            Assert.True(new VSSRequestor().RunVssDeleteGalnoren(set, restorePoint));

            Assert.Equal(replays - 1, machine.Replays(26));
            Assert.DoesNotContain(BackupSet.GetBackupSet(set.BackupSetID).RestorePoints, rp => rp.RestorePointID == restorePoint.RestorePointID);
        }

        [Fact]
        public void Delete_NonTransportable_ThroughVss_RemovesShadowCopyReplayAndRecord()
        {
            BackupSet set;
            RestorePoint restorePoint = BackedUp(false, out set);
            Guid snapshotId = restorePoint.Snapshots.Single().SnapshotID;
            int replays = machine.Replays(26);

            Assert.True(new VSSRequestor().RunVSSDelete(set, restorePoint), restorePoint.SnapshotReport);

            Assert.Null(Known(snapshotId));
            Assert.Equal(replays - 1, machine.Replays(26));
            Assert.DoesNotContain(BackupSet.GetBackupSet(set.BackupSetID).RestorePoints, rp => rp.RestorePointID == restorePoint.RestorePointID);
        }

        [Fact]
        public void Resync_Transportable_CopiesTheReplayBackOntoTheVolume()
        {
            BackupSet set;
            RestorePoint restorePoint = BackedUp(true, out set);
            Guid snapshotId = restorePoint.Snapshots.Single().SnapshotID;

            Assert.True(new VSSRequestor(new RMSLocalVolumes()).RunVSSResync(set, restorePoint, new Dictionary<Guid, string> { { snapshotId, "" } }, false), restorePoint.SnapshotReport);
            // The replay is in the volume's own history: the array attaches it to the volume.
            string replay = Regex.Match(machine.Command("NAME_GETBULK", "PITC", null, ""), "<PITC>\\s*<History>26</History>\\s*<Index>(\\d+)</Index>(?:(?!</PITC>)[\\s\\S])*?<AppIdStr>" + restorePoint.RestorePointID.ToString("N")).Groups[1].Value;
            Assert.NotEqual("", replay);
            Assert.Contains("<AttachedPitcIndex>" + replay + "</AttachedPitcIndex>", machine.Command("NAME_GET", "VOLUME", null, "<Index>26</Index>"));
        }
}
}
