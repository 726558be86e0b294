using System;
using System.ServiceProcess;
using ReplayManagerCommon;
using ReplayManagerCommon.Common;
using ReplayManagerCommon.Utils;
using Galnoren.Common.Logging;
using ReplayManagerCommon.COMInterop;

namespace ReplayManagerService
{
    static class Program
    {
        private const uint RPC_C_AUTHN_LEVEL_PKT_PRIVACY = 6;
        private const uint RPC_C_IMP_LEVEL_IDENTIFY = 2;
        private const uint RPC_C_IMP_LEVEL_IMPERSONATE = 3;
        private const uint EOAC_NONE = 0;
        private const uint EOAC_STATIC_CLOAKING = 0x20;

        // Main function/entry point for the service
        static void Main(string[] args)
        {
            // Check to see if we are in cleanup mode and shutdown
            if(args.Length > 0)
            {
                int loc = -1;
                // The loop stops one short of the end so "-c" always has a following application
                // name. A trailing "-c" with no name is ignored and the service starts normally.
                for(int i=0; i<args.Length-1; ++i)
                {
                    if(args[i].Equals("-c", StringComparison.InvariantCultureIgnoreCase))
                    {
                        loc = i;
                        break;
                    }
                }

                if(loc >= 0)
                {
                    // Cleanup mode returns before ServiceBase.Run, so no service or COM security
                    // setup happens here.
                    Logger.InitializeLogger("Galnoren Replay Manager", "C:\\Work\\Temp\\ReplayManagerService.log", true);

                    var appName = args[loc + 1];

                    Logger.WriteLog("Schedule cleanup for {0}", appName);

                    // Attempt to delete all the schedules for the app.
                    try
                    {
                        var sets = ReplayManagerAPI.Extension.RMBackupSet.GetBulk("localhost", appName);

                        if(sets == null || sets.Count == 0)
                        {
                            Logger.WriteLog("No backup sets to cleanup");
                        }
                        else
                        {
                            foreach(var bs in sets)
                            {
                                try
                                {
                                    // A false result or an exception for one set is logged and the
                                    // loop moves on to the next set.
                                    if(!bs.DeleteSchedule("localhost"))
                                    {
                                        Logger.WriteLog("Error deleting schedule for set {0} [{1}]. Error Message: {2}", bs.BackupSubject, bs.BackupSetID, ReplayManagerAPI.ReplayManagerObject.ErrorMessage);
                                    }
                                }
                                catch(Exception we3)
                                {
                                    Logger.WriteLog("Exception caught during schedule deletion: {0}", we3);
                                }
                            }
                        }
                    }
                    catch (Exception we)
                    {
                        Logger.WriteLog("Exception caught during cleanup: {0}", we);
                    }

                    // Return with a good exit code
                    Environment.ExitCode = 0;

                    return;
                }
            }

            // CoInitializeSecurity must run before any COM marshalling in the process. Both
            // branches require packet-privacy authentication. Windows 2012 and later use
            // impersonate level with static cloaking, while older systems use identify level with
            // no capabilities. Off Windows there is no ole32, so it is not called.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            if (WindowsUtil.IsWindows2012Up())
            {
                ComApi.CoInitializeSecurity(IntPtr.Zero, -1, IntPtr.Zero, IntPtr.Zero, RPC_C_AUTHN_LEVEL_PKT_PRIVACY, RPC_C_IMP_LEVEL_IMPERSONATE, IntPtr.Zero, EOAC_STATIC_CLOAKING, IntPtr.Zero);
            }
            else
            {
                ComApi.CoInitializeSecurity(IntPtr.Zero, -1, IntPtr.Zero, IntPtr.Zero, RPC_C_AUTHN_LEVEL_PKT_PRIVACY, RPC_C_IMP_LEVEL_IDENTIFY, IntPtr.Zero, EOAC_NONE, IntPtr.Zero);
            }

            ServiceBase.Run(new ReplayManagerService.ReplayManager());
        }
    }
}
