/*
 * Get-RMVerificationSettings reads the host's verification settings, on Windows hosts only, and
 * writes them as a VerificationSettings object.
 */
using System.Management.Automation;
using ReplayManagerAPI.Server;
using ReplayManagerPSSnapin.Objects;
using ReplayManagerAPI;

namespace ReplayManagerPSSnapin.Commands.Service
{
    [Cmdlet("Get", "RMVerificationSettings")]
    internal class VerificationSettingsGet : CommandBase
    {
        protected override void ProcessRecordInternal()
        {
            if (!IsValidServerType(ReplayManagerServiceHostType.Windows))
            {
                WriteErrorMessage("InvalidOperation", ErrorCategory.InvalidOperation, null, "Get-RMVerificationSettings is not supported on VMware.");
                WriteObject(false);
                return;
            }

            RMVerificationSettings verificationSettings = RMVerificationSettings.Get(rmHost);

            // A missing result or a low LUN of -1 counts as unconfigured and yields a default
            // VerificationSettings instead of an error. Otherwise the LUN range, port, host and
            // server-mappings flag are copied, with signed values cast to uint.
            if (verificationSettings == null || verificationSettings.LowMapLun == -1)
            {
                WriteObject(new VerificationSettings());
                return;
            }

            WriteObject(new VerificationSettings((uint)verificationSettings.LowMapLun, (uint)verificationSettings.HighMapLun, (uint)verificationSettings.Port, verificationSettings.VerificationHost, verificationSettings.VerifyServerMappings));
        }
    }
}
