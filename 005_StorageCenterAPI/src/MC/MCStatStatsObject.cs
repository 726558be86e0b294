/*
 * Wraps one statistics value entry of type MCStats, subtype StatStat, keyed by Index. Get filters
 * on Index through GalnorenObject.GetInternal, and every GetBulk overload funnels into the
 * four-argument form, which wraps each node list from GetBulkInternal in a new instance. IndexList
 * and Stat are read-write strings, while DeviceIndex, Index, StateMask and Timestamp are
 * read-only.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.MC
{
    public class MCStatStatsObject : GalnorenObject
    {
        protected static readonly string OBJECT_TYPE = "MCStats";
        protected static readonly string OBJECT_SUBTYPE = "StatStat";
        /// <summary>
        /// Static initializers run in textual order, so OBJECT_SUBTYPE has to be declared before
        /// this line.
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = OBJECT_SUBTYPE;

        // Method parameters
        // *** none are returned as simple id

        // Attributes
        public static readonly string ATTRIBUTE_DevIndex = "DevIndex";
        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_IndexList = "IndexList";
        public static readonly string ATTRIBUTE_Stat = "Stat";
        public static readonly string ATTRIBUTE_StateMask = "StateMask";
        public static readonly string ATTRIBUTE_Timestamp = "Timestamp";

        protected override String GetObjectType()
        {
            return OBJECT_TYPE;
        }
        protected override String GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }
        protected override List<String> GetKeyAttributes()
        {
            // Returns a new one-entry list naming Index, matching Get's filter.
            List<String> keyAttributes = new List<String>(1);

            // KEY = ATTRIBUTE_Index;
            keyAttributes.Add(ATTRIBUTE_Index);

            return keyAttributes;
        }


        /// <summary>
        /// Private: within this class only GetBulk calls it, once per node list.
        /// </summary>
        private MCStatStatsObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        /// <summary>
        /// Example: iIndex 9 gives filter {"Index": "9"}; the params attributes array is passed to
        /// GetInternal as it is.
        /// </summary>
        public static MCStatStatsObject Get(StorageCenter iSystemCom, UInt32 iIndex, params String[] attributes)
        {
            // Build Unique Object Attribute filter
            Dictionary<String, String> objectAttributesFilter = new Dictionary<String, String>(1);
            objectAttributesFilter.Add(ATTRIBUTE_Index, Convert.ToString(iIndex));

            return GalnorenObject.GetInternal<MCStatStatsObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, objectAttributesFilter, attributes);
        }
        /// <summary>
        /// Null iAttributes or iFilter are passed on unchanged; the result is a new list, empty
        /// when no node lists are yielded.
        /// </summary>
        public static List<MCStatStatsObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary<String, String> iFilter, bool iDoAsync)
        {
            List<MCStatStatsObject> objects = new List<MCStatStatsObject>();
            foreach (XmlNodeList dataNode in GalnorenObject.GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                objects.Add(new MCStatStatsObject(dataNode));
            }
            return objects;
        }
        /// <summary>
        /// These overloads fill unused arguments with null, and all but this one pass false for
        /// iDoAsync.
        /// </summary>
        public static List<MCStatStatsObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return MCStatStatsObject.GetBulk(iSystemCom, null, null, iDoAsync);
        }
        public static List<MCStatStatsObject> GetBulk(StorageCenter iSystemCom, Dictionary<String, String> iFilter)
        {
            return MCStatStatsObject.GetBulk(iSystemCom, null, iFilter, false);
        }
        public static List<MCStatStatsObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes)
        {
            return MCStatStatsObject.GetBulk(iSystemCom, iAttributes, null, false);
        }
        public static List<MCStatStatsObject> GetBulk(StorageCenter iSystemCom)
        {
            return MCStatStatsObject.GetBulk(iSystemCom, null, null, false);
        }


        /// <summary>
        /// The property name differs from the DevIndex attribute it reads.
        /// </summary>
        public UInt32 DeviceIndex
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_DevIndex);
            }
        }

        public UInt32 Index
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Index);
            }
        }

        /// <summary>
        /// Stored and returned as a plain string, with no splitting into separate indexes here.
        /// </summary>
        public String IndexList
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_IndexList);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_IndexList, value);
            }
        }

        public String Stat
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_Stat);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_Stat, value);
            }
        }

        /// <summary>
        /// Read as a whole uint; no individual bits are picked out here.
        /// </summary>
        public UInt32 StateMask
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_StateMask);
            }
        }

        /// <summary>
        /// Returned as the raw string, with no parsing into a date or time.
        /// </summary>
        public String Timestamp
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_Timestamp);
            }
        }
    }
}
