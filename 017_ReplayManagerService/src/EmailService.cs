/*
 * Sends an HTML notification mail about one finished backup, with the restore point's snapshot
 * report attached as a text file. SendEmail reads the mail settings and notification rules from
 * configuration on each call. It stops early if there is no restore point, no server, sender or
 * recipient, or no matching rule; otherwise it builds the body through FormatMessageBody. The
 * backup set and restore point given to the constructor are the only state, and both methods read
 * them. Any failure while building or sending the mail is logged and not rethrown.
 */
using ReplayManager.Data.Model;
using Galnoren.Common.Logging;
using System;
using System.Text;
using System.Net.Mail;
using System.IO;

namespace ReplayManagerService
{
    public class EmailService
    {
        /// <summary>
        /// Supplies the retention settings, the volume-or-component heading and the extension name
        /// shown in the body.
        /// </summary>
        private BackupSet backupSet;
        /// <summary>
        /// The backup whose state decides which rules match; SendEmail returns without sending when
        /// it is null.
        /// </summary>
        private RestorePoint restorePoint;

        public EmailService(BackupSet backupSet, RestorePoint restorePoint)
        {
            this.backupSet = backupSet;
            this.restorePoint = restorePoint;
        }

        public void SendEmail()

        {
            if ((restorePoint == null))
            {
                Logger.WriteLog("Notification Not sent.  restorePoint was null");
                return;
            }

            // Passed to FormatMessageBody, where only Successful prints "Success" and any other
            // state prints "Failed".
            bool backupSuccessful = restorePoint.BackupState == BackupStatus.Successful;

            bool backupVerified = ((restorePoint.VerificationResult == ReplayManagerAPI.Extension.VerificationState.Failed) || (restorePoint.VerificationResult == ReplayManagerAPI.Extension.VerificationState.UnableToVerify));

            bool matchSuccess = false;
            bool matchFailure = false;
            bool matchVerification = false;
            string matchSubject = String.Empty;

            string emailTo = ReplayManagerCommon.Common.XmlConfig.GetEmailTo();
            string emailFrom = ReplayManagerCommon.Common.XmlConfig.GetEmailFrom();
            string emailServer = ReplayManagerCommon.Common.XmlConfig.GetEmailServer();
            string emailSubject = ReplayManagerCommon.Common.XmlConfig.GetEmailSubject();
            bool emailFailure = ReplayManagerCommon.Common.XmlConfig.GetEmailFailure();
            bool emailSuccess = ReplayManagerCommon.Common.XmlConfig.GetEmailSuccess();
            bool emailExchVerification = ReplayManagerCommon.Common.XmlConfig.getEmailExchVerification();
            
            // emailTo, emailFrom, emailServer and emailSubject are logged before the empty check,
            // so a null value from the config is logged as empty text.
            Logger.WriteLogDebug("EMail Config Rules [emailSuccess][emailFailed][emailExchVerification]:[{0}][{1}][{2}]", emailSuccess.ToString(), emailFailure.ToString(), emailExchVerification.ToString());
            Logger.WriteLogDebug("EMail Config Settings [emailToText][emailFromText][emailSvrText][emailSubject]:[{0}][{1}][{2}][{3}]", emailTo, emailFrom, emailServer, emailSubject);
            Logger.WriteLogDebug("Backup Status: [restorePoint.BackupState][restorePoint.VerificationResult]:[{0}][{1}]", restorePoint.BackupState.ToString(), restorePoint.VerificationResult.ToString());

            // The subject may be empty, since a default is built below; the server and both
            // addresses may not.
            if ((String.IsNullOrEmpty(emailServer)) || (String.IsNullOrEmpty(emailTo)) || (String.IsNullOrEmpty(emailFrom)))
            {
                Logger.WriteLog("Notification Not sent.  Notification Settings are not configured.");
                return;
            }

            // Case 1:  Notify when a backup is created successfully
            if (((restorePoint.BackupState == BackupStatus.Successful) & (emailSuccess == true)))
            {
                matchSuccess = true;
                matchSubject = "created successfully";
            }

            // Case 2: Notify when a verification failed
            if ((((restorePoint.VerificationResult == ReplayManagerAPI.Extension.VerificationState.Failed) || 
                (restorePoint.VerificationResult == ReplayManagerAPI.Extension.VerificationState.UnableToVerify)) && (emailExchVerification == true))) 
            {
                matchVerification = true;
                matchSubject = "verification failed";
            }

            // Case 3: Notifify when Job failed
            if (((restorePoint.BackupState == BackupStatus.Failed) & (emailFailure == true)))
            {
                // The three checks are independent and each overwrites matchSubject, so the last
                // match wins: a failed backup whose verification was UnableToVerify, with both
                // rules on, gets "creation failed".
                matchFailure = true;
                matchSubject = "creation failed";
            }

            Logger.WriteLogDebug("EMail Results [matchSuccess][matchVerfication][matchFailure]:[{0}][{1}][{2}]", matchSuccess.ToString(), matchVerification.ToString(), matchFailure.ToString());

            // At least one rule must match; a successful backup with only the failure rule enabled
            // ends here.
            if (!(matchSuccess || matchFailure || matchVerification))
            {
                Logger.WriteLogDebug("Notification Not sent.  No matching notification rules found.");
                return;
            }

            if (String.IsNullOrEmpty(emailSubject))
            {
                // Used only when no subject is configured: a failed backup on host SRV1 gives "VSS
                // Snapshot creation failed for host [SRV1]".
                emailSubject = String.Format("VSS Snapshot {0} for host [{1}]", matchSubject, Environment.MachineName);
            }
            try
            {
                // The body is built inside the try, so an exception in FormatMessageBody is also
                // caught and logged below.
                string messageBody = FormatMessageBody(backupSuccessful);

                using (SmtpClient smtpClient = new SmtpClient(emailServer))
                {
                    // The sender's display name carries this machine's name, and both it and the
                    // subject are UTF-8 encoded.
                    MailAddress fromAddress = new MailAddress(emailFrom, String.Format("RMS Service on [{0}]", Environment.MachineName), Encoding.UTF8);
                    using (MailMessage mailMessage = new MailMessage()
					{
                        From = fromAddress, 
                        IsBodyHtml = true, 
                        Subject = emailSubject, 
                        SubjectEncoding = Encoding.UTF8,
                        Body = messageBody
                    })
                    {
                        foreach (string to in emailTo.Split(new char[] {',', ';'}))
                        {
                            mailMessage.To.Add(to);
                        }

                        using (MemoryStream mstream = new MemoryStream())
                        using (StreamWriter sw = new StreamWriter(mstream))
                        {
                            // Flushing pushes the writer's buffered text into the stream, and
                            // resetting the position to 0 makes the attachment read the report
                            // from its start instead of from the end.
                            sw.Write(restorePoint.SnapshotReport);
                            sw.Flush();

                            mstream.Position = 0;
                            mailMessage.Attachments.Add(new Attachment(mstream, "SnapshotReport.txt", "text/plain"));

                            // Sent inside the using blocks because the attachment reads from
                            // mstream, which is closed when they end.
                            smtpClient.Send(mailMessage);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Logs the whole exception, not only its message; the mail is not retried.
                Logger.WriteLog("Exception while sending email : {0}", e);
            }
        }

        /// <summary>
        /// Builds the body from three HTML tables: a title, a status table with this machine's name
        /// and the time of formatting, and a details table whose rows alternate light steel blue
        /// and white.
        /// </summary>
        private string FormatMessageBody(bool backupSuccessful)
        {
            StringBuilder message = new StringBuilder();
            // The elapsed time is printed as hours, minutes and seconds.
            // Example: a run of 1 h 2 min 3 s prints as "01:02:03". Hours do not wrap at 24, and
            // a completion time earlier than the create time prints as "00:00:00".
            TimeSpan prolonged = restorePoint.CompleteTimeStamp.Subtract(restorePoint.CreateTimeStamp);
            if (prolonged < TimeSpan.Zero) prolonged = TimeSpan.Zero;
            // The cast drops fractional hours so they are not counted again in Minutes: 1.5 hours
            // gives TotalHours 1.5, cast to 1, Minutes 30, printing "01:30:00".
            string time = String.Format("{0:00}:{1:00}:{2:00}", (long)prolonged.TotalHours, prolonged.Minutes, prolonged.Seconds);

            message.Append(
                @"<table style=""font-family: Arial, Helvetica, sans-serif; font-size: 10pt;"">
	<tr>
		<td><span style=""font-weight: bold; font-size: 14pt"">Replay Manager Backup Report</span><td>
	</tr>
</table>");
            
            message.AppendFormat(@"<table style=""font-family: Arial, Helvetica, sans-serif; font-size: 10pt;"">
	<tr>
		<td style=""font-weight: bold"">Creation Status:</td>
		<td>{0}</td>
	</tr>
	<tr>
		<td style=""font-weight: bold"">Creation Host:</td>
		<td>{1}</td>
	</tr>
	<tr>
		<td style=""font-weight: bold"">Timestamp:</td>
		<td>{2}</td>
	</tr>
</table>
<br/>", backupSuccessful ? "Success" : "Failed", Environment.MachineName, DateTime.Now);


            message.Append(@"<span style=""font-weight: bold; font-size: 12pt"">Snapshot Details</span>
<table style=""font-family: Arial, Helvetica, sans-serif; font-size: 10pt; border: solid 1px steelblue"">");

            // With a restore point, its own IDs, backup type, snapshot type, timings and
            // verification result are shown.
            if (restorePoint != null)
            {
                message.AppendFormat(@"<tr style=""background-color: lightsteelblue;""><td>BackupSet ID:</td><td>{0}</td>", restorePoint.BackupSetID);
                message.AppendFormat(@"<tr style=""background-color: white;""><td>RestorePoint ID:</td><td>{0}</td>", restorePoint.RestorePointID);
                message.AppendFormat(@"<tr style=""background-color: lightsteelblue;""><td>Backup Type:</td><td>{0}</td>", restorePoint.FullBackup ? "Full" : "Copy");
                message.AppendFormat(@"<tr style=""background-color: white;""><td>Snapshot Type:</td><td>{0}</td>", restorePoint.Transportable ? "Transportable" : "Non-Transportable");
                
                // Retention rows appear only for a positive count; any RetentionType other than
                // Days prints "Sets".
                if (backupSet.RetentionCount > 0)
                {
                    message.AppendFormat(@"<tr style=""background-color: lightsteelblue;""><td>Retention Type:</td><td>{0}</td>", backupSet.RetentionType == RetentionType.Days ? "Days" : "Sets");
                    message.AppendFormat(@"<tr style=""background-color: white;""><td>Retention Count:</td><td>{0}</td>", backupSet.RetentionCount);
                }
                
                // The heading follows the backup set's volume flag, while the entries under it
                // come from the restore point's selected components.
                if (backupSet.VolumeBasedBackup)
                {
                    message.Append(@"<tr style=""background-color: lightsteelblue;""><td>Volume list:</td><td>&nbsp;</td>");
                }
                else
                {
                    message.Append(@"<tr style=""background-color: lightsteelblue;""><td>Component list:</td><td>&nbsp;</td>");
                }
                
                // Each component gets its own row, with its display name in the second column.
                foreach (RestorePointComponentInfo restorePointComponentInfo in restorePoint.SelectedComponents)
                {
                    message.AppendFormat(@"<tr style=""background-color: white;""><td>&nbsp;</td><td>{0}</td>", (restorePointComponentInfo as ComponentInfo).DisplayName);
                }

                message.AppendFormat(@"<tr style=""background-color: lightsteelblue;""><td>Create time:</td><td>{0}</td>", restorePoint.CreateTimeStamp);
                message.AppendFormat(@"<tr style=""background-color: white;""><td>Execution time:</td><td>{0}</td>", time);
                message.AppendFormat(@"<tr style=""background-color: lightsteelblue;""><td>Created by extension:</td><td>{0}</td>", backupSet.ExtensionName);
                message.AppendFormat(@"<tr style=""background-color: white;""><td>Verification Result:</td><td>{0}</td>", restorePoint.VerificationResult);
            }
            else
            {
                // Without a restore point, the backup set's own settings are listed, including
                // retention regardless of count, with its last run time in place of the create and
                // execution times.
                message.AppendFormat(@"<tr style=""background-color: lightsteelblue;""><td>BackupSet ID:</td><td>{0}</td>", backupSet.BackupSetID);
                message.AppendFormat(@"<tr style=""background-color: white;""><td>Backup Type:</td><td>{0}</td>", backupSet.FullBackup ? "Full" : "Copy");
                message.AppendFormat(@"<tr style=""background-color: lightsteelblue;""><td>Snapshot Type:</td><td>{0}</td>", backupSet.Transportable ? "Transportable" : "Non-Transportable");
                message.AppendFormat(@"<tr style=""background-color: white;""><td>Retention Type:</td><td>{0}</td>", backupSet.RetentionType == RetentionType.Days ? "Days" : "Sets");
                message.AppendFormat(@"<tr style=""background-color: lightsteelblue;""><td>Retention Count:</td><td>{0}</td>", backupSet.RetentionCount);

                if (backupSet.VolumeBasedBackup)
                {
                    message.Append(@"<tr style=""background-color: white;""><td>Volume list:</td><td>&nbsp;</td>");
                }
                else
                {
                    message.Append(@"<tr style=""background-color: white;""><td>Component list:</td><td>&nbsp;</td>");
                }
                foreach (BackupSetComponentInfo backupSetcomponentInfo in backupSet.SelectedComponents)
                {
                    message.AppendFormat(@"<tr style=""background-color: lightsteelblue;""><td>&nbsp;</td><td>{0}</td>", (backupSetcomponentInfo as ComponentInfo).DisplayName);
                }

                message.AppendFormat(@"<tr style=""background-color: white;""><td>Last run time:</td><td>{0}</td>", backupSet.LastRun);
                message.AppendFormat(@"<tr style=""background-color: lightsteelblue;""><td>Created by extension:</td><td>{0}</td>", backupSet.ExtensionName);
                message.AppendFormat(@"<tr style=""background-color: white;""><td>Verification Result:</td><td>{0}</td>", restorePoint.VerificationResult);
            }

            // Closes the details table opened before the branch; the result becomes the mail body,
            // sent with IsBodyHtml set.
            message.Append("</table>");

            return message.ToString();

        }

    }
}
