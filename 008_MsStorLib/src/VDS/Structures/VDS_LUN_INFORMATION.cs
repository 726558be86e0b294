/*
 * LUN identity record that mixes inline values with native pointers.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct VDS_LUN_INFORMATION
    {
        public uint m_version;
        public byte m_DeviceType;
        public byte m_DeviceTypeModifier;

        [MarshalAs(UnmanagedType.Bool)] 
        public bool m_bCommandQueueing;

        public VDS_STORAGE_BUS_TYPE m_BusType;

        /// <summary>
        /// MarshalAs LPStr overrides the struct's Unicode CharSet, so these four strings are read
        /// as single-byte ANSI text.
        /// </summary>
        [MarshalAs(UnmanagedType.LPStr)]
        public string m_szVendorId;
        [MarshalAs(UnmanagedType.LPStr)]
        public string m_szProductId;
        [MarshalAs(UnmanagedType.LPStr)]
        public string m_szProductRevision;
        [MarshalAs(UnmanagedType.LPStr)]
        public string m_szSerialNumber;
        public Guid m_diskSignature;
        
        /// <summary>
        /// Embedded by value; its own identifiers are reached through a further count and pointer.
        /// </summary>
        public VDS_STORAGE_DEVICE_ID_DESCRIPTOR m_deviceIdDescriptor;
        /// <summary>
        /// m_cInterconnects counts the entries at m_rgInterconnects. The marshaler does not follow
        /// that pointer, so the caller walks the native array.
        /// </summary>
        public uint m_cInterconnects;
        public System.IntPtr m_rgInterconnects;

    }
}
