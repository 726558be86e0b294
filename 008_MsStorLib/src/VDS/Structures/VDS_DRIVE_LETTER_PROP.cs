/*
 * Drive-letter record. wcLetter travels as a 2-byte integer and bUsed as a 4-byte BOOL.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    public struct VDS_DRIVE_LETTER_PROP
    {
        [MarshalAs(UnmanagedType.I2)] public char wcLetter;
        public Guid volumeId;
        public uint ulFlags;
        [MarshalAs(UnmanagedType.Bool)] public bool bUsed;
    }
}
