/*
 * Wraps one extent of a RAID device as a typed view over XML attribute values. Extents share the
 * RAID object type with devices and are singled out by the RAID_EXTENT subtype and the Extent XML
 * key. Each extent is identified by the pair of its device's Raid number and its own Index. Get
 * looks up one extent by that pair, and every GetBulk overload calls a single form that wraps each
 * returned node list. Several timestamp strings are also offered as DateTime through
 * TimestampToDate.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.RAID
{
    public class RAIDExtentObject : GalnorenObject
    {
        #region Constant values/methods

        #region Object types/Attributes

        protected static readonly string OBJECT_TYPE = "RAID";
        /// <summary>
        /// This subtype is what separates extent queries from device queries, which send the same
        /// "RAID" type.
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE = "RAID_EXTENT";
        /// <summary>
        /// XML element name passed with every query, alongside the type and subtype.
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = "Extent";

        /// <summary>
        /// Attribute names used by the properties below and usable in GetBulk attribute arrays or
        /// filters.
        /// </summary>
        public static readonly string ATTRIBUTE_AdminStatus = "AdminStatus";
        public static readonly string ATTRIBUTE_AllocationID = "AllocationID";
        public static readonly string ATTRIBUTE_BlockCount = "BlockCount";
        public static readonly string ATTRIBUTE_ConstructionState = "ConstructionState";
        public static readonly string ATTRIBUTE_DegradedMode = "DegradedMode";
        public static readonly string ATTRIBUTE_DelayedRebuildExpiry = "DelayedRebuildExpiry";
        public static readonly string ATTRIBUTE_DelayedRebuildPending = "DelayedRebuildPending";
        public static readonly string ATTRIBUTE_DiskID = "DiskID";
        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_LastReadAddress = "LastReadAddress";
        public static readonly string ATTRIBUTE_LastReadTime = "LastReadTime";
        public static readonly string ATTRIBUTE_LastRebuildTime = "LastRebuildTime";
        public static readonly string ATTRIBUTE_LastWriteAddress = "LastWriteAddress";
        public static readonly string ATTRIBUTE_LastWriteTime = "LastWriteTime";
        public static readonly string ATTRIBUTE_OperMode = "OperMode";
        public static readonly string ATTRIBUTE_Raid = "Raid";
        public static readonly string ATTRIBUTE_RebuildPoint = "RebuildPoint";
        public static readonly string ATTRIBUTE_RebuildSourceCount = "RebuildSourceCount";
        public static readonly string ATTRIBUTE_TimesRebuilt = "TimesRebuilt";
        #endregion

        #region Methods

        /// <summary>
        /// Operation names for extents. Extents and devices both define a "cleanup" name.
        /// </summary>
        public static readonly string METHOD_rebuild = "rebuild";
        public static readonly string METHOD_cleanup = "cleanup";
        public static readonly string METHOD_canrebuild = "canrebuild";
        public static readonly string METHOD_cleardegraded = "cleardegraded";

        #endregion

        #endregion

        #region GalnorenObject overrides

        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Raid and Index together form the key, the same two entries that Get puts in its lookup
        /// dictionary.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            return new List<string>()
                {
                    ATTRIBUTE_Raid,
                    ATTRIBUTE_Index,
                };
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Private, so outside code cannot construct an extent directly. GetBulk builds one per
        /// node list, and the base constructor holds the data.
        /// </summary>
        private RAIDExtentObject(XmlNodeList iNodes)
            : base(iNodes)
        {
            
        }
        #endregion

        #region Get Methods

        /// <summary>
        /// The parameter order is Raid, then Index. Both become decimal strings; for example, iRaid
        /// 2 and iIndex 5 give Index = "5" and Raid = "2" in the dictionary.
        /// </summary>
        public static new RAIDExtentObject Get(StorageCenter iSystemCom, uint iRaid, uint iIndex, params string[] attributes)
        {
            Dictionary<string, string> testObj = new Dictionary<string, string>(2);
            testObj.Add(ATTRIBUTE_Index, iIndex.ToString());
            testObj.Add(ATTRIBUTE_Raid, iRaid.ToString());
            return GetInternal<RAIDExtentObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, testObj, attributes);
        }

        /// <summary>
        /// The overloads below all call this form. Each returned XmlNodeList becomes one extent, in
        /// order, and an empty result gives an empty list.
        /// </summary>
        public static new List<RAIDExtentObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {

            List<XmlNodeList> temp = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            List<RAIDExtentObject> returnValue = new List<RAIDExtentObject>();
            foreach (XmlNodeList xnl in temp)
            {
                returnValue.Add(new RAIDExtentObject(xnl));
            }

            return returnValue;
        }

        /// <summary>
        /// Passes null attributes and filter; the caller chooses async.
        /// </summary>
        public static new List<RAIDExtentObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        /// <summary>
        /// Passes the filter only, synchronously.
        /// </summary>
        public static new List<RAIDExtentObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// Passes the attribute list only, synchronously.
        /// </summary>
        public static new List<RAIDExtentObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// Passes null attributes and filter, synchronously.
        /// </summary>
        public static new List<RAIDExtentObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Writable; the enum is stored as its uint code. Reads cast it back without checking that
        /// the value is a defined member.
        /// </summary>
        public AdminStatus AdminStatus
        {
            get { return (AdminStatus)GetAttributeUInt(ATTRIBUTE_AdminStatus); }
            set { SetAttributeUInt(ATTRIBUTE_AdminStatus, (uint)value); }
        }

        public uint AllocationID
        {
            get { return GetAttributeUInt(ATTRIBUTE_AllocationID); }
        }

        public uint BlockCount
        {
            get { return GetAttributeUInt(ATTRIBUTE_BlockCount); }
        }

        public ConstructionState ConstructionState
        {
            get { return (ConstructionState)GetAttributeUInt(ATTRIBUTE_ConstructionState); }
        }

        public bool DegradedMode
        {
            get { return GetAttributeBool(ATTRIBUTE_DegradedMode); }
        }

        public string DelayedRebuildExpiry
        {
            get { return GetAttributeString(ATTRIBUTE_DelayedRebuildExpiry); }
        }
        /// <summary>
        /// Converts the raw string again on each read. What an empty or missing value yields
        /// depends entirely on TimestampToDate.
        /// </summary>
        public DateTime DelayedRebuildExpiryDate
        {
            get { return TimestampToDate(DelayedRebuildExpiry); }
        }

        public bool DelayedRebuildPending
        {
            get { return GetAttributeBool(ATTRIBUTE_DelayedRebuildPending); }
        }

        public uint DiskID
        {
            get { return GetAttributeUInt(ATTRIBUTE_DiskID); }
        }

        /// <summary>
        /// Second half of the key, counted within the extent's RAID device.
        /// </summary>
        public uint Index
        {
            get { return GetAttributeUInt(ATTRIBUTE_Index); }
        }

        public uint LastReadAddress 
        {
            get { return GetAttributeUInt(ATTRIBUTE_LastReadAddress); }
        }

        public string LastReadTime
        {
            get { return GetAttributeString(ATTRIBUTE_LastReadTime); }
        }
        /// <summary>
        /// Built from LastReadTime on each access, in the same way as the other Date properties
        /// here.
        /// </summary>
        public DateTime LastReadTimeDate
        {
            get { return TimestampToDate(LastReadTime); }
        }

        public string LastRebuildTime
        {
            get { return GetAttributeString(ATTRIBUTE_LastRebuildTime); }
        }
        public DateTime LastRebuildTimeDate
        {
            get { return TimestampToDate(LastRebuildTime); }
        }

        public uint LastWriteAddress 
        {
            get { return GetAttributeUInt(ATTRIBUTE_LastWriteAddress); }
        }

        public string LastWriteTime
        {
            get { return GetAttributeString(ATTRIBUTE_LastWriteTime); }
        }
        public DateTime LastWriteTimeDate
        {
            get { return TimestampToDate(LastWriteTime); }
        }

        public OperMode OperMode
        {
            get { return (OperMode)GetAttributeUInt(ATTRIBUTE_OperMode); }
        }

        /// <summary>
        /// Reads the Raid attribute, which is the first half of the extent's key.
        /// </summary>
        public uint RAID
        {
            get { return GetAttributeUInt(ATTRIBUTE_Raid); }
        }

        public uint RebuildPoint
        {
            get { return GetAttributeUInt(ATTRIBUTE_RebuildPoint); }
        }

        public uint TimesRebuilt
        {
            get { return GetAttributeUInt(ATTRIBUTE_TimesRebuilt); }
        }
        #endregion


    }
}
