/*
 * Turns the uint return value of a Storage Management API method into readable text, and adds the
 * provider's extended-status message when the method's out-parameters carry one. Its two arguments
 * match the return value and out-parameters that SmapiInstances.Invoke hands back.
 */
using System.Management;

namespace MsStorLib.SMAPI
{
    /// <summary>
    /// Text for the return values of the Storage Management API methods.
    /// </summary>
    public static class CommonSMAPI
    {
        /// <summary>
        /// Never returns null: a code not listed falls to the default branch, so 7 gives "Unknown
        /// result 7".
        /// </summary>
        public static string LookupResultMessage(uint result, ManagementBaseObject outParams)
        {
            string message;
            switch (result)
            {
                case 0: message = "Success"; break;
                case 1: message = "Not Supported"; break;
                case 2: message = "Unspecified Error"; break;
                case 3: message = "Timeout"; break;
                case 4: message = "Failed"; break;
                case 5: message = "Invalid Parameter"; break;
                case 4097: message = "Size Not Supported"; break;
                case 40001: message = "Access denied"; break;
                case 40002: message = "There are not enough resources to complete the operation"; break;
                case 41000: message = "The disk has not been initialized"; break;
                case 41001: message = "The disk is read only"; break;
                case 41002: message = "The disk is offline"; break;
                case 42002: message = "The access path is already in use"; break;
                case 42009: message = "The partition is hidden"; break;
                default: message = string.Format("Unknown result {0}", result); break;
            }

            // The method's extended status, when given, carries the provider's own message.
            if (outParams != null)
            {
                // If reading ExtendedStatus or Message throws ManagementException, it is swallowed
                // and the plain code text is returned.
                try
                {
                    ManagementBaseObject status = outParams["ExtendedStatus"] as ManagementBaseObject;
                    if (status != null && status["Message"] != null)
                    {
                        // Example: result 41001 with an extended message M gives "The disk is read
                        // only: M".
                        message = string.Format("{0}: {1}", message, status["Message"]);
                    }
                }
                catch (ManagementException)
                {
                }
            }
            return message;
        }
    }
}
