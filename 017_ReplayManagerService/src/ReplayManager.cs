using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Threading;
using ReplayManager.Data.Model;
using ReplayManagerAPI;
using ReplayManagerAPI.Extension;
using ReplayManagerCommon;
using ReplayManagerCommon.Common;
using ReplayManagerRequestor;
using ReplayManagerRequestor.Communication;
using ReplayManagerRequestor.Scheduler;
using Galnoren.Common.Logging;

namespace ReplayManagerService
{
    public class ReplayManager : ServiceBase
    {
        public static ReplayManagerCommon.LocaleText.LocaleManager localeManager = new ReplayManagerCommon.LocaleText.LocaleManager("ReplayManagerService.Resources.RMSResources",
                                                                                                                                    System.Reflection.Assembly.GetExecutingAssembly());

        #region Private Members and Variable

        private static List<ReplayManagerExtension> toolPluginList = new List<ReplayManagerExtension>();
        private static Guid appId = new Guid("{8335DEDE-A5E3-4a42-95A5-14A03FBEDC4A}");
        private object migrationLock = new object();

        System.Threading.Thread onStartThread;
        System.Threading.Thread workerThread;
        
        ReplayManagerService.Communication.RMServiceHost commHost;
        ReplayManagerService.Communication.WinAuthHost winAuthHost;
        ReplayManagerService.Communication.CredAuthHost credAuthHost;

        private AppDomain pluginAppDomain;

        private System.ComponentModel.IContainer components = null;

        private ManualResetEvent canStart = new ManualResetEvent(false);
        private DatabaseCleanupJob databaseCleanupJob = new DatabaseCleanupJob();

        public ReplayManager()
            : base()
        {
            InitializeComponent();

            ReplayManagerRequestor.RequestHandlers.CommandProcessor.RegisterHandlerFactory("Service", typeof(ReplayManagerService.RequestHandlers.HandlerFactory));

            onStartThread = new Thread(ThreadedOnStart)
            {
                IsBackground = false,
                Priority = ThreadPriority.AboveNormal,
                Name = "onStartThread"
            };

            //Init Logger
            Logger.InitializeLogger("Galnoren Replay Manager", "C:\\Work\\Temp\\ReplayManagerService.log", true);

            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                Logger.WriteEventError("Replay Manager service encountered a critical error and had to close. Error message details are below.\r\n\r\n{0}", ((Exception)e.ExceptionObject).ToString());
            }
            catch { }

            try
            {
                Logger.FlushLog();
            }
            catch { }

            if (e.IsTerminating)
            {
                Environment.Exit(1);
            }
        }

        public static List<ReplayManagerExtension> Plugins
        {
            get
            {
                return toolPluginList;
            }
        }


        /// <summary>
        /// Find an extension by its application name
        /// </summary>
        /// <param name="name">Name of the application the extension represents</param>
        /// <returns>The plugin found</returns>
        public static ReplayManagerExtension FindExtension(string name)
        {
            // Query the tool plugins we have for a matching name
            foreach (ReplayManagerExtension plugin in toolPluginList)
            {
                // If the name matches return the plugin
                if (String.Compare(plugin.ApplicationName, name, true) == 0)
                {
                    return plugin;
                }
            }

            // For give name wasn't found until the end so it doesn't exist
            throw new MissingExtensionException(name);
        }

        /// <summary>
        /// Service started
        /// </summary>
        /// <param name="args">Command line arguments to the service</param>
        protected override void OnStart(string[] args)
        {
            onStartThread.Start();
        }

        /// <summary>
        /// Service start worker thread
        /// </summary>
        private void ThreadedOnStart()
        {
            // The GAC uninstall runs on the thread pool and is not awaited, so plugin loading
            // below can start before it finishes.
            ThreadPool.QueueUserWorkItem(new WaitCallback(UnInstallGac));
            GetAllPlugins(null);

            // Runs only after GetAllPlugins has filled toolPluginList and joined the migration
            // threads, so only sets of loaded extensions are scanned and migrated data is already
            // in place.
            CleanupInvalidRestorePoints();

            try
            {
                // The scheduler is started before canStart is set, because the InitializeExtension
                // callbacks queued during plugin load are blocked on canStart and call
                // SchedulerEngine.ScheduleBackupJob as soon as it opens.
                SchedulerEngine.StartScheduler();

                //This will trigger all plugins to be able to start their backups and create their scheduled jobs.
                if (!canStart.Set())
                {
                    Logger.WriteLog("Unable to start extensions");
                }

                ThreadPool.QueueUserWorkItem(new WaitCallback(StartListener));
                ThreadPool.QueueUserWorkItem(new WaitCallback(StartServiceHost));

                ClusterSync.StartSynchronizationThread();

                databaseCleanupJob.EnableDatabaseCleanupJob();
            }
            catch (Exception e)
            {
                Logger.WriteLog("Replay Manager Service failed to start [{0}]", e);

                Logger.FlushLog();

                // Any failure from the scheduler onward stops the whole service. Work already
                // queued on the thread pool is not cancelled by this.
                Stop();
            }
        }

