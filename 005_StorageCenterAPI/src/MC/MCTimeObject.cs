using System;
using StorageCenterAPI.XML;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.MC
{
	/// <summary>
	/// Class to hold MCTime data.
	/// </summary>
	public class MCTimeObject : GalnorenObject
	{
		#region Fields and Constants

		/// <summary>
		/// The web services object type for this class.
		/// Used for error handling, should be set in inheriting classes.
		/// </summary>
		protected static readonly string OBJECT_TYPE = "MCTIME";

		/// <summary>
		/// The web services object subtype for this class.
		/// Used for error handling, should be set in inheriting classes.
		/// </summary>
		protected static readonly string OBJECT_SUBTYPE = null;

		/// <summary>
		/// The Key attribute in the XML which encompasses all of the data for this classe's type of object.
		/// </summary>
		protected static readonly string OBJECT_XML_KEY = "MCTime";

		/// <summary>
		/// The DSTOffset attribute of this class.
		/// </summary>
		public static readonly string ATTRIBUTE_DSTOffset = "DSTOffset";

		/// <summary>
		/// The DSTOffsetSign attribute of this class.
		/// </summary>
		public static readonly string ATTRIBUTE_DSTOffsetSign = "DSTOffsetSign";

		/// <summary>
		/// The Daylight attribute of this class.
		/// </summary>
		public static readonly string ATTRIBUTE_Daylight = "Daylight";

		/// <summary>
		/// The Index attribute of this class.
		/// </summary>
		public static readonly string ATTRIBUTE_Index = "Index";

		/// <summary>
		/// The NTPServer attribute of this class.
		/// </summary>
		public static readonly string ATTRIBUTE_NTPServer = "NTPServer";

		/// <summary>
		/// The NTPServerDisplay attribute of this class.
		/// </summary>
		public static readonly string ATTRIBUTE_NTPServerDisplay = "NTPServerDisplay";

		/// <summary>
		/// The SDTOffset attribute of this class.
		/// </summary>
		public static readonly string ATTRIBUTE_SDTOffset = "SDTOffset";

		/// <summary>
		/// The SDTOffsetSign attribute of this class.
		/// </summary>
		public static readonly string ATTRIBUTE_SDTOffsetSign = "SDTOffsetSign";

		/// <summary>
		/// The TimeDay attribute of this class.
		/// </summary>
		public static readonly string ATTRIBUTE_TimeDay = "TimeDay";

		/// <summary>
		/// The TimeHour attribute of this class.
		/// </summary>
		public static readonly string ATTRIBUTE_TimeHour = "TimeHour";

		/// <summary>
		/// The TimeMinute attribute of this class.
		/// </summary>
		public static readonly string ATTRIBUTE_TimeMinute = "TimeMinute";

		/// <summary>
		/// The TimeMonth attribute of this class.
		/// </summary>
		public static readonly string ATTRIBUTE_TimeMonth = "TimeMonth";

		/// <summary>
		/// The TimeSecond attribute of this class.
		/// </summary>
		public static readonly string ATTRIBUTE_TimeSecond = "TimeSecond";

		/// <summary>
		/// The TimeYear attribute of this class.
		/// </summary>
		public static readonly string ATTRIBUTE_TimeYear = "TimeYear";

		/// <summary>
		/// The ZoneStr attribute of this class.
		/// </summary>
		public static readonly string ATTRIBUTE_ZoneStr = "ZoneStr";
		#endregion

		#region Base Class Overrides

		/// <summary>
		/// Method to retrive the object type for this class to aid with error reporting.
		/// </summary>
		/// <returns>The object type for this class.</returns>
		protected override string GetObjectType()
		{
			// Also passed to GetBulkInternal and GetInternal as the request type, so it selects
			// what is fetched, not only what error reports say.
			return OBJECT_TYPE;
		}

		/// <summary>
		/// Method to retrive the object subtype for this class to aid with error reporting.
		/// </summary>
		/// <returns>The object subtype, or <code>null</code> if the object type has no subtype.</returns>
		protected override string GetObjectSubtype()
		{
			// Null means MCTime requests and error reports carry no subtype.
			return OBJECT_SUBTYPE;
		}

		/// <summary>
		/// Retrieves a list of attributes needed to uniquely identify an object of this class.
		/// </summary>
		/// <returns>Returns a List of Strings, each one an attribute that must be queried to uniquely
		/// identify an object of this class.</returns>
		protected override List<string> GetKeyAttributes()
		{
			// Index alone identifies an MCTime object, and Get filters on exactly this attribute.
			List<string> retVal = new List<string>();
			retVal.Add(ATTRIBUTE_Index);
			return retVal;
		}
		#endregion
		#region Constructors

		/// <summary>
		/// Constructor. Do not directly instantiate this class, use Get or GetBulk instead.
		/// </summary>
		/// <param name="iNodes">The raw XML data to populate the values.</param>
		private MCTimeObject(XmlNodeList iNodes)
			: base(iNodes)
		{
		}
		#endregion
		#region static methods

		/// <summary>
		/// Gets a single MCTime from the Storage Center. Recommended for noninteractive debugging only.
		/// </summary>
		/// <param name="iSystemCom">The Storage Center to get data from.</param>
		/// <param name="iIndex">The Index of the MCTime object to retrieve.</param>
		/// <param name="attributes">An optional param which specifies which attributes to return.</param>
		/// <returns>An instance of the class.</returns>
		public static MCTimeObject Get(StorageCenter iSystemCom, uint iIndex, params string[] attributes
		)
		{
			// Capacity 1 for the single key entry, Index.
			Dictionary<string, string> filter = new Dictionary<string, string>(1);
			// The uint goes as a decimal string; for example, index 2 becomes "2".
			filter.Add(ATTRIBUTE_Index, Convert.ToString(iIndex));
			return GetInternal<MCTimeObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY,
				filter, attributes);
		}

		/// <summary>
		/// Returns multiple MCTimeObject's from the Storage Center. Recommended for noninteractive debugging only..
		/// </summary>
		/// <param name="iSystemCom">The Storage Center to get data from.</param>
		/// <param name="iAttributes">The attributes to query for.</param>
		/// <param name="iFilter">The filter to use when querying for the set of MCTimeObject's, or null to retrieve all of them.</param>
		/// <param name="iDoAsync">Flag for whether to retrieve this information synchronously or asynchronously. Should default to false for getter methods.</param>
		/// <returns>A List of MCTimeObject class instances.</returns>
		public static List<MCTimeObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
		{
			// Starts empty, so no matching node lists gives an empty list, not null.
			List<MCTimeObject> retVal = new List<MCTimeObject>();
			List<XmlNodeList> objects = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE,
				 OBJECT_SUBTYPE, OBJECT_XML_KEY);
			foreach (XmlNodeList objData in objects)
			{
				// One object per node list, in the order returned.
				retVal.Add(new MCTimeObject(objData));
			}
			return retVal;
		}

		/// <summary>
		/// Returns multiple MCTimeObject's from the Storage Center. Recommended for noninteractive debugging only.
		/// </summary>
		/// <param name="iSystemCom">The Storage Center to get data from.</param>
		/// <param name="iDoAsync">Flag for whether to retrieve this information synchronously or asynchronously. Should default to false for getter methods.</param>
		/// <returns>A List of MCTimeObject class instances.</returns>
		public static List<MCTimeObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
		{
			// Null attributes and filter; the async flag is the only option passed on.
			return GetBulk(iSystemCom, null, null, iDoAsync);
		}

		/// <summary>
		/// Gets multiple MCTimeObject's from the Storage Center.
		/// </summary>
		/// <param name="iSystemCom">The Storage Center to get data from.</param>
		/// <param name="iFilter">The filter to use when querying for the set of MCTimeObject's, or null to retrieve all of them.</param>
		/// <returns>A List of MCTimeObject class instances.</returns>
		public static List<MCTimeObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
		{
			return GetBulk(iSystemCom, null, iFilter, false);
		}

		/// <summary>
		/// Returns multiple MCTimeObject's from the Storage Center.
		/// </summary>
		/// <param name="iSystemCom">The Storage Center to get data from.</param>
		/// <param name="iAttributes">The attributes to query for.</param>
		/// <returns>A List of MCTimeObject class instances.</returns>
		public static List<MCTimeObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
		{
			return GetBulk(iSystemCom, iAttributes, null, false);
		}

		/// <summary>
		/// Returns multiple MCTimeObject's from the Storage Center.
		/// </summary>
		/// <param name="iSystemCom">The Storage Center to get data from.</param>
		/// <returns>A List of MCTimeObject class instances.</returns>
		public static List<MCTimeObject> GetBulk(StorageCenter iSystemCom)
		{
			return GetBulk(iSystemCom, null, null, false);
		}
		#endregion
		#region class methods
		#endregion
		#region accessors
		/// <summary>
		/// Method to retrieve the Daylight attribute.
		/// </summary>
		public bool DaylightSavingsTime
		{
			get
			{
				// Read-only. It is exposed as DaylightSavingsTime though the attribute is named
				// Daylight. It passes the same 1 and 0 arguments as the other flags.
				return GetAttributeBool(ATTRIBUTE_Daylight, 1, 0, false);
			}
		}

		/// <summary>
		/// Method to retrieve the DSTOffset attribute.
		/// </summary>
		public uint DSTOffset
		{
			get
			{
				// Unsigned, so no negative number comes through here; DSTOffsetSign is read as a
				// separate flag.
				return GetAttributeUInt(ATTRIBUTE_DSTOffset);
			}
		}

		/// <summary>
		/// Method to retrieve the DSTOffsetSign attribute.
		/// </summary>
		public bool DSTOffsetSign
		{
			get
			{
				// Read-only, like DSTOffset.
				return GetAttributeBool(ATTRIBUTE_DSTOffsetSign, 1, 0, false);
			}
		}

		/// <summary>
		/// Method to retrieve the Index attribute.
		/// </summary>
		public uint Index
		{
			get
			{
				// Read-only; Index is the key attribute and no setter is offered for it.
				return GetAttributeUInt(ATTRIBUTE_Index);
			}
		}

		/// <summary>
		/// Method to retrieve the NTPServer attribute, and to set it.
		/// </summary>
		public string NTPServer
		{
			set
			{
				// Writable, unlike the offsets and sign flags, which have only getters.
				SetAttributeString(ATTRIBUTE_NTPServer, value);
			}
			get
			{
				return GetAttributeString(ATTRIBUTE_NTPServer);
			}
		}

		/// <summary>
		/// Method to retrieve the NTPServerDisplay attribute, and to set it.
		/// </summary>
		public string NTPServerDisplay
		{
			set
			{
				SetAttributeString(ATTRIBUTE_NTPServerDisplay, value);
			}
			get
			{
				return GetAttributeString(ATTRIBUTE_NTPServerDisplay);
			}
		}

		/// <summary>
		/// Method to retrieve the SDTOffset attribute.
		/// </summary>
		public uint SDTOffset
		{
			get
			{
				// Unsigned like DSTOffset, with SDTOffsetSign read as a separate flag.
				return GetAttributeUInt(ATTRIBUTE_SDTOffset);
			}
		}

		/// <summary>
		/// Method to retrieve the SDTOffsetSign attribute.
		/// </summary>
		public bool SDTOffsetSign
		{
			get
			{
				return GetAttributeBool(ATTRIBUTE_SDTOffsetSign, 1, 0, false);
			}
		}

		/// <summary>
		/// Method to retrieve the TimeDay attribute, and to set it.
		/// </summary>
		public uint TimeDay
		{
			set
			{
				// Each date and time part is set on its own, and the setter checks no range. A
				// value such as 32 reaches SetAttributeUInt as given.
				SetAttributeUInt(ATTRIBUTE_TimeDay, value);
			}
			get
			{
				return GetAttributeUInt(ATTRIBUTE_TimeDay);
			}
		}

		/// <summary>
		/// Method to retrieve the TimeHour attribute, and to set it.
		/// </summary>
		public uint TimeHour
		{
			set
			{
				SetAttributeUInt(ATTRIBUTE_TimeHour, value);
			}
			get
			{
				return GetAttributeUInt(ATTRIBUTE_TimeHour);
			}
		}

		/// <summary>
		/// Method to retrieve the TimeMinute attribute, and to set it.
		/// </summary>
		public uint TimeMinute
		{
			set
			{
				SetAttributeUInt(ATTRIBUTE_TimeMinute, value);
			}
			get
			{
				return GetAttributeUInt(ATTRIBUTE_TimeMinute);
			}
		}

		/// <summary>
		/// Method to retrieve the TimeMonth attribute, and to set it.
		/// </summary>
		public uint TimeMonth
		{
			set
			{
				SetAttributeUInt(ATTRIBUTE_TimeMonth, value);
			}
			get
			{
				return GetAttributeUInt(ATTRIBUTE_TimeMonth);
			}
		}

		/// <summary>
		/// Method to retrieve the TimeSecond attribute, and to set it.
		/// </summary>
		public uint TimeSecond
		{
			set
			{
				SetAttributeUInt(ATTRIBUTE_TimeSecond, value);
			}
			get
			{
				return GetAttributeUInt(ATTRIBUTE_TimeSecond);
			}
		}

		/// <summary>
		/// Method to retrieve the TimeYear attribute, and to set it.
		/// </summary>
		public uint TimeYear
		{
			set
			{
				SetAttributeUInt(ATTRIBUTE_TimeYear, value);
			}
			get
			{
				return GetAttributeUInt(ATTRIBUTE_TimeYear);
			}
		}

		/// <summary>
		/// Method to retrieve the ZoneStr attribute, and to set it.
		/// </summary>
		public string TimeZone
		{
			set
			{
				// The property is TimeZone, but the attribute written is ZoneStr.
				SetAttributeString(ATTRIBUTE_ZoneStr, value);
			}
			get
			{
				return GetAttributeString(ATTRIBUTE_ZoneStr);
			}
		}
		#endregion
	}
}
