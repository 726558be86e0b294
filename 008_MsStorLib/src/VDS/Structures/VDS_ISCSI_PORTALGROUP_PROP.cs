/*
 * Portal group id with a 16-bit unsigned tag.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    public struct VDS_ISCSI_PORTALGROUP_PROP
    {
        public Guid id;
        public UInt16 tag;
    }
}
