/*
 * Wraps one statistics list entry of type MCStats, subtype StatList, keyed by Index. Get builds an
 * Index filter for GalnorenObject.GetInternal, and every GetBulk overload funnels into the
 * four-argument form, which wraps each node list from GetBulkInternal. All properties are
 * read-only: Description and Name as strings, Group and Index as uint.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.MC
{
    public class MCStatListObject : GalnorenObject
    {
        protected static readonly string OBJECT_TYPE = "MCStats";
        protected static readonly string OBJECT_SUBTYPE = "StatList";
        /// <summary>
        /// Depends on OBJECT_SUBTYPE being declared first, since static initializers run top to
        /// bottom; reordering would leave this null.
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = OBJECT_SUBTYPE;

        // Method parameters
        // *** none are returned as simple id

        // Attributes
        public static readonly string ATTRIBUTE_Description = "Description";
        public static readonly string ATTRIBUTE_Group = "Group";
        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_Name = "Name";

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
            // Returns a new one-entry list naming Index, the attribute Get filters on.
            List<String> keyAttributes = new List<String>(1);

            // KEY = ATTRIBUTE_Index;
            keyAttributes.Add(ATTRIBUTE_Index);

            return keyAttributes;
        }


        /// <summary>
        /// Private: within this class only GetBulk calls it, once per node list.
        /// </summary>
        private MCStatListObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        /// <summary>
        /// Example: iIndex 4 gives filter {"Index": "4"}; attributes goes unchanged to GetInternal.
        /// </summary>
        public static MCStatListObject Get(StorageCenter iSystemCom, UInt32 iIndex, params String[] attributes)
        {
            // Build Unique Object Attribute filter
            Dictionary<String, String> objectAttributesFilter = new Dictionary<String, String>(1);
            objectAttributesFilter.Add(ATTRIBUTE_Index, Convert.ToString(iIndex));

            return GalnorenObject.GetInternal<MCStatListObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, objectAttributesFilter, attributes);
        }
        /// <summary>
        /// Null iAttributes or iFilter are passed through; the returned list is new, empty when no
        /// node lists come back.
        /// </summary>
        public static List<MCStatListObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary<String, String> iFilter, bool iDoAsync)
        {
            List<MCStatListObject> objects = new List<MCStatListObject>();
            foreach (XmlNodeList dataNode in GalnorenObject.GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                objects.Add(new MCStatListObject(dataNode));
            }
            return objects;
        }
        /// <summary>
        /// These overloads fill unused arguments with null, and all but this one pass false for
        /// iDoAsync.
        /// </summary>
        public static List<MCStatListObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return MCStatListObject.GetBulk(iSystemCom, null, null, iDoAsync);
        }
        public static List<MCStatListObject> GetBulk(StorageCenter iSystemCom, Dictionary<String, String> iFilter)
        {
            return MCStatListObject.GetBulk(iSystemCom, null, iFilter, false);
        }
        public static List<MCStatListObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes)
        {
            return MCStatListObject.GetBulk(iSystemCom, iAttributes, null, false);
        }
        public static List<MCStatListObject> GetBulk(StorageCenter iSystemCom)
        {
            return MCStatListObject.GetBulk(iSystemCom, null, null, false);
        }


        public String Description
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_Description);
            }
        }

        /// <summary>
        /// Group is read as a uint number, not as a name.
        /// </summary>
        public UInt32 Group
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Group);
            }
        }

        public UInt32 Index
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Index);
            }
        }

        public String Name
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_Name);
            }
        }
    }
}
