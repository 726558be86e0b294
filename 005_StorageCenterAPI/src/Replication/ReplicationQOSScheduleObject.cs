/*
 * Wraps one replication QOS schedule entry, a set of seven day masks with a bandwidth percent that
 * belongs to a QOS record named by QOSIndex. Static Get and GetBulk read through the inherited
 * GetInternal and GetBulkInternal, each returned XmlNodeList becomes one instance through the
 * private constructor, and properties read and write attributes by the ATTRIBUTE_ names. Create
 * sends its option map with NorvaNorFactory.CreateObject and wraps the first element of a
 * successful reply. An entry is located by the pair QOSIndex and Index, which must be supplied
 * together.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using StorageCenterAPI;
using StorageCenterAPI.Logging;
using StorageCenterAPI.XML;

namespace StorageCenterAPI.Replication {
	/// <summary>
	/// Defines a replication qos for replications, based on a time schedule.
	/// </summary>
	public class ReplicationQOSScheduleObject : GalnorenObject {
		#region Constants
		#region XML Constants
		/// <summary>
		/// Object type sent with every get, bulk get and create request for schedule entries.
		/// </summary>
		protected static readonly string OBJECT_TYPE = "REPLICATIONQOSSCHEDULE";
		/// <summary>
		/// Element key used to pick schedule nodes out of bulk replies and the create reply.
		/// </summary>
		protected static readonly string OBJECT_XML_KEY = "replicationQOSSchedule";
		/// <summary>
		/// Never assigned, so it stays null and every request passes a null subtype.
		/// </summary>
		protected static readonly string OBJECT_SUBTYPE;

		/// <summary>
		/// Seven per-day masks; Create sends all seven, each as the decimal string of its uint
		/// argument.
		/// </summary>
		public static readonly string ATTRIBUTE_Day1Mask = "Day1Mask";
		public static readonly string ATTRIBUTE_Day2Mask = "Day2Mask";
		public static readonly string ATTRIBUTE_Day3Mask = "Day3Mask";
		public static readonly string ATTRIBUTE_Day4Mask = "Day4Mask";
		public static readonly string ATTRIBUTE_Day5Mask = "Day5Mask";
		public static readonly string ATTRIBUTE_Day6Mask = "Day6Mask";
		public static readonly string ATTRIBUTE_Day7Mask = "Day7Mask";
		public static readonly string ATTRIBUTE_Enable = "Enable";
		public static readonly string ATTRIBUTE_Index = "Index";
		public static readonly string ATTRIBUTE_QOSBWLimit = "QOSBWLimit";
		public static readonly string ATTRIBUTE_QOSIndex = "QOSIndex";
		public static readonly string ATTRIBUTE_BWPercent = "BWPercent";
		#endregion

		#endregion

		#region Constructors
		protected override string GetObjectType() {
			return OBJECT_TYPE;
		}

		protected override string GetObjectSubtype() {
			return OBJECT_SUBTYPE;
		}

		protected override List<string> GetKeyAttributes() {
			// Two keys: QOSIndex names the parent QOS record and Index the entry within it; Get
			// fills the same pair, so the two lists must change together.
			return new List<string>(2) { ATTRIBUTE_QOSIndex, ATTRIBUTE_Index };
		}

		/// <summary>
		/// Private, so instances come only from Get, GetBulk and Create.
		/// </summary>
		private ReplicationQOSScheduleObject(XmlNodeList iNodes)
			: base(iNodes) {
		}
		#endregion

		#region Get
		/// <summary>
		/// Gets a Replication Qos Schedule given its ReplicationQOS index and it's index.
		/// </summary>
		/// <param name="iSystemCom">The System Communication object</param>
		/// <param name="iQOSIndex">The index of the Replication Qos</param>
		/// <param name="iIndex">The index of the Replication Qos Schedule</param>
		/// <param name="attributes">Optional attributes to return</param>
		/// <returns>The Replication Qos Schedule with the given indexes.</returns>
		public static ReplicationQOSScheduleObject Get(StorageCenter iSystemCom, uint iQOSIndex, uint iIndex, params string[] attributes) {
			// Both keys go as decimal strings, e.g. QOS 2, entry 0 becomes QOSIndex "2" and Index
			// "0".
			Dictionary<string, string> keyAttributes = new Dictionary<string, string>(2);
			keyAttributes.Add(ATTRIBUTE_QOSIndex, iQOSIndex.ToString());
			keyAttributes.Add(ATTRIBUTE_Index, iIndex.ToString());

			return GetInternal<ReplicationQOSScheduleObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, keyAttributes, attributes);
		}
		#endregion

		#region GetBulk
		/// <summary>
		/// Full form that the four shorter overloads call with null attributes, a null filter or
		/// false sync for any argument they do not take.
		/// </summary>
		public static List<ReplicationQOSScheduleObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoSync) {
			List<ReplicationQOSScheduleObject> returnList = new List<ReplicationQOSScheduleObject>();
			List<XmlNodeList> nodeList = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoSync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

			// One instance per XmlNodeList in reply order; an empty reply gives an empty list
			// rather than null.
			foreach (XmlNodeList tempNodeList in nodeList) {
				returnList.Add(new ReplicationQOSScheduleObject(tempNodeList));
			}

			return returnList;

		}

		public static List<ReplicationQOSScheduleObject> GetBulk(StorageCenter iSystemCom, bool iDoSync) {
			return GetBulk(iSystemCom, null, null, iDoSync);
		}

		public static List<ReplicationQOSScheduleObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter) {
			return GetBulk(iSystemCom, null, iFilter, false);
		}

		public static List<ReplicationQOSScheduleObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes) {
			return GetBulk(iSystemCom, iAttributes, null, false);
		}

		public static List<ReplicationQOSScheduleObject> GetBulk(StorageCenter iSystemCom) {
			return GetBulk(iSystemCom, null, null, false);
		}
		#endregion

		#region Instance Functions
		/// <summary>
		/// Deletes this Replication QOS Schedule.
		/// </summary>
		/// <param name="iSystemCom">The System Communication Object</param>
		/// <returns>True if the delete is successful, false otherwise.</returns>
		public bool DeleteObject(StorageCenter iSystemCom) {
			// Returns whatever the inherited DeleteObjectGeneric reports for this entry.
			return DeleteObjectGeneric(iSystemCom);
		}
		#endregion

		#region Static Operations
		/// <summary>
		/// Deletes all Replication QOS Schedule objects.
		/// </summary>
		/// <param name="iSystemCom">The System Communication Object</param>
		/// <returns>True if the delete is succefull, false otherwise.</returns>
		public static bool DeleteAll(StorageCenter iSystemCom) {
			// Starts true so that when no schedule entries exist the method reports success.
			bool success = true;

			List<ReplicationQOSScheduleObject> queueList = GetBulk(iSystemCom);

			if (queueList == null) {
				Logger.WriteError("Error getting replication qos schedule objects from system");
				return false;
			}

			foreach (ReplicationQOSScheduleObject tempQueue in queueList) {
				// &= still calls DeleteObject for every entry after a failure; e.g. true, false,
				// true leaves success false with all three deletes attempted.
				success &= tempQueue.DeleteObject(iSystemCom);
			}

			return success;
		}
		#endregion

		#region Create
		/// <summary>
		/// Creates an entry for the QOS record iQOSIndex; QOSBWLimit is always sent as "0" and
		/// Enable as "1", and the eleven entries match the initial capacity.
		/// </summary>
		public static ReplicationQOSScheduleObject Create(StorageCenter iSystemCom, uint iQOSIndex, int iBWPercent, uint iDay1Mask, uint iDay2Mask, uint iDay3Mask, uint iDay4Mask,
			uint iDay5Mask, uint iDay6Mask, uint iDay7Mask) {

			Dictionary<string, string> opts = new Dictionary<string, string>(11);

			opts.Add(ReplicationQOSScheduleObject.ATTRIBUTE_QOSIndex, Convert.ToString(iQOSIndex));
			opts.Add(ReplicationQOSScheduleObject.ATTRIBUTE_QOSBWLimit, "0");
			// iBWPercent is signed, so a negative value is sent as it stands, e.g. -5 becomes
			// "-5".
			opts.Add(ReplicationQOSScheduleObject.ATTRIBUTE_BWPercent, Convert.ToString(iBWPercent));
			opts.Add(ReplicationQOSScheduleObject.ATTRIBUTE_Day1Mask, Convert.ToString(iDay1Mask));
			opts.Add(ReplicationQOSScheduleObject.ATTRIBUTE_Day2Mask, Convert.ToString(iDay2Mask));
			opts.Add(ReplicationQOSScheduleObject.ATTRIBUTE_Day3Mask, Convert.ToString(iDay3Mask));
			opts.Add(ReplicationQOSScheduleObject.ATTRIBUTE_Day4Mask, Convert.ToString(iDay4Mask));
			opts.Add(ReplicationQOSScheduleObject.ATTRIBUTE_Day5Mask, Convert.ToString(iDay5Mask));
			opts.Add(ReplicationQOSScheduleObject.ATTRIBUTE_Day6Mask, Convert.ToString(iDay6Mask));
			opts.Add(ReplicationQOSScheduleObject.ATTRIBUTE_Day7Mask, Convert.ToString(iDay7Mask));
			opts.Add(ReplicationQOSScheduleObject.ATTRIBUTE_Enable, "1");

			// Reply handling is inline here: a null reply, an error code other than NoError, or no
			// element under OBJECT_XML_KEY all make Create return null.
			XMLResult result = NorvaNorFactory.CreateObject(iSystemCom, OBJECT_TYPE, opts);
			ReplicationQOSScheduleObject repQOSSchedule = null;

			if (result != null && result.ErrorCode == ErrorCode.NoError) {
				List<XmlNodeList> repQOSScheduleList = result.GetChildNodes(OBJECT_XML_KEY);

				if (repQOSScheduleList != null && repQOSScheduleList.Count > 0) {
					// Only the first returned element is wrapped; any further ones are ignored.
					repQOSSchedule = new ReplicationQOSScheduleObject(repQOSScheduleList[0]);
				}
			}

			return repQOSSchedule;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Bandwidth percent for schedule entry.
		/// </summary>
		public int BandwidthPercent {
			get {
				// Read and written as a signed int, matching the int argument Create takes for it.
				return GetAttributeInt(ReplicationQOSScheduleObject.ATTRIBUTE_BWPercent);
			}
			set {
				SetAttributeInt(ReplicationQOSScheduleObject.ATTRIBUTE_BWPercent, value);
			}
		}

		/// <summary>
		/// Day 1.
		/// </summary>
		public uint Day1Mask {
			get {
				// Day masks are read and written as uint with no check on their bits.
				return GetAttributeUInt(ReplicationQOSScheduleObject.ATTRIBUTE_Day1Mask);
			}
			set {
				SetAttributeUInt(ReplicationQOSScheduleObject.ATTRIBUTE_Day1Mask, value);
			}
		}

		/// <summary>
		/// Day 2.
		/// </summary>
		public uint Day2Mask {
			get {
				return GetAttributeUInt(ReplicationQOSScheduleObject.ATTRIBUTE_Day2Mask);
			}
			set {
				SetAttributeUInt(ReplicationQOSScheduleObject.ATTRIBUTE_Day2Mask, value);
			}
		}

		/// <summary>
		/// Day 3.
		/// </summary>
		public uint Day3Mask {
			get {
				return GetAttributeUInt(ReplicationQOSScheduleObject.ATTRIBUTE_Day3Mask);
			}
			set {
				SetAttributeUInt(ReplicationQOSScheduleObject.ATTRIBUTE_Day3Mask, value);
			}
		}

		/// <summary>
		/// Day 4.
		/// </summary>
		public uint Day4Mask {
			get {
				return GetAttributeUInt(ReplicationQOSScheduleObject.ATTRIBUTE_Day4Mask);
			}
			set {
				SetAttributeUInt(ReplicationQOSScheduleObject.ATTRIBUTE_Day4Mask, value);
			}
		}

		/// <summary>
		/// Day 5.
		/// </summary>
		public uint Day5Mask {
			get {
				return GetAttributeUInt(ReplicationQOSScheduleObject.ATTRIBUTE_Day5Mask);
			}
			set {
				SetAttributeUInt(ReplicationQOSScheduleObject.ATTRIBUTE_Day5Mask, value);
			}
		}

		/// <summary>
		/// Day 6.
		/// </summary>
		public uint Day6Mask {
			get {
				return GetAttributeUInt(ReplicationQOSScheduleObject.ATTRIBUTE_Day6Mask);
			}
			set {
				SetAttributeUInt(ReplicationQOSScheduleObject.ATTRIBUTE_Day6Mask, value);
			}
		}

		/// <summary>
		/// Day 7.
		/// </summary>
		public uint Day7Mask {
			get {
				return GetAttributeUInt(ReplicationQOSScheduleObject.ATTRIBUTE_Day7Mask);
			}
			set {
				SetAttributeUInt(ReplicationQOSScheduleObject.ATTRIBUTE_Day7Mask, value);
			}
		}

		/// <summary>
		/// Is this schedule entry enabled?
		/// </summary>
		public bool Enable {
			get {
				// The same 1 and 0 arguments are used in getter and setter; Create always sends
				// "1" for this flag.
				return GetAttributeBool(ReplicationQOSScheduleObject.ATTRIBUTE_Enable, 1, 0, false);
			}
			set {
				SetAttributeBool(ReplicationQOSScheduleObject.ATTRIBUTE_Enable, value, 1, 0);
			}
		}

		/// <summary>
		/// An index for the QOS Schedule. Starts at 0.
		/// </summary>
		public int Index {
			get {
				// Read as a signed int here, while Get takes the index as uint; there is no
				// setter.
				return GetAttributeInt(ReplicationQOSScheduleObject.ATTRIBUTE_Index);
			}
		}

		/// <summary>
		/// Bandwidth limit.
		/// </summary>
		public uint QOSBandwidthLimit {
			get {
				// Create always sends "0" for this attribute; the setter is the only way shown to
				// give it another value.
				return GetAttributeUInt(ReplicationQOSScheduleObject.ATTRIBUTE_QOSBWLimit);
			}
			set {
				SetAttributeUInt(ReplicationQOSScheduleObject.ATTRIBUTE_QOSBWLimit, value);
			}
		}

		/// <summary>
		/// The qos index.
		/// </summary>
		public uint QOSIndex {
			get {
				// No setter: QOSIndex is part of the key and is only read.
				return GetAttributeUInt(ReplicationQOSScheduleObject.ATTRIBUTE_QOSIndex);
			}
		}

		#endregion
	}
}
