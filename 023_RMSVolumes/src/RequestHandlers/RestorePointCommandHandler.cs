/*
 * Handles restore point requests for volumes. An action string is parsed into
 * RestorePointCommandEnum and sent to the matching operation of the base handler; RESTOREPOINT is
 * reported as the object type. The base filter is adapted so that a Components value matches any
 * one of the pipe-separated component names stored on a node. The extension comes from the static
 * instance that RMSLocalVolumes sets.
 */
using System;


using System.Xml;
using ReplayManagerCommon.Utils;
using Galnoren.Common.Logging;
using ReplayManagerRequestor.RequestHandlers;
using ReplayManagerCommon.Common;
using ReplayManagerRequestor.Common;
using ReplayManager.Data.Model;
using ReplayManagerCommon.Cluster;

namespace RMSVolumes.RequestHandlers
{
    internal class RestorePointCommandHandler : RestorePointBaseCommandHandler
    {
        #region Constant fields
        /// <summary>
        /// Matches the RESTOREPOINT name that HandlerFactory uses to pick this handler.
        /// </summary>
        private const string OBJECT_TYPE = "RESTOREPOINT";
        #endregion

        #region Constructor
        public RestorePointCommandHandler(XmlDocument request) : base(request) 
        {
            // Null unless RMSLocalVolumes was constructed first.
            extension = RMSLocalVolumes.instance;
        }
        #endregion Constructor

        #region Private Properties
        protected override Type GetActionEnumType()
        {
            return typeof(RestorePointCommandEnum);
        }

        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }
        #endregion Private Properties

        #region Public Methods
        public override string ProcessRequestInternal(string action)
        {
            // Enum.Parse is case-sensitive and throws ArgumentException for unknown names, so a
            // bad action never reaches the switch.
            RestorePointCommandEnum cmdEnum = (RestorePointCommandEnum)Enum.Parse(typeof(RestorePointCommandEnum), action);

            switch(cmdEnum)
            {
                case RestorePointCommandEnum.GETBULK:
                    return GetBulk();
                case RestorePointCommandEnum.GETREPORT:
                    return GetReport();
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
            }
            // Reached only when a numeric action string parses to a value that no member names.
            return String.Empty;
        }

        /// <summary>
        /// Follows the same rule as the backup set handler. A Components node is rejected only when
        /// a filter entry exists and matches none of its pipe-separated parts, ignoring case.
        /// Example: filter "E:\" against "C:\|E:\" passes, and against "C:\" fails. Other nodes use
        /// the base rule.
        /// </summary>
        protected override bool CheckFilter(System.Xml.XmlNode node)
        {
            if (String.Compare(node.Name, "Components", true) != 0)
            {
                return base.CheckFilter(node);
            }
            else
            {
                // Filter keys are stored in upper case, so the node name is upper-cased before
                // lookup.
                if (filter.ContainsKey(node.Name.ToUpper()))
                {
                    string[] vals = node.InnerText.Split('|');
                    bool found = false;
                    foreach (string val in vals)
                    {
                        if (String.Compare(filter[node.Name.ToUpper()], val, StringComparison.InvariantCultureIgnoreCase) == 0)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        #endregion Public Methods
    }
}
