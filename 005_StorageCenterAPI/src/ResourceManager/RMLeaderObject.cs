using System;
using System.Collections.Generic;
using System.Xml;
using StorageCenterAPI.Logging;


namespace StorageCenterAPI.ResourceManager
{
    /// <summary>
    /// A class to hold the Resource Manager Leader Object.
    /// Provides the status of the Resource Manager Leader.
    /// </summary>
    public class RMLeaderObject : GalnorenObject
    {
        #region Definitions
        // Definitions should always be immediately after all class variables.

        // Representation of object type defined in GetObjectType()
        protected static readonly String OBJECT_TYPE = "ResourceManager";

        // Representation of object subtype defined in GetObjectSubtype()
        protected static readonly String OBJECT_SUBTYPE = "LeaderResourceManager";

        // Based on object type, this definition must be defined on all types.
        protected static readonly String OBJECT_XML_KEY = OBJECT_SUBTYPE;

        /// <summary>
        /// These map to the fields of the LeaderResourceManager subtype.
        /// </summary>
        public static readonly String ATTRIBUTE_EventsProcessed = "EventsProcessed";
        public static readonly String ATTRIBUTE_Index = "Index";
        public static readonly String ATTRIBUTE_Leader = "Leader";
        public static readonly String ATTRIBUTE_LeaderExists = "LeaderExists";
        public static readonly String ATTRIBUTE_UnknownMessages = "UnknownMessages";
        #endregion
        #region GetMethods
        // New keys may need to be added here for each object subtype.
        protected override String GetObjectType()
        {
            // The type is ResourceManager. The leader subtype narrows which objects are returned.
            return OBJECT_TYPE;
        }
        protected override String GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        // List of keys that can be used to specify the object.
        protected override List<String> GetKeyAttributes()
        {
            // Index is the only key attribute.
            List<String> validAttributes = new List<string>(1);
            validAttributes.Add(ATTRIBUTE_Index);
            return validAttributes;
        }

        /// <summary>
        /// This should never be called directly rather thru the Get(SCServerObject iServer, Dictionary &lt; String, String &gt; iFilter) which
        /// constructs the attributes specific to this object.
        /// </summary>
        private RMLeaderObject(XmlNodeList iNodes)
            : base(iNodes)
        { }

        /// <summary>
        /// Gets the object in the system.  The storage center object is used to get the system communication class
        /// and the index is used to specify the object.
        /// </summary>
        /// <param name="iSystemCom">Specifies the storage center object.</param>
        /// <param name="iIndex">Specifies the index of the object.</param>
        /// <returns>RMLeader on success, null on failure.</returns>
        public static RMLeaderObject Get(StorageCenter iSystemCom, UInt32 iIndex, params String[] attributes)
        {
            Dictionary<String, String> filter = new Dictionary<String, String>(1);
            // The filter holds just the key, as decimal text.
            filter.Add(ATTRIBUTE_Index, iIndex.ToString());

            // The XML key equals the subtype, so the returned nodes are picked by the subtype
            // name.
            return GetInternal<RMLeaderObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, filter, attributes);
        }


