using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ReplayManagerAPI;
using ReplayManagerPSSnapin.Objects;
using System.Management.Automation;
using ReplayManagerAPI.Server;
using ReplayManagerAPI.Extension;

namespace ReplayManagerPSSnapin.Commands.Service
{
    /// <summary>
    /// Implementation of Get-RMQueuedItem.
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "RMQueuedItem")]
    internal class QueueudItemGet : CommandBase
    {
        #region parameters

        /// <summary>
        /// Filters jobs to only those that failed.
        /// </summary>
        [Parameter(HelpMessage="Gets only the list of failed processes")]
        public SwitchParameter Failed
        {
            set
            {
                // Failed and NotFailed share one nullable flag; once either sets it, the other
                // throws.
                CheckIfItemSet(STR_Failed, STR_NotFailed, this.failed);
                if (this.completed != null && !this.completed.Value)
                {
                    // Failed together with -InProgress (completed false) is rejected as a
                    // contradiction; passing true forces CheckIfItemSet to throw.
                    CheckIfItemSet(STR_Failed, STR_InProgress, (Boolean?)true);
                }
                this.failed = true;
            }
        }

        /// <summary>
        /// Filters jobs to only those that did not fail.
        /// </summary>
        [Parameter(HelpMessage="Gets only processes that have not failed (either completed successfully, or in progress/not started)")]
        public SwitchParameter NotFailed
        {
            set
            {
                CheckIfItemSet(STR_Failed, STR_NotFailed, this.failed);
                this.failed = false;
            }
        }

        /// <summary>
        /// Filters jobs to only those that have completed.
        /// </summary>
        [Parameter(HelpMessage="Gets only completed processes")]
        public SwitchParameter Completed
        {
            set
            {
                CheckIfItemSet(STR_Completed, STR_InProgress, this.completed);
                this.completed = true;
            }
        }

        /// <summary>
        /// Filters jobs to only those that are in progress.
        /// </summary>
        [Parameter(HelpMessage="Gets only processes that have not completed or failed")]
        public SwitchParameter InProgress
        {
            set
            {
                CheckIfItemSet(STR_Completed, STR_InProgress, this.completed);
                if (this.failed != null && this.failed.Value)
                {
                    // Mirrors the Failed check so the conflict is caught whichever switch binds
                    // first.
                    CheckIfItemSet(STR_Failed, STR_InProgress, (Boolean?)true);
                }
                this.completed = false;
            }
        }

        /// <summary>
        /// Filters jobs to only those that have the backup set id
        /// </summary>
        [Parameter(HelpMessage="Gets only processes related to this backup set id")]
        public Guid BackupSetId
        {
            set
            {
                // BackupSetId and RMBackupSet fill the same filter, so supplying both throws.
                CheckIfItemSet("BackupSetId", "RMBackupSet", this.bsId);
                this.bsId = value;
            }
        }

        /// <summary>
        /// Filters jobs to only those that have the same backup set id as the given backup set
        /// </summary>
        [Parameter(HelpMessage = "Gets only processes related to this backup set", ValueFromPipeline = true)]
        public RMBackupSet RMBackupSet
        {
            set
            {
                CheckIfItemSet("BackupSetId", "RMBackupSet", this.bsFromBackupSet ? null : this.bsId);
                this.bsId = value.BackupSetID;
                this.bsFromBackupSet = true;
            }
        }

        /// <summary>
        /// Filters jobs to only those that have the given restore point id
        /// </summary>
        [Parameter(HelpMessage = "Gets only processes related to this snapshot set id")]
        public Guid SnapshotSetId
        {
            set
            {
                // Unlike RMRestorePoint this setter does not check for a conflict, so when both
                // are given the last one bound wins.
                this.rpId = value;
            }
        }

        /// <summary>
        /// Filters jobs to only those that have the given restore point id
        /// </summary>
        [Parameter(HelpMessage = "Gets only processes related to this restore point", ValueFromPipeline = true)]
        public RMRestorePoint RMRestorePoint
        {
            set
            {
                CheckIfItemSet("SnapshotSetId", "RMRestorePoint", this.rpFromRestorePoint ? null : this.rpId);
                this.rpId = value.SnapshotSetID;
                this.rpFromRestorePoint = true;
            }
        }

        /// <summary>
        /// Filters jobs to only those that have the given extension
        /// </summary>
        [Parameter(HelpMessage = "Gets only processes related to this extension name", ValueFromPipeline = true)]
        public string AssociatedExtension
        {
            set
            {
                this.extension = value;
            }
        }

        /// <summary>
        /// Adds the given item Id to the filtering list
        /// </summary>
        [Parameter(HelpMessage = "Gets only queued items with any of these ids.", ValueFromPipeline = true)]
        public Collection<UInt64> ItemIds
        {
            set
            {
                // Ids from ItemIds and ItemId add up; a job matching any of them passes the
                // filter.
                foreach (var id in this.lastItemIds)
                {
                    this.itemIds.Remove(id);
                }
                this.lastItemIds = new List<UInt64>(value);
                this.itemIds.AddRange(value);
            }
        }

        /// <summary>
        /// Adds the given item Id to the filtering list
        /// </summary>
        [Parameter(HelpMessage = "Gets only the queued item with this id.", Position = 1)]
        public UInt64 ItemId
        {
            set
            {
                this.itemIds.Add(value);
            }
        }

        /// <summary>
        /// Sets the Process Queue to be used as a filter.
        /// </summary>
        [Parameter(HelpMessage = "Gets only processes contained in this specific process queue.  Choices are: BackupJobs, Tasks, None, Other")]
        public string ParentQueueName
        {
            set
            {
                try
                {
                    // Enum.Parse is case-sensitive here, so the name must match exactly.
                    queue = (ProcessQueueType)Enum.Parse(typeof(ProcessQueueType), value);
                }
                catch (Exception)
                {
                    var list = new List<string>(Enum.GetNames(typeof(ProcessQueueType)));
                    // ExtensionSpecific is left out of the list of names shown.
                    list.Remove("ExtensionSpecific");
                    var queueNames = string.Join(", ", list.ToArray());
                    throw new Exception(string.Format("The queue name is invalid.  Possible names are {0}", queueNames));
                }
            }
        }
        #endregion

        #region const

        private const string STR_Failed = "Failed";
        private const string STR_InProgress = "InProgress";
        private const string STR_NotFailed = "NotFailed";
        private const string STR_Completed = "Completed";
        #endregion

        #region variables

        private bool? completed;
        private bool? failed;
        private Guid? bsId;
        private Guid? rpId;
        private string extension;
        private ProcessQueueType? queue;
        private List<UInt64> itemIds = new List<ulong>();
        private List<UInt64> lastItemIds = new List<ulong>();
        private bool bsFromBackupSet;
        private bool rpFromRestorePoint;
        #endregion

        /// <summary>
        /// Checks whether an item has been set and throws an exception if it was.
        /// </summary>
        /// <param name="firstParameter">The first parameter to display.</param>
        /// <param name="secondParameter">The second parameter to display.</param>
        /// <param name="item">The empty item to test for.</param>
        private static void CheckIfItemSet(string firstParameter, string secondParameter, object item)
        {
            // Any non-null value counts as already set, including a false bool or Guid.Empty.
            if (item != null)
            {
                throw new Exception(string.Format("You cannot use both -{0} and -{1} parameters together", firstParameter, secondParameter));
            }
        }

        /// <summary>
        /// Processes a single record.
        /// </summary>
        protected override void ProcessRecordInternal()
        {
            ulong[] ids = null;
            // itemIds is never null, so ids is always an array, empty when no id was given; how an
            // empty array filters is decided by GetBulk.
            if (this.itemIds != null)
            {
                ids = this.itemIds.ToArray();
            }
            // Unset filters are passed as null so GetBulk does not filter on them.
            foreach (var asyncItm in AsyncProcess.GetBulk(this.rmHost, this.completed, this.failed, this.extension, this.bsId, this.rpId, this.queue, ids))
            {
                // Each item keeps the host it came from for later calls on it.
                var item = new QueuedItem(asyncItm, this.rmHost);
                this.WriteObject(item);
            }
        }
    }
}
