/*
 * Properties of one LUN plex. All fields are fixed-size values with no strings, so the record
 * copies directly from native memory.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    public struct VDS_LUN_PLEX_PROP
    {
        public Guid id;
        public ulong ullSize;
        public VDS_LUN_PLEX_TYPE type;
        public VDS_LUN_PLEX_STATUS status;
        public VDS_HEALTH health;
        public VDS_TRANSITION_STATE TransitionState;
        public uint ulFlags;
        public uint ulStripeSize;
        public Int16 sRebuildPriority;
    }
}
