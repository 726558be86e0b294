using System;
using System.Collections.Generic;
using System.Xml;
using System.Threading;
using System.Linq;

namespace ReplayManagerAPI
{
    /// <summary>
    /// Encapsulates an asynchonousProcess result object
    /// </summary>
    public class AsyncProcess: ReplayManagerObject
    {
        internal AsyncProcess(XmlNodeList xmlNodes) : base(xmlNodes) {
        }

        #region Constants

        /// <summary> asyncProcess ObjectType constant </summary>
        public const string OBJECT_TYPE = "ASYNC";

        /// <summary> asyncProcess node Object Attribute constants </summary>
        public const string ATTR_AsyncID =          "AsyncID";
        /// <summary> asyncProcess node Object Attribute constants </summary>
        public const string ATTR_TaskTitle =        "TaskTitle";
        /// <summary> asyncProcess node Object Attribute constants </summary>
        public const string ATTR_TaskSubtitle =     "TaskSubtitle";
        /// <summary> asyncProcess node Object Attribute constants </summary>
        public const string ATTR_ParentQueue =      "ParentQueue";
        /// <summary> asyncProcess node Object Attribute constants </summary>
        public const string ATTR_QueueOrder =       "QueueOrder";
        /// <summary> asyncProcess node Object Attribute constants </summary>
        public const string ATTR_Extension =        "Extension";
        /// <summary> asyncProcess node Object Attribute constants </summary>
        public const string ATTR_BackupSetId =      "BackupSetId";
        /// <summary> asyncProcess node Object Attribute constants </summary>
        public const string ATTR_RestorePointId =   "RestorePointId";
        /// <summary> asyncProcess node Object Attribute constants </summary>
        public const string ATTR_TotalSteps =       "TotalSteps";
        /// <summary> asyncProcess node Object Attribute constants </summary>
        public const string ATTR_CurrentStep =      "CurrentStep";
        /// <summary> asyncProcess node Object Attribute constants </summary>
        public const string ATTR_Status =           "Status";
        /// <summary> asyncProcess node Object Attribute constants </summary>
        public const string ATTR_FailureReason =    "ErrorMessage";
        /// <summary> asyncProcess node Object Attribute constants </summary>
        public const string ATTR_TimeCreated =      "TimeCreated";
        /// <summary> asyncProcess node Object Attribute constants </summary>
        public const string ATTR_TimeComplete =     "TimeComplete";
        /// <summary> asyncProcess node Object Attribute constants </summary>
        public const string ATTR_Complete =         "Complete";
        /// <summary> asyncProcess node Object Attribute constants </summary>
        public const string ATTR_Failed =           "Failed";
        #endregion

        protected override string GetObjectType() {
            return OBJECT_TYPE;
        }

        protected override List<string> GetKeyAttributes() {
            return new List<string>() { ATTR_AsyncID };
        }
        /// <summary>
        /// Gets properties for an AsyncProcess
        /// </summary>
        /// <param name="hostName">RM server</param>
        /// <param name="asyncId">id of an asyncProcess</param>
        /// <returns>An AsyncProcess matching the asyncId or null if none</returns>
        public static AsyncProcess Get(string hostName, ulong asyncId) {
            Dictionary<string, string> filter = new Dictionary<string, string>(1);
            filter.Add(ATTR_AsyncID, asyncId.ToString());

            CommandResult result = CommandResult.ExecuteCommandMethod(ReplayManagerService.GetService(hostName), OBJECT_TYPE, "GET", filter);
            if (result.IsErrored) {
                errorMessage = result.ErrorMessage;
                return null;
            }

            // GetChildNodes returns null if XmlResult never loaded; IsErrored is true in that
            // case, so the check above returns before this point.
            foreach (XmlNodeList processes in result.GetChildNodes(OBJECT_TYPE)) {
                return new AsyncProcess(processes);
            }

            errorMessage = "Invalid result data.";
            return null;
        }