        /// <summary>
        /// Cleans up on service start up any incomplete restore points that were
        /// incompleted due to the shutdown of the service or machine.
        /// </summary>
        private static void CleanupInvalidRestorePoints()
        {
            try
            {
                Logger.WriteLog("Cleaning up objects in the database.");

                // Keyed by restore point so each unfinished point is recorded once with its owning
                // set. Removal happens after the scan so the sets being enumerated are not changed
                // while they are read.
                var restorePoints = new Dictionary<RestorePoint, BackupSet>();

                foreach (var plugin in toolPluginList)
                {
                    foreach (var backupSet in BackupSet.GetBackupSetsByAppID(plugin.ApplicationID))
                    {
                        foreach (var restorePoint in RestorePoint.GetRestorePointsByBackupSetID(backupSet.BackupSetID))
                        {
                            switch (restorePoint.BackupState)
                            {
                                // Only Started and InProgress count as unfinished. NotStarted,
                                // Done and any unknown state are left untouched.
                                case BackupStatus.BackupInProgress:
                                    restorePoints[restorePoint] = backupSet;
                                    break;

                                case BackupStatus.Invalid:
                                case BackupStatus.Successful:
                                default:
                                    break;
                            }

                        }
                    }
                }

                // Loop through and fix them
                foreach (var restorePointPair in restorePoints)
                {
                    // A failure on one restore point is swallowed so the rest are still removed.
                    try
                    {
                        var rp = restorePointPair.Key;
                        var bs = restorePointPair.Value;

                        Logger.WriteEventWarning("Found a restore point that was not in a finished state:\r\n" +
                                      "            Backup Set Name: {0}\r\n" +
                                      "            Backup Set ID: {1}\r\n" +
                                      "            Restore Point ID: {2}\r\n" +
                                      "            Restore Point Create Time: {3}\r\n" +
                                      "            Restore Point State: {4}",
                                      bs.Description, //0
                                      bs.BackupSetID, //1
                                      rp.RestorePointID, //2
                                      rp.CreateTimeStamp.ToString(), //3
                                      rp.BackupState.ToString()); //4

                        // Turns out removing it removes anything associated with it as well.
                        bs.RemoveRestorePoint(rp);
                    }
                    catch { }
                }
            }
            catch (Exception e)
            {
                Logger.WriteLog("Error during object cleanup: {0}", e);
            }
        }

        /// <summary>
        /// Service stopped by the SCM
        /// </summary>
        protected override void OnStop()
        {
            try
            {
                // The scheduler stops first so no new backup job starts while the hosts and worker
                // thread are torn down.
                SchedulerEngine.StopScheduler();

                if (workerThread != null)
                {
                    // Thread.Abort is used, so RunJob can be interrupted at any point.
                    workerThread.Abort();
                    workerThread = null;
                }

                if (winAuthHost != null)
                {
                    winAuthHost.StopService();
                    winAuthHost = null;
                }

                if (credAuthHost != null)
                {
                    credAuthHost.StopService();
                    credAuthHost = null;
                }

                if (commHost != null)
                {
                    commHost.StopService();
                    commHost = null;

                    // The SSL binding registered under appId is removed only when commHost was
                    // created. StartServiceHost creates it just before SetupCertificates registers
                    // the binding.
                    HttpCfg.DeleteAppSSL(appId);
                }

                databaseCleanupJob.DisableDatabaseCleanupJob();
            }
            catch (Exception e)
            {
                Logger.WriteEventError("Replay Manager Service failed to stop [{0}]", e);
            }
        }


        /// <summary>
        /// Worker thread that handles the listener for shutdown commands
        /// </summary>
        /// <param name="stateInfo"></param>
        internal void StartListener(object stateInfo)
        {
            try
            {
                // workerThread is assigned from a thread-pool thread while OnStop reads it from
                // the SCM thread. A stop that arrives before this runs finds null and skips the
                // abort.
                workerThread = new Thread(new ThreadStart(SnapshotJobThread.RunJob));
                workerThread.IsBackground = true;
                workerThread.Start();
            }
            catch (Exception e)
            {
                Logger.WriteEventError("Replay Manager encountered errors starting.\r\n\r\nError Message:\r\n{0}", e.Message);

                Logger.WriteLog("Replay Manager Service failed to start [{0}]", e);

                // Let the service know that it failed to start and should
                // be restarted.
                this.Stop();
            }
        }

