using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using StorageCenterAPI.XML;
using StorageCenterAPI.Logging;


namespace StorageCenterAPI.Virtualization
{
    /// <summary>
    /// Represents protection rule group object on the Storage Center.
    /// </summary>
    public class PitcRuleGroupObject : GalnorenObject
    {
        /// <summary>
        /// Provides the object type and sub-type to be used to create the actual URL to be used
        /// </summary>
        protected static readonly string OBJECT_TYPE = "PITCRULEGROUP";
        /// <summary>
        /// The object sub-type. This object does not have one. It is null.
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE = null;
        /// <summary>
        /// Returns the object type.
        /// </summary>
        /// <returns>Object type.</returns>
        protected override string GetObjectType()
        {
            // Base-class code uses this type name to build the request path for this object.
            return OBJECT_TYPE;
        }
        /// <summary>
        /// Returns the object sub-type.
        /// </summary>
        /// <returns>Object sub-type.</returns>
        protected override string GetObjectSubtype()
        {
            // Null because this object type has no sub-type.
            return OBJECT_SUBTYPE;
        }
        /// <summary>
        /// Provides the XML tag used to identify this object in API results.
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = "PITCRuleGroup";
        /// <summary>
        /// Returns the list of key attribute names/fields in the object
        /// </summary>
        /// <returns>List of attribute names.</returns>
        protected override List<string> GetKeyAttributes()
        {
            // Index is the only key attribute. The base class uses this list to identify which
            // server object an instance refers to.
            return new List<string>() { ATTRIBUTE_Index };
        }

