using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.JBOD
{
    /// <summary>Refer to the Storage Center Object Reference Guide for documentation of this class.</summary>
    public class JBODSCSIPortObject : GalnorenObject
    {
        /// <summary>Used to set all ScsiPort GalnorenObject information. This is used internally by the API to create the GalnorenObject.</summary>
        protected override string GetObjectType()
        {
            // The object type is shared by all the JBOD classes, so the ScsiPort subtype is what
            // identifies this resource.
            return OBJECT_TYPE;
        }

        /// <summary>Used to set all ScsiPort GalnorenObject information. This is used internally by the API to create the GalnorenObject.</summary>
        protected override string GetObjectSubtype()
        {
            // The subtype returned here must stay equal to the one sent in Get and GetBulk.
            return OBJECT_SUBTYPE;
        }

        /// <summary>Used to set all ScsiPort GalnorenObject information. This is used internally by the API to create the GalnorenObject.</summary>
        protected override List<string> GetKeyAttributes()
        {
            // The key is the Jbod and PortXEvr pair, in the same order Get adds them. A new list
            // is built on each call.
            return new List<string>(2) { ATTRIBUTE_Jbod, ATTRIBUTE_PortXEvr };
        }

        /// <summary>
        /// The constructor is private, so instances are created only from node lists returned by
        /// the server.
        /// </summary>
        private JBODSCSIPortObject(XmlNodeList iNodes) : base(iNodes)
        {
        }

        /// <summary>Refer to the Storage Center Object Reference Guide for documentation of this object and its attributes.</summary>
        public static JBODSCSIPortObject Get(StorageCenter iSystemCom, UInt32 iJBOD, UInt32 iPortXEvr, params string[] attributes)
        {
            // The capacity of 2 matches the key pair. Duplicate key names would make Add throw.
            Dictionary<string, string> keyAttributes = new Dictionary<string, string>(2);
            // The enclosure number is sent as a decimal string. For example, 1 becomes "1".
            keyAttributes.Add(ATTRIBUTE_Jbod, Convert.ToString(iJBOD));
            // The PortXEvr value is passed as it stands, in decimal, as the second key.
            keyAttributes.Add(ATTRIBUTE_PortXEvr, Convert.ToString(iPortXEvr));
            // The cast throws instead of returning a mismatched object if the base returns another
            // type.
            return GetInternal<JBODSCSIPortObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, keyAttributes, attributes);
        }

        /// <summary>Refer to the Storage Center Object Reference Guide for documentation of this object and its attributes.</summary>
        public static List<JBODSCSIPortObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            // The list is created before the loop, so an empty response gives an empty list.
            List<JBODSCSIPortObject> retVal = new List<JBODSCSIPortObject>();
            // Each yielded node list describes one SCSI port, and order is kept as yielded.
            foreach (XmlNodeList nodes in GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                // One object is built per node list, with no deduplication by key.
                retVal.Add(new JBODSCSIPortObject(nodes));
            }
            // Each call returns a fresh list that the caller may modify.
            return retVal;
        }

        /// <summary>Refer to the Storage Center Object Reference Guide for documentation of this object and its attributes.</summary>
        public static List<JBODSCSIPortObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            // This requests every attribute with no filter. Only this overload lets the caller
            // choose iDoAsync.
            return GetBulk(iSystemCom, (string[])null, (Dictionary<string, string>)null, iDoAsync);
        }

        /// <summary>Refer to the Storage Center Object Reference Guide for documentation of this object and its attributes.</summary>
        public static List<JBODSCSIPortObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            // Filtered queries here are always run with iDoAsync set to false.
            return GetBulk(iSystemCom, (string[])null, iFilter, false);
        }

        /// <summary>Refer to the Storage Center Object Reference Guide for documentation of this object and its attributes.</summary>
        public static List<JBODSCSIPortObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            // Properties backed by attributes that were not requested read the absent-value result
            // of GetAttribute.
            return GetBulk(iSystemCom, iAttributes, (Dictionary<string, string>)null, false);
        }

        /// <summary>Refer to the Storage Center Object Reference Guide for documentation of this object and its attributes.</summary>
        public static List<JBODSCSIPortObject> GetBulk(StorageCenter iSystemCom)
        {
            // This is the broadest query: no attribute selection, no filter and no async.
            return GetBulk(iSystemCom, (string[])null, (Dictionary<string, string>)null, false);
        }

        /// <summary>Static string to represent the ObjectType of this object.</summary>
        protected static readonly string OBJECT_TYPE = "JBOD_MANAGER";

        /// <summary>Static string to represent the ObjectSubtype of this object.</summary>
        protected static readonly string OBJECT_SUBTYPE = "ScsiPort";

        /// <summary>Static string to represent the XML key of this object.</summary>
        protected static readonly string OBJECT_XML_KEY = OBJECT_SUBTYPE;

        /// <summary>Static string to define the attribute ArrayIndex1, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_ArrayIndex1 = "ArrayIndex1";

        /// <summary>Static string to define the attribute ArrayIndex2, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_ArrayIndex2 = "ArrayIndex2";

        /// <summary>Static string to define the attribute Disabled, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_Disabled = "Disabled";

        /// <summary>Static string to define the attribute ElementSpecificInfo, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_ElementSpecificInfo = "ElementSpecificInfo";

        /// <summary>Static string to define the attribute Jbod, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_Jbod = "Jbod";

        /// <summary>Static string to define the attribute LossOfLink, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_LossOfLink = "LossOfLink";

        /// <summary>Static string to define the attribute OvPredictFail, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_OvPredictFail = "OvPredictFail";

        /// <summary>Static string to define the attribute OvSwapDetect, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_OvSwapDetect = "OvSwapDetect";

        /// <summary>Static string to define the attribute OverallInfo, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_OverallInfo = "OverallInfo";

        /// <summary>Static string to define the attribute PortXEvr, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_PortXEvr = "PortXEvr";

        /// <summary>Static string to define the attribute PredictFail, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_PredictFail = "PredictFail";

        /// <summary>Static string to define the attribute Reporting, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_Reporting = "Reporting";

        /// <summary>Static string to define the attribute RequestDisable, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_RequestDisable = "RequestDisable";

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

        /// <summary>Static string to define the attribute VisualIndicator, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_VisualIndicator = "VisualIndicator";

        /// <summary>Static string to define the attribute XmitterFail, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_XmitterFail = "XmitterFail";

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public UInt32 ArrayIndex1 { get { return GetAttributeUInt(ATTRIBUTE_ArrayIndex1); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public UInt32 ArrayIndex2 { get { return GetAttributeUInt(ATTRIBUTE_ArrayIndex2); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public bool Disabled { get { return GetAttributeBool(ATTRIBUTE_Disabled, 1, 0, false); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public String ElementSpecificInfo { get { return GetAttributeString(ATTRIBUTE_ElementSpecificInfo); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public UInt32 JBOD { get { return GetAttributeUInt(ATTRIBUTE_Jbod); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public bool LossOfLink { get { return GetAttributeBool(ATTRIBUTE_LossOfLink, 1, 0, false); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public string OverallInfo { get { return GetAttributeString(ATTRIBUTE_OverallInfo); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public bool OvPredictFail { get { return GetAttributeBool(ATTRIBUTE_OvPredictFail, 1, 0, false); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public bool OvSwapDetect { get { return GetAttributeBool(ATTRIBUTE_OvSwapDetect, 1, 0, false); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public UInt32 PortXEvr { get { return GetAttributeUInt(ATTRIBUTE_PortXEvr); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public bool PredictFail { get { return GetAttributeBool(ATTRIBUTE_PredictFail, 1, 0, false); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public bool Reporting { get { return GetAttributeBool(ATTRIBUTE_Reporting, 1, 0, false); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public bool RequestDisable { get { return GetAttributeBool(ATTRIBUTE_RequestDisable, 1, 0, false); } set { SetAttributeBool(ATTRIBUTE_RequestDisable, value, 1, 0); } }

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
		public bool VisualIndicator { get { return GetAttributeBool(ATTRIBUTE_VisualIndicator, 1, 0, false); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public bool XmitterFail { get { return GetAttributeBool(ATTRIBUTE_XmitterFail, 1, 0, false); } }
    }
}
