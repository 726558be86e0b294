/*
 * Answers the VERSION object with a single XML element. It gives the four parts of this assembly's
 * version, the host operating system's version string and its four numeric parts, and the fixed
 * list of client API versions. It is the one command that RMService.XmlCmd lets through without an
 * authorization key.
 */
using System;
using System.Reflection;
using System.Text;
using System.Xml;
using ReplayManagerCommon.Utils;
using ReplayManagerRequestor.RequestHandlers;

namespace ReplayManagerService.RequestHandlers
{
    /// <summary>
    /// Handles the "VERSION" object: the service's version, the host's operating system version
    /// and the client API versions the service answers. Clients ask for it before they log in.
    /// </summary>
    class VersionCommandHandler : CommandHandler
    {
        /// <summary>Client API versions this service answers, comma separated.</summary>
        private const string SUPPORTED_API_VERSIONS = "6";

        public VersionCommandHandler(XmlDocument request)
            : base(request)
        {
        }

        public override string ProcessRequestInternal(string action)
        {
            // Only GET is defined, so any other name makes Enum.Parse throw before the switch is
            // reached.
            VersionCommandEnum cmd = (VersionCommandEnum)Enum.Parse(typeof(VersionCommandEnum), action);
            switch (cmd)
            {
                case VersionCommandEnum.GET:
                    // GetExecutingAssembly returns the assembly that holds this handler's code, so
                    // Major through Revision are that assembly's version.
                    Version version = Assembly.GetExecutingAssembly().GetName().Version;
                    Version hostVersion = Environment.OSVersion.Version;
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat("<{0}>", "VERSION");
                    XmlUtil.AddXmlNode(sb, "Major", version.Major);
                    XmlUtil.AddXmlNode(sb, "Minor", version.Minor);
                    XmlUtil.AddXmlNode(sb, "Build", version.Build);
                    XmlUtil.AddXmlNode(sb, "Revision", version.Revision);
                    // HostName holds the readable OS version string, and HostMajor through
                    // HostRevision are the numeric parts of the same OS version.
                    XmlUtil.AddXmlNode(sb, "HostName", Environment.OSVersion.VersionString);
                    XmlUtil.AddXmlNode(sb, "HostMajor", hostVersion.Major);
                    XmlUtil.AddXmlNode(sb, "HostMinor", hostVersion.Minor);
                    XmlUtil.AddXmlNode(sb, "HostBuild", hostVersion.Build);
                    XmlUtil.AddXmlNode(sb, "HostRevision", hostVersion.Revision);
                    // The constant text is sent as it stands, so clients read it as a
                    // comma-separated list even when it holds one number.
                    XmlUtil.AddXmlNode(sb, "ApiVersion", SUPPORTED_API_VERSIONS);
                    sb.AppendFormat("</{0}>", "VERSION");
                    return sb.ToString();

                default:
                    throw new Exception("Command request action is not defined for this version of Replay Manager.");
            }
        }

        protected override Type GetActionEnumType()
        {
            return typeof(VersionCommandEnum);
        }

        protected override string GetObjectType()
        {
            return "VERSION";
        }
    }
}
