/*
 * Drive properties read from native memory, with both names arriving as wide-string pointers. Bus
 * number and slot are 16-bit values, so they stay Int16 to keep the record's size matching.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct VDS_DRIVE_PROP
    {
        public Guid id;
        public ulong ullSize;
        [MarshalAs(UnmanagedType.LPWStr)] public string pwszFriendlyName;
        [MarshalAs(UnmanagedType.LPWStr)] public string pwszIdentification;
        public uint ulFlags;
        public VDS_DRIVE_STATUS status;
        public VDS_HEALTH health;
        public Int16 sInternalBusNumber;
        public Int16 sSlotNumber;
    }
}
