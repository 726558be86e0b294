using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    /// <summary>
    /// Field order sets native offsets; bool fields marshal as one-byte values.
    /// </summary>
    [ComVisible(false)]
    public struct VDS_PARTITION_INFO_MBR
    {
        public byte partitionType;
        [MarshalAs(UnmanagedType.U1)]
        public bool bootIndicator;
        [MarshalAs(UnmanagedType.U1)]
        public bool recognizedPartition;
        public int hiddenSectors;
    }
}
