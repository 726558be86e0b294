/*
 * Adds volume-level backup to the host as a ReplayManagerExtension. The constructor registers the
 * request-handler factory, but only inside the service process. It also stores itself in a static
 * field that every command handler reads, and queues a license check on the thread pool. The
 * license check creates or replaces a stored try record, depending on the record already present
 * and on whether the license check passes. Before a backup runs, PreBackupCheckResources counts
 * how many selected volumes this cluster node can reach, using IsVolumeAvailable for each one, and
 * turns that count into an availability level. The remaining members report fixed identity values
 * to the host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using ReplayManagerRequestor.RequestHandlers;
using ReplayManagerRequestor;
using RMSVolumes.RequestHandlers;

using Galnoren.Common.Logging;
using ReplayManagerCommon.Utils;

using ReplayManagerCommon.Licensing;
using ReplayManagerCommon.Common;
using ReplayManager.Data.Model;
using ReplayManagerCommon.Cluster;


namespace RMSVolumes
{
    public class RMSLocalVolumes : ReplayManagerExtension
    {
        /// <summary>
        /// Set by the constructor and copied into the extension field of each command handler, so
        /// the extension must be constructed before any handler is created or the handlers see
        /// null.
        /// </summary>
        internal static RMSLocalVolumes instance;

        #region Constructor
        public RMSLocalVolumes()
        {
            // Command routing is registered only when the app domain's friendly name matches the
            // service executable; in any other process the instance is still stored and the
            // license check still runs.
            if (AppDomain.CurrentDomain.FriendlyName == "ReplayManagerService.exe")
            {
                CommandProcessor.RegisterHandlerFactory(applicationName, typeof(HandlerFactory));
            }
            instance = this;
            // The license check runs on a pool thread, so the constructor returns before any try
            // record is written.
            ThreadPool.QueueUserWorkItem(new WaitCallback(IsLicensed));
        }
        #endregion Constructor

        #region Public Static Methods
        /// <summary>
        /// The state argument is unused and is there only to fit WaitCallback. With no stored
        /// record, a record is created holding the product description if the license passes, or
        /// the assembly location if it does not. With a stored record that differs from the
        /// description, the record is replaced only when the license now passes. A record equal to
        /// the description is left as it is.
        /// </summary>
        public static void IsLicensed(object state)
        {
            string tryRecord = XmlConfig.GetLicenseTryRecord(ProductType);
            if (tryRecord == "")
            {
                LicenseInfo info = new LicenseInfo(RMSLocalVolumes.ProductDescription, RMSLocalVolumes.ProductType);

                if (LicenseChecker.CheckLicense(ProductType))
                {
                    // The old record is removed first, so the new one replaces it rather than
                    // sitting beside it.
                    XmlConfig.RemoveLicenseTryRecord(ProductType);
                    XmlConfig.CreateLicenseTryRecord(info, ProductDescription);   
                }
                else
                {
                    // Storing the assembly path instead of the description means a later call
                    // reaches the else branch and checks the license again.
                    XmlConfig.CreateLicenseTryRecord(info, Assembly.GetExecutingAssembly().Location);
                }
            }
            else
            {
                // Example: a record holding the assembly path differs from the description, so a
                // license that passes on this call rewrites it to the description, and later calls
                // skip all work.
                if (tryRecord != RMSLocalVolumes.ProductDescription)
                {
                    //If the license is valid, try record
                    if (LicenseChecker.CheckLicense(ProductType))
                    {
                        LicenseInfo info = new LicenseInfo(RMSLocalVolumes.ProductDescription, RMSLocalVolumes.ProductType);
                        XmlConfig.RemoveLicenseTryRecord(ProductType);
                        XmlConfig.CreateLicenseTryRecord(info, ProductDescription);
                    }
                }
            }


        }
        #endregion

        #region Protected Methods
        #endregion

        #region Public Methods
        public override bool IsPluginAvailable()
        {
            // The plugin reports itself as available unconditionally.
            return true;
        }

        public override IList<string> WriterNames
        {
            get
            {
                // A new empty list is returned on each read, so callers cannot change shared state
                // through it.
                return new List<string>(0);
            }
        }

        public override ReplayManagerExtension.NodeComponentAvailability PreBackupCheckResources(BackupSet backupSet)
        {
            // Stays zero unless the node is clustered and components are selected, because only
            // the clustered branch counts volumes.
            int foundResources = 0;
            NodeComponentAvailability returnValue;
            // Cleared when any volume that is found is not a CSV volume, so it stays true only
            // when every located volume is a CSV volume or none is located.
            bool hasNonCSVResources = true;
            // Decided from the first volume alone, and only on systems other than Windows Server
            // 2008 R2.
            bool isOwner = false;

            if(backupSet.SelectedComponents != null && backupSet.SelectedComponents.Count > 0
                    && ReplayManagerCommon.Cluster.ClusterUtil.IsClustered())
            {
                var volumesToCheck = backupSet.SelectedComponents;
                VolumeUtilEx volInfo = VolumeUtilEx.CreateVolumeInfo();

                if(!WindowsUtil.IsWindowsServer2008R2())
                {
                    // Sorting by LogicalPath makes the choice of first volume, and so the
                    // ownership test, the same whatever order the components were stored in.
                    volumesToCheck = backupSet.SelectedComponents.OrderBy(f => f.LogicalPath).ToList();
                    // Indexing element 0 is valid here because the enclosing test requires at
                    // least one component.
                    var firstVolume = volInfo.GetVolumeByMount(volumesToCheck[0].LogicalPath);
                    if(firstVolume != null)    
                    {
                        isOwner = firstVolume.IsCsvLocallyOwned;
                    }
                }

                // Cluster volume data is read once and passed to every availability check, instead
                // of being queried per volume.
                var volumeCollection = ClusterApi.GetClusterVolumeInfo();
            
                foreach(var compInfo in volumesToCheck)
                {
                    // A mount with no matching volume yields null, which IsVolumeAvailable treats
                    // as unavailable.
                    var volume = volInfo.GetVolumeByMount(compInfo.LogicalPath);
                    if(!WindowsUtil.IsWindowsServer2008R2() && volume != null && !volInfo.GetVolumeByMount(compInfo.LogicalPath).IsCsvVolume)
                    {
                        hasNonCSVResources = false;
                    }

                    if(IsVolumeAvailable(volume, volumeCollection))
                    {
                        foundResources++;
                    }
                    else
                    {
                        // Issue with some component missing, lets move on
                        Logger.WriteLog("Clustered volume resource [{0}] is not available on this node.", compInfo.LogicalPath);
                    }
                }
            }

            // Determine the State on how well the Node can successfully backup all Components
            //  - Set to Avail if all Components exists
            //  - Set to InAvail if no Components exist, or none of the found Components are local to this Node (available)
            //  - Set to Partial if only some of the Components are available to this Node
            if(backupSet.SelectedComponents != null && backupSet.SelectedComponents.Count == foundResources)
            {
                // Example: 3 selected and 3 found gives Everything; 3 selected and 1 found gives
                // Something. On a non-clustered node nothing is counted, so a non-empty list gives
                // None and an empty list gives Everything, because 0 equals 0.
                returnValue = NodeComponentAvailability.Everything;
            }
            else if(foundResources == 0)
            {
                returnValue = NodeComponentAvailability.None;
            }
            else
            {
                returnValue = NodeComponentAvailability.Something;
            }

            // If this is a scheduled run, we cannot allow this run to execute as it would perform conflicting Shadow copy commands
            if(!WindowsUtil.IsWindowsServer2008R2() && hasNonCSVResources && !ManualRun && !isOwner)
            {
                // This override beats the count: on systems other than Windows Server 2008 R2, a
                // scheduled (non-manual) run on a node that does not own the first CSV volume,
                // with the flag above still set, reports None even when every volume was found.
                Logger.WriteLogDebug("Blocking Scheduled run on this node.  Win2012+/Non-Owner condition. [{0}]", backupSet.BackupSetID.ToString());
                returnValue = NodeComponentAvailability.None;
            }

            // The null-conditional count logs 0 when no component list exists.
            Logger.WriteLog("Found [{0}] of [{1}] Resources", foundResources, backupSet.SelectedComponents?.Count ?? 0);
            return returnValue;
        }

        /// <summary>
        /// Returns false for a null volume or one with no disks. Returns true only when every disk
        /// is reported local by ClusterUtil. The optional cluster volume list is passed through
        /// unchanged, so callers can reuse one query for many volumes.
        /// </summary>
        public static bool IsVolumeAvailable(VolumeInfoClass volume, List<ClusterVolumeInfo> clusterVolumes = null)
        {
            if(volume?.VolumeDisks == null || volume.VolumeDisks.Count == 0)
            {
                // No disk copies here
                return false;
            }

            foreach(var diskInfo in volume.VolumeDisks)
            {
                if(!ClusterUtil.IsVolumeResourceLocal(diskInfo, clusterVolumes))
                {
                    return false;
                }
            }

            return true;
        }
        #endregion

        #region Properties
        public override string Name
        {
            get
            {
                return "Local Volumes";
            }
        }

        public override string ApplicationName
        {
            get
            {
                return applicationName;
            }
        }

        public override int ApplicationID
        {
            get
            {
                return applicationId;
            }
        }

        public override string Description
        {
            get
            {
                return ProductDescription;
            }
        }
        #endregion

        #region Private fields
        internal const string ReplayManagerServiceName = "ReplayManager";
        /// <summary>
        /// Key used both for the license check and for the stored try record.
        /// </summary>
        internal const string ProductType = "CVSSP";
        internal const string BaseProductType = "CVSSP";
        internal const string ProductDescription = "Replay Manager for Microsoft Servers";
        /// <summary>
        /// Name under which the handler factory is registered; it is also passed to the component
        /// query process.
        /// </summary>
        internal const string applicationName = "Volumes";
        /// <summary>
        /// Reported to the host through ApplicationID.
        /// </summary>
        internal const int applicationId = 1;
        #endregion
    }
}
