/*
 * Integer enumerations for Virtual Disk Service statuses, flags, types and events.
 * ComVisible(false) keeps each one out of the assembly's COM type information. Most are backed by
 * int, but VDS_PARTITION_STYLE and VDS_SUB_SYSTEM_FLAG use uint. Many value sets have gaps or
 * ranges grouped by hundreds, so each member's number carries its meaning. Renumbering or filling
 * a gap changes what an existing raw value decodes to.
 */
using System;
using System.Runtime.InteropServices;

/*
 *  Public interface enumerations for the Virtual Disk Service (VDS). */
namespace MsStorLib.VDS
{
    #region public interface categories

    /// <summary>
    /// Values fall in bands: 0 to 11 for volume, pack, disk, partition and clean operations, 50 to
    /// 56 for LUN operations, 60 to 67 for iSCSI target and portal operations, and 101 for format.
    /// </summary>
    [ComVisible(false)]
    public enum VDS_ASYNC_OUTPUT_TYPE : int
    {
        VDS_ASYNCOUT_UNKNOWN = 0,
        VDS_ASYNCOUT_CREATEVOLUME = 1,
        VDS_ASYNCOUT_EXTENDVOLUME = 2,
        VDS_ASYNCOUT_SHRINKVOLUME = 3,
        VDS_ASYNCOUT_ADDVOLUMEPLEX = 4,
        VDS_ASYNCOUT_BREAKVOLUMEPLEX = 5,
        VDS_ASYNCOUT_REMOVEVOLUMEPLEX = 6,
        VDS_ASYNCOUT_REPAIRVOLUMEPLEX = 7,
        VDS_ASYNCOUT_RECOVERPACK = 8,
        VDS_ASYNCOUT_REPLACEDISK = 9,
        VDS_ASYNCOUT_CREATEPARTITION = 10,
        VDS_ASYNCOUT_CLEAN = 11,
        VDS_ASYNCOUT_CREATELUN = 50,
        VDS_ASYNCOUT_BREAKLUNPLEX = 51,
        VDS_ASYNCOUT_ADDLUNPLEX = 52,
        VDS_ASYNCOUT_REMOVELUNPLEX = 53,
        VDS_ASYNCOUT_EXTENDLUN = 54,
        VDS_ASYNCOUT_SHRINKLUN = 55,
        VDS_ASYNCOUT_RECOVERLUN = 56,
        VDS_ASYNCOUT_LOGINTOTARGET = 60,
        VDS_ASYNCOUT_LOGOUTFROMTARGET = 61,
        VDS_ASYNCOUT_CREATETARGET = 62,
        VDS_ASYNCOUT_CREATEPORTALGROUP = 63,
        VDS_ASYNCOUT_DELETETARGET = 64,
        VDS_ASYNCOUT_ADDPORTAL = 65,
        VDS_ASYNCOUT_REMOVEPORTAL = 66,
        VDS_ASYNCOUT_DELETEPORTALGROUP = 67,
        VDS_ASYNCOUT_FORMAT = 101
    }

    /// <summary>
    /// No member has the value 3, so code that treats status values as contiguous or uses them as
    /// array indexes meets a hole. Drive, portal, LUN plex, LUN, port and subsystem statuses use
    /// the same 0, 1, 2, 4, 5 numbering.
    /// </summary>
    [ComVisible(false)]
    public enum VDS_CONTROLLER_STATUS : int
    {
        VDS_CS_UNKNOWN = 0,
        VDS_CS_ONLINE = 1,
        VDS_CS_NOT_READY = 2,
        VDS_CS_OFFLINE = 4,
        VDS_CS_FAILED = 5
    }

    /// <summary>
    /// VDS_DET_UNUSABLE is 0x7FFF (32767), far above the rest, so a range test such as value &lt;=
    /// VDS_DET_LDM leaves it out.
    /// </summary>
    [ComVisible(false)]
    public enum VDS_DISK_EXTENT_TYPE : int
    {
        VDS_DET_UNKNOWN = 0,
        VDS_DET_FREE = 1,
        VDS_DET_DATA = 2,
        VDS_DET_OEM = 3,
        VDS_DET_ESP = 4,
        VDS_DET_MSR = 5,
        VDS_DET_LDM = 6,
        VDS_DET_UNUSABLE = 0x7FFF
    }

