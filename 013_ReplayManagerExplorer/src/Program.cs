/*
 * Starts the explorer desktop application, or runs a command-line cleanup instead. The app
 * registers a skin and hooks both unhandled-exception events. With "-c" and a following argument,
 * it deletes the schedules of that computer's backup sets on localhost and exits. Otherwise it
 * shows a splash, initializes logging, installs a client certificate in the background and runs
 * the main ribbon form. The splash runs on its own thread on Windows and on the main thread
 * elsewhere. UndhandledExceptionLogger sends both exception events into one routine that hides the
 * splash, logs, may show a message box and exits only when told the process is terminating.
 */
using System;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using Galnoren.Common.Logging;
using NormeNia.Util;
using DevExpress.Skins;
using DevExpress.LookAndFeel;
using System.Reflection;
using System.IO;
using ReplayManagerAPI;
using ReplayManagerAPI.Extension;
using DevExpress.XtraEditors;
using ReplayManagerCommon.Common;
using System.Resources;
using ReplayManagerExplorer.Resources;
using ReplayManagerExplorer;
using System.Collections.Generic;

namespace ReplayManagerExplorer
{
    static class Program
    {
        /// <summary>
        /// Assigned only when the splash runs on its own thread, so it stays null with "-nosplash"
        /// or off Windows.
        /// </summary>
        internal static Thread splashThread;
        public static ResourceManager resourceManager { get { return ExplorerResource.ResourceManager; } }
        
