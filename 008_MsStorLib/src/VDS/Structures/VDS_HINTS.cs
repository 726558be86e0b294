/*
 * Two managed layouts of the VDS LUN hint structures. Both are marshalled field by field in
 * declaration order, so the order and types must stay as they are for the native offsets to match.
 * VDS_HINTS2 begins with the same fields as VDS_HINTS, then adds three reserved uints, six more
 * flags, a bus type and three reserved flags before sRebuildPriority.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    /// <summary>
    /// LUN hints; field order as the Windows SDK declares VDS_HINTS.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    [ComVisible(false)]
    public struct VDS_HINTS
    {
        /// <summary>
        /// The two 8-byte fields come first, so no padding comes before them and the struct aligns
        /// to 8.
        /// </summary>
        public ulong ullHintMask;
        public ulong ullExpectedMaximumSize;
        public uint ulOptimalReadSize;
        public uint ulOptimalReadAlignment;
        public uint ulOptimalWriteSize;
        public uint ulOptimalWriteAlignment;
        public uint ulMaximumDriveCount;
        public uint ulStripeSize;
        /// <summary>
        /// UnmanagedType.Bool marshals each flag as a 4-byte Win32 BOOL, not a 1-byte value.
        /// </summary>
        [MarshalAs(UnmanagedType.Bool)] public bool bFastCrashRecoveryRequired;
        [MarshalAs(UnmanagedType.Bool)] public bool bMostlyReads;
        [MarshalAs(UnmanagedType.Bool)] public bool bOptimizeForSequentialReads;
        [MarshalAs(UnmanagedType.Bool)] public bool bOptimizeForSequentialWrites;
        [MarshalAs(UnmanagedType.Bool)] public bool bRemapEnabled;
        [MarshalAs(UnmanagedType.Bool)] public bool bReadBackVerifyEnabled;
        [MarshalAs(UnmanagedType.Bool)] public bool bWriteThroughCachingEnabled;
        [MarshalAs(UnmanagedType.Bool)] public bool bHardwareChecksumEnabled;
        [MarshalAs(UnmanagedType.Bool)] public bool bIsYankable;
        /// <summary>
        /// Size: 16 bytes of ulongs, plus 24 of uints, plus 36 of nine BOOLs is 76; the short makes
        /// it 78, and padding to the 8-byte alignment makes 80.
        /// </summary>
        public short sRebuildPriority;
    }

    /// <summary>
    /// LUN hints, second form; field order as the Windows SDK declares VDS_HINTS2.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    [ComVisible(false)]
    public struct VDS_HINTS2
    {
        public ulong ullHintMask;
        public ulong ullExpectedMaximumSize;
        public uint ulOptimalReadSize;
        public uint ulOptimalReadAlignment;
        public uint ulOptimalWriteSize;
        public uint ulOptimalWriteAlignment;
        public uint ulMaximumDriveCount;
        public uint ulStripeSize;
        /// <summary>
        /// The reserved slots only hold their place: leaving one out would shift every later field
        /// by 4 bytes.
        /// </summary>
        public uint ulReserved1;
        public uint ulReserved2;
        public uint ulReserved3;
        [MarshalAs(UnmanagedType.Bool)] public bool bFastCrashRecoveryRequired;
        [MarshalAs(UnmanagedType.Bool)] public bool bMostlyReads;
        [MarshalAs(UnmanagedType.Bool)] public bool bOptimizeForSequentialReads;
        [MarshalAs(UnmanagedType.Bool)] public bool bOptimizeForSequentialWrites;
        [MarshalAs(UnmanagedType.Bool)] public bool bRemapEnabled;
        [MarshalAs(UnmanagedType.Bool)] public bool bReadBackVerifyEnabled;
        [MarshalAs(UnmanagedType.Bool)] public bool bWriteThroughCachingEnabled;
        [MarshalAs(UnmanagedType.Bool)] public bool bHardwareChecksumEnabled;
        [MarshalAs(UnmanagedType.Bool)] public bool bIsYankable;
        [MarshalAs(UnmanagedType.Bool)] public bool bAllocateHotSpare;
        [MarshalAs(UnmanagedType.Bool)] public bool bUseMirroredCache;
        [MarshalAs(UnmanagedType.Bool)] public bool bReadCachingEnabled;
        [MarshalAs(UnmanagedType.Bool)] public bool bWriteCachingEnabled;
        [MarshalAs(UnmanagedType.Bool)] public bool bMediaScanEnabled;
        [MarshalAs(UnmanagedType.Bool)] public bool bConsistencyCheckEnabled;
        /// <summary>
        /// BusType sits at offset 112: 16 bytes of ulongs, 36 of nine uints and 60 of fifteen
        /// 4-byte BOOLs.
        /// </summary>
        public VDS_STORAGE_BUS_TYPE BusType;
        [MarshalAs(UnmanagedType.Bool)] public bool bReserved1;
        [MarshalAs(UnmanagedType.Bool)] public bool bReserved2;
        [MarshalAs(UnmanagedType.Bool)] public bool bReserved3;
        public short sRebuildPriority;
    }
}
