/*
 * An event code plus the Guid of the object it concerns.
 */
using System;

namespace MsStorLib.VDS.Structures
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public struct VDS_OBJECT_NOTIFICATION
    {
        public VDS_NOTIFICATION_EVENT ulEvent;
        public Guid objectId;
    }
}