    /// <summary>
    /// Each member is a single bit and values combine with OR: a system disk that is also the boot
    /// disk is 0x80 | 0x100 = 0x180. Test a flag with (value &amp; member) != 0. No member is 0, so
    /// a disk with no flags has no named value.
    /// </summary>
    [ComVisible(false)]
    public enum VDS_DISK_FLAG : int
    {
        VDS_DF_AUDIO_CD = 0x00000001,
        VDS_DF_HOTSPARE = 0x00000002,
        VDS_DF_RESERVE_CAPABLE = 0x00000004,
        VDS_DF_MASKED = 0x00000008,
        VDS_DF_STYLE_CONVERTIBLE = 0x00000010,
        VDS_DF_CLUSTERED = 0x00000020,
        VDS_DF_READ_ONLY = 0x00000040,
        VDS_DF_SYSTEM_DISK = 0x00000080,
        VDS_DF_BOOT_DISK = 0x00000100,
        VDS_DF_PAGEFILE_DISK = 0x00000200,
        VDS_DF_HIBERNATIONFILE_DISK = 0x00000400,
        VDS_DF_CRASHDUMP_DISK = 0x00000800,
        VDS_DF_HAS_ARCPATH = 0x00001000,
        VDS_DF_DYNAMIC = 0x00002000
    }

    /// <summary>
    /// Same pattern as the other status sets, but it also uses 3 for no media and 6 for missing.
    /// </summary>
    [ComVisible(false)]
    public enum VDS_DISK_STATUS : int
    {
        VDS_DS_UNKNOWN = 0,
        VDS_DS_ONLINE = 1,
        VDS_DS_NOT_READY = 2,
        VDS_DS_NO_MEDIA = 3,
        VDS_DS_OFFLINE = 4,
        VDS_DS_FAILED = 5,
        VDS_DS_MISSING = 6
    }

    /// <summary>
    /// Numerically the same as VDS_CONTROLLER_STATUS, but it is a separate type, so moving a value
    /// between the two needs a cast.
    /// </summary>
    [ComVisible(false)]
    public enum VDS_DRIVE_STATUS : int
    {
        VDS_DRS_UNKNOWN = 0,
        VDS_DRS_ONLINE = 1,
        VDS_DRS_NOT_READY = 2,
        VDS_DRS_OFFLINE = 4,
        VDS_DRS_FAILED = 5
    }

    /// <summary>
    /// RAW (1) is a distinct answer from UNKNOWN (0), which is also the default value.
    /// </summary>
    [ComVisible(false)]
    public enum VDS_FILE_SYSTEM_TYPE : int
    {
        VDS_FST_UNKNOWN = 0,
        VDS_FST_RAW = 1,
        VDS_FST_FAT = 2,
        VDS_FST_FAT32 = 3,
        VDS_FST_NTFS = 4,
        VDS_FST_CDFS = 5,
        VDS_FST_UDF = 6
    }

    /// <summary>
    /// The bits do not follow speed order: 10 Gbit is 0x4 and 4 Gbit is 0x8, so comparing raw
    /// values does not rank speeds. VDS_HSF_UNKNOWN is 0, which means HasFlag(VDS_HSF_UNKNOWN)
    /// returns true for any value.
    /// </summary>
    [Flags]
    [ComVisible(false)]
    public enum VDS_HBAPORT_SPEED_FLAG : int
    {
        VDS_HSF_UNKNOWN = 0,
        VDS_HSF_1GBIT = 0x00000001,
        VDS_HSF_2GBIT = 0x00000002,
        VDS_HSF_10GBIT = 0x00000004,
        VDS_HSF_4GBIT = 0x00000008,
        VDS_HSF_NOT_NEGOTIATED = 0x00008000
    }

