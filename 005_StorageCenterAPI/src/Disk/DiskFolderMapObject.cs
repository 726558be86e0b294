/*
 * Wraps the DiskManager/DiskFolderMap entries of a StorageCenter as typed objects, each identified
 * by a folder index together with an object index. Get looks up one entry by turning both indexes
 * into a two-entry filter, while GetBulk and GetBulkRegEx fetch many entries through the
 * GalnorenObject helpers and wrap each returned XmlNodeList with the private constructor. The two
 * properties read the indexes back from the wrapped XML attributes.
 */
using StorageCenterAPI.Logging;
using StorageCenterAPI.XML;
using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.Disk
{
    public class DiskFolderMapObject : GalnorenObject
    {
        #region Constants
        /// <summary>
        /// Type, subtype and XML element name are passed together to every lookup below; unlike the
        /// disk and folder classes, this type has a non-null subtype.
        /// </summary>
        protected static readonly String OBJECT_TYPE = "DiskManager";
        protected static readonly String OBJECT_SUBTYPE = "DiskFolderMap";
        protected static readonly String OBJECT_XML_KEY = "DiskFolderMap";

        public static readonly String ATTRIBUTE_FolderIndex = "FolderIndex";
        public static readonly String ATTRIBUTE_ObjectIndex = "ObjectIndex";
        #endregion Constants

        #region OVERRIDE METHODS
        protected override String GetObjectType() { return OBJECT_TYPE; }
        protected override String GetObjectSubtype() { return OBJECT_SUBTYPE; }
        /// <summary>
        /// Both indexes together form the key, and Get filters on the same pair; a new list is
        /// built on each call.
        /// </summary>
        protected override List<String> GetKeyAttributes() { return new List<String>(2) { ATTRIBUTE_FolderIndex, ATTRIBUTE_ObjectIndex }; }
        #endregion OVERRIDE METHODS

        #region CONSTRUCTORS
        /// <summary>
        /// Private, so instances come only from the static Get and GetBulk methods, each wrapping
        /// one XmlNodeList returned from the system.
        /// </summary>
        private DiskFolderMapObject(XmlNodeList iNodes) : base(iNodes) { }
        #endregion CONSTRUCTORS

        #region GET METHODS
        public static DiskFolderMapObject Get(StorageCenter iSystemCom, uint iFolderIndex, uint iObjectIndex, params String[] attributes)
        {
            // Indexes become decimal strings: folder 3 and object 17 give the filter FolderIndex =
            // "3", ObjectIndex = "17"; the params attributes array is passed through unchanged.
            Dictionary<String, String> lFilter = new Dictionary<String, String>(2);
            lFilter.Add(DiskFolderMapObject.ATTRIBUTE_FolderIndex, Convert.ToString(iFolderIndex));
            lFilter.Add(DiskFolderMapObject.ATTRIBUTE_ObjectIndex, Convert.ToString(iObjectIndex));

            return GalnorenObject.GetInternal<DiskFolderMapObject>(iSystemCom, DiskFolderMapObject.OBJECT_TYPE, DiskFolderMapObject.OBJECT_SUBTYPE, DiskFolderMapObject.OBJECT_XML_KEY, lFilter, attributes);
        }

        public static List<DiskFolderMapObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary<String, String> iFilter, Boolean iDoAsync)
        {
            List<DiskFolderMapObject> rObjs = new List<DiskFolderMapObject>();

            List<XmlNodeList> lNodes = GalnorenObject.GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, DiskFolderMapObject.OBJECT_TYPE, DiskFolderMapObject.OBJECT_SUBTYPE, DiskFolderMapObject.OBJECT_XML_KEY);
            // One object per XmlNodeList, in the order GetBulkInternal returns them, so an empty
            // result gives an empty list.
            foreach (XmlNodeList lNodeItem in lNodes) rObjs.Add(new DiskFolderMapObject(lNodeItem));
            return rObjs;
        }

        /// <summary>
        /// Convenience overloads fill the missing attributes and filter with null and pass false
        /// for iDoAsync unless it is given.
        /// </summary>
        public static List<DiskFolderMapObject> GetBulk(StorageCenter iSystemCom, Boolean iDoAsync) { return DiskFolderMapObject.GetBulk(iSystemCom, null, null, iDoAsync); }
        public static List<DiskFolderMapObject> GetBulk(StorageCenter iSystemCom, Dictionary<String, String> iFilter) { return DiskFolderMapObject.GetBulk(iSystemCom, null, iFilter, false); }
        public static List<DiskFolderMapObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes) { return DiskFolderMapObject.GetBulk(iSystemCom, iAttributes, null, false); }
        public static List<DiskFolderMapObject> GetBulk(StorageCenter iSystemCom) { return DiskFolderMapObject.GetBulk(iSystemCom, (String[])null, (Dictionary<String, String>)null, false); }

        public static List<DiskFolderMapObject> GetBulkRegEx(StorageCenter iSystemCom, List<XMLFilter> iFilter)
        {
            List<DiskFolderMapObject> rObjs = new List<DiskFolderMapObject>();

            // No attribute list is passed and iDoAsync is fixed to false; matching is driven only
            // by the XMLFilter list.
            List<XmlNodeList> lNodes = GalnorenObject.GetBulkInternalRegEx(iSystemCom, null, iFilter, false, DiskFolderMapObject.OBJECT_TYPE, DiskFolderMapObject.OBJECT_SUBTYPE, DiskFolderMapObject.OBJECT_XML_KEY);
            foreach (XmlNodeList lNodeItem in lNodes) rObjs.Add(new DiskFolderMapObject(lNodeItem));
            return rObjs;
        }
        #endregion

        #region SETTERS/GETTERS
        /// <summary>
        /// Both key indexes are read-only.
        /// </summary>
        public UInt32 FolderIndex { get { return GetAttributeUInt(DiskFolderMapObject.ATTRIBUTE_FolderIndex); } }
        public UInt32 ObjectIndex
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_ObjectIndex);
            }
        }
        #endregion
    }
}
