/*
 * An 8-byte world wide name, held inline as a byte array.
 */
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    
    public struct VDS_WWN
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8, ArraySubType = UnmanagedType.U1)] 
        public byte[] rguchWwn;
    }
}
