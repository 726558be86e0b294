/*
 * An event code plus the recover action paired with it.
 */
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]

    public struct VDS_SERVICE_NOTIFICATION
    {
        public uint ulEvent;
        public VDS_RECOVER_ACTION action;
    }
}
