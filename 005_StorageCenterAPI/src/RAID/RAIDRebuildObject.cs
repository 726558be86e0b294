/*
 * Represents one RAID rebuild record, identified by the pair of RAID index and extent index, as a
 * GalnorenObject of type RAID and subtype RAID_REBUILD. Get fetches a single record by building a
 * key dictionary from those two indexes. GetBulk fetches many records and wraps each returned
 * XmlNodeList in a new instance. The typed properties then decode the stored attributes into
 * numbers, enums, strings and dates, and AdminStatus and Priority also accept writes through the
 * base attribute setter.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.RAID
{
    public class RAIDRebuildObject : GalnorenObject
    {
        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Returns a new list on each call, holding the two key names in the same order Get fills
        /// its dictionary: RAID index first, then extent index.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            return new List<string>(new string[] { ATTRIBUTE_RaidIndex, ATTRIBUTE_ExtentIndex });
        }

        /// <summary>
        /// Private, so code outside this class gets instances through Get or GetBulk rather than by
        /// wrapping raw XML itself.
        /// </summary>
        private RAIDRebuildObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        /// <summary>
        /// Example: RAID 3, extent 7 gives the key dictionary {RaidIndex: "3", ExtentIndex: "7"}.
        /// Any names in attributes are forwarded to GetInternal along with it, together with the
        /// type, subtype and XML element key.
        /// </summary>
        public static RAIDRebuildObject Get(StorageCenter iSystemCom, UInt32 iRAIDIndex, UInt32 iExtentIndex, params string[] attributes)
        {
			Dictionary<string, string> aDict = new Dictionary<string, string>(2);
			aDict.Add(ATTRIBUTE_RaidIndex, iRAIDIndex.ToString());
			aDict.Add(ATTRIBUTE_ExtentIndex, iExtentIndex.ToString());
			return GetInternal<RAIDRebuildObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, aDict, attributes);
        }

		/// <summary>
		/// Builds one instance per node list, in the order GetBulkInternal returns them; if it
		/// returns no node lists, the result is an empty list.
		/// </summary>
		public static List<RAIDRebuildObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
		{
			List<RAIDRebuildObject> aList = new List<RAIDRebuildObject>();
			List<XmlNodeList> aNodeList = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
			foreach (XmlNodeList aNode in aNodeList)
				aList.Add(new RAIDRebuildObject(aNode));
			return aList;
		}

		/// <summary>
		/// The shortcut overloads below fill each omitted argument with null or a false async flag,
		/// so every request goes through the four-argument GetBulk above.
		/// </summary>
		public static List<RAIDRebuildObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
		{
			return GetBulk(iSystemCom, null, null, iDoAsync);
		}

		public static List<RAIDRebuildObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
		{
			return GetBulk(iSystemCom, null, iFilter, false);
		}

		public static List<RAIDRebuildObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
		{
			return GetBulk(iSystemCom, iAttributes, null, false);
		}

		public static List<RAIDRebuildObject> GetBulk(StorageCenter iSystemCom)
		{
			return GetBulk(iSystemCom, null, null, false);
		}

        #region Attributes
        protected static readonly string OBJECT_TYPE = "RAID";
        protected static readonly string OBJECT_SUBTYPE = "RAID_REBUILD";
        protected static readonly string OBJECT_XML_KEY = "Rebuild";

        public AdminStatus AdminStatus
        {
            get { return (AdminStatus)GetAttributeUInt(ATTRIBUTE_AdminStatus); }
            // Casts the enum back to uint for storage through SetAttributeUInt; the Priority
            // setter does the same with UInt32.
            set { SetAttributeUInt(ATTRIBUTE_AdminStatus, (uint)value); }
        }
        public RebuildCauseCode CauseCode
        {
            get { return (RebuildCauseCode)GetAttributeUInt(ATTRIBUTE_CauseCode); }
        }
        public ConstructionState ConstructionState
        {
            get { return (ConstructionState)GetAttributeUInt(ATTRIBUTE_ConstructionState); }
        }
        public string EstimatedCompletionTime
        {
            get { return GetAttributeString(ATTRIBUTE_EstimatedCompletionTime); }
        }
        /// <summary>
        /// Converted from the string attribute through TimestampToDate on every read, not cached;
        /// LastLaunchTimeDate works the same way.
        /// </summary>
        public DateTime EstimatedCompletionTimeDate
        {
            get { return TimestampToDate(EstimatedCompletionTime); }
        }
        public UInt32 ExtentIndex
        {
            get { return GetAttributeUInt(ATTRIBUTE_ExtentIndex); }
        }
        public UInt32 ExtentSize
        {
            get { return GetAttributeUInt(ATTRIBUTE_ExtentSize); }
        }
        public string LastLaunchTime
        {
            get { return GetAttributeString(ATTRIBUTE_LastLaunchTime); }
        }
        public DateTime LastLaunchTimeDate
        {
            get { return TimestampToDate(LastLaunchTime); }
        }
        public OperStatus OperStatus
        {
            get { return (OperStatus)GetAttributeUInt(ATTRIBUTE_OperStatus); }
        }
        public RebuildPriority Priority
        {
            get { return (RebuildPriority)GetAttributeUInt(ATTRIBUTE_Priority); }
            set { SetAttributeUInt(ATTRIBUTE_Priority, (UInt32)value); }
        }
        public UInt32 Progress
        {
            get { return GetAttributeUInt(ATTRIBUTE_Progress); }
        }
        public RebuildProgress ProgressState
        {
            get { return (RebuildProgress)GetAttributeUInt(ATTRIBUTE_ProgressState); }
        }
        public UInt32 RAIDIndex
        {
            get { return GetAttributeUInt(ATTRIBUTE_RaidIndex); }
        }
        public UInt32 SequenceID
        {
            get { return GetAttributeUInt(ATTRIBUTE_SequenceID); }
        }

        public static readonly string ATTRIBUTE_AdminStatus = "AdminStatus";
        public static readonly string ATTRIBUTE_CauseCode = "CauseCode";
        public static readonly string ATTRIBUTE_ConstructionState = "ConstructionState";
        public static readonly string ATTRIBUTE_EstimatedCompletionTime = "EstimatedCompletionTime";
        public static readonly string ATTRIBUTE_ExtentIndex = "ExtentIndex";
        public static readonly string ATTRIBUTE_ExtentSize = "ExtentSize";
        public static readonly string ATTRIBUTE_LastLaunchTime = "LastLaunchTime";
        public static readonly string ATTRIBUTE_OperStatus = "OperStatus";
        public static readonly string ATTRIBUTE_Priority = "Priority";
        public static readonly string ATTRIBUTE_Progress = "Progress";
        public static readonly string ATTRIBUTE_ProgressState = "ProgressState";
        public static readonly string ATTRIBUTE_RaidIndex = "RaidIndex";
        public static readonly string ATTRIBUTE_SequenceID = "SequenceID";

        /// <summary>
        /// Method names for the rebuild object type, in the same form the scrub classes pass to
        /// RunMethod.
        /// </summary>
        public static readonly string METHOD_cleanup = "cleanup";
        public static readonly string METHOD_reset = "reset";
        public static readonly string METHOD_saveprogress = "saveprogress";
        #endregion
    }
}
