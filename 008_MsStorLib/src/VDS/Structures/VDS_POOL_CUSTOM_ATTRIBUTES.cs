/*
 * One name and value pair, each read from a native wide-string pointer.
 */
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    public struct VDS_POOL_CUSTOM_ATTRIBUTES
    {
        [MarshalAs(UnmanagedType.LPWStr)] 
        public string pwszName;
        [MarshalAs(UnmanagedType.LPWStr)] 
        public string pwszValue;
    }
}
