using System.Collections.Generic;

namespace ReplayManagerCommon.Cluster
{
    /// <summary>
    /// Access to the failover cluster this machine belongs to.
    /// </summary>
    public interface IClusterApi
    {
        /// <summary>
        /// True once IsClustered has reached the cluster through this implementation.
        /// </summary>
        bool IsAvailable { get; }

        bool IsClustered();

        List<string> GetClusterNodeNames(bool excludeCurrentNode);

        List<ClusterVolumeInfo> GetClusterVolumeInfo();

        List<ClusterSharedVolumeInfo> GetClusterSharedVolumeInfo();

        List<ClusterResourceInfo> GetResourceInfo();

        bool ChangeResourceOnlineState(ClusterResourceInfo res, bool onlineState, int timeOut);
    }
}
