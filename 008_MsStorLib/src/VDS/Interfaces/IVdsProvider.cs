/*
 * Declares the COM interfaces of a VDS provider: one returns its properties, one looks up an
 * object by ID and type, and one reports version support. IVdsProviderPrivate also carries OnLoad,
 * which takes a machine name and a callback object, and OnUnload, which takes a force flag.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using MsStorLib.VDS.Structures;

namespace MsStorLib.VDS.Interfaces
{
    [ComImport]
    [ComVisible(false)]
    [Guid("10C5E575-7984-4E81-A56B-431F5F92AE42")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVdsProvider
    {
        [PreserveSig]
        uint GetProperties([Out] out VDS_PROVIDER_PROP pProviderProp);
    }

    [ComImport]
    [ComVisible(false)]
    [Guid("11F3CD41-B7E8-48FF-9472-9DFF018AA292")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVdsProviderPrivate
    {
        /// <summary>
        /// The object comes back as a plain IUnknown, so the caller casts it to the interface that
        /// matches the requested type.
        /// </summary>
        [PreserveSig]
        uint GetObject(Guid ObjectId, VDS_OBJECT_TYPE type, [Out][MarshalAs(UnmanagedType.IUnknown)] out object ppObjectUnk);

        [PreserveSig]
        uint OnLoad([MarshalAs(UnmanagedType.LPWStr)] String pwszMachineName, [MarshalAs(UnmanagedType.IUnknown)] object pCallbackObject);

        [PreserveSig]
        uint OnUnload(Int32 bForceUnload);
    }

    [ComImport]
    [ComVisible(false)]
    [Guid("1732BE13-E8F9-4A03-BFBC-5F616AA66CE1")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVdsProviderSupport
    {
        [PreserveSig]
        uint GetVersionSupport([Out] out UInt32 ulVersionSupport);
    }
}
