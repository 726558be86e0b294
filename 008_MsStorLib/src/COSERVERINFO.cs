/*
 * Two sequential-layout structs for native COM calls: one names a remote server and carries an
 * authentication pointer, and one asks for one interface and returns the object and its HRESULT.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib
{
    #region COM structures

    [StructLayout(LayoutKind.Sequential)]
    internal struct COSERVERINFO
    {
        public Int32 dwReserved1;
        /// <summary>
        /// Marshalled as a pointer to a UTF-16 string, and a null string gives a null pointer.
        /// </summary>
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pwszName;
        public IntPtr pAuthInfo;
        public Int32 dwReserved2;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct MULTI_QI
    {
        public IntPtr pIID;
        [MarshalAs(UnmanagedType.IUnknown)]
        public Object pItf;
        public Int32 hr;
    }

    #endregion
}
