using System;
using System.Runtime.InteropServices;

namespace ReplayManagerCommon.COMInterop
{
    /// <summary>
    /// The COM class factory interface; a class object registered with CoRegisterClassObject
    /// hands out instances through it.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("00000001-0000-0000-C000-000000000046")]
    public interface IClassFactory
    {
        [PreserveSig]
        int CreateInstance(IntPtr pUnkOuter, ref Guid riid, out IntPtr ppvObject);

        [PreserveSig]
        int LockServer(bool fLock);
    }
}
