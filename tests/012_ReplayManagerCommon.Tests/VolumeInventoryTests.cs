/*
 * CreateVolumeInfo builds an inventory of this machine's volumes and their disks. The first test
 * checks lookups by mount point, by disk serial and through the disk indexer. The second checks
 * that a machine that is not clustered treats any disk as local.
 */
using System.Linq;
using ReplayManagerCommon.Cluster;
using ReplayManagerCommon.Utils;
using Xunit;

namespace ReplayManagerCommon.Tests
{
    public class VolumeInventoryTests
    {
        [Fact]
        public void VolumesAndTheirStorageCenterDisksAreReportedAsTheStandInDescribesThem()
        {
            VolumeUtilEx volumes = VolumeUtilEx.CreateVolumeInfo();

            Assert.Equal(3, volumes.VolumeCount);
            VolumeInfoClass db = volumes.GetVolumeByMount(@"E:\");
            Assert.Equal("Exchange DB", db.VolumeLabel);
            // Mount-point lookups ignore case and the trailing form, so either mount of a volume
            // returns the same object.
            Assert.Same(db, volumes.GetVolumeByMount(@"c:\mounts\db\"));
            Assert.Equal(@"C:\Mounts\DB\|E:\", db.GetJoinedMountPointString());
            DiskInfoClass disk = db.VolumeDisks.Single();
            Assert.Equal("000064d1-0000001a", disk.DiskSerialNumber);
            Assert.Equal("COMPELNT", disk.DiskVendorID);
            Assert.Equal("25809", disk[DiskInfoClass.INFO_SSN]);
            Assert.Equal("Exchange DB", disk[DiskInfoClass.INFO_VOLNAME]);
            // Serial lookups also ignore case.
            Assert.Same(disk, volumes.GetDiskBySerialNumber("000064D1-0000001A"));
            Assert.Equal(db.VolumeDeviceID, volumes.GetVolumeNameByMount(@"E:\"));
        }

        [Fact]
        public void ThisMachineIsNotACluster()
        {
            Assert.False(ClusterUtil.IsClustered());
            Assert.True(ClusterUtil.IsVolumeResourceLocal(new DiskInfoClass()));
        }
    }
}
