/*
 * Represents a history record keyed by a single Index and offers both reads and changes to it
 * through GalnorenObject. Instances come only from Get, the GetBulk overloads or Create, which
 * sends Name and PagePoolIndex to NorvaNorFactory.CreateObject and wraps the first node returned.
 * Setters and UpdateMasks change attribute values that ModifyObject then sends, so the set must
 * come before ModifyObject, as MarkForDelete does it. Deletion goes through DeleteObjectGeneric,
 * for one object or, in DeleteAll, for every object GetBulk returns, and ExpireAllPitc runs a
 * named method on the record.
 */
using StorageCenterAPI.Logging;
using StorageCenterAPI.XML;
using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.Virtualization {
	public class HistoryObject : GalnorenObject {
		protected static readonly string OBJECT_TYPE = "HISTORY";
		protected static readonly string OBJECT_XML_KEY = "History";
		protected static readonly string OBJECT_SUBTYPE = null;

		protected override string GetObjectType() {
			return OBJECT_TYPE;
		}

		protected override string GetObjectSubtype() {
			return OBJECT_SUBTYPE;
		}
		/// <summary>
		/// Unlike the history class record, a history is identified by Index alone.
		/// </summary>
		protected override List<string> GetKeyAttributes() {
			return new List<String>(1) { ATTRIBUTE_Index };
		}

		/// <summary>
		/// Private, so callers obtain instances only through Get, GetBulk or Create.
		/// </summary>
		private HistoryObject(XmlNodeList iNodes) : base(iNodes) {
		}

		/// <summary>
		/// The index is sent as a decimal string, so iIndex 7 becomes the single pair Index=7; any
		/// extra attribute names are passed on to GetInternal.
		/// </summary>
		public static HistoryObject Get(StorageCenter iSystemCom, UInt32 iIndex, params string[] attributes) {
			Dictionary<string, string> keyvalues = new Dictionary<string, string>(1);
			keyvalues.Add(ATTRIBUTE_Index, iIndex.ToString());
			return GalnorenObject.GetInternal<HistoryObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, keyvalues, attributes);
		}

		/// <summary>
		/// One object per XmlNodeList, in the order GetBulkInternal returns them; no results give
		/// an empty list, not null. Null attributes or filter are forwarded unchanged.
		/// </summary>
		public static List<HistoryObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes,
				Dictionary<string, string> iFilter, bool iDoAsync) {
			List<HistoryObject> items = new List<HistoryObject>();
			List<XmlNodeList> nodes = GalnorenObject.GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
			foreach (XmlNodeList node in nodes) {
				items.Add(new HistoryObject(node));
			}
			return items;
		}
		/// <summary>
		/// Hides the inherited overload so the list is typed; the remaining overloads fill in null
		/// attributes, null filter or a synchronous call.
		/// </summary>
		public static new List<HistoryObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync) {
			return GetBulk(iSystemCom, null, null, iDoAsync);
		}
		public static new List<HistoryObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter) {
			return GetBulk(iSystemCom, null, iFilter, false);
		}
		public static new List<HistoryObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes) {
			return GetBulk(iSystemCom, iAttributes, null, false);
		}
		public static new List<HistoryObject> GetBulk(StorageCenter iSystemCom) {
			return GetBulk(iSystemCom, null, null, false);
		}

		#region Modification Functions
		/// <summary>
		/// The status is assigned first so that ModifyObject, which takes only the connection, has
		/// the new value to send; the result is whatever ModifyObject reports.
		/// </summary>
		public bool MarkForDelete(StorageCenter iSystemCom) {
			AdminStatus = AdminStatus.MarkedForDelete;
			return ModifyObject(iSystemCom);
		}

		public bool DeleteObject(StorageCenter iSystemCom) {
			return DeleteObjectGeneric(iSystemCom);
		}

		/// <summary>
		/// Fetches every history with default attributes and no filter, then deletes each one in
		/// turn. An empty system returns true because nothing failed.
		/// </summary>
		public static bool DeleteAll(StorageCenter iSystemCom) {
			bool suceeded = true;
			List<HistoryObject> items = GetBulk(iSystemCom);
			if (items == null) {
				Logger.WriteError("Error getting alert phone home objects from system");
				return false;
			}
			foreach (HistoryObject item in items) {
				// Uses &= rather than &&, so a failed delete does not stop the loop; every item
				// still gets a delete attempt and any single failure makes the result false.
				suceeded &= item.DeleteObject(iSystemCom);
			}

			return suceeded;
		}

		/// <summary>
		/// Creates a new history on the Storage Center.
		/// </summary>
		/// <param name="iSystemCom">Communication handle to a StorageCenter</param>
		/// <param name="iName">Name of the history</param>
		/// <param name="iPagepoolID">ID of the page pool to assign the history to</param>
		/// <returns>The new history, or null if an error occured</returns>
		public static HistoryObject Create(StorageCenter iSystemCom, string iName, UInt32 iPagepoolID) {
			// Only the name and page pool are sent; for a pool ID of 4 the settings are Name=iName
			// and PagePoolIndex=4, with the number written as a decimal string.
			Dictionary<string, string> Settings = new Dictionary<string, string>(2);
			Settings.Add(ATTRIBUTE_Name, iName);
			Settings.Add(ATTRIBUTE_PagePoolIndex, Convert.ToString(iPagepoolID));

			XMLResult xmlRet = NorvaNorFactory.CreateObject(iSystemCom, OBJECT_TYPE, Settings);
			HistoryObject ssobject = null;
			// A null result or any error code other than NoError leaves ssobject null, which is
			// how callers see failure.
			if (xmlRet != null && xmlRet.ErrorCode == ErrorCode.NoError) {
				List<XmlNodeList> nodes = xmlRet.GetChildNodes(OBJECT_XML_KEY);
				// Only the first matching node is wrapped; if the reply has no History nodes the
				// method still returns null even though the error code was NoError.
				if (nodes != null && nodes.Count > 0) {
					ssobject = new HistoryObject(nodes[0]);
				}
			}

			return ssobject;
		}
		#endregion

		#region Folding
		// update masks specifyies things like allowing each type of RAID for each part of history "see Logical Volumes or Storage Types". Has hight, low, 
		// medium and for each of th RAID types
		public bool UpdateMasks(StorageCenter iSystemCom, Int32 iWritableClassMask, Int32 iHistoricalClassMask) {
			// The && chain stops at the first false, so ModifyObject runs only when both masks
			// were set, and a failed first set leaves the historical mask untouched.
			return SetAttributeInt(ATTRIBUTE_WritableClassMask, iWritableClassMask) &&
				SetAttributeInt(ATTRIBUTE_HistoricalClassMask, iHistoricalClassMask)
				&& ModifyObject(iSystemCom);
		}
		#endregion

		#region Methods
		/// <summary>
		/// Delegates to RunMethod with the ExpireAllPitc method name; the record's attributes are
		/// not changed locally by this call.
		/// </summary>
		public bool ExpireAllPitc(StorageCenter iSystemCom) {
			return RunMethod(iSystemCom, METHOD_ExpireAllPitc);
		}
		#endregion

		#region Read Only Attributes
		public static readonly string ATTRIBUTE_Index = "Index";
		public UInt32 Index {
			get {
				return GetAttributeUInt(ATTRIBUTE_Index);
			}
		}
		public static readonly string ATTRIBUTE_AdminStatus = "AdminStatus";
		/// <summary>
		/// The stored integer is cast straight to AdminStatus, so a value with no matching enum
		/// member still comes back as that number rather than failing.
		/// </summary>
		public AdminStatus AdminStatus {
			get {
				return (AdminStatus)GetAttributeInt(ATTRIBUTE_AdminStatus);
			}
			set {
				SetAttributeInt(ATTRIBUTE_AdminStatus, (int)value);
			}
		}
		public static readonly string ATTRIBUTE_OperStatus = "OperStatus";
		public OperStatus OperStatus {
			get {
				return (OperStatus)GetAttributeInt(ATTRIBUTE_OperStatus);
			}
		}
		/// <summary>
		/// Name constant only, with no typed property; it can still appear in an attribute list or
		/// filter passed to GetBulk.
		/// </summary>
		public static readonly string ATTRIBUTE_OperStatusWhy = "OperStatusWhy";
		public static readonly string ATTRIBUTE_Name = "Name";
		public string Name {
			get {
				return GetAttributeString(ATTRIBUTE_Name);
			}
			set {
				SetAttributeString(ATTRIBUTE_Name, value);
			}
		}
		public static readonly string ATTRIBUTE_ViewVolumeCount = "ViewVolumeCount";
		public UInt32 ViewVolumeCount {
			get {
				return GetAttributeUInt(ATTRIBUTE_ViewVolumeCount);
			}
		}
		public static readonly string ATTRIBUTE_PagePoolIndex = "PagePoolIndex";
		/// <summary>
		/// Reads and writes the PagePoolIndex attribute, the same one Create sets from iPagepoolID.
		/// </summary>
		public UInt32 PagepoolIndex {
			get {
				return GetAttributeUInt(ATTRIBUTE_PagePoolIndex);
			}
			set {
				SetAttributeUInt(ATTRIBUTE_PagePoolIndex, value);
			}
		}
		public static readonly string ATTRIBUTE_PageAddress = "PageAddress";
		/// <summary>
		/// Page addresses are read as 64-bit values through GetAttributeLong, while the matching
		/// offsets and counts stay UInt32.
		/// </summary>
		public Int64 PageAddress {
			get {
				return GetAttributeLong(ATTRIBUTE_PageAddress);
			}
		}
		public static readonly string ATTRIBUTE_PageOffset = "PageOffset";
		public UInt32 PageOffset {
			get {
				return GetAttributeUInt(ATTRIBUTE_PageOffset);
			}
		}
		public static readonly string ATTRIBUTE_FolderIndex = "FolderIndex";
		public UInt32 FolderIndex {
			get {
				return GetAttributeUInt(ATTRIBUTE_FolderIndex);
			}
			set {
				SetAttributeUInt(ATTRIBUTE_FolderIndex, value);
			}
		}
		public static readonly string ATTRIBUTE_Notes = "Notes";
		public string Notes {
			get {
				return GetAttributeString(ATTRIBUTE_Notes);
			}
			set {
				SetAttributeString(ATTRIBUTE_Notes, value);
			}
		}
		public static readonly string ATTRIBUTE_SubPageOptimalCount = "SubPageOptimalCount";
		public UInt32 SubPageOptimalCount {
			get {
				return GetAttributeUInt(ATTRIBUTE_SubPageOptimalCount);
			}
			set {
				SetAttributeUInt(ATTRIBUTE_SubPageOptimalCount, value);
			}
		}
		public static readonly string ATTRIBUTE_WritableClassMask = "WritableClassMask";
		/// <summary>
		/// The attribute is held as an int and cast to ClassMask both ways, so combined flags such
		/// as RAID10Mask round-trip as their OR-ed integer.
		/// </summary>
		public ClassMask WritableClassMask {
			get {
				return (ClassMask)GetAttributeInt(ATTRIBUTE_WritableClassMask);
			}
			set {
				SetAttributeInt(ATTRIBUTE_WritableClassMask, (int)value);
			}
		}
		public static readonly string ATTRIBUTE_HistoricalClassMask = "HistoricalClassMask";
		public ClassMask HistoricalClassMask {
			get {
				return (ClassMask)GetAttributeInt(ATTRIBUTE_HistoricalClassMask);
			}
			set {
				SetAttributeInt(ATTRIBUTE_HistoricalClassMask, (int)value);
			}
		}
		public static readonly string ATTRIBUTE_DPStickyTime = "DPStickyTime";
		public UInt32 DPStickyTime {
			get {
				return GetAttributeUInt(ATTRIBUTE_DPStickyTime);
			}
			set {
				SetAttributeUInt(ATTRIBUTE_DPStickyTime, value);
			}
		}
		public static readonly string ATTRIBUTE_DPStickyDownUpRatio = "DPStickyDownUpRatio";
		public UInt32 DPStickyDownUpRatio {
			get {
				return GetAttributeUInt(ATTRIBUTE_DPStickyDownUpRatio);
			}
			set {
				SetAttributeUInt(ATTRIBUTE_DPStickyDownUpRatio, value);
			}
		}
		public static readonly string ATTRIBUTE_AuditErrorCount = "AuditErrorCount";
		public UInt32 AuditErrorCount {
			get {
				return GetAttributeUInt(ATTRIBUTE_AuditErrorCount);
			}
		}
		public static readonly string ATTRIBUTE_DPBucketSize = "DPBucketSize";
		public Int64 DPBucketSize {
			get {
				return GetAttributeLong(ATTRIBUTE_DPBucketSize);
			}
			set {
				SetAttributeLong(ATTRIBUTE_DPBucketSize, value);
			}
		}
		public static readonly string ATTRIBUTE_PitcCreateAdminStatus = "PitcCreateAdminStatus";
		/// <summary>
		/// Several per-feature admin statuses share the same pattern as AdminStatus: an int
		/// attribute cast to and from the enum.
		/// </summary>
		public AdminStatus PitcCreateAdminStatus {
			get {
				return (AdminStatus)GetAttributeInt(ATTRIBUTE_PitcCreateAdminStatus);
			}
			set {
				SetAttributeInt(ATTRIBUTE_PitcCreateAdminStatus, (int)value);
			}
		}
		public static readonly string ATTRIBUTE_PitcExpireAdminStatus = "PitcExpireAdminStatus";
		public AdminStatus PitcExpireAdminStatus {
			get {
				return (AdminStatus)GetAttributeInt(ATTRIBUTE_PitcExpireAdminStatus);
			}
			set {
				SetAttributeInt(ATTRIBUTE_PitcExpireAdminStatus, (int)value);
			}
		}
		public static readonly string ATTRIBUTE_PitcCoalesceIntoActiveAdminStatus = "PitcCoalesceIntoActiveAdminStatus";
		public AdminStatus PitcCoalesceIntoActiveAdminStatus {
			get {
				return (AdminStatus)GetAttributeInt(ATTRIBUTE_PitcCoalesceIntoActiveAdminStatus);
			}
			set {
				SetAttributeInt(ATTRIBUTE_PitcCoalesceIntoActiveAdminStatus, (int)value);
			}
		}
		public static readonly string ATTRIBUTE_PitcMaxCount = "PitcMaxCount";
		public UInt32 PitcMaxCount {
			get {
				return GetAttributeUInt(ATTRIBUTE_PitcMaxCount);
			}
			set {
				SetAttributeUInt(ATTRIBUTE_PitcMaxCount, value);
			}
		}
		public static readonly string ATTRIBUTE_BackupAdminStatus = "BackupAdminStatus";
		public AdminStatus BackupAdminStatus {
			get {
				return (AdminStatus)GetAttributeInt(ATTRIBUTE_BackupAdminStatus);
			}
			set {
				SetAttributeInt(ATTRIBUTE_BackupAdminStatus, (int)value);
			}
		}
		public static readonly string ATTRIBUTE_TraceAdminStatus = "TraceAdminStatus";
		public AdminStatus TraceAdminStatus {
			get {
				return (AdminStatus)GetAttributeInt(ATTRIBUTE_TraceAdminStatus);
			}
			set {
				SetAttributeInt(ATTRIBUTE_TraceAdminStatus, (int)value);
			}
		}
		public static readonly string ATTRIBUTE_TraceLazyWrite = "TraceLazyWrite";
		/// <summary>
		/// TraceLazyWrite has a name constant but no property; TracePageDesiredCount follows it
		/// with a normal getter and setter.
		/// </summary>
		public static readonly string ATTRIBUTE_TracePageDesiredCount = "TracePageDesiredCount";
		public UInt32 TracePageDesiredCount {
			get {
				return GetAttributeUInt(ATTRIBUTE_TracePageDesiredCount);
			}
			set {
				SetAttributeUInt(ATTRIBUTE_TracePageDesiredCount, value);
			}
		}
		public static readonly string ATTRIBUTE_ClassMaskOverflowEvent = "ClassMaskOverflowEvent";
		public UInt32 ClassMaskOverflowEvent {
			get {
				return GetAttributeUInt(ATTRIBUTE_ClassMaskOverflowEvent);
			}
			set {
				SetAttributeUInt(ATTRIBUTE_ClassMaskOverflowEvent, value);
			}
		}
		public static readonly string ATTRIBUTE_NewPageClassMask = "NewPageClassMask";
		public ClassMask NewPageClassMask {
			get {
				return (ClassMask)GetAttributeInt(ATTRIBUTE_NewPageClassMask);
			}
			set {
				SetAttributeInt(ATTRIBUTE_NewPageClassMask, (int)value);
			}
		}
		public static readonly string ATTRIBUTE_ControlPageHeadPageAddress = "ControlPageHeadPageAddress";
		public Int64 ControlPageHeadPageAddress {
			get {
				return GetAttributeLong(ATTRIBUTE_ControlPageHeadPageAddress);
			}
		}
		public static readonly string ATTRIBUTE_ControlPageTailPageAddress = "ControlPageTailPageAddress";
		public Int64 ControlPageTailPageAddress {
			get {
				return GetAttributeLong(ATTRIBUTE_ControlPageTailPageAddress);
			}
		}
		public static readonly string ATTRIBUTE_ControlPageCount = "ControlPageCount";
		public UInt32 ControlPageCount {
			get {
				return GetAttributeUInt(ATTRIBUTE_ControlPageCount);
			}
		}
		public static readonly string ATTRIBUTE_PitcHeadPageAddress = "PitcHeadPageAddress";
		public Int64 PitcHeadPageAddress {
			get {
				return GetAttributeLong(ATTRIBUTE_PitcHeadPageAddress);
			}
		}
		public static readonly string ATTRIBUTE_PitcHeadPageOffset = "PitcHeadPageOffset";
		public UInt32 PitcHeadPageOffset {
			get {
				return GetAttributeUInt(ATTRIBUTE_PitcHeadPageOffset);
			}
		}
		public static readonly string ATTRIBUTE_PitcTailPageAddress = "PitcTailPageAddress";
		public Int64 PitcTailPageAddress {
			get {
				return GetAttributeLong(ATTRIBUTE_PitcTailPageAddress);
			}
		}
		public static readonly string ATTRIBUTE_PitcTailPageOffset = "PitcTailPageOffset";
		public UInt32 PitcTailPageOffset {
			get {
				return GetAttributeUInt(ATTRIBUTE_PitcTailPageOffset);
			}
		}
		public static readonly string ATTRIBUTE_PitcCount = "PitcCount";
		public UInt32 PitcCount {
			get {
				return GetAttributeUInt(ATTRIBUTE_PitcCount);
			}
		}
		public static readonly string ATTRIBUTE_PitcSubPageHeadPageAddress = "PitcSubPageHeadPageAddress";
		public Int64 PitcSubPageHeadPageAddress {
			get {
				return GetAttributeLong(ATTRIBUTE_PitcSubPageHeadPageAddress);
			}
		}
		public static readonly string ATTRIBUTE_PitcSubPageHeadPageOffset = "PitcSubPageHeadPageOffset";
		public UInt32 PitcSubPageHeadPageOffset {
			get {
				return GetAttributeUInt(ATTRIBUTE_PitcSubPageHeadPageOffset);
			}
		}
		public static readonly string ATTRIBUTE_PitcSubPageTailPageAddress = "PitcSubPageTailPageAddress";
		public Int64 PitcSubPageTailPageAddress {
			get {
				return GetAttributeLong(ATTRIBUTE_PitcSubPageTailPageAddress);
			}
		}
		public static readonly string ATTRIBUTE_PitcSubPageTailPageOffset = "PitcSubPageTailPageOffset";
		public UInt32 PitcSubPageTailPageOffset {
			get {
				return GetAttributeUInt(ATTRIBUTE_PitcSubPageTailPageOffset);
			}
		}
		public static readonly string ATTRIBUTE_PitcSubPageCount = "PitcSubPageCount";
		public UInt32 PitcSubPageCount {
			get {
				return GetAttributeUInt(ATTRIBUTE_PitcSubPageCount);
			}
		}
		public static readonly string ATTRIBUTE_BackupPageHeadPageAddress = "BackupPageHeadPageAddress";
		public Int64 BackupPageHeadPageAddress {
			get {
				return GetAttributeLong(ATTRIBUTE_BackupPageHeadPageAddress);
			}
		}
		public static readonly string ATTRIBUTE_BackupPageTailPageAddress = "BackupPageTailPageAddress";
		public Int64 BackupPageTailPageAddress {
			get {
				return GetAttributeLong(ATTRIBUTE_BackupPageTailPageAddress);
			}
		}
		public static readonly string ATTRIBUTE_BackupPageCount = "BackupPageCount";
		public UInt32 BackupPageCount {
			get {
				return GetAttributeUInt(ATTRIBUTE_BackupPageCount);
			}
		}
		public static readonly string ATTRIBUTE_TracePageHeadPageAddress = "TracePageHeadPageAddress";
		public Int64 TracePageHeadPageAddress {
			get {
				return GetAttributeLong(ATTRIBUTE_TracePageHeadPageAddress);
			}
		}
		public static readonly string ATTRIBUTE_TracePageTailPageAddress = "TracePageTailPageAddress";
		public Int64 TracePageTailPageAddress {
			get {
				return GetAttributeLong(ATTRIBUTE_TracePageTailPageAddress);
			}
		}
		public static readonly string ATTRIBUTE_TracePageCount = "TracePageCount";
		public UInt32 TracePageCount {
			get {
				return GetAttributeUInt(ATTRIBUTE_TracePageCount);
			}
		}
		public static readonly string ATTRIBUTE_InitialOverwrite = "InitialOverwrite";
		public UInt32 InitialOverwrite {
			get {
				return GetAttributeUInt(ATTRIBUTE_InitialOverwrite);
			}
			set {
				SetAttributeUInt(ATTRIBUTE_InitialOverwrite, value);
			}
		}

		/// <summary>
		/// Union of all nine level and RAID type flags, equal to RAID10Mask | RAID55Mask |
		/// RAID59Mask and also to RAIDHighMask | RAIDMedMask | RAIDLowMask.
		/// </summary>
		public static ClassMask RAIDAllMask { get { return ClassMask.High_Ten | ClassMask.High_Five_Five | ClassMask.High_Five_Nine | ClassMask.Med_Ten | ClassMask.Med_Five_Five | ClassMask.Med_Five_Nine | ClassMask.Low_Ten | ClassMask.Low_Five_Five | ClassMask.Low_Five_Nine; } }
		/// <summary>
		/// Each per-type mask picks the same RAID type at the High, Med and Low levels; these are
		/// computed on each read, not stored.
		/// </summary>
		public static ClassMask RAID10Mask { get { return ClassMask.High_Ten | ClassMask.Med_Ten | ClassMask.Low_Ten; } }
		public static ClassMask RAID55Mask { get { return ClassMask.High_Five_Five | ClassMask.Med_Five_Five | ClassMask.Low_Five_Five; } }
		public static ClassMask RAID59Mask { get { return ClassMask.High_Five_Nine | ClassMask.Med_Five_Nine | ClassMask.Low_Five_Nine; } }
		/// <summary>
		/// Each per-level mask picks all three RAID types at one level, so it crosses the per-type
		/// masks in exactly one flag each.
		/// </summary>
		public static ClassMask RAIDHighMask { get { return ClassMask.High_Ten | ClassMask.High_Five_Five | ClassMask.High_Five_Nine; } }
		public static ClassMask RAIDMedMask { get { return ClassMask.Med_Ten | ClassMask.Med_Five_Five | ClassMask.Med_Five_Nine; } }
		public static ClassMask RAIDLowMask { get { return ClassMask.Low_Ten | ClassMask.Low_Five_Five | ClassMask.Low_Five_Nine; } }

		public static readonly string ATTRIBUTE_ProfileIndex = "ProfileIndex";
		public UInt32 ProfileIndex {
			get {
				return GetAttributeUInt(ATTRIBUTE_ProfileIndex);
			}
			set {
				SetAttributeUInt(ATTRIBUTE_ProfileIndex, value);
			}
		}
		public static readonly string ATTRIBUTE_ClassMaskSource = "ClassMaskSource";
		/// <summary>
		/// Unlike the other mask attributes, this one is read and written as a string.
		/// </summary>
		public string ClassMaskSource {
			get {
				return GetAttributeString(ATTRIBUTE_ClassMaskSource);
			}
			set {
				SetAttributeString(ATTRIBUTE_ClassMaskSource, value);
			}
		}

		public static readonly string ATTRIBUTE_PageRecoveryAdminStatus = "PageRecoveryAdminStatus";
		public AdminStatus PageRecoveryAdminStatus {
			get {
				return (AdminStatus)GetAttributeInt(ATTRIBUTE_PageRecoveryAdminStatus);
			}
			set {
				SetAttributeInt(ATTRIBUTE_PageRecoveryAdminStatus, (int)value);
			}
		}

		#endregion

		#region Method Names
		/// <summary>
		/// Method name passed to RunMethod by ExpireAllPitc.
		/// </summary>
		public static readonly string METHOD_ExpireAllPitc = "ExpireAllPitc";
		#endregion

	}
}
