using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VSS.Structures {
	/// <summary>
	/// VSS_PROVIDER_PROP Properties of a VSS provider; field order as the Windows SDK declares it.
	/// A class like VSS_SNAPSHOT_PROP, since both share offset 0 in VSS_OBJECT_UNION.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	[ComVisible(false)]
	public class VSS_PROVIDER_PROP {
		public Guid						m_ProviderId;
		public string					m_pwszProviderName;
		public VSS_PROVIDER_TYPE		m_eProviderType;
		public string					m_pwszProviderVersion;
		public Guid						m_ProviderVersionId;
		public Guid						m_ClassId;
	}
}
