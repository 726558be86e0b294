/*
 * Handles restore-point requests for the Exchange plugin by parsing the action into a command and
 * routing it to operations inherited from the application restore-point base handler. The class
 * supplies the RESTOREPOINT object type and the action enum. Its Components filter accepts a node
 * whose pipe-separated list contains the filter value.
 */
using System;
using System.Xml;
using Galnoren.Common.Logging;
using ReplayManager.Data.Model;
using ReplayManagerRequestor.Common;
using ReplayManagerRequestor.RequestHandlers;
using ReplayManagerVerifyLib;
using ReplayManagerCommon;
using ReplayManagerCommon.Utils;
using RMSExchange.Util;
using ReplayManagerRequestor.RequestHandlers.Async;

namespace RMSExchange.RequestHandlers
{
    class RestorePointCommandHandler : AppRestorePointBaseCommandHandler
    {
        
        /// <summary>
        /// Returned by GetObjectType; it matches the RESTOREPOINT name HandlerFactory uses to
        /// create this handler.
        /// </summary>
        private const string OBJECT_TYPE = "RESTOREPOINT";

        public RestorePointCommandHandler(XmlDocument request)
            : base(request)
        {
            this.extension = RMSExchangePlugin.instance;
        }

        protected override Type GetActionEnumType()
        {
            return typeof(RestorePointCommandEnum);
        }

        protected override string GetObjectType()
        {
            return RestorePointCommandHandler.OBJECT_TYPE;
        }

        /// <summary>
        /// The filter value must equal one '|'-separated entry ignoring case, so 'DB1|DB2' with
        /// filter 'db1' passes. Without a COMPONENTS filter key the node passes, and other nodes go
        /// to the base check.
        /// </summary>
        protected override bool CheckFilter(XmlNode node)
        {
            if (String.Compare(node.Name, "Components", true) == 0)
            {
                if (filter.ContainsKey(node.Name.ToUpper()))
                {
                    string[] components = node.InnerText.Split('|');
                    bool found = false;
                    foreach (string component in components)
                    {
                        if (String.Compare(filter[node.Name.ToUpper()], component, StringComparison.InvariantCultureIgnoreCase) == 0)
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
            else
            {
                return base.CheckFilter(node);
            }
            return true;
        }

        public override string ProcessRequestInternal(string action)
        {
			// An action name outside RestorePointCommandEnum makes Enum.Parse throw
			// ArgumentException. Members with no case fall to the default and return an empty
			// string.
			RestorePointCommandEnum commandAction = (RestorePointCommandEnum)Enum.Parse(typeof(RestorePointCommandEnum), action);
			switch (commandAction)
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
					return this.Set();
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
					// Masking is done entirely by the base class's Mask implementation.
					return base.Mask();
				default:
					return string.Empty;
			}
        }
    }
}
