using System;
using System.Xml;
using System.Linq;
using System.Collections.Generic;

namespace ReplayManagerAPI.Server
{
    /// <summary>
    /// Volume's information.
    /// </summary>
    public class RMVolumeInfo : ReplayManagerObject
    {
        #region CONSTANTS
        /// <summary>
        /// Specifies volume information object type.
        /// </summary>
        public const String OBJECT_TYPE = "VOLUMEINFO";
        /// <summary>
        /// Specifies device name.
        /// </summary>
        public const String ATTR_Device = "Device";
        /// <summary>
        /// Specifies default mount point.
        /// </summary>
        public const String ATTR_MountPoint = "MountPoint";
        /// <summary>
        /// Specifies volume label.
        /// </summary>
        public const String ATTR_Label = "Label";
        /// <summary>
        /// Specifies whether or not the volume is an exposed shadow.
        /// </summary>
        public const String ATTR_ExposedShadow = "ExposedShadow";
        /// <summary>
        /// Specifies whether or not the volume is a cluster shared volume.
        /// </summary>
        public const String ATTR_ClusterSharedVolume = "ClusterSharedVolume";
        /// <summary>
        /// Specifies whether or not the volume is a cluster shared volume which is local owned.
        /// </summary>
        public const String ATTR_ClusterVolumeShareLocalOwned = "CsvLocalOwned";
        /// <summary>
        /// Specifies volume file system.
        /// </summary>
        public const String ATTR_FileSystem = "FileSystem";
        /// <summary>
        /// Specifies volume flags.
        /// </summary>
        public const String ATTR_Attributes = "Attributes";
        /// <summary>
        /// Specifies deduplicated file system attribute flag.
        /// </summary>
        public const String FLAG_Dedup = "Dedup";
        #endregion 

        /// <summary>
        /// Filled only in the constructor; the DiskInfo property returns this same list, so callers
        /// can change it.
        /// </summary>
        List<RMDiskInfo> diskInfo = new List<RMDiskInfo>();

        internal RMVolumeInfo(XmlNodeList nodeList) : base(nodeList)
        {
            foreach (XmlNode node in nodeList)
            {
                if (node.Name == "DISKINFO")
                {
                    // Each DISKINFO node is parsed again from its outer XML, so one node can give
                    // several RMDiskInfo entries.
                    foreach (XmlNodeList diList in CommandResult.GetAsyncResult(node.OuterXml).GetChildNodes("DISKINFO"))
                    {
                        diskInfo.Add(new RMDiskInfo(diList));
                    }
                }
            }
        }        

        /// <summary>
        /// Gets the object type name (<b>VOLUMEINFO</b>).
        /// </summary>
        /// <returns>Returns the object type name.</returns>
        protected override String GetObjectType()
        {
            // The literal must stay equal to OBJECT_TYPE.
            return "VOLUMEINFO";
        }

        /// <summary>
        /// Gets key attributes list.
        /// </summary>
        /// <returns>Key attributes</returns>
        protected override List<String> GetKeyAttributes()
        {
            // The device name is the only key, so two volumes with the same device count as the
            // same object.
            return new List<String>(1) { ATTR_Device };
        }

        /// <summary>
        /// Retrieves a list of scannable volumes from the Replay Server. 
        /// </summary>
        /// <param name="hostName">The Host name or IP address of the Replay Server.</param>
        /// <returns>Returns a list of Volume Info objects or null if error.</returns>        
        public static List<RMVolumeInfo> GetBulk(String hostName)
        {
            return GetBulk(hostName, false);
        }
        
        /// <summary>
        /// Retrieves a list of scannable volumes from the Replay Server. 
        /// </summary>
        /// <param name="hostName">The Host name or IP address of the Replay Server.</param>
        /// <param name="forceRefresh"><b>true</b> if a fresh scan should be performed instead of using cache; otherwise <b>false</b>.</param>
        /// <returns>Returns a list of Volume Info objects or null if error.</returns>        
        public static List<RMVolumeInfo> GetBulk(String hostName, Boolean forceRefresh)
        {
            // This lookup result is not used; GetBulkBegin looks up the service again.
            var rmService = ReplayManagerService.GetService(hostName);
            AsyncProcess process = GetBulkBegin(hostName, forceRefresh);
            return GetBulkEnd(hostName, process);
        }

        /// <summary>
        /// Retrieves a list of scannable volumes from the Replay Server. 
        /// </summary>
        /// <param name="hostName">The Host name or IP address of the Replay Server.</param>
        /// <returns>Returns a list of Volume Info objects or null if error.</returns>        
        public static AsyncProcess GetBulkBegin(String hostName)
        {
            return GetBulkBegin(hostName, false, null);
        }
        
        /// <summary>
        /// Retrieves a list of scannable volumes from the Replay Server. 
        /// </summary>
        /// <param name="hostName">The Host name or IP address of the Replay Server.</param>
        /// <param name="forceRefresh"><b>true</b> if a fresh scan should be performed instead of using cache; otherwise <b>false</b>.</param>
        /// <returns>Returns a list of Volume Info objects or null if error.</returns>        
        public static AsyncProcess GetBulkBegin(String hostName, Boolean forceRefresh)
        {
            return GetBulkBegin(hostName, forceRefresh, null);            
        }

