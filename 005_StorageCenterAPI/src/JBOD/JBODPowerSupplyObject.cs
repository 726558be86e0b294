using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.JBOD
{
    /// <summary>Refer to the Storage Center Object Reference Guide for documentation of this class.</summary>
    public class JBODPowerSupplyObject : GalnorenObject
    {
        /// <summary>Used to set all PowerSupply GalnorenObject information. This is used internally by the API to create the GalnorenObject.</summary>
        protected override string GetObjectType()
        {
            // Every class in this folder returns the same object type, so instances are told apart
            // by the subtype and the key attributes, not by this value.
            return OBJECT_TYPE;
        }

        /// <summary>Used to set all PowerSupply GalnorenObject information. This is used internally by the API to create the GalnorenObject.</summary>
        protected override string GetObjectSubtype()
        {
            // The subtype returned here must match the OBJECT_SUBTYPE that Get and GetBulk pass to
            // the server. Otherwise an object built from a response would describe a different
            // resource than the one that was queried.
            return OBJECT_SUBTYPE;
        }

        /// <summary>Used to set all PowerSupply GalnorenObject information. This is used internally by the API to create the GalnorenObject.</summary>
        protected override List<string> GetKeyAttributes()
        {
            // The key attributes are the Jbod and PowerSupply pair, in the same order Get adds
            // them. Each call builds a new list, so a caller that changes the returned list leaves
            // later calls unaffected.
            return new List<string>(2) { ATTRIBUTE_Jbod, ATTRIBUTE_PowerSupply };
        }

        /// <summary>
        /// The constructor is private, so instances come only from the Get and GetBulk paths in
        /// this class. Each one wraps the XML nodes of a single power supply as returned by the
        /// server.
        /// </summary>
        private JBODPowerSupplyObject(XmlNodeList iNodes) : base(iNodes)
        {
        }

        /// <summary>Refer to the Storage Center Object Reference Guide for documentation of this object and its attributes.</summary>
        public static JBODPowerSupplyObject Get(StorageCenter iSystemCom, UInt32 iJBOD, UInt32 iPowerSupply, params string[] attributes)
        {
            // The capacity of 2 matches the two key attributes below. Dictionary.Add throws on a
            // duplicate key, so the two names must stay distinct.
            Dictionary<string, string> keyAttributes = new Dictionary<string, string>(2);
            // The numbers are sent as decimal strings. For example, enclosure 3 becomes "3". A
            // UInt32 has no sign, so no minus sign can appear.
            keyAttributes.Add(ATTRIBUTE_Jbod, Convert.ToString(iJBOD));
            // Together with the Jbod value, this identifies one power supply. Passing only one of
            // the two keys is not possible through this method.
            keyAttributes.Add(ATTRIBUTE_PowerSupply, Convert.ToString(iPowerSupply));
            // GetInternal is generic over this type, but its result is still cast. If the base
            // ever returned another subtype, the cast would throw InvalidCastException rather than
            // hand back a wrong object.
            return GetInternal<JBODPowerSupplyObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, keyAttributes, attributes);
        }

        /// <summary>Refer to the Storage Center Object Reference Guide for documentation of this object and its attributes.</summary>
        public static List<JBODPowerSupplyObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            // The list is created before the loop, so an empty server response yields an empty
            // list, never null.
            List<JBODPowerSupplyObject> retVal = new List<JBODPowerSupplyObject>();
            // Each item yielded is the node list of one power supply. Whether the work runs
            // asynchronously is decided inside GetBulkInternal by iDoAsync; this method always
            // returns the finished list.
            foreach (XmlNodeList nodes in GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                // One object is built per yielded node list, so the list keeps the order in which
                // GetBulkInternal yields them.
                retVal.Add(new JBODPowerSupplyObject(nodes));
            }
            // The caller owns the returned list, which is newly created on every call.
            return retVal;
        }

        /// <summary>Refer to the Storage Center Object Reference Guide for documentation of this object and its attributes.</summary>
        public static List<JBODPowerSupplyObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            // This is the only convenience overload that lets the caller choose iDoAsync. It
            // passes null for both the attribute list and the filter, which means no attribute
            // selection and no filtering are requested.
            return GetBulk(iSystemCom, (string[])null, (Dictionary<string, string>)null, iDoAsync);
        }

        /// <summary>Refer to the Storage Center Object Reference Guide for documentation of this object and its attributes.</summary>
        public static List<JBODPowerSupplyObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            // The casts pick the four-argument overload unambiguously when null is passed.
            // Filtered queries through this overload always run with iDoAsync set to false.
            return GetBulk(iSystemCom, (string[])null, iFilter, false);
        }

        /// <summary>Refer to the Storage Center Object Reference Guide for documentation of this object and its attributes.</summary>
        public static List<JBODPowerSupplyObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            // Only the named attributes are requested. A property whose attribute was not
            // requested reads whatever GetAttribute returns for an absent value.
            return GetBulk(iSystemCom, iAttributes, (Dictionary<string, string>)null, false);
        }

        /// <summary>Refer to the Storage Center Object Reference Guide for documentation of this object and its attributes.</summary>
        public static List<JBODPowerSupplyObject> GetBulk(StorageCenter iSystemCom)
        {
            // This requests everything, with no filter and no async, and is the widest query these
            // overloads offer.
            return GetBulk(iSystemCom, (string[])null, (Dictionary<string, string>)null, false);
        }

        /// <summary>Static string to represent the ObjectType of this object.</summary>
        protected static readonly string OBJECT_TYPE = "JBOD_MANAGER";

        /// <summary>Static string to represent the ObjectSubtype of this object.</summary>
        protected static readonly string OBJECT_SUBTYPE = "PowerSupply";

        /// <summary>Static string to represent the XML key of this object.</summary>
        protected static readonly string OBJECT_XML_KEY = OBJECT_SUBTYPE;

        /// <summary>Static string to define the attribute AcFailure, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_AcFailure = "AcFailure";

        /// <summary>Static string to define the attribute ArrayIndex1, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_ArrayIndex1 = "ArrayIndex1";

        /// <summary>Static string to define the attribute ArrayIndex2, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_ArrayIndex2 = "ArrayIndex2";

        /// <summary>Static string to define the attribute DcFailure, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_DcFailure = "DcFailure";

        /// <summary>Static string to define the attribute DcOvrCurr, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_DcOvrCurr = "DcOvrCurr";

        /// <summary>Static string to define the attribute DcOvrVolt, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_DcOvrVolt = "DcOvrVolt";

        /// <summary>Static string to define the attribute DcUndrVolt, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_DcUndrVolt = "DcUndrVolt";

        /// <summary>Static string to define the attribute ElementSpecificInfo, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_ElementSpecificInfo = "ElementSpecificInfo";

        /// <summary>Static string to define the attribute Failure, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_Failure = "Failure";

        /// <summary>Static string to define the attribute HiTempFail, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_HiTempFail = "HiTempFail";

        /// <summary>Static string to define the attribute HiTempWarn, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_HiTempWarn = "HiTempWarn";

        /// <summary>Static string to define the attribute Jbod, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_Jbod = "Jbod";

        /// <summary>Static string to define the attribute Off, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_Off = "Off";

        /// <summary>Static string to define the attribute OnRequestd, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_OnRequestd = "OnRequestd";

        /// <summary>Static string to define the attribute OvPredictFail, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_OvPredictFail = "OvPredictFail";

        /// <summary>Static string to define the attribute OvSwapDetect, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_OvSwapDetect = "OvSwapDetect";

        /// <summary>Static string to define the attribute OverallInfo, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_OverallInfo = "OverallInfo";

        /// <summary>Static string to define the attribute Position, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_Position = "Position";

        /// <summary>Static string to define the attribute PowerSupply, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_PowerSupply = "PowerSupply";

        /// <summary>Static string to define the attribute PredictFail, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_PredictFail = "PredictFail";

        /// <summary>Static string to define the attribute RequestFailureIndicator, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_RequestFailureIndicator = "RequestFailureIndicator";

        /// <summary>Static string to define the attribute RequestPowerOn, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_RequestPowerOn = "RequestPowerOn";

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

        /// <summary>Static string to define the attribute VendorInfo, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_VendorInfo = "VendorInfo";

        /// <summary>Static string to define the attribute VisualOn, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_VisualOn = "VisualOn";

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public bool ACFailure { get { return GetAttributeBool(ATTRIBUTE_AcFailure, 1, 0, false); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public UInt32 ArrayIndex1 { get { return GetAttributeUInt(ATTRIBUTE_ArrayIndex1); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public UInt32 ArrayIndex2 { get { return GetAttributeUInt(ATTRIBUTE_ArrayIndex2); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public bool DCFailure { get { return GetAttributeBool(ATTRIBUTE_DcFailure, 1, 0, false); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public bool DCOverCurrent { get { return GetAttributeBool(ATTRIBUTE_DcOvrCurr, 1, 0, false); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public bool DCOverVoltage { get { return GetAttributeBool(ATTRIBUTE_DcOvrVolt, 1, 0, false); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public bool DCUnderVoltage { get { return GetAttributeBool(ATTRIBUTE_DcUndrVolt, 1, 0, false); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public String ElementSpecificInfo { get { return GetAttributeString(ATTRIBUTE_ElementSpecificInfo); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public bool Failure { get { return GetAttributeBool(ATTRIBUTE_Failure, 1, 0, false); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public bool HighTempFailure { get { return GetAttributeBool(ATTRIBUTE_HiTempFail, 1, 0, false); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public bool HighTempWarning { get { return GetAttributeBool(ATTRIBUTE_HiTempWarn, 1, 0, false); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public UInt32 JBOD { get { return GetAttributeUInt(ATTRIBUTE_Jbod); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public bool Off { get { return GetAttributeBool(ATTRIBUTE_Off, 1, 0, false); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public bool OnRequested { get { return GetAttributeBool(ATTRIBUTE_OnRequestd, 1, 0, false); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public string OverallInfo { get { return GetAttributeString(ATTRIBUTE_OverallInfo); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public bool OvPredictFail { get { return GetAttributeBool(ATTRIBUTE_OvPredictFail, 1, 0, false); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public bool OvSwapDetect { get { return GetAttributeBool(ATTRIBUTE_OvSwapDetect, 1, 0, false); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public UInt32 Position { get { return GetAttributeUInt(ATTRIBUTE_Position); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public UInt32 PowerSupply { get { return GetAttributeUInt(ATTRIBUTE_PowerSupply); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public bool PredictFail { get { return GetAttributeBool(ATTRIBUTE_PredictFail, 1, 0, false); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public bool RequestFailureIndicator { get { return GetAttributeBool(ATTRIBUTE_RequestFailureIndicator, 1, 0, false); } set { SetAttributeBool(ATTRIBUTE_RequestFailureIndicator, value, 1, 0); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public bool RequestPowerOn { get { return GetAttributeBool(ATTRIBUTE_RequestPowerOn, 1, 0, false); } set { SetAttributeBool(ATTRIBUTE_RequestPowerOn, value, 1, 0); } }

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
		public String VendorInfo { get { return GetAttributeString(ATTRIBUTE_VendorInfo); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public bool VisualOn { get { return GetAttributeBool(ATTRIBUTE_VisualOn, 1, 0, false); } }
    }
}
