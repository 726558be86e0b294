/*
 * Subsystem properties. ulFlags is typed as VDS_SUB_SYSTEM_FLAG rather than a plain uint, and the
 * four trailing Int16 fields are 16-bit values whose order fixes the record's size.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    public struct VDS_SUB_SYSTEM_PROP
    {
        public Guid id;
        [MarshalAs(UnmanagedType.LPWStr)] 
        public string pwszFriendlyName;
        [MarshalAs(UnmanagedType.LPWStr)] 
        public string pwszIdentification;
        public VDS_SUB_SYSTEM_FLAG ulFlags;
        public uint ulStripeSizeFlags;
        public VDS_SUB_SYSTEM_STATUS status;
        public VDS_HEALTH health;
        public Int16 sNumberOfInternalBuses;
        public Int16 sMaxNumberOfSlotsEachBus;
        public Int16 sMaxNumberOfControllers;
        public Int16 sRebuildPriority;
    }
}
