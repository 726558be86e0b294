/*
 * Mbr and Gpt overlap at offset 0, so the union takes the size of the larger view, Gpt.
 */
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [StructLayout(LayoutKind.Explicit)]
    [ComVisible(false)]
    public struct VDS_PARTITION_INFO_UNION
    {
        [FieldOffset(0)] public VDS_PARTITION_INFO_MBR Mbr;
        [FieldOffset(0)] public VDS_PARTITION_INFO_GPT Gpt;
    }
}
