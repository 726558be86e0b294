using System;

namespace ReplayManagerCommon.Common
{
    /// <summary>
    /// A Hyper-V virtual machine and its cluster resource state; the Old values hold the states
    /// seen before a backup took the machine offline, so they can be restored afterwards.
    /// </summary>
    [Serializable]
    public class VirtualMachine
    {
        public string VMId { get; set; }
        public string VMName { get; set; }
        public bool VMClustered { get; set; }
        public string VMNode { get; set; }
        public string VMStatus { get; set; }
        public string VMConfigStatus { get; set; }
        public string VMOldStatus { get; set; }
        public string VMOldConfigStatus { get; set; }
    }
}
