/*
 * Wraps a server-side backup set so callers can create, copy, read, schedule, run, modify and
 * delete it. Static methods build attribute dictionaries and send CREATE, GET or GETBULK commands
 * through CommandResult to the ReplayManagerService looked up by host name. Instance methods send
 * key-only or schedule commands for an existing set. Failures come back as null or false, with the
 * message left in the shared static ReplayManagerObject.errorMessage, so read it right after the
 * failing call. Long operations come in Begin/End pairs: Begin returns an AsyncProcess, and End
 * waits on it, fetches the result XML by AsyncID and parses the object from it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Text;

using ReplayManagerAPI.Server;
using System.Globalization;

namespace ReplayManagerAPI.Extension
{
    public class RMBackupSet : RMExtensionBase
    {
        /// <summary>
        /// Element 0 is the output format used by ConvertDateTimeToStartDate. ParseStartTime tries
        /// every element, so adding formats widens what parses, while reordering them changes what
        /// is written.
        /// </summary>
        public static readonly string[] DesiredScheduleStartDateFormats = GetDesiredFormats();
        
        /// <summary>
        /// Returns all of the desired formats for start dates.  The first element is the standard desired format to use.
        /// </summary>
        private static string[] GetDesiredFormats()
        { 
            // The padded forms come before the unpadded ones, and the two round-trip patterns
            // accept full timestamps with fractional seconds and an offset. The dash and dot
            // variants let dates written with other separators parse without falling through to
            // DateTime.Parse.
            return new string[]{"yyyy/MM/dd", "yyyy-MM-dd", "yyyy.MM.dd", "yyyy/M/d", "yyyy-M-d", "yyyy.M.d",
            "yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fffffffK", // Support the ToString("O") format
            "yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fffffffzzz"}; 
        }

  #region Local Class Declarations

        /// <summary>
        /// Serves both as the object type in every command and as the element name whose child
        /// nodes are parsed into RMBackupSet instances.
        /// </summary>
        public const string OBJECT_TYPE = "BACKUPSET";

        /// <summary>
        /// The ATTR_ values are the keys sent in command dictionaries and read back from the
        /// inherited attribute store. Changing a string value changes what the server receives, not
        /// just the name used in code.
        /// </summary>
        public const string ATTR_BackupID = "BackupID";
        public const string ATTR_BackupSubject = "BackupSubject";
        public const string ATTR_SnapType = "SnapType";
        public const string ATTR_BackupType = "BackupType";
        public const string ATTR_TimeCreated = "TimeCreated";
        public const string ATTR_LastRun = "LastRun";
        public const string ATTR_LastSuccessfulRun = "LastSuccessfulRun";
        public const string ATTR_RetentionDays = "RetentionDays";
        public const string ATTR_RetentionSets = "RetentionSets";
        public const string ATTR_ScheduleState = "ScheduleState";
        public const string ATTR_ScheduleSummary = "ScheduleSummary";
        public const string ATTR_SchedType = "SchedType";
        public const string ATTR_SchedStart = "SchedStart";
        public const string ATTR_RecurType = "RecurType";
        /// <summary>
        /// The key on the wire is this string value, not the member name. SetSchedule writes it and
        /// the OccursEvery property reads it through this same constant, so the two stay
        /// consistent.
        /// </summary>
        public const string ATTR_OccursEvery = "OcursEvery";
        public const string ATTR_SchedEnd = "SchedEnd";
        public const string ATTR_MinuteInterval = "MinuteInterval";
        public const string ATTR_OccurringDays = "OccurDays";
        public const string ATTR_DayNumber = "DayNumber";
        public const string ATTR_DayOccurrenceInMonth = "DayOccurrenceInMonth";
        public const string ATTR_RetryInterval = "RetryInterval";
        public const string ATTR_MaximumRetryCount = "MaximumRetryCount";
        public const string ATTR_Components = "Components";
        public const string ATTR_VolumeInfo = "VolumeInfo";
        public const string ATTR_ExtensionOptions = "ExtensionOptions";
        public const string ATTR_Deleted = "Deleted";
        public const string ATTR_LastModified = "LastModified";
        public const string ATTR_VolumeBackup = "VolumeBackup";
        public const string ATTR_AsyncResponse = "AsyncResponse";

        /// <summary>
        /// Prefix for transported backup sets.  Added to server instance for backup comonents
        /// </summary>
        public const string TransportedBackupSet = "Transported Backupset";

        public const string OPTION_Verify = "VERIFY";
        public const string OPTION_LogsOnly = "LOGSONLY";
        public const string OPTION_Memory = "MEMORY";
        public const string OPTION_IncludePRDM = "INCLUDEPRDM";

        /// <summary>
        /// Filled only by the constructor from SAVEDCOMPONENTINFO nodes and exposed read-only
        /// through SavedComponentInfo. A Volumes-to-Volumes CreateCopy reads it.
        /// </summary>
        private List<RMSavedComponentInfo> savedComponents = new List<RMSavedComponentInfo>();
    #endregion

        /// <param name="xmlNodes">great and mighty xml</param>
        internal RMBackupSet(XmlNodeList xmlNodes) : base(xmlNodes) {
            // The base constructor loads the plain attributes. This loop also finds the
            // SAVEDCOMPONENTINFO node and re-parses its outer XML as an async-style result to get
            // one node list per component.
            foreach (XmlNode node in xmlNodes)
            {
                if (node.Name == "SAVEDCOMPONENTINFO")
                {
                    // Get all components.  An async indicator will be the first entry.
                    List<XmlNodeList> nodeLists = CommandResult.GetAsyncResult(node.OuterXml).GetChildNodes("SAVEDCOMPONENTINFO");
                    // Skip first element
                    for ( int i=1; i<nodeLists.Count; i++)
                    {
                        // Index 0 is skipped because the async indicator occupies it. BackupSetID
                        // here reads the BackupID attribute that the base constructor has already
                        // loaded, so each component is tagged with this set's ID.
                        this.savedComponents.Add(new RMSavedComponentInfo(nodeLists[i], this.BackupSetID));
                    }
                }
            }            
        }

  #region RMObject

        /// <summary>
        /// The same type string is returned for every command this class issues.
        /// </summary>
        protected override string GetObjectType() { return OBJECT_TYPE; }
        /// <summary>
        /// Exactly one entry is returned, BackupID, so key-based commands such as RUN, SUSPEND and
        /// SETSCHEDULE identify the set by that single attribute.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            // KEY WARNING:  the creation services only support a single key attribute.
            List<string> asList = new List<string>(1);
            asList.Add(ATTR_BackupID);
            return asList;
        }

  #endregion

  #region Static Methods
        /// <summary>
        /// Passes null options, so no ExtensionOptions attribute is sent.
        /// </summary>
        public static RMBackupSet Create(string hostName, string extension, string name, ICollection<string> components, 
            string backupType, string snapshotType, string retentionType, uint retentionCount)
        {
            return Create(hostName, extension, name, components, backupType, snapshotType, retentionType, retentionCount, null);
        }

        public static RMBackupSet Create(string hostName, string extension, string name, 
                                         ICollection<string> components, 
                                         string backupType, string snapshotType, string retentionType, uint retentionCount,
                                         ICollection<string> options)
        {
            // An empty collection fails before any server call: null is returned and the message
            // is set.
            if (components.Count == 0)
            {
                ReplayManagerObject.errorMessage = "Must specify components to backup.";
                return null;
            }

            string[] componentNames = new string[components.Count];
            int i = 0;
            foreach (string comp in components)
            {
                // Trim strips only leading and trailing whitespace, so " C: " becomes "C:" while
                // inner spaces stay.
                componentNames[i++] = comp.Trim(); // Remove any space character. Messes up component.
            }
            
            ReplayManagerService rmService = ReplayManagerService.GetService(hostName);

            Dictionary<string, string> attributes = new Dictionary<string, string>(5);
            attributes.Add(ATTR_BackupSubject, name);
            // Names are joined with '|', so { "A", "B" } is sent as "A|B". The Components property
            // splits on the same character.
            attributes.Add(ATTR_Components, String.Join("|", componentNames));
            attributes.Add(ATTR_BackupType, backupType);
            attributes.Add(ATTR_SnapType, snapshotType);
            if (options != null && options.Count > 0)
            {
                // The options are copied to a list only to get an array for String.Join. They are
                // sent in the caller's order, unsorted.
                attributes.Add(ATTR_ExtensionOptions, String.Join("|", new List<string>(options).ToArray()));
            }

            //If Retention sets
            if (string.Compare(retentionType, "Sets", true) == 0)
            {
                // retentionType is compared case-insensitively, so "sets" and "SETS" both match.
                // Any value other than Sets or Days sends no retention attribute, and
                // retentionCount is then ignored.
                attributes.Add(ATTR_RetentionSets, retentionCount.ToString());
            }
            //If Retention days
            else if (string.Compare(retentionType, "Days", true) == 0)
            {
                attributes.Add(ATTR_RetentionDays, retentionCount.ToString());
            }

            // The CREATE reply may hold the object directly or an ASYNC handle.
            // ProcessCreateResult handles both.
            CommandResult result = CommandResult.ExecuteCommandMethod(rmService, extension, OBJECT_TYPE, "CREATE", attributes);
            if (result.IsErrored)
            {
                ReplayManagerObject.errorMessage = result.ErrorMessage;
                return null;
            }

            // Passed by ref so ProcessCreateResult can replace the reply with the parsed async
            // result.
            return ProcessCreateResult(rmService, ref result);
        }

        public static RMBackupSet CreateCopy(string sourceHost, string targetHost, string targetExtension,
            RMBackupSet backupSet, Guid backupSetID)
        {
            // A null source returns null without setting errorMessage.
            if (backupSet == null)
            {
                return null;
            }

            // Stays null unless both the source and the target extension equal "Volumes", ignoring
            // case. When it is null, the other overload re-fetches the components from sourceHost
            // if the extensions match.
            IList<RMSavedComponentInfo> savedComponents = null;
            // If targeting VOLUMES, statically sized space free lists need to be copied off of the source server.
            // Save off the list here, then we'll set the lists up on the target server later.
            if (string.Equals(targetExtension, backupSet.Extension, StringComparison.OrdinalIgnoreCase) && 
                string.Equals(targetExtension, "Volumes", StringComparison.OrdinalIgnoreCase))
            {
                savedComponents = backupSet.SavedComponentInfo;
            }

            // Example: source "Volumes" and target "volumes" pass the in-memory list. A matching
            // non-Volumes extension passes null, and the other overload fetches the components by
            // backupSetID.
            return CreateCopy(sourceHost, targetHost, targetExtension, backupSet, backupSetID, savedComponents);
        }

        public static RMBackupSet CreateCopy(string sourceHost, string targetHost, string targetExtension,
            RMBackupSet backupSet, Guid backupSetID, IEnumerable<RMSavedComponentInfo> rawComponentSet)
        {

            // When the source and target extensions match, the real components are copied.
            // Otherwise a single component built from the whole set with TransportedBackupSet as
            // its server instance is sent, and the target transforms it.
            List<RMSavedComponentInfo> savedComponents = new List<RMSavedComponentInfo>();
            // If the backup set is importing the same extension version, just copy save components to the other server.
            if (String.Compare(backupSet.Extension, targetExtension, true) == 0)
            {
                // The lookup uses the backupSetID argument, not backupSet.BackupSetID.
                if (rawComponentSet == null)
                {
                    rawComponentSet = RMSavedComponentInfo.Get(sourceHost, backupSetID);
                }
                savedComponents.AddRange(rawComponentSet);
            }
            else
            {
                // Targetting different version of the Replay Manager Manager.  Let it do the
                // transforming of the saved components of the backupset.
                savedComponents.Add(new RMSavedComponentInfo(backupSet, TransportedBackupSet));
            }
            // 10 is only the starting capacity. The dictionary grows as attributes are added.
            Dictionary<string, string> attributes = new Dictionary<string, string>(10);
            // The key "Copy" is added with an empty value so the target's creation process treats
            // this CREATE as a copy.
            attributes.Add("Copy", string.Empty); // Slight haxk...need to tell the creation process this is a copy
            // Unlike Create, the BackupID is supplied, so the new set on the target carries the
            // given ID.
            attributes.Add(ATTR_BackupID, backupSetID.ToString());
            attributes.Add(ATTR_BackupSubject, backupSet.BackupSubject);           
            attributes.Add(ATTR_BackupType, backupSet.BackupType);
            attributes.Add(ATTR_SnapType, backupSet.SnapshotType);
            // The indexer reads the raw stored value, not the TimeCreated property, which
            // localizes it for display.
            attributes.Add(ATTR_TimeCreated, backupSet[ATTR_TimeCreated]);
            if (backupSet.ExtensionOptions.Count > 0)
            {
                // The raw '|'-joined string is sent rather than the sorted ExtensionOptions list,
                // so the stored order is kept.
                attributes.Add(ATTR_ExtensionOptions, backupSet.GetAttributeString(ATTR_ExtensionOptions));
            }
            DeletionStateEnum deleteState;
            // The same ID means an identical copy, so the deletion state carries over. A different
            // ID is a new set and starts Active.
            if (backupSetID.CompareTo(backupSet.BackupSetID) == 0)
            {
                // Ok, we are just copying the same backupset.
                deleteState = backupSet.Deleted;
            }
            else
            {
                // This is a new 'snapshot'.
                deleteState = DeletionStateEnum.Active;
            }
            // The enum is sent as its integer text, which is how the Deleted property reads it
            // back.
            attributes.Add(ATTR_Deleted, ((int)deleteState).ToString());
            attributes.Add(ATTR_LastModified, backupSet.LastModified.ToString());

            // Here Components carries an XML fragment, one SAVEDCOMPONENTINFO element per
            // component, rather than the '|'-joined names that Create sends. The element name
            // matches what the constructor scans for.
            StringBuilder components = new StringBuilder();            
            foreach (RMSavedComponentInfo savedComponent in savedComponents)
            {
                components.AppendFormat("<{0}>", "SAVEDCOMPONENTINFO");
                components.Append(ApiUtil.FormatXmlNode("BackupSetID", savedComponent.BackupSetID));                
                components.Append(ApiUtil.FormatXmlNode("Name", savedComponent.Name));
                components.Append(ApiUtil.FormatXmlNode("DisplayName", savedComponent.DisplayName));
                components.Append(ApiUtil.FormatXmlNode("Caption", savedComponent.Caption));
                components.Append(ApiUtil.FormatXmlNode("LogicalPath", savedComponent.LogicalPath));
                components.Append(ApiUtil.FormatXmlNode("ServerInstance", savedComponent.ServerInstance));
                components.AppendFormat("</{0}>", "SAVEDCOMPONENTINFO");
            }
            attributes.Add(ATTR_Components, components.ToString());
            // Each retention value is sent only when positive, so both, one or neither may be
            // present.
            if (backupSet.RetentionDays > 0)
            {
                attributes.Add(ATTR_RetentionDays, backupSet.RetentionDays.ToString());
            }
            if (backupSet.RetentionSets > 0)
            {
                attributes.Add(ATTR_RetentionSets, backupSet.RetentionSets.ToString());
            }           

            // Only the target host receives the CREATE. sourceHost was used only to fetch
            // components.
            ReplayManagerService targetService = ReplayManagerService.GetService(targetHost);
            CommandResult result = CommandResult.ExecuteCommandMethod(targetService, targetExtension, OBJECT_TYPE, "CREATE", attributes);
            if (result.IsErrored)
            {
                ReplayManagerObject.errorMessage = result.ErrorMessage;
                return null;
            }
            return ProcessCreateResult(targetService, ref result);
        }

        /// <summary>
        /// Returns the first BACKUPSET node in the reply. When there is none, null is returned
        /// without errorMessage being set.
        /// </summary>
        public static RMBackupSet Get(string hostName, string extension, Guid backupSetId)
        {
            Dictionary<string, string> params_Renamed = new Dictionary<string, string>();
            params_Renamed.Add(ATTR_BackupID, backupSetId.ToString());

            ReplayManagerService rmService = ReplayManagerService.GetService(hostName);

            CommandResult result = CommandResult.ExecuteCommandMethod(rmService, extension, OBJECT_TYPE, "GET", params_Renamed);
            if (result.IsErrored)
            {
                ReplayManagerObject.errorMessage = result.ErrorMessage;
                return null;
            }
            // The foreach returns on its first pass, so only the first match is ever built.
            foreach (XmlNodeList attrs in result.GetChildNodes(OBJECT_TYPE))
            {
                return new RMBackupSet(attrs);
            }

            return null;
        }

        public static List<RMBackupSet> GetBulk(string hostName, string extension)
        {
            // Null filter and null attribute list.
            return GetBulk(hostName, extension, null, null);
        }

        public static List<RMBackupSet> GetBulk(string hostName, string extension, Dictionary<string, string> filter)
        {
            // Null attribute list.
            return GetBulk(hostName, extension, filter, null);
        }

        public static List<RMBackupSet> GetBulk(string hostName, string extension, Dictionary<string, string> filter,
                                                List<string> attributes)
        {
            ReplayManagerService rmService = ReplayManagerService.GetService(hostName);

            // Uses GetCommandResult, which also takes the filter and the requested attribute list.
            // An error returns null, while no matches return an empty list, so callers can tell
            // the two apart.
            CommandResult result = CommandResult.GetCommandResult(rmService, extension, OBJECT_TYPE, "GETBULK", filter, attributes);
            if (result.IsErrored)
            {
                ReplayManagerObject.errorMessage = result.ErrorMessage;
                return null;
            }
            List<RMBackupSet> objs = new List<RMBackupSet>();
            foreach (XmlNodeList attrs in result.GetChildNodes(OBJECT_TYPE))
            {
                objs.Add(new RMBackupSet(attrs));
            }
            return objs;
        }

        /// <summary>
        /// Resolves a CREATE reply into the created set. Each ASYNC node is waited on, its result
        /// XML is fetched by AsyncID, and that result replaces the reply. The object is then read
        /// from whichever reply remains. If several ASYNC nodes were present, the last one's result
        /// is used.
        /// </summary>
        private static RMBackupSet ProcessCreateResult(ReplayManagerService rmService, ref CommandResult result)
        {
            string hostName = rmService.HostName;
            // Process async result
            foreach (XmlNodeList asyncNodes in result.GetChildNodes("ASYNC"))
            {
                // The node list being iterated was taken from the original reply, so reassigning
                // result inside the loop does not change what is enumerated.
                AsyncProcess proc = new AsyncProcess(asyncNodes);
                AsyncProcess.WaitForCompletion(hostName, proc);
                string xmlSnap = AsyncProcess.GetResult(hostName, proc.AsyncID);
                if (string.IsNullOrEmpty(xmlSnap))
                {
                    ReplayManagerObject.errorMessage = ReplayManagerObject.ErrorMessage;
                    return null;
                }
                result = CommandResult.GetAsyncResult(xmlSnap);
                if (result.IsErrored)
                {
                    ReplayManagerObject.errorMessage = result.ErrorMessage;
                    return null;
                }
            }
            foreach (XmlNodeList attrs in result.GetChildNodes(OBJECT_TYPE))
            {
                return new RMBackupSet(attrs);
            }
            // Reached when neither the direct nor the async reply held a BACKUPSET element.
            ReplayManagerObject.errorMessage = "Unknown error occurred creating backup set.";
            return null;            
        }

  #endregion

   #region Presentational Methods

        public static string ConvertDateTimeToStartDate(DateTime dt)
        {
            // In a custom format '/' stands for the culture's date separator. Invariant info keeps
            // it as '/', whatever the current culture is.
            return dt.ToString(DesiredScheduleStartDateFormats[0], DateTimeFormatInfo.InvariantInfo);
        }

        /// <summary>
        /// Parses a start date string, trying the desired formats with the invariant culture first,
        /// then with the current culture, and finally falling back to a general parse.
        /// </summary>
        public static DateTime ParseStartTime(string dateTimeString)
        {
            DateTime parsed;
            // First pass: the exact formats under the invariant culture, so '/' must be a literal
            // slash.
            if (DateTime.TryParseExact(dateTimeString, DesiredScheduleStartDateFormats, DateTimeFormatInfo.InvariantInfo,
                DateTimeStyles.None, out parsed))
            {
                return parsed;
            }
            // A null provider means the current culture, so the '/' patterns now match that
            // culture's separator as well.
            if (DateTime.TryParseExact(dateTimeString, DesiredScheduleStartDateFormats, null,
                DateTimeStyles.None, out parsed))
            {
                return parsed;
            }
            // Last resort: DateTime.Parse throws FormatException for text it cannot read and
            // ArgumentNullException for null, so this method can throw.
            parsed = DateTime.Parse(dateTimeString);
            return parsed;
        }

  #endregion

   #region Instance Methods

        /// <summary>
        /// Returns null without touching errorMessage when nothing changed.
        /// </summary>
        public AsyncProcess ModifyObjectBegin(string hostName)
        {
            if (!IsDirty)
            {
                return null;
            }
            // Cleared before the call, because a null return means either synchronous success or
            // failure. Callers tell them apart by whether errorMessage is empty afterwards.
            ReplayManagerObject.errorMessage = string.Empty;

            AsyncProcess asyncProcess;
            CommandResult result = ExecuteModifyObject(hostName, this.Extension, false, out asyncProcess);
            if (asyncProcess != null)
            {
                return asyncProcess;
            }
            if (result.IsErrored)
            {
                ReplayManagerObject.errorMessage = result.ErrorMessage;
            }
            return null;
        }

        /// <summary>
        /// Builds a new instance from the async result. The instance that started the modify is not
        /// updated. If WaitForCompletion returns false, null is returned here without setting a
        /// message.
        /// </summary>
        public static RMBackupSet ModifyObjectEnd(string hostName, AsyncProcess asyncProcess)
        {
            if (!AsyncProcess.WaitForCompletion(hostName, asyncProcess))
            {
                return null;
            }
            string xmlResult = AsyncProcess.GetResult(hostName, asyncProcess.AsyncID);
            if (string.IsNullOrEmpty(xmlResult))
            {
                ReplayManagerObject.errorMessage = ReplayManagerObject.ErrorMessage;
                return null;
            }
            CommandResult result = CommandResult.GetAsyncResult(xmlResult);
            if (result.IsErrored)
            {
                ReplayManagerObject.errorMessage = result.ErrorMessage;
                return null;
            }
            foreach (XmlNodeList attrs in result.GetChildNodes(OBJECT_TYPE))
            {
                return new RMBackupSet(attrs);
            }
            return null;
        }

        public bool Delete(string hostName)
        {
            // DeleteEnd treats a null process as success, so a DeleteObject that returns no
            // AsyncProcess still yields true.
            AsyncProcess process = DeleteBegin(hostName);
            return DeleteEnd(hostName, process);
        }

        public AsyncProcess DeleteBegin(string hostName)
        {
            return DeleteObject(hostName, this.Extension);
        }

        /// <summary>
        /// Success is judged from the fetched result, not from WaitForCompletion's return value.
        /// </summary>
        public static bool DeleteEnd(string hostName, AsyncProcess process)
        {
            if (process == null)
            {
                return true;
            }
            AsyncProcess.WaitForCompletion(hostName, process);
            string xmlResult = AsyncProcess.GetResult(hostName, process.AsyncID);
            if (string.IsNullOrEmpty(xmlResult))
            {
                ReplayManagerObject.errorMessage = ReplayManagerObject.ErrorMessage;
                return false;
            }
            CommandResult result = CommandResult.GetAsyncResult(xmlResult);
            if (result.IsErrored)
            {
                ReplayManagerObject.errorMessage = result.ErrorMessage;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends RUN with only the key attribute and reports whether the command was accepted. It
        /// does not wait on any ASYNC handle in the reply.
        /// </summary>
        public bool Submit(string hostName)
        {
            Dictionary<string, string> keys = new Dictionary<string, string>();
            FormatKeyAttributes(keys);

            ReplayManagerService rmService = ReplayManagerService.GetService(hostName);
            // GetObjectType keeps the object type consistent with the other commands this class
            // issues.
            CommandResult result = CommandResult.ExecuteCommandMethod(rmService, this.Extension, GetObjectType(), "RUN", keys);
            if (result.IsErrored)
            {
                ReplayManagerObject.errorMessage = result.ErrorMessage;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends the same RUN command as Submit but returns the first ASYNC handle for SubmitEnd.
        /// </summary>
        public AsyncProcess SubmitBegin(string hostName)
        {
            Dictionary<string, string> keys = new Dictionary<string, string>();
            FormatKeyAttributes(keys);

            ReplayManagerService rmService = ReplayManagerService.GetService(hostName);
            CommandResult result = CommandResult.ExecuteCommandMethod(rmService, this.Extension, GetObjectType(), "RUN", keys);
            if (result.IsErrored)
            {
                ReplayManagerObject.errorMessage = result.ErrorMessage;
                return null;
            }
            // If the reply has no ASYNC node, null is returned with errorMessage unchanged. This
            // looks the same as a failure unless errorMessage is checked.
            foreach (XmlNodeList asyncNodes in result.GetChildNodes("ASYNC"))
            {
                return new AsyncProcess(asyncNodes);
            }
            return null;
        }

        /// <summary>
        /// A finished run yields a restore point, so the first RESTOREPOINT element of the async
        /// result is returned. A null process returns null.
        /// </summary>
        public static RMRestorePoint SubmitEnd(string hostName, AsyncProcess process)
        {
            if (process == null)
            {
                return null;
            }
            AsyncProcess.WaitForCompletion(hostName, process);
            string xmlResult = AsyncProcess.GetResult(hostName, process.AsyncID);
            if (string.IsNullOrEmpty(xmlResult))
            {
                ReplayManagerObject.errorMessage = ReplayManagerObject.ErrorMessage;
                return null;
            }
            CommandResult result = CommandResult.GetAsyncResult(xmlResult);
            if (result.IsErrored)
            {
                ReplayManagerObject.errorMessage = result.ErrorMessage;
                return null;
            }
            foreach (XmlNodeList attrs in result.GetChildNodes("RESTOREPOINT"))
            {
                return new RMRestorePoint(attrs);
            }
            return null;
        }

        /// <summary>
        /// true sends SUSPEND and false sends RESUME.
        /// </summary>
        public bool SuspendSchedule(string hostName, bool suspend)
        {
            Dictionary<string, string> keys = new Dictionary<string, string>();
            FormatKeyAttributes(keys);

            ReplayManagerService rmService = ReplayManagerService.GetService(hostName);
            CommandResult result;
            if (suspend)
            {
                result = CommandResult.ExecuteCommandMethod(rmService, this.Extension, GetObjectType(), "SUSPEND", keys);
            }
            else
            {
                result = CommandResult.ExecuteCommandMethod(rmService, this.Extension, GetObjectType(), "RESUME", keys);
            }
            if (result.IsErrored)
            {
                ReplayManagerObject.errorMessage = result.ErrorMessage;
                return false;
            }
            // After a successful reply, the local attribute is updated through the private setter
            // so this instance reports the new state.
            this.ScheduleState = suspend ? ReplayManagerAPI.Extension.ScheduleState.Suspended : ReplayManagerAPI.Extension.ScheduleState.Active;
            return true;
        }

        /// <summary>
        /// The local schedule attributes are left unchanged, so the schedule properties keep their
        /// old values until the set is read again.
        /// </summary>
        public bool DeleteSchedule(string hostName)
        {
            Dictionary<string, string> keys = new Dictionary<string, string>();
            FormatKeyAttributes(keys);

            ReplayManagerService rmService = ReplayManagerService.GetService(hostName);
            CommandResult result = CommandResult.ExecuteCommandMethod(rmService, this.Extension, GetObjectType(), "REMOVESCHEDULE", keys);
            if (result.IsErrored)
            {
                ReplayManagerObject.errorMessage = result.ErrorMessage;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds one SETSCHEDULE request. A one-time schedule sends only the key, start and type,
        /// so every recurrence argument is ignored when recurring is false.
        /// </summary>
        public bool SetSchedule(string hostName, bool recurring, bool daily, bool weekly, bool monthly,
                                WeekDays occurringDays, WeekOfMonth dayOccurrenceInMonth, int dayNumber, int occursEvery,
                                string startDate, string startTime, string endTime, TimeSpan minuteInterval,
                                int retryInterval, int maximumRetryCount)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>(13);
            FormatKeyAttributes(attributes);
            // Date and time are joined with one space. For example, a startDate from
            // ConvertDateTimeToStartDate plus "10:30" gives "<date> 10:30".
            attributes.Add(ATTR_SchedStart, string.Format("{0} {1}", startDate, startTime));
            // ScheduleState is always sent as an empty string with the schedule.
            attributes.Add(ATTR_ScheduleState, string.Empty);

            if (recurring)
            {
                attributes.Add(ATTR_SchedType, "Recurring");
                if (!string.IsNullOrEmpty(endTime))
                {
                    attributes.Add(ATTR_SchedEnd, endTime);
                }
                // Truncated to whole minutes, so 90 seconds sends "1". Thirty seconds passes the
                // check (0.5 > 0) but sends "0".
                if (minuteInterval.TotalMinutes > 0)
                {
                    attributes.Add(ATTR_MinuteInterval, ((int)minuteInterval.TotalMinutes).ToString());
                }
                // Flag and enum values go out as their numeric value through the "d" format. Zero
                // means unset and is omitted.
                if (occurringDays != 0)
                {
                    attributes.Add(ATTR_OccurringDays, occurringDays.ToString("d"));
                }
                if (dayOccurrenceInMonth != 0)
                {
                    attributes.Add(ATTR_DayOccurrenceInMonth, dayOccurrenceInMonth.ToString("d"));
                }
                if (dayNumber != 0)
                {
                    attributes.Add(ATTR_DayNumber, dayNumber.ToString());
                }
                // Values below 1 become 1, so 0 or -3 sends "1".
                if (occursEvery < 1)
                {
                    occursEvery = 1;
                }
                attributes.Add(ATTR_OccursEvery, occursEvery.ToString());

                // Daily takes precedence over weekly, and weekly over monthly. If none is set,
                // RecurType is omitted.
                if (daily)
                {
                    attributes.Add(ATTR_RecurType, "Daily");
                }
                else if (weekly)
                {
                    attributes.Add(ATTR_RecurType, "Weekly");
                }
                else if (monthly)
                {
                    attributes.Add(ATTR_RecurType, "Monthly");
                }

                // Retry interval is limited to 1..120, retry count to 0..3
                retryInterval = Math.Max(1, Math.Min(120, retryInterval));
                // Example: 0 becomes 1 and 500 becomes 120.
                attributes.Add(ATTR_RetryInterval, retryInterval.ToString());
                // Example: 7 becomes 3 and -1 becomes 0.
                maximumRetryCount = Math.Max(0, Math.Min(3, maximumRetryCount));
                attributes.Add(ATTR_MaximumRetryCount, maximumRetryCount.ToString());
            }
            else
            {
                attributes.Add(ATTR_SchedType, "OneTime");
            }

            // The local attributes are not updated on success, so re-read the set to see the new
            // schedule.
            ReplayManagerService rmService = ReplayManagerService.GetService(hostName);
            CommandResult result = CommandResult.ExecuteCommandMethod(rmService, this.Extension, GetObjectType(), "SETSCHEDULE", attributes);
            if (result.IsErrored)
            {
                ReplayManagerObject.errorMessage = result.ErrorMessage;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adds an option, or replaces an existing option of the same name.  Several options may be
        /// given separated by '|'; an option may carry a value as name=value.
        /// </summary>
        public bool SetOption(string value)
        {
            // An empty option, including an empty segment such as the middle of "A||B", returns
            // false.
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            // Each segment is applied on its own. Since &= does not short-circuit, a failing
            // segment does not stop the later ones, but it makes the overall result false.
            if (value.Contains("|"))
            {
                bool allSet = true;
                foreach (string option in value.Split(new char[] { '|' }))
                {
                    allSet &= SetOption(option);
                }
                return allSet;
            }

            // The option name is the text before the first '=', so "VERIFY=1" is matched as
            // "VERIFY".
            string optionName = value;
            if (value.Contains("="))
            {
                optionName = value.Split(new char[] { '=' })[0];
            }

            string currentOptions = GetAttributeString(ATTR_ExtensionOptions);
            // With no existing options the value is stored as it is, with nothing to sort.
            if (string.IsNullOrEmpty(currentOptions))
            {
                return SetAttributeString(ATTR_ExtensionOptions, value);
            }

            string[] options = currentOptions.Split(new char[] { '|' });
            bool replaced = false;
            for (int i = 0; i < options.Length; i++)
            {
                string existingName = options[i];
                if (string.IsNullOrEmpty(existingName))
                {
                    continue;
                }
                if (existingName.Contains("="))
                {
                    existingName = existingName.Split(new char[] { '=' })[0];
                }
                // Names match ignoring case, so "verify=2" replaces "VERIFY=1". Every matching
                // entry is overwritten, not just the first.
                if (existingName.Equals(optionName, StringComparison.InvariantCultureIgnoreCase))
                {
                    options[i] = value;
                    replaced = true;
                }
            }

            // The list is sorted with the default string comparer before storing. Adding
            // "LOGSONLY" to "VERIFY" stores "LOGSONLY|VERIFY".
            List<string> newOptions = new List<string>(options);
            if (!replaced)
            {
                newOptions.Add(value);
            }
            newOptions.Sort();
            return SetAttributeString(ATTR_ExtensionOptions, string.Join("|", newOptions.ToArray()));
        }

        /// <summary>
        /// Removes an option by name.  Several options may be given separated by '|'.
        /// </summary>
        public bool UnsetOption(string value)
        {
            // An empty option, including an empty segment in a '|' list, returns false.
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            // As in SetOption, every segment is processed, and any missing name makes the result
            // false.
            if (value.Contains("|"))
            {
                bool allUnset = true;
                foreach (string option in value.Split(new char[] { '|' }))
                {
                    allUnset &= UnsetOption(option);
                }
                return allUnset;
            }

            // Only the name matters, so "VERIFY=9" removes a stored "VERIFY=1".
            string optionName = value;
            if (value.Contains("="))
            {
                optionName = value.Split(new char[] { '=' })[0];
            }

            string currentOptions = GetAttributeString(ATTR_ExtensionOptions);
            // There is nothing to remove from an empty option string.
            if (string.IsNullOrEmpty(currentOptions))
            {
                return false;
            }

            string[] options = currentOptions.Split(new char[] { '|' });
            int foundIndex = -1;
            // If the name appears more than once, foundIndex ends at the last match, and only that
            // entry is removed.
            for (int i = 0; i < options.Length; i++)
            {
                string existingName = options[i];
                if (string.IsNullOrEmpty(existingName))
                {
                    continue;
                }
                if (existingName.Contains("="))
                {
                    existingName = existingName.Split(new char[] { '=' })[0];
                }
                if (existingName.Equals(optionName, StringComparison.InvariantCultureIgnoreCase))
                {
                    foundIndex = i;
                }
            }
            if (foundIndex == -1)
            {
                return false;
            }

            // Rebuilt in the stored order without sorting. Removing VERIFY from "LOGSONLY|VERIFY"
            // leaves "LOGSONLY", and removing the only option stores an empty string.
            StringBuilder remaining = new StringBuilder();
            for (int i = 0; i < options.Length; i++)
            {
                if (i == foundIndex)
                {
                    continue;
                }
                if (remaining.Length > 0)
                {
                    remaining.Append("|");
                }
                remaining.Append(options[i]);
            }
            return SetAttributeString(ATTR_ExtensionOptions, remaining.ToString());
        }

  #endregion

   #region Class Properties

        public Guid BackupSetID
        {
            get
            {
                // new Guid throws when the stored text is not a GUID, so reading this on an object
                // without a valid BackupID fails.
                return new Guid(GetAttributeString(ATTR_BackupID));
            }
        }

        public string BackupSubject
        {
            get
            {
                return GetAttributeString(ATTR_BackupSubject);
            }
            set
            {
                SetAttributeString(ATTR_BackupSubject, value);
            }
        }


        public string SnapshotType
        {
            get
            {
                return GetAttributeString(ATTR_SnapType);
            }
            set
            {
                SetAttributeString(ATTR_SnapType, value);
            }
        }

        public string BackupType
        {
            get
            {
                return GetAttributeString(ATTR_BackupType);
            }
            set
            {
                SetAttributeString(ATTR_BackupType, value);
            }
        }

        public string TimeCreated
        {
            get
            {
                // Returns the localized form for display. CreateCopy reads the raw value through
                // the indexer instead.
                return TryToLocalizeDateTimeString(GetAttributeString(ATTR_TimeCreated));
            }
        }

        public string LastRun
        {
            get
            {
                // Parse and return the date time string
                return TryToLocalizeDateTimeString(GetAttributeString(ATTR_LastRun));
            }
        }

        public string LastSuccessfulRun
        {
            get
            {
                // Parse and return the date time string
                return TryToLocalizeDateTimeString(GetAttributeString(ATTR_LastSuccessfulRun));
            }
        }

        /// <summary>
        /// Both retention values may be zero. CreateCopy forwards each one only when it is
        /// positive.
        /// </summary>
        public int RetentionDays
        {
            get
            {
                return GetAttributeInt(ATTR_RetentionDays);
            }
            set
            {
                SetAttributeInt(ATTR_RetentionDays, value);
            }
        }

        public int RetentionSets
        {
            get
            {
                return GetAttributeInt(ATTR_RetentionSets);
            }
            set
            {
                SetAttributeInt(ATTR_RetentionSets, value);
            }
        }

        public ScheduleState ScheduleState
        {
            get
            {
                // Integers not defined in ScheduleState map to Unknown.
                int value = GetAttributeInt(ATTR_ScheduleState);
                ScheduleState state = ReplayManagerAPI.Extension.ScheduleState.Unknown;
                if (Enum.IsDefined(typeof(ScheduleState), value))
                {
                    state = (ScheduleState)value;
                }
                return state;
            }
            // Only SuspendSchedule sets this, after the server has accepted the change.
            private set
            {
                SetAttributeDirect(ATTR_ScheduleState, ((int)value).ToString("d"), false);
            }
        }

        public ScheduleType ScheduleType
        {
            get
            {
                // Values not defined in ScheduleType map to NotScheduled.
                int value = GetAttributeInt(ATTR_SchedType);
                ScheduleType schedType = ReplayManagerAPI.Extension.ScheduleType.NotScheduled;
                if (Enum.IsDefined(typeof(ScheduleType), value))
                {
                    schedType = (ScheduleType)value;
                }
                return schedType;
            }
        }

        public string ScheduleStart
        {
            get
            {
                return TryToLocalizeDateTimeString(GetAttributeString(ATTR_SchedStart));
            }
        }

        public string ScheduleEnd
        {
            get
            {
                return TryToLocalizeDateTimeString(GetAttributeString(ATTR_SchedEnd));
            }
        }

        public RecurrenceType RecurrenceType
        {
            get
            {
                // Values not defined in RecurrenceType map to OneTime.
                int value = GetAttributeInt(ATTR_RecurType);
                RecurrenceType recurType = ReplayManagerAPI.Extension.RecurrenceType.OneTime;
                if (Enum.IsDefined(typeof(RecurrenceType), value))
                {
                    recurType = (RecurrenceType)value;
                }
                return recurType;
            }
        }

        public int OccursEvery
        {
            get
            {
                return GetAttributeInt(ATTR_OccursEvery);
            }
        }

        public int MinuteInterval
        {
            get
            {
                return GetAttributeInt(ATTR_MinuteInterval);
            }
        }

        public WeekDays OccurringDays
        {
            get
            {
                // Rebuilt from the stored integer: each defined WeekDays member whose bits are all
                // present is ORed in, so bits that match no member are dropped.
                int value = GetAttributeInt(ATTR_OccurringDays);

                WeekDays weekDays = WeekDays.Invalid;
                
                foreach (WeekDays day in Enum.GetValues(typeof(WeekDays)))
                {
                    if ((value & (int)day) == (int)day)
                    {
                        weekDays |= day;
                    }
                }
                return weekDays;
            }
        }

        public int DayNumber
        {
            get
            {
                return GetAttributeInt(ATTR_DayNumber);
            }
        }

        public WeekOfMonth DayOccurrenceInMonth
        {
            get
            {
                // Values not defined in WeekOfMonth map to None.
                int value = GetAttributeInt(ATTR_DayOccurrenceInMonth);
                WeekOfMonth wom = WeekOfMonth.None;
                if (Enum.IsDefined(typeof(WeekOfMonth), value))
                {
                    wom = (WeekOfMonth)value;
                }
                return wom;
            }
        }

        public int RetryInterval
        {
            get
            {
                return GetAttributeInt(ATTR_RetryInterval);
            }
        }
        public int MaximumRetryCount
        {
            get
            {
                return GetAttributeInt(ATTR_MaximumRetryCount);
            }
        }

        public string ScheduleSummary
        {
            get
            {
                // Computed from this object's properties by ApiUtil rather than read from the
                // ScheduleSummary attribute.
                return ApiUtil.ScheduleToString(this);
            }
        }

        public string[] Components
        {
            // Note that in this case, the componenets are just strings.  This is due to the fact that
            // this object could be instantiated with a backup set from a server of a different version.
            // to keep from losing the data we'd have to create all 'nested' classes.  So...it made no sense
            // to convert the current implementation.
            get
            {
                string asString = GetAttributeString(ATTR_Components);
                // Splitting always yields at least one element, so an empty stored string gives a
                // one-element array holding an empty string.
                return asString.Split(new char[] { '|' });
            }
            set
            {
                // Joined with '|', the same separator Create uses for component names.
                SetAttributeString(ATTR_Components, string.Join("|", value));
            }
        }

        public IList<RMSavedComponentInfo> SavedComponentInfo
        {
            get
            {
                // A read-only view over the list filled by the constructor. Callers cannot add to
                // it, but it reflects that list's contents.
                return this.savedComponents.AsReadOnly();
            }
        }

        public IList<string> ExtensionOptions
        {
            get
            {
                // Each call returns a new sorted copy. The stored string may be unsorted when it
                // was set by Create or copied raw.
                List<string> options = new List<string>();

                string validValues = GetAttributeString(ATTR_ExtensionOptions);
                if (string.IsNullOrEmpty(validValues))
                {
                    return options.AsReadOnly();
                }
                string[] components = validValues.Split(new char[] { '|' });
                options.AddRange(components);
                options.Sort();

                return options.AsReadOnly();
            }
        }

        public DeletionStateEnum Deleted
        {
            get
            {
                // Values not defined in DeletionStateEnum map to Active.
                int value = GetAttributeInt(ATTR_Deleted);
                DeletionStateEnum state = DeletionStateEnum.Active;
                if (Enum.IsDefined(typeof(DeletionStateEnum), value))
                {
                    state = (DeletionStateEnum)value;
                }
                return state;
            }
        }

        public long LastModified
        {
            get
            {
                return GetAttributeLong(ATTR_LastModified);
            }
        }

        public bool VolumeBackup
        {
            get
            {
                return GetAttributeBool(ATTR_VolumeBackup, 1, 0, false);
            }
        }

        public bool AsyncResponse
        {
            get
            {
                return GetAttributeBool(ATTR_AsyncResponse, 1, 0, false);
            }
        }

  #endregion
    }

    /// <summary>
    /// Simple object to sort the RMBackupSet objects
    /// use: 
    /// list.Sort(new RMBackupSetSorter());  
    /// or:
    /// list.Sort(new RMBackupSetSorter(RMBackupSet.ATTR_BackupSubject, typeof(string)));
    /// </summary>
    public class RMBackupSetSorter : IComparer<RMBackupSet>
    {
        /// <summary>
        /// Built in the constructor. Every comparison is delegated to it.
        /// </summary>
        private ReplayManagerObjectSorter sorter = null;

        /// <summary>
        /// By default, sets are ordered by BackupSubject compared as strings.
        /// </summary>
        public RMBackupSetSorter() : this(RMBackupSet.ATTR_BackupSubject, typeof(string))
        {
        }

        public RMBackupSetSorter(string sortAttribute) : this(sortAttribute, typeof(string)) 
        {
        }

        public RMBackupSetSorter(string sortAttribute, Type sortAsType)
        {
            sorter = new ReplayManagerObjectSorter(sortAttribute, sortAsType);
        }
        
        public int Compare(RMBackupSet x, RMBackupSet y)
        {
            return sorter.Compare(x, y);
        }
    }
}
