/*
 * Wraps one initiator-port record of the JBOD_MANAGER object type, keyed by a JBOD number and an
 * initiator-port number, as a typed view over the XML nodes it was built from. Get sends both keys
 * as decimal strings to the base class's GetInternal, and GetBulk turns each node list from
 * GetBulkInternal into one instance. Each ATTRIBUTE_ name is used as an index key in Get, as an
 * entry of GetKeyAttributes, or as the name a property reads through the base getters. Only the
 * four Request properties have setters, which write through SetAttributeBool.
 */
using System;
using System.Collections.Generic;

namespace StorageCenterAPI.JBOD
{
	public class JBODInitiatorPortObject : GalnorenObject
	{
		#region Abstract Implementation

		protected static readonly string OBJECT_TYPE = "JBOD_MANAGER";
		protected static readonly string OBJECT_SUBTYPE = "InitiatorPorts";
		/// <summary>
		/// Initialized from OBJECT_SUBTYPE, so it must stay declared after it: static initializers
		/// run in textual order, and moving this line above would leave it null.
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

		/// <summary>
		/// Returns the same two names, in the same order, that Get puts in its index dictionary, so
		/// both describe a record by the same key pair.
		/// </summary>
		protected override System.Collections.Generic.List<string> GetKeyAttributes()
		{
			return new System.Collections.Generic.List<string>(2) { ATTRIBUTE_Jbod, ATTRIBUTE_IntrPort };
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Private, so instances come only from Get and GetBulk; the node list goes straight to the
		/// base constructor.
		/// </summary>
		private JBODInitiatorPortObject(System.Xml.XmlNodeList iNodes) : base(iNodes)
		{
		}

		/// <summary>
		/// Convert.ToString on a uint gives plain decimal text, so Get(sc, 2, 5) sends Jbod="2" and
		/// IntrPort="5"; attributes names the fields to request and may be empty.
		/// </summary>
		public static JBODInitiatorPortObject Get(StorageCenter iSystemCom, uint iJBOD, uint iInitiatorPort, params string[] attributes)
		{
			Dictionary<string, string> indexes = new Dictionary<string,string>(2);
			indexes.Add(ATTRIBUTE_Jbod, Convert.ToString(iJBOD));
			indexes.Add(ATTRIBUTE_IntrPort, Convert.ToString(iInitiatorPort));
			return GetInternal<JBODInitiatorPortObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, indexes, attributes);
		}

		/// <summary>
		/// Each XmlNodeList from GetBulkInternal becomes one object, in the same order, so an empty
		/// result gives an empty list. iAttributes and iFilter may be null, as the shorter
		/// overloads pass them.
		/// </summary>
		public static List<JBODInitiatorPortObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
		{
			List<JBODInitiatorPortObject> objects = new List<JBODInitiatorPortObject>();

			List<System.Xml.XmlNodeList> nodeLists = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
			foreach (System.Xml.XmlNodeList nodeList in nodeLists)
			{
				objects.Add(new JBODInitiatorPortObject(nodeList));
			}

			return objects;
		}

