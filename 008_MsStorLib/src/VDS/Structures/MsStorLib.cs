/*
 * Declares managed counterparts of native Virtual Disk Service and Volume Shadow Copy types for
 * COM interop: explicit-layout unions whose members all start at byte 0, and enums whose numbers
 * cross the interop boundary as raw values. Nothing here executes; callers pass or receive these
 * types, as IVssAdmin.RegisterProvider does with VSS_PROVIDER_TYPE. Marshaling copies bits, so
 * each enum value, field offset and field width must stay as declared. The unions carry no tag
 * saying which member is filled, so the caller must know from context. Every type is marked
 * ComVisible(false), so none is exported as a COM type from this assembly.
 */
using System;
using System.Management;
using System.Runtime.InteropServices;
using System.Security.Principal;
using MsStorLib;
using MsStorLib.VDS;
using MsStorLib.VDS.Structures;
using MsStorLib.VSS;
using MsStorLib.VSS.Interfaces;


#pragma warning disable 169, 649

namespace MsStorLib.VDS.Structures
{
	#region _VDS_ASYNC_OUTPUT_ACTION

	/// <summary>
	/// Union between all possible output types
	/// </summary>
	[ComVisible( false )]
	[StructLayout( LayoutKind.Explicit )]
	public struct _VDS_ASYNC_OUTPUT_ACTION
	{
		/// <summary>
		/// All members share offset 0, so the struct is as large as its largest member, and writing
		/// one member overwrites the bytes of the others. Only the member that matches the finished
		/// asynchronous operation holds meaningful data.
		/// </summary>
		[FieldOffset( 0 )]
		public VDS_ASYNCOUT_CREATEPARTITION cp;

		[FieldOffset( 0 )]
		public VDS_ASYNCOUT_CREATEVOLUME cv;

		[FieldOffset( 0 )]
		public VDS_ASYNCOUT_BREAKVOLUMEPLEX bvp;

		[FieldOffset( 0 )]
		public VDS_ASYNCOUT_CREATELUN cl;

		[FieldOffset( 0 )]
		public VDS_ASYNCOUT_CREATETARGET ct;

		[FieldOffset( 0 )]
		public VDS_ASYNCOUT_CREATEPORTALGROUP cpg;

		/// <summary>
		/// Reading this 8-byte field after a different member was filled reinterprets that member's
		/// first 8 bytes as an unsigned integer.
		/// </summary>
		[FieldOffset( 0 )]
		public ulong sv_ullReclaimedBytes;
	}

	#endregion _VDS_ASYNC_OUTPUT_ACTION

	#region _VDS_DISK_PROP_UNION

	/// <summary>
	/// The 4-byte signature and the 16-byte Guid overlap, giving a 16-byte struct. When the Guid is
	/// the valid member, dwSignature reads its first four bytes; when the signature is valid, the
	/// remaining 12 bytes are not part of it.
	/// </summary>
	[ComVisible( false )]
	[StructLayout( LayoutKind.Explicit )]
	public struct _VDS_DISK_PROP_UNION
	{
		[FieldOffset( 0 )]
		public Int32 dwSignature;

		[FieldOffset( 0 )]
		public Guid DiskGuid;
	}

	#endregion _VDS_DISK_PROP_UNION
}

namespace MsStorLib.VSS
{
	#region VSS_ALTERNATE_WRITER_STATE

	[ComVisible( false )]
	public enum VSS_ALTERNATE_WRITER_STATE
	{
		VSS_AWS_UNDEFINED = 0,
		/// <summary>
		/// Each member is its predecessor plus one, giving 0, 1, 2 and 3. Inserting a member would
		/// shift every later value away from the native numbering.
		/// </summary>
		VSS_AWS_NO_ALTERNATE_WRITER = ( VSS_AWS_UNDEFINED + 1 ),
		VSS_AWS_ALTERNATE_WRITER_EXISTS = ( VSS_AWS_NO_ALTERNATE_WRITER + 1 ),
		VSS_AWS_THIS_IS_ALTERNATE_WRITER = ( VSS_AWS_ALTERNATE_WRITER_EXISTS + 1 ),
	};

