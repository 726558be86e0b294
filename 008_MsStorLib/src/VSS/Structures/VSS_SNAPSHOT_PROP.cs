using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VSS.Structures {
	/// <summary>
	/// VSS_SNAPSHOT_PROP Properties of a shadow copy; field order as the Windows SDK declares it.
	/// A class, so GetSnapshotProperties fills the caller's instance and VssFreeSnapshotProperties
	/// receives it by reference.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	[ComVisible(false)]
	public class VSS_SNAPSHOT_PROP {
		public Guid						m_SnapshotId;
		public Guid						m_SnapshotSetId;
		public int						m_lSnapshotsCount;
		public string					m_pwszSnapshotDeviceObject;
		public string					m_pwszOriginalVolumeName;
		public string					m_pwszOriginatingMachine;
		public string					m_pwszServiceMachine;
		public string					m_pwszExposedName;
		public string					m_pwszExposedPath;
		public Guid						m_ProviderId;
		public int						m_lSnapshotAttributes;
		public long						m_tsCreationTimestamp;
		public VSS_SNAPSHOT_STATE		m_eStatus;
	}
}
