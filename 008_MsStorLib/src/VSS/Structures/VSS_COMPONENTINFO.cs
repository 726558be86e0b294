using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VSS.Structures {
	/// <summary>
	/// Defines the properties of a writer component that are returned by the CVsswriter.GetIdentity() function.
	/// </summary>
	/// <see cref="IVSSWriter.GetIdentity(out string, out VSS_USAGE_TYPE, out VSS_SOURCE_TYPE, out string, out string, out Guid, out uint, out VSS_SERVICE_MACHINE_ROLEs, out uint, out uint, out uint, out bool, out Guid, out Guid, out uint, out Guid, out uint)"/> 
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	[ComVisible(false)]
	public struct VSS_COMPONENTINFO {

		/// <summary>
		/// Type of component
		/// </summary>
		public VSS_COMPONENT_TYPE		type;

		/// <summary>
		/// Logical path for the entire component.
		/// </summary>
		public string					bstrLogicalPath;

		/// <summary>
		/// Component name for the entire component.
		/// </summary>
		public string					bstrComponentName;

		/// <summary>
		/// UI string that provides a caption for the component (for example, "Oracle database containing sales application data").
		/// </summary>
		public string					bstrCaption;

		/// <summary>
		/// UI icon for the component (for example, the icon for the Oracle database).
		/// </summary>
		public IntPtr					pbIcon;

		/// <summary>
		/// Size of the icon data pointed to by pbIcon.
		/// </summary>
		public uint						cbIcon;

		/// <summary>
		/// Value: TRUE (1) | FALSE (0)
		/// 
		/// True if there is private metadata associated with restoring the component.
		/// </summary>
		[MarshalAs(UnmanagedType.U1)]
		public bool						bRestoreMetadata;

		/// <summary>
		/// Value: TRUE (1) | FALSE (0)
		/// 
		/// Not currently used by VSS or VDS.
		/// </summary>
		[MarshalAs(UnmanagedType.U1)]
		public bool						bNotifyOnBackupComplete;

		/// <summary>
		/// Value: TRUE (1) | FALSE (0)
		/// 
		/// True if the entire component can be selected for backup.
		/// </summary>
		[MarshalAs(UnmanagedType.U1)]
		public bool						bSelectable;

		/// <summary>
		/// Value: TRUE (1) | FALSE (0)
		/// 
		/// True if the entire component can be selected for restore.
		/// </summary>
		[MarshalAs(UnmanagedType.U1)]
		public bool						bSelectableForRestore;

		/// <summary>
		/// Bit mask of component flags.
		/// </summary>
		public Int32					dwComponentFlags;

		/// <summary>
		/// Number of files to be backed up.
		/// </summary>
		public uint						cFileCount;

		/// <summary>
		/// Number of databases to be backed up.
		/// </summary>
		public uint						cDatabases;

		/// <summary>
		/// Number of log files to be backed up.
		/// </summary>
		public uint						cLogFiles;

		/// <summary>
		/// Number of dependencies for this component.
		/// </summary>
		public uint						cDependencies;

	}
}
