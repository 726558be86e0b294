using System;
using System.Collections.Generic;
using System.Xml;
using Galnoren.Common.Logging;
using ReplayManagerCommon.Common;
using ReplayManagerRequestor.RequestHandlers;

namespace ReplayManagerService.RequestHandlers
{
    /// <summary>
    /// Handles the "SETTINGSYNC" object: another cluster node pushes its changed settings
    /// ("Settings", the settings key as XML) and the names of keys it deleted ("Deleted", joined
    /// with '|'). They are merged into this node's settings and saved without pushing them on.
    /// </summary>
    class SettingsSyncCommandHandler : CommandHandler
    {
        public SettingsSyncCommandHandler(XmlDocument request)
            : base(request)
        {
        }

        public override string ProcessRequestInternal(string action)
        {
            SettingsSyncCommandEnum cmd = (SettingsSyncCommandEnum)Enum.Parse(typeof(SettingsSyncCommandEnum), action);
            switch (cmd)
            {
                case SettingsSyncCommandEnum.SYNCHRONIZE:
                    Dictionary<string, string> args = GetArguments();
                    string settings = args.ContainsKey("Settings") ? args["Settings"] : null;
                    string deleted = args.ContainsKey("Deleted") ? args["Deleted"] : null;
                    string[] keysToRemove = string.IsNullOrEmpty(deleted) ? new string[0] : deleted.Split(new char[] { '|', ';' }, StringSplitOptions.RemoveEmptyEntries);

                    Logger.WriteLog("Applying synchronized settings ({0} keys removed)", keysToRemove.Length);
                    XmlConfig.Apply(settings, keysToRemove);
                    XmlConfig.Save(false);
                    return "<Success>1</Success>";

                default:
                    throw new Exception("Command request action is not defined for this version of Replay Manager.");
            }
        }

        protected override Type GetActionEnumType()
        {
            return typeof(SettingsSyncCommandEnum);
        }

        protected override string GetObjectType()
        {
            return "SETTINGSYNC";
        }
    }
}
