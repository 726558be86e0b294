using System;
using System.Collections.Generic;
using StorageCenterAPI.Logging;
using StorageCenterAPI.XML;
using System.Xml;
namespace StorageCenterAPI.Server
{
    /// <summary>
    /// MCServer.Object ServerFldMap
    /// </summary>
    /// <seealso cref="StorageCenterAPI.GalnorenObject" />
    public class ServerFolderMapObject : GalnorenObject
    {
        /// <summary>
        /// The type is the generic "MCServer", and the subtype selects folder links. OBJECT_XML_KEY
        /// reuses the subtype, so reply elements are named "ServerFldMap".
        /// </summary>
        protected static readonly string OBJECT_TYPE = "MCServer";
        protected static readonly string OBJECT_SUBTYPE = "ServerFldMap";
        protected static readonly string OBJECT_XML_KEY = OBJECT_SUBTYPE;
        public static readonly string ATTRIBUTE_FolderIndex = "FolderIndex";
        public static readonly string ATTRIBUTE_ObjectIndex = "ObjectIndex";
        
        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }
        /// <summary>
        /// A link is identified by the pair of folder and object index. Neither value alone is
        /// enough to address one record.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            return new List<string>(2) { ATTRIBUTE_FolderIndex, ATTRIBUTE_ObjectIndex };
        }
        
        /// <summary>
        /// Private: instances come only from Get and GetBulk.
        /// </summary>
        private ServerFolderMapObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        /// <summary>
        /// Gets the specified storagecenter.
        /// </summary>
        /// <param name="iSystemCom">I system com.</param>
        /// <param name="iFolderIndex">Index of the i folder.</param>
        /// <param name="iObjectIndex">Index of the i object.</param>
        /// <param name="attributes">The attributes.</param>
        /// <returns>ServerFolderMapObject</returns>
        static public ServerFolderMapObject Get(StorageCenter iSystemCom, uint iFolderIndex, uint iObjectIndex, params string[] attributes)
        {
            Dictionary<string, string> key = new Dictionary<string, string>(2);
            // Both keys are sent as decimal text. For example, folder 3 with object 12 gives "3"
            // and "12".
            key.Add(ATTRIBUTE_FolderIndex, iFolderIndex.ToString());
            key.Add(ATTRIBUTE_ObjectIndex, iObjectIndex.ToString());

            return GetInternal<ServerFolderMapObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, key, attributes);
        }

        /// <summary>
        /// Gets the bulk.
        /// </summary>
        /// <param name="iSystemCom">I system com.</param>
        /// <param name="iAttributes">I attributes.</param>
        /// <param name="iFilter">I filter.</param>
        /// <param name="iDoSync">I do sync.</param>
        static public List<ServerFolderMapObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoSync)
        {
            List<ServerFolderMapObject> list = new List<ServerFolderMapObject>();

            List<System.Xml.XmlNodeList> nodesList = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoSync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            // Iterates the reply directly, with no null check before the loop.
            foreach (System.Xml.XmlNodeList nodes in nodesList)
            {
                list.Add(new ServerFolderMapObject(nodes));
            }

            return list;
        }

        /// <summary>
        /// Gets the bulk.
        /// </summary>
        /// <param name="iSystemCom">I system com.</param>
        /// <param name="iDoSync">I do sync.</param>
        static public List<ServerFolderMapObject> GetBulk(StorageCenter iSystemCom, bool iDoSync)
        {
            return GetBulk(iSystemCom, null, null, iDoSync);
        }

        /// <summary>
        /// Gets the bulk.
        /// </summary>
        /// <param name="iSystemCom">I system com.</param>
        /// <param name="iFilter">I filter.</param>
        static public List<ServerFolderMapObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// Gets the bulk.
        /// </summary>
        /// <param name="iSystemCom">I system com.</param>
        /// <param name="iAttributes">I attributes.</param>
        static public List<ServerFolderMapObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// Gets the bulk.
        /// </summary>
        /// <param name="iSystemCom">I system com.</param>
        static public List<ServerFolderMapObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        /// <summary>
        /// Gets the index of the folder.
        /// </summary>
        /// <value>
        /// The index of the folder.
        /// </value>
        public uint FolderIndex
        {
            get
            {
                // Folder index of the link; read-only, because it is half of the record key.
                return GetAttributeUInt(ATTRIBUTE_FolderIndex);
            }
        }
        /// <summary>
        /// Gets the index of the object.
        /// </summary>
        /// <value>
        /// The index of the object.
        /// </value>
        public uint ObjectIndex
        {
            get
            {
                // Index of the linked object; read-only, because it is the other half of the
                // record key.
                return GetAttributeUInt(ATTRIBUTE_ObjectIndex);
            }
        }
    }
}
