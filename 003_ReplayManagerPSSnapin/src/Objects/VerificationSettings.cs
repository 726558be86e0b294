using ReplayManagerAPI.Server;
using System.Collections.Generic;
using System.Linq;

namespace ReplayManagerPSSnapin.Objects
{
    /// <summary>
    /// Summary settings for a Replay Manager server.
    /// </summary>
    public class VerificationSettings
    {
        /// <summary>
        /// The lower LUN to use in verification.
        /// </summary>
        internal uint lowerLun = 1;
        /// <summary>
        /// The upper LUN to use in verification.
        /// </summary>
        internal uint upperLun = 254;
        /// <summary>
        /// The port to use for verification.
        /// </summary>
        internal uint port = 29176;

        /// <summary>
        /// Default internal constructor
        /// </summary>
        internal VerificationSettings() 
        {
            // Unconfigured settings keep the field defaults (LUNs 1 to 254, port 29176) and leave
            // ServerDefinitions null, so callers must check IsConfigured before reading the list.
            this.IsConfigured = false;
            this.VerificationHost = "localhost";
        }

        /// <summary>
        /// Constructor used in creation of verification settings from an existing copy.
        /// </summary>
        /// <param name="lowLun">The lower LUN section.</param>
        /// <param name="highLun">The upper LUN section.</param>
        /// <param name="port">The verification service port.</param>
        /// <param name="host">The verification service host.</param>
        /// <param name="servers">The list of servers.</param>
        internal VerificationSettings(uint lowLun, uint highLun, uint port, string host, IList<VerificationServerSettings> servers)
        {
            // Only this constructor marks the settings as configured; values are stored without
            // range checks.
            this.lowerLun = lowLun;
            this.upperLun = highLun;
            this.port = port;
            this.VerificationHost = host;
            this.ServerDefinitions = servers;
            this.IsConfigured = true;
        }

        /// <summary>
        /// Internal constructor for VerifySettings.
        /// </summary>
        /// <param name="lowLun">The low LUN to use for verification.</param>
        /// <param name="highLun">The high LUN to use for verification.</param>
        /// <param name="port">The port to use for verification.</param>
        /// <param name="host">The host to connect to for verification.</param>
        /// <param name="serverMappings">The list of server mappings.</param>
        internal VerificationSettings(uint lowLun, uint highLun, uint port, string host, IList<RMVerificationServerMappings> serverMappings)
            :this(lowLun, highLun, port, host, new List<VerificationServerSettings>())
        {
            // Chains to the list overload with an empty list, then fills it, so ServerDefinitions
            // is never null here; a null serverMappings throws on enumeration.
            foreach (RMVerificationServerMappings map in serverMappings)
            {
                this.ServerDefinitions.Add(new VerificationServerSettings(map));
            }
        }

        /// <summary>
        /// Gets whether the verification settings have ever been set.
        /// </summary>
        public bool IsConfigured { get; internal set; }
        /// <summary>
        /// Gets the host used in verification.
        /// </summary>
        public string VerificationHost { get; internal set; }
        /// <summary>
        /// Gets the port used in verification.
        /// </summary>
        public uint Port { get { return port; } }
        /// <summary>
        /// Gets the lower LUN to use for verification.
        /// </summary>
        public uint LowerLunLimit { get { return lowerLun; } }
        /// <summary>
        /// Gets the upper LUN to use for verification.
        /// </summary>
        public uint UpperLunLimit { get { return upperLun; } }
        /// <summary>
        /// Gets a list of definitions used for verification.
        /// </summary>
        public IList<VerificationServerSettings> ServerDefinitions { get; internal set; }
    }

    /// <summary>
    /// Definition for a Storage Center.
    /// </summary>
    public class VerificationServerSettings
    {
        /// <summary>
        /// Internal constructor.
        /// </summary>
        /// <param name="mapping">The mapping to create from.</param>
        internal VerificationServerSettings(RMVerificationServerMappings mapping)
        {
            // The remote Host becomes HostName and FriendlyName becomes DisplayName.
            this.DisplayName = mapping.FriendlyName;
            this.HostName = mapping.Host;
            this.SystemSN = mapping.SystemSN;
            this.VerifyServerIndex = mapping.VerifyServerIndex;
            this.VerifyServerName = mapping.VerifyServerName;
        }

        /// <summary>
        /// Gets the friendly name for the storage center.
        /// </summary>
        public string DisplayName { get; internal set; }
        /// <summary>
        /// Gets the host name / ip address for the storage center.
        /// </summary>
        public string HostName { get; internal set; }
        /// <summary>
        /// Gets the system serial number.
        /// </summary>
        public uint SystemSN { get; internal set; }
        /// <summary>
        /// Gets the server index for verification to use.
        /// </summary>
        public uint VerifyServerIndex { get; internal set; }
        /// <summary>
        /// Gets the server name for verification to use.
        /// </summary>
        public string VerifyServerName { get; internal set; }
    }
}
