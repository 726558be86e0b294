/*
 * Creates the request handler for a command object name. COMPONENTINFO, BACKUPSET and RESTOREPOINT
 * each get their handler built around the request XML, and any other name yields null.
 */
using System;
using Galnoren.Common.Logging;
using ReplayManagerRequestor.RequestHandlers;
using System.Xml;

namespace RMSExchange.RequestHandlers
{
    public class HandlerFactory : IHandlerFactory
    {
        public CommandHandler GetCommandHandler(string cmdObject, XmlDocument xml)
        {
            CommandHandler cmdHandler = null;

            // Enum.IsDefined is case-sensitive and keeps Enum.Parse from throwing. Names outside
            // the enum return null without a log entry, while enum members with no case here are
            // logged.
            if (Enum.IsDefined(typeof(CommandObjectEnum), cmdObject))
            {
                CommandObjectEnum commandObject = (CommandObjectEnum)Enum.Parse(typeof(CommandObjectEnum), cmdObject);
                switch (commandObject)
                {
                    case CommandObjectEnum.COMPONENTINFO:
                        cmdHandler = new ComponentCommandHandler(xml);
                        break;
                    case CommandObjectEnum.BACKUPSET:
                        cmdHandler = new BackupSetCommandHandler(xml);
                        break;
                    case CommandObjectEnum.RESTOREPOINT:
                        cmdHandler = new RestorePointCommandHandler(xml);
                        break;
                    default:
                        Logger.WriteLog("Unrecognized command type: {0}", cmdObject);
                        break;
                }
            }

            return cmdHandler;
        }
    }
}
