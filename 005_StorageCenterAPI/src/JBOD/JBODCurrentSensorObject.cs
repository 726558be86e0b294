/*
 * Reads the current-sensor records that a storage system reports under the JBOD_MANAGER type with
 * the CurrentSensor subtype, and writes their request fields. Instances come only from the static
 * Get, which finds one sensor by its enclosure number and sensor number, or from the GetBulk
 * overloads, which build one object per XML node list the base bulk query yields. The node list
 * held by the base class is the shared state that every property reads or writes through a named
 * attribute. The sensor number travels under the attribute name CurrSensor, both as a lookup key
 * and as a declared key attribute.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.JBOD
{
    public class JBODCurrentSensorObject : GalnorenObject
    {
        #region Constants

        /// <summary>
        /// The three values go to the base query helpers as separate arguments. Subtype and XML key
        /// match here, but editing one does not update the other.
        /// </summary>
        protected static readonly string OBJECT_TYPE    = "JBOD_MANAGER";
        protected static readonly string OBJECT_SUBTYPE = "CurrentSensor";
        protected static readonly string OBJECT_XML_KEY = "CurrentSensor";

        /// <summary>
        /// Each constant is the literal attribute name its property uses, and the name callers pass
        /// in attribute or filter lists. The sensor number is stored under CurrSensor, not under
        /// the CurrentSensor text used for the subtype and the property.
        /// </summary>
        public static readonly string ATTRIBUTE_Amperage = "Amperage";
        public static readonly string ATTRIBUTE_ArrayIndex1 = "ArrayIndex1";
        public static readonly string ATTRIBUTE_ArrayIndex2 = "ArrayIndex2";
        public static readonly string ATTRIBUTE_CriticalOver = "CriticalOver";
        public static readonly string ATTRIBUTE_CurrSensor = "CurrSensor";
        public static readonly string ATTRIBUTE_ElementSpecificInfo = "ElementSpecificInfo";
        public static readonly string ATTRIBUTE_HighCriticalThreshold = "HighCriticalThreshold";
        public static readonly string ATTRIBUTE_HighWarningThreshold = "HighWarningThreshold";
        public static readonly string ATTRIBUTE_Jbod = "Jbod";
        public static readonly string ATTRIBUTE_MaxAmps = "MaxAmps";
        public static readonly string ATTRIBUTE_MinAmps = "MinAmps";
        public static readonly string ATTRIBUTE_OvPredictFail = "OvPredictFail";
        public static readonly string ATTRIBUTE_OvSwapDetect = "OvSwapDetect";
        public static readonly string ATTRIBUTE_OverallInfo = "OverallInfo";
        public static readonly string ATTRIBUTE_PredictFail = "PredictFail";
        public static readonly string ATTRIBUTE_RequestDisableCommon = "RequestDisableCommon";
        public static readonly string ATTRIBUTE_RequestPredictFailure = "RequestPredictFailure";
        public static readonly string ATTRIBUTE_RequestSwapClear = "RequestSwapClear";
        public static readonly string ATTRIBUTE_RequestVisualIndicator = "RequestVisualIndicator";
        public static readonly string ATTRIBUTE_Status = "Status";
        public static readonly string ATTRIBUTE_SubId = "SubId";
        public static readonly string ATTRIBUTE_SwapDetected = "SwapDetected";
        public static readonly string ATTRIBUTE_TimeDateOfMax = "TimeDateOfMax";
        public static readonly string ATTRIBUTE_TimeDateOfMin = "TimeDateOfMin";
        public static readonly string ATTRIBUTE_VendorInfo = "VendorInfo";
        public static readonly string ATTRIBUTE_VisualIndicator = "VisualIndicator";
        public static readonly string ATTRIBUTE_WarnOver = "WarnOver";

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
        /// Jbod and then CurrSensor identify one sensor. They match the two keys Get builds, so
        /// both places must change together.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            List<string> lResult = new List<string>(2);
            lResult.Add(ATTRIBUTE_Jbod);
            lResult.Add(ATTRIBUTE_CurrSensor);
            return lResult;
        }

        #endregion Overridden functions

        #region Constructor(s)

        /// <summary>
        /// Being private, this constructor limits creation to Get and GetBulk. The node list is
        /// handed to the base class, which the attribute accessors read.
        /// </summary>
        private JBODCurrentSensorObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        #endregion Constructor(s)

        #region Static API

        /// <summary>
        /// Converts both numbers to decimal text, so iJBOD 0 and iCurrentSensor 2 give Jbod "0" and
        /// CurrSensor "2". It hands the keys, the type names and the optional attribute names to
        /// the base fetch. With no attribute names, attributes is an empty array.
        /// </summary>
        public static JBODCurrentSensorObject Get(StorageCenter iSystemCom, uint iJBOD, uint iCurrentSensor, params string[] attributes)
        {
            Dictionary<string, string> lKeys = new Dictionary<string, string>(2);
            lKeys.Add(ATTRIBUTE_Jbod, Convert.ToString(iJBOD));
            lKeys.Add(ATTRIBUTE_CurrSensor, Convert.ToString(iCurrentSensor));

            return GetInternal<JBODCurrentSensorObject>(iSystemCom,
                OBJECT_TYPE,
                OBJECT_SUBTYPE,
                OBJECT_XML_KEY,
                lKeys,
                attributes);
        }

        /// <summary>
        /// Creates one object per node list in the order the base bulk query yields them. If there
        /// are no node lists, the result is an empty list rather than null.
        /// </summary>
        public static List<JBODCurrentSensorObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes,
            Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<JBODCurrentSensorObject> result = new List<JBODCurrentSensorObject>();
            foreach (XmlNodeList lNodeList in GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE,
                OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                result.Add(new JBODCurrentSensorObject(lNodeList));
            }

            return result;
        }

        /// <summary>
        /// Each short overload forwards to the four-argument GetBulk with null attributes, null
        /// filter, and false for iDoAsync unless the caller supplies it.
        /// </summary>
        public static List<JBODCurrentSensorObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        public static List<JBODCurrentSensorObject> GetBulk(StorageCenter iSystemCom,
            Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        public static List<JBODCurrentSensorObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        public static List<JBODCurrentSensorObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        #endregion Static API

        #region Properties

        /// <summary>
        /// Amperage, MaxAmps, MinAmps and both thresholds are read as unsigned integers, with no
        /// scaling applied here. Comparing them against each other is left to the caller.
        /// </summary>
        public uint Amperage
        {
            get { return GetAttributeUInt(ATTRIBUTE_Amperage); }
        }

        public uint ArrayIndex1
        {
            get { return GetAttributeUInt(ATTRIBUTE_ArrayIndex1); }
        }

        public uint ArrayIndex2
        {
            get { return GetAttributeUInt(ATTRIBUTE_ArrayIndex2); }
        }

        public bool CriticalOver
        {
            get { return GetAttributeBool(ATTRIBUTE_CriticalOver); }
        }

        /// <summary>
        /// The sensor number is read from the CurrSensor attribute, the same name Get uses as its
        /// key.
        /// </summary>
        public uint CurrentSensor
        {
            get { return GetAttributeUInt(ATTRIBUTE_CurrSensor); }
        }

        public string ElementSpecificInfo
        {
            get { return GetAttributeString(ATTRIBUTE_ElementSpecificInfo); }
        }

        public uint HighCriticalThreshold
        {
            get { return GetAttributeUInt(ATTRIBUTE_HighCriticalThreshold); }
        }

        public uint HighWarningThreshold
        {
            get { return GetAttributeUInt(ATTRIBUTE_HighWarningThreshold); }
        }

        public uint JBOD
        {
            get { return GetAttributeUInt(ATTRIBUTE_Jbod); }
        }

        public uint MaxAmps
        {
            get { return GetAttributeUInt(ATTRIBUTE_MaxAmps); }
        }

        public uint MinAmps
        {
            get { return GetAttributeUInt(ATTRIBUTE_MinAmps); }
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
        /// The four Request properties are the only writable ones. Each setter stores its bool
        /// through the base accessor under the same attribute name its getter reads.
        /// </summary>
        public bool RequestDisableCommon
        {
            get { return GetAttributeBool(ATTRIBUTE_RequestDisableCommon); }
            set { SetAttributeBool(ATTRIBUTE_RequestDisableCommon, value); }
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
        /// The signed attribute value is cast to JBODStatus, and C# does not check that the number
        /// has a named member.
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

        /// <summary>
        /// Both time-and-date attributes come back as the raw attribute text. They are not parsed
        /// into a DateTime, so callers must interpret the format themselves.
        /// </summary>
        public string TimeDateOfMax
        {
            get { return GetAttributeString(ATTRIBUTE_TimeDateOfMax); }
        }

        public string TimeDateOfMin
        {
            get { return GetAttributeString(ATTRIBUTE_TimeDateOfMin); }
        }

        public string VendorInfo
        {
            get { return GetAttributeString(ATTRIBUTE_VendorInfo); }
        }

        public bool VisualIndicator
        {
            get { return GetAttributeBool(ATTRIBUTE_VisualIndicator); }
        }

        public bool WarnOver
        {
            get { return GetAttributeBool(ATTRIBUTE_WarnOver); }
        }

        #endregion Properties
    }
}