    /// <summary>
    /// Numbering starts at 1 for UNKNOWN, so default(VDS_HBAPORT_STATUS), which is 0, matches no
    /// member.
    /// </summary>
    [ComVisible(false)]
    public enum VDS_HBAPORT_STATUS : int
    {
        VDS_HPS_UNKNOWN = 1,
        VDS_HPS_ONLINE = 2,
        VDS_HPS_OFFLINE = 3,
        VDS_HPS_BYPASSED = 4,
        VDS_HPS_DIAGNOSTICS = 5,
        VDS_HPS_LINKDOWN = 6,
        VDS_HPS_ERROR = 7,
        VDS_HPS_LOOPBACK = 8
    }

    /// <summary>
    /// UNKNOWN is 1, as with port status, and the numbers skip 4 and 11 to 19, so the default 0 and
    /// those values have no name.
    /// </summary>
    [ComVisible(false)]
    public enum VDS_HBAPORT_TYPE : int
    {
        VDS_HPT_UNKNOWN = 1,
        VDS_HPT_OTHER = 2,
        VDS_HPT_NOTPRESENT = 3,
        VDS_HPT_NPORT = 5,
        VDS_HPT_NLPORT = 6,
        VDS_HPT_FLPORT = 7,
        VDS_HPT_FPORT = 8,
        VDS_HPT_EPORT = 9,
        VDS_HPT_GPORT = 10,
        VDS_HPT_LPORT = 20,
        VDS_HPT_PTP = 21
    }

    [ComVisible(false)]
    public enum VDS_HWPROVIDER_TYPE : int
    {
        VDS_HWT_UNKNOWN = 0,
        VDS_HWT_PCI_RAID = 1,
        VDS_HWT_FIBRE_CHANNEL = 2,
        VDS_HWT_ISCSI = 3
    }

    /// <summary>
    /// Contiguous values 0 to 5, with 0 as both UNKNOWN and the default.
    /// </summary>
    [ComVisible(false)]
    public enum VDS_INTERCONNECT_ADDRESS_TYPE : int
    {
        VDS_IA_UNKNOWN = 0,
        VDS_IA_FCFS = 1,
        VDS_IA_FCPH = 2,
        VDS_IA_FCPH3 = 3,
        VDS_IA_MAC = 4,
        VDS_IA_SCSI = 5
    }

    /// <summary>
    /// Single-bit flags with no zero member. A port on both Fibre Channel and iSCSI reads as 0x2 |
    /// 0x4 = 0x6.
    /// </summary>
    [Flags]
    [ComVisible(false)]
    public enum VDS_INTERCONNECT_FLAG : int
    {
        VDS_ITF_PCI_RAID = 0x00000001,
        VDS_ITF_FIBRE_CHANNEL = 0x00000002,
        VDS_ITF_ISCSI = 0x00000004,
        VDS_ITF_SAS = 0x00000008
    }

    /// <summary>
    /// TEXT is 0, so a zeroed or default value reads as a text address, not as VDS_IPT_EMPTY (3).
    /// </summary>
    [ComVisible(false)]
    public enum VDS_IPADDRESS_TYPE : int
    {
        VDS_IPT_TEXT = 0,
        VDS_IPT_IPV4 = 1,
        VDS_IPT_IPV6 = 2,
        VDS_IPT_EMPTY = 3
    }

    /// <summary>
    /// NONE is 0, so an unset value means no authentication.
    /// </summary>
    [ComVisible(false)]
    public enum VDS_ISCSI_AUTH_TYPE : int
    {
        VDS_IAT_NONE = 0,
        VDS_IAT_CHAP = 1,
        VDS_IAT_MUTUAL_CHAP = 2
    }

    /// <summary>
    /// MANUAL is 0 and is therefore the default login type.
    /// </summary>
    [ComVisible(false)]
    public enum VDS_ISCSI_LOGIN_TYPE : int
    {
        VDS_ILT_MANUAL = 0,
        VDS_ILT_PERSISTENT = 1,
        VDS_ILT_BOOT = 2
    }

    [ComVisible(false)]
    public enum VDS_ISCSI_PORTAL_STATUS : int
    {
        VDS_IPS_UNKNOWN = 0,
        VDS_IPS_ONLINE = 1,
        VDS_IPS_NOT_READY = 2,
        VDS_IPS_OFFLINE = 4,
        VDS_IPS_FAILED = 5
    }

