/*
 * Wraps one history class record, keyed by the pair of History and Index values, as a view over
 * XML attributes fetched through GalnorenObject. Get builds the two-key dictionary and leaves the
 * lookup to GalnorenObject.GetInternal. The short GetBulk overloads all funnel into the
 * four-argument form, which turns each XmlNodeList from GetBulkInternal into one instance. Typed
 * properties read named attributes through the base class helpers, and only the two percent values
 * have setters.
 */
using StorageCenterAPI.XML;
using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.Virtualization {
	/// <summary>
	/// Every value this class exposes comes from the XML nodes passed to the base constructor; the
	/// class holds no state of its own beyond the static name constants.
	/// </summary>
	public class HistoryClassObject : GalnorenObject {
		protected static readonly string OBJECT_TYPE = "HISTORYCLASS";
		protected static readonly string OBJECT_XML_KEY = "HistoryClass";
		protected static readonly string OBJECT_SUBTYPE = null;

		protected override string GetObjectType() {
			return OBJECT_TYPE;
		}

		protected override string GetObjectSubtype() {
			return OBJECT_SUBTYPE;
		}
		/// <summary>
		/// History and Index together identify a record, so neither alone is enough; these are the
		/// same two names Get puts in its key dictionary.
		/// </summary>
		protected override List<string> GetKeyAttributes() {
			return new List<String>(2) { ATTRIBUTE_History, ATTRIBUTE_Index };
		}

		/// <summary>
		/// Private, so instances arise only from Get or GetBulk; the node list goes to the base
		/// class unchanged.
		/// </summary>
		private HistoryClassObject(XmlNodeList iNodes) : base(iNodes) {
		}

		public static HistoryClassObject Get(StorageCenter iSystemCom, UInt32 iHistory, UInt32 iIndex, params string[] attributes) {
			// The key values are sent as decimal strings, so iHistory 3 and iIndex 1 give the
			// pairs History=3 and Index=1.
			Dictionary<string, string> keyvalues = new Dictionary<string, string>(2);
			keyvalues.Add(ATTRIBUTE_History, iHistory.ToString());
			keyvalues.Add(ATTRIBUTE_Index, iIndex.ToString());
			return GalnorenObject.GetInternal<HistoryClassObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, keyvalues, attributes);
		}

		/// <summary>
		/// Builds the result in the order GetBulkInternal returns the node lists, one object per
		/// list, so an empty result gives an empty list. A null attribute array or filter is passed
		/// through as is, which is what the shorter overloads rely on.
		/// </summary>
		public static List<HistoryClassObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes,
				Dictionary<string, string> iFilter, bool iDoAsync) {
			List<HistoryClassObject> items = new List<HistoryClassObject>();
			List<XmlNodeList> nodes = GalnorenObject.GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
			foreach (XmlNodeList node in nodes) {
				items.Add(new HistoryClassObject(node));
			}
			return items;
		}
		/// <summary>
		/// Hides the inherited GetBulk of the same shape so callers get typed items; it asks for no
		/// attribute list and no filter, and keeps the caller's async choice.
		/// </summary>
		public static new List<HistoryClassObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync) {
			return GetBulk(iSystemCom, null, null, iDoAsync);
		}
		/// <summary>
		/// Same as the full form with no attribute list and a synchronous call.
		/// </summary>
		public static new List<HistoryClassObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter) {
			return GetBulk(iSystemCom, null, iFilter, false);
		}
		public static new List<HistoryClassObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes) {
			return GetBulk(iSystemCom, iAttributes, null, false);
		}
		public static new List<HistoryClassObject> GetBulk(StorageCenter iSystemCom) {
			return GetBulk(iSystemCom, null, null, false);
		}

		#region Read Only Attributes
		public static readonly string ATTRIBUTE_History = "History";
		public UInt32 History {
			get {
				return GetAttributeUInt(ATTRIBUTE_History);
			}
		}
		public static readonly string ATTRIBUTE_Index = "Index";
		public UInt32 Index {
			get {
				return GetAttributeUInt(ATTRIBUTE_Index);
			}
		}
		public static readonly string ATTRIBUTE_StatsRead = "StatsRead";
		public UInt32 StatsRead {
			get {
				return GetAttributeUInt(ATTRIBUTE_StatsRead);
			}
		}
		public static readonly string ATTRIBUTE_StatsReadBlocks = "StatsReadBlocks";
		public UInt32 StatsReadBlocks {
			get {
				return GetAttributeUInt(ATTRIBUTE_StatsReadBlocks);
			}
		}
		public static readonly string ATTRIBUTE_StatsWrite = "StatsWrite";
		public UInt32 StatsWrite {
			get {
				return GetAttributeUInt(ATTRIBUTE_StatsWrite);
			}
		}
		public static readonly string ATTRIBUTE_StatsWriteBlocks = "StatsWriteBlocks";
		public UInt32 StatsWriteBlocks {
			get {
				return GetAttributeUInt(ATTRIBUTE_StatsWriteBlocks);
			}
		}
		public static readonly string ATTRIBUTE_WritableUse = "WritableUse";
		/// <summary>
		/// Reads the flag with the same 1, 0 and false arguments that HistoricalUse uses, so both
		/// use flags are parsed alike.
		/// </summary>
		public bool WritableUse {
			get {
				return GetAttributeBool(ATTRIBUTE_WritableUse, 1, 0, false);
			}
		}
		public static readonly string ATTRIBUTE_WritablePercent = "WritablePercent";
		/// <summary>
		/// Typed as int, unlike the UInt32 counters around it, and writable; the setter ignores
		/// what SetAttributeInt returns.
		/// </summary>
		public int WritablePercent {
			get {
				return GetAttributeInt(ATTRIBUTE_WritablePercent);
			}
			set {
				SetAttributeInt(ATTRIBUTE_WritablePercent, value);
			}
		}
		public static readonly string ATTRIBUTE_WritableDistribution = "WritableDistribution";
		public UInt32 WritableDistribution {
			get {
				return GetAttributeUInt(ATTRIBUTE_WritableDistribution);
			}
		}
		public static readonly string ATTRIBUTE_WritablePageCount = "WritablePageCount";
		public UInt32 WritablePageCount {
			get {
				return GetAttributeUInt(ATTRIBUTE_WritablePageCount);
			}
		}
		public static readonly string ATTRIBUTE_WritableIOUp = "WritableIOUp";
		public UInt32 WritableIOUp {
			get {
				return GetAttributeUInt(ATTRIBUTE_WritableIOUp);
			}
		}
		public static readonly string ATTRIBUTE_WritableIODown = "WritableIODown";
		public UInt32 WritableIODown {
			get {
				return GetAttributeUInt(ATTRIBUTE_WritableIODown);
			}
		}
		public static readonly string ATTRIBUTE_HistoricalUse = "HistoricalUse";
		public bool HistoricalUse {
			get {
				return GetAttributeBool(ATTRIBUTE_HistoricalUse, 1, 0, false);
			}
		}
		public static readonly string ATTRIBUTE_HistoricalPercent = "HistoricalPercent";
		/// <summary>
		/// Mirrors WritablePercent for the historical side: int, writable, and the setter's result
		/// is not returned.
		/// </summary>
		public int HistoricalPercent {
			get {
				return GetAttributeInt(ATTRIBUTE_HistoricalPercent);
			}
			set {
				SetAttributeInt(ATTRIBUTE_HistoricalPercent, value);
			}
		}
		public static readonly string ATTRIBUTE_HistoricalDistribution = "HistoricalDistribution";
		public UInt32 HistoricalDistribution {
			get {
				return GetAttributeUInt(ATTRIBUTE_HistoricalDistribution);
			}
		}
		public static readonly string ATTRIBUTE_HistoricalPageCount = "HistoricalPageCount";
		public UInt32 HistoricalPageCount {
			get {
				return GetAttributeUInt(ATTRIBUTE_HistoricalPageCount);
			}
		}
		public static readonly string ATTRIBUTE_HistoricalIOUp = "HistoricalIOUp";
		public UInt32 HistoricalIOUp {
			get {
				return GetAttributeUInt(ATTRIBUTE_HistoricalIOUp);
			}
		}
		public static readonly string ATTRIBUTE_HistoricalIODown = "HistoricalIODown";
		public UInt32 HistoricalIODown {
			get {
				return GetAttributeUInt(ATTRIBUTE_HistoricalIODown);
			}
		}
		#endregion
	}
}
