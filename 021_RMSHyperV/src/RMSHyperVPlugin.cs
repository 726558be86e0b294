using System;
using System.Collections.Generic;
using System.IO;
using HyperVStandIn.Management;
using System.Reflection;
using System.ServiceProcess;
using System.Text;
using System.Threading;

using Galnoren.Common.Logging;
using ReplayManager.Data.Model;
using ReplayManagerCommon;
using ReplayManagerCommon.Common;
using ReplayManagerCommon.Licensing;
using ReplayManagerCommon.Utils;
using ReplayManagerCommon.VSS;
using MsStorLib.VSS.Interfaces;
using ReplayManagerRequestor;
using ReplayManagerRequestor.RequestHandlers;
using ReplayManagerCommon.Cluster;

namespace RMSHyperV
{
    /// <summary>
    /// Hyper-V extension to the snapshot service: reports which VMs are local, lists components and
    /// drives the VM and CSV steps around a restore.
    /// </summary>
    public class RMSHyperVPlugin : ReplayManagerExtension
    {
        #region Definitions
        internal const string ReplayManagerServiceName = "ReplayManager";
        internal const string WriterServiceName = "vmms";
        internal const string WriterDisplayName = "Microsoft Hyper-V VSS Writer";
        internal const string ProductType = "CVHPR";
        internal const string BaseProductType = "CVSSP";
        internal const string ProductDescription = "Replay Manager Extension for Hyper-V";

        internal const string applicationName = "HyperV";
        internal const int applicationId = 3;

        /// <summary>
        /// Set by the constructor so the request handlers can attach to this extension; the last
        /// plug-in constructed wins.
        /// </summary>
        internal static RMSHyperVPlugin instance;

        /// <summary>
        /// Filled by OnBeforePreRestore and emptied by PostRestoreCheck, so one restore at a time
        /// is assumed per instance.
        /// </summary>
        protected List<HyperVInfo.HyperV_VirtualMachine> vmListRestore = new List<HyperVInfo.HyperV_VirtualMachine>(); 
        #endregion

        #region Constructors
        public RMSHyperVPlugin()
        {
            // Handler registration happens only inside the service process, so loading the plug-in
            // elsewhere does not add command handlers.
            if (AppDomain.CurrentDomain.FriendlyName == "ReplayManagerService.exe")
                ReplayManagerRequestor.RequestHandlers.CommandProcessor.RegisterHandlerFactory(RMSHyperVPlugin.applicationName, typeof(RequestHandlers.HandlerFactory));

            instance = this;
            // The license trial record is written on a pool thread, so construction does not wait
            // on license checks.
            ThreadPool.QueueUserWorkItem(IsLicensed);
        }
        #endregion

        #region ReplayManagerExtension Overrides
        #region Properties
        public override string Name
        {
            get { return "Hyper-V"; }
        }

        public override string ApplicationName
        {
            get { return applicationName; }
        }

        public override int ApplicationID
        {
            get { return applicationId; }
        }

