/*
 * Declares the managed view of the VDS service object, the entry point for querying providers,
 * disks, objects, drive letters and file-system types. Every method keeps PreserveSig, so each one
 * returns the raw HRESULT as a uint; the caller must test that value rather than catch
 * COMException.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Interfaces {
    [ComImport]
    [Guid("0818A8EF-9BA9-40d8-A6F9-E22833CC771E")]
    [ComVisible(false)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVdsService {
        [PreserveSig]
        uint IsServiceReady();

        /// <summary>
        /// Blocks until the service has finished initializing. Call it before the query methods,
        /// because they fail while the service is not ready.
        /// </summary>
        [PreserveSig]
        uint WaitForServiceReady();

        [PreserveSig]
        uint GetProperties(
            [Out] out Structures.VDS_SERVICE_PROP pServiceProp);

        [PreserveSig]
        uint QueryProviders(
            [In] int masks,
            [Out] out IEnumVdsObject ppEnum);

        [PreserveSig]
        uint QueryMaskedDisks(
            [Out] out IEnumVdsObject ppEnum);

        [PreserveSig]
        uint QueryUnallocatedDisks(
            [Out] out IEnumVdsObject ppEnum);

        /// <summary>
        /// The object comes back as a plain IUnknown, so the caller casts it to the interface that
        /// matches the requested type.
        /// </summary>
        [PreserveSig]
        uint GetObject(
            [In] Guid ObjectId,
            [In] VDS_OBJECT_TYPE type,
            [Out] [MarshalAs(UnmanagedType.IUnknown)]
            out object ppObjectUnk);

        /// <summary>
        /// The caller allocates the buffer and passes the pointer by value, so the buffer must
        /// already hold count entries; starting at 'C' with count 3 fills entries for C, D and E.
        /// </summary>
        [PreserveSig]
        uint QueryDriveLetters(
            [In] char wcFirstLetter,
            [In] int count,
            [Out] IntPtr pDriveLetterPropArray);

        [PreserveSig]
        uint QueryFileSystemTypes(
            [Out] out IntPtr ppFileSystemTypeProps,
            ref int plNumberOfFileSystems);

        [PreserveSig]
        uint Reenumerate();

        [PreserveSig]
        uint Refresh();

        [PreserveSig]
        uint CleanupObsoleteMountPoints();

        /// <summary>
        /// Keep the cookie this call fills in and pass it to Unadvise to stop notifications for
        /// that sink.
        /// </summary>
        [PreserveSig]
        uint Advise(
            [In] [MarshalAs(UnmanagedType.Interface)]
            IVdsAdviseSink pSink,
            ref int pdwCookie);

        [PreserveSig]
        uint Unadvise(
            [In] int dwCookie);

        [PreserveSig]
        uint Reboot();

        [PreserveSig]
        uint SetFlags(
            [In] uint ulFlags);

        [PreserveSig]
        uint ClearFlags(
            [In] uint ulFlags);
    }
}
