/*
 * Creates the command handler for a request's object name. COMPONENTINFO, BACKUPSET and
 * RESTOREPOINT each get their own handler built on the request XML, and any other name yields
 * null.
 */
using System;
using System.Xml;

using Galnoren.Common.Logging;
using ReplayManagerRequestor.RequestHandlers;

namespace RMSSqlServer.RequestHandlers
{
    public class HandlerFactory : IHandlerFactory
    {
        public CommandHandler GetCommandHandler(string cmdObject, XmlDocument xml)
        {
            CommandHandler rc = null;

            // Enum.IsDefined with a string is case-sensitive and accepts only member names.
            // "backupset" or "1" therefore return null instead of throwing.
            if (Enum.IsDefined(typeof(CommandObjectEnum), cmdObject))
            {
                CommandObjectEnum cmdEnum = (CommandObjectEnum)Enum.Parse(typeof(CommandObjectEnum), cmdObject);

                switch (cmdEnum)
                {
                    case CommandObjectEnum.COMPONENTINFO:
                        rc = new ComponentCommandHandler(xml);
                        break;

                    case CommandObjectEnum.BACKUPSET:
                        rc = new BackupSetCommandHandler(xml);
                        break;

                    case CommandObjectEnum.RESTOREPOINT:
                        rc = new RestorePointCommandHandler(xml);
                        break;

                    default:
                        Logger.WriteLog("Unrecognized command type: {0}", cmdObject);
                        break;
                }
            }

            return rc;
        }
    }
}
