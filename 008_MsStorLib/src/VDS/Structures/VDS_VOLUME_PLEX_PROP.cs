/*
 * Volume plex properties, all fixed-size values copied from native memory in declaration order.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    public struct VDS_VOLUME_PLEX_PROP
    {
        public Guid id;
        public VDS_VOLUME_PLEX_TYPE type;
        public VDS_VOLUME_PLEX_STATUS status;
        public VDS_HEALTH health;
        public VDS_TRANSITION_STATE TransitionState;
        public ulong ullSize;
        public uint ulStripeSize;
        public uint ulNumberOfMembers;
    }
}