		/// <summary>
		/// The shorter overloads fill omitted arguments with null, and only this one can request
		/// async; the rest pass false.
		/// </summary>
		public static List<JBODInitiatorPortObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync){				return GetBulk(iSystemCom, null, null, iDoAsync); }
		public static List<JBODInitiatorPortObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter){	return GetBulk(iSystemCom, null, iFilter, false); }
		public static List<JBODInitiatorPortObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes){				return GetBulk(iSystemCom, iAttributes, null, false); }
		public static List<JBODInitiatorPortObject> GetBulk(StorageCenter iSystemCom){									return GetBulk(iSystemCom, null, null, false); }

		#endregion

		#region Captions

		public static readonly string ATTRIBUTE_ArrayIndex1 = "ArrayIndex1";
		public static readonly string ATTRIBUTE_ArrayIndex2 = "ArrayIndex2";
		public static readonly string ATTRIBUTE_ElementSpecificInfo = "ElementSpecificInfo";
		public static readonly string ATTRIBUTE_Enabled = "Enabled";
		public static readonly string ATTRIBUTE_IntrPort = "IntrPort";
		public static readonly string ATTRIBUTE_Jbod = "Jbod";
		public static readonly string ATTRIBUTE_OvPredictFail = "OvPredictFail";
		public static readonly string ATTRIBUTE_OvSwapDetect = "OvSwapDetect";
		public static readonly string ATTRIBUTE_OverallInfo = "OverallInfo";
		public static readonly string ATTRIBUTE_PredictFail = "PredictFail";
		public static readonly string ATTRIBUTE_Reporting = "Reporting";
		public static readonly string ATTRIBUTE_RequestEnable = "RequestEnable";
		public static readonly string ATTRIBUTE_RequestPredictFailure = "RequestPredictFailure";
		public static readonly string ATTRIBUTE_RequestSwapClear = "RequestSwapClear";
		public static readonly string ATTRIBUTE_RequestVisualIndicator = "RequestVisualIndicator";
		public static readonly string ATTRIBUTE_Status = "Status";
		public static readonly string ATTRIBUTE_SubId = "SubId";
		public static readonly string ATTRIBUTE_SwapDetected = "SwapDetected";
		public static readonly string ATTRIBUTE_VendorInfo = "VendorInfo";
		public static readonly string ATTRIBUTE_VisualIndicator = "VisualIndicator";

		#endregion

		#region Properties

		public uint ArrayIndex1
		{
			get { return GetAttributeUInt(ATTRIBUTE_ArrayIndex1); }
		}

		public uint ArrayIndex2
		{
			get { return GetAttributeUInt(ATTRIBUTE_ArrayIndex2); }
		}

		public string ElementSpecificInfo
		{
			get { return GetAttributeString(ATTRIBUTE_ElementSpecificInfo); }
		}

		public bool Enabled
		{
			// Each boolean getter in this class passes 1, 0 and false, the same 1 and 0 pair that
			// the setters below write.
			get { return GetAttributeBool(ATTRIBUTE_Enabled, 1, 0, false); }
		}

		public uint InitiatorPort
		{
			get { return GetAttributeUInt(ATTRIBUTE_IntrPort); }
		}

		public uint JBOD
		{
			get { return GetAttributeUInt(ATTRIBUTE_Jbod); }
		}

		public string OverallInfo
		{
			get { return GetAttributeString(ATTRIBUTE_OverallInfo); }
		}

		public bool OvPredictFail
		{
			get { return GetAttributeBool(ATTRIBUTE_OvPredictFail, 1, 0, false); }
		}

		public bool OvSwapDetect
		{
			get { return GetAttributeBool(ATTRIBUTE_OvSwapDetect, 1, 0, false); }
		}

		public bool PredictFail
		{
			get { return GetAttributeBool(ATTRIBUTE_PredictFail, 1, 0, false); }
		}

		public bool Reporting
		{
			get { return GetAttributeBool(ATTRIBUTE_Reporting, 1, 0, false); }
		}

		/// <summary>
		/// One of the four writable attributes; the setter writes through SetAttributeBool with the
		/// same 1 and 0 its getter reads with.
		/// </summary>
		public bool RequestEnable
		{
			get { return GetAttributeBool(ATTRIBUTE_RequestEnable, 1, 0, false); }
			set { SetAttributeBool(ATTRIBUTE_RequestEnable, value, 1, 0); }
		}

		public bool RequestPredictFailure
		{
			get { return GetAttributeBool(ATTRIBUTE_RequestPredictFailure, 1, 0, false); }
			set { SetAttributeBool(ATTRIBUTE_RequestPredictFailure, value, 1, 0); }
		}

		public bool RequestSwapClear
		{
			get { return GetAttributeBool(ATTRIBUTE_RequestSwapClear, 1, 0, false); }
			set { SetAttributeBool(ATTRIBUTE_RequestSwapClear, value, 1, 0); }
		}

		public bool RequestVisualIndicator
		{
			get { return GetAttributeBool(ATTRIBUTE_RequestVisualIndicator, 1, 0, false); }
			set { SetAttributeBool(ATTRIBUTE_RequestVisualIndicator, value, 1, 0); }
		}

		public JBODStatus Status
		{
			// The enum cast does not check the value, so an unlisted status number yields a
			// JBODStatus with no named member rather than an exception.
			get { return (JBODStatus) GetAttributeInt(ATTRIBUTE_Status); }
		}

		public uint SubID
		{
			get { return GetAttributeUInt(ATTRIBUTE_SubId); }
		}

		public bool SwapDetected
		{
			get { return GetAttributeBool(ATTRIBUTE_SwapDetected, 1, 0, false); }
		}

		public string VendorInfo
		{
			get { return GetAttributeString(ATTRIBUTE_VendorInfo); }
		}

		public bool VisualIndicator
		{
			get { return GetAttributeBool(ATTRIBUTE_VisualIndicator, 1, 0, false); }
		}

		#endregion
	}
}