        /// <summary>
        /// Constructor. Only available internally. Used by the static Get and GetBulk methods.
        /// </summary>
        /// <param name="iNodes">XML nodes read from API call.</param>
        private PitcRuleGroupObject(System.Xml.XmlNodeList iNodes) : base(iNodes)
        { }
        /// <summary>
        /// Used to perform the API action to pull a specific instance of this object type from the given Storage Center.
        /// </summary>
        /// <param name="iSystemCom">The Storage Center you are addressing with the API call.</param>
        /// <param name="iIndex">The index (key) of the object to get.</param>
        /// <param name="attributes">The attributes (names) you want returned from the API call. </param>
        /// <returns>An instance of the object.</returns>
        public static PitcRuleGroupObject Get(StorageCenter iSystemCom, uint iIndex, params string[] attributes)
        {
            // The filter holds exactly one pair, so the capacity is set to 1.
            Dictionary<string, string> filter = new Dictionary<string, string>(1);
            // The uint key is sent as its decimal text, e.g. 17 becomes "17".
            filter.Add(PitcRuleGroupObject.ATTRIBUTE_Index, iIndex.ToString());
            // Only Index is matched. The attributes array limits which fields come back.
            // GetInternal decides what is returned when nothing matches.
            return GetInternal<PitcRuleGroupObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, filter, attributes);
        }
        /// <summary>
        /// Performs a bulk get and returns a collection of objects of this type based on the filter passed back by the API call.
        /// </summary>
        /// <param name="iSystemCom">Storage Center the API call is made against.</param>
        /// <param name="iAttributes">The array of attribute (names) you want returned from the API call.</param>
        /// <param name="iFilter">The objects returened in this collection will match this filter. This is a name/value pair of
        /// attribute/values you want to filter the objects to be returned. Can be null.</param>
        /// <param name="iDoAsync">Whether or not to perform the API call asynchronously or not.</param>
        /// <returns>A list of PitcRuleGroupObjects.</returns>
        public static List<PitcRuleGroupObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            // The list is created up front so callers always get a list back, never null.
            List<PitcRuleGroupObject> oList = new List<PitcRuleGroupObject>();
            List<XmlNodeList> nodes = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE,
                OBJECT_SUBTYPE, OBJECT_XML_KEY);
            // A null result from the bulk call is logged and treated as no matches, so an empty
            // list is returned.
            if (nodes == null)
            {
                Logger.WriteVerbose("XmlNodeList returned list value (null)");
            }
            else
            {
                foreach (XmlNodeList nList in nodes)
                {
                    // Each node list in the response becomes one object, and the response order is
                    // kept.
                    oList.Add(new PitcRuleGroupObject(nList));
                }
            }
            return oList;
        }
        /// <summary>
        /// Performs a bulk get and returns a collection of objects of this type based on the filter passed back by the API call.
        /// </summary>
        /// <param name="iSystemCom">Storage Center the API call is made against.</param>
        /// <param name="iDoAsync">Whether or not to perform the API call asynchronously or not.</param>
        /// <returns>A list of PitcRuleGroupObjects.</returns>
        public static List<PitcRuleGroupObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            // No attribute list and no filter, so every group is requested.
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }
        /// <summary>
        /// Performs a bulk get and returns a collection of objects of this type based on the filter passed back by the API call.
        /// </summary>
        /// <param name="iSystemCom">Storage Center the API call is made against.</param>
        /// <param name="iFilter">The objects returened in this collection will match this filter. This is a name/value pair of
        /// attribute/values you want to filter the objects to be returned. Can be null.</param>
        /// <returns>A list of PitcRuleGroupObjects.</returns>
        public static List<PitcRuleGroupObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            // A filter with no attribute list, run synchronously.
            return GetBulk(iSystemCom, null, iFilter, false);
        }
        /// <summary>
        /// Performs a bulk get and returns a collection of objects of this type based on the filter passed back by the API call.
        /// </summary>
        /// <param name="iSystemCom">Storage Center the API call is made against.</param>
        /// <param name="iAttributes">The array of attribute (names) you want returned from the API call.</param>
        /// <param name="iFilter">The objects returened in this collection will match this filter. This is a name/value pair of
        /// attribute/values you want to filter the objects to be returned. Can be null.</param>
        /// <returns>A list of PitcRuleGroupObjects.</returns>
        public static List<PitcRuleGroupObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter)
        {
            // Runs synchronously.
            return GetBulk(iSystemCom, iAttributes, iFilter, false);
        }
        /// <summary>
        /// Performs a bulk get and returns a collection of objects of this type based on the filter passed back by the API call.
        /// </summary>
        /// <param name="iSystemCom">Storage Center the API call is made against.</param>
        /// <param name="iAttributes">The array of attribute (names) you want returned from the API call.</param>
        /// <returns>A list of PitcRuleGroupObjects.</returns>
        public static List<PitcRuleGroupObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            // No filter, so every group is returned with only the named attributes.
            return GetBulk(iSystemCom, iAttributes, null, false);
        }
        /// <summary>
        /// Performs a bulk get and returns a collection of objects of this type based on the filter passed back by the API call.
        /// </summary>
        /// <param name="iSystemCom">Storage Center the API call is made against.</param>
        /// <returns>A list of PitcRuleGroupObjects.</returns>
        public static List<PitcRuleGroupObject> GetBulk(StorageCenter iSystemCom)
        {
            // No attribute list, no filter, run synchronously.
            return GetBulk(iSystemCom, null, null, false);
        }
        /// <summary>
        /// Clone the passed in Group.  Returns a viable group object.
        /// </summary>
        /// <param name="iSystemObj">Storage Center this object goes wtih.</param>
        /// <param name="group">Group to use for cloning.</param>
        /// <returns>Returns a clean, clone of the passed in group.</returns>
        public static PitcRuleGroupObject CreateGroupFromCopy(StorageCenter iSystemObj, PitcRuleGroupObject group)
        {
            // Only the settings listed below are copied. Index, AdminStatus, SystemCreated and
            // other read-only values are not sent, so the server assigns the new group its own key
            // and state.
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            // Dictionary.Add throws on a duplicate key, so each attribute name must appear only
            // once.
            attributes.Add(ATTRIBUTE_Name, group.Name);
            attributes.Add(ATTRIBUTE_Notes, group.Notes);
            // The enum is sent as its numeric value, not its name.
            attributes.Add(ATTRIBUTE_GroupType, Convert.ToString((int)group.GroupType));
            attributes.Add(ATTRIBUTE_TimeToLive, Convert.ToString(group.TimeToLive));
            attributes.Add(ATTRIBUTE_Options, group.Options);
            attributes.Add(ATTRIBUTE_Priority, Convert.ToString(group.Priority));
            attributes.Add(ATTRIBUTE_AppIdStr, group.AppIdStr);
            attributes.Add(ATTRIBUTE_UserNum, Convert.ToString(group.UserNum));

            // The copy is created on iSystemObj, which does not have to be the system the source
            // group was read from.
            XMLResult xRes = NorvaNorFactory.CreateObject(iSystemObj, OBJECT_TYPE, OBJECT_SUBTYPE, attributes);

            // Stays null when the call fails, returns no result, or the response holds no group
            // node.
            PitcRuleGroupObject newGroup = null;
            if (xRes != null && xRes.ErrorCode == ErrorCode.NoError)
            {
                List<XmlNodeList> objs = xRes.GetChildNodes(OBJECT_XML_KEY);
                if (objs != null && objs.Count > 0)
                {
                    // Only the first returned node is used. Any further nodes are ignored.
                    newGroup = new PitcRuleGroupObject(objs[0]);
                }
            }
            return newGroup;
        }
        /// <summary>
        /// Create a new group on the storage center
        /// </summary>
        /// <param name="storageCenter">StorageCenter that group will exist on.</param>
        /// <param name="name">name for new group</param>
        /// <param name="notes">notes for the new group</param>
        /// <param name="groupType">the protection type.</param>
        /// <returns>a new <c>PitcRuleGroupObject</c></returns>
        public static PitcRuleGroupObject Create(StorageCenter storageCenter, string name, string notes, GroupType groupType)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            attributes.Add(ATTRIBUTE_Name, name);
            attributes.Add(ATTRIBUTE_Notes, notes);
            // The "d" format sends the enum's numeric value; an enum member with value 2 is sent
            // as "2". This matches the integer cast used in CreateGroupFromCopy.
            attributes.Add(ATTRIBUTE_GroupType, groupType.ToString("d"));

            // Only the name, notes and type are sent. Every other setting is left to the server's
            // defaults.
            XMLResult xRes = NorvaNorFactory.CreateObject(storageCenter, OBJECT_TYPE, OBJECT_SUBTYPE, attributes);

            PitcRuleGroupObject newGroup = null;
            // The method returns null rather than throwing when creation fails.
            if (xRes != null && xRes.ErrorCode == ErrorCode.NoError)
            {
                List<XmlNodeList> objs = xRes.GetChildNodes(OBJECT_XML_KEY);
                if (objs != null && objs.Count > 0)
                {
                    newGroup = new PitcRuleGroupObject(objs[0]);
                }
            }
            return newGroup;
        }

        /// <summary>
        /// Deletes this object.
        /// </summary>
        /// <param name="storageCenter">Storage Center the Object is addressed to.</param>
        /// <returns>True if success.</returns>
        public bool DeleteObject(StorageCenter storageCenter)
        {
            // The object is identified on the server by the key attributes from GetKeyAttributes,
            // so Index must be present in the loaded data.
            return DeleteObjectGeneric(storageCenter);
        }

        /// <summary>
        /// Freeze this object, optional options, defaults to Manual.
        /// </summary>
        /// <param name="iSystemCom">StorageCenter</param>
        /// <param name="iDescription">Freeze notes</param>
        /// <param name="iLiveInMinutes">Time to live in minutes. 0 == forever</param>
        /// <returns>If the method was successful.</returns>
        public bool FreezePitc(StorageCenter iSystemCom, string iDescription, int iLiveInMinutes)
        {
            // This builds the options the general overload expects. Callers who need other options
            // or another freeze source should call FreezePitc(StorageCenter, Dictionary) directly.
            Dictionary<string, string> opts = new Dictionary<string, string>();
            opts.Add(PitcRuleGroupObject.ATTRIBUTE_Notes, iDescription);
            // The minutes are sent as decimal text. Per the parameter doc, 0 means the snapshot
            // never expires.
            opts.Add(PitcRuleGroupObject.ATTRIBUTE_TimeToLive, Convert.ToString(iLiveInMinutes));
            // The freeze source is sent as the enum's integer value, fixed to Manual for this
            // overload.
            opts.Add(PitcRuleGroupObject.ATTRIBUTE_FreezeSource, Convert.ToString((int)FreezeSourceEnum.Manual));

            return FreezePitc(iSystemCom, opts);
        }
        /// <summary>
        /// Freeze this object, optional options.
        /// </summary>
        /// <param name="iSystemCom">StorageCenter</param>
        /// <param name="opts">Freeze options</param>
        /// <returns>If the method was successful.</returns>
        public bool FreezePitc(StorageCenter iSystemCom, Dictionary<string, string> opts)
        {
            // The options dictionary is passed through unchanged, and it may be null.
            return RunMethod(iSystemCom, METHOD_FreezePitc, opts, false);
        }
        /// <summary>
        /// Prepares this object.  Returns the raw methods results.
        /// </summary>
        /// <param name="iSystemCom">StorageCenter object</param>
        /// <returns>If the method was successful.</returns>
        public bool PreparePitc(StorageCenter iSystemCom)
        {
            // There are no options. The last argument is true here, while the freeze call passes
            // false.
            return RunMethod(iSystemCom, METHOD_PreparePitc, null, true);
        }
        /// <summary>
        /// Unprepares this object. Returns the raw methods results.
        /// </summary>
        /// <param name="iSystemCom">StorageCenter object</param>
        /// <returns>If the method was successful.</returns>
        public bool UnpreparePitc(StorageCenter iSystemCom)
        {
            // This uses the same call shape as PreparePitc, differing only in the method key.
            return RunMethod(iSystemCom, METHOD_UnpreparePitc, null, true);
        }

        public AdminStatus AdminStatus
        {
            get
            {
                // This casts the stored integer straight to the enum. C# does not check the cast,
                // so a value the enum does not define comes back unchanged.
                return (AdminStatus)GetAttributeInt(ATTRIBUTE_AdminStatus);
            }
            set
            {
                SetAttributeInt(ATTRIBUTE_AdminStatus, (int)value);
            }
        }
        public string AppIdStr
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_AppIdStr);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_AppIdStr, value);
            }
        }
        /// <summary>
        /// Read-only, because the value comes from the server.
        /// </summary>
        public uint ConsistencyTag
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_ConsistencyTag);
            }
        }
        /// <summary>
        /// Read-only, because the value comes from the server.
        /// </summary>
        public uint CountValue
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_CountValue);
            }
        }
        public bool ExpireOnCreationFailure
        {
            get
            {
                return GetAttributeBool(ATTRIBUTE_ExpireOnCreationFailure);
            }
            set
            {
                SetAttributeBool(ATTRIBUTE_ExpireOnCreationFailure, value);
            }
        }
        public string FreezeFailure
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_FreezeFailure);
            }
        }
        public string FreezeOverMaxHoldIOTime
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_FreezeOverMaxHoldIOTime);
            }
        }
        /// <summary>
        /// This is a raw uint. FreezePitc writes FreezeSourceEnum values into the same attribute.
        /// </summary>
        public uint FreezeSource
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_FreezeSource);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_FreezeSource, value);
            }
        }
        /// <summary>
        /// Holds the value for the GroupType attribute key.
        /// </summary>
        public static readonly string ATTRIBUTE_GroupType = "GroupType";
        /// <summary>
        /// The actual value for the GroupType attribute.
        /// </summary>
        public GroupType GroupType
        {
            get
            {
                // This reads a uint and casts it to the enum, while AdminStatus uses int. An
                // undefined value comes back unchanged.
                return (GroupType)GetAttributeUInt(ATTRIBUTE_GroupType);
            }
            set
            {
                // The enum is stored as uint, so a negative member value would wrap.
                SetAttributeUInt(ATTRIBUTE_GroupType, (uint)value);
            }
        }
        /// <summary>
        /// Read-only key. Get, GetKeyAttributes and rule creation all rely on it.
        /// </summary>
        public uint Index
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Index);
            }
        }
        public uint MaxHoldIOTime
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_MaxHoldIOTime);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_MaxHoldIOTime, value);
            }
        }
        public string Name
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_Name);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_Name, value);
            }
        }
        public string Notes
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_Notes);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_Notes, value);
            }
        }
        public string Options
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_Options);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_Options, value);
            }
        }
        public uint Priority
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Priority);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_Priority, value);
            }
        }
        public bool SystemCreated
        {
            get
            {
                return GetAttributeBool(ATTRIBUTE_SystemCreated);
            }
            set
            {
                SetAttributeBool(ATTRIBUTE_SystemCreated, value);
            }
        }
        /// <summary>
        /// The unit is not converted here. FreezePitc documents the same attribute name in minutes,
        /// with 0 meaning forever.
        /// </summary>
        public uint TimeToLive
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_TimeToLive);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_TimeToLive, value);
            }
        }
        public uint UserNum
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_UserNum);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_UserNum, value);
            }
        }
        public uint ConsistencyMaximumVolumes
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_ConsistencyMaximumVolumes);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_ConsistencyMaximumVolumes, value);
            }
        }
        /// <summary>
        /// Holds the value for the AdminStatus attribute key.
        /// </summary>
        public static readonly string ATTRIBUTE_AdminStatus = "AdminStatus";
        /// <summary>
        /// Holds the value for the AppIdStr attribute key.
        /// </summary>
        public static readonly string ATTRIBUTE_AppIdStr = "AppIdStr";
        /// <summary>
        /// Holds the value for the ConsistencyTag attribute key.
        /// </summary>
        public static readonly string ATTRIBUTE_ConsistencyTag = "ConsistencyTag";
        /// <summary>
        /// Holds the value for the ConsistencyMaximumVolumes attribute key.
        /// </summary>
        public static readonly string ATTRIBUTE_ConsistencyMaximumVolumes = "ConsistencyMaximumVolumes";
        /// <summary>
        /// Holds the value for the CountValue attribute key.
        /// </summary>
        public static readonly string ATTRIBUTE_CountValue = "CountValue";
        /// <summary>
        /// Holds the value for the ExpireOnCreationFailure attribute key.
        /// </summary>
        public static readonly string ATTRIBUTE_ExpireOnCreationFailure = "ExpireOnCreationFailure";
        /// <summary>
        /// Holds the value for the FreezeFailure attribute key.
        /// </summary>
        public static readonly string ATTRIBUTE_FreezeFailure = "FreezeFailure";
        /// <summary>
        /// Holds the value for the FreezeOverMaxHoldIOTime attribute key.
        /// </summary>
        public static readonly string ATTRIBUTE_FreezeOverMaxHoldIOTime = "FreezeOverMaxHoldIOTime";
        /// <summary>
        /// Holds the value for the FreezeSource attribute key.
        /// </summary>
        public static readonly string ATTRIBUTE_FreezeSource = "FreezeSource";
        /// <summary>
        /// Holds the value for the Index attribute key.
        /// </summary>
        public static readonly string ATTRIBUTE_Index = "Index";
        /// <summary>
        /// Holds the value for the MaxHoldIOTime attribute key.
        /// </summary>
        public static readonly string ATTRIBUTE_MaxHoldIOTime = "MaxHoldIOTime";
        /// <summary>
        /// Holds the value for the Name attribute key.
        /// </summary>
        public static readonly string ATTRIBUTE_Name = "Name";
        /// <summary>
        /// Holds the value for the Notes attribute key.
        /// </summary>
        public static readonly string ATTRIBUTE_Notes = "Notes";
        /// <summary>
        /// Holds the value for the Options attribute key.
        /// </summary>
        public static readonly string ATTRIBUTE_Options = "Options";
        /// <summary>
        /// Holds the value for the Priority attribute key.
        /// </summary>
        public static readonly string ATTRIBUTE_Priority = "Priority";
        /// <summary>
        /// Holds the value for the SystemCreated attribute key.
        /// </summary>
        public static readonly string ATTRIBUTE_SystemCreated = "SystemCreated";
        /// <summary>
        /// Holds the value for the TimeToLive attribute key.
        /// </summary>
        public static readonly string ATTRIBUTE_TimeToLive = "TimeToLive";
        /// <summary>
        /// Holds the value for the UserNum attribute key.
        /// </summary>
        public static readonly string ATTRIBUTE_UserNum = "UserNum";
        /// <summary>
        /// Holds the value for the FreezePitc method key.
        /// </summary>
        public static readonly string METHOD_FreezePitc = "FreezePitc";
        /// <summary>
        /// Holds the value for the PreparePitc method key.
        /// </summary>
        public static readonly string METHOD_PreparePitc = "PreparePitc";
        /// <summary>
        /// Holds the value for the UnpreparePitc method key.
        /// </summary>
        public static readonly string METHOD_UnpreparePitc = "UnpreparePitc";
    }
}
