/*
 * Disk properties. The fields must stay in this order, because sequential layout maps each one to
 * its native offset.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    public struct VDS_DISK_PROP
    {
        public Guid id;
        public VDS_DISK_STATUS status;
        public VDS_LUN_RESERVE_MODE ReserveMode;
        public VDS_HEALTH health;
        public Int32 dwDeviceType;
        public Int32 dwMediaType;
        public ulong ullSize;
        public uint ulBytesPerSector;
        public uint ulSectorsPerTrack;
        public uint ulTracksPerCylinder;
        public uint ulFlags;
        public VDS_STORAGE_BUS_TYPE BusType;
        public VDS_PARTITION_STYLE PartitionStyle;
        /// <summary>
        /// Embedded by value, so its full size sits between PartitionStyle and the string pointers.
        /// </summary>
        public _VDS_DISK_PROP_UNION partUnion;
        /// <summary>
        /// Each of these five fields is a native wide-string pointer, copied into a managed string
        /// when the record is read.
        /// </summary>
        [MarshalAs(UnmanagedType.LPWStr)] public string pwszDiskAddress;
        [MarshalAs(UnmanagedType.LPWStr)] public string pwszName;
        [MarshalAs(UnmanagedType.LPWStr)] public string pwszFriendlyName;
        [MarshalAs(UnmanagedType.LPWStr)] public string pwszAdaptorName;
        [MarshalAs(UnmanagedType.LPWStr)] public string pwszDevicePath;
    }
}
