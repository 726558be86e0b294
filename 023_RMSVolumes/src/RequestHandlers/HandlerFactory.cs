/*
 * Chooses the command handler for a request's object name. Names defined in CommandObjectEnum get
 * a new handler built around the request XML; any other name returns null. RMSLocalVolumes
 * registers this factory with the command processor under its application name.
 */
using System.Xml;
using ReplayManagerRequestor.RequestHandlers;
using Galnoren.Common.Logging;
using System;

namespace RMSVolumes.RequestHandlers
{
    public class HandlerFactory : IHandlerFactory
    {
        #region IHanderFactory Members
        public CommandHandler GetCommandHandler(string cmdObject, XmlDocument xml)
        {
            CommandHandler handler = null;

            // IsDefined matches names exactly and case-sensitively, so "backupset" returns null
            // without any log entry.
            if (Enum.IsDefined(typeof(CommandObjectEnum), cmdObject))
            {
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

        #endregion
    }

    /// <summary>
    /// Member names must match the object strings in requests exactly; they agree with the
    /// GetObjectType values the handlers return.
    /// </summary>
    public enum CommandObjectEnum
    {
        COMPONENTINFO,
        BACKUPSET,
        RESTOREPOINT,
    }
}