	#endregion VSS_ALTERNATE_WRITER_STATE

	#region VSS_APPLICATION_LEVEL

	[ComVisible( false )]
	public enum VSS_APPLICATION_LEVEL
	{
		VSS_APP_UNKNOWN = 0,
		VSS_APP_SYSTEM = ( VSS_APP_UNKNOWN + 1 ),
		VSS_APP_BACK_END = ( VSS_APP_SYSTEM + 1 ),
		VSS_APP_FRONT_END = ( VSS_APP_BACK_END + 1 ),
		/// <summary>
		/// VSS_APP_AUTO sits outside the 0 to 3 sequence at -1, which is 0xFFFFFFFF as a 32-bit
		/// int.
		/// </summary>
		VSS_APP_AUTO = -1,
	};

	#endregion VSS_APPLICATION_LEVEL

	#region VSS_BACKUP_SCHEMA

	/// <summary>
	/// Each member is one bit, so capabilities combine with bitwise OR. For example, 3 means
	/// differential plus incremental, and 0 means none.
	/// </summary>
	[Flags]
	[ComVisible( false )]
	public enum VSS_BACKUP_SCHEMA
	{
		VSS_BS_UNDEFINED = 0,
		VSS_BS_DIFFERENTIAL = 1,
		VSS_BS_INCREMENTAL = 2,
		VSS_BS_EXCLUSIVE_INCREMENTAL_DIFFERENTIAL = 4,
		VSS_BS_LOG = 8,
		VSS_BS_COPY = 16,
		VSS_BS_TIMESTAMPED = 32,
		VSS_BS_LAST_MODIFY = 64,
		VSS_BS_LSN = 128,
		VSS_BS_WRITER_SUPPORTS_NEW_TARGET = 256,
		VSS_BS_WRITER_SUPPORTS_RESTORE_WITH_MOVE = 512,
		VSS_BS_INDEPENDENT_SYSTEM_STATE = 1024,
		VSS_BS_ROLLFORWARD_RESTORE = 4096,
		VSS_BS_RESTORE_RENAME = 8192,
		VSS_BS_AUTHORITATIVE_RESTORE = 16384,
		VSS_BS_WRITER_SUPPORTS_PARALLEL_RESTORES = 32768,
	};

	#endregion VSS_BACKUP_SCHEMA

	#region VSS_COMMANDFLAGS_TYPE

	[ComVisible( false )]
	public enum VSS_COMMANDFLAGS_TYPE
	{
		VSS_CMDFG_UNDEFINED = 0,
		VSS_CMDFG_BACKCOMPLETE_DONTNOTIFY = 1
	};

	#endregion VSS_COMMANDFLAGS_TYPE

	#region VSS_COMPONENT_FLAGS

	[Flags]
	[ComVisible( false )]
	public enum VSS_COMPONENT_FLAGS
	{
		VSS_CF_BACKUP_RECOVERY = 1,
		VSS_CF_APP_ROLLBACK_RECOVERY = 2
	};

	#endregion VSS_COMPONENT_FLAGS

	#region VSS_COMPONENT_TYPE

	[ComVisible( false )]
	public enum VSS_COMPONENT_TYPE
	{
		VSS_CT_UNDEFINED = 0,
		VSS_CT_DATABASE = 1,
		VSS_CT_FILEGROUP = 2
	};

	#endregion VSS_COMPONENT_TYPE

	#region VSS_DESCRIPTOR_TYPE

	[ComVisible( false )]
	public enum VSS_DESCRIPTOR_TYPE
	{
		VSS_FDT_UNDEFINED = 0,
		VSS_FDT_EXCLUDE_FILES = 1,
		VSS_FDT_FILELIST = 2,
		VSS_FDT_DATABASE = 3,
		VSS_FDT_DATABASE_LOG = 4
	};

	#endregion VSS_DESCRIPTOR_TYPE

	#region VSS_FILE_RESTORE_STATUS

