using System;
using System.Text;

using ReplayManager.Data.Model;
using ReplayManagerAPI;

using ReplayManagerCommon.Utils;
using ReplayManagerRequestor.RequestHandlers;


namespace ReplayManagerRequestor.Common
{
    /// <summary>
    ///   Defines a progress reporter for async requests issued from the service.
    /// </summary>
    public class ServiceProgressReporter : IProgressReporter
    {
        #region Data Members

        /// <summary>
        /// currentStep is kept in the range 0..totalSteps; IncrementProgress clamps it and
        /// MarkComplete sets it to totalSteps.
        /// </summary>
        private int currentStep;
        private int totalSteps;
        private volatile bool _Complete;
        private volatile bool _Failed;
        private string errorMessage = string.Empty;
        private DateTime timeComplete = new DateTime(0);
        /// <summary>
        /// A value of -1 means no queue position has been assigned. Only the internal QueueOrder
        /// setter changes it.
        /// </summary>
        private int _QueueOrder = -1;
        private string failureReason = string.Empty;
        private string status;

        #endregion

        #region Construction

        /// <summary>
        ///   Constructor.
        /// </summary>
        /// <param name="taskTitle">
        ///   Title of the task being reported.
        /// </param>
        /// <param name="taskSubTitle">
        ///   Subtitle of the task.
        /// </param>
        /// <param name="totalSteps">
        ///   Number of steps in the process being reported.
        /// </param>
        public ServiceProgressReporter(string taskTitle, string taskSubTitle, int totalSteps)
            : this(taskTitle, taskSubTitle, totalSteps, "Initializing")
        {
        }

        /// <summary>
        ///   Constructor.
        /// </summary>
        /// <param name="taskTitle">
        ///   Title of the task being reported.
        /// </param>
        /// <param name="totalSteps">
        ///   Number of steps in the process being reported.
        /// </param>
        public ServiceProgressReporter(string taskTitle, int totalSteps)
            : this(taskTitle, null, totalSteps, "Initializing")
        {
        }

        /// <summary>
        ///   Constructor.
        /// </summary>
        /// <param name="taskTitle">
        ///   Title of the task being reported.
        /// </param>
        /// <param name="totalSteps">
        ///   Number of steps in the process being reported.
        /// </param>
        /// <param name="initialStatus">
        ///   Starting value for the async tracker's text.
        /// </param>
        public ServiceProgressReporter(string taskTitle, int totalSteps, string initialStatus)
            : this(taskTitle, null, totalSteps, initialStatus)
        {
        }

        /// <summary>
        ///   Constructor.
        /// </summary>
        /// <param name="taskTitle">
        ///   Title of the task being reported.
        /// </param>
        /// <param name="taskSubTitle">
        ///   Subtitle of the task.
        /// </param>
        /// <param name="totalSteps">
        ///   Number of steps in the process being reported.
        /// </param>
        /// <param name="initialStatus">
        ///   Starting value for the async tracker's text.
        /// </param>
        public ServiceProgressReporter(string taskTitle, string taskSubTitle, int totalSteps, string initialStatus)
        {
            // Local time, not UTC. ToStringXml passes it to
            // ResultFormatter.ConvertDateTimeToRoundtripString as is.
            this.TimeCreated = DateTime.Now;
            this.totalSteps = totalSteps;
            this.status = initialStatus;

            this.TaskTitle = taskTitle;
            this.TaskSubtitle = taskSubTitle;

            this.LocksVSS = true;
            this.ParentQueue = ProcessQueueType.None;
            this.QueueOrder = -1;
            this.IncrementTrackerVersion();
        }

        #endregion

        #region Properties

        /// <summary>
        ///   Indicates if process is complete or not.
        /// </summary>
        public bool Complete
        {
            get
            {
                // Monitor locks are re-entrant, so this getter can be called from ToStringXml and
                // ProcessFailed while they already hold the lock on this.
                lock (this)
                {
                    return this._Complete;
                }
            }

            private set
            {
                lock (this)
                {
                    this._Complete = value;
                    this.IncrementTrackerVersion();
                }
            }
        }

        public bool Failed
        {
            get
            {
                lock (this)
                {
                    return this._Failed;
                }
            }

            private set
            {
                lock (this)
                {
                    this._Failed = value;
                    this.IncrementTrackerVersion();
                }
            }
        }

        public string ErrorMessage
        {
            get
            {
                lock (this)
                {
                    return this.errorMessage;
                }
            }
        }

        public int CurrentStep
        {
            get
            {
                lock (this)
                {
                    return this.currentStep;
                }
            }
        }

