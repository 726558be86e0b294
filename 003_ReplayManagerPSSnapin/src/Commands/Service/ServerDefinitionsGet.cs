/*
 * Get-RMServerDefinition lists the server entries a Storage Center knows about and writes each one
 * as a ServerDefinition. The Storage Center is named in one of two ways: by a
 * StorageCenterSettings object, which is looked up by its serial number, or by host name, user
 * name and password sent directly. Only Windows service hosts are accepted.
 */
using System.Collections.Generic;
using System.Management.Automation;
using System.Security;
using ReplayManagerAPI;
using ReplayManagerAPI.Server;
using ReplayManagerCommon.Utils;
using ReplayManagerPSSnapin.Objects;

namespace ReplayManagerPSSnapin.Commands.Service
{
    [Cmdlet("Get", "RMServerDefinition")]
    internal class ServerDefinitionsGet : CommandBase
    {
        [Parameter(Mandatory = true, ValueFromPipeline = true, HelpMessage = "The Storage Center information to add.", ParameterSetName = "Object")]
        public StorageCenterSettings RMSystemSettings { get; set; }

        [Parameter(Mandatory = true, HelpMessage = "The IP address or host name of the Storage Center.", ParameterSetName = "Props")]
        public string HostName { get; set; }

        [Parameter(Mandatory = true, HelpMessage = "The user name of the account to connect to the Storage Center.", ParameterSetName = "Props")]
        public string UserName { get; set; }

        [Parameter(Mandatory = true, HelpMessage = "The password for the Storage Center connection.", ParameterSetName = "Props")]
        public SecureString Password { private get; set; }

        protected override void ProcessRecordInternal()
        {
            if (!IsValidServerType(ReplayManagerServiceHostType.Windows))
            {
                WriteErrorMessage("InvalidOperation", ErrorCategory.InvalidOperation, null, "Get-RMServerDefinitions is not supported on VMware.");
                WriteObject(false);
                return;
            }

            List<RMStorageCenterServer> scServers;
            List<ServerDefinition> definitions = new List<ServerDefinition>();

            // The "Object" parameter set fills RMSystemSettings. Otherwise the "Props" set
            // supplies the three connection values, and the SecureString password is converted to
            // plain text for the API call.
            if (RMSystemSettings != null)
            {
                scServers = RMStorageCenter.GetServerListing(rmHost, RMSystemSettings.SystemSN);
            }
            else
            {
                scServers = RMStorageCenter.GetServerListing(rmHost, HostName, UserName, SecUtil.SecureStringToString(Password));
            }

            // A null or empty listing yields an empty list rather than an error.
            if (scServers != null && scServers.Count > 0)
            {
                foreach (RMStorageCenterServer scServer in scServers)
                {
                    definitions.Add(new ServerDefinition(scServer));
                }
            }

            // The second argument enumerates the list, so each definition goes down the pipeline
            // as its own object.
            WriteObject(definitions, true);
        }
    }
}