	[ComVisible( false )]
	public enum VSS_FILE_RESTORE_STATUS
	{
		VSS_RS_UNDEFINED = 0,
		VSS_RS_NONE = 1,
		VSS_RS_ALL = 2,
		VSS_RS_FAILED = 3
	};

	#endregion VSS_FILE_RESTORE_STATUS

	#region VSS_FILE_SPEC_BACKUP_TYPE

	[Flags]
	[ComVisible( false )]
	public enum VSS_FILE_SPEC_BACKUP_TYPE
	{
		VSS_FSBT_FULL_BACKUP_REQUIRED = 0x1,
		VSS_FSBT_DIFFERENTIAL_BACKUP_REQUIRED = 0x2,
		VSS_FSBT_INCREMENTAL_BACKUP_REQUIRED = 0x4,
		VSS_FSBT_LOG_BACKUP_REQUIRED = 0x8,
		VSS_FSBT_FULL_SNAPSHOT_REQUIRED = 0x100,
		VSS_FSBT_DIFFERENTIAL_SNAPSHOT_REQUIRED = 0x200,
		VSS_FSBT_INCREMENTAL_SNAPSHOT_REQUIRED = 0x400,
		VSS_FSBT_LOG_SNAPSHOT_REQUIRED = 0x800,
		/// <summary>
		/// The four backup bits OR to 0xF and the four snapshot bits OR to 0xF00. So (value &amp;
		/// VSS_FSBT_ALL_BACKUP_REQUIRED) != 0 asks whether any backup bit is set.
		/// </summary>
		VSS_FSBT_ALL_BACKUP_REQUIRED = ( ( ( VSS_FSBT_FULL_BACKUP_REQUIRED | VSS_FSBT_DIFFERENTIAL_BACKUP_REQUIRED ) | VSS_FSBT_INCREMENTAL_BACKUP_REQUIRED ) | VSS_FSBT_LOG_BACKUP_REQUIRED ),
		VSS_FSBT_ALL_SNAPSHOT_REQUIRED = ( ( ( VSS_FSBT_FULL_SNAPSHOT_REQUIRED | VSS_FSBT_DIFFERENTIAL_SNAPSHOT_REQUIRED ) | VSS_FSBT_INCREMENTAL_SNAPSHOT_REQUIRED ) | VSS_FSBT_LOG_SNAPSHOT_REQUIRED )
	};

	#endregion VSS_FILE_SPEC_BACKUP_TYPE

	#region VSS_HARDWARE_OPTIONS

	[Flags]
	[ComVisible( false )]
	public enum VSS_HARDWARE_OPTIONS
	{
		/// <summary>
		/// Break options use the low bits 0x1 to 0x8 and the LUN-state-change options start at
		/// 0x100, so the two groups never share a bit even though they live in one enum.
		/// </summary>
		VSS_BREAKEX_FLAG_MASK_LUNS = 1, // Simple break, that is, mask the source LUNs from the originating hosts.
		VSS_BREAKEX_FLAG_MAKE_READ_WRITE = 2, // Remove the read-only attribute on the destination LUNs to make them read-write.
		VSS_BREAKEX_FLAG_FORCE_IDENTITY_REVERT = 4, // Identity revert even if the drive's layout seems to match the source.
		VSS_BREAKEX_FLAG_NO_IDENTITY_REVERT = 8, // No identity revert, even if the drive's layout does not match the source.

		//IVssHardwareSnapshotProvider::OnLUNStateChange 
		VSS_ONLUNSTATECHANGE_NOTIFY_READ_WRITE = 0x00000100,
		VSS_ONLUNSTATECHANGE_NOTIFY_LUN_PRE_RECOVERY = 0x00000200,
		VSS_ONLUNSTATECHANGE_NOTIFY_LUN_POST_RECOVERY = 0x00000400,
		VSS_ONLUNSTATECHANGE_DO_MASK_LUNS = 0x00000800
	};

	#endregion VSS_HARDWARE_OPTIONS

	#region VSS_OBJECT_TYPE

