/*
 * Declares a COM interface with two calls that take no arguments, QueryMedia and Eject; each
 * returns only an HRESULT as a uint.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace MsStorLib.VDS.Interfaces
{
    [ComImport]
    [ComVisible(false)]
    [Guid("0316560B-5DB4-4ED9-BBB5-213436DDC0D9")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVdsRemovable
    {
        [PreserveSig]
        uint QueryMedia();

        [PreserveSig]
        uint Eject();
    }
}
