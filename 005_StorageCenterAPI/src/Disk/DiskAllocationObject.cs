using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using StorageCenterAPI.Logging;

// This file was generated with the APIGenerator on 11/30/2016 09:08:29.

namespace StorageCenterAPI.Disk
{
    /// <summary>
    /// A ScDiskAllocation represents an on-disk location on a disk drive that reserved for some particular use. The ( DiskIndex, AllocationIndex) tuple uniquely identifies a ScDiskAllocation, and may be used to retrieve any given ScDiskAllocation instance.
    /// This method is used to retrieve ScDiskAllocation instances associated with any visible disk drive. To retrieve specific ScDiskObject instances from the storage server, add a "DiskIndex: diskIndex" argument.
    /// To retrieve descriptions of all ScDiskAllocations on the Storage Center, append "&amp;allocations=true" to the query string http://sc_system_name:3033/StorageCenter/ScServer/DiskManager/Disk? functionObjectAttrs.
    /// To retrieve an individual ScDiskAllocation or instance, append an "/allocations/N" to the query string http://sc_system_name:3033/StorageCenter/ScServer/DiskManager/Disk?functionObjectAttrs.
    /// Example: http://sc_system_name:3033/StorageCenter/ScServer/DiskManager/Disk?AllocationIndex:10011
    /// </summary>
    public class DiskAllocationObject : GalnorenObject
    {
        /// <summary>
        /// Administrative status.  Maintenance is used to make Disk and LUN IO request fail so that Isolation or Frost can be updated. (Database: AdminStatus)
        /// </summary>
        public static readonly String ATTRIBUTE_AdminStatus = "AdminStatus";
        /// <summary>
        /// The allocation table index  (Database: AllocationIndex)
        /// </summary>
        public static readonly String ATTRIBUTE_AllocationIndex = "AllocationIndex";
        /// <summary>
        /// The owning disk,  "foreign key" for ScDisk objects. (Database: DiskIndex)
        /// </summary>
        public static readonly String ATTRIBUTE_DiskIndex = "DiskIndex";
        /// <summary>
        /// Number of blocks infringed upon by this allocation. (Database: Length)
        /// </summary>
        public static readonly String ATTRIBUTE_Length = "Length";
        /// <summary>
        /// Offset BIAS to start of this allocation (origin = 0) (Database: Offset)
        /// </summary>
        public static readonly String ATTRIBUTE_Offset = "Offset";
        /// <summary>
        /// Operational status, set by DM when drive cannot be read. (Database: OperStatus)
        /// </summary>
        public static readonly String ATTRIBUTE_OperStatus = "OperStatus";
        /// <summary>
        /// Number of single SCSI read requests.  Not counted by disk drive.  From the drives perspective. (Database: StatsRead)
        /// </summary>
        public static readonly String ATTRIBUTE_StatsRead = "StatsRead";
        /// <summary>
        /// Number of Blocks transferred by completed single read requests. (Database: StatsReadBlocks)
        /// </summary>
        public static readonly String ATTRIBUTE_StatsReadBlocks = "StatsReadBlocks";
        /// <summary>
        /// Number of completed read requests which got an error. (Database: StatsReadError)
        /// </summary>
        public static readonly String ATTRIBUTE_StatsReadError = "StatsReadError";
        /// <summary>
        /// Number of single SCSI write transfers.  Not counted by disk drive.  From the drives perspective. (Database: StatsWrite)
        /// </summary>
        public static readonly String ATTRIBUTE_StatsWrite = "StatsWrite";
        /// <summary>
        /// Number of Blocks transferred by completed single write requests. (Database: StatsWriteBlocks)
        /// </summary>
        public static readonly String ATTRIBUTE_StatsWriteBlocks = "StatsWriteBlocks";
        /// <summary>
        /// Number of completed write requests which got an error. (Database: StatsWriteError)
        /// </summary>
        public static readonly String ATTRIBUTE_StatsWriteError = "StatsWriteError";
        /// <summary>
        /// Number of multiple SCSI write transfers.  Not counted by disk drive.  From the drives perspective. (Database: StatsWriteMultiple)
        /// </summary>
        public static readonly String ATTRIBUTE_StatsWriteMultiple = "StatsWriteMultiple";
        /// <summary>
        /// Number of Blocks transferred by completed multiple write requests. (Database: StatsWriteMultipleBlocks)
        /// </summary>
        public static readonly String ATTRIBUTE_StatsWriteMultipleBlocks = "StatsWriteMultipleBlocks";
        /// <summary>
        /// Number of completed multiple write requests which got an error. (Database: StatsWriteMultipleError)
        /// </summary>
        public static readonly String ATTRIBUTE_StatsWriteMultipleError = "StatsWriteMultipleError";
        /// <summary>
        /// Allocation Type (Database: Type)
        /// </summary>
        public static readonly String ATTRIBUTE_Type = "Type";

