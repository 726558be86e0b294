/*
 * Managed layouts of the disk records in the value list that ClusterResourceControl returns, so
 * each record can be marshalled field by field from the returned buffer. Because each struct is
 * Sequential, its fields follow one another in declaration order, and the managed field order must
 * match the native record exactly. CLUS_CSV_VOLUME_INFO is only the value part of its record and
 * has no Syntax or cbLength header.
 */
using System;
using System.Runtime.InteropServices;

namespace ReplayManagerCommon.Cluster
{
    // Value-list records returned by ClusterResourceControl (clusapi.h). Each record starts with
    // its syntax and the length of its value; string values are padded to a DWORD boundary.

    [StructLayout(LayoutKind.Sequential)]
    public struct CLUSPROP_DISK_SIGNATURE
    {
        public int Syntax;
        public int cbLength;
        public int dw;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct CLUSPROP_DISK_GUID
    {
        public int Syntax;
        public int cbLength;
        /// <summary>
        /// "{xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx}" and its terminator, padded to 80 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
        public string Guid;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CLUSPROP_SCSI_ADDRESS
    {
        public int Syntax;
        public int cbLength;
        /// <summary>
        /// The four one-byte fields come right after the eight-byte header with no padding, which
        /// makes the value four bytes long.
        /// </summary>
        public byte PortNumber;
        public byte PathID;
        public byte TargetID;
        public byte LUN;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CLUSPROP_DISK_NUMBER
    {
        public int Syntax;
        public int cbLength;
        public int dw;
    }

    /// <summary>
    /// With CharSet.Unicode each ByValTStr field is an inline UTF-16 array, and SizeConst counts
    /// characters: each 260-character name takes 520 bytes, and FileSystem takes 32 × 2 = 64 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct CLUSPROP_PARTITION_INFO
    {
        public int Syntax;
        public int cbLength;
        public int dwFlags;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string DeviceName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string VolumeLabel;
        public int dwSerialNumber;
        public int rgdwMaximumComponentLength;
        public int dwFileSystemFlags;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string FileSystem;
    }

    /// <summary>
    /// Pack = 4 keeps field alignment to four bytes; Size still sits at offset 8, after the two
    /// ints, and the struct is 16 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CLUSPROP_DISK_SIZE
    {
        public int Syntax;
        public int cbLength;
        public ulong Size;
    }

    /// <summary>
    /// Value of a CLUSPROP_SYNTAX_CSV_INFO record (CLUS_CSV_VOLUME_INFO).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct CLUS_CSV_VOLUME_INFO
    {
        /// <summary>
        /// The ulong comes first at offset 0, and the three ints follow at offsets 8, 12 and 16,
        /// ahead of the 520-byte and 100-byte inline names.
        /// </summary>
        public ulong VolumeOffset;
        public int PartitionNumber;
        public int FaultState;
        public int BackupState;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string VolumeFriendlyName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string VolumeName;
    }
}
