/*
 * Union: bootIndicator and attributes both sit at offset 0, so writing either one overwrites the
 * other's bytes.
 */
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [StructLayout(LayoutKind.Explicit)]
    [ComVisible(false)]
    public struct PartInfo
    {
        [FieldOffset(0)] public bool bootIndicator;

        [FieldOffset(0)] public ulong attributes;
    }
}
