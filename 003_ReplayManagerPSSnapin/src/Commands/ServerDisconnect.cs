/*
 * Logs out of the Replay Manager server chosen by the inherited host property. If that server is
 * also the stored default, the default is cleared, so later commands without -Computer fall back
 * to the local machine name.
 */
using System;
using ReplayManagerAPI;
using Galnoren.Common.Logging;
using System.Management.Automation;

namespace ReplayManagerPSSnapin.Commands
{
    /// <summary>
    /// Calls the disconnect method for a specific Replay Manager Server.
    /// </summary>
    [Cmdlet(VerbsCommunications.Disconnect, "RMServer")]
    internal class ServerDisconnect : CommandBase
    {

        /// <summary>
        /// Processes a single record.
        /// </summary>
        protected override void ProcessRecordInternal()
        {
            try
            {
                var svc = ReplayManagerService.GetService(this.rmHost);
                if (svc != null)
                {
                    svc.Logout();
                }
                // The match ignores case, so a default stored as SERVER1 is cleared when
                // disconnecting server1.
                if (!string.IsNullOrEmpty(ServerConnect.defaultHost)
                    && ServerConnect.defaultHost.Equals(this.rmHost, StringComparison.InvariantCultureIgnoreCase))
                {
                    ServerConnect.defaultHost = string.Empty;
                }
            }
            catch (Exception exc)
            {
                // Any failure in logout or clearing is only logged, so the cmdlet writes no error
                // record.
                Logger.WriteLog("Error logging out: {0}", exc);
            }
        }
    }
}
