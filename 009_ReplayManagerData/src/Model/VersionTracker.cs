using System.Collections.Generic;
namespace ReplayManager.Data.Model
{
    /// <summary>
    /// Tracks the version for any area.
    /// </summary>
    public class VersionTracker
    {
        /// <summary>
        /// Gets the instance lock.
        /// </summary>
        /// <value>
        /// The instance lock.
        /// </value>
        private object instanceLock = new object();
        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        public ulong Version { get; private set; }
        /// <summary>
        /// Guards every use of the shared name-to-tracker map.
        /// </summary>
        private static object staticLock = new object();
        /// <summary>
        /// One tracker per name for the whole process; trackers are never removed.
        /// </summary>
        private static Dictionary<string, VersionTracker> trackers = new Dictionary<string, VersionTracker>();
        /// <summary>
        /// Prevents a default instance of the <see cref="VersionTracker"/> class from being created.
        /// </summary>
        private VersionTracker()
        {
            // Versions start at 1, so 0 can only appear inside IncrementVersion during
            // wrap-around.
            Version = 1;
        }
        /// <summary>
        /// Gets the tracker.
        /// </summary>
        /// <param name="trackerName">Name of the tracker.</param>
        /// <returns>The tracker</returns>
        public static VersionTracker GetTracker(string trackerName)
        {
            // Checks and reads are locked too, since a read while another thread adds a different
            // name can throw or miss the key.
            lock (staticLock)
            {
                if (!trackers.ContainsKey(trackerName))
                {
                    trackers.Add(trackerName, new VersionTracker());
                }
                return trackers[trackerName];
            }
        }
        /// <summary>
        /// Gets the version summary string.
        /// </summary>
        public static string GetVersionSummaryString()
        {
            // Locked so no tracker can be added while the keys are enumerated, which would throw.
            lock (staticLock)
            {
                var summary = new List<string>(trackers.Count);
                foreach (string key in trackers.Keys)
                {
                    // Each entry reads as name:version, for example BackupSet:3, and entries are
                    // joined with '|'.
                    summary.Add(string.Format("{0}:{1}", key, trackers[key].Version));
                }
                return string.Join("|", summary.ToArray());
            }
        }
        /// <summary>
        /// Increments the version.
        /// </summary>
        public void IncrementVersion()
        {
            lock (instanceLock)
            {
                // At the maximum, the version wraps to 0 and the increment below makes it 1, so it
                // never becomes 0 after a call.
                if (Version == ulong.MaxValue)
                {
                    Version = 0;
                }
                Version++;
            }
        }
    }
}
