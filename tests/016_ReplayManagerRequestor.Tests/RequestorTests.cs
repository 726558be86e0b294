/*
 * Makes a real non-transportable backup of E:\ through the requestor, then deletes it through VSS.
 * It checks that three traces are gone: the shadow copy in SnapshotStore, one replay from the
 * machine fixture's count, and the restore point from the stored backup set.
 */
using System;
using System.Linq;
using ReplayManager.Data.Model;
using ReplayManagerRequestor.Common;
using RMSVolumes;
using WindowsVssStandIn;
using Xunit;

namespace ReplayManagerRequestor.Tests
{
    /// <summary>
    /// The requestor's VSS delete, which the service reaches only when the array delete fails: in
    /// this process against the VSS, storage and array stand-ins and the 015 provider.
    /// </summary>
    [Collection("machine")]
    public class RequestorTests
    {
        private readonly Machine machine;

        public RequestorTests(Machine machine)
        {
            this.machine = machine;
        }

        [Fact]
        public void Delete_NonTransportable_ThroughVss_RemovesShadowCopyReplayAndRecord()
        {
            BackupSet set = new BackupSet
            {
                BackupSetID = Guid.NewGuid(), Description = "volume E", ExtensionName = "Volumes", CreateTimeStamp = DateTime.Now,
                RetentionCount = 3, RetentionType = RetentionType.Sets, Transportable = false, VolumeBasedBackup = true
            };
            set.SelectedComponents.Add(new BackupSetComponentInfo { BackupSetID = set.BackupSetID, Name = "", Caption = "", ServerInstance = "", LogicalPath = "E:\\", DisplayName = "E:\\" });
            // The set is saved before the backup, and the final check reads it back by its ID.
            set.Save();
            RMSLocalVolumes extension = new RMSLocalVolumes();
            RestorePoint restorePoint = new VSSRequestor(extension).RunVSSBackup(set, extension, new ServiceProgressReporter("Backup", set.Description, 10));
            // SnapshotReport is the failure message, so a broken backup shows its report.
            Assert.True(restorePoint.BackupState == BackupStatus.Successful, restorePoint.SnapshotReport);
            Guid snapshotId = restorePoint.Snapshots.Single().SnapshotID;
            // Counted after the backup, so the delete must lower it by exactly one.
            int replays = machine.Replays(26);

            // A requestor made without an extension is enough for the delete; it returns false on
            // failure.
            Assert.True(new VSSRequestor().RunVSSDelete(set, restorePoint), restorePoint.SnapshotReport);

            Assert.DoesNotContain(SnapshotStore.Snapshots(), s => s.SnapshotId == snapshotId);
            Assert.Equal(replays - 1, machine.Replays(26));
            Assert.DoesNotContain(BackupSet.GetBackupSet(set.BackupSetID).RestorePoints, rp => rp.RestorePointID == restorePoint.RestorePointID);
        }
    }
}
