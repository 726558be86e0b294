/*
 * Service version string, read from a pointer, followed by flags.
 */
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    public struct VDS_SERVICE_PROP
    {
        [MarshalAs(UnmanagedType.LPWStr)] public string pwszVersion;
        public uint ulFlags;
    }
}
