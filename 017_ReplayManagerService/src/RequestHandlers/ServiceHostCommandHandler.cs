/*
 * Answers the SERVICEHOST questions about the machine the service runs on. ProcessRequestInternal
 * parses the action name and branches on it. The three path actions share GetFullPath for the
 * required FullPath argument, and CREATEPATH and GETPATHINFO both answer through FormatPathInfo.
 * GETDRIVELETTERS passes its work to the asynchronous processor instead of answering directly.
 * Errors are raised as exceptions, not returned in the XML.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using ReplayManagerCommon.Common;
using ReplayManagerCommon.Utils;
using ReplayManagerRequestor.RequestHandlers;
using ReplayManagerRequestor.RequestHandlers.Async;

namespace ReplayManagerService.RequestHandlers
{
    /// <summary>
    /// Handles the "SERVICEHOST" object: questions about the machine the service runs on (provider
    /// configuration, free drive letters, folders used as mount paths).
    /// </summary>
    class ServiceHostCommandHandler : CommandHandler
    {
        public ServiceHostCommandHandler(XmlDocument request)
            : base(request)
        {
        }

        public override string ProcessRequestInternal(string action)
        {
            // Enum.Parse is case-sensitive and throws ArgumentException for an unknown name. A
            // numeric string such as "9" parses to an undefined value and falls through to
            // default.
            ServiceHostCommandEnum cmd = (ServiceHostCommandEnum)Enum.Parse(typeof(ServiceHostCommandEnum), action);
            switch (cmd)
            {
                case ServiceHostCommandEnum.CHECKPROVCONFIG:
                    // The provider takes the Storage Centers it snapshots from the settings.
                    if (XmlConfig.EnumerateSystems().Count == 0)
                        throw new Exception("No Storage Center is configured for the Replay Manager provider.");
                    return "<Success>1</Success>";

                case ServiceHostCommandEnum.GETDRIVELETTERS:
                    // Answers with what SubmitNewProcess returns for the
                    // AvailableDrivesGetProcess, not with the drive letters themselves.
                    return AsyncCommandProcessor.GetInstance().SubmitNewProcess(new AvailableDrivesGetProcess());

                case ServiceHostCommandEnum.GETPATHINFO:
                    return FormatPathInfo(GetFullPath());

                case ServiceHostCommandEnum.CREATEPATH:
                    // CreateDirectory also creates any missing parent folders and does nothing
                    // when the folder already exists, so FormatPathInfo's existence check then
                    // passes.
                    string path = GetFullPath();
                    Directory.CreateDirectory(path);
                    return FormatPathInfo(path);

                case ServiceHostCommandEnum.ISVALIDMOUNTPATH:
                    // An unsuitable path gives 0 here instead of an exception.
                    return string.Format("<Success>{0}</Success>", IsValidMountPath(GetFullPath()) ? 1 : 0);

                default:
                    throw new Exception("Command request action is not defined for this version of Replay Manager.");
            }
        }

        private string GetFullPath()
        {
            Dictionary<string, string> args = GetArguments();
            // A missing key and an empty value are both refused, so callers get a non-empty path.
            if (!args.ContainsKey("FullPath") || string.IsNullOrEmpty(args["FullPath"]))
                throw new Exception("FullPath parameter not provided");
            return args["FullPath"];
        }

        /// <summary>
        /// A mount path must be an existing, empty folder that is not itself a volume root.
        /// </summary>
        private static bool IsValidMountPath(string path)
        {
            if (!Directory.Exists(path))
                return false;
            if (Directory.EnumerateFileSystemEntries(path).Any())
                return false;
            DirectoryInfo info = new DirectoryInfo(path);
            // A root such as C:\ or / has no parent, so it is refused even when it is otherwise
            // valid.
            return info.Parent != null;
        }

        private static string FormatPathInfo(string path)
        {
            DirectoryInfo info = new DirectoryInfo(path);
            if (!info.Exists)
                throw new Exception(string.Format("The path '{0}' does not exist.", path));

            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("<{0}>", "PATHINFO");
            XmlUtil.AddXmlNode(sb, "Name", info.Name);
            XmlUtil.AddXmlNode(sb, "FullPath", info.FullName);
            // Only direct children are listed, by name and joined with '|'. Files a.txt and b.log
            // give "a.txt|b.log", and a folder with no files gives an empty element.
            XmlUtil.AddXmlNode(sb, "Files", string.Join("|", info.GetFiles().Select(f => f.Name).ToArray()));
            XmlUtil.AddXmlNode(sb, "Subdirectories", string.Join("|", info.GetDirectories().Select(d => d.Name).ToArray()));
            sb.AppendFormat("</{0}>", "PATHINFO");
            return sb.ToString();
        }

        protected override Type GetActionEnumType()
        {
            return typeof(ServiceHostCommandEnum);
        }

        protected override string GetObjectType()
        {
            return "SERVICEHOST";
        }
    }
}
