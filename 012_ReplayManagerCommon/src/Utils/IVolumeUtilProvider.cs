using System.Collections.Generic;
using System.Linq;

namespace ReplayManagerCommon.Utils
{
    /// <summary>
    /// Implementations supply volume, disk, CSV and shadow copy discovery. The lookups are keyed by
    /// disk number, volume name and volume path, so each of those should identify a single entry.
    /// </summary>
    public interface IVolumeUtilProvider
    {
        /// <summary>
        /// Given a list of CSVs in the cluster, match them up with what disk and volume they should be associated with
        /// </summary>
        void GetCsvVolumeInfo(Dictionary<string, Cluster.ClusterSharedVolumeInfo> csvList, Dictionary<uint, DiskInfoClass> diskDevices, Dictionary<string, VolumeInfoClass> tmpVolumeInfoByName, Dictionary<string, VolumeInfoClass> tmpVolumeInfoByPath);

        /// <summary>
        /// Return the current list of volumes.
        /// </summary>
        List<VolumeInfoClass> GatherVolumeInfo();

        /// <summary>
        /// Reutrn a list of shadow copies on the app server.
        /// </summary>
        List<ShadowInfoClass> GatherShadowCopyInfo();

        /// <summary>
        /// Return disk information from the SAN about the current volume utility.
        /// This is WSD based.
        /// PRECONDITIONS:
        ///     VolumeUtil must have the Volume GUID (Not necessary in all cases), PartitionType
        ///     PhysicalDevices
        /// </summary>
        Dictionary<uint, DiskInfoClass> GetDiskInfo(VolumeUtil volumeUtil);

        /// <summary>
        /// Return DiskInfo for a remote disk. This is used in a high availability application server to squelch a disk from the previous owner.
        /// This will only happen across a controller fault.
        /// </summary>
        DiskInfoClass GetRemoteDiskInfo(string owner, uint diskNumber);
    }
}
