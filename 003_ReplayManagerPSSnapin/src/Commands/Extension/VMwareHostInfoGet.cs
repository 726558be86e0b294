/*
 * Lists the hosts known to a VMware appliance. It refuses to run unless the connected server is
 * the VMware type, fetches the existing hosts, and converts each into a VMwareHostInfo holding
 * data center, cluster and host name. The whole list is written as one object.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Management.Automation;
using ReplayManagerAPI;
using ReplayManagerAPI.Server;
using ReplayManagerPSSnapin.Objects;

namespace ReplayManagerPSSnapin.Commands.Extension
{
    /// <summary>
    /// Execute a Bulk Get request for VMware host information
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "RMVMwareHostInfo")]
    internal class VMwareHostInfoGet : CommandBase
    {
        /// <summary>
        /// Host info collection
        /// </summary>
        internal Collection<VMwareHostInfo> HostInfos = new Collection<VMwareHostInfo>();

        /// <summary>
        /// The handler for all records.
        /// </summary>
        protected override void ProcessRecordInternal()
        {
            // Only VMware hosts pass; any other type writes the error and a false result.
            if (!IsValidServerType(ReplayManagerServiceHostType.VMware))
            {
                WriteErrorMessage("InvalidOperation", ErrorCategory.InvalidOperation, null, "This cmdlet is not supported on Windows.");
                WriteObject(false);

                return;
            }

            List<VMwareHostInfo> psHostInfos = new List<VMwareHostInfo>();
            List<RMVMwareHostInfo> hostList = RMVMwareApplianceInfo.GetExistingHosts(rmHost);

            // Failure is detected through the shared ErrorMessage text rather than the return
            // value, so any non-empty message stops output.
            if (ReplayManagerObject.ErrorMessage.Length > 0)
            {
                WriteErrorMessage("VMwareHostResultError", ErrorCategory.InvalidResult, null, "Error getting VMware Host Info. {0}", ReplayManagerObject.ErrorMessage);

                return;
            }

            foreach (RMVMwareHostInfo rmHostInfo in hostList)
            {
                // Only data center, cluster and host name are carried over from the API object.
                VMwareHostInfo hostInfo = new VMwareHostInfo(rmHostInfo.DataCenter, rmHostInfo.Cluster, rmHostInfo.HostName);
                psHostInfos.Add(hostInfo);
            }

            // The list is written as a single object rather than one object per host.
            WriteObject(psHostInfos);
        }
    }
}
