/*
 * Wraps one page-pool device record as typed properties over the XML nodes held by the base
 * GalnorenObject. The record is keyed by a page pool index and a device index. Get builds that
 * two-part key for a single lookup through GetInternal. GetBulk calls GetBulkInternal and wraps
 * each returned XmlNodeList; its overloads fill in defaults or build a page-pool filter. Most
 * properties only read attributes, three prune flags also write through SetAttributeBool, and
 * three values are cast from UInt32 to enum types.
 */
using System;
using System.Xml;
using System.Collections.Generic;

using StorageCenterAPI.Logging;

namespace StorageCenterAPI.Virtualization
{
    public class PagepoolDeviceObject : GalnorenObject
    {
        protected static readonly string OBJECT_TYPE = "Snapshot";
        protected static readonly string OBJECT_SUBTYPE = "PagePoolDevice";
        /// <summary>
        /// Static fields initialize in textual order, so OBJECT_SUBTYPE must stay above this line.
        /// If it moved below, this field would copy null instead of "PagePoolDevice".
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = OBJECT_SUBTYPE;

        /// <summary>
        /// Each string is the attribute name a property looks up. Some property names differ in
        /// case from these strings, such as AttachForeignRAIDPageClass and LowerLayerDeviceID. Only
        /// the strings serve as keys.
        /// </summary>
        public static readonly string ATTRIBUTE_AttachForeignRaidPageClass = "AttachForeignRaidPageClass";
        public static readonly string ATTRIBUTE_DiskClass = "DiskClass";
        public static readonly string ATTRIBUTE_FreePageCount = "FreePageCount";
        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_LowerLayerDeviceId = "LowerLayerDeviceId";
        public static readonly string ATTRIBUTE_LowerLayerSubsystemId = "LowerLayerSubsystemId";
        public static readonly string ATTRIBUTE_MarkToDelete = "MarkToDelete";
        public static readonly string ATTRIBUTE_MergeNewDeviceIndex = "MergeNewDeviceIndex";
        public static readonly string ATTRIBUTE_OperUpAlways = "OperUpAlways";
        public static readonly string ATTRIBUTE_PageInUseCurrent = "PageInUseCurrent";
        public static readonly string ATTRIBUTE_PageInUseLastPass = "PageInUseLastPass";
        public static readonly string ATTRIBUTE_PagePoolClass = "PagePoolClass";
        public static readonly string ATTRIBUTE_PagePoolIndex = "PagePoolIndex";
        public static readonly string ATTRIBUTE_PruneFailure = "PruneFailure";
        public static readonly string ATTRIBUTE_PruneFreeListLeakOverride = "PruneFreeListLeakOverride";
        public static readonly string ATTRIBUTE_PruneIterations = "PruneIterations";
        public static readonly string ATTRIBUTE_PruneMarked = "PruneMarked";
        public static readonly string ATTRIBUTE_PrunePlease = "PrunePlease";
        public static readonly string ATTRIBUTE_PruneTemporary = "PruneTemporary";
        public static readonly string ATTRIBUTE_RaidLevel = "RaidLevel";
        public static readonly string ATTRIBUTE_RaidSubType = "RaidSubType";
        public static readonly string ATTRIBUTE_ScoreCurrent = "ScoreCurrent";
        public static readonly string ATTRIBUTE_ScorePercentOfOverlay = "ScorePercentOfOverlay";
        public static readonly string ATTRIBUTE_ScoreReplacement = "ScoreReplacement";
        public static readonly string ATTRIBUTE_ScoreReplacementOverlay = "ScoreReplacementOverlay";
        public static readonly string ATTRIBUTE_TotalPageCount = "TotalPageCount";

        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Names the same two attributes that Get puts into its key. Keep the two in step.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            return new List<string> { ATTRIBUTE_PagePoolIndex, ATTRIBUTE_Index };
        }

        /// <summary>
        /// Private; within this class, GetBulk calls it once per XmlNodeList returned.
        /// </summary>
        private PagepoolDeviceObject(XmlNodeList iNodes) : base(iNodes)
        {
        }

