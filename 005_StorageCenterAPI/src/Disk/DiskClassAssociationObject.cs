using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using StorageCenterAPI.Logging;

// This file was generated with the APIGenerator on 08/23/2016 08:31:26.

namespace StorageCenterAPI.Disk
{
    /// <summary>
    /// The DiskClass provides the mapping from a disk class to personality options.
    /// </summary>
    public class DiskClassAssociationObject : GalnorenObject
    {
        /// <summary>
        /// The key matches the index in the association table that is maintained by Data Management and is displayed in VMMGR2. The first drive is zero. (Database: Index)
        /// </summary>
        public static readonly String ATTRIBUTE_Index = "Index";
        /// <summary>
        /// The 10 character name provided by the vendor. (Database: Name)
        /// </summary>
        public static readonly String ATTRIBUTE_Name = "Name";
        /// <summary>
        /// Drive type returned from the firmware. (Database: ClassIndex)
        /// </summary>
        public static readonly String ATTRIBUTE_ClassIndex = "ClassIndex";
        /// <summary>
        /// Manufacturer and vendor ID attribute. (Database: VendorId)
        /// </summary>
        public static readonly String ATTRIBUTE_VendorId = "VendorId";
        /// <summary>
        /// Model number. (Database: ProductId)
        /// </summary>
        public static readonly String ATTRIBUTE_ProductId = "ProductId";
        /// <summary>
        /// Generation number for VSeries. SC installations have undefined generation numbers. (Database: Generation)
        /// </summary>
        public static readonly String ATTRIBUTE_Generation = "Generation";
        /// <summary>
        /// This is the revision of the drive. (Database: ProductRev)
        /// </summary>
        public static readonly String ATTRIBUTE_ProductRev = "ProductRev";
        /// <summary>
        /// VM Access Method for loading drive firmware. (Database: FWLoadClass)
        /// </summary>
        public static readonly String ATTRIBUTE_FWLoadClass = "FWLoadClass";
        /// <summary>
        /// Associated firmware file name. (Database: FirmwareFile)
        /// </summary>
        public static readonly String ATTRIBUTE_FirmwareFile = "FirmwareFile";
        /// <summary>
        /// Suggested .  It is a recommendation, it is not enforced here. (Database: QDepth)
        /// </summary>
        public static readonly String ATTRIBUTE_QDepth = "QDepth";
        /// <summary>
        /// Tiering storage type (Database: DiskType)
        /// </summary>
        public static readonly String ATTRIBUTE_DiskType = "DiskType";

        /// <summary>
        /// Object type, used for generic calls (not used in normal scenarios)
        /// </summary>
        protected static readonly String OBJECT_TYPE = "DiskManager";
        /// <summary>
        /// Object's second part type, used for generic calls (not used in normal scenarios)
        /// </summary>
        protected static readonly String OBJECT_SUBTYPE = "DiskClassAssociation";
        /// <summary>
        /// Objects' root node from the return xml (not including the <? ?> node)
        /// </summary>
        protected static readonly String OBJECT_XML_KEY = "DiskClassAssociation";

        /// <summary>
        /// This function gets the object type for this object, used in superclass code or for internal utility functions.
        /// </summary>
        /// <returns>The internal object type</returns>
        protected override String GetObjectType()
        {
            // Associations live under DiskManager like catalogs, with their own subtype.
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
            // Index alone is the key; it counts from zero in the association table.
            List<String> lRetVal = new List<string>(1);
            lRetVal.Add(ATTRIBUTE_Index);
            return lRetVal;
        }

        /// <summary>
        /// Constructor for a DiskClassAssociation
        /// </summary>
        /// <param name="iNodes">List of nodes returned from API Call</param>
        private DiskClassAssociationObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        /// <summary>
        /// This function gets a new DiskClassAssociationObject and collect the parameters of that DiskClassAssociation
        /// </summary>
        /// <param name="iSystemCom">A connected storage center object</param>
        /// <returns>A new DiskClassAssociationObject</returns>
        public static DiskClassAssociationObject Get(StorageCenter iSystemCom, UInt32 iIndex, params String[] attributes)
        {
            Dictionary<String, String> lFilter = new Dictionary<String, String>(1);
            // The index is sent as decimal text, for example 0 becomes "0" for the first entry.
            lFilter.Add(ATTRIBUTE_Index, Convert.ToString(iIndex));

            return GetInternal<DiskClassAssociationObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, lFilter, attributes);
        }

