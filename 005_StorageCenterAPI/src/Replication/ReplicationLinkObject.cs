using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using StorageCenterAPI.XML;
using StorageCenterAPI.Logging;

namespace StorageCenterAPI.Replication
{
    /// <summary>
    /// Replication Link Object
    /// </summary>
    public class ReplicationLinkObject : GalnorenObject
    {
        #region Constants

        /// <summary>
        /// As in AsyncReplicationObject, a null subtype is passed to every query for this type.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "REPLICATIONLINK";
        protected static readonly string OBJECT_SUBTYPE = null;
        protected static readonly string OBJECT_XML_KEY = "ReplicationLink";

        #endregion 

        #region Public Attributes

        public static readonly string ATTRIBUTE_CountValue = "CountValue";
        public static readonly string ATTRIBUTE_LastAccess = "LastAccess";
        public static readonly string ATTRIBUTE_OriginalHistory = "OriginalHistory";
        public static readonly string ATTRIBUTE_OriginalPitc = "OriginalPitc";
        public static readonly string ATTRIBUTE_OriginalSystem = "OriginalSystem";
        public static readonly string ATTRIBUTE_ReplicationId = "ReplicationId";
        /// <summary>
        /// Replication System ID
        /// </summary>
        public static readonly string ATTRIBUTE_ReplicationSystemID = "ReplicationSystemID";
        public static readonly string ATTRIBUTE_RequestorId = "RequestorId";
        public static readonly string ATTRIBUTE_ShadowVolumeIndex = "ShadowVolumeIndex";
        public static readonly string ATTRIBUTE_ViewVolumeIndex = "ViewVolumeIndex";

        #endregion

        #region Class Methods, GetObject
        /// <summary>
        /// Generic primitive to determine object type
        /// </summary>
        /// <returns></returns>
        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        /// <summary>
        /// Generic primitive to determine object subtype
        /// </summary>
        /// <returns></returns>
        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Gets a list of the valid key attributes for this object
        /// </summary>
        /// <returns></returns>
        protected override List<string> GetKeyAttributes()
        {
            // A link is identified by three keys together. Get filters on all three, and
            // DeleteObjectGeneric is handed an object built from them.
            List<string> obj = new List<string>(3);
            obj.Add(ATTRIBUTE_ReplicationId);
            obj.Add(ATTRIBUTE_ReplicationSystemID);
            obj.Add(ATTRIBUTE_RequestorId);
            return obj;
        }

        /// <summary>
        /// Default internal constructor
        /// </summary>
        /// <param name="iNodes">List of nodes</param>
        private ReplicationLinkObject(XmlNodeList iNodes)
            : base(iNodes)
        {
            
        }

        /// <summary>
        /// Gets a replication link object from the system
        /// </summary>
        /// <param name="iSystemCom">System Communication</param>
        /// <param name="iReplicationId">ID for the replication</param>
        /// <param name="iReplicationSystemID"></param>
        /// <param name="iRequestorId"></param>
        /// <param name="attributes">Options for the object request (attribute selections)</param>
        /// <returns></returns>
        public static ReplicationLinkObject Get(StorageCenter iSystemCom, uint iReplicationId, uint iReplicationSystemID, uint iRequestorId, params string[] attributes)
        {
            // All three parts go into the filter, so Get matches only the link whose three keys
            // equal these values.
            Dictionary<string, string> filter = new Dictionary<string, string>(3);
            filter.Add(ATTRIBUTE_ReplicationId, iReplicationId.ToString());
            filter.Add(ATTRIBUTE_ReplicationSystemID, iReplicationSystemID.ToString());
            filter.Add(ATTRIBUTE_RequestorId, iRequestorId.ToString());

            return GetInternal<ReplicationLinkObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY,
                filter, attributes);
        }

        /// <summary>
        /// Gets all the replication links from a system
        /// </summary>
        /// <param name="iSystemCom"></param>
        /// <param name="iAttributes"></param>
        /// <param name="iFilter"></param>
        /// <param name="iDoAsync"></param>
        /// <returns></returns>
        public static List<ReplicationLinkObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<ReplicationLinkObject> lstObjects = new List<ReplicationLinkObject>();

