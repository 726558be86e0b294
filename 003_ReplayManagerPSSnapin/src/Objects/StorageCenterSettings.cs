using System;
using ReplayManagerAPI.Server;

namespace ReplayManagerPSSnapin.Objects
{
    /// <summary>
    /// Definition for a Storage Center.
    /// </summary>
    public class StorageCenterSettings
    {
        /// <summary>
        /// The server name that this storage center is locally defined under.
        /// </summary>
        internal string serverName = Environment.MachineName;

        /// <summary>
        /// Internal constructor to create a storage center settings object.
        /// </summary>
        internal StorageCenterSettings() { }

        /// <summary>
        /// Internal constructor to create a storage center settings object.
        /// </summary>
        /// <param name="storageCenter">The RMStorageCenter to create the powershell version of.</param>
        internal StorageCenterSettings(RMStorageCenter storageCenter) 
        {
            // The server name goes to the internal field because ServerName has no setter; this
            // overwrites the local machine name default.
            this.SystemSN = storageCenter.SystemSN;
            this.HostName = storageCenter.HostName;
            this.UserName = storageCenter.UserName;
            // If the remote object carries a null server name, ServerName returns null instead of
            // the local machine name.
            this.serverName = storageCenter.ServerName;
            this.ServerIndex = storageCenter.ServerIndex;
            // DisplayName is taken from the remote FriendlyName.
            this.DisplayName = storageCenter.FriendlyName;
        }

        /// <summary>
        /// Gets the system serial number.
        /// </summary>
        public uint SystemSN { get; internal set; }
        /// <summary>
        /// Gets the friendly name for the storage center.
        /// </summary>
        public string DisplayName { get; internal set; }
        /// <summary>
        /// Gets the host name / IP address for the storage center.
        /// </summary>
        public string HostName { get; internal set; }
        /// <summary>
        /// Gets the user name to use when connecting to the storage center.
        /// </summary>
        public string UserName { get; internal set; }
        /// <summary>
        /// Gets the server name for the storage center as defined in the storage center.
        /// </summary>
        public string ServerName { get { return serverName; } }
        /// <summary>
        /// Gets the server index as defined in the storage center.
        /// </summary>
        public uint ServerIndex { get; internal set; }
    }
}
