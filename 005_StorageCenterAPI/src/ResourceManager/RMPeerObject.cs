/*
 * Exposes the peer resource manager record of a StorageCenter. Get filters on Index, and GetBulk
 * wraps each XmlNodeList from GetBulkInternal. Both pass the same type, subtype and XML key.
 * Properties map attributes onto uint, int and bool values through the inherited helpers. The
 * three overrides give the base class the type, subtype and key attribute.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.ResourceManager
{
    public class RMPeerObject : GalnorenObject
    {
        protected static readonly string OBJECT_TYPE = "ResourceManager";
        protected static readonly string OBJECT_SUBTYPE = "PeerResourceManager";
        /// <summary>
        /// Static fields initialize in textual order, so OBJECT_SUBTYPE is already set and the key
        /// is "PeerResourceManager". Moving this line above it would leave the key null.
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = OBJECT_SUBTYPE;

        public static readonly string ATTRIBUTE_EventsProcessed = "EventsProcessed";
        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_LeaderExists = "LeaderExists";
        public static readonly string ATTRIBUTE_MinDiskCount = "MinDiskCount";
        public static readonly string ATTRIBUTE_MinPercentDown = "MinPercentDown";
        public static readonly string ATTRIBUTE_ResetEnable = "ResetEnable";

        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Index is the only key attribute, matching Get's filter.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            return new List<string>(1) { ATTRIBUTE_Index };
        }

        /// <summary>
        /// Private, so instances come only from Get and GetBulk.
        /// </summary>
        private RMPeerObject( XmlNodeList iNodes) : base(iNodes)
        {
        }

        /// <summary>
        /// Takes a uint index, while the Index property reads back as int. Example: iIndex 1 gives
        /// the filter {Index: "1"}.
        /// </summary>
        public static RMPeerObject Get(StorageCenter iSystemCom, uint iIndex, params string[] attributes)
        {
            Dictionary<string, string> filter = new Dictionary<string, string>(1);
            filter.Add(ATTRIBUTE_Index, iIndex.ToString());
            return GalnorenObject.GetInternal< RMPeerObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, filter, attributes);
        }

        /// <summary>
        /// Builds one object per XmlNodeList, in order; no matches gives an empty list. iDoSync is
        /// forwarded untouched.
        /// </summary>
        public static List<RMPeerObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoSync)
        {
            List<RMPeerObject> objItems = new List<RMPeerObject>();

            foreach (XmlNodeList nodeList in GalnorenObject.GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoSync,
                                                    OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                objItems.Add(new RMPeerObject( nodeList));
            }
            return objItems;
        }

        /// <summary>
        /// The shorter overloads supply null attributes or filter, and false for the flag unless
        /// given.
        /// </summary>
        public static List<RMPeerObject> GetBulk(StorageCenter iSystemCom, bool iDoSync)
        {
            return GetBulk(iSystemCom, (string[])null, (Dictionary<string, string>)null, iDoSync);
        }

        public static List<RMPeerObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, (string[])null, iFilter, false);
        }

        public static List<RMPeerObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, (Dictionary<string, string>)null, false);
        }

        public static List<RMPeerObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, (string[])null, (Dictionary<string, string>)null, false);
        }


        #region Attributes
        /// <summary>
        /// Read-only, with no setter.
        /// </summary>
        public uint EventsProcessed
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_EventsProcessed);
            }
        }

        /// <summary>
        /// Read with GetAttributeInt rather than the uint helper that the other numeric properties
        /// use.
        /// </summary>
        public int Index
        {
            get
            {
                return GetAttributeInt(ATTRIBUTE_Index);
            }
        }

        /// <summary>
        /// The getter and setter both pass 1 and 0, so reads and writes share one encoding.
        /// </summary>
        public bool LeaderExists
        {
            get
            {
                return GetAttributeBool(ATTRIBUTE_LeaderExists, 1, 0);
            }
                set
            {
                SetAttributeBool(ATTRIBUTE_LeaderExists, value, 1, 0);
            }
        }

        /// <summary>
        /// A writable uint. The setter applies no range check of its own.
        /// </summary>
        public uint MinDiskCount
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_MinDiskCount);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_MinDiskCount, value);
            }
        }

        /// <summary>
        /// Also unchecked here, so a value above 100 is accepted by this setter.
        /// </summary>
        public uint MinPercentDown
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_MinPercentDown);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_MinPercentDown, value);
            }
        }

        /// <summary>
        /// Same 1/0 pair as LeaderExists.
        /// </summary>
        public bool ResetEnable
        {
            get
            {
                return GetAttributeBool(ATTRIBUTE_ResetEnable, 1, 0);
            }
            set
            {
                SetAttributeBool(ATTRIBUTE_ResetEnable, value, 1, 0);
            }
        }
        #endregion // Attributes
    }
}
