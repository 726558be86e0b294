/*
 * Wraps one communication port of a JBOD enclosure, queried under JBOD_MANAGER with the CommPorts
 * subtype. Get turns the enclosure and port numbers into a two-key filter for the inherited
 * GetInternal. GetBulk sends the same type, subtype and XML key to GetBulkInternal and builds one
 * instance per returned XmlNodeList. Properties read attributes through the base typed getters,
 * and the four Request properties are the only ones with setters. Attribute constants are public,
 * so callers can name them in attribute lists and filters.
 */
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.JBOD
{
    /// <summary>
    /// JBOD_MANAGER.CommPorts API object
    /// </summary>
    public class JBODCommPortObject : GalnorenObject
    {
        /// <summary>
        /// These three strings go to every query in the class, and the overrides return the first
        /// two, so queries and instance identity change together if they are edited.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "JBOD_MANAGER";
        protected static readonly string OBJECT_SUBTYPE = "CommPorts";
        /// <summary>
        /// Shares its text with the subtype but is passed as its own argument, so editing one
        /// leaves the other as it was.
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = "CommPorts";

        // Attributes
        public static readonly string ATTRIBUTE_ArrayIndex1 = "ArrayIndex1";
        public static readonly string ATTRIBUTE_ArrayIndex2 = "ArrayIndex2";
        public static readonly string ATTRIBUTE_CommPort = "CommPort";
        public static readonly string ATTRIBUTE_Disabled = "Disabled";
        public static readonly string ATTRIBUTE_ElementSpecificInfo = "ElementSpecificInfo";
        public static readonly string ATTRIBUTE_Jbod = "Jbod";
        public static readonly string ATTRIBUTE_OvPredictFail = "OvPredictFail";
        public static readonly string ATTRIBUTE_OvSwapDetect = "OvSwapDetect";
        public static readonly string ATTRIBUTE_OverallInfo = "OverallInfo";
        public static readonly string ATTRIBUTE_PredictFail = "PredictFail";
        public static readonly string ATTRIBUTE_RequestDisable = "RequestDisable";
        public static readonly string ATTRIBUTE_RequestPredictFailure = "RequestPredictFailure";
        public static readonly string ATTRIBUTE_RequestSwapClear = "RequestSwapClear";
        public static readonly string ATTRIBUTE_RequestVisualIndicator = "RequestVisualIndicator";
        public static readonly string ATTRIBUTE_Status = "Status";
        public static readonly string ATTRIBUTE_SubId = "SubId";
        public static readonly string ATTRIBUTE_SwapDetected = "SwapDetected";
        public static readonly string ATTRIBUTE_VendorInfo = "VendorInfo";
        public static readonly string ATTRIBUTE_VisualIndicator = "VisualIndicator";

        protected override string GetObjectType() { return OBJECT_TYPE; }

        protected override string GetObjectSubtype() { return OBJECT_SUBTYPE; }

        /// <summary>
        /// Jbod and CommPort form the key, matching the two filter entries Get builds; a fresh list
        /// is returned on each call.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            return new List<string>(2) { ATTRIBUTE_Jbod, ATTRIBUTE_CommPort };
        }

        /// <summary>
        /// Private constructor: instances come from Get and GetBulk, each wrapping one XmlNodeList
        /// from a query response.
        /// </summary>
        private JBODCommPortObject(XmlNodeList iNodes)
            : base(iNodes)
        { }

        /// <summary>
        /// Get one JBODCommPortObject identified by its key attribute.
        /// </summary>
        /// <param name="iSystemCom">StorageCenter system communication object</param>
        /// <param name="iJBOD">Jbod attribute of JBODCommPortObject</param>
        /// <param name="iCommPort">CommPort attribute of JBODCommPortObject</param>
        /// <param name="attributes">optional list of attributes to collect - default try to get all available attributes</param>
        /// <exception cref="GalnorenAPIException">On unrecoverable error</exception>
        /// <exception cref="GalnorenAPIDataException">JBODCommPortObject request failed due to an API related reason</exception>
        /// <returns>The associated JBODCommPortObject object or null</returns>
        public static JBODCommPortObject Get(StorageCenter iSystemCom, uint iJBOD, uint iCommPort, params string[] attributes)
        {
            // Two entries with distinct keys, so Add cannot throw on a duplicate here.
            var filter = new Dictionary<string, string>(2);
            filter.Add(ATTRIBUTE_Jbod, System.Convert.ToString(iJBOD));
            // Port number goes in as a decimal string, so Get(sc, 1, 2) filters on Jbod=1 and
            // CommPort=2.
            filter.Add(ATTRIBUTE_CommPort, System.Convert.ToString(iCommPort));

            // Omitted attributes reach GetInternal as an empty params array, not the null the
            // GetBulk overloads pass.
            return GetInternal<JBODCommPortObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, filter, attributes);
        }

        /// <summary>
        /// Get a previously unloaded list of JBODCommPortObject objects.
        /// </summary>
        /// <param name="iSystemCom">StorageCenter system communication object</param>
        /// <param name="iAttributes">optional list of attributes to collect - default try to get all available attributes</param>
        /// <param name="iFilter">optional filter to apply to command request - default empty</param>
        /// <param name="iDoAsync">execute query in parallel if true</param>
        /// <exception cref="GalnorenAPIException">On unrecoverable error</exception>
        /// <exception cref="GalnorenAPIDataException">JBODCommPortObject request failed due to an API related reason</exception>
        /// <returns>Requested list of JBODCommPortObject objects</returns>
        public static List<JBODCommPortObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            var list = new List<JBODCommPortObject>();

            // The loop keeps the order of responses and creates one object per XmlNodeList; an
            // empty set of responses yields an empty list, never null.
            var responses = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
            foreach (var nodes in responses)
            {
                list.Add(new JBODCommPortObject(nodes));
            }

            return list;
        }
        /// <summary>
        /// Shorter overloads default to null attributes, a null filter and a synchronous query;
        /// only this overload and the full one let the caller choose parallel execution.
        /// </summary>
        public static List<JBODCommPortObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync) { return GetBulk(iSystemCom, null, null, iDoAsync); }
        public static List<JBODCommPortObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter) { return GetBulk(iSystemCom, null, iFilter, false); }
        public static List<JBODCommPortObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes) { return GetBulk(iSystemCom, iAttributes, null, false); }
        public static List<JBODCommPortObject> GetBulk(StorageCenter iSystemCom) { return GetBulk(iSystemCom, null, null, false); }

        // Properties
        public uint ArrayIndex1
        {
            get { return GetAttributeUInt(ATTRIBUTE_ArrayIndex1); }
        }
        public uint ArrayIndex2
        {
            get { return GetAttributeUInt(ATTRIBUTE_ArrayIndex2); }
        }
        public uint CommPort
        {
            get { return GetAttributeUInt(ATTRIBUTE_CommPort); }
        }
        /// <summary>
        /// Boolean attributes use 1u and 0u as the raw values and false as the last argument, the
        /// same pair the Request setters pass to SetAttributeBool.
        /// </summary>
        public bool Disabled
        {
            get { return GetAttributeBool(ATTRIBUTE_Disabled, 1u, 0u, false); }
        }
        public string ElementSpecificInfo
        {
            get { return GetAttributeString(ATTRIBUTE_ElementSpecificInfo); }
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
            get { return GetAttributeBool(ATTRIBUTE_OvPredictFail, 1u, 0u, false); }
        }
        public bool OvSwapDetect
        {
            get { return GetAttributeBool(ATTRIBUTE_OvSwapDetect, 1u, 0u, false); }
        }
        public bool PredictFail
        {
            get { return GetAttributeBool(ATTRIBUTE_PredictFail, 1u, 0u, false); }
        }
        public bool RequestDisable
        {
            get { return GetAttributeBool(ATTRIBUTE_RequestDisable, 1u, 0u, false); }
            // Setter hands the value to SetAttributeBool with the same 1u and 0u pair as the
            // getter; nothing in this class sends the change to the system.
            set { SetAttributeBool(ATTRIBUTE_RequestDisable, value, 1u, 0u); }
        }
        public bool RequestPredictFailure
        {
            get { return GetAttributeBool(ATTRIBUTE_RequestPredictFailure, 1u, 0u, false); }
            set { SetAttributeBool(ATTRIBUTE_RequestPredictFailure, value, 1u, 0u); }
        }
        public bool RequestSwapClear
        {
            get { return GetAttributeBool(ATTRIBUTE_RequestSwapClear, 1u, 0u, false); }
            set { SetAttributeBool(ATTRIBUTE_RequestSwapClear, value, 1u, 0u); }
        }
        public bool RequestVisualIndicator
        {
            get { return GetAttributeBool(ATTRIBUTE_RequestVisualIndicator, 1u, 0u, false); }
            set { SetAttributeBool(ATTRIBUTE_RequestVisualIndicator, value, 1u, 0u); }
        }
        public JBODStatus Status
        {
            // Cast to JBODStatus is unchecked, so an integer with no named member passes through
            // unchanged.
            get { return (JBODStatus)GetAttributeInt(ATTRIBUTE_Status); }
        }
        public uint SubID
        {
            // Property SubID reads the attribute named SubId, and JBOD reads Jbod; search by the
            // constant, not the property name.
            get { return GetAttributeUInt(ATTRIBUTE_SubId); }
        }
        public bool SwapDetected
        {
            get { return GetAttributeBool(ATTRIBUTE_SwapDetected, 1u, 0u, false); }
        }
        public string VendorInfo
        {
            get { return GetAttributeString(ATTRIBUTE_VendorInfo); }
        }
        public bool VisualIndicator
        {
            get { return GetAttributeBool(ATTRIBUTE_VisualIndicator, 1u, 0u, false); }
        }
    }
}
