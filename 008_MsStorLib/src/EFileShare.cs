/*
 * Share-mode bits for opening a file: None (0) shares nothing, and Read | Write is 3.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib
{
    [Flags]
    [ComVisible(false)]
    public enum EFileShare : uint
    {
        None = 0x00000000,
        Read = 0x00000001,
        Write = 0x00000002,
        Delete = 0x00000004
    }
}
