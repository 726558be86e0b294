using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.JBOD
{
    /// <summary>Refer to the Storage Center Object Reference Guide for documentation of this class.</summary>
    public class JBODTargetPortObject : GalnorenObject
    {
        /// <summary>Used to set all JBODTargetPorts GalnorenObject information. This is used internally by the API to create the GalnorenObject.</summary>
        protected override string GetObjectType()
        {
            // JBOD_MANAGER is shared with the other JBOD classes, and the subtype is what selects
            // target ports.
            return OBJECT_TYPE;
        }

        /// <summary>Used to set all JBODTargetPorts GalnorenObject information. This is used internally by the API to create the GalnorenObject.</summary>
        protected override string GetObjectSubtype()
        {
            // This subtype must match OBJECT_SUBTYPE as used in the queries below.
            return OBJECT_SUBTYPE;
        }

        /// <summary>Used to set all JBODTargetPorts GalnorenObject information. This is used internally by the API to create the GalnorenObject.</summary>
        protected override List<string> GetKeyAttributes()
        {
            // The key is the Jbod and TgtPort pair. It must stay in step with the keys that Get
            // adds.
            return new List<string>(2) { ATTRIBUTE_Jbod, ATTRIBUTE_TgtPort };
        }

        /// <summary>
        /// The constructor is private, so instances come only from this class's query methods.
        /// </summary>
        private JBODTargetPortObject(XmlNodeList iNodes) : base(iNodes)
        {
        }

        /// <summary>Refer to the Storage Center Object Reference Guide for documentation of this object and its attributes.</summary>
        public static JBODTargetPortObject Get(StorageCenter iSystemCom, UInt32 iJBOD, UInt32 iTargetPort, params string[] attributes)
        {
            // The capacity matches the two keys. Add throws if a name repeats.
            Dictionary<string, string> keyAttributes = new Dictionary<string, string>(2);
            // The enclosure number is sent as a decimal string. For example, 4 becomes "4".
            keyAttributes.Add(ATTRIBUTE_Jbod, Convert.ToString(iJBOD));
            // The iTargetPort parameter is stored under the TgtPort attribute name, which the
            // server uses as the key.
            keyAttributes.Add(ATTRIBUTE_TgtPort, Convert.ToString(iTargetPort));
            // The cast throws on a type mismatch rather than returning a wrong object.
            return GetInternal<JBODTargetPortObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, keyAttributes, attributes);
        }

        /// <summary>Refer to the Storage Center Object Reference Guide for documentation of this object and its attributes.</summary>
        public static List<JBODTargetPortObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            // An empty response yields an empty list, never null.
            List<JBODTargetPortObject> retVal = new List<JBODTargetPortObject>();
            // Each yielded node list describes one target port, and the order follows
            // GetBulkInternal.
            foreach (XmlNodeList nodes in GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                // One object is built per node list, with nothing merged or skipped here.
                retVal.Add(new JBODTargetPortObject(nodes));
            }
            // A new list is returned on every call, and the caller owns it.
            return retVal;
        }

        /// <summary>Refer to the Storage Center Object Reference Guide for documentation of this object and its attributes.</summary>
        public static List<JBODTargetPortObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            // Only this overload forwards iDoAsync. Attributes and filter are both left null.
            return GetBulk(iSystemCom, (string[])null, (Dictionary<string, string>)null, iDoAsync);
        }

        /// <summary>Refer to the Storage Center Object Reference Guide for documentation of this object and its attributes.</summary>
        public static List<JBODTargetPortObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            // This filtered query always runs with iDoAsync set to false.
            return GetBulk(iSystemCom, (string[])null, iFilter, false);
        }

        /// <summary>Refer to the Storage Center Object Reference Guide for documentation of this object and its attributes.</summary>
        public static List<JBODTargetPortObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            // Unrequested attributes read as the absent value from GetAttribute.
            return GetBulk(iSystemCom, iAttributes, (Dictionary<string, string>)null, false);
        }

        /// <summary>Refer to the Storage Center Object Reference Guide for documentation of this object and its attributes.</summary>
        public static List<JBODTargetPortObject> GetBulk(StorageCenter iSystemCom)
        {
            // This is an unfiltered, full-attribute, non-async query.
            return GetBulk(iSystemCom, (string[])null, (Dictionary<string, string>)null, false);
        }

        /// <summary>Static string to represent the ObjectType of this object.</summary>
        protected static readonly string OBJECT_TYPE = "JBOD_MANAGER";

        /// <summary>Static string to represent the ObjectSubtype of this object.</summary>
        protected static readonly string OBJECT_SUBTYPE = "JBODTargetPorts";

        /// <summary>Static string to represent the XML key of this object.</summary>
        protected static readonly string OBJECT_XML_KEY = OBJECT_SUBTYPE;

        /// <summary>Static string to define the attribute ArrayIndex1, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_ArrayIndex1 = "ArrayIndex1";

        /// <summary>Static string to define the attribute ArrayIndex2, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_ArrayIndex2 = "ArrayIndex2";

        /// <summary>Static string to define the attribute ElementSpecificInfo, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_ElementSpecificInfo = "ElementSpecificInfo";

        /// <summary>Static string to define the attribute Enabled, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_Enabled = "Enabled";

        /// <summary>Static string to define the attribute Jbod, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_Jbod = "Jbod";

        /// <summary>Static string to define the attribute OvPredictFail, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_OvPredictFail = "OvPredictFail";

        /// <summary>Static string to define the attribute OvSwapDetect, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_OvSwapDetect = "OvSwapDetect";

        /// <summary>Static string to define the attribute OverallInfo, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_OverallInfo = "OverallInfo";

        /// <summary>Static string to define the attribute PredictFail, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_PredictFail = "PredictFail";

        /// <summary>Static string to define the attribute Reporting, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_Reporting = "Reporting";

        /// <summary>Static string to define the attribute RequestEnable, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_RequestEnable = "RequestEnable";

        /// <summary>Static string to define the attribute RequestPredictFailure, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_RequestPredictFailure = "RequestPredictFailure";

        /// <summary>Static string to define the attribute RequestSwapClear, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_RequestSwapClear = "RequestSwapClear";

        /// <summary>Static string to define the attribute RequestVisualIndicator, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_RequestVisualIndicator = "RequestVisualIndicator";

        /// <summary>Static string to define the attribute Status, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_Status = "Status";

        /// <summary>Static string to define the attribute SubId, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_SubId = "SubId";

        /// <summary>Static string to define the attribute SwapDetected, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_SwapDetected = "SwapDetected";

        /// <summary>Static string to define the attribute TgtPort, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_TgtPort = "TgtPort";

        /// <summary>Static string to define the attribute VendorInfo, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_VendorInfo = "VendorInfo";

        /// <summary>Static string to define the attribute VisualIndicator, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_VisualIndicator = "VisualIndicator";

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public UInt32 ArrayIndex1 { get { return GetAttributeUInt(ATTRIBUTE_ArrayIndex1); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public UInt32 ArrayIndex2 { get { return GetAttributeUInt(ATTRIBUTE_ArrayIndex2); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public String ElementSpecificInfo { get { return GetAttributeString(ATTRIBUTE_ElementSpecificInfo); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public bool Enabled { get { return GetAttributeBool(ATTRIBUTE_Enabled, 1, 0, false); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public UInt32 JBOD { get { return GetAttributeUInt(ATTRIBUTE_Jbod); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public string OverallInfo { get { return GetAttributeString(ATTRIBUTE_OverallInfo); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public bool OvPredictFail { get { return GetAttributeBool(ATTRIBUTE_OvPredictFail, 1, 0, false); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public bool OvSwapDetect { get { return GetAttributeBool(ATTRIBUTE_OvSwapDetect, 1, 0, false); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public bool PredictFail { get { return GetAttributeBool(ATTRIBUTE_PredictFail, 1, 0, false); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public bool Reporting { get { return GetAttributeBool(ATTRIBUTE_Reporting, 1, 0, false); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public bool RequestEnable { get { return GetAttributeBool(ATTRIBUTE_RequestEnable, 1, 0, false); } set { SetAttributeBool(ATTRIBUTE_RequestEnable, value, 1, 0); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public bool RequestPredictFailure { get { return GetAttributeBool(ATTRIBUTE_RequestPredictFailure, 1, 0, false); } set { SetAttributeBool(ATTRIBUTE_RequestPredictFailure, value, 1, 0); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public bool RequestSwapClear { get { return GetAttributeBool(ATTRIBUTE_RequestSwapClear, 1, 0, false); } set { SetAttributeBool(ATTRIBUTE_RequestSwapClear, value, 1, 0); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public bool RequestVisualIndicator { get { return GetAttributeBool(ATTRIBUTE_RequestVisualIndicator, 1, 0, false); } set { SetAttributeBool(ATTRIBUTE_RequestVisualIndicator, value, 1, 0); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public JBODStatus Status { get { return (JBODStatus)GetAttributeInt(ATTRIBUTE_Status); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public UInt32 SubID { get { return GetAttributeUInt(ATTRIBUTE_SubId); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public bool SwapDetected { get { return GetAttributeBool(ATTRIBUTE_SwapDetected, 1, 0, false); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public UInt32 TargetPort { get { return GetAttributeUInt(ATTRIBUTE_TgtPort); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public String VendorInfo { get { return GetAttributeString(ATTRIBUTE_VendorInfo); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public bool VisualIndicator { get { return GetAttributeBool(ATTRIBUTE_VisualIndicator, 1, 0, false); } }
    }
}
