/*
 * Runs as a Windows service that registers a COM class object for the VSS provider on start and
 * revokes it on stop. VssProviderRemote separately opens a remoting listener for ProviderCommand
 * and hooks GetVolumeInfo to its InvokeRemHost event. Remote callers then get the provider's
 * snapshot volumes filtered by backup set ID.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceProcess;
using ReplayManagerCommon.Common;
using ReplayManagerCommon.COMInterop;
using ReplayManagerLib.Communication;
using ReplayManagerLib.VSS;
using System.Runtime.Remoting.Messaging;
using Galnoren.Common.Logging;

namespace ReplayManagerProvider
{
	public class ReplayManager : System.ServiceProcess.ServiceBase
	{
		/// <summary>
		/// Registration token from CoRegisterClassObject; OnStop treats zero as nothing registered.
		/// </summary>
		private uint iCookie;

		public ReplayManager()
		{
			Trace.WriteLine("ReplayManager.ctor: Entering function");
			InitializeComponent();
		}

		protected override void OnStart(string[] args)
		{
			Trace.WriteLine("OnStart: Entering function");
			try
			{
				Guid catalog = CGalnorenVSSProvider.CLSID_CGalnorenVSSProvider;
				// A local-server, multiple-use registration lets one provider instance serve every
				// activation request while the service runs.
				uint val = ComApi.CoRegisterClassObject(
					ref catalog, new CGalnorenVSSProvider(),
					(uint)CLSCTX.CLSCTX_LOCAL_SERVER,
					(uint)REGCLS.REGCLS_MULTIPLEUSE, out iCookie);
				Trace.WriteLine("CoRegisterClassObject returned " + val.ToString(
					"x"));
				// A nonzero result is thrown only to be traced by the catch below, so the service
				// still starts without the class object.
				if (val != 0)
				{
					throw new ApplicationException("CoRegisterClassObject failed" +
						val.ToString("X"));
				}
			}
			catch (Exception exc)
			{
				Trace.WriteLine(exc.ToString());
			}
		}
		protected override void OnStop()
		{
			Trace.WriteLine("OnStop: Entering function");
			if (iCookie != 0)
			{
				// Connections are closed before the class object is revoked.
				ConnectionHandler.CloseAll();
				uint val = ComApi.CoRevokeClassObject(iCookie);
				Trace.WriteLine("CoRevokeClassObject returned " + val.ToString("x"));
			}
		}

		private void InitializeComponent()
		{
			this.AutoLog = false;
			this.ServiceName = "ReplayManagerProvider";
		}
	}
	public class VssProviderRemote
	{
		#region "VARS"
		private ProviderCommand srvActObj = null;
		private RemotingConfig remoteConfig = new RemotingConfig();
		#endregion

		#region "INITIALIZE"
		/// <summary>
		/// CTOR. Initializes the Command object and sets up the remote listener.
		/// </summary>
		public VssProviderRemote()
		{
			try
			{
				bool retVal = false;
				remoteConfig.RemotingType = typeof(ProviderCommand);
				// The listener port is offset from the common port, e.g. a common port of 8000
				// gives 8002.
				remoteConfig.RemotingPort = XmlConfig.GetCommonPort() + 2;
				remoteConfig.RemotingServiceName = "ProviderCommand";
				remoteConfig.RemotingChannelName = "Galnoren VSS Provider HTTP Channel";
				remoteConfig.RemotingApplicationName = "ReplayManagerProvider";
				// Up to three attempts. The 10 second sleep also follows the last failure, so a
				// failed constructor blocks about 30 seconds.
				for (int i = 0; i < 3; i++)
				{
					if (remoteConfig.SetupServerSide())
					{
						// The handler is attached only after setup succeeds, so remote volume
						// requests reach GetVolumeInfo only when the listener is live.
						ProviderCommand.InvokeRemHost += GetVolumeInfo;
						srvActObj = (ProviderCommand)remoteConfig.GetActivator();
						retVal = true;
						break;
					}

					Logger.WriteLog(
						"Attempted [{0}] to bind to Replay Manager Provider: {1}",
						i, remoteConfig.RemotingLastError);

					System.Threading.Thread.Sleep(10000);
				}

				if (!retVal)
				{
					Logger.WriteEventWarning(
						"Failed to bind to Replay Manager Provider");
				}
			}
			catch (Exception e)
			{
				Logger.WriteEventWarning(
					"Provider Remoting exception [{0}]",
					e.ToString());
			}
		}

		public void ShutdownListener()
		{
			try
			{
				remoteConfig.Dispose();
				// Detaching the static event keeps later commands from calling into a listener
				// that has been shut down.
				ProviderCommand.InvokeRemHost -= GetVolumeInfo;
				srvActObj = null;
			}
			catch (Exception e)
			{
				Logger.WriteEventWarning(
					"Provider Remoting exception [{0}]",
					e.ToString());
			}
		}

		#endregion

		#region "Remote Callbacks"

		/// <summary>
		/// Callback from the Command execution. This Method will be executed
		/// inside the Command Processing of the Command object.
		/// </summary>
		/// <param name="sender">A Reference to the Command object.</param>
		/// <param name="e">An RemoteProviderCommandArgs containing relevant
		/// metrics/arguments to the callback.</param>
		private static List<ProviderVolumeInfo> GetVolumeInfo(Object sender,
			RemoteProviderCommandArgs e)
		{
			try
			{
				CGalnorenVSSProvider provider = CGalnorenVSSProvider.Provider;
				Guid snapshotSTID = e.BackupSetID;
				List<ProviderVolumeInfo> retVal = new List<ProviderVolumeInfo>();
				Logger.WriteLogDebug("Provider Volume Info requested for Set ID [{0}]", snapshotSTID);
				// With no provider or no volume list, an empty list is returned rather than null.
				if (provider != null && provider.SnapshotVolumeInfo != null)
				{
					foreach (ProviderVolumeInfo volumeInfo in provider.SnapshotVolumeInfo)
					{
						Logger.WriteLogDebug("Provider Volume Info: Set ID [{0}], Volume SN [{1}]", volumeInfo.SnapshotID, volumeInfo.View.SerialNumber);
						if (volumeInfo.SnapshotID == snapshotSTID)
						{
							retVal.Add(volumeInfo);
						}
					}
				}

				return retVal;
			}
			catch (Exception exc)
			{
				Logger.WriteEventError(
					"Provider Remoting exception [{0}]",
					exc.ToString());
			}

			// Reached only after an exception, so null marks failure while an empty list means no
			// volumes matched.
			return null;
		}
		#endregion
	}
}
