/*
 * Controls a storage subsystem: it lists controllers, LUNs and drives, sets controller and
 * subsystem status, creates and sizes LUNs, and replaces drives. All methods keep PreserveSig, so
 * callers must check each uint HRESULT. Several outputs are raw IntPtr COM references that the
 * caller turns into objects and then releases.
 */
using System;
using System.Runtime.InteropServices;
using MsStorLib.VDS.Structures;

namespace MsStorLib.VDS.Interfaces {
    [ComImport]
    [Guid("6FCEE2D3-6D90-4F91-80E2-A5C7CAACA9D8")]
    [ComVisible(false)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVdsSubSystem {
        [PreserveSig]
        uint GetProperties(
            [Out] out VDS_SUB_SYSTEM_PROP pSubSystemProp);

        /// <summary>
        /// The IntPtr is an interface reference the caller owns: wrap it with
        /// Marshal.GetObjectForIUnknown, and call Marshal.Release on the pointer when done.
        /// </summary>
        [PreserveSig]
        uint GetProvider(
            // use IVdsSwProvider or IVdsHwProvider based on ulSubSystemProperties flags returned 
            //  in VDS_SUB_SYSTEM_PROP
            [Out] out IntPtr ppProvider);

        [PreserveSig]
        uint QueryControllers(
            [Out] [MarshalAs(UnmanagedType.Interface)]
            out IEnumVdsObject ppEnum);

        [PreserveSig]
        uint QueryLuns(
            [Out] [MarshalAs(UnmanagedType.Interface)]
            out IEnumVdsObject ppEnum);

        [PreserveSig]
        uint QueryDrives(
            [Out] [MarshalAs(UnmanagedType.Interface)]
            out IEnumVdsObject ppEnum);

        /// <summary>
        /// ppDrive is also an owned raw reference and needs the same wrap-and-release handling as
        /// GetProvider.
        /// </summary>
        [PreserveSig]
        uint GetDrive(
            [In] short sBusNumber,
            [In] short sSlotNumber,
            [Out] out IntPtr ppDrive);

        [PreserveSig]
        uint Reenumerate();

        /// <summary>
        /// SizeParamIndex ties each Guid array to the count that follows it (parameters 1 and 3).
        /// Bringing 2 controllers online and 1 offline therefore means arrays of length 2 and 1
        /// with counts 2 and 1.
        /// </summary>
        [PreserveSig]
        uint SetControllerStatus(
            [In]
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]
            Guid[] pOnlineControllerIdArray,
            [In] int lNumberOfOnlineControllers,
            [In]
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)]
            Guid[] pOfflineControllerIdArray,
            [In] int lNumberOfOfflineControllers);

        /// <summary>
        /// The Guid array is tied to lNumberOfDrives through SizeParamIndex 3. ppAsync is a raw
        /// IVdsAsync reference, and the creation finishes through that asynchronous object.
        /// </summary>
        [PreserveSig]
        uint CreateLun(
            [In] VDS_LUN_TYPE type,
            [In] ulong ullSizeInBytes,
            [In]
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)]
            Guid[] pDriveIdArray,
            [In] int lNumberOfDrives,
            [In] [MarshalAs(UnmanagedType.LPWStr)] string pwszUnmaskingList,
            [Out]
            [In]
            VDS_HINTS pHints,
            [Out] out IntPtr ppAsync);

        [PreserveSig]
        uint ReplaceDrive(
            [In] Guid DriveToBeReplaced,
            [In] Guid ReplacementDrive);

        [PreserveSig]
        uint SetStatus(
            [In] VDS_SUB_SYSTEM_STATUS status);

        /// <summary>
        /// Takes the same drive array and hints as CreateLun, so a caller can check the largest
        /// possible size before creating.
        /// </summary>
        [PreserveSig]
        uint QueryMaxLunCreateSize(
            [In] VDS_LUN_TYPE type,
            [In]
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)]
            Guid[] pDriveIdArray,
            [In] int lNumberOfDrives,
            [In]
            [Out]
            VDS_HINTS pHints,
            [Out] out ulong pullMaxLunSize);
    }
}
