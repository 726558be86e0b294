/*
 * Maps the command object name taken from a request to a new handler of the matching type and
 * hands it the whole request document. Each call builds a fresh handler, so handlers hold no state
 * across requests. An unknown name gives null instead of an exception.
 */
using System;
using System.Xml;
using Galnoren.Common.Logging;
using ReplayManagerRequestor.RequestHandlers;
using ReplayManagerRequestor.RequestHandlers.Async;

namespace ReplayManagerService.RequestHandlers
{
    /// <summary>
    /// Creates the command handler for an incoming request.
    /// </summary>
    public class HandlerFactory : IHandlerFactory
    {
        /// <summary>
        /// Get the command handler for the requested command object.
        /// </summary>
        /// <param name="cmdObject">Name of the requested command object.</param>
        /// <param name="xml">The request document.</param>
        /// <returns>The matching command handler, or null if none matches.</returns>
        public CommandHandler GetCommandHandler(string cmdObject, XmlDocument xml)
        {
            CommandHandler commandHandler = null;
            // IsDefined is checked before Parse so that a name outside CommandObjectEnum returns
            // null rather than throwing. With a string argument the match is case-sensitive, so
            // "version" is not accepted for the member VERSION, and a numeric string such as "1"
            // is not treated as a name.
            if (Enum.IsDefined(typeof(CommandObjectEnum), cmdObject))
            {
                CommandObjectEnum commandObject = (CommandObjectEnum)Enum.Parse(typeof(CommandObjectEnum), cmdObject);
                switch (commandObject)
                {
                    case CommandObjectEnum.VERSION:
                        commandHandler = new VersionCommandHandler(xml);
                        break;
                    case CommandObjectEnum.EXTENSION:
                        commandHandler = new ExtensionCommandHandler(xml);
                        break;
                    case CommandObjectEnum.LICENSE:
                        commandHandler = new LicenseCommandHandler(xml);
                        break;
                    case CommandObjectEnum.EMAILSETTINGS:
                        commandHandler = new EmailCommandHandler(xml);
                        break;
                    case CommandObjectEnum.OPTIONS:
                        commandHandler = new OptionsCommandHandler(xml);
                        break;
                    case CommandObjectEnum.STORAGECENTER:
                        commandHandler = new StorageCenterCommandHandler(xml);
                        break;
                    case CommandObjectEnum.ASYNC:
                        commandHandler = new AsyncCommandHandler(xml);
                        break;
                    case CommandObjectEnum.VOLUMEINFO:
                        commandHandler = new VolumeInfoCommandHandler(xml);
                        break;
                    case CommandObjectEnum.VERIFICATIONSETTINGS:
                        commandHandler = new VerificationSettingCommandHandler(xml);
                        break;
                    case CommandObjectEnum.SERVICEHOST:
                        commandHandler = new ServiceHostCommandHandler(xml);
                        break;
                    case CommandObjectEnum.SAVEDCOMPONENTINFO:
                        commandHandler = new SavedComponentInfoCommandHandler(xml);
                        break;
                    case CommandObjectEnum.SERVERTIMEINFO:
                        commandHandler = new ServerTimeCommandHandler(xml);
                        break;
                    case CommandObjectEnum.SERVERSYNC:
                        commandHandler = new ServerSyncCommandHandler(xml);
                        break;
                    case CommandObjectEnum.SETTINGSYNC:
                        commandHandler = new SettingsSyncCommandHandler(xml);
                        break;
                    // Reached only for a defined enum member that has no case here. That case is
                    // logged and returns null, the same result as an undefined name, but an
                    // undefined name is not logged.
                    default:
                        Logger.WriteLog("Unrecognized command type: {0}", cmdObject);
                        break;
                }
            }
            return commandHandler;
        }
    }
}
