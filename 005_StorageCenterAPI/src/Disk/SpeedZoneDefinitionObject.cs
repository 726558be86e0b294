using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using StorageCenterAPI.Logging;

// This file was generated with the APIGenerator on 08/23/2016 08:31:26.

namespace StorageCenterAPI.Disk
{
    /// <summary>
    /// The SpeedZoneDefinition represents a zone in the speed curve.
    /// Applies to:  SCOS 6.5 and later.
    /// </summary>
    public class SpeedZoneDefinitionObject : GalnorenObject
    {
        /// <summary>
        /// (Database: CountValue)
        /// </summary>
        public static readonly String ATTRIBUTE_CountValue = "CountValue";
        /// <summary>
        /// (Database: EndOfRange)
        /// </summary>
        public static readonly String ATTRIBUTE_EndOfRange = "EndOfRange";
        /// <summary>
        /// (Database: Name)
        /// </summary>
        public static readonly String ATTRIBUTE_Name = "Name";
        /// <summary>
        /// (Database: SpeedValue)
        /// </summary>
        public static readonly String ATTRIBUTE_SpeedValue = "SpeedValue";
        /// <summary>
        /// (Database: Zone)
        /// </summary>
        public static readonly String ATTRIBUTE_Zone = "Zone";

        /// <summary>
        /// Object type, used for generic calls (not used in normal scenarios)
        /// </summary>
        protected static readonly String OBJECT_TYPE = "SPEEDZONEDEFINITION";
        /// <summary>
        /// Object's second part type, used for generic calls (not used in normal scenarios)
        /// </summary>
        protected static readonly String OBJECT_SUBTYPE;
        /// <summary>
        /// Objects' root node from the return xml (not including the <? ?> node)
        /// </summary>
        protected static readonly String OBJECT_XML_KEY = "SpeedZoneDefinition";

        /// <summary>
        /// This function gets the object type for this object, used in superclass code or for internal utility functions.
        /// </summary>
        /// <returns>The internal object type</returns>
        protected override String GetObjectType()
        {
            // The type string names the server-side object kind that the shared base-class calls
            // send; changing it points every generic call at a different object kind.
            return OBJECT_TYPE;
        }

        /// <summary>
        /// This function gets the object subtype for this object, used in superclass code or for internal utility functions.
        /// </summary>
        /// <returns>The internal object subtype</returns>
        protected override String GetObjectSubtype()
        {
            // OBJECT_SUBTYPE is never assigned, so this returns null; speed zones are addressed by
            // type alone.
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Returns the object's primary key attribute
        /// </summary>
        /// <returns>A list of keys</returns>
        protected override List<String> GetKeyAttributes()
        {
            // Zone is the only key, so one zone number identifies one speed zone; Get builds its
            // filter from this same attribute.
            List<String> lRetVal = new List<string>(1);
            lRetVal.Add(ATTRIBUTE_Zone);
            return lRetVal;
        }

        /// <summary>
        /// Constructor for a SpeedZoneDefinition
        /// </summary>
        /// <param name="iNodes">List of nodes returned from API Call</param>
        private SpeedZoneDefinitionObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        /// <summary>
        /// This function gets a new SpeedZoneDefinitionObject and collect the parameters of that SpeedZoneDefinition
        /// </summary>
        /// <param name="iSystemCom">A connected storage center object</param>
        /// <returns>A new SpeedZoneDefinitionObject</returns>
        public static SpeedZoneDefinitionObject Get(StorageCenter iSystemCom, UInt32 iZone, params String[] attributes)
        {
            // The filter holds exactly one entry, the key attribute, so Get can match at most the
            // zone asked for.
            Dictionary<String, String> lFilter = new Dictionary<String, String>(1);
            // The zone number is sent as its decimal text, for example zone 3 becomes "3", because
            // filter values are strings.
            lFilter.Add(ATTRIBUTE_Zone, Convert.ToString(iZone));

            // Passing the null subtype here keeps the lookup consistent with GetObjectSubtype.
            return GetInternal<SpeedZoneDefinitionObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, lFilter, attributes);
        }

