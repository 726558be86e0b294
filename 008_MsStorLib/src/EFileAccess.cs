/*
 * Generic access rights in the top four bits of a uint, combined with OR: GenericRead |
 * GenericWrite is 0xC0000000.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib
{
    [Flags]
    [ComVisible(false)]
    public enum EFileAccess : uint
    {
        GenericRead = 0x80000000,
        GenericWrite = 0x40000000,
        GenericExecute = 0x20000000,
        GenericAll = 0x10000000
    }
}
