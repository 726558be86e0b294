using ReplayManagerAPI;
using System.Management.Automation;
using ReplayManagerAPI.Server;

namespace ReplayManagerPSSnapin.Commands.Service
{
    /// <summary>
    /// Calls the Get Host Drive Letters method for a specific Replay Manager Server.
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "RMHostAvailableDriveLetter")]
    internal class HostAvailableDriveLettersGet : CommandBase
    {

        /// <summary>
        /// Processes a single record.
        /// </summary>
        protected override void ProcessRecordInternal()
        {
            // Make sure that the current host is a supported type.
            if (!this.IsValidServerType(ReplayManagerServiceHostType.Windows))
            {
                // Drive letters are only supported on physical hosts.
                this.WriteErrorMessage("InvalidOperation", ErrorCategory.InvalidOperation, null, "Get-RMHostAvailableDriveLetter is not supported on VMware.  Try Get-RMVMwareDatastoreInfo instead.");
                // Write false for consistency with script strictness.
                WriteObject(false);
                // Unsupported hosts get an error followed by false; a host whose type lookup fails
                // passes this check.
                return;
            }

            // Get the list of host drive letters.
            WriteObject(RMServiceHost.GetAvailableDriveLetters(this.rmHost), true);
        }
    }
}