        /// <summary>
        /// Object type, used for generic calls (not used in normal scenarios)
        /// </summary>
        protected static readonly String OBJECT_TYPE = "DISK";
        /// <summary>
        /// Object's second part type, used for generic calls (not used in normal scenarios)
        /// </summary>
        protected static readonly String OBJECT_SUBTYPE = "DISK_ALLOCATION";
        /// <summary>
        /// Objects' root node from the return xml (not including the <? ?> node)
        /// </summary>
        protected static readonly String OBJECT_XML_KEY = "Allocation";

        /// <summary>
        /// This function gets the object type for this object, used in superclass code or for internal utility functions.
        /// </summary>
        /// <returns>The internal object type</returns>
        protected override String GetObjectType()
        {
            // Allocations share the DISK type with block devices and are told apart by the subtype
            // below.
            return OBJECT_TYPE;
        }

        /// <summary>
        /// This function gets the object subtype for this object, used in superclass code or for internal utility functions.
        /// </summary>
        /// <returns>The internal object subtype</returns>
        protected override String GetObjectSubtype()
        {
            // DISK_ALLOCATION selects allocations beneath a disk rather than the disk records
            // themselves.
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Returns the object's primary key attribute
        /// </summary>
        /// <returns>A list of keys</returns>
        protected override List<String> GetKeyAttributes()
        {
            // The key is the pair (DiskIndex, AllocationIndex); neither part alone identifies one
            // allocation.
            List<String> lRetVal = new List<string>(2);
            // DiskIndex goes first, matching the order of the filter entries in Get.
            lRetVal.Add(ATTRIBUTE_DiskIndex);
            lRetVal.Add(ATTRIBUTE_AllocationIndex);
            return lRetVal;
        }

        /// <summary>
        /// Constructor for a DiskAllocation
        /// </summary>
        /// <param name="iNodes">List of nodes returned from API Call</param>
        private DiskAllocationObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        /// <summary>
        /// This function gets a new DiskAllocationObject and collect the parameters of that DiskAllocation
        /// </summary>
        /// <param name="iSystemCom">A connected storage center object</param>
        /// <returns>A new DiskAllocationObject</returns>
        public static DiskAllocationObject Get(StorageCenter iSystemCom, UInt32 iDiskIndex, Int32 iAllocationIndex, params String[] attributes)
        {
            // Both key parts must be in the filter; leaving out AllocationIndex would match every
            // allocation on the disk.
            Dictionary<String, String> lFilter = new Dictionary<String, String>(2);
            // The disk index is an unsigned value sent as decimal text, for example 7 becomes "7".
            lFilter.Add(ATTRIBUTE_DiskIndex, Convert.ToString(iDiskIndex));
            // The allocation index is passed as a signed Int32 while the AllocationIndex property
            // reads it as UInt32, so callers should keep it non-negative to match.
            lFilter.Add(ATTRIBUTE_AllocationIndex, Convert.ToString(iAllocationIndex));

            // The first matching allocation built from the XML keyed "Allocation" is returned
            // typed as DiskAllocationObject.
            return GetInternal<DiskAllocationObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, lFilter, attributes);
        }

