/*
 * Answers RESTOREPOINT commands for Hyper-V by parsing the action into RestorePointCommandEnum and
 * dispatching to the matching operation of AppRestorePointBaseCommandHandler. Like
 * BackupSetCommandHandler, it takes its extension from RMSHyperVPlugin.instance. It also overrides
 * CheckFilter, so a Components node passes when any of its pipe-separated names equals the filter
 * value.
 */
using System;
using System.Xml;
using Galnoren.Common.Logging;
using ReplayManager.Data.Model;
using ReplayManagerRequestor.RequestHandlers;
using ReplayManagerCommon.Common;
using ReplayManagerCommon.VSS;
using RMSHyperV.HyperVInfo;
using MsStorLib.VSS.Interfaces;
using ReplayManagerRequestor.Common;

namespace RMSHyperV.RequestHandlers
{
    /// <summary>
    /// Created  5/12/2011 Updated for Hyper-V 5/24/2011
    /// Note: It is important that any methods that deal with BackupCategory and BackupTechnology
    ///        use the information passed in the command.  Use the default information only if the
    ///        information in the command is missing (NULL)
    /// </summary>
    internal class RestorePointCommandHandler : AppRestorePointBaseCommandHandler
    {
        /// <summary>
        /// Returned by GetObjectType as the name of the command object this handler serves.
        /// </summary>
        const String OBJECT_TYPE = "RESTOREPOINT";

        #region Constructors

        /// <summary>
        /// The extension is null if no RMSHyperVPlugin has been constructed yet.
        /// </summary>
        public RestorePointCommandHandler(XmlDocument request)
            : base(request) { @extension = RMSHyperVPlugin.instance; }
        #endregion

        protected override Type GetActionEnumType()
        {
            return typeof(RestorePointCommandEnum);
        }

        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }


        public override string ProcessRequestInternal(string action)
        {
            // Enum.Parse is case-sensitive and throws for an action name not in
            // RestorePointCommandEnum; a defined name without a case returns an empty string.
            switch ((RestorePointCommandEnum)Enum.Parse(typeof(RestorePointCommandEnum), action))
            {
                case RestorePointCommandEnum.GETBULK:
                    return GetBulk();
                case RestorePointCommandEnum.GETREPORT:
                    return GetReport();
                case RestorePointCommandEnum.RESTORE:
                    return DoRestore();
                case RestorePointCommandEnum.REMOVE:
                    return Remove();
                case RestorePointCommandEnum.SET:
                    return Set();
                case RestorePointCommandEnum.EXPOSE:
                    return Expose();
                case RestorePointCommandEnum.UNEXPOSE:
                    return Unexpose();
                case RestorePointCommandEnum.IMPORT:
                    return Import();
                case RestorePointCommandEnum.RESYNC:
                    return Resync();
                case RestorePointCommandEnum.REMOVEENTRY:
                    return RemoveEntry();
                case RestorePointCommandEnum.CREATECOPY:
                    return CreateCopy();
                case RestorePointCommandEnum.GETBCD:
                    return GetBackupComponentDoc();
                case RestorePointCommandEnum.GETWMD:
                    return GetWriterMetadataDoc();
                case RestorePointCommandEnum.MASK:
                    return Mask();
                default:
                    return string.Empty;
            }
        }

        protected override bool CheckFilter(XmlNode node)
        {
            // Nodes other than Components, matched in any case, fall through to the base filter.
            if (string.Compare(node.Name, "Components", true) != 0)
                return base.CheckFilter(node);

            // The filter dictionary is keyed by the upper-cased node name, so if there is no
            // "COMPONENTS" entry the node passes.
            if (filter.ContainsKey(node.Name.ToUpper()))
            {
                // Example: filter "host-b" against text "Host-A|HOST-B" passes on the second part,
                // ignoring case; against "Host-A" no part matches and the node is rejected.
                string[] values = node.InnerText.Split(new char[] { '|' });
                bool found = false;
                foreach (string value in values)
                {
                    if (string.Compare(filter[node.Name.ToUpper()], value, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                    return false;
            }
            return true;
        }
    }
}
