/*
 * Serves SERVERSYNC requests. SYNCHRONIZE passes a cluster node's name, sync type and timestamp to
 * ClusterSync.AddSyncNode. GETBACKUPSETS and GETRESTOREPOINTS return the records that
 * GetLatestBackupSets or GetLatestRestorePoints yield for a LastModified timestamp, each with its
 * components, formatted by ResultFormatter. Only SYNCHRONIZE checks IsServiceAuthKey here. Each
 * action reads its own arguments through GetArguments and throws when a required one is missing or
 * unparsable.
 */
using ReplayManager.Data.Model;
using ReplayManagerCommon.Utils;
using ReplayManagerRequestor;
using ReplayManagerRequestor.RequestHandlers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

using ReplayManagerAPI; 
using ReplayManagerAPI.Server;
using ReplayManagerService.Communication;

namespace ReplayManagerService.RequestHandlers
{
    class ServerSyncCommandHandler : CommandHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ServerSyncCommandHandler"/> class.
        /// </summary>
        /// <param name="request">The request.</param>
        public ServerSyncCommandHandler(XmlDocument request)
            : base(request)
        {
        }


        /// <summary>
        /// Processes the request.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <returns></returns>
        public override string ProcessRequestInternal(string action)
        {
            ServerSyncCommandEnum cmd = (ServerSyncCommandEnum)Enum.Parse(typeof(ServerSyncCommandEnum), action);
            switch(cmd)
            {
                case ServerSyncCommandEnum.SYNCHRONIZE:
                    // When this is false, the request is refused before any argument is read.
                    if (!Communication.RMServiceHost.IsServiceAuthKey())
                    {
                        throw new Exception("Command request is only between services.  Client usage is blocked.");
                    }
                    return Synchronize();
                case ServerSyncCommandEnum.GETBACKUPSETS:
                    return GetBackupSets();
                case ServerSyncCommandEnum.GETRESTOREPOINTS:
                    return GetRestorePoints();
                default:
                    throw new Exception("Command request action is not defined for this version of Replay Manager.");
            }
        }

        protected override Type GetActionEnumType()
        {
            return typeof(ServerSyncCommandEnum);
        }

        protected override string GetObjectType()
        {
            return "SERVERSYNC";
        }

        private string Synchronize()
        {
            Dictionary<string, string> attribs = GetArguments();
            // All three arguments are checked for presence before any is parsed. The error names
            // the first one missing, in the order ClusterNode, SyncType, LastModified.
            if (!attribs.ContainsKey("ClusterNode"))
            {
                throw new Exception("ClusterNode parameter not provided");
            }

            if (!attribs.ContainsKey("SyncType"))
            {
                throw new Exception("ClusterSyncType parameter not provided");
            }

            if (!attribs.ContainsKey("LastModified"))
            {
                throw new Exception("LastModified parameter not provided");
            }

           

            var node = attribs["ClusterNode"];
            // Int64.Parse throws on a non-numeric timestamp, and Enum.Parse throws on an unknown
            // sync type name. Either one aborts before AddSyncNode.
            var lastModified = Int64.Parse(attribs["LastModified"]);
            var type = (ClusterSyncType)Enum.Parse(typeof(ClusterSyncType), attribs["SyncType"]);

            ClusterSync.AddSyncNode(node, type, lastModified);


            // Success yields an empty reply; failures surface only as exceptions.
            return string.Empty;

        }

        private string GetBackupSets()
        {
            Dictionary<string, string> attribs = GetArguments();

            if (!attribs.ContainsKey("LastModified"))
            {
                throw new Exception("LastModified parameter not provided");
            }

            // long.Parse throws when the value is not a 64-bit integer.
            long lastTimestamp = long.Parse(attribs["LastModified"]);

            StringBuilder sb = new StringBuilder();

            foreach (var backupSet in BackupSet.GetLatestBackupSets(lastTimestamp))
            {
                // Components are loaded with a separate lookup for each backup set.
                IList<BackupSetComponentInfo> components = BackupSetComponentInfo.GetComponentsByBackupSetID(backupSet.BackupSetID);

                // FormatBackupSet writes straight into sb, with nothing added between sets.
                ResultFormatter.FormatBackupSet(sb, backupSet, components);
            }

            return sb.ToString();
        }

        private string GetRestorePoints()
        {
            Dictionary<string, string> attribs = GetArguments();

            if (!attribs.ContainsKey("LastModified"))
            {
                throw new Exception("LastModified parameter not provided");
            }

            long lastTimestamp = long.Parse(attribs["LastModified"]);

            StringBuilder sb = new StringBuilder();
            foreach (var res in RestorePoint.GetLatestRestorePoints(lastTimestamp))
            {
                // Cast converts to the ComponentInfo list that FormatRestorePoint takes, and it
                // throws if an element is not a ComponentInfo.
                IList<ComponentInfo> components = RestorePointComponentInfo.GetComponentsByRestorePointID(res.RestorePointID).Cast<ComponentInfo>().ToList();
                // Unlike backup sets, each restore point comes back as a string and is placed on
                // its own line.
                sb.AppendLine(ResultFormatter.FormatRestorePoint(res, components));
            }

            return sb.ToString();
        }
    }


}