        /// <summary>
        /// Will return all the RMLeaderObjects instances that meet the filter and required attributes.
        /// This method will return the objects in the storage center and if iAttributes is null, all attributes of each object.
        /// If iDoSync is true it will also synchronize all objects that do not meet the required attributes.
        /// </summary>
        /// <param name="iSystemCom">Specifies the storage center object.</param>
        /// <param name="iAttributes">Specifies the attributes that are required within the objects.</param>
        /// <param name="iFilter">Specifies the conditions that one object must match.</param>
        /// <param name="iDoSync">Specifies if any planned attributes are to be synchronized in each of the objects.</param>
        /// <returns>A list of RMLeaderObjects instances on success, null on failure.</returns>
        public static List<RMLeaderObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary<String, String> iFilter, Boolean iDoSync)
        {
            List<RMLeaderObject> objects = new List<RMLeaderObject>();
            // One wrapper is made per returned node list, in the order the system gives them.
            List<XmlNodeList> listResults = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoSync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            foreach (XmlNodeList node in listResults)
            {
                objects.Add(new RMLeaderObject(node));
            }
            return objects;
        }

        /// <summary>
        /// Will return all the RMLeaderObject instances that meet the filter and required attributes.
        /// This method will use default attributes defined in each object.
        /// </summary>
        /// <param name="iSystemCom">Specifies the storage center object.</param>
        /// <param name="iDoSync">Specifies if all planned attributes are to be synchronized in each of the objects.</param>
        /// <returns>A list of RMLeaderObjects instances on success, null on failure.</returns>
        public static List<RMLeaderObject> GetBulk(StorageCenter iSystemCom, Boolean iDoSync)
        {
            // No attribute list and no filter, so every leader entry is returned with the default
            // attributes.
            return GetBulk(iSystemCom, null, null, iDoSync);
        }

        /// <summary>
        /// Will return all the RMLeaderObjects instances that meet the filter and required attributes.
        /// This method will use default attributes defined in each object and will not do a full synchronization.
        /// </summary>
        /// <param name="iSystemCom">Specifies the storage center object.</param>
        /// <param name="iFilter">Specifies the conditions that one object must match.</param>
        /// <returns>A list of RMLeaderObjects instances on success, null on failure.</returns>
        public static List<RMLeaderObject> GetBulk(StorageCenter iSystemCom, Dictionary<String, String> iFilter)
        {
            // Sync is always off here. Only the entries that pass the filter are returned.
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// Will return all the RMLeaderObjects istances that meet the required attributes.
        /// This method will not do a full synchronization and will include no filters.
        /// </summary>
        /// <param name="iSystemCom">Specifies the storage center object.</param>
        /// <param name="iAttributes">Specifies the attributes that are required within the objects.</param>
        /// <returns>A list of RMLeaderObjects instances on success, null on failure.</returns>
        public static List<RMLeaderObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes)
        {
            // No filter and no sync. Only the named attributes are asked for.
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// Will return all the RMLeaderObjects instances.
        /// This method will use default attributes defined in each object and will not do a full synchronization and will include no filters.
        /// </summary>
        /// <param name="iSystemCom">Specifies the storage center object.</param>
        /// <returns>A list of RMLeaderObjects instances on success, null on failure.</returns>
        public static List<RMLeaderObject> GetBulk(StorageCenter iSystemCom)
        {
            // Returns every leader entry with default attributes.
            return GetBulk(iSystemCom, null, null, false);
        }
        #endregion

        #region Properties


        /// <summary>
        /// How many Resource Manager events the resource manager leader processed.
        /// </summary>
        public UInt32 EventsProcessed
        {
            get
            {
                // Read-only counter reported by the system.
                return GetAttributeUInt(ATTRIBUTE_EventsProcessed);
            }
        }

        /// <summary>
        /// Index of node upon which the leader executes.
        /// </summary>
        public Int32 Index
        {
            get
            {
                // A signed Int32, while Get takes a UInt32 index.
                return GetAttributeInt(ATTRIBUTE_Index);
            }
        }

        /// <summary>
        /// A value indicating whether the Resource Manager thread is the Leader.
        /// </summary>
        public Boolean Leader
        {
            set
            {
                // Stored as 1 for true and 0 for false.
                SetAttributeBool(ATTRIBUTE_Leader, value, 1, 0);
            }
            get
            {
                // A value that is missing, or that is neither 1 nor 0, reads as false.
                return GetAttributeBool(ATTRIBUTE_Leader, 1, 0, false);
            }
        }

        /// <summary>
        /// A value indicating whether a Resource Manager Leader exists.
        /// </summary>
        public Boolean LeaderExists
        {
            set
            {
                SetAttributeBool(ATTRIBUTE_LeaderExists, value, 1, 0);
            }
            get
            {
                // 1 means true; a missing value or any other value reads as false.
                return GetAttributeBool(ATTRIBUTE_LeaderExists, 1, 0, false);
            }
        }

        /// <summary>
        /// How many events the resource manager started out not knowing how to process.
        /// </summary>
        public UInt32 UnknownMessages
        {
            get
            {
                // Read-only counter reported by the system.
                return GetAttributeUInt(ATTRIBUTE_UnknownMessages);
            }
        }


        #endregion
    }
}
