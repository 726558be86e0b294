/*
 * Provider properties. The version appears both as a Guid and as a string, and both strings are
 * read from native wide-string pointers.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    public struct VDS_PROVIDER_PROP
    {
        public Guid id;
        [MarshalAs(UnmanagedType.LPWStr)] public string pwszName;
        public Guid guidVersionId;
        [MarshalAs(UnmanagedType.LPWStr)] public string pwszVersion;
        public VDS_PROVIDER_TYPE type;
        public uint ulFlags;
        public uint ulStripeSizeFlags;
        public Int16 sRebuildPriority;

    }
}
