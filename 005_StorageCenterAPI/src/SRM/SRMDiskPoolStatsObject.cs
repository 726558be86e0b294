using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml;

namespace StorageCenterAPI.SRM
{
    /// <summary>
    /// Implementation of the SRMDiskPoolStatsObject SRM object.
    /// </summary>
    public class SRMDiskPoolStatsObject : GalnorenObject
    {
        /// <summary>
        /// OBJECT_TYPE and OBJECT_SUBTYPE together name the record kind on the array, and every Get
        /// and GetBulk call in this class passes both, so changing either string points all queries
        /// at a different record kind.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "MCSRM";
        protected static readonly string OBJECT_SUBTYPE = "DPoolStats";
        /// <summary>
        /// The XML key is the subtype itself, so renaming OBJECT_SUBTYPE also changes the element
        /// name the response nodes are looked up by.
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = OBJECT_SUBTYPE;

        /// <summary>
        /// These strings are the attribute names sent to and read from the array; they must match
        /// its spelling exactly, which is why some differ from the property names that wrap them.
        /// </summary>
        public static readonly string ATTRIBUTE_AlertThresh = "AlertThresh";
        public static readonly string ATTRIBUTE_AllocSpace = "AllocSpace";
        public static readonly string ATTRIBUTE_BadSpace = "BadSpace";
        public static readonly string ATTRIBUTE_CriticalThresh = "CriticalThresh";
        public static readonly string ATTRIBUTE_DPoolIndex = "DPoolIndex";
        public static readonly string ATTRIBUTE_EmptyConfTime = "EmptyConfTime";
        public static readonly string ATTRIBUTE_EmptyCrossTime = "EmptyCrossTime";
        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_SpareSpace = "SpareSpace";
        public static readonly string ATTRIBUTE_SystemSpace = "SystemSpace";
        public static readonly string ATTRIBUTE_UnassignedSpace = "UnassignedSpace";
        public static readonly string ATTRIBUTE_UsableSpace = "UsableSpace";
        public static readonly string ATTRIBUTE_WarningThresh = "WarningThresh";

        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Index is the only key attribute, and it is the same single key that Get filters on.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            return new List<string>(1) { ATTRIBUTE_Index };
        }

