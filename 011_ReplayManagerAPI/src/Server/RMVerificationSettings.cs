using System.Collections.Generic;
using System.Xml;

namespace ReplayManagerAPI.Server
{
    /// <summary>
    /// Contains options that can be saved and retrieved from the Replay Manager Service.
    /// </summary>
    public class RMVerificationSettings : ReplayManagerObject
    {
        /// <summary>
        /// Object Type Definition
        /// </summary>
        public const string OBJECT_TYPE = "VERIFICATIONSETTINGS";

        #region public static attribute names

        /// <summary>LowMapLUN attribute
        /// </summary>
        public const string ATTR_LowMapLUN = "LowMapLUN";

        /// <summary>HighMapLUN attribute
        /// </summary>
        public const string ATTR_HighMapLUN = "HighMapLUN";

        /// <summary>VerificationHost attribute
        /// </summary>
        public const string ATTR_VerificationHost = "VerificationHost";

        /// <summary>Port attribute
        /// </summary>
        public const string ATTR_Port = "Port";

        #endregion public static attribute names

        // Collection of the mappings between Storage Center and verification servers
        protected List<RMVerificationServerMappings> verifyMappings = new List<RMVerificationServerMappings>();

        #region constructors

        /// <summary>
        /// Constructor to build the verification settings object
        /// </summary>
        private RMVerificationSettings(XmlNodeList xmlNodes) : base(xmlNodes)
        {
            // Besides the base attributes, each nested VERIFICATIONSERVERMAPPINGS child is parsed
            // again through its outer XML into separate mapping objects.
            foreach (XmlNode node in xmlNodes)
            {
                if (node.Name == RMVerificationServerMappings.OBJECT_TYPE)
                {
                    // The node's OuterXml is re-parsed as a result document so GetChildNodes can
                    // split the mappings out of it.
                    var nodesList = CommandResult.GetAsyncResult(node.OuterXml).GetChildNodes(RMVerificationServerMappings.OBJECT_TYPE);
                    foreach (XmlNodeList childNodes in nodesList)
                    {
                        verifyMappings.Add(new RMVerificationServerMappings(childNodes));
                    }
                }
            }
        }
        #endregion constructors

        /// <summary>
        /// This function allows the user to clear the cache. This function could be 
        /// useful when changes are made by other users and the API user would like to refresh from storage.
        /// If changes have been made locally they will be overwritten.
        /// Also, when Update is called on the object all local values also get overwritten.
        /// Once called any calls to Get functions will come from remote storage.
        /// </summary>
        public void ClearCache()
        {
            // Clears only the attributes; the verifyMappings list is kept.
            if (this.attributes == null)
            {
                this.attributes = new Dictionary<string, AttributeValue>();
            }
            else
            {
                this.attributes.Clear();
            }
        }

        #region override methods

        /// <summary>
        /// returns the real object value.
        /// </summary>
        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        /// <summary>
        /// returns the key attributes for this class
        /// </summary>
        /// <returns>list of key attributes</returns>
        protected override List<string> GetKeyAttributes()
        {
            return new List<string>(0);
        }

        #endregion override methods


        #region public static functions

        /// <summary>
        /// Gets a Verification Settings Object
        /// </summary>
        /// <param name="hostName">Replay Manager's host name or IP address.</param>
        /// <returns>RMVerificationSettings object</returns>
        public static RMVerificationSettings Get(string hostName)
        {
            CommandResult result = CommandResult.GetCommandResult(ReplayManagerService.GetService(hostName), OBJECT_TYPE, "GET");

            if (result.IsErrored)
            {
                errorMessage = result.ErrorMessage;
                return null;
            }

            // Only the first VERIFICATIONSETTINGS node is used, and its constructor also fills
            // verifyMappings.
            foreach (XmlNodeList childNodes in result.GetChildNodes(OBJECT_TYPE))
            {
                return new RMVerificationSettings(childNodes);
            }

            errorMessage = "Requested object type not found in command results.";
            return null;
        }

        #endregion public static functions

        #region public lun mapping

        #region low lun mapping

        /// <summary>
        /// Property to hold the lowest Mapped LUN.
        /// </summary>
        public int LowMapLun
        {
            get
            {
                return GetAttributeInt(ATTR_LowMapLUN);
            }
            set
            {
                SetAttributeInt(ATTR_LowMapLUN, value);
            }
        }

        #endregion low lun mapping

        #region high lun mapping

        /// <summary>
        /// Property to hold the highest Mapped LUN'
        /// </summary>
        public int HighMapLun
        {
            get
            {
                return GetAttributeInt(ATTR_HighMapLUN);
            }
            set
            {
                SetAttributeInt(ATTR_HighMapLUN, value);
            }
        }

        #endregion high lun mapping

        #endregion public lun mapping

        #region verification host

        /// <summary>
        /// Property to hold the host we are going to do verification tests against
        /// </summary>
        public string VerificationHost
        {
            get { return GetAttributeString(ATTR_VerificationHost); }
            set { SetAttributeString(ATTR_VerificationHost, value); }
        }

        #endregion verification host

        #region port

        /// <summary>
        /// Property to hold the port we are going to use for verification tests
        /// </summary>
        public int Port
        {
            get { return GetAttributeInt(ATTR_Port); }
            set { SetAttributeInt(ATTR_Port, value); }
        }

        #endregion portProperty

        #region VerifyServerMappings

        /// <summary>
        /// Read only collection of the mappings between Storage Centers and verification servers
        /// </summary>
        public IList<RMVerificationServerMappings> VerifyServerMappings
        {
            // The list is wrapped read-only, but the mapping objects are shared, so changes to
            // their properties still reach verifyMappings. SaveAllVerificationServerChanges relies
            // on this.
            get { return verifyMappings.AsReadOnly(); }
        }

