/*
 * Activates a product license on a given host as a three-step progress-reporting process, then
 * refreshes server data and reloads configuration through caller-supplied callbacks. RunProcess
 * stops early with a failure message if activation is rejected or communication fails, and always
 * signals the end of the operation. GetResult exposes the failure text, and WaitForCompletion
 * blocks until the process finishes.
 */
using System;

using ReplayManagerExplorer.Common.Processes;

using ReplayManagerAPI;
using ReplayManagerAPI.Server;

namespace ReplayManagerExplorer.UI.Config
{
    class ActivateLicenseProcess : ProgressiveLocalProcessBase
    {
        private string host;
        private string product;
        private string confirmation;
        private Action<object> GetServerData;
        private Action LoadConfig;

        /// <summary>
        /// Stays empty on success and holds the message from whichever failure path ran.
        /// </summary>
        private string result = string.Empty;

        public ActivateLicenseProcess(string hostName, string productLicense, string confirmationCode, Action<object> getData, Action loadData)
        {
            host = hostName;
            product = productLicense;
            confirmation = confirmationCode;
            GetServerData = getData;
            LoadConfig = loadData;

            // Matches the three UpdateSubtitleAndIncrementCoutner calls in RunProcess.
            TotalSteps = 3;
            MainTitle = "Activating Replay Manager License";
        }

        protected override void RunProcess()
        {
            try
            {
                State = OperationState.Running;
                UpdateSubtitleAndIncrementCoutner("Attempting to activate the license.");
                LicenseActivationResult alr = RMLicense.ActivateLicense(host, product, confirmation);
                // A null result means communication failed, so the error text comes from
                // ReplayManagerObject.ErrorMessage instead.
                if (alr == null)
                {
                    result = string.Format("There was an error during communication: {0}", ReplayManagerObject.ErrorMessage);
                    State = OperationState.Failed;
                    return;
                }
                else if (!alr.Activated)
                {
                    result = string.Format("The license couldn't be activated: {0}", alr.Message);
                    State = OperationState.Failed;
                    return;
                }

                UpdateSubtitleAndIncrementCoutner("Getting new license info");
                // Both callbacks are optional; a null one is skipped, but its progress step is
                // still counted.
                if (GetServerData != null)
                {
                    GetServerData.Invoke(null);
                }
                UpdateSubtitleAndIncrementCoutner("Loading new license info");
                if (LoadConfig != null)
                {
                    LoadConfig.Invoke();  
                }

                State = OperationState.Completed;
            }
            catch (Exception e)
            {
                State = OperationState.Failed;
                result = string.Format("There was an error: {0}", e.Message);
            }
            finally
            {
                // Runs on every path, including the early returns, so the end of the operation is
                // always signalled.
                OnOperationEnd();
            }
        }

        public override string GetResult()
        {
            return result;
        }

        public override bool WaitForCompletion()
        {
            // Blocks with no timeout and always reports true.
            process.Join();
            return true;
        }

    }
}
