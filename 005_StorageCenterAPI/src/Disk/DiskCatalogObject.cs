using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using StorageCenterAPI.Logging;

// This file was generated with the APIGenerator on 11/30/2016 09:08:30.

namespace StorageCenterAPI.Disk
{
    /// <summary>
    /// The ScDiskCatalog represents an allocation of catalog space on a disk. The (DiskIndex, CatalogIndex) tuple uniquely identifies a ScDiskCatalog. This object does not support a secondary (description) method.
    /// This method is used to retrieve ScDiskCatalog instances associated with any visible disk drive. To retrieve specific ScDiskCatalog instances from the storage server, add a "Disk: diskIndex" argument.
    /// To retrieve an individual ScDiskCatalog describing a single allocation, append a "/catalog/N" to the query string http://sc_system_name:3033/StorageCenter/ScServer/DiskManager/Disk?functionObjectAttrs, this returns an ScDiskCatalog. To retrieve all allocations on the Storage Center, use http://sc_system_name:3033/StorageCenter/ScServer/DiskManager.
    /// Example: http://sc_system_name:3033/StorageCenter/ScServer/DiskManager/Disk?CatalogIndex:12
    /// </summary>
    public class DiskCatalogObject : GalnorenObject
    {
        /// <summary>
        /// Number of entries in the table. (Database: CatalogIndex)
        /// </summary>
        public static readonly String ATTRIBUTE_CatalogIndex = "CatalogIndex";
        /// <summary>
        /// The owning disk. Foreign key for a ScDisk object. (Database: Disk)
        /// </summary>
        public static readonly String ATTRIBUTE_Disk = "Disk";
        /// <summary>
        /// Non-database attribute
        /// </summary>
        public static readonly String ATTRIBUTE_Handle = "Handle";
        /// <summary>
        /// Extent of catalog on disk (Database: NumBlocks)
        /// </summary>
        public static readonly String ATTRIBUTE_NumBlocks = "NumBlocks";
        /// <summary>
        /// Bias offset of catalog on disk from the start of the volume. (Database: Offset)
        /// </summary>
        public static readonly String ATTRIBUTE_Offset = "Offset";
        /// <summary>
        /// Get: Subsystem ID, Set: Subsytem ID + Type (Database: SubsystemID)
        /// </summary>
        public static readonly String ATTRIBUTE_SubsystemID = "SubsystemID";
        /// <summary>
        /// Catalog type. (Database: Type)
        /// </summary>
        public static readonly String ATTRIBUTE_Type = "Type";

        /// <summary>
        /// Object type, used for generic calls (not used in normal scenarios)
        /// </summary>
        protected static readonly String OBJECT_TYPE = "DiskManager";
        /// <summary>
        /// Object's second part type, used for generic calls (not used in normal scenarios)
        /// </summary>
        protected static readonly String OBJECT_SUBTYPE = "Catalog";
        /// <summary>
        /// Objects' root node from the return xml (not including the <? ?> node)
        /// </summary>
        protected static readonly String OBJECT_XML_KEY = "Catalog";

        /// <summary>
        /// This function gets the object type for this object, used in superclass code or for internal utility functions.
        /// </summary>
        /// <returns>The internal object type</returns>
        protected override String GetObjectType()
        {
            // DiskManager with subtype Catalog addresses catalogs, unlike the DISK type used by
            // allocations and block devices.
            return OBJECT_TYPE;
        }

        /// <summary>
        /// This function gets the object subtype for this object, used in superclass code or for internal utility functions.
        /// </summary>
        /// <returns>The internal object subtype</returns>
        protected override String GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Returns the object's primary key attribute
        /// </summary>
        /// <returns>A list of keys</returns>
        protected override List<String> GetKeyAttributes()
        {
            // The key is (Disk, CatalogIndex), and DeleteObject identifies the catalog it removes
            // by this pair.
            List<String> lRetVal = new List<string>(2);
            lRetVal.Add(ATTRIBUTE_Disk);
            lRetVal.Add(ATTRIBUTE_CatalogIndex);
            return lRetVal;
        }

        /// <summary>
        /// Constructor for a DiskCatalog
        /// </summary>
        /// <param name="iNodes">List of nodes returned from API Call</param>
        private DiskCatalogObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        /// <summary>
        /// This function gets a new DiskCatalogObject and collect the parameters of that DiskCatalog
        /// </summary>
        /// <param name="iSystemCom">A connected storage center object</param>
        /// <returns>A new DiskCatalogObject</returns>
        public static DiskCatalogObject Get(StorageCenter iSystemCom, UInt32 iDiskIndex, Int32 iCatalogIndex, params String[] attributes)
        {
            Dictionary<String, String> lFilter = new Dictionary<String, String>(2);
            // The disk key goes under "Disk", the name this object type uses for its owning disk.
            lFilter.Add(ATTRIBUTE_Disk, Convert.ToString(iDiskIndex));
            // The catalog index is signed here but read as UInt32 by the property, so callers
            // should keep it non-negative.
            lFilter.Add(ATTRIBUTE_CatalogIndex, Convert.ToString(iCatalogIndex));

            return GetInternal<DiskCatalogObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, lFilter, attributes);
        }

