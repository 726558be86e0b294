using System;
using System.ComponentModel;

namespace ReplayManagerAPI.Extension
{
    /// <summary>
    /// The Description attributes hold the text shown for each state; changing a numeric value
    /// changes what stored or transmitted numbers mean.
    /// </summary>
    public enum BackupState
    {
        /// <summary>
        /// The object's state cannot be defined
        /// </summary>
        [System.ComponentModel.Description("Invalid")]
        Invalid = 0,

        /// <summary>
        /// The object is successfully completed
        /// </summary>
        [System.ComponentModel.Description("Successful")]
        Successful = 1,

        /// <summary>
        /// The Backup Job created a new DataSet that was not added to the Restore Point
        /// so a new Restore Point was created.
        /// </summary>
        [System.ComponentModel.Description("Backup is in Progress")]
        BackupInProgress = 2,

        /// <summary>
        /// Backup Job was not successful
        /// </summary>
        [System.ComponentModel.Description("Failed")]
        Failed = 3,

        /// <summary>
        /// Deletion is in progress
        /// </summary>
        [System.ComponentModel.Description("Delete is in Progress")]
        DeleteInProgress = 4
    }

    /// <summary>
    /// Deleted and PendingDeletion objects remain in the database, so filtering on Active is what
    /// hides them from users.
    /// </summary>
    public enum DeletionStateEnum
    {
        /// <summary>
        /// The object is in a state that users are allowed to see. Presumably it hasn't been deleted.
        /// </summary>
        [System.ComponentModel.Description("Active")]
        Active = 0,

        /// <summary>
        /// The object is believed to be deleted, but it remains in RM's database.
        /// </summary>
        [System.ComponentModel.Description("Deleted")]
        Deleted = 1,

        /// <summary>
        /// The objest is believed to be in the process of being deleted.
        /// </summary>
        [System.ComponentModel.Description("Pending Deletion")]
        PendingDeletion = 2,

        /// <summary>
        /// The object is deleted, but restore points of it remain; it becomes Deleted once they are gone.
        /// </summary>
        [System.ComponentModel.Description("Partial Delete in Progress")]
        PartialDeleteInProgress = 3
    }

    /// <summary>
    /// The numeric values may be stored or sent as integers, so keep them stable when adding
    /// members.
    /// </summary>
    public enum RecurrenceType
    {
        OneTime = 0,    //Schedule is not recurring
        Daily = 1,      //Every day or every few days
        Weekly = 2,     //Every week or every few weeks, on weekdays of those weeks
        Monthly = 3     //Second Tuesday of the month, for instance
    }

    /// <summary>
    /// Unknown is zero, so an uninitialized value reads as an undetermined state rather than
    /// Active.
    /// </summary>
    public enum ScheduleState
    {
        Unknown = 0,    //Cannot determine the state of the schedule
        Active = 1,     //Schedule will run on expected schedule
        Suspended = 2   //Schedule will not run in accordance with current schedule
    }

    /// <summary>
    /// NotScheduled is zero, so a default value means no schedule at all.
    /// </summary>
    public enum ScheduleType
    {
        NotScheduled = 0,   //No schedule
        OneTime = 1,        //Single time event
        Recurring = 2       //Recurring event may have a one time end
    }

    /// <summary>
    /// NotVerified is zero, so a default value means no verification has run; UnableToVerify is
    /// distinct from Failed.
    /// </summary>
    public enum VerificationState
    {
        NotVerified = 0,
        Failed = 1,
        UnableToVerify = 2,
        Success = 3
    }
}
