using System;
using System.Collections.Generic;
using ReplayManagerAPI.Server;
using ReplayManagerAPI.Extension;
using System.Threading;
using ReplayManagerAPI;

namespace ReplayManagerExplorer.Extensions.Common
{
	/// <summary>
	/// Defines the data interface that all RM data sources MUST implement.  This way, the GUI is NEVER tied to any specific
	/// data source, and more data sources can be supported now, defined in the future, and the GUI does not need to code,
	/// compile, or do anything to support new data sources.
	/// </summary>
	public interface IRMGlobalDataSource
	{
		#region Volume Information
		/// <summary>
		/// Cached server data. Each list is replaced by the matching ForceUpdate call and announced
		/// by the matching Changed event.
		/// </summary>
		IList<RMVolumeInfo> VolumeInfo { get; }
		#endregion

		#region Extension Information

		IList<RMExtension> ExtensionList { get; }
		#endregion

		#region Volume and Extension Information Methods
		/// <summary>
		/// Returns the current HOST NAME OR IP ADDRESS used to make connections with the server.  This can be used
		/// to correlate data that may be created with old server information that is cached over time if the user
		/// switches connections to another RM Server.  Only ONLINE operations can query this, and if the server 
		/// connection does not currently exist, it will try to connect.
		/// </summary>
		string ServerHostName { get; }

		/// <summary>
		/// <para>Returns true if we have established a connection to a server</para>
		/// <para>False if we haven't tried or we failed to establish a connection to a server</para>
		/// </summary>
		bool IsServerAvailable { get; }

		IList<RMBackupSet> GetAllBackupSets();

		IList<RMRestorePoint> GetAllRestorePoints();
		#endregion

		RMVersion RmsVersionInfo { get; }

		#region Async/Active Server Processes
		/// <summary>
		/// When inProgressOnly is true, finished processes are left out of the result.
		/// </summary>
		IList<AsyncProcess> GetAllAsync(bool inProgressOnly);
		IList<AsyncProcess> GetAllAsyncBackupJobs(bool inProgressOnly);
		IList<AsyncProcess> GetAllAsyncTasks(bool inProgressOnly);
		IList<AsyncProcess> GetAllAsyncFailed();
		#endregion

		#region  Extension Information Methods
		/// <summary>
		/// Check this before GetComponentInfo, to tell whether component data for the extension has
		/// been loaded yet.
		/// </summary>
		bool IsComponentDataReady(string extensionName);
		IList<RMComponentInfo> GetComponentInfo(string extensionName);
		IList<RMBackupSet> GetBackupSets(string extensionName);
		IList<RMRestorePoint> GetRestorePoints(string extensionName);
		#endregion

		/// <summary>
		/// Returns the set of explorer interfaces that the named extension provides.
		/// </summary>
		ExplorerPluginInterfaceSet GetExplorerPluginInterface(string extensionName);

		#region Events
		/// <summary>
		/// Raised when the periodic check that the server is still reachable fails.
		/// </summary>
		event EventHandler HeartbeatFailure;

		/// <summary>
		/// This events fires when a domain connection fails (once when we attempt to connect
		/// to the domain).  This event is only to notify GUIs to provide password when they are prompted.
		/// We do not ever pass around the password in this event.  
		/// </summary>
		event EventHandler AuthenicationCredentialsNeeded;

		event EventHandler VolumeInfoChanged;

		event EventHandler ExtensionListChanged;

		event EventHandler AsyncListChanged;

		/// <summary>
		/// These events carry the extension name, so a handler can ignore changes that belong to
		/// other extensions.
		/// </summary>
		event EventHandler<ExtensionDataEventArgs> ExtensionComponentInfoChanged;
		event EventHandler<ExtensionDataEventArgs> ExtensionBackupSetsChanged;
		event EventHandler<ExtensionDataEventArgs> ExtensionRestorePointsChanged;
		event EventHandler<ServerChangedEventArgs> ServerChanged;
		#endregion

		/// <summary>
		/// ForceUpdate overloads without a wait handle only start the refresh. The overloads with a
		/// wait handle are given an EventWaitHandle, so the caller can block on it until the
		/// refresh is done.
		/// </summary>
		void ForceUpdateBackupSets(string extensionName);
		void ForceUpdateBackupSets(string extensionName, EventWaitHandle wait);
		void ForceUpdateRestorePoints(string extensionName);
		void ForceUpdateRestorePoints(string extensionName, EventWaitHandle wait);
		void ForceUpdateComponentInfo(string extensionName);
		void ForceUpdateComponentInfo(string extensionName, EventWaitHandle wait);
		/// <summary>
		/// clearCache asks for the cached component data to be thrown away before it is read again.
		/// </summary>
		void ForceUpdateComponentInfo(string extensionName, bool clearCache, EventWaitHandle wait);
		void ForceUpdateVolumeInfo();
		void ForceUpdateVolumeInfo(EventWaitHandle wait);
		void ForceUpdateExtensionList();
		void ForceUpdateExtensionList(EventWaitHandle wait);
		void ForceUpdateAsyncAll();
		void ForceUpdateAsyncAll(EventWaitHandle wait);
		void ForceUpdateAsyncQueue(ProcessQueueType queue);
		void ForceUpdateAsyncQueue(ProcessQueueType queue, EventWaitHandle wait);
		/// <summary>
		/// Refreshes only the async processes with the given ids.
		/// </summary>
		void ForceUpdateAsyncSpecific(params ulong[] ids);
		void ForceUpdateAsyncSpecific(EventWaitHandle wait, params ulong[] ids);
	}
}
