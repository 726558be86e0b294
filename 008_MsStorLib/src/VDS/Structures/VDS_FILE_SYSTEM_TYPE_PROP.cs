/*
 * File-system type description. The name is held inline as 16-bit units, while the illegal-label
 * character set comes from a pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    public struct VDS_FILE_SYSTEM_TYPE_PROP
    {
        public VDS_FILE_SYSTEM_TYPE type;

        /// <summary>
        /// Eight Int16 values, 16 bytes held inline; convert each one to char to read the name.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8, ArraySubType = UnmanagedType.I2)]
        public Int16[] wszName;

        public uint ulFlags;
        public uint ulCompressionFlags;
        public uint ulMaxLableLength;
        [MarshalAs(UnmanagedType.LPWStr)] public string pwszIllegalLabelCharSet;
    }
}
