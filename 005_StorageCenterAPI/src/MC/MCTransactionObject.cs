using System;
using StorageCenterAPI.XML;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.MC
{
	/// <summary>
	/// Class to hold MCTransaction data.
	/// </summary>
	public class MCTransactionObject : GalnorenObject
	{
		#region Fields and Constants

		/// <summary>
		/// The web services object type for this class.
		/// Used for error handling, should be set in inheriting classes.
		/// </summary>
		protected static readonly string OBJECT_TYPE = "MCTransaction";

		/// <summary>
		/// The web services object subtype for this class.
		/// Used for error handling, should be set in inheriting classes.
		/// </summary>
		protected static readonly string OBJECT_SUBTYPE = "MCTransaction";

		/// <summary>
		/// The Key attribute in the XML which encompasses all of the data for this classe's type of object.
		/// </summary>
		protected static readonly string OBJECT_XML_KEY = "MCTransaction";

		/// <summary>
		/// The ControllerID attribute of this class.
		/// </summary>
		public static readonly string ATTRIBUTE_ControllerID = "ControllerID";

		/// <summary>
		/// The Index attribute of this class.
		/// </summary>
		public static readonly string ATTRIBUTE_Index = "Index";

		/// <summary>
		/// The objID attribute of this class.
		/// </summary>
		public static readonly string ATTRIBUTE_objID = "objID";

		/// <summary>
		/// The objOper attribute of this class.
		/// </summary>
		public static readonly string ATTRIBUTE_objOper = "objOper";

		/// <summary>
		/// The objStat attribute of this class.
		/// </summary>
		public static readonly string ATTRIBUTE_objStat = "objStat";

		/// <summary>
		/// The objSubID attribute of this class.
		/// </summary>
		public static readonly string ATTRIBUTE_objSubID = "objSubID";

		/// <summary>
		/// The objTableID attribute of this class.
		/// </summary>
		public static readonly string ATTRIBUTE_objTableID = "objTableID";

		/// <summary>
		/// The operStat attribute of this class.
		/// </summary>
		public static readonly string ATTRIBUTE_operStat = "operStat";

		/// <summary>
		/// The prevTransObj attribute of this class.
		/// </summary>
		public static readonly string ATTRIBUTE_prevTransObj = "prevTransObj";

		/// <summary>
		/// The trStat attribute of this class.
		/// </summary>
		public static readonly string ATTRIBUTE_trStat = "trStat";
		#endregion

		#region Base Class Overrides

		/// <summary>
		/// Method to retrive the object type for this class to aid with error reporting.
		/// </summary>
		/// <returns>The object type for this class.</returns>
		protected override string GetObjectType()
		{
			// Passed to GetBulkInternal and GetInternal as the request type, as well as for error
			// reporting.
			return OBJECT_TYPE;
		}

		/// <summary>
		/// Method to retrive the object subtype for this class to aid with error reporting.
		/// </summary>
		/// <returns>The object subtype, or <code>null</code> if the object type has no subtype.</returns>
		protected override string GetObjectSubtype()
		{
			// Unlike the other MC classes here, the subtype is not null; it repeats the type
			// string, so requests carry both.
			return OBJECT_SUBTYPE;
		}

		/// <summary>
		/// Retrieves a list of attributes needed to uniquely identify an object of this class.
		/// </summary>
		/// <returns>Returns a List of Strings, each one an attribute that must be queried to uniquely
		/// identify an object of this class.</returns>
		protected override List<string> GetKeyAttributes()
		{
			// Both attributes are needed: an MCTransaction is identified by ControllerID together
			// with Index.
			List<string> retVal = new List<string>();
			retVal.Add(ATTRIBUTE_ControllerID);
			retVal.Add(ATTRIBUTE_Index);
			return retVal;
		}
		#endregion
		#region Constructors

		/// <summary>
		/// Constructor. Do not directly instantiate this class, use Get or GetBulk instead.
		/// </summary>
		/// <param name="iNodes">The raw XML data to populate the values.</param>
		private MCTransactionObject(XmlNodeList iNodes)
			: base(iNodes)
		{
		}
		#endregion
		#region static methods

		/// <summary>
		/// Gets a single MCTransaction from the Storage Center. Recommended for noninteractive debugging only.
		/// </summary>
		/// <param name="iSystemCom">The Storage Center to get data from.</param>
		/// <param name="iControllerID">The ControllerID of the MCTransaction object to retrieve.</param>
		/// <param name="iIndex">The Index of the MCTransaction object to retrieve.</param>
		/// <param name="attributes">An optional param which specifies which attributes to return.</param>
		/// <returns>An instance of the class.</returns>
		public static MCTransactionObject Get(StorageCenter iSystemCom,
			 uint iControllerID,
			 uint iIndex,
			 params string[] attributes
		)
		{
			// Capacity 2 for the two key attributes.
			Dictionary<string, string> filter = new Dictionary<string, string>(2);
			// Both key values go in as decimal strings; for example, controller 1 and index 5 give
			// ControllerID "1" and Index "5".
			filter.Add(ATTRIBUTE_Index, Convert.ToString(iIndex));
			filter.Add(ATTRIBUTE_ControllerID, Convert.ToString(iControllerID));
			return GetInternal<MCTransactionObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY,
				filter, attributes);
		}

		/// <summary>
		/// Returns multiple MCTransactionObject's from the Storage Center. Recommended for noninteractive debugging only..
		/// </summary>
		/// <param name="iSystemCom">The Storage Center to get data from.</param>
		/// <param name="iAttributes">The attributes to query for.</param>
		/// <param name="iFilter">The filter to use when querying for the set of MCTransactionObject's, or null to retrieve all of them.</param>
		/// <param name="iDoAsync">Flag for whether to retrieve this information synchronously or asynchronously. Should default to false for getter methods.</param>
		/// <returns>A List of MCTransactionObject class instances.</returns>
		public static List<MCTransactionObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
		{
			// Starts empty, so no matching node lists gives an empty list, not null.
			List<MCTransactionObject> retVal = new List<MCTransactionObject>();
			List<XmlNodeList> objects = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE,
				 OBJECT_SUBTYPE, OBJECT_XML_KEY);
			foreach (XmlNodeList objData in objects)
			{
				// One object per node list, in the order returned.
				retVal.Add(new MCTransactionObject(objData));
			}
			return retVal;
		}

		/// <summary>
		/// Returns multiple MCTransactionObject's from the Storage Center. Recommended for noninteractive debugging only.
		/// </summary>
		/// <param name="iSystemCom">The Storage Center to get data from.</param>
		/// <param name="iDoAsync">Flag for whether to retrieve this information synchronously or asynchronously. Should default to false for getter methods.</param>
		/// <returns>A List of MCTransactionObject class instances.</returns>
		public static List<MCTransactionObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
		{
			// Null attributes and filter; only the async flag is passed on.
			return GetBulk(iSystemCom, null, null, iDoAsync);
		}

		/// <summary>
		/// Gets multiple MCTransactionObject's from the Storage Center.
		/// </summary>
		/// <param name="iSystemCom">The Storage Center to get data from.</param>
		/// <param name="iFilter">The filter to use when querying for the set of MCTransactionObject's, or null to retrieve all of them.</param>
		/// <returns>A List of MCTransactionObject class instances.</returns>
		public static List<MCTransactionObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
		{
			return GetBulk(iSystemCom, null, iFilter, false);
		}

		/// <summary>
		/// Returns multiple MCTransactionObject's from the Storage Center.
		/// </summary>
		/// <param name="iSystemCom">The Storage Center to get data from.</param>
		/// <param name="iAttributes">The attributes to query for.</param>
		/// <returns>A List of MCTransactionObject class instances.</returns>
		public static List<MCTransactionObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
		{
			return GetBulk(iSystemCom, iAttributes, null, false);
		}

		/// <summary>
		/// Returns multiple MCTransactionObject's from the Storage Center.
		/// </summary>
		/// <param name="iSystemCom">The Storage Center to get data from.</param>
		/// <returns>A List of MCTransactionObject class instances.</returns>
		public static List<MCTransactionObject> GetBulk(StorageCenter iSystemCom)
		{
			return GetBulk(iSystemCom, null, null, false);
		}
		#endregion
		#region class methods
		#endregion
		#region accessors
		/// <summary>
		/// Method to retrieve the ControllerID attribute.
		/// </summary>
		public uint ControllerID
		{
			get
			{
				// Read-only key part; there is no setter for ControllerID or for Index.
				return GetAttributeUInt(ATTRIBUTE_ControllerID);
			}
		}

		/// <summary>
		/// Method to retrieve the Index attribute.
		/// </summary>
		public uint Index
		{
			get
			{
				return GetAttributeUInt(ATTRIBUTE_Index);
			}
		}

		/// <summary>
		/// Method to retrieve the objID attribute, and to set it.
		/// </summary>
		public uint ObjID
		{
			set
			{
				// ObjID and the other obj fields, PrevTransObj and TRStat are writable uints, and
				// their setters check no range.
				SetAttributeUInt(ATTRIBUTE_objID, value);
			}
			get
			{
				return GetAttributeUInt(ATTRIBUTE_objID);
			}
		}

		/// <summary>
		/// Method to retrieve the objOper attribute, and to set it.
		/// </summary>
		public uint ObjOper
		{
			set
			{
				SetAttributeUInt(ATTRIBUTE_objOper, value);
			}
			get
			{
				return GetAttributeUInt(ATTRIBUTE_objOper);
			}
		}

		/// <summary>
		/// Method to retrieve the objStat attribute, and to set it.
		/// </summary>
		public uint ObjStat
		{
			set
			{
				SetAttributeUInt(ATTRIBUTE_objStat, value);
			}
			get
			{
				return GetAttributeUInt(ATTRIBUTE_objStat);
			}
		}

		/// <summary>
		/// Method to retrieve the objSubID attribute, and to set it.
		/// </summary>
		public uint ObjSubID
		{
			set
			{
				SetAttributeUInt(ATTRIBUTE_objSubID, value);
			}
			get
			{
				return GetAttributeUInt(ATTRIBUTE_objSubID);
			}
		}

		/// <summary>
		/// Method to retrieve the objTableID attribute, and to set it.
		/// </summary>
		public uint ObjTableID
		{
			set
			{
				SetAttributeUInt(ATTRIBUTE_objTableID, value);
			}
			get
			{
				return GetAttributeUInt(ATTRIBUTE_objTableID);
			}
		}

		/// <summary>
		/// Method to retrieve the operStat attribute.
		/// </summary>
		public OperStatus OperStatus
		{
			get
			{
				// Read-only. The cast does not check the number, so a value with no named
				// OperStatus member yields an unnamed enum value rather than an error.
				return (OperStatus)GetAttributeUInt(ATTRIBUTE_operStat);
			}
		}

		/// <summary>
		/// Method to retrieve the prevTransObj attribute, and to set it.
		/// </summary>
		public uint PrevTransObj
		{
			set
			{
				SetAttributeUInt(ATTRIBUTE_prevTransObj, value);
			}
			get
			{
				return GetAttributeUInt(ATTRIBUTE_prevTransObj);
			}
		}

		/// <summary>
		/// Method to retrieve the trStat attribute, and to set it.
		/// </summary>
		public uint TRStat
		{
			set
			{
				SetAttributeUInt(ATTRIBUTE_trStat, value);
			}
			get
			{
				return GetAttributeUInt(ATTRIBUTE_trStat);
			}
		}
		#endregion
	}
}
