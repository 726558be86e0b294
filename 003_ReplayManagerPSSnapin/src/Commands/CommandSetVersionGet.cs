using System;
using ReplayManagerAPI;
using ReplayManagerAPI.Server;
using System.Management.Automation;
using System.Reflection;

namespace ReplayManagerPSSnapin.Commands
{
    /// <summary>
    /// Calls the get version method for a specific Replay Manager Server.
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "RMCommandSetVersion")]
    internal class CommandSetVersionGet : PSCmdlet
    {
        /// <summary>
        /// Processes a single record.
        /// </summary>
        protected override void ProcessRecord()
        {
            // Reports the version of this command assembly, not the server's; no connection is
            // made.
            this.WriteObject(Assembly.GetExecutingAssembly().GetName().Version);
        }
    }
}
