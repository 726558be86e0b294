using System;
using System.Collections.Generic;

namespace MsStorLib.VDS.Objects
{
    /// <summary>
    /// A volume as VdsUtil reports it: the VDS volume properties, its file system, access paths
    /// and the serial numbers of the disks it lies on.
    /// </summary>
    public class VolumeInfo
    {
        public VDS_VOLUME_FLAG flags;
        public VDS_HEALTH health;
        public Guid volumeID;
        public ulong size;
        public VDS_VOLUME_STATUS status;
        public VDS_TRANSITION_STATE transitionState;
        public VDS_VOLUME_TYPE type;
        public VDS_FILE_SYSTEM_TYPE fsType;
        public string label;
        public List<string> accessPaths = new List<string>();
        public string diskSerialNumber;
    }
}