        /// <summary>
        /// Arguments come page pool first, then device index. Example: Get(sc, 2, 7) builds
        /// Index="7" and PagePoolIndex="2".
        /// </summary>
        public static PagepoolDeviceObject Get(StorageCenter iSystemCom, uint iPagepoolIndex, uint iIndex, params string[] attributes)
        {
            // Capacity 2 matches the two keys. Add would throw if the same name were added twice.
            Dictionary<string, string> keyAttributes = new Dictionary<string, string>(2);
            keyAttributes.Add(ATTRIBUTE_Index, iIndex.ToString());
            keyAttributes.Add(ATTRIBUTE_PagePoolIndex, iPagepoolIndex.ToString());

            return GetInternal<PagepoolDeviceObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, keyAttributes, attributes);
        }

        /// <summary>
        /// The full bulk overload. The shorter overloads pass null for attributes or filter and
        /// false for iDoAsync when those are not given.
        /// </summary>
        public static List<PagepoolDeviceObject> GetBulk(
            StorageCenter iSystemCom,
            string[] iAttributes,
            Dictionary<string, string> iFilter,
            bool iDoAsync)
        {
            List<PagepoolDeviceObject> objectList = new List<PagepoolDeviceObject>();

            List<XmlNodeList> nodeList = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
            // A null result is logged and returned as an empty list rather than null.
            if (nodeList == null)
            {
                Logger.WriteVerbose("XmlNodeList returned list value (null)");
                return objectList;
            }

            // One object is built per XmlNodeList, keeping the returned order.
            foreach (XmlNodeList node in nodeList)
            {
                objectList.Add(new PagepoolDeviceObject(node));
            }

            return objectList;
        }

        public static List<PagepoolDeviceObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        public static List<PagepoolDeviceObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        public static List<PagepoolDeviceObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        public static List<PagepoolDeviceObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        /// <summary>
        /// Filters on a single page pool. For example, iPagepoolIndex 3 yields the filter
        /// {PagePoolIndex: "3"}. The call then goes through the filter overload, so attributes stay
        /// null and the call is synchronous.
        /// </summary>
        public static List<PagepoolDeviceObject> GetBulk(StorageCenter iSystemCom, UInt32 iPagepoolIndex)
        {
            Dictionary<string, string> filter = new Dictionary<string, string>(1);
            filter.Add(ATTRIBUTE_PagePoolIndex, iPagepoolIndex.ToString());

            return GetBulk(iSystemCom, filter);
        }

        public UInt32 AttachForeignRAIDPageClass { get { return GetAttributeUInt(ATTRIBUTE_AttachForeignRaidPageClass); } }
        public UInt32 DiskClass { get { return GetAttributeUInt(ATTRIBUTE_DiskClass); } }
        public UInt32 FreePageCount { get { return GetAttributeUInt(ATTRIBUTE_FreePageCount); } }
        public UInt32 Index { get { return GetAttributeUInt(ATTRIBUTE_Index); } }
        public UInt32 LowerLayerDeviceID { get { return GetAttributeUInt(ATTRIBUTE_LowerLayerDeviceId); } }
        /// <summary>
        /// Casting a UInt32 to an enum never throws in C#. A value with no named Subsystem member
        /// comes back as that raw number. PruneMarked and RAIDLevel below behave the same way.
        /// </summary>
        public Subsystem LowerLayerSubsystemID { get { return (Subsystem)GetAttributeUInt(ATTRIBUTE_LowerLayerSubsystemId); } }
        public bool MarkToDelete { get { return GetAttributeBool(ATTRIBUTE_MarkToDelete, 1, 0, false); } }
        public UInt32 MergeNewDeviceIndex { get { return GetAttributeUInt(ATTRIBUTE_MergeNewDeviceIndex); } }
        public bool OperUpAlways { get { return GetAttributeBool(ATTRIBUTE_OperUpAlways, 1, 0, false); } }
        public UInt32 PageInUseCurrent { get { return GetAttributeUInt(ATTRIBUTE_PageInUseCurrent); } }
        public UInt32 PageInUseLastPass { get { return GetAttributeUInt(ATTRIBUTE_PageInUseLastPass); } }
        public UInt32 PagepoolClass { get { return GetAttributeUInt(ATTRIBUTE_PagePoolClass); } }
        public UInt32 PagepoolIndex { get { return GetAttributeUInt(ATTRIBUTE_PagePoolIndex); } }
        public bool PruneFailure { get { return GetAttributeBool(ATTRIBUTE_PruneFailure, 1, 0, false); } }
        /// <summary>
        /// One of three writable properties. Its setter passes the same 1 and 0 pair that its
        /// getter reads with.
        /// </summary>
        public bool PruneFreeListLeakOverride
        {
            get { return GetAttributeBool(ATTRIBUTE_PruneFreeListLeakOverride, 1, 0, false); }
            set { SetAttributeBool(ATTRIBUTE_PruneFreeListLeakOverride, value, 1, 0); }
        }
        public UInt32 PruneIterations { get { return GetAttributeUInt(ATTRIBUTE_PruneIterations); } }
        public PruneMarked PruneMarked { get { return (PruneMarked)GetAttributeUInt(ATTRIBUTE_PruneMarked); } }
        /// <summary>
        /// Writable in the same way as PruneFreeListLeakOverride, through SetAttributeBool with the
        /// same codes.
        /// </summary>
        public bool PrunePlease
        {
            get { return GetAttributeBool(ATTRIBUTE_PrunePlease, 1, 0, false); }
            set { SetAttributeBool(ATTRIBUTE_PrunePlease, value, 1, 0); }
        }
        /// <summary>
        /// The third writable flag. It follows the same get and set pattern as the two above.
        /// </summary>
        public bool PruneTemporary
        {
            get { return GetAttributeBool(ATTRIBUTE_PruneTemporary, 1, 0, false); }
            set { SetAttributeBool(ATTRIBUTE_PruneTemporary, value, 1, 0); }
        }
        public RAIDLevel RAIDLevel { get { return (RAIDLevel)GetAttributeUInt(ATTRIBUTE_RaidLevel); } }
        public UInt32 RAIDSubType { get { return GetAttributeUInt(ATTRIBUTE_RaidSubType); } }
        public UInt32 ScoreCurrent { get { return GetAttributeUInt(ATTRIBUTE_ScoreCurrent); } }
        public UInt32 ScorePercentOfOverlay { get { return GetAttributeUInt(ATTRIBUTE_ScorePercentOfOverlay); } }
        public UInt32 ScoreReplacement { get { return GetAttributeUInt(ATTRIBUTE_ScoreReplacement); } }
        public UInt32 ScoreReplacementOverlay { get { return GetAttributeUInt(ATTRIBUTE_ScoreReplacementOverlay); } }
        /// <summary>
        /// Page counts here are UInt32, unlike the UInt64 block counts of the speed link type.
        /// </summary>
        public UInt32 TotalPageCount { get { return GetAttributeUInt(ATTRIBUTE_TotalPageCount); } }
    }
}