        /// <summary>
        /// This function gets the specified list of DiskClassAssociation Objects from a particular storage center
        /// </summary>
        /// <param name="iSystemCom">A connected Storage Center object</param>
        /// <param name="iAttributes">The list of attributes to get (null for default)</param>
        /// <param name="iFilter">Filter to apply to the search (null for none)</param>
        /// <param name="iDoAsync">Is this an asynchronous call?</param>
        /// <returns>A list of DiskClassAssociation Objects (or an empty list)</returns>
        public static List<DiskClassAssociationObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary<String, String> iFilter, bool iDoAsync)
        {
            List<DiskClassAssociationObject> lRetVal = new List<DiskClassAssociationObject>();

            // Null attributes and filter return every entry in the association table.
            List<XmlNodeList> lResults = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            // There is no null check here, so a null result from GetBulkInternal would throw here
            // rather than yield an empty list.
            foreach (XmlNodeList lNodes in lResults)
            {
                // One association object is built per returned node list, in server order.
                lRetVal.Add(new DiskClassAssociationObject(lNodes));
            }

            return lRetVal;
        }

        /// <summary>
        /// A convenience method to call GetBulk with no kv filter.
        /// </summary>
        /// <param name="iSystemCom">A connected storage center object</param>
        /// <param name="iDoAsync">Is this an asynchronous call?</param>
        /// <returns>A list of all DiskClassAssociation objects</returns>
        public static List<DiskClassAssociationObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        /// <summary>
        /// A convenience method to call GetBulk with no sync semantic (default false)
        /// </summary>
        /// <param name="iSystemCom">A connected storage center object</param>
        /// <param name="iFilter">The key value filter to apply to the search</param>
        /// <returns>A list of all DiskClassAssociation objects for the key value filter (or an empty list)</returns>
        public static List<DiskClassAssociationObject> GetBulk(StorageCenter iSystemCom, Dictionary<String, String> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// A convenience method to call GetBulk with no sync semantic (default false) and no kv filter
        /// </summary>
        /// <param name="iSystemCom">A connected storage center object</param>
        /// <param name="iAttributes">The list of attributes to get</param>
        /// <returns>A list of all DiskClassAssociation objects (or an empty list)</returns>
        public static List<DiskClassAssociationObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// A convenience method to call GetBulk with no sync semantic (default false) and no kv filter
        /// </summary>
        /// <param name="iSystemCom">A connected storage center object</param>
        /// <returns>A list of all DiskClassAssociation objects (or an empty list)</returns>
        public static List<DiskClassAssociationObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }


        /// <summary>
        /// attribute The key matches the index in the association table that is maintained by Data Management and is displayed in VMMGR2. The first drive is zero. (Database: Index)
        /// </summary>
        public UInt32 Index
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Index);
            }
        }

        /// <summary>
        /// attribute The 10 character name provided by the vendor. (Database: Name)
        /// </summary>
        public String Name
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_Name);
            }
        }

        /// <summary>
        /// attribute Drive type returned from the firmware. (Database: ClassIndex)
        /// </summary>
        public UInt32 ClassIndex
        {
            get
            {
                // ClassIndex is a number; matching it to a DiskClassObject by its Index is left to
                // the caller.
                return GetAttributeUInt(ATTRIBUTE_ClassIndex);
            }
        }

        /// <summary>
        /// attribute Manufacturer and vendor ID attribute. (Database: VendorId)
        /// </summary>
        public String VendorID
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_VendorId);
            }
        }

        /// <summary>
        /// attribute Model number. (Database: ProductId)
        /// </summary>
        public String ProductID
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_ProductId);
            }
        }

        /// <summary>
        /// attribute Generation number for VSeries. SC installations have undefined generation numbers. (Database: Generation)
        /// </summary>
        public String Generation
        {
            get
            {
                // Generation is read as text, not a number, and the source comment says it may be
                // undefined.
                return GetAttributeString(ATTRIBUTE_Generation);
            }
        }

        /// <summary>
        /// attribute This is the revision of the drive. (Database: ProductRev)
        /// </summary>
        public String ProductRevision
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_ProductRev);
            }
        }

        /// <summary>
        /// attribute VM Access Method for loading drive firmware. (Database: FWLoadClass)
        /// </summary>
        public String FirmwareLoadClass
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_FWLoadClass);
            }
        }

        /// <summary>
        /// attribute Associated firmware file name. (Database: FirmwareFile)
        /// </summary>
        public String FirmwareFile
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_FirmwareFile);
            }
        }

        /// <summary>
        /// attribute Suggested .  It is a recommendation, it is not enforced here. (Database: QDepth)
        /// </summary>
        public UInt32 QDepth
        {
            get
            {
                // QDepth is only a suggestion; the code here does not apply it to any queue.
                return GetAttributeUInt(ATTRIBUTE_QDepth);
            }
        }

        /// <summary>
        /// attribute Tiering storage type (Database: DiskType)
        /// </summary>
        public DiskType DiskType
        {
            get
            {
                // DiskType is cast from the raw integer without a range check.
                return (DiskType)GetAttributeInt(ATTRIBUTE_DiskType);
            }
        }
    }
}
