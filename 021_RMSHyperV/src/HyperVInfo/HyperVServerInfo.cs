/*
 * Builds a picture of a Hyper-V host through WMI. InitVMInfo first calls IsServiceAvailable to
 * find a running virtual system management service and record its host and service names. It then
 * lists every other Msvm_ComputerSystem, fills each machine's guest details from the key-value
 * exchange data, sorts the list by name and links each machine to the Hyper-V VSS writer component
 * and host volumes it belongs to. IsVMRunning is the running test for both the service and the
 * guests. Every method catches and logs its own exceptions, so callers get partial or default
 * results instead of errors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using HyperVStandIn.Management;
using System.Xml;
using System.Xml.XPath;
using Galnoren.Common.Logging;
using ReplayManagerCommon.Utils;

namespace RMSHyperV.HyperVInfo
{    
    /// <summary>
    /// Virtuual server instance information
    /// </summary>
    public class HyperVServerInfo
    {
        /// <summary>
        /// Static, so it is shared across all instances and calls. IsServiceAvailable resets it to
        /// false on entry and uses it both as its found flag and as its return value.
        /// </summary>
        private static bool serviceAvailable;
        private string name = string.Empty;        
        private string serviceName = string.Empty;
        /// <summary>
        /// Filled and then sorted by InitVMInfo. The VirtualMachines getter returns this same list,
        /// so changes made through it show up in the object.
        /// </summary>
        private List<HyperVMachineInfo> vmMachines = new List<HyperVMachineInfo>(0);


        /// <summary>
        /// Hidden initializer
        /// </summary>
        private HyperVServerInfo()
        {
        }

        /// <summary>
        /// Name of Virtual Management Service Object (WMI object)
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// Name of Virtual Management Service Object (WMI object)
        /// </summary>
        public string ServiceName
        {
            get { return serviceName; }
        }

        /// <summary>
        /// List of virtual system we are going to back up
        /// </summary>
        public List<HyperVMachineInfo> VirtualMachines
        {
            get { return vmMachines; }
        }

        /// <summary>
        /// Checks if Virtual Management Service Object (WMI object) is available
        /// </summary>
        /// <param name="hyperV">server information object that receives the service names</param>
        /// <returns>true/false if VMSVC is available</returns>
        public static bool IsServiceAvailable(HyperVServerInfo hyperV)
        {
            // Only the first service instance whose OperationalStatus contains 2 writes Name and
            // ServiceName into hyperV. Later instances are skipped, but each is still disposed by
            // the using below. If none is running, or the query throws, hyperV keeps its empty
            // strings and false is returned.
            serviceAvailable = false;

            try
            {
                using (ManagementObjectSearcher query1 =
                            new ManagementObjectSearcher(HyperVWmiHelper.Instance.GetNewManagementScope(),
                                                         new ObjectQuery(
                                                             "SELECT SystemName, Name, OperationalStatus, CreationClassName, SystemCreationClassName FROM Msvm_VirtualSystemManagementService")))
                {
                    using (ManagementObjectCollection wmiServiceManager = query1.Get())
                    {
                        foreach (ManagementObject vmsvcMachine in wmiServiceManager)
                        {
                            using (vmsvcMachine)
                            {
                                if (!serviceAvailable)
                                {
                                    if (IsVMRunning(vmsvcMachine))
                                    {
                                        // SystemName is the host computer's name. InitVMInfo
                                        // compares machine Names against it to leave the host's
                                        // own entry out of the machine list.
                                        hyperV.name = (string)vmsvcMachine["SystemName"];
                                        hyperV.serviceName = (string)vmsvcMachine["Name"];
                                        serviceAvailable = true;
                                    }    
                                }
                            }
                        }
                    }
                }


            }
            catch(Exception ex)
            {
                Logger.WriteLog("Exception in IsServiceAvailable : {0}", ex.ToString());
            }

            return serviceAvailable;
        }

        /// <summary>
        /// Check if virtual machine is running
        /// </summary>
        /// <param name="vm">Virtual machine</param>
        /// <returns>true/false if VM is running</returns>
        internal static bool IsVMRunning(ManagementObject vm)
        {
            // Becomes true as soon as any OperationalStatus entry equals 2, the code
            // WMIOperatingStatus maps to OK. For example, {3, 2} gives true and {10} gives false.
            // A missing property or one that is not a ushort[] throws inside the try, which is
            // logged and gives false.
            Boolean running = false;

            try
            {
                foreach (ushort status in (ushort[])vm["OperationalStatus"])
                {
                    if (status == 2)
                    {
                        running = true;
                        break;
                    }
                }
            }
            catch(Exception ex)
            {
                Logger.WriteLog("Exception in IsVMRunning : {0}", ex.ToString());
            }


            return running;
        }

        /// <summary>
        /// Retrieves the VM Info, including the status, the VM guest OS name, DNS
        /// </summary>
        /// <param name="vmMachine">WMI Object that contains the virtual machine</param>
        /// <param name="vmInfo">virtual machine information object</param>
        internal static void GetVirtualSystemInfo(ManagementObject vmMachine, HyperVMachineInfo vmInfo)
        {
            try
            {
                // For a guest that is not running, vmInfo keeps whatever values it had and only
                // the log line below records the skip.
                if(HyperVServerInfo.IsVMRunning(vmMachine))
                {
                    using (ManagementObjectCollection queryCollection = vmMachine.GetRelated("Msvm_KvpExchangeComponent"))
                    {
                        // More than one exchange component is only logged. All of them are
                        // processed, so a later component overwrites fields set by an earlier one.
                        if (queryCollection.Count != 1)
                        {
                            Logger.WriteLog("Instances of Msvm_KvpExchangeComponent found : [{0}]", queryCollection.Count);
                        }
                        
                        foreach (ManagementObject mObj in queryCollection)
                        {
                            using (mObj)
                            {
                                // Each item is parsed as its own XML INSTANCE holding a Name
                                // property and a Data property. It is then checked against each of
                                // the four names below, so an item sets only the field that
                                // matches its Name value.
                                foreach (string msg in (string[]) mObj["GuestIntrinsicExchangeItems"])
                                {
                                    XmlDocument docInfo = new XmlDocument();
                                    docInfo.LoadXml(msg);
                                    // Example: an item whose Name VALUE is OSName and whose Data
                                    // VALUE is "Windows Server" fails this check, passes the
                                    // OSName check below, and sets MachineOSName to "Windows
                                    // Server".
                                    XmlNodeList nodeLst = docInfo.SelectNodes("/INSTANCE/PROPERTY[@NAME='Name']/VALUE[child::text() = 'FullyQualifiedDomainName']");
                                    if (nodeLst != null && nodeLst.Count != 0)
                                    {                                          
                                        nodeLst = docInfo.SelectNodes("/INSTANCE/PROPERTY[@NAME='Data']/VALUE/child::text()");
                                        // When the Data property has no text, the field is set to
                                        // an empty string rather than left as it was.
                                        vmInfo.MachineDNSName = nodeLst != null && nodeLst.Count != 0 ? (nodeLst[0]).Value : string.Empty;                                     
                                    }

                                    nodeLst = docInfo.SelectNodes("/INSTANCE/PROPERTY[@NAME='Name']/VALUE[child::text() = 'OSName']");
                                    if (nodeLst != null && nodeLst.Count != 0)
                                    {
                                        nodeLst = docInfo.SelectNodes("/INSTANCE/PROPERTY[@NAME='Data']/VALUE/child::text()");
                                        vmInfo.MachineOSName = nodeLst != null && nodeLst.Count != 0 ? (nodeLst[0]).Value : string.Empty;
                                    }

                                    nodeLst = docInfo.SelectNodes("/INSTANCE/PROPERTY[@NAME='Name']/VALUE[child::text() = 'OSVersion']");
                                    if (nodeLst != null && nodeLst.Count != 0)
                                    {
                                        nodeLst = docInfo.SelectNodes("/INSTANCE/PROPERTY[@NAME='Data']/VALUE/child::text()");
                                        vmInfo.MachineOSVersion = nodeLst != null && nodeLst.Count != 0 ? (nodeLst[0]).Value : string.Empty;
                                    }

                                    nodeLst = docInfo.SelectNodes("/INSTANCE/PROPERTY[@NAME='Name']/VALUE[child::text() = 'CSDVersion']");
                                    if (nodeLst != null && nodeLst.Count != 0)
                                    {
                                        nodeLst = docInfo.SelectNodes("/INSTANCE/PROPERTY[@NAME='Data']/VALUE/child::text()");
                                        vmInfo.MachineSPLevel = nodeLst != null && nodeLst.Count != 0 ? (nodeLst[0]).Value : string.Empty;
                                        
                                    }
                                }
                            }
                        }
                        // Returning here keeps the not-running log line from being written for a
                        // running guest, even when no exchange component was returned.
                        return;
                    }
                }
                Logger.WriteLog("Unable to retrieve virtual machine DNS name. VM {0} is not in running state", (string)vmMachine["ElementName"]);
            }
            catch (Exception ex)
            {
                // A parse or cast failure stops processing of the remaining items. Fields already
                // set keep their new values.
                Logger.WriteLog("Exception in GetVirtualSystemDNS : {0}", ex.ToString());
            }
        }

        /// <summary>
        /// Initializes VM Info
        /// </summary>
        /// <returns>VM Info</returns>        
        internal static HyperVServerInfo InitVMInfo(bool loadDiskInfo = true)
        {
            //populate a dictionay of all volumes on the host
            VolumeUtilEx volumes = null;
            // With loadDiskInfo false the host volume lookup is never built, volumes stays null,
            // and no machine gets MachineVolumes entries.
            if (loadDiskInfo)
            {
                volumes = VolumeUtilEx.CreateVolumeInfo();
            }
            HyperVServerInfo hyperV = new HyperVServerInfo();
            try
            {
                // If no running management service is found, the object is returned with empty
                // names and an empty machine list.
                if (IsServiceAvailable(hyperV))
                {
                    // The host's own computer system is excluded by requiring Name to differ from
                    // the service's SystemName. That name is escaped so a quote or backslash in it
                    // cannot end the WQL string literal.
                    using (ManagementObjectSearcher query1 =
                            new ManagementObjectSearcher(HyperVWmiHelper.Instance.GetNewManagementScope(),
                                                         new ObjectQuery("SELECT ElementName, Name, OperationalStatus, CreationClassName FROM Msvm_ComputerSystem WHERE Name <> '" + HyperVWmiHelper.EscapeWqlString(hyperV.Name) + "'")))
                    {
                        using (ManagementObjectCollection wmiVirtualSystem = query1.Get())
                        {
                            foreach (ManagementObject vmsMachine in wmiVirtualSystem)
                            {
                                using (vmsMachine)
                                {   
                                    HyperVMachineInfo vmMachineInfo = new HyperVMachineInfo();
                                    vmMachineInfo.MachineName = (string)vmsMachine["ElementName"];
                                    vmMachineInfo.MachineID = (string)vmsMachine["Name"];
                                    // Only the first OperationalStatus code is kept. An empty
                                    // array throws here; the outer catch logs it and the
                                    // enumeration stops, leaving a partial list that is neither
                                    // sorted nor matched to VSS components.
                                    vmMachineInfo.MachineStatus = ((ushort[])vmsMachine["OperationalStatus"])[0];
                                    GetVirtualSystemInfo(vmsMachine, vmMachineInfo);                                
                                    hyperV.VirtualMachines.Add(vmMachineInfo);
                                }
                            }
                        }
                    }

                    // The sort uses the culture-sensitive String.Compare on MachineName, with null
                    // names first. It runs before the VSS matching, and that matching does not
                    // depend on list order.
                    hyperV.VirtualMachines.Sort(new HyperVMachineSorter());

                    ReplayManagerRequestor.VSSRequestor vssRequestor = new ReplayManagerRequestor.VSSRequestor();                
                    // Components are matched to machines by comparing component Name to MachineID,
                    // ignoring case. Because of the break below, each component marks at most one
                    // machine, the first that matches.
                    foreach (ReplayManagerCommon.VSS.VssComponent component in vssRequestor.GetWriterComponents("Microsoft Hyper-V VSS Writer"))
                    {
                        // Note here that we're using ID instead of Caption!!
                        foreach (HyperVMachineInfo machine in hyperV.VirtualMachines)
                        {
                            if (String.Compare(component.Name, machine.MachineID, true) == 0)
                            {
                                //its probably more of a description than a caption
                                machine.MachineBackup = component.Caption;

                                // Affected volume ids that have no entry in the host lookup are
                                // skipped.
                                if (loadDiskInfo && volumes != null)
                                {
                                    foreach (String diskId in component.AffectedVolumes)
                                    {
                                        // Volume names are upper-cased to match the keys of the
                                        // host volume lookup. A share (\\server\share) is no volume here.
                                        if (volumes.GetVolumeByName(diskId.ToUpper()) != null)
                                            machine.MachineVolumes.Add(volumes.GetVolumeByName(diskId.ToUpper()));
                                    }                                                                                                              
                                }

                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Exception in InitVMInfo: {0}", ex.ToString());
            }

            // The object is returned even after an exception, so callers never get null. It may
            // hold only a partial list.
            return hyperV;
        }


        /// <summary>
        /// Logs the summary values instead of returning them. It takes the first management service
        /// and the first settings object linked to vmMachine through Msvm_SettingsDefineState. It
        /// passes that object's path and the requested codes to the service's GetSummaryInformation
        /// method, then logs the fields for codes 0, 1, 2 and 4.
        /// </summary>
        internal static void GetSummaryInformation(ManagementObject vmMachine, UInt32[] requestedInformation)
        {
            // Obtain in-parameters for the method
            try
            {
                using (ManagementObjectSearcher query1 =
                            new ManagementObjectSearcher(HyperVWmiHelper.Instance.GetNewManagementScope(),
                                                 new ObjectQuery("select * from Msvm_VirtualSystemManagementService")))
                {
                    using (ManagementObjectCollection mgmtService = query1.Get())
                    {
                        ManagementObject systemService = null;
                        // Only the first service instance is used; the loop breaks at once.
                        foreach (ManagementObject mo in mgmtService)
                        {
                            systemService = mo;
                            break;
                        }

                        if (systemService == null)
                        {
                            Logger.WriteLog("Failed to get system device object");
                            return;
                        }

                        // Obtain virtual system setting data
                        ManagementObject virtualSystemSettingData = null;
                        // Settings objects after the first are disposed straight away. The first
                        // is kept and disposed by the using block below. If no settings object is
                        // related, reading its Path throws, and the outer catch logs it.
                        using (ManagementObjectCollection moc2 = vmMachine.GetRelated("Msvm_VirtualSystemSettingData", "Msvm_SettingsDefineState", null, null, "SettingData", "ManagedElement", false, null))
                        {
                            foreach (ManagementObject vssd in moc2)
                            {
                                if (virtualSystemSettingData == null)
                                {
                                    virtualSystemSettingData = vssd;
                                }
                                else
                                {
                                    vssd.Dispose();
                                }
                            }
                        }


                        using (virtualSystemSettingData)
                        {
                            // Convert System.Path to string[]
                            string[] vssdPath = new string[] {virtualSystemSettingData.Path.Path};


                            using (
                                ManagementBaseObject inParams = systemService.GetMethodParameters("GetSummaryInformation")
                                )
                            {
                                inParams["SettingData"] = vssdPath;
                                inParams["RequestedInformation"] = requestedInformation;


                                // Only a Completed return value leads to logging the values. Any
                                // other code, including a started job, goes to the failure log
                                // line.
                                using (ManagementBaseObject outParams = systemService.InvokeMethod("GetSummaryInformation", inParams, null))
                                {
                                    // Obtain return status
                                    if ((UInt32)((ReturnCode)outParams["ReturnValue"]) == (UInt32)ReturnCode.Completed)
                                    {
                                        Logger.WriteLog("Summary information was retrieved successfully for VM {0}", (string)vmMachine["ElementName"]);
                                        foreach (ManagementBaseObject info in (ManagementBaseObject[])outParams["SummaryInformation"])
                                        {
                                            // For each returned summary object, every requested
                                            // code chooses which property is logged, so the logged
                                            // order follows requestedInformation. Codes not in the
                                            // switch are ignored.
                                            foreach (UInt32 requestedInfo in requestedInformation)
                                            {
                                                switch (requestedInfo)
                                                {
                                                    case 0:
                                                        Logger.WriteLog("\n\tName: {0}", info["Name"].ToString());
                                                        break;

                                                    case 3:
                                                        break; // Not supported

                                                    case 1:
                                                        Logger.WriteLog("\tElement Name: {0}", info["ElementName"].ToString());
                                                        break;

                                                    case 2:
                                                        Logger.WriteLog("\tCreation Time: {0}", info["CreationTime"].ToString());
                                                        break;

                                                    case 4:
                                                        Logger.WriteLog("\tNumber of Processors: {0}", info["NumberofProcessors"].ToString());
                                                        break;

                                                    case 106:
                                                        break; // not supported
                                                }
                                            }
                                        }
                                    }
                                    else
                                        Logger.WriteLog("Failed to retrieve virtual system summary information");
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Logger.WriteLog("Exception in GetSummaryInformation : {0}", ex.ToString());
            }
        }

    }
}
