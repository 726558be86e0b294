/*
 * Defines two GalnorenObject wrappers under object type RAID: a scrub launcher keyed by controller
 * index and a per-RAID scrub record keyed by RAID index. Both follow one pattern. Get builds a
 * one-entry key dictionary and calls GetInternal, GetBulk wraps each XmlNodeList from
 * GetBulkInternal in a new instance, and typed properties decode the stored attributes. Beyond
 * reads, the launcher invokes the wakeup method for a given controller and the scrub record
 * invokes cleanup, both through RunMethod, and its bool result is returned unchanged.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.RAID
{
    /// <summary>
    /// Its subtype and XML element key are both ScrubLauncher, while the scrub record below uses
    /// different strings for the two.
    /// </summary>
    public class RAIDScrubLauncherObject : GalnorenObject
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
        /// A single key, Controller, matching the one entry Get puts in its dictionary.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            return new List<string>(new string[] { ATTRIBUTE_Controller });
        }

        private RAIDScrubLauncherObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        /// <summary>
        /// Example: controller 2 gives the key dictionary {Controller: "2"}; the dictionary is
        /// sized for exactly that one entry.
        /// </summary>
        public static RAIDScrubLauncherObject Get(StorageCenter iSystemCom, UInt32 iControllerIndex, params string[] attributes)
		{
			Dictionary<string, string> aDict = new Dictionary<string, string>(1);
			aDict.Add(ATTRIBUTE_Controller, iControllerIndex.ToString());
			return GetInternal<RAIDScrubLauncherObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, aDict, attributes);
        }

		/// <summary>
		/// Creates one instance per node list, in the order GetBulkInternal returns them; an empty
		/// result gives an empty list.
		/// </summary>
		public static List<RAIDScrubLauncherObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
		{
			List<RAIDScrubLauncherObject> aList = new List<RAIDScrubLauncherObject>();
			List<XmlNodeList> aNodeList = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
			foreach (XmlNodeList aNode in aNodeList)
				aList.Add(new RAIDScrubLauncherObject(aNode));
			return aList;
		}

		/// <summary>
		/// Shortcut overloads: each omitted argument becomes null or false, and every request goes
		/// through the four-argument form above.
		/// </summary>
		public static List<RAIDScrubLauncherObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
		{
			return GetBulk(iSystemCom, null, null, iDoAsync);
		}

		public static List<RAIDScrubLauncherObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
		{
			return GetBulk(iSystemCom, null, iFilter, false);
		}

		public static List<RAIDScrubLauncherObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
		{
			return GetBulk(iSystemCom, iAttributes, null, false);
		}

		public static List<RAIDScrubLauncherObject> GetBulk(StorageCenter iSystemCom)
		{
			return GetBulk(iSystemCom, null, null, false);
		}

		/// <summary>
		/// Sends the controller passed in, not this object's own Controller attribute, as the
		/// single argument of the wakeup method. For controller 1 the argument dictionary is
		/// {Controller: "1"}. Convert.ToString on a UInt32 gives the same plain digits that
		/// ToString gives in Get.
		/// </summary>
		public bool Wakeup(StorageCenter iSystemCom, UInt32 iController)
		{
			Dictionary<string, string> aDic = new Dictionary<string, string>(1);
			aDic.Add(ATTRIBUTE_Controller, Convert.ToString(iController));
			return RunMethod(iSystemCom, METHOD_wakeup, aDic);
		}

        #region Attributes
        protected static readonly string OBJECT_TYPE = "RAID";
        protected static readonly string OBJECT_SUBTYPE = "ScrubLauncher";
        protected static readonly string OBJECT_XML_KEY = "ScrubLauncher";

        public UInt32 Controller
        {
            get { return GetAttributeUInt(ATTRIBUTE_Controller); }
        }
        public string LastLaunchTime
        {
            get { return GetAttributeString(ATTRIBUTE_LastLaunchTime); }
        }
        /// <summary>
        /// Parsed from the LastLaunchTime string through TimestampToDate on each read, with no
        /// caching.
        /// </summary>
        public DateTime LastLaunchTimeDate
        {
            get { return TimestampToDate(LastLaunchTime); }
        }
        public bool LockAcquired
        {
            get { return GetAttributeBool(ATTRIBUTE_LockAcquired); }
        }
        public bool Running
        {
            get { return GetAttributeBool(ATTRIBUTE_Running); }
        }

        public static readonly string ATTRIBUTE_Controller = "Controller";
        public static readonly string ATTRIBUTE_LastLaunchTime = "LastLaunchTime";
        public static readonly string ATTRIBUTE_LockAcquired = "LockAcquired";
        public static readonly string ATTRIBUTE_Running = "Running";

        public static readonly string METHOD_wakeup = "wakeup";
        #endregion
    }

    /// <summary>
    /// Wraps one scrub record per RAID device, keyed only by RaidIndex, with subtype RAID_SCRUB and
    /// XML element key Scrub.
    /// </summary>
    public class RAIDScrubObject : GalnorenObject
    {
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
            return new List<string>(new string[] { ATTRIBUTE_RaidIndex });
        }

        private RAIDScrubObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        /// <summary>
        /// Example: RAID 5 gives the key dictionary {RaidIndex: "5"}, which goes to GetInternal
        /// along with any requested attribute names.
        /// </summary>
        public static RAIDScrubObject Get(StorageCenter iSystemCom, UInt32 iRAIDIndex, params string[] attributes)
        {
			Dictionary<string, string> aDict = new Dictionary<string, string>(1);
			aDict.Add(ATTRIBUTE_RaidIndex, iRAIDIndex.ToString());
			return GetInternal<RAIDScrubObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, aDict, attributes);
        }

		public static List<RAIDScrubObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
		{
			List<RAIDScrubObject> aList = new List<RAIDScrubObject>();
			List<XmlNodeList> aNodeList = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
			foreach (XmlNodeList aNode in aNodeList)
				aList.Add(new RAIDScrubObject(aNode));
			return aList;
		}

		public static List<RAIDScrubObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
		{
			return GetBulk(iSystemCom, null, null, iDoAsync);
		}

		public static List<RAIDScrubObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
		{
			return GetBulk(iSystemCom, null, iFilter, false);
		}

		public static List<RAIDScrubObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
		{
			return GetBulk(iSystemCom, iAttributes, null, false);
		}

		public static List<RAIDScrubObject> GetBulk(StorageCenter iSystemCom)
		{
			return GetBulk(iSystemCom, null, null, false);
		}

        /// <summary>
        /// Runs cleanup through the RunMethod overload that takes no argument dictionary, unlike
        /// Wakeup, and returns its bool result as is.
        /// </summary>
        public bool Cleanup(StorageCenter iSystemComObj)
        {
            return RunMethod( iSystemComObj, METHOD_cleanup );
        }

        #region Attributes
        protected static readonly string OBJECT_TYPE = "RAID";
        protected static readonly string OBJECT_SUBTYPE = "RAID_SCRUB";
        protected static readonly string OBJECT_XML_KEY = "Scrub";

        public AdminStatus AdminStatus
        {
            get { return (AdminStatus)GetAttributeUInt(ATTRIBUTE_AdminStatus); }
            // The enum is cast to uint for storage; the Priority setter does the same with
            // ScrubPriority.
            set { SetAttributeUInt(ATTRIBUTE_AdminStatus, (uint)value); }
        }
        public ConstructionState ConstructionState
        {
            get { return (ConstructionState)GetAttributeUInt(ATTRIBUTE_ConstructionState); }
        }
        public UInt32 DeviceSize
        {
            get { return GetAttributeUInt(ATTRIBUTE_DeviceSize); }
        }
        public string EstimatedCompletionTime
        {
            get { return GetAttributeString(ATTRIBUTE_EstimatedCompletionTime); }
        }
        public DateTime EstimatedCompletionTimeDate
        {
            get { return TimestampToDate(EstimatedCompletionTime); }
        }
        public string LastLaunchTime
        {
            get { return GetAttributeString(ATTRIBUTE_LastLaunchTime); }
        }
        public DateTime LastLaunchTimeDate
        {
            get { return TimestampToDate(LastLaunchTime); }
        }
        public string LastScrubErrorTime
        {
            get { return GetAttributeString(ATTRIBUTE_LastScrubErrorTime); }
        }
        /// <summary>
        /// Follows the same string-to-date path as the other date properties, applied to the time
        /// of the last scrub error.
        /// </summary>
        public DateTime LastScrubErrorTimeDate
        {
            get { return TimestampToDate(LastScrubErrorTime); }
        }
        public OperStatus OperStatus
        {
            get { return (OperStatus)GetAttributeUInt(ATTRIBUTE_OperStatus); }
        }
        public ScrubPriority Priority
        {
            // The stored number is cast to ScrubPriority with no range check, so an undefined
            // value comes back as that raw number.
            get { return (ScrubPriority)GetAttributeUInt(ATTRIBUTE_Priority); }
            set { SetAttributeUInt(ATTRIBUTE_Priority, (UInt32)value); }
        }
        public UInt32 Progress
        {
            get { return GetAttributeUInt(ATTRIBUTE_Progress); }
        }
        public UInt32 RAIDIndex
        {
            get { return GetAttributeUInt(ATTRIBUTE_RaidIndex); }
        }
        public UInt32 SequenceID
        {
            get { return GetAttributeUInt(ATTRIBUTE_SequenceID); }
        }
        public UInt32 TotalScrubErrors
        {
            get { return GetAttributeUInt(ATTRIBUTE_TotalScrubErrors); }
        }

        /// <summary>
        /// Attribute keys looked up by the properties above; each must match the attribute name in
        /// the XML exactly.
        /// </summary>
        public static readonly string ATTRIBUTE_AdminStatus = "AdminStatus";
        public static readonly string ATTRIBUTE_ConstructionState = "ConstructionState";
        public static readonly string ATTRIBUTE_DeviceSize = "DeviceSize";
        public static readonly string ATTRIBUTE_EstimatedCompletionTime = "EstimatedCompletionTime";
        public static readonly string ATTRIBUTE_LastLaunchTime = "LastLaunchTime";
        public static readonly string ATTRIBUTE_LastScrubErrorTime = "LastScrubErrorTime";
        public static readonly string ATTRIBUTE_OperStatus = "OperStatus";
        public static readonly string ATTRIBUTE_Priority = "Priority";
        public static readonly string ATTRIBUTE_Progress = "Progress";
        public static readonly string ATTRIBUTE_RaidIndex = "RaidIndex";
        public static readonly string ATTRIBUTE_SequenceID = "SequenceID";
        public static readonly string ATTRIBUTE_TotalScrubErrors = "TotalScrubErrors";

        public static readonly string METHOD_cleanup = "cleanup";
        #endregion
    }
}
