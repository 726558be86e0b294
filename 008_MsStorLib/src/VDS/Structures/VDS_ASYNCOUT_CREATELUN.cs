/*
 * Holds a raw IUnknown pointer as an IntPtr, so no managed wrapper is created during marshaling.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    public struct VDS_ASYNCOUT_CREATELUN
    {
        public IntPtr pIUnknown;
    }
}
