/*
 * LUN properties. Three wide-string pointers become managed strings when the record is read; the
 * other fields are fixed-size values in native order, ending with a 16-bit rebuild priority.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct VDS_LUN_PROP
    {
        public Guid id;
        public ulong ullSize;
        [MarshalAs(UnmanagedType.LPWStr)] public string pwszFriendlyName;
        [MarshalAs(UnmanagedType.LPWStr)] public string pwszIdentification;
        [MarshalAs(UnmanagedType.LPWStr)] public string pwszUnmaskingList;
        public uint ulFlags;
        public VDS_LUN_TYPE type;
        public VDS_LUN_STATUS status;
        public VDS_HEALTH health;
        public VDS_TRANSITION_STATE TransitionState;
        public Int16 sRebuildPriority;
    }
}
