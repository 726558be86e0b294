/*
 * Handles backup-set requests for the Exchange plugin. An action string is parsed into a command
 * and routed to operations inherited from the base handler. This class supplies the BACKUPSET
 * object type and the action enum, and overrides two protected hooks. FillInSelectedComponents
 * turns requested component names into entries that use the server's own spelling. CheckFilter
 * lets a Components filter match any one entry of a pipe-separated list.
 */
using System;
using System.Xml;
using Galnoren.Common.Logging;
using ReplayManager.Data.Model;
using ReplayManagerRequestor.Common;
using ReplayManagerRequestor.RequestHandlers;
using ReplayManagerCommon.Utils;
using ReplayManagerCommon;
using RMSExchange.Util;

namespace RMSExchange.RequestHandlers
{
    class BackupSetCommandHandler : BackupSetBaseCommandHandler
    {
        public BackupSetCommandHandler(XmlDocument request)
            : base(request)
        {
            this.extension = RMSExchangePlugin.instance;
        }

        public override string ProcessRequestInternal(string action)
        {
			// Enum.Parse is case-sensitive here and throws ArgumentException for a name that is
			// not a member, so an unknown action fails before the switch.
			BackupSetCommandEnum commandAction = (BackupSetCommandEnum)Enum.Parse(typeof(BackupSetCommandEnum), action);
			switch (commandAction)
			{
				case BackupSetCommandEnum.GET:
					return Get();
				case BackupSetCommandEnum.GETBULK:
					return GetBulk();
				case BackupSetCommandEnum.CREATE:
					return Create();
				case BackupSetCommandEnum.DELETE:
					return Delete();
				case BackupSetCommandEnum.SET:
					return Set();
				case BackupSetCommandEnum.RUN:
					return SubmitBackup();
				case BackupSetCommandEnum.SUSPEND:
					return SuspendSchedule();
				case BackupSetCommandEnum.RESUME:
					return ResumeSchedule();
				case BackupSetCommandEnum.REMOVESCHEDULE:
					return RemoveSchedule();
				case BackupSetCommandEnum.SETSCHEDULE:
					return SetSchedule();
			}

			// Reached only by enum members with no case above; the caller then gets an empty
			// string.
			return string.Empty;
        }

        protected override Type GetActionEnumType()
        {
            return typeof(BackupSetCommandEnum);
        }

        protected override string GetObjectType()
        {
            return "BACKUPSET";
        }

        /// <summary>
        /// Names are matched case-insensitively against mailbox databases (2010/2013 layout) or
        /// storage groups (older layout). For example, a request for 'db1' stores the server's
        /// spelling 'DB1' in Name, DisplayName and Caption, and each entry records the server name
        /// as ServerInstance.
        /// </summary>
        protected override void FillInSelectedComponents(BackupSet backupSet, string[] components, bool isCopy)
        {
			// Find which Exchange Components were checked to be backed up. 
			ExchangeInfo ei = ExchangeInfo.InitExchangeInfo();
			// Without server info no name can be resolved, so the whole selection is rejected.
			if (ei == null)
			{
				throw new Exception("Unable to get Exchange component info");
			}

			foreach (string component in components)
			{
				bool found = false;
				if (ExchangeInfo.IsExchange2010 || ExchangeInfo.IsExchange2013)
				{
					foreach (MailboxStore mdbInfo in ei.MailboxDatabases)
					{
						if (String.Compare(mdbInfo.Name, component, true) == 0)
						{
							backupSet.SelectedComponents.Add(new BackupSetComponentInfo() { Name = mdbInfo.Name, DisplayName = mdbInfo.Name, ServerInstance = ei.Name, Caption = mdbInfo.Name });
							found = true;
							break;
						}
					}
				}
				else
				{
					foreach (ExchStorageGroupInfo sgInfo in ei.StorageGroups)
					{
						if (String.Compare(sgInfo.Name, component, true) == 0)
						{
							backupSet.SelectedComponents.Add(new BackupSetComponentInfo() { Name = sgInfo.Name, DisplayName = sgInfo.Name, ServerInstance = ei.Name, Caption = sgInfo.Name });
							found = true;
							break;
						}
					}
				}

				if (!found)
				{
					// A copy keeps an unmatched name exactly as requested, even if nothing on this
					// server has that name. Any other request stops at the first unknown name, and
					// entries added earlier in the loop stay in SelectedComponents.
					if (isCopy)
					{
						backupSet.SelectedComponents.Add(new BackupSetComponentInfo() { Name = component, DisplayName = component, ServerInstance = ei.Name, Caption = component });
					}
					else
					{
						throw new Exception(string.Format("Exchange {0} '{1}' was not found.", (ExchangeInfo.IsExchange2010 || ExchangeInfo.IsExchange2013) ? "database" : "storage group", component));
					}
				}
			}
        }

        /// <summary>
        /// Only the Components node is handled here. Its text is split on '|', and the node passes
        /// when the COMPONENTS filter value equals any entry ignoring case: text 'DB1|DB2' with
        /// filter 'db2' passes. Without a COMPONENTS key the node passes; other node names go to
        /// the base check.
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
    }
}
