using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using StorageCenterAPI.Logging;
using StorageCenterAPI.XML;

// This file was generated with the APIGenerator on 08/23/2016 08:31:27.

namespace StorageCenterAPI.Disk
{
    /// <summary>
    /// The Disk Class lists a particular class of disk supported by this version. It contains information that can be used to determine which vendor drives and what the default values will be according to the vendor inquiry data. The values can be changed as system resources are changed or a better suggestion comes from the vendor. You can override the drive class and property values with values in a drive class association if there is a need.
    /// </summary>
    public class DiskClassObject : GalnorenObject
    {
        /// <summary>
        /// The key matches the index in the list of classes that is maintained by Data Management and is displayed in VMMGR2. The first drive is zero. (Database: Index)
        /// </summary>
        public static readonly String ATTRIBUTE_Index = "Index";
        /// <summary>
        /// The 10 character name provided by the vendor. (Database: Name)
        /// </summary>
        public static readonly String ATTRIBUTE_Name = "Name";
        /// <summary>
        /// Represents the drive type  returned from the firmware. (Database: Value)
        /// </summary>
        public static readonly String ATTRIBUTE_Value = "Value";

        /// <summary>
        /// Object type, used for generic calls (not used in normal scenarios)
        /// </summary>
        protected static readonly String OBJECT_TYPE = "DISKCLASS";
        /// <summary>
        /// Object's second part type, used for generic calls (not used in normal scenarios)
        /// </summary>
        protected static readonly String OBJECT_SUBTYPE;
        /// <summary>
        /// Objects' root node from the return xml (not including the <? ?> node)
        /// </summary>
        protected static readonly String OBJECT_XML_KEY = "DiskClass";

        /// <summary>
        /// This function gets the object type for this object, used in superclass code or for internal utility functions.
        /// </summary>
        /// <returns>The internal object type</returns>
        protected override String GetObjectType()
        {
            // DISKCLASS is used with a null subtype, so disk classes are addressed by type alone.
            return OBJECT_TYPE;
        }

        /// <summary>
        /// This function gets the object subtype for this object, used in superclass code or for internal utility functions.
        /// </summary>
        /// <returns>The internal object subtype</returns>
        protected override String GetObjectSubtype()
        {
            // OBJECT_SUBTYPE is never assigned, so this returns null.
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Returns the object's primary key attribute
        /// </summary>
        /// <returns>A list of keys</returns>
        protected override List<String> GetKeyAttributes()
        {
            // Index alone is the key; Get filters on it.
            List<String> lRetVal = new List<string>(1);
            lRetVal.Add(ATTRIBUTE_Index);
            return lRetVal;
        }

        /// <summary>
        /// Constructor for a DiskClass
        /// </summary>
        /// <param name="iNodes">List of nodes returned from API Call</param>
        private DiskClassObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        /// <summary>
        /// This function gets a new DiskClassObject and collect the parameters of that DiskClass
        /// </summary>
        /// <param name="iSystemCom">A connected storage center object</param>
        /// <returns>A new DiskClassObject</returns>
        public static DiskClassObject Get(StorageCenter iSystemCom, UInt32 iIndex, params String[] attributes)
        {
            Dictionary<String, String> lFilter = new Dictionary<String, String>(1);
            // The index is sent as decimal text, for example 2 becomes "2".
            lFilter.Add(ATTRIBUTE_Index, Convert.ToString(iIndex));

            return GetInternal<DiskClassObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, lFilter, attributes);
        }

        /// <summary>
        /// This function gets the specified list of DiskClass Objects from a particular storage center
        /// </summary>
        /// <param name="iSystemCom">A connected Storage Center object</param>
        /// <param name="iAttributes">The list of attributes to get (null for default)</param>
        /// <param name="iFilter">Filter to apply to the search (null for none)</param>
        /// <param name="iDoAsync">Is this an asynchronous call?</param>
        /// <returns>A list of DiskClass Objects (or an empty list)</returns>
        public static List<DiskClassObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary<String, String> iFilter, bool iDoAsync)
        {
            List<DiskClassObject> lRetVal = new List<DiskClassObject>();

            // Null attributes and filter return every disk class.
            List<XmlNodeList> lResults = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            // There is no null check here, so a null result from GetBulkInternal would throw here
            // rather than yield an empty list.
            foreach (XmlNodeList lNodes in lResults)
            {
                lRetVal.Add(new DiskClassObject(lNodes));
            }

            return lRetVal;
        }

        /// <summary>
        /// A convenience method to call GetBulk with no kv filter.
        /// </summary>
        /// <param name="iSystemCom">A connected storage center object</param>
        /// <param name="iDoAsync">Is this an asynchronous call?</param>
        /// <returns>A list of all DiskClass objects</returns>
        public static List<DiskClassObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        /// <summary>
        /// A convenience method to call GetBulk with no sync semantic (default false)
        /// </summary>
        /// <param name="iSystemCom">A connected storage center object</param>
        /// <param name="iFilter">The key value filter to apply to the search</param>
        /// <returns>A list of all DiskClass objects for the key value filter (or an empty list)</returns>
        public static List<DiskClassObject> GetBulk(StorageCenter iSystemCom, Dictionary<String, String> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// A convenience method to call GetBulk with no sync semantic (default false) and no kv filter
        /// </summary>
        /// <param name="iSystemCom">A connected storage center object</param>
        /// <param name="iAttributes">The list of attributes to get</param>
        /// <returns>A list of all DiskClass objects (or an empty list)</returns>
        public static List<DiskClassObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// A convenience method to call GetBulk with no sync semantic (default false) and no kv filter
        /// </summary>
        /// <param name="iSystemCom">A connected storage center object</param>
        /// <returns>A list of all DiskClass objects (or an empty list)</returns>
        public static List<DiskClassObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        /// <summary>
        /// A convenience method to call GetBulk with no sync semantic (default false) but with regexp filter
        /// </summary>
        /// <param name="iSystemCom">A connected storage center object</param>
        /// <param name="iFilter">The list of regexp filters to apply to the search</param>
        /// <returns>A list of all DiskClass objects (or an empty list)</returns>
        public static List<DiskClassObject> GetBulkRegEx(StorageCenter iSystemCom, List<XMLFilter> iFilter)
        {
            List<DiskClassObject> lRetVal = new List<DiskClassObject>();

            // The regex variant always asks for default attributes and runs synchronously; the
            // filters are XMLFilter objects, not key-value pairs.
            List<XmlNodeList> lResults = GetBulkInternalRegEx(iSystemCom, null, iFilter, false, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            // There is no null check here either, so a null result from the regex lookup would
            // throw here rather than yield an empty list.
            foreach (XmlNodeList lNodes in lResults)
            {
                lRetVal.Add(new DiskClassObject(lNodes));
            }

            return lRetVal;
        }


        /// <summary>
        /// attribute The key matches the index in the list of classes that is maintained by Data Management and is displayed in VMMGR2. The first drive is zero. (Database: Index)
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
        /// attribute Represents the drive type  returned from the firmware. (Database: Value)
        /// </summary>
        public UInt32 Value
        {
            get
            {
                // Value is the raw unsigned drive-type code as returned.
                return GetAttributeUInt(ATTRIBUTE_Value);
            }
        }
    }
}