	[ComVisible( false )]
	public enum VSS_OBJECT_TYPE
	{
		VSS_OBJECT_UNKNOWN = 0,
		/// <summary>
		/// Without initializers each member is one more than the previous one, so NONE is 1,
		/// SNAPSHOT_SET 2, SNAPSHOT 3 and PROVIDER 4.
		/// </summary>
		VSS_OBJECT_NONE,
		VSS_OBJECT_SNAPSHOT_SET,
		VSS_OBJECT_SNAPSHOT,
		VSS_OBJECT_PROVIDER,

		/// <summary>
		/// Implicit numbering makes this 5, the number of members declared above it. Adding a
		/// member before it raises this value by one.
		/// </summary>
		VSS_OBJECT_TYPE_COUNT
	};

	#endregion VSS_OBJECT_TYPE

	#region VSS_PROVIDER_TYPE

	[ComVisible( false )]
	public enum VSS_PROVIDER_TYPE
	{
		VSS_PROV_UNKNOWN = 0,
		VSS_PROV_SYSTEM = 1,
		VSS_PROV_SOFTWARE = 2,
		VSS_PROV_HARDWARE = 3
	};

	#endregion VSS_PROVIDER_TYPE

	#region VSS_RECOVERY_OPTIONS

	[Flags]
	[ComVisible( false )]
	public enum VSS_RECOVERY_OPTIONS
	{
		/// <summary>
		/// The recovery options are 0x100 and 0x200. There is no named zero member, so an empty
		/// option set is just (VSS_RECOVERY_OPTIONS)0.
		/// </summary>
		VSS_RECOVERY_REVERT_IDENTITY_ALL = 256,
		VSS_RECOVERY_NO_VOLUME_CHECK = 512
	};

	#endregion VSS_RECOVERY_OPTIONS

	#region VSS_RESTORE_TARGET

	[ComVisible( false )]
	public enum VSS_RESTORE_TARGET
	{
		VSS_RT_UNDEFINED = 0,
		/// <summary>
		/// Implicit values run ORIGINAL 1, ALTERNATE 2, DIRECTED 3 and ORIGINAL_LOCATION 4.
		/// </summary>
		VSS_RT_ORIGINAL,
		VSS_RT_ALTERNATE,
		VSS_RT_DIRECTED,
		VSS_RT_ORIGINAL_LOCATION
	};

	#endregion VSS_RESTORE_TARGET

	#region VSS_RESTORE_TYPE

	[ComVisible( false )]
	public enum VSS_RESTORE_TYPE
	{
		VSS_RTYPE_UNDEFINED = 0,
		VSS_RTYPE_BY_COPY = 1,
		VSS_RTYPE_IMPORT = 2,
		VSS_RTYPE_OTHER = 3
	};

	#endregion VSS_RESTORE_TYPE

	#region VSS_RESTOREMETHOD_ENUM

	[ComVisible( false )]
	public enum VSS_RESTOREMETHOD_ENUM
	{
		VSS_RME_UNDEFINED = 0,
		/// <summary>
		/// Chaining each member to its predecessor plus one gives the values 1 through 7 for the
		/// restore methods after UNDEFINED.
		/// </summary>
		VSS_RME_RESTORE_IF_NOT_THERE = ( VSS_RME_UNDEFINED + 1 ),
		VSS_RME_RESTORE_IF_CAN_REPLACE = ( VSS_RME_RESTORE_IF_NOT_THERE + 1 ),
		VSS_RME_STOP_RESTORE_START = ( VSS_RME_RESTORE_IF_CAN_REPLACE + 1 ),
		VSS_RME_RESTORE_TO_ALTERNATE_LOCATION = ( VSS_RME_STOP_RESTORE_START + 1 ),
		VSS_RME_RESTORE_AT_REBOOT = ( VSS_RME_RESTORE_TO_ALTERNATE_LOCATION + 1 ),
		VSS_RME_RESTORE_AT_REBOOT_IF_CANNOT_REPLACE = ( VSS_RME_RESTORE_AT_REBOOT + 1 ),
		VSS_RME_CUSTOM = ( VSS_RME_RESTORE_AT_REBOOT_IF_CANNOT_REPLACE + 1 ),
	};

