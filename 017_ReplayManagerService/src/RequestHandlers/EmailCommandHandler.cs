/*
 * Answers the email settings command by action. GET returns the stored SMTP server, addresses,
 * subject and three notification flags as elements inside an EMAILSETTINGS wrapper. SET copies
 * matching child elements of the request into XmlConfig and saves once. TEST sends a message using
 * the stored settings. The request document reaches the handler through the base constructor and
 * is read back as this.xml, while GetActionEnumType and GetObjectType report which action enum and
 * object name this handler serves. GET writes the same element names that SET reads.
 */
using System;
using System.Xml;
using System.Text;
using Galnoren.Common.Logging;
using ReplayManagerCommon.Utils;
using ReplayManagerCommon.Common;
using ReplayManagerRequestor.RequestHandlers;
using ReplayManagerRequestor.Communication;


namespace ReplayManagerService.RequestHandlers
{
    /// <summary>
    /// Handle the email settings requests.
    /// </summary>
    internal class EmailCommandHandler : CommandHandler
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="request"></param>
        public EmailCommandHandler(XmlDocument request)
            : base(request)
        { }

        #region Request
        public override string ProcessRequestInternal(string action)
        {
            StringBuilder sbReply = new StringBuilder();
            // Enum.Parse is case-sensitive here and throws ArgumentException for a name that is
            // not in EmailCommandEnum, so an unknown action fails before any reply is built; the
            // default branch covers only defined values that have no case below.
            EmailCommandEnum emailAction = (EmailCommandEnum)Enum.Parse(typeof(EmailCommandEnum), action);
            switch (emailAction)
            {
                case EmailCommandEnum.GET:
                    sbReply.AppendFormat("<{0}>", XmlElements.EMAILSETTINGS);
                    XmlUtil.AddXmlNode(sbReply, "SmtpServer", XmlConfig.GetEmailServer());
                    XmlUtil.AddXmlNode(sbReply, "FromAddress", XmlConfig.GetEmailFrom());
                    XmlUtil.AddXmlNode(sbReply, "ToAddress", XmlConfig.GetEmailTo());
                    XmlUtil.AddXmlNode(sbReply, "Subject", XmlConfig.GetEmailSubject());
                    // Flags are written as "1" or "0", the same form SetEmailSettings accepts,
                    // where only the exact text "1" counts as enabled.
                    XmlUtil.AddXmlNode(sbReply, "SuccessEnabled", (XmlConfig.GetEmailSuccess() ? "1" : "0"));
                    XmlUtil.AddXmlNode(sbReply, "FailureEnabled", (XmlConfig.GetEmailFailure() ? "1" : "0"));
                    XmlUtil.AddXmlNode(sbReply, "ExchVerificationFailureEnabled", (XmlConfig.getEmailExchVerification() ? "1" : "0"));
                    sbReply.AppendFormat("</{0}>", XmlElements.EMAILSETTINGS);
                    return sbReply.ToString();
                case EmailCommandEnum.SET:
                    return SetEmailSettings();
                case EmailCommandEnum.TEST:
                    return TestEmailSettings();
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// Checks the To address, the server and the From address in that order and returns an
        /// ERRORMESSAGE node for the first one that is missing, so a config lacking both To and
        /// server reports only the To error. The subject falls back to a fixed line. Exceptions
        /// from SendEmail are not caught here, so the success node only means that SendEmail
        /// returned.
        /// </summary>
        private string TestEmailSettings()
        {
            string emailTo = XmlConfig.GetEmailTo();
            if (string.IsNullOrEmpty(emailTo))
            {
                return XmlUtil.FormatXmlNode(XmlParams.ERRORMESSAGE, "Email To address is not configured. This is a required value.");
            }

            string smtpServer = XmlConfig.GetEmailServer();
            if (string.IsNullOrEmpty(smtpServer))
            {
                return XmlUtil.FormatXmlNode(XmlParams.ERRORMESSAGE, "SMTP server host name or IP address is not configured. This is a required value.");
            }

            string emailFrom = XmlConfig.GetEmailFrom();
            if (string.IsNullOrEmpty(emailFrom))
            {
                return XmlUtil.FormatXmlNode(XmlParams.ERRORMESSAGE, "Email From address is not configured.  This is a required value.");
            }

            string subject = XmlConfig.GetEmailSubject();
            if (string.IsNullOrEmpty(subject)) { subject = "Replay Manager Test Email"; }

            StringBuilder body = new StringBuilder();
            body.AppendFormat("Test email message from Replay Manager Service on {0}\r\n\r\n\r\n", Environment.MachineName);
            body.AppendFormat("SMTP Server: {0}\r\n\r\n", smtpServer);
            body.AppendFormat("To Address(es): {0}\r\n\r\n", emailTo);
            body.AppendFormat("From Address: {0}\r\n\r\n", emailFrom);
            body.AppendFormat("Subject Line: {0}\r\n\r\n", subject);

            EmailHandler.SendEmail(smtpServer, emailTo, emailFrom, subject, body.ToString(), null);

            return XmlUtil.FormatXmlNode(XmlParams.SUCCESS, 1);
        }

        /// <summary>
        /// Walks the direct children of the request's root element and writes each recognised
        /// setting straight into XmlConfig. A text child takes its parent's name, which is the root
        /// element's own name. Envelope nodes for object, action, version and capability are
        /// skipped silently, and other names are logged. Settings absent from the request keep
        /// their stored values, and any flag text other than "1", such as "true", turns that flag
        /// off.
        /// </summary>
        private string SetEmailSettings()
        {
            foreach (XmlNode currentNode in this.xml.DocumentElement.ChildNodes)
            {
                string nodeName = String.Empty;
                string nodeValue = currentNode.InnerText;

                if (currentNode.NodeType == XmlNodeType.Text)
                {
                    nodeName = currentNode.ParentNode.Name;
                }
                else
                {
                    nodeName = currentNode.Name;
                }

                switch (nodeName)
                {
                    case "SmtpServer":
                        XmlConfig.SetEmailServer(nodeValue);
                        break;
                    case "FromAddress":
                        XmlConfig.SetEmailFrom(nodeValue);
                        break;
                    case "ToAddress":
                        XmlConfig.SetEmailTo(nodeValue);
                        break;
                    case "Subject":
                        XmlConfig.SetEmailSubject(nodeValue);
                        break;
                    case "SuccessEnabled":
                        XmlConfig.SetEmailSuccess(nodeValue == "1");
                        break;
                    case "FailureEnabled":
                        XmlConfig.SetEmailFailure(nodeValue == "1");
                        break;
                    case "ExchVerificationFailureEnabled":
                        XmlConfig.SetEmailExchVerification(nodeValue == "1");
                        break;
                    case SharedContant.COMMAND_OBJECT_NODE:
                        break;
                    case SharedContant.COMMAND_ACTION_NODE:
                        break;
                    case SharedContant.COMMAND_VERSION_NODE:
                        break;
                    case SharedContant.COMMAND_CAPABILITY_NODE:
                        break;
                    default:
                        Logger.WriteLog("Unrecognized node name: {0}", nodeName);
                        break;
                }
            }

            // Saved once after the loop, so all values from one request are written together; if a
            // setter throws earlier, this call is never reached.
            XmlConfig.Save(true);

            return XmlUtil.FormatXmlNode(XmlParams.SUCCESS, 1);
        }
        #endregion

        protected override Type GetActionEnumType()
        {
            return typeof(EmailCommandEnum);
        }

        protected override String GetObjectType()
        {
            return XmlElements.EMAILSETTINGS;
        }
    }
}
