using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    /// <summary>
    /// Field order sets native offsets for this record.
    /// </summary>
    [ComVisible(false)]
    public struct VDS_FILE_SYSTEM_FORMAT_SUPPORT_PROP
    {
        public uint ulFlags;
        public ushort usRevision;
        public uint ulDefaultUnitAllocationSize;
        /// <summary>
        /// Held as a single uint here, so only one allowed size is read.
        /// </summary>
        public uint rgulAllowedUnitAllocationSizes;
        [MarshalAs(UnmanagedType.LPWStr)] public string wszName;
    }
}
