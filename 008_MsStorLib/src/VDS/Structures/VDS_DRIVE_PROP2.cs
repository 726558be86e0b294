/*
 * Has the same leading fields, in the same order and types, as VDS_DRIVE_PROP, with enclosure
 * number, bus type and spindle speed appended.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct VDS_DRIVE_PROP2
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
        /// <summary>
        /// These three fields follow sSlotNumber. Anything inserted before them would shift them
        /// and break the prefix shared with VDS_DRIVE_PROP.
        /// </summary>
        public uint ulEnclosureNumber;
        public VDS_STORAGE_BUS_TYPE busType;
        public uint ulSpindleSpeed;
    }
}