	#endregion VSS_RESTOREMETHOD_ENUM

	#region VSS_RMS_CUSTOM_FLAGS

	[Flags]
	[ComVisible( false )]
	public enum VSS_RMS_CUSTOM_FLAGS
	{
		/// <summary>
		/// Zero means no custom flag. Because it is 0, Enum.HasFlag(VSS_RMS_CUSTOM_UNDEFINED) is
		/// true for every value, so test for it with equality.
		/// </summary>
		VSS_RMS_CUSTOM_UNDEFINED = 0,

		VSS_RMS_CUSTOM_BACKUP = 0x1,

		VSS_RMS_CUSTOM_IMPORT = 0x2,

		VSS_RMS_CUSTOM_RESTORE = 0x4
	};

	#endregion VSS_RMS_CUSTOM_FLAGS

	#region VSS_ROLLFORWARD_TYPE

	[ComVisible( false )]
	public enum VSS_ROLLFORWARD_TYPE
	{
		VSS_RF_UNDEFINED = 0,
		VSS_RF_NONE = 1,
		/// <summary>
		/// After NONE is fixed at 1, ALL and PARTIAL take 2 and 3 implicitly.
		/// </summary>
		VSS_RF_ALL,
		VSS_RF_PARTIAL
	};

	#endregion VSS_ROLLFORWARD_TYPE

	#region VSS_SNAPSHOT_COMPATIBILITY

	[ComVisible( false )]
	public enum VSS_SNAPSHOT_COMPATIBILITY
	{
		/// <summary>
		/// This enum has no [Flags] attribute even though 1 and 2 are distinct bits. As a result,
		/// ToString on a combined value of 3 prints the number rather than both names.
		/// </summary>
		VSS_SC_DISABLE_DEFRAG = 1,
		VSS_SC_DISABLE_CONTENTINDEX = 2
	};

	#endregion VSS_SNAPSHOT_COMPATIBILITY

	#region VSS_SNAPSHOT_CONTEXT

	/// <summary>
	/// The [Flags] values overlap: 0x19 is 0x10 | 0x09 and 0x1D is 0x19 | 0x04. So
	/// HasFlag(VSS_CTX_FILE_SHARE_BACKUP) is also true for NAS_ROLLBACK and CLIENT_ACCESSIBLE, and
	/// HasFlag(VSS_CTX_BACKUP) is true for all values because it is 0. Compare contexts as whole
	/// values with equality.
	/// </summary>
	[Flags]
	[ComVisible( false )]
	public enum VSS_SNAPSHOT_CONTEXT
	{
		VSS_CTX_BACKUP = 0,
		VSS_CTX_FILE_SHARE_BACKUP = 0x10,
		VSS_CTX_NAS_ROLLBACK = 0x19,
		VSS_CTX_APP_ROLLBACK = 0x09,
		VSS_CTX_CLIENT_ACCESSIBLE = 0x1D,

		/// <summary>
		/// -1 sets all 32 bits, so it contains the bit pattern of every other context.
		/// </summary>
		VSS_CTX_ALL = -1
	};

	#endregion VSS_SNAPSHOT_CONTEXT

	#region VSS_SNAPSHOT_PROPERTY_ID

