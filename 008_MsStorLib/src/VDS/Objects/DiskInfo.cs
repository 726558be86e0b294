using System;

namespace MsStorLib.VDS.Objects
{
    /// <summary>
    /// A disk as VdsUtil reports it: the VDS disk properties with the LUN's identification data.
    /// </summary>
    public class DiskInfo
    {
        public string adapterName;
        public VDS_STORAGE_BUS_TYPE busType;
        public Guid diskID;
        public VDS_HEALTH health;
        public string deviceName;
        public string name;
        public string product;
        public VDS_LUN_RESERVE_MODE reserved;
        public string revision;
        public string serialNumber;
        public ulong size;
        public ulong freeSize;
        public VDS_DISK_STATUS status;
        public string vendor;
        public VDS_DISK_FLAG flags;
    }
}
