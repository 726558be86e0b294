/*
 * Holds one cluster disk volume: device path, label, owner node, disk number, signature, GUID and
 * SCSI address. The WMI volume queries fill it field by field, and any field they could not read
 * keeps its default value.
 */
namespace ReplayManagerCommon.Cluster
{
    public class ClusterVolumeInfo
    {
        #region Properties
        public string DeviceName { set; get; }
        public string VolumeLabel { set; get; }

        public string Owner { set; get; }
        public uint DiskNumber { set; get; }
        public int DiskSignature { set; get; }
        public string DiskGuid { set; get; }
        public ulong Bytes { set; get; }
        public int PortNumber { set; get; }
        public int PathId { set; get; }
        public int TargetId { set; get; }
        public int LUN { set; get; }
        #endregion
    }
}