        public DateTime TimeCreated { get; private set; }

        public DateTime TimeComplete
        {
            get
            {
                return this.timeComplete;
            }
        }

        public string TaskTitle { get; set; }
        public string TaskSubtitle { get; set; }
        public string Extension { get; set; }
        public Guid BackupSetId { get; set; }
        public Guid RestorePointId { get; set; }
        public bool LocksVSS { get; set; }
        public ReplayManagerAPI.ProcessQueueType ParentQueue { get; internal set; }

        public int QueueOrder
        {
            get
            {
                lock (this)
                {
                    return this._QueueOrder;
                }
            }
            internal set
            {
                lock (this)
                {
                    this.IncrementTrackerVersion();
                    this._QueueOrder = value;
                    this.IncrementTrackerVersion();
                }
            }
        }

        public string ProgressText
        {
            get
            {
                lock (this)
                {
                    return this.status;
                }
            }

            set
            {
                lock (this)
                {
                    this.status = value;
                    this.IncrementTrackerVersion();
                }
            }
        }

        public string FailureReason
        {
            get
            {
                lock (this)
                {
                    // A null can be stored through the setter, but readers always get an empty
                    // string instead.
                    return (this.failureReason ?? string.Empty);
                }
            }

            set
            {
                lock (this)
                {
                    this.failureReason = value;
                    this.IncrementTrackerVersion();
                }
            }
        }

