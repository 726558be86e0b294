using System;
using System.Collections.Generic;
using Galnoren.Common.Logging;

namespace ReplayManagerCommon.Cluster
{
    /// <summary>
    /// The cluster API the process uses: the native cluster API, or the cluster's WMI provider
    /// where the native library cannot be called.
    /// </summary>
    public static class ClusterApi
    {
        private static readonly object lockObj = new object();
        private static IClusterApi api;
        private static bool? isClustered;

        private static IClusterApi Api
        {
            get
            {
                lock (lockObj)
                {
                    if (api == null)
                    {
                        api = new ClusterApiWin32();
                    }
                    return api;
                }
            }
        }

        /// <summary>
        /// Asks the cluster whether this machine is a node of it. With useCachedResult the first
        /// answer is kept for later calls.
        /// </summary>
        public static bool IsClustered(bool useCachedResult)
        {
            lock (lockObj)
            {
                if (useCachedResult && isClustered.HasValue)
                {
                    return isClustered.Value;
                }

                bool result;
                try
                {
                    result = Api.IsClustered();
                }
                catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
                {
                    Logger.WriteLog("Native cluster API not available, using WMI: {0}", e.Message);
                    api = new ClusterApiWMI();
                    result = api.IsClustered();
                }
                isClustered = result;
                return result;
            }
        }

        public static List<string> GetClusterNodeNames(bool excludeCurrentNode)
        {
            return Api.GetClusterNodeNames(excludeCurrentNode);
        }

        /// <summary> No cluster volumes where this machine is no cluster node (no cluster API off Windows). </summary>
        public static List<ClusterVolumeInfo> GetClusterVolumeInfo()
        {
            return IsClustered(true) ? Api.GetClusterVolumeInfo() : new List<ClusterVolumeInfo>();
        }

        public static List<ClusterSharedVolumeInfo> GetClusterSharedVolumeInfo()
        {
            return Api.GetClusterSharedVolumeInfo();
        }

        public static List<ClusterResourceInfo> GetResourceInfo()
        {
            return Api.GetResourceInfo();
        }

        public static bool ChangeResourceOnlineState(ClusterResourceInfo res, bool onlineState, int timeOut)
        {
            return Api.ChangeResourceOnlineState(res, onlineState, timeOut);
        }
    }
}