        /// <summary>
        /// Request service Communication support
        /// </summary>
        internal void StartServiceHost(object stateInfo)
        {
            // The hosts are created before SetupCertificates because it needs commHost's binding
            // address and port. This method has no catch, so a certificate failure is an unhandled
            // thread-pool exception, which the UnhandledException handler logs before exiting with
            // code 1.
            commHost = new ReplayManagerService.Communication.RMServiceHost();
            credAuthHost = new ReplayManagerService.Communication.CredAuthHost();
            winAuthHost = new ReplayManagerService.Communication.WinAuthHost();

            SetupCertificates(commHost.BindingAddress, (short)commHost.BindingPort);

            winAuthHost.StartService();
            credAuthHost.StartService();
            commHost.StartService();
        }

        internal static void UnInstallGac(Object stateInfo)
        {
            try
            {
                AssemblyCacheUninstallDisposition disposition;
                AssemblyCache.UninstallAssembly("ReplayManagerLib", null, out disposition);
            }
            catch (Exception e)
            {
                Trace.WriteLine(String.Format("Exception installing ReplayManagerLib: {0}", e));
            }

        }

        /// <summary>
        /// Fetch all plugins in the current execution directory
        /// </summary>
        private void GetAllPlugins(object stateInfo)
        {
            
            // Clearing the static list makes a repeated call rebuild it from scratch instead of
            // adding duplicates.
            toolPluginList.Clear();

            // This will force a refresh of the volume registry cached data.
            ReplayManagerCommon.Utils.VolumeUtilEx.GetVolumeInfoNoRefresh();

            // Load up an app domain for the plugins
            if (pluginAppDomain != null)
            {
                // Unloading any earlier domain first means reloads do not pile up domains.
                AppDomain.Unload(pluginAppDomain);
            }
            pluginAppDomain = AppDomain.CreateDomain("ReplayManagerService");

            List<Thread> threads = new List<Thread>();

            DirectoryInfo execDir = new DirectoryInfo(Directory.GetParent(System.Reflection.Assembly.GetExecutingAssembly().Location).FullName);

            foreach (FileInfo pluginDll in execDir.GetFiles("RMP_*.dll"))
            {
                try
                {
                    // load the library
                    var dll = pluginAppDomain.Load(pluginDll.Name.Substring(0, pluginDll.Name.Length - 4));

                    threads.AddRange(LoadPlugins(dll));
                }
                catch (System.Reflection.ReflectionTypeLoadException reflTypeEx)
                {
                    Logger.WriteLog("{0}", reflTypeEx.GetType().ToString());
                    var sb = new System.Text.StringBuilder();

                    foreach (var ex in reflTypeEx.LoaderExceptions)
                    {
                        if (ex.GetType() == typeof(System.IO.FileLoadException))
                        {
                            Logger.WriteLog(((System.IO.FileLoadException)ex).FileName);
                            Logger.WriteLog(((System.IO.FileLoadException)ex).FusionLog);
                        }

                        Logger.WriteLog("\t{0}", ex.GetType().ToString());
                        sb.AppendLine(ex.ToString());
                    }

                    Logger.WriteEventError("Exception loading (ExplorerPlugin): {0} -> {1}\r\n\r\n", pluginDll.Name, reflTypeEx.Message, sb.ToString());
                }
                catch (Exception e)
                {
                    Logger.WriteLog(e.GetType().ToString());

                    Logger.WriteEventError("Exception loading (ExplorerPlugin): {0} -> {1}", pluginDll.Name, e.Message);

                    // This is likely failing due to a missing DLL or somesuch
                    Logger.WriteLog(e.ToString());
                    if (e.InnerException != null)
                    {
                        Logger.WriteLog(e.InnerException.ToString());
                    }
                }
            }

            Logger.WriteLog("Waiting for {0} threads performing legacy extension migration", threads.Count);
            // The method blocks until every migration thread ends. CleanupInvalidRestorePoints and
            // the scheduler therefore run only on migrated data. A migration thread that never
            // returns stalls startup.
            foreach (Thread thread in threads)
            {
                thread.Join();
            }
        }

