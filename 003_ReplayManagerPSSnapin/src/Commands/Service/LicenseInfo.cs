/*
 * Two cmdlets read and apply the product license on the connected service host. Get-RMLicenseInfo
 * fetches the license and maps its licensed flag, remaining trial days and key into a LicenseInfo
 * object. Add-RMLicenseInfo checks the key's shape and asks the host to activate it, optionally
 * with an offline confirmation code. It then reads the license back and writes the same
 * LicenseInfo view, so the output shows the state after the attempt.
 */
using System;
using System.Management.Automation;
using ReplayManagerAPI;
using ReplayManagerAPI.Server;
using ReplayManagerPSSnapin.Objects;

namespace ReplayManagerPSSnapin.Commands.Service
{
    [Cmdlet("Get", "RMLicenseInfo")]
    internal class LicenseInfoGet : CommandBase
    {
        protected override void ProcessRecordInternal()
        {
            RMLicense serverLicense = RMLicense.Get(rmHost);
            // A null result means the lookup failed. The API's last error text is appended to the
            // message, and nothing is written.
            if (serverLicense == null)
            {
                WriteErrorMessage("LicenseError", ErrorCategory.InvalidResult, null, "Error getting license information. {0}", ReplayManagerObject.ErrorMessage);
                return;
            }

            LicenseInfo licenseInfo = new LicenseInfo()
            {
                LicenseActivated = serverLicense.IsLicensed,
                TrialDaysRemaining = serverLicense.DaysRemaining,
                ProductKey = serverLicense.ProductKey
            };

            WriteObject(licenseInfo);
        }
    }

    [Cmdlet("Add", "RMLicenseInfo")]
    internal class LicenseInfoAdd : CommandBase
    {
        /// <summary>
        /// Starts empty rather than null, so activation without -ConfirmationCode passes an empty
        /// code. The parameter is write-only and only fills this field.
        /// </summary>
        private string confirmation = String.Empty;

        [Parameter(Mandatory = true, Position = 1, HelpMessage = "The product license key to apply.")]
        public string ProductKey { get; set; }

        [Parameter(Position = 2, HelpMessage = "The confirmation code for license activation without Internet access.")]
        public string ConfirmationCode { set { this.confirmation = value; } }

        protected override void ProcessRecordInternal()
        {
            // The key must split on hyphens into exactly four groups of 5, 3, 4 and 12 characters,
            // for example AAAAA-BBB-CCCC-DDDDDDDDDDDD. Any other group count or length stops here
            // without calling the host.
            string[] keyParts = ProductKey.Split('-');
            if (keyParts.Length != 4 || keyParts[0].Length != 5 || keyParts[1].Length != 3 || keyParts[2].Length != 4 || keyParts[3].Length != 12)
            {
                WriteErrorMessage("InvalidKey", ErrorCategory.InvalidData, ProductKey, "The product key does not appear to be in the correct format.");
                return;
            }

            LicenseActivationResult actResult = RMLicense.ActivateLicense(rmHost, ProductKey, confirmation);
            if (!actResult.Activated)
            {
                // An empty host ID marks a plain activation failure. A non-empty one means online
                // activation failed but offline activation with a confirmation code is possible,
                // so only a warning naming the host ID is issued.
                if (String.IsNullOrEmpty(actResult.HostID))
                {
                    WriteErrorMessage("ActivationFailure", ErrorCategory.InvalidResult, ProductKey, "Error activating product key. {0}", actResult.Message);
                }
                else
                {
                    WriteWarning(String.Format("Internet activation failed. Visit http://www.support.example/support for a list of phone numbers to call to activate. You will need the product key and host ID {0}. Resubmit using -ConfirmationCode to use the provided confirmation code.", actResult.HostID));
                }
            }

            // Runs whether or not activation succeeded, so the written object reflects the host's
            // current license either way.
            RMLicense serverLicense = RMLicense.Get(rmHost);
            if (serverLicense == null)
            {
                WriteErrorMessage("LicenseError", ErrorCategory.InvalidResult, null, "Error getting license information. {0}", ReplayManagerObject.ErrorMessage);
                return;
            }

            LicenseInfo licenseInfo = new LicenseInfo()
            {
                LicenseActivated = serverLicense.IsLicensed,
                TrialDaysRemaining = serverLicense.DaysRemaining,
                ProductKey = serverLicense.ProductKey
            };

            WriteObject(licenseInfo);
        }
    }
}
