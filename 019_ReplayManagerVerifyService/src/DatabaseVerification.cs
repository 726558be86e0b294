/*
 * Exposes a database-verification handler over .NET remoting and runs each verification request
 * against mounted view volumes. The constructor binds the server side and hooks
 * VerifyDatabaseHandler to the static VerificationService.VerificationCheck event;
 * ShutdownListener undoes both. Each request goes through VerifyDatabase, which collects the
 * serial numbers and extents it needs and rescans until those volumes arrive. It then maps them to
 * mount points, rewrites the database, stream and log paths onto those mounts, calls
 * ReplayManagerVerifyUtil.VerifyExchange, and finally removes the mount points and rescans.
 * ErrToString only turns the verifier's return code into log text.
 */
using System;
using System.Collections.Generic;

using Galnoren.Common.Logging;
using ReplayManagerCommon.Common;
using ReplayManagerLib.Communication;
using ReplayManagerVerifyLib;

namespace ReplayManagerVerifyService
{
    [Serializable]
    public class DatabaseVerification
    {
        /// <summary>
        /// Activator returned by the remoting setup; it stays null if binding never succeeds, and
        /// ShutdownListener clears it again.
        /// </summary>
        VerificationService srvActObj;
        /// <summary>
        /// Holds the server-side remoting registration; it is disposed in ShutdownListener, so an
        /// instance cannot listen again after shutdown.
        /// </summary>
        RemotingConfig remoteConfig = new RemotingConfig();

