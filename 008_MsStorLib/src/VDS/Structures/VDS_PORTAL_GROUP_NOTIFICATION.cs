/*
 * An event code as a plain uint and the portal group's Guid.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    public struct VDS_PORTAL_GROUP_NOTIFICATION
    {
        public uint ulEvent;
        public Guid portalGroupId;
    }
}
