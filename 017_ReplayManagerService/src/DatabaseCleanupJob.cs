/*
 * Deletes old restore points and then old backup sets once a day. The constructor builds a
 * repeating one-day timer that stays off until EnableDatabaseCleanupJob starts it. Each tick runs
 * both deletions in that order and logs any exception instead of letting it leave the handler.
 */
using ReplayManager.Data.Model;
using Galnoren.Common.Logging;
using System;
using System.Timers;

namespace ReplayManagerService
{
    class DatabaseCleanupJob
    {
        /// <summary>
        /// Static, so all instances share one timer, and each constructor call assigns a new one to
        /// it.
        /// </summary>
        private static System.Timers.Timer cleanupTimer;

        public DatabaseCleanupJob()
        {
            cleanupTimer = new System.Timers.Timer(TimeSpan.FromDays(1).TotalMilliseconds);
            cleanupTimer.Enabled = false;
            cleanupTimer.AutoReset = true;
            cleanupTimer.Elapsed += new ElapsedEventHandler(cleanupTimer_Elapsed);

        }
        public void EnableDatabaseCleanupJob()
        {
            cleanupTimer.Start();
        }

        public void DisableDatabaseCleanupJob()
        {
            cleanupTimer.Stop();
        }

        void cleanupTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                Logger.WriteLog("Enter Method");
                RestorePoint.DeleteOldRestorePoints();
                BackupSet.DeleteOldBackupSets();
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Exception {0}", ex.Message);
            }
        }
    }
}
