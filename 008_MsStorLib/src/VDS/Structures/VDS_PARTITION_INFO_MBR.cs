using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    /// <summary>
    /// Field order sets native offsets; bool fields use default marshalling.
    /// </summary>
    [ComVisible(false)]
    public struct VDS_PARTITION_INFO_MBR
    {
        public byte partitionType;
        public bool bootIndicator;
        public bool recognizedPartition;
        public int hiddenSectors;
    }
}
