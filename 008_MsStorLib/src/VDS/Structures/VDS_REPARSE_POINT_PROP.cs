/*
 * Source volume Guid and the reparse point's path string.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    public struct VDS_REPARSE_POINT_PROP
    {
        public Guid SourceVolumeId;
        [MarshalAs(UnmanagedType.LPWStr)] public string pwszPath;
    }
}
