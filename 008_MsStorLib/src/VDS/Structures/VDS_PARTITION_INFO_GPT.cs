/*
 * GPT partition data. The name is 36 UTF-16 units, 72 bytes, held inline rather than pointed to.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    [ComVisible(false)]
    public struct VDS_PARTITION_INFO_GPT
    {
        public Guid partitionType;
        public Guid partitionId;
        public ulong attributes;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 36, ArraySubType = UnmanagedType.U2)]
        public Char[] name;
    }
}