        /// <summary>
        /// This function gets the specified list of DiskAllocation Objects from a particular storage center
        /// </summary>
        /// <param name="iSystemCom">A connected Storage Center object</param>
        /// <param name="iAttributes">The list of attributes to get (null for default)</param>
        /// <param name="iFilter">Filter to apply to the search (null for none)</param>
        /// <param name="iDoAsync">Is this an asynchronous call?</param>
        /// <returns>A list of DiskAllocation Objects (or an empty list)</returns>
        public static List<DiskAllocationObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary<String, String> iFilter, bool iDoAsync)
        {
            List<DiskAllocationObject> lRetVal = new List<DiskAllocationObject>();

            // Null attributes and filter request default attributes for every allocation on every
            // visible disk.
            List<XmlNodeList> lResults = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            // There is no null check here, so a null result from GetBulkInternal would throw here
            // rather than yield an empty list.
            foreach (XmlNodeList lNodes in lResults)
            {
                // One DiskAllocationObject is built per returned node list, in server order.
                lRetVal.Add(new DiskAllocationObject(lNodes));
            }

            return lRetVal;
        }

        /// <summary>
        /// A convenience method to call GetBulk with no kv filter.
        /// </summary>
        /// <param name="iSystemCom">A connected storage center object</param>
        /// <param name="iDoAsync">Is this an asynchronous call?</param>
        /// <returns>A list of all DiskAllocation objects</returns>
        public static List<DiskAllocationObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            // With no filter this can return many allocations, since every disk contributes its
            // whole allocation table.
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        /// <summary>
        /// A convenience method to call GetBulk with no sync semantic (default false)
        /// </summary>
        /// <param name="iSystemCom">A connected storage center object</param>
        /// <param name="iFilter">The key value filter to apply to the search</param>
        /// <returns>A list of all DiskAllocation objects for the key value filter (or an empty list)</returns>
        public static List<DiskAllocationObject> GetBulk(StorageCenter iSystemCom, Dictionary<String, String> iFilter)
        {
            // To limit results to one disk, pass a filter with ATTRIBUTE_DiskIndex set to that
            // disk's index.
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// A convenience method to call GetBulk with no sync semantic (default false) and no kv filter
        /// </summary>
        /// <param name="iSystemCom">A connected storage center object</param>
        /// <param name="iAttributes">The list of attributes to get</param>
        /// <returns>A list of all DiskAllocation objects (or an empty list)</returns>
        public static List<DiskAllocationObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// A convenience method to call GetBulk with no sync semantic (default false) and no kv filter
        /// </summary>
        /// <param name="iSystemCom">A connected storage center object</param>
        /// <returns>A list of all DiskAllocation objects (or an empty list)</returns>
        public static List<DiskAllocationObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }


        /// <summary>
        /// attribute Administrative status.  Maintenance is used to make Disk and LUN IO request fail so that Isolation or Frost can be updated. (Database: AdminStatus)
        /// </summary>
        public AdminStatus AdminStatus
        {
            get
            {
                // The stored integer is cast straight to AdminStatus, so a value outside the
                // enum's names still comes through as a number.
                return (AdminStatus)GetAttributeInt(ATTRIBUTE_AdminStatus);
            }
            set
            {
                // The setter only changes the local attribute value; this class does not show any
                // call that writes it back to the array.
                SetAttributeInt(ATTRIBUTE_AdminStatus, (int)value);
            }
        }

        /// <summary>
        /// attribute The allocation table index  (Database: AllocationIndex)
        /// </summary>
        public UInt32 AllocationIndex
        {
            get
            {
                // AllocationIndex has no setter because it is part of the key.
                return GetAttributeUInt(ATTRIBUTE_AllocationIndex);
            }
        }

        /// <summary>
        /// attribute The owning disk,  "foreign key" for ScDisk objects. (Database: DiskIndex)
        /// </summary>
        public UInt32 DiskIndex
        {
            get
            {
                // DiskIndex is read-only because it is the other part of the key.
                return GetAttributeUInt(ATTRIBUTE_DiskIndex);
            }
        }