            List<XmlNodeList> lstNodes = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            // A null node list is logged and returned as an empty list, so callers cannot tell a
            // failed query from a system with no links.
            if (lstNodes == null)
            {
                Logger.WriteVerbose("XmlNodeList returned list value (null)");
            }
            else
            {
                foreach (XmlNodeList iNodes in lstNodes)
                {
                    lstObjects.Add(new ReplicationLinkObject(iNodes));
                }
            }

            return lstObjects;
        }

        /// <summary>
        /// Gets all the replication links from a system
        /// </summary>
        /// <param name="iSystemCom"></param>
        /// <param name="iDoAsync"></param>
        /// <returns></returns>
        public static List<ReplicationLinkObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        /// <summary>
        /// Gets all the replication links from a system
        /// </summary>
        /// <param name="iSystemCom"></param>
        /// <param name="iFilter"></param>
        /// <returns></returns>
        public static List<ReplicationLinkObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// Gets all the replication links from a system
        /// </summary>
        /// <param name="iSystemCom"></param>
        /// <param name="iAttributes"></param>
        /// <param name="iFilter"></param>
        /// <returns></returns>
        public static List<ReplicationLinkObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, iAttributes, iFilter, false);
        }

        /// <summary>
        /// Gets all the replication links from a system
        /// </summary>
        /// <param name="iSystemCom"></param>
        /// <param name="iAttributes"></param>
        /// <returns></returns>
        public static List<ReplicationLinkObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// Gets all the replication links from a system
        /// </summary>
        /// <param name="iSystemCom"></param>
        /// <returns></returns>
        public static List<ReplicationLinkObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        /// <summary>
        /// Gets a list of replication links given a list of predicates for the attributes in the XML.
        /// </summary>
        /// <param name="iSystemCom">System Communication</param>
        /// <param name="iFilter">Names => Filter/Value</param>
        /// <returns>List of replication links that meet the predicates</returns>
        public static List<ReplicationLinkObject> GetBulkRegEx(StorageCenter iSystemCom, List<XMLFilter> iFilter)
        {
            List<ReplicationLinkObject> lstObjects = new List<ReplicationLinkObject>();

            // This path has no null check, unlike GetBulk, so a null node list would throw here.
            List<XmlNodeList> lstNodes = GetBulkInternalRegEx(iSystemCom, null, iFilter, false, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            foreach (XmlNodeList iNodes in lstNodes)
            {
                lstObjects.Add(new ReplicationLinkObject(iNodes));
            }

            return lstObjects;
        }

        /// <summary>
        /// Deletes a Replication Link object
        /// </summary>
        /// <param name="iSystemObj"></param>
        /// <returns></returns>
        public bool DeleteObject(StorageCenter iSystemObj)
        {
            return DeleteObjectGeneric(iSystemObj);
        }

        #endregion
        #region Public Attribute Methods

        public uint CountValue
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_CountValue);
            }
        }

        /// <summary>
        /// Returned as the raw string. No date conversion is done, unlike LastConnectTime in
        /// AsyncReplicationObject.
        /// </summary>
        public string LastAccess
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_LastAccess);
            }
        }

        public uint OriginalHistory
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_OriginalHistory);
            }
        }

        public ulong OriginalPitc
        {
            get
            {
                return GetAttributeULong(ATTRIBUTE_OriginalPitc);
            }
        }

        public uint OriginalSystem
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_OriginalSystem);
            }
        }

        public uint ReplicationId
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_ReplicationId);
            }
        }

        public uint ReplicationSystemID
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_ReplicationSystemID);
            }
        }

        public uint RequestorId
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_RequestorId);
            }
        }

        /// <summary>
        /// Has a setter, but only the local attribute changes. No method in this class sends the
        /// change to the array.
        /// </summary>
        public uint ShadowVolumeIndex
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_ShadowVolumeIndex);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_ShadowVolumeIndex, value);
            }
        }

        public uint ViewVolumeIndex
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_ViewVolumeIndex);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_ViewVolumeIndex, value);
            }
        }


        #endregion
    }
}
