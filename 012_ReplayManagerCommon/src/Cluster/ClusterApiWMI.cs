/*
 * Reads failover-cluster data through WMI queries against the local root\MSCluster namespace, and
 * changes Hyper-V virtual machine state through the virtualization namespace. The node, volume,
 * shared-volume and resource queries each start from one WMI class and walk its associations to
 * related nodes, resources, disks and partitions. They copy properties into ClusterVolumeInfo,
 * ClusterSharedVolumeInfo or ClusterResourceInfo objects and swallow most per-property read
 * failures, so a missing value leaves only that field at its default. The volume queries choose a
 * Windows Server 2012-or-later path or a 2008 R2 path and return null on other systems.
 * ChangeResourceOnlineState passes a resource's VmID property to RequestVMStateChange, which finds
 * the machine, requests the new state and waits for any asynchronous job through JobCompleted.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Management;
using System.Text;
using System.Threading;
using ReplayManagerCommon.Utils;

// ReSharper disable CheckNamespace
using Galnoren.Common.Logging;

namespace ReplayManagerCommon.Cluster
{
    /// <summary>
    /// Implements IClusterApi with instance methods that keep no per-instance data, plus static
    /// helpers. The only shared state is the two static flags, which this class sets but never
    /// clears.
    /// </summary>
    public class ClusterApiWMI: IClusterApi
    {
        #region Fields
        /// <summary>
        /// Substituted by ChangeResourceOnlineState when the caller passes a timeout of zero or
        /// less.
        /// </summary>
        private const int DEFAULT_TIMEOUT = 600;
        /// <summary>
        /// Becomes true the first time IsClustered finds a running cluster service with at least
        /// one node. This class has no path that sets it back to false, so once set it stays true
        /// for the life of the process.
        /// </summary>
        private static bool _isAvailable;
        /// <summary>
        /// Set to true once GetClusterNodeNames finishes enumerating, whatever the node count. If
        /// the WMI query throws, the flag keeps its previous value.
        /// </summary>
        public static bool IsClusteredChecked = false;
        #endregion

        #region Properties
        /// <summary>
        /// Returns the static flag, so every instance reports the same value. It is false until
        /// IsClustered has succeeded on some instance.
        /// </summary>
        public bool IsAvailable
        {
            get { return ClusterApiWMI._isAvailable; }
        }

        /// <summary>
        /// The local machine name. GetClusterNodeNames compares it to each node's Name when asked
        /// to leave out the current node.
        /// </summary>
        public static string NodeName
        {
            get { return Environment.MachineName; }
        }
        #endregion

        #region Delegates
        /// <summary>
        /// Numeric values of a cluster resource's State property. GetResourceInfo compares only
        /// against ClusterResourceOnline (2), so every other value, including the pending states
        /// 129 and 130, is reported as "Offline".
        /// </summary>
        public enum ClusterResourceState
        {
            ClusterResourceStateUnknown = -1,
            ClusterResourceInherited = 0,
            ClusterResourceInitializing = 1,
            ClusterResourceOnline = 2,
            ClusterResourceOffline = 3,
            ClusterResourceFailed = 4,
            ClusterResourcePending = 128,
            ClusterResourceOnlinePending = 129,
            ClusterResourceOfflinePending = 130
        }

        /// <summary>
        /// JobCompleted keeps polling while the state is Starting (3) or Running (4). It treats any
        /// final state other than Completed (7) as a failure.
        /// </summary>
        static class JobState /* From Enum MSVM_ConcreteJob.JobState */
        {
            public const ushort New = 2;
            public const ushort Starting = 3;
            public const ushort Running = 4;
            public const ushort Suspended = 5;
            public const ushort ShuttingDown = 6;
            public const ushort Completed = 7;
            public const ushort Terminated = 8;
            public const ushort Killed = 9;
            public const ushort Exception = 10;
            public const ushort Service = 11;
        }

        /// <summary>
        /// Defines the ReturnCode. Success is returned if the function 
        /// call is successful. 
        /// </summary>

        public static class ReturnCode
        {
            /// <summary>
            /// RequestVMStateChange treats Completed (0) as finished with nothing to wait for and
            /// Started (4096) as a job to poll. It throws only for Failed or AccessDenied; every
            /// other code falls through without an error.
            /// </summary>
            public const uint Completed = 0;
            public const uint Started = 4096;
            public const uint Failed = 32768;
            public const uint AccessDenied = 32769;
            public const uint NotSupported = 32770;
            public const uint Unknown = 32771;
            public const uint Timeout = 32772;
            public const uint InvalidParameter = 32773;
            public const uint SystemInUse = 32774;
            public const uint InvalidState = 32775;
            public const uint IncorrectDataType = 32776;
            public const uint SystemNotAvailable = 32777;
            public const uint OutofMemory = 32778;
        }

        /// <summary>
        /// Makes a value fit inside a single-quoted WQL literal. Backslashes are doubled first and
        /// quotes are prefixed afterwards; in the other order, the backslash added before each
        /// quote would itself be doubled. Example: a'b\c becomes a\'b\\c. Null passes through as
        /// null.
        /// </summary>
        private static string EscapeWqlString(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "\\'");
        }
        
        /// <summary>
        /// Follows the Job path in a method's out-parameters and polls that job until it leaves
        /// Starting or Running, logging progress each second. It returns true only when the final
        /// state is Completed; otherwise it logs the job's error code and description and returns
        /// false. A job first seen in New (2) or Suspended (5) is not waited on and counts as a
        /// failure.
        /// </summary>
        public static bool JobCompleted(ManagementBaseObject outParams, ManagementScope scope)
        {
            bool success = true;

            // Retrieve the job object
            var job = (string) outParams["Job"];
            // The Job value is a full WMI object path, so the job can be bound directly in the
            // caller's scope without a query.
            using (ManagementObject objJob = new ManagementObject(scope, new ManagementPath(job), null))
            {
                // Get loads the job's current properties. Together with the Get inside the loop,
                // it is what lets JobState change between checks.
                objJob.Get();
                // JobState is unboxed as ushort, matching the uint16 WMI type. The loop ends only
                // once the job reports a state other than Starting or Running.
                while ((ushort)objJob["JobState"] == JobState.Starting || (ushort)objJob["JobState"] == JobState.Running)
                {
                    Logger.WriteLog("In progress... {0}% completed.", objJob["PercentComplete"]);
                    //Let's wait for the job to finish
                    System.Threading.Thread.Sleep(1000);
                    objJob.Get();
                }
                if ((ushort)objJob["JobState"] != JobState.Completed)
                {
                    // ErrorCode and ErrorDescription are read only on the failure path.
                    var errorCode = (ushort)objJob["ErrorCode"];
                    Logger.WriteLog("Error Code:{0}", errorCode);
                    Logger.WriteLog("ErrorDescription: {0}", (string)objJob["ErrorDescription"]);
                    success = false;
                }
            }

            return success;
        }

        /// <summary>
        /// Searches the given scope for an Msvm_ComputerSystem whose Name equals the given string.
        /// It returns a clone of the first match, or null when nothing matches, and the caller owns
        /// the returned object. The string is escaped before it goes into the query.
        /// </summary>
        public static ManagementObject GetTargetComputerByGUID(string vmGUID, ManagementScope scope)
        {
            var tc = string.Format(@"select * from Msvm_ComputerSystem Where Name = '{0}'", EscapeWqlString(vmGUID));
            ManagementObject vm = null;
            ManagementObject tmpVm = null;

            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, new ObjectQuery(tc)))
            {
                using (ManagementObjectCollection computerSystems = searcher.Get())
                {
                    foreach (ManagementObject computerSystem in computerSystems)
                    {
                        // The using block disposes every enumerated object when it exits, so
                        // vm keeps a clone of the first one.
                        using (computerSystem)
                        {
                            tmpVm = computerSystem;
                            if (vm == null)
                            {
                                vm = (ManagementObject)tmpVm.Clone();
                            }
                            else
                            {
                                // Matches after the first are released and ignored, so the result
                                // depends on enumeration order when several machines share a name.
                                tmpVm.Dispose();
                            }
                            
                        }
                    }
                }
            }
            return vm;
        }
        #endregion

        #region Constructor
        public ClusterApiWMI()
        {
        }

        #endregion

        #region Implementation of IClusterApi

        /// <summary>
        /// Returns true only when a process named clussvc is running and the cluster namespace
        /// lists at least one node. When no such process exists, the WMI node query is skipped
        /// entirely. On success it also sets the shared availability flag; on failure it leaves
        /// that flag as it was. Exceptions from the node query propagate.
        /// </summary>
        public bool IsClustered()
        {
            bool result = false;
            if (Process.GetProcessesByName("clussvc").Length > 0)  // Is a cluster service running
            {
                if (GetClusterNodeNames(false).Count > 0)
                {
                    result = true;
                    ClusterApiWMI._isAvailable = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Lists the Name of every MSCluster_Node in the local root\MSCluster namespace. With
        /// excludeCurrentNode set, the node named like this machine is left out, so on a two-node
        /// cluster the call returns only the peer. Exceptions from the WMI query propagate to the
        /// caller.
        /// </summary>
        public List<string> GetClusterNodeNames(bool excludeCurrentNode)
        {
           List<string> nodes = new List<string>();
           using (var searcher = new ManagementObjectSearcher(@"root\MSCluster", "SELECT Name FROM MSCluster_Node"))
           {
               using(ManagementObjectCollection results = searcher.Get())
               {
                  foreach (ManagementObject node in results)
                  {
                      using (node)
                      {
                          // The comparison ignores case with the invariant culture, so NODE1 and
                          // node1 count as the same node and that name is skipped.
                          if (!excludeCurrentNode || String.Compare(NodeName, node["Name"].ToString(), StringComparison.InvariantCultureIgnoreCase) != 0)
                              nodes.Add(node["Name"].ToString());
                      }
                  }
               }
           }
            IsClusteredChecked = true;
            return nodes;
        }

        /// <summary>
        /// Checks for 2012-or-later first, then for 2008 R2. On any other system it returns null
        /// rather than an empty list, so callers must check for null.
        /// </summary>
        public List<ClusterVolumeInfo> GetClusterVolumeInfo()
        {
            if (WindowsUtil.IsWindows2012Up())
            {
                return GetClusterVolumeInfoWin2012();
            }
           
            if (WindowsUtil.IsWindowsServer2008R2())
            {
                return GetClusterVolumeInfoWin2008R2();
            }
            return null;
        }

        /// <summary>
        /// Starts from each Physical Disk resource, follows it to its partitions and from each
        /// partition to its disks, and builds one ClusterVolumeInfo per resource. When several
        /// partitions or disks are related, the values of the last one enumerated remain. A
        /// resource with no partitions still yields an entry whose only possible value is Owner.
        /// </summary>
        static List<ClusterVolumeInfo> GetClusterVolumeInfoWin2012()
        {
            var infoList = new List<ClusterVolumeInfo>();
            var queryString = "SELECT Name FROM  MSCluster_Resource where type = 'Physical Disk'";

            using (var searcher = new ManagementObjectSearcher(@"root\MSCluster", queryString))
            {
                using (var results = searcher.Get())
                {
                    foreach (ManagementObject resource in results)
                    {
                        var clusterInfo = new ClusterVolumeInfo();
                        try
                        {
                            // Each property read has its own try block, so a missing or mistyped
                            // value leaves only that field at its default while the rest are still
                            // filled.
                            clusterInfo.Owner = (string)resource.Properties["OwnerNode"].Value;                               
                        }
                        catch (Exception) 
                        {
                        }
                        using (ManagementObjectCollection resourceCollection = resource.GetRelated("MSCluster_DiskPartition"))
                        {
                            foreach (ManagementObject diskPartition in resourceCollection)
                            {
                                // VolumeLabel is read outside any try block, so a failure here
                                // propagates and ends the whole call.
                                clusterInfo.VolumeLabel = (string)diskPartition.Properties["VolumeLabel"].Value;
                                try
                                {
                                    clusterInfo.DeviceName = (string)diskPartition.Properties["Path"].Value;
                                }
                                catch (Exception) 
                                {
                                }

                                using (ManagementObjectCollection diskCollection = diskPartition.GetRelated("MSCluster_Disk"))
                                {
                                    foreach (ManagementObject disk in diskCollection)
                                    {
                                        try
                                        {
                                            clusterInfo.DiskGuid = (string)disk.Properties["Id"].Value;                                  
                                        }
                                        catch (Exception) {}
                                        try
                                        {
                                            // Convert.ToUInt32 accepts any numeric type or numeric
                                            // string. The 2008 R2 path instead unboxes directly,
                                            // which fails unless the value is already a uint.
                                            clusterInfo.DiskNumber = Convert.ToUInt32(disk.Properties["Number"].Value);                                
                                        }
                                        catch (Exception ) { }
                                        try
                                        {
                                            // The unsigned signature is cast to int, which in the
                                            // default unchecked context keeps the bits. For
                                            // example, 4294967295 becomes -1, while values up to
                                            // 2147483647 are unchanged.
                                            clusterInfo.DiskSignature = (int)Convert.ToUInt32(disk.Properties["Signature"].Value);                              
                                        }
                                        catch (Exception) { }
                                        try
                                        {
                                            // The SCSI port, target id and LUN are converted the
                                            // same way, so their values above 2147483647 also turn
                                            // negative.
                                            clusterInfo.PortNumber =(int)Convert.ToUInt32(disk.Properties["ScsiPort"].Value);                                     
                                        }
                                        catch (Exception) { }
                                        try
                                        {
                                            clusterInfo.TargetId =(int)Convert.ToUInt32(disk.Properties["ScsiTargetId"].Value);                                
                                        }
                                        catch (Exception) {  }
                                        try
                                        {
                                            clusterInfo.LUN =(int)Convert.ToUInt32(disk.Properties["ScsiLun"].Value);                                        
                                        }
                                        catch (Exception ) {}
                                        disk.Dispose();
                                    }
                                    diskCollection.Dispose();
                                }
                                diskPartition.Dispose();
                            }
                            resourceCollection.Dispose();
                        }
                        infoList.Add(clusterInfo);
                        resource.Dispose();
                    }
                    results.Dispose();
                }
                searcher.Dispose();
            }

            return infoList;
        }

        /// <summary>
        /// Implements the getClusterVolumeInfo for Win2008 R2
        /// </summary>
        /// <returns>Cluster volume info list</returns>
        public static List<ClusterVolumeInfo> GetClusterVolumeInfoWin2008R2()
        {
            //We can get all the info with the associator between resource and diskpartition 

            var infoList = new List<ClusterVolumeInfo>();
            // Starts from the same Physical Disk resources as the 2012 path but walks resource to
            // disk to partition. It takes Owner from the node on which the resource is currently
            // active.
            using (var searcher = new ManagementObjectSearcher(@"root\MSCluster", "SELECT Name FROM  MSCluster_Resource where type = 'Physical Disk'"))
            {
                using (var results = searcher.Get())
                {
                    foreach (ManagementObject resource in results)
                    {
                        var clusterInfo = new ClusterVolumeInfo();
                        var resValue = resource.Properties["Name"].Value.ToString();
                        // Only the MSCluster_NodeToActiveResource association is followed, so
                        // Owner is the node where the resource is active. If no node is related,
                        // Owner stays null.
                        using (var nodeResults = resource.GetRelated("MSCluster_Node", "MSCluster_NodeToActiveResource", null, null, null, null, false, null))
                        {
                            foreach (ManagementObject node in nodeResults)
                            {
                                try
                                {
                                    clusterInfo.Owner = (string)node.Properties["Name"].Value;
                                }
                                catch (Exception) { }
                                node.Dispose();
                            }
                            nodeResults.Dispose();
                        }
                        using (var diskResults = resource.GetRelated("MSCluster_Disk"))
                        {
                            foreach (ManagementObject disk in diskResults)
                            {
                                try
                                {
                                    // The (int)(uint) cast unboxes first, so it succeeds only when
                                    // the property arrives as a uint. Any other type throws
                                    // InvalidCastException, which is caught and leaves the field
                                    // at 0.
                                    clusterInfo.DiskSignature = (int)(uint)disk.Properties["Signature"].Value;                          
                                }
                                catch (Exception ) {}
                                try
                                {
                                    clusterInfo.PortNumber = (int)(uint)disk.Properties["ScsiPort"].Value;                                    
                                }
                                catch (Exception ) {}
                                try
                                {
                                    clusterInfo.TargetId = (int)(uint)disk.Properties["ScsiTargetId"].Value; 
                                }
                                catch (Exception ) { }
                                try
                                {
                                    clusterInfo.LUN = (int)(uint)disk.Properties["ScsiLun"].Value;
                                }
                                catch (Exception ) { }
                                try
                                {
                                    clusterInfo.DiskGuid = (string)disk.Properties["Id"].Value;
                                }
                                catch (Exception ) { }
                                try
                                {
                                    // The disk number is parsed from the disk's Name string; for
                                    // example, "3" gives 3. A null name converts to 0, and a
                                    // non-numeric name throws FormatException, which is caught, so
                                    // both leave 0.
                                    clusterInfo.DiskNumber = Convert.ToUInt32((string)disk.Properties["Name"].Value);
                                }
                                catch (Exception ) { } 
                                using (var partitionResults = disk.GetRelated("MSCluster_DiskPartition"))
                                {
                                    foreach (ManagementObject partiton in partitionResults)
                                    {
                                        try
                                        {
                                            // Path and VolumeLabel come from the last related
                                            // partition enumerated.
                                            clusterInfo.DeviceName = (string)partiton.Properties["Path"].Value;                                                
                                        }
                                        catch (Exception) { }
                                        try
                                        {
                                            clusterInfo.VolumeLabel = (string)partiton.Properties["VolumeLabel"].Value;
                                        }
                                        catch (Exception ) { }
                                        partiton.Dispose();
                                    }
                                    partitionResults.Dispose();
                                }
                                infoList.Add(clusterInfo);
                            }
                            diskResults.Dispose();
                        }
                    }
                    results.Dispose();
                }
                searcher.Dispose();
            }
            
            return infoList;
        }

        /// <summary>
        /// Builds ClusterSharedVolumeInfo entries by walking each shared volume to its node, its
        /// resource, that resource's disks and each disk's partitions. The entry is added inside
        /// the disk loop.
        /// </summary>
        private static List<ClusterSharedVolumeInfo> GetClusterSharedVolumeInfoWin2008R2()
        {
            var infoList = new List<ClusterSharedVolumeInfo>();
            var queryString = "SELECT Name, VolumeName FROM  MSCluster_ClusterSharedVolume";
            using (var searcher = new ManagementObjectSearcher(@"root\MSCluster", queryString))
            {
                using (var results = searcher.Get())
                {
                    foreach (ManagementObject csv in results)
                    {
                        var clusterInfo = new ClusterSharedVolumeInfo();
                        var name = (string)csv.Properties["Name"].Value;
                        // Keeps the text after the last backslash; for example, a\b\Volume1 gives
                        // Volume1. With no backslash, LastIndexOf returns -1 and the whole name is
                        // kept. Name is read outside a try block, so a null Name ends the call
                        // with an exception.
                        clusterInfo.VolumeFolderName = name.Substring(name.LastIndexOf("\\", StringComparison.Ordinal) + 1);
                        using (var nodeResults = csv.GetRelated("MSCluster_Node"))
                        {
                            foreach (ManagementObject node in nodeResults)
                            {
                                try
                                {
                                    // Owner is the Name of the related cluster node, and the last
                                    // one enumerated wins.
                                    clusterInfo.Owner = (string)node.Properties["Name"].Value;                                        
                                }
                                catch (Exception ) {}
                                node.Dispose();
                            }
                            nodeResults.Dispose();
                        }
                        using (var resourceResults = csv.GetRelated("MSCluster_Resource"))
                        {
                            foreach (ManagementObject resource in resourceResults)
                            {
                                try
                                {
                                    // DiskGuid comes from the resource's Id.
                                    clusterInfo.DiskGuid = (string)resource.Properties["Id"].Value;
                                }
                                catch (Exception ) { }
                                using (var diskResults = resource.GetRelated("MSCluster_Disk"))
                                {
                                    foreach (ManagementObject disk in diskResults)
                                    {
                                        try
                                        {
                                            clusterInfo.DiskSignature = (int)(uint)disk.Properties["Signature"].Value;
                                        }
                                        catch (Exception) { }
                                        try
                                        {
                                            clusterInfo.PortNumber = (int)(uint)disk.Properties["ScsiPort"].Value;
                                        }
                                        catch (Exception ) { }
                                        try
                                        {
                                            clusterInfo.TargetId = (int)(uint)disk.Properties["ScsiTargetId"].Value;
                                        }
                                        catch (Exception ) { }
                                        try
                                        {
                                            clusterInfo.LUN = (int)(uint)disk.Properties["ScsiLun"].Value;
                                        }
                                        catch (Exception ) { }
                                        try
                                        {
                                            clusterInfo.DiskNumber = Convert.ToUInt32((string)disk.Properties["Name"].Value);
                                        }
                                        catch (Exception ) { }
                                        using (var partitionResults = disk.GetRelated("MSCluster_DiskPartition"))
                                        {
                                            foreach (ManagementObject partiton in partitionResults)
                                            {
                                                try
                                                {
                                                    // MountPoints is a string array, and its first entry
                                                    // becomes DeviceName. A null or empty array throws
                                                    // inside the try block and leaves DeviceName as it
                                                    // was.
                                                    string[] paths = (string[]) partiton.Properties["MountPoints"].Value;
                                                    clusterInfo.DeviceName = paths[0];
                                                }
                                                catch (Exception ) {}
                                                try
                                                {
                                                    // VolumeGuidName holds the partition's Path as text.
                                                    clusterInfo.VolumeGuidName = partiton.Properties["Path"].Value.ToString();
                                                }
                                                catch (Exception ) { }
                                                try
                                                {
                                                    clusterInfo.VolumeLabel =
                                                        (string) partiton.Properties["VolumeLabel"].Value;
                                                }
                                                catch (Exception ) { }
                                                try
                                                {
                                                    // Replaces the folder name taken from the shared
                                                    // volume's Name with the last segment of the
                                                    // partition's Name, using the same
                                                    // after-the-last-backslash rule.
                                                    clusterInfo.VolumeFolderName =
                                                        partiton.Properties["Name"].Value.ToString().Substring(
                                                            partiton.Properties["Name"].Value.ToString().LastIndexOf(
                                                                "\\", StringComparison.Ordinal) + 1);
                                                }
                                                catch (Exception ) { }
                                                partiton.Dispose();
                                            }
                                            partitionResults.Dispose();
                                        }
                                        infoList.Add(clusterInfo);
                                        disk.Dispose();
                                    }
                                    resource.Dispose();
                                }
                            }
                        }
                        csv.Dispose();
                    }
                }
                searcher.Dispose();
            }
            return infoList;
        }

        /// <summary>
        /// Locks on the instance, so two threads sharing one ClusterApiWMI never run these
        /// shared-volume queries at the same time. Calls through different instances are not
        /// serialized, and no other method here takes the lock. Returns null on systems that are
        /// neither 2012-or-later nor 2008 R2.
        /// </summary>
        public List<ClusterSharedVolumeInfo> GetClusterSharedVolumeInfo()
        {
            lock (this)
            {
                if (WindowsUtil.IsWindows2012Up())
                {
                    return GetClusterSharedVolumeInfoWin2012();
                }
                if (WindowsUtil.IsWindowsServer2008R2())
                {
                    return GetClusterSharedVolumeInfoWin2008R2();
                }
                return null;
            }
        }

        /// <summary>
        /// Selects every property of each cluster shared volume. Owner and DiskGuid come from its
        /// related resources; mount point, volume path and label come from its related partitions;
        /// disk number, signature and SCSI address come from each partition's disks. Exactly one
        /// entry is added per volume.
        /// </summary>
        static List<ClusterSharedVolumeInfo> GetClusterSharedVolumeInfoWin2012()
        {
            var infoList = new List<ClusterSharedVolumeInfo>();
            var queryString = "SELECT * FROM  MSCluster_ClusterSharedVolume";
            using (var searcher = new ManagementObjectSearcher(@"root\MSCluster", queryString))
            {
                using (var results = searcher.Get())
                {
                    // Declared outside the loop, but each volume gets a new object, so no values
                    // carry over from the previous volume.
                    ClusterSharedVolumeInfo clusterInfo = null;
                    foreach (ManagementObject csv in results)
                    {
                        clusterInfo = new ClusterSharedVolumeInfo();
                        // Uses the same after-the-last-backslash rule as the 2008 R2 path. This
                        // read is outside any try block, so a null Name ends the call.
                        clusterInfo.VolumeFolderName =
                            csv.Properties["Name"].Value.ToString().Substring(
                                csv.Properties["Name"].Value.ToString().LastIndexOf("\\", 
                                    StringComparison.Ordinal) + 1);
                        using (var resourceResults = csv.GetRelated("MSCluster_Resource"))
                        {
                            foreach (ManagementObject resource in resourceResults)
                            {
                                try
                                {
                                    // OwnerNode is read straight from the resource. When several
                                    // resources are related, the last one enumerated wins.
                                    clusterInfo.Owner = resource.Properties["OwnerNode"].Value.ToString();                                        
                                }
                                catch (Exception ) { }
                                try
                                {
                                    clusterInfo.DiskGuid = clusterInfo.DiskGuid =
                                    resource.Properties["Id"].Value.ToString();                                        
                                }
                                catch (Exception ) { }
                                resource.Dispose();
                            }
                            resourceResults.Dispose();
                        }
                        using (var partitionResults = csv.GetRelated("MSCluster_DiskPartition"))
                        {
                            foreach (ManagementObject partiton in partitionResults)
                            {
                                // This part is not inside a try block. A partition without a path
                                // throws, and the exception propagates out of the whole call.
                                string[] paths = (string[])partiton.Properties["MountPoints"].Value;
                                // DeviceName becomes the first mount point, or null when the array
                                // is null or empty, so no index error can occur here.
                                clusterInfo.DeviceName = paths != null && paths.Length > 0 ? paths[0] : null;
                                clusterInfo.VolumeGuidName = partiton.Properties["Path"].Value.ToString();
                                clusterInfo.VolumeLabel = (string)partiton.Properties["VolumeLabel"].Value;
                                using (var diskResults = partiton.GetRelated("MSCluster_Disk"))
                                {

                                    foreach (ManagementObject disk in diskResults)
                                    {

                                        try
                                        {
                                            // The disk number comes from the Number property here,
                                            // not from parsing Name as on the 2008 R2 path.
                                            clusterInfo.DiskNumber = Convert.ToUInt32(disk.Properties["Number"].Value);
                                        }
                                        catch (Exception ) { }
                                        try
                                        {
                                            // The signature is read as an unsigned 32-bit value
                                            // and reinterpreted as int, as on the other paths.
                                            clusterInfo.DiskSignature = (int)Convert.ToUInt32(disk.Properties["Signature"].Value);
                                        }
                                        catch (Exception ) { }
                                        try
                                        {
                                            // Unlike the signature, these values use
                                            // Convert.ToInt32, so a value above 2147483647 throws
                                            // OverflowException. The exception is caught, and the
                                            // field keeps its previous value instead of wrapping
                                            // to a negative number.
                                            clusterInfo.PortNumber = Convert.ToInt32(disk.Properties["ScsiPort"].Value);
                                        }
                                        catch (Exception ) { }
                                        try
                                        {
                                            clusterInfo.TargetId = clusterInfo.TargetId =
                                           Convert.ToInt32(disk.Properties["ScsiTargetId"].Value);
                                        }
                                        catch (Exception ) { }
                                        try
                                        {
                                            clusterInfo.LUN = Convert.ToInt32(disk.Properties["ScsiLun"].Value);
                                        }
                                        catch (Exception ) { }

                                        disk.Dispose();
                                    }
                                    diskResults.Dispose();
                                }
                                partiton.Dispose();
                            }
                            partitionResults.Dispose();
                        }
                        // Added once per volume after all related objects are read. A volume with
                        // no related resource or partition still appears, holding only its folder
                        // name.
                        infoList.Add(clusterInfo);
                        csv.Dispose();
                    }
                    results.Dispose();
                }
                searcher.Dispose();
            }
            return infoList;
        }

        /// <summary>
        /// Reads every cluster resource in the local namespace into a ClusterResourceInfo,
        /// including its private properties sorted into a string dictionary and an int dictionary.
        /// Name, OwnerNode, Description and Type are converted with ToString outside any try block,
        /// so a null in any of them ends the whole call with an exception.
        /// </summary>
        public List<ClusterResourceInfo> GetResourceInfo()
        {
            var resources = new List<ClusterResourceInfo>();
            var queryString = "SELECT * FROM  MSCluster_Resource";
            using (var searcher = new ManagementObjectSearcher(@"root\MSCluster", queryString))
            {
                using (var results = searcher.Get())
                {
                    foreach (ManagementObject resource in results)
                    {
                        var resourceInfo = new ClusterResourceInfo(resource.Properties["Name"].Value.ToString());
                        resourceInfo.Owner = resource.Properties["OwnerNode"].Value.ToString();
                        // State is unboxed as uint and reduced to two strings: 2 gives "Online",
                        // while 3, 4 or 129 give "Offline".
                        resourceInfo.State = Convert.ToInt32((uint)resource.Properties["State"].Value) == (int) ClusterApiWMI.ClusterResourceState.ClusterResourceOnline ? "Online" : "Offline";
                        resourceInfo.Description = resource.Properties["Description"].Value.ToString();
                        resourceInfo.Type = resource.Properties["Type"].Value.ToString();
                        // PrivateProperties is an embedded object whose properties depend on the
                        // resource type. Each property with a non-null value is stored according
                        // to its CIM type.
                        using (var privateProps =
                                (ManagementBaseObject)resource.Properties["PrivateProperties"].Value)
                        {                         
                            
                            foreach (var prop in privateProps.Properties)
                            {
                                if (prop.Value != null)
                                {
                                    switch (prop.Type)
                                    {
                                        case CimType.String:
                                            // Add is used rather than the indexer, so a name that
                                            // is already present throws ArgumentException. That
                                            // exception is not caught.
                                            resourceInfo.StringProperties.Add(prop.Name, prop.Value.ToString());
                                            break;
                                        case CimType.DateTime:
                                            // The CIM datetime text is parsed to a DateTime and
                                            // formatted with the invariant culture. Unlike the
                                            // other branches, it checks for an existing key first.
                                            if(!resourceInfo.StringProperties.ContainsKey(prop.Name)) 
                                                resourceInfo.StringProperties.Add(prop.Name,
                                                    (ManagementDateTimeConverter.ToDateTime(prop.Value.ToString()).ToString(
                                                        CultureInfo.InvariantCulture)));
                                            break;
                                        case CimType.Boolean:
                                            resourceInfo.StringProperties.Add(prop.Name, prop.Value.ToString());
                                            break;
                                        case CimType.UInt8:
                                            // Byte-array properties are decoded as ASCII, one
                                            // character per byte. Bytes above 127 become '?'.
                                            System.Text.Encoding enc = Encoding.ASCII;
                                            resourceInfo.StringProperties.Add(prop.Name, enc.GetString((byte[])prop.Value));
                                            break;
                                        case CimType.UInt32:
                                            // UInt32 values are reinterpreted as int; for example,
                                            // 4294967295 becomes -1 in the default unchecked
                                            // context.
                                            resourceInfo.IntProperties.Add(prop.Name, (int)(uint)prop.Value);
                                            break;                                                                             
                                        default:
                                            // Any other CIM type is converted to int; values that
                                            // cannot be converted, such as arrays, are skipped.
                                            try
                                            {
                                                resourceInfo.IntProperties.Add(prop.Name, Convert.ToInt32(prop.Value));
                                            }
                                            catch (Exception) { }
                                            break;
                                    }
                                }                                
                            }
                            privateProps.Dispose();
                        }
                        resource.Dispose();
                        resources.Add(resourceInfo);
                    }
                    results.Dispose();
                }
                searcher.Dispose();
            }
            return resources;
        }

        /// <summary>
        /// Finds every MSCluster_Resource whose name equals res.Name and invokes BringOnline on
        /// each, with no arguments. It returns true even when nothing matched. Exceptions from the
        /// query or the method call propagate instead of producing false.
        /// </summary>
        public bool OnlineClusterResource(ClusterResourceInfo res)
        {
            using (var searcher = new ManagementObjectSearcher(@"root\MSCluster", String.Format("SELECT * FROM  MSCluster_Resource where name = '{0}'", EscapeWqlString(res.Name))))
            {
                using (var results = searcher.Get())
                {
                    foreach (ManagementObject resource in results)
                    {
                        using (resource)
                        {
                            // Invokes "BringOnline" on each matching resource.
                            resource.InvokeMethod("BringOnline", null, null);
                        }
                    }
                }
            }   
            return true;
        }
 
        /// <summary>
        /// Sets the Hyper-V virtual machine whose Name equals vmGUID to Enabled (true) or Disabled
        /// (false) and blocks while any resulting job runs. Throws ArgumentException when no
        /// machine matches. Throws InvalidOperationException when the job fails or the call returns
        /// Failed or AccessDenied. A null result or any other return code ends without an error.
        /// </summary>
        public static void RequestVMStateChange(string vmGUID, bool bAction)
        {
            // Added to allow for upgrade scenario with shadow module. Created new directory for testing
            const string hyperVRoot = @"\\.\root\virtualization";
            const string hyperVRoot2 = @"\\.\root\virtualization\v2";
            // Each namespace is probed for the Msvm_ComputerSystem class. When both exist, v2 is
            // used only if a fixed local directory is present; for example, with both namespaces
            // and no directory, root\virtualization is chosen.
            bool bHyperVRoot = WMIUtil.DoClassesExist(hyperVRoot, new string[] { "Msvm_ComputerSystem" });
            bool bHyperVRoot2 = WMIUtil.DoClassesExist(hyperVRoot2, new string[] { "Msvm_ComputerSystem" });
            bool bTestUpgrade = Directory.Exists(@"C:\Work\Temp\TestVirtualizationV2");
            string scopeLocation=string.Empty;
            if (bHyperVRoot && bHyperVRoot2)
            {
                if (bTestUpgrade)
                {
                    scopeLocation = hyperVRoot2;
                }
                else
                {
                    scopeLocation = hyperVRoot;
                }
            } 
            else if(bHyperVRoot)
            {
                scopeLocation = hyperVRoot;
            }
            else if(bHyperVRoot2)
            {
                scopeLocation = hyperVRoot2;
            }
            else
            {
                scopeLocation = hyperVRoot; // New default. Use failure path to get right error code
            }
            Logger.WriteLog("Using WMI namespace of '{0}'",scopeLocation);
            // The scope uses default connection options on the local machine.
            var serverScope = new ManagementScope(scopeLocation, null); 
            ManagementObject vm = GetTargetComputerByGUID(vmGUID, serverScope);
            if (vm == null)
            {
                throw new ArgumentException(String.Format("The virtual machine '{0}' could not be found.", vmGUID));
            }

            // Obtain in-parameters for the method
            ManagementBaseObject inParams = vm.GetMethodParameters("RequestStateChange");

            // Add the input parameters.
            if (bAction)
            {
                // Only RequestedState is filled in; the other in-parameters keep the defaults
                // returned by GetMethodParameters.
                inParams["RequestedState"] = 2; // RequestedState.Enabled (2)
            }
            else
            {
                inParams["RequestedState"] = 3; // RequestedState.Disabled (3)
            }
            // Execute the method and obtain the return values.
            ManagementBaseObject outParams = vm.InvokeMethod("RequestStateChange", inParams, null);

            // Process any additional information
            // rVal can be: Completed (0), Started (4096), Failed (32768), or Access Denied (32769)
            if (outParams != null && (uint)outParams["ReturnValue"] == ReturnCode.Started)
            {
                // Started means the change runs as a WMI job. JobCompleted blocks, polling every
                // second, until that job finishes, and a failed job becomes an exception.
                if (JobCompleted(outParams, serverScope))
                {
                    Logger.WriteLog("{0} state was changed successfully.", vmGUID);
                }
                else
                {
                    Logger.WriteLog("Failed to change virtual system state");
                    throw new InvalidOperationException(String.Format("Failed to change the state of virtual machine '{0}'.", vmGUID));
                }
            }
            else if (outParams != null && ((uint)outParams["ReturnValue"] == ReturnCode.Failed || (uint)outParams["ReturnValue"] == ReturnCode.AccessDenied))
            {
                // The message includes the raw return value, for example 32769 for access denied.
                throw new InvalidOperationException(String.Format("Failed to change the state of virtual machine '{0}', return value {1}.", vmGUID, outParams["ReturnValue"]));
            }
        }

        #endregion

        #region Implementation of IClusterApi

        /// <summary>
        /// Treats the resource's VmID string property as the machine name passed to
        /// RequestVMStateChange, with onlineState choosing Enabled or Disabled. Any exception,
        /// including a missing VmID key, is logged as a warning and turned into false; success
        /// returns true.
        /// </summary>
        public bool ChangeResourceOnlineState(ClusterResourceInfo res, bool onlineState, int timeOut)
        {
            var node = res.Owner;
            if (timeOut <= 0)
            {
                // A timeout of zero or less is replaced by DEFAULT_TIMEOUT.
                timeOut = DEFAULT_TIMEOUT;
            }
            try
            {
                Logger.WriteLog("Resource Name: {0} State: {1}", res.Name, onlineState);

                // The dictionary indexer throws KeyNotFoundException when VmID is absent, and the
                // catch below turns that into a false result.
                RequestVMStateChange(res.StringProperties["VmID"], onlineState);

                return true;
            }
            catch (Exception ex)
            {
                Logger.WriteEventWarning("Exception caught during change to online state: {0}",ex);
            }
  
            return false;
        }
        #endregion
    }
}
