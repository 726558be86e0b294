using System.Collections.Generic;
using System.Xml;
using StorageCenterAPI.Logging;
using StorageCenterAPI.XML;

namespace StorageCenterAPI.Volume
{
    /// <summary>
    /// Wraps the single array-wide volume settings record, which has no key.
    /// </summary>
    public class VolumeGlobalObject : GalnorenObject
    {
        // The following constants must match what's in the data collector XML exactly.

        protected static readonly string OBJECT_TYPE = "VOLUME_GLOBAL";
        /// <summary>
        /// Left null, so requests for this type go out without a subtype.
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE;
        protected static readonly string OBJECT_XML_KEY = "Global";

        // Attributes:

        // Uint: SCSIVPD Device ID of volume
        public static readonly string ATTRIBUTE_SCSIVPDDeviceID = "SCSIVPDDeviceID";
        // Uint: memory limiting level percentage. Range 0-100.
        public static readonly string ATTRIBUTE_MemoryLimiting = "MemoryLimiting";
        // Uint: Maximum memory usage threshold of SC
        public static readonly string ATTRIBUTE_MemoryMaximumUsage = "MemoryMaximumUsage";
        // Uint: Maximum memory limit of SC
        public static readonly string ATTRIBUTE_MemoryLimit = "MemoryLimit";
        // Uint: Maximum memory alert level for SC. Any usage above this
        // value will keep the SC online but will notify the user that the SC is in a
        // low memory condition.
        public static readonly string ATTRIBUTE_MemoryAlert = "MemoryAlert";
        // Decimal64: The amount of blocks the volume currently uses on the SSD disks.
        public static readonly string ATTRIBUTE_BlockCount = "BlockCount";
        // Uint: The number of time intervals until the blockCount is refreshed on SSD disks.
        public static readonly string ATTRIBUTE_CountValue = "CountValue";
        // Decimal64: The memory footprint of the active pages stored in the forward
        // PITC index.
        public static readonly string ATTRIBUTE_MemoryActivePITC = "MemoryActivePITC";
        // Decimal64: The sum of all memory footprints of the PITC records in the
        // PITC index.
        public static readonly string ATTRIBUTE_MemorySummaryPITC = "MemorySummaryPITC";
        // String: All of the traits of the volume that might change thus necessitating
        // a volume count record update.
        public static readonly string ATTRIBUTE_ObjectCountTracker = "ObjectCountTracker";
        // Uint: The index of the page pool this volume resides on.
        public static readonly string ATTRIBUTE_PagePoolIndex = "PagePoolIndex";
        // Uint: Snapshot type definition. 0 - Read Only
        // Snapshot; 1 - Redirect-on-Write (read-writable) Snapshot; -1 – Max value of
        // this enumeration type.
        public static readonly string ATTRIBUTE_SnapshotType = "SnapshotType";
        // The time the last status change was made.
        public static readonly string ATTRIBUTE_StatusChangeTime = "StatusChangeTime";

        // Methods:

        // Get the SCSI VPD Device ID for a given volume
        public static readonly string METHOD_GetSCSIVPD = "GetSCSIVPD";

        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Returns an empty list because only one global record exists, so no key values identify
        /// it.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            return new List<string>(0) { };
        }

        private VolumeGlobalObject(XmlNodeList iNodes) : base(iNodes)
        {
        }

        /// <summary>
        /// Null keys select the single global record. With no attribute names given, the base class
        /// decides which attributes come back.
        /// </summary>
        public static VolumeGlobalObject Get(StorageCenter iSystemCom, params string[] attributes)
        {
            return GetInternal<VolumeGlobalObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, null, attributes);
        }

        /// <summary>
        /// Calls the GetSCSIVPD method on the global object rather than reading stored attributes.
        /// </summary>
        public static VolumeGlobalObject GetSCSIVPD(StorageCenter iSystemCom)
        {
            XMLResult res = NorvaNorFactory.CallMethod(iSystemCom, OBJECT_TYPE, null, METHOD_GetSCSIVPD, null);

            // Any exception while reading the reply, such as a null result or no "Global" node, is
            // swallowed and gives null.
            try
            {
                if (res.ErrorCode == ErrorCode.NoError)
                {
                    // Only the first "Global" node of the reply is used.
                    return new VolumeGlobalObject(res.GetChildNodes(OBJECT_XML_KEY)[0]);
                }
            }
            catch
            {
            }

            // Also reached when the call returns an error code.
            return null;
        }

        public uint SCSIVPDDeviceID { get { return GetAttributeUInt(ATTRIBUTE_SCSIVPDDeviceID); } }

        /// <summary>
        /// Percentage level, 0 to 100 per the attribute note; this setter does not check the range.
        /// </summary>
        public uint MemoryLimiting
        {
            get { return GetAttributeUInt(ATTRIBUTE_MemoryLimiting); }
            set { SetAttributeUInt(ATTRIBUTE_MemoryLimiting, value); }
        }

        public uint MemoryMaximumUsage { get { return GetAttributeUInt(ATTRIBUTE_MemoryMaximumUsage); } }

        public uint MemoryLimit { get { return GetAttributeUInt(ATTRIBUTE_MemoryLimit); } }

        /// <summary>
        /// Read-only; values above it keep the array online but raise a low-memory notice.
        /// </summary>
        public uint MemoryAlert { get { return GetAttributeUInt(ATTRIBUTE_MemoryAlert); } }

        /// <summary>
        /// Sent as Decimal64, so it is read as ulong rather than uint.
        /// </summary>
        public ulong BlockCount { get { return GetAttributeULong(ATTRIBUTE_BlockCount); } }

        public uint CountValue { get { return GetAttributeUInt(ATTRIBUTE_CountValue); } }

        public ulong MemoryActivePITC { get { return GetAttributeULong(ATTRIBUTE_MemoryActivePITC); } }

        public ulong MemorySummaryPITC { get { return GetAttributeULong(ATTRIBUTE_MemorySummaryPITC); } }

        public string ObjectCountTracker
        {
            get { return GetAttributeString(ATTRIBUTE_ObjectCountTracker); }
            set { SetAttributeString(ATTRIBUTE_ObjectCountTracker, value); }
        }

        public uint PagePoolIndex { get { return GetAttributeUInt(ATTRIBUTE_PagePoolIndex); } }

        /// <summary>
        /// 0 is read-only and 1 is redirect-on-write. The -1 max marker described on the attribute
        /// cannot be held by a uint.
        /// </summary>
        public uint SnapshotType { get { return GetAttributeUInt(ATTRIBUTE_SnapshotType); } }

        /// <summary>
        /// Returned as the raw string from the array, with no parsing.
        /// </summary>
        public string StatusChangeTime { get { return GetAttributeString(ATTRIBUTE_StatusChangeTime); } }
    }
}
