using System.Management;
using MsStorLib.SMAPI.Instances;

namespace MsStorLib.SMAPI
{
    /// <summary>
    /// Wrapper of the MSFT_StorageSetting class of the Storage Management API.
    /// </summary>
    public class StorageSetting
    {
        /// <summary>
        /// Rescans the host's storage and refreshes the cached storage objects.
        /// </summary>
        public static uint UpdateHostStorageCache()
        {
            ManagementBaseObject outParams;
            return SmapiInstances.InvokeStatic("MSFT_StorageSetting", "UpdateHostStorageCache", out outParams);
        }
    }
}
