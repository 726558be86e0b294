/*
 * Wraps one replication QOS record held by a storage center, exposing its attributes as typed
 * properties and offering static calls to fetch, create and delete such records. Reads go through
 * the inherited GetInternal or GetBulkInternal with this class's type string, XML key and null
 * subtype, and each returned XmlNodeList becomes one instance through the private constructor.
 * Every public Create overload only fills a name-to-string option map and passes it to the private
 * Create, which sends it with NorvaNorFactory.CreateObject and wraps the first element of a
 * successful reply. Property getters and setters read and write attribute values through inherited
 * helpers keyed by the ATTRIBUTE_ names.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using StorageCenterAPI;
using StorageCenterAPI.Logging;
using StorageCenterAPI.XML;

namespace StorageCenterAPI.Replication {
	/// <summary>
	/// A QOS policy used for replication.
	/// </summary>
	public class ReplicationQOSObject : GalnorenObject {
		#region Constants
		#region XML Constants
		/// <summary>
		/// Object type sent with every get, bulk get and create request made by this class.
		/// </summary>
		protected static readonly string OBJECT_TYPE = "REPLICATIONQOS";
		/// <summary>
		/// Element key used to pick this object's nodes out of a reply, both in bulk reads and in
		/// the reply to a create.
		/// </summary>
		protected static readonly string OBJECT_XML_KEY = "replicationQOS";
		/// <summary>
		/// Never assigned, so it stays null and the subtype passed to every request and returned by
		/// GetObjectSubtype is null.
		/// </summary>
		protected static readonly string OBJECT_SUBTYPE;

		/// <summary>
		/// Attribute names as they appear in requests and replies; the properties and option maps
		/// below use them as keys, so changing one changes what is sent to and read from the
		/// system.
		/// </summary>
		public static readonly string ATTRIBUTE_AdminStatus = "AdminStatus";
		public static readonly string ATTRIBUTE_BWLimitEnable = "BWLimitEnable";
		public static readonly string ATTRIBUTE_Balance = "Balance";
		public static readonly string ATTRIBUTE_BulkFmTarg = "BulkFmTarg";
		public static readonly string ATTRIBUTE_BulkToTarg = "BulkToTarg";
		public static readonly string ATTRIBUTE_CurrOutstandingReqs = "CurrOutstandingReqs";
		public static readonly string ATTRIBUTE_CurrOutstandingSect = "CurrOutstandingSect";
		public static readonly string ATTRIBUTE_CurrentLimit = "CurrentLimit";
		public static readonly string ATTRIBUTE_DestMaxIos = "DestMaxIos";
		public static readonly string ATTRIBUTE_DestMaxSectors = "DestMaxSectors";
		public static readonly string ATTRIBUTE_EstBehindSecs = "EstBehindSecs";
		public static readonly string ATTRIBUTE_GSectOutstanding = "GSectOutstanding";
		public static readonly string ATTRIBUTE_GlobalMaxNumIos = "GlobalMaxNumIos";
		public static readonly string ATTRIBUTE_GlobalMaxSecPerIO = "GlobalMaxSecPerIO";
		public static readonly string ATTRIBUTE_GlobalMinSecPerIO = "GlobalMinSecPerIO";
		public static readonly string ATTRIBUTE_IOsPerSec = "IOsPerSec";
		public static readonly string ATTRIBUTE_Index = "Index";
		public static readonly string ATTRIBUTE_KBsPerSec = "KBsPerSec";
		public static readonly string ATTRIBUTE_LimitByPercent = "LimitByPercent";
		public static readonly string ATTRIBUTE_LinkSpeed = "LinkSpeed";
		public static readonly string ATTRIBUTE_MaxIOsPerQPass = "MaxIOsPerQPass";
		public static readonly string ATTRIBUTE_MaxSectPerQPass = "MaxSectPerQPass";
		public static readonly string ATTRIBUTE_MinPctLimit = "MinPctLimit";
		public static readonly string ATTRIBUTE_Name = "Name";
		public static readonly string ATTRIBUTE_Notes = "Notes";
		public static readonly string ATTRIBUTE_NumDevs = "NumDevs";
		public static readonly string ATTRIBUTE_OperStatus = "OperStatus";
		public static readonly string ATTRIBUTE_QOSBWLimit = "QOSBWLimit";
		public static readonly string ATTRIBUTE_ScheduleAdminStatus = "ScheduleAdminStatus";
		public static readonly string METHOD_SetCurrentBWLimit = "SetCurrentBWLimit";
		#endregion

		#endregion

		#region Constructors
		/// <summary>
		/// Hands the base class the same type string that the static calls pass explicitly, so both
		/// paths name the same object type.
		/// </summary>
		protected override string GetObjectType() {
			return OBJECT_TYPE;
		}

		protected override string GetObjectSubtype() {
			return OBJECT_SUBTYPE;
		}

		/// <summary>
		/// Index alone identifies a QOS record; Get builds its lookup dictionary with that same
		/// single key, so the two must change together.
		/// </summary>
		protected override List<string> GetKeyAttributes() {
			return new List<string>(1) { ATTRIBUTE_Index };
		}

		/// <summary>
		/// Private, so instances come only from Get, GetBulk and Create, each wrapping the nodes of
		/// one reply element.
		/// </summary>
		private ReplicationQOSObject(XmlNodeList iNodes)
			: base(iNodes) {
		}
		#endregion

		#region Get
		/// <summary>
		/// Gets a Replication Qos given its index.
		/// </summary>
		/// <param name="iSystemCom">The System Communication object</param>
		/// <param name="iIndex">The index of the Replication Qos</param>
		/// <param name="attributes">Optional attributes to return</param>
		/// <returns>The Replication Qos with the given index.</returns>
		public static ReplicationQOSObject Get(StorageCenter iSystemCom, uint iIndex, params string[] attributes) {
			// Capacity 1 matches the single key attribute; the uint index is sent as its decimal
			// string, e.g. 3 becomes "3".
			Dictionary<string, string> keyAttributes = new Dictionary<string, string>(1);
			keyAttributes.Add(ATTRIBUTE_Index, iIndex.ToString());

			// An empty attributes array is passed on as it is; what comes back when no record has
			// that index is decided by GetInternal.
			return GetInternal<ReplicationQOSObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, keyAttributes, attributes);
		}
		#endregion

		#region GetBulk
		/// <summary>
		/// Full form that the four shorter overloads call; they pass null attributes, a null filter
		/// and false sync for any argument they do not take.
		/// </summary>
		public static List<ReplicationQOSObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoSync) {
			List<ReplicationQOSObject> returnList = new List<ReplicationQOSObject>();
			List<XmlNodeList> nodeList = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoSync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

			// One instance per XmlNodeList, kept in the order GetBulkInternal returned them; an
			// empty reply gives an empty list rather than null.
			foreach (XmlNodeList tempNodeList in nodeList) {
				returnList.Add(new ReplicationQOSObject(tempNodeList));
			}

			return returnList;

		}

		/// <summary>
		/// Convenience overloads: each fills the arguments it lacks with null or false and calls
		/// the full GetBulk.
		/// </summary>
		public static List<ReplicationQOSObject> GetBulk(StorageCenter iSystemCom, bool iDoSync) {
			return GetBulk(iSystemCom, null, null, iDoSync);
		}

		public static List<ReplicationQOSObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter) {
			return GetBulk(iSystemCom, null, iFilter, false);
		}

		public static List<ReplicationQOSObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes) {
			return GetBulk(iSystemCom, iAttributes, null, false);
		}

		public static List<ReplicationQOSObject> GetBulk(StorageCenter iSystemCom) {
			return GetBulk(iSystemCom, null, null, false);
		}
		#endregion

		#region Instance Functions
		/// <summary>
		/// Deletes this Replication QOS.
		/// </summary>
		/// <param name="iSystemCom">The System Communication Object</param>
		/// <returns>True if the delete is successful, false otherwise.</returns>
		public bool DeleteObject(StorageCenter iSystemCom) {
			// Returns whatever the inherited DeleteObjectGeneric reports for this instance.
			return DeleteObjectGeneric(iSystemCom);
		}
		#endregion

		#region Static Operations
		/// <summary>
		/// Deletes all Replication QOS objects.
		/// </summary>
		/// <param name="iSystemCom">The System Communication Object</param>
		/// <returns>True if the delete is succefull, false otherwise.</returns>
		public static bool DeleteAll(StorageCenter iSystemCom) {
			// Starts true so that when the system has no QOS records the method reports success.
			bool success = true;

			// Fetches every record with default attributes, no filter and no sync before any
			// delete is attempted.
			List<ReplicationQOSObject> queueList = GetBulk(iSystemCom);

			if (queueList == null) {
				Logger.WriteError("Error getting replication qos objects from system");
				return false;
			}

			foreach (ReplicationQOSObject tempQueue in queueList) {
				// &= evaluates DeleteObject for every record even after a failure, so one failed
				// delete does not stop the rest; e.g. results true, false, true leave success
				// false while all three deletes were still attempted.
				success &= tempQueue.DeleteObject(iSystemCom);
			}

			return success;
		}

		/// <summary>
		/// Shared tail of all public Create overloads: sends the option map and returns null when
		/// the reply is null, carries any error code other than NoError, or has no element under
		/// OBJECT_XML_KEY.
		/// </summary>
		private static ReplicationQOSObject Create(StorageCenter iSystemCom, Dictionary<string, string> opts) {
			XMLResult result = NorvaNorFactory.CreateObject(iSystemCom, OBJECT_TYPE, opts);
			ReplicationQOSObject repQOS = null;

			if (result != null && result.ErrorCode == ErrorCode.NoError) {
				List<XmlNodeList> repQOSList = result.GetChildNodes(OBJECT_XML_KEY);

				if (repQOSList != null && repQOSList.Count > 0) {
					// Only the first returned element is wrapped; any further ones are ignored.
					repQOS = new ReplicationQOSObject(repQOSList[0]);
				}
			}

			return repQOS;
		}

		/// <summary>
		/// Builds a new record from another one's settings: twelve attributes read from iCopyObject
		/// plus ScheduleAdminStatus forced to "1", thirteen entries to match the capacity. Index,
		/// GSectOutstanding, Notes and the read-only counters are not copied, and a null
		/// iCopyObject throws NullReferenceException at the first read.
		/// </summary>
		public static ReplicationQOSObject Create(StorageCenter iSystemCom, ReplicationQOSObject iCopyObject) {
			// Dictionary.Add throws ArgumentException on a repeated key, so each attribute name
			// may appear only once in a map.
			Dictionary<string, string> opts = new Dictionary<string, string>(13);
			opts.Add(ATTRIBUTE_Name, iCopyObject.GetAttributeString(ATTRIBUTE_Name));
			opts.Add(ATTRIBUTE_QOSBWLimit, iCopyObject.GetAttributeString(ATTRIBUTE_QOSBWLimit));
			opts.Add(ATTRIBUTE_BWLimitEnable, iCopyObject.GetAttributeString(ATTRIBUTE_BWLimitEnable));
			opts.Add(ATTRIBUTE_GlobalMaxNumIos, iCopyObject.GetAttributeString(ATTRIBUTE_GlobalMaxNumIos));
			opts.Add(ATTRIBUTE_GlobalMaxSecPerIO, iCopyObject.GetAttributeString(ATTRIBUTE_GlobalMaxSecPerIO));
			opts.Add(ATTRIBUTE_GlobalMinSecPerIO, iCopyObject.GetAttributeString(ATTRIBUTE_GlobalMinSecPerIO));
			opts.Add(ATTRIBUTE_MaxIOsPerQPass, iCopyObject.GetAttributeString(ATTRIBUTE_MaxIOsPerQPass));
			opts.Add(ATTRIBUTE_MaxSectPerQPass, iCopyObject.GetAttributeString(ATTRIBUTE_MaxSectPerQPass));
			opts.Add(ATTRIBUTE_DestMaxIos, iCopyObject.GetAttributeString(ATTRIBUTE_DestMaxIos));
			opts.Add(ATTRIBUTE_DestMaxSectors, iCopyObject.GetAttributeString(ATTRIBUTE_DestMaxSectors));
			opts.Add(ATTRIBUTE_LinkSpeed, iCopyObject.GetAttributeString(ATTRIBUTE_LinkSpeed));
			opts.Add(ATTRIBUTE_LimitByPercent, iCopyObject.GetAttributeString(ATTRIBUTE_LimitByPercent));
			// Set to "1" here and in every other overload, regardless of the source object's own
			// value.
			opts.Add(ATTRIBUTE_ScheduleAdminStatus, "1");

			return ReplicationQOSObject.Create(iSystemCom, opts);
		}

		/// <summary>
		/// Minimal create: the link speed is sent both as LinkSpeed and as QOSBWLimit, so 1000
		/// yields LinkSpeed "1000" and QOSBWLimit "1000", with bandwidth limiting and
		/// limit-by-percent both sent as "1".
		/// </summary>
		public static ReplicationQOSObject Create(StorageCenter iSystemCom, string iName, uint iLinkSpeed) {
			Dictionary<string, string> opts = new Dictionary<string, string>(6);
			opts.Add(ATTRIBUTE_Name, iName);
			opts.Add(ATTRIBUTE_QOSBWLimit, Convert.ToString(iLinkSpeed));
			opts.Add(ATTRIBUTE_LinkSpeed, Convert.ToString(iLinkSpeed));
			opts.Add(ATTRIBUTE_BWLimitEnable, "1");
			opts.Add(ATTRIBUTE_LimitByPercent, "1");
			opts.Add(ATTRIBUTE_ScheduleAdminStatus, "1");

			return ReplicationQOSObject.Create(iSystemCom, opts);
		}

		/// <summary>
		/// Sets the per-queue and global limits explicitly but sends no LinkSpeed attribute; its
		/// eleven entries match the initial capacity.
		/// </summary>
		public static ReplicationQOSObject Create(StorageCenter iSystemCom, string iName, uint iBandwidthLimit, uint iDestinationMaxIO, uint iGlobalSectorsOutstanding, uint iMaxIOsPerQueuePass, uint iGlobalMaxNumberIOs, uint iGlobalMaxSectorsPerIO, uint iDestinationMaxSectors) {

			Dictionary<string, string> opts = new Dictionary<string, string>(11);
			opts.Add(ATTRIBUTE_Name, iName);
			opts.Add(ATTRIBUTE_QOSBWLimit, Convert.ToString(iBandwidthLimit));
			opts.Add(ATTRIBUTE_DestMaxIos, Convert.ToString(iDestinationMaxIO));
			opts.Add(ATTRIBUTE_GSectOutstanding, Convert.ToString(iGlobalSectorsOutstanding));
			opts.Add(ATTRIBUTE_MaxIOsPerQPass, Convert.ToString(iMaxIOsPerQueuePass));
			opts.Add(ATTRIBUTE_GlobalMaxNumIos, Convert.ToString(iGlobalMaxNumberIOs));
			opts.Add(ATTRIBUTE_GlobalMaxSecPerIO, Convert.ToString(iGlobalMaxSectorsPerIO));
			opts.Add(ATTRIBUTE_DestMaxSectors, Convert.ToString(iDestinationMaxSectors));
			opts.Add(ATTRIBUTE_BWLimitEnable, "1");
			opts.Add(ATTRIBUTE_LimitByPercent, "1");
			opts.Add(ATTRIBUTE_ScheduleAdminStatus, "1");

			return ReplicationQOSObject.Create(iSystemCom, opts);
		}

		/// <summary>
		/// Same map as the previous overload plus LinkSpeed, giving twelve entries; the dictionary
		/// grows past its initial capacity of 11 as needed.
		/// </summary>
		public static ReplicationQOSObject Create(StorageCenter iSystemCom, string iName, uint iLinkSpeed, uint iBandwidthLimit, uint iDestinationMaxIO, uint iGlobalSectorsOutstanding, uint iMaxIOsPerQueuePass, uint iGlobalMaxNumberIOs, uint iGlobalMaxSectorsPerIO, uint iDestinationMaxSectors) {

			Dictionary<string, string> opts = new Dictionary<string, string>(11);
			opts.Add(ATTRIBUTE_Name, iName);
			opts.Add(ATTRIBUTE_LinkSpeed, Convert.ToString(iLinkSpeed));
			opts.Add(ATTRIBUTE_QOSBWLimit, Convert.ToString(iBandwidthLimit));
			opts.Add(ATTRIBUTE_DestMaxIos, Convert.ToString(iDestinationMaxIO));
			opts.Add(ATTRIBUTE_GSectOutstanding, Convert.ToString(iGlobalSectorsOutstanding));
			opts.Add(ATTRIBUTE_MaxIOsPerQPass, Convert.ToString(iMaxIOsPerQueuePass));
			opts.Add(ATTRIBUTE_GlobalMaxNumIos, Convert.ToString(iGlobalMaxNumberIOs));
			opts.Add(ATTRIBUTE_GlobalMaxSecPerIO, Convert.ToString(iGlobalMaxSectorsPerIO));
			opts.Add(ATTRIBUTE_DestMaxSectors, Convert.ToString(iDestinationMaxSectors));
			opts.Add(ATTRIBUTE_BWLimitEnable, "1");
			opts.Add(ATTRIBUTE_LimitByPercent, "1");
			opts.Add(ATTRIBUTE_ScheduleAdminStatus, "1");

			return ReplicationQOSObject.Create(iSystemCom, opts);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Administrative status.
		/// </summary>
		public AdminStatus AdminStatus {
			get {
				// Stored as an unsigned number and cast to the AdminStatus enum; a number with no
				// named member still casts without error.
				return (AdminStatus)GetAttributeUInt(ReplicationQOSObject.ATTRIBUTE_AdminStatus);
			}
			set {
				// Writes the enum's numeric value back as an unsigned attribute.
				SetAttributeUInt(ReplicationQOSObject.ATTRIBUTE_AdminStatus, (uint)value);
			}
		}

		/// <summary>
		/// Allow the qos snapshot to automatically balance load across all devices.
		/// </summary>
		public bool Balance {
			get {
				// The same 1 and 0 arguments are used in getter and setter, keeping the read and
				// written forms of the flag consistent; the trailing false is passed only on
				// reads.
				return GetAttributeBool(ReplicationQOSObject.ATTRIBUTE_Balance, 1, 0, false);
			}
			set {
				SetAttributeBool(ReplicationQOSObject.ATTRIBUTE_Balance, value, 1, 0);
			}
		}

		/// <summary>
		/// Should the queue bandwidth be limited?
		/// </summary>
		public bool BandwidthLimitEnable {
			get {
				// Every Create overload sends "1" for this attribute, the same value this getter
				// lists first.
				return GetAttributeBool(ReplicationQOSObject.ATTRIBUTE_BWLimitEnable, 1, 0, false);
			}
			set {
				SetAttributeBool(ReplicationQOSObject.ATTRIBUTE_BWLimitEnable, value, 1, 0);
			}
		}

		/// <summary>
		/// Bulk transfer from target.
		/// </summary>
		public ulong BulkFromTarget {
			get {
				// No setter: this value can only be read from the system, here as a ulong.
				return GetAttributeULong(ReplicationQOSObject.ATTRIBUTE_BulkFmTarg);
			}
		}

		/// <summary>
		/// Bulk transfer to target.
		/// </summary>
		public ulong BulkToTarget {
			get {
				return GetAttributeULong(ReplicationQOSObject.ATTRIBUTE_BulkToTarg);
			}
		}

		/// <summary>
		/// The current limit on qos.
		/// </summary>
		public uint CurrentLimit {
			get {
				return GetAttributeUInt(ReplicationQOSObject.ATTRIBUTE_CurrentLimit);
			}
			set {
				SetAttributeUInt(ReplicationQOSObject.ATTRIBUTE_CurrentLimit, value);
			}
		}

		/// <summary>
		/// Current number of outstanding requests.
		/// </summary>
		public uint CurrentOutstandingRequests {
			get {
				// No setter; read as uint while CurrentOutstandingSectors is read as ulong.
				return GetAttributeUInt(ReplicationQOSObject.ATTRIBUTE_CurrOutstandingReqs);
			}
		}

		/// <summary>
		/// Current number of sectors outstanding.
		/// </summary>
		public ulong CurrentOutstandingSectors {
			get {
				return GetAttributeULong(ReplicationQOSObject.ATTRIBUTE_CurrOutstandingSect);
			}
		}

		/// <summary>
		/// Maximum number of outstanding IOs per destination. 0 = unlimited.
		/// </summary>
		public uint DestinationMaxIOs {
			get {
				// Only the copy overload and the two longest Create overloads send this attribute.
				return GetAttributeUInt(ReplicationQOSObject.ATTRIBUTE_DestMaxIos);
			}
			set {
				SetAttributeUInt(ReplicationQOSObject.ATTRIBUTE_DestMaxIos, value);
			}
		}

		/// <summary>
		/// Maximum number of outstanding sectors per destination. 0 = unlimited.
		/// </summary>
		public uint DestinationMaxSectors {
			get {
				return GetAttributeUInt(ReplicationQOSObject.ATTRIBUTE_DestMaxSectors);
			}
			set {
				SetAttributeUInt(ReplicationQOSObject.ATTRIBUTE_DestMaxSectors, value);
			}
		}

		/// <summary>
		/// Estimated number of sectors behind.
		/// </summary>
		public uint EstimatedBehindSectors {
			get {
				return GetAttributeUInt(ReplicationQOSObject.ATTRIBUTE_EstBehindSecs);
			}
		}

		/// <summary>
		/// Current limit on global number of IOs outstanding limit. 0 = unlimited.
		/// </summary>
		public uint GlobalMaxNumberIOs {
			get {
				return GetAttributeUInt(ReplicationQOSObject.ATTRIBUTE_GlobalMaxNumIos);
			}
			set {
				SetAttributeUInt(ReplicationQOSObject.ATTRIBUTE_GlobalMaxNumIos, value);
			}
		}

		/// <summary>
		/// Reserved for future use.
		/// </summary>
		public uint GlobalMaxSectorsPerIO {
			get {
				return GetAttributeUInt(ReplicationQOSObject.ATTRIBUTE_GlobalMaxSecPerIO);
			}
			set {
				SetAttributeUInt(ReplicationQOSObject.ATTRIBUTE_GlobalMaxSecPerIO, value);
			}
		}

		/// <summary>
		/// Reserved for future use.
		/// </summary>
		public uint GlobalMinSectorsPerIO {
			get {
				return GetAttributeUInt(ReplicationQOSObject.ATTRIBUTE_GlobalMinSecPerIO);
			}
			set {
				SetAttributeUInt(ReplicationQOSObject.ATTRIBUTE_GlobalMinSecPerIO, value);
			}
		}

		/// <summary>
		/// Global sectors outstanding limit. 0 = unlimited.
		/// </summary>
		public uint GlobalSectorsOutstanding {
			get {
				// Sent only by the two longest Create overloads; the copy overload does not carry
				// it over.
				return GetAttributeUInt(ReplicationQOSObject.ATTRIBUTE_GSectOutstanding);
			}
			set {
				SetAttributeUInt(ReplicationQOSObject.ATTRIBUTE_GSectOutstanding, value);
			}
		}

		/// <summary>
		/// An index for the QOS. Starts at 0.
		/// </summary>
		public uint Index {
			get {
				// No setter: the index is the key attribute used by Get and is only read.
				return GetAttributeUInt(ReplicationQOSObject.ATTRIBUTE_Index);
			}
		}

		/// <summary>
		/// Number of IOs per second.
		/// </summary>
		public uint IOsPerSecond {
			get {
				return GetAttributeUInt(ReplicationQOSObject.ATTRIBUTE_IOsPerSec);
			}
		}

		/// <summary>
		/// Kilobytes of data moved per second.
		/// </summary>
		public uint KBsPerSecond {
			get {
				return GetAttributeUInt(ReplicationQOSObject.ATTRIBUTE_KBsPerSec);
			}
		}

		/// <summary>
		/// Is bandwidth limited by percent?
		/// </summary>
		public bool LimitByPercent {
			get {
				// Every Create overload except the copy one sends "1" for this flag; the copy
				// overload takes it from the source object.
				return GetAttributeBool(ReplicationQOSObject.ATTRIBUTE_LimitByPercent, 1, 0, false);
			}
			set {
				SetAttributeBool(ReplicationQOSObject.ATTRIBUTE_LimitByPercent, value, 1, 0);
			}
		}

		/// <summary>
		/// Speed of the link.
		/// </summary>
		public uint LinkSpeed {
			get {
				// Create(name, linkSpeed) sends the same number here and as QOSBWLimit.
				return GetAttributeUInt(ReplicationQOSObject.ATTRIBUTE_LinkSpeed);
			}
			set {
				SetAttributeUInt(ReplicationQOSObject.ATTRIBUTE_LinkSpeed, value);
			}
		}

		/// <summary>
		/// Maximum number of IOs per queue pass. 0 = unlimited.
		/// </summary>
		public uint MaxIOsPerQueuePass {
			get {
				return GetAttributeUInt(ReplicationQOSObject.ATTRIBUTE_MaxIOsPerQPass);
			}
			set {
				SetAttributeUInt(ReplicationQOSObject.ATTRIBUTE_MaxIOsPerQPass, value);
			}
		}

		/// <summary>
		/// Maximum number of sectors per queue pass. 0 = unlimited.
		/// </summary>
		public uint MaxSectorsPerQueuePass {
			get {
				return GetAttributeUInt(ReplicationQOSObject.ATTRIBUTE_MaxSectPerQPass);
			}
			set {
				SetAttributeUInt(ReplicationQOSObject.ATTRIBUTE_MaxSectPerQPass, value);
			}
		}

		/// <summary>
		/// The minimum percent for link limiting.
		/// </summary>
		public uint MinPercentLimit {
			get {
				return GetAttributeUInt(ReplicationQOSObject.ATTRIBUTE_MinPctLimit);
			}
			set {
				SetAttributeUInt(ReplicationQOSObject.ATTRIBUTE_MinPctLimit, value);
			}
		}

		/// <summary>
		/// The name of the replication qos.
		/// </summary>
		public string Name {
			get {
				return GetAttributeString(ReplicationQOSObject.ATTRIBUTE_Name);
			}
			set {
				SetAttributeString(ReplicationQOSObject.ATTRIBUTE_Name, value);
			}
		}

		/// <summary>
		/// Notes regarding a queue.
		/// </summary>
		public string Notes {
			get {
				return GetAttributeString(ReplicationQOSObject.ATTRIBUTE_Notes);
			}
			set {
				SetAttributeString(ReplicationQOSObject.ATTRIBUTE_Notes, value);
			}
		}

		/// <summary>
		/// Number of devices in qos - could be source or destinations.
		/// </summary>
		public uint NumberOfDevices {
			get {
				return GetAttributeUInt(ReplicationQOSObject.ATTRIBUTE_NumDevs);
			}
			set {
				SetAttributeUInt(ReplicationQOSObject.ATTRIBUTE_NumDevs, value);
			}
		}

		/// <summary>
		/// Operational status.
		/// </summary>
		public OperStatus OperStatus {
			get {
				// Read as a signed int before the cast, unlike AdminStatus which is read as uint;
				// there is no setter.
				return (OperStatus)GetAttributeInt(ReplicationQOSObject.ATTRIBUTE_OperStatus);
			}
		}

		/// <summary>
		/// Bandwidth limit.
		/// </summary>
		public uint QOSBandwidthLimit {
			get {
				// Create(name, linkSpeed) sets this equal to LinkSpeed; the other overloads take
				// it from a separate argument or the source object.
				return GetAttributeUInt(ReplicationQOSObject.ATTRIBUTE_QOSBWLimit);
			}
			set {
				SetAttributeUInt(ReplicationQOSObject.ATTRIBUTE_QOSBWLimit, value);
			}
		}

		/// <summary>
		/// Scheduled admin status.
		/// </summary>
		public AdminStatus ScheduleAdminStatus {
			get {
				// Every Create overload sends "1" for this attribute.
				return (AdminStatus)GetAttributeUInt(ReplicationQOSObject.ATTRIBUTE_ScheduleAdminStatus);
			}
			set {
				SetAttributeUInt(ReplicationQOSObject.ATTRIBUTE_ScheduleAdminStatus, (uint)value);
			}
		}

		#endregion
	}
}
