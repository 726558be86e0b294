using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using StorageCenterAPI.Logging;

// This file was generated with the APIGenerator on 08/23/2016 08:31:26.

namespace StorageCenterAPI.Disk
{
    /// <summary>
    /// The DiskBlock represents a SCSI device from DM.
    /// </summary>
    public class DiskBlockObject : GalnorenObject
    {
        /// <summary>
        /// The key matches the logical block index of the SCSI device, it counts up from zero. (Database: BlockDeviceIndex)
        /// </summary>
        public static readonly String ATTRIBUTE_BlockDeviceIndex = "BlockDeviceIndex";
        /// <summary>
        /// (Database: Disk)
        /// </summary>
        public static readonly String ATTRIBUTE_Disk = "Disk";
        /// <summary>
        /// (Database: InUse)
        /// </summary>
        public static readonly String ATTRIBUTE_InUse = "InUse";
        /// <summary>
        /// (Database: OperStatus)
        /// </summary>
        public static readonly String ATTRIBUTE_OperStatus = "OperStatus";
        /// <summary>
        /// Storage System assigned SCSI ID (Database: SCSIDeviceID)
        /// </summary>
        public static readonly String ATTRIBUTE_SCSIDeviceID = "SCSIDeviceID";
        /// <summary>
        /// Looking for unique text string from ScDiskObject. (Database: UniqueHWID)
        /// </summary>
        public static readonly String ATTRIBUTE_UniqueHWID = "UniqueHWID";

        /// <summary>
        /// Object type, used for generic calls (not used in normal scenarios)
        /// </summary>
        protected static readonly String OBJECT_TYPE = "DISK";
        /// <summary>
        /// Object's second part type, used for generic calls (not used in normal scenarios)
        /// </summary>
        protected static readonly String OBJECT_SUBTYPE = "DISK_BLOCK";
        /// <summary>
        /// Objects' root node from the return xml (not including the <? ?> node)
        /// </summary>
        protected static readonly String OBJECT_XML_KEY = "BlockDevice";

        /// <summary>
        /// This function gets the object type for this object, used in superclass code or for internal utility functions.
        /// </summary>
        /// <returns>The internal object type</returns>
        protected override String GetObjectType()
        {
            // Block devices share the DISK type with allocations and are told apart by the
            // subtype.
            return OBJECT_TYPE;
        }

        /// <summary>
        /// This function gets the object subtype for this object, used in superclass code or for internal utility functions.
        /// </summary>
        /// <returns>The internal object subtype</returns>
        protected override String GetObjectSubtype()
        {
            // DISK_BLOCK selects block devices beneath a disk.
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Returns the object's primary key attribute
        /// </summary>
        /// <returns>A list of keys</returns>
        protected override List<String> GetKeyAttributes()
        {
            // The key is (Disk, BlockDeviceIndex); block device indices count from zero within
            // each disk.
            List<String> lRetVal = new List<string>(2);
            // The key attribute is named "Disk", not "DiskIndex" as in allocations, so filters
            // built for one class do not carry over to the other.
            lRetVal.Add(ATTRIBUTE_Disk);
            lRetVal.Add(ATTRIBUTE_BlockDeviceIndex);
            return lRetVal;
        }

        /// <summary>
        /// Constructor for a DiskBlock
        /// </summary>
        /// <param name="iNodes">List of nodes returned from API Call</param>
        private DiskBlockObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        /// <summary>
        /// This function gets a new DiskBlockObject and collect the parameters of that DiskBlock
        /// </summary>
        /// <param name="iSystemCom">A connected storage center object</param>
        /// <returns>A new DiskBlockObject</returns>
        public static DiskBlockObject Get(StorageCenter iSystemCom, UInt32 iDiskIndex, Int32 iBlockDeviceIndex, params String[] attributes)
        {
            Dictionary<String, String> lFilter = new Dictionary<String, String>(2);
            // The disk key is sent under the attribute name "Disk", the name this object type uses
            // for its owning disk.
            lFilter.Add(ATTRIBUTE_Disk, Convert.ToString(iDiskIndex));
            // The signed block index is sent as decimal text, for example 0 becomes "0".
            lFilter.Add(ATTRIBUTE_BlockDeviceIndex, Convert.ToString(iBlockDeviceIndex));

            return GetInternal<DiskBlockObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, lFilter, attributes);
        }

