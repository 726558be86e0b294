/*
 * Wraps the native failover-cluster calls in clusapi.dll and resutils.dll behind IClusterApi. It
 * reports whether this machine is clustered, lists node names, describes disk and cluster shared
 * volume resources, gathers resource properties, and brings a resource online or offline. Every
 * public method except IsClustered opens its own cluster handle with OpenCluster. The listing
 * methods then open an enumeration, read names with ClusterEnum into a caller-allocated UTF-16
 * buffer, and open each named resource. Resource details come from ClusterResourceControl in two
 * calls: a sizing call with no output buffer, then a fetch into a buffer of the reported size,
 * which is then parsed. IsClustered records success in a static flag that IsAvailable reads.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.ComponentModel;
using Galnoren.Common.Logging;
using System.Text;
using System.Diagnostics;
using System.Threading;

namespace ReplayManagerCommon.Cluster
{
    /// <summary>
    /// Implements IClusterApi with direct P/Invoke calls. The class keeps no per-instance state:
    /// its only field is static, and every native handle is opened and closed within a single
    /// method call.
    /// </summary>
    public class ClusterApiWin32 : IClusterApi
    {
        /// <summary>
        /// Shared by every instance. It starts false and only a successful IsClustered call sets it
        /// to true; nothing in this class sets it back, so once true it stays true for the life of
        /// the process.
        /// </summary>
        private static bool _isAvailable = false;
        /// <summary>
        /// Returns the cached result of IsClustered without contacting the cluster, so it reads
        /// false until IsClustered has succeeded at least once.
        /// </summary>
        public bool IsAvailable
        {
            get
            {
                return _isAvailable;
            }
        }

        #region Win32 API constants

        /// <summary>
        /// Control codes passed as dwControlCode to ClusterResourceControl by the storage and
        /// property readers below. Each value equals the CLUSCTL_RESOURCE_CODES enum member of the
        /// same name.
        /// </summary>
        const int CLUSCTL_RESOURCE_STORAGE_GET_SHARED_VOLUME_INFO = 0x01000225;
        const int CLUSCTL_RESOURCE_STORAGE_GET_DISK_INFO = 0x01000191;
        const int CLUSCTL_RESOURCE_GET_CLASS_INFO = 0x0100000D;
        const int CLUSCTL_RESOURCE_GET_COMMON_PROPERTIES = 0x01000059;
        const int CLUSCTL_RESOURCE_ENUM_PRIVATE_PROPERTIES = 0x01000079;
        const int CLUSCTL_RESOURCE_GET_PRIVATE_PROPERTIES = 0x01000081;

        /// <summary>
        /// Syntax markers that open each entry of a cluster value list. FillInVolumeDiskInfo
        /// switches on them, GetInfoFromValueList compares entries against one of them, and the
        /// zero end mark stops both parsers.
        /// </summary>
        const int CLUSPROP_SYNTAX_CSV_INFO = 0x00010001;
        const int CLUSPROP_SYNTAX_DISK_SIGNATURE = 0x00050002;
        const int CLUSPROP_SYNTAX_DISK_GUID = 0x000b0003;
        const int CLUSPROP_SYNTAX_SCSI_ADDRESS = 0x00060002;
        const int CLUSPROP_SYNTAX_DISK_NUMBER = 0x00070002;
        const int CLUSPROP_SYNTAX_PARTITION_INFO = 0x00080001;
        const int CLUSPROP_SYNTAX_DISK_SIZE = 0x000c0006;
        const int CLUSPROP_SYNTAX_ENDMARK = 0x00000000;

        /// <summary>
        /// Object-type flags for ClusterOpenEnum. This class opens node, resource and
        /// shared-volume-resource enumerations with them.
        /// </summary>
        const UInt32 CLUSTER_ENUM_NODE = (0x00000001);
        const UInt32 CLUSTER_ENUM_RESTYPE = (0x00000002);
        const UInt32 CLUSTER_ENUM_RESOURCE = (0x00000004);
        const UInt32 CLUSTER_ENUM_GROUP = (0x00000008);
        const UInt32 CLUSTER_ENUM_NETWORK = (0x00000010);
        const UInt32 CLUSTER_ENUM_NETINTERFACE = (0x00000020);
        const UInt32 CLUSTER_ENUM_SHARED_VOLUME_RESOURCE = (0x40000000);
        const UInt32 CLUSTER_ENUM_INTERNAL_NETWORK = (0x80000000);

        /// <summary>
        /// Public catalogue of resource control codes for callers; the methods in this class pass
        /// the private constants above rather than these members.
        /// </summary>
        public enum CLUSCTL_RESOURCE_CODES : int
        {
            CLUSCTL_RESOURCE_SET_CSV_MAINTENANCE_MODE = 0x00400296,
            CLUSCTL_RESOURCE_UNKNOWN = 0x01000000,
            CLUSCTL_RESOURCE_GET_CHARACTERISTICS = 0x01000005,
            CLUSCTL_RESOURCE_GET_FLAGS = 0x01000009,
            CLUSCTL_RESOURCE_GET_CLASS_INFO = 0x0100000D,
            CLUSCTL_RESOURCE_GET_REQUIRED_DEPENDENCIES = 0x01000011,
            CLUSCTL_RESOURCE_GET_NAME = 0x01000029,
            CLUSCTL_RESOURCE_GET_RESOURCE_TYPE = 0x0100002D,
            CLUSCTL_RESOURCE_GET_ID = 0x01000039,
            CLUSCTL_RESOURCE_ENUM_COMMON_PROPERTIES = 0x01000051,
            CLUSCTL_RESOURCE_GET_RO_COMMON_PROPERTIES = 0x01000055,
            CLUSCTL_RESOURCE_GET_COMMON_PROPERTIES = 0x01000059,
            CLUSCTL_RESOURCE_VALIDATE_COMMON_PROPERTIES = 0x01000061,
            CLUSCTL_RESOURCE_GET_COMMON_PROPERTY_FMTS = 0x01000065,
            CLUSCTL_RESOURCE_ENUM_PRIVATE_PROPERTIES = 0x01000079,
            CLUSCTL_RESOURCE_GET_RO_PRIVATE_PROPERTIES = 0x0100007D,
            CLUSCTL_RESOURCE_GET_PRIVATE_PROPERTIES = 0x01000081,
            CLUSCTL_RESOURCE_VALIDATE_PRIVATE_PROPERTIES = 0x01000089,
            CLUSCTL_RESOURCE_GET_PRIVATE_PROPERTY_FMTS = 0x0100008D,
            CLUSCTL_RESOURCE_GET_REGISTRY_CHECKPOINTS = 0x010000A9,
            CLUSCTL_RESOURCE_GET_CRYPTO_CHECKPOINTS = 0x010000B5,
            CLUSCTL_RESOURCE_GET_LOADBAL_PROCESS_LIST = 0x010000C9,
            CLUSCTL_RESOURCE_GET_NETWORK_NAME = 0x01000169,
            CLUSCTL_RESOURCE_NETNAME_GET_VIRTUAL_SERVER_TOKEN = 0x0100016D,
            CLUSCTL_RESOURCE_NETNAME_REGISTER_DNS_RECORDS = 0x01000172,
            CLUSCTL_RESOURCE_GET_DNS_NAME = 0x01000175,
            CLUSCTL_RESOURCE_NETNAME_SET_PWD_INFO = 0x0100017A,
            CLUSCTL_RESOURCE_NETNAME_DELETE_CO = 0x0100017E,
            CLUSCTL_RESOURCE_NETNAME_VALIDATE_VCO = 0x01000181,
            CLUSCTL_RESOURCE_NETNAME_RESET_VCO = 0x01000185,
            CLUSCTL_RESOURCE_STORAGE_GET_DISK_INFO = 0x01000191,
            CLUSCTL_RESOURCE_STORAGE_IS_PATH_VALID = 0x01000199,
            CLUSCTL_RESOURCE_QUERY_DELETE = 0x010001B9,
            CLUSCTL_RESOURCE_QUERY_MAINTENANCE_MODE = 0x010001E1,
            CLUSCTL_RESOURCE_STORAGE_GET_DISK_INFO_EX = 0x010001F1,
            CLUSCTL_RESOURCE_STORAGE_GET_MOUNTPOINTS = 0x01000211,
            CLUSCTL_RESOURCE_STORAGE_GET_DIRTY = 0x01000219,
            CLUSCTL_RESOURCE_STORAGE_GET_SHARED_VOLUME_INFO = 0x01000225,
            CLUSCTL_RESOURCE_FILESERVER_SHARE_REPORT = 0x01000251,
            CLUSCTL_RESOURCE_FSWITNESS_GET_EPOCH_INFO = 0x0110005D,
            CLUSCTL_RESOURCE_SET_COMMON_PROPERTIES = 0x0140005E,
            CLUSCTL_RESOURCE_SET_PRIVATE_PROPERTIES = 0x01400086,
            CLUSCTL_RESOURCE_ADD_REGISTRY_CHECKPOINT = 0x014000A2,
            CLUSCTL_RESOURCE_DELETE_REGISTRY_CHECKPOINT = 0x014000A6,
            CLUSCTL_RESOURCE_ADD_CRYPTO_CHECKPOINT = 0x014000AE,
            CLUSCTL_RESOURCE_DELETE_CRYPTO_CHECKPOINT = 0x014000B2,
            CLUSCTL_RESOURCE_UPGRADE_DLL = 0x014000BA,
            CLUSCTL_RESOURCE_ADD_REGISTRY_CHECKPOINT_64BIT = 0x014000BE,
            CLUSCTL_RESOURCE_ADD_REGISTRY_CHECKPOINT_32BIT = 0x014000C2,
            CLUSCTL_RESOURCE_IPADDRESS_RENEW_LEASE = 0x014001BE,
            CLUSCTL_RESOURCE_IPADDRESS_RELEASE_LEASE = 0x014001C2,
            CLUSCTL_RESOURCE_SET_MAINTENANCE_MODE = 0x014001E6,
            CLUSCTL_RESOURCE_STORAGE_SET_DRIVELETTER = 0x014001EA,
            CLUSCTL_RESOURCE_FILESERVER_SHARE_ADD = 0x01400245,
            CLUSCTL_RESOURCE_FILESERVER_SHARE_DEL = 0x01400249,
            CLUSCTL_RESOURCE_FILESERVER_SHARE_MODIFY = 0x0140024D,
            CLUSCTL_RESOURCE_ENABLE_SHARED_VOLUME_DIRECTIO = 0x0140028A,
            CLUSCTL_RESOURCE_DISABLE_SHARED_VOLUME_DIRECTIO = 0x0140028E,
            CLUSCTL_RESOURCE_SET_SHARED_VOLUME_BACKUP_MODE = 0x0140029A,
            CLUSCTL_RESOURCE_DELETE = 0x01500006,
            CLUSCTL_RESOURCE_INSTALL_NODE = 0x0150000A,
            CLUSCTL_RESOURCE_EVICT_NODE = 0x0150000E,
            CLUSCTL_RESOURCE_ADD_DEPENDENCY = 0x01500012,
            CLUSCTL_RESOURCE_REMOVE_DEPENDENCY = 0x01500016,
            CLUSCTL_RESOURCE_ADD_OWNER = 0x0150001A,
            CLUSCTL_RESOURCE_REMOVE_OWNER = 0x0150001E,
            CLUSCTL_RESOURCE_SET_NAME = 0x01500026,
            CLUSCTL_RESOURCE_CLUSTER_NAME_CHANGED = 0x0150002A,
            CLUSCTL_RESOURCE_CLUSTER_VERSION_CHANGED = 0x0150002E,
            CLUSCTL_RESOURCE_FORCE_QUORUM = 0x01500046,
            CLUSCTL_RESOURCE_INITIALIZE = 0x0150004A,
            CLUSCTL_RESOURCE_STATE_CHANGE_REASON = 0x0150004E,
            CLUSCTL_RESOURCE_PROVIDER_STATE_CHANGE = 0x01500052,
            CLUSCTL_RESOURCE_LEAVING_GROUP = 0x01500056,
            CLUSCTL_RESOURCE_JOINING_GROUP = 0x0150005A,
            CLUSCTL_RESOURCE_FSWITNESS_SET_EPOCH_INFO = 0x01500062,
            CLUSCTL_RESOURCE_FSWITNESS_RELEASE_LOCK = 0x01500066,
            CLUSCTL_RESOURCE_NETNAME_CREDS_UPDATED = 0x01C0018A,
            CLUSCTL_RESOURCE_STORAGE_CLUSTER_DISK = 0x01C00212
        }

        #endregion //Win32 API constants

        #region Public Methods

        /// <summary>
        /// SetLastError is set on each import so that Marshal.GetLastWin32Error, or a parameterless
        /// Win32Exception, can read the native failure code after a call returns a null handle or
        /// false.
        /// </summary>
        [DllImport("clusapi.dll", SetLastError = true)]
        public static extern IntPtr OpenCluster([MarshalAs(UnmanagedType.LPWStr)] String lpszClusterName);

        [DllImport("clusapi.dll", SetLastError = true)]
        public static extern bool CloseCluster(IntPtr hCluster);

        [DllImport("clusapi.dll", SetLastError = true)]
        public static extern IntPtr OpenClusterResource(IntPtr hCluster, [MarshalAs(UnmanagedType.LPWStr)] String lpszResourceName);

        [DllImport("clusapi.dll", SetLastError = true)]
        public static extern bool CloseClusterResource(IntPtr hResource);

        /// <summary>
        /// Called twice per query in this class: first with a null output buffer and zero size to
        /// learn the required byte count in lpBytesReturned, then with a buffer of that size to
        /// receive the data.
        /// </summary>
        [DllImport("clusapi.dll", SetLastError = true)]
        public static extern UInt32 ClusterResourceControl(IntPtr hResource, IntPtr hHostNode, UInt32 dwControlCode, IntPtr lpInBuffer, UInt32 cbInBufferSize, IntPtr lpOutBuffer, UInt32 cbOutBufferSize, out UInt32 lpBytesReturned);

        [DllImport("clusapi.dll", SetLastError = true)]
        public static extern IntPtr ClusterOpenEnum(IntPtr hCluster, UInt32 dwType);

        [DllImport("clusapi.dll", SetLastError = true)]
        public static extern UInt32 ClusterCloseEnum(IntPtr hEnum);

        /// <summary>
        /// lpcchName is in/out: the caller passes the buffer capacity in characters and the call
        /// rewrites it. Every loop below therefore resets it to 512 before asking for the next
        /// index, and each loop ends as soon as a call returns nonzero.
        /// </summary>
        [DllImport("clusapi.dll", SetLastError = true)]
        public static extern UInt32 ClusterEnum(IntPtr hEnum, UInt32 dwIndex, out UInt32 lpdwType, IntPtr lpszName, ref UInt32 lpcchName);

        /// <summary>
        /// The int result is compared against CLUSTER_RESOURCE_STATE. The owning node and group
        /// names are written into the supplied buffers, whose capacities are passed by reference in
        /// characters.
        /// </summary>
        [DllImport("clusapi.dll", SetLastError = true)]
        public static extern int GetClusterResourceState(IntPtr hResource, IntPtr lpszNodeName, ref UInt32 lpcchNodeName, IntPtr lpszGroupName, ref UInt32 lpcchGroupName);

        [DllImport("clusapi.dll", SetLastError = true)]
        public static extern UInt32 OnlineClusterResource(IntPtr hResource);

        [DllImport("clusapi.dll", SetLastError = true)]
        public static extern UInt32 OfflineClusterResource(IntPtr hResource);

        /// <summary>
        /// GetClusterNodeNames calls this with a null node handle to get the ID of the node running
        /// this code, and with an opened node handle to get that node's ID.
        /// </summary>
        [DllImport("clusapi.dll", SetLastError = true)]
        public static extern UInt32 GetClusterNodeId(IntPtr hNode, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder lpszNodeId, ref UInt32 lpcchName);

        [DllImport("clusapi.dll", SetLastError = true)]
        public static extern IntPtr OpenClusterNode(IntPtr hCluster, [MarshalAs(UnmanagedType.LPWStr)] String lpszNodeName);

        [DllImport("clusapi.dll", SetLastError = true)]
        public static extern bool CloseClusterNode(IntPtr hNode);

        /// <summary>
        /// The ResUtilFind helpers each search a property list returned by ClusterResourceControl
        /// for one named property of a particular format. GetResourceProperties tries them in turn
        /// and releases each returned value buffer with Marshal.FreeHGlobal.
        /// </summary>
        [DllImport("resutils.dll", SetLastError = true)]
        public static extern UInt32 ResUtilFindSzProperty(IntPtr pPropertyList, UInt32 cbPropertyListSize, [MarshalAs(UnmanagedType.LPWStr)] String pszPropertyName, out IntPtr pszPropertyValue);

        [DllImport("resutils.dll", SetLastError = true)]
        public static extern UInt32 ResUtilFindDwordProperty(IntPtr pPropertyList, UInt32 cbPropertyListSize, [MarshalAs(UnmanagedType.LPWStr)] String pszPropertyName, out UInt32 pdwPropertyValue);

        [DllImport("resutils.dll", SetLastError = true)]
        public static extern UInt32 ResUtilFindBinaryProperty(IntPtr pPropertyList, UInt32 cbPropertyListSize, [MarshalAs(UnmanagedType.LPWStr)] String pszPropertyName, ref IntPtr pbPropertyValue, ref UInt32 pcbPropertyValue);

        [DllImport("resutils.dll", SetLastError = true)]
        public static extern UInt32 ResUtilFindExpandedSzProperty(IntPtr pPropertyList, UInt32 cbPropertyListSize, [MarshalAs(UnmanagedType.LPWStr)] String pszPropertyName, ref IntPtr pszPropertyValue);

        [DllImport("resutils.dll", SetLastError = true)]
        public static extern UInt32 ResUtilFindMultiSzProperty(IntPtr pPropertyList, UInt32 cbPropertyListSize, [MarshalAs(UnmanagedType.LPWStr)] String pszPropertyName, ref IntPtr pbPropertyValue, ref UInt32 pcbPropertyValue);

        /// <summary>
        /// Both checks must pass: a process named clussvc must be running, and OpenCluster must
        /// return a positive handle, which is closed at once. Only then is the static availability
        /// flag set. Each failure path logs its reason and returns false.
        /// </summary>
        public bool IsClustered()
        {
            // The process check comes first, so OpenCluster is only attempted while a clussvc
            // process exists.
            Process[] processlist = Process.GetProcessesByName("clussvc");
            if (processlist.Length > 0)
            {
                IntPtr cluster = OpenCluster("");
                // The handle is compared as a signed 64-bit value, so only a positive value counts
                // as success.
                if (cluster.ToInt64() > 0)
                {
                    CloseCluster(cluster);
                    _isAvailable = true;
                    return true;
                }
                else
                {
                    Logger.WriteLog("Attempt to open cluster failed.  GetLastError returned {0}", Marshal.GetLastWin32Error());
                }

            }
            else
            {
                Logger.WriteLog("Cluster Service Process is not running.");
            }

            return false;
        }

        /// <summary>
        /// Lists the node names from a node enumeration, skipping empty names and duplicates. With
        /// excludeCurrentNode, a node is kept only if its ID can be read and differs from the local
        /// node's ID, so a node whose ID lookup fails is dropped. If the cluster cannot be opened,
        /// the failure is logged and the list comes back empty. The cluster handle, enum and name
        /// buffer are released in nested finally blocks, in reverse order of acquisition.
        /// </summary>
        public List<string> GetClusterNodeNames(bool excludeCurrentNode)
        {
            List<string> clusterNodes = new List<string>();
            // Filled on the first node checked and reused once it is non-empty, so the local ID
            // lookup repeats only while it keeps failing.
            string currentNodeId = string.Empty;

            IntPtr hCluster = OpenCluster("");
            if (hCluster != IntPtr.Zero)
            {
                try
                {
                    IntPtr hClusterEnum = ClusterOpenEnum(hCluster, CLUSTER_ENUM_NODE);
                    if (hClusterEnum != IntPtr.Zero)
                    {
                        try
                        {
                            UInt32 result;

                            UInt32 dwIndex = 0;
                            UInt32 lpdwType = (uint)4;
                            UInt32 lpcchName = 512;
                            // 512 UTF-16 characters, or 1024 bytes, reused for every enumeration
                            // index and freed in the innermost finally.
                            IntPtr lpNodeName = Marshal.AllocHGlobal((int)lpcchName * 2);
                            try
                            {
                                // dwIndex is post-incremented, so successive calls ask for
                                // positions 0, 1, 2 and so on.
                                result = ClusterEnum(hClusterEnum, dwIndex++, out lpdwType, lpNodeName, ref lpcchName);
                                while (result == 0)
                                {
                                    string nodeName = Marshal.PtrToStringUni(lpNodeName);
                                    if (!string.IsNullOrEmpty(nodeName) && !clusterNodes.Contains(nodeName))
                                    {
                                        bool includeNode = true;
                                        if (excludeCurrentNode)
                                        {

                                            // Each node starts out excluded; only a successful ID
                                            // read that differs from the local ID sets it back to
                                            // included.
                                            includeNode = false;
                                            uint nodeIdLength = 1024;
                                            StringBuilder nodeId = new StringBuilder((int)nodeIdLength);
                                            if (string.IsNullOrEmpty(currentNodeId))
                                            {
                                                result = GetClusterNodeId(IntPtr.Zero, nodeId, ref nodeIdLength);
                                                if (result == 0)
                                                {
                                                    currentNodeId = nodeId.ToString();
                                                }
                                                // Clears the builder before it is reused for the
                                                // enumerated node, and restores the capacity count
                                                // because the call overwrote it with the length
                                                // written.
                                                nodeId.Remove(0, (int)nodeIdLength);
                                                nodeIdLength = 1024;
                                            }

                                            // Each node is opened by name only to read its ID; the
                                            // finally closes it even if the lookup throws.
                                            IntPtr tempNode = OpenClusterNode(hCluster, nodeName);
                                            if (tempNode != IntPtr.Zero)
                                            {
                                                try
                                                {
                                                    result = GetClusterNodeId(tempNode, nodeId, ref nodeIdLength);
                                                    // Example: if the local ID is "1" and this node's ID
                                                    // is "2", the strings differ and the node is kept;
                                                    // the local node's own ID compares equal, so it
                                                    // stays excluded.
                                                    if (result == 0 && string.Compare(nodeId.ToString(), currentNodeId) != 0)
                                                    {
                                                        includeNode = true;
                                                    }
                                                }
                                                finally
                                                {
                                                    //Make sure we clean up th node
                                                    CloseClusterNode(tempNode);
                                                }
                                            }
                                        }
                                        if (includeNode) { clusterNodes.Add(nodeName); }
                                    }

                                    // Restores the capacity that the previous call overwrote
                                    // before asking for the next index.
                                    lpcchName = 512;
                                    result = ClusterEnum(hClusterEnum, dwIndex++, out lpdwType, lpNodeName, ref lpcchName);
                                }
                            }
                            finally
                            {
                                //Unallocate the memory for the nodename
                                Marshal.FreeHGlobal(lpNodeName);
                            }
                        }
                        finally
                        {
                            //Make sure we close the node enum
                            ClusterCloseEnum(hClusterEnum);
                        }
                    }
                }
                finally
                {
                    //Make sure that we close the cluster handle
                    CloseCluster(hCluster);
                }
            }
            else
            {
                Logger.WriteLog("Error opening cluster connection: {0}", new Win32Exception());
            }

            return clusterNodes;
        }

        /// <summary>
        /// Returns one ClusterVolumeInfo for each resource that answers the disk-info control. The
        /// owner node is recorded before the disk check, and resources that cannot be opened by
        /// name are skipped without logging. If the cluster cannot be opened, the failure is logged
        /// and the list is empty.
        /// </summary>
        public List<ClusterVolumeInfo> GetClusterVolumeInfo()
        {
            //Start by looking for resources with volumes.  We need a 'properties'
            //Enum to look for all resources that are type Physical Disk, but we don't
            //know if cluster service is up.  So, we use the API to see if we're clustered
            //before we call this.  So, we can trust this result.
            //We couldn't use CLUSTER_ENUM_RESTYPE here because there's no resource type
            //of "Physical Disk".  Instead, the type of a physical disk is the GUID
            //You can see the list of physical disk resource types by opening PowerShell
            //and typing the following command
            //  get-clusterresource | foreach { Get-ClusterParameter -InputObject $_ } | where { $_.Name -like 'DiskIdGuid' -or $_.Name -like 'DiskSignature' -or $_.Name -like 'DiskNumber' } | ft -property ClusterObject
            //So we'll enum all and filter based on the available information.
            List<ClusterVolumeInfo> list = new List<ClusterVolumeInfo>();
            // The cluster handle stays open for the whole scan because each resource is opened
            // against it by name.
            IntPtr hCluster = OpenCluster("");
            if (hCluster != IntPtr.Zero)
            {
                try
                {
                    IntPtr hEnum = ClusterOpenEnum(hCluster, CLUSTER_ENUM_RESOURCE);
                    if (hEnum != IntPtr.Zero)
                    {
                        UInt32 result;

                        UInt32 dwIndex = 0;
                        UInt32 lpdwType = (uint)4;
                        UInt32 lpcchName = 512;
                        IntPtr lpNodeName = Marshal.AllocHGlobal((int)lpcchName * 2);
                        try
                        {
                            result = ClusterEnum(hEnum, dwIndex++, out lpdwType, lpNodeName, ref lpcchName);
                            while (result == 0)
                            {
                                String resName = Marshal.PtrToStringUni(lpNodeName);
                                IntPtr hResource = OpenClusterResource(hCluster, resName);
                                if (hResource != IntPtr.Zero)
                                {
                                    try
                                    {
                                        ClusterVolumeInfo info = new ClusterVolumeInfo();
                                        info.Owner = GetResourceOwner(hResource);
                                        // FillInVolumeDiskInfo returns false for a resource that
                                        // fails the disk-info control, and that is how non-disk
                                        // resources are filtered out of the full resource
                                        // enumeration.
                                        if (FillInVolumeDiskInfo(hResource, info))
                                        {
                                            //Add it to the list if it's a disk resource
                                            list.Add(info);
                                        }
                                    }
                                    finally
                                    {
                                        CloseClusterResource(hResource);
                                    }
                                }
                                lpcchName = 512;
                                result = ClusterEnum(hEnum, dwIndex++, out lpdwType, lpNodeName, ref lpcchName);
                            }
                        }
                        finally
                        {
                            // The name buffer is freed before the enum is closed; both steps run
                            // whether the loop ends normally or by an exception.
                            Marshal.FreeHGlobal(lpNodeName);
                            ClusterCloseEnum(hEnum);
                        }
                    }
                }
                finally
                {
                    CloseCluster(hCluster);
                }
            }
            else
            {
                Logger.WriteLog("Error opening cluster connection: {0}", new Win32Exception());
            }

            return list;
        }

        /// <summary>
        /// Reads a resource's disk-info value list into volumeInfo by sizing, then fetching.
        /// Returns false if either control call fails and true otherwise. It still returns true
        /// when parsing stops early on an unknown marker; fields read before that marker stay
        /// filled and later ones keep their defaults.
        /// </summary>
        private static bool FillInVolumeDiskInfo(IntPtr hResource, ClusterVolumeInfo volumeInfo)
        {
            UInt32 buffSize = 0;
            UInt32 result = ClusterResourceControl(hResource, IntPtr.Zero, CLUSCTL_RESOURCE_STORAGE_GET_DISK_INFO, IntPtr.Zero, 0, IntPtr.Zero, 0, out buffSize);
            // Any sizing result other than 0 or 234 means the resource does not answer this
            // control. That is logged only at debug level, and the resource is reported as not a
            // disk.
            if (result != 234 && result != 0)
            {
                Logger.WriteLogDebug("Failed result from CLUSCTL_RESOURCE_STORAGE_GET_DISK_INFO: {0}", result);
                return false;
            }

            // buffSize now holds the byte count reported by the sizing call.
            IntPtr dataBuff = Marshal.AllocHGlobal((int)buffSize);
            try
            {
                // The second call fills dataBuff; a nonzero result here is logged with its Win32
                // message and the resource is rejected.
                result = ClusterResourceControl(hResource, IntPtr.Zero, CLUSCTL_RESOURCE_STORAGE_GET_DISK_INFO, IntPtr.Zero, 0, dataBuff, buffSize, out buffSize);

                if (result != 0)
                {
                    Logger.WriteLog("Error calling ClusterResourceControl CLUSCTL_RESOURCE_STORAGE_GET_DISK_INFO: {0}", new Win32Exception((int)result));
                    return false;
                }

                //We have the info, so fill it in
                int offset = 0;
                // dataPtr walks the list, and offset holds the marshalled size of the entry just
                // read, so each pass first steps past the previous entry. On the first pass offset
                // is 0, so the marker at the start of the buffer is read.
                IntPtr dataPtr = dataBuff;
                bool keepLooping = true;
                while (keepLooping)
                {
                    dataPtr = dataPtr + offset;
                    // Each entry begins with a 32-bit syntax marker that selects which structure
                    // to marshal from that position.
                    int marker = Marshal.ReadInt32(dataPtr);
                    switch (marker)
                    {
                        case CLUSPROP_SYNTAX_DISK_SIGNATURE:
                            {
                                CLUSPROP_DISK_SIGNATURE signature = (CLUSPROP_DISK_SIGNATURE)Marshal.PtrToStructure(dataPtr, typeof(CLUSPROP_DISK_SIGNATURE));
                                volumeInfo.DiskSignature = signature.dw;
                                // Example: after a signature entry, offset becomes the marshalled
                                // size of CLUSPROP_DISK_SIGNATURE, so the next pass reads the
                                // marker that many bytes further on.
                                offset = Marshal.SizeOf(signature);
                                break;
                            }
                        case CLUSPROP_SYNTAX_DISK_GUID:
                            {
                                CLUSPROP_DISK_GUID guid = (CLUSPROP_DISK_GUID)Marshal.PtrToStructure(dataPtr, typeof(CLUSPROP_DISK_GUID));
                                volumeInfo.DiskGuid = guid.Guid;
                                offset = Marshal.SizeOf(guid);
                                break;
                            }
                        case CLUSPROP_SYNTAX_SCSI_ADDRESS:
                            {
                                CLUSPROP_SCSI_ADDRESS scsi = (CLUSPROP_SCSI_ADDRESS)Marshal.PtrToStructure(dataPtr, typeof(CLUSPROP_SCSI_ADDRESS));
                                volumeInfo.PortNumber = scsi.PortNumber;
                                volumeInfo.PathId = scsi.PathID;
                                volumeInfo.TargetId = scsi.TargetID;
                                volumeInfo.LUN = scsi.LUN;
                                offset = Marshal.SizeOf(scsi);
                                break;
                            }
                        case CLUSPROP_SYNTAX_DISK_NUMBER:
                            {
                                CLUSPROP_DISK_NUMBER number = (CLUSPROP_DISK_NUMBER)Marshal.PtrToStructure(dataPtr, typeof(CLUSPROP_DISK_NUMBER));
                                volumeInfo.DiskNumber = (uint)number.dw;
                                offset = Marshal.SizeOf(number);
                                break;
                            }
                        case CLUSPROP_SYNTAX_PARTITION_INFO:
                            {
                                CLUSPROP_PARTITION_INFO partInfo = (CLUSPROP_PARTITION_INFO)Marshal.PtrToStructure(dataPtr, typeof(CLUSPROP_PARTITION_INFO));
                                volumeInfo.DeviceName = partInfo.DeviceName;
                                volumeInfo.VolumeLabel = partInfo.VolumeLabel;
                                offset = Marshal.SizeOf(partInfo);
                                break;
                            }
                        case CLUSPROP_SYNTAX_DISK_SIZE:
                            {
                                CLUSPROP_DISK_SIZE size = (CLUSPROP_DISK_SIZE)Marshal.PtrToStructure(dataPtr, typeof(CLUSPROP_DISK_SIZE));
                                volumeInfo.Bytes = size.Size;
                                offset = Marshal.SizeOf(size);
                                break;
                            }
                        // The end mark finishes the list normally.
                        case CLUSPROP_SYNTAX_ENDMARK:
                            {
                                keepLooping = false;
                                break;
                            }
                        // An unrecognised marker gives no structure size to step over, so parsing
                        // stops here and the marker is logged in hex.
                        default:
                            {
                                keepLooping = false;
                                Logger.WriteLog("Unhandled syntax marker of 0x{0:x}", marker);
                                break;
                            }
                    }
                } //End while(true) processing records

                return true;
            }
            finally
            {
                Marshal.FreeHGlobal(dataBuff);
            }
        }

        //Fill in the CSV info if this is a CSV resource.  This will return false if it is not
        //a CSV resource.
        private static bool FillInCsvVolumeNames(IntPtr hResource, ClusterSharedVolumeInfo csvVolumeInfo)
        {
            // Sizing call with no output buffer; buffSize receives the byte count that the second
            // call's buffer needs.
            UInt32 buffSize = 0;
            UInt32 result = ClusterResourceControl(hResource, IntPtr.Zero, CLUSCTL_RESOURCE_STORAGE_GET_SHARED_VOLUME_INFO, IntPtr.Zero, 0, IntPtr.Zero, 0, out buffSize);
            if (result != 234 && result != 0)
            {
                Logger.WriteLogDebug("Failed result from CLUSCTL_RESOURCE_STORAGE_GET_SHARED_VOLUME_INFO: {0}", result);
                return false;
            }

            IntPtr dataBuff = Marshal.AllocHGlobal((int)buffSize);
            try
            {
                result = ClusterResourceControl(hResource, IntPtr.Zero, CLUSCTL_RESOURCE_STORAGE_GET_SHARED_VOLUME_INFO, IntPtr.Zero, 0, dataBuff, buffSize, out buffSize);

                if (result != 0)
                {
                    Logger.WriteLog("Error calling ClusterResourceControl CLUSCTL_RESOURCE_STORAGE_GET_SHARED_VOLUME_INFO: {0}", new Win32Exception((int)result));
                    return false;
                }

                //We have the info, so fill it in
                List<CLUS_CSV_VOLUME_INFO> infoList = GetInfoFromValueList<CLUS_CSV_VOLUME_INFO>(dataBuff, CLUSPROP_SYNTAX_CSV_INFO);
                // Only the first CSV info entry is used. If the list holds none, control passes
                // through the finally to the closing return false.
                if (infoList.Count > 0)
                {
                    csvVolumeInfo.VolumeGuidName = infoList[0].VolumeName;
                    csvVolumeInfo.VolumeFolderName = infoList[0].VolumeFriendlyName;
                    return true;
                }
            }
            finally
            {
                Marshal.FreeHGlobal(dataBuff);
            }

            return false;
        }

        /// <summary>
        /// Enumerates cluster shared volume resources and keeps those for which both the CSV name
        /// lookup and the disk-info parse succeed, recording the owner node first. If the cluster
        /// cannot be opened, the failure is logged and the list is empty.
        /// </summary>
        public List<ClusterSharedVolumeInfo> GetClusterSharedVolumeInfo()
        {
            List<ClusterSharedVolumeInfo> list = new List<ClusterSharedVolumeInfo>();
            ClusterSharedVolumeInfo info;
            IntPtr hCluster = OpenCluster("");
            if (hCluster != IntPtr.Zero)
            {
                try
                {
                    IntPtr hEnum = ClusterOpenEnum(hCluster, CLUSTER_ENUM_SHARED_VOLUME_RESOURCE);
                    if (hEnum != IntPtr.Zero)
                    {
                        UInt32 result;

                        UInt32 dwIndex = 0;
                        UInt32 lpdwType = (uint)4;
                        UInt32 lpcchName = 512;
                        IntPtr lpResourceName = Marshal.AllocHGlobal((int)lpcchName * 2);
                        try
                        {
                            result = ClusterEnum(hEnum, dwIndex++, out lpdwType, lpResourceName, ref lpcchName);
                            while (result == 0)
                            {
                                var resName = Marshal.PtrToStringUni(lpResourceName);
                                var hResource = OpenClusterResource(hCluster, resName);
                                if (hResource != IntPtr.Zero)
                                {
                                    try
                                    {
                                        info = new ClusterSharedVolumeInfo();
                                        info.Owner = GetResourceOwner(hResource);
                                        // Each continue jumps to the finally below, which closes
                                        // the resource and fetches the next name before the loop
                                        // test runs, so a rejected resource still advances the
                                        // enumeration.
                                        if (!FillInCsvVolumeNames(hResource, info)) continue;
                                        if (!FillInVolumeDiskInfo(hResource, info)) continue;
                                        list.Add(info);
                                    }
                                    finally
                                    {
                                        // Advancing inside the finally makes the next ClusterEnum
                                        // call happen on every path out of the try, whether by
                                        // continue or by falling through after the Add.
                                        CloseClusterResource(hResource);
                                        lpcchName = 512;
                                        result = ClusterEnum(hEnum, dwIndex++, out lpdwType, lpResourceName, ref lpcchName);
                                    }
                                }
                                else
                                {
                                    // A resource that could not be opened has no finally to
                                    // advance the enumeration, so the next index is fetched here;
                                    // without this the loop would retry the same name forever.
                                    lpcchName = 512;
                                    result = ClusterEnum(hEnum, dwIndex++, out lpdwType, lpResourceName, ref lpcchName);
                                }
                            }
                        }
                        finally
                        {
                            Marshal.FreeHGlobal(lpResourceName);
                            ClusterCloseEnum(hEnum);
                        }
                    }
                }
                finally
                {
                    CloseCluster(hCluster);
                }
            }
            else
            {
                Logger.WriteLog("Error opening cluster connection: {0}", new Win32Exception());
            }

            return list;
        }

        /// <summary>
        /// Builds a ClusterResourceInfo for each resource in the cluster, with owner, state, type,
        /// description and private properties. Only resources for which GetResourceProperties
        /// returns true are kept. If the cluster cannot be opened, the failure is logged and the
        /// list is empty.
        /// </summary>
        public List<ClusterResourceInfo> GetResourceInfo()
        {
            List<ClusterResourceInfo> list = new List<ClusterResourceInfo>();
            IntPtr hCluster = OpenCluster("");
            if (hCluster != IntPtr.Zero)
            {
                UInt32 result;
                IntPtr hEnum = ClusterOpenEnum(hCluster, CLUSTER_ENUM_RESOURCE);
                if (hEnum != IntPtr.Zero)
                {

                    UInt32 dwIndex = 0;
                    UInt32 lpdwType = (uint)4;
                    UInt32 lpcchName = 512;
                    IntPtr lpResourceName = Marshal.AllocHGlobal((int)lpcchName * 2);
                    try
                    {
                        result = ClusterEnum(hEnum, dwIndex++, out lpdwType, lpResourceName, ref lpcchName);
                        while (result == 0)
                        {
                            String resName = Marshal.PtrToStringUni(lpResourceName);
                            IntPtr hResource = OpenClusterResource(hCluster, resName);
                            if (hResource != IntPtr.Zero)
                            {
                                try
                                {
                                    ClusterResourceInfo resourceInfo = new ClusterResourceInfo(resName);
                                    // The two-argument overload writes Owner and State into
                                    // resourceInfo; the node name it also returns is not needed
                                    // here.
                                    GetResourceOwner(hResource, resourceInfo);
                                    if (GetResourceProperties(hResource, resourceInfo))
                                    {
                                        list.Add(resourceInfo);
                                    }
                                }
                                finally
                                {
                                    CloseClusterResource(hResource);
                                }
                            }
                            lpcchName = 512;
                            result = ClusterEnum(hEnum, dwIndex++, out lpdwType, lpResourceName, ref lpcchName);
                        }
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(lpResourceName);
                        ClusterCloseEnum(hEnum);
                    }
                }
                // The cluster handle is closed after the enumeration block, whose finally has
                // already freed the name buffer and closed the enum.
                CloseCluster(hCluster);
            }
            else
            {
                Logger.WriteLog("Error opening cluster connection: {0}", new Win32Exception());
            }
            return list;
        }

        /// <summary>
        /// Works in three phases: enumerate the private property names, read the common properties,
        /// then read each private value by name. Returns false when either properties control fails
        /// its sizing call, when the value loop throws, or when the private-values fetch fails.
        /// Returns true once every listed key has been tried.
        /// </summary>
        private static bool GetResourceProperties(IntPtr hResource, ClusterResourceInfo resourceInfo)
        {
            UInt32 result;
            UInt32 bufSize = 0;
            // Stays empty if the name enumeration fails; in that case no private values are read,
            // but the method can still return true.
            string[] privateKeys = new string[] { };

            // The result of this sizing call is not checked: bufSize drives the allocation, and
            // the second call's result decides whether names are parsed.
            result = ClusterResourceControl(hResource, IntPtr.Zero, CLUSCTL_RESOURCE_ENUM_PRIVATE_PROPERTIES, IntPtr.Zero, 0, IntPtr.Zero, 0, out bufSize);
            IntPtr dataPtr = Marshal.AllocHGlobal((int)bufSize);
            try
            {
                result = ClusterResourceControl(hResource, IntPtr.Zero, CLUSCTL_RESOURCE_ENUM_PRIVATE_PROPERTIES, IntPtr.Zero, 0, dataPtr, bufSize, out bufSize);
                if (result == 0)
                {
                    // The output is a run of null-terminated UTF-16 names ending in an extra null,
                    // and bufSize/2 converts bytes to characters. Example: the bytes for
                    // "A\0B\0\0" give "A\0B" after TrimEnd, then ["A","B"] after Split.
                    privateKeys = Marshal.PtrToStringUni(dataPtr, (int)bufSize / 2).TrimEnd('\0').Split('\0');
                }
            }
            finally
            {
                Marshal.FreeHGlobal(dataPtr);
            }

            result = ClusterResourceControl(hResource, IntPtr.Zero, CLUSCTL_RESOURCE_GET_COMMON_PROPERTIES, IntPtr.Zero, 0, IntPtr.Zero, 0, out bufSize);
            // A resource that fails this sizing call is left out of GetResourceInfo's list
            // entirely, before any private values are read.
            if (result != 234 && result != 0)
            {
                return false; //This is not really an error here.  Some resources don't support the control.
            }
            dataPtr = Marshal.AllocHGlobal((int)bufSize);
            try
            {
                result = ClusterResourceControl(hResource, IntPtr.Zero, CLUSCTL_RESOURCE_GET_COMMON_PROPERTIES, IntPtr.Zero, 0, dataPtr, bufSize, out bufSize);
                if (result == 0)
                {
                    IntPtr outBuff = IntPtr.Zero;
                    // Type and Description are looked up by name in the common property list; a
                    // missing property leaves its field unset and does not make the method fail.
                    result = ResUtilFindSzProperty(dataPtr, bufSize, "Type", out outBuff);
                    try
                    {
                        if (result == 0)
                        {
                            resourceInfo.Type = Marshal.PtrToStringUni(outBuff);
                        }
                        result = ResUtilFindSzProperty(dataPtr, bufSize, "Description", out outBuff);
                        if (result == 0)
                        {
                            resourceInfo.Description = Marshal.PtrToStringUni(outBuff);
                        }
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(outBuff);
                    }
                }
            }
            finally
            {
                Marshal.FreeHGlobal(dataPtr);
            }

            // Sizing call for the private property values whose names were collected in the first
            // phase.
            result = ClusterResourceControl(hResource, IntPtr.Zero, CLUSCTL_RESOURCE_GET_PRIVATE_PROPERTIES, IntPtr.Zero, 0, IntPtr.Zero, 0, out bufSize);
            if (result != 234 && result != 0)
            {
                return false; //This is not really an error here.  Some resources don't support the control.
            }
            dataPtr = Marshal.AllocHGlobal((int)bufSize);
            try
            {
                result = ClusterResourceControl(hResource, IntPtr.Zero, CLUSCTL_RESOURCE_GET_PRIVATE_PROPERTIES, IntPtr.Zero, 0, dataPtr, bufSize, out bufSize);
                if (result == 0)
                {
                    IntPtr outBuff = IntPtr.Zero;
                    try
                    {
                        // Formats are tried in a fixed order: string, DWORD, expanded string,
                        // multi-string, then binary. The first lookup that succeeds stores the
                        // value and ends that key's iteration, so each key lands in at most one
                        // dictionary.
                        foreach (string key in privateKeys)
                        {
                            result = ResUtilFindSzProperty(dataPtr, bufSize, key, out outBuff);
                            if (result == 0)
                            {
                                try
                                {
                                    // Dictionary.Add throws on a repeated key, and the catch below
                                    // turns that into a false result for the whole resource.
                                    resourceInfo.StringProperties.Add(key, Marshal.PtrToStringUni(outBuff));
                                    continue;
                                }
                                finally
                                {
                                    Marshal.FreeHGlobal(outBuff);
                                }
                            }
                            else
                            {
                                UInt32 outBuffSize = 0;
                                result = ResUtilFindDwordProperty(dataPtr, bufSize, key, out outBuffSize);
                                if (result == 0)
                                {
                                    // The unsigned DWORD is cast to int for storage in
                                    // IntProperties.
                                    resourceInfo.IntProperties.Add(key, (int)outBuffSize);
                                }
                                else
                                {
                                    // Reached only when both the plain-string and DWORD lookups
                                    // have failed for this key.
                                    result = ResUtilFindExpandedSzProperty(dataPtr, bufSize, key, ref outBuff);
                                    if (result == 0)
                                    {
                                        try
                                        {
                                            resourceInfo.StringProperties.Add(key, Marshal.PtrToStringUni(outBuff));
                                            continue;
                                        }
                                        finally
                                        {
                                            Marshal.FreeHGlobal(outBuff);
                                        }
                                    }
                                    UInt32 outBuffSize2 = 0;
                                    // outBuffSize2 receives the value's byte length, which is
                                    // needed because a multi-string contains embedded nulls that
                                    // PtrToStringUni would otherwise stop at.
                                    result = ResUtilFindMultiSzProperty(dataPtr, bufSize, key, ref outBuff, ref outBuffSize2);
                                    if (result == 0)
                                    {
                                        try
                                        {
                                            // The entries are joined with "||" into one string.
                                            // Example: "x\0y\0\0" is trimmed to "x\0y", split into
                                            // ["x","y"], and stored as "x||y".
                                            resourceInfo.StringProperties.Add(key, string.Join("||", Marshal.PtrToStringUni(outBuff, (int)outBuffSize2 / 2).TrimEnd('\0').Split('\0')));
                                            continue;
                                        }
                                        finally
                                        {
                                            Marshal.FreeHGlobal(outBuff);
                                        }
                                    }
                                    //This may not be the correct behavior, but we don't do anything with binary properties
                                    result = ResUtilFindBinaryProperty(dataPtr, bufSize, key, ref outBuff, ref outBuffSize2);
                                    // Finding a binary value only releases its returned buffer; no
                                    // entry is added to either dictionary.
                                    if (result == 0)
                                    {
                                        Marshal.FreeHGlobal(outBuff);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // The full exception text is logged and the resource is reported as
                        // failed, so GetResourceInfo leaves it out along with any properties
                        // already gathered.
                        Logger.WriteLog(e.ToString());
                        return false;
                    }
                    return true;
                }
            }
            finally
            {
                Marshal.FreeHGlobal(dataPtr);
            }

            // Reached only when the private-values fetch returns nonzero; result then holds that
            // code for the Win32Exception message.
            Logger.WriteLog("Error calling ClusterResourceControl CLUSCTL_RESOURCE_GET_PRIVATE_PROPERTIES: {0}", new Win32Exception((int)result));
            return false;
        }

        /// <summary>
        /// Owner lookup for callers that need only the node name, such as the two volume readers.
        /// </summary>
        private static string GetResourceOwner(IntPtr hResource)
        {
            return GetResourceOwner(hResource, null);
        }

        /// <summary>
        /// Reads the resource's current owner node with GetClusterResourceState into a
        /// 512-character buffer. When resourceInfo is given, it also stores the owner and a two-way
        /// state label there. The group name is fetched into its own buffer but discarded, and both
        /// buffers are freed in nested finally blocks.
        /// </summary>
        private static string GetResourceOwner(IntPtr hResource, ClusterResourceInfo resourceInfo)
        {
            string nodeName;
            UInt32 nodeLength = 512;
            UInt32 groupLength = 512;
            IntPtr lpszNodeName = Marshal.AllocHGlobal((int)nodeLength * 2);
            try
            {
                IntPtr lpszGroupName = Marshal.AllocHGlobal((int)groupLength * 2);
                try
                {
                    int state = GetClusterResourceState(hResource, lpszNodeName, ref nodeLength, lpszGroupName, ref groupLength);
                    nodeName = Marshal.PtrToStringUni(lpszNodeName);
                    if (resourceInfo != null)
                    {
                        resourceInfo.Owner = nodeName;
                        // Only ClusterResourceOnline maps to "Online"; every other state,
                        // including the pending, failed and unknown ones, is labelled "Offline".
                        resourceInfo.State = state == (int)CLUSTER_RESOURCE_STATE.ClusterResourceOnline ? "Online" : "Offline";
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(lpszGroupName);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(lpszNodeName);
            }
            return nodeName;
        }

        /// <summary>
        /// Walks a value list from lpOutBuffer, collecting a T for each entry whose syntax equals
        /// marker, until it reads a zero syntax word. A matching entry is laid out as a 4-byte
        /// syntax, a 4-byte length, then length bytes of data padded to a 4-byte boundary.
        /// </summary>
        private static List<T> GetInfoFromValueList<T>(IntPtr lpOutBuffer, int marker)
        {
            List<T> list = new List<T>();
            IntPtr resultPtr = lpOutBuffer;
            while (true)
            {
                int syntax = Marshal.ReadInt32(resultPtr);
                if (syntax == 0) break;
                if (syntax == marker)  //This is what we're looking for
                {
                    resultPtr += 4;
                    int length = Marshal.ReadInt32(resultPtr);
                    resultPtr += 4;
                    T result = (T)Marshal.PtrToStructure(resultPtr, typeof(T));
                    list.Add(result);
                    // Rounds the data length up to a multiple of 4. Example: length 5 gives
                    // (5+3)&~3 = 8, so the pointer moves 8 bytes; length 8 stays 8.
                    resultPtr += (length + 3) & ~3;
                }
                else
                {
                    //Not what we're looking for, so try to move on to the next item
                    Logger.WriteLogDebug("Unexpected Syntax (Syntax = {0:x8}, marker = {1:x8})", syntax, marker);
                    // A non-matching syntax moves the pointer by only one 32-bit word before the
                    // next word is read as a syntax.
                    resultPtr += 4;
                }
            }
            return list;
        }

        /// <summary>
        /// Brings the named resource online or takes it offline, then waits for the change. Handles
        /// for the cluster, the owner node and the resource are opened in that order; any open
        /// failure logs and returns false. A zero result means immediate success. Result 997 starts
        /// a once-per-second poll of the resource state until it matches the target or timeOut
        /// seconds pass. Any other result is logged as an event error and returns false, and
        /// exceptions are logged and also return false.
        /// </summary>
        public bool ChangeResourceOnlineState(ClusterResourceInfo res, bool onlineState, int timeOut)
        {
            string nodeName = res.Owner;
            IntPtr hCluster = IntPtr.Zero;
            IntPtr hNode = IntPtr.Zero;
            IntPtr hResource = IntPtr.Zero;

            Logger.WriteLog("In method, nodeName = {0}, resource name = {1}", nodeName, res.Name);

            // Non-positive timeouts become 600 seconds. Example: a timeOut of 0 allows about 600
            // one-second polls before giving up.
            if (timeOut <= 0) { timeOut = 600; }
            try
            {
                hCluster = OpenCluster("");
                if (hCluster == IntPtr.Zero)
                {
                    Logger.WriteLog("Could not open the cluster");
                    return false;
                }

                // The node is opened by the owner name stored in res, so res.Owner must already be
                // set, for example by GetResourceInfo.
                hNode = OpenClusterNode(hCluster, nodeName);
                if (hNode == IntPtr.Zero)
                {
                    Logger.WriteLog("Could not open the cluster node");
                    return false;
                }
                hResource = OpenClusterResource(hCluster, res.Name);
                if (hResource == IntPtr.Zero)
                {
                    Logger.WriteLog("Could not open the cluster resource");
                    return false;
                }

                // Timing starts before the state-change call, so the logged duration covers the
                // whole change.
                DateTime startTime = DateTime.Now;
                UInt32 result = 0;
                if (onlineState)
                {
                    result = OnlineClusterResource(hResource);
                }
                else
                {
                    result = OfflineClusterResource(hResource);
                }

                if (result == 0)
                {
                    return true;
                }
                else if (result == 997)
                {
                    UInt32 statusLength = 0;
                    int state;
                    while ((DateTime.Now - startTime).TotalSeconds < timeOut)
                    {
                        // Only the returned state is used; null buffers are passed for the node
                        // and group names.
                        state = GetClusterResourceState(hResource, IntPtr.Zero, ref statusLength, IntPtr.Zero, ref statusLength);
                        if (onlineState && state == (int)CLUSTER_RESOURCE_STATE.ClusterResourceOnline)
                        {
                            Logger.WriteLog("Resource [{0}] brought online after {1:0.0} seconds.", res.Name, (DateTime.Now - startTime).TotalSeconds);
                            return true;
                        }
                        else if (!onlineState && state == (int)CLUSTER_RESOURCE_STATE.ClusterResourceOffline)
                        {
                            Logger.WriteLog("Resource [{0}] brought offline after {1:0.0} seconds.", res.Name, (DateTime.Now - startTime).TotalSeconds);
                            return true;
                        }
                        // The one-second gap between polls bounds the loop to about timeOut
                        // iterations.
                        Thread.Sleep(1000);
                    }

                    // A timeout is reported as an event warning, unlike the event error used for
                    // other failing results below.
                    Logger.WriteEventWarning("The resource [{0}] did not change state to {1} within the timeout of {2} seconds.", res.Name, onlineState ? "online" : "offline", timeOut);
                    return false;
                }
                Logger.WriteEventError("There was an error while changing the state of the resource [{0}] to {1}.  Error code = {2}", res.Name, onlineState ? "online" : "offline", result);
                return false;

            }
            catch (Exception ex)
            {
                Logger.WriteLog("Exception caught during change to online state: {0}", ex);
                return false;
            }
            finally
            {
                // Handles are closed in reverse order of opening. step records how far cleanup
                // got, so a cleanup exception can be logged with its position; such exceptions are
                // not rethrown, so the value already returned stands.
                int step = 0;
                try
                {
                    step = 1;
                    if (hResource != IntPtr.Zero)
                    {
                        CloseClusterResource(hResource);
                    }
                    step = 2;
                    if (hNode != IntPtr.Zero)
                    {
                        CloseClusterNode(hNode);
                    }
                    step = 3;
                    if (hCluster != IntPtr.Zero)
                    {
                        CloseCluster(hCluster);
                    }
                }
                catch (Exception e)
                {
                    Logger.WriteLog("Exception caught during cleanup at step {0}: {1}", step, e);

                }

            }

        }


        /// <summary>
        /// Values returned by GetClusterResourceState. GetResourceOwner and
        /// ChangeResourceOnlineState compare the result against the Online and Offline members.
        /// </summary>
        public enum CLUSTER_RESOURCE_STATE : int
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


        #endregion //Public Methods
    }


}
