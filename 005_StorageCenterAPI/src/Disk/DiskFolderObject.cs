/*
 * Reads, creates and deletes the DISK_FOLDER objects of a StorageCenter as typed wrappers over the
 * returned XML. Lookups build a filter on Index or pass the caller's filter to the GalnorenObject
 * bulk helpers, wrapping each XmlNodeList through the private constructor. Creation goes through
 * NorvaNorFactory.CreateObject and keeps only the first DiskFolder node of a successful reply, and
 * createExternal reuses the folder at the fixed FOLDER_External index when it already exists.
 * Properties map attribute names to typed values, with setters only for the editable fields.
 */
using StorageCenterAPI.Logging;
using StorageCenterAPI.XML;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace StorageCenterAPI.Disk
{
    public class DiskFolderObject : GalnorenObject
    {
        #region Constants
        protected static readonly String OBJECT_TYPE = "DISK_FOLDER";
        /// <summary>
        /// A null subtype is passed along with the type in every lookup.
        /// </summary>
        protected static readonly String OBJECT_SUBTYPE = null;
        protected static readonly String OBJECT_XML_KEY = "DiskFolder";

        public static readonly String ATTRIBUTE_Index = "Index";
        public static readonly String ATTRIBUTE_Name = "Name";
        public static readonly String ATTRIBUTE_Notes = "Notes";
        public static readonly String ATTRIBUTE_ParentFolder = "ParentFolder";
        public static readonly String ATTRIBUTE_Type = "Type";
        public static readonly String ATTRIBUTE_UseCount = "UseCount";

        /// <summary>
        /// Fixed folder indexes; createExternal both looks up and assigns FOLDER_External as the
        /// Index.
        /// </summary>
        public const int FOLDER_Unassigned = 1;
        public const int FOLDER_External = 69696969;
        public const int FOLDER_REMOVABLE = 70707070;
        #endregion Constants

        #region OVERRIDE METHODS
        protected override String GetObjectType() { return OBJECT_TYPE; }
        protected override String GetObjectSubtype() { return OBJECT_SUBTYPE; }
        /// <summary>
        /// Index alone identifies a folder, matching the single-entry filter built in Get.
        /// </summary>
        protected override List<String> GetKeyAttributes() { return new List<String>(1) { ATTRIBUTE_Index }; }
        #endregion OVERRIDE METHODS

        #region CONSTRUCTORS
        /// <summary>
        /// Private, so instances come only from the static lookup and create methods.
        /// </summary>
        private DiskFolderObject(XmlNodeList iNodes) : base(iNodes) { }
        #endregion CONSTRUCTORS

        #region GET METHODS
        public static DiskFolderObject Get(StorageCenter iSystemCom, uint iIndex, params String[] attributes)
        {
            Dictionary<String, String> lFilter = new Dictionary<String, String>(1);
            // The index becomes a decimal string, e.g. 5 gives Index = "5".
            lFilter.Add(DiskFolderObject.ATTRIBUTE_Index, Convert.ToString(iIndex));

            return GalnorenObject.GetInternal<DiskFolderObject>(iSystemCom, DiskFolderObject.OBJECT_TYPE, DiskFolderObject.OBJECT_SUBTYPE, DiskFolderObject.OBJECT_XML_KEY, lFilter, attributes);
        }

        public new static List<DiskFolderObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary<String, String> iFilter, Boolean iDoAsync)
        {
            List<DiskFolderObject> rObjs = new List<DiskFolderObject>();

            List<XmlNodeList> lNodes = GalnorenObject.GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, DiskFolderObject.OBJECT_TYPE, DiskFolderObject.OBJECT_SUBTYPE, DiskFolderObject.OBJECT_XML_KEY);
            // One wrapper per XmlNodeList, in returned order; no results give an empty list.
            foreach (XmlNodeList lNodeItem in lNodes) rObjs.Add(new DiskFolderObject(lNodeItem));
            return rObjs;
        }

        /// <summary>
        /// Overloads fill the missing attributes and filter with null and pass false for iDoAsync
        /// unless it is given.
        /// </summary>
        public new static List<DiskFolderObject> GetBulk(StorageCenter iSystemCom, Boolean iDoAsync) { return DiskFolderObject.GetBulk(iSystemCom, null, null, iDoAsync); }
        public new static List<DiskFolderObject> GetBulk(StorageCenter iSystemCom, Dictionary<String, String> iFilter) { return DiskFolderObject.GetBulk(iSystemCom, null, iFilter, false); }
        public new static List<DiskFolderObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes) { return DiskFolderObject.GetBulk(iSystemCom, iAttributes, null, false); }
        public new static List<DiskFolderObject> GetBulk(StorageCenter iSystemCom) { return DiskFolderObject.GetBulk(iSystemCom, (String[])null, (Dictionary<String, String>)null, false); }

        public new static List<DiskFolderObject> GetBulkRegEx(StorageCenter iSystemCom, List<XMLFilter> iFilter)
        {
            List<DiskFolderObject> rObjs = new List<DiskFolderObject>();

            // No attribute list is passed and iDoAsync is fixed to false; only the XMLFilter list
            // selects folders.
            List<XmlNodeList> lNodes = GalnorenObject.GetBulkInternalRegEx(iSystemCom, null, iFilter, false, DiskFolderObject.OBJECT_TYPE, DiskFolderObject.OBJECT_SUBTYPE, DiskFolderObject.OBJECT_XML_KEY);
            foreach (XmlNodeList lNodeItem in lNodes) rObjs.Add(new DiskFolderObject(lNodeItem));
            return rObjs;
        }
        #endregion

        #region DELETE METHODS
        /// <summary>
        /// Delegates to the base DeleteObjectGeneric using this folder's attributes.
        /// </summary>
        public Boolean DeleteObject(StorageCenter iSystemCom) { return this.DeleteObjectGeneric(iSystemCom); }

        public static Boolean DeleteAll(StorageCenter iSystemCom)
        {
            Boolean rSuccess = true;

            // Fetches every folder with no filter or attribute list, then deletes them one at a
            // time.
            List<DiskFolderObject> lAll = DiskFolderObject.GetBulk(iSystemCom);
            if (lAll == null) { Logger.WriteError("Error getting DiskFolderObjects from system"); return false; }

            // &= still calls DeleteObject on every item after a failure, so one failed delete does
            // not stop the rest; the result is true only if all succeed, and true for an empty
            // list.
            foreach (DiskFolderObject lItem in lAll) rSuccess &= lItem.DeleteObject(iSystemCom);

            return rSuccess;
        }
        #endregion

        #region CREATE METHODS
        /// <summary>
        /// Only Name is set; no Index is sent here, unlike createExternal.
        /// </summary>
        public static DiskFolderObject Create(StorageCenter iSystemCom, String iName)
        {
            Dictionary<String, String> lAttrsToSet = new Dictionary<String, String>(1);
            lAttrsToSet.Add(ATTRIBUTE_Name, iName);
            return Create(iSystemCom, lAttrsToSet);
        }

        public static DiskFolderObject createExternal(StorageCenter iSystemCom, String iName)
        {
            // The int constant converts to the uint parameter of Get; if a folder already exists
            // at that index it is returned as is and iName is ignored.
            DiskFolderObject lExternal = DiskFolderObject.Get(iSystemCom, DiskFolderObject.FOLDER_External);
            if (lExternal == null)
            {
                Dictionary<String, String> lAttrsToSet = new Dictionary<String, String>(2);
                // The fixed index is sent as a decimal string next to the name, so the new folder
                // lands at FOLDER_External.
                lAttrsToSet.Add(ATTRIBUTE_Index, Convert.ToString(FOLDER_External));
                lAttrsToSet.Add(ATTRIBUTE_Name, iName);
                lExternal = Create(iSystemCom, lAttrsToSet);
            }
            return lExternal;
        }

        private static DiskFolderObject Create(StorageCenter iSystemCom, Dictionary<String, String> iAttrs)
        {
            // Success needs a non-null result with ErrorCode 0 and at least one DiskFolder child;
            // only the first node is wrapped, and any other outcome returns null.
            XMLResult lRes = NorvaNorFactory.CreateObject(iSystemCom, DiskFolderObject.OBJECT_TYPE, iAttrs);
            DiskFolderObject rObj = null;

            if (lRes != null && (lRes.ErrorCode == 0))
            {
                List<XmlNodeList> lNodes = lRes.GetChildNodes(DiskFolderObject.OBJECT_XML_KEY);
                if ((lNodes != null) && (lNodes.Count > 0)) rObj = new DiskFolderObject(lNodes[0]);
            }

            return rObj;
        }
        #endregion CREATE METHODS
        #region SETTERS/GETTERS
        /// <summary>
        /// Index and UseCount have no setter; the other properties write through the base
        /// SetAttribute helpers.
        /// </summary>
        public UInt32 Index { get { return GetAttributeUInt(DiskFolderObject.ATTRIBUTE_Index); } }
        public String Name
        {
            get { return GetAttributeString(ATTRIBUTE_Name); }
            set { SetAttributeString(ATTRIBUTE_Name, value); }
        }
        public String Notes
        {
            get { return GetAttributeString(ATTRIBUTE_Notes); }
            set { SetAttributeString(ATTRIBUTE_Notes, value); }
        }
        public UInt32 ParentFolder
        {
            get { return GetAttributeUInt(ATTRIBUTE_ParentFolder); }
            set { SetAttributeUInt(ATTRIBUTE_ParentFolder, value); }
        }
        public UInt32 Type
        {
            get { return GetAttributeUInt(ATTRIBUTE_Type); }
            set { SetAttributeUInt(ATTRIBUTE_Type, value); }
        }
        public UInt32 UseCount { get { return GetAttributeUInt(ATTRIBUTE_UseCount); } }
        #endregion gettersetters
    }
}
