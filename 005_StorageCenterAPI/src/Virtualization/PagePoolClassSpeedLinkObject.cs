/*
 * Wraps one page-pool class speed link record as a typed, read-only object over the XML nodes held
 * by the base GalnorenObject. Five numeric indexes identify the record. Get turns those five
 * indexes into a key dictionary and asks GetInternal for one record. GetBulk asks GetBulkInternal
 * for many records and wraps each returned XmlNodeList in its own object. Both paths pass the same
 * type, subtype and XML key constants that the overrides return, and each property reads one
 * attribute by its ATTRIBUTE_ name string.
 */
using System;
using System.Xml;
using System.Collections.Generic;

using StorageCenterAPI.Logging;

namespace StorageCenterAPI.Virtualization
{
    public class PagePoolClassSpeedLinkObject : GalnorenObject
    {
        /// <summary>
        /// This field has no initializer, so by C# rules it holds null. That null is what
        /// GetObjectSubtype returns and what Get and GetBulk pass on as the subtype.
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE;

        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Names the same five attributes that Get puts into its key dictionary. Keep the two lists
        /// in step when a key attribute is added or removed.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            return new List<string> { ATTRIBUTE_ClassIndex, ATTRIBUTE_FolderIndex, ATTRIBUTE_PagePoolClassIndex, ATTRIBUTE_PagePoolIndex, ATTRIBUTE_SpeedIndex };
        }