        [STAThread]
        static void Main(string[] args)
        {
            // Register a DevExpress skin
            try { GalnorenUIConstants.RegisterSkin(); }
            catch { }
            bool runSplash = true;


            // Registered before argument handling and form creation so exceptions escaping either
            // path reach the logger.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(UndhandledExceptionLogger.CurrentDomain_UnhandledException);
            Application.ThreadException += new ThreadExceptionEventHandler(UndhandledExceptionLogger.Application_ThreadException);

            if (args.Length > 0)
            {
                // Check if the no splash argument is provided
                if (args.Any(s => s.Equals("-nosplash", StringComparison.InvariantCultureIgnoreCase)))
                {
                    runSplash = false;
                }

                // See if to jump into cleanup mode
                int idAt = -1;
                // Stopping one short of the end guarantees a "-c" found has a following value. For
                // {"-c","PC1"}, idAt is 0 and comp is "PC1". For {"-nosplash","-c"}, only i=0 is
                // checked, idAt stays -1 and the app starts normally.
                for (int i = 0; i < args.Length - 1; ++i)
                {
                    if (args[i].Equals("-c", StringComparison.InvariantCultureIgnoreCase))
                    {
                        idAt = i;
                        break;
                    }
                }

                if (idAt >= 0)
                {
                    string comp = args[idAt + 1];

                    Logger.WriteLog("Schedule cleanup for {0}", comp);

                    try
                    {
                        List<RMBackupSet> bulkSets = RMBackupSet.GetBulk("localhost", comp);
                        if (bulkSets == null || bulkSets.Count == 0)
                        {
                            Logger.WriteLog("No backup sets to cleanup");
                        }
                        else
                        {
                            foreach (RMBackupSet set in bulkSets)
                            {
                                // Each set has its own try, so one failed or throwing deletion
                                // still lets the remaining sets be processed.
                                try
                                {
                                    if (!set.DeleteSchedule("localhost"))
                                    {
                                        // A false return is reported with the error text kept in
                                        // the shared ReplayManagerObject.ErrorMessage.
                                        Logger.WriteLog("Error deleting schedule for set {0} [{1}]. Error Message: {2}", set.BackupSubject, set.BackupSetID, ReplayManagerObject.ErrorMessage);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Logger.WriteLog("Exception caught during schedule deletion: {0}", ex);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.WriteLog("Exception caught during cleanup: {0}", ex);
                    }
                    // Exit code is 0 whatever the deletions did, and returning here skips the
                    // splash, logger initialization and main form.
                    Environment.ExitCode = 0;
                    
                    return;
                }
            }

            // The splash runs on its own thread with its own modal loop so it can paint while the
            // main thread builds the ribbon. Off Windows, GDI+ (libgdiplus) is not safe for text
            // drawn on two threads at once (windows lost their text, or the process crashed): there
            // the main thread shows it, below.
            bool splashOnMainThread = Environment.OSVersion.Platform != PlatformID.Win32NT;
            // These must run before any form is created, including the splash on the other thread.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            if (runSplash && !splashOnMainThread)
            {
                // Create splash screen
                splashThread = new Thread(ShowSplash) { Priority = ThreadPriority.AboveNormal };
                splashThread.Start();
            }

            if (runSplash && splashOnMainThread)
            {
                // Shown modeless, and DoEvents lets it paint once before building the ribbon keeps
                // the main thread busy.
                Splash.GetSplash().Show();
                Application.DoEvents();
            }
            Logger.InitializeLogger("Galnoren Replay Manager", "C:\\Work\\Temp\\ReplayManagerExplorer.log", true);
            // Queued on the thread pool, so the certificate check overlaps with building and
            // showing the main form.
            ThreadPool.QueueUserWorkItem(InstallCertificate);
            // Blocks until the main form closes.
            Application.Run(new ExplorerMainRibbon());
        }

        private static void ShowSplash()
        {
            // ShowDialog runs a modal message loop on this thread, and the using block disposes
            // the splash once that dialog ends.
            using (Splash splash = Splash.GetSplash())
            {
                splash.ShowDialog();
            }
        }

        // Install in background to avoid slowing down launch
        private static void InstallCertificate(object state)
        {
            try
            {
                string locationPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                // Installs only when no user certificate with this name is found, so later
                // launches skip it.
                if (CertificateHandler.GetCertificateUser("Replay Manager Client") == null)
                {
                    CertificateHandler.InstallCertificateUser(string.Format("{0}\\RMClient.p12", locationPath), "CERTIFICATE_PASSWORD");
                }
            }
            catch (Exception)
            {

            }
        }
    }

    /// <summary>
    /// Adapts both exception events to ExceptionLogger, fixing whether the app exits and whether
    /// the user is told.
    /// </summary>
    public static class UndhandledExceptionLogger
    {
        public static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            // UI-thread exceptions are logged without a message box, and the application keeps
            // running.
            ExceptionLogger(sender, e.Exception, false, false);
        }

        public static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // The runtime's IsTerminating flag decides whether to exit, and the user is always
            // shown a message.
            ExceptionLogger(sender, e.ExceptionObject as Exception, e.IsTerminating, true);
        }

        public static void ExceptionLogger(object sender, Exception e, bool exitAfterLogging, bool showUser)
        {
            try
            {
                // Hiding the splash first keeps it from staying on screen while the error is
                // reported.
                Splash.HideSplash();
            }
            catch { }

            string termState = exitAfterLogging ? "needs to close" : "will attempt to stay open";

            // Logging, message and exit steps each sit apart, so a failure in logging still lets
            // the message box and exit happen.
            try
            {
                Logger.WriteEventError("Replay Manager Explorer encountered a critical error and {0}. Error message details are below.\r\n\r\n{1}", termState, e.ToString());
                Logger.WriteLog("Unhandled Exception from {0} (exitAfterLogging=[{1}], showUser=[{2}]: {3}", sender ?? "?", exitAfterLogging, showUser, e);
                Logger.FlushLog();
            }
            catch { }

            if (showUser)
            {
                try
                {
                    XtraMessageBox.Show(string.Format("A critical error has occurred and Replay Manager Explorer {0}.\r\n\r\nIf this problem persists contact Copilot Services for assistance.", termState), "Critical Error");
                }
                catch { }
            }

            if (exitAfterLogging)
            {
                // Exits with -1 only for terminating domain exceptions.
                Environment.Exit(-1);
            }
        }
    }
}
