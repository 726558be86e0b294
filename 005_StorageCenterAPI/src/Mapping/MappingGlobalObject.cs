/*
 * Wraps the single global mapping-settings record of a StorageCenter system as a GalnorenObject.
 * Get passes this class's type constants to the inherited GetInternal with no id set. The
 * properties then read and write named attributes of the returned object through the base class's
 * typed accessors. The static constants are shared by every instance and feed both the fetch and
 * the overrides.
 */
using StorageCenterAPI.Logging;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.Mapping {
    public class MappingGlobalObject : GalnorenObject {
        protected static readonly string OBJECT_TYPE = "MAPPINGGLOBAL";
        /// <summary>
        /// Never assigned, so it stays null, and both GetObjectSubtype and Get pass that null on.
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE;
        protected static readonly string OBJECT_XML_KEY = "MappingGlobal";

        public static readonly string ATTRIBUTE_AdminStatus = "AdminStatus";
        public static readonly string ATTRIBUTE_AutoChangeAdminStatus = "AutoChangeAdminStatus";
        public static readonly string ATTRIBUTE_CountValue = "CountValue";
        public static readonly string ATTRIBUTE_DebugCaptureAdminStatus = "DebugCaptureAdminStatus";
        public static readonly string ATTRIBUTE_MultiPathMax = "MultiPathMax";
        public static readonly string ATTRIBUTE_RemoteSystemDefaultFolder = "RemoteSystemDefaultFolder";
        public static readonly string ATTRIBUTE_RoundRobinPersonalityGroup = "RoundRobinPersonalityGroup";

        public static readonly string METHOD_UpgradeConvert = "UpgradeConvert";
        #region GalnorenObject Overrides

        protected override string GetObjectType() {
            return OBJECT_TYPE;
        }

        protected override string GetObjectSubtype() {
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// An empty key list, unlike the indexed objects, because this record is fetched without
        /// any identifying attribute.
        /// </summary>
        protected override System.Collections.Generic.List<string> GetKeyAttributes() {
            return new List<string>(0);
        }
        #endregion

        #region Constructor

        private MappingGlobalObject(XmlNodeList iNodes)
            : base(iNodes) {
        }

        #endregion

        #region Static Methods - Get Methods

        /// <summary>
        /// Requested attribute names are forwarded as given. The id set is null, which matches the
        /// empty key list.
        /// </summary>
        public static MappingGlobalObject Get(StorageCenter iSystemCom, params string[] attributes) {
            return GetInternal<MappingGlobalObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE
                , OBJECT_XML_KEY, null, attributes);
        }
        #endregion
        #region Public Properties
        /// <summary>
        /// The int attribute is cast straight to AdminStatus. C# does not check such casts, so a
        /// stored value with no named member gives an unnamed enum value rather than an error. The
        /// same holds for the other AdminStatus properties.
        /// </summary>
        public AdminStatus AdminStatus { get { return (AdminStatus)GetAttributeInt(ATTRIBUTE_AdminStatus); }
            set { SetAttributeInt(ATTRIBUTE_AdminStatus, (int)value); } }
        public AdminStatus AutoChangeAdminStatus { get { return (AdminStatus)GetAttributeInt(ATTRIBUTE_AutoChangeAdminStatus); }
            set { SetAttributeInt(ATTRIBUTE_AutoChangeAdminStatus, (int)value); } }
        /// <summary>
        /// No setter, so CountValue can be read but not changed through this class.
        /// </summary>
        public uint CountValue { get { return GetAttributeUInt(ATTRIBUTE_CountValue); } }
        public AdminStatus DebugCaptureAdminStatus { get { return (AdminStatus)GetAttributeInt(ATTRIBUTE_DebugCaptureAdminStatus); }
            set { SetAttributeInt(ATTRIBUTE_DebugCaptureAdminStatus, (int)value); } }
        public uint MultiPathMax { get { return GetAttributeUInt(ATTRIBUTE_MultiPathMax); }
            set { SetAttributeUInt(ATTRIBUTE_MultiPathMax, value); } }
        public uint RemoteSystemDefaultFolder { get { return GetAttributeUInt(ATTRIBUTE_RemoteSystemDefaultFolder); }
            set { SetAttributeUInt(ATTRIBUTE_RemoteSystemDefaultFolder, value); } }
        public uint RoundRobinPersonalityGroup { get { return GetAttributeUInt(ATTRIBUTE_RoundRobinPersonalityGroup); }
            set { SetAttributeUInt(ATTRIBUTE_RoundRobinPersonalityGroup, value); } }
        #endregion

    }
}
