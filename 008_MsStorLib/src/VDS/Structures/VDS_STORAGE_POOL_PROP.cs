/*
 * Storage pool properties: identity and state values, a name and description read from wide-string
 * pointers, then three 8-byte space figures.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    public struct VDS_STORAGE_POOL_PROP
    {
        public Guid id;
        public VDS_STORAGE_POOL_STATUS status;
        public VDS_HEALTH health;
        public VDS_STORAGE_POOL_TYPE type;
        
        [MarshalAs(UnmanagedType.LPWStr)] 
        public string pwszName;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pwszDescription;
        
        public ulong ullTotalConsumedSpace;
        public ulong ullTotalManagedSpace;
        public ulong ullRemaingFreeSpace;
    }
}
