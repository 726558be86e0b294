/*
 * Wraps one statistics report of type MCStats, subtype StatReport, keyed by Index. Get filters on
 * Index through GalnorenObject.GetInternal, and every GetBulk overload funnels into the
 * four-argument form, which wraps each node list from GetBulkInternal. Both properties are
 * read-only: Index as uint and Report as one string.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.MC
{
    public class MCStatReportObject : GalnorenObject
    {
        protected static readonly string OBJECT_TYPE = "MCStats";
        protected static readonly string OBJECT_SUBTYPE = "StatReport";
        /// <summary>
        /// Static initializers run in order, so OBJECT_SUBTYPE must stay declared above this copy.
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = OBJECT_SUBTYPE;

        // Method parameters
        // *** none are returned as simple id

        // Attributes
        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_Report = "Report";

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
            // Returns a new one-entry list naming Index, the same attribute Get filters on.
            List<String> keyAttributes = new List<String>(1);

            // KEY = ATTRIBUTE_Index;
            keyAttributes.Add(ATTRIBUTE_Index);

            return keyAttributes;
        }


        /// <summary>
        /// Private: within this class only GetBulk calls it, once per node list.
        /// </summary>
        private MCStatReportObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        /// <summary>
        /// Example: iIndex 2 gives filter {"Index": "2"}; attributes is forwarded to GetInternal as
        /// given.
        /// </summary>
        public static MCStatReportObject Get(StorageCenter iSystemCom, UInt32 iIndex, params String[] attributes)
        {
            // Build Unique Object Attribute filter
            Dictionary<String, String> objectAttributesFilter = new Dictionary<String, String>(1);
            objectAttributesFilter.Add(ATTRIBUTE_Index, Convert.ToString(iIndex));

            return GalnorenObject.GetInternal<MCStatReportObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, objectAttributesFilter, attributes);
        }
        /// <summary>
        /// Nulls pass through unchanged; the list is new and empty if GetBulkInternal yields
        /// nothing.
        /// </summary>
        public static List<MCStatReportObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary<String, String> iFilter, bool iDoAsync)
        {
            List<MCStatReportObject> objects = new List<MCStatReportObject>();
            foreach (XmlNodeList dataNode in GalnorenObject.GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                objects.Add(new MCStatReportObject(dataNode));
            }
            return objects;
        }
        /// <summary>
        /// These overloads default the other arguments to null, and all but this one run
        /// synchronously.
        /// </summary>
        public static List<MCStatReportObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return MCStatReportObject.GetBulk(iSystemCom, null, null, iDoAsync);
        }
        public static List<MCStatReportObject> GetBulk(StorageCenter iSystemCom, Dictionary<String, String> iFilter)
        {
            return MCStatReportObject.GetBulk(iSystemCom, null, iFilter, false);
        }
        public static List<MCStatReportObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes)
        {
            return MCStatReportObject.GetBulk(iSystemCom, iAttributes, null, false);
        }
        public static List<MCStatReportObject> GetBulk(StorageCenter iSystemCom)
        {
            return MCStatReportObject.GetBulk(iSystemCom, null, null, false);
        }


        public UInt32 Index
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Index);
            }
        }

        /// <summary>
        /// The whole report comes back as a single unparsed string.
        /// </summary>
        public String Report
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_Report);
            }
        }
    }
}