        public int ProgressStepTotal
        {
            get
            {
                lock (this)
                {
                    return this.totalSteps;
                }
            }

            set
            {
                lock (this)
                {
                    this.totalSteps = value;
                    this.IncrementTrackerVersion();
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        ///   Set the properties for known Guids and Extension name.
        /// </summary>
        /// <param name="backupSet"></param>
        public void SetGuidsAndExtension(BackupSet backupSet)
        {
            // A null backupSet passes "" as the extension, which leaves both BackupSetId and
            // Extension unchanged.
            this.SetGuidsAndExtension(backupSet, null, backupSet == null ? "" : backupSet.ExtensionName);
        }

        /// <summary>
        ///   Set the properties for known Guids.
        /// </summary>
        /// <param name="backupSet"></param>
        public void SetGuidsAndExtension(BackupSet backupSet, RestorePoint restorePoint, ReplayManagerExtension extension)
        {
            // extension must not be null; extension.Name is read before any other check.
            this.SetGuidsAndExtension(backupSet, restorePoint, extension.Name);
        }

        /// <summary>
        ///   Set the properties for known Guids.
        /// </summary>
        /// <param name="backupSet"></param>
        public void SetGuidsAndExtension(BackupSet backupSet, RestorePoint restorePoint, string extension)
        {
            if (backupSet != null)
            {
                this.BackupSetId = backupSet.BackupSetID;
            }

            if (restorePoint != null)
            {
                this.RestorePointId = restorePoint.RestorePointID;

                // if no BackupSet ID is known yet, take it from the RestorePoint
                if (Guid.Empty.Equals(BackupSetId))
                {
                    // An explicit backupSet takes priority. The restore point's set ID is used
                    // only while BackupSetId is still Guid.Empty.
                    BackupSetId = restorePoint.BackupSetID;
                }
            }

            // setting extension last since extensions have backupset and restorepoint objects (if null guids it adds to the problem)
            if (!string.IsNullOrEmpty(extension))
            {
                // When both the argument and backupSet.ExtensionName are missing, Extension keeps
                // its previous value.
                this.Extension = extension;
            }
            else if (backupSet != null && backupSet.ExtensionName != null)
            {
                this.Extension = backupSet.ExtensionName;
            }
        }

        /// <summary>
        ///   Increment the progress of this reporter.
        /// </summary>
        public void IncrementProgress()
        {
            System.Threading.Interlocked.Increment(ref this.currentStep);
            // Steps beyond the total are absorbed. For example, with totalSteps 3, a fourth call
            // still leaves currentStep at 3.
            if (this.currentStep > this.totalSteps)
            {
                this.currentStep = this.totalSteps;
            }
            IncrementTrackerVersion();
        }

        /// <summary>
        ///   Increment the progress of this reporter with an update to the progress text.
        /// </summary>
        /// <param name="newText">
        ///   New progress text.
        /// </param>
        public void IncrementProgress(string newText)
        {
            this.IncrementProgress();

            // The step counter advances first and the text changes second, so each update bumps
            // the tracker version more than once.
            this.ProgressText = newText;
            IncrementTrackerVersion();
        }

        /// <summary>
        ///   The process is complete. Close out this reporter.
        /// </summary>
        public void ProcessComplete()
        {
            lock (this)
            {
                this.MarkComplete();
            }
        }

        /// <summary>
        ///   Process has failed, close it out with an appropriate
        ///   error message.
        /// </summary>
        /// <param name="failureMessage">
        ///   Message to indicate what failed.
        /// </param>
        public void ProcessFailed(string failureMessage)
        {
            lock (this)
            {
                // The whole failure is applied under one lock. Because ToStringXml also locks
                // this, a client never gets XML that shows Complete=1 with Failed=0 or with the
                // old error message.
                this.MarkComplete();
                this.Failed = true;

                // The FailureReason getter maps null to empty, so this one check covers both. With
                // a failureMessage of "Copy failed" and a reason of "disk full", the result is
                // "Copy failed (disk full)".
                if (string.IsNullOrEmpty(this.FailureReason))
                {
                    this.errorMessage = failureMessage;
                }
                else
                {
                    this.errorMessage = string.Format("{0} ({1})", failureMessage, this.FailureReason);
                }

                IncrementTrackerVersion();
            }
        }

        /// <summary>
        /// This method takes no lock itself; its callers hold the lock on this. It writes status
        /// directly rather than through ProgressText, so the text always ends as "Complete", even
        /// for failures.
        /// </summary>
        private void MarkComplete()
        {
            this.Complete = true;
            this.timeComplete = DateTime.Now;
            // A completed job always reports full progress, whatever step it reached.
            this.currentStep = this.totalSteps;
            this.status = "Complete";
            IncrementTrackerVersion();
        }

        #region ToString(s)

        /// <summary>
        ///   Converts the tracker into an XML string.
        /// </summary>
        /// <param name="asyncId">
        ///   AsyncId to insert as part of the XML.
        /// </param>
        /// <returns>
        ///   An XML string representation of the tracker.
        /// </returns>
        public string ToStringXml(ulong asyncId)
        {
            StringBuilder result = new StringBuilder();

            // All fields are read under a single lock, so the XML reflects one consistent state
            // rather than a mix of before and after an update.
            lock (this)
            {
                result.AppendFormat("<{0}>", "ASYNC");

                result.AddXmlNode("AsyncID", asyncId);
                result.AddXmlNode("TotalSteps", this.totalSteps);
                result.AddXmlNode("CurrentStep", this.currentStep);
                result.AddXmlNode("Status", this.status);
                result.AddXmlNode("TimeCreated", ResultFormatter.ConvertDateTimeToRoundtripString(this.TimeCreated));
                // timeComplete holds new DateTime(0) until MarkComplete runs.
                result.AddXmlNodeLazy("TimeComplete", ResultFormatter.ConvertDateTimeToRoundtripString(this.timeComplete));

                // Booleans are written as 1 or 0, not true or false.
                result.AddXmlNode("Complete", this.Complete ? 1 : 0);
                result.AddXmlNode("Failed", this.Failed ? 1 : 0);
                result.AddXmlNodeLazy("ErrorMessage", this.errorMessage);
                
                result.AddXmlNodeLazy("TaskTitle", this.TaskTitle);
                result.AddXmlNodeLazy("TaskSubtitle", this.TaskSubtitle);
                result.AddXmlNodeLazy("Extension", this.Extension);

                // The enum is written as its numeric value, not its name.
                result.AddXmlNode("ParentQueue", (int) this.ParentQueue);
                result.AddXmlNode("QueueOrder", this.QueueOrder);

                // Guid.Empty means the ID is not known, so the node is left out rather than
                // written as zeros.
                if (!Guid.Empty.Equals(this.BackupSetId))
                {
                    result.AddXmlNodeLazy("BackupSetId", this.BackupSetId);
                }
                if (!Guid.Empty.Equals(this.RestorePointId))
                {
                    result.AddXmlNodeLazy("RestorePointId", this.RestorePointId);
                }
                result.AppendFormat("</{0}>", "ASYNC");
            }

            return result.ToString();
        }
        #endregion

        /// <summary>
        /// Every state change bumps the version of the tracker named "Async" plus the queue name,
        /// so clients polling that tracker notice updates. A reporter with ParentQueue NONE touches
        /// no tracker; this includes the call made in the constructor.
        /// </summary>
        protected void IncrementTrackerVersion()
        {
            if (this.ParentQueue != ProcessQueueType.None)
            {
                VersionTracker.GetTracker(string.Format("Async{0}", this.ParentQueue.ToString())).IncrementVersion();
            }
        }
        #endregion
    }
}
