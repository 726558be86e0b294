using System;
using System.Linq;
using ReplayManagerAPI;
using ReplayManagerAPI.Server;
using System.Management.Automation;
using ReplayManagerPSSnapin.Objects;

namespace ReplayManagerPSSnapin.Commands.Service
{
    /// <summary>
    /// Calls the Set Email Settings for the server.
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "RMEmailSettings")]
    internal class EmailSettingsSet : CommandBase
    {
        /// <summary>
        /// Regular expression for email addresses to simplify user input.
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex emailRegex = new System.Text.RegularExpressions.Regex(@"^[a-z0-9](([_\.\-\'\+]?[a-z0-9]+)*)@(([a-z0-9]{1,64})(([\.\-][a-z0-9]{1,64})*)\.([a-z]{2,})|(\d{1,3}(\.\d{1,3}){3}))$", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.Singleline);
        /// <summary>
        /// Holds the SMTP server address.
        /// </summary>
        private string smtpServer;
        /// <summary>
        /// Holds the from address.
        /// </summary>
        private string fromAddress;
        /// <summary>
        /// Holds the to address.
        /// </summary>
        private string toAddress;
        /// <summary>
        /// Holds the email subject to use.
        /// </summary>
        private string subject;
        /// <summary>
        /// Holds whether emails should be sent on successful backups.
        /// </summary>
        private bool successEnabled;
        /// <summary>
        /// Holds whether emails should be sent on failure backups.
        /// </summary>
        private bool failureEnabled;
        /// <summary>
        /// Holds whether to send emails on verification failures.
        /// </summary>
        private bool exchVerficationEnabled;
        // Keep track of which parameters have been set this invocation.
        // Prevents resetting the value to blank if someone didn't specify
        // all the arguments.
        /// <summary>
        /// If set, the SMTP server has been set.
        /// </summary>
        private bool setSmtpServer;
        /// <summary>
        /// If set, the from address has been set.
        /// </summary>
        private bool setFromAddress;
        /// <summary>
        /// If set, the to address has been set.
        /// </summary>
        private bool setToAddress;
        /// <summary>
        /// If set, the subject has been set.
        /// </summary>
        private bool setSubject;
        /// <summary>
        /// If set, the success enabled has been set.
        /// </summary>
        private bool setSuccessEnabled;
        /// <summary>
        /// If set, the verification enabled has been set.
        /// </summary>
        private bool setExchVerificationEnabled;
        /// <summary>
        /// If set, the failure enabled has been set.
        /// </summary>
        private bool setFailureEnabled;
        /// <summary>
        /// Gets the smtp server.
        /// </summary>
        [Parameter(HelpMessage = "The SMTP mail server address or host name.")]
        public string SMTPServer
        {
            set
            {
                this.smtpServer = value;
                this.setSmtpServer = true;
            }
        }

        /// <summary>
        /// Gets the from addresss.
        /// </summary>
        [Parameter(HelpMessage = "The email address to use for the sending address.")]
        public string FromAddress
        {
            set
            {
                this.fromAddress = value;
                this.setFromAddress = true;
            }
        }

        /// <summary>
        /// Gets the to addresss.
        /// </summary>
        [Parameter(HelpMessage = "The email address to send alerts to.")]
        public string ToAddress
        {
            set
            {
                this.toAddress = value;
                this.setToAddress = true;
            }
        }

        /// <summary>
        /// Gets the email custom subject.
        /// </summary>
        [Parameter(HelpMessage = "The custom email subject line.")]
        public string Subject
        {
            set
            {
                this.subject = value;
                this.setSubject = true;
            }
        }

        /// <summary>
        /// Gets whether success emails are enabled.
        /// </summary>
        [Parameter(HelpMessage = "Whether to send email alerts on successful backups.")]
        public bool SuccessEmailEnabled
        {
            set
            {
                this.successEnabled = value;
                this.setSuccessEnabled = true;
            }
        }

        /// <summary>
        /// Gets whether failure emails are enabled.
        /// </summary>
        [Parameter(HelpMessage = "Whether to send email alerts on failed backups.")]
        public bool FailureEmailEnabled
        {
            set
            {
                this.failureEnabled = value;
                this.setFailureEnabled = true;
            }
        }

        /// <summary>
        /// Gets whether to send on exchange verification failures.
        /// </summary>
        [Parameter(HelpMessage = "Whether to send email alerts on failed exchange verification of backups.")]
        public bool ExchVerificationEnabled
        {
            set
            {
                this.exchVerficationEnabled = value;
                this.setExchVerificationEnabled = true;
            }
        }

        /// <summary>
        /// Processes a single record.
        /// </summary>
        protected override void ProcessRecordInternal()
        {
            // The current settings are read first so that only the parameters given in this call
            // are changed; the rest keep their server values.
            var rmEmail = RMEmailSettings.Get(rmHost);
            if (rmEmail == null)
            {
                WriteErrorMessage("EmailResultError", ErrorCategory.InvalidResult, null,
                    "Error getting email settings. {0}", ReplayManagerObject.ErrorMessage);
                return;
            }
            if (setSmtpServer)
            {
                // An empty or null value is sent as given, which is how a setting gets cleared.
                rmEmail.SMTPServer = this.smtpServer;
            }
            if (setToAddress)
            {
                // An empty address list skips validation and is saved, clearing the recipients.
                if (!string.IsNullOrEmpty(toAddress))
                {
                    // Validate email address.
                    foreach (string email in toAddress.Split(new char[] { ';', ',' }))
                    {
                        if (email.Trim().Length == 0)
                        {
                            // Ignore empty values.
                            continue;
                        }
                        // The trimmed entry is matched, so a space after a separator is allowed.
                        if (!emailRegex.IsMatch(email.Trim()))
                        {
                            WriteErrorMessage("InvalidFormat", ErrorCategory.InvalidArgument, email, 
                                "Email address does not appear to be in correct format.");
                            // One bad address stops the whole call before anything is saved,
                            // including settings that were already copied onto the object.
                            return;
                        }
                    }
                }
                rmEmail.ToAddress = this.toAddress;
            }
            if (setFromAddress)
            {
                // Validate email address.
                if (!string.IsNullOrEmpty(this.fromAddress))
                {
                    // The sender must be a single address; no list splitting is done here.
                    if (!emailRegex.IsMatch(this.fromAddress))
                    {
                        WriteErrorMessage("InvalidFormat", ErrorCategory.InvalidArgument, this.fromAddress,
                            "Email address does not appear to be in correct format.");
                        return;
                    }
                }
                rmEmail.FromAddress = this.fromAddress;
            }
            if (setSubject)
            {
                rmEmail.CustomSubject = this.subject;
            }
            if (setSuccessEnabled)
            {
                rmEmail.SuccessEnabled = this.successEnabled;
            }
            if (setFailureEnabled)
            {
                rmEmail.FailureEnabled = this.failureEnabled;
            }
            if (setExchVerificationEnabled)
            {
                rmEmail.ExchVerificationFailureEnabled = this.exchVerficationEnabled;
            }
            // ModifyObject is sent once, after every change has been applied.
            if (!rmEmail.ModifyObject(this.rmHost))
            {
                WriteErrorMessage("EmailResultError", ErrorCategory.InvalidResult, null,
                    "Error updating email settings. {0}", ReplayManagerObject.ErrorMessage);
                // On failure the settings are read again so the output shows what the server
                // really holds; if that read also fails nothing more is written.
                rmEmail = RMEmailSettings.Get(rmHost);
                if (rmEmail == null)
                {
                    return;
                }
            }
            this.WriteObject(new EmailSettings(rmEmail.SMTPServer, rmEmail.FromAddress, rmEmail.ToAddress, rmEmail.CustomSubject, rmEmail.SuccessEnabled, rmEmail.FailureEnabled, rmEmail.ExchVerificationFailureEnabled));
        }
    }
}
