namespace StorageCenterAPI.User
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using StorageCenterAPI.XML;

    /// <summary>
    /// Wraps one per-user preference record. A record is identified by the pair UserIndex and
    /// PrefsIndex, so both are needed to fetch or update a single entry.
    /// </summary>
    public class UserPrefsObject : GalnorenObject
    {
        /// <summary>
        /// OBJECT_TYPE and OBJECT_SUBTYPE are sent with every request to select the record kind.
        /// OBJECT_XML_KEY is the element name the bulk and single lookups match in the reply, so it
        /// must equal the server's tag for these records.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "USER";
        protected static readonly string OBJECT_SUBTYPE = "USER_PREFS";
        protected static readonly string OBJECT_XML_KEY = "MCUserPrefs";

        /// <summary>
        /// These names are the attribute keys on the wire. Renaming a constant's value breaks
        /// lookups, filters and setters that use it.
        /// </summary>
        public static readonly string ATTRIBUTE_Notes = "Notes";
        public static readonly string ATTRIBUTE_PrefsIndex = "PrefsIndex";
        public static readonly string ATTRIBUTE_ShortName = "ShortName";
        public static readonly string ATTRIBUTE_UserIndex = "UserIndex";
        public static readonly string ATTRIBUTE_Value = "Value";

        //Deployment template keys.
        public static readonly string USERPREF_DP_Writable_Class_Mask = "WritableClassMask";
        public static readonly string USERPREF_DP_Historical_Class_Mask = "HistoricalClassMask";

        /// <summary>
        /// The values of these preference keys differ in case and spelling ("Writecache" versus
        /// "readcache"). They are matched against stored ShortName values, so keep each one exactly
        /// as written.
        /// </summary>
        public static readonly string USERPREF_Read_Cache = "readcache";
        public static readonly string USERPREF_Write_Cache = "Writecache";
        public static readonly string USERPREF_ReadAhead_Cache = "rcacherastatus";

        public static readonly string USERPREF_Disk_Group_ID = "diskgroupid";
        public static readonly string USERPREF_Disallow_DataPage_Size_Change = "DisallowDataPageSizeChange";
        public static readonly string USERPREF_Redundant_Only = "redundantonly";
        public static readonly string USERPREF_Allow_RAID_10_Replays = "allowraid10replays";
        public static readonly string USERPREF_DPPrompt = "DPPrompt";
        public static readonly string USERPREF_DPTemplateIndex = "DPTemplateIndex";



        /// <summary>
        /// This must be implemented by the subclass to specify its Galnoren type.
        /// </summary>
        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        /// <summary>
        /// This must be implemented by the subclass to specify its Galnoren subtype.
        /// </summary>
        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        //This is a list of attributes that make up the key. 
        protected override List<string> GetKeyAttributes()
        {
            // The order here matches the order the lookup in Get is built: user first, then
            // preference index.
            return new List<string>() { ATTRIBUTE_UserIndex, ATTRIBUTE_PrefsIndex };
        }

        /// <summary>
        /// This constructor is private, to force object construction through the Get method.  The Get method allows errors to be
        /// passed back in the returned object.
        /// </summary>
        private UserPrefsObject(XmlNodeList iNodes) : base(iNodes) { }

        /// <summary>
        /// Gets a UserPrefsObject object from the Galnoren system looking up the object based on the value of its key attributes.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter object that specifies the target Galnoren system.</param>
        /// <param name="iUserIndex">The user index.</param>
        /// <param name="iPrefsIndex">The index of the UserPrefs to get.</param>
        /// <param name="attributes">A list of 0 or more attributes to return</param>
        /// <returns>The GalnorenObject created from the retrieved data. If there is an error, the ErrorCode and ErrorMessage  
        /// properties of the returned GalnorenObject are set.  
        /// </returns>
        public static UserPrefsObject Get(StorageCenter iSystemCom,
                                        int iUserIndex,
                                        uint iPrefsIndex,
                                        params string[] attributes)
        {
            // The capacity of 2 matches the two key attributes. Any missing key would make the
            // lookup ambiguous.
            Dictionary<string, string> lookup = new Dictionary<string, string>(2);
            // iUserIndex is a signed int here, while the UserIndex property and GetBulkUserID use
            // uint. A negative value is sent as text with its minus sign.
            lookup.Add(ATTRIBUTE_UserIndex, iUserIndex.ToString());
            lookup.Add(ATTRIBUTE_PrefsIndex, iPrefsIndex.ToString());

            // Errors come back inside the returned object through its ErrorCode and ErrorMessage,
            // not as an exception.
            return GetInternal<UserPrefsObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, lookup, attributes);
        }

        /// <summary>
        /// Gets a group of UserPrefsObject objects from this storge center.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter object that specifies the target Galnoren system.</param>
        /// <param name="iAttributes">Specify the list of attributes to get. Set to null for the default set.</param>
        /// <param name="iFilter">A dictionary with key value pairs that specify the attribute and value to use to filter the objects returned</param>
        /// <returns>A List of UserPrefsObject objects.</returns>
        public static List<UserPrefsObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoSync)
        {
            List<UserPrefsObject> objectList = new List<UserPrefsObject>();
            // The result is one XmlNodeList per record. Each list becomes one object, so an empty
            // reply yields an empty list rather than null.
            List<XmlNodeList> nodeList = GetBulkInternal(iSystemCom,
                                                     iAttributes,
                                                     iFilter,
                                                     iDoSync,
                                                     OBJECT_TYPE,
                                                     OBJECT_SUBTYPE,
                                                     OBJECT_XML_KEY);
            foreach (XmlNodeList nodes in nodeList)
            {
                objectList.Add(new UserPrefsObject(nodes));
            }
            return objectList;
        }
        #region overloaded bulk methods

        /// <summary>
        /// Gets a group of UserPrefsObject objects from this storge center.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter object that specifies the target Galnoren system.</param>
        /// <param name="iDoSync">Specifies whether to use an async or sync method to retrieve the XML data.</param>
        /// <returns>A List of UserPrefsObject objects.</returns>
        public static List<UserPrefsObject> GetBulk(StorageCenter iSystemCom, bool iDoSync)
        {
            // The flag is forwarded under the name iDoSync, while the other classes call the same
            // position iDoAsync. Its meaning is decided by GetBulkInternal.
            return GetBulk(iSystemCom, null, null, iDoSync);
        }

        /// <summary>
        /// Gets a group of UserPrefsObject objects from this storge center.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter object that specifies the target Galnoren system.</param>
        /// <param name="iFilter">A dictionary with key value pairs that specify the attribute and value to use to filter the objects returned</param>
        /// <returns>A List of UserPrefsObject objects.</returns>
        public static List<UserPrefsObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// Gets a group of UserPrefsObject objects from this storge center.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter object that specifies the target Galnoren system.</param>
        /// <param name="iAttributes">Specify the list of attributes to get. Set to null for the default set.</param>
        /// <returns>A List of UserPrefsObject objects.</returns>
        public static List<UserPrefsObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// Gets a group of UserPrefsObject objects from this storge center.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter object that specifies the target Galnoren system.</param>
        /// <returns>A List of UserPrefsObject objects.</returns>
        public static List<UserPrefsObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        /// <summary>
        /// Get the user pref objects for the user.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter object that specifies the target Galnoren system.</param>
        /// <param name="iUserIndex">The user ID</param>
        /// <returns>A List of user pref objects.</returns>
        public static List<UserPrefsObject> GetBulkUserID(
                        StorageCenter iSystemCom, uint iUserIndex)
        {
            // Only UserIndex is filtered, so every preference row for that user is returned.
            Dictionary<string, string> filter = new Dictionary<string, string>(2);
            filter.Add(ATTRIBUTE_UserIndex, Convert.ToString(iUserIndex));
            return GetBulk(iSystemCom, filter);
        }

        /// <summary>
        /// Get the user pref objects for the current user.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter object that specifies the target Galnoren system.</param>
        /// <returns>A List of user pref objects. If the current user cannot be determined, the returned List is null.</returns>
        public static List<UserPrefsObject> GetBulkCurrentUser(StorageCenter iSystemCom)
        {
            // Null means the current user could not be resolved. The method then returns null, not
            // an empty list, and callers must test for that.
            UserObject thisUser = UserObject.WhoAmI(iSystemCom);
            if (thisUser == null) { return null; }

            return GetBulkUserID(iSystemCom, thisUser.Index);
        }

        #endregion

        #region attribute properties

        /// <summary>
        /// Gets/sets the Notes attribute.
        /// Supported on Client: Create, Update
        /// 
        /// </summary>
        public string Notes
        {
            get { return GetAttributeString(ATTRIBUTE_Notes); }
            set { SetAttributeString(ATTRIBUTE_Notes, value); }
        }
        /// <summary>
        /// Gets the Index attribute.
        /// 
        /// </summary>
        public uint PrefsIndex
        {
            // This is read-only because it forms part of the record key.
            get { return GetAttributeUInt(ATTRIBUTE_PrefsIndex); }
        }
        /// <summary>
        /// Gets/sets the Short Name attribute.
        /// Supported on Client: Create, Update
        /// 
        /// </summary>
        public string ShortName
        {
            get { return GetAttributeString(ATTRIBUTE_ShortName); }
            set { SetAttributeString(ATTRIBUTE_ShortName, value); }
        }
        /// <summary>
        /// Gets the User Index attribute.
        /// 
        /// </summary>
        public uint UserIndex
        {
            // This is read-only because it forms part of the record key.
            get { return GetAttributeUInt(ATTRIBUTE_UserIndex); }
        }
        /// <summary>
        /// Gets/sets the Value attribute.
        /// Supported on Client: Create, Update
        /// 
        /// </summary>
        public string Value
        {
            get { return GetAttributeString(ATTRIBUTE_Value); }
            set { SetAttributeString(ATTRIBUTE_Value, value); }
        }

        #endregion
    }
}
