using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using StorageCenterAPI.XML;
using StorageCenterAPI.Logging;

namespace StorageCenterAPI.Virtualization
{
    /// <summary>
    /// Represents Remote System objects in Storage Center.
    /// </summary>
    public class PitcRuleRemoteSystemObject : GalnorenObject
    {
        /// <summary>
        /// Provides the object type and sub-type to be used to create the actual URL to be used
        /// </summary>
        protected static readonly string OBJECT_TYPE = "PITCRULEREMOTESYSTEM";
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
            // This is never assigned, so it is always null.
            return OBJECT_SUBTYPE;
        }
        /// <summary>
        /// Provides the XML tag used to identify this object in API results.
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = "PITCRuleRemoteSystem";
        /// <summary>
        /// Returns the list of key attribute names/fields in the object
        /// </summary>
        /// <returns>List of attribute names.</returns>
        protected override List<string> GetKeyAttributes()
        {
            // The key is the pair of indices. A single index does not identify one link, so both
            // are needed.
            return new List<string>() { ATTRIBUTE_RemoteSystemIndex, ATTRIBUTE_RuleIndex };
        }

        /// <summary>
        /// Constructor. Only available internally. Used by the static Get and GetBulk methods.
        /// </summary>
        /// <param name="iNodes">XML nodes read from API call.</param>
        private PitcRuleRemoteSystemObject(XmlNodeList iNodes) : base(iNodes)
        { }

