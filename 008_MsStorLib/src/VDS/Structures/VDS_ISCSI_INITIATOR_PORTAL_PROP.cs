/*
 * Embeds a full VDS_IPADDRESS by value between the id and the port index.
 */
using System;

namespace MsStorLib.VDS.Structures
{
    public struct VDS_ISCSI_INITIATOR_PORTAL_PROP
    {
        public Guid id;
        public VDS_IPADDRESS address;
        public uint ulPortIndex;
    }
}
