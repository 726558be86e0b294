/*
 * Reads one controller's cache board and battery values from a StorageCenter as a read-only
 * object. Get sends the controller and device numbers as the two key attributes. GetBulk turns
 * each XmlNodeList that GetBulkInternal returns into one instance. The constructor is private, so
 * instances come only from these static calls. The typed properties then read the fetched
 * attributes by name through the base-class accessors, and none of them has a setter.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.Cache
{
	public class CHAObject : GalnorenObject
	{
		/// <summary>
		/// The type and XML key strings are passed with every Get and GetBulk request, and
		/// GetObjectType hands the type back to the base class.
		/// </summary>
		protected static readonly string OBJECT_TYPE = "CHA";
		/// <summary>
		/// Never assigned, so it stays null and every request and GetObjectSubtype pass a null
		/// subtype.
		/// </summary>
		protected static readonly string OBJECT_SUBTYPE;
		protected static readonly string OBJECT_XML_KEY = "CHA";

		/// <summary>
		/// Attribute names as they appear in the fetched data; the properties below look values up
		/// by these exact strings, so changing a string changes what the matching property reads.
		/// </summary>
		public static readonly string ATTRIBUTE_BattAveCurrent = "battAveCurrent";
		public static readonly string ATTRIBUTE_BattCurrent = "battCurrent";
		public static readonly string ATTRIBUTE_BattCycleCount = "battCycleCount";
		public static readonly string ATTRIBUTE_BattDesignCapacity = "battDesignCapacity";
		public static readonly string ATTRIBUTE_BattFullChargeCapacity = "battFullChargeCapacity";
		public static readonly string ATTRIBUTE_BattManufactureDate = "battManufactureDate";
		public static readonly string ATTRIBUTE_BattMfgDate = "battMfgDate";
		public static readonly string ATTRIBUTE_BattRemCapacity = "battRemCapacity";
		public static readonly string ATTRIBUTE_BattSerialNumber = "battSerialNumber";
		public static readonly string ATTRIBUTE_BattStatus = "battStatus";
		public static readonly string ATTRIBUTE_BattVoltage = "battVoltage";
		public static readonly string ATTRIBUTE_BoardCacheSize = "boardCacheSize";
		public static readonly string ATTRIBUTE_BoardFailures = "boardFailures";
		public static readonly string ATTRIBUTE_BoardTemperature = "boardTemperature";
		public static readonly string ATTRIBUTE_BoardUptime = "boardUptime";
		public static readonly string ATTRIBUTE_ChaType = "chaType";
		public static readonly string ATTRIBUTE_ChargerState = "chargerState";
		public static readonly string ATTRIBUTE_ControllerId = "controllerId";
		public static readonly string ATTRIBUTE_DesignVoltage = "designVoltage";
		public static readonly string ATTRIBUTE_DeviceId = "deviceId";
		public static readonly string ATTRIBUTE_FirmwareBuildTime = "firmwareBuildTime";
		public static readonly string ATTRIBUTE_FirmwareVersion = "firmwareVersion";
		public static readonly string ATTRIBUTE_RamMbeCount = "ramMbeCount";
		public static readonly string ATTRIBUTE_RamSbeCount = "ramSbeCount";
		public static readonly string ATTRIBUTE_RamScrubs = "ramScrubs";

		protected override string GetObjectType()
		{
			return OBJECT_TYPE;
		}
		protected override string GetObjectSubtype()
		{
			return OBJECT_SUBTYPE;
		}
		/// <summary>
		/// Builds a new list on each call, holding controllerId then deviceId, the same pair that
		/// Get puts in its request, so both together pick out one board.
		/// </summary>
		protected override List<string> GetKeyAttributes()
		{
			return new List<string>() { ATTRIBUTE_ControllerId, ATTRIBUTE_DeviceId};
		}

		/// <summary>
		/// Private, so outside code gets instances only through Get or GetBulk; the node list is
		/// handed to the base class unchanged.
		/// </summary>
		private CHAObject(XmlNodeList iNodes)
			: base(iNodes)
		{

		}

		#region Getters

		/// <summary>
		/// Builds a two-entry dictionary keyed by controllerId and deviceId, with each number
		/// turned into decimal text (controller 1, device 0 gives "1" and "0"), and lets
		/// GetInternal fetch and build the object; attributes narrows what is asked for, and an
		/// empty params list passes an empty array.
		/// </summary>
		public static CHAObject Get(StorageCenter iSystemCom, uint iControllerIndex, int iDeviceIndex, params string[] attributes)
		{
			Dictionary<string, string> params1 = new Dictionary<string, string>(2);
			params1.Add(ATTRIBUTE_ControllerId, Convert.ToString(iControllerIndex));
			params1.Add(ATTRIBUTE_DeviceId, Convert.ToString(iDeviceIndex));

			return GetInternal<CHAObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, params1, attributes);
		}

		/// <summary>
		/// The main bulk reader that the four shorter overloads call; it creates one new CHAObject
		/// per XmlNodeList, in the order GetBulkInternal returns them, so an empty result gives an
		/// empty list.
		/// </summary>
		public static List<CHAObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes,
			Dictionary<string, string> iFilter, bool iDoAsync)
		{
			List<CHAObject> objList = new List<CHAObject>();
			List<XmlNodeList> nodeList = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

			foreach (XmlNodeList node in nodeList)
			{
				objList.Add(new CHAObject(node));
			}

			return objList;
		}

		/// <summary>
		/// Each shorter overload passes null for the attributes and filter it does not take, and
		/// false for iDoAsync unless it is given.
		/// </summary>
		public static List<CHAObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
		{
			return GetBulk(iSystemCom, null, null, iDoAsync);
		}

		public static List<CHAObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
		{
			return GetBulk(iSystemCom, null, iFilter, false);
		}

		public static List<CHAObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
		{
			return GetBulk(iSystemCom, iAttributes, null, false);
		}

		public static List<CHAObject> GetBulk(StorageCenter iSystemCom)
		{
			return GetBulk(iSystemCom, null, null, false);
		}

		#endregion

		#region Attributes

		public int BatteryAverageCurrent
		{
			get { return GetAttributeInt(ATTRIBUTE_BattAveCurrent); }
		}
		public int BatteryCurrent
		{
			get { return GetAttributeInt(ATTRIBUTE_BattCurrent); }
		}
		public int BatteryCycleCount
		{
			get { return GetAttributeInt(ATTRIBUTE_BattCycleCount); }
		}
		public int BatteryDesignCapacity
		{
			get { return GetAttributeInt(ATTRIBUTE_BattDesignCapacity); }
		}
		public int BatteryFullChargeCapacity
		{
			get { return GetAttributeInt(ATTRIBUTE_BattFullChargeCapacity); }
		}
		/// <summary>
		/// Raw text of battMfgDate; BatteryManufactureDate below reads the same attribute and
		/// converts it with TimestampToDate.
		/// </summary>
		public string BatteryManufactureDateTimestamp
		{
			get { return GetAttributeString(ATTRIBUTE_BattMfgDate); }
		}
		public DateTime BatteryManufactureDate
		{
			get { return TimestampToDate(GetAttributeString(ATTRIBUTE_BattMfgDate)); }
		}
		/// <summary>
		/// From here the values are read as unsigned; the type chosen for each property decides
		/// which base accessor reads the attribute.
		/// </summary>
		public uint BatteryRemCapacity
		{
			get { return GetAttributeUInt(ATTRIBUTE_BattRemCapacity); }
		}
		public uint BatterySerialNumber
		{
			get { return GetAttributeUInt(ATTRIBUTE_BattSerialNumber); }
		}
		public uint BatteryStatus
		{
			get { return GetAttributeUInt(ATTRIBUTE_BattStatus); }
		}
		public uint BatteryVoltage
		{
			get { return GetAttributeUInt(ATTRIBUTE_BattVoltage); }
		}
		public uint BoardCacheSize
		{
			get { return GetAttributeUInt(ATTRIBUTE_BoardCacheSize); }
		}
		public uint BoardFailures
		{
			get { return GetAttributeUInt(ATTRIBUTE_BoardFailures); }
		}
		public uint BoardTemperature
		{
			get { return GetAttributeUInt(ATTRIBUTE_BoardTemperature); }
		}
		public uint BoardUptime
		{
			get { return GetAttributeUInt(ATTRIBUTE_BoardUptime); }
		}
		public uint CHAType
		{
			get { return GetAttributeUInt(ATTRIBUTE_ChaType); }
		}
		public uint ChargerState
		{
			get { return GetAttributeUInt(ATTRIBUTE_ChargerState); }
		}
		public uint ControllerID
		{
			get { return GetAttributeUInt(ATTRIBUTE_ControllerId); }
		}
		public uint DesignVoltage
		{
			get { return GetAttributeUInt(ATTRIBUTE_DesignVoltage); }
		}
		public uint DeviceID
		{
			get { return GetAttributeUInt(ATTRIBUTE_DeviceId); }
		}
		/// <summary>
		/// Read as long rather than uint, and left as a number, unlike the battery date, which is
		/// converted to a DateTime.
		/// </summary>
		public long FirmwareBuildTime
		{
			get { return GetAttributeLong(ATTRIBUTE_FirmwareBuildTime); }
		}
		public uint FirmwareVersion
		{
			get { return GetAttributeUInt(ATTRIBUTE_FirmwareVersion); }
		}
		public uint RamMbeCount
		{
			get { return GetAttributeUInt(ATTRIBUTE_RamMbeCount); }
		}
		public uint RamSbeCount
		{
			get { return GetAttributeUInt(ATTRIBUTE_RamSbeCount); }
		}
		public uint RamScrubs
		{
			get { return GetAttributeUInt(ATTRIBUTE_RamScrubs); }
		}

		#endregion
	}
}