        /// <summary>
        /// attribute Number of blocks infringed upon by this allocation. (Database: Length)
        /// </summary>
        public UInt32 Length
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Length);
            }
            set
            {
                // Length is a count of blocks, not bytes, for example 2048 means 2048 blocks.
                SetAttributeUInt(ATTRIBUTE_Length, value);
            }
        }

        /// <summary>
        /// attribute Offset BIAS to start of this allocation (origin = 0) (Database: Offset)
        /// </summary>
        public UInt32 Offset
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Offset);
            }
            set
            {
                // Offset is counted in blocks from origin 0, so an allocation at Offset 100 with
                // Length 50 covers blocks 100 to 149.
                SetAttributeUInt(ATTRIBUTE_Offset, value);
            }
        }

        /// <summary>
        /// attribute Operational status, set by DM when drive cannot be read. (Database: OperStatus)
        /// </summary>
        public OperStatus OperStatus
        {
            get
            {
                // OperStatus has no setter; this class only reads it.
                return (OperStatus)GetAttributeInt(ATTRIBUTE_OperStatus);
            }
        }

        /// <summary>
        /// Performance attribute Number of single SCSI read requests.  Not counted by disk drive.  From the drives perspective. (Database: StatsRead)
        /// </summary>
        public UInt64 StatsRead
        {
            get
            {
                // The statistics use UInt64 because long-running counters can exceed the UInt32
                // range used by the other attributes.
                return GetAttributeULong(ATTRIBUTE_StatsRead);
            }
        }

        /// <summary>
        /// Performance attribute Number of Blocks transferred by completed single read requests. (Database: StatsReadBlocks)
        /// </summary>
        public UInt64 StatsReadBlocks
        {
            get
            {
                return GetAttributeULong(ATTRIBUTE_StatsReadBlocks);
            }
        }

        /// <summary>
        /// Performance attribute Number of completed read requests which got an error. (Database: StatsReadError)
        /// </summary>
        public UInt64 StatsReadError
        {
            get
            {
                // Error counts are separate counters, so the read total does not include or
                // exclude them.
                return GetAttributeULong(ATTRIBUTE_StatsReadError);
            }
        }

        /// <summary>
        /// Performance attribute Number of single SCSI write transfers.  Not counted by disk drive.  From the drives perspective. (Database: StatsWrite)
        /// </summary>
        public UInt64 StatsWrite
        {
            get
            {
                return GetAttributeULong(ATTRIBUTE_StatsWrite);
            }
        }

        /// <summary>
        /// Performance attribute Number of Blocks transferred by completed single write requests. (Database: StatsWriteBlocks)
        /// </summary>
        public UInt64 StatsWriteBlocks
        {
            get
            {
                return GetAttributeULong(ATTRIBUTE_StatsWriteBlocks);
            }
        }

        /// <summary>
        /// Performance attribute Number of completed write requests which got an error. (Database: StatsWriteError)
        /// </summary>
        public UInt64 StatsWriteError
        {
            get
            {
                return GetAttributeULong(ATTRIBUTE_StatsWriteError);
            }
        }

        /// <summary>
        /// Performance attribute Number of multiple SCSI write transfers.  Not counted by disk drive.  From the drives perspective. (Database: StatsWriteMultiple)
        /// </summary>
        public UInt64 StatsWriteMultiple
        {
            get
            {
                // Multiple-write counters are kept apart from the single-write counters in
                // StatsWrite, so total writes need both.
                return GetAttributeULong(ATTRIBUTE_StatsWriteMultiple);
            }
        }

        /// <summary>
        /// Performance attribute Number of Blocks transferred by completed multiple write requests. (Database: StatsWriteMultipleBlocks)
        /// </summary>
        public UInt64 StatsWriteMultipleBlocks
        {
            get
            {
                return GetAttributeULong(ATTRIBUTE_StatsWriteMultipleBlocks);
            }
        }

        /// <summary>
        /// Performance attribute Number of completed multiple write requests which got an error. (Database: StatsWriteMultipleError)
        /// </summary>
        public UInt64 StatsWriteMultipleError
        {
            get
            {
                return GetAttributeULong(ATTRIBUTE_StatsWriteMultipleError);
            }
        }

        /// <summary>
        /// attribute Allocation Type (Database: Type)
        /// </summary>
        public DiskAllocationType Type
        {
            get
            {
                // Type is stored as an integer and cast to DiskAllocationType without a range
                // check.
                return (DiskAllocationType)GetAttributeInt(ATTRIBUTE_Type);
            }
            set
            {
                // Type is written back as its underlying int, the same form the getter reads.
                SetAttributeInt(ATTRIBUTE_Type, (int)value);
            }
        }
    }
}