        /// <summary>
        /// Binding is tried up to three times, with a 10-second sleep after each failed try, the
        /// third included, so a total failure delays construction by about 30 seconds. Failure to
        /// bind is only logged as a warning; the object is still built, with srvActObj null and no
        /// handler subscribed.
        /// </summary>
        public DatabaseVerification()
        {
            try
            {
                try
                {
                    bool connected = false;

                    remoteConfig.RemotingType = typeof(VerificationService);
                    remoteConfig.RemotingPort = XmlConfig.GetVerifyServerPort(29176);
                    remoteConfig.RemotingServiceName = "VerificationService";
                    remoteConfig.RemotingChannelName = "Galnoren VSS Verifier HTTP Channel";
                    remoteConfig.RemotingApplicationName = "ReplayManagerVerifier";

                    for (int i = 0; i < 3; i++)
                    {
                        // The handler is subscribed only after SetupServerSide succeeds, so
                        // requests reach this instance only once the channel is up.
                        if (remoteConfig.SetupServerSide())
                        {
                            // Register delegate for verification service functions.
                            VerificationService.VerificationCheck += VerifyDatabaseHandler;

                            srvActObj = (VerificationService)remoteConfig.GetActivator();
                            connected = true;
                            break;
                        }
                        else
                        {
                            Logger.WriteLog("Attempted [{0}] to bind to Replay Manager Verification Service: {1}", i, remoteConfig.RemotingLastError);
                            System.Threading.Thread.Sleep(10000);
                        }
                    }
                    if (!connected)
                    {
                        Logger.WriteEventWarning("Failed to bind to Replay Manager Verification Service");
                    }
                }
                catch (Exception exp)
                {
                    Logger.WriteEventError("Exception while connecting to service: {0}", exp.ToString());
                }
            }
            catch (Exception ex)
            {
                Logger.WriteEventError("Error starting the verification service. Error returned was: {0}", ex.Message);
                Logger.WriteLogDebug(ex.ToString());
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// The event is static, so the subscription keeps this instance reachable until it is
        /// removed here. If disposing throws, the exception is logged and swallowed, and the
        /// unsubscribe and the clearing of srvActObj are skipped.
        /// </summary>
        public void ShutdownListener()
        {
            try
            {
                remoteConfig.Dispose();
                // remove the handler
                VerificationService.VerificationCheck -= VerifyDatabaseHandler;
                srvActObj = null;
            }
            catch (Exception ex)
            {
                Logger.WriteEventWarning("Services Remoting exception [{0}]", ex.ToString());
            }
        }

        /// <summary>
        /// Adapts the event signature to VerifyDatabase; the status computed there is this
        /// handler's result.
        /// </summary>
        private VerificationStatus VerifyDatabaseHandler(object sender, RemoteVerificationCommandArgs verificationInfo)
        {
            return this.VerifyDatabase(verificationInfo.VerificationInfo);
        }

        /// <summary>
        /// Returns Success only when VerifyExchange returns zero. A null request or any exception
        /// gives Failed, while volumes that never arrive, or a needed serial number and extent with
        /// no mount point, give UnableToVerify.
        /// </summary>
        private VerificationStatus VerifyDatabase(ReplayManagerVerifyLib.ComponentInfo.VerificationComponentInfo componentInfo)
        {
            // Maps each view volume serial number to the distinct extents needed on it; for
            // example, two databases on serial S extent 1 and the log on S extent 2 give {S: [1,
            // 2]}.
            Dictionary<string, List<ulong>> deviceMap = new Dictionary<string, List<ulong>>();
            Dictionary<string, Dictionary<ulong, string>> volumeMountPoints = null;
            FileSystemUtil vutil = null;
            Logger.WriteLogDebug("Calling Verification service delegate");
            // This logs before the null check, so a null request is logged with a null component
            // name.
            Logger.WriteEvent("Starting verification process for {0}...", componentInfo != null ? componentInfo.ComponentName : null);

            try
            {
                if (componentInfo == null)
                {
                    Logger.WriteLogDebug("Passed NULL parameter to Verification service");
                    return VerificationStatus.Failed;
                }
                vutil = new FileSystemUtil();

                // First rescan local volumes
                vutil.Rescan();

                // Create a dictionary of devices to extents that we need
                // to see arrive. We cannot use extent numbers to identify
                // volume mount points so we have to match on WWN and extent.
                foreach (ReplayManagerVerifyLib.ComponentInfo.ExchangeDbInfo db in componentInfo.DatabaseInfo)
                {
                    if (!deviceMap.ContainsKey(db.ViewVolumeSerialNumber))
                    {
                        deviceMap.Add(db.ViewVolumeSerialNumber, new List<ulong>());
                    }
                    if (!deviceMap[db.ViewVolumeSerialNumber].Contains(db.Extent))
                    {
                        Logger.WriteLogDebug("Adding device [{0}] extent [{1}]", db.ViewVolumeSerialNumber, db.Extent);
                        deviceMap[db.ViewVolumeSerialNumber].Add(db.Extent);
                    }
                }

                // The log volume is added the same way as the databases, so the wait below also
                // covers it; a null LogInfo throws here and ends in Failed through the catch.
                if (!deviceMap.ContainsKey(componentInfo.LogInfo.ViewVolumeSerialNumber))
                {
                    Logger.WriteLogDebug("Adding device [{0}] extent [{1}]", componentInfo.LogInfo.ViewVolumeSerialNumber, componentInfo.LogInfo.Extent);
                    deviceMap.Add(componentInfo.LogInfo.ViewVolumeSerialNumber, new List<ulong>());
                }
                if (!deviceMap[componentInfo.LogInfo.ViewVolumeSerialNumber].Contains(componentInfo.LogInfo.Extent))
                {
                    deviceMap[componentInfo.LogInfo.ViewVolumeSerialNumber].Add(componentInfo.LogInfo.Extent);
                }

                int retryCount = 0;
                bool volumesArrived = false;

                // The condition tests retryCount before incrementing it, so the body runs with
                // retryCount 0 through 20, at most 21 rescans. From retryCount 3 on, the disk
                // service is restarted first, with a pause that grows from 1500 ms at 3 to 10000
                // ms at 20.
                do
                {
                    Logger.WriteLogDebug("Retry count: {0}", retryCount);

                    if (retryCount > 2)
                    {
                        try
                        {
                            vutil.RestartDiskService();
                            System.Threading.Thread.Sleep(500 * retryCount);
                            vutil.Reload();
                        }
                        catch (Exception disk_exp)
                        {
                            // Ignore any exceptions, if we failed to restart Disk, we will probably fail on the Volumes but do not care
                            Logger.WriteLogDebug(disk_exp.ToString());
                        }
                    }
                    vutil.Rescan();

                    // Only serial numbers are checked for arrival here; extents are matched later
                    // against the mount points.
                    volumesArrived = vutil.CheckIfVolumesHaveArrived(deviceMap.Keys);
                    Logger.WriteLogDebug("Found? {0}", volumesArrived);
                } while ((retryCount++ < 20) && (!volumesArrived));

                if (!volumesArrived)
                {
                    Logger.WriteEventError("Verification Service timed out waiting for the arrival of volumes to verify.");
                    return VerificationStatus.UnableToVerify;
                }

                // Now that we have confirmed that all our volumes arrived we need to
                // retrieve their volume mount points. This allows us to generate fully
                // qualified db paths and to confirm that we didn't find any duplicates
                volumeMountPoints = vutil.GetVolumeMountPoints(deviceMap);

                // clear the device map we are done with it
                deviceMap = null;

                // Generate the full paths to our databases
                List<string> fullPaths = new List<string>();

                // Any database whose serial number and extent have no mount point ends the run,
                // and the mounts made so far are removed before returning.
                foreach (ReplayManagerVerifyLib.ComponentInfo.ExchangeDbInfo db in componentInfo.DatabaseInfo)
                {
                    if (!volumeMountPoints.ContainsKey(db.ViewVolumeSerialNumber) ||
                        !volumeMountPoints[db.ViewVolumeSerialNumber].ContainsKey(db.Extent))
                    {
                        Logger.WriteEventError("Unable to find volume mount for serial number {0}, extent {1}",
                            db.ViewVolumeSerialNumber, db.Extent);
                        vutil.RemoveVolumeMountPoints(volumeMountPoints);
                        vutil.Rescan();
                        return VerificationStatus.UnableToVerify;
                    }

                    // Both strings are upper-cased so the original mount path matches regardless
                    // of case, which also makes the resulting path upper-case; every occurrence of
                    // the original mount path is replaced.
                    fullPaths.Add(db.DatabasePath.ToUpper().Replace(
                        db.OriginalMountPath.ToUpper(), volumeMountPoints[db.ViewVolumeSerialNumber][db.Extent]));
                    if (db.HasStreamingFile)
                    {
                        fullPaths.Add(db.StreamPath.ToUpper().Replace(
                            db.OriginalMountPath.ToUpper(), volumeMountPoints[db.ViewVolumeSerialNumber][db.Extent]));
                    }
                }

                if (!volumeMountPoints.ContainsKey(componentInfo.LogInfo.ViewVolumeSerialNumber) ||
                    !volumeMountPoints[componentInfo.LogInfo.ViewVolumeSerialNumber].ContainsKey(componentInfo.LogInfo.Extent))
                {
                    Logger.WriteEventError("Unable to get volume mount for log serial number {0}, extent {1}",
                        componentInfo.LogInfo.ViewVolumeSerialNumber, componentInfo.LogInfo.Extent);
                    vutil.RemoveVolumeMountPoints(volumeMountPoints);
                    vutil.Rescan();

                    return VerificationStatus.UnableToVerify;
                }

                // The trailing backslash is dropped so the log path keeps its own separator, and
                // doubled backslashes are collapsed afterwards. Example: base "L:\" becomes "L:",
                // and log path "L:\LOGS" with mount "X:\" gives "X:\\LOGS", then "X:\LOGS".
                string origBase = componentInfo.LogInfo.OriginalMountPoint.ToUpper();
                if (origBase.EndsWith("\\"))
                    origBase = origBase.Substring(0, origBase.Length - 1);

                string logPath = componentInfo.LogInfo.LogPath.ToUpper().Replace(origBase,
                    volumeMountPoints[componentInfo.LogInfo.ViewVolumeSerialNumber][componentInfo.LogInfo.Extent]).Replace("\\\\", "\\");

                Logger.WriteLog("Beginning verification: {0}" +
                    "Paths: {1}{0}" +
                    "LogPath: {2}{0}" +
                    "LogPrefix: {3}{0}" +
                    "Throttle: {4}{0}" +
                    "VerifyLogsOnly: {5}", "\r\n\t\t",
                    string.Join(", ", fullPaths.ToArray()), logPath, componentInfo.LogInfo.LogPrefix, componentInfo.VerificationThrottle, componentInfo.VerifyLogsOnly);

                // Zero means success. Any other value falls through to Failed, the
                // same as an exception does.
                int verifyRetVal = ReplayManagerVerifyUtil.
                    VerifyExchange(fullPaths.ToArray(), logPath, componentInfo.LogInfo.LogPrefix, componentInfo.VerificationThrottle, componentInfo.VerifyLogsOnly);

                Logger.WriteEvent("Database verification of {0} returned {1}.", componentInfo.ComponentName, ErrToString(verifyRetVal));

                // Time to clean up
                // Remove volume mount points
                vutil.RemoveVolumeMountPoints(volumeMountPoints);
                // Nulled so that an exception from the rescan below does not make the catch block
                // remove the mount points a second time.
                volumeMountPoints = null;

                // Re-scan to make sure the image driver tossed the volumes
                vutil.Rescan();
                if (verifyRetVal == 0)
                {	
					return VerificationStatus.Success;
				}
            }
            catch (System.Exception exp)
            {
                Logger.WriteEventError("Verification process failed, exeception error {0}", exp.ToString());
                // volumeMountPoints is non-null only between GetVolumeMountPoints and the cleanup
                // above, so this cleanup runs only for exceptions in that window; errors during
                // cleanup are logged and not rethrown.
                if (volumeMountPoints != null && vutil != null)
                {
                    try
                    {
                        vutil.RemoveVolumeMountPoints(volumeMountPoints);
                        vutil.Rescan();
                    }
                    catch (Exception cleanup_exp)
                    {
                        Logger.WriteLogDebug(cleanup_exp.ToString());
                    }
                }
            }
            return VerificationStatus.Failed;
        }

        /// <summary>
        /// Produces "'name' [code]" for the listed codes. Any other code is shown as hexadecimal
        /// two's complement, so -1 gives "'Error Code 0xffffffff' [-1]".
        /// </summary>
        private static string ErrToString(int retVal)
        {
            string error = string.Empty;

            // These definitions are from ExBasCli/Server/ntsconst.src and store/inc/jetevent.h
            switch (retVal)
            {
                case 0:
                    error = "Success";
                    break;

                case -1003:
                    error = "Invalid Parameter";
                    break;

                case -1011:
                    error = "Out Of Memory";
                    break;

                case -1018:
                    error = "Read Verify Failure";
                    break;

                case -1032:
                    error = "Access Denied";
                    break;

                case -1059:
                    error = "Too Many Active Users";
                    break;

                case -1206:
                    error = "Database Corruption";
                    break;

                case -1213:
                    error = "The process has already been initialized to validate databases with a different page size";
                    break;

                case -106:
                    error = "Task Dropped";
                    break;

                case -543:
                    error = "Required Log Files Missing";
                    break;

                default:
                    error = string.Format("Error Code 0x{0:x}", retVal);
                    break;
            }

            return string.Format("'{0}' [{1}]", error, retVal);
        }
    }
}