        /// <summary>
        /// Gets all AsyncProcess objects on the RM
        /// </summary>
        /// <param name="hostName">RM server</param>
        /// <returns>List of AsyncProcess objects</returns>
        public static IList<AsyncProcess> GetBulk(string hostName) {
            return GetBulk(hostName, null, null, null, null, null);
        }

        /// <summary>
        /// Gets all AsyncProcess objects on the RM for the specified ids
        /// </summary>
        /// <param name="hostName">RM server</param>
        /// <param name="ids">list of async processes ids</param>
        /// <returns>List of AsyncProcess objects</returns>
        public static IList<AsyncProcess> GetBulk(string hostName, params ulong[] ids) {
            ReplayManagerService rmService = ReplayManagerService.GetService(hostName);
            Dictionary<string, string> filter = new Dictionary<string, string>();

            if (ids != null && ids.Length > 0) {
                List<string> strIds = new List<string>(ids.Length);
                foreach (ulong id in ids) {
                    strIds.Add(id.ToString());
                }
                filter[ATTR_AsyncID] = string.Join(",", strIds.ToArray());
            }

            // An errored reply records its error message and yields an empty list.
            CommandResult result = CommandResult.ExecuteCommandMethod(rmService, OBJECT_TYPE, "GETBULK", filter);

            List<AsyncProcess> asyncProcesses = new List<AsyncProcess>();
            if (result.IsErrored) {
                errorMessage = result.ErrorMessage;
                return SortAsyncProcessList(asyncProcesses);
            }

            foreach (XmlNodeList processNodes in result.GetChildNodes(OBJECT_TYPE)) {
                asyncProcesses.Add(new AsyncProcess(processNodes));
            }

            return SortAsyncProcessList(asyncProcesses);
        }

        /// <summary>
        /// Gets a collection of async processes based on completion criteria
        /// </summary>
        /// <param name="hostName">RM server</param>
        /// <param name="completed">true if the job is done</param>
        /// <returns>List of AsyncProcess objects</returns>
        public static IList<AsyncProcess> GetBulk(string hostName, bool? completed) {
            return GetBulk(hostName, completed, null, null, null, null);
        }

        /// <summary>
        /// Get list of AsyncProcess objects for the specified LU and/or RP on the RM
        /// </summary>
        /// <param name="hostName">RM server</param>
        /// <param name="backupSetId">Guid of backup set being queried for async processes</param>
        /// <param name="restorePointId">Guid of restore point being queried for async processes</param>
        /// <returns>List of AsyncProcess objects</returns>
        public static IList<AsyncProcess> GetBulk(string hostName, bool? completed, Guid? backupSetId, Guid? restorePointId) {
            return GetBulk(hostName, completed, null, null, backupSetId, restorePointId);
        }
        /// <summary>
        /// Gets a collection of async processes based on failure and completion criteria
        /// </summary>
        /// <param name="hostName">RM server</param>
        /// <param name="completed">true if the job is done</param>
        /// <param name="failed">true if the job has failed</param>
        /// <param name="extension">the module extension thate created the job</param>
        /// <param name="backupSetId">ID of the backup set to which this async belongs</param>
        /// <param name="restorePointId">ID of the restore point to which this async belongs</param>
        /// <returns>List of AsyncProcess objects</returns>
        public static IList<AsyncProcess> GetBulk(string hostName, bool? completed, bool? failed, string extension, Guid? backupSetId, Guid? restorePointId) {
            return GetBulk(hostName, completed, failed, extension, backupSetId, restorePointId, null);
        }