    /// <summary>
    /// Contiguous values 0 to 7, with UNKNOWN as the default.
    /// </summary>
    [ComVisible(false)]
    public enum VDS_LOADBALANCE_POLICY_ENUM : int
    {
        VDS_LBP_UNKNOWN = 0,
        VDS_LBP_FAILOVER = 1,
        VDS_LBP_ROUND_ROBIN = 2,
        VDS_LBP_ROUND_ROBIN_WITH_SUBSET = 3,
        VDS_LBP_DYN_LEAST_QUEUE_DEPTH = 4,
        VDS_LBP_WEIGHTED_PATHS = 5,
        VDS_LBP_LEAST_BLOCKS = 6,
        VDS_LBP_VENDOR_SPECIFIC = 7
    }

    [ComVisible(false)]
    public enum VDS_LUN_PLEX_STATUS : int
    {
        VDS_LPS_UNKNOWN = 0,
        VDS_LPS_ONLINE = 1,
        VDS_LPS_NOT_READY = 2,
        VDS_LPS_OFFLINE = 4,
        VDS_LPS_FAILED = 5
    }

    /// <summary>
    /// Uses the same numbers as VDS_LUN_TYPE for simple (10), span (11), stripe (12) and parity
    /// (14), so a cast maps those four across. Mirror (13) has no plex member, and a cast to it
    /// yields an unnamed value.
    /// </summary>
    [ComVisible(false)]
    public enum VDS_LUN_PLEX_TYPE : int
    {
        VDS_LPT_UNKNOWN = 0,
        VDS_LPT_SIMPLE = 10,
        VDS_LPT_SPAN = 11,
        VDS_LPT_STRIPE = 12,
        VDS_LPT_PARITY = 14
    }

    /// <summary>
    /// NONE (0) is the default. The other four are exclusive or shared, each read-only or
    /// read-write.
    /// </summary>
    [ComVisible(false)]
    public enum VDS_LUN_RESERVE_MODE : int
    {
        VDS_LRM_NONE = 0,
        VDS_LRM_EXCLUSIVE_RW = 1,
        VDS_LRM_EXCLUSIVE_RO = 2,
        VDS_LRM_SHARED_RO = 3,
        VDS_LRM_SHARED_RW = 4
    }

    [ComVisible(false)]
    public enum VDS_LUN_STATUS : int
    {
        VDS_LS_UNKNOWN = 0,
        VDS_LS_ONLINE = 1,
        VDS_LS_NOT_READY = 2,
        VDS_LS_OFFLINE = 4,
        VDS_LS_FAILED = 5
    }

    /// <summary>
    /// Two bands: 1 to 3 describe fault tolerance in general, and 10 to 14 name a specific layout.
    /// A value from one band is not an alias for any value in the other.
    /// </summary>
    [ComVisible(false)]
    public enum VDS_LUN_TYPE : int
    {
        VDS_LT_UNKNOWN = 0,
        VDS_LT_DEFAULT = 1,
        VDS_LT_FAULT_TOLERANT = 2,
        VDS_LT_NON_FAULT_TOLERANT = 3,
        VDS_LT_SIMPLE = 10,
        VDS_LT_SPAN = 11,
        VDS_LT_STRIPE = 12,
        VDS_LT_MIRROR = 13,
        VDS_LT_PARITY = 14
    }

    /// <summary>
    /// Members lack the VDS_ prefix and start at 1, so 0 names no operation.
    /// </summary>
    [ComVisible(false)]
    public enum VDS_MAINTENANCE_OPERATION : int
    {
        BlinkLight = 1,
        BeepAlarm = 2,
        SpinDown = 3,
        SpinUp = 4,
        Ping = 5
    }