        #endregion VerifyServerMappings

        #region VerifyServerMapping functions

        /// <summary>
        /// Sets a verification server to use for stand alone verification against a storage center
        /// </summary>
        /// <param name="hostName">The name or IP address of the Replay Manager that is being called</param>
        /// <param name="systemSN">The serial number of the Sstorage Center to set a verification serer for</param>
        /// <param name="serverIndex">The hostlist index of the server to be used for standalone verification</param>
        /// <param name="serverName">The server name (as defined on the Storage Center) of the verification server</param>
        /// <returns>The mapping returned by the service, or null if none was returned</returns>
        public RMVerificationServerMappings SetVerificationServer(string hostName, uint systemSN, uint serverIndex, string serverName)
        {
            ReplayManagerService service = ReplayManagerService.GetService(hostName);

            Dictionary<string, string> attributes = new Dictionary<string, string>(5);
            // The serial number is sent under the Storage Center attribute name; both classes use
            // "SystemSN".
            attributes.Add(RMStorageCenter.ATTR_SystemSN, systemSN.ToString());
            attributes.Add(RMVerificationServerMappings.ATTR_VerifyServerIndex, serverIndex.ToString());

            // An empty name is left out, so the server is identified by index alone.
            if (!string.IsNullOrEmpty(serverName))
            {
                attributes.Add(RMVerificationServerMappings.ATTR_VerifyServerName, serverName);
            }

            CommandResult result = CommandResult.ExecuteCommandMethod(service, OBJECT_TYPE, "SETVERIFYSERVER", attributes);

            // After an error the result is still scanned, and any mapping it contains is applied
            // and returned.
            if (result.IsErrored)
            {
                errorMessage = result.ErrorMessage;
            }

            foreach (XmlNodeList childNodes in result.GetChildNodes(RMVerificationServerMappings.OBJECT_TYPE))
            {
                RMVerificationServerMappings verifyMapping = new RMVerificationServerMappings(childNodes);
                // This null check never fails, because a constructor does not return null.
                if (verifyMapping != null)
                {
                    for (int i = 0; i < verifyMappings.Count; i++)
                    {
                        // Only the first cached mapping with the same serial number is updated; if
                        // none matches the cache is unchanged but the mapping is still returned.
                        if (verifyMappings[i].SystemSN == verifyMapping.SystemSN)
                        {
                            verifyMappings[i].VerifyServerIndex = verifyMapping.VerifyServerIndex;
                            verifyMappings[i].VerifyServerName = verifyMapping.VerifyServerName;
                            break;
                        }
                    }
                    // Only the first mapping node in the result is used.
                    return verifyMapping;
                }
            }

            return null;
        }

        /// <summary>
        /// Iterate through the <see cref="RMVerificationServerMappings"/> collection and call the SetVerificationServer function
        /// if the <see cref="RMVerificationServerMappings.IsDirty"/> flag is true
        /// </summary>
        /// <param name="hostname">The name or IP address of the Replay Manager that is being called</param>
        /// <returns>True if every save was successful, false otherwise</returns>
        public bool SaveAllVerificationServerChanges(string hostname)
        {
            // Set this to true and if a save fails later switch it to false
            bool saveSuccess = true;
            // Every dirty mapping is tried even after an earlier one fails, so a false result can
            // still leave some saves applied.
            foreach (var mapping in verifyMappings)
            {
                if (mapping.IsDirty)
                {
                    // SetVerificationServer updates verifyMappings entries in place; it does not
                    // add or remove items, so the foreach stays valid.
                    if (SetVerificationServer(hostname, mapping.SystemSN, mapping.VerifyServerIndex, mapping.VerifyServerName) == null)
                        saveSuccess = false;
                }
            }
            return saveSuccess;
        }
        #endregion VerifyServerMappingFunctions


        #region Static Methods
        /// <summary>
        /// Checks to see if you can contact a verification host and port
        /// </summary>
        /// <param name="hostName">The name or IP address of the Replay Manager that is being called</param>
        /// <param name="verificationHost">The name or IP address of the host you want to check</param>
        /// <param name="portNumber">The port number you are checking</param>
        /// <param name="errorMessage">out variable containing the error message returned if the check failed</param>
        /// <returns>True if the check passed, false if it failed</returns>
        public static bool CheckServerAndPort(string hostName, string verificationHost, int portNumber, out string errorMessage)
        {
            ReplayManagerService service = ReplayManagerService.GetService(hostName);

            // Cleared first so a successful check always returns an empty message. This out
            // parameter hides the static errorMessage inside this method.
            errorMessage = string.Empty;
            Dictionary<string, string> attributes = new Dictionary<string, string>(5);
            attributes.Add(RMVerificationSettings.ATTR_VerificationHost, verificationHost);
            attributes.Add(RMVerificationSettings.ATTR_Port, portNumber.ToString());

            CommandResult result = CommandResult.ExecuteCommandMethod(service, OBJECT_TYPE, "TESTVERIFYSERVER", attributes);

            if (result.IsErrored)
            {
                errorMessage = result.ErrorMessage;
                return false;
            }

            // The check counts only when the first "Success" element anywhere in the result parses
            // to exactly 1. A missing or non-numeric value is treated as a failure, with an empty
            // errorMessage.
            var successNodes = result.XmlResult.GetElementsByTagName("Success");
            int success;
            return successNodes.Count > 0 && int.TryParse(successNodes[0].InnerText, out success) && success == 1;
        }
        #endregion Static Methods
    }
}
