using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    /// <summary>
    /// Field order sets native offsets for this record.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    [ComVisible(false)]
    public struct VDS_FILE_SYSTEM_FORMAT_SUPPORT_PROP
    {
        public uint ulFlags;
        public ushort usRevision;
        public uint ulDefaultUnitAllocationSize;
        /// <summary>
        /// The 32 allowed sizes and the 8-character name are held inline in the record.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public uint[] rgulAllowedUnitAllocationSizes;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)] public string wszName;
    }
}
