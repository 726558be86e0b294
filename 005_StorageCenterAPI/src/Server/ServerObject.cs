/*
 * Represents servers on a StorageCenter system, keyed by Index, as a specialisation of
 * CommonServerObject. Lookups go through the inherited GetInternal and GetBulkInternal. GetBulk
 * returns typed ServerObject lists, and GetBulkBase returns the same objects in a list of the base
 * type. Creation builds an option set and passes it to NorvaNorFactory through one private Create.
 * DeleteAll fetches all servers and deletes each in turn. AppSnapshot runs a named method on one
 * server instance with a volume index.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using StorageCenterAPI.Logging;
using StorageCenterAPI.XML;

namespace StorageCenterAPI.Server {
    public class ServerObject : CommonServerObject {
        protected static readonly string OBJECT_TYPE = "SERVER";
        /// <summary>
        /// Never assigned, so it stays null and is passed as the subtype to every fetch.
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE;
        protected static readonly string OBJECT_XML_KEY = "Server";

        public static readonly string ATTRIBUTE_OperStatus = "OperStatus";
        public static readonly string ATTRIBUTE_OperSystem = "OperSystem";
        public static readonly string ATTRIBUTE_Priority = "Priority";
        public static readonly string ATTRIBUTE_VolumeIndex = "VolumeIndex";
        public static readonly string ATTRIBUTE_WWNStatsXML = "WWNStatsXML";

        public static readonly string METHOD_AppSnapshot = "AppSnapshot";

        protected override string GetObjectType() {
            return OBJECT_TYPE;
        }

        protected override string GetObjectSubtype() {
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Index is the sole key attribute, which Get fills from its uint argument.
        /// </summary>
        protected override System.Collections.Generic.List<string> GetKeyAttributes() {
            return new List<string>(1) { ATTRIBUTE_Index };
        }

        #region Constructor

        private ServerObject(XmlNodeList iNodes)
            : base(iNodes) {
        }

        #endregion

        #region Static Methods - Get Methods

        /// <summary>
        /// For example, Get(sc, 4) sends the id set {Index: "4"} plus any requested attribute
        /// names.
        /// </summary>
        public static ServerObject Get(StorageCenter iSystemCom, uint iIndex
            , params string[] attributes) {
            Dictionary<string, string> idSet = new Dictionary<string, string>(1);
            idSet.Add(ATTRIBUTE_Index, iIndex.ToString());

            return GetInternal<ServerObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE
                , OBJECT_XML_KEY, idSet, attributes);
        }

        /// <summary>
        /// The full form behind the shorter overloads. Each XmlNodeList from GetBulkInternal
        /// becomes one ServerObject, in the same order.
        /// </summary>
        public static List<ServerObject> GetBulk(StorageCenter iSystemCom
                , string[] iAttributes, Dictionary<string, string> iFilter
                , bool iDoSync) {
            List<ServerObject> retVal = new List<ServerObject>();
            
            List<XmlNodeList> objNodes = GetBulkInternal(iSystemCom, iAttributes
                , iFilter, iDoSync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
            foreach(XmlNodeList objXmlInfo in objNodes) {
                retVal.Add(new ServerObject(objXmlInfo));
            }

            return retVal;
        }

        /// <summary>
        /// The shorter overloads default to null attribute names, a null filter and false for the
        /// flag.
        /// </summary>
        public static List<ServerObject> GetBulk(StorageCenter iSystemCom
              , bool iDoSync) {

            return GetBulk(iSystemCom, null, null, iDoSync);
        }

        public static List<ServerObject> GetBulk(StorageCenter iSystemCom
              , Dictionary<string, string> iFilter) {

            return GetBulk(iSystemCom, null, iFilter, false);
        }

        public static List<ServerObject> GetBulk(StorageCenter iSystemCom
              , string[] iAttributes) {

            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        public static List<ServerObject> GetBulk(StorageCenter iSystemCom) {

            return GetBulk(iSystemCom, null, null, false);
        }

        /// <summary>
        /// Same fetch as GetBulk, but the list is typed as CommonServerObject. Each element is
        /// still a ServerObject and can be cast back.
        /// </summary>
        public static List<CommonServerObject> GetBulkBase(StorageCenter iSystemCom
                , string[] iAttributes, Dictionary<string, string> iFilter
                , bool iDoSync) {
            List<CommonServerObject> retVal = new List<CommonServerObject>();

            List<XmlNodeList> objNodes = GetBulkInternal(iSystemCom, iAttributes
                , iFilter, iDoSync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
            foreach(XmlNodeList objXmlInfo in objNodes) {
                retVal.Add(new ServerObject(objXmlInfo));
            }

            return retVal;
        }

        /// <summary>
        /// These overloads use the same defaults as the GetBulk ones above.
        /// </summary>
        public static List<CommonServerObject> GetBulkBase(StorageCenter iSystemCom
              , bool iDoSync) {

            return GetBulkBase(iSystemCom, null, null, iDoSync);
        }

        public static List<CommonServerObject> GetBulkBase(StorageCenter iSystemCom
              , Dictionary<string, string> iFilter) {

            return GetBulkBase(iSystemCom, null, iFilter, false);
        }

        public static List<CommonServerObject> GetBulkBase(StorageCenter iSystemCom
              , string[] iAttributes) {

            return GetBulkBase(iSystemCom, iAttributes, null, false);
        }

        public static List<CommonServerObject> GetBulkBase(StorageCenter iSystemCom) {

            return GetBulkBase(iSystemCom, null, null, false);
        }
        #endregion

        #region Static Methods - Create/Delete Methods
        /// <summary>
        /// An instance method that runs AppSnapshot on this server through RunMethod with one
        /// option and returns RunMethod's result. For example, iVolumeIndex 12 gives the options
        /// {VolumeIndex: "12"}.
        /// </summary>
        public bool AppSnapshot(StorageCenter iSystemCom, uint iVolumeIndex) {
            Dictionary<string, string> opts = new Dictionary<string, string>(1);
            opts.Add(ATTRIBUTE_VolumeIndex, Convert.ToString(iVolumeIndex));

            return RunMethod(iSystemCom, METHOD_AppSnapshot, opts);
        }

        /// <summary>
        /// The two public overloads only build the option set, either the name alone or the name
        /// plus the parent folder index as text, and both finish in the private Create.
        /// </summary>
        public static ServerObject Create(StorageCenter iSystemCom, string iName) {
            Dictionary<string, string> opts = new Dictionary<string, string>(1);
            opts.Add(ATTRIBUTE_Name, iName);

            return Create(iSystemCom, opts);
        }

        public static ServerObject Create(StorageCenter iSystemCom, string iName, uint iParentFolder) {
            Dictionary<string, string> opts = new Dictionary<string, string>(2);
            opts.Add(ATTRIBUTE_Name, iName);
            opts.Add(ATTRIBUTE_ParentFolder, Convert.ToString(iParentFolder));

            return Create(iSystemCom, opts);
        }

        /// <summary>
        /// Returns the server built from the first Server child of the reply. It returns null when
        /// the reply is null, has any error code other than NoError, or holds no such child.
        /// </summary>
        private static ServerObject Create(StorageCenter iSystemCom, Dictionary<string, string> opts) {
            XMLResult retVal = NorvaNorFactory.CreateObject(iSystemCom, OBJECT_TYPE, opts);
            ServerObject createdObject = null;

            if((retVal != null) && (retVal.ErrorCode == ErrorCode.NoError)) {
                List<XmlNodeList> xmlObjects = retVal.GetChildNodes(OBJECT_XML_KEY);
                if((xmlObjects != null) && (xmlObjects.Count > 0)) {
                    createdObject = new ServerObject(xmlObjects[0]);
                }
            }

            return createdObject;
        }
        public bool DeleteObject(StorageCenter iSystemCom) {
            return DeleteObjectGeneric(iSystemCom);
        }
        /// <summary>
        /// The non-short-circuit &amp;= means every server gets a delete attempt even after one
        /// fails. The result is true only if all deletions succeeded, and it is also true when the
        /// list is empty.
        /// </summary>
        public static bool DeleteAll(StorageCenter iSystemCom) {
            bool retVal = true;

            List<ServerObject> servers = GetBulk(iSystemCom);
            if(servers == null) {
                Logger.WriteError("Error getting server objects from system");
                return false;
            }

            foreach(ServerObject server in servers) {
                retVal &= server.DeleteObject(iSystemCom);
            }

            return retVal;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// The uint is cast to OperStatus without a check. OperStatus and WWNStatsXML are
        /// read-only, while OperSystem can be written.
        /// </summary>
        public OperStatus OperStatus { get { return (OperStatus)GetAttributeUInt(ATTRIBUTE_OperStatus); } }
        public string OperSystem { get { return GetAttributeString(ATTRIBUTE_OperSystem);}
            set { SetAttributeString(ATTRIBUTE_OperSystem, value); } }
        public string WWNStatsXML { get { return GetAttributeString(ATTRIBUTE_WWNStatsXML); } }
        #endregion
    }
}