        /// <summary>
        /// Gets a collection of async processes based on failure and completion criteria
        /// </summary>
        /// <param name="hostName">RM server</param>
        /// <param name="completed">true if the job is done</param>
        /// <param name="failed">true if the job has failed</param>
        /// <param name="extension">the module extension thate created the job</param>
        /// <param name="backupSetId">ID of the backup set to which this async belongs</param>
        /// <param name="restorePointId">ID of the restore point to which this async belongs</param>
        /// <param name="queue">Queue to which the asyncProcesses belong</param>
        /// <param name="ids">list of asyncids that should be returned</param>
        /// <returns>List of AsyncProcess objects</returns>
        public static IList<AsyncProcess> GetBulk(string hostName, bool? completed, bool? failed, string extension, Guid? backupSetId, Guid? restorePointId, ProcessQueueType? queue, params ulong[] ids) {
            
            ReplayManagerService rmService = ReplayManagerService.GetService(hostName);
            Dictionary<string, string> filter = new Dictionary<string, string>();

            if (completed != null) {
                filter[ATTR_Complete] = ((bool)completed) ? "1" : "0";
            }

            if (failed != null) {
                filter[ATTR_Failed] = ((bool)failed) ? "1" : "0";
            }

            // A Guid.Empty ID is not sent to the server and is not checked locally either, so it
            // does not filter the jobs.
            if (backupSetId != null) {
                if (Guid.Empty != (Guid)backupSetId) {
                    filter[ATTR_BackupSetId] = backupSetId.ToString();
                }
            }

            if (restorePointId != null) {
                if (Guid.Empty != (Guid)restorePointId) {
                    filter[ATTR_RestorePointId] = restorePointId.ToString();
                }
            }

            if (queue != null) {
                // The queue goes over the wire as its integer enum value.
                filter[ATTR_ParentQueue] = ((int)queue).ToString();
            }

            if (ids != null && ids.Length > 0) {
                List<string> strIds = new List<string>(ids.Length);
                foreach (ulong id in ids) {
                    strIds.Add(id.ToString());
                }
                filter[ATTR_AsyncID] = string.Join(",", strIds.ToArray());
            }

            // As in the ID-only overload, an errored reply records its error message and yields
            // an empty list.
            CommandResult result = CommandResult.ExecuteCommandMethod(rmService, OBJECT_TYPE, "GETBULK", filter);

            List<AsyncProcess> asyncProcesses = new List<AsyncProcess>();
            if (result.IsErrored) {
                errorMessage = result.ErrorMessage;
                return SortAsyncProcessList(asyncProcesses);
            }

            foreach (XmlNodeList processNodes in result.GetChildNodes(OBJECT_TYPE)) {
                AsyncProcess process = new AsyncProcess(processNodes);

                if (completed != null && process.IsComplete != (bool)completed) {
                    continue;
                }

                if (failed != null && process.IsFailed != (bool)failed) {
                    continue;
                }

                if (ids != null && ids.Length > 0 && !ids.Contains(process.AsyncID)) {
                    continue;
                }

                if (backupSetId != null && Guid.Empty != (Guid)backupSetId) {
                    if (process.BackupSetId == null || (Guid)backupSetId != (Guid)process.BackupSetId) {
                        continue;
                    }
                }

                if (restorePointId != null && Guid.Empty != (Guid)restorePointId) {
                    if (process.RestorePointId == null || (Guid)restorePointId != (Guid)process.RestorePointId) {
                        continue;
                    }
                }

                // A null queue keeps everything; a queue value that cannot be read reads as
                // Undefined and only matches Undefined.
                if (queue == null || process.ParentQueue == queue) {
                    asyncProcesses.Add(process);
                }
            }

            return SortAsyncProcessList(asyncProcesses);
        }

        /// <summary>
        /// Gets queued jobs for optionally specified keys
        /// </summary>
        /// <param name="hostName">RM server</param>
        /// <returns>List of queued jobs</returns>
        public static IList<AsyncProcess> GetBulkJobQueue(string hostName) {
            return GetBulkJobQueue(hostName, null);
        }

