/*
 * Sets a subsystem's friendly name from a Unicode string and returns the HRESULT as a uint.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Interfaces {
    [ComImport]
    [Guid("0D70FAA3-9CD4-4900-AA20-6981B6AAFC75")]
    [ComVisible(false)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVdsSubSystemNaming {
        [PreserveSig]
        uint SetFriendlyName(
            [In] [MarshalAs(UnmanagedType.LPWStr)] string pwszFriendlyName);
    }
}
