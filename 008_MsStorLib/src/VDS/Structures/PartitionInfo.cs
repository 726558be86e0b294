/*
 * Union of a one-byte MBR value and a Guid at offset 0. Its native size is the Guid's 16 bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [StructLayout(LayoutKind.Explicit)]
    [ComVisible(false)]
    public struct PartitionInfo
    {
        [FieldOffset(0)] public byte MbrPartInfo;

        [FieldOffset(0)] public Guid GptPartInfo;
    }
}
