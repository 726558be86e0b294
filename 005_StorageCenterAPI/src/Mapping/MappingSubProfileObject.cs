/*
 * Wraps one MAPPINGSUBPROFILE record, built from the XML child nodes given to the private
 * constructor, as an object whose attributes can only be read. The overrides tell the
 * GalnorenObject base the object type, a null subtype and Index as the only key attribute. Each
 * property reads one attribute by its name constant through the base's typed getters. DeleteObject
 * hands the work to the base's generic delete.
 */
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.Mapping
{
    public class MappingSubProfileObject : GalnorenObject
    {
        #region Base Members

        protected static readonly string OBJECT_TYPE = "MAPPINGSUBPROFILE";
        protected static readonly string OBJECT_SUBTYPE = null;
        protected static readonly string OBJECT_XML_KEY = "MappingSubProfile";

        /// <summary>
        /// ProfileIndex is a separate attribute from Index, and only Index is returned by
        /// GetKeyAttributes below.
        /// </summary>
        public static readonly string ATTRIBUTE_ProfileIndex = "ProfileIndex";
        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_Server = "Server";
        public static readonly string ATTRIBUTE_ServerName = "ServerName";
        public static readonly string ATTRIBUTE_Volume = "Volume";
        public static readonly string ATTRIBUTE_MZSubsystemId = "MZSubsystemId";
        public static readonly string ATTRIBUTE_MZVolumeId = "MZVolumeId";
        public static readonly string ATTRIBUTE_BadPathCount = "BadPathCount";
        public static readonly string ATTRIBUTE_ActivePathCount = "ActivePathCount";
        public static readonly string ATTRIBUTE_DisabledPathCount = "DisabledPathCount";
        public static readonly string ATTRIBUTE_ConnectivityAlertAdminStatus = "ConnectivityAlertAdminStatus";


        #region From GalnorenObject

        // <inheritdoc>
        protected override string GetObjectType() { return OBJECT_TYPE; }

        // <inheritdoc>
        protected override string GetObjectSubtype() { return OBJECT_SUBTYPE; }

        // <inheritdoc>
        protected override List<string> GetKeyAttributes() { return new List<string>() { MappingSubProfileObject.ATTRIBUTE_Index }; }

        #endregion

        /// <summary>
        /// Private, so no code outside this class can construct one directly; the node list goes
        /// straight to the base constructor.
        /// </summary>
        private MappingSubProfileObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }
        /// <summary>
        /// Returns the bool from the base's generic delete unchanged.
        /// </summary>
        public bool DeleteObject(StorageCenter iSystemObj) {
            return DeleteObjectGeneric(iSystemObj);
        }
        #endregion

        /// <summary>
        /// None of the properties below has a setter, so every value comes from the nodes the
        /// object was built from.
        /// </summary>
        public uint ProfileIndex
        {
            get { return GetAttributeUInt(ATTRIBUTE_ProfileIndex); }
        }
        public uint Index
        {
            get { return GetAttributeUInt(ATTRIBUTE_Index); }
        }
        public uint Server
        {
            get { return GetAttributeUInt(ATTRIBUTE_Server); }
        }
        public string ServerName
        {
            get { return GetAttributeString(ATTRIBUTE_ServerName); }
        }
        public uint Volume
        {
            get { return GetAttributeUInt(ATTRIBUTE_Volume); }
        }
        public uint MZSubsystemId
        {
            get { return GetAttributeUInt(ATTRIBUTE_MZSubsystemId); }
        }
        public uint MZVolumeId
        {
            get { return GetAttributeUInt(ATTRIBUTE_MZVolumeId); }
        }
        public uint BadPathCount
        {
            get { return GetAttributeUInt(ATTRIBUTE_BadPathCount); }
        }
        public uint ActivePathCount
        {
            get { return GetAttributeUInt(ATTRIBUTE_ActivePathCount); }
        }
        public uint DisabledPathCount
        {
            get { return GetAttributeUInt(ATTRIBUTE_DisabledPathCount); }
        }
        /// <summary>
        /// Read as a raw uint with no cast to an enum, so callers compare it against the numeric
        /// status value.
        /// </summary>
        public uint ConnectivityAlertAdminStatus
        {
            get { return GetAttributeUInt(ATTRIBUTE_ConnectivityAlertAdminStatus); }
        }
    }
}
