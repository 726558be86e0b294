/*
 * iSCSI target record: an id, two names read from wide-string pointers, and bChapEnabled as a
 * 4-byte BOOL.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    public struct VDS_ISCSI_TARGET_PROP
    {
        public Guid id;
        [MarshalAs(UnmanagedType.LPWStr)] public string pwszIscsiName;
        [MarshalAs(UnmanagedType.LPWStr)] public string pwszFriendlyName;
        [MarshalAs(UnmanagedType.Bool)] public bool bChapEnabled;
    }
}
