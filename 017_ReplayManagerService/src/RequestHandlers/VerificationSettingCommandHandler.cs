/*
 * Reads and writes the verification server settings kept in XmlConfig, and tests whether that
 * server can be reached. ProcessRequestInternal parses the action and passes it to one of four
 * methods. GET and both setters build their answers with the same XML writers. SET therefore
 * echoes the full settings after saving, and SETVERIFYSERVER echoes only the one Storage Center
 * mapping it changed. TESTVERIFYSERVER stores nothing.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using System.Xml;
using ReplayManagerCommon.Common;
using ReplayManagerCommon.Utils;
using ReplayManagerRequestor.RequestHandlers;

namespace ReplayManagerService.RequestHandlers
{
    /// <summary>
    /// Handles the "VERIFICATIONSETTINGS" object: the verification server (host, port, LUN range)
    /// and, per Storage Center, the server the verification volumes are mapped to.
    /// </summary>
    class VerificationSettingCommandHandler : CommandHandler
    {
        /// <summary>
        /// Element name that wraps each Storage Center mapping. GET writes one per configured
        /// system; SETVERIFYSERVER writes only the system it changed.
        /// </summary>
        private const string MAPPINGS = "VERIFICATIONSERVERMAPPINGS";

        public VerificationSettingCommandHandler(XmlDocument request)
            : base(request)
        {
        }

        public override string ProcessRequestInternal(string action)
        {
            // Enum.Parse throws for a name outside the enum. A numeric string parses to an
            // undefined value and reaches default.
            VerificationSettingCommandEnum cmd = (VerificationSettingCommandEnum)Enum.Parse(typeof(VerificationSettingCommandEnum), action);
            switch (cmd)
            {
                case VerificationSettingCommandEnum.GET:
                    return GetSettings();
                case VerificationSettingCommandEnum.SET:
                    return SetSettings();
                case VerificationSettingCommandEnum.SETVERIFYSERVER:
                    return SetVerifyServer();
                case VerificationSettingCommandEnum.TESTVERIFYSERVER:
                    return TestVerifyServer();
                default:
                    throw new Exception("Command request action is not defined for this version of Replay Manager.");
            }
        }

        private string GetSettings()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("<{0}>", "VERIFICATIONSETTINGS");
            XmlUtil.AddXmlNode(sb, "LowMapLUN", XmlConfig.GetVerifyServerLowMapLUN(1));
            XmlUtil.AddXmlNode(sb, "HighMapLUN", XmlConfig.GetVerifyServerHighMapLUN(254));
            XmlUtil.AddXmlNode(sb, "VerificationHost", XmlConfig.GetVerifyServerHost());
            XmlUtil.AddXmlNode(sb, "Port", XmlConfig.GetVerifyServerPort(29176));
            // One mapping element per configured Storage Center follows the port, in
            // EnumerateSystems order. With none configured, the result has no mapping elements.
            foreach (SystemInfo system in XmlConfig.EnumerateSystems())
            {
                FormatMapping(sb, system);
            }
            sb.AppendFormat("</{0}>", "VERIFICATIONSETTINGS");
            return sb.ToString();
        }

        /// <summary>
        /// Stores the verification server values sent (LUN range, host, port).
        /// </summary>
        private string SetSettings()
        {
            // Only the arguments present are changed. Each value is stored in XmlConfig before the
            // next is parsed. If int.Parse throws on a HighMapLUN of "abc", a LowMapLUN sent with
            // it is already set, but Save is never reached.
            Dictionary<string, string> args = GetArguments();
            if (args.ContainsKey("LowMapLUN"))
                XmlConfig.SetVerifyServerLowMapLUN(int.Parse(args["LowMapLUN"]));
            if (args.ContainsKey("HighMapLUN"))
                XmlConfig.SetVerifyServerHighMapLUN(int.Parse(args["HighMapLUN"]));
            if (args.ContainsKey("VerificationHost"))
                XmlConfig.SetVerifyServerHost(args["VerificationHost"]);
            if (args.ContainsKey("Port"))
                XmlConfig.SetVerifyServerPort(int.Parse(args["Port"]));
            XmlConfig.Save();
            // The reply is read back from XmlConfig after saving, so it shows the stored values,
            // not only the ones sent.
            return GetSettings();
        }

        private static void FormatMapping(StringBuilder sb, SystemInfo system)
        {
            sb.AppendFormat("<{0}>", MAPPINGS);
            // SystemSN carries the Ordinal, which is the value SetVerifyServer matches when it
            // looks a system up.
            XmlUtil.AddXmlNode(sb, "SystemSN", system.Ordinal);
            XmlUtil.AddXmlNode(sb, "Host", system.Host);
            XmlUtil.AddXmlNode(sb, "FriendlyName", system.FriendlyName);
            XmlUtil.AddXmlNode(sb, "VerifyServerIndex", system.VerifyIndex);
            XmlUtil.AddXmlNode(sb, "VerifyServerName", system.VerifyName);
            sb.AppendFormat("</{0}>", MAPPINGS);
        }

        private string SetVerifyServer()
        {
            Dictionary<string, string> args = GetArguments();
            if (!args.ContainsKey("SystemSN") || !args.ContainsKey("VerifyServerIndex"))
                throw new Exception("SystemSN and VerifyServerIndex parameters are required.");

            // int.Parse throws on a non-numeric SystemSN. Find takes the first system whose
            // Ordinal matches.
            int systemSN = int.Parse(args["SystemSN"]);
            SystemInfo system = XmlConfig.EnumerateSystems().Find(s => s.Ordinal == systemSN);
            if (system == null)
                throw new Exception(string.Format("Storage Center {0} is not configured.", systemSN));

            // uint.Parse refuses a negative index. Leaving out VerifyServerName stores an empty
            // name, which replaces any earlier one.
            system.VerifyIndex = uint.Parse(args["VerifyServerIndex"]);
            system.VerifyName = args.ContainsKey("VerifyServerName") ? args["VerifyServerName"] : string.Empty;
            // The SystemInfo object feeds the reply, and these calls record the same values in the
            // settings under the serial number before Save.
            XmlConfig.SetVerifyServerIndex(systemSN, system.VerifyIndex);
            XmlConfig.SetVerifyServerName(systemSN, system.VerifyName);
            XmlConfig.Save();

            StringBuilder sb = new StringBuilder();
            FormatMapping(sb, system);
            return sb.ToString();
        }

        /// <summary>
        /// Success 1 when the verification host accepts a connection on the port.
        /// </summary>
        private string TestVerifyServer()
        {
            Dictionary<string, string> args = GetArguments();
            if (!args.ContainsKey("VerificationHost") || !args.ContainsKey("Port"))
                throw new Exception("VerificationHost and Port parameters are required.");

            // The connection attempt waits at most 10 seconds. A timeout, or an attempt that ends
            // with Connected false, throws with the host and port in the message. EndConnect
            // completes the attempt, and disposing the client closes the socket.
            using (TcpClient client = new TcpClient())
            {
                IAsyncResult connect = client.BeginConnect(args["VerificationHost"], int.Parse(args["Port"]), null, null);
                if (!connect.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(10)) || !client.Connected)
                    throw new Exception(string.Format("Unable to connect to the verification server {0} on port {1}.", args["VerificationHost"], args["Port"]));
                client.EndConnect(connect);
            }
            return "<Success>1</Success>";
        }

        protected override Type GetActionEnumType()
        {
            return typeof(VerificationSettingCommandEnum);
        }

        protected override string GetObjectType()
        {
            return "VERIFICATIONSETTINGS";
        }
    }
}
