/*
 * Collects the drive letters that the operating system reports as unassigned, removes any that WMI
 * lists as network drives or that the cluster reports as volume devices, and formats what remains
 * as the result. Run fills a StringBuilder and advances the shared progress reporter one step per
 * phase. A failure anywhere replaces the builder's text with a plain message and marks the process
 * failed. GetResult is meant to be read after Run: on a failure with an error message it swaps in
 * an XML error element, and otherwise it returns the formatted list.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;
using Galnoren.Common.Logging;
using ReplayManager.Data;
using ReplayManager.Data.Model;
using ReplayManagerCommon.Cluster;
using ReplayManagerCommon.Utils;
using ReplayManagerUtil;
using ReplayManagerAPI;

namespace ReplayManagerRequestor.RequestHandlers.Async
{
	public class AvailableDrivesGetProcess : IAsyncCommand
	{
		public AvailableDrivesGetProcess()
		{
            // The total number of steps is three, plus one when the node is clustered, to account
            // for the extra cluster-volume phase.
            this.ProgressReport = new ReplayManagerRequestor.Common.ServiceProgressReporter("Get available drives", 3 + (ClusterApi.IsClustered(true) ? 1 : 0));
            this.ProgressReport.ProgressText = "Initializing";
		}

        #region Public Members

        public ReplayManagerRequestor.Common.ServiceProgressReporter ProgressReport { get; private set; }

        public void Run()
        {
            this.result = new StringBuilder();

            try
            {
                this.ProgressReport.IncrementProgress("Gathering drives not in use...");
                List<String> drives = new List<string>(24);

                // On Windows NT the kernel32 bitmask is used, and on any other platform the mask
                // comes from VSSRequestor. In both cases bit 0 stands for A, bit 1 for B, and so
                // on.
                UInt32 driveMask = Environment.OSVersion.Platform == PlatformID.Win32NT ? GetLogicalDrives() : VSSRequestor.GetLogicalDrives();

                // -------------------------------------------
                // Get Available Drives
                // -------------------------------------------
                int oneInt = 1;
                // A clear bit means the letter is unassigned. For example, at x = 2 the mask bit 4
                // is tested, and if it is clear "C:\" is added. The list never holds more than 26
                // entries.
                for (int x = 0; x < 26; x++)
                {
                    if ((driveMask & oneInt) == 0)
                    {
                        var driveLetter = String.Format("{0}:\\", (Char)(x + 65));
                        drives.Add(driveLetter);

                    }
                    oneInt = oneInt << 1;
                }

                // ------------------------------------------
                // Removed any drives that are network shares
                // ------------------------------------------
                try
                {
                    ProgressReport.IncrementProgress("Gathering network shares...");
                    using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_LogicalDisk WHERE DriveType = 4"))
                    {
                        // Remove all Drives that show up as a network drive
                        using (ManagementObjectCollection collection = searcher.Get())
                        {
                            foreach (ManagementObject disk in collection)
                            {
                                using (disk)
                                {                                    
                                    // DeviceID looks like "Z:", so a trailing backslash is added
                                    // to match the "Z:\" entries in the list.
                                    String deviceID = String.Format("{0}\\", disk["DeviceID"]); // this is the letter of the drive only

                                    if (drives.Contains(deviceID))
                                        drives.Remove(deviceID);
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // A WMI failure is only logged, and the list keeps any network letters it
                    // still holds.
                    Logger.WriteLog("Error attempting to get network shares: {0}", e);
                }

                // -------------------------------------
                // Remove Cluster Disks from the results
                // -------------------------------------
                if (ClusterApi.IsClustered(true))
                {
                    ProgressReport.IncrementProgress("Gathering cluster volumes...");
                    List<ClusterVolumeInfo> clusteredVolumes = ClusterApi.GetClusterVolumeInfo();
                    // A null volume list skips cluster filtering rather than failing the process.
                    if (clusteredVolumes != null)
                    {
                        foreach (ClusterVolumeInfo cvi in clusteredVolumes)
                        {
                            String deviceID = String.Format("{0}\\", cvi.DeviceName);// this is the letter of the drive only
                            if (drives.Contains(deviceID))
                                drives.Remove(deviceID);
                        }
                    }
                }

                ResultFormatter.FormatAvailableDrives(this.result, drives);
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Failed to get available drives: {0}", ex.ToString());

                // Drops any partial output, so the caller sees only the failure text.
                this.result.Clear();
                this.result.AppendFormat("Failed to get available drives: {0}", ex.Message);

                ProgressReport.ProcessFailed("Failed to get available drives.");
            }
            finally
            {
                // Runs on both the success and failure paths, so the reporter always ends in the
                // complete state.
                this.ProgressReport.ProcessComplete();
            }
        }

        public string GetResult()
        {
            // The builder is replaced only when the process failed and recorded a non-empty error
            // message; otherwise the text built by Run is returned unchanged.
            if (ProgressReport.Failed && !String.IsNullOrEmpty(ProgressReport.ErrorMessage))
            {
                result.Remove(0, result.Length);
                result.AppendFormat("<rmCommandResult>{0}</rmCommandResult>", 
                    XmlUtil.FormatXmlNode("errorMessage", ProgressReport.ErrorMessage));
            }

            return String.Format("{0}", this.result.ToString());
        }

        public CommandSource Source { get { return CommandSource.Service; } }

        #endregion

        #region Native Methods

        /// <summary>
        /// SetLastError lets the Win32 error code be read after the call; the returned value is a
        /// 26-bit letter mask.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true, 
            CharSet = CharSet.Auto, EntryPoint="GetLogicalDrives")]
        internal static extern uint GetLogicalDrives();
        #endregion

        #region Private Members

        /// <summary>
        /// Run assigns a fresh builder each time, so each run starts from empty output.
        /// </summary>
        private StringBuilder result = new StringBuilder();

        #endregion
	}
}