	[ComVisible( false )]
	public enum VSS_SNAPSHOT_PROPERTY_ID
	{
		VSS_SPROPID_UNKNOWN = 0,
		/// <summary>
		/// Chained numbering gives SNAPSHOT_ID 1 up to STATUS 13, each id one more than the one
		/// before.
		/// </summary>
		VSS_SPROPID_SNAPSHOT_ID = VSS_SPROPID_UNKNOWN + 1,
		VSS_SPROPID_SNAPSHOT_SET_ID = VSS_SPROPID_SNAPSHOT_ID + 1,
		VSS_SPROPID_SNAPSHOTS_COUNT = VSS_SPROPID_SNAPSHOT_SET_ID + 1,
		VSS_SPROPID_SNAPSHOT_DEVICE = VSS_SPROPID_SNAPSHOTS_COUNT + 1,
		VSS_SPROPID_ORIGINAL_VOLUME = VSS_SPROPID_SNAPSHOT_DEVICE + 1,
		VSS_SPROPID_ORIGINATING_MACHINE = VSS_SPROPID_ORIGINAL_VOLUME + 1,
		VSS_SPROPID_SERVICE_MACHINE = VSS_SPROPID_ORIGINATING_MACHINE + 1,
		VSS_SPROPID_EXPOSED_NAME = VSS_SPROPID_SERVICE_MACHINE + 1,
		VSS_SPROPID_EXPOSED_PATH = VSS_SPROPID_EXPOSED_NAME + 1,
		VSS_SPROPID_PROVIDER_ID = VSS_SPROPID_EXPOSED_PATH + 1,
		VSS_SPROPID_SNAPSHOT_ATTRIBUTES = VSS_SPROPID_PROVIDER_ID + 1,
		VSS_SPROPID_CREATION_TIMESTAMP = VSS_SPROPID_SNAPSHOT_ATTRIBUTES + 1,
		VSS_SPROPID_STATUS = VSS_SPROPID_CREATION_TIMESTAMP + 1
	};

	#endregion VSS_SNAPSHOT_PROPERTY_ID

	#region VSS_WRITERRESTORE_ENUM

	[ComVisible( false )]
	public enum VSS_WRITERRESTORE_ENUM
	{
		VSS_WRE_UNDEFINED = 0,
		VSS_WRE_NEVER = ( VSS_WRE_UNDEFINED + 1 ),
		VSS_WRE_IF_REPLACE_FAILS = ( VSS_WRE_NEVER + 1 ),
		VSS_WRE_ALWAYS = ( VSS_WRE_IF_REPLACE_FAILS + 1 ),
	};

	#endregion VSS_WRITERRESTORE_ENUM

	#region VSS_XML_METADATA

	[ComVisible( false )]
	public enum VSS_XML_METADATA
	{
		/// <summary>
		/// Depth levels 1 to 4 are given explicitly, with no zero member.
		/// </summary>
		WriterDepth = 1,
		ComponentDepth = 2,
		WriterDataDepth = 3,
		ComponentDataDepth = 4,
	};

	#endregion VSS_XML_METADATA
}
#region VSS_SOURCE_TYPE

namespace MsStorLib.VSS
{
	[ComVisible( false )]
	public enum VSS_SOURCE_TYPE
	{
		VSS_ST_UNDEFINED = 0,
		VSS_ST_TRANSACTEDDB = 1,
		/// <summary>
		/// After TRANSACTEDDB = 1, implicit numbering gives NONTRANSACTEDDB 2 and OTHER 3.
		/// </summary>
		VSS_ST_NONTRANSACTEDDB,
		VSS_ST_OTHER
	};

	#endregion VSS_SOURCE_TYPE

	#region VSS_SUBSCRIBE_MASK

	[Flags]
	[ComVisible( false )]
	public enum VSS_SUBSCRIBE_MASK : uint
	{
		VSS_SM_POST_SNAPSHOT_FLAG = 0x00000001u,
		VSS_SM_BACKUP_EVENTS_FLAG = 0x00000002u,
		VSS_SM_RESTORE_EVENTS_FLAG = 0x00000004u,
		VSS_SM_IO_THROTTLING_FLAG = 0x00000008u,
		VSS_SM_ALL_FLAGS = 0xFFFFFFFF,
	};

	#endregion VSS_SUBSCRIBE_MASK

	#region VSS_USAGE_TYPE

	[ComVisible( false )]
	public enum VSS_USAGE_TYPE
	{
		VSS_UT_UNDEFINED = 0,
		VSS_UT_BOOTABLESYSTEMSTATE = 1,
		VSS_UT_SYSTEMSERVICE = 2,
		VSS_UT_USERDATA = 3,
		VSS_UT_OTHER = 4
	};

