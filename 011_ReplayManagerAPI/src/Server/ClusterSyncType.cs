namespace ReplayManagerAPI.Server
{
    /// <summary>
    /// Describes the type of item to synchronize across Replay Manager cluster nodes.
    /// </summary>
    public enum ClusterSyncType
    {
        /// <summary>
        ///  Synchronize 1 or more Restore Point objects.
        /// </summary>
        RESTOREPOINT = 0,

        /// <summary>
        /// Synchronize 1 or more BackupSet objects.
        /// </summary>
        BACKUPSET = 1,
    }
}
