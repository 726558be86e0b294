/*
 * Reads the cooling-element records that a storage system reports under the JBOD_MANAGER type with
 * the Cooling subtype, and writes their request fields. Callers get instances only through the
 * static Get, which addresses one element by its enclosure and cooling numbers, or through the
 * GetBulk overloads, which wrap each XML node list the base bulk query yields. Each instance keeps
 * the node list given to its private constructor. Every property reads or writes one named
 * attribute through the base class accessors. The Jbod and Cooling names act both as the lookup
 * keys in Get and as the key attributes the base class asks for.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.JBOD
{
    public class JBODCoolingObject : GalnorenObject
    {
        #region Constants

        /// <summary>
        /// Type, subtype and XML key are passed together to the base query helpers. The subtype and
        /// XML key hold the same text, but they are separate arguments, so changing one leaves the
        /// other as it is.
        /// </summary>
        protected static readonly string OBJECT_TYPE    = "JBOD_MANAGER";
        protected static readonly string OBJECT_SUBTYPE = "Cooling";
        protected static readonly string OBJECT_XML_KEY = "Cooling";

        /// <summary>
        /// Each ATTRIBUTE_ value is the exact attribute name that its property reads. Callers also
        /// pass these names in the attributes or filter arguments, so renaming one changes both
        /// what is requested and what is read back.
        /// </summary>
        public static readonly string ATTRIBUTE_ArrayIndex1 = "ArrayIndex1";
        public static readonly string ATTRIBUTE_ArrayIndex2 = "ArrayIndex2";
        public static readonly string ATTRIBUTE_Cooling = "Cooling";
        public static readonly string ATTRIBUTE_ElementSpecificInfo = "ElementSpecificInfo";
        public static readonly string ATTRIBUTE_FailureIdentifier = "FailureIdentifier";
        public static readonly string ATTRIBUTE_FanRPMSpeed = "FanRPMSpeed";
        public static readonly string ATTRIBUTE_FanSpeedCodeActual = "FanSpeedCodeActual";
        public static readonly string ATTRIBUTE_IsOff = "IsOff";
        public static readonly string ATTRIBUTE_Jbod = "Jbod";
        public static readonly string ATTRIBUTE_OnRequested = "OnRequested";
        public static readonly string ATTRIBUTE_OvPredictFail = "OvPredictFail";
        public static readonly string ATTRIBUTE_OvSwapDetect = "OvSwapDetect";
        public static readonly string ATTRIBUTE_OverallInfo = "OverallInfo";
        public static readonly string ATTRIBUTE_PredictFail = "PredictFail";
        public static readonly string ATTRIBUTE_RequestFailureIndicator = "RequestFailureIndicator";
        public static readonly string ATTRIBUTE_RequestFanSpeedCode = "RequestFanSpeedCode";
        public static readonly string ATTRIBUTE_RequestPowerOn = "RequestPowerOn";
        public static readonly string ATTRIBUTE_RequestPredictFailure = "RequestPredictFailure";
        public static readonly string ATTRIBUTE_RequestSwapClear = "RequestSwapClear";
        public static readonly string ATTRIBUTE_RequestVisualIndicator = "RequestVisualIndicator";
        public static readonly string ATTRIBUTE_Status = "Status";
        public static readonly string ATTRIBUTE_SubId = "SubId";
        public static readonly string ATTRIBUTE_SwapDetected = "SwapDetected";
        public static readonly string ATTRIBUTE_VendorInfo = "VendorInfo";
        public static readonly string ATTRIBUTE_VisualIndicator = "VisualIndicator";

        #endregion Constants

        #region Overridden functions

        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Jbod first, then Cooling, identify one cooling element. These are the same two names Get
        /// puts in its key dictionary, so a change here should be matched there.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            List<string> lResult = new List<string>(2);
            lResult.Add(ATTRIBUTE_Jbod);
            lResult.Add(ATTRIBUTE_Cooling);
            return lResult;
        }

        #endregion Overridden functions

        #region Constructor(s)

        /// <summary>
        /// Being private, this constructor leaves Get and GetBulk as the only way to obtain an
        /// instance. The node list goes straight to the base class, whose attribute accessors then
        /// read it.
        /// </summary>
        private JBODCoolingObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        #endregion Constructor(s)

        #region Static API

        /// <summary>
        /// Builds the two-key lookup from the numbers as decimal text, so iJBOD 1 and iCooling 3
        /// give Jbod "1" and Cooling "3". It passes the keys to the base fetch together with the
        /// type names and any attribute names. When no attribute names are given, attributes is an
        /// empty array, not null.
        /// </summary>
        public static JBODCoolingObject Get(StorageCenter iSystemCom, uint iJBOD, uint iCooling, params string[] attributes)
        {
            Dictionary<string, string> lKeys = new Dictionary<string, string>(2);
            lKeys.Add(ATTRIBUTE_Jbod, Convert.ToString(iJBOD));
            lKeys.Add(ATTRIBUTE_Cooling, Convert.ToString(iCooling));

            return GetInternal<JBODCoolingObject>(iSystemCom,
                OBJECT_TYPE,
                OBJECT_SUBTYPE,
                OBJECT_XML_KEY,
                lKeys,
                attributes);
        }

        /// <summary>
        /// Wraps each node list from the base bulk query in a new object, in the order the query
        /// yields them. If the query yields nothing, the result is an empty list, not null.
        /// </summary>
        public static List<JBODCoolingObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes,
            Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<JBODCoolingObject> result = new List<JBODCoolingObject>();
            foreach (XmlNodeList lNodeList in GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE,
                OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                result.Add(new JBODCoolingObject(lNodeList));
            }

            return result;
        }

        /// <summary>
        /// The shorter overloads fill each omitted argument with null for attributes and filter,
        /// and with false for iDoAsync unless it is given. All of them end in the four-argument
        /// GetBulk above.
        /// </summary>
        public static List<JBODCoolingObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        public static List<JBODCoolingObject> GetBulk(StorageCenter iSystemCom,
            Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        public static List<JBODCoolingObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        public static List<JBODCoolingObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        #endregion Static API

        #region Properties

        public uint ArrayIndex1
        {
            get { return GetAttributeUInt(ATTRIBUTE_ArrayIndex1); }
        }

        public uint ArrayIndex2
        {
            get { return GetAttributeUInt(ATTRIBUTE_ArrayIndex2); }
        }

        public uint Cooling
        {
            get { return GetAttributeUInt(ATTRIBUTE_Cooling); }
        }

        public string ElementSpecificInfo
        {
            get { return GetAttributeString(ATTRIBUTE_ElementSpecificInfo); }
        }

        public bool FailureIdentifier
        {
            get { return GetAttributeBool(ATTRIBUTE_FailureIdentifier); }
        }

        public uint FanRPMSpeed
        {
            get { return GetAttributeUInt(ATTRIBUTE_FanRPMSpeed); }
        }

        /// <summary>
        /// The unsigned attribute value is cast straight to FanSpeedCode. A C# enum cast does not
        /// check the value, so a number with no named member comes back unchanged as that number.
        /// </summary>
        public FanSpeedCode FanSpeedCodeActual
        {
            get { return (FanSpeedCode)GetAttributeUInt(ATTRIBUTE_FanSpeedCodeActual); }
        }

        public bool IsOff
        {
            get { return GetAttributeBool(ATTRIBUTE_IsOff); }
        }

        public uint JBOD
        {
            get { return GetAttributeUInt(ATTRIBUTE_Jbod); }
        }

        public bool OnRequested
        {
            get { return GetAttributeBool(ATTRIBUTE_OnRequested); }
        }

        public string OverallInfo
        {
            get { return GetAttributeString(ATTRIBUTE_OverallInfo); }
        }

        public bool OvPredictFail
        {
            get { return GetAttributeBool(ATTRIBUTE_OvPredictFail); }
        }

        public bool OvSwapDetect
        {
            get { return GetAttributeBool(ATTRIBUTE_OvSwapDetect); }
        }

        public bool PredictFail
        {
            get { return GetAttributeBool(ATTRIBUTE_PredictFail); }
        }

        /// <summary>
        /// Only the Request properties have setters. Each setter stores its value through the base
        /// accessor under the same attribute name that its getter reads.
        /// </summary>
        public bool RequestFailureIndicator
        {
            get { return GetAttributeBool(ATTRIBUTE_RequestFailureIndicator); }
            set { SetAttributeBool(ATTRIBUTE_RequestFailureIndicator, value); }
        }

        /// <summary>
        /// Unlike FanSpeedCodeActual, this property uses the signed int accessors both ways: the
        /// enum is cast to int on write and back to the enum on read.
        /// </summary>
        public FanSpeedCode RequestFanSpeedCode
        {
            get { return (FanSpeedCode)GetAttributeInt(ATTRIBUTE_RequestFanSpeedCode); }
            set { SetAttributeInt(ATTRIBUTE_RequestFanSpeedCode, (int)value); }
        }

        public bool RequestPowerOn
        {
            get { return GetAttributeBool(ATTRIBUTE_RequestPowerOn); }
            set { SetAttributeBool(ATTRIBUTE_RequestPowerOn, value); }
        }

        public bool RequestPredictFailure
        {
            get { return GetAttributeBool(ATTRIBUTE_RequestPredictFailure); }
            set { SetAttributeBool(ATTRIBUTE_RequestPredictFailure, value); }
        }

        public bool RequestSwapClear
        {
            get { return GetAttributeBool(ATTRIBUTE_RequestSwapClear); }
            set { SetAttributeBool(ATTRIBUTE_RequestSwapClear, value); }
        }

        public bool RequestVisualIndicator
        {
            get { return GetAttributeBool(ATTRIBUTE_RequestVisualIndicator); }
            set { SetAttributeBool(ATTRIBUTE_RequestVisualIndicator, value); }
        }

        /// <summary>
        /// Status is read as a signed int and cast to JBODStatus without a range check.
        /// </summary>
        public JBODStatus Status
        {
            get { return (JBODStatus)GetAttributeInt(ATTRIBUTE_Status); }
        }

        public uint SubID
        {
            get { return GetAttributeUInt(ATTRIBUTE_SubId); }
        }

        public bool SwapDetected
        {
            get { return GetAttributeBool(ATTRIBUTE_SwapDetected); }
        }

        public string VendorInfo
        {
            get { return GetAttributeString(ATTRIBUTE_VendorInfo); }
        }

        public bool VisualIndicator
        {
            get { return GetAttributeBool(ATTRIBUTE_VisualIndicator); }
        }

        #endregion Properties
    }
}
