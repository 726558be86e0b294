using System;
using System.Management;
using System.Runtime.InteropServices;
using System.Security.Principal;
using MsStorLib;
using MsStorLib.VDS;
using MsStorLib.VDS.Structures;
using MsStorLib.VSS;
using MsStorLib.VSS.Interfaces;

namespace MsStorLib.VSS.Interfaces
{
	#region IVssAdmin

	/// <summary>
	/// The GUID has to match the native IID exactly, or the QueryInterface cast fails.
	/// IUnknown-based means the methods stay in vtable order: keep their declaration order.
	/// </summary>
	[ComVisible( false )]
	[Guid( "77ED5996-2F63-11d3-8A39-00C04F72D8E3" )]
	[InterfaceType( ComInterfaceType.InterfaceIsIUnknown )]
	[ComImport]
	public interface IVssAdmin
	{
		/// <summary>
		/// Registers a VSS provider.
		/// </summary>
		/// <remarks>
		/// The method fails if a provider is already registered with the same provider ID.
		/// </remarks>
		/// <param name="pProviderId">
		/// [in] Provider ID.
		/// </param>
		/// <param name="ClassId">
		/// [in] CLSID of the provider COM server.
		/// </param>
		/// <param name="pwszProviderName">
		/// [in] Friendly name for the new provider.
		/// </param>
		/// <param name="eProviderType">
		/// [in] VSS_PROVIDER_TYPE constant specifying the provider type.
		/// </param>
		/// <param name="pwszProviderVersion">
		/// [in] Provider version.
		/// </param>
		/// <param name="ProviderVersionId">
		/// [in] Provider version ID. This is usually a random GUID.
		/// </param>
		/// <returns>
		/// VSS_E_PROVIDER_ALREADY_REGISTERED
		///  The provider ID, class ID or name is not unique. 
		///  
		/// VSS_E_BAD_STATE
		///  Backup or restore is already in progress. 
		///  
		/// E_INVALIDARG
		///  pProviderId is NULL or GUID_NULL. ClassId is NULL or GUID_NULL. pwszProviderName is NULL or the empty string. eProviderType is invalid. 
		/// 
		/// E_OUTOFMEMORY
		///  Out of memory. 
		/// </returns>
		[PreserveSig]
		uint RegisterProvider(
			Guid pProviderId,
			Guid ClassId,
			[MarshalAs(UnmanagedType.LPWStr)] String pwszProviderName,
			VSS_PROVIDER_TYPE eProviderType,
			[MarshalAs(UnmanagedType.LPWStr)] String pwszProviderVersion,
			Guid ProviderVersionId );

		/// <summary>
		/// Unregisters a volume shadow copy service provider.
		/// </summary>
		/// <remarks>
		/// Only providers added by IVssAdmin::RegisterProvider can be unregistered with this method. The method will
		///  fail if the provider is a system provider.
		/// 
		/// All snapshots must be deleted that were created by the provider in order to unregister the provider. Otherwise
		///  the method will fail. IVssAdmin is free to unregister the provider and send a warning so that the snapshots
		///  are deleted at a later time.
		/// 
		/// IVssAdmin clients should verify the provider does not have shadow copies before calling this method. They
		///  can do this by calling IVssAdmin::QueryShadowCopySetList. If there are shadow copies they should prompt
		///  the user to confirm unregistering the provider. If there are no shadow copies they should not prompt the
		///  user.
		/// </remarks>
		/// <param name="ProviderId">
		/// [in] Provider ID.
		/// </param>
		/// <returns>
		/// S_OK
		///  Success. 
		///  
		/// VSS_S_PROVIDER_NOT_REGISTERED
		///  The provider was not registered. 
		///  
		/// VSS_W_CANT_UNREGISTER_PROVIDER
		///  IVssAdmin removed the provider registry registration, but is unable to unregister the provider. 
		///  
		/// VSS_E_BAD_STATE
		///  Backup or restore is already in progress. 
		///  
		/// VSS_E_OBJECT_NOT_FOUND
		///  Provider ID does not exists. 
		///  
		/// VSS_E_PROVIDER_NOT_UNREGISTERABLE
		///  IVssAdmin must remove the registry entry for the provider, but the provider indicated that it is not unregisterable. 
		///  
		/// VSS_E_SNAPSHOT_SET_IN_PROGRESS
		///  For future use. 
		///  
		/// E_INVALIDARG
		///  ProviderId is NULL or GUID_NULL. 
		///  
		/// E_OUTOFMEMORY
		///  Out of memory. 
		///  
		/// E_UNEXPECTED
		///  An unexpected error occurred during the unregister operation.
		/// </returns>
		[PreserveSig]
		uint UnregisterProvider(
				Guid ProviderId );

		/// <summary>
		/// Enumerates the registered providers.
		/// </summary>
		/// <param name="ppEnum">
		/// [out] Address of a pointer to the IVssEnumObject interface through which the enumerated items are
		/// returned.
		/// </param>
		/// <returns>
		/// S_OK
		///  Success. 
		///  
		/// E_INVALIDARG
		///  ppEnum is NULL or invalid. 
		///  
		/// E_OUTOFMEMORY
		///  Out of memory. 
		///  
		/// E_UNEXPECTED
		///  An unexpected error occurred while enumerating the providers. 
		///  
		/// VSS_E_UNEXPECTED_PROVIDER_ERROR
		///  An exception occurred while enumerating the providers.
		/// </returns>
		[PreserveSig]
		uint QueryProviders(
				out IVssEnumObject ppEnum );

		/// <summary>
		/// Aborts all snapshot creations in progress.
		/// </summary>
		/// <returns>
		/// S_OK
		///  Success. 
		///  
		/// VSS_E_BAD_STATE
		///  Backup or restore in progress. This error is returned only if the caller does not have backup or restore
		///  privilege. 
		///  
		/// VSS_E_SNAPSHOT_SET_IN_PROGRESS
		///  VSS abort command is being executed. Only one VSS abort command is permitted at a time. 
		///  
		/// VSS_E_UNEXPECTED
		///  An unexpected error occurred while aborting the snapshot operation(s).
		/// </returns>
		[PreserveSig]
		uint AbortAllSnapshotsInProgress();
	}

	#endregion IVssAdmin
}
