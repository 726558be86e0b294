/*
 * Wraps one MSFT_PartitionToVolume association object, which links a partition to a volume through
 * two reference properties. Each reference comes back as a ManagementPath, so Partition can be
 * passed to the Partition(ManagementPath) constructor to bind the linked partition.
 */
using System.Collections.Generic;
using System.Management;
using MsStorLib.SMAPI.Instances;

namespace MsStorLib.SMAPI
{
    /// <summary>
    /// Wrapper of the MSFT_PartitionToVolume association of the Storage Management API.
    /// </summary>
    public class PartitionToVolume
    {
        private readonly ManagementBaseObject lateBoundObject;

        public PartitionToVolume(ManagementBaseObject theObject)
        {
            lateBoundObject = theObject;
        }

        public ManagementBaseObject LateBoundObject { get { return lateBoundObject; } }

        public ManagementPath Partition { get { return ToPath(lateBoundObject["Partition"]); } }
        public ManagementPath Volume { get { return ToPath(lateBoundObject["Volume"]); } }

        /// <summary>
        /// A null reference gives null rather than throwing. Otherwise the reference's string form
        /// becomes the object path.
        /// </summary>
        private static ManagementPath ToPath(object reference)
        {
            return reference == null ? null : new ManagementPath(reference.ToString());
        }

        public static PartitionToVolumeCollection GetInstances()
        {
            PartitionToVolumeCollection result = new PartitionToVolumeCollection();
            foreach (ManagementObject mo in SmapiInstances.Query("MSFT_PartitionToVolume", null, null))
            {
                result.Add(new PartitionToVolume(mo));
            }
            return result;
        }

        public class PartitionToVolumeCollection : List<PartitionToVolume> { }
    }
}