        /// <summary>
        /// Gets queued jobs for optionally specified keys
        /// </summary>
        /// <param name="hostName">RM server</param>
        /// <param name="backupSetId">Guid of backup set being queried for async processes</param>
        /// <returns>List of queued jobs</returns>
        public static IList<AsyncProcess> GetBulkJobQueue(string hostName, Guid? backupSetId) {
            // Backup jobs that have neither completed nor failed, optionally for one backup set.
            return GetBulk(hostName, false, false, null, backupSetId, null, ProcessQueueType.BackupJobs);
        }

        /// <summary>
        /// Sorts the collection of async processes in FIFO order
        /// </summary>
        /// <param name="results"></param>
        /// <returns>sorted async processes</returns>
        private static IList<AsyncProcess> SortAsyncProcessList(IList<AsyncProcess> results) {
            return results.OrderBy(x => (int)x.ParentQueue).ThenBy(x => x.QueueOrder).ThenBy(x => x.AsyncID).ToList<AsyncProcess>().AsReadOnly();
        }

        /// <summary>
        /// Gets the xml result for an async process
        /// </summary>
        /// <param name="hostName">RM server</param>
        /// <param name="asyncId">id for which to get results</param>
        /// <returns>Returns a string which is the xml non-decoded xml result of the async process or null if none available.</returns>
        public static string GetResult(string hostName, ulong asyncId) {
            Dictionary<string, string> filter = new Dictionary<string, string>(1);
            filter.Add(ATTR_AsyncID, asyncId.ToString());

            CommandResult result = CommandResult.ExecuteCommandMethod(ReplayManagerService.GetService(hostName), OBJECT_TYPE, "GETRESULT", filter);
            if (result.IsErrored) {
                errorMessage = result.ErrorMessage;
                return null;
            }

            foreach (XmlNodeList processes in result.GetChildNodes(OBJECT_TYPE + "RESULT")) {
                if (processes.Count > 0) {
                    return processes.Item(0).OuterXml;
                }
            }

            errorMessage = "Invalid result data.";
            return null;
        }

        /// <summary>
        /// Waits for an async process to complete before returning.
        /// </summary>
        /// <param name="hostName">RM server</param>
        /// <param name="asyncProcess">AsyncProcess of interest</param>
        /// <returns>False if no asyncProcess was given, otherwise true</returns>
        public static bool WaitForCompletion(string hostName, AsyncProcess asyncProcess) {
            if (asyncProcess == null) {
                errorMessage = "Unable to get results of server processing.";
                return false;
            }

            int asyncFailures = 0;
            ulong asyncID = asyncProcess.AsyncID;

            // The job is finished when its failure flag is set, or when every step is counted and
            // the completion flag is set; a finished object skips polling entirely.
            if (!asyncProcess.IsFailed && (asyncProcess.CurrentStep < asyncProcess.TotalSteps || !asyncProcess.IsComplete)) {
                //wait for process to complete
                while (true) {
                    asyncProcess = AsyncProcess.Get(hostName, asyncID);
                    if (asyncProcess == null) {
                        //assume the rm is restarting
                        if (asyncFailures++ < 3) {
                            Thread.Sleep(500);
                            continue;
                        }
                        // already reported the error from Get
                        return true;
                    }
                    if (asyncProcess.IsFailed || (asyncProcess.CurrentStep >= asyncProcess.TotalSteps && asyncProcess.IsComplete)) {
                        break;
                    }
                    Thread.Sleep(500);
                }
            }

            return true;
        }

        #region Properties
        public ulong AsyncID {
            get { return GetAttributeULong(ATTR_AsyncID); }
        }

        public string TaskTitle {
            get { return GetAttributeString(ATTR_TaskTitle); }
        }

        public string TaskSubtitle {
            get { return GetAttributeString(ATTR_TaskSubtitle); }
        }

