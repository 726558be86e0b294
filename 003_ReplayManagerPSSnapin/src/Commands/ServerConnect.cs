using ReplayManagerAPI;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using Galnoren.Common;
using Galnoren.Common.Logging;
using System.Reflection;
using ReplayManagerAPI.Server;
using System.Management.Automation;

namespace ReplayManagerPSSnapin.Commands
{
    /// <summary>
    /// Calls the connect method for a specific Replay Manager Server.
    /// </summary>
    [Cmdlet(VerbsCommunications.Connect, "RMServer", DefaultParameterSetName = "Win")]
    internal class ServerConnect : CommandBase
    {
        /// <summary>
        /// Set the host to connect to.
        /// </summary>
        private string rmHost = Environment.MachineName;

        /// <summary>
        /// Gets or sets the server name to connect to.
        /// </summary>        
        [Parameter(HelpMessage = "The Replay Manager server to connect to.", ParameterSetName = "Win", Position = 1)]
        [Parameter(ParameterSetName = "UserNamePassword", Position = 1)]
        [Parameter(ParameterSetName = "Credentials", Position = 1)]
        [Alias("Server")]
        public string Computer 
        {
            get
            {
                // This field hides the base rmHost, so this command defaults to the local machine
                // name and ignores the base default-host fallback for connecting.
                return this.rmHost;
            }
            set
            {
                this.rmHost = value;
            }
        }

        /// <summary>
        /// Sets the default server to the one specified.  To remove the default, either set it 
        /// to something else or disconnect it.
        /// </summary>
        [Parameter(HelpMessage = "Sets the default server to the one specified.  To remove " +
            "the default, either set it to something else or disconnect from the server.")]
        public SwitchParameter SetAsDefault { get; set; }

        /// <summary>
        /// Returns the default name.
        /// </summary>
        [Parameter(HelpMessage = "Gets the name of the currently set default server",
            ParameterSetName = "GetDefaultName")]
        public SwitchParameter GetDefaultServerName { get; set; }

        /// <summary>
        /// If connecting with a user name / password combination, sets the user name.
        /// </summary>
        [Parameter(HelpMessage = "The user name to connect as.",
            ParameterSetName = "UserNamePassword", Mandatory=true)]
        public string UserName { get; set; }


        /// <summary>
        /// If connecting with a user name / password combination, sets the user password.
        /// </summary>
        [Parameter(HelpMessage = "The user's password.",
            ParameterSetName = "UserNamePassword", Mandatory = true)]
        public SecureString Password { get; set; }
        /// <summary>
        /// Gets or sets the credentials to use for this connection.
        /// </summary>
        [Parameter(HelpMessage = "The credentials to use.",
            ParameterSetName = "Credentials", ValueFromPipeline=true)]
        [ValidateNotNullOrEmpty]
        public PSCredential PSCredentials { get; set; }

        /// <summary>
        /// Processes a single entry in the pipeline.
        /// </summary>
        protected override void ProcessRecordInternal()
        {

            // This parameter set only reports the default server and skips ping, logout and
            // authentication.
            if (GetDefaultServerName)
            {
                string name = null;
                if (!string.IsNullOrEmpty(ServerConnect.defaultHost))
                {
                    name = ServerConnect.defaultHost;
                }
                else
                {
                    // base.rmHost ends in the machine name here, because this command never sets
                    // the base host field.
                    name = base.rmHost;
                }
                WriteObject(name);
                return;
            }

            // First do a ping.
            if (!ReplayManagerService.Ping(rmHost))
            {
                // No version check or login is attempted when the ping fails.
                WriteErrorMessage("ConnectivityFailure", ErrorCategory.ResourceUnavailable, rmHost, "Unable to communicate with Replay Manager server.");
                return;
            }
            if (ReplayManagerService.HasConnection(rmHost))
            {
                var service = ReplayManagerService.GetService(rmHost);
                if (service != null)
                {
                    // Close the old connection.
                    this.WriteWarning(string.Format("Logging out of existing connection to {0}", this.rmHost));
                    // Logging out of an existing session first means reconnecting, for example
                    // with other credentials, replaces the old session instead of keeping both.
                    service.Logout();
                }
            }

            // Check version info
            try
            {
                bool warn = false;
                string mismatch = null;
                // The version check is advisory only; any failure in it is logged and the
                // connection goes ahead.
                var remoteVersion = RMVersion.Get(rmHost);
                if (remoteVersion != null)
                {
                    switch (remoteVersion.CompareClientServerApiVersions())
                    {
                        case RMVersion.ClientServerVersionDifferences.Unknown:
                        case RMVersion.ClientServerVersionDifferences.SameVersion:
                        // Unknown comparison results fall through to no warning.
                        default:
                            // No issue.
                            break;
                        case RMVersion.ClientServerVersionDifferences.ClientIsOlder:
                            warn = true;
                            mismatch = "client";
                            break;
                        // An incompatible result also yields the "compatible" warning text, asking
                        // for the service to be upgraded.
                        case RMVersion.ClientServerVersionDifferences.ServerIsOlder:
                            warn = true;
                            mismatch = "service";
                            break;
                    }
                }

                if (warn)
                {
                    var clientVersion = Assembly.GetExecutingAssembly().GetName().Version;
                    // The client API version is fixed in code and must be raised by hand when the
                    // API changes.
                    var clientApi = 6;
                    string clientDisplay = String.Format("{0} (API v.{1})", clientVersion, clientApi);
                    string serverDisplay = String.Format("{0} (API v.{1})", remoteVersion.Version, remoteVersion.ApiVersion);
                    var msg = string.Format("The client version ({0}) and server version ({1}) are at different API versions, but are compatible.\r\nPlease upgrade the {2}.", clientDisplay, serverDisplay, mismatch);
                    WriteWarning(msg);
                }
            }
            catch (Exception exc)
            {
                Logger.WriteLogDebug("Version check exception: {0}", exc);
            }

            // Actually connect to the server.
            if (!String.IsNullOrEmpty(this.UserName))
            {
                var secureString = this.Password;
                ReplayManagerService.Authenticate(this.rmHost, this.UserName, SecureStringToString(secureString), ReplayManagerServiceHostType.Unknown, true);
            }
            else if (this.PSCredentials != null)
            {
                var secureString = this.PSCredentials.Password;
                ReplayManagerService.Authenticate(this.rmHost, this.PSCredentials.UserName, SecureStringToString(secureString), ReplayManagerServiceHostType.Unknown, true);
            }
            else
            {
                ReplayManagerService.Authenticate(this.rmHost);
            }

            // The default is changed only after authentication has been attempted.
            if (this.SetAsDefault)
            {
                ServerConnect.defaultHost = this.rmHost;
            }
        }

        /// <summary>
        /// Converts a secure string to a string.
        /// </summary>
        /// <param name="secureString">The secure string to convert.</param>
        /// <returns>The converted string.</returns>
        private static string SecureStringToString(SecureString secureString)
        {
            string StringValue = "";
            IntPtr passwordPtr = IntPtr.Zero;
            try
            {
                // marshal the SecureString to unmanaged memory
                passwordPtr = Marshal.SecureStringToBSTR(secureString);

                // work with the unmanaged string
                StringValue = Marshal.PtrToStringBSTR(passwordPtr);
            }
            catch
            {
                throw;
            }
            finally
            {
                // zero-out and release the unmanaged string reference
                if (passwordPtr != IntPtr.Zero)
                {
                    Marshal.ZeroFreeBSTR(passwordPtr);
                }
            }
            // return the managed string
            return StringValue;
        }
    }
}
