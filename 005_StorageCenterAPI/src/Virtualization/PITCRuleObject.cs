using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using StorageCenterAPI.XML;
using StorageCenterAPI.Logging;

namespace StorageCenterAPI.Virtualization
{
    /// <summary>
    /// Represents protection rule objects on the Storage Center.
    /// </summary>
    public class PitcRuleObject : GalnorenObject
    {
        #region API Object Constants
        /// <summary>
        /// Provides the object type and sub-type to be used to create the actual URL to be used
        /// </summary>
        protected static readonly string OBJECT_TYPE = "PITCRULE";
        /// <summary>
        /// The object sub-type. This object does not have one. It is null.
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE;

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
            // This is never assigned, so it is always null, the same as the group's explicit null.
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Provides the XML tag used to identify this object in API results.
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = "PITCRule";
        /// <summary>
        /// Returns the list of key attribute names/fields in the object
        /// </summary>
        /// <returns>List of attribute names.</returns>
        protected override List<string> GetKeyAttributes()
        {
            // Index is the only key attribute, even though each rule also carries a GroupIndex.
            return new List<string>() { ATTRIBUTE_Index };
        }
        #endregion
        #region Constructors and static Get/GetBulk methods
        /// <summary>
        /// Constructor. Only available internally. Used by the static Get and GetBulk methods.
        /// </summary>
        /// <param name="iNodes">XML nodes read from API call.</param>
        private PitcRuleObject(System.Xml.XmlNodeList iNodes) : base(iNodes)
        { }
        /// <summary>
        /// Used to perform the API action to pull a specific instance of this object type from the given Storage Center.
        /// </summary>
        /// <param name="iSystemCom">The Storage Center you are addressing with the API call.</param>
        /// <param name="iIndex">The index (key) of the object to get.</param>
        /// <param name="attributes">The attributes (names) you want returned from the API call. </param>
        /// <returns>An instance of the object.</returns>
        public static PitcRuleObject Get(StorageCenter iSystemCom, uint iIndex, params string[] attributes)
        {
            // The filter holds exactly one pair, so the capacity is set to 1.
            Dictionary<string, string> filter = new Dictionary<string, string>(1);
            filter.Add(PitcRuleObject.ATTRIBUTE_Index, iIndex.ToString());
            // Only Index is matched. The attributes array limits which fields come back.
            return GetInternal<PitcRuleObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, filter, attributes);
        }
        /// <summary>
        /// Performs a bulk get and returns a collection of objects of this type based on the filter passed back by the API call.
        /// </summary>
        /// <param name="iSystemCom">Storage Center the API call is made against.</param>
        /// <param name="iAttributes">The array of attribute (names) you want returned from the API call.</param>
        /// <param name="iFilter">The objects returened in this collection will match this filter. This is a name/value pair of
        /// attribute/values you want to filter the objects to be returned. Can be null.</param>
        /// <param name="iDoAsync">Whether or not to perform the API call asynchronously or not.</param>
        /// <returns>A list of PITCRuleObjects.</returns>
        public static List<PitcRuleObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            // The list is created up front so callers always get a list back, never null.
            List<PitcRuleObject> oList = new List<PitcRuleObject>();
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
                    oList.Add(new PitcRuleObject(nList));
                }
            }
            return oList;
        }
        /// <summary>
        /// Performs a bulk get and returns a collection of objects of this type based on the filter passed back by the API call.
        /// </summary>
        /// <param name="iSystemCom">Storage Center the API call is made against.</param>
        /// <param name="iDoAsync">Whether or not to perform the API call asynchronously or not.</param>
        /// <returns>A list of PITCRuleObjects.</returns>
        public static List<PitcRuleObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            // No attribute list and no filter, so every rule is requested.
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }
        /// <summary>
        /// Performs a bulk get and returns a collection of objects of this type based on the filter passed back by the API call.
        /// </summary>
        /// <param name="iSystemCom">Storage Center the API call is made against.</param>
        /// <param name="iFilter">The objects returened in this collection will match this filter. This is a name/value pair of
        /// attribute/values you want to filter the objects to be returned. Can be null.</param>
        /// <returns>A list of PITCRuleObjects.</returns>
        public static List<PitcRuleObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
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
        /// <returns>A list of PITCRuleObjects.</returns>
        public static List<PitcRuleObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter)
        {
            // Runs synchronously.
            return GetBulk(iSystemCom, iAttributes, iFilter, false);
        }
        /// <summary>
        /// Performs a bulk get and returns a collection of objects of this type based on the filter passed back by the API call.
        /// </summary>
        /// <param name="iSystemCom">Storage Center the API call is made against.</param>
        /// <param name="iAttributes">The array of attribute (names) you want returned from the API call.</param>
        /// <returns>A list of PITCRuleObjects.</returns>
        public static List<PitcRuleObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            // No filter, so every rule is returned with only the named attributes.
            return GetBulk(iSystemCom, iAttributes, null, false);
        }
        /// <summary>
        /// Performs a bulk get and returns a collection of objects of this type based on the filter passed back by the API call.
        /// </summary>
        /// <param name="iSystemCom">Storage Center the API call is made against.</param>
        /// <returns>A list of PITCRuleObjects.</returns>
        public static List<PitcRuleObject> GetBulk(StorageCenter iSystemCom)
        {
            // No attribute list, no filter, run synchronously.
            return GetBulk(iSystemCom, null, null, false);
        }

        /// <summary>
        /// Clone the passed in rule and create on the Storage Center
        /// </summary>
        /// <param name="iSystemObj">StorageCenter to create the object</param>
        /// <param name="rule">PITCRuleObjects to clone.</param>
        /// <param name="group">PITCRuleGroupObjects to add to the group.</param>
        /// <returns>A clone of the passed in PITCRule.</returns>
        public static PitcRuleObject CreateRuleFromCopy(StorageCenter iSystemObj, PitcRuleObject rule, PitcRuleGroupObject group)
        {
            // The source rule's Index is not copied, so the server assigns the new rule its own
            // key.
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            attributes.Add(ATTRIBUTE_Name, rule.Name);
            // The group comes from the group argument, not from rule.GroupIndex, so the copy
            // belongs to whichever group is passed in. That group's Index must already be loaded.
            attributes.Add(ATTRIBUTE_GroupIndex, Convert.ToString(group.Index));
            attributes.Add(ATTRIBUTE_TimeToLive, Convert.ToString(rule.TimeToLive));
            // Options is already a string, so Convert.ToString passes it through unchanged.
            attributes.Add(ATTRIBUTE_Options, Convert.ToString(rule.Options));
            attributes.Add(ATTRIBUTE_Priority, Convert.ToString(rule.Priority));
            attributes.Add(ATTRIBUTE_AppIdStr, rule.AppIdStr);
            attributes.Add(ATTRIBUTE_UserNum, Convert.ToString(rule.UserNum));
            // FreezeSchedule is copied. The read-only FreezeScheduleStr is not sent.
            attributes.Add(ATTRIBUTE_FreezeSchedule, rule.FreezeSchedule);
            attributes.Add(ATTRIBUTE_ParallelFreeze, Convert.ToString(rule.ParallelFreeze));

            // The rule is created on iSystemObj, and the group index must refer to a group on that
            // same system.
            XMLResult xRes = NorvaNorFactory.CreateObject(iSystemObj, OBJECT_TYPE, OBJECT_SUBTYPE, attributes);

            // Stays null when the call fails, returns no result, or the response holds no rule
            // node.
            PitcRuleObject newRule = null;
            if (xRes != null && xRes.ErrorCode == ErrorCode.NoError)
            {
                List<XmlNodeList> objs = xRes.GetChildNodes(OBJECT_XML_KEY);
                if (objs != null && objs.Count > 0)
                {
                    // Only the first returned node is used.
                    newRule = new PitcRuleObject(objs[0]);
                }
            }
            return newRule;
        }


        #endregion
        #region Object properties
        /// <summary>
        /// Holds the value for the AdminStatus attribute key.
        /// </summary>
        public static readonly string ATTRIBUTE_AdminStatus = "AdminStatus";

        /// <summary>
        /// Returns the value of the AttributeValue at the time the API call finished.
        /// </summary>
        public AdminStatus AdminStatus
        {
            get
            {
                // This casts the stored integer to the enum without checking. An undefined value
                // comes back unchanged.
                return (AdminStatus)GetAttributeInt(ATTRIBUTE_AdminStatus);
            }
            set
            {
                SetAttributeInt(ATTRIBUTE_AdminStatus, (int)value);
            }
        }
        /// <summary>
        /// Holds the value for the AppIdStr attribute key.
        /// </summary>
        public static readonly string ATTRIBUTE_AppIdStr = "AppIdStr";
        /// <summary>
        /// The actual value for the AppIDStr attribute.
        /// </summary>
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
        /// Holds the value for the CountValue attribute key.
        /// </summary>
        public static readonly string ATTRIBUTE_CountValue = "CountValue";
        /// <summary>
        /// Returns the value of the AttributeValue at the time the API call finished.
        /// </summary>
        public uint CountValue
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_CountValue);
            }
        }
        /// <summary>
        /// Holds the value for the FreezeSchedule attribute key.
        /// </summary>
        public static readonly string ATTRIBUTE_FreezeSchedule = "FreezeSchedule";
        /// <summary>
        /// The actual value for the FreezeSchedule attribute.
        /// </summary>
        public string FreezeSchedule
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_FreezeSchedule);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_FreezeSchedule, value);
            }
        }
        /// <summary>
        /// Holds the value for the FreezeScheduleStr attribute key.
        /// </summary>
        public static readonly string ATTRIBUTE_FreezeScheduleStr = "FreezeScheduleStr";
        /// <summary>
        /// Returns the value of the FreezeScheduleStr attribute.
        /// </summary>
        public string FreezeScheduleStr
        {
            get
            {
                // Read-only. Only FreezeSchedule is writable and copied.
                return GetAttributeString(ATTRIBUTE_FreezeScheduleStr);
            }
        }
        /// <summary>
        /// Holds the value for the GroupIndex attribute key.
        /// </summary>
        public static readonly string ATTRIBUTE_GroupIndex = "GroupIndex";
        /// <summary>
        /// The actual value for the GroupIndex attribute.
        /// </summary>
        public uint GroupIndex
        {
            get
            {
                // This links the rule to a group's Index. Changing it here only changes the local
                // value.
                return GetAttributeUInt(ATTRIBUTE_GroupIndex);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_GroupIndex, value);
            }
        }
        /// <summary>
        /// Holds the value for the Index attribute key.
        /// </summary>
        public static readonly string ATTRIBUTE_Index = "Index";
        /// <summary>
        /// Returns the value of the AttributeValue at the time the API call finished.
        /// </summary>
        public uint Index
        {
            get
            {
                // Read-only key, used by Get and by the remote-system link's RuleIndex.
                return GetAttributeUInt(ATTRIBUTE_Index);
            }
        }
        /// <summary>
        /// Holds the value for the Name attribute key.
        /// </summary>
        public static readonly string ATTRIBUTE_Name = "Name";
        /// <summary>
        /// The actual value for the Name attribute.
        /// </summary>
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
        /// <summary>
        /// Holds the value for the Options attribute key.
        /// </summary>
        public static readonly string ATTRIBUTE_Options = "Options";
        /// <summary>
        /// The actual value for the Options attribute.
        /// </summary>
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
        /// <summary>
        /// Holds the value for the ParallelFreeze attribute key.
        /// </summary>
        public static readonly string ATTRIBUTE_ParallelFreeze = "ParallelFreeze";
        /// <summary>
        /// The actual value for the ParallelFreeze attribute.
        /// </summary>
        public uint ParallelFreeze
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_ParallelFreeze);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_ParallelFreeze, value);
            }
        }
        /// <summary>
        /// Holds the value for the Priority attribute key.
        /// </summary>
        public static readonly string ATTRIBUTE_Priority = "Priority";
        /// <summary>
        /// The actual value for the Priority attribute.
        /// </summary>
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
        /// <summary>
        /// Holds the value for the SystemCreated attribute key.
        /// </summary>
        public static readonly string ATTRIBUTE_SystemCreated = "SystemCreated";
        /// <summary>
        /// The actual value for the SystemCreated attribute.
        /// </summary>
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
        /// Holds the value for the TimeToLive attribute key.
        /// </summary>
        public static readonly string ATTRIBUTE_TimeToLive = "TimeToLive";
        /// <summary>
        /// The actual value for the TimeToLive attribute.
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
        /// <summary>
        /// Holds the value for the UserNum attribute key.
        /// </summary>
        public static readonly string ATTRIBUTE_UserNum = "UserNum";
        /// <summary>
        /// The actual value for the UserNum attribute.
        /// </summary>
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
        #endregion
    }
}
