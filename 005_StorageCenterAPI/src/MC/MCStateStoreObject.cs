/*
 * Wraps one state-store entry of type MCTransaction, subtype MCStateStore, identified by a
 * two-part key of controller ID and index. Get puts both key values into its filter and hands it
 * to GalnorenObject.GetInternal, while every GetBulk overload funnels into the four-argument form,
 * which wraps each node list from GetBulkInternal. The two key properties are read-only;
 * attrLength, attrNumber, attrType, attrValue and trObjIndex can be read and written.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.MC
{
    public class MCStateStoreObject : GalnorenObject
    {
        protected static readonly string OBJECT_TYPE = "MCTransaction";
        protected static readonly string OBJECT_SUBTYPE = "MCStateStore";
        /// <summary>
        /// Static initializers run top to bottom, so OBJECT_SUBTYPE must stay declared above this
        /// copy.
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = OBJECT_SUBTYPE;

        // Method parameters
        // *** none are returned as simple id

        // Attributes
        public static readonly string ATTRIBUTE_ControllerID = "ControllerID";
        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_attrLength = "attrLength";
        public static readonly string ATTRIBUTE_attrNumber = "attrNumber";
        public static readonly string ATTRIBUTE_attrType = "attrType";
        public static readonly string ATTRIBUTE_attrValue = "attrValue";
        public static readonly string ATTRIBUTE_trObjIndex = "trObjIndex";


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
            // Capacity 2 matches the two key names; ControllerID comes first and Index second, the
            // same order Get uses for its filter.
            List<String> keyAttributes = new List<String>(2);

            // KEY = ATTRIBUTE_ControllerID, ATTRIBUTE_Index
            keyAttributes.Add(ATTRIBUTE_ControllerID);
            keyAttributes.Add(ATTRIBUTE_Index);

            return keyAttributes;
        }


        /// <summary>
        /// Private: within this class only GetBulk constructs instances, one per node list.
        /// </summary>
        private MCStateStoreObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        /// <summary>
        /// Both the controller ID and the index go into the filter, so entries with the same index
        /// on different controllers are told apart by this filter.
        /// </summary>
        public static MCStateStoreObject Get(StorageCenter iSystemCom, UInt32 iControllerID, UInt32 iIndex, params String[] attributes)
        {
            // Build Unique Object Attribute filter
            Dictionary<String, String> objectAttributesFilter = new Dictionary<String, String>(2);
            // Example: controller 2, index 5 gives filter {"ControllerID": "2", "Index": "5"};
            // both entries are needed, since Index alone is only half the key.
            objectAttributesFilter.Add(ATTRIBUTE_ControllerID, Convert.ToString(iControllerID));
            objectAttributesFilter.Add(ATTRIBUTE_Index, Convert.ToString(iIndex));

            // The params attributes array, which may be empty, goes unchanged to GetInternal.
            return GalnorenObject.GetInternal<MCStateStoreObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, objectAttributesFilter, attributes);
        }
        /// <summary>
        /// Null iAttributes or iFilter pass through; a filter naming only one key attribute can
        /// match entries from several controllers, and all of them are returned, in the order
        /// GetBulkInternal yields them.
        /// </summary>
        public static List<MCStateStoreObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary<String, String> iFilter, bool iDoAsync)
        {
            List<MCStateStoreObject> objects = new List<MCStateStoreObject>();
            foreach (XmlNodeList dataNode in GalnorenObject.GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                objects.Add(new MCStateStoreObject(dataNode));
            }
            return objects;
        }
        /// <summary>
        /// These overloads fill unused arguments with null, and all but this one pass false for
        /// iDoAsync.
        /// </summary>
        public static List<MCStateStoreObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return MCStateStoreObject.GetBulk(iSystemCom, null, null, iDoAsync);
        }
        public static List<MCStateStoreObject> GetBulk(StorageCenter iSystemCom, Dictionary<String, String> iFilter)
        {
            return MCStateStoreObject.GetBulk(iSystemCom, null, iFilter, false);
        }
        public static List<MCStateStoreObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes)
        {
            return MCStateStoreObject.GetBulk(iSystemCom, iAttributes, null, false);
        }
        public static List<MCStateStoreObject> GetBulk(StorageCenter iSystemCom)
        {
            return MCStateStoreObject.GetBulk(iSystemCom, null, null, false);
        }


        /// <summary>
        /// AttrLength, AttrNumber and AttrType share the uint accessors; AttrValue is kept as a
        /// string.
        /// </summary>
        public UInt32 AttrLength
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_attrLength);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_attrLength, value);
            }
        }

        public UInt32 AttrNumber
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_attrNumber);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_attrNumber, value);
            }
        }

        public UInt32 AttrType
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_attrType);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_attrType, value);
            }
        }

        public String AttrValue
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_attrValue);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_attrValue, value);
            }
        }

        /// <summary>
        /// ControllerID and Index form the key, so neither has a setter.
        /// </summary>
        public UInt32 ControllerID
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_ControllerID);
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
        /// The property name differs in case from the trObjIndex attribute it reads and writes.
        /// </summary>
        public UInt32 TRObjIndex
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_trObjIndex);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_trObjIndex, value);
            }
        }

    }
}
