using System.Linq;
using System.Runtime.Versioning;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS
{
    /// <summary>
    /// Represents Microsoft Virtual Disk Service Enumeration of VDS_VOLUME_FLAG. This enumeration is generated from manual importing the C++ enumeration into C# code.
    /// </summary>
    [ComVisible(false)]
    public enum VDS_VOLUME_FLAG
    {
        /// <summary>
        /// These are single-bit values meant to be combined with OR, and a volume can carry several
        /// at once. For example, 0x1 | 0x2 = 0x3 marks a volume as both system and boot.
        /// </summary>
        VDS_VF_SYSTEM_VOLUME = 0x00000001,
        VDS_VF_BOOT_VOLUME = 0x00000002,
        VDS_VF_ACTIVE = 0x00000004,
        VDS_VF_READONLY = 0x00000008,
        VDS_VF_HIDDEN = 0x00000010,
        VDS_VF_CAN_EXTEND = 0x00000020,
        VDS_VF_CAN_SHRINK = 0x00000040,
        VDS_VF_PAGEFILE = 0x00000080,
        VDS_VF_HIBERNATION = 0x00000100,
        VDS_VF_CRASHDUMP = 0x00000200,
        VDS_VF_INSTALLABLE = 0x00000400,
        VDS_VF_LBN_REMAP_ENABLED = 0x00000800,
        VDS_VF_FORMATTING = 0x00001000,
        VDS_VF_NOT_FORMATTABLE = 0x00002000,
        VDS_VF_NTFS_NOT_SUPPORTED = 0x00004000,
        VDS_VF_FAT32_NOT_SUPPORTED = 0x00008000,
        VDS_VF_FAT_NOT_SUPPORTED = 0x00010000,
        VDS_VF_NO_DEFAULT_DRIVE_LETTER = 0x00020000,
        VDS_VF_PERMANENTLY_DISMOUNTED = 0x00040000,
        VDS_VF_PERMANENT_DISMOUNT_SUPPORTED = 0x00080000,
        VDS_VF_SHADOW_COPY = 0x00100000,
        /// <summary>
        /// unchecked with an int cast is needed only for values at or above 0x80000000; here both
        /// values already fit in an int.
        /// </summary>
        VDS_VF_FVE_ENABLED = unchecked((int)0x00200000),
        VDS_VF_DIRTY = unchecked((int)0x00400000)
    }
    /// <summary>
    /// Represents Microsoft Virtual Disk Service Enumeration of VDS_VOLUME_PLEX_STATUS. This enumeration is generated from manual importing the C++ enumeration into C# code.
    /// </summary>
    [ComVisible(false)]
    public enum VDS_VOLUME_PLEX_STATUS
    {
        VDS_VPS_UNKNOWN = 0,
        VDS_VPS_ONLINE = 1,
        /// <summary>
        /// The numbering skips 2 and 4, so the enum is not contiguous and cannot be iterated by
        /// incrementing.
        /// </summary>
        VDS_VPS_NO_MEDIA = 3,
        VDS_VPS_FAILED = 5
    }
    /// <summary>
    /// Represents Microsoft Virtual Disk Service Enumeration of VDS_VOLUME_PLEX_TYPE. This enumeration is generated from manual importing the C++ enumeration into C# code.
    /// </summary>
    [ComVisible(false)]
    public enum VDS_VOLUME_PLEX_TYPE
    {
        VDS_VPT_UNKNOWN = 0x00,
        /// <summary>
        /// Type codes start at 0x0A rather than 1. 0x0D is absent here but present as VDS_VT_MIRROR
        /// in VDS_VOLUME_TYPE.
        /// </summary>
        VDS_VPT_SIMPLE = 0x0A,
        VDS_VPT_SPAN = 0x0B,
        VDS_VPT_STRIPE = 0x0C,
        VDS_VPT_PARITY = 0x0E
    }
    /// <summary>
    /// Represents Microsoft Virtual Disk Service Enumeration of VDS_VOLUME_STATUS. This enumeration is generated from manual importing the C++ enumeration into C# code.
    /// </summary>
    [ComVisible(false)]
    public enum VDS_VOLUME_STATUS
    {
        VDS_VS_UNKNOWN = 0,
        VDS_VS_ONLINE = 1,
        /// <summary>
        /// These values match VDS_VOLUME_PLEX_STATUS one for one, yet the two enums stay separate
        /// types.
        /// </summary>
        VDS_VS_NO_MEDIA = 3,
        VDS_VS_FAILED = 5
    }

    /// <summary>
    /// Represents Microsoft Virtual Disk Service Enumeration of VDS_VOLUME_TYPE. This enumeration is generated from manual importing the C++ enumeration into C# code.
    /// </summary>
    [ComVisible(false)]
    public enum VDS_VOLUME_TYPE
    {
        VDS_VT_UNKNOWN = 0x00,
        VDS_VT_SIMPLE = 0x0A,
        VDS_VT_SPAN = 0x0B,
        VDS_VT_STRIPE = 0x0C,
        VDS_VT_MIRROR = 0x0D,
        VDS_VT_PARITY = 0x0E
    }
}
