using System.Runtime.InteropServices;

namespace MsStorLib.VSS.Structures {
	/// <summary>
	/// VSS_OBJECT_UNION Union of structures containing properties of the enumerated object.
	/// </summary>
	/// <see cref="https://msdn.microsoft.com/en-us/library/windows/desktop/aa384710(v=vs.85).aspx"/> 
	[StructLayout(LayoutKind.Explicit)]
	[ComVisible(false)]
	public struct VSS_OBJECT_UNION {

		/// <summary>
		/// Properties for an enumerated snapshot.
		/// </summary>
		[FieldOffset(0)]
		public VSS_SNAPSHOT_PROP		Snap;

		/// <summary>
		/// Properties for an enumerated VSS provider.
		/// </summary>
		[FieldOffset(0)]
		public VSS_PROVIDER_PROP		Prov;

	}
}