        /// <summary>
        /// Primary plugin loader.  Determines if an application class
        /// is valid and instantiates how ever many are found in the assembly
        /// </summary>
        /// <param name="assembly">Application class assembly</param>
        private Thread[] LoadPlugins(System.Reflection.Assembly assembly)
        {
            List<Thread> threads = new List<Thread>();

            // Query all types in this assembly
            foreach (Type entryPoint in assembly.GetTypes())
            {
                try
                {
                    // Ignore anything not inheriting from the application base class
                    if (entryPoint.BaseType.Name != typeof(ReplayManagerExtension).Name) continue;

                    // Let us instantiate you
                    var tool = Activator.CreateInstance(entryPoint) as ReplayManagerExtension;

                    // If we didn't get an application then next please
                    if (tool == null) continue;

                    // Check to see if the plugin wants to be loaded
                    if (!tool.IsPluginAvailable())
                    {
                        Logger.WriteLog("The extension [{0}] is not being loaded.", tool.Name);
                        continue;
                    }

                    // Sweet we have a live one here.
                    var migrationThread = new Thread(MigrateExtensionData);
                    migrationThread.IsBackground = true;
                    threads.Add(migrationThread);
                    migrationThread.Start(tool);

                    // Kick off backup for this plugin when it becomes available
                    ThreadPool.QueueUserWorkItem(new WaitCallback(InitializeExtension), tool);

                    // The plugin is added only after both threads are started. If either start
                    // throws, it is left out of the list, although an already started migration
                    // keeps running.
                    toolPluginList.Add(tool);
                }
                catch (System.Exception e)
                {
                    Logger.WriteLog("Exception caught while loading plugin list: {0}", e);

                    // This really shouldn't happen but let's try to move along anyway.
                    continue;
                }
            }

            return threads.ToArray();
        }


        private void InitializeExtension(Object stateInfo)
        {
            var ext = stateInfo as ReplayManagerExtension;

            // Wait until the canStart event has been triggered
            canStart.WaitOne();

            var sets = BackupSet.GetBackupSetsByAppID(ext.ApplicationID);

            foreach (var bs in sets)
            {
                // This might be null ?
                if (bs.Schedule == null) continue;

                // If the schedule is flagged as deleted or disabled skip it
                if (!bs.Schedule.Enabled || bs.Schedule.Deleted) continue;

                // Otherwise schedule it
                SchedulerEngine.ScheduleBackupJob(bs);
            }
        }

        private void MigrateExtensionData(object stateInfo)
        {
            var ext = stateInfo as ReplayManagerExtension;

            lock(migrationLock)
            {
                var converter = new LegacyConverter(ext);
                converter.MigrateExtensionData();
            }
        }

        #endregion Private Members and Variables

        private static void SetupCertificates(string address, short port)
        {
            string localExecDir = Directory.GetParent(System.Reflection.Assembly.GetExecutingAssembly().Location).ToString();

            // The root certificate is installed on every start. The service and client
            // certificates are installed only when no certificate with that name is found.
            CertificateHandler.InstallRootCertificate(String.Format("{0}\\RootCert.der", localExecDir));

            var cert = CertificateHandler.GetCertificateLocalMachine("Replay Manager Service");

            // Check to see if the cert already exists
            if (cert == null)
            {
                cert = CertificateHandler.InstallCertificateLocalMachine(String.Format("{0}\\RMService.p12", localExecDir), "CERTIFICATE_PASSWORD_PLACEHOLDER");
                if (cert == null)
                {
                    throw new Exception("Failed to load service SSL certificate.");
                }
            }

            var clientCert = CertificateHandler.GetCertificateLocalMachine("Replay Manager Client");
            if (clientCert == null)
            {
                clientCert = CertificateHandler.InstallCertificateLocalMachine(String.Format("{0}\\RMClient.p12", localExecDir), "CERTIFICATE_PASSWORD_PLACEHOLDER");
                if (clientCert == null)
                {
                    throw new Exception("Failed to load client SSL certificate.");
                }
            }

            // Delete the existing if a header a set first
            HttpCfg.DeleteAppSSL(appId);

            // If address is all addresses then just set that
            if (address == "*")
            {
                var any = new System.Net.IPAddress(0L);
                if (!HttpCfg.SetAppSSL(cert.Thumbprint, any, port, appId))
                {
                    Logger.WriteLog("Error adding address * to SSL config");
                }

                return;
            }
            else
            {
                foreach(var localAddress in ReplayManagerRequestor.Communication.NetworkHelper.GetLocalAddresses())
                {
                    // Only a local address whose text exactly matches the configured one is bound.
                    // If none match, nothing is bound and nothing is logged.
                    if (address == localAddress.ToString() && !HttpCfg.SetAppSSL(cert.Thumbprint, localAddress, port, appId))
                    {
                        Logger.WriteEventError("Error adding address '{0}' to SSL configuration.", address);
                    }
                }
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ServiceName = "Galnoren Replay Manager";
        }

        #endregion
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