        /// <summary>
        /// Retrieves a list of scannable volumes from the Replay Server.
        /// </summary>
        /// <param name="hostName">The Host name or IP address of the Replay Server.</param>
        /// <param name="forceRefresh"><b>true</b> if a fresh scan should be performed instead of using cache; otherwise <b>false</b>.</param>
        /// <param name="filter">Filtering attributes.</param>
        /// <returns>Returns a list of Volume Info objects or null if error.</returns>  
        public static AsyncProcess GetBulkBegin(String hostName, Boolean forceRefresh, Dictionary<String, String> filter)
        {
            var tags = new Dictionary<String, String>(1);
            // Sent as "True" or "False", the format of Boolean.ToString.
            tags.Add("Refresh", forceRefresh.ToString());            
            var rmService = ReplayManagerService.GetService(hostName);
            // The request only starts an async job; the volume list comes later through
            // GetBulkEnd.
            CommandResult result = CommandResult.GetCommandResult(rmService, null, OBJECT_TYPE, "GETBULK", filter, null, tags);
            if (result.IsErrored)
            {
                errorMessage = result.ErrorMessage;
            }
            else
            {
                // Only the first ASYNC element is used. With none, null is returned without
                // setting errorMessage.
                foreach (XmlNodeList asyncNodeList in result.GetChildNodes("ASYNC"))
                {
                    return new AsyncProcess(asyncNodeList);
                }
            }            
            return null;
        }
        /// <summary>
        /// Gets the list of volumes when async process completes.
        /// </summary>
        /// <param name="hostName">The Host name or IP address of the Replay Server.</param>
        /// <param name="process">The Async process object for which Volume Info objects are expected.</param>
        /// <returns>Returns a list of Volume Info objects or null if error.</returns>        
        public static List<RMVolumeInfo> GetBulkEnd(String hostName, AsyncProcess process)
        {
            // A null process, for example from a failed GetBulkBegin, passes straight through as
            // null, so the error set by Begin is kept.
            if (process == null)
                return null;

            // Blocks until the server job ends, with no timeout of its own here.
            AsyncProcess.WaitForCompletion(hostName, process);
            List<RMVolumeInfo> volumeInfoList = new List<RMVolumeInfo>();

            String result = AsyncProcess.GetResult(hostName, process.AsyncID);
            if (String.IsNullOrEmpty(result))
            {
                // An empty async result copies the current ErrorMessage into the field and returns
                // null.
                errorMessage = ErrorMessage;
                return null;
            }

            CommandResult asyncCmdResult = CommandResult.GetAsyncResult(result);
            if (asyncCmdResult.IsErrored)
            {
                errorMessage = asyncCmdResult.ErrorMessage;
                return null;
            }
            else
            {
                // A result with no VOLUMEINFO elements gives an empty list, not null, so callers
                // can tell "no volumes" from an error.
                foreach (XmlNodeList nodeList in asyncCmdResult.GetChildNodes(OBJECT_TYPE))
                {
                    volumeInfoList.Add(new RMVolumeInfo(nodeList));
                }
            }
           
            return volumeInfoList;
        }

        /// <summary>
        /// Gets volume's device name.
        /// </summary>
        public String Device { get { return GetAttributeString(ATTR_Device); } }
        /// <summary>
        /// Gets volume's default mount point path. 
        /// </summary>
        public String MountPoint { get { return GetAttributeString(ATTR_MountPoint); } }
        /// <summary>
        /// Gets the list of possible mount path.
        /// </summary>
        private List<String> MountPointList { get { return new List<string>(GetAttributeString(ATTR_MountPoint).Split('|')); } }
        /// <summary>
        /// Gets volume's label name.
        /// </summary>
        public String Label { get { return GetAttributeString(ATTR_Label); } }
        /// <summary>
        /// Gets whether the volume is exposed VSS shadow.
        /// </summary>
        public Boolean IsExposedShadow { get { return GetAttributeBool("ExposedShadow", 1, 0, false); } }
        /// <summary>
        /// Gets whether the volume is cluster shared volume.
        /// </summary>
        public Boolean IsClusterSharedVolume { get { return GetAttributeBool("ClusterSharedVolume", 1, 0, false); } }
        /// <summary>
        /// Gets whether the volume is cluster shared volume is owned by local node.
        /// </summary>
        public Boolean IsClusterSharedVolumeLocalOwned { get { return GetAttributeBool(ATTR_ClusterVolumeShareLocalOwned, 1, 0, false); } }
        /// <summary>
        /// Gets disk information.
        /// </summary>
        public List<RMDiskInfo> DiskInfo { get { return diskInfo; } }
        /// <summary>
        /// Gets volume file system.
        /// </summary>
        public String FileSystem { get { return GetAttributeString("FileSystem"); } }
        /// <summary>
        /// Gets volume flags.
        /// </summary>
        public IList<String> Attributes
        {
            get
            {
                // A missing attribute gives one empty entry, not an empty list. "Dedup|Compressed"
                // gives two flags, and FLAG_Dedup can be matched against them.
                return new List<String>((GetAttributeString(ATTR_Attributes) ?? String.Empty).Split('|')).AsReadOnly();
            }
        }
    }
}
