using System;

namespace ReplayManagerCommon.COMInterop
{
    /// <summary>
    /// Execution contexts of a class object (CLSCTX in the COM headers).
    /// </summary>
    [Flags]
    public enum CLSCTX : uint
    {
        CLSCTX_LOCAL_SERVER = 0x4
    }
}