    /// <summary>
    /// Grouped by hundreds: 1 to 13 for pack, volume, disk and partition; 101 to 131 for subsystem,
    /// controller, drive, LUN, port, portal, target and portal group; 201 to 205 for drive letters,
    /// file systems and mount points; 301 for the service. Subsystem modify is 151, apart from
    /// subsystem arrive and depart at 101 and 102.
    /// </summary>
    [ComVisible(false)]
    public enum VDS_NOTIFICATION_EVENT : int
    {
        VDS_NF_PACK_ARRIVE = 1,
        VDS_NF_PACK_DEPART = 2,
        VDS_NF_PACK_MODIFY = 3,
        VDS_NF_VOLUME_ARRIVE = 4,
        VDS_NF_VOLUME_DEPART = 5,
        VDS_NF_VOLUME_MODIFY = 6,
        VDS_NF_VOLUME_REBUILDING_PROGRESS = 7,
        VDS_NF_DISK_ARRIVE = 8,
        VDS_NF_DISK_DEPART = 9,
        VDS_NF_DISK_MODIFY = 10,
        VDS_NF_PARTITION_ARRIVE = 11,
        VDS_NF_PARTITION_DEPART = 12,
        VDS_NF_PARTITION_MODIFY = 13,
        VDS_NF_SUB_SYSTEM_ARRIVE = 101,
        VDS_NF_SUB_SYSTEM_DEPART = 102,
        VDS_NF_CONTROLLER_ARRIVE = 103,
        VDS_NF_CONTROLLER_DEPART = 104,
        VDS_NF_DRIVE_ARRIVE = 105,
        VDS_NF_DRIVE_DEPART = 106,
        VDS_NF_DRIVE_MODIFY = 107,
        VDS_NF_LUN_ARRIVE = 108,
        VDS_NF_LUN_DEPART = 109,
        VDS_NF_LUN_MODIFY = 110,
        VDS_NF_PORT_ARRIVE = 121,
        VDS_NF_PORT_DEPART = 122,
        VDS_NF_PORTAL_ARRIVE = 123,
        VDS_NF_PORTAL_DEPART = 124,
        VDS_NF_PORTAL_MODIFY = 125,
        VDS_NF_TARGET_ARRIVE = 126,
        VDS_NF_TARGET_DEPART = 127,
        VDS_NF_TARGET_MODIFY = 128,
        VDS_NF_PORTAL_GROUP_ARRIVE = 129,
        VDS_NF_PORTAL_GROUP_DEPART = 130,
        VDS_NF_PORTAL_GROUP_MODIFY = 131,
        VDS_NF_SUB_SYSTEM_MODIFY = 151,
        VDS_NF_DRIVE_LETTER_FREE = 201,
        VDS_NF_DRIVE_LETTER_ASSIGN = 202,
        VDS_NF_FILE_SYSTEM_MODIFY = 203,
        VDS_NF_FILE_SYSTEM_FORMAT_PROGRESS = 204,
        VDS_NF_MOUNT_POINTS_CHANGE = 205,
        VDS_NF_SERVICE_OUT_OF_SYNC = 301
    }

    /// <summary>
    /// Members are not listed in numeric order: 60 to 63 appear before 30 to 38, and 200 is
    /// SERVICE. Only the assigned values matter, not the order in the source.
    /// </summary>
    [ComVisible(false)]
    public enum VDS_NOTIFICATION_TARGET_TYPE : int
    {
        VDS_NTT_UNKNOWN = 0,
        VDS_NTT_PACK = 10,
        VDS_NTT_VOLUME = 11,
        VDS_NTT_DISK = 13,
        VDS_NTT_PARTITION = 60,
        VDS_NTT_DRIVE_LETTER = 61,
        VDS_NTT_FILE_SYSTEM = 62,
        VDS_NTT_MOUNT_POINT = 63,
        VDS_NTT_SUB_SYSTEM = 30,
        VDS_NTT_CONTROLLER = 31,
        VDS_NTT_DRIVE = 32,
        VDS_NTT_LUN = 33,
        VDS_NTT_PORT = 35,
        VDS_NTT_PORTAL = 36,
        VDS_NTT_TARGET = 37,
        VDS_NTT_PORTAL_GROUP = 38,
        VDS_NTT_SERVICE = 200
    }

    /// <summary>
    /// Only 0, 1 and 4 are defined, keeping the same numbers as online and offline in the other
    /// status sets.
    /// </summary>
    [ComVisible(false)]
    public enum VDS_PACK_STATUS : int
    {
        VDS_PS_UNKNOWN = 0,
        VDS_PS_ONLINE = 1,
        VDS_PS_OFFLINE = 4
    }

