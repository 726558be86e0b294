/*
 * Represents operating-system mapping records on a StorageCenter system, each identified by its
 * Index attribute. Single records come from Get, which builds a one-entry id set from the index.
 * Lists come from the full GetBulk, which turns each XmlNodeList returned by GetBulkInternal into
 * one object. The shorter GetBulk overloads only fill in defaults and call the full form. The
 * properties read and write named attributes through the base class's typed accessors, and
 * DeleteObject hands removal to DeleteObjectGeneric.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using StorageCenterAPI.XML;
using StorageCenterAPI.Logging;

namespace StorageCenterAPI.Mapping {
    public class MappingOsObject : GalnorenObject {
        protected static readonly string OBJECT_TYPE = "MAPPINGOS";
        /// <summary>
        /// Never assigned, so it stays null, and a null subtype is passed to every fetch.
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE;
        protected static readonly string OBJECT_XML_KEY = "MappingOS";
        public static readonly string ATTRIBUTE_CountValue = "CountValue";
        public static readonly string ATTRIBUTE_CrossTransportSupport = "CrossTransportSupport";
        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_LunGapSupport = "LunGapSupport";
        public static readonly string ATTRIBUTE_LunPathVariable = "LunPathVariable";
        public static readonly string ATTRIBUTE_MultiPathMax = "MultiPathMax";
        public static readonly string ATTRIBUTE_OnTheFlyCreateSupport = "OnTheFlyCreateSupport";
        public static readonly string ATTRIBUTE_OnTheFlyDeleteSupport = "OnTheFlyDeleteSupport";
        public static readonly string ATTRIBUTE_Product = "Product";
        public static readonly string ATTRIBUTE_UseDefault = "UseDefault";
        public static readonly string ATTRIBUTE_Version = "Version";
        public static readonly string ATTRIBUTE_VMClient = "VMClient";
        public static readonly string ATTRIBUTE_VMHost = "VMHost";
        public static readonly string ATTRIBUTE_VolumeBlockCountMax = "VolumeBlockCountMax";
        public static readonly string ATTRIBUTE_VolumeDiskSizeMax = "VolumeDiskSizeMax";

        protected override string GetObjectType() {
            return OBJECT_TYPE;
        }

        protected override string GetObjectSubtype() {
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Index is the sole key, and Get builds its id set from that one attribute.
        /// </summary>
        protected override List<string> GetKeyAttributes() {
            return new List<string>(1) { ATTRIBUTE_Index };
        }

        #region Constructor

        private MappingOsObject(XmlNodeList iNodes)
            : base(iNodes) {
        }

        #endregion

        #region Static Methods - Get Methods

        /// <summary>
        /// The index is turned into decimal text. For example, Get(sc, 3) sends the id set {Index:
        /// "3"} along with any requested attribute names.
        /// </summary>
        public static MappingOsObject Get(StorageCenter iSystemCom, uint iIndex, params string[] attributes) {
            Dictionary<string, string> idSet = new Dictionary<string, string>(1);
            idSet.Add(ATTRIBUTE_Index, Convert.ToString(iIndex));

            return GetInternal<MappingOsObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE
                , OBJECT_XML_KEY, idSet, attributes);
        }

        /// <summary>
        /// The full form that every shorter overload calls. The returned list keeps the order of
        /// the node lists from GetBulkInternal, with one object per node list.
        /// </summary>
        public static List<MappingOsObject> GetBulk(StorageCenter iSystemCom
                , string[] iAttributes, Dictionary<string, string> iFilter
                , bool iDoAsync) {
            List<MappingOsObject> retVal = new List<MappingOsObject>();

            List<XmlNodeList> nodeLists = GetBulkInternal(iSystemCom, iAttributes
              , iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
            // A null node list is logged at verbose level and becomes an empty list. Callers of
            // any GetBulk overload therefore receive a list, never null.
            if(nodeLists == null) {
                Logger.WriteVerbose("XmlNodeList returned list value (null)"); 
            } else {
                foreach(XmlNodeList osNodes in nodeLists) {
                    retVal.Add(new MappingOsObject(osNodes));
                }
            }
            return retVal;
        }

        /// <summary>
        /// Omitted arguments default to null attribute names, a null filter and false for the flag,
        /// and the same defaults apply in the overloads below.
        /// </summary>
        public static List<MappingOsObject> GetBulk(StorageCenter iSystemCom
              , bool iDoAsync) {

            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        public static List<MappingOsObject> GetBulk(StorageCenter iSystemCom
              , Dictionary<string, string> iFilter) {

            return GetBulk(iSystemCom, null, iFilter, false);
        }

        public static List<MappingOsObject> GetBulk(StorageCenter iSystemCom
              , string[] iAttributes) {

            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        public static List<MappingOsObject> GetBulk(StorageCenter iSystemCom) {

            return GetBulk(iSystemCom, null, null, false);
        }
        #endregion

        /// <summary>
        /// Returns whatever DeleteObjectGeneric reports for this object.
        /// </summary>
        public bool DeleteObject(StorageCenter iSystemObj) {
            return DeleteObjectGeneric(iSystemObj);
        }

        #region Public Properties

        /// <summary>
        /// Read-only, as are Index and VolumeDiskSizeMax further down.
        /// </summary>
        public uint CountValue { get { return GetAttributeUInt(ATTRIBUTE_CountValue); } }
        /// <summary>
        /// Each bool property passes the same 1 and 0 pair to both its getter and its setter, with
        /// false as the extra getter argument.
        /// </summary>
        public bool CrossTransportSupport { get { return GetAttributeBool(ATTRIBUTE_CrossTransportSupport, 1, 0, false); }
            set { SetAttributeBool(ATTRIBUTE_CrossTransportSupport, value, 1, 0); } }
        /// <summary>
        /// Index is the key attribute and has no setter.
        /// </summary>
        public uint Index { get { return GetAttributeUInt(ATTRIBUTE_Index); } }
        public bool LunGapSupport { get { return GetAttributeBool(ATTRIBUTE_LunGapSupport, 1, 0, false); }
            set { SetAttributeBool(ATTRIBUTE_LunGapSupport, value, 1, 0); } }
        public bool LunPathVariable { get { return GetAttributeBool(ATTRIBUTE_LunPathVariable, 1, 0, false); }
            set { SetAttributeBool(ATTRIBUTE_LunPathVariable, value, 1, 0); } }
        public uint MultiPathMax { get { return GetAttributeUInt(ATTRIBUTE_MultiPathMax); }
            set { SetAttributeUInt(ATTRIBUTE_MultiPathMax, value); } }
        public bool OnTheFlyCreateSupport { get { return GetAttributeBool(ATTRIBUTE_OnTheFlyCreateSupport, 1, 0, false); }
            set { SetAttributeBool(ATTRIBUTE_OnTheFlyCreateSupport, value, 1, 0); } }
        public bool OnTheFlyDeleteSupport { get { return GetAttributeBool(ATTRIBUTE_OnTheFlyDeleteSupport, 1, 0, false); }
            set { SetAttributeBool(ATTRIBUTE_OnTheFlyDeleteSupport, value, 1, 0); } }
        public string Product { get { return GetAttributeString(ATTRIBUTE_Product); } set { SetAttributeString(ATTRIBUTE_Product, value); } }
        public bool UseDefault { get { return GetAttributeBool(ATTRIBUTE_UseDefault, 1, 0, false); }
            set { SetAttributeBool(ATTRIBUTE_UseDefault, value, 1, 0); } }
        public string Version { get { return GetAttributeString(ATTRIBUTE_Version); } set { SetAttributeString(ATTRIBUTE_Version, value); }}
        public bool VMClient { get { return GetAttributeBool(ATTRIBUTE_VMClient, 1, 0, false); }
            set { SetAttributeBool(ATTRIBUTE_VMClient, value, 1, 0); } }
        public bool VMHost { get { return GetAttributeBool(ATTRIBUTE_VMHost, 1, 0, false); }
            set { SetAttributeBool(ATTRIBUTE_VMHost, value, 1, 0); } }
        /// <summary>
        /// VolumeBlockCountMax is unsigned 64-bit and writable, while VolumeDiskSizeMax below is
        /// signed 64-bit and read-only.
        /// </summary>
        public ulong VolumeBlockCountMax { get { return GetAttributeULong(ATTRIBUTE_VolumeBlockCountMax); } set { SetAttributeULong(ATTRIBUTE_VolumeBlockCountMax, value); } }
        public long VolumeDiskSizeMax { get { return GetAttributeLong(ATTRIBUTE_VolumeDiskSizeMax); } }
        #endregion
    }
}
