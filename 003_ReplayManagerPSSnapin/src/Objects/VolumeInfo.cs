using ReplayManagerAPI;
using System;
using System.Collections.ObjectModel;

namespace ReplayManagerPSSnapin.Objects
{
    /// <summary>
    /// Information about a volume.
    /// </summary>
    public class VolumeInfo
    {
        /// <summary>
        /// Internal storage of the object so we don't have to construct it dynamically each time.
        /// </summary>
        internal string cachedToString;
        /// <summary>
        /// Local storage for the disk information.
        /// </summary>
        internal Collection<DiskInfo> disks = new Collection<DiskInfo>();

        /// <summary>
        /// Internal constructor.
        /// </summary>
        internal VolumeInfo() { }

        /// <summary>
        /// Gets the access path of the volume.
        /// </summary>
        public string AccessPath { get; internal set; }
        /// <summary>
        /// Gets the volume label.
        /// </summary>
        public string Label { get; internal set; }
        /// <summary>
        /// Gets whether an exposed shadow copy has completed with the current volume.
        /// </summary>
        public bool ExposedShadow { get; internal set; }
        /// <summary>
        /// Gets whether the volume is part of a cluster shared volume.
        /// </summary>
        public bool ClusterSharedVolume { get; internal set; }
        /// <summary>
        /// Gets whether this node contains ownership rights to this volume.
        /// </summary>
        public bool ClusterSharedVolumeLocallyOwned { get; internal set; }
        /// <summary>
        /// Gets the device name.
        /// </summary>
        public string DeviceName { get; internal set; }
        /// <summary>
        /// Gets the file system of the mapped volume.
        /// </summary>
        public string FileSystem { get; internal set; }
        /// <summary>
        /// Gets a collection of attributes associated with an exposed volume.
        /// </summary>
        public Collection<string> Attributes { get; internal set; }
        /// <summary>
        /// Gets a collection of disks.
        /// </summary>
        public Collection<DiskInfo> DiskInfo { get { return disks; } }

        /// <summary>
        /// Gets the object as a string representation.
        /// </summary>
        /// <returns>The current volume information as a string.</returns>
        public override string ToString()
        {
            // The text is built once and cached; later changes to AccessPath or the disks are not
            // reflected. An empty result is rebuilt on every call.
            if (String.IsNullOrEmpty(this.cachedToString))
            {
                if (this.disks.Count > 0)
                {
                    // Only the first disk's serial number is shown, e.g. "E:\ [ABC123]" for a
                    // volume spanning several disks.
                    this.cachedToString = String.Format("{0} [{1}]", this.AccessPath, this.disks[0].SerialNumber);
                }
                else
                {
                    this.cachedToString = this.AccessPath;
                }
            }
            return cachedToString;
        }
    }
}
