/*
 * Lists a software provider's packs and creates a new pack. Each call returns its HRESULT as a
 * uint, and the enumerator or pack arrives through the out parameter.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Interfaces {
    [ComImport]
    [Guid("9AA58360-CE33-4F92-B658-ED24B14425B8")]
    [ComVisible(false)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVdsSwProvider {
        [PreserveSig]
        uint QueryPacks(
            [Out] [MarshalAs(UnmanagedType.Interface)]
            out IEnumVdsObject ppEnum);

        [PreserveSig]
        uint CreatePack(
            [Out] [MarshalAs(UnmanagedType.Interface)]
            out IVdsPack ppPack);
    }
}
