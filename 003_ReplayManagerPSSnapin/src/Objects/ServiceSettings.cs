using System;
using ReplayManagerAPI;
using ReplayManagerAPI.Server;

namespace ReplayManagerPSSnapin.Objects
{
    /// <summary>
    /// Type to keep a list of service settings.
    /// </summary>
    public class ServiceSettings
    {
        /// <summary>
        /// The timeout to use for the connection to the storage center.
        /// This is saved in milliseconds.
        /// </summary>
        internal uint timeout;

        /// <summary>
        /// Internal constructor to create the object.
        /// </summary>
        /// <param name="backupSetCopyPath">The local storage path for backup sets.</param>
        /// <param name="lowMapLun">The lower LUN limit to use.</param>
        /// <param name="highMapLun">The higher LUN limit to use.</param>
        /// <param name="storageCenterTimeout">The connection timeout (in milliseconds)</param>
        internal ServiceSettings(string backupSetCopyPath, uint lowMapLun, uint highMapLun, uint storageCenterTimeout)
        {
            // Values are stored as given; nothing here checks that the lower LUN limit is below
            // the upper one.
            this.BackupSetCopyPath = backupSetCopyPath;
            this.LowerLunLimit = lowMapLun;
            this.UpperLunLimit = highMapLun;
            // Kept in milliseconds; ConnectionTimeout divides by 1000 with integer division, so
            // 1500 ms reads as 1 second and anything under 1000 ms reads as 0.
            this.timeout = storageCenterTimeout;
        }

        /// <summary>
        /// Gets the local storage path used for storing backup history.
        /// </summary>
        public string BackupSetCopyPath { get; internal set; }
        /// <summary>
        /// Gets the lower LUN limit used for mapping volumes.
        /// </summary>
        public uint LowerLunLimit { get; internal set; }
        /// <summary>
        /// Gets the upper LUN limit used for mapping volumes.
        /// </summary>
        public uint UpperLunLimit { get; internal set; }
        /// <summary>
        /// Gets the timeout in seconds for connections to the Storage Center.
        /// </summary>
        public uint ConnectionTimeout { get { return timeout / 1000; } }
    }
}
