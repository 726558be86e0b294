using System;
using System.Xml;

using Galnoren.Common.Logging;
using RMSHyperV.HyperVInfo;
using ReplayManager.Data.Model;
using ReplayManagerCommon.Cluster;
using ReplayManagerRequestor;
using ReplayManagerRequestor.Common;
using ReplayManagerRequestor.RequestHandlers;
using ReplayManagerRequestor.RequestHandlers.Async;
using ReplayManagerCommon;
using ReplayManagerCommon.Utils;
using ReplayManagerCommon.VSS;

namespace RMSHyperV.RequestHandlers
{
    /// <summary>
    /// Created  5/12/2011
    /// Note: It is important that any methods that deal with BackupCategory and BackupTechnology
    ///        use the information passed in the command.  Use the default information only if the
    ///        information in the command is missing (NULL)
    /// </summary>
    public class HandlerFactory : IHandlerFactory
    {
        /// <summary>
        /// Returns null for names that are not defined in CommandObjectEnum or are not handled
        /// below.
        /// </summary>
        public CommandHandler GetCommandHandler(string cmdObject, XmlDocument xml)
        {
            CommandHandler handler = null;
            if (Enum.IsDefined(typeof(CommandObjectEnum), cmdObject))
            {
                // Enum.Parse is case-sensitive, like the IsDefined check before it.
                switch ((CommandObjectEnum)Enum.Parse(typeof(CommandObjectEnum), cmdObject))
                {
                    case CommandObjectEnum.COMPONENTINFO:
                        handler = new ComponentCommandHandler(xml);
                        break;
                    case CommandObjectEnum.BACKUPSET:
                        handler = new BackupSetCommandHandler(xml);
                        break;
                    case CommandObjectEnum.RESTOREPOINT:
                        handler = new RestorePointCommandHandler(xml);
                        break;
                    default:
                        Logger.WriteLog("Unrecognized command type: {0}", cmdObject);
                        break;
                }
            }
            return handler;
        }
    }
}
