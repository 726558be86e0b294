/*
 * Extends ClusterVolumeInfo with a shared volume's GUID path and folder name, and builds its full
 * path under the system drive's ClusterStorage folder.
 */
using System;

namespace ReplayManagerCommon.Cluster
{
    public class ClusterSharedVolumeInfo : ClusterVolumeInfo
    {
        #region Properties

        /// <summary>
        /// Built once when the type is initialized. For example, SystemDrive C: gives
        /// C:\ClusterStorage, and then VolumeFolderName Volume1 yields C:\ClusterStorage\Volume1.
        /// </summary>
        private static string csvRoot = String.Format(@"{0}\ClusterStorage", Environment.GetEnvironmentVariable("SystemDrive")); 
        public string VolumeGuidName { set; get; }
        public string VolumeFolderName { set; get; }
        public string VolumeFullPath
        {
            get { return string.Format(@"{0}\{1}", csvRoot,VolumeFolderName); }
        }
        #endregion
    }
}