        /// <summary>
        /// Indicates the ProcessQueueType in which this async process is queued.
        /// </summary>
        public ProcessQueueType ParentQueue {
            // A missing or unreadable queue value reads as Undefined instead of throwing, which
            // keeps sorting and filtering from failing on such a job.
            get {
                try {
                    return (ProcessQueueType)GetAttributeInt(ATTR_ParentQueue);
                } catch {
                    return ProcessQueueType.Undefined;
                }
            }
        }

        /// <summary>
        /// Indicates the order in which this async process was queued within the parent queue
        /// </summary>
        public int QueueOrder {
            get { return GetAttributeInt(ATTR_QueueOrder); }
        }

        /// <summary>
        /// Name of the ReplayManagerModule that created this job
        /// </summary>
        public string Extension {
            get { return GetAttributeString(ATTR_Extension); }
        }

        /// <summary>
        /// Id of the reference backup set, as a guid
        /// </summary>
        public Guid? BackupSetId {
            // Empty or malformed text reads as null; the attribute is read twice, once to test it
            // and once to parse it.
            get {
                try {
                    if (string.IsNullOrEmpty(GetAttributeString(ATTR_BackupSetId))) {
                        return null;
                    } else {
                        return new Guid(GetAttributeString(ATTR_BackupSetId));
                    }
                } catch {
                    return null;
                }
            }
        }

        /// <summary>
        /// Id of the reference restore point, as a guid
        /// </summary>
        public Guid? RestorePointId {
            get {
                try {
                    if (string.IsNullOrEmpty(GetAttributeString(ATTR_RestorePointId))) {
                        return null;
                    } else {
                        return new Guid(GetAttributeString(ATTR_RestorePointId));
                    }
                } catch {
                    return null;
                }
            }
        }

        /// <summary>
        /// The current status of this async process
        /// </summary>
        public string Status {
            get { return GetAttributeString(ATTR_Status); }
        }

        /// <summary>
        /// If a failure occurred this message may indicate a reason for the failure
        /// </summary>
        public string FailureReason {
            get { return GetAttributeString(ATTR_FailureReason); }
        }

        /// <summary>
        /// Indicates the total number of steps within this process
        /// </summary>
        public int TotalSteps {
            get { return GetAttributeInt(ATTR_TotalSteps); }
        }

        /// <summary>
        /// Indicates the total number of steps within this process that have completed
        /// </summary>
        public int CurrentStep {
            get { return GetAttributeInt(ATTR_CurrentStep); }
        }

        /// <summary>
        /// The time at which this process was first queued
        /// </summary>
        public DateTime? TimeCreated {
            // Null when the attribute is absent or unreadable under the current culture.
            get {
                DateTime result;

                string attrib = GetAttributeString(ATTR_TimeCreated);
                if (string.IsNullOrEmpty(attrib)) {
                    return null;
                }
                if (!DateTime.TryParse(attrib, out result)) {
                    return null;
                }
                return result;
            }
        }

        /// <summary>
        /// The date-time at which this process was completed (if any)
        /// </summary>
        public DateTime? TimeComplete {
            get {
                DateTime result;
                string attrib = GetAttributeString(ATTR_TimeComplete);
                if (string.IsNullOrEmpty(attrib)) {
                    return null;
                }
                if (!DateTime.TryParse(attrib, out result)) {
                    return null;
                }
                return result;
            }
        }

        /// <summary>
        /// Indicates that this AsyncProcess has completed - check the status or IsFailed to determine if it completed successfully
        /// </summary>
        public bool IsComplete {
            // The server sends 1 or 0; the last argument is passed as a fallback, presumably for
            // absent or other values, though that depends on GetAttributeBool.
            get { return GetAttributeBool(ATTR_Complete, 1, 0, false); }
        }

        /// <summary>
        /// Indicates that this AsyncProcess has failed to complete successfully
        /// </summary>
        public bool IsFailed {
            get { return GetAttributeBool(ATTR_Failed, 1, 0, false); }
        }

        #endregion

    }

}
