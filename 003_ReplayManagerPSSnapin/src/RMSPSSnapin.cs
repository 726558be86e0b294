/*
 * Registers the PowerShell snap-in and sets up client-side connection handling. The constructor
 * starts the logger and queues the client certificate install on the thread pool. It then sets a
 * binding callback and a version check on the service API, and fills the cmdlet and format lists.
 * The Cmdlets and Formats overrides return those lists to PowerShell. The version handler blocks
 * authorization when the server reports a client version it does not support, and it names which
 * side to upgrade.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Reflection;
using System.Threading;
using System.ComponentModel;
using System.Collections.ObjectModel;

using System.Management.Automation;
using System.Management.Automation.Runspaces;

using Galnoren.Common.Logging;

using ReplayManagerAPI;
using ReplayManagerCommon.Utils;
using ReplayManagerCommon.Common;
using ReplayManagerPSSnapin.Commands;

namespace ReplayManagerPSSnapin
{
	/// <summary>
	/// This is a PowerShell snapin so Replay Manager Service commands
	/// can be executed via PowerShell scripts.
	/// 
	/// Use InstallUtil.exe on this assembly to 
	/// register the snapin with PowerShell.
	/// </summary>
	[RunInstaller(true)]
	public class RMSPSSnapin : CustomPSSnapIn
	{
        /// <summary>
        /// Every cmdlet entry below uses this one help file, so PowerShell looks up help for each
        /// cmdlet in it.
        /// </summary>
        const string HELP_FILE_NAME = "Galnoren.ReplayManager.Scripting.dll-Help.xml";

		/// <summary>
		/// The constructor fills these lists once, and the Cmdlets and Formats overrides return the
		/// same instances.
		/// </summary>
		private Collection<CmdletConfigurationEntry> cmdlets = new Collection<CmdletConfigurationEntry>();
		private Collection<FormatConfigurationEntry> formats = new Collection<FormatConfigurationEntry>();

		public RMSPSSnapin()
			: base()
		{
			// This runs before the certificate work is queued, so the logger is set up before
			// InstallCertificate can call Logger.WriteLog from a pool thread.
			Logger.InitializeLogger("Galnoren Replay Manager", @"C:\Work\Temp\ReplayManagerPSSnapin.log", true);

            // Load the client SSL certificate in the background.
            System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(InstallCertificate));

            // The callback is assigned through the type name rather than an instance, so it
            // applies to every connection the service API makes in this process, not only those
            // opened by one cmdlet.
            ReplayManagerService.AdjustBindingCallback = RmApiUtil.AdjustBindingPerUser;
            // The event is subscribed through the type name, so the version check below runs for
            // each new authorization from any cmdlet.
            ReplayManagerService.NewAuthorization += ReplayManagerService_NewAuthorization;

            // One format file controls how PowerShell displays the objects these cmdlets return.
            this.formats.Add(new FormatConfigurationEntry(@"Galnoren.ReplayManager.Scripting.format.ps1xml"));
            // Each entry pairs the name users type with the command class PowerShell creates for
            // it. A new cmdlet needs a new entry in this list, or PowerShell will not expose it.
            this.cmdlets.Add(new CmdletConfigurationEntry("Get-RMVersion", typeof(Commands.Service.VersionGet), HELP_FILE_NAME));
            this.cmdlets.Add(new CmdletConfigurationEntry("Get-RMCommandSetVersion", typeof(Commands.CommandSetVersionGet), HELP_FILE_NAME));
            this.cmdlets.Add(new CmdletConfigurationEntry("Get-RMLicenseInfo", typeof(Commands.Service.LicenseInfoGet), HELP_FILE_NAME));
            this.cmdlets.Add(new CmdletConfigurationEntry("Add-RMLicenseInfo", typeof(Commands.Service.LicenseInfoAdd), HELP_FILE_NAME));
            this.cmdlets.Add(new CmdletConfigurationEntry("Get-RMEmailSettings", typeof(Commands.Service.EmailSettingsGet), HELP_FILE_NAME));
            this.cmdlets.Add(new CmdletConfigurationEntry("Set-RMEmailSettings", typeof(Commands.Service.EmailSettingsSet), HELP_FILE_NAME));
            this.cmdlets.Add(new CmdletConfigurationEntry("Test-RMEmailSettings", typeof(Commands.Service.EmailSettingsTest), HELP_FILE_NAME));
            this.cmdlets.Add(new CmdletConfigurationEntry("Get-RMServiceOptions", typeof(Commands.Service.ServiceOptionsGet), HELP_FILE_NAME));
            this.cmdlets.Add(new CmdletConfigurationEntry("Set-RMServiceOptions", typeof(Commands.Service.ServiceOptionsSet), HELP_FILE_NAME));
            this.cmdlets.Add(new CmdletConfigurationEntry("Get-RMSystemSettings", typeof(Commands.Service.SystemSettingsGet), HELP_FILE_NAME));
            this.cmdlets.Add(new CmdletConfigurationEntry("Add-RMSystemSettings", typeof(Commands.Service.SystemSettingsAdd), HELP_FILE_NAME));
            this.cmdlets.Add(new CmdletConfigurationEntry("Remove-RMSystemSettings", typeof(Commands.Service.SystemSettingsRemove), HELP_FILE_NAME));
			this.cmdlets.Add(new CmdletConfigurationEntry("Get-RMServerDefinition", typeof(Commands.Service.ServerDefinitionsGet), HELP_FILE_NAME));
            this.cmdlets.Add(new CmdletConfigurationEntry("Set-RMSystemSettings", typeof(Commands.Service.SystemSettingsSet), HELP_FILE_NAME));
            this.cmdlets.Add(new CmdletConfigurationEntry("Get-RMExtension", typeof(Commands.Service.ExtensionsGet), HELP_FILE_NAME));
            this.cmdlets.Add(new CmdletConfigurationEntry("Get-RMComponentInfo", typeof(Commands.Extension.ComponentInfoGet), HELP_FILE_NAME));
            this.cmdlets.Add(new CmdletConfigurationEntry("Get-RMComponentRestoreOptions", typeof(Commands.Extension.ComponentRestoreOptionsGet), HELP_FILE_NAME));
			this.cmdlets.Add(new CmdletConfigurationEntry("Get-RMVerificationSettings", typeof(Commands.Service.VerificationSettingsGet), HELP_FILE_NAME));
			this.cmdlets.Add(new CmdletConfigurationEntry("Set-RMVerificationSettings", typeof(Commands.Service.VerificationSettingsSet), HELP_FILE_NAME));
            this.cmdlets.Add(new CmdletConfigurationEntry("Get-RMBackupSet", typeof(Commands.Extension.BackupSetGet), HELP_FILE_NAME));
            this.cmdlets.Add(new CmdletConfigurationEntry("New-RMBackupSet", typeof(Commands.Extension.BackupSetNew), HELP_FILE_NAME));
            this.cmdlets.Add(new CmdletConfigurationEntry("Remove-RMBackupSet", typeof(Commands.Extension.BackupSetRemove), HELP_FILE_NAME));
            this.cmdlets.Add(new CmdletConfigurationEntry("Set-RMBackupSet", typeof(Commands.Extension.BackupSetSet), HELP_FILE_NAME));
            this.cmdlets.Add(new CmdletConfigurationEntry("Submit-RMBackupSet", typeof(Commands.Extension.BackupSetSubmit), HELP_FILE_NAME));
            this.cmdlets.Add(new CmdletConfigurationEntry("Enable-RMBackupSetSchedule", typeof(Commands.Extension.BackupSetScheduleEnable), HELP_FILE_NAME));
            this.cmdlets.Add(new CmdletConfigurationEntry("Disable-RMBackupSetSchedule", typeof(Commands.Extension.BackupSetScheduleDisable), HELP_FILE_NAME));
            this.cmdlets.Add(new CmdletConfigurationEntry("Remove-RMBackupSetSchedule", typeof(Commands.Extension.BackupSetScheduleRemove), HELP_FILE_NAME));
            this.cmdlets.Add(new CmdletConfigurationEntry("Set-RMBackupSetSchedule", typeof(Commands.Extension.BackupSetScheduleSet), HELP_FILE_NAME));
            this.cmdlets.Add(new CmdletConfigurationEntry("Get-RMRestorePoint", typeof(Commands.Extension.RestorePointGet), HELP_FILE_NAME));
            this.cmdlets.Add(new CmdletConfigurationEntry("Restore-RMRestorePoint", typeof(Commands.Extension.RestorePointRestore), HELP_FILE_NAME));
			this.cmdlets.Add(new CmdletConfigurationEntry("Resync-RMRestorePoint", typeof(Commands.Extension.RestorePointResync), HELP_FILE_NAME));
            this.cmdlets.Add(new CmdletConfigurationEntry("Mount-RMRestorePoint", typeof(Commands.Extension.RestorePointMount), HELP_FILE_NAME));
            this.cmdlets.Add(new CmdletConfigurationEntry("Unmount-RMRestorePoint", typeof(Commands.Extension.RestorePointUnmount), HELP_FILE_NAME));
            this.cmdlets.Add(new CmdletConfigurationEntry("Remove-RMRestorePoint", typeof(Commands.Extension.RestorePointRemove), HELP_FILE_NAME));
            this.cmdlets.Add(new CmdletConfigurationEntry("Import-RMRestorePoint", typeof(Commands.Extension.RestorePointImport), HELP_FILE_NAME));
            this.cmdlets.Add(new CmdletConfigurationEntry("Mask-RMRestorePoint", typeof(Commands.Extension.RestorePointMask), HELP_FILE_NAME));
            this.cmdlets.Add(new CmdletConfigurationEntry("Set-RMRestorePoint", typeof(Commands.Extension.RestorePointSet), HELP_FILE_NAME));
            this.cmdlets.Add(new CmdletConfigurationEntry("Move-RMRestorePoint", typeof(Commands.Extension.RestorePointMove), HELP_FILE_NAME));
			this.cmdlets.Add(new CmdletConfigurationEntry("Get-RMRestorePointReport", typeof(Commands.Extension.RestorePointReportGet), HELP_FILE_NAME));
            this.cmdlets.Add(new CmdletConfigurationEntry("Connect-RMServer", typeof(Commands.ServerConnect), HELP_FILE_NAME));
            this.cmdlets.Add(new CmdletConfigurationEntry("Disconnect-RMServer", typeof(Commands.ServerDisconnect), HELP_FILE_NAME));
            this.cmdlets.Add(new CmdletConfigurationEntry("Get-RMHostAvailableDriveLetter", typeof(Commands.Service.HostAvailableDriveLettersGet), HELP_FILE_NAME));
            this.cmdlets.Add(new CmdletConfigurationEntry("Test-RMIsValidMountPath", typeof(Commands.Service.IsValidMountPath), HELP_FILE_NAME));
            this.cmdlets.Add(new CmdletConfigurationEntry("Get-RMHostPath", typeof(Commands.Service.HostPathGet), HELP_FILE_NAME));
            this.cmdlets.Add(new CmdletConfigurationEntry("New-RMHostPath", typeof(Commands.Service.HostPathNew), HELP_FILE_NAME));
            this.cmdlets.Add(new CmdletConfigurationEntry("Get-RMServerTime", typeof(Commands.Service.ServerTimeGet), HELP_FILE_NAME));
			this.cmdlets.Add(new CmdletConfigurationEntry("Get-RMQueuedItem", typeof(Commands.Service.QueueudItemGet), HELP_FILE_NAME));
			this.cmdlets.Add(new CmdletConfigurationEntry("Get-RMVMwareDatastoreInfo", typeof(Commands.Extension.VMwareDatastoreInfoGet), HELP_FILE_NAME));
			this.cmdlets.Add(new CmdletConfigurationEntry("Get-RMVMwareHostInfo", typeof(Commands.Extension.VMwareHostInfoGet), HELP_FILE_NAME));
		}

        #region RM event handling

        /// <summary>
        /// When the server's version passes IsClientSupported, the event args are left unchanged
        /// and authorization goes ahead. Otherwise the handler sets Blocked and writes a message
        /// that shows both client and server versions.
        /// </summary>
        void ReplayManagerService_NewAuthorization(object sender, NewAuthorizationEventArgs e)
        {
            if (!e.RmVersion.IsClientSupported())
            {
                e.Blocked = true;
                // This takes the version of the assembly running this code, which is the snap-in's
                // own build number, not the API version.
                Version clientVersion = Assembly.GetExecutingAssembly().GetName().Version;
                string clientApiVersion = string.Format("{0} (API v.{1})", clientVersion, ReplayManagerService.API_VERSION);
                string serverApiVersion = string.Format("{0} (API v.{1})", e.RmVersion.Version, e.RmVersion.ApiVersion);
                // The comparison picks which side to upgrade. If the client API_VERSION is 5 and
                // the server ApiVersion is 4, 5 > 4 gives "server". If both are 4, the test is
                // false and the message says "client".
                e.ExceptionMessage = string.Format("The PowerShell client version {0} is not compatible with Replay Manager Server version {1}.  Please upgrade your {2}.",
                    clientApiVersion , serverApiVersion, ReplayManagerService.API_VERSION > e.RmVersion.ApiVersion ? "server" : "client");
            }
        }

        #endregion

        #region CustomPSSnapIn Members

        /// <summary>
		/// Gets the collection of cmdlet configuration entries.
		/// </summary>
		public override Collection<CmdletConfigurationEntry> Cmdlets
		{
			get
			{
				// This returns the list built in the constructor, so every cmdlet must already be
				// added there when PowerShell reads this.
				return cmdlets;
			}
		}

		/// <summary>
		/// Gets the collection of format configuration entries.
		/// </summary>
		public override Collection<FormatConfigurationEntry> Formats
		{
			get
			{
				return formats;
			}
		}

		/// <summary>
		/// Gets the name of PowerShell snapin.
		/// </summary>
		public override string Name
		{
			// PowerShell registers and loads the snap-in under this fixed name.
			get { return "Galnoren.ReplayManager.Scripting"; }
		}

		/// <summary>
		/// Gets the vendor of the snapin.
		/// </summary>
		public override string Vendor
		{
			get { return "Galnoren Technologies, Inc."; }
		}

		/// <summary>
		/// Gets the description of the snapin.
		/// </summary>
		public override string Description
		{
			get
			{
				return "Galnoren Replay Manager Services scripting cmdlets.";
			}
		}

		#endregion

        /// <summary>
        /// Runs on a thread-pool thread. It installs the client certificate file from the snap-in's
        /// folder when no user certificate with the expected name is found. Every exception is
        /// caught and logged, because an unhandled exception on a pool thread would end the
        /// PowerShell process. A failure is only logged, so the constructor never learns of it.
        /// </summary>
        private void InstallCertificate(object state)
        {
            try
            {
                // The certificate file is expected in the same folder as this assembly, wherever
                // it is installed.
                string directory = Path.GetDirectoryName(Assembly.GetAssembly(typeof(RMSPSSnapin)).Location);

                // If the certificate is already in the user's store, nothing is installed, so
                // loading the snap-in again does not add it a second time.
                if (CertificateHandler.GetCertificateUser("Replay Manager Client") == null)
                {
                    // Installs <Install Dir>\RMClient.p12 for Replay Manager client access
                    if (CertificateHandler.InstallCertificateUser(
                        Path.Combine(directory, "RMClient.p12"), "<CLIENT_CERTIFICATE_PASSWORD>") == null)
                    {
                        // A null return from InstallCertificateUser counts as failure. It is
                        // logged and not raised.
                        Logger.WriteLog("Failed to load client SSL certificate.");
                    }
                }
            }
            catch (Exception e)
            {
                // Catching everything here keeps a missing file or store error from escaping the
                // callback.
                Logger.WriteLog("Exception caught while tying to load SSL certificate: {0}", e);
            }
        }
	}
}
