/*
 * Carries one raw IUnknown pointer; the caller wraps it if a managed object is needed.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    public struct VDS_ASYNCOUT_CREATEPORTALGROUP
    {
        public IntPtr pIUnknown;
    }
}
