/*
 * Holds a style value followed by a pointer-sized union field, which is 4 or 8 bytes depending on
 * process bitness.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    public struct CREATE_PARTITION_PARAMETERS
    {
        public uint style;
        public IntPtr union;
    }
}
