/*
 * Wraps one local-port record of the JBOD_MANAGER object type, keyed by controller and local-port
 * numbers, with the same pattern as the initiator-port wrapper above. Get builds a two-entry index
 * of decimal strings, GetBulk wraps each node list returned by GetBulkInternal, and the properties
 * read attributes through the base getters. Every property here is read-only, and the numeric
 * status, type and role attributes are cast to enums.
 */
using StorageCenterAPI.Ports;
using System;
using System.Collections.Generic;

namespace StorageCenterAPI.JBOD
{
	public class JBODLocalPortObject : GalnorenObject
	{
		#region Abstract Implementation

		protected static readonly string OBJECT_TYPE = "JBOD_MANAGER";
		protected static readonly string OBJECT_SUBTYPE = "LocalPorts";
		/// <summary>
		/// Depends on OBJECT_SUBTYPE being initialized first, so keep this declaration below it.
		/// </summary>
		protected static readonly string OBJECT_XML_KEY = OBJECT_SUBTYPE;
		protected override string GetObjectType()
		{
			return OBJECT_TYPE;
		}

		protected override string GetObjectSubtype()
		{
			return OBJECT_SUBTYPE;
		}

		protected override System.Collections.Generic.List<string> GetKeyAttributes()
		{
			// Controller first, then Lport, the same pair and order Get uses for its index.
			return new System.Collections.Generic.List<string>(2) { ATTRIBUTE_Controller, ATTRIBUTE_Lport };
		}

		#endregion

		#region Constructors

		private JBODLocalPortObject(System.Xml.XmlNodeList iNodes) : base(iNodes)
		{
		}

		/// <summary>
		/// Get(sc, 1, 4) sends Controller="1" and Lport="4" along with the requested attribute
		/// names.
		/// </summary>
		public static JBODLocalPortObject Get(StorageCenter iSystemCom, uint iController, uint iLocalPort, params string[] attributes)
		{
			Dictionary<string, string> indexes = new Dictionary<string, string>(2);
			indexes.Add(ATTRIBUTE_Controller, Convert.ToString(iController));
			indexes.Add(ATTRIBUTE_Lport, Convert.ToString(iLocalPort));
			return GetInternal<JBODLocalPortObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, indexes, attributes);
		}

		/// <summary>
		/// Builds one object per node list, in the order returned; null attributes or filter are
		/// passed through unchanged.
		/// </summary>
		public static List<JBODLocalPortObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
		{
			List<JBODLocalPortObject> objects = new List<JBODLocalPortObject>();

			List<System.Xml.XmlNodeList> nodeLists = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
			foreach (System.Xml.XmlNodeList nodeList in nodeLists)
			{
				objects.Add(new JBODLocalPortObject(nodeList));
			}

			return objects;
		}

		/// <summary>
		/// Convenience overloads: null for omitted arguments, synchronous unless iDoAsync is given.
		/// </summary>
		public static List<JBODLocalPortObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync) {					return GetBulk(iSystemCom, null, null, iDoAsync); }
		public static List<JBODLocalPortObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter) {	return GetBulk(iSystemCom, null, iFilter, false); }
		public static List<JBODLocalPortObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes) {				return GetBulk(iSystemCom, iAttributes, null, false); }
		public static List<JBODLocalPortObject> GetBulk(StorageCenter iSystemCom) {										return GetBulk(iSystemCom, null, null, false); }

		#endregion

		#region Captions

		public static readonly string ATTRIBUTE_Controller = "Controller";
		public static readonly string ATTRIBUTE_LowerLayerPort = "LowerLayerPort";
		public static readonly string ATTRIBUTE_Lport = "Lport";
		public static readonly string ATTRIBUTE_OperStatus = "OperStatus";
		public static readonly string ATTRIBUTE_PortId = "PortId";
		public static readonly string ATTRIBUTE_PortType = "PortType";
		public static readonly string ATTRIBUTE_Role = "Role";
		public static readonly string ATTRIBUTE_WWN = "WWN";

		#endregion

		#region Properties

		public uint Controller
		{
			get { return GetAttributeUInt(ATTRIBUTE_Controller); }
		}

		public uint LowerLayerPort
		{
			get { return GetAttributeUInt(ATTRIBUTE_LowerLayerPort); }
		}

		/// <summary>
		/// Exposed as LocalPort, while the stored attribute name is Lport.
		/// </summary>
		public uint LocalPort
		{
			get { return GetAttributeUInt(ATTRIBUTE_Lport); }
		}

		public OperStatus OperStatus
		{
			// Enum casts here and in PortType and Role do not check the number, so an unlisted
			// value yields an unnamed enum value.
			get { return (OperStatus) GetAttributeInt(ATTRIBUTE_OperStatus); }
		}

		public string PortID
		{
			// Returned as the raw attribute string with no parsing, as is WWN.
			get { return GetAttributeString(ATTRIBUTE_PortId); }
		}

		public LPortType PortType
		{
			get { return (LPortType) GetAttributeInt(ATTRIBUTE_PortType); }
		}

		public PortRole Role
		{
			get { return (PortRole) GetAttributeInt(ATTRIBUTE_Role); }
		}

		public string WWN
		{
			get { return GetAttributeString(ATTRIBUTE_WWN); }
		}

		#endregion
	}
}
