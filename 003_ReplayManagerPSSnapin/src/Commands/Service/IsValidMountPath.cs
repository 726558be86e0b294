/*
 * Test-RMIsValidMountPath asks the connected service host whether a path can be used as a mount
 * path and writes the host's boolean answer to the pipeline.
 */
using System.Management.Automation;
using ReplayManagerAPI;

namespace ReplayManagerPSSnapin.Commands.Service
{
    [Cmdlet("Test", "RMIsValidMountPath")]
    internal class IsValidMountPath : CommandBase
    {
        /// <summary>
        /// The path to test
        /// </summary>
        [Parameter(Mandatory = true, Position = 1, HelpMessage = "The path to test.")]
        public string Path { get; set; }

        protected override void ProcessRecordInternal()
        {
            // Hosts other than Windows get an error record plus a false result, so callers reading
            // the output still receive one boolean.
            if (!IsValidServerType(ReplayManagerServiceHostType.Windows))
            {
                WriteErrorMessage("InvalidOperation", ErrorCategory.InvalidOperation, null, "IsValidMountPath is not supported on VMware.");
                WriteObject(false);
                return;
            }
            WriteObject(RMServiceHost.IsValidMountPath(rmHost, Path));
            return;
        }
    }
}