	#endregion VSS_USAGE_TYPE

	#region VSS_VOLUME_SNAPSHOT_ATTRIBUTES

	[Flags]
	[ComVisible( false )]
	public enum VSS_VOLUME_SNAPSHOT_ATTRIBUTES
	{
		/// <summary>
		/// Bit 0x2 has no member. The upper group starts at 65536 (1 &lt;&lt; 16), and each later
		/// member doubles the one before, up to 33554432 (1 &lt;&lt; 25).
		/// </summary>
		VSS_VOLSNAP_ATTR_PERSISTENT = 1,
		VSS_VOLSNAP_ATTR_CLIENT_ACCESSIBLE = 4,
		VSS_VOLSNAP_ATTR_NO_AUTO_RELEASE = 8,
		VSS_VOLSNAP_ATTR_NO_WRITERS = 16,
		VSS_VOLSNAP_ATTR_TRANSPORTABLE = 32,
		VSS_VOLSNAP_ATTR_NOT_SURFACED = 64,
		VSS_VOLSNAP_ATTR_HARDWARE_ASSISTED = 65536,
		VSS_VOLSNAP_ATTR_DIFFERENTIAL = 131072,
		VSS_VOLSNAP_ATTR_PLEX = 262144,
		VSS_VOLSNAP_ATTR_IMPORTED = 524288,
		VSS_VOLSNAP_ATTR_EXPOSED_LOCALLY = 1048576,
		VSS_VOLSNAP_ATTR_EXPOSED_REMOTELY = 2097152,
		VSS_VOLSNAP_ATTR_AUTORECOVER = 4194304,
		VSS_VOLSNAP_ATTR_ROLLBACK_RECOVERY = 8388608,
		VSS_VOLSNAP_ATTR_DELAYED_POSTSNAPSHOT = 16777216,
		VSS_VOLSNAP_ATTR_TXF_RECOVERY = 33554432
	};

	#endregion VSS_VOLUME_SNAPSHOT_ATTRIBUTES
}

namespace MsStorLib.VDS.Structures
{
	#region _VDS_PATH_INFO_UNION_2

	/// <summary>
	/// Both Guids occupy the same 16 bytes at offset 0, so the struct is 16 bytes and the two names
	/// are two views of one identifier.
	/// </summary>
	[StructLayout( LayoutKind.Explicit )]
	[ComVisible( false )]
	public struct _VDS_PATH_INFO_UNION_2
	{
		[FieldOffset( 0 )]
		public Guid hbaPortId;

		[FieldOffset( 0 )]
		public Guid initiatorAdapterId;
	}

	#endregion _VDS_PATH_INFO_UNION_2

	#region _VDS_PATH_INFO_UNION_1

	/// <summary>
	/// As with the other path union, the two port identifiers share 16 bytes. This struct does not
	/// record which of them is valid.
	/// </summary>
	[StructLayout( LayoutKind.Explicit )]
	[ComVisible( false )]
	public struct _VDS_PATH_INFO_UNION_1
	{
		[FieldOffset( 0 )]
		public Guid controllerPortId;

		[FieldOffset( 0 )]
		public Guid targetPortalId;
	}

	#endregion _VDS_PATH_INFO_UNION_1

	#region _VDS_PATH_INFO_UNION_3

	[StructLayout( LayoutKind.Explicit )]
	[ComVisible( false )]
	public struct _VDS_PATH_INFO_UNION_3
	{
		/// <summary>
		/// Both pointers share offset 0, so the struct is IntPtr.Size bytes: 4 in a 32-bit process
		/// and 8 in a 64-bit one. It only holds the address and neither reads nor frees the memory
		/// it points to.
		/// </summary>
		[FieldOffset( 0 )]
		public IntPtr pHbaPortProp;

		/// <summary>
		/// Two pointers overlap at offset 0; only one of them holds meaningful data.
		/// </summary>
		[FieldOffset( 0 )]
		public IntPtr pInitiatorPortalIpAddr;
	}

	#endregion _VDS_PATH_INFO_UNION_3
}