        /// <summary>
        /// This function gets the specified list of SpeedZoneDefinition Objects from a particular storage center
        /// </summary>
        /// <param name="iSystemCom">A connected Storage Center object</param>
        /// <param name="iAttributes">The list of attributes to get (null for default)</param>
        /// <param name="iFilter">Filter to apply to the search (null for none)</param>
        /// <param name="iDoAsync">Is this an asynchronous call?</param>
        /// <returns>A list of SpeedZoneDefinition Objects (or an empty list)</returns>
        public static List<SpeedZoneDefinitionObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary<String, String> iFilter, bool iDoAsync)
        {
            List<SpeedZoneDefinitionObject> lRetVal = new List<SpeedZoneDefinitionObject>();

            // A null attribute array asks for the default attribute set and a null filter asks for
            // every speed zone.
            List<XmlNodeList> lResults = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            // Only this class checks for a null result; it logs and returns an empty list instead
            // of throwing in the loop below.
            if (lResults == null)
            {
                Logger.WriteVerbose("XmlNodeList returned list value (null)");
            }
            else
            {
                // Each XmlNodeList is one returned speed zone, so the result has one object per
                // node list, in the order received.
                foreach (XmlNodeList lNodes in lResults)
                {
                    lRetVal.Add(new SpeedZoneDefinitionObject(lNodes));
                }
            }

            return lRetVal;
        }

        /// <summary>
        /// A convenience method to call GetBulk with no kv filter.
        /// </summary>
        /// <param name="iSystemCom">A connected storage center object</param>
        /// <param name="iDoAsync">Is this an asynchronous call?</param>
        /// <returns>A list of all SpeedZoneDefinition objects</returns>
        public static List<SpeedZoneDefinitionObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            // Null attributes and null filter mean every speed zone with default attributes.
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        /// <summary>
        /// A convenience method to call GetBulk with no sync semantic (default false)
        /// </summary>
        /// <param name="iSystemCom">A connected storage center object</param>
        /// <param name="iFilter">The key value filter to apply to the search</param>
        /// <returns>A list of all SpeedZoneDefinition objects for the key value filter (or an empty list)</returns>
        public static List<SpeedZoneDefinitionObject> GetBulk(StorageCenter iSystemCom, Dictionary<String, String> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// A convenience method to call GetBulk with no sync semantic (default false)
        /// </summary>
        /// <param name="iSystemCom">A connected storage center object</param>
        /// <param name="iAttributes">The list of attributes to get</param>
        /// <param name="iFilter">The key value filter to apply to the search</param>
        /// <returns>A list of all SpeedZoneDefinition objects for the key value filter (or an empty list)</returns>
        public static List<SpeedZoneDefinitionObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary<String, String> iFilter)
        {
            return GetBulk(iSystemCom, iAttributes, iFilter, false);
        }

        /// <summary>
        /// A convenience method to call GetBulk with no sync semantic (default false) and no kv filter
        /// </summary>
        /// <param name="iSystemCom">A connected storage center object</param>
        /// <param name="iAttributes">The list of attributes to get</param>
        /// <returns>A list of all SpeedZoneDefinition objects (or an empty list)</returns>
        public static List<SpeedZoneDefinitionObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// A convenience method to call GetBulk with no sync semantic (default false) and no kv filter
        /// </summary>
        /// <param name="iSystemCom">A connected storage center object</param>
        /// <returns>A list of all SpeedZoneDefinition objects (or an empty list)</returns>
        public static List<SpeedZoneDefinitionObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }


        /// <summary>
        /// attribute (Database: CountValue)
        /// </summary>
        public UInt32 CountValue
        {
            get
            {
                // Reading CountValue depends on it having been requested; a narrowed attribute
                // list may leave it out.
                return GetAttributeUInt(ATTRIBUTE_CountValue);
            }
        }

        /// <summary>
        /// attribute (Database: EndOfRange)
        /// </summary>
        public UInt32 EndOfRange
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_EndOfRange);
            }
        }

        /// <summary>
        /// attribute (Database: Name)
        /// </summary>
        public String Name
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_Name);
            }
        }

        /// <summary>
        /// attribute (Database: SpeedValue)
        /// </summary>
        public UInt32 SpeedValue
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_SpeedValue);
            }
        }

        /// <summary>
        /// attribute (Database: Zone)
        /// </summary>
        public UInt32 Zone
        {
            get
            {
                // Zone is read-only here because it is the key used to address the object.
                return GetAttributeUInt(ATTRIBUTE_Zone);
            }
        }
    }
}
