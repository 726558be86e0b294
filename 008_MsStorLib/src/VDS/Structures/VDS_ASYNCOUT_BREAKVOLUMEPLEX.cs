/*
 * Carries one raw IUnknown pointer; turning it into a managed object is left to the caller.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    public struct VDS_ASYNCOUT_BREAKVOLUMEPLEX
    {
        public IntPtr pIUnknown;
    }
}
