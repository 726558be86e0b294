/*
 * Represents world-wide-name entries attached to servers on a StorageCenter system, keyed by Index
 * and built on CommonServerWWNObject. Fetching follows the same pattern as the other objects. Get
 * uses a one-entry id set, the full GetBulk turns each node list into one object, and GetBulkBase
 * returns the same objects typed as the base class. Create chooses which port attribute to send
 * from the transport type before calling NorvaNorFactory. DeleteAll removes every entry returned
 * by GetBulk.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using StorageCenterAPI.Logging;
using StorageCenterAPI.XML;

namespace StorageCenterAPI.Server {

    public class ServerWWNameObject : CommonServerWWNObject {
        protected static readonly string OBJECT_TYPE = "SERVER_WWNAME";
        /// <summary>
        /// Never assigned, so it stays null and is passed as the subtype to every fetch.
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE;
        protected static readonly string OBJECT_XML_KEY = "WWName";

        public static readonly string ATTRIBUTE_PortID = "PortID";

        protected override string GetObjectType() {
            return OBJECT_TYPE;
        }

        protected override string GetObjectSubtype() {
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Index is the only key attribute, used by Get to build its id set.
        /// </summary>
        protected override System.Collections.Generic.List<string> GetKeyAttributes() {
            return new List<string>(1) { ATTRIBUTE_Index };
        }

        #region Constructor

        private ServerWWNameObject(XmlNodeList iNodes)
            : base(iNodes) {
        }

        #endregion

        #region Static Methods - Get Methods

        /// <summary>
        /// For example, iIndex 9 becomes the id set {Index: "9"}, sent with any requested attribute
        /// names.
        /// </summary>
        public static ServerWWNameObject Get(StorageCenter iSystemCom, uint iIndex, params string[] attributes) {
            Dictionary<string, string> idSet = new Dictionary<string, string>(1);
            idSet.Add(ATTRIBUTE_Index, iIndex.ToString());

            return GetInternal<ServerWWNameObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE
                , OBJECT_XML_KEY, idSet, attributes);
        }

        /// <summary>
        /// The full form behind the shorter overloads, producing one object per XmlNodeList in the
        /// order GetBulkInternal returns them.
        /// </summary>
        public static List<ServerWWNameObject> GetBulk(StorageCenter iSystemCom
                , string[] iAttributes, Dictionary<string, string> iFilter
                , bool iDoSync) {
            List<ServerWWNameObject> retVal = new List<ServerWWNameObject>();

            List<XmlNodeList> objNodes = GetBulkInternal(iSystemCom, iAttributes
                , iFilter, iDoSync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
            foreach(XmlNodeList objXmlInfo in objNodes) {
                retVal.Add(new ServerWWNameObject(objXmlInfo));
            }

            return retVal;
        }

        /// <summary>
        /// The shorter overloads default to null attribute names, a null filter and false for the
        /// flag.
        /// </summary>
        public static List<ServerWWNameObject> GetBulk(StorageCenter iSystemCom
              , bool iDoSync) {

            return GetBulk(iSystemCom, null, null, iDoSync);
        }

        public static List<ServerWWNameObject> GetBulk(StorageCenter iSystemCom
              , Dictionary<string, string> iFilter) {

            return GetBulk(iSystemCom, null, iFilter, false);
        }

        public static List<ServerWWNameObject> GetBulk(StorageCenter iSystemCom
              , string[] iAttributes) {

            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        public static List<ServerWWNameObject> GetBulk(StorageCenter iSystemCom) {

            return GetBulk(iSystemCom, null, null, false);
        }

        /// <summary>
        /// Same fetch as GetBulk, typed as CommonServerWWNObject. Each element is still a
        /// ServerWWNameObject.
        /// </summary>
        public static List<CommonServerWWNObject> GetBulkBase(StorageCenter iSystemCom
                , string[] iAttributes, Dictionary<string, string> iFilter
                , bool iDoSync) {
            List<CommonServerWWNObject> retVal = new List<CommonServerWWNObject>();

            List<XmlNodeList> objNodes = GetBulkInternal(iSystemCom, iAttributes
                , iFilter, iDoSync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
            foreach(XmlNodeList objXmlInfo in objNodes) {
                retVal.Add(new ServerWWNameObject(objXmlInfo));
            }

            return retVal;
        }

        /// <summary>
        /// These overloads use the same defaults as the GetBulk ones above.
        /// </summary>
        public static List<CommonServerWWNObject> GetBulkBase(StorageCenter iSystemCom
              , bool iDoSync) {

            return GetBulkBase(iSystemCom, null, null, iDoSync);
        }

        public static List<CommonServerWWNObject> GetBulkBase(StorageCenter iSystemCom
              , Dictionary<string, string> iFilter) {

            return GetBulkBase(iSystemCom, null, iFilter, false);
        }

        public static List<CommonServerWWNObject> GetBulkBase(StorageCenter iSystemCom
              , string[] iAttributes) {

            return GetBulkBase(iSystemCom, iAttributes, null, false);
        }

        public static List<CommonServerWWNObject> GetBulkBase(StorageCenter iSystemCom) {

            return GetBulkBase(iSystemCom, null, null, false);
        }
        #endregion

        #region Static Methods - Create/Delete Methods
        /// <summary>
        /// Builds at most three entries. The WWN and the server index as text are always sent,
        /// followed by either the port type or the port ID. For iSCSI, the enum is sent as its
        /// number through the "d" format and iPortID is not sent. For any other transport, iPortID
        /// is sent and the type is left out.
        /// </summary>
        public static ServerWWNameObject Create(StorageCenter iSystemCom, string iWWName, uint iServer
                , ProtocolTransportType iPortType, string iPortID) {
            Dictionary<string, string> idSet = new Dictionary<string, string>(3);
            idSet.Add(ATTRIBUTE_PortWWN, iWWName);
            idSet.Add(ATTRIBUTE_ServerID, Convert.ToString(iServer));
            if(iPortType == ProtocolTransportType.iSCSI) {
                idSet.Add(ATTRIBUTE_PortType, iPortType.ToString("d"));
            } else {
                idSet.Add(ATTRIBUTE_PortID, iPortID);
            }

            XMLResult retVal = NorvaNorFactory.CreateObject(iSystemCom, OBJECT_TYPE, idSet);
            ServerWWNameObject createdObject = null;

            // Returns the entry built from the first WWName child of the reply. It returns null
            // when the reply is null, has any error code other than NoError, or holds no such
            // child.
            if((retVal != null)
                && (retVal.ErrorCode == ErrorCode.NoError)) {
                List<XmlNodeList> xmlObjects = retVal.GetChildNodes(OBJECT_XML_KEY);
                if((xmlObjects != null) && (xmlObjects.Count > 0)) {
                    createdObject = new ServerWWNameObject(xmlObjects[0]);
                }
            }

            return createdObject;
        }
        public bool DeleteObject(StorageCenter iSystemCom) {
            return DeleteObjectGeneric(iSystemCom);
        }
        /// <summary>
        /// The non-short-circuit &amp;= tries every entry even after a failure. The result is true
        /// only when all deletions succeed, and it is also true for an empty list.
        /// </summary>
        public static bool DeleteAll(StorageCenter iSystemCom) {
            bool retVal = true;

            List<ServerWWNameObject> servers = GetBulk(iSystemCom);
            if(servers == null) {
                Logger.WriteError("Error getting server WWN objects from system");
                return false;
            }

            foreach(ServerWWNameObject server in servers) {
                retVal &= server.DeleteObject(iSystemCom);
            }

            return retVal;
        }
        #endregion

        /// <summary>
        /// The one property this class adds, stored as a plain string attribute that can be read
        /// and written.
        /// </summary>
        public string PortID {
            get { return GetAttributeString(ATTRIBUTE_PortID); }
            set { SetAttributeString(ATTRIBUTE_PortID, value); } }
    }
}
