/*
 * Maps OperationalStatus codes 0 to 17 to display names. The static constructor fills the table
 * once, before its first use. OperatingStatus returns that one shared dictionary, so any change a
 * caller makes is seen by every other caller. Indexing with a code outside 0 to 17 throws
 * KeyNotFoundException, while TryGetValue returns false.
 */
using System.Collections.Generic;

namespace RMSHyperV.HyperVInfo
{
    /// <summary>
    /// WMI status factory
    /// </summary>
    public class WMIOperatingStatus
    {
        private static Dictionary<int, string> operStatus;

        /// <summary>
        /// Hyper-V Virtual System operating status 
        /// </summary>
        static WMIOperatingStatus()
        {
            // These are the same codes IsVMRunning and InitVMInfo read from OperationalStatus; for
            // example, 2 gives OK.
            operStatus = new Dictionary<int, string>();
            operStatus.Add(0, "Unknown");
            operStatus.Add(1, "Other");
            operStatus.Add(2, "OK");
            operStatus.Add(3, "Degraded");
            operStatus.Add(4, "Stressed");
            operStatus.Add(5, "Predictive Failure");
            operStatus.Add(6, "Error");
            operStatus.Add(7, "Unrecoverable Error");
            operStatus.Add(8, "Starting");
            operStatus.Add(9, "Stopping");
            operStatus.Add(10, "Stopped");
            operStatus.Add(11, "In Service");
            operStatus.Add(12, "No Contact");
            operStatus.Add(13, "Lost Communication");
            operStatus.Add(14, "Aborted");
            operStatus.Add(15, "Dormant");
            operStatus.Add(16, "Supporting Entity in Error");
            operStatus.Add(17, "Completed");
        }

        /// <summary>
        /// Getter for Hyper-V Virtual System operating status
        /// </summary>
        public static Dictionary<int, string> OperatingStatus
        {
            get { return operStatus; }
        }
    }
}
