/*
 * Brings a volume online through a single call that returns its HRESULT as a uint.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Interfaces {
    [ComImport]
    [Guid("1BE2275A-B315-4F70-9E44-879B3A2A53F2")]
    [ComVisible(false)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVdsVolumeOnline {
        [PreserveSig]
        uint Online();
    }
}