        /// <summary>
        /// This function gets the specified list of DiskBlock Objects from a particular storage center
        /// </summary>
        /// <param name="iSystemCom">A connected Storage Center object</param>
        /// <param name="iAttributes">The list of attributes to get (null for default)</param>
        /// <param name="iFilter">Filter to apply to the search (null for none)</param>
        /// <param name="iDoAsync">Is this an asynchronous call?</param>
        /// <returns>A list of DiskBlock Objects (or an empty list)</returns>
        public static List<DiskBlockObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary<String, String> iFilter, bool iDoAsync)
        {
            List<DiskBlockObject> lRetVal = new List<DiskBlockObject>();

            List<XmlNodeList> lResults = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            // There is no null check here, so a null result from GetBulkInternal would throw here
            // rather than yield an empty list.
            foreach (XmlNodeList lNodes in lResults)
            {
                // One object is built per returned node list, in server order.
                lRetVal.Add(new DiskBlockObject(lNodes));
            }

            return lRetVal;
        }

        /// <summary>
        /// A convenience method to call GetBulk with no kv filter.
        /// </summary>
        /// <param name="iSystemCom">A connected storage center object</param>
        /// <param name="iDoAsync">Is this an asynchronous call?</param>
        /// <returns>A list of all DiskBlock objects</returns>
        public static List<DiskBlockObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        /// <summary>
        /// A convenience method to call GetBulk with no sync semantic (default false)
        /// </summary>
        /// <param name="iSystemCom">A connected storage center object</param>
        /// <param name="iFilter">The key value filter to apply to the search</param>
        /// <returns>A list of all DiskBlock objects for the key value filter (or an empty list)</returns>
        public static List<DiskBlockObject> GetBulk(StorageCenter iSystemCom, Dictionary<String, String> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// A convenience method to call GetBulk with no sync semantic (default false) and no kv filter
        /// </summary>
        /// <param name="iSystemCom">A connected storage center object</param>
        /// <param name="iAttributes">The list of attributes to get</param>
        /// <returns>A list of all DiskBlock objects (or an empty list)</returns>
        public static List<DiskBlockObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// A convenience method to call GetBulk with no sync semantic (default false) and no kv filter
        /// </summary>
        /// <param name="iSystemCom">A connected storage center object</param>
        /// <returns>A list of all DiskBlock objects (or an empty list)</returns>
        public static List<DiskBlockObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }


        /// <summary>
        /// attribute The key matches the logical block index of the SCSI device, it counts up from zero. (Database: BlockDeviceIndex)
        /// </summary>
        public UInt32 BlockDeviceIndex
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_BlockDeviceIndex);
            }
        }

        /// <summary>
        /// attribute (Database: Disk)
        /// </summary>
        public UInt32 DiskIndex
        {
            get
            {
                // The property is called DiskIndex but reads the attribute named "Disk".
                return GetAttributeUInt(ATTRIBUTE_Disk);
            }
        }

        /// <summary>
        /// attribute (Database: InUse)
        /// </summary>
        public Boolean InUse
        {
            get
            {
                // InUse maps the raw value 1 to true and 0 to false, and falls back to false for
                // anything else.
                return GetAttributeBool(ATTRIBUTE_InUse, 1, 0, false);
            }
        }

        /// <summary>
        /// attribute (Database: OperStatus)
        /// </summary>
        public OperStatus OperStatus
        {
            get
            {
                return (OperStatus)GetAttributeInt(ATTRIBUTE_OperStatus);
            }
        }

        /// <summary>
        /// attribute Storage System assigned SCSI ID (Database: SCSIDeviceID)
        /// </summary>
        public UInt32 SCSIDeviceID
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_SCSIDeviceID);
            }
            set
            {
                // SCSIDeviceID is the only settable attribute here, and setting it changes only
                // this local object.
                SetAttributeUInt(ATTRIBUTE_SCSIDeviceID, value);
            }
        }

        /// <summary>
        /// attribute Looking for unique text string from ScDiskObject. (Database: UniqueHWID)
        /// </summary>
        public String UniqueHWID
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_UniqueHWID);
            }
        }
    }
}
