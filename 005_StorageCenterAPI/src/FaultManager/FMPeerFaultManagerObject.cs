/*
 * Reads and sets the peer fault manager entry of a StorageCenter, found under the type
 * FaultManager with the subtype PeerFaultManager and keyed by Index. Get and GetBulk fetch
 * instances from XML node lists. The event counters are read-only longs. The flag properties and
 * two counters have setters that change only the local attributes, and this class has no call that
 * sends them to the system.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.FaultManager
{
	public class FMPeerFaultManagerObject : GalnorenObject
	{
		protected static readonly string OBJECT_TYPE = "FaultManager";
		/// <summary>
		/// Unlike the objects that leave the subtype null, this one sends a subtype, which matches
		/// the XML key.
		/// </summary>
		protected static readonly string OBJECT_SUBTYPE = "PeerFaultManager";
		protected static readonly string OBJECT_XML_KEY = "PeerFaultManager";

		public static readonly string ATTRIBUTE_Bypass = "Bypass";
		public static readonly string ATTRIBUTE_EventsCancelled = "EventsCancelled";
		public static readonly string ATTRIBUTE_EventsForwarded = "EventsForwarded";
		public static readonly string ATTRIBUTE_EventsIgnored = "EventsIgnored";
		public static readonly string ATTRIBUTE_EventsPended = "EventsPended";
		public static readonly string ATTRIBUTE_EventsPending = "EventsPending";
		public static readonly string ATTRIBUTE_EventsProcessed = "EventsProcessed";
		public static readonly string ATTRIBUTE_EventsRedispatched = "EventsRedispatched";
		public static readonly string ATTRIBUTE_EventsRedundant = "EventsRedundant";
		public static readonly string ATTRIBUTE_FanSlowDown = "FanSlowDown";
		public static readonly string ATTRIBUTE_FanSpeedUp = "FanSpeedUp";
		public static readonly string ATTRIBUTE_Hold = "Hold";
		public static readonly string ATTRIBUTE_Index = "Index";
		public static readonly string ATTRIBUTE_LeaderChanges = "LeaderChanges";
		public static readonly string ATTRIBUTE_NoLeader = "NoLeader";
		public static readonly string ATTRIBUTE_SingleBitErrors = "SingleBitErrors";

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
			// Index is the only key, and it is the one Get puts in its request.
			return new List<string>() { ATTRIBUTE_Index};
		}

		private FMPeerFaultManagerObject(XmlNodeList iNodes)
			: base(iNodes)
		{

		}

		#region Getters

		/// <summary>
		/// Sends the index as decimal text under the Index key, together with any attribute names
		/// given.
		/// </summary>
		public static FMPeerFaultManagerObject Get(StorageCenter iSystemCom, uint iIndex, params string[] attributes)
		{
			Dictionary<string, string> params1 = new Dictionary<string, string>(1);
			params1.Add(ATTRIBUTE_Index, Convert.ToString(iIndex));

			return GetInternal<FMPeerFaultManagerObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, params1, attributes);
		}

		/// <summary>
		/// Creates one instance per returned XmlNodeList, in order; the shorter overloads below
		/// pass null for the attributes and filter they omit, and false for iDoAsync unless it is
		/// given.
		/// </summary>
		public static List<FMPeerFaultManagerObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes,
			Dictionary<string, string> iFilter, bool iDoAsync)
		{
			List<FMPeerFaultManagerObject> objList = new List<FMPeerFaultManagerObject>();
			List<XmlNodeList> nodeList = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

			foreach (XmlNodeList node in nodeList)
			{
				objList.Add(new FMPeerFaultManagerObject(node));
			}

			return objList;
		}

		public static List<FMPeerFaultManagerObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
		{
			return GetBulk(iSystemCom, null, null, iDoAsync);
		}

		public static List<FMPeerFaultManagerObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
		{
			return GetBulk(iSystemCom, null, iFilter, false);
		}

		public static List<FMPeerFaultManagerObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
		{
			return GetBulk(iSystemCom, iAttributes, null, false);
		}

		public static List<FMPeerFaultManagerObject> GetBulk(StorageCenter iSystemCom)
		{
			return GetBulk(iSystemCom, null, null, false);
		}

		#endregion

		#region Attributes
		/// <summary>
		/// Each flag passes 1 and 0 to both the getter and the setter, with false as the getter's
		/// last argument, so the encoding used for writing matches the one used for reading.
		/// </summary>
		public bool Bypass
		{
			get { return GetAttributeBool(ATTRIBUTE_Bypass, 1, 0, false); }
			set { SetAttributeBool(ATTRIBUTE_Bypass, value, 1, 0); }
		}

		/// <summary>
		/// The event counters are read as long, which is wider than the uint used for Index.
		/// </summary>
		public long EventsCancelled
		{
			get { return GetAttributeLong(ATTRIBUTE_EventsCancelled); }
		}

		public long EventsForwarded
		{
			get { return GetAttributeLong(ATTRIBUTE_EventsForwarded); }
		}

		public long EventsIgnored
		{
			get { return GetAttributeLong(ATTRIBUTE_EventsIgnored); }
		}

		public long EventsPended
		{
			get { return GetAttributeLong(ATTRIBUTE_EventsPended); }
		}

		public long EventsPending
		{
			get { return GetAttributeLong(ATTRIBUTE_EventsPending); }
		}

		public long EventsProcessed
		{
			get { return GetAttributeLong(ATTRIBUTE_EventsProcessed); }
		}

		public long EventsRedispatched
		{
			get { return GetAttributeLong(ATTRIBUTE_EventsRedispatched); }
		}

		public long EventsRedundant
		{
			get { return GetAttributeLong(ATTRIBUTE_EventsRedundant); }
		}

		public bool FanSlowDown
		{
			get { return GetAttributeBool(ATTRIBUTE_FanSlowDown, 1, 0, false); }
			set { SetAttributeBool(ATTRIBUTE_FanSlowDown, value, 1, 0); }
		}

		public bool FanSpeedUp
		{
			get { return GetAttributeBool(ATTRIBUTE_FanSpeedUp, 1, 0, false); }
			set { SetAttributeBool(ATTRIBUTE_FanSpeedUp, value, 1, 0); }
		}

		public bool Hold
		{
			get { return GetAttributeBool(ATTRIBUTE_Hold, 1, 0, false); }
			set { SetAttributeBool(ATTRIBUTE_Hold, value, 1, 0); }
		}
		public bool NoLeader
		{
			get { return GetAttributeBool(ATTRIBUTE_NoLeader, 1, 0, false); }
			set { SetAttributeBool(ATTRIBUTE_NoLeader, value, 1, 0); }
		}

		/// <summary>
		/// LeaderChanges and SingleBitErrors are counters that, unlike the Events counters, also
		/// have setters, which change only the local attribute.
		/// </summary>
		public long LeaderChanges
		{
			get { return GetAttributeLong(ATTRIBUTE_LeaderChanges); }
			set { SetAttributeLong(ATTRIBUTE_LeaderChanges, value); }
		}

		public long SingleBitErrors
		{
			get { return GetAttributeLong(ATTRIBUTE_SingleBitErrors); }
			set { SetAttributeLong(ATTRIBUTE_SingleBitErrors, value); }
		}

		/// <summary>
		/// Read-only; Get sends the same uint as text under this key.
		/// </summary>
		public uint Index 
		{
			get { return GetAttributeUInt(ATTRIBUTE_Index); }
		}

		#endregion

	}
}
