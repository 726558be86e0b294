using ReplayManagerAPI;
using System.Management.Automation;
using ReplayManagerAPI.Server;

namespace ReplayManagerPSSnapin.Commands.Service
{
    /// <summary>
    /// Calls the Get Host Path method for a specific Replay Manager Server.
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "RMHostPath")]
    internal class HostPathGet : CommandBase
    {
        /// <summary>
        /// Gets the path to get.
        /// </summary>
        [Parameter(HelpMessage = "The path to get.", Mandatory=true, Position=1)]
        public string Path { get; set; }

        /// <summary>
        /// Processes a single record.
        /// </summary>
        protected override void ProcessRecordInternal()
        {
            // Make sure that the current host is a supported type.
            if (!this.IsValidServerType(ReplayManagerServiceHostType.Windows))
            {
                // Host paths are only supported on physical hosts.
                this.WriteErrorMessage("InvalidOperation", ErrorCategory.InvalidOperation, null, "Get-RMHostPath is not supported on VMware.  Try Get-RMVMwareDatastoreInfo instead.");
                // Write false for consistency with script strictness.
                WriteObject(false);
                // Same rule as the drive letter command: error plus false, and a failed type
                // lookup passes through.
                return;
            }

            
            // Write the path.
            WriteObject(new Objects.PathInfo(RMServiceHost.GetPathInfo(this.rmHost, this.Path)));
        }
    }
}
