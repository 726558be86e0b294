/*
 * Keeps a single process-wide cache of what the server named by ServerHostName reports: volumes,
 * extensions, per-extension component info, backup sets and restore points, async processes and a
 * version summary. It raises change events whenever a fresh fetch differs from the cached copy.
 * The private constructor starts a background thread whose polling loop launches BackgroundWorkers
 * whenever a data type's time since its last update exceeds its entry in updateIntervals. Each
 * worker checks the heartbeat through TestServer before fetching, and versioned data is refetched
 * only for types whose counters changed in the server's summary string. Public getters block in
 * WaitUntilReady until isReady is set, which ServerNameChanged does after clearing every cache and
 * reloading for the new host; stopPolling and shouldWaitForReady gate the loop and the waiting
 * callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Galnoren.Common.Logging;
using ReplayManagerAPI;
using ReplayManagerAPI.Exceptions;
using ReplayManagerAPI.Extension;
using ReplayManagerAPI.Server;
using System.Net;
using System.Security;
using System.Runtime.InteropServices;
using System.Collections.Concurrent;
using System.Security.Principal;
using ReplayManagerCommon.Utils;
using ReplayManagerExplorer.Extensions.Common;
using System.ComponentModel;
using ReplayManagerExplorer.Util;

namespace ReplayManagerExplorer
{
    /// <summary>
    /// Singleton reached through GetInstance; every cache below is shared by the polling thread,
    /// thread-pool jobs queued by the ForceUpdate and CheckForUpdates methods, and UI callers, so
    /// each cache has its own ReaderWriterLockSlim.
    /// </summary>
    public sealed class RMGlobalDataSource : Extensions.Common.IRMGlobalDataSource
    {
        #region Enum
        /// <summary>
        /// Keys for update intervals, last-update timestamps and the parsed version summary.
        /// GetVersionInfo accepts a summary token only if Enum.IsDefined finds its exact,
        /// case-sensitive name here, so renaming a member changes which server counters are
        /// recognized.
        /// </summary>
        internal enum UpdateTypeEnum : int
        {
            BackupSet,
            RestorePoint,
            VolumeInfo,
            ExtensionInfo,
            VersionInfo,
            /// <summary>
            /// The six Async members are translated to ProcessQueueType values by
            /// UpdateAsyncList(UpdateTypeEnum, object); AsyncAll maps to a null queue, meaning
            /// every queue at once.
            /// </summary>
            AsyncAll,
            AsyncBackupJobs,
            AsyncTasks,
            AsyncNone,
            AsyncUndefined,
            AsyncOther,
            RmsHostVersion,
            Ping,
            /// <summary>
            /// The three Ext members are timestamped per extension name; SetTimeOfLastUpdate and
            /// GetTimeSinceLastUpdate throw ArgumentNullException if they are used without a name.
            /// </summary>
            ExtBackupSets,
            ExtRestorePoints,
            ExtComponentInfo
        }
        #endregion
        #region Variables
        /// <summary>
        /// Eagerly created, so the constructor, and with it the polling thread, starts the first
        /// time the class is touched.
        /// </summary>
        private static readonly RMGlobalDataSource _instance = new RMGlobalDataSource();
        /// <summary>
        /// Seconds between real pings in TestServer; calls inside this window return the cached
        /// pingState. Set by ResetTimings, independent of updateIntervals[Ping].
        /// </summary>
        private int pingInterval;
        /// <summary>
        /// Length of the ping run that ended at the last state change; written in TestServer and
        /// reset by ServerNameChanged.
        /// </summary>
        private long previousPingCount = 0;
        /// <summary>
        /// Number of pings with the same result since the last state change; reset to 0 on every
        /// change, so the first ping of a new state counts as 0.
        /// </summary>
        private long currentPingCount = 0;
        /// <summary>
        /// Counts TestServer calls answered from the cached state instead of a real ping.
        /// </summary>
        private long savedPings = 0;
        /// <summary>
        /// Last heartbeat result; exposed through IsServerAvailable and returned by TestServer
        /// between pings. ServerNameChanged does not reset it.
        /// </summary>
        private Boolean pingState = false;
        /// <summary>
        /// A heartbeat failure needs currentPingCount above this value, that is, at least six
        /// further failed pings after the ping that switched the state to false.
        /// </summary>
        private long pingsBeforeFailure = 5;
        /// <summary>
        /// MinValue makes the first TestServer call ping at once, because the elapsed time is then
        /// far above pingInterval.
        /// </summary>
        private DateTime timeOfLastPing = DateTime.MinValue;
        /// <summary>
        /// Time of the last switch of pingState; TestServer waits 180 seconds past it before
        /// raising HeartbeatFailure.
        /// </summary>
        private DateTime timeOfPingStateChange = DateTime.MinValue;
        /// <summary>
        /// Its write lock lets only one thread ping at a time; others wait up to one second in
        /// TestServer and then fall back to the cached state.
        /// </summary>
        private ReaderWriterLockSlim lockPing = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion); 

        /// <summary>
        /// Gate for external callers: WaitUntilReady blocks on it, the worker DoWork methods return
        /// at once when it is false, and the On* event raisers stay silent while it is false.
        /// </summary>
        private volatile Boolean isReady = false;
        /// <summary>
        /// When true, the polling loop starts no workers and SpinAndSleep returns early;
        /// ServerNameChanged and the authorization handler set it while they rebuild state.
        /// </summary>
        private volatile Boolean stopPolling = false;
        /// <summary>
        /// Tells WaitUntilReady whether a reload is in progress; if it is false while isReady is
        /// false, waiting callers give up at once instead of sleeping for the whole timeout.
        /// </summary>
        private volatile Boolean shouldWaitForReady = false;
        /// <summary>
        /// Runs StartPollingLoop for the life of the process; marked background in the constructor
        /// so it does not keep the process alive.
        /// </summary>
        private Thread pollingThread;

        /// <summary>
        /// Guards _volumeInfo; UpdateVolumeInfo holds its upgradeable read lock across the network
        /// fetch, so only one volume refresh runs at a time.
        /// </summary>
        private ReaderWriterLockSlim lockVolume = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
        /// <summary>
        /// Guards _extensionList; UpdateExtensionList holds its upgradeable read lock for the whole
        /// diff-and-load pass.
        /// </summary>
        private ReaderWriterLockSlim lockExtensionList = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
        /// <summary>
        /// Guards diffs against _asyncList; UpdateAsyncList holds its upgradeable lock so queue
        /// refreshes do not interleave.
        /// </summary>
        private ReaderWriterLockSlim lockAsync = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
        /// <summary>
        /// Guards adding and removing per-extension entries in lockDictionaryLists and the three
        /// per-extension dictionaries.
        /// </summary>
        private ReaderWriterLockSlim lockDictionaries = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
        /// <summary>
        /// One lock per extension name, created lazily by GetLockExtension; it guards that
        /// extension's slots in the three per-extension dictionaries.
        /// </summary>
        private ConcurrentDictionary<string, ReaderWriterLockSlim> lockDictionaryLists = new ConcurrentDictionary<string, ReaderWriterLockSlim>();
        /// <summary>
        /// Taken only by ForceRecheckOfAllData and ServerNameChanged when clearing _lastUpdates;
        /// other reads and writes of _lastUpdates go straight through the ConcurrentDictionary.
        /// </summary>
        private ReaderWriterLockSlim lockLastUpdate = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
        /// <summary>
        /// Guards _currentVersionInfo through the CurrentVersionInfo property.
        /// </summary>
        private ReaderWriterLockSlim lockCurrentVersionInfo = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
        /// <summary>
        /// Held by the authorization-expired handler so overlapping expiry notifications do not
        /// reauthenticate in parallel.
        /// </summary>
        private ReaderWriterLockSlim lockAuthenticationExpired = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
        /// <summary>
        /// Cached volumes, kept sorted by Device so CheckVolumeInfo can compare item by item.
        /// </summary>
        private List<RMVolumeInfo> _volumeInfo = new List<RMVolumeInfo>();
        /// <summary>
        /// Cached extensions, kept in SortExtensions order.
        /// </summary>
        private List<RMExtension> _extensionList = new List<RMExtension>();
        /// <summary>
        /// Async processes keyed by AsyncID; only an unfiltered, id-less UpdateAsyncList removes
        /// entries.
        /// </summary>
        private ConcurrentDictionary<ulong, AsyncProcess> _asyncList = new ConcurrentDictionary<ulong, AsyncProcess>();
        /// <summary>
        /// For these three dictionaries a present key with a null value means the extension is
        /// known but its data has not been loaded yet; GetLockExtension creates such null slots.
        /// </summary>
        private ConcurrentDictionary<string, List<RMComponentInfo>> _componentInfoDictionary = new ConcurrentDictionary<string, List<RMComponentInfo>>();
        private ConcurrentDictionary<string, List<RMBackupSet>> _backupSetsDictionary = new ConcurrentDictionary<string, List<RMBackupSet>>();
        private ConcurrentDictionary<string, List<RMRestorePoint>> _restorePointsDictionary = new ConcurrentDictionary<string, List<RMRestorePoint>>();
        /// <summary>
        /// Last successful update per (type, extension name or null); a missing key reads as
        /// TimeSpan.MaxValue, so that type is refetched on the next loop pass.
        /// </summary>
        private ConcurrentDictionary<KeyValuePair<UpdateTypeEnum, string>, DateTime> _lastUpdates = new ConcurrentDictionary<KeyValuePair<UpdateTypeEnum, string>, DateTime>();
        /// <summary>
        /// Counters from the last parsed version summary; CompareAndSaveVersionInfo diffs new
        /// summaries against it to decide what to refetch.
        /// </summary>
        private ConcurrentDictionary<UpdateTypeEnum, UInt64> _currentVersionInfo = new ConcurrentDictionary<UpdateTypeEnum, UInt64>();

        /// <summary>
        /// Seconds per UpdateTypeEnum value; IsUpdateNeeded indexes it directly, which works only
        /// because ResetTimings fills every enum value.
        /// </summary>
        private ConcurrentDictionary<UpdateTypeEnum, float> updateIntervals = new ConcurrentDictionary<UpdateTypeEnum, float>();
        /// <summary>
        /// Stored credentials per host, compared case-insensitively; the user name or the password
        /// may be null when SetAuthentication(host) was used.
        /// </summary>
        private ConcurrentDictionary<string, KeyValuePair<string, SecureString>> authenticationDictionary = new ConcurrentDictionary<string, KeyValuePair<string, SecureString>> (StringComparer.InvariantCultureIgnoreCase);
        #endregion

        #region Constructor
        /// <summary>
        /// Order matters: the binding callback and the expiry handler are wired and intervals are
        /// filled before the polling thread starts and can read updateIntervals.
        /// </summary>
        private RMGlobalDataSource()
        {
            ReplayManagerService.AdjustBindingCallback = RmApiUtil.AdjustBindingPerUser;
            ReplayManagerService.AuthorizationExpired += ReplayManagerService_AuthorizationExpired;
            ResetTimings();
            pollingThread = new Thread(StartPollingLoop);
            pollingThread.IsBackground = true;
            pollingThread.Start();
        }

        /// <summary>
        /// Runs when the service reports expired authorization: it stops polling, first tries the
        /// current context's credentials, then stored credentials, and asks the user through
        /// AuthenicationCredentialsNeeded only if both fail.
        /// </summary>
        private void ReplayManagerService_AuthorizationExpired(Object sender, AuthorizationExpiredEventArgs e)
        {
            // A second notification that cannot get the lock within 100 ms returns without setting
            // e.Handled, leaving it to whichever thread holds the lock.
            if (!lockAuthenticationExpired.TryEnterWriteLock(100))
            {
                return; // someone else is checking
            }
            try
            {
                // Clearing isReady first makes external getters block in WaitUntilReady while
                // credentials are being checked.
                stopPolling = true;     // stop polling for data
                isReady = false;        // block external calls
                // With no server selected there is nothing to reauthenticate; clearing
                // shouldWaitForReady makes waiting callers return false at once, while isReady
                // stays false and stopPolling stays true.
                if(String.IsNullOrEmpty(ServerHostName))
                {
                    shouldWaitForReady = false;
                    return;
                }
                shouldWaitForReady = true; // external calls will be waiting

                // VersionGet (using default creds of current context)
                try
                {
                    // A plain version request acts as the probe: if it succeeds without new
                    // credentials, state is restored and no login is attempted.
                    RMVersion.Get(ServerHostName);
                    stopPolling = false;
                    isReady = true;
                    e.Handled = true; // so we don't pester the user with login attempts
                    return; //great!  the server is cool with the logged in creds
                }
                catch (Exception ex)
                {
                    Logger.WriteLogDebug("RMSVersion.Get: {0:s}", ex.Message);
                    // just a test, this failure is OK and expected
                }

                // reauthenticate (using stored creds of previous login attempt)
                if (!ReAuthenticate())
                {
                    // clear out the 'current user' cache
                    try 
                    { 
                        // Drops the cached credentials after ReAuthenticate fails, so the next
                        // ReAuthenticate for this host authenticates with null credentials instead
                        // of replaying the rejected ones.
                        authenticationDictionary.Remove(ServerHostName); 
                    } 
                    catch(Exception ex) 
                    { 
                        Logger.WriteLogDebug("authenticationDictionary.Remove: {0:s}",ex.Message); 
                    }
                    // Raised on this thread while lockAuthenticationExpired is still held, so
                    // handlers that prompt the user delay the release of the lock.
                    OnAuthenicationCredentialsNeeded();
                }

                // Polling and external calls resume even when ReAuthenticate failed; later fetches
                // then fail until SetAuthentication stores working credentials.
                stopPolling = false;    // allow polling
                isReady = true;         // allow external calls
                e.Handled = true;       // so we don't pester the user with login attempts
            }
            catch
            {
                // On any exception the flags set at the top are left as they are: isReady false
                // and stopPolling true.
                OnAuthenicationCredentialsNeeded();
            }
            finally
            {
                // Released in finally so a failure in this handler cannot block later expiry
                // notifications.
                lockAuthenticationExpired.ExitWriteLock();
            }
        }

        /// <summary>
        /// Every enum value first gets 600 seconds, so IsUpdateNeeded never meets a missing key,
        /// and selected types are then shortened or lengthened; for example VersionInfo is checked
        /// every 5 seconds but ExtensionInfo only every 3600.
        /// </summary>
        private void ResetTimings()
        {
            // Default polling interval is once every 10 minutes
            foreach (UpdateTypeEnum i in Enum.GetValues(typeof(UpdateTypeEnum)))
            {
                // Loop over Enum.GetValues covers members added later, giving them the 10-minute
                // default.
                updateIntervals[i] = 600; //10 minutes
            }
            

            // don't check for new async processes more than every 5 minutes
            // this is user controllable with the 'view all jobs' button
            updateIntervals[UpdateTypeEnum.AsyncAll] = 300;

            // check for new versions frequently
            updateIntervals[UpdateTypeEnum.VersionInfo] = 5;

            // check for new volumes and extensions less frequently
            updateIntervals[UpdateTypeEnum.VolumeInfo] = 600;
            // ExtComponentInfo is timestamped per extension, so each extension is refetched 600
            // seconds after its own last component update.
            updateIntervals[UpdateTypeEnum.ExtComponentInfo] = 600;
            updateIntervals[UpdateTypeEnum.ExtensionInfo] = 3600;
            updateIntervals[UpdateTypeEnum.RmsHostVersion] = 3600;

            // check heartbeat less frequently
            updateIntervals[UpdateTypeEnum.Ping] = 10;
            // TestServer uses this field, not updateIntervals[Ping], to space real pings.
            pingInterval = 10;
            try
            {
                // Reading ServerHostName can itself clear isReady and set stopPolling when no
                // server is selected.
                String serverName = ServerHostName;
                if (!String.IsNullOrEmpty(serverName))
                {
                    // Compares the DNS host name of the selected server with the one for the local
                    // machine name; a match shortens the version check to 1 second.
                    System.Net.IPHostEntry remoteServerIP = System.Net.Dns.GetHostEntry(serverName);
                    System.Net.IPHostEntry localServerIP = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());
                    if (remoteServerIP != null && remoteServerIP.HostName == localServerIP.HostName)
                    {
                        updateIntervals[UpdateTypeEnum.VersionInfo] = 1; // check version every 1 second on a local server
                    }
                }
            }
            catch (Exception ex)
            {
                // DNS failures are logged and leave the 5-second version interval.
                Logger.WriteLogDebug("DNS Lookup: {0:s}", ex.Message);
                //a test, it's fine
            }
        }
        #endregion

        #region Login

        /// <summary>
        /// The one instance; the constructor is private.
        /// </summary>
        public static RMGlobalDataSource GetInstance()
        {
            return _instance;
        }

        /// <summary>
        /// Try to authenticate (logout and login) with the RMS host for the currently selected server
        /// </summary>
        /// <returns></returns>
        public Boolean ReAuthenticate()
        {
            // Uses the currently selected server; see ReAuthenticate(String) for the order of
            // attempts.
            return ReAuthenticate(ServerHostName);
        }

        /// <summary>
        /// Try to authenticate (logout and login) with the RMS host for the specified server
        /// </summary>
        /// <param name="hostName"></param>
        /// <returns></returns>
        public Boolean ReAuthenticate(String hostName)
        {
            // Both stay null unless stored credentials exist, in which case Authenticate below is
            // called with null user name and password.
            String userName = null;
            String password = null;

            try
            {
                // if we have credentials to use, try those first
                if (authenticationDictionary.ContainsKey(hostName))
                {
                    // Reads the stored pair; the key is compared case-insensitively, so any casing
                    // of the host finds it.
                    KeyValuePair<string, SecureString> kvp = authenticationDictionary[hostName];
                    userName = kvp.Key;
                    // Turns the SecureString into a managed string because Authenticate takes a
                    // plain password; the managed copy is not zeroed after use.
                    password = ConvertToUnsecureString(kvp.Value);
                    // attempt the stored credentials
                    try
                    {
                        // Tests whether the session already works before logging in again; success
                        // caches the version and returns true without calling Authenticate.
                        RMVersion result = RMVersion.Get(hostName);
                        RmsVersionInfo = result;
                        return true; // success, no further work is needed
                    }
                    catch (RMCredentialsRequiredException)
                    {
                        // this was denied, fall out and try to  ReplayManagerService.Authenticate(..)
                    }
                    catch (RMAuthorizationFailedException)
                    {
                        // this was denied, fall out and try to  ReplayManagerService.Authenticate(..)
                    }
                }
                

                // if we got this far, the credentials are bad or don't exist

                // try to authenticate, possibly without credentials
                try
                {
                    // Logs in with the stored user and password, or with nulls when none are
                    // stored, then refreshes RmsVersionInfo on a thread-pool job so this call does
                    // not wait for it.
                    ReplayManagerService.Authenticate(hostName, userName, password, ReplayManagerServiceHostType.Unknown, true);
                    Logger.WriteLog("Server [{0}] had to be reauthenticated with user [{1}]",hostName,userName);
                    UpdateRmsVersionInfo(false, true);
                    return true;
                }
                catch (RMCredentialsRequiredException)
                {
                }
                // Reached when Authenticate throws RMCredentialsRequiredException: the server
                // wants credentials that are not available here.
                return false;
            }
            catch (RMAuthorizationFailedException)
            {
                // An RMAuthorizationFailedException from Authenticate lands in this outer catch;
                // the log names the stored user, or the current Windows identity when no user name
                // was stored.
                if (String.IsNullOrEmpty(userName))
                {
                    String currentUser;
                    try
                    {
                        // WindowsIdentity.GetCurrent reports the identity of the calling thread,
                        // which is the one used when no user name is passed.
                        currentUser = WindowsIdentity.GetCurrent().Name.ToString();
                    }
                    catch (Exception e)
                    {
                        Logger.WriteLog("Error getting current user name: {0}", e);
                        // Placeholder so the log line is still written when the identity cannot be
                        // read.
                        currentUser = "???" ;
                            
                    }
                    Logger.WriteLog("Authorization failed on host '{0}' with current user '{1}'", hostName,currentUser);
                }
                else
                {
                    Logger.WriteLog("Authorization failed on host '{0}' with user '{1}'", hostName, userName);
                }
                return false;
            }
        }

        /// <summary>
        ///  Logout the current connection to the current server
        /// </summary>
        public void DisconnectServer()
        {
            // Logs out only when the service has a connection for this host and then forgets its
            // stored credentials; every exception is swallowed, so a failed logout gives no sign
            // to the caller.
            try
            {
                ReplayManagerService rmService1 = ReplayManagerService.GetService(ServerHostName);
                if (rmService1 != null)
                {
                    Logger.WriteLog(String.Format("Logging out of existing connection to {0}", ServerHostName));
                    rmService1.Logout();
                    RemoveAuthentication(ServerHostName);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        ///  Logout from all server connections
        /// </summary>
        public void DisconnectAllServers()
        {
            try
            {
                // One try wraps the whole loop, so an exception on one connection skips the
                // logouts of the connections after it.
                List<String> connections = ReplayManagerService.GetConnections();
                for (int i = 0; i < connections.Count; i++)
                {
                    ReplayManagerService rmService1 = ReplayManagerService.GetService(connections[i]);
                    if (rmService1 != null)
                    {
                        Logger.WriteLog(String.Format("Logging out of existing connection to {0}", connections[i]));
                        rmService1.Logout();
                        RemoveAuthentication(connections[i]);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Store the credentials to use when reconnecting to the specified host.  This does not blank out a previous entry.
        /// </summary>
        /// <param name="host"></param>
        /// <returns></returns>
        public Boolean SetAuthentication(String host)
        {
            // Stores a null user and password, so later reauthentication uses the current
            // context's identity.
            return SetAuthentication(host, null, null);
        }

        /// <summary>
        /// Store the credentials to use when reconnecting to the specified host.  This does not blank out a previous entry.
        /// </summary>
        /// <param name="host"></param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public Boolean SetAuthentication(String host, String userName, SecureString password)
        {
            // A null or empty host throws NullReferenceException rather than ArgumentException.
            if (String.IsNullOrEmpty(host))
            {
                throw new NullReferenceException("host");
            }

            try
            {
                // The entry is written before the test and kept even when ReAuthenticate returns
                // false; any exception from ReAuthenticate is swallowed and reported as false.
                authenticationDictionary[host] = new KeyValuePair<String,SecureString>(userName, password);
                return ReAuthenticate(host);
            }
            catch
            {

            }
            return false;
        }

        /// <summary>
        /// Remove the stored credentials for a host
        /// </summary>
        /// <param name="host"></param>
        public void RemoveAuthentication(String host)
        {
            // ContainsKey throws ArgumentNullException on a null host, since ConcurrentDictionary
            // does not accept null keys.
            if (authenticationDictionary.ContainsKey(host))
            {
                authenticationDictionary.Remove(host);
            }
        }

        /// <summary>
        /// Convert SecureString to a normal string
        /// </summary>
        /// <param name="securePassword"></param>
        /// <returns></returns>
        public static String ConvertToUnsecureString(SecureString securePassword)
        {
            // Null passes through, which ReAuthenticate relies on for entries stored without a
            // password.
            if (securePassword == null)
            {
                return null;
            }
            IntPtr unmanagedString = IntPtr.Zero;
            try
            {
                // The unmanaged Unicode copy is zeroed and freed in finally, but the returned
                // managed string stays in memory until collected.
                unmanagedString = Marshal.SecureStringToGlobalAllocUnicode(securePassword);
                return Marshal.PtrToStringUni(unmanagedString);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(unmanagedString);
            }
        }

        /// <summary>
        /// Convert a string to a SecureString
        /// </summary>
        /// <param name="password"></param>
        /// <returns></returns>
        public static SecureString ConvertToSecureString(String password)
        {
            if (password == null)
            {
                return null;
            }

            // Builds the SecureString one character at a time; an empty input gives an empty
            // SecureString, a null input gives null.
            SecureString securePassword = new SecureString();
            foreach (char c in password)
            {
                securePassword.AppendChar(c);
            }

            // MakeReadOnly makes further AppendChar calls throw, so the stored password cannot be
            // changed through this reference.
            securePassword.MakeReadOnly();
            return securePassword; 
        }
        #endregion

        #region Data Retrieval and Sufficiency
        /// <summary>
        /// The key pairs the type with extName as given; for non-extension types the overloads pass
        /// null, so they all share one key per type.
        /// </summary>
        private void SetTimeOfLastUpdate(UpdateTypeEnum dataType, String extName, DateTime dt)
        {
            // check to make sure the required parameter is provided when searching for extension specific data
            switch (dataType)
            {
                case UpdateTypeEnum.ExtBackupSets:
                case UpdateTypeEnum.ExtRestorePoints:
                case UpdateTypeEnum.ExtComponentInfo:
                    if (String.IsNullOrEmpty(extName))
                    {
                        throw new ArgumentNullException("extName", "An extension name is required for that data type.");
                    }
                    break;
                default:
                    break;
            }
            KeyValuePair<UpdateTypeEnum, string> key = GetUpdateKey(dataType, extName);
            // Overwrites any earlier timestamp, so only the latest success counts.
            _lastUpdates[key] = dt;
        }

        private void SetTimeOfLastUpdate(UpdateTypeEnum dataType, DateTime dt)
        {
            SetTimeOfLastUpdate(dataType, null, dt);
        }

        private void SetTimeOfLastUpdate(UpdateTypeEnum dataType, String extName)
        {
            SetTimeOfLastUpdate(dataType, extName, DateTime.Now);
        }

        private void SetTimeOfLastUpdate(UpdateTypeEnum dataType)
        {
            SetTimeOfLastUpdate(dataType, null, DateTime.Now);
        }

        /// <summary>
        /// Returns the age of the last update for the (type, name) key, or TimeSpan.MaxValue when
        /// none was recorded, which makes IsUpdateNeeded true for that key.
        /// </summary>
        private TimeSpan GetTimeSinceLastUpdate(UpdateTypeEnum dataType, String extName)
        {
            // check to make sure the required parameter is provided when searching for extension specific data
            switch (dataType)
            {
                case UpdateTypeEnum.ExtBackupSets:
                case UpdateTypeEnum.ExtRestorePoints:
                case UpdateTypeEnum.ExtComponentInfo:
                    if (String.IsNullOrEmpty(extName))
                    {
                        throw new ArgumentNullException("extName", "An extension name is required for that data type.");
                    }
                    break;
                default:
                    break;
            }

            KeyValuePair<UpdateTypeEnum, string> key = GetUpdateKey(dataType, extName);
            TimeSpan ts = TimeSpan.MaxValue;
            if (_lastUpdates.ContainsKey(key))
            {
                // DateTime.Now is local time, so ages are measured on the local clock.
                ts = (DateTime.Now - _lastUpdates[key]);
            }
            return ts;
        }
        private TimeSpan GetTimeSinceLastUpdate(UpdateTypeEnum dataType)
        {
            return GetTimeSinceLastUpdate(dataType, null);
        }

        /// <summary>
        /// Two keys with the same type and equal name compare equal under the struct's default
        /// field equality, which is what the dictionary lookups rely on.
        /// </summary>
        private static KeyValuePair<UpdateTypeEnum, string> GetUpdateKey(UpdateTypeEnum dataType, String extName)
        {
            return new KeyValuePair<UpdateTypeEnum, string>(dataType, extName);
        }

        /// <summary>
        ///  Get the ReaderWriterLockSlim for an extension (also creates a new extension entry)
        /// </summary>
        /// <param name="extensionName"></param>
        /// <returns></returns>
        private ReaderWriterLockSlim GetLockExtension(String extensionName)
        {
            // Only one thread at a time can hold the upgradeable lock, so creating a new extension
            // entry cannot race. SupportsRecursion lets UpdateExtensionList and ServerNameChanged
            // call this while already holding the write lock on lockDictionaries.
            using (new ReplayManagerExplorer.Util.ReaderWriterLockSlimExtension.UpgradeableReadLockHelper(lockDictionaries))
            {
                if (!lockDictionaryLists.ContainsKey(extensionName))
                {
                    using (new ReplayManagerExplorer.Util.ReaderWriterLockSlimExtension.WriteLockHelper(lockDictionaries))
                    {
                        lockDictionaryLists[extensionName] = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
                        // Every lookup of an unknown name, including reads through the NoWait
                        // getters and IsComponentDataReady, creates these null slots as a side
                        // effect.
                        _componentInfoDictionary[extensionName] = null;
                        _backupSetsDictionary[extensionName] = null;
                        _restorePointsDictionary[extensionName] = null;
                    }
                }
                // The indexer cannot throw here because the entry was just created or already
                // existed while the lock was held.
                return lockDictionaryLists[extensionName];
            }
        }

        /// <summary>
        /// waits for up to one minute for data to become available.  return false if data never became available.
        /// </summary>
        /// <returns></returns>
        private Boolean WaitUntilReady(TimeSpan timeout)
        {
            // Fast path for the normal case: no timing or sleeping once data is loaded.
            if (isReady)
            {
                return true; //no waiting needed
            }

            // we might still not be ready if we're still initializing
            // usually this only happens several seconds after the tool starts up, 
            // but if we've swapped servers or sitting there with no data, we might need to wait here
            // because it's restarting the whole polling process.
            
            DateTime waitUntil = DateTime.Now.Add(timeout);

            // Polls about every millisecond until ready, until the timeout passes, or until
            // shouldWaitForReady says no reload is coming.
            while (DateTime.Now < waitUntil)
            {
                if (isReady)
                {
                    return true;
                }
                // Without a reload in progress, such as when no server is selected, waiting the
                // full minute would only stall the UI.
                if (!shouldWaitForReady)
                {
                    return false;
                }
                Thread.Sleep(1);
            }
            if (!isReady)
            {
                // Logged only when the wait ran out; the final isReady read covers a switch that
                // happened right at the deadline.
                Logger.WriteLog(String.Format("Timeout after {0:0.000} seconds.", timeout.TotalSeconds));
            }
            return isReady;
        }

        private Boolean WaitUntilReady()
        {
            // Default wait of one minute, used by the public getters such as VolumeInfo and
            // GetBackupSets.
            return WaitUntilReady(new TimeSpan(0,1,0));
        }

        private void PrintTimingInfo(System.Diagnostics.Stopwatch sw, params string[] args)
        {
        }

        /// <summary>
        /// Clearing all timestamps makes every IsUpdateNeeded true, so the next polling pass
        /// refetches every type for every extension.
        /// </summary>
        internal void ForceRecheckOfAllData()
        {
            using (new ReaderWriterLockSlimExtension.WriteLockHelper(lockLastUpdate))
            {
            _lastUpdates.Clear();
            }
        }

        private static void SafeSetEventWaitHandle(EventWaitHandle ewh)
        {
            // Lets callers pass stateInfo as EventWaitHandle without checking; a null handle, from
            // a ForceUpdate call with no wait handle, is simply skipped.
            if (ewh == null)
            {
                return;
            }
            try
            {
                // Skips handles whose SafeWaitHandle is closed; any exception from Set is
                // swallowed, so the finally blocks that call this never throw from here.
                if (ewh.SafeWaitHandle == null || ewh.SafeWaitHandle.IsClosed)
                {
                    return;
                }
                ewh.Set();
            }
            catch
            {
                // process was done with the ref to ewh
            }
        }

        #region Data Sufficiency
        /// <summary>
        /// Check the newData to see if it differs from the internally stored data.
        /// Returns true if the internal cache needs to be updated with the newData
        /// </summary>
        /// <param name="newDataItems"></param>
        /// <returns></returns>
        private Boolean CheckVolumeInfo(IList<RMVolumeInfo> newDataItems)
        {
            // GetVolumeInfoNoWait takes a read lock on lockVolume; the VolumeInfo setter calls
            // this while holding the write lock, which the recursive lock permits.
            IList<RMVolumeInfo> currentDataItems = null;
            currentDataItems = GetVolumeInfoNoWait();

            // The cached list is already sorted by Device on store, so sorting the new list the
            // same way lets the two be compared position by position.
            List<RMVolumeInfo> newDataItemsSorted = SortVolumeInfo(newDataItems);

            // fast checks (does all that is necessary for a fast return)
            // assumes the incoming data set newDataItems is natively sorted, 
            // and I've sorted my current set so I can do a 1-1 for loop
            if (currentDataItems.Count != newDataItemsSorted.Count)
            {
                // Different lengths mean a change without checking fields.
                return true;
            }

            // slow checks (checks property by property to see if it differs)
            if (CheckVolumeInfo(newDataItemsSorted, currentDataItems))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Check each volumeInfo to see if its properties differ.  
        /// </summary>
        /// <param name="volumeInfo1"></param>
        /// <param name="volumeInfo2"></param>
        /// <returns></returns>
        private Boolean CheckVolumeInfo(IList<RMVolumeInfo> volumeInfo1, IList<RMVolumeInfo> volumeInfo2)
        {
            // Compares position by position, so both lists must be in the same order; it returns
            // true when they differ, not when they match.
            if (volumeInfo1.Count != volumeInfo2.Count)
            {
                return true;
            }
            for (int i = 0; i < volumeInfo1.Count; i++)
            {
                // Only these fields are compared, so a change in any other RMVolumeInfo property
                // does not refresh the cache or raise VolumeInfoChanged.
                if (volumeInfo2[i].Device != volumeInfo1[i].Device ||
                    volumeInfo2[i].DiskInfo != volumeInfo1[i].DiskInfo ||
                    volumeInfo2[i].IsClusterSharedVolume != volumeInfo1[i].IsClusterSharedVolume ||
                    volumeInfo2[i].IsClusterSharedVolumeLocalOwned != volumeInfo1[i].IsClusterSharedVolumeLocalOwned ||
                    volumeInfo2[i].IsExposedShadow != volumeInfo1[i].IsExposedShadow ||
                    volumeInfo2[i].Label != volumeInfo1[i].Label ||
                    volumeInfo2[i].MountPoint != volumeInfo1[i].MountPoint ||
                    volumeInfo2[i].FileSystem != volumeInfo1[i].FileSystem
                    )
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Check the newData to see if it differs from the internally stored data.
        /// Returns true if the internal cache needs to be updated with the newData
        /// </summary>
        /// <param name="newDataItems"></param>
        /// <returns></returns>
        private Boolean CheckExtensions(IList<RMExtension> newDataItems)
        {
            IList<RMExtension> currentDataItems = null;
            // The cached list is kept in SortExtensions order, and the new list is put in the same
            // order for the position-by-position comparison.
            currentDataItems = GetExtensionListNoWait();

            List<RMExtension> newDataItemsSorted = SortExtensions(newDataItems);


            // fast checks (does all that is necessary for a fast return)
            // assumes the incoming data set newDataItems is natively sorted, 
            // and I've sorted my current set so I can do a 1-1 for loop
            if (currentDataItems.Count != newDataItemsSorted.Count)
            {
                return true;
            }

            // slow checks (checks property by property to see if it differs)
            for (int i = 0; i < newDataItemsSorted.Count; i++)
            {
                // Only Name and Description count; other changed fields do not update the cached
                // list.
                if (currentDataItems[i].Description != newDataItemsSorted[i].Description ||
                    currentDataItems[i].Name != newDataItemsSorted[i].Name)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Check the newData to see if it differs from the internally stored data.
        /// Returns true if the internal cache needs to be updated with the newData
        /// </summary>
        /// <param name="extensionName"></param>
        /// <param name="newDataItems"></param>
        /// <returns></returns>
        private Boolean CheckBackupSet(String extensionName, IList<RMBackupSet> newDataItems)
        {
            IList<RMBackupSet> currentDataItems = null;
            // For a not-yet-loaded extension this returns an empty list, so an empty server result
            // gives 0 == 0, no change is reported, and the slot stays null.
            currentDataItems = GetBackupSetsNoWait(extensionName);

            // RMBackupSetSorter with "BackupID" must give the same order as the one used when the
            // list was stored by SetBackupSets, or equal lists would look different.
            List<RMBackupSet> newDataItemsSorted = SortBackupSet(newDataItems);


            // fast checks (does all that is necessary for a fast return)
            // assumes the incoming data set newDataItems is natively sorted, 
            // and I've sorted my current set so I can do a 1-1 for loop
            if (currentDataItems.Count != newDataItemsSorted.Count)
            {
                return true;
            }

            // slow checks (checks property by property to see if it differs)
            for (int i = 0; i < newDataItemsSorted.Count; i++)
            {
                // Each field uses !=, which compares references for reference-typed properties
                // unless their type overloads the operator.
                if (currentDataItems[i].BackupSetID != newDataItemsSorted[i].BackupSetID ||
                    currentDataItems[i].BackupSubject != newDataItemsSorted[i].BackupSubject ||
                    currentDataItems[i].SnapshotType != newDataItemsSorted[i].SnapshotType ||
                    currentDataItems[i].BackupType != newDataItemsSorted[i].BackupType ||
                    currentDataItems[i].TimeCreated != newDataItemsSorted[i].TimeCreated ||
                    currentDataItems[i].LastRun != newDataItemsSorted[i].LastRun ||
                    currentDataItems[i].LastSuccessfulRun != newDataItemsSorted[i].LastSuccessfulRun ||
                    currentDataItems[i].RetentionDays != newDataItemsSorted[i].RetentionDays ||
                    currentDataItems[i].RetentionSets != newDataItemsSorted[i].RetentionSets ||
                    currentDataItems[i].ScheduleState != newDataItemsSorted[i].ScheduleState ||
                    currentDataItems[i].ScheduleType != newDataItemsSorted[i].ScheduleType ||
                    currentDataItems[i].ScheduleStart != newDataItemsSorted[i].ScheduleStart ||
                    currentDataItems[i].ScheduleEnd != newDataItemsSorted[i].ScheduleEnd ||
                    currentDataItems[i].RecurrenceType != newDataItemsSorted[i].RecurrenceType ||
                    currentDataItems[i].OccursEvery != newDataItemsSorted[i].OccursEvery ||
                    currentDataItems[i].MinuteInterval != newDataItemsSorted[i].MinuteInterval ||
                    currentDataItems[i].OccurringDays != newDataItemsSorted[i].OccurringDays ||
                    currentDataItems[i].DayNumber != newDataItemsSorted[i].DayNumber ||
                    currentDataItems[i].DayOccurrenceInMonth != newDataItemsSorted[i].DayOccurrenceInMonth ||
                    currentDataItems[i].RetryInterval != newDataItemsSorted[i].RetryInterval ||
                    currentDataItems[i].MaximumRetryCount != newDataItemsSorted[i].MaximumRetryCount ||
                    currentDataItems[i].ScheduleSummary != newDataItemsSorted[i].ScheduleSummary ||
                    currentDataItems[i].ExtensionOptions != newDataItemsSorted[i].ExtensionOptions ||
                    currentDataItems[i].VolumeBackup != newDataItemsSorted[i].VolumeBackup
                )
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Check the newData to see if it differs from the internally stored data.
        /// Returns true if the internal cache needs to be updated with the newData
        /// </summary>
        /// <param name="extensionName"></param>
        /// <param name="newDataItems"></param>
        /// <returns></returns>
        private Boolean CheckRestorePoint(String extensionName, IList<RMRestorePoint> newDataItems)
        {
            IList<RMRestorePoint> currentDataItems = null;
            // Same pattern as CheckBackupSet: an empty cache reads as an empty list, and both
            // sides are ordered with RMRestorePointSorter.
            currentDataItems = GetRestorePointsNoWait(extensionName);

            List<RMRestorePoint> newDataItemsSorted = SortRestorePoint(newDataItems);


            // fast checks (does all that is necessary for a fast return)
            // assumes the incoming data set newDataItems is natively sorted, 
            // and I've sorted my current set so I can do a 1-1 for loop
            if (currentDataItems.Count != newDataItemsSorted.Count)
            {
                return true;
            }

            // slow checks (checks property by property to see if it differs)
            for (int i = 0; i < newDataItemsSorted.Count; i++)
            {
                // Fields outside this list, if any, do not trigger an update or
                // ExtensionRestorePointsChanged.
                if (currentDataItems[i].BackupSetID != newDataItemsSorted[i].BackupSetID ||
                    currentDataItems[i].SnapshotSetID != newDataItemsSorted[i].SnapshotSetID ||
                    currentDataItems[i].BackupSubject != newDataItemsSorted[i].BackupSubject ||
                    currentDataItems[i].Created != newDataItemsSorted[i].Created ||
                    currentDataItems[i].Completed != newDataItemsSorted[i].Completed ||
                    currentDataItems[i].SnapshotType != newDataItemsSorted[i].SnapshotType ||
                    currentDataItems[i].Verified != newDataItemsSorted[i].Verified ||
                    currentDataItems[i].Status != newDataItemsSorted[i].Status ||
                    currentDataItems[i].BackupState != newDataItemsSorted[i].BackupState ||
                    currentDataItems[i].BackupType != newDataItemsSorted[i].BackupType ||
                    currentDataItems[i].Keep != newDataItemsSorted[i].Keep ||
                    currentDataItems[i].Notes != newDataItemsSorted[i].Notes ||
                    currentDataItems[i].ExtensionOptions != newDataItemsSorted[i].ExtensionOptions ||
                    currentDataItems[i].VerificationTime != newDataItemsSorted[i].VerificationTime ||
                    currentDataItems[i].Exposed != newDataItemsSorted[i].Exposed ||
                    currentDataItems[i].Imported != newDataItemsSorted[i].Imported
                )
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Check the newData to see if it differs from the internally stored data.
        /// Returns true if the internal cache needs to be updated with the newData
        /// </summary>
        /// <param name="extensionName"></param>
        /// <param name="newDataItems"></param>
        /// <returns></returns>
        private Boolean CheckComponentInfo(String extensionName, IList<RMComponentInfo> newDataItems)
        {
            IList<RMComponentInfo> currentDataItems = null;
            // GetComponentInfoNoWait returns an empty list for an unloaded slot, never null, so in
            // practice the decision depends on newDataItemsSorted and the counts.
            currentDataItems = GetComponentInfoNoWait(extensionName);

            List<RMComponentInfo> newDataItemsSorted = SortComponentInfo(newDataItems);

            // Both null: nothing to store.
            if (currentDataItems == null && newDataItemsSorted == null)
            {
                return false;
            }

            if(newDataItemsSorted == null)
            {
                // A null fetch result never overwrites existing data; UpdateComponentInfo turns a
                // null result into an empty list before calling SetComponentInfo, so this is
                // reached only through other callers.
                Logger.WriteLogDebug("Component data returned was null. Not saving it. Type: [{0}]",extensionName);
                return false;
            }

            //if there is nothing in the old one
            if(currentDataItems == null || newDataItemsSorted.Count == 0 || currentDataItems.Count == 0)
            {
                // Unlike the backup set check, an empty result on either side always counts as a
                // change. For example a null slot and an empty result give true, SetComponentInfo
                // stores an empty list, and IsComponentDataReady turns true;
                // ExtensionComponentInfoChanged is raised on every refresh while the data stays
                // empty.
                return true;
            }

            // fast checks (does all that is necessary for a fast return)
            // assumes the incoming data set newDataItems is natively sorted, 
            // and I've sorted my current set so I can do a 1-1 for loop
            if (currentDataItems != null && newDataItemsSorted != null && currentDataItems.Count != newDataItemsSorted.Count)
            {
                // The null tests are always true here because both nulls returned above; only the
                // count comparison decides.
                return true;
            }

            // slow checks (checks property by property to see if it differs)
            for (int i = 0; i < newDataItemsSorted.Count; i++)
            {
                // Besides the scalar fields each component's VolumeInfo lists are compared in
                // their stored order through CheckVolumeInfo, which returns true on any
                // difference.
                if (currentDataItems[i].Server != newDataItemsSorted[i].Server ||
                    currentDataItems[i].ServerVersion != newDataItemsSorted[i].ServerVersion ||
                    currentDataItems[i].Name != newDataItemsSorted[i].Name ||
                    currentDataItems[i].Info != newDataItemsSorted[i].Info ||
                    currentDataItems[i].WriterName != newDataItemsSorted[i].WriterName ||
                    CheckVolumeInfo(currentDataItems[i].VolumeInfo, newDataItemsSorted[i].VolumeInfo)
                )
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Attached to each cached backup set by SetBackupSets, so an in-place change to one item
        /// raises ExtensionBackupSetsChanged for that item's extension.
        /// </summary>
        private void backupSet_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RMExtensionBase rmeb = sender as RMExtensionBase;

            // The null test is on sender, so a sender that is not an RMExtensionBase leaves rmeb
            // null when Extension is read.
            if (sender != null)
	        {
	            OnExtensionBackupSetsChanged(new ExtensionDataEventArgs(rmeb.Extension));
	        }
        }

        /// <summary>
        /// Counterpart for restore points, attached by SetRestorePoints; it raises
        /// ExtensionRestorePointsChanged with the item's extension.
        /// </summary>
        private void restorePoint_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RMExtensionBase rmeb = sender as RMExtensionBase;

            if (sender != null)
            {
                OnExtensionRestorePointsChanged(new ExtensionDataEventArgs(rmeb.Extension));
            }
        }
        #endregion
        #region Sorting
        /// <summary>
        /// OrderBy is a stable sort, so volumes with the same Device keep their input order; null
        /// passes through.
        /// </summary>
        private static List<RMVolumeInfo> SortVolumeInfo(IList<RMVolumeInfo> value)
        {
            if (value == null)
            {
                return null;
            }
            return value.OrderBy(o => o.Device).ToList();

        }
        /// <summary>
        /// Copies before sorting so the caller's list is not reordered; List.Sort is not stable, so
        /// items that compare equal may change places.
        /// </summary>
        private static List<RMBackupSet> SortBackupSet(IList<RMBackupSet> value)
        {
            if (value == null)
            {
                return null;
            }
            
            List<RMBackupSet> sorted = new List<RMBackupSet>(value);
            sorted.Sort(new RMBackupSetSorter("BackupID"));
            return sorted;
        }
        private static List<RMRestorePoint> SortRestorePoint(IList<RMRestorePoint> value)
        {
            if (value == null)
            {
                return null;
            }
            // Same copy-then-sort pattern with RMRestorePointSorter.
            List<RMRestorePoint> sorted = new List<RMRestorePoint>(value);
            sorted.Sort(new RMRestorePointSorter());
            return sorted;
        }
        private static List<RMComponentInfo> SortComponentInfo(IList<RMComponentInfo> value)
        {
            if (value == null)
            {
                return null;
            }
            // Sorts a copy with RMComponentInfoSorter; null passes through, which
            // CheckComponentInfo treats as "no data".
            List<RMComponentInfo> sorted = new List<RMComponentInfo>(value);
            sorted.Sort(new RMComponentInfoSorter());
            return sorted;
        }
        private static List<RMExtension> SortExtensions(IList<RMExtension> value)
        {
            if (value == null)
            {
                return null;
            }
            // Copy so the list passed to ExtensionList is not reordered.
            List<RMExtension> sorted = new List<RMExtension>(value);

            // sorts by name, always puts volumes at the top and snapshots behind that
            sorted.Sort((k1, k2) =>
            {
                // Equal names give 0; an entry whose Name equals
                // VolumesResource.MatchingExtensionName sorts before every other; the rest use
                // String.CompareTo, which is culture-sensitive. Example: names "B" and "A" give a
                // positive result, so "A" comes first.
                return
                    (k1.Name != k2.Name && k1 != k2) ? (k1 != null ? (k2 != null ? (k1.Name.Equals(Resources.VolumesResource.MatchingExtensionName) ? -1 : (k2.Name.Equals(Resources.VolumesResource.MatchingExtensionName) ? 1 : k1.Name.CompareTo(k2.Name))) : -1) : 1) : 0
                    ;
            }
            );
            return sorted;
        }
        #endregion
        #endregion
        #region Polling Loop
        /// <summary>
        /// Kicks off the data loading.  First call extension list, then volumeinfo,    
        /// then for each extension, start backupset and restorepoint loading threads
        /// </summary>
        private void StartPollingLoop()
        {
            // Workers are created once and reused; RunWorkerAsync throws InvalidOperationException
            // while a worker IsBusy, which is why each start below checks IsBusy first.
            BackgroundWorker versionInfoWorker = null;
            BackgroundWorker volumeInfoChecker = null;
            BackgroundWorker extensionInfoChecker = null;
            BackgroundWorker rmsVersionInfoWorker = null;
            
            // One worker per extension name, created the first time the name is seen; entries are
            // not removed when an extension disappears.
            Dictionary<String, BackgroundWorker> extensionWorkers = new Dictionary<string, BackgroundWorker>();
            try
            {
                versionInfoWorker = new BackgroundWorker { WorkerSupportsCancellation = true };
                versionInfoWorker.DoWork += versionInfoWorker_DoWork;

                rmsVersionInfoWorker = new BackgroundWorker { WorkerSupportsCancellation = true };
                rmsVersionInfoWorker.DoWork += rmsVersionInfoWorker_DoWork;

                volumeInfoChecker = new BackgroundWorker { WorkerSupportsCancellation = true };
                volumeInfoChecker.DoWork += volumeInfoChecker_DoWork;

                extensionInfoChecker = new BackgroundWorker { WorkerSupportsCancellation = true };
                extensionInfoChecker.DoWork += extensionInfoChecker_DoWork;

                // The async worker is started with an UpdateTypeEnum argument that tells it which
                // queue to refresh.
                BackgroundWorker asyncInfoWorker = new BackgroundWorker { WorkerSupportsCancellation = true };
                asyncInfoWorker.DoWork += asyncInfoWorker_DoWork;

                // Runs until the thread ends; exceptions inside an iteration are logged and the
                // loop continues.
                while (true)
                {   // runaway polling loop
                    try
                    {
                        // 50 ms pause between passes keeps the loop to at most about 20 passes per
                        // second.
                        Thread.Sleep(50);
                        IList<RMExtension> extList;

                        // While not ready, running workers get a cancellation request through
                        // CancelWorker and the loop sleeps a further 250 ms per pass.
                        if (!isReady)
                        {   // haven't started up yet, or polling has been stopped, but don't do heartbeat just yet
                            // BackgroundWorker objects are preferred to be re-instantiated when used elsewhere
                            // (getting the DoWork call from another thread doesn't work for me)

                            CancelWorker(versionInfoWorker);
                            CancelWorker(volumeInfoChecker);
                            CancelWorker(extensionInfoChecker);
                            CancelWorker(asyncInfoWorker);
                            foreach (BackgroundWorker bw in extensionWorkers.Values)
                            {
                                CancelWorker(bw);
                            }
                            Thread.Sleep(250); // waiting because no sense in running the next loop 20 times per second if I can't do anything
                            continue;
                        }
                        else
                        {   // good to trace now... all common infrastructure is loaded coming into this

                            // With stopPolling set while ready, the pass skips all work but still
                            // sleeps only 50 ms.
                            if (stopPolling)
                            {
                                continue;
                            }

                            // Each data type follows the same rule: start its worker only if it is
                            // idle and its interval has passed since the last successful update.
                            if (!versionInfoWorker.IsBusy && IsUpdateNeeded(UpdateTypeEnum.VersionInfo))
                            {
                                versionInfoWorker.RunWorkerAsync();
                            }

                            if (!volumeInfoChecker.IsBusy && IsUpdateNeeded(UpdateTypeEnum.VolumeInfo))
                            {
                                volumeInfoChecker.RunWorkerAsync();
                            }

                            if (!extensionInfoChecker.IsBusy)
                            {
                                if (IsUpdateNeeded(UpdateTypeEnum.ExtensionInfo))
                                {
                                    extensionInfoChecker.RunWorkerAsync();
                                }
                            }
                            // A missing RmsVersionInfo forces a fetch whatever the interval, so
                            // the version appears soon after a server switch.
                            if (RmsVersionInfo == null || IsUpdateNeeded(UpdateTypeEnum.RmsHostVersion))
                            {
                                if (!rmsVersionInfoWorker.IsBusy)
                                {
                                    rmsVersionInfoWorker.RunWorkerAsync();
                                }
                            }

                            // At most one queue refresh per pass, in the priority AsyncAll,
                            // BackupJobs, Tasks, None. Because an AsyncAll run stamps every async
                            // type, with intervals of 300 and 600 seconds AsyncAll comes due
                            // first, so the narrower queues are reached here only while AsyncAll
                            // keeps failing.
                            if (!asyncInfoWorker.IsBusy)
                            {
                                if (IsUpdateNeeded(UpdateTypeEnum.AsyncAll))
                                {
                                    asyncInfoWorker.RunWorkerAsync(UpdateTypeEnum.AsyncAll);
                                }
                                else if (IsUpdateNeeded(UpdateTypeEnum.AsyncBackupJobs))
                                {
                                    asyncInfoWorker.RunWorkerAsync(UpdateTypeEnum.AsyncBackupJobs);
                                }
                                else if (IsUpdateNeeded(UpdateTypeEnum.AsyncTasks))
                                {
                                    asyncInfoWorker.RunWorkerAsync(UpdateTypeEnum.AsyncTasks);
                                }
                                else if (IsUpdateNeeded(UpdateTypeEnum.AsyncNone))
                                {
                                    asyncInfoWorker.RunWorkerAsync(UpdateTypeEnum.AsyncNone);
                                }
                            }

                            // Snapshot of the cached list; extensions added later are picked up on
                            // a following pass.
                            extList = GetExtensionListNoWait();
                            if (extList != null)
                            {
                                foreach (RMExtension ext in extList)
                                {
                                    BackgroundWorker worker;
                                    // Reuses the extension's worker when one exists, otherwise
                                    // creates and registers it.
                                    if (extensionWorkers.ContainsKey(ext.Name) && extensionWorkers[ext.Name] != null)
                                    {
                                        worker = extensionWorkers[ext.Name];
                                    }
                                    else
                                    {
                                        worker = new BackgroundWorker();
                                        worker.WorkerSupportsCancellation = true;
                                        worker.DoWork += extensionWorker_DoWork;
                                        extensionWorkers[ext.Name] = worker;
                                    }
                                    if (!worker.IsBusy)
                                    {
                                        // Component info is refetched when its per-extension
                                        // interval has passed, or sooner while its slot is still
                                        // null, for example after a cancelled or failed fetch.
                                        if (IsUpdateNeeded(UpdateTypeEnum.ExtComponentInfo, ext.Name))
                                        {
                                            worker.RunWorkerAsync(ext.Name);
                                        }
                                        else if (!IsComponentDataReady(ext.Name))
                                        {
                                            // kick off the thread to async the component info call if it's not ready
                                            // might be because the call was canceled (CancelWorker does that)
                                            worker.RunWorkerAsync(ext.Name);
                                        }
                                    }
                                }
                            }
                        }
                    } 
                    catch(ThreadAbortException)
                    {
                        // ThreadAbortException ends the loop; the finally block below then
                        // disposes the workers.
                        return;
                    }
                    catch (Exception ex)
                    {
                        // Other exceptions are logged and the next pass starts after the usual 50
                        // ms.
                        Logger.WriteLog("Exception caught during polling loop. Ex: {0}",ex);
                    }
                }
            }
            finally
            {
                // Disposes the workers in this list plus every extension worker, ignoring errors
                // from Dispose.
                List<BackgroundWorker> bws = new List<BackgroundWorker>() { versionInfoWorker, volumeInfoChecker, extensionInfoChecker };
                bws.AddRange(extensionWorkers.Values);
                bws.ForEach((bw) => 
                {
                    try
                    {
                        if (bw != null)
                        {
                            bw.Dispose();
                        }
                    }
                    catch { }
                    return;
                });
            }
        }

        /// <summary>
        /// Cancels a background worker thread using the mechanisms in place
        /// </summary>
        /// <param name="worker"></param>
        private static void CancelWorker(BackgroundWorker worker)
        {
            // CancelAsync only sets CancellationPending on a running worker; an idle worker is
            // left untouched.
            if (worker != null && worker.IsBusy)
            {
                worker.CancelAsync();
            }
        }

        /// <summary>
        /// Refreshes one async queue, chosen by the loop's argument, when the heartbeat is up;
        /// otherwise it keeps the worker busy for up to five seconds.
        /// </summary>
        private void asyncInfoWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                if (!isReady || stopPolling || e.Cancel)
                {
                    return; //<--will be restarted shortly when data is ready/loading
                }
                if (TestServer()) // sub method sets [pingState] for other controls to check.
                {
                    UpdateTypeEnum UpdateType = UpdateTypeEnum.AsyncAll;
	                try
	                {
		                // Unboxing a null or non-enum argument throws, which is caught, so
		                // AsyncAll remains the default.
		                UpdateType = (UpdateTypeEnum) e.Argument;
	                }
	                catch
	                {
		                // didnt pass a update type
	                }
                    UpdateAsyncList(UpdateType, null);
                }
                else
                {
                    // Keeping the worker busy for up to five seconds stops the loop from
                    // restarting it every 50 ms while the server is unreachable.
                    SpinAndSleep(e, 5000);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLogDebug("Threading Exception 5: {0:s}", ex.Message);
            }
        }

        private Boolean IsUpdateNeeded(UpdateTypeEnum t)
        {
            // Strictly greater: with the 5-second VersionInfo interval an update 5.0 seconds old
            // is not due, one 5.05 seconds old is; a never-updated key reads as TimeSpan.MaxValue
            // and is always due.
            return GetTimeSinceLastUpdate(t).TotalSeconds > updateIntervals[t];
        }

        private Boolean IsUpdateNeeded(UpdateTypeEnum t, String extName)
        {
            // Per-extension form; extName must be non-empty for the Ext types or
            // GetTimeSinceLastUpdate throws.
            return GetTimeSinceLastUpdate(t, extName).TotalSeconds > updateIntervals[t];
        }

        private void rmsVersionInfoWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                if (!isReady || stopPolling || e.Cancel)
                {
                    return; //<--will be restarted shortly when data is ready/loading
                }
                // Fetches synchronously on the worker thread; background false keeps the worker
                // busy until the fetch ends.
                UpdateRmsVersionInfo(false, false);

            }
            catch (Exception ex)
            {
                Logger.WriteLogDebug("Threading Exception 2: {0:s}", ex.Message);
            }
        }

        private void extensionWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                if (!isReady || stopPolling || e.Cancel)
                {
                    return; //<--will be restarted shortly when data is ready/loading
                }
                // The loop passes the extension name; any other argument type is logged and the
                // fetch skipped.
                String extensionName = e.Argument as String;
                if (extensionName == null)
                {
                    Logger.WriteLog("extensionWorker_DoWork called with invalid or null argument");
                    return;
                }
                if (TestServer()) // sub method sets [pingState] for other controls to check.
                {
                    // Component info only; backup sets and restore points for existing extensions
                    // are refreshed through the version summary instead.
                    UpdateComponentInfo(extensionName);
                }
                else
                {
                    SpinAndSleep(e, 5000);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLogDebug("Threading Exception: {0:s}", ex.Message);
            }
        }

        private void extensionInfoChecker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                if (!isReady || stopPolling || e.Cancel)
                {
                    return; //<--will be restarted shortly when data is ready/loading
                }
                if (TestServer()) // sub method sets [pingState] for other controls to check.
                {
                    // loadNewData true makes newly found extensions load their component info,
                    // backup sets and restore points before the list is published.
                    UpdateExtensionList(true);
                }
                else
                {
                    SpinAndSleep(e, 5000);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLogDebug("Threading Exception 4: {0:s}", ex.Message);
            }
        }

        private void volumeInfoChecker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                if (!isReady || stopPolling || e.Cancel)
                {
                    return; //<--will be restarted shortly when data is ready/loading
                }
                if (TestServer()) // sub method sets [pingState] for other controls to check.
                {
                    // forceRefresh false is passed to RMVolumeInfo.GetBulk on scheduled refreshes;
                    // the ForceUpdate and non-versioned paths pass true.
                    UpdateVolumeInfo(false);
                }
                else
                {
                    // don't wait the whole 10 seconds to check server status again
                    SpinAndSleep(e, 5000);
                }
            } 
            catch (Exception ex)
            {
                Logger.WriteLogDebug("Threading Exception 3: {0:s}", ex.Message);
            }
        }

        private void versionInfoWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                if (!isReady || stopPolling || e.Cancel)
                {
                    return; //<--will be restarted shortly when data is ready/loading
                }
                else
                {
                    if (TestServer()) // sub method sets [pingState] for other controls to check.
                    {   // good to reach out now
                        // wait true blocks the worker until every fetch it queued has finished, so
                        // the loop cannot start an overlapping version check.
                        CheckForUpdatesToVersionedData(true,false);
                    }
                    else
                    {   // don't wait the regular interval polling interval if I just lost connection... check server status again
                        SpinAndSleep(e, 5000);
                    }
                }
            } 
            catch(Exception ex)
            {
                Logger.WriteLogDebug("Threading Exception 1: {0:s}", ex.Message);
            }
        }

        /// <summary>
        /// Refreshes pingState and returns the result;
        /// </summary>
        /// <returns></returns>
        private Boolean TestServer()
        {
            // Without a server it reports false without touching pingState or the counters.
            if (String.IsNullOrEmpty(ServerHostName))
            {
                return false;
            }

            Boolean returnValue = pingState;
            //if it's time to check again
            if((DateTime.Now-timeOfLastPing).TotalSeconds > pingInterval)
            {
                // If another thread is pinging, this waits up to one second; after getting the
                // lock it does not recheck the time, so it pings again.
                if (lockPing.TryEnterWriteLock(1000))
                {
                    try
                    {

                        // timeOfLastPing is stamped before the call so that threads checking the
                        // time during a slow ping use the cached state, and stamped again after so
                        // the next interval starts when the ping ends.
                        returnValue = false;
                        timeOfLastPing = DateTime.Now;
	                    try
	                    {
                            // Any exception from Ping counts as a failed heartbeat.
                            returnValue = ReplayManagerAPI.RMServiceHost.Ping(ServerHostName, GetHostType);
	                    }
	                    catch
	                    {
                            returnValue = false;
	                    }
	                    finally
                        {
                            timeOfLastPing = DateTime.Now;
                        }
                        // Same result: extend the current run. New result: record when the state
                        // changed, keep the old run length, restart the count at 0 and publish the
                        // new state.
                        if (returnValue == pingState)
                        {//same as last time, increment
                            currentPingCount++;
                        }
                        else
                        {//new state
                            timeOfPingStateChange = DateTime.Now;
                            previousPingCount = currentPingCount;
                            currentPingCount = 0;
                            pingState = returnValue;
                        }
                        // Example with pings every 10 seconds: the server drops at T, the first
                        // failed ping sets the count to 0, the sixth failed ping after it brings
                        // the count to 6, but the event waits until more than 180 seconds have
                        // passed since T and is then raised on every further failed ping.
                        if (!pingState && currentPingCount > pingsBeforeFailure)
                        {//if we've failed X times in a row
                            // and its been more than 180 seconds since the last failure
                            // kick off event or something
                            if ((DateTime.Now - timeOfPingStateChange).TotalSeconds > 180)
                            {
                                // Raised on the pinging thread while lockPing is held, so slow
                                // handlers delay other threads' heartbeat checks.
                                OnHeartbeatFailure();
                            }
                        }

                    }
                    finally
                    {
                        lockPing.ExitWriteLock();
                    }
                }
                else
                {
                    // The lock was busy for a full second; the cached state from before the wait
                    // is returned.
                    savedPings++;
                }
            }
            else
            {
                // Still inside pingInterval, so no network call is made.
                savedPings++;
            }
            return returnValue;
        }

        /// <summary>
        /// Raised from TestServer on whichever worker or thread-pool thread performed the ping.
        /// </summary>
        public event EventHandler HeartbeatFailure;
        void OnHeartbeatFailure()
        {
            // Copying to a local keeps the null check and the call on the same delegate even if a
            // handler unsubscribes in between.
            EventHandler evt = HeartbeatFailure;
            if (evt !=null)
            {
                evt(this, new EventArgs());
            }

        }


        /// <summary>
        /// Raised from the authorization-expired handler when neither the current context nor
        /// stored credentials are accepted.
        /// </summary>
        public event EventHandler AuthenicationCredentialsNeeded;
        void OnAuthenicationCredentialsNeeded()
        {
            EventHandler evt = AuthenicationCredentialsNeeded;
            if (evt != null)
            {
                evt(this, new EventArgs());
            }
            
        }
        /// <summary>
        /// Returns true if the heartbeat of the server is positive
        /// Heartbeat is only checked at certain intervals (this just returns a known state)
        /// </summary>
        public Boolean IsServerAvailable
        {
            get
            {
                // Returns the last heartbeat result without pinging.
                return pingState;
            }
        }


        /// <summary>
        /// Keeps a worker busy for a while after the server heartbeat failed,
        /// returning early when polling stops or the worker is cancelled.
        /// </summary>
        /// <param name="e"></param>
        /// <param name="milliseconds"></param>
        private void SpinAndSleep(DoWorkEventArgs e, int milliseconds)
        {
            // interval is 1% of the total, clamped to 1–100 ms: 5000 ms gives 50 ms steps, 50 ms
            // gives 1 ms, 20000 ms gives 100 ms.
            DateTime wakeTime = DateTime.Now.AddMilliseconds(milliseconds);
            int interval = milliseconds / 100;
            interval = interval < 1 ? 1 : interval > 100 ? 100 : interval; // clamp between 1 and 100 ms
            while (DateTime.Now < wakeTime)
            {
                // Ends early when polling is paused or the gate closes, so server switches are not
                // delayed by a sleeping worker.
                if (!isReady || stopPolling || (e != null && e.Cancel))
                {
                    return; //<--will be restarted shortly when data is ready/loading
                }
                Thread.Sleep(interval);
            }
        }
        #endregion
        #region Version and ID handling
        /// <summary>
        /// The getter returns a copy so callers can compare against it while the setter replaces
        /// the contents; setting null clears it.
        /// </summary>
        IDictionary<UpdateTypeEnum, UInt64> CurrentVersionInfo
        {
            get
            {
                using (new ReaderWriterLockSlimExtension.UpgradeableReadLockHelper(lockCurrentVersionInfo))
                {
                    if (_currentVersionInfo == null)
                    {
                        using (new ReaderWriterLockSlimExtension.WriteLockHelper(lockCurrentVersionInfo))
                        {
                            _currentVersionInfo = new ConcurrentDictionary<UpdateTypeEnum, UInt64>();
                        }
                    }
                    // A fresh copy on every read keeps the snapshot taken by
                    // CompareAndSaveVersionInfo unchanged when the setter runs right after.
                    return new ConcurrentDictionary<UpdateTypeEnum,ulong>(_currentVersionInfo);
                }
            }
            set
            {
                using (new ReaderWriterLockSlimExtension.WriteLockHelper(lockCurrentVersionInfo))
                {
                    if (_currentVersionInfo == null)
                    {
                        _currentVersionInfo = new ConcurrentDictionary<UpdateTypeEnum, UInt64>();
                    }
                    else
                    {
                        // The setter clears the existing dictionary in place and refills it, all
                        // inside the write lock.
                        _currentVersionInfo.Clear();
                    }
                    if (value != null)
                    {
                        foreach (var pair in value)
                        {
                            _currentVersionInfo[pair.Key] = pair.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fetches and parses the version summary into counters per UpdateTypeEnum; returns null
        /// when no server is selected, the gate is closed, the fetch fails or the string is empty.
        /// </summary>
        private Dictionary<UpdateTypeEnum, UInt64> GetVersionInfo()
        {
            System.Diagnostics.Stopwatch sw = System.Diagnostics.Stopwatch.StartNew();
            try
            {
                if (String.IsNullOrEmpty(ServerHostName) || !isReady)
                {
                    return null;
                }

                string datastring = null;
                try
                {
                    // On RMCredentialsRequiredException it reauthenticates and retries, repeating
                    // as long as ReAuthenticate succeeds; a failed reauthentication leaves
                    // datastring null and the method returns null.
                    while (true)
                    {
                        try
                        {
                            datastring = ReplayManagerAPI.RMServiceHost.GetVersionSummaryString(ServerHostName);
                            break;
                        }
                        catch (RMCredentialsRequiredException)
                        {
                            if (!ReAuthenticate())
                            {
                                break;
                            }
                        }
                        catch (Exception ex2)
                        {
                            // Any other fetch error is logged with the API's last error message
                            // and yields null.
                            Logger.WriteLog(String.Format("RMServiceHost.GetVersionSummaryString exception with server [{0}].  Err: {1}\n\tException: {2}", ServerHostName, ReplayManagerObject.ErrorMessage, ex2));
                            return null;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.WriteLog(String.Format("RMServiceHost.GetVersionSummaryString exception with server [{0}].  Err: {1}\n\tException: {2}", ServerHostName, ReplayManagerObject.ErrorMessage, ex));
                    return null;
                }

                if (String.IsNullOrEmpty(datastring))
                {
                    return null;
                }

                Dictionary<UpdateTypeEnum, UInt64> newSummary = new Dictionary<UpdateTypeEnum, ulong>();

                String[] datasets = datastring.Split('|');
                // Expects "Name:number" pairs separated by '|'. Example:
                // "BackupSet:12|RestorePoint:40" gives {BackupSet: 12, RestorePoint: 40}; a
                // trailing '|' leaves an empty segment that does not split into two parts and is
                // only logged.
                if (datasets.Length > 0)
                    foreach (var s in datasets)
                    {
                        String[] kvp = s.Split(':');
                        if (kvp.Length == 2)
                        {
                            UInt64 val;
                            // IsDefined with a string is case-sensitive even though Parse ignores
                            // case, so names must match exactly; an unknown name is logged with
                            // the same message as a bad number.
                            if (Enum.IsDefined(typeof(UpdateTypeEnum), kvp[0]) && UInt64.TryParse(kvp[1], out val))
                            {
                                UpdateTypeEnum key = (UpdateTypeEnum)Enum.Parse(typeof(UpdateTypeEnum), kvp[0], true);
                                newSummary[key] = val;
                            }
                            else
                            {
                                Logger.WriteLog(String.Format("Invalid format for data item in VersionSummaryString. \"{0}\".  Couldn't parse 2nd param into ulong.", s));
                            }
                        }
                        else
                        {
                            Logger.WriteLog(String.Format("Invalid format for data item in VersionSummaryString. \"{0}\".  Couldn't split string.", s));
                        }
                    }
                return newSummary;
            }
            finally
            {
                sw.Stop();
            }

        }

        /// <summary>
        /// Snapshots the old counters, stores the new ones when present, and returns the types to
        /// refetch. Example: old {BackupSet:3, RestorePoint:7} and new {BackupSet:4,
        /// RestorePoint:7, AsyncTasks:1} give {BackupSet, AsyncTasks}.
        /// </summary>
        private HashSet<UpdateTypeEnum> CompareAndSaveVersionInfo(Dictionary<UpdateTypeEnum, UInt64> versionInfo)
        {
            HashSet<UpdateTypeEnum> updatesNeeded = new HashSet<UpdateTypeEnum>();

            IDictionary<UpdateTypeEnum, UInt64> currentVersionInfo = CurrentVersionInfo; // local copy
            

            if (versionInfo != null)
            {
                // if everything succeeded, set the new version, otherwise clear it out
                CurrentVersionInfo = versionInfo;
            }

            // An empty old snapshot or a missing or empty new summary forces BackupSet,
            // RestorePoint and AsyncAll; with a null summary the old counters are kept because the
            // setter above is skipped.
            if ((currentVersionInfo.Count == 0 || versionInfo == null || versionInfo.Count == 0))
            {
                // no current data or received data... force an update
                updatesNeeded.Add(UpdateTypeEnum.BackupSet);
                updatesNeeded.Add(UpdateTypeEnum.RestorePoint);
                updatesNeeded.Add(UpdateTypeEnum.AsyncAll);
            }

            // The CurrentVersionInfo getter never returns null, so this effectively tests only for
            // a received summary.
            if (versionInfo != null && currentVersionInfo != null)
            {
                // check which data has been added (needs update)
                foreach (var key in currentVersionInfo.Keys.Except(versionInfo.Keys))
                {
                    // Keys present only in the old snapshot, that is counters the server no longer
                    // reports.
                    if (!updatesNeeded.Contains(key))
                    {
                        updatesNeeded.Add(key);
                    }
                }

                // check which data has been removed (needs update)
                foreach (var key in versionInfo.Keys.Except(currentVersionInfo.Keys))
                {
                    // Keys present only in the new summary; on the first load, when the old
                    // snapshot is empty, every reported key lands here.
                    if (!updatesNeeded.Contains(key))
                    {
                        updatesNeeded.Add(key);
                    }
                }

                // check which data has been changed (needs update)
                foreach (var key in currentVersionInfo.Keys.Intersect(versionInfo.Keys))
                {
                    // Any change of a counter, up or down, marks that type for refetch.
                    if (currentVersionInfo[key] != versionInfo[key])
                         {   //keys differ
                             if (!updatesNeeded.Contains(key))
                             {
                                 updatesNeeded.Add(key);
                             }
                         }
                }
            }
            return updatesNeeded;
        }

        #endregion
        #region Data Loading

        public void PausePolling()
        {
            // Stops new worker starts only; fetches already running finish normally.
            stopPolling = true;
        }

        public void ResumePolling()
        {
            // Only reopens polling when the gate is open, so it cannot restart polling in the
            // middle of a server switch.
            if (isReady)
            {
                stopPolling = false;
            }
        }

        /// <summary>
        /// Queues a forced volume refresh and a component refresh per cached extension on the
        /// thread pool; with wait true it blocks and returns null, otherwise it returns the
        /// handles. WaitHandle.WaitAll accepts at most 64 handles, which bounds the number of
        /// extensions a waiting call can handle.
        /// </summary>
        internal IList<System.Threading.WaitHandle> CheckForUpdatesToNonVersionedData(Boolean wait, Boolean getUpdatedExtensionList = true, Boolean forceUpdateOnComponents = false)
        {
            List<WaitHandle> ewhs = new List<WaitHandle>();
            if (getUpdatedExtensionList)
            {
                UpdateExtensionList(false);
            }

            //pulse the volume worker (gets new volume info)
            ManualResetEvent ewh = new ManualResetEvent(false);
            // The handle is set in the finally block of UpdateVolumeInfo(Boolean, object), so a
            // failing fetch still releases waiters.
            ewhs.Add(ewh);
            ThreadPool.QueueUserWorkItem(wh => {UpdateVolumeInfo(true, wh);}, ewh );

            //pulse the extension worker (gets new component info)
            foreach (String extensionName in GetExtensionListNoWait().Select(o => o.Name))
            {
                // GetExtensionListNoWait is read after the optional UpdateExtensionList above, so
                // newly found extensions are included.
                ewh = new ManualResetEvent(false);
                ewhs.Add(ewh);
                // String.Clone returns the same instance; what matters is that tmp is a new local
                // per iteration captured by the queued lambda.
                String tmp = (String)extensionName.Clone();
                ThreadPool.QueueUserWorkItem(o => { UpdateComponentInfo(tmp, forceUpdateOnComponents, o); }, ewh);
            }

            if (wait && ewhs != null && ewhs.Count > 0)
            {
                WaitHandle.WaitAll(ewhs.ToArray());
                return null;
            }
            return ewhs;
        }

        /// <summary>
        /// 1) If no extensions, update extension list.
        /// 2) pulse version info and save
        /// 3) Compare with pulse, pulse those that need updating
        /// 3b) Wait, return, or set the event handle
        /// 
        /// This way, the events are issued to the external later, but the internal
        /// event "isReady" tells the external functions that they might have to wait.
        /// </summary>
        /// <param name="wait"></param>
        /// <param name="resetVersionInfo"></param>
        /// <returns>
        /// null if wait = true
        /// should probably wait for AsyncAll if wait = false and AsyncAll == true,
        /// otherwise, just wait for the version</returns>
        internal IList<System.Threading.WaitHandle> CheckForUpdatesToVersionedData(Boolean wait, Boolean resetVersionInfo)
        {
            // Versioned data is fetched per extension, so the extension list must exist first.
            IList<RMExtension> extList = GetExtensionListNoWait();

            // On first use after a switch the list is empty and is fetched synchronously without
            // loading per-extension data, so only the version-driven fetches below load it.
            if (extList == null || extList.Count == 0)
            {
                UpdateExtensionList(false);
                extList = GetExtensionListNoWait();
            }


            // A lazy query over extList, re-run by each foreach below.
            IEnumerable<String> extensionsKeys = extList.Select(o => o.Name);

            List<WaitHandle> ewhs = new List<WaitHandle>();

            Dictionary<UpdateTypeEnum, UInt64> versionInfo = null;
            // if the version doesn't match, set the event handle on an item that needs to be updated.
            if (resetVersionInfo)
            {
                // Resetting leaves versionInfo null, so CompareAndSaveVersionInfo forces
                // BackupSet, RestorePoint and AsyncAll.
                CurrentVersionInfo = null;
            }
            else
            {
                versionInfo = GetVersionInfo();
            }

            HashSet<UpdateTypeEnum> newVersions = CompareAndSaveVersionInfo(versionInfo);
            // Stamped even when the summary fetch failed, so a failure waits a full interval
            // before the next try.
            SetTimeOfLastUpdate(UpdateTypeEnum.VersionInfo);
            // Only BackupSet, RestorePoint and the async types start work; other changed types
            // fall through the switch unhandled.
            foreach (UpdateTypeEnum type in newVersions)
            {   // need to updated some new data
                switch (type)
                {
                    case UpdateTypeEnum.BackupSet:
                        {

                            foreach (String extensionName in extensionsKeys)
                            {
                                //pulse the back up set worker to check for update version data
                                String tmp = (String)extensionName.Clone();
                                // One job and handle per extension: with three extensions and a
                                // changed BackupSet counter, three backup set fetches run in
                                // parallel.
                                ManualResetEvent ewhbs = new ManualResetEvent(false);
                                ewhs.Add(ewhbs);
                                ThreadPool.QueueUserWorkItem(o => 
                                {                    
                                    UpdateBackupSets(tmp, o);
                                }, ewhbs);
                            }
                        }
                        break;
                    case UpdateTypeEnum.RestorePoint:
                        {
                            foreach (String extensionName in extensionsKeys)
                            {
                                //pulse the restore point worker to check for update version data
                                String tmp = (String)extensionName.Clone();
                                // Same fan-out for restore points; each job sets its handle in the
                                // finally of UpdateRestorePoints(String, object).
                                ManualResetEvent ewhrp = new ManualResetEvent(false);
                                ewhs.Add(ewhrp);
                                ThreadPool.QueueUserWorkItem(o => 
                                {                    
                                    UpdateRestorePoints(tmp, o);
                                }, ewhrp);
                            }
                        }
                        break;
                    case UpdateTypeEnum.AsyncAll:
                    case UpdateTypeEnum.AsyncBackupJobs:
                    case UpdateTypeEnum.AsyncTasks:
                    case UpdateTypeEnum.AsyncNone:
                    case UpdateTypeEnum.AsyncUndefined:
                    case UpdateTypeEnum.AsyncOther:
                        {
                            //pulse the async worker to check for async updates

                            ManualResetEvent ewhAsync = new ManualResetEvent(false);
                            // A single job per changed async type, mapped to a queue by
                            // UpdateAsyncList(UpdateTypeEnum, object).
                            ewhs.Add(ewhAsync);
                            // Copying the loop variable keeps the lambda bound to this iteration's
                            // type.
                            UpdateTypeEnum copy = type;
                            ThreadPool.QueueUserWorkItem(o =>
                            {
                                UpdateAsyncList(copy, o);
                            }, ewhAsync);
                        }
                        break;
                }
            }

            // Waits for every queued fetch, so the calling worker stays busy until they finish.
            if (wait && ewhs != null && ewhs.Count > 0)
            {
                WaitHandle.WaitAll(ewhs.ToArray());
                return null; // already waited for these to finish
            }
            return ewhs;
        }

        /// <summary>
        /// Thread-pool entry point; the handle is set whether or not the fetch succeeds.
        /// </summary>
        private void UpdateVolumeInfo(Boolean forceRefresh, object stateInfo)
        {
            try
            {
                UpdateVolumeInfo(forceRefresh);
            }
            finally
            {
                SafeSetEventWaitHandle(stateInfo as EventWaitHandle);
            }
        }

        /// <summary>
        /// Holds the upgradeable lock on lockVolume across the fetch, so volume refreshes are
        /// serialized, and the VolumeInfo setter upgrades to a write lock while it is held.
        /// </summary>
        private Boolean UpdateVolumeInfo(Boolean forceRefresh)
        {
            System.Diagnostics.Stopwatch sw = System.Diagnostics.Stopwatch.StartNew();
            try
            {
                String host = ServerHostName;

                using (new ReaderWriterLockSlimExtension.UpgradeableReadLockHelper(lockVolume))
                {
                    if (!TestServer())
                    {
                        return false;
                    }


                    List<RMVolumeInfo> volInfo;
                    try
                    {
                        // forceRefresh is passed through to RMVolumeInfo.GetBulk; fetch errors are
                        // logged and leave the cache and timestamp untouched.
                        volInfo = RMVolumeInfo.GetBulk(host, forceRefresh);
                    }
                    catch (Exception ex)
                    {
                        Logger.WriteLog(String.Format("RMVolumeInfo.GetBulk exception with server [{0}].  Err: {1}\n\tException: {2}", host, ReplayManagerObject.ErrorMessage, ex));
                        return false;
                    }

                    // An empty result is treated as a failure: the cache keeps its old volumes
                    // and, without a timestamp, the next loop pass retries.
                    if (volInfo == null || volInfo.Count == 0)
                    {
                        Logger.WriteLog(String.Format("No data returned from RMVolumeInfo.GetBulk.  Err: {0}", ReplayManagerObject.ErrorMessage));
                        return false;
                    }

                    // Stamped before the comparison, so an unchanged result still counts as a
                    // successful update.
                    SetTimeOfLastUpdate(UpdateTypeEnum.VolumeInfo);

                    volInfo = SortVolumeInfo(volInfo);

                    // Compared here and again in the setter; only a difference replaces the list
                    // and raises VolumeInfoChanged.
                    if (CheckVolumeInfo(volInfo))
                    {
                        VolumeInfo = volInfo;
                    }
                    return true;
                }
            }
            catch(Exception ex)
            {
                Logger.WriteLogDebug("Threading Exception: {0:s}", ex.Message);
            }
            finally
            {
                sw.Stop();
                PrintTimingInfo(sw);
            }
            return false;
        }

        /// <summary>
        /// Diffs the server's extension names against the cache: removed names lose their data and
        /// locks, new names optionally load all their data before the list is published, and the
        /// list is replaced only when names were added or removed.
        /// </summary>
        private Boolean UpdateExtensionList(Boolean loadNewData)
        {
            System.Diagnostics.Stopwatch sw = System.Diagnostics.Stopwatch.StartNew();
            try
            {
                String host = ServerHostName;

                using (new ReaderWriterLockSlimExtension.UpgradeableReadLockHelper(lockExtensionList))
                {
                    if (!TestServer())
                    {
                        return false;
                    }

                    List<RMExtension> extList;
                    try
                    {
                        // Fetch errors return false without a timestamp, so the polling loop
                        // retries on its next pass.
                        extList = RMExtension.GetBulk(host);
                    }
                    catch (Exception ex)
                    {
                        Logger.WriteLog(String.Format("RMExtension.GetBulk exception with server [{0}].  Err: {1}\n\tException: {2}", host, ReplayManagerObject.ErrorMessage, ex));
                        return false;
                    }
                    SetTimeOfLastUpdate(UpdateTypeEnum.ExtensionInfo);

                    // Extensions are matched by Name only; a change to only a Description is not
                    // published, because neither set difference is non-empty.
                    HashSet<String> extKeys = new HashSet<string>(extList.Select(i => i.Name));
                    HashSet<String> myExtKeys = new HashSet<String>(GetExtensionListNoWait().Select(i => i.Name));

                    IEnumerable<String> myExtKeysNotFound = myExtKeys.Except(extKeys);
                    IEnumerable<String> extKeysNotFound = extKeys.Except(myExtKeys);

                    // removals
                    if (myExtKeysNotFound != null && myExtKeysNotFound.Count() > 0)
                    {
                        // The write lock on lockDictionaries keeps GetLockExtension from
                        // recreating a name while it is being removed.
                        using (new ReaderWriterLockSlimExtension.WriteLockHelper(lockDictionaries))
                        {
                            // extensions not found in extList
                            foreach (String extName in myExtKeysNotFound)
                            {
                                // GetLockExtension returns the existing lock because the name is
                                // still registered; the lock is dropped from lockDictionaryLists
                                // only after it is released.
                                using (new ReaderWriterLockSlimExtension.WriteLockHelper(GetLockExtension(extName)))
                                {
                                    // Detaches the change handlers so removed items stop raising
                                    // events for an extension that is gone.
                                    if (_backupSetsDictionary.ContainsKey(extName) && _backupSetsDictionary[extName] != null)
                                    {
                                        foreach (var item in _backupSetsDictionary[extName])
                                        {
                                            item.PropertyChanged -= backupSet_PropertyChanged;
                                        }
                                    }

                                    if (_restorePointsDictionary.ContainsKey(extName) && _restorePointsDictionary[extName] != null)
                                    {
                                        foreach (var item in _restorePointsDictionary[extName])
                                        {
                                            item.PropertyChanged -= restorePoint_PropertyChanged;
                                        }
                                    }
                                    // The three slots are removed outright, not set to null, so a
                                    // later lookup recreates null slots through GetLockExtension.
                                    _componentInfoDictionary.Remove(extName);
                                    _backupSetsDictionary.Remove(extName);
                                    _restorePointsDictionary.Remove(extName);
                                }
                                lockDictionaryLists.Remove(extName);
                            }
                        }
                    }
                    // additions
                    if (extKeysNotFound != null && extKeysNotFound.Count() > 0)
                    {
                        List<WaitHandle> ewhs = new List<WaitHandle>();
                        // With loadNewData false, new extensions are published with empty slots
                        // and are filled later by the polling loop or the version-driven fetches.
                        if (loadNewData)
                        {
                            //start threads and gather their ewh
                            foreach (String extName in extKeysNotFound)
                            {
                                // Three jobs per new extension, one each for component info,
                                // backup sets and restore points.
                                String tmp = (String)extName.Clone();
                                ManualResetEvent ewhci = new ManualResetEvent(false);
                                ewhs.Add(ewhci);
                                ThreadPool.QueueUserWorkItem(o => { UpdateComponentInfo(tmp, o); }, ewhci);

                                ManualResetEvent ewhbs = new ManualResetEvent(false);
                                ewhs.Add(ewhbs);
                                ThreadPool.QueueUserWorkItem(o =>
                                {
                                    UpdateBackupSets(tmp, o);
                                }, ewhbs);

                                ManualResetEvent ewhrp = new ManualResetEvent(false);
                                ewhs.Add(ewhrp);
                                ThreadPool.QueueUserWorkItem(o =>
                                {
                                    UpdateRestorePoints(tmp, o);
                                }, ewhrp);
                            }

                        }
                        // wait for all required get/updates to finish before setting the new list
                        if (ewhs.Count > 0)
                        {
                            // Listeners of ExtensionListChanged therefore find the new extensions'
                            // data already cached; three handles per extension and the 64-handle
                            // limit of WaitAll cap one call at 21 new extensions.
                            WaitHandle.WaitAll(ewhs.ToArray());
                        }

                        //update list of extensions
                        ExtensionList = extList;
                    }
                    else if (myExtKeysNotFound != null && myExtKeysNotFound.Count() > 0)
                    {
                        // Only removals: publishes the shorter list without loading anything.
                        ExtensionList = extList;
                    }

                    // Seeds the VolumeInfo timestamp when none exists, which delays the polling
                    // loop's first volume fetch by the full volume interval;
                    // CheckForUpdatesToNonVersionedData loads volumes directly instead.
                    KeyValuePair<UpdateTypeEnum, string> key = GetUpdateKey(UpdateTypeEnum.VolumeInfo, null);
                    if (!_lastUpdates.ContainsKey(key))
                    {
                        _lastUpdates.TryAdd(key, DateTime.Now);
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLogDebug("Threading Exception: {0:s}", ex.Message);
            }
            finally
            {
                sw.Stop();
                PrintTimingInfo(sw, loadNewData.ToString());
            }
            return false;
        }

        /// <summary>
        /// Thread-pool form used by ForceUpdateExtensionList; always sets the handle in finally.
        /// </summary>
        private Boolean UpdateExtensionList(Boolean loadNewData, object stateInfo)
        {
            try
            {
                return UpdateExtensionList(loadNewData);
            }
            catch (Exception ex)
            {
                Logger.WriteLogDebug("Threading Exception: {0:s}", ex.Message);
            }
            finally
            {
                SafeSetEventWaitHandle(stateInfo as EventWaitHandle);
            }
            return false;
        }

        /// <summary>
        /// Thread-pool wrapper: logs any exception and always sets the handle.
        /// </summary>
        private void UpdateBackupSets(String extensionName, object stateInfo)
        {
            try
            {
                UpdateBackupSets(extensionName);
            }
            catch (Exception ex)
            {
                Logger.WriteLogDebug("Threading Exception: {0:s}", ex.Message);
            }
            finally
            {
                SafeSetEventWaitHandle(stateInfo as EventWaitHandle);
            }
        }
        /// <summary>
        /// Fetches without holding an extension lock; SetBackupSets takes the write lock only when
        /// storing.
        /// </summary>
        private Boolean UpdateBackupSets(String extensionName)
        {
            System.Diagnostics.Stopwatch sw = System.Diagnostics.Stopwatch.StartNew();
            try
            {
                String host = ServerHostName;
                if (!TestServer())
                {
                    return false;
                }

                List<RMBackupSet> bsInfo;
                try
                {
                    // Fetch failures are logged and return false without a timestamp, so the
                    // extension is retried on the next trigger.
                    bsInfo = RMBackupSet.GetBulk(host, extensionName);
                }
                catch (Exception ex)
                {
                    Logger.WriteLog(String.Format("RMBackupSet.GetBulk exception with server [{0}] on extension [{1}].  Err: {2}\n\tException: {3}", host, extensionName, ReplayManagerObject.ErrorMessage, ex));
                    return false;
                }

                // Stamped before storing, so an unchanged list still counts as a successful
                // update.
                SetTimeOfLastUpdate(UpdateTypeEnum.ExtBackupSets, extensionName);
                SetBackupSets(extensionName, bsInfo);
                return true;
            }
            finally
            {
                sw.Stop();
                PrintTimingInfo(sw, extensionName);
            }
        }

        private void UpdateRestorePoints(String extensionName, object stateInfo)
        {
            try
            {
                UpdateRestorePoints(extensionName);
            }
            catch (Exception ex)
            {
                Logger.WriteLogDebug("Threading Exception: {0:s}", ex.Message);
            }
            finally
            {
                SafeSetEventWaitHandle(stateInfo as EventWaitHandle);
            }
        }
        /// <summary>
        /// Mirrors UpdateBackupSets for restore points but also catches and logs exceptions from
        /// storing.
        /// </summary>
        private Boolean UpdateRestorePoints(String extensionName)
        {
            System.Diagnostics.Stopwatch sw = System.Diagnostics.Stopwatch.StartNew();
            try
            {
                String host = ServerHostName;
                if (!TestServer())
                {
                    return false;
                }

                List<RMRestorePoint> rpInfo;
                try
                {
                    rpInfo = RMRestorePoint.GetBulk(host, extensionName);
                }
                catch (Exception ex)
                {
                    Logger.WriteLog(String.Format("RMRestorePoint.GetBulk exception with server [{0}] on extension [{1}].  Err: {2}\n\tException: {3}", host, extensionName, ReplayManagerObject.ErrorMessage, ex));
                    return false;
                }

                SetTimeOfLastUpdate(UpdateTypeEnum.ExtRestorePoints, extensionName);
                SetRestorePoints(extensionName, rpInfo);
                return true;
            }
            catch (Exception ex)
            {
                Logger.WriteLogDebug("Threading Exception: {0:s}", ex.Message);
            }
            finally
            {
                sw.Stop();
                PrintTimingInfo(sw, extensionName);
            }
            return false;
        }

        /// <summary>
        /// Thread-pool wrapper; clearCache is passed through to RMComponentInfo.GetBulk.
        /// </summary>
        private void UpdateComponentInfo(String extensionName, Boolean clearCache, object stateInfo)
        {
            try
            {
                UpdateComponentInfo(extensionName, clearCache);
            }
            catch (Exception ex)
            {
                Logger.WriteLogDebug("Threading Exception: {0:s}", ex.Message);
            }
            finally
            {
                SafeSetEventWaitHandle(stateInfo as EventWaitHandle);
            }
        }
        /// <summary>
        /// Defaults clearCache to false for the queued loads in UpdateExtensionList.
        /// </summary>
        private void UpdateComponentInfo(String extensionName, object stateInfo)
        {
            UpdateComponentInfo(extensionName, false,stateInfo);
        }
        private Boolean UpdateComponentInfo(String extensionName)
        {
            return UpdateComponentInfo(extensionName, false);
        }
        /// <summary>
        /// Up to three attempts; an attempt whose TestServer fails makes no call and no pause, so
        /// an unreachable server uses all three attempts at once.
        /// </summary>
        private Boolean UpdateComponentInfo(String extensionName, Boolean clearCache)
        {
            System.Diagnostics.Stopwatch sw = System.Diagnostics.Stopwatch.StartNew();
            try
            {
                String host = ServerHostName;
                List<RMComponentInfo> cInfo = null;
                String errorMessage = string.Empty;
                try
                {
                    for (int j = 0; j < 3 && cInfo == null; j++)
                    {
                        if (this.TestServer())
                        {
                           // errorMessage records the API's last error right after the call.
                           cInfo =  RMComponentInfo.GetBulk(host, extensionName, clearCache);
                           errorMessage = ReplayManagerObject.ErrorMessage;
                           // For the extension named "Volumes" an empty list counts as a failed
                           // attempt and is retried.
                           if (cInfo != null && extensionName.Equals("Volumes") && cInfo.Count == 0)
                           {
                              cInfo = null;
                           }

                            if (cInfo == null)
                            {
                                // Random.Next(2000) gives 0–1999, so retries wait between 250 and
                                // 2249 ms.
                                System.Threading.Thread.Sleep(new System.Random().Next(2000) + 250);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.WriteLog(String.Format("RMComponentInfo.GetBulk exception with server [{0}] on extension [{1}].  Err: {2}\n\tException: {3}", host, extensionName, ReplayManagerObject.ErrorMessage, ex));
                    return false;
                }
                // With no data and the heartbeat down, the slot keeps its old value, so
                // IsComponentDataReady stays false for an unloaded extension and the loop retries.
                if (cInfo == null && !IsServerAvailable)
                {
                    return false;
                }
                // After failed attempts while the server answers, the result is stored as an empty
                // list. This fills the null slot, so IsComponentDataReady stops asking for a restart.
                if(cInfo == null)
                {
                    cInfo = new List<RMComponentInfo>();
                }

                // for now, this should not happen
                if (!ServerHostName.Equals(host, StringComparison.InvariantCultureIgnoreCase))
                {
                    // ServerHostName is read again after the fetch; if the user switched servers
                    // meanwhile, the result belongs to the old host and is discarded.
                    Logger.WriteLog("Server components are invalid, active server changed from [{0}] to [{1}] Exiting without setting components", ServerHostName, host);
                    return false;
                }
                // Stamping marks this extension as updated even when cInfo is the empty list
                // substituted above.
                SetTimeOfLastUpdate(UpdateTypeEnum.ExtComponentInfo, extensionName);
                Logger.WriteLog("Setting components for [Server][Extension]: [{0}][{1}]", ServerHostName, extensionName);
                SetComponentInfo(extensionName, cInfo);
                return true;
            }
            finally
            {
                sw.Stop();
                PrintTimingInfo(sw, extensionName);
            }
        }

        /// <summary>
        /// Three modes: no queue and no ids fetches everything; no queue with ids fetches only
        /// those ids; a queue fetches that queue plus every cached process that is not complete.
        /// The handle is set in finally for every path.
        /// </summary>
        private Boolean UpdateAsyncList(ProcessQueueType? queueName, object stateInfo, params UInt64[] ids)
        {
            System.Diagnostics.Stopwatch sw = System.Diagnostics.Stopwatch.StartNew();
            try
            {
                // The host is captured once so every GetBulk call in this run targets the same
                // server.
                String rmsName = ServerHostName;
                List<AsyncProcess> newAsyncList = new List<AsyncProcess>();


                if (!TestServer())
                {
                    return false;
                }

                Boolean listChanged = false;
                // Upgradeable lock serializes whole refreshes; the write lock is taken only for
                // the final merge.
                using (new ReaderWriterLockSlimExtension.UpgradeableReadLockHelper(lockAsync))
                {

                    List<UInt64> idList = new List<UInt64>();
                    if (ids != null)
                    {
                        idList.AddRange(ids);
                    }

                    try
                    {



                        // if a specific queuename is requested, clear out the previously stored set of data for that queue
                        if (!queueName.HasValue)
                        {
                            // Fetches exactly the requested processes; the removal step below is
                            // skipped in this mode.
                            if (idList.Count > 0)
                            {
                                newAsyncList.AddRange(AsyncProcess.GetBulk(rmsName, idList.ToArray()));
                            }
                            else
                            {
                                newAsyncList.AddRange(AsyncProcess.GetBulk(rmsName));
                            }
                        }
                        else
                        {
                            // pull up to date data on any asyncprocesses that aren't complete yet
                            // this should capture updates of work with the ids specified in the call to 'get bulk' below
                            idList.AddRange(_asyncList.Values.Where(o => o != null && !o.IsComplete).Select(o => o.AsyncID));

                            // Queue fetch; the literal arguments are passed through to
                            // AsyncProcess.GetBulk unchanged.
                            newAsyncList.AddRange(AsyncProcess.GetBulk(rmsName, (Boolean?)false, (Boolean?)null, null, (Guid?)null, (Guid?)null, queueName));

                            // find objects we said we need, but weren't retrieved in the previous call
                            if (idList.Count > 0)
                            {
                                // Removes ids the queue fetch already returned. Example: pending
                                // ids {5, 7, 9} and a queue result with 7 leave {5, 9} to fetch by
                                // id.
                                newAsyncList.ForEach(o => idList.Remove(o.AsyncID));
                                newAsyncList.AddRange(AsyncProcess.GetBulk(rmsName, idList.ToArray()));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.WriteLog(String.Format("AsyncProcess.GetBulk exception with server [{0}].  Err: {1}\n\tException: {2}", rmsName, ReplayManagerObject.ErrorMessage, ex));
                        return false;
                    }

                    // An unfiltered fetch stamps every async type, which resets all their
                    // intervals together.
                    if (!queueName.HasValue)
                    {
                        // if we're not filtering by queue, all queue types have been retrieved
                        SetTimeOfLastUpdate(UpdateTypeEnum.AsyncAll);
                        SetTimeOfLastUpdate(UpdateTypeEnum.AsyncBackupJobs);
                        SetTimeOfLastUpdate(UpdateTypeEnum.AsyncTasks);
                        SetTimeOfLastUpdate(UpdateTypeEnum.AsyncNone);
                        SetTimeOfLastUpdate(UpdateTypeEnum.AsyncOther);
                        SetTimeOfLastUpdate(UpdateTypeEnum.AsyncUndefined);
                    }
                    else
                    {
                        // set the timestamp for the type of queue retrieved
                        switch (queueName.Value)
                        {
                            // Only the refreshed queue's type is stamped; ProcessQueueType values
                            // not listed stamp nothing.
                            case ProcessQueueType.Undefined:
                                SetTimeOfLastUpdate(UpdateTypeEnum.AsyncUndefined);
                                break;
                            case ProcessQueueType.None:
                                SetTimeOfLastUpdate(UpdateTypeEnum.AsyncNone);
                                break;
                            case ProcessQueueType.Tasks:
                                SetTimeOfLastUpdate(UpdateTypeEnum.AsyncTasks);
                                break;
                            case ProcessQueueType.BackupJobs:
                                SetTimeOfLastUpdate(UpdateTypeEnum.AsyncBackupJobs);
                                break;
                            case ProcessQueueType.Other:
                                SetTimeOfLastUpdate(UpdateTypeEnum.AsyncOther);
                                break;
                        }
                    }

                    // put retrieved data into a lookup table
                    Dictionary<ulong, AsyncProcess> retrievedData = new Dictionary<ulong, AsyncProcess>();
                    // Keyed by AsyncID; a later duplicate overwrites an earlier one, which covers
                    // ids fetched twice.
                    foreach (var item in newAsyncList)
                    {
                        retrievedData[item.AsyncID] = item;
                    }

                    // The write lock makes the diff and merge atomic with respect to other
                    // refreshes.
                    using (new ReaderWriterLockSlimExtension.WriteLockHelper(lockAsync))
                    {
                        // check to see what is missing and what is different
                        List<ulong> removedKeys = _asyncList.Keys.Except(retrievedData.Keys).ToList();
                        // Set differences on AsyncID give entries gone from the server result and
                        // entries new to the cache.
                        List<ulong> addedKeys = retrievedData.Keys.Except(_asyncList.Keys).ToList();
                        List<ulong> changedKeys = new List<ulong>();

                        foreach (var key in retrievedData.Keys.Intersect(_asyncList.Keys))
                        {
                            // Only the listed fields are compared; a change elsewhere does not
                            // replace the cached object or raise AsyncListChanged.
                            if ((retrievedData[key].AsyncID != _asyncList[key].AsyncID)
                                || (retrievedData[key].TaskTitle != _asyncList[key].TaskTitle)
                                || (retrievedData[key].TaskSubtitle != _asyncList[key].TaskSubtitle)
                                || (retrievedData[key].ParentQueue != _asyncList[key].ParentQueue)
                                || (retrievedData[key].QueueOrder != _asyncList[key].QueueOrder)
                                || (retrievedData[key].Extension != _asyncList[key].Extension)
                                || (retrievedData[key].BackupSetId != _asyncList[key].BackupSetId)
                                || (retrievedData[key].RestorePointId != _asyncList[key].RestorePointId)
                                || (retrievedData[key].Status != _asyncList[key].Status)
                                || (retrievedData[key].FailureReason != _asyncList[key].FailureReason)
                                || (retrievedData[key].TotalSteps != _asyncList[key].TotalSteps)
                                || (retrievedData[key].CurrentStep != _asyncList[key].CurrentStep)
                                || (retrievedData[key].TimeCreated != _asyncList[key].TimeCreated)
                                || (retrievedData[key].TimeComplete != _asyncList[key].TimeComplete)
                                || (retrievedData[key].IsFailed != _asyncList[key].IsFailed)
                                || (retrievedData[key].IsComplete != _asyncList[key].IsComplete)
                            )
                            {
                                //keys differ
                                changedKeys.Add(key);
                            }
                        }
                        // Deletions happen only after a full, unfiltered fetch; queue or id
                        // refreshes never remove entries, so processes missing from the server
                        // stay cached until the next full refresh.
                        if (!queueName.HasValue)
                        {
                            // if we're pulling all 
                            if (ids == null || ids.Length == 0)
                            {
                                foreach (var key in removedKeys)
                                {
                                    _asyncList.Remove(key);
                                    listChanged = true;
                                }
                            }
                        }

                        // Changed and new entries are replaced by the freshly fetched objects, not
                        // updated in place.
                        foreach (var key in changedKeys)
                        {
                            _asyncList[key] = retrievedData[key];
                            listChanged = true;
                        }
                        foreach (var key in addedKeys)
                        {
                            _asyncList[key] = retrievedData[key];
                            listChanged = true;
                        }
                    }
                }

                // Raised after the write lock is released, on the fetching thread, and only when
                // something was removed, changed or added.
                if (listChanged)
                {
                    OnAsyncListChanged(new EventArgs());
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.WriteLogDebug("Threading Exception: {0:s}", ex.Message);
            }
            finally
            {
                sw.Stop();
                PrintTimingInfo(sw, "ASYNC");
                SafeSetEventWaitHandle(stateInfo as EventWaitHandle);
            }
            return false;

        }

        /// <summary>
        /// Maps an async UpdateTypeEnum to a queue; AsyncAll becomes null, meaning all queues.
        /// </summary>
        private void UpdateAsyncList(UpdateTypeEnum arg, object stateInfo)
        {
            switch (arg)
            {
                case UpdateTypeEnum.AsyncAll:
                    UpdateAsyncList(null, stateInfo);
                    break;
                case UpdateTypeEnum.AsyncBackupJobs:
                    UpdateAsyncList(ProcessQueueType.BackupJobs, stateInfo);
                    break;
                case UpdateTypeEnum.AsyncTasks:
                    UpdateAsyncList(ProcessQueueType.Tasks, stateInfo);
                    break;
                case UpdateTypeEnum.AsyncNone:
                    UpdateAsyncList(ProcessQueueType.None, stateInfo);
                    break;
                case UpdateTypeEnum.AsyncUndefined:
                    UpdateAsyncList(ProcessQueueType.Undefined, stateInfo);
                    break;
                case UpdateTypeEnum.AsyncOther:
                    UpdateAsyncList(ProcessQueueType.Other, stateInfo);
                    break;
                // Non-async types do no work but still release the waiter.
                default:
                    SafeSetEventWaitHandle(stateInfo as EventWaitHandle);
                    break;
            }

        }
        #endregion
        #region Data Retrieval
        /// <summary>
        /// Returns null only when WaitUntilReady gives up, and otherwise a read-only copy, possibly
        /// empty.
        /// </summary>
        public IList<RMVolumeInfo> VolumeInfo
        {
            get
            {
                if (!WaitUntilReady())
                {
                    return null;
                }
                return GetVolumeInfoNoWait();
            }
            // The setter runs the comparison again under the write lock and raises
            // VolumeInfoChanged while still holding it, so handlers on other threads that read
            // volumes wait until it is released.
            private set
            {
                using (new ReaderWriterLockSlimExtension.WriteLockHelper(lockVolume))
                {
                    if (CheckVolumeInfo(value))
                    {
                        _volumeInfo.Clear();
                        if (value != null)
                        {
                            _volumeInfo.AddRange(SortVolumeInfo(value));
                        }
                        OnVolumeInfoChanged(new EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// Copies under a read lock so callers can enumerate while the cache is replaced.
        /// </summary>
        private IList<RMVolumeInfo> GetVolumeInfoNoWait()
        {
            using (new ReaderWriterLockSlimExtension.ReadLockHelper(lockVolume))
            {
                if (_volumeInfo == null)
                {
                    return new List<RMVolumeInfo>().AsReadOnly();
                }
                List<RMVolumeInfo> returnList = new List<RMVolumeInfo>(_volumeInfo);
                return returnList.AsReadOnly();
            }
        }

        /// <summary>
        /// Same wait rule as VolumeInfo: null on timeout, otherwise a read-only copy.
        /// </summary>
        public IList<RMExtension> ExtensionList
        {
            get
            {
                if (!WaitUntilReady())
                {
                    return null;
                }
                return GetExtensionListNoWait();
            }
            private set
            {
                // Unlike the VolumeInfo setter, the event is raised after the lock is released.
                Boolean valueChanged = false;
                using (new ReaderWriterLockSlimExtension.WriteLockHelper(lockExtensionList))
                {
                    if (CheckExtensions(value))
                    {
                        _extensionList.Clear();
                             if (value != null)
                        {
                            _extensionList.AddRange(SortExtensions(value));
                        }
                        valueChanged = true;
                    }
                }
                if (valueChanged)
                {
                    OnExtensionListChanged(new EventArgs());
                }
            }
        }

        /// <summary>
        /// Never returns null, which the polling loop and UpdateExtensionList rely on when they
        /// call Select on the result.
        /// </summary>
        private IList<RMExtension> GetExtensionListNoWait()
        {
            using (new ReaderWriterLockSlimExtension.ReadLockHelper(lockExtensionList))
            {
                if (_extensionList == null)
                {
                    return new List<RMExtension>().AsReadOnly();
                }
                List<RMExtension> returnList = new List<RMExtension>(_extensionList);
                return returnList.AsReadOnly();
            }
        }

        /// <summary>
        /// Polls without sleeping until the list is non-empty or the timeout passes. A zero or
        /// negative timeout returns null because the loop never runs; otherwise the result may be
        /// an empty list.
        /// </summary>
        internal IList<RMExtension> GetExtensionListWhenAvailable(TimeSpan timeout)
        {
            DateTime endTime = DateTime.Now.Add(timeout);
            IList<RMExtension> returnValue = null;
            while(DateTime.Now<endTime && (returnValue == null || returnValue.Count == 0))
            {
                returnValue = GetExtensionListNoWait();
            }
            return returnValue;
        }

        /// <summary>
        /// Reads the selected server from ExplorerMainRibbon.CurrentServer each time; when it is
        /// empty while the gate is open, the getter closes the gate and stops polling as a side
        /// effect.
        /// </summary>
        public String ServerHostName
        {
            get
            {
                String rmsHost = ExplorerMainRibbon.CurrentServer;
                if (String.IsNullOrEmpty(rmsHost) && isReady)
                {
                    isReady = false;
                    stopPolling = true;
                    shouldWaitForReady = false;
                }
                return rmsHost;
            }
        }

        /// <summary>
        /// Set by ReAuthenticate and UpdateRmsVersionInfo; null until the first successful version
        /// fetch or after a server switch.
        /// </summary>
        public RMVersion RmsVersionInfo
        {
            get;
            private set;
        }

        public ReplayManagerServiceHostType GetHostType
        {
            get
            {
                // Looks up the host type that ReplayManagerService records for the selected
                // server; TestServer passes it to Ping.
                return ReplayManagerService.GetHostTypeLookup(ServerHostName);
            }
        }

        /// <summary>
        /// With background true it requeues itself on the thread pool with background false;
        /// clearFirst is applied at once on the calling thread and again inside the job.
        /// </summary>
        private void UpdateRmsVersionInfo(Boolean clearFirst, Boolean background)
        {
            
            try
            {
                if (clearFirst)
                {
                    RmsVersionInfo = null;
                }
                // The queued job runs the synchronous branch, so RmsVersionInfo is updated later
                // and this call returns at once.
                if (background)
                {
                    ThreadPool.QueueUserWorkItem(o => { UpdateRmsVersionInfo(clearFirst, false); });
                }
                else
                {
                    if (String.IsNullOrEmpty(ServerHostName))
                    {
                        RmsVersionInfo = null;
                        return;
                    }
                    // A null result keeps the previous version and sets no timestamp, so the loop
                    // retries on its next pass.
                    if (TestServer())
                    {
                        RMVersion version = RMVersion.Get(ServerHostName);
                        if (version != null)
                        {
                            RmsVersionInfo = version;
                            SetTimeOfLastUpdate(UpdateTypeEnum.RmsHostVersion);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLogDebug("Threading Exception: {0:s}", ex.Message);
            }

        }

        /// <summary>
        /// Each GetBackupSets call may wait up to a minute for the gate; an extension whose wait
        /// fails contributes nothing.
        /// </summary>
        public IList<RMBackupSet> GetAllBackupSets()
        {
            List<RMBackupSet> rv = new List<RMBackupSet>();
            foreach (var extItem in GetExtensionListNoWait())
            {
                IList<RMBackupSet> bs = GetBackupSets(extItem.Name);
                if (bs != null)
                {
                    rv.AddRange(bs);
                }
            }
            // Drops null items that may be present in the cached lists.
            rv.RemoveAll(bs => bs == null);
            return rv.AsReadOnly();
        }

        public IList<RMRestorePoint> GetAllRestorePoints()
        {
            List<RMRestorePoint> rv = new List<RMRestorePoint>();
            foreach (var extItem in GetExtensionListNoWait())
            {
                IList<RMRestorePoint> rp = GetRestorePoints(extItem.Name);
                if (rp != null)
                {
                    rv.AddRange(rp);
                }
            }
            rv.RemoveAll(rp => rp == null);
            return rv.AsReadOnly();
        }

        /// <summary>
        /// Null means the gate did not open within a minute; an empty list means no data, or not
        /// loaded yet.
        /// </summary>
        public IList<RMComponentInfo> GetComponentInfo(String extensionName)
        {
            if (!WaitUntilReady())
            {
                return null;
            }
            return GetComponentInfoNoWait(extensionName);
        }

        /// <summary>
        /// GetLockExtension guarantees the key exists, so the indexer does not throw for unknown
        /// names; a null slot reads as an empty list.
        /// </summary>
        private IList<RMComponentInfo> GetComponentInfoNoWait(String extensionName)
        {
            using (new ReaderWriterLockSlimExtension.ReadLockHelper(GetLockExtension(extensionName)))
            {
                List<RMComponentInfo> data = _componentInfoDictionary[extensionName];
                if (data == null)
                {
                    return new List<RMComponentInfo>().AsReadOnly();
                }
                List<RMComponentInfo> returnList = new List<RMComponentInfo>(data);
                return returnList.AsReadOnly();
            }
        }

        /// <summary>
        /// False while the gate is closed or while the extension's slot is null; calling it for an
        /// unknown name creates the slot.
        /// </summary>
        public Boolean IsComponentDataReady(String extensionName)
        {
            if (!isReady)
            {
                return false;
            }
            using (new ReaderWriterLockSlimExtension.ReadLockHelper(GetLockExtension(extensionName)))
            {
                // The ContainsKey test keeps this safe when ServerNameChanged removes the entries
                // in between.
                if (!_componentInfoDictionary.ContainsKey(extensionName) || _componentInfoDictionary[extensionName] == null)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Waits for the gate like the other public getters; returns a read-only copy.
        /// </summary>
        public IList<RMBackupSet> GetBackupSets(String extensionName)
        {
            if (!WaitUntilReady())
            {
                return null;
            }
            return GetBackupSetsNoWait(extensionName);
        }

        /// <summary>
        /// Null slots read as an empty list, which is why CheckBackupSet never sees null current
        /// data.
        /// </summary>
        private IList<RMBackupSet> GetBackupSetsNoWait(String extensionName)
        {
            using (new ReaderWriterLockSlimExtension.ReadLockHelper(GetLockExtension(extensionName)))
            {
                List<RMBackupSet> data = _backupSetsDictionary[extensionName];
                if (data == null)
                {
                    return new List<RMBackupSet>().AsReadOnly();
                }
                List<RMBackupSet> returnList = new List<RMBackupSet>(data);
                return returnList.AsReadOnly();
            }
        }

        /// <summary>
        /// Same pattern as GetBackupSets for restore points.
        /// </summary>
        public IList<RMRestorePoint> GetRestorePoints(String extensionName)
        {
            if (!WaitUntilReady())
            {
                return null;
            }
            return GetRestorePointsNoWait(extensionName);
        }

        /// <summary>
        /// Reads _asyncList without lockAsync; ConcurrentDictionary.Values returns a snapshot, so
        /// the result is consistent even during a merge.
        /// </summary>
        public IList<AsyncProcess> GetAllAsync(Boolean inProgressOnly)
        {
            if (_asyncList == null)
            {
                return new List<AsyncProcess>().AsReadOnly();
            }
            if (inProgressOnly)
            {
                return _asyncList.Values.Where(o => !o.IsComplete).ToList().AsReadOnly();
            }
            return _asyncList.Values.ToList().AsReadOnly();
        }

        /// <summary>
        /// Filters the same snapshot by ParentQueue; inProgressOnly drops completed processes
        /// first.
        /// </summary>
        public IList<AsyncProcess> GetAllAsyncBackupJobs(Boolean inProgressOnly)
        {
            return GetAllAsync(inProgressOnly).Where(o => o.ParentQueue == ProcessQueueType.BackupJobs).ToList().AsReadOnly();
        }

        public IList<AsyncProcess> GetAllAsyncTasks(Boolean inProgressOnly)
        {
            return GetAllAsync(inProgressOnly).Where(o => o.ParentQueue == ProcessQueueType.Tasks).ToList().AsReadOnly();
        }

        /// <summary>
        /// Failed processes of every queue, complete or not.
        /// </summary>
        public IList<AsyncProcess> GetAllAsyncFailed()
        {
            if (_asyncList == null)
            {
                return new List<AsyncProcess>().AsReadOnly();
            }
            return _asyncList.Values.Where(o => o.IsFailed).ToList().AsReadOnly();
        }

        /// <summary>
        /// Same copy-under-read-lock pattern as the other per-extension getters.
        /// </summary>
        private IList<RMRestorePoint> GetRestorePointsNoWait(String extensionName)
        {
            using (new ReaderWriterLockSlimExtension.ReadLockHelper(GetLockExtension(extensionName)))
            {
                List<RMRestorePoint> data = _restorePointsDictionary[extensionName];
                if (data == null)
                {
                    return new List<RMRestorePoint>().AsReadOnly();
                }
                List<RMRestorePoint> returnList = new List<RMRestorePoint>(data);
                return returnList.AsReadOnly();
            }
        }

        /// <summary>
        /// Reuses the slot's list object when one exists; the event is raised only after the
        /// extension lock is released.
        /// </summary>
        private void SetComponentInfo(String extensionName, IList<RMComponentInfo> newData)
        {
            Boolean valueChanged = false;
    
            using (new ReaderWriterLockSlimExtension.WriteLockHelper(GetLockExtension(extensionName)))
            {
                // CheckComponentInfo runs under the write lock, so the compared snapshot cannot
                // change before it is stored.
                if (CheckComponentInfo(extensionName, newData))
                {
                    // A null slot gets a new list, and the empty-list rule in CheckComponentInfo
                    // makes sure this happens for empty results too.
                    if (_componentInfoDictionary[extensionName] == null)
                    {
                        _componentInfoDictionary[extensionName] = new List<RMComponentInfo>();
                    }
                    else
                    {
                        _componentInfoDictionary[extensionName].Clear();
                    }
                    if (newData != null)
                    {
                        _componentInfoDictionary[extensionName].AddRange(SortComponentInfo(newData));
                    }
                    valueChanged = true;
                }
            }
            if (valueChanged)
            {
                OnExtensionComponentInfoChanged(new ExtensionDataEventArgs(extensionName));
            }
        }

        /// <summary>
        /// Detaches the handler from every old item before clearing, then attaches it to every new
        /// item, so each cached item carries it exactly once.
        /// </summary>
        private void SetBackupSets(String extensionName, IList<RMBackupSet> newData)
        {
            Boolean valueChanged = false;
            using (new ReaderWriterLockSlimExtension.WriteLockHelper(GetLockExtension(extensionName)))
            {
                if (CheckBackupSet(extensionName, newData))
                {
                    if (_backupSetsDictionary[extensionName] == null)
                    {
                        _backupSetsDictionary[extensionName] = new List<RMBackupSet>();
                    }
                    else
                    {

                        // Without detaching, replaced items would keep raising
                        // ExtensionBackupSetsChanged.
                        foreach (var item in _backupSetsDictionary[extensionName])
                        {
                            item.PropertyChanged -= backupSet_PropertyChanged;
                        }
                        _backupSetsDictionary[extensionName].Clear();
                    }
                    if (newData != null)
                    {
                        // Handlers are attached through newData; the sorted copy stored below
                        // holds the same objects.
                        foreach (var item in newData)
                        {
                            item.PropertyChanged += backupSet_PropertyChanged;
                        }
                        _backupSetsDictionary[extensionName].AddRange(SortBackupSet(newData));
                    }
                    valueChanged = true;
                }
            }
            if (valueChanged)
            {

                OnExtensionBackupSetsChanged(new ExtensionDataEventArgs(extensionName));
            }
        }

        /// <summary>
        /// Same replace-and-rewire pattern as SetBackupSets, for restore points.
        /// </summary>
        private void SetRestorePoints(String extensionName, IList<RMRestorePoint> newData)
        {
            Boolean valueChanged = false;
            using (new ReaderWriterLockSlimExtension.WriteLockHelper(GetLockExtension(extensionName)))
            {
                if (CheckRestorePoint(extensionName, newData))
                {
                    if (_restorePointsDictionary[extensionName] == null)
                    {
                        _restorePointsDictionary[extensionName] = new List<RMRestorePoint>();
                    }
                    else
                    {
                        foreach (var item in _restorePointsDictionary[extensionName])
                        {
                            item.PropertyChanged -= restorePoint_PropertyChanged;
                        }
                        _restorePointsDictionary[extensionName].Clear();
                    }
                    if (newData != null)
                    {
                        foreach (var item in newData)
                        {
                            item.PropertyChanged += restorePoint_PropertyChanged;
                        }
                        _restorePointsDictionary[extensionName].AddRange(SortRestorePoint(newData));
                    }
                    valueChanged = true;
                }
            }
            if (valueChanged)
            {
                OnExtensionRestorePointsChanged(new ExtensionDataEventArgs(extensionName));
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Listeners get these only while isReady is true; the On* raisers drop them otherwise.
        /// </summary>
        public event EventHandler VolumeInfoChanged;
        public event EventHandler ExtensionListChanged;
        /// <summary>
        /// The ExtensionDataEventArgs carries the extension name, so listeners can refresh just
        /// that extension.
        /// </summary>
        public event EventHandler<ExtensionDataEventArgs> ExtensionComponentInfoChanged;
        public event EventHandler<ExtensionDataEventArgs> ExtensionBackupSetsChanged;
        public event EventHandler<ExtensionDataEventArgs> ExtensionRestorePointsChanged;

        /// <summary>
        /// Raised synchronously by OnServerChange after the gate is closed and before reloading
        /// starts.
        /// </summary>
        public event EventHandler<ServerChangedEventArgs> ServerChanged;

        #region Raise events Asynchronously
        public void ForceUpdateBackupSets(String extensionName)
        {
            ForceUpdateBackupSets(extensionName, null);
        }
        /// <summary>
        /// Queues the fetch on the thread pool; wait, if given, is set when the job finishes. The
        /// caller owns the handle, which is never closed here.
        /// </summary>
        public void ForceUpdateBackupSets(String extensionName, EventWaitHandle wait)
        {
            ThreadPool.QueueUserWorkItem(o =>
            {
                UpdateBackupSets(extensionName, o);
            }, wait);
        }

        public void ForceUpdateRestorePoints(String extensionName)
        {
            ForceUpdateRestorePoints(extensionName, null);
        }
        public void ForceUpdateRestorePoints(String extensionName, EventWaitHandle wait)
        {
            ThreadPool.QueueUserWorkItem(o =>
            {
                UpdateRestorePoints(extensionName, o);
            }, wait);
        }

        public void ForceUpdateVolumeInfo()
        {
            ForceUpdateVolumeInfo(null);
        }
        /// <summary>
        /// Forces RMVolumeInfo.GetBulk with forceRefresh true.
        /// </summary>
        public void ForceUpdateVolumeInfo(EventWaitHandle wait)
        {
            ThreadPool.QueueUserWorkItem(wh => {UpdateVolumeInfo(true, wh);}, wait );
        }

        public void ForceUpdateExtensionList()
        {
            ForceUpdateExtensionList(null);
        }
        public void ForceUpdateExtensionList(EventWaitHandle wait)
        {
            // loadNewData true, so new extensions are fully loaded before ExtensionList changes.
            ThreadPool.QueueUserWorkItem(o => { UpdateExtensionList(true, o); }, wait);
        }

        public void ForceUpdateComponentInfo(String extensionName)
        {
            ForceUpdateComponentInfo(extensionName, null);
        }
        public void ForceUpdateComponentInfo(String extensionName, EventWaitHandle wait)
        {
            ForceUpdateComponentInfo(extensionName, false, wait);
        }

        /// <summary>
        /// clearCache is passed to RMComponentInfo.GetBulk.
        /// </summary>
        public void ForceUpdateComponentInfo(String extensionName, Boolean clearCache, EventWaitHandle wait)
        {
            ThreadPool.QueueUserWorkItem(o => { UpdateComponentInfo(extensionName, clearCache, o); }, wait);
        }

        public void ForceUpdateAsyncAll()
        {
            ForceUpdateAsyncAll(null);
        }
        public void ForceUpdateAsyncAll(EventWaitHandle wait)
        {
            // Full refresh of every queue; the only path besides the scheduled AsyncAll run that
            // removes processes from the cache.
            ThreadPool.QueueUserWorkItem(o => { UpdateAsyncList(null, o); }, wait);
        }

        public void ForceUpdateAsyncQueue(ProcessQueueType queue)
        {
            ForceUpdateAsyncQueue(queue, null);
        }
        public void ForceUpdateAsyncQueue(ProcessQueueType queue, EventWaitHandle wait)
        {

            // Refreshes one queue plus the cached processes that are not complete.
            ThreadPool.QueueUserWorkItem(o => { UpdateAsyncList(queue, o); }, wait);
        }

        public void ForceUpdateAsyncSpecific(params UInt64[] ids)
        {
            ForceUpdateAsyncSpecific(null, ids);
        }
        public void ForceUpdateAsyncSpecific(EventWaitHandle wait, params UInt64[] ids)
        {
            // Copies the ids so later changes to the caller's array do not affect the queued job.
            UInt64[] idsCopy = (UInt64[])ids.Clone();
            ThreadPool.QueueUserWorkItem(o => { UpdateAsyncList(null, o, idsCopy); }, wait);
            return;
        }
        #endregion

        #region Raise Events
        /// <summary>
        /// While the gate is closed nothing is raised, so the versioned data loaded inside
        /// ServerNameChanged before isReady is set produces no change events.
        /// </summary>
        private void OnVolumeInfoChanged(EventArgs e)
        {
            if (!isReady)
            {
                return;
            }

            EventHandler evtHandler = VolumeInfoChanged;
            if (evtHandler != null)
            {
                evtHandler(this, e);
            }
        }

        private void OnExtensionListChanged(EventArgs e)
        {
            if (!isReady)
            {
                return;
            }

            EventHandler evtHandler = ExtensionListChanged;
            if (evtHandler != null)
            {
                evtHandler(this, e);
            }
        }

        private void OnExtensionComponentInfoChanged(ExtensionDataEventArgs e)
        {
            if (!isReady)
            {
                return;
            }

            EventHandler<ExtensionDataEventArgs> evtHandler = ExtensionComponentInfoChanged;
            if (evtHandler != null)
            {
                evtHandler(this, e);
            }
        }

        private void OnExtensionBackupSetsChanged(ExtensionDataEventArgs e)
        {
            if (!isReady)
            {
                return;
            }

            EventHandler<ExtensionDataEventArgs> evtHandler = ExtensionBackupSetsChanged;
            if (evtHandler != null)
            {
                evtHandler(this, e);
            }
        }

        private void OnExtensionRestorePointsChanged(ExtensionDataEventArgs e)
        {
            if (!isReady)
            {
                return;
            }

            EventHandler<ExtensionDataEventArgs> evtHandler = ExtensionRestorePointsChanged;
            if (evtHandler != null)
            {
                evtHandler(this, e);
            }
        }
        #endregion
        /// <summary>
        /// Closes the gate, clears every cache and lock, resets timings, then reloads: versioned
        /// data is waited for before isReady opens the gate, non-versioned data up to three minutes
        /// after. stateInfo is set once the versioned load returns, which is what releases
        /// OnServerChange.
        /// </summary>
        public void ServerNameChanged(object stateInfo)
        {
            isReady = false;
            stopPolling = true;
            shouldWaitForReady = true;
            

            try
            {
                // clear existing data
                using (new ReaderWriterLockSlimExtension.WriteLockHelper(lockExtensionList))
                using (new ReaderWriterLockSlimExtension.WriteLockHelper(lockDictionaries))
                {
                    // Counters restart for the new host; timeOfLastPing at MinValue makes the next
                    // TestServer ping at once, while pingState keeps its last value until then.
                    savedPings = 0;
                    currentPingCount = 0;
                    previousPingCount = 0;
                    // RmsVersionInfo is cleared so the polling loop's null test triggers a version
                    // fetch for the new host.
                    timeOfLastPing = DateTime.MinValue;
                    RmsVersionInfo = null;
                    // clear out extensions bags
                    foreach (String extName in new List<String>(lockDictionaryLists.Keys))
                    {
                        // The keys are copied into a list first because entries are removed during
                        // the loop; the outer write lock on lockDictionaries lets GetLockExtension
                        // be called recursively here.
                        using (new ReaderWriterLockSlimExtension.WriteLockHelper(GetLockExtension(extName)))
                        {
                            if (_backupSetsDictionary.ContainsKey(extName) && _backupSetsDictionary[extName] != null)
                            {
                                foreach (var item in _backupSetsDictionary[extName])
                                {
                                    item.PropertyChanged -= backupSet_PropertyChanged;
                                }
                            }

                            if (_restorePointsDictionary.ContainsKey(extName) && _restorePointsDictionary[extName] != null)
                            {
                                foreach (var item in _restorePointsDictionary[extName])
                                {
                                    item.PropertyChanged -= restorePoint_PropertyChanged;
                                }
                            }
                            _componentInfoDictionary.Remove(extName);
                            _backupSetsDictionary.Remove(extName);
                            _restorePointsDictionary.Remove(extName);
                        }
                        // The lock is removed after release so no thread keeps waiting on a lock
                        // that is gone.
                        lockDictionaryLists.Remove(extName);
                    }
                    using (new ReaderWriterLockSlimExtension.WriteLockHelper(lockCurrentVersionInfo))
                    {
                        _currentVersionInfo.Clear();
                    }
                    // The outer using already holds this lock; the recursive policy lets it be
                    // entered again.
                    using (new ReaderWriterLockSlimExtension.WriteLockHelper(lockExtensionList))
                    {
                        _extensionList.Clear();
                    }
                    using (new ReaderWriterLockSlimExtension.WriteLockHelper(lockVolume))
                    {
                        _volumeInfo.Clear();
                    }
                    using (new ReaderWriterLockSlimExtension.WriteLockHelper(lockAsync))
                    {
                        _asyncList.Clear();
                    }
                    using (new ReaderWriterLockSlimExtension.WriteLockHelper(lockLastUpdate))
                    {
                        _lastUpdates.Clear();
                    }   
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLogDebug("Exception caught while clearing locks: {0}", ex.Message);
            }


            // Rerun because the local-server check depends on the new host name.
            ResetTimings();

            // With no server selected only the handle is set; the gate stays closed and polling
            // stays stopped.
            if (!String.IsNullOrEmpty(ServerHostName))
            {
                IList<WaitHandle> ewhsAsyncVersion = null;
                IList<WaitHandle> ewhsAsyncNonVersion = null;
                try
                {
                    // Blocks until the version-driven fetches finish and returns null, so
                    // ewhsAsyncVersion is null and its three-minute wait below is skipped.
                    ewhsAsyncVersion = CheckForUpdatesToVersionedData(true, false);
                    // Queues volume and component loads without waiting and keeps their handles
                    // for the wait after the gate opens.
                    ewhsAsyncNonVersion = CheckForUpdatesToNonVersionedData(false, true, false);
                    // Clears the old version at once and fetches the new one on the thread pool.
                    UpdateRmsVersionInfo(true, true);
                }
                catch(Exception ex)
                {
                    Logger.WriteLogDebug("Exception caught while getting updates: {0}", ex.Message);
                }

                // Releases OnServerChange before volumes and components finish loading.
                SafeSetEventWaitHandle(stateInfo as EventWaitHandle);
                // With wait true above this is normally null, so no wait happens here.
                if (ewhsAsyncVersion != null && ewhsAsyncVersion.Count > 0)
                {
                    // waits 3 minutes for data to finish loading, no need for the extra gui hang.
                    WaitHandle.WaitAll(ewhsAsyncVersion.ToArray(),new TimeSpan(0,3,0));
                }
                // The gate opens before non-versioned data finishes, so early reads of volumes or
                // components may return empty lists.
                isReady = true; // opens the gate for external tools
                if (ewhsAsyncNonVersion != null && ewhsAsyncNonVersion.Count > 0)
                {
                    // waits 3 minutes for data to finish loading, no need for the extra gui hang.
                    WaitHandle.WaitAll(ewhsAsyncNonVersion.ToArray(), new TimeSpan(0, 3, 0));
                }
                // Polling restarts only after the non-versioned loads finish or three minutes
                // pass.
                stopPolling = false; // restart polling
            }
            else
            {
                SafeSetEventWaitHandle(stateInfo as EventWaitHandle);
            }
            // Cleared last, so WaitUntilReady callers stop waiting even if the reload failed.
            shouldWaitForReady = false;
        }
        /// <summary>
        /// Closes the gate, notifies ServerChanged listeners on the calling thread, then runs
        /// ServerNameChanged on the thread pool and blocks until it sets the handle, which happens
        /// after versioned data has loaded.
        /// </summary>
        internal void OnServerChange()
        {
            isReady =false;
            stopPolling = true;
            shouldWaitForReady =false;
            // shouldWaitForReady is cleared here, so getters that run before ServerNameChanged
            // sets it again return null at once instead of waiting.
            EventHandler<ServerChangedEventArgs> evtHandler = ServerChanged;
            if (evtHandler != null)
            {
                evtHandler(this, new ServerChangedEventArgs(ServerHostName));
            }
            
            // Not closed after use; the handle is set by SafeSetEventWaitHandle inside
            // ServerNameChanged.
            ManualResetEvent ewh = new ManualResetEvent(false);
            ThreadPool.QueueUserWorkItem(ServerNameChanged, ewh);
            ewh.WaitOne();
        }

        /// <summary>
        /// Raised by UpdateAsyncList after its locks are released, and only while the gate is open.
        /// </summary>
        private void OnAsyncListChanged(EventArgs e)
        {
            if (!isReady)
            {
                return;
            }

            EventHandler evtHandler = AsyncListChanged;
            if (evtHandler != null)
            {
                evtHandler(this, e);
            }
        }

        /// <summary>
        /// Listeners run on the thread that performed the async refresh, not on the UI thread.
        /// </summary>
        public event EventHandler AsyncListChanged;


        #endregion

        /// <summary>
        /// Filled by external code; while null, GetExplorerPluginInterface returns null for every
        /// name.
        /// </summary>
        public Dictionary<String, ExplorerPluginInterfaceSet> ExplorerPluginInterfaceDictionary { get; set; }

        /// <summary>
        /// Gets a reference to the plugin interface set for an extension
        /// </summary>
        public ExplorerPluginInterfaceSet GetExplorerPluginInterface(String extensionName)
        {
            // A missing name returns null; the key comparison follows the comparer of the
            // dictionary that was assigned.
            if (ExplorerPluginInterfaceDictionary != null && ExplorerPluginInterfaceDictionary.ContainsKey(extensionName))
            {
                return ExplorerPluginInterfaceDictionary[extensionName];
            }
            return null;
        }
    }
}
