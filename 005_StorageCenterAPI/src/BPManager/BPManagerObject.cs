using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.BPManager
{
    /// <summary>
    /// Client view of one background process. Each instance wraps the XML nodes of a single BPMON
    /// record, and the record is addressed by the pair (ControllerIndex, Index).
    /// </summary>
    public class BPManagerObject : GalnorenObject
    {
        protected static readonly string OBJECT_TYPE = "BPMON";
        protected static readonly string OBJECT_SUBTYPE = null;
        protected static readonly string OBJECT_XML_KEY = "BPManager";

        public static readonly string ATTRIBUTE_ControllerIndex = "ControllerIndex";
        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_SubsystemId = "SubsystemId";
        public static readonly string ATTRIBUTE_TableId = "TableId";
        public static readonly string ATTRIBUTE_ProcessState = "ProcessState";
        public static readonly string ATTRIBUTE_ProcessName = "ProcessName";
        public static readonly string ATTRIBUTE_ProcessTag = "ProcessTag";
        public static readonly string ATTRIBUTE_ProcessExternID = "ProcessExternID";
        public static readonly string ATTRIBUTE_ProcessPriority = "ProcessPriority";
        public static readonly string ATTRIBUTE_Method1Name = "Method1Name";
        public static readonly string ATTRIBUTE_Method2Name = "Method2Name";
        public static readonly string ATTRIBUTE_Method3Name = "Method3Name";
        public static readonly string ATTRIBUTE_MethodStopSupport = "MethodStopSupport";
        public static readonly string ATTRIBUTE_MethodPauseSupport = "MethodPauseSupport";
        public static readonly string ATTRIBUTE_MethodResumeSupport = "MethodResumeSupport";
        public static readonly string ATTRIBUTE_MethodPriorSupport = "MethodPriorSupport";
        public static readonly string ATTRIBUTE_MethodExtra1Support = "MethodExtra1Support";
        public static readonly string ATTRIBUTE_MethodExtra2Support = "MethodExtra2Support";
        public static readonly string ATTRIBUTE_MethodExtra3Support = "MethodExtra3Support";
        public static readonly string ATTRIBUTE_ExtraInfo = "ExtraInfo";
        public static readonly string ATTRIBUTE_CountProgress = "CountProgress";
        public static readonly string ATTRIBUTE_CountTotal = "CountTotal";
        public static readonly string ATTRIBUTE_StartTime = "StartTime";
        public static readonly string ATTRIBUTE_CompleteTime = "CompleteTime";
        public static readonly string ATTRIBUTE_DisplayControl = "DisplayControl";
        public static readonly string ATTRIBUTE_AsyncXml = "AsyncXml";
        public static readonly string ATTRIBUTE_ProgressUnits = "ProgressUnits";
        public static readonly string ATTRIBUTE_StatsPause = "StatsPause";
        public static readonly string ATTRIBUTE_StatsResume = "StatsResume";
        public static readonly string ATTRIBUTE_StatsDelay = "StatsDelay";
        public static readonly string ATTRIBUTE_StatsDelayFixed = "StatsDelayFixed";
        public static readonly string ATTRIBUTE_StatsRunTime = "StatsRunTime";
        public static readonly string ATTRIBUTE_StatsDelayTime = "StatsDelayTime";
        public static readonly string ATTRIBUTE_StatsDelayFixedTime = "StatsDelayFixedTime";
        public static readonly string ATTRIBUTE_EstimatedCompletionTime = "EstimatedCompletionTime";

        public static readonly string METHOD_Stop = "Stop";
        public static readonly string METHOD_Pause = "Pause";
        public static readonly string METHOD_Resume = "Resume";
        public static readonly string METHOD_SetPriority = "SetPriority";
        public static readonly string METHOD_ExtMethod1 = "ExtMethod1";
        public static readonly string METHOD_ExtMethod2 = "ExtMethod2";
        public static readonly string METHOD_ExtMethod3 = "ExtMethod3";

        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        protected override List<string> GetKeyAttributes()
        {
            // The key order is controller first, then index. Get builds its lookup dictionary with
            // the same two names.
            return new List<string>(2) { ATTRIBUTE_ControllerIndex, ATTRIBUTE_Index };
        }

        private BPManagerObject(XmlNodeList iNodes) : base(iNodes)
        {
        }

        /// <summary>
        /// This method gets all attributes from the Storage Center for the BPManager with the given
        /// Index and ControllerIndex.
        /// </summary>
        /// <param name="storageCenter">The Storage Center with which to communicate and request data.</param>
        /// <param name="controllerIndex">The index of the controller on which this BPManager resides.</param>
        /// <param name="index">The index of the BPManager.</param>
        /// <param name="attributes">The attributes from the Storage Center to request for the returned object. 
        /// If ignored or a null value is passed in, then the method will use the following as defaults:
        /// ControllerIndex, Index, ProcessState, ProcessExternID, and AsyncXml.</param>
        /// <returns>This method returns a BPManager object or it can return null if a Storage Center 
        /// command failures occurs.</returns>
        public static BPManagerObject Get(StorageCenter storageCenter, uint controllerIndex, uint index, params string[] attributes)
        {
            // Only an explicit null picks up the default attribute list. Calling Get with no
            // trailing arguments passes an empty array rather than null, so the defaults are
            // skipped in that case.
            if (attributes == null)
            {
                // The default list holds the key pair plus the fields needed to track an async
                // command: its state, external ID and result XML.
                attributes = new string[] { ATTRIBUTE_ProcessState, ATTRIBUTE_AsyncXml, ATTRIBUTE_ProcessExternID, ATTRIBUTE_Index, ATTRIBUTE_ControllerIndex };
            }
            // The key values are sent as decimal text. For example, controller 1 and index 42
            // become "1" and "42".
            Dictionary<String, String> xml_key = new Dictionary<string, string>(2);
            xml_key.Add(BPManagerObject.ATTRIBUTE_ControllerIndex, controllerIndex.ToString());
            xml_key.Add(BPManagerObject.ATTRIBUTE_Index, index.ToString());
            return GetInternal<BPManagerObject>(storageCenter, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, xml_key, attributes);
        }

        /// <summary>
        /// This method gets all requested attributes from the Storage Center for all BPManagers
        /// that returned data.
        /// </summary>
        /// <param name="iAttributes">The attributes from the Storage Center to request for the returned object.</param>
        /// <param name="iFilter">Key/Value pairs off attribute names and values to use as a filter. Only BPManagers
        /// that meet all filter values will be returned.</param>
        /// <param name="iDoAsync">Used to get asynchronous results from the StorageCenter.</param>
        /// <returns>This returns a list of all BPManager objects meeting the filter requirements, or an
        /// empty list.</returns>
        public static List<BPManagerObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes,
            Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<BPManagerObject> objects = new List<BPManagerObject>();
            // Each XmlNodeList in the result holds one record. An empty result produces an empty
            // list, not null.
            List<XmlNodeList> node_lists = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
            foreach (XmlNodeList nodes in node_lists)
            {
                objects.Add(new BPManagerObject(nodes));
            }
            return objects;
        }

        /// <summary>
        /// This method gets all attributes from the Storage Center for all BPManagers that returned data.
        /// </summary>
        /// <param name="iDoAsync">Used to get asynchronous results from the StorageCenter.</param>
        /// <returns>Returns a list of all BPManager objects or an empty list.</returns>
        public static List<BPManagerObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            // Passing null for both the attributes and the filter asks for every attribute of
            // every process.
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        /// <summary>
        /// This method gets all attributes from the Storage Center for all BPManagers that returned data.
        /// </summary>
        /// <param name="iFilter">Key/Value pairs off attribute names and values to 
        /// use as a filter. Only BPManagers that meet all filter values will be returned.</param>
        /// <returns>This returns a list of all BPManager objects meeting the filter requirements, 
        /// or an empty list.</returns>
        public static List<BPManagerObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// This method gets all requested attributes from the Storage Center for all BPManagers 
        /// that returned data.
        /// </summary>
        /// <param name="iAttributes">The attributes from the Storage Center to request for the returned object.</param>
        /// <returns>Returns a list of all BPManager objects or an empty list.</returns>
        public static List<BPManagerObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// This method gets all attributes from the Storage Center for all BPManagers that returned data.
        /// </summary>
        /// <returns>Returns a list of all BPManager objects or an empty list.</returns>
        public static List<BPManagerObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        /// <summary>
        /// This method gets the asynchronous command BPManager with the given external ID
        /// from the Storage Center.
        /// </summary>
        /// <param name="iIndex">The external ID of the BPManager.</param>
        /// <returns>This method returns a BPManager object or it can return null if a Storage Center 
        /// command failures occurs.</returns>
        public static BPManagerObject GetByExternalID(StorageCenter iSystemCom, uint iIndex)
        {
            // Both filters must match. A process carrying the right external ID but a different
            // tag is not returned.
            Dictionary<string, string> filter = new Dictionary<string, string>(2);
            filter.Add(ATTRIBUTE_ProcessExternID, Convert.ToString(iIndex));
            // This tag restricts the lookup to processes started by an asynchronous command.
            filter.Add(ATTRIBUTE_ProcessTag, "Async Command");

            // The attributes include ProcessTag so the returned object can show the tag it was
            // matched on. They also include the key pair so that methods can be run on the result
            // afterwards.
            List<string> attrs = new List<string>(6);
            attrs.Add(ATTRIBUTE_ProcessState);
            attrs.Add(ATTRIBUTE_AsyncXml);
            attrs.Add(ATTRIBUTE_ProcessExternID);
            attrs.Add(ATTRIBUTE_ProcessTag);
            attrs.Add(ATTRIBUTE_Index);
            attrs.Add(ATTRIBUTE_ControllerIndex);

            List<BPManagerObject> objects = GetBulk(iSystemCom, attrs.ToArray(), filter, false);
            BPManagerObject __obj = null;
            // The null check also covers a GetBulk that yields null. Without it, an empty result
            // would throw on objects[0].
            if (objects != null  && objects.Count > 0)
            {
                // If several processes match, the first one in the returned order is used and the
                // rest are ignored.
                __obj = objects[0];
            }
            return __obj;
        }

        /// <summary>
        /// This method stops the process executing behind a long running Storage Center 
        /// command capable of being paused and resumed.
        /// </summary>
        /// <returns>This returns true if the method is successful on the Storage Center or 
        /// false if not.</returns>
        public bool stop(StorageCenter iSystemCom)
        {
            // These method calls only report whether the command succeeded. They do not refresh
            // this object's cached attributes, so ProcessState may be stale until it is fetched
            // again.
            return RunMethod(iSystemCom, METHOD_Stop);
        }

        /// <summary>
        /// This method pauses the process executing behind a long running Storage Center command
        /// capable of being paused and resumed.
        /// </summary>
        /// <returns>This returns true if the method is successful on the Storage Center or false
        /// if not.</returns>
        public bool pause(StorageCenter iSystemCom)
        {
            return RunMethod(iSystemCom, METHOD_Pause);
        }

        /// <summary>
        /// This method resume the process executing behind a long running Storage Center command 
        /// capable of being paused and resumed.
        /// </summary>
        /// <returns>This returns true if the method is successful on the Storage Center or false
        /// if not.</returns>
        public bool resume(StorageCenter iSystemCom)
        {
            return RunMethod(iSystemCom, METHOD_Resume);
        }

        public bool setPriority(StorageCenter iSystemCom)
        {
            return RunMethod(iSystemCom, METHOD_SetPriority);
        }

        public bool ExtMethod1(StorageCenter iSystemCom)
        {
            return RunMethod(iSystemCom, METHOD_ExtMethod1);
        }

        public bool ExtMethod2(StorageCenter iSystemCom)
        {
            return RunMethod(iSystemCom, METHOD_ExtMethod2);
        }

        public bool ExtMethod3(StorageCenter iSystemCom)
        {
            return RunMethod(iSystemCom, METHOD_ExtMethod3);
        }

        public uint ControllerIndex
        {
            get { return GetAttributeUInt(ATTRIBUTE_ControllerIndex); }
        }

        public uint Index
        {
            get { return GetAttributeUInt(ATTRIBUTE_Index); }
        }

        public int SubsystemID
        {
            get { return GetAttributeInt(ATTRIBUTE_SubsystemId); }
        }
        
        public int TableID
        {
            get { return GetAttributeInt(ATTRIBUTE_TableId); }
        }

        public BPManagerProcessState ProcessState
        {
            // Casting to an enum does not validate the value. A number the enum does not define is
            // kept as that raw number and does not throw.
            get { return (BPManagerProcessState)GetAttributeInt(ATTRIBUTE_ProcessState); }
        }

        public String ProcessName
        {
            get { return GetAttributeString(ATTRIBUTE_ProcessName); }
        }

        public String ProcessTag
        {
            get { return GetAttributeString(ATTRIBUTE_ProcessTag); }
        }

        public uint ProcessExternID
        {
            get { return GetAttributeUInt(ATTRIBUTE_ProcessExternID); }
        }

        public BPManagerProcessPriority ProcessPriority
        {
            get { return (BPManagerProcessPriority)GetAttributeInt(ATTRIBUTE_ProcessPriority); }
        }

        public String Method1Name
        {
            get { return GetAttributeString(ATTRIBUTE_Method1Name); }
        }

        public String Method2Name
        {
            get { return GetAttributeString(ATTRIBUTE_Method2Name); }
        }

        public String Method3Name
        {
            get { return GetAttributeString(ATTRIBUTE_Method3Name); }
        }

        public bool MethodStopSupport
        {
            get { return GetAttributeBool(ATTRIBUTE_MethodStopSupport, 1, 0); }
        }

        public bool MethodPauseSupport
        {
            get { return GetAttributeBool(ATTRIBUTE_MethodPauseSupport, 1, 0); }
        }

        public bool MethodResumeSupport
        {
            get { return GetAttributeBool(ATTRIBUTE_MethodResumeSupport, 1, 0); }
        }

        public bool MethodPrioritySupport
        {
            get { return GetAttributeBool(ATTRIBUTE_MethodPriorSupport, 1, 0); }
        }

        public bool MethodExtra1Support
        {
            get { return GetAttributeBool(ATTRIBUTE_MethodExtra1Support, 1, 0); }
        }

        public bool MethodExtra2Support
        {
            get { return GetAttributeBool(ATTRIBUTE_MethodExtra2Support, 1, 0); }
        }

        public bool MethodExtra3Support
        {
            get { return GetAttributeBool(ATTRIBUTE_MethodExtra3Support, 1, 0); }
        }

        public String ExtraInfo
        {
            get { return GetAttributeString(ATTRIBUTE_ExtraInfo); }
        }

        public uint CountProgress
        {
            get { return GetAttributeUInt(ATTRIBUTE_CountProgress); }
        }

        public uint CountTotal
        {
            get { return GetAttributeUInt(ATTRIBUTE_CountTotal); }
        }

        /// <summary>
        /// The raw timestamp text is exposed alongside the parsed DateTime. This lets callers see
        /// the value exactly as received.
        /// </summary>
        public String StartTimestamp
        {
            get { return GetAttributeString(ATTRIBUTE_StartTime); }
        }

        /// <summary>
        /// Parses the same attribute that StartTimestamp returns as text.
        /// </summary>
        public DateTime StartTime
        {
            get { return TimestampToDate(GetAttributeString(ATTRIBUTE_StartTime)); }
        }

        public String CompleteTimestamp
        {
            get { return GetAttributeString(ATTRIBUTE_CompleteTime); }
        }

        public DateTime CompleteTime
        {
            get { return TimestampToDate(GetAttributeString(ATTRIBUTE_CompleteTime)); }
        }

        public BPManagerDisplayControl DisplayControl
        {
            get { return (BPManagerDisplayControl)GetAttributeInt(ATTRIBUTE_DisplayControl);
}
        }

        public String AsyncXml
        {
            // The order of the replacements matters. "&lt;" is decoded before "&amp;", so text
            // that arrived as "&amp;lt;" ends as the literal "&lt;" rather than "<". Swapping the
            // two calls would decode such text twice.
            get { return GetAttributeString(ATTRIBUTE_AsyncXml).Replace("&lt;", "<").Replace("&amp;", "&").Replace("&#x0a'", "\n"); }
        }

        public String ProgressUnits
        {
            get { return GetAttributeString(ATTRIBUTE_ProgressUnits); }
        }

        public uint StatsPause
        {
            get { return GetAttributeUInt(ATTRIBUTE_StatsPause); }
        }

        public uint StatsResume
        {
            get { return GetAttributeUInt(ATTRIBUTE_StatsResume); }
        }

        public uint StatsDelay
        {
            get { return GetAttributeUInt(ATTRIBUTE_StatsDelay); }
        }

        /// <summary>
        /// UInt32 is the same type as uint, so this matches the other counters.
        /// </summary>
        public UInt32 StatsDelayFixed
        {
            get { return GetAttributeUInt(ATTRIBUTE_StatsDelayFixed); }
        }

        /// <summary>
        /// Run and delay times are read as long, whereas the pause, resume and delay counts are
        /// read as uint.
        /// </summary>
        public long StatsRunTime
        {
            get { return GetAttributeLong(ATTRIBUTE_StatsRunTime); }
        }

        public long StatsDelayTime
        {
            get { return GetAttributeLong(ATTRIBUTE_StatsDelayTime); }
        }

        public long StatsDelayFixedTime
        {
            get { return GetAttributeLong(ATTRIBUTE_StatsDelayFixedTime); }
        }

        public String EstimatedCompletionTimestamp
        {
            get { return GetAttributeString(ATTRIBUTE_EstimatedCompletionTime); }
        }

        public DateTime EstimatedCompletionTime
        {
            get { return TimestampToDate(GetAttributeString(ATTRIBUTE_EstimatedCompletionTime)); }
        }
    }
}
