/*
 * Implements a PowerShell cmdlet that lists the connected VMware host's datastores. It checks the
 * server type, fetches the existing datastores, checks the shared ReplayManagerObject error text,
 * then copies each name and data center into a new list.
 */
using System.Collections.Generic;
using System.Management.Automation;
using ReplayManagerAPI;
using ReplayManagerAPI.Server;
using ReplayManagerPSSnapin.Objects;

namespace ReplayManagerPSSnapin.Commands.Extension
{
    [Cmdlet(VerbsCommon.Get, "RMVMwareDatastoreInfo")]
    internal class VMwareDatastoreInfoGet : CommandBase
    {
        protected override void ProcessRecordInternal()
        {
            // Non-VMware servers get an error record plus a false output, so the caller still
            // receives a value.
            if (!IsValidServerType(new[] { ReplayManagerServiceHostType.VMware }))
            {
                WriteErrorMessage("InvalidOperation", ErrorCategory.InvalidOperation, null, "DataStoreInfo is specific to VMware.  Please use Get-HostPath and New-HostPath instead.");
                WriteObject(false);
                return;
            }

            var queryListOfDatastores = new List<VMwareDataStoreInfo>();

            var listBasedOnHostInfo = RMVMwareApplianceInfo.GetExistingDatastores(rmHost);
            
            // The fetch reports failure through this shared message rather than an exception, and
            // on failure nothing is written.
            if (ReplayManagerObject.ErrorMessage.Length > 0)
            {
                WriteErrorMessage("VMwareHostResultError", ErrorCategory.InvalidResult, null, "Error getting VMware Datastore Info. {0}", ReplayManagerObject.ErrorMessage);
                return;
            }

            //Iterate to make sure TSPSConverter gets called, do not return PS-private object.
            foreach (var datastore in listBasedOnHostInfo)
            {
                var queryvMwareDataStore = new VMwareDataStoreInfo(datastore.DatastoreName, datastore.DataCenter);
                queryListOfDatastores.Add(queryvMwareDataStore);
            }
            // WriteObject without its enumerate flag sends the list as one pipeline object.
            WriteObject(queryListOfDatastores);
        }
    }
}