    /// <summary>
    /// Backed by uint rather than int, so converting it to an int-based value needs an explicit
    /// cast.
    /// </summary>
    [ComVisible(false)]
    public enum VDS_PARTITION_STYLE : uint
    {
        VDS_PST_UNKNOWN = 0,
        VDS_PST_MBR = 1,
        VDS_PST_GPT = 2
    }

    /// <summary>
    /// Sparse values 0, 1, 5 and 7, so STANDBY (7) is the highest, not a value next to FAILED.
    /// </summary>
    [ComVisible(false)]
    public enum VDS_PATH_STATUS : int
    {
        VDS_MPS_UNKNOWN = 0,
        VDS_MPS_ONLINE = 1,
        VDS_MPS_FAILED = 5,
        VDS_MPS_STANDBY = 7
    }

    /// <summary>
    /// 28 single-bit members from 0x1 to 0x08000000. Each attribute's MAX, MIN and DEF forms are
    /// separate bits, so a mask can pick any subset. For example, STRIPE_SIZE | STRIPE_SIZE_DEF is
    /// 0x800 | 0x4000 = 0x4800.
    /// </summary>
    [Flags]
    [ComVisible(false)]
    public enum VDS_POOL_ATTRIBUTE_MASK : int
    {
        VDS_POOL_ATTRIB_RAIDTYPE = 0x00000001,
        VDS_POOL_ATTRIB_BUSTYPE = 0x00000002,
        VDS_POOL_ATTRIB_ALLOW_SPINDOWN = 0x00000004,
        VDS_POOL_ATTRIB_THIN_PROVISION = 0x00000008,
        VDS_POOL_ATTRIB_NO_SINGLE_POF = 0x00000010,
        VDS_POOL_ATTRIB_DATA_RDNCY_MAX = 0x00000020,
        VDS_POOL_ATTRIB_DATA_RDNCY_MIN = 0x00000040,
        VDS_POOL_ATTRIB_DATA_RDNCY_DEF = 0x00000080,
        VDS_POOL_ATTRIB_PKG_RDNCY_MAX = 0x00000100,
        VDS_POOL_ATTRIB_PKG_RDNCY_MIN = 0x00000200,
        VDS_POOL_ATTRIB_PKG_RDNCY_DEF = 0x00000400,
        VDS_POOL_ATTRIB_STRIPE_SIZE = 0x00000800,
        VDS_POOL_ATTRIB_STRIPE_SIZE_MAX = 0x00001000,
        VDS_POOL_ATTRIB_STRIPE_SIZE_MIN = 0x00002000,
        VDS_POOL_ATTRIB_STRIPE_SIZE_DEF = 0x00004000,
        VDS_POOL_ATTRIB_NUM_CLMNS = 0x00008000,
        VDS_POOL_ATTRIB_NUM_CLMNS_MAX = 0x00010000,
        VDS_POOL_ATTRIB_NUM_CLMNS_MIN = 0x00020000,
        VDS_POOL_ATTRIB_NUM_CLMNS_DEF = 0x00040000,
        VDS_POOL_ATTRIB_DATA_AVL_HINT = 0x00080000,
        VDS_POOL_ATTRIB_ACCS_RNDM_HINT = 0x00100000,
        VDS_POOL_ATTRIB_ACCS_DIR_HINT = 0x00200000,
        VDS_POOL_ATTRIB_ACCS_SIZE_HINT = 0x00400000,
        VDS_POOL_ATTRIB_ACCS_LTNCY_HINT = 0x00800000,
        VDS_POOL_ATTRIB_ACCS_BDW_WT_HINT = 0x01000000,
        VDS_POOL_ATTRIB_STOR_COST_HINT = 0x02000000,
        VDS_POOL_ATTRIB_STOR_EFFCY_HINT = 0x04000000,
        VDS_POOL_ATTRIB_CUSTOM_ATTRIB = 0x08000000
    }

    [ComVisible(false)]
    public enum VDS_PORT_STATUS : int
    {
        VDS_PRS_UNKNOWN = 0,
        VDS_PRS_ONLINE = 1,
        VDS_PRS_NOT_READY = 2,
        VDS_PRS_OFFLINE = 4,
        VDS_PRS_FAILED = 5
    }

