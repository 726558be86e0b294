/*
 * Manages server folders on a StorageCenter system, each keyed by Index. Get and the GetBulk
 * overloads fetch folders through the inherited helpers. Create asks NorvaNorFactory for a new
 * folder by name and wraps the first matching node of the reply. DeleteAll chains GetBulk with
 * each folder's DeleteObject to clear every folder. Properties map folder attributes to typed
 * getters and setters.
 */
using System.Collections.Generic;
using System.Xml;
using StorageCenterAPI.Logging;
using StorageCenterAPI.XML;

namespace StorageCenterAPI.Server {
    public class ServerFolderObject : GalnorenObject {
        protected static readonly string OBJECT_TYPE = "SERVER_FOLDER";
        /// <summary>
        /// Never assigned, so it stays null and is passed as the subtype to every fetch.
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE;
        protected static readonly string OBJECT_XML_KEY = "ServerFolder";

        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_Name = "Name";
        public static readonly string ATTRIBUTE_Notes = "Notes";
        public static readonly string ATTRIBUTE_ParentFolder = "ParentFolder";
        public static readonly string ATTRIBUTE_Type = "Type";
        public static readonly string ATTRIBUTE_UseCount = "UseCount";

        protected override string GetObjectType() {
            return OBJECT_TYPE;
        }

        protected override string GetObjectSubtype() {
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Index is the only key attribute, matching the one-entry id set that Get builds.
        /// </summary>
        protected override System.Collections.Generic.List<string> GetKeyAttributes() {
            return new List<string>(1) { ATTRIBUTE_Index };
        }

        #region Constructor

        private ServerFolderObject(XmlNodeList iNodes)
            : base(iNodes) {
        }

        #endregion

        #region Static Methods - Get Methods

        /// <summary>
        /// For example, iIndex 7 becomes the id set {Index: "7"}, sent with any requested attribute
        /// names.
        /// </summary>
        public static ServerFolderObject Get(StorageCenter iSystemCom
            , uint iIndex
            , params string[] attributes) {
            Dictionary<string, string> idSet = new Dictionary<string, string>(1);
            idSet.Add(ATTRIBUTE_Index, iIndex.ToString());

            return GetInternal<ServerFolderObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE
                , OBJECT_XML_KEY, idSet, attributes);
        }

        /// <summary>
        /// The full form behind every shorter overload. Each XmlNodeList returned by
        /// GetBulkInternal becomes one folder, in the same order.
        /// </summary>
        public static List<ServerFolderObject> GetBulk(StorageCenter iSystemCom
              , string[] iAttributes, Dictionary<string, string> iFilter
              , bool iDoSync) {
            List<ServerFolderObject> retVal = new List<ServerFolderObject>();

            List<XmlNodeList> objNodes = GetBulkInternal(iSystemCom, iAttributes
                , iFilter, iDoSync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
            foreach(XmlNodeList objXmlInfo in objNodes) {
                retVal.Add(new ServerFolderObject(objXmlInfo));
            }

            return retVal;
        }
        /// <summary>
        /// The shorter overloads default to null attribute names, a null filter and false for the
        /// flag.
        /// </summary>
        public static List<ServerFolderObject> GetBulk(StorageCenter iSystemCom
              , bool iDoSync) {

            return GetBulk(iSystemCom, null, null, iDoSync);
        }
        public static List<ServerFolderObject> GetBulk(StorageCenter iSystemCom
              , Dictionary<string, string> iFilter) {

            return GetBulk(iSystemCom, null, iFilter, false);
        }
        public static List<ServerFolderObject> GetBulk(StorageCenter iSystemCom
              , string[] iAttributes) {

            return GetBulk(iSystemCom, iAttributes, null, false);
        }
        public static List<ServerFolderObject> GetBulk(StorageCenter iSystemCom) {
            return GetBulk(iSystemCom, null, null, false);
        }
        #endregion

        #region Static Methods - Create/Delete Methods
        /// <summary>
        /// Only the name is sent. The result is the folder built from the first ServerFolder child
        /// of the reply. It is null when the reply is null, carries any error code other than
        /// NoError, or holds no such child.
        /// </summary>
        public static ServerFolderObject Create(StorageCenter iSystemCom, string iName) {
            Dictionary<string, string> idSet = new Dictionary<string, string>(1);
            idSet.Add(ATTRIBUTE_Name, iName);

            XMLResult retVal = NorvaNorFactory.CreateObject(iSystemCom, OBJECT_TYPE, idSet);
            ServerFolderObject createdObject = null;

            if((retVal != null) && (retVal.ErrorCode == ErrorCode.NoError)) {
                List<XmlNodeList> xmlObjects = retVal.GetChildNodes(OBJECT_XML_KEY);
                if((xmlObjects != null) && (xmlObjects.Count > 0)) {
                    createdObject = new ServerFolderObject(xmlObjects[0]);
                }
            }

            return createdObject;
        }
        public bool DeleteObject(StorageCenter iSystemCom) {
            return DeleteObjectGeneric(iSystemCom);
        }
        /// <summary>
        /// Fetches every folder with default settings and tries to delete each one. The
        /// non-short-circuit &amp;= keeps the loop going after a failed delete, so every folder is
        /// attempted. The result is true only if all deletions returned true, and it is also true
        /// when there are no folders.
        /// </summary>
        public static bool DeleteAll(StorageCenter iSystemCom) {
            bool retVal = true;

            List<ServerFolderObject> folders = GetBulk(iSystemCom);
            if(folders == null) {
                Logger.WriteError("Error getting server folder objects from system");
                return false;
            }

            foreach(ServerFolderObject folder in folders) {
                retVal &= folder.DeleteObject(iSystemCom);
            }

            return retVal;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Index and UseCount have no setters. The other four properties can be written.
        /// </summary>
        public uint Index { get { return GetAttributeUInt(ATTRIBUTE_Index); } }
        public string Name { get { return GetAttributeString(ATTRIBUTE_Name); }
            set { SetAttributeString(ATTRIBUTE_Name, value); } }
        public string Notes { get { return GetAttributeString(ATTRIBUTE_Notes); }
            set { SetAttributeString(ATTRIBUTE_Notes, value); } }
        public uint ParentFolder { get { return GetAttributeUInt(ATTRIBUTE_ParentFolder); }
            set { SetAttributeUInt(ATTRIBUTE_ParentFolder, value); } }
        public uint Type { get { return GetAttributeUInt(ATTRIBUTE_Type); }
            set { SetAttributeUInt(ATTRIBUTE_Type, value); } }
        public uint UseCount { get { return GetAttributeUInt(ATTRIBUTE_UseCount); } }
        #endregion
    }
}