        /// <summary>
        /// Used to perform the API action to pull a specific instance of this object type from the given Storage Center.
        /// </summary>
        /// <param name="iSystemCom">The Storage Center you are addressing with the API call.</param>
        /// <param name="iRemoteSystemIndex">The index of the remote system.</param>
        /// <param name="iRuleIndex">The index to the rule.</param>
        /// <param name="attributes">The attributes (names) you want returned from the API call. </param>
        /// <returns>An instance of the object.</returns>
        public static PitcRuleRemoteSystemObject Get(StorageCenter iSystemCom, uint iRemoteSystemIndex, uint iRuleIndex, params string[] attributes)
        {
            // Both key parts go into the filter, so capacity is set to 2, and at most one link
            // should match.
            Dictionary<string, string> filter = new Dictionary<string, string>(2);
            filter.Add(PitcRuleRemoteSystemObject.ATTRIBUTE_RemoteSystemIndex, iRemoteSystemIndex.ToString());
            filter.Add(PitcRuleRemoteSystemObject.ATTRIBUTE_RuleIndex, iRuleIndex.ToString());
            // The attributes array limits which fields come back. GetInternal decides what is
            // returned when nothing matches.
            return GetInternal<PitcRuleRemoteSystemObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, filter, attributes);
        }
        /// <summary>
        /// Performs a bulk get and returns a collection of objects of this type based on the filter passed back by the API call.
        /// </summary>
        /// <param name="iSystemCom">Storage Center the API call is made against.</param>
        /// <param name="iAttributes">The array of attribute (names) you want returned from the API call.</param>
        /// <param name="iFilter">The objects returened in this collection will match this filter. This is a name/value pair of
        /// attribute/values you want to filter the objects to be returned. Can be null.</param>
        /// <param name="iDoAsync">Whether or not to perform the API call asynchronously or not.</param>
        /// <returns>A list of PitcRuleRemoteSystemObjects.</returns>
        public static List<PitcRuleRemoteSystemObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            // The list is created up front so callers always get a list back, never null.
            List<PitcRuleRemoteSystemObject> oList = new List<PitcRuleRemoteSystemObject>();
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
                    oList.Add(new PitcRuleRemoteSystemObject(nList));
                }
            }
            return oList;
        }
        /// <summary>
        /// Performs a bulk get and returns a collection of objects of this type based on the filter passed back by the API call.
        /// </summary>
        /// <param name="iSystemCom">Storage Center the API call is made against.</param>
        /// <param name="iDoAsync">Whether or not to perform the API call asynchronously or not.</param>
        /// <returns>A list of PitcRuleRemoteSystemObjects.</returns>
        public static List<PitcRuleRemoteSystemObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            // No attribute list and no filter, so every link is requested.
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }
        /// <summary>
        /// Performs a bulk get and returns a collection of objects of this type based on the filter passed back by the API call.
        /// </summary>
        /// <param name="iSystemCom">Storage Center the API call is made against.</param>
        /// <param name="iFilter">The objects returened in this collection will match this filter. This is a name/value pair of
        /// attribute/values you want to filter the objects to be returned. Can be null.</param>
        /// <returns>A list of PitcRuleRemoteSystemObjects.</returns>
        public static List<PitcRuleRemoteSystemObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            // A filter with no attribute list, run synchronously. It can filter on one key part,
            // e.g. every link for one rule.
            return GetBulk(iSystemCom, null, iFilter, false);
        }
        /// <summary>
        /// Performs a bulk get and returns a collection of objects of this type based on the filter passed back by the API call.
        /// </summary>
        /// <param name="iSystemCom">Storage Center the API call is made against.</param>
        /// <param name="iAttributes">The array of attribute (names) you want returned from the API call.</param>
        /// <param name="iFilter">The objects returened in this collection will match this filter. This is a name/value pair of
        /// attribute/values you want to filter the objects to be returned. Can be null.</param>
        /// <returns>A list of PitcRuleRemoteSystemObjects.</returns>
        public static List<PitcRuleRemoteSystemObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter)
        {
            // Runs synchronously.
            return GetBulk(iSystemCom, iAttributes, iFilter, false);
        }
        /// <summary>
        /// Performs a bulk get and returns a collection of objects of this type based on the filter passed back by the API call.
        /// </summary>
        /// <param name="iSystemCom">Storage Center the API call is made against.</param>
        /// <param name="iAttributes">The array of attribute (names) you want returned from the API call.</param>
        /// <returns>A list of PitcRuleRemoteSystemObjects.</returns>
        public static List<PitcRuleRemoteSystemObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            // No filter, so every link is returned with only the named attributes.
            return GetBulk(iSystemCom, iAttributes, null, false);
        }
        /// <summary>
        /// Performs a bulk get and returns a collection of objects of this type based on the filter passed back by the API call.
        /// </summary>
        /// <param name="iSystemCom">Storage Center the API call is made against.</param>
        /// <returns>A list of PitcRuleRemoteSystemObjects.</returns>
        public static List<PitcRuleRemoteSystemObject> GetBulk(StorageCenter iSystemCom)
        {
            // No attribute list, no filter, run synchronously.
            return GetBulk(iSystemCom, null, null, false);
        }

        /// <summary>
        /// Creates the link between a rule and a remote system. The rule index comes first, then
        /// the remote system index, so the two uints must not be swapped. This returns null if
        /// creation fails or no node comes back.
        /// </summary>
        public static PitcRuleRemoteSystemObject Create(StorageCenter iSystemObj, uint iRule, uint iRemoteSystem, uint timeToLive)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            attributes.Add(ATTRIBUTE_RuleIndex, Convert.ToString(iRule));
            attributes.Add(ATTRIBUTE_RemoteSystemIndex, Convert.ToString(iRemoteSystem));
            // TimeToLive is the only setting sent besides the two key indices.
            attributes.Add(ATTRIBUTE_TimeToLive, Convert.ToString(timeToLive));


            XMLResult xRes = NorvaNorFactory.CreateObject(iSystemObj, OBJECT_TYPE, OBJECT_SUBTYPE, attributes);

            PitcRuleRemoteSystemObject newSystem = null;
            if (xRes != null && xRes.ErrorCode == ErrorCode.NoError)
            {
                List<XmlNodeList> objs = xRes.GetChildNodes(OBJECT_XML_KEY);
                if (objs != null && objs.Count > 0)
                {
                    // Only the first returned node is used.
                    newSystem = new PitcRuleRemoteSystemObject(objs[0]);
                }
            }
            return newSystem;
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
        /// Holds the value for the RemoteSystemIndex attribute key.
        /// </summary>
        public static readonly string ATTRIBUTE_RemoteSystemIndex = "RemoteSystemIndex";
        /// <summary>
        /// Returns the value of the AttributeValue at the time the API call finished.
        /// </summary>
        public uint RemoteSystemIndex
        {
            // Read-only, because it is part of the key and can only be set at creation.
            get
            {
                return GetAttributeUInt(ATTRIBUTE_RemoteSystemIndex);
            }
        }
        /// <summary>
        /// Holds the value for the RuleIndex attribute key.
        /// </summary>
        public static readonly string ATTRIBUTE_RuleIndex = "RuleIndex";
        /// <summary>
        /// Returns the value of the AttributeValue at the time the API call finished.
        /// </summary>
        public uint RuleIndex
        {
            // Read-only, because it is part of the key and can only be set at creation.
            get
            {
                return GetAttributeUInt(ATTRIBUTE_RuleIndex);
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
                // Only the local value changes. TimeToLive is the only writable attribute of a
                // link.
                SetAttributeUInt(ATTRIBUTE_TimeToLive, value);
            }
        }
    }
}
