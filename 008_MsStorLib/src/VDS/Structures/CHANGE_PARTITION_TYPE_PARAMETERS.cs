/*
 * Pairs a partition style with a PartitionInfo union, laid out in sequence for native calls.
 */
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    public struct CHANGE_PARTITION_TYPE_PARAMETERS
    {
        public VDS_PARTITION_STYLE style;
        public PartitionInfo partitionInfo;
    }
}
