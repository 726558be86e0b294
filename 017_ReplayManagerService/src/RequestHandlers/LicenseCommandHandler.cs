/*
 * Answers LICENSE requests. GET reports whether a "CVSSP" license is present, with its product
 * key, or else the days left out of a 30-day count since install. ACTIVATE runs a two-step
 * activation through LicenseServiceHelper. ProcessRequestInternal parses the action and builds the
 * XML reply in a StringBuilder; for ACTIVATE it calls ActivateLicense, which reads the "key" and
 * optional "confirmation" elements from the request's xml. A request without a confirmation asks
 * the license service to activate the key for this machine's host ID. A later request carrying the
 * confirmation checks it and saves the license through LicenseChecker. Activation failures come
 * back as a message plus the host ID rather than as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using ReplayManagerRequestor.RequestHandlers;
using Galnoren.Common.Logging;
using ReplayManagerCommon.Utils;

using System.Reflection;
using ReplayManagerCommon.Common;

namespace ReplayManagerService.RequestHandlers
{
    class LicenseCommandHandler : CommandHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseCommandHandler"/> class.
        /// </summary>
        /// <param name="request">The request.</param>
        public LicenseCommandHandler(XmlDocument request)
            : base(request)
        {
        }

        /// <summary>
        /// Processes the request.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <returns></returns>
        public override string ProcessRequestInternal(string action)
        {
            StringBuilder sb = new StringBuilder();

            // Enum.Parse throws for a name that is not a LicenseCommandEnum member. A numeric
            // string parses even when no member has that value, and it then reaches the default
            // branch.
            LicenseCommandEnum cmd = (LicenseCommandEnum)Enum.Parse(typeof(LicenseCommandEnum), action);
            switch (cmd)
            {
                case LicenseCommandEnum.GET:
                    sb.AppendFormat("<{0}>", "LICENSE");
                    // Any license of this type counts as licensed. Only the first entry's product
                    // serial number is reported, and DaysRemaining is then fixed at 0.
                    List<ReplayManagerCommon.Common.AppLicenseEntry> entries = ReplayManagerCommon.Common.LicenseChecker.GetLicensesByType("CVSSP");
                    if(entries.Count > 0)
                    {
                        XmlUtil.AddXmlNode(sb, "Licensed", 1);
                        XmlUtil.AddXmlNode(sb, "DaysRemaining", 0);
                        XmlUtil.AddXmlNode(sb, "ProductKey", entries[0].ProductSN);
                    }
                    else
                    {
                        XmlUtil.AddXmlNode(sb, "Licensed", 0);
                        // The count is clamped at 0: 12 days since install gives 18 remaining, and
                        // 45 days gives 0.
                        int nDays = ReplayManagerCommon.Common.LicenseChecker.CheckDaysSinceInstalled(Assembly.GetExecutingAssembly().Location);
                        XmlUtil.AddXmlNode(sb, "DaysRemaining", nDays > 30 ? 0 : 30 - nDays);
                    }
                    sb.AppendFormat("</{0}>", "LICENSE");
                    return sb.ToString();

                case LicenseCommandEnum.ACTIVATE:
                    sb.AppendFormat("<{0}>", "ACTIVATIONRESULT");
                    // ActivateLicense fills msg and code, but they are written to the reply only
                    // when it returns false.
                    string msg = string.Empty;
                    string code = string.Empty;
                    if(ActivateLicense(ref msg, ref code))
                    {
                        XmlUtil.AddXmlNode(sb, "Activated", 1);
                    }
                    else
                    {
                        var nodes = xml.GetElementsByTagName("key");
                        if(nodes == null || nodes.Count == 0 || nodes[0] == null || String.IsNullOrEmpty(nodes[0].InnerText))
                        {
                            Logger.WriteLog("Failed attempt to activate licensing was caught: {0}", msg);
                        }

                        XmlUtil.AddXmlNode(sb, "Activated", 0);
                        XmlUtil.AddXmlNode(sb, "Message", msg);
                        // ActivateLicense sets the host ID before any failure return, so a failed
                        // reply normally carries it.
                        if (!string.IsNullOrEmpty(code))
                        {
                            XmlUtil.AddXmlNode(sb, "HostID", code);
                        }
                    }
                    sb.AppendFormat("</{0}>", "ACTIVATIONRESULT");
                    return sb.ToString();

                default:
                    // Reached for action values that parse but have no case here.
                    throw new Exception("Command request action is not defined for this version of Replay Manager.");
            }
        }

        /// <summary>
        /// Returns true when a CVSSP license already exists or an activation step succeeds.
        /// Otherwise it returns false with message set for the reply. Exceptions inside the try
        /// never escape: an unreachable endpoint and any other error both become false with a
        /// message.
        /// </summary>
        private bool ActivateLicense(ref string message, ref string hostId)
        {
            if(ReplayManagerCommon.Common.LicenseChecker.CheckLicense("CVSSP"))
            {
                return true;
            }

            // Create the hostId string
            string thisHostId = String.Format("{0:x8}", System.Environment.MachineName.GetHashCode());
            // This is set before the try, so every failure below returns it. thisHostId is the
            // machine name's string hash as exactly eight lowercase hex digits; for example, a
            // hash of -1 becomes ffffffff. The same value is sent to the service and stored with
            // the saved license.
            hostId = thisHostId;
            try
            {
                string prodKey = String.Empty;
                string confirmKey = String.Empty;

                var keyNodes = xml.GetElementsByTagName("key");
                // GetElementsByTagName searches the whole request, so the first "key" element at
                // any depth is used. A missing or empty key fails before any service call.
                if(keyNodes.Count == 0 || keyNodes[0] == null || String.IsNullOrEmpty(keyNodes[0].InnerText))
                {
                    message = "Product license key not provided. Unable to activate.";
                    return false;
                }
                else
                {
                    prodKey = keyNodes[0].InnerText;
                }

                // An absent confirmation element is handled the same as an empty one.
                var confirmNodes = xml.GetElementsByTagName("confirmation");
                if(confirmNodes.Count > 0)
                {
                    confirmKey = confirmNodes[0].InnerText;
                }

                // If confirmation token key was empty, then this is the first time.
                if(string.IsNullOrEmpty(confirmKey))
                {
                    // New license key activation
                    LicenseServiceHelper.LicenseErrorCode err = LicenseServiceHelper.ActivateLicense(prodKey.ToUpper(), thisHostId);
                    // The key is upper-cased for this call only; the confirmation step passes it
                    // unchanged. Only LicNoError succeeds, and it returns true without calling
                    // AddNewLicense. Some error codes share one localized text, and unlisted codes
                    // are reported by name.
                    switch(err)
                    {
                        case LicenseServiceHelper.LicenseErrorCode.LicAddFailure:
                            message = ReplayManager.localeManager.GetString("License_ErrorSaving");
                            return false;
                        case LicenseServiceHelper.LicenseErrorCode.LicServiceUnavailable:
                            message = ReplayManager.localeManager.GetString("License_ActivationError_3");
                            return false;
                        case LicenseServiceHelper.LicenseErrorCode.LicSSNAlreadyActive:
                            message = ReplayManager.localeManager.GetString("License_ActivationError_2");
                            return false;
                        case LicenseServiceHelper.LicenseErrorCode.LicSSNInvalidUnregister:
                            message = ReplayManager.localeManager.GetString("License_ActivationError_1");
                            return false;
                        case LicenseServiceHelper.LicenseErrorCode.LicConfServiceUnavailable:
                            message = ReplayManager.localeManager.GetString("License_ConfirmationError0"); 
                            return false;
                        case LicenseServiceHelper.LicenseErrorCode.LicActServiceUnavailable:
                            message = ReplayManager.localeManager.GetString("License_ActivationError_1");
                            return false;
                        case LicenseServiceHelper.LicenseErrorCode.LicNoError:
                            return true;
                        default:
                            message = String.Format("Unknown activation result {0}", err);
                            return false;
                    }
                }
                else
                {
                    // Building a confirmation token response
                    // We reverse the string.
                    char[] reverse = confirmKey.ToUpper().ToCharArray();
                    // The confirmation is upper-cased and then reversed, so "ab12" becomes "21BA".
                    // This reversed form is what gets checked and saved.
                    char[] confirmReverse = new char[reverse.Length];
                    for(int i = reverse.Length - 1; i >= 0; i--)
                    {
                        confirmReverse[reverse.Length - 1 - i] = reverse[i];
                    }

                    string finalkey = new string(confirmReverse);

                    // End confirm token response.
                    LicenseServiceHelper.LicenseErrorCode err = LicenseServiceHelper.CheckConfirmationKey(prodKey, thisHostId, finalkey);
                
                    // Only a confirmed key is saved. AddNewLicense returning an empty string
                    // counts as a save failure; anything else counts as success.
                    if (err == LicenseServiceHelper.LicenseErrorCode.LicNoError)
                    {
                        // Save confirmation token to disk
                        string saveResult = LicenseChecker.AddNewLicense(prodKey, thisHostId, finalkey);
                        if (saveResult == String.Empty)
                        {
                            message = ReplayManager.localeManager.GetString("License_ErrorSaving");
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else if (err == LicenseServiceHelper.LicenseErrorCode.LicInvalidConfNumber)
                    {
                        message = ReplayManager.localeManager.GetString("License_InvalidConfirmation");
                        return false;
                    }
                    else
                    {
                        message = String.Format("Unknown activation result: {0}", err);
                        return false;
                    }
                
                }
            }
            catch(System.ServiceModel.EndpointNotFoundException)
            {
                // An unreachable endpoint from either service call gets its own fixed message
                // instead of the generic one below.
                message = "Unable to connect to License service for activation. May be dark site.";
                hostId = String.Format("{0:x8}", thisHostId);
                return false;
            }
            catch(Exception exc)
            {
                // Any other error, including one from saving, returns a generic localized message
                // and logs the full exception text.
                message = ReplayManager.localeManager.GetString("License_ActivationErrorException");
                Logger.WriteLog("License activation error: {0}", exc.ToString());
                return false;
            }
        }
    
        /// <summary>
        /// Names the same enum that ProcessRequestInternal parses actions with.
        /// </summary>
        protected override Type GetActionEnumType()
        {
            return typeof(LicenseCommandEnum);
        }

        /// <summary>
        /// Matches the root element that GET writes.
        /// </summary>
        protected override string GetObjectType()
        {
            return "LICENSE";
        }

    }


}