        /// <summary>
        /// Private, so outside code cannot build an instance directly. Within this class, GetBulk
        /// calls it once per XmlNodeList it receives.
        /// </summary>
        private PagePoolClassSpeedLinkObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        /// <summary>
        /// The five index arguments come in the same order as the key list above: class, folder,
        /// page pool class, page pool, then speed.
        /// </summary>
        public static PagePoolClassSpeedLinkObject Get(StorageCenter iSystemCom, UInt32 iClassIndex, UInt32 iFolderIndex, UInt32 iPagePoolClassIndex, UInt32 iPagePoolIndex, UInt32 iSpeedIndex, params string[] attributes)
        {
            // Capacity 5 matches the five keys. Dictionary.Add throws on a repeated name, which
            // these distinct constants avoid. Example: Get(sc, 1, 2, 3, 4, 5) builds
            // ClassIndex="1", FolderIndex="2", PagePoolClassIndex="3", PagePoolIndex="4",
            // SpeedIndex="5".
            Dictionary<string, string> keyAttributes = new Dictionary<string, string>(5);
            keyAttributes.Add(ATTRIBUTE_ClassIndex, iClassIndex.ToString());
            keyAttributes.Add(ATTRIBUTE_FolderIndex, iFolderIndex.ToString());
            keyAttributes.Add(ATTRIBUTE_PagePoolClassIndex, iPagePoolClassIndex.ToString());
            keyAttributes.Add(ATTRIBUTE_PagePoolIndex, iPagePoolIndex.ToString());
            keyAttributes.Add(ATTRIBUTE_SpeedIndex, iSpeedIndex.ToString());

            // The caller's attribute names go through unchanged, together with this type's type,
            // subtype and XML key constants.
            return GetInternal<PagePoolClassSpeedLinkObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, keyAttributes, attributes);
        }

        /// <summary>
        /// The full bulk overload. The five shorter overloads below call this one, passing null for
        /// any attributes or filter they do not take and false for iDoAsync unless it is given.
        /// </summary>
        public static List<PagePoolClassSpeedLinkObject> GetBulk(
            StorageCenter iSystemCom,
            string[] iAttributes,
            Dictionary<string, string> iFilter,
            bool iDoAsync)
        {
            List<PagePoolClassSpeedLinkObject> objectList = new List<PagePoolClassSpeedLinkObject>();

            List<XmlNodeList> nodeList = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
            // A null result is logged at verbose level and turned into an empty list, so callers
            // can loop over the result without a null check.
            if (nodeList == null)
            {
                Logger.WriteVerbose("XmlNodeList returned list value (null)");
                return objectList; // intentionally return an empty list
            }

            // Each XmlNodeList in the result becomes one object, in the order GetBulkInternal
            // returned them.
            foreach (XmlNodeList node in nodeList)
            {
                objectList.Add(new PagePoolClassSpeedLinkObject(node));
            }

            return objectList;
        }

        public static List<PagePoolClassSpeedLinkObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        public static List<PagePoolClassSpeedLinkObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        public static List<PagePoolClassSpeedLinkObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, iAttributes, iFilter, false);
        }

        public static List<PagePoolClassSpeedLinkObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        public static List<PagePoolClassSpeedLinkObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        /// <summary>
        /// These fields are declared below the methods that use them. C# still runs all static
        /// field initializers before the first use of a static member, so Get and GetBulk see the
        /// values.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "PAGEPOOLCLASSSPEEDLINK";
        protected static readonly string OBJECT_XML_KEY = "PAGEPoolClassSpeedLink";

        /// <summary>
        /// Each string is the attribute name that the matching property below looks up. Renaming a
        /// constant's value changes which attribute the property reads.
        /// </summary>
        public static readonly string ATTRIBUTE_ActivateEnd = "ActivateEnd";
        public static readonly string ATTRIBUTE_ActivateStart = "ActivateStart";
        public static readonly string ATTRIBUTE_AddSpaceDebug = "AddSpaceDebug";
        public static readonly string ATTRIBUTE_AddSpaceFailure = "AddSpaceFailure";
        public static readonly string ATTRIBUTE_AddSpaceFailureStats = "AddSpaceFailureStats";
        public static readonly string ATTRIBUTE_AddSpaceOptimalBlockCount = "AddSpaceOptimalBlockCount";
        public static readonly string ATTRIBUTE_AddSpaceStats = "AddSpaceStats";
        public static readonly string ATTRIBUTE_ClassIndex = "ClassIndex";
        public static readonly string ATTRIBUTE_CountValue = "CountValue";
        public static readonly string ATTRIBUTE_DiskClassStr = "DiskClassStr";
        public static readonly string ATTRIBUTE_DiskCount = "DiskCount";
        public static readonly string ATTRIBUTE_FolderIndex = "FolderIndex";
        public static readonly string ATTRIBUTE_PagePoolClassIndex = "PagePoolClassIndex";
        public static readonly string ATTRIBUTE_PagePoolIndex = "PagePoolIndex";
        public static readonly string ATTRIBUTE_SpeedIndex = "SpeedIndex";
        public static readonly string ATTRIBUTE_TotalBlockCount = "TotalBlockCount";
        public static readonly string ATTRIBUTE_UnallocatedBlockCount = "UnallocatedBlockCount";

        public string ActivateEnd { get { return GetAttributeString(ATTRIBUTE_ActivateEnd); } }
        public string ActivateStart { get { return GetAttributeString(ATTRIBUTE_ActivateStart); } }
        public string AddSpaceDebug { get { return GetAttributeString(ATTRIBUTE_AddSpaceDebug); } }
        /// <summary>
        /// The only bool property here. It passes 1 and 0 as the two codes and false as the last
        /// argument to GetAttributeBool.
        /// </summary>
        public bool AddSpaceFailure { get { return GetAttributeBool(ATTRIBUTE_AddSpaceFailure, 1, 0, false); } }
        public UInt32 AddSpaceFailureStats { get { return GetAttributeUInt(ATTRIBUTE_AddSpaceFailureStats); } }
        /// <summary>
        /// The three block-count attributes are read as UInt64 through GetAttributeULong. The other
        /// numeric attributes are read as UInt32.
        /// </summary>
        public UInt64 AddSpaceOptimalBlockCount { get { return GetAttributeULong(ATTRIBUTE_AddSpaceOptimalBlockCount); } }
        public UInt32 AddSpaceStats { get { return GetAttributeUInt(ATTRIBUTE_AddSpaceStats); } }
        public UInt32 ClassIndex { get { return GetAttributeUInt(ATTRIBUTE_ClassIndex); } }
        public UInt32 CountValue { get { return GetAttributeUInt(ATTRIBUTE_CountValue); } }
        public string DiskClassStr { get { return GetAttributeString(ATTRIBUTE_DiskClassStr); } }
        public UInt32 DiskCount { get { return GetAttributeUInt(ATTRIBUTE_DiskCount); } }
        public UInt32 FolderIndex { get { return GetAttributeUInt(ATTRIBUTE_FolderIndex); } }
        public UInt32 PagePoolClassIndex { get { return GetAttributeUInt(ATTRIBUTE_PagePoolClassIndex); } }
        public UInt32 PagePoolIndex { get { return GetAttributeUInt(ATTRIBUTE_PagePoolIndex); } }
        public UInt32 SpeedIndex { get { return GetAttributeUInt(ATTRIBUTE_SpeedIndex); } }
        public UInt64 TotalBlockCount { get { return GetAttributeULong(ATTRIBUTE_TotalBlockCount); } }
        public UInt64 UnallocatedBlockCount { get { return GetAttributeULong(ATTRIBUTE_UnallocatedBlockCount); } }
    }
}