    [ComVisible(false)]
    public enum VDS_PROVIDER_TYPE : int
    {
        VDS_PT_UNKNOWN = 0,
        VDS_PT_SOFTWARE = 1,
        VDS_PT_HARDWARE = 2
    }

    /// <summary>
    /// Two bit values that combine with OR: 3 asks for both software and hardware providers.
    /// </summary>
    [ComVisible(false)]
    public enum VDS_QUERY_PROVIDER_FLAG : int
    {
        VDS_QUERY_SOFTWARE_PROVIDERS = 0x00000001,
        VDS_QUERY_HARDWARE_PROVIDERS = 0x00000002
    }

    /// <summary>
    /// RAID0 to RAID6 are 10 plus the level, so RAID5 is 15. The nested levels from 17 to 27 simply
    /// count up and do not follow their digits, so RAID10 is 20.
    /// </summary>
    [ComVisible(false)]
    public enum VDS_RAID_TYPE : int
    {
        VDS_RT_UNKNOWN = 0,
        VDS_RT_RAID0 = 10,
        VDS_RT_RAID1 = 11,
        VDS_RT_RAID2 = 12,
        VDS_RT_RAID3 = 13,
        VDS_RT_RAID4 = 14,
        VDS_RT_RAID5 = 15,
        VDS_RT_RAID6 = 16,
        VDS_RT_RAID01 = 17,
        VDS_RT_RAID03 = 18,
        VDS_RT_RAID05 = 19,
        VDS_RT_RAID10 = 20,
        VDS_RT_RAID15 = 21,
        VDS_RT_RAID30 = 22,
        VDS_RT_RAID50 = 23,
        VDS_RT_RAID51 = 24,
        VDS_RT_RAID53 = 25,
        VDS_RT_RAID60 = 26,
        VDS_RT_RAID61 = 27
    }

    /// <summary>
    /// UNKNOWN is 0. OFFLINE_SHARED (2) sits between ONLINE (1) and OFFLINE (3).
    /// </summary>
    [ComVisible(false)]
    public enum VDS_SAN_POLICY : int
    {
        VDS_SP_UNKNOWN = 0,
        VDS_SP_ONLINE = 1,
        VDS_SP_OFFLINE_SHARED = 2,
        VDS_SP_OFFLINE = 3
    }

    /// <summary>
    /// Values run 0 to 9, then jump to VDSBusTypeMaxReserved at 0x7F (127).
    /// </summary>
    [ComVisible(false)]
    public enum VDS_STORAGE_BUS_TYPE : int
    {
        VDSBusTypeUnknown = 0,
        VDSBusTypeScsi = 1,
        VDSBusTypeAtapi = 2,
        VDSBusTypeAta = 3,
        VDSBusType1394 = 4,
        VDSBusTypeSsa = 5,
        VDSBusTypeFibre = 6,
        VDSBusTypeUsb = 7,
        VDSBusTypeRAID = 8,
        VDSBusTypeIScsi = 9,
        VDSBusTypeMaxReserved = 0x7F
    }

    /// <summary>
    /// Reserved is 0, so a zeroed identifier reports neither a binary nor an ASCII code set.
    /// </summary>
    [ComVisible(false)]
    public enum VDS_STORAGE_IDENTIFIER_CODE_SET : int
    {
        VDSStorageIdCodeSetReserved = 0,
        VDSStorageIdCodeSetBinary = 1,
        VDSStorageIdCodeSetAscii = 2
    }

    /// <summary>
    /// Vendor-specific is 0 and is therefore the default identifier type.
    /// </summary>
    [ComVisible(false)]
    public enum VDS_STORAGE_IDENTIFIER_TYPE : int
    {
        VDSStorageIdTypeVendorSpecific = 0,
        VDSStorageIdTypeVendorId = 1,
        VDSStorageIdTypeEUI64 = 2,
        VDSStorageIdTypeFCPHName = 3
    }

