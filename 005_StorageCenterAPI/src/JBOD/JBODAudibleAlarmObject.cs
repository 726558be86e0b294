/*
 * Wraps one audible alarm of a JBOD enclosure as an API object, queried under the JBOD_MANAGER
 * type and the AudibleAlarm subtype. Get turns the enclosure and alarm numbers into a two-entry
 * filter and hands it, with the type, subtype and XML key constants, to the inherited GetInternal.
 * GetBulk passes the same constants to GetBulkInternal and wraps each returned XmlNodeList in a
 * new instance. The properties read attributes through the inherited typed getters; only the
 * Request properties also have setters, which write through SetAttributeBool. The attribute name
 * constants are public, so callers can name them in attribute lists or as filter keys.
 */
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.JBOD
{
    /// <summary>
    /// JBOD_MANAGER.AudibleAlarm API object
    /// </summary>
    public class JBODAudibleAlarmObject : GalnorenObject
    {
        /// <summary>
        /// Type, subtype and XML key are the three strings every query in this class passes to the
        /// base helpers, and the overrides below return the first two, so editing them changes both
        /// the queries and the identity instances report.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "JBOD_MANAGER";
        protected static readonly string OBJECT_SUBTYPE = "AudibleAlarm";
        /// <summary>
        /// Same text as the subtype, but it is passed as a separate argument, so changing one
        /// leaves the other as it was.
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = "AudibleAlarm";

        // Attributes
        public static readonly string ATTRIBUTE_Alarm = "Alarm";
        public static readonly string ATTRIBUTE_ArrayIndex1 = "ArrayIndex1";
        public static readonly string ATTRIBUTE_ArrayIndex2 = "ArrayIndex2";
        public static readonly string ATTRIBUTE_CriticalAlarm = "CriticalAlarm";
        public static readonly string ATTRIBUTE_ElementSpecificInfo = "ElementSpecificInfo";
        public static readonly string ATTRIBUTE_InfoAlarm = "InfoAlarm";
        public static readonly string ATTRIBUTE_Jbod = "Jbod";
        public static readonly string ATTRIBUTE_MuteRequested = "MuteRequested";
        public static readonly string ATTRIBUTE_Muted = "Muted";
        public static readonly string ATTRIBUTE_NonCritAlarm = "NonCritAlarm";
        public static readonly string ATTRIBUTE_OvPredictFail = "OvPredictFail";
        public static readonly string ATTRIBUTE_OvSwapDetect = "OvSwapDetect";
        public static readonly string ATTRIBUTE_OverallInfo = "OverallInfo";
        public static readonly string ATTRIBUTE_PredictFail = "PredictFail";
        public static readonly string ATTRIBUTE_Reminder = "Reminder";
        public static readonly string ATTRIBUTE_RequestCriticalTone = "RequestCriticalTone";
        public static readonly string ATTRIBUTE_RequestInfoTone = "RequestInfoTone";
        public static readonly string ATTRIBUTE_RequestMuted = "RequestMuted";
        public static readonly string ATTRIBUTE_RequestNonCriticalTone = "RequestNonCriticalTone";
        public static readonly string ATTRIBUTE_RequestPredictFailure = "RequestPredictFailure";
        public static readonly string ATTRIBUTE_RequestReminderTone = "RequestReminderTone";
        public static readonly string ATTRIBUTE_RequestSwapClear = "RequestSwapClear";
        public static readonly string ATTRIBUTE_RequestUnrecoverableTone = "RequestUnrecoverableTone";
        public static readonly string ATTRIBUTE_RequestVisualIndicator = "RequestVisualIndicator";
        public static readonly string ATTRIBUTE_Status = "Status";
        public static readonly string ATTRIBUTE_SubId = "SubId";
        public static readonly string ATTRIBUTE_SwapDetected = "SwapDetected";
        public static readonly string ATTRIBUTE_UnrecovAlarm = "UnrecovAlarm";
        public static readonly string ATTRIBUTE_VendorInfo = "VendorInfo";
        public static readonly string ATTRIBUTE_VisualIndicator = "VisualIndicator";

        protected override string GetObjectType() { return OBJECT_TYPE; }

        protected override string GetObjectSubtype() { return OBJECT_SUBTYPE; }

        /// <summary>
        /// Names Jbod and Alarm as the key pair, the same two attributes Get puts in its filter; a
        /// new list is built on each call, so a caller altering it does not affect later calls.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            return new List<string>(2) { ATTRIBUTE_Jbod, ATTRIBUTE_Alarm };
        }

        /// <summary>
        /// Private, so outside code obtains instances through Get and GetBulk; each instance wraps
        /// one XmlNodeList taken from a query response.
        /// </summary>
        private JBODAudibleAlarmObject(XmlNodeList iNodes)
            : base(iNodes)
        { }

        /// <summary>
        /// Get one JBODAudibleAlarmObject identified by its key attribute.
        /// </summary>
        /// <param name="iSystemCom">StorageCenter system communication object</param>
        /// <param name="iJBOD">Jbod attribute of JBODAudibleAlarmObject</param>
        /// <param name="iAlarm">Alarm attribute of JBODAudibleAlarmObject</param>
        /// <param name="attributes">optional list of attributes to collect - default try to get all available attributes</param>
        /// <exception cref="GalnorenAPIException">On unrecoverable error</exception>
        /// <exception cref="GalnorenAPIDataException">JBODAudibleAlarmObject request failed due to an API related reason</exception>
        /// <returns>The associated JBODAudibleAlarmObject object or null</returns>
        public static JBODAudibleAlarmObject Get(StorageCenter iSystemCom, uint iJBOD, uint iAlarm, params string[] attributes)
        {
            // Capacity two matches the two key entries; Add throws on a duplicate key, which
            // cannot happen here because Jbod and Alarm are different strings.
            var filter = new Dictionary<string, string>(2);
            // Key values go in as decimal strings, so iJBOD 3 and iAlarm 0 give the filter Jbod=3,
            // Alarm=0.
            filter.Add(ATTRIBUTE_Jbod, System.Convert.ToString(iJBOD));
            filter.Add(ATTRIBUTE_Alarm, System.Convert.ToString(iAlarm));

            // With no attributes named, params supplies an empty array, whereas the GetBulk
            // overloads pass null; GetInternal receives whichever form the caller used.
            return GetInternal<JBODAudibleAlarmObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, filter, attributes);
        }

        /// <summary>
        /// Get a previously unloaded list of JBODAudibleAlarmObject objects.
        /// </summary>
        /// <param name="iSystemCom">StorageCenter system communication object</param>
        /// <param name="iAttributes">optional list of attributes to collect - default try to get all available attributes</param>
        /// <param name="iFilter">optional filter to apply to command request - default empty</param>
        /// <param name="iDoAsync">execute query in parallel if true</param>
        /// <exception cref="GalnorenAPIException">On unrecoverable error</exception>
        /// <exception cref="GalnorenAPIDataException">JBODAudibleAlarmObject request failed due to an API related reason</exception>
        /// <returns>Requested list of JBODAudibleAlarmObject objects</returns>
        public static List<JBODAudibleAlarmObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            var list = new List<JBODAudibleAlarmObject>();

            // Each element of responses is one XmlNodeList; the loop keeps their order, giving one
            // object per response in the order GetBulkInternal yields them, and an empty response
            // set gives an empty list rather than null.
            var responses = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
            foreach (var nodes in responses)
            {
                list.Add(new JBODAudibleAlarmObject(nodes));
            }

            return list;
        }
        /// <summary>
        /// Shorter overloads fill the gaps with null attributes, a null filter and a synchronous
        /// query, for example GetBulk(sc, true) is GetBulk(sc, null, null, true).
        /// </summary>
        public static List<JBODAudibleAlarmObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync) { return GetBulk(iSystemCom, null, null, iDoAsync); }
        public static List<JBODAudibleAlarmObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter) { return GetBulk(iSystemCom, null, iFilter, false); }
        public static List<JBODAudibleAlarmObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes) { return GetBulk(iSystemCom, iAttributes, null, false); }
        public static List<JBODAudibleAlarmObject> GetBulk(StorageCenter iSystemCom) { return GetBulk(iSystemCom, null, null, false); }

        // Properties
        public uint Alarm
        {
            get { return GetAttributeUInt(ATTRIBUTE_Alarm); }
        }
        public uint ArrayIndex1
        {
            get { return GetAttributeUInt(ATTRIBUTE_ArrayIndex1); }
        }
        public uint ArrayIndex2
        {
            get { return GetAttributeUInt(ATTRIBUTE_ArrayIndex2); }
        }
        /// <summary>
        /// Boolean attributes are read with 1u and 0u as the raw values and false as the last
        /// argument; the Request setters pass the same 1u and 0u pair, so both sides must be
        /// changed together to stay matched.
        /// </summary>
        public bool CriticalAlarm
        {
            get { return GetAttributeBool(ATTRIBUTE_CriticalAlarm, 1u, 0u, false); }
        }
        public string ElementSpecificInfo
        {
            get { return GetAttributeString(ATTRIBUTE_ElementSpecificInfo); }
        }
        public bool InfoAlarm
        {
            get { return GetAttributeBool(ATTRIBUTE_InfoAlarm, 1u, 0u, false); }
        }
        public uint JBOD
        {
            get { return GetAttributeUInt(ATTRIBUTE_Jbod); }
        }
        public bool Muted
        {
            get { return GetAttributeBool(ATTRIBUTE_Muted, 1u, 0u, false); }
        }
        public bool MuteRequested
        {
            get { return GetAttributeBool(ATTRIBUTE_MuteRequested, 1u, 0u, false); }
        }
        public bool NonCriticalAlarm
        {
            // Property name differs from the attribute here: NonCriticalAlarm reads NonCritAlarm,
            // as UnrecoverableAlarm reads UnrecovAlarm, SubID reads SubId and JBOD reads Jbod, so
            // search by the constant rather than the property.
            get { return GetAttributeBool(ATTRIBUTE_NonCritAlarm, 1u, 0u, false); }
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
        public bool Reminder
        {
            get { return GetAttributeBool(ATTRIBUTE_Reminder, 1u, 0u, false); }
        }
        public bool RequestCriticalTone
        {
            get { return GetAttributeBool(ATTRIBUTE_RequestCriticalTone, 1u, 0u, false); }
            // Request properties are the only writable ones in this class; the setter passes the
            // value to SetAttributeBool with the getter's 1u and 0u pair, and nothing in this
            // class sends the change to the system.
            set { SetAttributeBool(ATTRIBUTE_RequestCriticalTone, value, 1u, 0u); }
        }
        public bool RequestInfoTone
        {
            get { return GetAttributeBool(ATTRIBUTE_RequestInfoTone, 1u, 0u, false); }
            set { SetAttributeBool(ATTRIBUTE_RequestInfoTone, value, 1u, 0u); }
        }
        public bool RequestMuted
        {
            get { return GetAttributeBool(ATTRIBUTE_RequestMuted, 1u, 0u, false); }
            set { SetAttributeBool(ATTRIBUTE_RequestMuted, value, 1u, 0u); }
        }
        public bool RequestNonCriticalTone
        {
            get { return GetAttributeBool(ATTRIBUTE_RequestNonCriticalTone, 1u, 0u, false); }
            set { SetAttributeBool(ATTRIBUTE_RequestNonCriticalTone, value, 1u, 0u); }
        }
        public bool RequestPredictFailure
        {
            get { return GetAttributeBool(ATTRIBUTE_RequestPredictFailure, 1u, 0u, false); }
            set { SetAttributeBool(ATTRIBUTE_RequestPredictFailure, value, 1u, 0u); }
        }
        public bool RequestReminderTone
        {
            get { return GetAttributeBool(ATTRIBUTE_RequestReminderTone, 1u, 0u, false); }
            set { SetAttributeBool(ATTRIBUTE_RequestReminderTone, value, 1u, 0u); }
        }
        public bool RequestSwapClear
        {
            get { return GetAttributeBool(ATTRIBUTE_RequestSwapClear, 1u, 0u, false); }
            set { SetAttributeBool(ATTRIBUTE_RequestSwapClear, value, 1u, 0u); }
        }
        public bool RequestUnrecoverableTone
        {
            get { return GetAttributeBool(ATTRIBUTE_RequestUnrecoverableTone, 1u, 0u, false); }
            set { SetAttributeBool(ATTRIBUTE_RequestUnrecoverableTone, value, 1u, 0u); }
        }
        public bool RequestVisualIndicator
        {
            get { return GetAttributeBool(ATTRIBUTE_RequestVisualIndicator, 1u, 0u, false); }
            set { SetAttributeBool(ATTRIBUTE_RequestVisualIndicator, value, 1u, 0u); }
        }
        public JBODStatus Status
        {
            // Raw integer is cast straight to JBODStatus; a C# enum cast does not check the value,
            // so a number with no named member still comes through as that number.
            get { return (JBODStatus)GetAttributeInt(ATTRIBUTE_Status); }
        }
        public uint SubID
        {
            get { return GetAttributeUInt(ATTRIBUTE_SubId); }
        }
        public bool SwapDetected
        {
            get { return GetAttributeBool(ATTRIBUTE_SwapDetected, 1u, 0u, false); }
        }
        public bool UnrecoverableAlarm
        {
            get { return GetAttributeBool(ATTRIBUTE_UnrecovAlarm, 1u, 0u, false); }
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
