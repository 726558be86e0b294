/*
 * Wraps a storage center volume folder record, keyed by its Index, as an object whose properties
 * read and write named attributes through the base class helpers. Static methods build requests
 * from the type constants: Get fetches one folder by index, the GetBulk overloads all funnel into
 * one full version, GetBulkRegEx applies XMLFilter conditions, and Create makes a folder from a
 * name alone. Each folder object is built from the XML node set returned for it, and DeleteAll
 * fetches every folder and then deletes them one at a time.
 */
using System.Collections.Generic;
using System.Xml;
using StorageCenterAPI.Logging;
using StorageCenterAPI.XML;

namespace StorageCenterAPI.Volume
{
    public class VolumeFolderObject : GalnorenObject
    {
        // The following constants must match what's in the data collector XML exactly.

        protected static readonly string OBJECT_TYPE = "VOLUME_FOLDER";
        /// <summary>
        /// Never assigned, so it stays null and every request in this class passes a null subtype.
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE;
        protected static readonly string OBJECT_XML_KEY = "VolumeFolder";

        // Attributes
        public static readonly string ATTRIBUTE_Index = "Index"; // KEY: Index of folder (uint)
        public static readonly string ATTRIBUTE_Name = "Name"; // String: name of the folder SET DB_SET_ANY
        public static readonly string ATTRIBUTE_Notes = "Notes"; // String: notes regarding the folder SET DB_SET_ANY
        public static readonly string ATTRIBUTE_ParentFolder = "ParentFolder"; // Buint: index of the parent folder SET DB_SET_ANY
        public static readonly string ATTRIBUTE_Type = "Type"; // Uint: folder type for storage type SET DB_SET_ANY
        public static readonly string ATTRIBUTE_UseCount = "UseCount"; // Uint: total use count of the folder

        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        protected override List<string> GetKeyAttributes()
        {
            // Index is the only key attribute, so the capacity of 1 is exact.
            return new List<string>(1) { ATTRIBUTE_Index };
        }

        /// <summary>
        /// Private, so within this class instances come only from GetBulk, GetBulkRegEx and Create,
        /// each handing over the XML node set for one folder.
        /// </summary>
        private VolumeFolderObject(XmlNodeList iNodes) : base(iNodes)
        {
        }

        /// <summary>
        /// Any attribute names given are passed through to GetInternal as the attribute list for
        /// the request.
        /// </summary>
        public static VolumeFolderObject Get(StorageCenter iSystemCom, uint iIndex, params string[] attributes)
        {
            Dictionary<string, string> keys = new Dictionary<string, string>(1);
            // The key value is sent as the index's decimal text, so folder 7 becomes the pair
            // Index = "7".
            keys.Add(ATTRIBUTE_Index, iIndex.ToString());
            return GetInternal<VolumeFolderObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, keys, attributes);
        }

        public static List<VolumeFolderObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoSync)
        {
            List<VolumeFolderObject> list = new List<VolumeFolderObject>();
            List<XmlNodeList> nodeList = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoSync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            // A null result from GetBulkInternal is read as an empty list, so this method returns
            // an empty list rather than null.
            foreach (XmlNodeList nodes in nodeList ?? new List<XmlNodeList>())
            {
                // Each XmlNodeList in the result becomes one folder object, so three node sets
                // give three folders in the same order.
                list.Add(new VolumeFolderObject(nodes));
            }

            return list;
        }

        public static List<VolumeFolderObject> GetBulk(StorageCenter iSystemCom, bool iDoSync)
        {
            // The shorter overloads pass null for whichever of attributes and filter they omit,
            // and pass false for sync unless the caller supplies it.
            return GetBulk(iSystemCom, null, null, iDoSync);
        }

        public static List<VolumeFolderObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        public static List<VolumeFolderObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        public static List<VolumeFolderObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        public static List<VolumeFolderObject> GetBulkRegEx(StorageCenter iSystemCom, List<XMLFilter> iFilter)
        {
            List<VolumeFolderObject> list = new List<VolumeFolderObject>();
            // No attribute list is passed, and sync is fixed to false.
            List<XmlNodeList> nodeList = GetBulkInternalRegEx(iSystemCom, null, iFilter, false, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            foreach (XmlNodeList nodes in nodeList)
            {
                list.Add(new VolumeFolderObject(nodes));
            }

            return list;
        }

        public static VolumeFolderObject Create(StorageCenter iSystemCom, string iName)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>(1);
            parameters.Add(ATTRIBUTE_Name, iName);
            // Only the Name attribute is sent, so the other settable attributes have to be set on
            // the returned object afterwards.
            XMLResult res = NorvaNorFactory.CreateObject(iSystemCom, OBJECT_TYPE, parameters);

            VolumeFolderObject obj = null;

            // Returns null when there is no result or when the error code is anything but NoError.
            if (res != null && res.ErrorCode == ErrorCode.NoError)
            {
                List<XmlNodeList> nodes = res.GetChildNodes(OBJECT_XML_KEY);

                if (nodes != null && nodes.Count > 0)
                {
                    // If the result holds several node sets, only the first is used.
                    obj = new VolumeFolderObject(nodes[0]);
                }
            }

            return obj;
        }

        public bool DeleteObject(StorageCenter iSystemCom)
        {
            return DeleteObjectGeneric(iSystemCom);
        }

        public static bool DeleteAll(StorageCenter iSystemCom)
        {
            bool ret = true;
            List<VolumeFolderObject> objects = GetBulk(iSystemCom);

            if (objects == null)
            {
                Logger.WriteError("Error getting volume folder objects from system");
                return false;
            }

            // With &=, a failed delete does not stop the loop, so later folders are still tried.
            // The result is true only if every delete succeeds, and an empty folder list gives
            // true.
            foreach (VolumeFolderObject obj in objects)
            {
                ret &= obj.DeleteObject(iSystemCom);
            }

            return ret;
        }

        /// <summary>
        /// Index is read-only because it is the key that identifies the folder.
        /// </summary>
        public uint Index { get { return GetAttributeUInt(ATTRIBUTE_Index); } }

        public string Name
        {
            get { return GetAttributeString(ATTRIBUTE_Name); }
            set { SetAttributeString(ATTRIBUTE_Name, value); }
        }

        public string Notes
        {
            get { return GetAttributeString(ATTRIBUTE_Notes); }
            set { SetAttributeString(ATTRIBUTE_Notes, value); }
        }

        public uint ParentFolder
        {
            get { return GetAttributeUInt(ATTRIBUTE_ParentFolder); }
            set { SetAttributeUInt(ATTRIBUTE_ParentFolder, value); }
        }

        public uint Type
        {
            get { return GetAttributeUInt(ATTRIBUTE_Type); }
            set { SetAttributeUInt(ATTRIBUTE_Type, value); }
        }

        /// <summary>
        /// UseCount is read-only here, with no setter, unlike the settable attributes above.
        /// </summary>
        public uint UseCount { get { return GetAttributeUInt(ATTRIBUTE_UseCount); } }
    }
}
