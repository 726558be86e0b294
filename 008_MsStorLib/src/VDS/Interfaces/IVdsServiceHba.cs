using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Interfaces {
    /// <summary>
    /// Without PreserveSig, a failing HRESULT surfaces as a COMException, and the uint return
    /// carries the success code.
    /// </summary>
    [ComImport]
    [Guid("0ac13689-3134-47c6-a17c-4669216801be")]
    [ComVisible(false)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVdsServiceHba {
        uint QueryHbaPorts(
            [Out] out IEnumVdsObject ppEnum);
    }
}
