/*
 * File-system properties. Both allocation-unit counts marshal as explicit 8-byte unsigned values,
 * and pwszLabel is read from a native wide-string pointer into a managed string.
 */
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    public struct VDS_FILE_SYSTEM_PROP
    {
        public VDS_FILE_SYSTEM_TYPE type;
        public System.Guid volumeId;
        public uint ulFlags;
        [MarshalAs(UnmanagedType.U8)] public ulong ullTotalAllocationUnits;
        [MarshalAs(UnmanagedType.U8)] public ulong ullAvailableAllocationUnits;
        public uint ulAllocationUnitSize;
        [MarshalAs(UnmanagedType.LPWStr)] public string pwszLabel;
    }
}
