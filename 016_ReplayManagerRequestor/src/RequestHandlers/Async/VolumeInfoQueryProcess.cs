/*
 * Collects volume information and formats each volume into XML, reusing recent cached data unless
 * a refresh is forced or due. LocksVSS is false, so JobQueue.QueueTask starts this command on its
 * own thread rather than queueing it behind VSS work.
 */
using ReplayManagerRequestor.Common;
using System;
using System.Text;
using Galnoren.Common.Logging;
using ReplayManagerCommon.Utils;

namespace ReplayManagerRequestor.RequestHandlers.Async
{

    public class VolumeInfoQueryProcess : IAsyncCommand
    {
        private VolumeUtilEx volumeUtil;
        private bool forceRefresh;
        private StringBuilder result = new StringBuilder();

        public ServiceProgressReporter ProgressReport { get; private set; }


        public VolumeInfoQueryProcess(bool force_refresh)
        {
            ProgressReport = new ServiceProgressReporter("Query volumes", 2);
            ProgressReport.ProgressText = "Initializing";
            
            ProgressReport.LocksVSS = false;

            forceRefresh = force_refresh;
        }
        
        public void Run()
        {
            try
            {
                ProgressReport.IncrementProgress();
                ProgressReport.ProgressText = "Collecting volume information.";

                // The reuse window is three times VolumeUtilEx.RefreshTime, clamped to between 1
                // and 30 minutes. A 5-minute refresh time gives 15 minutes; 20 minutes gives 60,
                // capped to 30; 10 seconds gives 30 seconds, raised to 1 minute.
                TimeSpan suggestedRefreshTime = new TimeSpan(VolumeUtilEx.RefreshTime.Ticks * 3);
                if (suggestedRefreshTime > TimeSpan.FromMinutes(30))
                {
                    suggestedRefreshTime = TimeSpan.FromMinutes(30);
                }
                if (suggestedRefreshTime < TimeSpan.FromMinutes(1))
                {
                    suggestedRefreshTime = TimeSpan.FromMinutes(1);
                }

                // Cached data is used only when no refresh was forced and the last refresh falls
                // within the window; otherwise volume information is rebuilt.
                if (!forceRefresh && (DateTime.Now - VolumeUtilEx.LastRefresh <= suggestedRefreshTime))
                {
                    volumeUtil = VolumeUtilEx.GetVolumeInfoNoRefresh();
                }
                else
                {
                    volumeUtil = VolumeUtilEx.CreateVolumeInfo();
                }

                foreach (VolumeInfoClass vol in volumeUtil.VolumeInformation)
                {
                    ResultFormatter.FormatVolumeInfo(result, vol);
                }

                ProgressReport.ProcessComplete();
            }
            catch (Exception e)
            {
                Logger.WriteLog("Exception caught while scanning volumes: [AsyncID: {0}]: ex: {1}", e.Message);
                ProgressReport.ProcessFailed(string.Format("There was an error while scanning the volumes: {0}", e.Message));
            }

        }
        
        public string GetResult()
        {
            // On failure the error element replaces any partly formatted volumes, and it is still
            // wrapped in the volumes element below.
            if (ProgressReport.Failed && !string.IsNullOrEmpty(ProgressReport.ErrorMessage))
            {
                result.Remove(0, result.Length);
                result.AppendFormat("<rmCommandResult>{0}</rmCommandResult>", XmlUtil.FormatXmlNode("errorMessage", ProgressReport.ErrorMessage));
            }
            return string.Format("<volumes>{0}</volumes>", result.ToString());
        }

        public CommandSource Source { get { return CommandSource.PublicAPI; } }

    }
}