        private SRMDiskPoolStatsObject(XmlNodeList iNodes)
            : base(iNodes)
        {

        }
        /// <summary>
        /// Retrieve the GalnorenObject object for a specific object.
        /// </summary>
        /// <param name="iSystemCom">The storage center object to retrieve this object.</param>
        /// <param name="attributes">All the attributes to retrieve from the object.</param>
        /// <returns>The GalnorenObject that was retrieved from the storage center. Should be NULL if not found.</returns>
        public static SRMDiskPoolStatsObject Get(StorageCenter iSystemCom, uint iIndex, params string[] attributes)
        {
            // The filter holds one entry, the key, so at most one disk pool's record is meant to
            // match.
            Dictionary<String, String> filter = new Dictionary<string, string>(1);
            // The index is sent as its decimal text, for example 3 becomes "3".
            filter.Add(ATTRIBUTE_Index, iIndex.ToString());
            return GetInternal<SRMDiskPoolStatsObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, filter, attributes);
        }

        /// <summary>
        /// Retrieves a list of GalnorenObjectDynamic objects for any that match the provided attributes.
        /// </summary>
        /// <param name="iSystemCom">The storage center object that potentially owns this object.</param>
        /// <param name="iAttributes">Which attributes to return for this object.</param>
        /// <param name="iFilter">Filter to pass to the storage center to limit the results.</param>
        /// <param name="iDoAsync">Use paging to transfer request.</param>
        /// <returns>List of SRMDiskPoolStatsObject objects that are returned from this storage center.</returns>
        public static List<SRMDiskPoolStatsObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<SRMDiskPoolStatsObject> rc = new List<SRMDiskPoolStatsObject>();
            // Each XmlNodeList yielded here holds one record's nodes, so the list returned has one
            // object per record and is empty when nothing matches.
            foreach (XmlNodeList iNodes in GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                rc.Add(new SRMDiskPoolStatsObject(iNodes));
            }
            return rc;
        }


        /// <summary>
        /// Retrieves a list of GalnorenObjectDynamic objects that this storage center has.
        /// </summary>
        /// <param name="iDoAsync">Use paging to transfer request.</param>
        /// <returns>List of SRMDiskPoolStatsObject objects that are returned from this storage center.</returns>
        public static List<SRMDiskPoolStatsObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            // Passing null attributes and a null filter leaves the choice of attributes and the
            // range of records to GetBulkInternal.
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        /// <summary>
        /// Retrieves a list of GalnorenObjectDynamic objects for any that match the provided attributes.
        /// </summary>
        /// <param name="iFilter">Filter to pass to the storage center to limit the results.</param>
        /// <returns>List of SRMDiskPoolStatsObject objects that are returned from this storage center.</returns>
        public static List<SRMDiskPoolStatsObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            // These shorter overloads always pass false for iDoAsync, so only the full overload
            // and the bool overload can request paging.
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// Retrieves a list of GalnorenObjectDynamic objects for any that match the provided attributes.
        /// </summary>
        /// <param name="iAttributes">Which attributes to return for this object.</param>
        /// <returns>List of SRMDiskPoolStatsObject objects that are returned from this storage center.</returns>
        public static List<SRMDiskPoolStatsObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// Retrieves a list of GalnorenObjectDynamic objects that this storage center has.
        /// </summary>
        /// <returns>List of SRMDiskPoolStatsObject objects that are returned from this storage center.</returns>
        public static List<SRMDiskPoolStatsObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        /// <summary>AlertThreshold
        /// Get or set the value for the AlertThreshold attribute.
        /// Null if not set.
        /// The AlertThresh name: Setting an alert threshold on used space
        /// Usage:
        /// Read
        /// Write
        /// Valid Values:
        /// input any integer between -1 and 100
        ///  (-1 is used to mean that no threshold is set)
        /// Default Value:
        /// 75
        /// </summary>
        public UInt32 AlertThreshold
        {
            get { return GetAttributeUInt(ATTRIBUTE_AlertThresh); }
            set { SetAttributeUInt(ATTRIBUTE_AlertThresh, value); }
        }
        /// <summary>AllocatedSpace
        /// Get or set the value for the AllocatedSpace attribute.
        /// Null if not set.
        /// The AllocSpace name: Disk space that has been allocated from the unassigned space. This includes space that has been checked out from the unassigned space
        /// Usage:
        /// Read
        /// </summary>
        public UInt32 AllocatedSpace
        {
            get { return GetAttributeUInt(ATTRIBUTE_AllocSpace); }
            set { SetAttributeUInt(ATTRIBUTE_AllocSpace, value); }
        }
        /// <summary>BadSpace
        /// Get or set the value for the BadSpace attribute.
        /// Null if not set.
        /// The BadSpace name: Space that cannot be allocated (read/write fault). This space is 'out of commission' until the RAID requalification process verifies that the space is safe to allocate.
        /// Usage:
        /// Read
        /// </summary>
        public UInt32 BadSpace
        {
            get { return GetAttributeUInt(ATTRIBUTE_BadSpace); }
            set { SetAttributeUInt(ATTRIBUTE_BadSpace, value); }
        }
        /// <summary>CriticalThreshold
        /// Get or set the value for the CriticalThreshold attribute.
        /// Null if not set.
        /// The CriticalThresh name: Setting a critical warning threshold on used space
        /// Usage:
        /// Read
        /// Write
        /// Valid Values:
        /// input any integer between -1 and 100
        ///  (-1 is used to mean that no threshold is set)
        /// Default Value:
        /// 75
        /// </summary>
        public UInt32 CriticalThreshold
        {
            get { return GetAttributeUInt(ATTRIBUTE_CriticalThresh); }
            set { SetAttributeUInt(ATTRIBUTE_CriticalThresh, value); }
        }
        /// <summary>DPoolIndex
        /// Get or set the value for the DPoolIndex attribute.
        /// Null if not set.
        /// The DPoolIndex name: Index of disk pool
        /// Usage:
        /// Read
        /// </summary>
        public UInt32 DPoolIndex
        {
            get { return GetAttributeUInt(ATTRIBUTE_DPoolIndex); }
            set { SetAttributeUInt(ATTRIBUTE_DPoolIndex, value); }
        }
        /// <summary>EmptyConfTime
        /// Get or set the value for the EmptyConfTime attribute.
        /// Null if not set.
        /// The EmptyConfTime name: Time when the confirmation number went to zero.
        /// Usage:
        /// Read
        /// </summary>
        public String EmptyConfTime
        {
            get { return GetAttributeString(ATTRIBUTE_EmptyConfTime); }
            set { SetAttributeString(ATTRIBUTE_EmptyConfTime, value); }
        }
        /// <summary>EmptyCrossTime
        /// Get or set the value for the EmptyCrossTime attribute.
        /// Null if not set.
        /// The EmptyCrossTime name: Time when the crossing number went to zero.
        /// Usage:
        /// Read
        /// </summary>
        public String EmptyCrossTime
        {
            get { return GetAttributeString(ATTRIBUTE_EmptyCrossTime); }
            set { SetAttributeString(ATTRIBUTE_EmptyCrossTime, value); }
        }
        /// <summary>Index
        /// Get or set the value for the Index attribute.
        /// Null if not set.
        /// The Index name: Index of disk pool
        /// Usage:
        /// Read
        /// Valid Values:
        /// greater than
        /// less than
        /// </summary>
        public UInt32 Index
        {
            get { return GetAttributeUInt(ATTRIBUTE_Index); }
        }
        /// <summary>SpareSpace
        /// Get or set the value for the SpareSpace attribute.
        /// Null if not set.
        /// The SpareSpace name: Space that is reserved for sparing.
        /// Usage:
        /// Read
        /// </summary>
        public UInt32 SpareSpace
        {
            get { return GetAttributeUInt(ATTRIBUTE_SpareSpace); }
            set { SetAttributeUInt(ATTRIBUTE_SpareSpace, value); }
        }
        /// <summary>SystemSpace
        /// Get or set the value for the SystemSpace attribute.
        /// Null if not set.
        /// The SystemSpace name: Disk space used by the storage center for its own operations. This space is not user configurable.
        /// Usage:
        /// Read
        /// </summary>
        public UInt32 SystemSpace
        {
            get { return GetAttributeUInt(ATTRIBUTE_SystemSpace); }
            set { SetAttributeUInt(ATTRIBUTE_SystemSpace, value); }
        }
        /// <summary>UnassignedSpace
        /// Get or set the value for the UnassignedSpace attribute.
        /// Null if not set.
        /// The UnassignedSpace name: Disk space that is considered 'spare' and can be allocated as necessary.
        /// Usage:
        /// Read
        /// </summary>
        public UInt32 UnassignedSpace
        {
            get { return GetAttributeUInt(ATTRIBUTE_UnassignedSpace); }
            set { SetAttributeUInt(ATTRIBUTE_UnassignedSpace, value); }
        }
        /// <summary>UsableSpace
        /// Get or set the value for the UsableSpace attribute.
        /// Null if not set.
        /// The UsableSpace name: Space available to be allocated from this disk pool.
        /// Usage:
        /// Read
        /// </summary>
        public UInt32 UsableSpace
        {
            get { return GetAttributeUInt(ATTRIBUTE_UsableSpace); }
            set { SetAttributeUInt(ATTRIBUTE_UsableSpace, value); }
        }
        /// <summary>WarningThreshold
        /// Get or set the value for the WarningThreshold attribute.
        /// Null if not set.
        /// The WarningThresh name: Setting a warning threshold on used space
        /// Usage:
        /// Read
        /// Write
        /// Valid Values:
        /// input any integer between -1 and 100
        ///  (-1 is used to mean that no threshold is set)
        /// Default Value:
        /// 75
        /// </summary>
        public UInt32 WarningThreshold
        {
            get { return GetAttributeUInt(ATTRIBUTE_WarningThresh); }
            set { SetAttributeUInt(ATTRIBUTE_WarningThresh, value); }
        }
    }
}
