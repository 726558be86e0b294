using ReplayManagerAPI.Server;
using System;
using System.Linq;

namespace ReplayManagerPSSnapin.Objects
{
    /// <summary>
    /// The definition of a server that a snapshot is exposed to.
    /// </summary>
    public class ServerDefinition
    {
        /// <summary>
        /// Internal constructor to create server definitions.
        /// </summary>
        internal ServerDefinition() { }

        /// <summary>
        /// Internal constructor to create server definitions.
        /// </summary>
        /// <param name="server">The remote server object to create the powershell object from.</param>
        internal ServerDefinition(RMStorageCenterServer server) 
        {
            // Copies each field once at construction, so later changes to the remote server object
            // are not reflected here.
            this.IpAddress = server.IpAddress;
            this.Os = server.Os;
            this.HbaDefinition = server.HbaDefinition;
            this.Index = server.Index;
            this.Folder = server.Folder;
            // Name is copied last but depends on nothing before it; the order of these assignments
            // carries no meaning.
            this.Name = server.Name;
        }
        /// <summary>
        /// Gets the IP address for a storage center controller.
        /// </summary>
        public string IpAddress { get; internal set; }
        /// <summary>
        /// Gets the operating system.
        /// </summary>
        public string Os { get; internal set; }
        /// <summary>
        /// Gets the HBA WWN for the given server.
        /// </summary>
        public string HbaDefinition { get; internal set; }
        /// <summary>
        /// Gets the index of the server.
        /// </summary>
        public uint Index { get; internal set; }
        /// <summary>
        /// Gets the folder that the server is contained within.
        /// </summary>
        public string Folder { get; internal set; }
        /// <summary>
        /// Gets the name of the server.
        /// </summary>
        public string Name { get; internal set; }
    }
}
