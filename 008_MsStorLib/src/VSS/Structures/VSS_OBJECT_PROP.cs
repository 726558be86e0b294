using System;
using System.Runtime.InteropServices;


namespace MsStorLib.VSS.Structures {
	/// <summary>
	/// VSS_OBJECT_PROP Union for property structure passed to IVssEnumObject::Next and returned by IVssEnumObject::Query
	/// </summary>
	/// <see cref="https://msdn.microsoft.com/en-us/library/windows/desktop/aa384717(v=vs.85).aspx"/> 
	[ComVisible(false)]
	public struct VSS_OBJECT_PROP {

		/// <summary>
		/// Set to one of the VSS_OBJECT_TYPE constants to identify which member of the Obj union applies.
		/// </summary>
		public VSS_OBJECT_TYPE			Type;

		/// <summary>
		/// Object properties for shadow copy and provider enumerations.
		/// </summary>
		public VSS_OBJECT_UNION			Obj;

	}
}
