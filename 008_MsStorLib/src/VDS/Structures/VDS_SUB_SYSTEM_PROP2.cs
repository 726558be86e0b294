/*
 * Like VDS_SUB_SYSTEM_PROP, but with ulSupportedRaidTypeFlags inserted after ulStripeSizeFlags and
 * ulNumberOfEnclosures appended at the end.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    public struct VDS_SUB_SYSTEM_PROP2
    {
        public Guid id;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string pwszFriendlyName;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string pwszIdentification;

        public VDS_SUB_SYSTEM_FLAG ulFlags;
        public uint ulStripeSizeFlags;
        /// <summary>
        /// This insertion shifts every later field, so the two versions share no layout past
        /// ulStripeSizeFlags.
        /// </summary>
        public uint ulSupportedRaidTypeFlags;
        public VDS_SUB_SYSTEM_STATUS status;
        public VDS_HEALTH health;
        public Int16 sNumberOfInternalBuses;
        public Int16 sMaxNumberOfSlotsEachBus;
        public Int16 sMaxNumberOfControllers;
        public Int16 sRebuildPriority;
        public uint ulNumberOfEnclosures;
    }
}
