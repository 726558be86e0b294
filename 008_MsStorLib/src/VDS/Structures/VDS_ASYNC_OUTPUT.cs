/*
 * An output type value followed by the action data, in sequential native order.
 */
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    public struct VDS_ASYNC_OUTPUT
    {
        public VDS_ASYNC_OUTPUT_TYPE type;
        public _VDS_ASYNC_OUTPUT_ACTION action;
    }
}
