using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security.Principal;
using MsStorLib;

namespace MsStorLib.VSS.Interfaces
{
	#region IVssAsync

	/// <summary>
	/// Declaration order is the vtable order of the native interface: Cancel, Wait, QueryStatus.
	/// Changing the order calls the wrong slot.
	/// </summary>
	[ComVisible( false )]
	[Guid( "507C37B4-CF5B-4e95-B0AF-14EB9767467E" )]
	[InterfaceType( ComInterfaceType.InterfaceIsIUnknown )]
	[ComImport]
	public interface IVssAsync
	{
		/// <summary>
		/// Cancels an asynchronous operation.
		/// </summary>
		/// <returns>
		/// If successful, returns S_OK; otherwise, returns an error code.
		/// </returns>
		[PreserveSig]
		[MethodImpl( MethodImplOptions.PreserveSig )]
		uint Cancel();

		/// <summary>
		/// Waits for a designated period of time for an asynchronous operation to complete.
		/// </summary>
		/// <param name="dwMilliseconds">
		/// [in] Time, in milliseconds, to wait for the operation to complete.
		/// </param>
		/// <returns>
		/// If successful, returns S_OK; otherwise, returns an error code.
		/// </returns>
		[PreserveSig]
		[MethodImpl( MethodImplOptions.PreserveSig )]
		uint Wait(
			Int32 dwMilliseconds );

		/// <summary>
		/// Obtains the status of an asynchronous operation.
		/// </summary>
		/// <param name="pHrResult">
		/// [out] Returns the HRESULT of the operation.
		/// </param>
		/// <param name="pReserved">
		/// [in] Reserved for future use.
		/// </param>
		/// <returns>
		/// If successful, returns S_OK; otherwise, returns an error code.
		/// </returns>
		[PreserveSig]
		[MethodImpl( MethodImplOptions.PreserveSig )]
		uint QueryStatus(
			out UInt32 pHrResult,
			ref Int32 pReserved );
	}
	#endregion IVssAsync
}
