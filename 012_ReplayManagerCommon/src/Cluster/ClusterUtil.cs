/*
 * Answers whether this machine is a failover cluster node, and whether given disks, SQL network
 * names, Exchange System Attendant instances and virtual machines are currently owned by this
 * node. It also reads and changes virtual machine resource state. Every query first calls
 * IsClustered, which caches its answer in two static fields for the rest of the process, then
 * walks the resource list returned by ClusterApi and compares each resource's Owner with
 * Environment.MachineName, ignoring case. Most failures are logged and turned into a boolean
 * result rather than rethrown.
 */
using System;
using System.Collections.Generic;
using System.ServiceProcess;

using ReplayManagerAPI;
using Galnoren.Common.Logging;
using ReplayManagerCommon.Utils;


namespace ReplayManagerCommon.Cluster
{
    public class ClusterUtil
    {
        /// <summary>
        /// Used by the two-argument ChangeResourceOnlineState overload, and also when a caller
        /// passes a timeout of zero or less.
        /// </summary>
        const int DEFAULT_TIMEOUT = 600;

        /// <summary>
        /// The two flags form a process-wide cache: once hasBeenChecked is set, IsClustered returns
        /// isClustered without checking services or the cluster API again, so the answer can't
        /// change until the process restarts.
        /// </summary>
        static private bool hasBeenChecked = false;
        static private bool isClustered = false;
        /// <summary>
        /// Makes a cheap local test first: the cluster API is only consulted when a service named
        /// clussvc (compared case-insensitively) is installed on this machine.
        /// </summary>
        static public bool IsClustered()
        {
            if (hasBeenChecked)
            {
                return isClustered;
            }

            bool result = false;

            try
            {
                ServiceController[] services = ServiceController.GetServices();

                foreach (ServiceController sc in services)
                {
                    if (String.Compare(sc.ServiceName, "clussvc", true) == 0)
                    {
                        result = true;
                        break;
                    }
                }
                if (result)
                {
                    // Only reached when clussvc was found. If this call throws, result is still
                    // true, so the catch block sees a clustered machine and the cached answer
                    // stays true.
                    result = ClusterApi.IsClustered(true);
                }
            }
            catch (Exception e)
            {
                // The warning is only written when the cluster service exists and the app domain
                // has that exact friendly name; in every other case the exception is just logged.
                if (result && AppDomain.CurrentDomain.FriendlyName == "ReplayManagerService.exe")
                {
                    //if we got to this point then the cluster is there, but this service can't communicate with it for some reason.
                    Logger.WriteEventWarning("This server appears to be clustered but Replay Manager is unable to communicate with the " +
                                    "cluster service. This is most likely due to the Replay Manager Service not configured to use a cluster-wide " +
                                    "service account. " +
                                    "Please update the account in the Log On tab of the Replay Manager Service properties and restart the service.\r\n\r\n" +
                                    "This error could also be a temporary communication failure due to services being stopped or cluster nodes " +
                                    "restarting. If this problem persists contact Copilot Services for assistance.");
                }
                else
                {
                    Logger.WriteLog("System does not appear to be clustered: [{0}]", e.Message);
                }
            }

            // Reached both after success and after an exception, so a failed check is cached as
            // well and is never retried.
            return SetCheckResult(result);
        }

        static private bool SetCheckResult(bool clustered)
        {
            hasBeenChecked = true;
            isClustered = clustered;
            return isClustered;
        }

