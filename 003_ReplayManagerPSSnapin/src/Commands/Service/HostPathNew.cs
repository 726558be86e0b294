using ReplayManagerAPI;
using System.Management.Automation;
using ReplayManagerAPI.Server;

namespace ReplayManagerPSSnapin.Commands.Service
{
    /// <summary>
    /// Calls the Create Host Path method for a specific Replay Manager Server.
    /// </summary>
    [Cmdlet(VerbsCommon.New, "RMHostPath")]
    internal class HostPathNew : CommandBase
    {
        /// <summary>
        /// Gets the path to create.
        /// </summary>
        [Parameter(HelpMessage = "The path to create.", Mandatory=true, Position=1)]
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
                this.WriteErrorMessage("InvalidOperation", ErrorCategory.InvalidOperation, null, "RMHostPath is not supported on VMware.  Use Get-RMVMwareHostInfo");
                // Write false for consistency with script strictness.
                WriteObject(false);
                // Nothing is created on the host when this check fails.
                return;
            }
            
            // Create the path on the host.
            WriteObject(new Objects.PathInfo(RMServiceHost.CreatePath(this.rmHost, this.Path)));
        }
    }
}
