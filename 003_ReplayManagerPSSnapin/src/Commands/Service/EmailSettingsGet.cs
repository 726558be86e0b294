/*
 * Reads the email alert settings from the current server and writes them to the pipeline as one
 * EmailSettings object, or writes an error record when the read returns nothing.
 */
using ReplayManagerAPI;
using ReplayManagerAPI.Server;
using System.Management.Automation;
using ReplayManagerPSSnapin.Objects;

namespace ReplayManagerPSSnapin.Commands.Service
{
    /// <summary>
    /// Calls the Get Email Settings for the server.
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "RMEmailSettings")]
    internal class EmailSettingsGet : CommandBase
    {
        /// <summary>
        /// Processes a single record.
        /// </summary>
        protected override void ProcessRecordInternal()
        {
            var rmEmail = RMEmailSettings.Get(rmHost);
            // A null result means the read failed. The API's last error message is appended to the
            // error text, and nothing is output.
            if (rmEmail == null)
            {
                WriteErrorMessage("EmailResultError", ErrorCategory.InvalidResult, null, 
                    "Error getting email settings. {0}", ReplayManagerObject.ErrorMessage);
                return;
            }
            var obj = new EmailSettings(rmEmail.SMTPServer, rmEmail.FromAddress, rmEmail.ToAddress, rmEmail.CustomSubject, rmEmail.SuccessEnabled, rmEmail.FailureEnabled, rmEmail.ExchVerificationFailureEnabled);
            this.WriteObject(obj);
        }
    }
}
