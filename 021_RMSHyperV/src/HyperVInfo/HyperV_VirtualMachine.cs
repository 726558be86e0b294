/*
 * Stands for one Hyper-V virtual machine during a restore: it switches the machine off before the
 * restore and back on afterwards. InitializeVirtualMachine stores the component id as VMId and,
 * for a machine that is not clustered, looks it up in Msvm_ComputerSystem to record VMName and
 * VMStatus. PreRestoreVirtualMachine turns the machine off. PostRestoreVirtualMachine turns it on
 * again only if the status recorded earlier was Online, so InitializeVirtualMachine has to run
 * first. Clustered machines are handed to ClusterUtil instead of WMI, and every method logs an
 * exception and returns false.
 */
using System;
using ReplayManagerCommon.Cluster;
using ReplayManagerCommon.Common;
using ReplayManagerCommon.Utils;
using HyperVStandIn.Management;
using Galnoren.Common.Logging;

namespace RMSHyperV.HyperVInfo
{
    /// <summary>
    /// Marked serializable, so any field added here must also be serializable, or serializing an
    /// instance fails.
    /// </summary>
    [Serializable]
    public class HyperV_VirtualMachine : VirtualMachine
    {           
        public bool InitializeVirtualMachine(string componentId)
        {
            // VMId is set first so it is on the object passed to ClusterUtil and can be used in
            // the queries below.
            VMId = componentId;
            try
            {

                // A true result from the cluster check ends initialization as success without any
                // WMI lookup. On false, a machine marked as clustered returns false without a
                // lookup; otherwise the local query below decides the result.
                if (!ClusterUtil.GetHyperVResourceStatus(this))
                {
                    bool found=false;
                    if (!VMClustered)
                    {
                        using (ManagementObjectSearcher query1 =
                                new ManagementObjectSearcher(HyperVWmiHelper.Instance.GetNewManagementScope(),
                                                             new ObjectQuery("select ElementName, EnabledState, OperationalStatus from Msvm_ComputerSystem WHERE Name = '" + HyperVWmiHelper.EscapeWqlString(VMId.ToUpper()) + "'")))
                        {
                            using (ManagementObjectCollection moc = query1.Get())
                            {
                                foreach (ManagementObject mo in moc)
                                {
                                    using (mo)
                                    {
                                        // Only the first match sets VMName and VMStatus. An
                                        // EnabledState of 2 is recorded as Online and any other
                                        // value as Offline. With no match, both stay unchanged and
                                        // false is returned.
                                        if (!found)
                                        {
                                            VMName = (String)mo["ElementName"];
                                            VMStatus = (ushort)mo["EnabledState"] == 2 ? "Online" : "Offline";
                                            found = true;
                                        }
                                    }
                                }
                            }
                        }
                        
                    }

                    return found;
                }
                return true;

            }
            catch (Exception ex)
            {
                Logger.WriteLog("Virtual Machine resource init failed, exception: {0}", ex);
                return false;
            }
        }

