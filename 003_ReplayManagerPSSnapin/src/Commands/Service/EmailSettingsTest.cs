using ReplayManagerAPI;
using ReplayManagerAPI.Server;
using System.Management.Automation;
using ReplayManagerPSSnapin.Objects;

namespace ReplayManagerPSSnapin.Commands.Service
{
    /// <summary>
    /// Sends a test email using the email settings of the server.
    /// </summary>
    [Cmdlet(VerbsDiagnostic.Test, "RMEmailSettings")]
    internal class EmailSettingsTest : CommandBase
    {
        /// <summary>
        /// Processes a single record.
        /// </summary>
        protected override void ProcessRecordInternal()
        {
            // The server sends the test mail with its stored settings; nothing is passed from
            // here.
            bool success = RMEmailSettings.TestEmail(rmHost);
            if (!success)
            {
                WriteErrorMessage("SendError", ErrorCategory.InvalidResult, null,
                    "Test email failed. {0}", ReplayManagerObject.ErrorMessage);
            }
            // The result is written even on failure, so scripts get false after the error record.
            this.WriteObject(success);
        }
    }
}
