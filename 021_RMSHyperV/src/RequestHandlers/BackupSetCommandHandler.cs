/*
 * Answers BACKUPSET commands for Hyper-V: ProcessRequestInternal parses the action into
 * BackupSetCommandEnum and hands it to the matching base-class operation. Two overrides adapt the
 * base logic to virtual machines. FillInSelectedComponents turns VM names into components keyed by
 * machine ID, and CheckFilter matches a Components node against a pipe-separated list. The
 * extension comes from the static RMSHyperVPlugin.instance, so the plugin must be constructed
 * before any handler.
 */
using System.Xml;

using ReplayManager.Data.Model;
using ReplayManagerRequestor.RequestHandlers;
using System;
using RMSHyperV.HyperVInfo;
using Galnoren.Common.Logging;
using ReplayManagerCommon.VSS;
using ReplayManagerCommon.Cluster;

namespace RMSHyperV.RequestHandlers
{
    /// <summary>
    /// Created  5/12/2011 Updated for Hyper-V 5/25/2011
    /// Note: It is important that any methods that deal with BackupCategory and ApplicationName
    ///        use the information passed in the command.  Use the default information only if the
    ///        information in the command is missing (NULL)
    /// </summary>
    internal class BackupSetCommandHandler : BackupSetBaseCommandHandler
    {

        /// <summary>
        /// RMSHyperVPlugin.instance is set in the plugin's constructor, so a handler built before
        /// then gets a null extension.
        /// </summary>
        public BackupSetCommandHandler(XmlDocument request)
            : base(request) { @extension = RMSHyperVPlugin.instance;}

        public override string ProcessRequestInternal(string action)
        {
            // Enum.Parse is case-sensitive here and throws ArgumentException for an action not in
            // the enum; enum members without a case return an empty string.
            switch ((BackupSetCommandEnum)Enum.Parse(typeof(BackupSetCommandEnum), action))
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
                default:
                    return string.Empty;
            }
       }

        protected override Type GetActionEnumType()
        {
            return typeof(BackupSetCommandEnum);
        }

        protected override string GetObjectType()
        {
            return "BACKUPSET";
        }

        protected override void FillInSelectedComponents(BackupSet backupSet, string[] components, bool isCopy)
        {
            // Queried once per call, and every requested name is matched against this same list.
            HyperVServerInfo hvServerInfo = HyperVServerInfo.InitVMInfo( false );
            foreach (string component in components)
            {
                bool found = false;
                foreach (HyperVMachineInfo vm in hvServerInfo.VirtualMachines)
                {
                    // Case-insensitive name match, and the first matching VM wins. For example,
                    // "web01" matching VM "WEB01" stores that VM's MachineID as Name and "WEB01"
                    // as DisplayName.
                    if (string.Compare(vm.MachineName, component, true) == 0)
                    {
                        BackupSetComponentInfo c = new BackupSetComponentInfo();
                        c.Name = vm.MachineID;
                        c.DisplayName = vm.MachineName;
                        backupSet.SelectedComponents.Add(c);
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    // For a copy, an unknown name is still kept, with only DisplayName set.
                    // Otherwise the throw leaves any components already added in
                    // SelectedComponents.
                    if (isCopy)
                    {
                        BackupSetComponentInfo c = new BackupSetComponentInfo();
                        c.DisplayName = component;
                        backupSet.SelectedComponents.Add(c);
                    }
                    else
                        throw new Exception(string.Format("Virtual machine '{0}' was not found.", component));
                }
            }
        }

        /// <summary>
        /// This check will look for CLUSTERED VMs.  Remove any cluster VM names that don't exist locally. 
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        protected override bool CheckFilter(XmlNode node)
        {
            // Only a node named Components, in any case, is handled here; every other node uses
            // the base filter.
            if (string.Compare(node.Name, "Components", true) != 0)
                return base.CheckFilter(node);

            if (filter.ContainsKey(node.Name.ToUpper()))
            {
                // The node text holds several names separated by '|', and the node passes if any
                // one equals the filter value, ignoring case. Filter "vm2" against "VM1|VM2"
                // passes; against "VM1" it fails.
                string[] values = node.InnerText.Split(new char[] { '|' });
                bool found = false;
                foreach (string value in values)
                {
                    if (string.Compare(filter[node.Name.ToUpper()], value, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                    return false;
            }
            return true;
        }
    }

}
