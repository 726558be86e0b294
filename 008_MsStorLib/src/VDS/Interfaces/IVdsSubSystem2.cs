/*
 * Adds second-generation subsystem calls that use VDS_SUB_SYSTEM_PROP2 and VDS_HINTS2 plus an
 * enclosure number for drive lookup. They mirror GetProperties, GetDrive, CreateLun and
 * QueryMaxLunCreateSize on IVdsSubSystem.
 */
using System;
using System.Runtime.InteropServices;
using MsStorLib.VDS.Structures;

namespace MsStorLib.VDS.Interfaces {
    [ComImport]
    [Guid("be666735-7800-4a77-9d9c-40f85b87e292")]
    [ComVisible(false)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVdsSubSystem2 {
        [PreserveSig]
        uint GetProperties2(
            [Out] out VDS_SUB_SYSTEM_PROP2 pSubSystemProp2);

        /// <summary>
        /// Works like GetDrive, but the enclosure number narrows the lookup; ppDrive is an owned
        /// COM reference to release after wrapping.
        /// </summary>
        [PreserveSig]
        uint GetDrive2(
            [In] short sBusNumber,
            [In] short sSlotNumber,
            [In] uint ulEnclosureNumber,
            [Out] out IntPtr ppDrive);

        /// <summary>
        /// SizeParamIndex 3 binds pDriveIdArray to lNumberOfDrives, so the count must equal the
        /// array length.
        /// </summary>
        [PreserveSig]
        uint CreateLun2(
            [In] VDS_LUN_TYPE type,
            [In] ulong ullSizeInBytes,
            [In]
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)]
            Guid[] pDriveIdArray,
            [In] int lNumberOfDrives,
            [In] [MarshalAs(UnmanagedType.LPWStr)] string pwszUnmaskingList,
            [Out]
            [In]
            VDS_HINTS2 pHints2,
            [Out] out IntPtr ppAsync);

        /// <summary>
        /// Here the count is parameter 2, because no size argument comes before the array.
        /// </summary>
        [PreserveSig]
        uint QueryMaxLunCreateSize2(
            [In] VDS_LUN_TYPE type,
            [In]
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)]
            Guid[] pDriveIdArray,
            [In] int lNumberOfDrives,
            [In]
            [Out]
            VDS_HINTS2 pHints2,
            [Out] out ulong pullMaxLunSize);
    }
}
