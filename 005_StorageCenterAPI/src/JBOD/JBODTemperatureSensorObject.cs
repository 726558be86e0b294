using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.JBOD
{
    /// <summary>
    /// One temperature sensor in an enclosure, identified by the pair of enclosure number and
    /// sensor number. Every property reads from the attribute set loaded at construction or by a
    /// later retrieval, so a value is only as current as the last fetch.
    /// </summary>
    public class JBODTemperatureSensorObject : GalnorenObject
    {
        #region Constants

        /// <summary>
        ///     The Galnoren object type of this class
        /// </summary>
        protected static readonly string OBJECT_TYPE = "JBOD_MANAGER";

        /// <summary>
        ///     The Galnoren object subtype of this class
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE = "TemperatureSensor";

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
        public static readonly string ATTRIBUTE_ElementSpecificInfo = "ElementSpecificInfo";
        public static readonly string ATTRIBUTE_HighCriticalThreshold = "HighCriticalThreshold";
        public static readonly string ATTRIBUTE_HighTempCritical = "HighTempCritical";
        public static readonly string ATTRIBUTE_HighTempWarning = "HighTempWarning";
        public static readonly string ATTRIBUTE_HighWarningThreshold = "HighWarningThreshold";
        public static readonly string ATTRIBUTE_Jbod = "Jbod";
        public static readonly string ATTRIBUTE_LowCriticalThreshold = "LowCriticalThreshold";
        public static readonly string ATTRIBUTE_LowTempCritical = "LowTempCritical";
        public static readonly string ATTRIBUTE_LowTempWarning = "LowTempWarning";
        public static readonly string ATTRIBUTE_LowWarningThreshold = "LowWarningThreshold";
        public static readonly string ATTRIBUTE_MaxTemp = "MaxTemp";
        public static readonly string ATTRIBUTE_MinTemp = "MinTemp";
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
        public static readonly string ATTRIBUTE_TempCelsius = "TempCelsius";
        public static readonly string ATTRIBUTE_TempSensor = "TempSensor";
        public static readonly string ATTRIBUTE_TimeDateOfMax = "TimeDateOfMax";
        public static readonly string ATTRIBUTE_TimeDateOfMin = "TimeDateOfMin";
        public static readonly string ATTRIBUTE_VendorInfo = "VendorInfo";
        public static readonly string ATTRIBUTE_VisualIndicator = "VisualIndicator";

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
            // in step. Changing one without the other makes identification and retrieval disagree.
            return new List<string> {ATTRIBUTE_Jbod, ATTRIBUTE_TempSensor};
        }

        /// <summary>
        ///     Constructs a new copy of the JBODTemperatureSensorObject and initializes it with the given XML.
        /// </summary>
        /// <param name="iNodes">XML Nodes from StorageCenter web service call</param>
        private JBODTemperatureSensorObject(XmlNodeList iNodes)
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
        /// <param name="iTempSensor">Temperature sensor Number</param>
        /// <param name="attributes">Attributes to request, or none to request the default attribute set</param>
        /// <returns>The Galnoren object specified by the given parameter</returns>
        public static JBODTemperatureSensorObject Get(StorageCenter iSystemCom, uint iJBOD, uint iTempSensor,
            params string[] attributes)
        {
            // Capacity 2 matches the two key attributes. Add throws on a duplicate name, so each
            // key attribute appears exactly once.
            Dictionary<string, string> key = new Dictionary<string, string>(2);
            // Key values are sent as decimal strings, so sensor 3 in enclosure 1 becomes Jbod="1",
            // TempSensor="3".
            key.Add(ATTRIBUTE_Jbod, System.Convert.ToString(iJBOD));
            key.Add(ATTRIBUTE_TempSensor, System.Convert.ToString(iTempSensor));
            // The attributes array may be empty, which asks for the default attribute set rather
            // than none.
            return GetInternal<JBODTemperatureSensorObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE,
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
        public static List<JBODTemperatureSensorObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes,
            Dictionary<string, string> iFilter, bool iDoAsync)
        {
            // An empty list, not null, comes back when the service returns no matching sensors.
            List<JBODTemperatureSensorObject> result = new List<JBODTemperatureSensorObject>();
            // Each XmlNodeList yielded here holds the nodes for one sensor, and becomes one object
            // in the same order.
            foreach (XmlNodeList nodes in
                GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE,
                    OBJECT_XML_KEY))
            {
                result.Add(new JBODTemperatureSensorObject(nodes));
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
        public static List<JBODTemperatureSensorObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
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
        public static List<JBODTemperatureSensorObject> GetBulk(StorageCenter iSystemCom,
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
        public static List<JBODTemperatureSensorObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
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
        public static List<JBODTemperatureSensorObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        #endregion

        #region Class Methods

        /// <summary>
        /// Resets the recorded minimum and maximum readings on the array. Values already loaded
        /// into this object, including MaxTemp, MinTemp and their timestamps, stay stale until the
        /// object is fetched again.
        /// </summary>
        public bool ClearMinMax(StorageCenter iSystemCom)
        {
            // Returns the result reported by RunMethod for the call.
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

        public string ElementSpecificInfo
        {
            get { return GetAttributeString(ATTRIBUTE_ElementSpecificInfo); }
        }

        public uint HighCriticalThreshold
        {
            get { return GetAttributeUInt(ATTRIBUTE_HighCriticalThreshold); }
        }

        public bool HighTempCritical
        {
            // Flags are encoded as 1 for true and 0 for false. The same encoding is used for every
            // boolean here, and setters write back the same pair.
            get { return GetAttributeBool(ATTRIBUTE_HighTempCritical, 1, 0); }
        }

        public bool HighTempWarning
        {
            get { return GetAttributeBool(ATTRIBUTE_HighTempWarning, 1, 0); }
        }

        public uint HighWarningThreshold
        {
            get { return GetAttributeUInt(ATTRIBUTE_HighWarningThreshold); }
        }

        public uint JBOD
        {
            get { return GetAttributeUInt(ATTRIBUTE_Jbod); }
        }

        public uint LowCriticalThreshold
        {
            get { return GetAttributeUInt(ATTRIBUTE_LowCriticalThreshold); }
        }

        public bool LowTempCritical
        {
            get { return GetAttributeBool(ATTRIBUTE_LowTempCritical, 1, 0); }
        }

        public bool LowTempWarning
        {
            get { return GetAttributeBool(ATTRIBUTE_LowTempWarning, 1, 0); }
        }

        public uint LowWarningThreshold
        {
            get { return GetAttributeUInt(ATTRIBUTE_LowWarningThreshold); }
        }

        public uint MaxTemp
        {
            get { return GetAttributeUInt(ATTRIBUTE_MaxTemp); }
        }

        public uint MinTemp
        {
            get { return GetAttributeUInt(ATTRIBUTE_MinTemp); }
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

        /// <summary>
        /// The raw integer is cast unchecked, so a code JBODStatus does not define still comes back
        /// as an unnamed enum value rather than failing.
        /// </summary>
        public JBODStatus Status
        {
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

        public uint TempCelsius
        {
            get { return GetAttributeUInt(ATTRIBUTE_TempCelsius); }
        }

        public uint TempSensor
        {
            get { return GetAttributeUInt(ATTRIBUTE_TempSensor); }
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

        #endregion
    }
}
