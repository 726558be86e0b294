/*
 * Managed layout of the VDS storage pool attribute structure, marshalled in declaration order with
 * Unicode strings, so field order and types must match the native layout. It holds two
 * pointer-sized fields, the usage string and the custom-attribute pointer, so its size and the
 * offsets after the string differ between 32-bit and 64-bit processes.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    /// <summary>
    /// Storage pool attributes; field order as the Windows SDK declares VDS_POOL_ATTRIBUTES.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    [ComVisible(false)]
    public struct VDS_POOL_ATTRIBUTES
    {
        public ulong ullAttributeMask;
        public VDS_RAID_TYPE raidType;
        public VDS_STORAGE_BUS_TYPE busType;
        /// <summary>
        /// Marshalled as a pointer to a UTF-16 string at offset 16. It takes 4 bytes in a 32-bit
        /// process and 8 in a 64-bit one, which moves every field after it.
        /// </summary>
        [MarshalAs(UnmanagedType.LPWStr)] public string pwszIntendedUsage;
        [MarshalAs(UnmanagedType.Bool)] public bool bSpinDown;
        [MarshalAs(UnmanagedType.Bool)] public bool bIsThinProvisioned;
        /// <summary>
        /// A ulong after two 4-byte BOOLs; the marshaller pads before it when needed so that it
        /// starts on an 8-byte boundary.
        /// </summary>
        public ulong ullProvisionedSpace;
        [MarshalAs(UnmanagedType.Bool)] public bool bNoSinglePointOfFailure;
        public uint ulDataRedundancyMax;
        public uint ulDataRedundancyMin;
        public uint ulDataRedundancyDefault;
        public uint ulPackageRedundancyMax;
        public uint ulPackageRedundancyMin;
        public uint ulPackageRedundancyDefault;
        public uint ulStripeSize;
        public uint ulStripeSizeMax;
        public uint ulStripeSizeMin;
        public uint ulDefaultStripeSize;
        public uint ulNumberOfColumns;
        public uint ulNumberOfColumnsMax;
        public uint ulNumberOfColumnsMin;
        public uint ulDefaultNumberofColumns;
        public uint ulDataAvailabilityHint;
        public uint ulAccessRandomnessHint;
        public uint ulAccessDirectionHint;
        public uint ulAccessSizeHint;
        public uint ulAccessLatencyHint;
        public uint ulAccessBandwidthWeightHint;
        public uint ulStorageCostHint;
        public uint ulStorageEfficiencyHint;
        public uint ulNumOfCustomAttributes;
        /// <summary>
        /// The marshaller copies only this pointer value; whatever it points to is not copied into
        /// managed memory.
        /// </summary>
        public IntPtr pPoolCustomAttributes;
        [MarshalAs(UnmanagedType.Bool)] public bool bReserved1;
        [MarshalAs(UnmanagedType.Bool)] public bool bReserved2;
        public uint ulReserved1;
        public uint ulReserved2;
        public ulong ullReserved1;
        public ulong ullReserved2;
    }
}