        /// <summary>
        /// This function gets the specified list of DiskCatalog Objects from a particular storage center
        /// </summary>
        /// <param name="iSystemCom">A connected Storage Center object</param>
        /// <param name="iAttributes">The list of attributes to get (null for default)</param>
        /// <param name="iFilter">Filter to apply to the search (null for none)</param>
        /// <param name="iDoAsync">Is this an asynchronous call?</param>
        /// <returns>A list of DiskCatalog Objects (or an empty list)</returns>
        public static List<DiskCatalogObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary<String, String> iFilter, bool iDoAsync)
        {
            List<DiskCatalogObject> lRetVal = new List<DiskCatalogObject>();

            // Null attributes and filter request default attributes for all catalogs on the array.
            List<XmlNodeList> lResults = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            // There is no null check here, so a null result from GetBulkInternal would throw here
            // rather than yield an empty list.
            foreach (XmlNodeList lNodes in lResults)
            {
                lRetVal.Add(new DiskCatalogObject(lNodes));
            }

            return lRetVal;
        }

        /// <summary>
        /// A convenience method to call GetBulk with no kv filter.
        /// </summary>
        /// <param name="iSystemCom">A connected storage center object</param>
        /// <param name="iDoAsync">Is this an asynchronous call?</param>
        /// <returns>A list of all DiskCatalog objects</returns>
        public static List<DiskCatalogObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        /// <summary>
        /// A convenience method to call GetBulk with no sync semantic (default false)
        /// </summary>
        /// <param name="iSystemCom">A connected storage center object</param>
        /// <param name="iFilter">The key value filter to apply to the search</param>
        /// <returns>A list of all DiskCatalog objects for the key value filter (or an empty list)</returns>
        public static List<DiskCatalogObject> GetBulk(StorageCenter iSystemCom, Dictionary<String, String> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// A convenience method to call GetBulk with no sync semantic (default false) and no kv filter
        /// </summary>
        /// <param name="iSystemCom">A connected storage center object</param>
        /// <param name="iAttributes">The list of attributes to get</param>
        /// <returns>A list of all DiskCatalog objects (or an empty list)</returns>
        public static List<DiskCatalogObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// A convenience method to call GetBulk with no sync semantic (default false) and no kv filter
        /// </summary>
        /// <param name="iSystemCom">A connected storage center object</param>
        /// <returns>A list of all DiskCatalog objects (or an empty list)</returns>
        public static List<DiskCatalogObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        /// <summary>
        /// A convenience method to call Delete
        /// </summary>
        /// <param name="iSystemCom">A connected StorageCenter object where this object is stored.</param>
        /// <returns>False on error, true otherwise</returns>
        public Boolean DeleteObject(StorageCenter iSystemCom)
        {
            // The delete removes this catalog on the array; the local object remains and holds
            // stale data afterwards.
            return DeleteObjectGeneric(iSystemCom);
        }


        /// <summary>
        /// A convenience function to delete all of the DiskCatalog in a given storage center
        /// </summary>
        /// <param name="iSystemCom">A connected Storage Center object</param>
        /// <returns>False on error, true otherwise</returns>
        public static Boolean DeleteAll(StorageCenter iSystemCom)
        {
            // Starts at true so the result stays true only if every delete succeeds; with no
            // catalogs the result is true.
            Boolean lRetVal = true;

            // Fetches all catalogs with no filter, so every catalog on every disk is deleted.
            List<DiskCatalogObject> lDiskCatalogs = GetBulk(iSystemCom);

            // GetBulk as shown always returns a list, so this null branch is only reached if that
            // changes.
            if (lDiskCatalogs == null)
            {
                Logger.WriteError("Error getting DiskCatalogObjects from system");
                return false;
            }

            foreach (DiskCatalogObject lDiskCatalog in lDiskCatalogs)
            {
                // The &= keeps going after a failed delete, so each catalog is still tried and any
                // single failure makes the result false.
                lRetVal &= lDiskCatalog.DeleteObject(iSystemCom);
            }

            return lRetVal;
        }


        /// <summary>
        /// attribute Number of entries in the table. (Database: CatalogIndex)
        /// </summary>
        public UInt32 CatalogIndex
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_CatalogIndex);
            }
        }

        /// <summary>
        /// attribute The owning disk. Foreign key for a ScDisk object. (Database: Disk)
        /// </summary>
        public UInt32 DiskIndex
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Disk);
            }
        }

        /// <summary>
        /// attribute Non-database attribute
        /// </summary>
        public UInt32 Handle
        {
            get
            {
                // Handle is not stored in the database, so it may not be returned when an
                // attribute list is given.
                return GetAttributeUInt(ATTRIBUTE_Handle);
            }
        }

        /// <summary>
        /// attribute Extent of catalog on disk (Database: NumBlocks)
        /// </summary>
        public UInt32 NumberOfBlocks
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_NumBlocks);
            }
        }

        /// <summary>
        /// attribute Bias offset of catalog on disk from the start of the volume. (Database: Offset)
        /// </summary>
        public UInt32 Offset
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Offset);
            }
        }

        /// <summary>
        /// attribute Get: Subsystem ID, Set: Subsytem ID + Type (Database: SubsystemID)
        /// </summary>
        public Subsystem SubsystemID
        {
            get
            {
                // The raw value is read as unsigned and cast to Subsystem; the source comment says
                // set values also carry the type.
                return (Subsystem)GetAttributeUInt(ATTRIBUTE_SubsystemID);
            }
        }

        /// <summary>
        /// attribute Catalog type. (Database: Type)
        /// </summary>
        public DiskCatalogType Type
        {
            get
            {
                // Type is cast to DiskCatalogType with no range check.
                return (DiskCatalogType)GetAttributeInt(ATTRIBUTE_Type);
            }
        }
    }
}
