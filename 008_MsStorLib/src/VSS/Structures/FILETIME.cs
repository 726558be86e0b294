using System;
using System.Runtime.InteropServices;

using Microsoft.Win32;


namespace MsStorLib.VSS.Structures {
	/// <summary>
	/// This structure is a 64-bit variable that represents the number of 100-nanosecond intervals that have elapsed since 12:00 A.M. January 1, 1601 to Coordinated Universal Time (UTC), according to the system clock.
	/// However, the FILETIME structure is not a single 64-bit value; it is divided into a high-order 32-bit element and a low order 32-bit element, with each element having its own 32-bit word.
	/// Because different compilers might allocate or access memory differently and the capability of allocating a single 64-bit value is not available on every platform, the FILETIME structure is divided into high- and low-order component parts that are assumed to be adjoining.
	/// </summary>
	/// <see cref="https://msdn.microsoft.com/en-us/library/windows/desktop/ms724284(v=vs.85).aspx"/> 
	[ComVisible(false)]
	public struct FILETIME
	{
		/// <summary>
		/// Kept as two signed 32-bit halves, so a full tick count is ((long)dwHighDateTime &lt;&lt;
		/// 32) | (uint)dwLowDateTime; casting the low half to uint avoids sign extension wiping the
		/// high word when its top bit is set.
		/// </summary>
		public Int32 dwLowDateTime;
		public Int32 dwHighDateTime;
	}
}
