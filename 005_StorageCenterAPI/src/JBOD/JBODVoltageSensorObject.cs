using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.JBOD
{
    /// <summary>
    /// One voltage sensor in an enclosure, identified by the pair of enclosure number and sensor
    /// number. Values reflect the last fetch.
    /// </summary>
    public class JBODVoltageSensorObject : GalnorenObject
    {
        #region Constants

        /// <summary>
        ///     The Galnoren object type of this class
        /// </summary>
        protected static readonly string OBJECT_TYPE = "JBOD_MANAGER";

        /// <summary>
        ///     The Galnoren object subtype of this class
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE = "VoltageSensor";

        /// <summary>
        ///     The XML object key to obtain the XML nodes of the object from the overall XML
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = OBJECT_SUBTYPE;

        #endregion

        #region Class Attributes

        /// <summary>
        /// These names must match the attribute names the management service uses in its XML.
        /// Renaming a value here breaks both reads and filter keys that use it.
        /// </summary>
        public static readonly string ATTRIBUTE_ArrayIndex1 = "ArrayIndex1";
        public static readonly string ATTRIBUTE_ArrayIndex2 = "ArrayIndex2";
        public static readonly string ATTRIBUTE_CriticalOver = "CriticalOver";
        public static readonly string ATTRIBUTE_CriticalUnder = "CriticalUnder";
        public static readonly string ATTRIBUTE_ElementSpecificInfo = "ElementSpecificInfo";
        public static readonly string ATTRIBUTE_HighCriticalThreshold = "HighCriticalThreshold";
        public static readonly string ATTRIBUTE_HighWarningThreshold = "HighWarningThreshold";
        public static readonly string ATTRIBUTE_Jbod = "Jbod";
        public static readonly string ATTRIBUTE_LowCriticalThreshold = "LowCriticalThreshold";
        public static readonly string ATTRIBUTE_LowWarningThreshold = "LowWarningThreshold";
        public static readonly string ATTRIBUTE_MaxVoltage = "MaxVoltage";
        public static readonly string ATTRIBUTE_MinVoltage = "MinVoltage";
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
        public static readonly string ATTRIBUTE_VoltSensor = "VoltSensor";
        public static readonly string ATTRIBUTE_Voltage = "Voltage";
        public static readonly string ATTRIBUTE_WarnOver = "WarnOver";
        public static readonly string ATTRIBUTE_WarnUnder = "WarnUnder";

        #endregion

        #region Class Methods

        /// <summary>
        /// Name of the server-side method invoked by ClearMinMax. It must match the name the
        /// service expects.
        /// </summary>
        public static readonly string METHOD_clrMinMax = "clrMinMax";

        #endregion

        /// <summary>
        ///     Overridden method from the base GalnorenObject to allow the base class to know what
        ///     object type this class represents.
        /// </summary>
        /// <returns>The Galnoren object type name</returns>
        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        /// <summary>
        ///     Overridden method from the base GalnorenObject to allow the base class to know what
        ///     object subtype this class represents.
        /// </summary>
        /// <returns>The Galnoren object subtype name</returns>
        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        ///     Overridden method from the base class, must return a list of attributes that should be
        ///     used for object identification
        /// </summary>
        /// <returns>A list of attribute names that can be used to identify a unique object</returns>
        protected override List<string> GetKeyAttributes()
        {
            // Get builds its lookup key from these same two attributes, so the two lists must stay
            // in step.
            return new List<string> {ATTRIBUTE_Jbod, ATTRIBUTE_VoltSensor};
        }

        /// <summary>
        ///     Constructs a new copy of the JBODVoltageSensorObject and initializes it with the given XML.
        /// </summary>
        /// <param name="iNodes">XML Nodes from StorageCenter web service call</param>
        private JBODVoltageSensorObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        #region Galnoren Object Retrieval Methods

        /// <summary>
        ///     Internal method used to call the base object retrieval method with the various options for
        ///     GetAttributes, including with and without a command request
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter to use for communication</param>
        /// <param name="iJBOD">JBOD number</param>
        /// <param name="iVoltageSensor">Voltage sensor number</param>
        /// <param name="attributes">Attributes to request, or none to request the default attribute set</param>
        /// <returns>The Galnoren object specified by the given parameter</returns>
        public static JBODVoltageSensorObject Get(StorageCenter iSystemCom, uint iJBOD, uint iVoltageSensor,
            params string[] attributes)
        {
            // Capacity 2 matches the two key attributes. Add throws on a duplicate name.
            Dictionary<string, string> key = new Dictionary<string, string>(2);
            // Key values are sent as decimal strings, so sensor 4 in enclosure 2 becomes Jbod="2",
            // VoltSensor="4".
            key.Add(ATTRIBUTE_Jbod, System.Convert.ToString(iJBOD));
            key.Add(ATTRIBUTE_VoltSensor, System.Convert.ToString(iVoltageSensor));
            // An empty attributes array requests the default attribute set.
            return GetInternal<JBODVoltageSensorObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE,
                OBJECT_XML_KEY, key, attributes);
        }

        /// <summary>
        ///     Internal method used to get a list of objects, this method is called by one of the public 
        ///     interface methods without some of the arguments.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter to use for communication</param>
        /// <param name="iAttributes">Attributes to request, or none to request the default attribute set</param>
        /// <param name="iFilter">A Dictionary of attribute, value pairs that should be used to filter the results. 
        /// Or none to not filter the result set.</param>
        /// <param name="iDoAsync">Should the message be done in Async mode?</param>
        /// <returns>A list of Galnoren objects as requested</returns>
        public static List<JBODVoltageSensorObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes,
            Dictionary<string, string> iFilter, bool iDoAsync)
        {
            // An empty list, not null, comes back when the service returns no matching sensors.
            List<JBODVoltageSensorObject> result = new List<JBODVoltageSensorObject>();
            // Each XmlNodeList yielded here holds the nodes for one sensor, and becomes one object
            // in the same order.
            foreach (XmlNodeList nodes in
                GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE,
                    OBJECT_XML_KEY))
            {
                result.Add(new JBODVoltageSensorObject(nodes));
            }
            return result;
        }

        /// <summary>
        ///     Internal method used to get a list of objects, this method will call the base GetBulk method
        ///     with one of the corresponding parameter combinations
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter to use for communication</param>
        /// <param name="iDoAsync">Should the message be done in Async mode?</param>
        /// <returns>A list of Galnoren objects as requested</returns>
        public static List<JBODVoltageSensorObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            // Null attributes and null filter mean the default attribute set for every sensor,
            // unfiltered.
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        /// <summary>
        ///     Internal method used to get a list of objects, this method will call the base GetBulk method
        ///     with one of the corresponding parameter combinations
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter to use for communication</param>
        /// <param name="iFilter">A Dictionary of attribute, value pairs that should be used to filter the results. 
        /// Or none to not filter the result set.</param>
        /// <returns>A list of Galnoren objects as requested</returns>
        public static List<JBODVoltageSensorObject> GetBulk(StorageCenter iSystemCom,
            Dictionary<string, string> iFilter)
        {
            // The filter form always runs synchronously.
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        ///     Internal method used to get a list of objects, this method will call the base GetBulk method
        ///     with one of the corresponding parameter combinations
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter to use for communication</param>
        /// <param name="iAttributes">Attributes to request, or none to request the default attribute set</param>
        /// <returns>A list of Galnoren objects as requested</returns>
        public static List<JBODVoltageSensorObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            // The attributes form always runs synchronously and unfiltered.
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        ///     Internal method used to get a list of objects, this method will call the base GetBulk method
        ///     with one of the corresponding parameter combinations
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter to use for communication</param>
        /// <returns>A list of Galnoren objects as requested</returns>
        public static List<JBODVoltageSensorObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        #endregion

        #region Class Methods

        /// <summary>
        /// Resets the recorded minimum and maximum voltages on the array. MaxVoltage, MinVoltage
        /// and their timestamps already loaded here stay stale until the object is fetched again.
        /// </summary>
        public bool ClearMinMax(StorageCenter iSystemCom)
        {
            return RunMethod(iSystemCom, METHOD_clrMinMax);
        }

        #endregion

        #region Class Properties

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
            // Flags are encoded as 1 for true and 0 for false throughout this class.
            get { return GetAttributeBool(ATTRIBUTE_CriticalOver, 1, 0); }
        }

        public bool CriticalUnder
        {
            get { return GetAttributeBool(ATTRIBUTE_CriticalUnder, 1, 0); }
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

        public uint MaxVoltage
        {
            get { return GetAttributeUInt(ATTRIBUTE_MaxVoltage); }
        }

        public uint MinVoltage
        {
            get { return GetAttributeUInt(ATTRIBUTE_MinVoltage); }
        }

        public string OverallInfo
        {
            get { return GetAttributeString(ATTRIBUTE_OverallInfo); }
        }

        public bool OvPredictFail
        {
            get { return GetAttributeBool(ATTRIBUTE_OvPredictFail, 1, 0); }
        }

        public bool OvSwapDetect
        {
            get { return GetAttributeBool(ATTRIBUTE_OvSwapDetect, 1, 0); }
        }

        public bool PredictFail
        {
            get { return GetAttributeBool(ATTRIBUTE_PredictFail, 1, 0); }
        }

        public bool RequestDisableCommon
        {
            get { return GetAttributeBool(ATTRIBUTE_RequestDisableCommon, 1, 0); }
            // Writing a Request flag only changes the local attribute value. The change reaches
            // the array only when the base class sends its attributes.
            set { SetAttributeBool(ATTRIBUTE_RequestDisableCommon, value, 1, 0); }
        }

        public bool RequestPredictFailure
        {
            get { return GetAttributeBool(ATTRIBUTE_RequestPredictFailure, 1, 0); }
            set { SetAttributeBool(ATTRIBUTE_RequestPredictFailure, value, 1, 0); }
        }

        public bool RequestSwapClear
        {
            get { return GetAttributeBool(ATTRIBUTE_RequestSwapClear, 1, 0); }
            set { SetAttributeBool(ATTRIBUTE_RequestSwapClear, value, 1, 0); }
        }

        public bool RequestVisualIndicator
        {
            get { return GetAttributeBool(ATTRIBUTE_RequestVisualIndicator, 1, 0); }
            set { SetAttributeBool(ATTRIBUTE_RequestVisualIndicator, value, 1, 0); }
        }

        public JBODStatus Status
        {
            // The raw integer is cast unchecked, so a code JBODStatus does not define comes back
            // as an unnamed enum value.
            get { return (JBODStatus) GetAttributeInt(ATTRIBUTE_Status); }
        }

        public uint SubID
        {
            get { return GetAttributeUInt(ATTRIBUTE_SubId); }
        }

        public bool SwapDetected
        {
            get { return GetAttributeBool(ATTRIBUTE_SwapDetected, 1, 0); }
        }

        /// <summary>
        /// Timestamps are passed through as the service's text, with no parsing into a date.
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
            get { return GetAttributeBool(ATTRIBUTE_VisualIndicator, 1, 0); }
        }

        public bool WarnOver
        {
            get { return GetAttributeBool(ATTRIBUTE_WarnOver, 1, 0); }
        }

        public bool WarnUnder
        {
            get { return GetAttributeBool(ATTRIBUTE_WarnUnder, 1, 0); }
        }

        #endregion
    }
}
