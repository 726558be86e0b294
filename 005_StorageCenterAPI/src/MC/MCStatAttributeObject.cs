/*
 * Wraps one object-attribute entry of type MCStats, subtype ObjAttr, keyed by Index. Get builds an
 * Index filter and hands it to GalnorenObject.GetInternal, while each GetBulk overload funnels
 * into the four-argument form, which wraps every node list from GetBulkInternal in a new instance.
 * Properties read AttrID, Index and ReportState as uint, and the two that are not the key have
 * setters.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.MC
{
    public class MCStatAttributeObject : GalnorenObject
    {
        protected static readonly string OBJECT_TYPE = "MCStats";
        protected static readonly string OBJECT_SUBTYPE = "ObjAttr";
        /// <summary>
        /// Static initializers run in textual order, so OBJECT_SUBTYPE has to stay declared above
        /// this line; if it moved below, this copy would be null.
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = OBJECT_SUBTYPE;

        // Method parameters
        // *** none are returned as simple id

        // Attributes
        public static readonly string ATTRIBUTE_AttrID = "AttrID";
        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_ReportState = "ReportState";

        protected override String GetObjectType()
        {
            return OBJECT_TYPE;
        }
        protected override String GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }
        /// <summary>
        /// Returns a new one-entry list naming Index, the same attribute Get filters on.
        /// </summary>
        protected override List<String> GetKeyAttributes()
        {
            List<String> keyAttributes = new List<String>(1);

            // KEY = ATTRIBUTE_Index;
            keyAttributes.Add(ATTRIBUTE_Index);

            return keyAttributes;
        }


        /// <summary>
        /// Private: within this class only GetBulk calls it, once per node list.
        /// </summary>
        private MCStatAttributeObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        /// <summary>
        /// Example: iIndex 7 gives filter {"Index": "7"}; attributes is params, so it may be empty,
        /// and it is forwarded to GetInternal as given.
        /// </summary>
        public static MCStatAttributeObject Get(StorageCenter iSystemCom, UInt32 iIndex, params String[] attributes)
        {
            // Build Unique Object Attribute filter
            Dictionary<String, String> objectAttributesFilter = new Dictionary<String, String>(1);
            objectAttributesFilter.Add(ATTRIBUTE_Index, Convert.ToString(iIndex));

            return GalnorenObject.GetInternal<MCStatAttributeObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, objectAttributesFilter, attributes);
        }
        /// <summary>
        /// Null iAttributes or iFilter pass through unchanged; the result is a new list, empty when
        /// GetBulkInternal yields nothing.
        /// </summary>
        public static List<MCStatAttributeObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary<String, String> iFilter, bool iDoAsync)
        {
            List<MCStatAttributeObject> objects = new List<MCStatAttributeObject>();
            foreach (XmlNodeList dataNode in GalnorenObject.GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                objects.Add(new MCStatAttributeObject(dataNode));
            }
            return objects;
        }
        /// <summary>
        /// These overloads pass null for unused arguments, and all but this one run with iDoAsync
        /// false.
        /// </summary>
        public static List<MCStatAttributeObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return MCStatAttributeObject.GetBulk(iSystemCom, null, null, iDoAsync);
        }
        public static List<MCStatAttributeObject> GetBulk(StorageCenter iSystemCom, Dictionary<String, String> iFilter)
        {
            return MCStatAttributeObject.GetBulk(iSystemCom, null, iFilter, false);
        }
        public static List<MCStatAttributeObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes)
        {
            return MCStatAttributeObject.GetBulk(iSystemCom, iAttributes, null, false);
        }
        public static List<MCStatAttributeObject> GetBulk(StorageCenter iSystemCom)
        {
            return MCStatAttributeObject.GetBulk(iSystemCom, null, null, false);
        }


        public UInt32 AttrID
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_AttrID);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_AttrID, value);
            }
        }

        /// <summary>
        /// Key attribute, so it has no setter.
        /// </summary>
        public UInt32 Index
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Index);
            }
        }

        public UInt32 ReportState
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_ReportState);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_ReportState, value);
            }
        }

    }
}
