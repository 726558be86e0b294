/*
 * Volume properties. The size is an explicit 8-byte unsigned value, ulFlags uses the
 * VDS_VOLUME_FLAG enum, and pwszName comes from a wide-string pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    public struct VDS_VOLUME_PROP
    {
        public Guid id;
        public VDS_VOLUME_TYPE type;
        public VDS_VOLUME_STATUS status;
        public VDS_HEALTH health;
        public VDS_TRANSITION_STATE TransitionState;
        [MarshalAs(UnmanagedType.U8)] public ulong ullSize;
        public VDS_VOLUME_FLAG ulFlags;
        public VDS_FILE_SYSTEM_TYPE RecommendedFileSystemType;
        [MarshalAs(UnmanagedType.LPWStr)] public string pwszName;
    }
}