        public bool PreRestoreVirtualMachine()
        {
            try
            {
                // A clustered machine is taken offline through ClusterUtil by passing false; no
                // WMI call is made.
                if (VMClustered)
                {
                    return ClusterUtil.HyperVResourceStatusChange(VMId, this, false);
                }
                else
                {                    
                    // Starts as true, so finding no matching machine, or only one that is already
                    // off, counts as success. With several matches, the outcome of the last one
                    // decides.
                    bool status = true;
                                    
                    ManagementScope scope = HyperVWmiHelper.Instance.GetNewManagementScope();
                    using (ManagementObjectSearcher query1 =
                        new ManagementObjectSearcher(scope,
                                                     new ObjectQuery("SELECT * FROM Msvm_ComputerSystem WHERE Name = '" + HyperVWmiHelper.EscapeWqlString(VMId.ToUpper()) + "'")))
                    {
                        using (ManagementObjectCollection moc = query1.Get())
                        {
                            foreach (ManagementObject vm in moc)
                            {

                                using (vm)
                                {

                                    // if not already off
                                    // turns off the VM
                                    if(!(vm["EnabledState"].ToString() == "3"))
                                    {
                                        using (ManagementBaseObject inParams = vm.GetMethodParameters("RequestStateChange"))
                                        {
                                            inParams["RequestedState"] = 3; // Off
                                            
                                            using (ManagementBaseObject outParams = vm.InvokeMethod("RequestStateChange", inParams, null))
                                            {
                                                if ((ReturnCode)outParams["ReturnValue"] == ReturnCode.MethodParametersCheckedJobStarted) // Started as job.  Monitor job until complete.
                                                {
                                                    // For a started job, the job's outcome, not the
                                                    // immediate return value, sets status. The job is
                                                    // checked in the same scope the query used.
                                                    if (WMIUtil.JobCompleted(outParams, scope))
                                                    {
                                                        Logger.WriteLog("VM [{0}] turned off successfully.", VMName);
                                                        status = true;
                                                    }
                                                    else
                                                    {
                                                        Logger.WriteLog("Failed to turn off virtual system [{0}]", VMName);
                                                        status = false;
                                                    }
                                                }
                                                else if (((UInt32)(ReturnCode)outParams["ReturnValue"]) == (UInt32)ReturnCode.Completed)
                                                {
                                                    Logger.WriteLog("VM [{0}] turned off successfully.", VMName);
                                                    status = true;
                                                }
                                                else
                                                {
                                                    // Any other return code, such as AccessDenied or
                                                    // InvalidState, is logged as its raw value and
                                                    // counts as failure.
                                                    Logger.WriteLog("Failed to turn off virtual system [{0}], error [{1}]", VMName, outParams["ReturnValue"]);
                                                    status = false;
                                                }
                                            }
                                        }   
                                    }
                                }
                            }
                        }
                    }
                    
                    return status;
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Virtual Machine pre-restore failed, exception: {0}", ex.ToString());
                return false;
            }
        }

        public bool PostRestoreVirtualMachine()
        {
            try
            {
                if (VMClustered)
                {
                    // Before ClusterUtil brings the resource online with true, the current status
                    // and config status are copied into the old-status fields.
                    VMOldStatus = VMStatus;
                    VMOldConfigStatus = VMConfigStatus;
                    return ClusterUtil.HyperVResourceStatusChange(VMId, this, true);
                                        
                }
                else
                {
                    // VMStatus holds the value recorded by InitializeVirtualMachine, and
                    // PreRestoreVirtualMachine does not change it. So a machine that was Offline
                    // stays off and the result is true.
                    VMOldStatus = VMStatus;
                    bool status = true;
                    if (VMOldStatus == "Online")
                    {

                        ManagementScope scope = HyperVWmiHelper.Instance.GetNewManagementScope();

                        using (ManagementObjectSearcher query1 =
                            new ManagementObjectSearcher(scope,
                                                         new ObjectQuery("select * from Msvm_ComputerSystem WHERE Name = '" + HyperVWmiHelper.EscapeWqlString(VMId.ToUpper()) + "'")))
                        {
                            using (ManagementObjectCollection moc = query1.Get())
                            {
                                // Every matching machine is sent a start request, and with several
                                // matches the outcome of the last one decides status.
                                foreach (ManagementObject vm in moc)
                                {
                                    using (ManagementBaseObject inParams = vm.GetMethodParameters("RequestStateChange"))
                                    {
                                        inParams["RequestedState"] = 2; //On
                                        using (ManagementBaseObject outParams = vm.InvokeMethod("RequestStateChange", inParams, null))
                                        {
                                            //Started as job
                                            if ((ReturnCode)outParams["ReturnValue"] == ReturnCode.MethodParametersCheckedJobStarted)
                                            {
                                                //probably should have monitored the job in the schedule queues, anyway this will
                                                //block while we wait for the job to complete.
                                                //now we wait for the job to complete here
                                                if (WMIUtil.JobCompleted(outParams, scope))
                                                {
                                                    Logger.WriteLog("VM [{0}] turned on successfully.", VMName);
                                                    status = true;
                                                }
                                                else
                                                {
                                                    Logger.WriteLog("Failed to turn on virtual system [{0}]", VMName);
                                                    status = false;
                                                }
                                            }
                                            else if (((UInt32)(ReturnCode)outParams["ReturnValue"]) == (UInt32)ReturnCode.Completed)
                                            {
                                                Logger.WriteLog("VM [{0}] turned on successfully.", VMName);

                                                status = true;
                                            }
                                            else
                                            {
                                                // Return codes other than Completed or a started job
                                                // count as failure and are logged as their raw
                                                // value.
                                                Logger.WriteLog("Failed to turn on virtual system [{0}], error [{1}]", VMName, outParams["ReturnValue"]);
                                                status = false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    return status;
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Virtual Machine post-restore failed, exception: {0}", ex.ToString());
                return false;
            }
        }
        
    }
}