        public override string Description
        {
            get { return ProductDescription; }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Determine if the plugin can be used on this system.
        /// </summary>
        /// <returns>Returns True if the PlugIn is available. This normally means that the application provider and VSS writer are installed. This does not test for proper operation.</returns>
        public override bool IsPluginAvailable()
        {
            // Availability depends only on the WMI query succeeding; any exception counts as
            // Hyper-V being absent.
            try
            {
                using (
                    var searcher = new ManagementObjectSearcher(
                        HyperVInfo.HyperVWmiHelper.Instance.GetNewManagementScope(),
                        new ObjectQuery("select * from Msvm_VirtualSystemManagementService")))
                {
                    using (var namespaces = searcher.Get())
                    {
                        foreach (var ns in namespaces)
                        {
                            var dialup = (ManagementObject)ns;
                            return true;
                        }
                    }
                }
                // An empty result still returns true, so a reachable namespace with no management
                // service counts as available.
                return true;
            }
            catch (System.Exception e)
            {
                Galnoren.Common.Logging.Logger.WriteLog("Error detecting Hyper-V: {0}", e.Message);
                return false;
            }
        }

        /// <summary>
        /// Gets a list of VSS Writer names that this PlugIn supports.
        /// </summary>
        public override IList<string> WriterNames
        {
            get { return new List<string>() {WriterDisplayName}; }
        }

        /// <summary>
        /// Determine if the needed components are available and return a list of any missing ones.
        /// Or, if progress is not null return the available components.
        /// </summary>
        /// <param name="neededComponents"></param>
        /// <param name="progress"></param>
        /// <param name="offlineIsOk">If true offlined resources are OK.</param>
        /// <returns></returns>
        public override List<ComponentInfo> CheckForMissingComponents(List<ComponentInfo> neededComponents,
            ReplayManagerRequestor.Common.ServiceProgressReporter progress, bool offlineIsOk)
        {
            // Counts both clustered resources owned by this node and locally found VMs, so the
            // total can reach the count of needed components.
            int found = 0;
            List<ComponentInfo> missingComponents = new List<ComponentInfo>();
            List<ComponentInfo> localVMs = new List<ComponentInfo>();
            HyperVInfo.HyperVServerInfo hvServerInfo = null;

            // A null list leaves nothing to check and returns an empty missing list, so it reads
            // as nothing missing.
            if (neededComponents != null)
            {
                //
                // Filter the needed components to be only the VMs that are local
                //   i.e.  if this is a cluster then we only care about the failover VMs local to this node.
                if (ClusterUtil.IsClustered())
                {
                    // Look at the needed components that are cluster resources.
                    foreach (ComponentInfo compinfo in neededComponents)
                    {
                        // Clustered resources not owned by this node are passed on to the local
                        // WMI check instead of being failed at once.
                        if (!ClusterUtil.IsHyperVResourceLocal(compinfo.Name))
                        {
                            // This VM resource is not on this node
                            localVMs.Add(compinfo);
                            Logger.WriteLog("Warning: Clustered Virtual Machine resource [{0}] is not available on this node.", compinfo.DisplayName);
                        }
                        else
                            found++;
                    }
                }
                else
                    localVMs.AddRange(neededComponents);

                //
                // Check to make sure that all the local VMs are accounted for as well 
                if (localVMs.Count > 0)
                {
                    // get a list of hyperv info on all local VMs
                    hvServerInfo = HyperVInfo.HyperVServerInfo.InitVMInfo(true);

                    // for each needed VM make sure it is local
                    foreach (ComponentInfo compinfo in localVMs)
                    {
                        // Only components that fail both the cluster check and the local check are
                        // reported as missing.
                        if (!IsHyperVMachineLocal(hvServerInfo, compinfo))
                        {
                            Logger.WriteLog("Error: The Virtual Machine resource [{0}] is not available on this node.", compinfo.DisplayName);
                            missingComponents.Add(compinfo);
                        }
                        else
                            found++;
                    }
                }
            }

            Logger.WriteLog("Found [{0}] of [{1}] Components", found, neededComponents == null ? 0 : neededComponents.Count);
            return missingComponents;
        }

        /// <summary>
        /// Determine if any resources are not available on this node.
        /// </summary>
        /// <param name="backupSet"></param>
        /// <returns></returns>
        public override NodeComponentAvailability PreBackupCheckResources(BackupSet backupSet)
        {
            NodeComponentAvailability availability;
            int found = 0;
            List<BackupSetComponentInfo> localVMs = new List<BackupSetComponentInfo>();
            HyperVInfo.HyperVServerInfo hvServerInfo = null;

            // Only SelectedComponents is guarded for null here; the availability test below treats
            // a null list as empty.
            if (backupSet.SelectedComponents != null)
            {
                //
                // Filter the needed components to be only the VMs that are local
                //   i.e.  if this is a cluster then we only care about the failover VMs local to this node.
                if (ClusterUtil.IsClustered())
                {
                    // Look at the needed components that are cluster resources.
                    foreach (BackupSetComponentInfo compinfo in backupSet.SelectedComponents)
                    {
                        if (!ClusterUtil.IsHyperVResourceLocal(compinfo.Name))
                        {
                            // This VM resource is not on this node
                            localVMs.Add(compinfo);
                            Logger.WriteLog("Warning: Clustered Virtual Machine resource [{0}] is not available on this node.", compinfo.DisplayName);
                        }
                        else
                            found++;
                    }
                }
                else
                    localVMs.AddRange(backupSet.SelectedComponents);

                //
                // Check to make sure that all the local VMs are accounted for as well 
                if (localVMs.Count > 0)
                {
                    // get a list of hyperv info on all local VMs
                    hvServerInfo = HyperVInfo.HyperVServerInfo.InitVMInfo(true);

                    // for each needed VM make sure it is local
                    foreach (BackupSetComponentInfo compinfo in localVMs)
                    {
                        // Unlike CheckForMissingComponents, a miss here only logs; it shows up
                        // through the found count.
                        if (!IsHyperVMachineLocal(hvServerInfo, compinfo))
                        {
                            Logger.WriteLog("Error: The Virtual Machine resource [{0}] is not available on this node.", compinfo.DisplayName);
                        }
                        else
                            found++;
                    }
                }
            }

            //
            // Determine the return value 
            //  None       : Can not resolve any Resources
            //  Partial    : Can back-up some of the selected resources, but not all of them
            //  Everything : Can resolve all resources
            int selectedCount = backupSet.SelectedComponents == null ? 0 : backupSet.SelectedComponents.Count;
            if (selectedCount == found)
                availability = NodeComponentAvailability.Everything;
            else if (found == 0)
                availability = NodeComponentAvailability.None;
            else
                availability = NodeComponentAvailability.Something;

            Logger.WriteLog("Found [{0}] of [{1}] Resources", found, selectedCount);
            return availability;
        }

        /// <summary>
        /// Matches on the VM ID against the component Name, not the display name, and ignores case.
        /// </summary>
        public static bool IsHyperVMachineLocal(HyperVInfo.HyperVServerInfo hvServerInfo, ComponentInfo info)
        {
            List<HyperVInfo.HyperVMachineInfo> vmList = hvServerInfo.VirtualMachines;
            bool found = false;
            foreach (var vm in vmList)
            {
                if (string.Compare(vm.MachineID, info.Name, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    // the needed componnet was found on this machine
                    found = true;
                    break;
                }
            }
            return found;
        }

        /// <summary>
        /// Only snapshots whose source is a UNC path are checked; a share that is missing or empty
        /// fails the whole restore point.
        /// </summary>
        public override bool CheckForMissingSMBShare(RestorePoint restorePoint)
        {
            try
            {
                foreach (Snapshot snapshot in restorePoint.Snapshots)
                {
                    try
                    {
                        if (WindowsUtil.IsUNCPath(snapshot.SourceMountPoint))
                        {
                            if (!Directory.Exists(snapshot.ExposedMountPoint))
                            {
                                Logger.WriteLog("SMB share folder not available [{0}]", snapshot.ExposedMountPoint);
                                return false;
                            }
                            // check that the folder is not empty
                            string[] fileFolders = Directory.GetFileSystemEntries(snapshot.ExposedMountPoint);
                            if (fileFolders == null || fileFolders.Length == 0)
                            {
                                Logger.WriteLog("No files or folders found in the SMB share.  [{0}]", snapshot.ExposedMountPoint);
                                return false;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.WriteLog("SMB share folder check caused exception [{0}]: {1}", snapshot.ExposedMountPoint, e);
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                Galnoren.Common.Logging.Logger.WriteLog("SMB share folder check caused exception: {0}", e);
                return false;
            }

            //
            // If we get here then the SMB share folder is there.
            return true;
        }

        /// <summary>
        /// Called before the VSS Work is done.  OnBeforePreRestore happens after the VSS GatherWriterMetadata and before OnPreRestore
        /// </summary>
        /// <param name="restorePoint"></param>
        public override void OnBeforePreRestore(IVssBackupComponents pBackupComponents, RestorePoint restorePoint, List<VssWriter> writerRestoreList, out bool setNewLocations)
        {
            Logger.WriteLog("OnBeforePreRestore called");

            //////////////////////////////////////////////////////
            // Get a list of machines that need restoring VMs
            vmListRestore.Clear();
            //////////////////////////////////////////////////////
            // set new locations was false - yet our machine would attempt to restore back to the original VM location
            // and get an : An error has occurred during the execution of an asynchronous operation.
            setNewLocations = true;

            foreach (VssWriter writer in writerRestoreList)
            {
                if (string.Compare(writer.Name, WriterDisplayName, true) == 0)
                {
                    foreach (VssComponent component in writer.Components)
                    {

                        if (!component.IsExcluded)
                        {
                            HyperVInfo.HyperV_VirtualMachine vm = new HyperVInfo.HyperV_VirtualMachine();
                            vm.VMId = component.Name;

                            //
                            // Bring the object fully into existance
                            if (vm.InitializeVirtualMachine(vm.VMId))
                            {
                                //
                                // pre-restore the selected VM
                                vm.PreRestoreVirtualMachine();
                            }

                            vmListRestore.Add(vm);
                        }
                    }
                    // Only the first writer whose name matches is processed.
                    break;
                }
            }

            /////////////////////////////////////////////////////////
            // Windows 2008 R2 - Move CSVs to a local node
            //
            if (WindowsUtil.IsWindowsServer2008R2())
                MoveCsvsLocal(writerRestoreList);
            /////////////////////////////////////////////////////////
        }

        /// <summary>
        /// Collects the distinct CSV volume roots of every component that is not excluded, then
        /// runs prepare and clear on them. Errors are only logged.
        /// </summary>
        private static void MoveCsvsLocal(List<VssWriter> writerRestoreList)
        {
            // We are here b/c we are in a cluster and have volumes to restore to.
            // But we only move the CSV that are identified as being restored to.  So r this function should never be called until after the pre-restore has been called
            // and the restore is about to begin.
            Version osVersion = Environment.OSVersion.Version;

            try
            {
                List<string> csvVolumes = new List<string>();
                foreach (VssWriter writer in writerRestoreList)
                {
                    foreach (VssComponent component in writer.Components)
                    {
                        if (!component.IsExcluded)
                        {
                            foreach (VssFileDescriptor descriptor in component.Descriptors)
                            {
                                string filePath = descriptor.Path;
                                // Only files on a cluster shared volume add a root; other paths
                                // are skipped.
                                if (WinInterop.ClusterIsPathOnSharedVolume(filePath))
                                {
                                    Logger.WriteLog("{0} is a CSV path", filePath);

                                    uint maxPath = 4096u;
                                    var volumeRootPath = new StringBuilder((int)maxPath);
                                    if (WinInterop.ClusterGetVolumePathName(filePath, volumeRootPath, maxPath))
                                    {
                                        // Add the path, but trim off any end slash
                                        string pathRoot = volumeRootPath.ToString().TrimEnd(new char[] { '\\' });
                                        if (!csvVolumes.Contains(pathRoot))
                                        {
                                            // Note: I can not track what volume(s) have been restored to, unless I check each file before restoring the files.
                                            // so I figured I'd just call Move for each CSV volume that exists in this VM backup set.
                                            csvVolumes.Add(pathRoot);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Prepare runs before clear, and both run even when the list is empty.
                VSSRequestor.PrepareCsvVolumesBackupState(csvVolumes);
                VSSRequestor.ClearCsvVolumesBackupState(csvVolumes);
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Error: {0}", ex);
            }
        }

        /// <summary>
        /// Always returns true; VM post-restore results are not checked.
        /// </summary>
        public override bool PostRestoreCheck(RestorePoint restorePoint)
        {
            foreach (HyperVInfo.HyperV_VirtualMachine vm in vmListRestore)
            {
                //
                // Bring the VM back online, and call it restored
                vm.PostRestoreVirtualMachine();
            }

            vmListRestore.Clear();

            return true;
        }

        #endregion

        #region Internal Methods
        public static bool MakeSureWriterIsRunning()
        {
            return MakeSureServiceIsRunning(WriterServiceName);
        }

        public static bool MakeSureReplayManagerIsRunning()
        {
            return MakeSureServiceIsRunning(ReplayManagerServiceName);
        }
        
        /// <summary>
        /// Only starts the service when it is not running and does not wait for it to reach
        /// Running. Any failure, such as an unknown service, returns false.
        /// </summary>
        private static bool MakeSureServiceIsRunning(string serviceName)
        {
            ServiceController sc = null;
            try
            {
                sc = new System.ServiceProcess.ServiceController(serviceName);
                if (sc.Status != System.ServiceProcess.ServiceControllerStatus.Running)
                {
                    sc.Start();
                }
                return true;
            }
            catch (Exception e)
            {
                Galnoren.Common.Logging.Logger.WriteLog(e.ToString());
                return false;
            }
        }

        #region Licensing
        public static bool IsLicensedOrValidTrial()
        {
            // Passes when the base product is licensed or the executing assembly was installed
            // less than 30 days ago.
            if (LicenseChecker.CheckLicense(BaseProductType) || LicenseChecker.CheckDaysSinceInstalled(Assembly.GetExecutingAssembly().Location) < 30)
                return true;

            return false;
        }

        /// <summary>
        /// Keeps the trial record in step with the base license. Once the record equals
        /// ProductDescription, the license is not registered again.
        /// </summary>
        public static void IsLicensed(Object state)
        {
            String licenseTryRecord = XmlConfig.GetLicenseTryRecord(ProductType);

            //No License Try Record
            //log license try
            //Comsume purchased license if exist
            if (licenseTryRecord == "")
            {
                LicenseInfo extensionlicenseInfo = new LicenseInfo(ProductDescription, ProductType);

                if (LicenseChecker.CheckLicense(BaseProductType))
                {
                    // remove the non-description record - replace with a new record indicating to the 
                    //  mmc that this service has a license
                    XmlConfig.RemoveLicenseTryRecord(ProductType);
                    XmlConfig.CreateLicenseTryRecord(extensionlicenseInfo, ProductDescription);

                    //Consume the license
                    LicenseServiceHelper.RegisterNewExtension(BaseProductType, ProductType);
                }
                else
                {
                    XmlConfig.CreateLicenseTryRecord(extensionlicenseInfo, System.Reflection.Assembly.GetExecutingAssembly().Location);
                }
            }
            //License Try Record already exists
            //Check if need to comsume purchased license
            else
            {
                // Upgrades an existing trial record once a base license appears.
                if ((licenseTryRecord != ProductDescription) && LicenseChecker.CheckLicense(BaseProductType))
                {
                    LicenseInfo extensionlicenseInfo = new LicenseInfo(ProductDescription, ProductType);

                    // remove the non-description record - replace with a new record indicating to the 
                    //  mmc that this service has a license
                    XmlConfig.RemoveLicenseTryRecord(ProductType);
                    XmlConfig.CreateLicenseTryRecord(extensionlicenseInfo, ProductDescription);

                    //Consume the license
                    LicenseServiceHelper.RegisterNewExtension(BaseProductType, ProductType);
                }
            }
        }
        #endregion
        #endregion

        #endregion
    }
}
