namespace ReplayManagerVerifyLib
{
    /// <summary>
    /// Result codes from the storage-group file check; success is 0 and every failure is negative.
    /// </summary>
    public  enum CheckSGFiles_ERR
    {
        /// <summary>
        ///Task successfully dispatched and completed execution. If no Win32 error occurred during execution of the task, all messages in the task history for this instance of CheckSGFiles task completed, will have an event id of 0.
        /// </summary>
        errSuccess = 0,
        /// <summary>
        ///The user has chosen to drop this task.
        /// </summary>
        errTaskDropped = -106,
        /// <summary>
        ///There are required log files missing, the task aborted without processing any database or log files. To disable checking for log files, use the -k parameter of eseutil.exe or esefile.exe.
        /// </summary>
        errRequiredLogFilesMissing = -543,
        /// <summary>
        ///An invalid value was provided for one of the verify task's arguments.
        /// </summary>
        errInvalidParameter = -1003,
        /// <summary>
        ///Not enough memory is available to complete this operation.
        /// </summary>
        errOutOfMemory = -1011,
        /// <summary>
        ///ESEUTIL detected that the database and log files were not consistent with each other. The database has been restored to an older version.
        /// </summary>
        errReadVerifyFailure = -1018,
        /// <summary>
        ///There are too many active users in the database engine. To resolve this error, restart eseutil.exe or esefile.exe.
        /// </summary>
        errTooManyActiveUsers = -1059,
        /// <summary>
        ///The database file is physically corrupted. ESEUTIL does not find a valid database at the specified path.
        /// </summary>
        errDatabaseCorrupted = -1206,
    }
}
