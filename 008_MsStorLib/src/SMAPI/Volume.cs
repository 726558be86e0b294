/*
 * Wraps one MSFT_Volume WMI object in the same way as Disk and Partition: properties are read
 * through SmapiInstances.Get and instances are listed through SmapiInstances.Query. GetInstances
 * takes an optional WQL condition and property list, and the shorter overloads pass null for
 * whatever they leave out.
 */
using System.Collections.Generic;
using System.Management;
using MsStorLib.SMAPI.Instances;

namespace MsStorLib.SMAPI
{
    /// <summary>
    /// Wrapper of the MSFT_Volume class of the Storage Management API. The class's own "Path"
    /// property is Path0, since Path is the object's WMI path.
    /// </summary>
    public class Volume
    {
        private readonly ManagementBaseObject lateBoundObject;

        public Volume(ManagementBaseObject theObject)
        {
            lateBoundObject = theObject;
        }

        public ManagementBaseObject LateBoundObject { get { return lateBoundObject; } }
        /// <summary>
        /// Rebuilt from the __PATH system property on each read, in the same form Partition uses.
        /// </summary>
        public ManagementPath Path { get { return new ManagementPath((string)lateBoundObject["__PATH"]); } }

        public string ObjectId { get { return SmapiInstances.Get<string>(lateBoundObject, "ObjectId"); } }
        public string Path0 { get { return SmapiInstances.Get<string>(lateBoundObject, "Path"); } }
        public string FileSystemLabel { get { return SmapiInstances.Get<string>(lateBoundObject, "FileSystemLabel"); } }
        public string FileSystem { get { return SmapiInstances.Get<string>(lateBoundObject, "FileSystem"); } }

        public static VolumeCollection GetInstances()
        {
            return GetInstances(null, null);
        }

        public static VolumeCollection GetInstances(string condition)
        {
            return GetInstances(condition, null);
        }

        /// <summary>
        /// condition is passed into the query as is and becomes its WHERE clause; for example,
        /// "DriveLetter = 'C'" narrows the result to that volume.
        /// </summary>
        public static VolumeCollection GetInstances(string condition, string[] selectedProperties)
        {
            VolumeCollection result = new VolumeCollection();
            foreach (ManagementObject mo in SmapiInstances.Query("MSFT_Volume", condition, selectedProperties))
            {
                result.Add(new Volume(mo));
            }
            return result;
        }

        public class VolumeCollection : List<Volume> { }
    }
}
