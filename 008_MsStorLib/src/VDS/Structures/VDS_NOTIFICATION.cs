/*
 * Tagged union for one notification. objectType at offset 0 says which payload view at offset 8 to
 * read, and every view shares those same bytes.
 */
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [StructLayout(LayoutKind.Explicit)]
    [ComVisible(false)]
    public struct VDS_NOTIFICATION
    {
        /// <summary>
        /// Payloads begin at offset 8, not 4, so the 8-byte ullEvent in VDS_DUMMY_NOTIFICATION
        /// stays aligned.
        /// </summary>
        [FieldOffset(0)] public VDS_NOTIFICATION_TARGET_TYPE objectType;
        [FieldOffset(8)] public VDS_DUMMY_NOTIFICATION Pack;
        [FieldOffset(8)] public VDS_DUMMY_NOTIFICATION Disk;
        [FieldOffset(8)] public VDS_DUMMY_NOTIFICATION Volume;
        [FieldOffset(8)] public VDS_DUMMY_NOTIFICATION Partition;
        [FieldOffset(8)] public VDS_DUMMY_NOTIFICATION Letter;
        [FieldOffset(8)] public VDS_DUMMY_NOTIFICATION FileSystem;
        [FieldOffset(8)] public VDS_DUMMY_NOTIFICATION MountPoint;
        [FieldOffset(8)] public VDS_DUMMY_NOTIFICATION SubSystem;
        [FieldOffset(8)] public VDS_DUMMY_NOTIFICATION Controller;
        /// <summary>
        /// These views reinterpret the same bytes with a different payload shape, so reading one
        /// that does not match objectType gives meaningless values.
        /// </summary>
        [FieldOffset(8)] public VDS_OBJECT_NOTIFICATION Drive;
        [FieldOffset(8)] public VDS_OBJECT_NOTIFICATION Lun;
        [FieldOffset(8)] public VDS_OBJECT_NOTIFICATION Port;
        [FieldOffset(8)] public VDS_OBJECT_NOTIFICATION Portal;
        [FieldOffset(8)] public VDS_OBJECT_NOTIFICATION Target;
        [FieldOffset(8)] public VDS_OBJECT_NOTIFICATION PortalGroup;
        [FieldOffset(8)] public VDS_SERVICE_NOTIFICATION Service;
        [FieldOffset(8)] public VDS_DUMMY_NOTIFICATION Dummy;
    }
}