        /// <summary>
        /// Passing cachedVolumeInfo lets callers that check many disks reuse one volume list
        /// instead of querying the cluster for each disk.
        /// </summary>
        static public bool IsVolumeResourceLocal(DiskInfoClass diskInfo, List<ClusterVolumeInfo> cachedVolumeInfo = null)
        {
            // On a machine that is not clustered, every volume counts as local.
            if (!IsClustered())
                return true;

            try
            {
                List<ClusterVolumeInfo> volumeInfo = cachedVolumeInfo != null ? cachedVolumeInfo : ClusterApi.GetClusterVolumeInfo();

                foreach (ClusterVolumeInfo info in volumeInfo)
                {
                    // MBR disks must match disk number and signature, while GPT disks match on the
                    // disk GUID alone. For example, an MBR disk 2 whose signature matches a volume
                    // entry that reports disk 3 is not treated as the same disk.
                    if ((diskInfo.DiskNumber == info.DiskNumber && diskInfo.DiskPartitionStyle == DiskInfoClass.PartitionStyleEnum.MBR && diskInfo.DiskSignature == info.DiskSignature) ||
                        (diskInfo.DiskPartitionStyle == DiskInfoClass.PartitionStyleEnum.GPT && diskInfo.DiskGuid == info.DiskGuid))
                    {
                        Logger.WriteLog("Clustered disk device [{0}] active on node [{1}]", diskInfo.DiskDeviceID, info.Owner);
                        // The method only returns false when a matching volume is owned by another
                        // node. No match, a match owned here, or an exception all fall through to
                        // return true.
                        if (String.Compare(info.Owner, Environment.MachineName, true) != 0)
                            return false;
                        else
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.WriteLog("Exception on clustered disk device [{0}], exception [{1}]", diskInfo.DiskDeviceID, e.ToString());
            }

            return true;
        }

        /// <summary>
        /// The logical path is compared with the Name property of Network Name resources. Unlike
        /// the volume check, a name that matches no resource returns false.
        /// </summary>
        static public bool IsSQLResourceLocal(string componentLogicalPath)
        {
            if (!IsClustered())
                return true;

            try
            {
                List<ClusterResourceInfo> resInfo = ClusterApi.GetResourceInfo();

                foreach (ClusterResourceInfo info in resInfo)
                {
                    // ContainsKey is checked before indexing so that resources without a Name
                    // property are skipped instead of throwing KeyNotFoundException.
                    if (info.Type == "Network Name" &&
                        info.StringProperties.ContainsKey("Name") &&
                        String.Compare(info.StringProperties["Name"], componentLogicalPath, true) == 0)
                    {
                        Logger.WriteLog("Clustered SQL Virt Server [{0}] active on node [{1}]", componentLogicalPath, info.Owner);
                        if (String.Compare(info.Owner, Environment.MachineName, true) != 0)
                            return false;
                        else
                            return true;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.WriteLog("Exception on clustered SQL Server, exception [{0}]", e.ToString());
            }

            // Reached when no matching network name was found or the lookup threw, so either case
            // is treated as not local.
            return false;
        }

        static public bool IsExchangeResourceLocal(string serverName)
        {
            if (!IsClustered())
                return true;

            try
            {
                List<ClusterResourceInfo> resInfo = ClusterApi.GetResourceInfo();

                foreach (ClusterResourceInfo info in resInfo)
                {
                    // System attendant resource has separate name and network name properties. If this resource
                    // type has migrated to a new Exchange type that doesn't include a separate network name
                    // property then modify this code significantly. (2016-07-27)
                    if (info.Type == "Microsoft Exchange System Attendant" && String.Compare(info.Owner, Environment.MachineName, true) == 0)
                    {
                        // With no server name there is nothing to match, so the first System
                        // Attendant owned by this node is accepted.
                        if (String.IsNullOrEmpty(serverName))
                        {
                            Logger.WriteLog("Exchange system attendant is active on this node. Required instance name not available.");
                            return true;
                        }
                        else if (info.StringProperties.ContainsKey("NetworkName") && String.Compare(info.StringProperties["NetworkName"], serverName, true) == 0)
                        {
                            Logger.WriteLog("Exchange instance '{0}' is active on this node.", serverName);
                            return true;
                        }
                    }
                }
                
                Logger.WriteLog("Exchange System Attendant not found or not active on this node.");
            }
            catch (Exception e)
            {
                Logger.WriteLog("Exception on clustered Exchange, exception [{0}]", e.ToString());
            }

            return false;
        }

        /// <summary>
        /// Finds the Virtual Machine resource whose VmID property equals componentID, ignoring
        /// case, and reports whether this node owns it.
        /// </summary>
        static public bool IsHyperVResourceLocal(string componentID)
        {
            if (!IsClustered())
                return true;

            try
            {
                List<ClusterResourceInfo> resInfo = ClusterApi.GetResourceInfo();

                foreach (ClusterResourceInfo info in resInfo)
                {
                    if (info.Type == "Virtual Machine" &&
                        info.StringProperties.ContainsKey("VmID") &&
                        String.Compare(info.StringProperties["VmID"], componentID, true) == 0)
                    {
                        Logger.WriteLog("Clustered Virtual Machine [{0}] is active on node [{1}]", componentID, info.Owner);
                        if (String.Compare(info.Owner, Environment.MachineName, true) != 0)
                            return false;

                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.WriteLog("Exception on clustered Virtual Machine, exception [{0}]", e.ToString());
            }

            // Written both when no resource matched and after an exception, because the catch
            // block also falls through to here.
            Logger.WriteEventWarning("Hyper-V is clustered but cluster resource for {0} could not be found. Check clustered virtual machine configuration.", componentID);

            return false;
        }

        /// <summary>
        /// Unlike the locality checks, this returns false when the machine is not clustered. It
        /// returns true only after it has copied the owner, name and state of the matching Virtual
        /// Machine resource into vmStatus.
        /// </summary>
        static public bool GetHyperVResourceStatus(ReplayManagerCommon.Common.VirtualMachine vmStatus)
        {
            if (!IsClustered())
                return false;

            try
            {
                List<ClusterResourceInfo> resInfo = ClusterApi.GetResourceInfo();

                foreach (ClusterResourceInfo info in resInfo)
                {
                    if (info.Type == "Virtual Machine" &&
                        info.StringProperties.ContainsKey("VmID") &&
                        String.Compare(info.StringProperties["VmID"], vmStatus.VMId, true) == 0)
                    {
                        vmStatus.VMClustered = true;
                        vmStatus.VMNode = info.Owner;
                        vmStatus.VMName = info.Name;
                        vmStatus.VMStatus = info.State;

                        // The configuration resource is looked up separately by the same VmID. If
                        // none exists, VMConfigStatus keeps whatever value the caller's object
                        // already held.
                        foreach (ClusterResourceInfo resourceInfo in resInfo)
                        {
                            if (resourceInfo.Type == "Virtual Machine Configuration" &&
                                resourceInfo.StringProperties.ContainsKey("VmID") &&
                                String.Compare(resourceInfo.StringProperties["VmID"], vmStatus.VMId, true) == 0)
                            {
                                vmStatus.VMConfigStatus = resourceInfo.State;
                                break;
                            }
                        }

                        Logger.WriteLog("Clustered Virtual Machine [{0}] is clustered resource", vmStatus.VMId);
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.WriteLog("Exception on clustered Virtual Machine, exception [{0}]", e.ToString());
            }

            return false;
        }

        /// <summary>
        /// This method does not call IsClustered first. If no resource matches vmStatus.VMId, the
        /// loop does nothing and result stays true. The loop does not stop after a match, so every
        /// matching Virtual Machine resource is processed. componentID is used only in log
        /// messages.
        /// </summary>
        static public bool HyperVResourceStatusChange(string componentID, ReplayManagerCommon.Common.VirtualMachine vmStatus, bool bringOnline)
        {
            bool result = true;

            try
            {
                List<ClusterResourceInfo> resInfo = ClusterApi.GetResourceInfo();

                foreach (ClusterResourceInfo info in resInfo)
                {
                    if (info.Type == "Virtual Machine" &&
                        info.StringProperties.ContainsKey("VmID") &&
                        String.Compare(info.StringProperties["VmID"], vmStatus.VMId, true) == 0)
                    {
                        //we only want to take a resource offline if we own it
                        if (!String.Equals(info.Owner, Environment.MachineName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            Logger.WriteLog("Attempt to offline cluster resource that is not owned by this node.");
                            return false;
                        }

                        bool status = true;

                        if (bringOnline)
                        {
                            // When bringing the VM online, the configuration resource is changed
                            // first, before the VM resource. When taking it offline, the order is
                            // reversed, so the configuration is never offline while the VM
                            // resource is still online.
                            foreach (ClusterResourceInfo resourceInfo in resInfo)
                            {
                                if (resourceInfo.Type == "Virtual Machine Configuration" &&
                                    resourceInfo.StringProperties.ContainsKey("VmID") &&
                                    String.Compare(resourceInfo.StringProperties["VmID"], vmStatus.VMId, true) == 0)
                                {
                                    if (ChangeResourceOnlineState(resourceInfo, bringOnline) == false)
                                    {
                                        result = false;
                                        status = false;
                                    }

                                    break;
                                }
                            }
                            // The VM resource itself is only brought back online when the caller
                            // recorded that it was previously Online. A VM that was offline stays
                            // offline, with only its configuration restored.
                            if (vmStatus.VMOldStatus == "Online")
                            {
                                if (ChangeResourceOnlineState(info, bringOnline) == false)
                                {
                                    result = false;
                                    status = false;
                                }
                            }
                            if (status)
                            {
                                Logger.WriteLog("Clustered Virtual Machine [{0}] was brought online", componentID);
                            }
                        }
                        else
                        {
                            // A failure here does not stop the configuration resource from being
                            // taken offline as well; both failures are collected into result and
                            // status.
                            if (ChangeResourceOnlineState(info, bringOnline) == false)
                            {
                                result = false;
                                status = false;
                            }

                            foreach (ClusterResourceInfo resourceInfo in resInfo)
                            {
                                if (resourceInfo.Type == "Virtual Machine Configuration" &&
                                    resourceInfo.StringProperties.ContainsKey("VmID") &&
                                    String.Compare(resourceInfo.StringProperties["VmID"], vmStatus.VMId, true) == 0)
                                {
                                    if (ChangeResourceOnlineState(resourceInfo, bringOnline) == false)
                                    {
                                        result = false;
                                        status = false;
                                    }
                                    break;
                                }
                            }
                            // status only covers this VM, while result collects failures across
                            // the whole call.
                            Logger.WriteLog("Clustered Virtual Machine [{0}] was {1}taken offline", componentID, (status)? "": "not ");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.WriteLog("Exception on clustered Virtual Machine, exception [{0}]", e.ToString());
                // Any exception during the lookup or a state change makes the whole call return
                // false, even if some resources had already changed state.
                return false;
            }

            return result;
        }

        static public bool ChangeResourceOnlineState(ClusterResourceInfo res, bool onlineState)
        {
            return ChangeResourceOnlineState(res, onlineState, DEFAULT_TIMEOUT);
        }

        /// <summary>
        /// Returns false instead of throwing when the cluster API call fails, and logs the
        /// exception as an event warning.
        /// </summary>
        static public bool ChangeResourceOnlineState(ClusterResourceInfo res, bool onlineState, int timeOut)
        {
            string previousOwnerName = res.Owner;

            // A timeout of zero or less falls back to DEFAULT_TIMEOUT, so -5 or 0 becomes 600.
            if(timeOut <= 0)
            {
                timeOut = DEFAULT_TIMEOUT;
            }

            try
            {
                ClusterApi.ChangeResourceOnlineState(res, onlineState, timeOut);
            }
            catch (Exception e)
            {
                Logger.WriteEventWarning("Exception caught during change to online state: {0}", e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Passes the list through from ClusterApi without checking IsClustered or catching
        /// exceptions, so any failure reaches the caller.
        /// </summary>
        public static List<string> GetClusterNodeNames()
        {
            return ClusterApi.GetClusterNodeNames(true);
        }


    }
}
