/*
 * Sends a plain-text UTF-8 email synchronously through the given SMTP server. The recipient string
 * is split on semicolons and commas, and any entry that is empty or only whitespace is skipped.
 * Any address or SMTP error escapes to the caller. The client and message are disposed even if
 * Send throws.
 */
using System;
using System.Text;
using System.Net.Mail;

namespace ReplayManagerRequestor.Communication
{   
	public static class EmailHandler
    {
        public static void SendEmail(string smtpServer, string toAddresses, string fromAddresses, string subject, string body, string userState)
        {
            string[] toArray = toAddresses.Split(new char[] { ';', ',' });

            using (SmtpClient client = new SmtpClient(smtpServer))
            {
                using (MailMessage message = new MailMessage())
                {
                    message.From = new MailAddress(fromAddresses);
                    foreach (string recipient in toArray)
                    {
                        // Only the trimmed copy is tested for emptiness; the recipient string
                        // itself is passed to MailAddress as it was split.
                        if (!string.IsNullOrEmpty(recipient.Trim()))
                        {
                            message.To.Add(new MailAddress(recipient));
                        }
                    }
                    message.Body = body;
                    message.BodyEncoding = Encoding.UTF8;
                    message.Subject = subject;
                    message.SubjectEncoding = Encoding.UTF8;

                    // Send SMTP mail
                    client.Send(message);
                }
            }

        }
    }
}
