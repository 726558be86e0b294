using System;
using System.Collections.Generic;

namespace RMSHyperV.HyperVInfo
{
    /// <summary>
    /// Sorter for Virtual Appliance Machine Info
    /// </summary>
    public class HyperVMachineSorter : IComparer<HyperVMachineInfo>
    {
        /// <summary>
        /// compare method
        /// </summary>
        /// <param name="x">first machine to compare</param>
        /// <param name="y">second pmachine to compare</param>
        /// <returns>comparison result</returns>
        public int Compare(HyperVMachineInfo x, HyperVMachineInfo y)
        {
            // Ordinal-insensitive rules do not apply: this is culture-sensitive and case-sensitive
            // per the current culture; null names sort first.
            return String.Compare(x.MachineName, y.MachineName);
        }
    }
}
