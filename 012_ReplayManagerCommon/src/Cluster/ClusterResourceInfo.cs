/*
 * Holds one cluster resource as GetResourceInfo reads it: name, type, description, owner, a
 * simplified state, and private properties split into a string dictionary and an int dictionary.
 * The setters are internal, so only code in this assembly fills the scalar fields. The
 * dictionaries are handed out directly, so any caller can change them.
 */
using System.Collections.Generic;

namespace ReplayManagerCommon.Cluster
{
    public class ClusterResourceInfo
    {
        private Dictionary<string, string> stringProperties = new Dictionary<string, string>();
        private Dictionary<string, int> intProperties = new Dictionary<string, int>(); 


        public ClusterResourceInfo(string name)
        {
            Name = name;
        }

        public string Name { get; internal set; }
        public string Type { get; internal set; }
        public string Description { get; internal set; }
        public string Owner { get; internal set; }
        public string State { get; internal set; }  // Valid states are "Online" and any other string
        /// <summary>
        /// ChangeResourceOnlineState looks up the VmID key in this dictionary.
        /// </summary>
        public Dictionary<string, string> StringProperties { get { return stringProperties; }}
        public Dictionary<string, int> IntProperties { get { return intProperties; } }

    }
}
