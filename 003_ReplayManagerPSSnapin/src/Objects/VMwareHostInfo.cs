/*
 * Defines three small read-only holders for VMware inventory items: an appliance, a datastore and
 * a host. Each one records its data center. The public constructors fix every value, and the
 * properties offer getters only.
 */
using System.Collections.ObjectModel;
using ReplayManagerAPI.Extension;

namespace ReplayManagerPSSnapin.Objects
{
    public class VMwareApplianceInfo
    {

        private string _Name;
        private string _DataCenter;
        internal Collection<VMwareApplianceInfo> dataStores = new Collection<VMwareApplianceInfo>();

        public VMwareApplianceInfo(string datacenter)
        {
            // Only the data center is passed in, so Name is always the empty string for this type.
            _Name = "";
            _DataCenter = datacenter;
        }

        public string Name
        {
            get { return _Name; }
        }

        public string DataCenter
        {
            get { return _DataCenter; }
        }
    }

    public class VMwareDataStoreInfo
    {
        private string _Name;
        private string _DataCenter;
        /// <summary>
        /// Each instance gets a new empty collection, and only code inside this assembly can add to
        /// it.
        /// </summary>
        internal Collection<VMwareDataStoreInfo> dataStores = new Collection<VMwareDataStoreInfo>();

        public VMwareDataStoreInfo(string name, string datacenter)
        {
            _Name = name;
            _DataCenter = datacenter;
        }

        public string Name
        {
            get { return _Name; }
        }

        public string DataCenter
        {
            get { return _DataCenter; }
        }
    }

    public class VMwareHostInfo
    {

        private string _DataCenter;
        private string _HostName;
        private string _Cluster;
       
        /// <summary>
        /// All three parameters are strings, so the compiler cannot catch callers that swap the
        /// order of data center, cluster and host name.
        /// </summary>
        public VMwareHostInfo(string datacenter, string cluster, string hostname)
        {
            _DataCenter = datacenter;
            _Cluster = cluster;
            _HostName = hostname;
        }

        public string DataCenter
        {
            get { return _DataCenter; }
        }

        public string HostName
        {
            get { return _HostName; }
        }

        public string Cluster
        {
            get { return _Cluster; }
        }
    }
}
