using Galnoren.Common.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace ReplayManagerAPI.Server
{
    /// <summary>
    /// Full description of Replay Manager Version
    /// </summary>
    public class RMVersion : ReplayManagerObject
    {
        #region CONSTANTS
        /// <summary>
        /// Specifies RMVersion object type.
        /// </summary>
        public const String OBJECT_TYPE = "VERSION";

        /// <summary>
        /// Specifies Major version attribute.
        /// </summary>
        public const String ATTR_Major = "Major";
        /// <summary>
        /// Specifies Minor version attribute.
        /// </summary>
        public const String ATTR_Minor = "Minor";
        /// <summary>
        /// Specifies Build attribute.
        /// </summary>
        public const String ATTR_Build = "Build";
        /// <summary>
        /// Specifies Revision attribute.
        /// </summary>
        public const String ATTR_Revision = "Revision";

        /// <summary>
        /// Specifies Host OS Name attribute.
        /// </summary>
        public const String ATTR_HostOsName = "HostName";

        /// <summary>
        /// Specifies Host OS Major version attribute.
        /// </summary>
        public const String ATTR_HostMajor = "HostMajor";
        /// <summary>
        /// Specifies Host OS Minor version attribute.
        /// </summary>
        public const String ATTR_HostMinor = "HostMinor";
        /// <summary>
        /// Specifies Host OS Build attribute.
        /// </summary>
        public const String ATTR_HostBuild = "HostBuild";
        /// <summary>
        /// Specifies Host OS Revision attribute.
        /// </summary>
        public const String ATTR_HostRevision = "HostRevision";
        /// <summary>
        /// Specifies API Version attribute.
        /// </summary>
        public const String ATTR_ApiVersion = "ApiVersion";

        /// <summary>
        /// API Version number supported by this client.
        /// </summary>
        public const int ClientApiVersion = 6;

        #endregion

        /// <summary>
        /// Windows OS version types.
        /// </summary>
        public enum WinOSVersionTypes
        {
            /// <summary>
            /// The host is not Windows.
            /// </summary>
            NotWindows = 0,
            /// <summary>
            /// Unknown Windows version.
            /// </summary>
            Unknown = 1,
            /// <summary>
            /// For any unrecognized version. 
            /// Depending on the actual version system behavior may be undeterminate.
            /// </summary>
            Other,
            /// <summary>
            /// Windows 2003 family
            /// </summary>
            Windows2003,
            /// <summary>
            /// Windows 2008 family
            /// </summary>
            Windows2008,
            /// <summary>
            /// Windows 2008 R2 family
            /// </summary>
            Windows2008R2,
            /// <summary>
            /// Windows 2012 family
            /// </summary>
            Windows2012,
            /// <summary>
            /// Windows 2012 R2 family
            /// </summary>
            Windows2012R2,
            /// <summary>
            /// Windows 2016 family
            /// </summary>
            Windows2016
        }

        /// <summary>
        /// File system types supported for the volume.
        /// </summary>
        public enum WinFileSystemTypes
        {
            /// <summary>
            /// The file system type for the volume could not be determined.
            /// </summary>
            Unknown,
            /// <summary>
            /// For any unrecognized file system type.
            /// </summary>
            Other,
            /// <summary>
            /// The volume has the CSV file system.
            /// </summary>
            CSVFS,
            /// <summary>
            /// The volume has the NTFS file system.
            /// </summary>
            NTFS,
            /// <summary>
            /// The volume has the ReFS file system.
            /// </summary>
            ReFS
        }
        /// <summary>
        /// Type of differences between server and client compatibility.
        /// </summary>
        public enum ClientServerVersionDifferences
        {
            /// <summary>
            /// Difference could not be determined.
            /// </summary>
            Unknown,
            /// <summary>
            /// The client and server have compatible versions.
            /// </summary>
            SameVersion,
            /// <summary>
            /// The client is running older version than the server, meaning that client needs upgrade.
            /// </summary>
            ClientIsOlder,
            /// <summary>
            /// The client is running newer version than the server, meaning that server needs upgrade.
            /// </summary>
            ServerIsOlder
        }

        /// <summary>
        /// API versions supported by this client.
        /// </summary>
        public readonly IList<int> ClientSupportedApiVersions = new List<int>(new int[] { ClientApiVersion });

        /// <summary>
        /// Host type is fixed at construction from the service lookup, not read from the XML
        /// attributes, so it stays the same for the life of the object.
        /// </summary>
        ReplayManagerServiceHostType _hostType;

        /// <summary>
        /// Private; instances come only from Get or GetBeforeAuthorization, which pass the host
        /// type looked up for the same host name.
        /// </summary>
        RMVersion(XmlNodeList xmlNodes, ReplayManagerServiceHostType hostType)
            : base(xmlNodes)
        {
            _hostType = hostType;
        }

        /// <summary>
        /// Checks if Transport is supported between the specified source and a target 
        /// based on the hosted Operating Systems version requirements"/>
        /// </summary>
        /// <param name="source">First operating system version object.</param>
        /// <param name="target">Second operating system version object.</param>
        /// <returns><b>true</b> if transport supported; otherwise <b>false</b></returns>
        public static bool IsTransportSupported(Version source, Version target)
        {
            if (target == null) throw new ArgumentNullException("target");
            if (source == null) throw new ArgumentNullException("source");
            // A major of zero or less means the OS version is not known, so the check is skipped
            // and transport is allowed rather than refused.
            if (target.Major <= 0 || source.Major <= 0) return true;

            // Version 6.1 is the Windows Server 2008 R2 family in GetWindowsVersion, so 6.0 and
            // older on either side refuse transport.
            var minTransportVersion = new Version(6, 1); // no 2008/VMWare expose and transport

            // Version compares component by component, so 6.1 equals the minimum and passes, while
            // 6.0.6002 is below it and fails.
            return source >= minTransportVersion && target >= minTransportVersion;
        }
        /// <summary>
        /// Determines the Windows OS version type provided by the designated version object.
        /// </summary>
        /// <param name="osVersion">The version object indicating the operating system version.</param>
        /// <returns>The OS version type.</returns>
        public static WinOSVersionTypes GetWindowsVersion(Version osVersion)
        {
            // Major 10 is mapped to Windows2016 whatever the minor is, so any later release that
            // still reports major 10 also lands here.
            if (osVersion.Major == 10)
                return WinOSVersionTypes.Windows2016;
            if (osVersion.Major == 6 && osVersion.Minor == 3)
                return WinOSVersionTypes.Windows2012R2;
            if (osVersion.Major == 6 && osVersion.Minor == 2)
                return WinOSVersionTypes.Windows2012;
            if (osVersion.Major == 6 && osVersion.Minor == 1)
                return WinOSVersionTypes.Windows2008R2;
            if (osVersion.Major == 6 && osVersion.Minor == 0)
                return WinOSVersionTypes.Windows2008;
            if (osVersion.Major == 5 && osVersion.Minor == 2)
                return WinOSVersionTypes.Windows2003;

            // Any unmatched pair, such as 6.4 or 5.1, gives Unknown, never Other.
            return WinOSVersionTypes.Unknown;
        }

        /// <summary>
        /// Gets object type name.
        /// </summary>
        /// <returns>Object type name.</returns>
        protected override String GetObjectType()
        {
            return OBJECT_TYPE;
        }
        /// <summary>
        /// Gets RMVersion object filled with information 
        /// received from Replay Manager Service in the 
        /// XML format.
        /// </summary>
        /// <param name="hostName">Host name on which Replay Manager Service is running.</param>
        /// <returns>RMVersion object</returns>
        /// <remarks>Returns null if error has occurred. Check ErrorMessage for details.</remarks>
        public static RMVersion Get(String hostName)
        {
            var rmService = ReplayManagerService.GetService(hostName);
            // The same GET command is used without the out parameter here; the error goes to the
            // shared errorMessage field, so concurrent callers can overwrite each other's message.
            var result = CommandResult.GetCommandResult(rmService, OBJECT_TYPE, "GET", null, null);
            if (result.IsErrored)
            {
                errorMessage = result.ErrorMessage;
            }
            else
            {
                // Only the first VERSION element is used; the loop returns on its first pass and
                // falls through only when there is none.
                foreach (XmlNodeList nodeList in result.GetChildNodes(OBJECT_TYPE))
                {
                    return new RMVersion(nodeList, ReplayManagerService.GetHostTypeLookup(hostName));
                }
                // An empty result with no error still returns null, with this message set.
                errorMessage = "Requested object type not found in command results.";
            }
            return null;
        }
        /// <summary>
        /// Reports the error through the out parameter instead of the shared field, and always
        /// assigns it, using an empty string on success.
        /// </summary>
        internal static RMVersion GetBeforeAuthorization(ReplayManagerService rmService, out String errorMessage)
        {
            var result = CommandResult.GetCommandResult(rmService, OBJECT_TYPE, "GET", null, null);
            if (result.IsErrored)
            {                
                errorMessage = result.ErrorMessage;
            }
            else
            {
                foreach (XmlNodeList nodeList in result.GetChildNodes(OBJECT_TYPE))
                {
                    errorMessage = String.Empty;
                    // Host type is looked up by the service's own host name, so it matches the
                    // connection that answered.
                    return new RMVersion(nodeList, ReplayManagerService.GetHostTypeLookup(rmService.HostName));
                }
                errorMessage = "Requested object type not found in command results.";
            }            
            return null;
        }        
        /// <summary>
        /// Gets key attributes list.
        /// </summary>
        /// <returns>Key attributes</returns>
        /// <remarks>RMVersion has no key attributes.</remarks>
        protected override List<String> GetKeyAttributes() { return new List<string>(0); }
        
        /// <summary>
        /// Gets Replay Manager Service Major version number.
        /// </summary>
        public int Major { get { return GetAttributeInt(ATTR_Major); } }

        /// <summary>
        /// Gets Replay Manager Service Minor version number.
        /// </summary>
        public int Minor { get { return GetAttributeInt(ATTR_Minor); } }

        /// <summary>
        /// Gets Replay Manager Service Build number.
        /// </summary>
        public int Build { get { return GetAttributeInt(ATTR_Build); } }

        /// <summary>
        /// Gets Replay Manager Service Revision number.
        /// </summary>
        public int Revision { get { return GetAttributeInt(ATTR_Revision); } }

        /// <summary>
        /// Gets Replay Manager Service Version object.
        /// </summary>
        public Version Version { get { return new Version(Major, Minor, Build, Revision); } }

        /// <summary>
        /// Gets Replay Manager Service host type: Windows, Virtual, or Unknown.
        /// </summary>
        public ReplayManagerServiceHostType HostType { get { return _hostType; } }

        /// <summary>
        /// Gets the indicator specifying the Windows version.
        /// </summary>
        /// <returns>
        ///   The indicator.
        /// </returns>
        public WinOSVersionTypes GetWindowsVersion()
        {
            // The name is searched for "Windows" ignoring case, and a non-empty name without it
            // counts as not Windows. An empty name goes on to the version checks.
            var hostOsName = GetAttributeString(ATTR_HostOsName);
            if (!String.IsNullOrEmpty(hostOsName) && hostOsName.IndexOf("Windows", StringComparison.InvariantCultureIgnoreCase) < 0)
                return WinOSVersionTypes.NotWindows;
            
            // The ladder is the same as the static overload, only reading the host attributes
            // instead of a Version argument.
            if (HostMajor == 10)
                return WinOSVersionTypes.Windows2016;
            if (HostMajor == 6 && HostMinor == 3)
                return WinOSVersionTypes.Windows2012R2;
            if (HostMajor == 6 && HostMinor == 2)
                return WinOSVersionTypes.Windows2012;
            if (HostMajor == 6 && HostMinor == 1)
                return WinOSVersionTypes.Windows2008R2;
            if (HostMajor == 6 && HostMinor == 0)
                return WinOSVersionTypes.Windows2008;
            if (HostMajor == 5 && HostMinor == 2)
                return WinOSVersionTypes.Windows2003;

            return WinOSVersionTypes.Unknown;
        }

        /// <summary>
        /// Gets the Windows OS version hosting the Replay Manager Service.
        /// </summary>
        public WinOSVersionTypes WinOSVersion { get { return GetWindowsVersion(); } }

        /// <summary>
        /// Gets Host OS Major version number.
        /// </summary>
        public int HostMajor { get { return GetAttributeInt(ATTR_HostMajor); } }

        /// <summary>
        /// Gets Host OS Minor version number.
        /// </summary>
        public int HostMinor { get { return GetAttributeInt(ATTR_HostMinor); } }

        /// <summary>
        /// Gets Host OS Build number.
        /// </summary>
        public int HostBuild { get { return GetAttributeInt(ATTR_HostBuild); } }

        /// <summary>
        /// Gets Host OS Revision number.
        /// </summary>
        public int HostRevision { get { return GetAttributeInt(ATTR_HostRevision); } }

        /// <summary>
        /// Gets Host OS Version String.
        /// </summary>
        public String HostOsVersionString { get { return GetAttributeString(ATTR_HostOsName); } }

        /// <summary>
        /// Gets Host OS Version object.
        /// </summary>
        public Version HostVersion { get { return new Version(HostMajor, HostMinor, HostBuild, HostRevision); } }

        /// <summary>
        /// Gets Host Version String.
        /// </summary>
        public String HostVersionString { get { return String.Join(".", GetAttributeString(ATTR_HostMajor), GetAttributeString(ATTR_HostMinor), GetAttributeString(ATTR_HostBuild), GetAttributeString(ATTR_HostRevision)); } }

        /// <summary>
        /// Gets the latest(maximum) API version supported by the server.
        /// </summary>
        public int ApiVersion
        {
            get
            {
                // The array is read once here because each read of ApiVersions parses the
                // attribute again.
                var versions = ApiVersions;
                switch (versions.Length)
                {
                    case 0:
                        // No parseable version gives 0, which CompareClientServerApiVersions then
                        // treats as an older server.
                        return 0;
                    case 1:
                        return versions[0];
                    default:
                        // ApiVersions is already sorted, so Max gives the same value as the last
                        // element.
                        return versions.Max();
                }
            }
        }

        /// <summary>
        /// Gets the list of API versions supported by the server.
        /// </summary>
        public int[] ApiVersions
        {
            get
            {
                // The attribute is a comma list, for example "4,6,5", which gives [4,5,6] and an
                // ApiVersion of 6.
                var parts = GetAttributeString(ATTR_ApiVersion).Split(',');
                var result = new List<int>(parts.Length);

                foreach (var part in parts)
                {
                    int v;
                    // Items that fail to parse, such as empty ones from ",," or a trailing comma,
                    // are dropped silently. Duplicates are kept.
                    if (int.TryParse(part, out v))
                        result.Add(v);
                }

                result.Sort();
                return result.ToArray();
            }
        }

        /// <summary>
        /// Checks if API version supported by server is compatible with this client.
        /// </summary>
        public Boolean IsClientSupported()
        {
            // Each use of ApiVersions parses the attribute again, and the getter never returns
            // null.
            if (ApiVersions == null || ApiVersions.Length == 0)
                return false;

            if (ApiVersions.Contains(ClientApiVersion)) 
                return true;

            // The client list holds only ClientApiVersion, so this step finds nothing beyond the
            // Contains check above; it would matter only if the list gained more entries.
            var intersection = ApiVersions.Intersect(ClientSupportedApiVersions).ToList();
            return intersection.Count > 0;
        }

        /// <summary>
        /// Compares client static API version to servers list of supported compatible 
        /// API versions. The resulting difference indicates whether the server or the 
        /// client needs to be upgraded, or if the two are compatible.
        /// </summary>
        /// <returns>
        /// Returns the enumerated difference between the client and server.
        /// </returns>
        public ClientServerVersionDifferences CompareClientServerApiVersions()
        {
            try
            {
                // Only the server's highest version is compared. A server listing 5 and 7 gives
                // ClientIsOlder even though it does not list 6.
                return ApiVersion == ClientApiVersion ? ClientServerVersionDifferences.SameVersion
                    : ApiVersion < ClientApiVersion ? ClientServerVersionDifferences.ServerIsOlder
                    : ClientServerVersionDifferences.ClientIsOlder;
            }
            catch(Exception ex)
            {
                // Any failure while reading the attributes gives Unknown instead of throwing to
                // the caller.
                Logger.WriteLog("Error while comparing versions: {0}", ex);
                return ClientServerVersionDifferences.Unknown;
            }
        }

        /// <summary>
        /// Gets whether the version of the Replay Manager Service supports 
        /// a volume resync command.
        /// </summary>
        public Boolean SupportsResync
        {       
            get
            {
                // Only Windows hosts at 6.1 or higher pass; VMware and unknown host types never
                // support resync.
                if (_hostType != ReplayManagerServiceHostType.Windows)
                    return false;

                // A missing host major reads as 0 and is treated as unsupported.
                if (HostMajor == 0)
                    return false;

                return HostMajor > 6 || 
                    (HostMajor == 6 && HostMinor >= 1);     
            }
        }

        /// <summary>
        /// Gets whether the version of the Replay Manager Service supports 
        /// a volume unexpose command.
        /// </summary>
        public Boolean? SupportsUnexpose
        {
            get
            {
                // Null means "cannot tell" and is kept apart from false. It occurs when the host
                // version or host type is unknown.
                if (HostMajor == 0 || _hostType == ReplayManagerServiceHostType.Unknown)
                    return null;

                // && binds tighter than ||, so VMware is supported at any version and Windows
                // needs major 6 or more.
                return _hostType == ReplayManagerServiceHostType.Windows && HostMajor >= 6 || _hostType == ReplayManagerServiceHostType.VMware;
            }
        }

        /// <summary>
        /// Gets whether this server can do transport to specified server considering OS version requirements.
        /// </summary>
        public Boolean IsTransportSupported(RMVersion target, out string reason)
        {
            if (target == null) throw new ArgumentNullException("target");

            // The order of checks sets which reason is reported: OS type first, then OS version,
            // then API compatibility.
            var isWinHost = IsWindowsBestCheck();
            var isWinTarget = target.IsWindowsBestCheck();
            if(isWinTarget == null || isWinHost == null)
            {
                reason = "Host operating system type cannot be determined.";
                return false;
            }
            if(!isWinTarget.Value || !isWinHost.Value)
            {
                reason = "Transport is only supported between Microsoft Windows servers";
                return false;
            }
            // An unknown major on either side skips the version floor, matching the static
            // overload.
            if (target.HostMajor > 0 && HostMajor > 0)
            {                
                var minTransportVersion = new Version(6, 1); // no 2008/VMWare expose and transport
                if (HostVersion < minTransportVersion || target.HostVersion < minTransportVersion)
                {
                    reason = "Transport is not supported to/from operating systems older than Windows Server 2008 R2.";
                    return false;
                }
            }
            // This fails when either side lacks the client's API version, even if both sides share
            // some other version.
            if(!IsClientSupported() ||
                !target.IsClientSupported())
            {
                reason = String.Format("The destination server is running {0} version of Replay Manager and is not compatible.\r\nPlease upgrade Replay Manager Service and try transport again.",
                    ApiVersion > target.ApiVersion ? "an older" : "a newer");
                return false;
            }
            reason = null;
            return true;
        }

        /// <summary>
        /// Returns true when the host is Windows, false when it is VMware, and null when the type
        /// cannot be told.
        /// </summary>
        private Boolean? IsWindowsBestCheck()
        {
            switch (HostType)
            {
                case ReplayManagerServiceHostType.Windows: return true;
                case ReplayManagerServiceHostType.VMware: return false;
                // An unknown host type falls back to a case-insensitive search for "WINDOWS" in
                // the OS name, and gives null rather than false when it is absent.
                case ReplayManagerServiceHostType.Unknown: // possibly older server, compare os name
                default:
                    if (HostOsVersionString.IndexOf("WINDOWS", StringComparison.InvariantCultureIgnoreCase) >= 0)
                        return true;
                    break;
            }
            return null;
        }

        /// <summary>
        /// Gets string representation of version.
        /// </summary>
        /// <returns>Version string</returns>
        /// <remarks>Use HostVersionString  to get formatted version number of the host OS.</remarks>
        public override String ToString()
        {
            // Gives the service version, not the host OS; HostVersionString holds the host OS
            // version.
            return String.Format("{0}.{1}.{2}.{3}", Major, Minor, Build, Revision);
        }        
    }
}