    /// <summary>
    /// Like the pack set but with NOT_READY (2): the values are 0, 1, 2 and 4.
    /// </summary>
    [ComVisible(false)]
    public enum VDS_STORAGE_POOL_STATUS : int
    {
        VDS_SPS_UNKNOWN = 0,
        VDS_SPS_ONLINE = 1,
        VDS_SPS_NOT_READY = 2,
        VDS_SPS_OFFLINE = 4
    }

    /// <summary>
    /// UNKNOWN is 0, so only 1 and 2 name a real pool type.
    /// </summary>
    [ComVisible(false)]
    public enum VDS_STORAGE_POOL_TYPE : int
    {
        VDS_SPT_UNKNOWN = 0,
        VDS_SPT_PRIMORDIAL = 1,
        VDS_SPT_CONCRETE = 2
    }

    /// <summary>
    /// Backed by uint, with single-bit members. The bits jump from 0x80 to 0x200, so no member uses
    /// 0x100. A subsystem that supports simple and span LUNs reads as 0x800 | 0x1000 = 0x1800.
    /// </summary>
    [Flags]
    [ComVisible(false)]
    public enum VDS_SUB_SYSTEM_FLAG : uint
    {
        VDS_SF_LUN_MASKING_CAPABLE = 0x00000001,
        VDS_SF_LUN_PLEXING_CAPABLE = 0x00000002,
        VDS_SF_LUN_REMAPPING_CAPABLE = 0x00000004,
        VDS_SF_DRIVE_EXTENT_CAPABLE = 0x00000008,
        VDS_SF_HARDWARE_CHECKSUM_CAPABLE = 0x00000010,
        VDS_SF_RADIUS_CAPABLE = 0x00000020,
        VDS_SF_READ_BACK_VERIFY_CAPABLE = 0x00000040,
        VDS_SF_WRITE_THROUGH_CACHING_CAPABLE = 0x00000080,
        VDS_SF_SUPPORTS_FAULT_TOLERANT_LUNS = 0x00000200,
        VDS_SF_SUPPORTS_NON_FAULT_TOLERANT_LUNS = 0x00000400,
        VDS_SF_SUPPORTS_SIMPLE_LUNS = 0x00000800,
        VDS_SF_SUPPORTS_SPAN_LUNS = 0x00001000,
        VDS_SF_SUPPORTS_STRIPE_LUNS = 0x00002000,
        VDS_SF_SUPPORTS_MIRROR_LUNS = 0x00004000,
        VDS_SF_SUPPORTS_PARITY_LUNS = 0x00008000,
        VDS_SF_SUPPORTS_AUTH_CHAP = 0x00010000,
        VDS_SF_SUPPORTS_AUTH_MUTUAL_CHAP = 0x00020000,
        VDS_SF_SUPPORTS_SIMPLE_TARGET_CONFIG = 0x00040000
    }

    /// <summary>
    /// Same 0, 1, 2, 4, 5 numbering as controller status, with 3 undefined.
    /// </summary>
    [ComVisible(false)]
    public enum VDS_SUB_SYSTEM_STATUS : int
    {
        VDS_SSS_UNKNOWN = 0,
        VDS_SSS_ONLINE = 1,
        VDS_SSS_NOT_READY = 2,
        VDS_SSS_OFFLINE = 4,
        VDS_SSS_FAILED = 5
    }

    /// <summary>
    /// Contiguous values 0 to 4. STABLE is 1, so the default 0 reads as UNKNOWN.
    /// </summary>
    [ComVisible(false)]
    public enum VDS_TRANSITION_STATE : int
    {
        VDS_TS_UNKNOWN = 0,
        VDS_TS_STABLE = 1,
        VDS_TS_EXTENDING = 2,
        VDS_TS_SHRINKING = 3,
        VDS_TS_RECONFIGING = 4
    }
    #endregion

    #region public interface constants

    /// <summary>
    /// Contiguous values 0 to 2, with UNKNOWN as the default.
    /// </summary>
    [ComVisible(false)]
    public enum VDS_RECOVER_ACTION : int
    {
        VDS_RA_UNKNOWN = 0,
        VDS_RA_REFRESH = 1,
        VDS_RA_RESTART = 2
    }
    #endregion
}
