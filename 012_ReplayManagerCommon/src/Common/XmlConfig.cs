/*
 * Keeps the program's settings as a tree of Key objects in one static cache, loaded from an XML
 * file under the common application data folder and written back with XmlSerializer. GetAppKey is
 * the entry point for nearly every getter and setter. On first use it loads the file, or imports
 * an old registry tree, or starts empty, and then repairs LUN ranges and drops stray top-level
 * keys. Typed getters and setters read and write values under the application subkey, its license
 * and verify subkeys, and numbered per-system subkeys. None of the setters call Save; Save writes
 * the file and, on a cluster, ships flagged values and deleted system keys to other nodes, where
 * Apply merges them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.AccessControl;
using System.Threading;
using System.Xml.Serialization;
using Microsoft.Win32;
using System.ComponentModel;
using Galnoren.Common.Logging;

namespace ReplayManagerCommon.Common
{
    /// <summary>
    /// Every member is static, so all callers in the process share one cached settings tree. A lock
    /// serializes loading and file writes between threads, and a named mutex serializes the first
    /// load between processes.
    /// </summary>
    public class XmlConfig
    {
        // Maps the highest lun number used by the VSS Provider to
        // present to servers. The default is 254 (0xfe).
        private const string STR_HighMapLUN = "HighMapLUN";

        // Maps the lowest lun number used by the VSS Provider to present to
        // servers. The default is 1 (0x1).
        private const string STR_LowMapLUN = "LowMapLUN";

        /// <summary>
        /// Value names stored under each numbered system subkey; EnumerateSystems reads them and
        /// AddSystemInformation writes them.
        /// </summary>
        private const string STR_SysServerIndex = "SysServerIndex";
        private const string STR_SysServer = "SysServer";
        private const string STR_SysUser = "SysUser";
        /// <summary>
        /// SysPass2, SysPass and SysPassword are the three registry value names that ImportKey
        /// treats as passwords. Each is decrypted with its own routine, and all of them end up
        /// under the SysPass name as a protected value.
        /// </summary>
        private const string STR_SysPass_V2 = "SysPass2";
        private const string STR_SysPass = "SysPass";
        private const string STR_SysHost = "SysHost";
        private const string STR_FriendlyName = "FriendlyName";
        private const string STR_ConnectionTimeout = "ConnectionTimeout";
        private const string STR_SysPassLegacy = "SysPassword";

        /// <summary>
        /// ValidateHost and ValidatePort live under the verify subkey, not under the numbered
        /// system subkeys.
        /// </summary>
        private const string STR_ValidateHost = "ValidateHost";

        private const string STR_ValidatePort = "ValidatePort";

        /// <summary>
        /// Older name for the verify server value. EnumerateSystems falls back to it when
        /// SysVerifyName is empty and copies it over to the new name.
        /// </summary>
        private const string STR_VerifyServerNameOld = "VerifyServer";
        private const string STR_VerifyServerName = "SysVerifyName";
        private const string STR_VerifyServerIndex = "SysVerifyIndex";

        // replication location
        private const string STR_ReplicatePath = "ReplicatePath";

        /// <summary>
        /// Read with a default of 300000 by GetStorageCenterTimeout.
        /// </summary>
        private const string STR_StorageCenterTimeout = "StorageCenterTimeout";

        /// <summary>
        /// Root key name. It forms the SOFTWARE registry path used for the one-time import and is
        /// the name given to a new empty root.
        /// </summary>
        private const string companyKeyName = "Galnoren";

        /// <summary>
        /// Name of the application subkey under the root, where nearly all settings live.
        /// ApplicationName and Initialize can replace it, and GetAppKey reads it on every call, so
        /// a change takes effect on the next access.
        /// </summary>
        private static string appKeyName = "VSSProvider";
        /// <summary>
        /// Names of the license and verify subkeys, both children of the application subkey and
        /// created on first access.
        /// </summary>
        private static string licKeyName = "Products";
        private static string verifyKeyName = "VerifySvr";
        /// <summary>
        /// Held here and exposed through ProviderClassKeyName and ProviderKeyName; Initialize
        /// replaces both together with the application name.
        /// </summary>
        private static string classKeyName = "CLSID\\{FFA3B1BD-0E1A-4EE4-9E37-827B53DDEEC9}";
        private static string providerKeyName = "SYSTEM\\CurrentControlSet\\Services\\VSS\\Providers\\{04B13E6A-422F-4B94-A5AB-F988F69CE6DD}";

        /// <summary>
        /// The folder path is built once, at type initialization, from the common application data
        /// folder; AppSettingsPath appends the file name.
        /// </summary>
        private static string xmlConfigPath = string.Format(@"{0}\Galnoren\ReplayManager", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
        private static string xmlConfigFilename = "ReplayManager.config.xml";
        /// <summary>
        /// Namespace passed to every XmlSerializer in this class, so Open, Save and Apply all read
        /// and write the same element namespace. XmlSerializer rejects a document whose root
        /// element is in another namespace.
        /// </summary>
        internal static string XmlConfigNameSpace = "http://www.galnoren.com/2012/ReplayManager/Configuration";

        /// <summary>
        /// Captured from appKeyName when the type initializes, so later renames do not change it.
        /// It limits which top-level registry subkeys are imported, and which root subkeys survive
        /// the cleanup in GetAppKey.
        /// </summary>
        private static string[] KeysToImport = new[] { appKeyName };

        /// <summary>
        /// Names of system subkeys removed by RemoveSystemInfo, waiting to be sent to other cluster
        /// nodes. A clustered Save drains the list through GetDeletedKeyNames.
        /// </summary>
        private static readonly List<string> _deletedKeyNamesToSync = new List<string>();
        /// <summary>
        /// _lockKey guards the cached root and the file reads and writes. It is a Monitor lock and
        /// is re-entrant, so GetAppKey can call getters, setters and Save on the same thread
        /// without deadlock. The deleted-names list has its own lock, so adding a name never waits
        /// on a load.
        /// </summary>
        private static readonly object _lockKey = new object();
        private static readonly object _lockDeletedKeyNames = new object();

        public static string ApplicationName { get { return appKeyName; } set { appKeyName = value; } }

        public static string ProviderClassKeyName { get { return classKeyName; } set { classKeyName = value; } }

        public static string ProviderKeyName { get { return providerKeyName; } set { providerKeyName = value; } }

        /// <summary>
        /// Cached root of the settings tree; null means not loaded yet. Refresh sets it back to
        /// null, and the next GetAppKey reloads it.
        /// </summary>
        static Key _localMachineKey = null;

        /// <summary>
        /// Returns the application registry key if it exists.  Otherwise
        /// creates the application key and returns that.
        /// </summary>
        /// <returns></returns>
        private static Key GetAppKey()
        {
            // Loading, repairs and cleanup run only while the cache is null, inside both the
            // process lock and the named mutex. Any exception is logged and rethrown, so callers
            // see load errors rather than a quietly missing key.
            Key appKey = null;
            try
            {
                lock (_lockKey)
                {
                    if (_localMachineKey == null)
                    {
                        bool created = false;
                        // The named mutex is shared by every process on the machine that loads
                        // these settings, so only one of them reads, imports or repairs the file
                        // at a time. The lock above covers only threads in this process.
                        using (Mutex _mutex = new Mutex(false, "GalnorenReplayManagerCommonCommonXmlConfig", out created))
                        {
                            Logger.WriteLog("Mutex created: {0}", created);

                            // Grants the world SID full control, so processes running under other
                            // accounts can open the same mutex and wait on it.
                            MutexAccessRule allowEveryoneRule = new MutexAccessRule(new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.WorldSid, null), MutexRights.FullControl, System.Security.AccessControl.AccessControlType.Allow);
                            MutexSecurity mSec = new MutexSecurity();
                            mSec.AddAccessRule(allowEveryoneRule);
                            // Mono has no mutex ACLs (PlatformNotSupportedException); there the
                            // mutex keeps its default access.
                            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                                _mutex.SetAccessControl(mSec);

                            bool hasHandle = false;
                            try
                            {
                                try
                                {
                                    // Waits up to 5000 ms. On timeout hasHandle stays false and
                                    // loading still continues. The finally block then skips
                                    // ReleaseMutex, which throws for a mutex the thread does not
                                    // own.
                                    hasHandle = _mutex.WaitOne(5000, false);
                                    Logger.WriteLogDebug("Mutex is {0}owned", hasHandle ? "" : "not ");
                                }
                                catch (AbandonedMutexException ex)
                                {
                                    Logger.WriteLog("Warning: AbandonedMutexException: {0}", ex);
                                    // An abandoned mutex is still granted to the waiting thread,
                                    // so it must be released like a normal acquisition.
                                    hasHandle = true;
                                }
                                // Source order: the XML file first. Next comes the registry tree,
                                // which is imported once and written straight to the file so that
                                // later loads take the first branch. Last comes an empty root,
                                // which is not saved here unless a repair below sets resave.
                                if (File.Exists(AppSettingsPath))
                                {
                                    Logger.WriteLogDebug("Settings File exists");
                                    Open(AppSettingsPath, out _localMachineKey);
                                }
                                else
                                {
                                    RegistryKey old = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\" + companyKeyName, true);
                                    if (old != null)
                                    {
                                        Logger.WriteLog("Importing settings from the registry");
                                        _localMachineKey = ImportRegistrySettings(old);
                                        Save(AppSettingsPath, _localMachineKey);
                                    }
                                    else
                                    {
                                        Logger.WriteLog("Creating empty settings file");
                                        _localMachineKey = new Key(null, companyKeyName);
                                    }
                                }

                                bool resave = false;
                                // Each repair reads and writes through the public getters and
                                // setters, and these call GetAppKey again on this thread. The lock
                                // is re-entrant and _localMachineKey is already assigned, so those
                                // nested calls skip loading and only open subkeys; assigning the
                                // cache before this point keeps them from starting another load.
                                resave |= FixLunRange(GetVerifyServerHighMapLUN, SetVerifyServerHighMapLUN, "VerifyServerHighMapLUN");
                                resave |= FixLunRange(GetVerifyServerLowMapLUN, SetVerifyServerLowMapLUN, "VerifyServerLowMapLUN");
                                resave |= FixLunRange(GetServerHighMapLUN, SetServerHighMapLUN, "ServerHighMapLUN");
                                resave |= FixLunRange(GetServerLowMapLUN, SetServerLowMapLUN, "ServerLowMapLUN");

                                // Here -1 marks an absent value, so a swap happens only when both
                                // ends are stored. Example: low 200 and high 50 become high 200
                                // and low 50. FixLunRange has already moved every stored value
                                // into 1..254.
                                var highVerifyValue = GetVerifyServerHighMapLUN(-1);
                                var lowVerifyValue = GetVerifyServerLowMapLUN(-1);

                                if (highVerifyValue != -1 && lowVerifyValue != -1 && lowVerifyValue > highVerifyValue)
                                {
                                    Logger.WriteLog("Low > High for verification Lun Range.  Swapping Values.");
                                    SetVerifyServerHighMapLUN(lowVerifyValue);
                                    SetVerifyServerLowMapLUN(highVerifyValue);
                                    resave = true;
                                }

                                // Same swap for the server range under the application subkey;
                                // these setters also clamp to 1..254.
                                var highValue = GetServerHighMapLUN(-1);
                                var lowValue = GetServerLowMapLUN(-1);

                                if (highValue != -1 && lowValue != -1 && lowValue > highValue)
                                {
                                    Logger.WriteLog("Low > High for Lun Range.  Swapping Values.");
                                    SetServerHighMapLUN(lowValue);
                                    SetServerLowMapLUN(highValue);
                                    resave = true;
                                }

                                // Removes every top-level subkey of the root whose name is neither
                                // in KeysToImport nor the current application name. ToList copies
                                // the matches first because the loop deletes from the collection
                                // it would otherwise still be enumerating.
                                foreach (var badKey in _localMachineKey.GetSubKeys().Where(key => !KeysToImport.Contains(key.Name) && key.Name != appKeyName).ToList())
                                {
                                    Logger.WriteLog("Deleting badly imported key: [{0}]", badKey.Name);
                                    _localMachineKey.DeleteSubKey(badKey.Name, false);
                                    resave = true;
                                }

                                if (resave)
                                {
                                    // Saves without cluster sync, so load-time repairs are written
                                    // locally and are not pushed to other nodes. Save takes the
                                    // re-entrant lock again.
                                    Save(false);
                                }
                            }
                            finally
                            {
                                if (hasHandle)
                                {
                                    Logger.WriteLogDebug("Releasing mutex");
                                    _mutex.ReleaseMutex();
                                }
                            }
                        }
                    }

                    // Runs on every call, not only after a load: it returns the application subkey
                    // and creates it in memory when it is absent.
                    if (_localMachineKey != null)
                    {
                        appKey = _localMachineKey.OpenSubKey(appKeyName);
                        if (appKey == null)
                        {
                            appKey = _localMachineKey.CreateSubKey(appKeyName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Error opening app key: {0}", ex);
                throw;
            }
            return appKey;
        }

        /// <summary>
        /// Normalizes one stored LUN bound through the given getter and setter. It reads with a
        /// default of -1, so an absent value is left alone. Examples: 255 or 300 becomes 254; 0 or
        /// -7 becomes 1; -1 and anything in 1..254 stay as they are. Returns true when it wrote a
        /// value, so the caller knows to save.
        /// </summary>
        private static bool FixLunRange(Func<int, int> getterDelegate, Action<int> setterDelegate, string valueName)
        {
            var value = getterDelegate(-1);

            if (value >= 255)
            {
                Logger.WriteLog("Updating {0} from {1} to 254.", valueName, value);
                setterDelegate(254);

                return true;
            }

            if (value == 0 || value < -1)
            {
                Logger.WriteLog("Updating {0} from {1} to 1.", valueName, value);
                setterDelegate(1);
                return true;
            }

            return false;
        }

        #region Licensing Settings

        /// <summary>
        /// Returns the license subkey under the application subkey and creates it when absent; the
        /// result is null only if GetAppKey returned null.
        /// </summary>
        private static Key GetLicenseKey()
        {
            Key appKey = GetAppKey(), licKey = null;
            if (appKey != null)
            {
                licKey = appKey.OpenSubKey(licKeyName);
                if (licKey == null)
                {
                    licKey = appKey.CreateSubKey(licKeyName);
                }
            }

            return licKey;
        }

        /// <summary>
        /// Same pattern for the verify subkey, which holds the verify host, port and LUN range.
        /// </summary>
        private static Key GetVerifyServerKey()
        {
            Key appKey = GetAppKey(), verifyKey = null;
            if (appKey != null)
            {
                verifyKey = appKey.OpenSubKey(verifyKeyName);
                if (verifyKey == null)
                {
                    verifyKey = appKey.CreateSubKey(verifyKeyName);
                }
            }

            return verifyKey;
        }

        #endregion Licensing Settings

        #region Other Helper Methods

        /// <summary>
        /// Any failure is swallowed and the default returned, whether the stored value is not a
        /// string or the key is null. Callers therefore cannot tell a bad value from a missing one.
        /// </summary>
        private static string GetString(Key key, string valueName, string defaultValue)
        {
            var retVal = defaultValue;
            try
            {
                retVal = (string)key.GetValue(valueName, defaultValue);
            }
            catch
            {
            }
            return retVal;
        }

        /// <summary>
        /// Reads from the application subkey. Every unkeyed getter goes through GetAppKey and so
        /// triggers the first load.
        /// </summary>
        private static string GetString(string valueName, string defaultValue)
        {
            return GetString(GetAppKey(), valueName, defaultValue);
        }

        /// <summary>
        /// Unlike SetInt, this lets exceptions escape. The last argument is the synchronize flag,
        /// here false, so values written through it stay on this node.
        /// </summary>
        private static void SetString(Key key, string valueName, string value)
        {
            key.SetValue(valueName, value, ProtectionLevel.NotProtected, false);
        }

        private static void SetString(string valueName, string value)
        {
            SetString(GetAppKey(), valueName, value);
        }

        /// <summary>
        /// The unboxing cast succeeds only for a stored int. A stored string "5" or a long makes
        /// the cast throw, the exception is swallowed, and the default is returned.
        /// </summary>
        private static int GetInt(Key key, string valueName, int defaultValue)
        {
            var retVal = defaultValue;
            try
            {
                retVal = (int)key.GetValue(valueName, defaultValue);
            }
            catch
            {
            }
            return retVal;
        }

        private static int GetInt(string valueName, int defaultValue)
        {
            return GetInt(GetAppKey(), valueName, defaultValue);
        }

        /// <summary>
        /// Write failures are swallowed, so the caller gets no signal that the value was not
        /// stored.
        /// </summary>
        private static void SetInt(Key key, string valueName, int value)
        {
            try
            {
                key.SetValue(valueName, value, ProtectionLevel.NotProtected, false);
            }
            catch { }
        }

        private static void SetInt(string valueName, int value)
        {
            SetInt(GetAppKey(), valueName, value);
        }

        /// <summary>
        /// Deletes from the application subkey; any exception, including one from loading, is
        /// swallowed.
        /// </summary>
        private static void DeleteValue(string valueName)
        {
            try
            {
                GetAppKey().DeleteValue(valueName, false);
            }
            catch { }
        }

        #endregion Other Helper Methods

        #region Main Getter Methods

        /// <summary>
        /// Defaults to the folder holding the executing assembly when InstallPath is not stored.
        /// </summary>
        public static string GetInstallPath()
        {
            return GetString("InstallPath", Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName);
        }

        /// <summary>
        /// Falls back to the install path, which in turn falls back to the assembly folder.
        /// </summary>
        public static string GetDataPath()
        {
            return GetString("DataPath", GetInstallPath());
        }

        /// <summary>
        /// Any nonzero value shows the welcome screen, so both the default 1 and a stored 2 mean
        /// true; the setter stores only 1 or 0.
        /// </summary>
        public static bool GetShowWelcome()
        {
            return GetInt("ShowWelcome", 1) != 0;
        }

        public static void SetShowWelcome(bool showScreen)
        {
            SetInt("ShowWelcome", showScreen ? 1 : 0);
        }

        /// <summary>
        /// Only an exact 1 turns these flags on, so a stored 2 reads as false, unlike
        /// GetShowWelcome.
        /// </summary>
        public static bool GetDebugFlag()
        {
            return (GetInt("Debug", 0) == 1);
        }

        public static bool GetDebugApiFlag()
        {
            return (GetInt("DebugApi", 0) == 1);
        }

        /// <summary>
        /// Port number returned when CommPort is not stored.
        /// </summary>
        public static int GetCommonPort()
        {
            return GetInt("CommPort", 29127);
        }

        public static string GetReplicationPath()
        {
            return GetNamedString(STR_ReplicatePath, String.Empty);
        }

        public static int GetJobQueueSize()
        {
            return GetNamedInt("JobQueueSize", 100);
        }

        public static void SetReplicationPath(string backupFolder)
        {
            SetNamedString(STR_ReplicatePath, backupFolder);
        }

        /// <summary>
        /// The Named methods are thin public wrappers over the private helpers. They inherit the
        /// swallow-and-default reads and the writes that are not synchronized.
        /// </summary>
        public static string GetNamedString(string valName, string valDefault) { return GetString(valName, valDefault); }
        public static int GetNamedInt(string valName, int valDefault) { return GetInt(valName, valDefault); }

        public static void SetNamedString(string valName, string setValue) { SetString(valName, setValue); }

        public static void SetNamedInt(string valName, int setValue) { SetInt(valName, setValue); }

        #endregion Main Getter Methods

        #region License Management Methods

        /// <summary>
        /// Keeps only values that hold a non-empty byte array. The type test compares the runtime
        /// type's full name, so other value types under the license subkey are ignored, and so are
        /// zero-length arrays.
        /// </summary>
        public static List<Key.KeyValue> EnumerateLicenses()
        {
            return GetLicenseKey().GetValues().Where(l => l.Value.GetType().FullName == "System.Byte[]").Where(l => ((byte[])l.Value).Length != 0).ToList();
        }

        /// <summary>
        /// Linear search with a byte-by-byte comparison; stored arrays of a different length are
        /// skipped without comparing. Returns the first match or null. Example: stored {1,2,3}
        /// matches {1,2,3} but not {1,2} or {1,2,4}.
        /// </summary>
        public static Key.KeyValue FindLicense(byte[] license)
        {
            Key.KeyValue retVal = null;
            foreach (Key.KeyValue key in EnumerateLicenses())
            {
                var keyContents = (byte[])key.Value;
                if (keyContents.Length == license.Length)
                {
                    var check = true;
                    for (int i = 0; i < keyContents.Length; i++)
                    {
                        if (keyContents[i] != license[i])
                        {
                            check = false;
                            break;
                        }
                    }
                    if (check)
                    {
                        retVal = key;
                        break;
                    }
                }
            }
            return retVal;
        }

        public static bool CheckLicense(byte[] license)
        {
            return FindLicense(license) != null;
        }

        /// <summary>
        /// The duplicate check comes first, so the same bytes are stored only once. Each value name
        /// is a fresh GUID in braces format, so lookups always go by content. The value is not
        /// flagged for cluster sync.
        /// </summary>
        public static bool AddLicense(byte[] license)
        {
            if (!CheckLicense(license))
            {
                GetLicenseKey().SetValue(Guid.NewGuid().ToString("B"), license, ProtectionLevel.NotProtected, false);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Deletes by the generated name of the matching value; returns false when no stored
        /// license matches.
        /// </summary>
        public static bool RemoveLicense(byte[] license)
        {
            var key = FindLicense(license);
            if (key != null)
            {
                GetLicenseKey().DeleteValue(key.Name, false);
                return true;
            }
            return key != null;
        }

        #endregion License Management Methods

        #region Trial Registration Record Management Methods

        /// <summary>
        /// A trial record is a string value on the application subkey, named by the license code
        /// and holding the product path. An existing non-empty record is kept, so the first path
        /// recorded wins.
        /// </summary>
        public static void CreateLicenseTryRecord(ReplayManagerCommon.Licensing.LicenseInfo licenseInfo, string productPath)
        {
            var existing = GetString(licenseInfo.LicenseCode, "");
            if (existing == "")
            {
                SetString(licenseInfo.LicenseCode, productPath);
            }
        }

        /// <summary>
        /// Returns an empty string when no record exists or the stored value is not a string.
        /// </summary>
        public static string GetLicenseTryRecord(string productKey)
        {
            return GetString(productKey, "");
        }

        public static void RemoveLicenseTryRecord(string productKey)
        {
            DeleteValue(productKey);
        }

        #endregion Trial Registration Record Management Methods

        #region System Defaults

        /// <summary>
        /// Each numeric-named subkey of the application key is one system, and its parsed name is
        /// the ordinal. Non-numeric subkeys such as the license and verify keys are skipped. An
        /// exception while reading one subkey drops only that system.
        /// </summary>
        public static List<SystemInfo> EnumerateSystems()
        {
            Key appKey = GetAppKey();
            List<SystemInfo> retVal = new List<SystemInfo>();
            foreach (Key subkey in appKey.GetSubKeys())
            {
                try
                {
                    SystemInfo storageCenter = new SystemInfo();
                    int wOrdinal = 0;
                    if (int.TryParse(subkey.Name, out wOrdinal))
                    {
                        storageCenter.Ordinal = wOrdinal;
                        // Defaults are user Admin, empty host, a friendly name built from the
                        // host, timeout 10 and indexes 0. Example: host array1 with no
                        // FriendlyName gives "Storage Center array1".
                        storageCenter.UserName = GetString(subkey, STR_SysUser, "Admin");

                        storageCenter.Host = GetString(subkey, STR_SysHost, "");

                        storageCenter.FriendlyName = GetString(subkey, STR_FriendlyName, "Storage Center " + storageCenter.Host);
                        storageCenter.ConnectionTimeout = GetInt(subkey, STR_ConnectionTimeout, 10);
                        storageCenter.ServerName = GetString(subkey, STR_SysServer, "");
                        // The cast to uint is unchecked, so a stored -1 reads back as 4294967295.
                        storageCenter.ServerIndex = (uint)GetInt(subkey, STR_SysServerIndex, 0);
                        storageCenter.VerifyIndex = (uint)GetInt(subkey, STR_VerifyServerIndex, 0);
                        storageCenter.VerifyName = GetString(subkey, STR_VerifyServerName, "");
                        // When only the old VerifyServer value exists, it is copied to
                        // SysVerifyName through SetVerifyServerName, so later reads find it under
                        // the new name. Nothing is saved here.
                        if (string.IsNullOrEmpty(storageCenter.VerifyName))
                        {
                            storageCenter.VerifyName = GetString(subkey, STR_VerifyServerNameOld, "");
                            if (!string.IsNullOrEmpty(storageCenter.VerifyName))
                            {
                                // we reread this, so save it to the new name
                                SetVerifyServerName(wOrdinal, storageCenter.VerifyName);
                            }
                        }

                        // A system whose password is empty or missing is left out of the result.
                        // That also hides it from the host lookup in RemoveSystemInfo.
                        storageCenter.Password = GetString(subkey, STR_SysPass, "");
                        if (!String.IsNullOrEmpty(storageCenter.Password))
                        {
                            retVal.Add(storageCenter);
                        }
                    }
                }
                catch { }
            }
            return retVal;
        }

        /// <summary>
        /// Matches by parsed number, so a subkey named "007" is found for ordinal 7;
        /// GetSystemSettings compares names as strings instead. Returns null when no subkey
        /// matches.
        /// </summary>
        public static Key GetSystem(int ordinal)
        {
            Key appKey = GetAppKey();
            foreach (Key subkey in appKey.GetSubKeys())
            {
                try
                {
                    int wOrdinal = 0;
                    if (int.TryParse(subkey.Name, out wOrdinal) && wOrdinal == ordinal)
                    {
                        return subkey;
                    }
                }
                catch { }
            }
            return null;
        }

        /// <summary>
        /// Matches the subkey whose name equals systemOrdinal.ToString() exactly. With no match,
        /// the result keeps System set and ConfigSetByUser false.
        /// </summary>
        public static SystemSettingsInfo GetSystemSettings(int systemOrdinal)
        {
            SystemSettingsInfo settings = new SystemSettingsInfo();
            settings.System = systemOrdinal;
            settings.ConfigSetByUser = false;

            var appKey = GetAppKey();
            foreach (Key subKey in appKey.GetSubKeys())
            {
                try
                {
                    // -9999 marks an absent value. If UseSystemDefaults is absent or nonzero, or
                    // DefaultVolumeFolder is absent, the method returns a new SystemSettingsInfo.
                    // If only DefaultPagepool is absent, it returns the partly filled object.
                    // Example: UseSystemDefaults 0, DefaultPagepool 2, DefaultVolumeFolder 5 and
                    // no profile give Pagepool 2 and VolumeFolder 5, with UseHistoryProfile left
                    // at its default.
                    int sentinel = -9999;

                    if (subKey.Name == systemOrdinal.ToString())
                    {
                        int useSystemDefaults = GetInt(subKey, "UseSystemDefaults", sentinel);
                        if (useSystemDefaults == sentinel || useSystemDefaults != 0)
                        {
                            settings = new SystemSettingsInfo();
                            break;
                        }
                        settings.ConfigSetByUser = true;

                        //start with pagepool, the *1 key
                        int pagepoolVal = GetInt(subKey, "DefaultPagepool", sentinel);
                        if (pagepoolVal == sentinel)
                        {
                            break;
                        }
                        settings.ConfigSetByUser = true;
                        settings.Pagepool = pagepoolVal;
						
						// default history profile
                        int history = GetInt(subKey, "DefaultStorageProfile", sentinel);
                        if (history != sentinel)
                        {
                            settings.HistoryProfileIndex = (uint)history;
                            settings.UseHistoryProfile = true;
                        }

                        //get folder, the *3 key
                        int folder = GetInt(subKey, "DefaultVolumeFolder", sentinel);
                        if (folder == sentinel)
                        {
                            settings = new SystemSettingsInfo();
                            break;
                        }

                        settings.VolumeFolder = folder;
                        break;
                    }
                }
                catch { }
            }

            return settings;
        }

        /// <summary>
        /// SetFriendlyName, SetUserName, SetPassword, SetHostName and SetConnectionTimeout write
        /// with the synchronize flag true, so the next clustered Save sends the change to other
        /// nodes. They do nothing when the ordinal has no subkey.
        /// </summary>
        public static void SetFriendlyName(int regOrdinal, string friendlyName)
        {
            var system = GetSystem(regOrdinal);
            if (system != null)
            {
                system.SetValue(STR_FriendlyName, friendlyName, ProtectionLevel.NotProtected, true);
            }
        }

        public static void SetUserName(int regOrdinal, string userName)
        {
            var system = GetSystem(regOrdinal);
            if (system != null)
            {
                system.SetValue(STR_SysUser, userName, ProtectionLevel.NotProtected, true);
            }
        }

        /// <summary>
        /// The server and verify name and index setters go through SetString and SetInt, with the
        /// synchronize flag false, so their values stay on this node. An unknown ordinal is
        /// ignored, and exceptions are swallowed per subkey.
        /// </summary>
        public static void SetServerName(int regOrdinal, string serverName)
        {
            var appKey = GetAppKey();
            foreach (Key subKey in appKey.GetSubKeys())
            {
                try
                {
                    int wOrdinal = 0;
                    if (int.TryParse(subKey.Name, out wOrdinal) && wOrdinal == regOrdinal)
                    {
                        SetString(subKey, STR_SysServer, serverName);
                        return;
                    }
                }
                catch { }
            }
        }

        public static void SetServerIndex(int regOrdinal, uint serverIndex)
        {
            var appKey = GetAppKey();
            foreach (Key subKey in appKey.GetSubKeys())
            {
                try
                {
                    int wOrdinal = 0;
                    if (int.TryParse(subKey.Name, out wOrdinal) && wOrdinal == regOrdinal)
                    {
                        SetInt(subKey, STR_SysServerIndex, (int)serverIndex);
                        return;
                    }
                }
                catch { }
            }
        }

        public static void SetVerifyServerName(int regOrdinal, string verifyServerName)
        {
            var appKey = GetAppKey();
            foreach (Key subKey in appKey.GetSubKeys())
            {
                try
                {
                    int wOrdinal = 0;
                    if (int.TryParse(subKey.Name, out wOrdinal) && wOrdinal == regOrdinal)
                    {
                        SetString(subKey, STR_VerifyServerName, verifyServerName);
                        return;
                    }
                }
                catch { }
            }
        }

        public static void SetVerifyServerIndex(int regOrdinal, uint verifyServerIndex)
        {
            var appKey = GetAppKey();
            foreach (Key subKey in appKey.GetSubKeys())
            {
                try
                {
                    int wOrdinal = 0;
                    if (int.TryParse(subKey.Name, out wOrdinal) && wOrdinal == regOrdinal)
                    {
                        SetInt(subKey, STR_VerifyServerIndex, (int)verifyServerIndex);
                        return;
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Stored as Protected. Save unprotects synchronized copies before sending them, and Apply
        /// protects incoming Unprotected values again.
        /// </summary>
        public static void SetPassword(int regOrdinal, string password)
        {
            var system = GetSystem(regOrdinal);
            if (system != null)
            {
                system.SetValue(STR_SysPass, password, ProtectionLevel.Protected, true);
            }
        }

        public static void SetHostName(int regOrdinal, string hostName)
        {
            var system = GetSystem(regOrdinal);
            if (system != null)
            {
                system.SetValue(STR_SysHost, hostName, ProtectionLevel.NotProtected, true);
            }
        }

        public static void SetConnectionTimeout(int regOrdinal, int timeOut)
        {
            var system = GetSystem(regOrdinal);
            if (system != null)
            {
                system.SetValue(STR_ConnectionTimeout, timeOut, ProtectionLevel.NotProtected, true);
            }
        }

        /// <summary>
        /// Writing UseSystemDefaults 0 is what makes GetSystemSettings read the pagepool and folder
        /// back; without it those values are ignored. This overload leaves any stored
        /// DefaultStorageProfile in place.
        /// </summary>
        public static void SetSystemDefaults(int regOrdinal, int pagepoolIndex, int volumeFolder)
        {
            var useSystemDefaults = false;

            SetUseSystemDefaults(regOrdinal, useSystemDefaults);
            SetDefaultPagepool(regOrdinal, pagepoolIndex);
            SetDefaultVolumeFolder(regOrdinal, volumeFolder);
        }

        public static void SetSystemDefaults(int regOrdinal, int pagepoolIndex, int volumeFolder, int storageProfileIndex)
        {
            var useSystemDefaults = false;

            SetUseSystemDefaults(regOrdinal, useSystemDefaults);
            SetDefaultPagepool(regOrdinal, pagepoolIndex);
            SetDefaultVolumeFolder(regOrdinal, volumeFolder);
            SetDefaultStorageProfile(regOrdinal, storageProfileIndex);
        }

        /// <summary>
        /// Only a stored 0 means the user's own settings; GetSystemSettings treats a missing value
        /// or any nonzero value as system defaults.
        /// </summary>
        public static void SetUseSystemDefaults(int regOrdinal, bool useDefaults)
        {
            var appKey = GetAppKey();
            foreach (Key subKey in appKey.GetSubKeys())
            {
                try
                {
                    int wOrdinal = 0;
                    if (int.TryParse(subKey.Name, out wOrdinal) && wOrdinal == regOrdinal)
                    {
                        SetInt(subKey, "UseSystemDefaults", useDefaults ? 1 : 0);
                        return;
                    }
                }
                catch { }
            }
        }

        private static void SetDefaultPagepool(int regOrdinal, int pagepool)
        {
            var appKey = GetAppKey();
            foreach (Key subKey in appKey.GetSubKeys())
            {
                try
                {
                    int wOrdinal = 0;
                    if (int.TryParse(subKey.Name, out wOrdinal) && wOrdinal == regOrdinal)
                    {
                        SetInt(subKey, "DefaultPagepool", pagepool);
                        return;
                    }
                }
                catch { }
            }
        }

        private static void SetDefaultStorageProfile(int regOrdinal, int profile)
        {
            var appKey = GetAppKey();
            foreach (Key subKey in appKey.GetSubKeys())
            {
                try
                {
                    int wOrdinal = 0;
                    if (int.TryParse(subKey.Name, out wOrdinal) && wOrdinal == regOrdinal)
                    {
                        SetInt(subKey, "DefaultStorageProfile", profile);
                        return;
                    }
                }
                catch { }
            }
        }

        private static void SetDefaultVolumeFolder(int regOrdinal, int folder)
        {
            var appKey = GetAppKey();
            foreach (Key subKey in appKey.GetSubKeys())
            {
                try
                {
                    int wOrdinal = 0;
                    if (int.TryParse(subKey.Name, out wOrdinal) && wOrdinal == regOrdinal)
                    {
                        SetInt(subKey, "DefaultVolumeFolder", folder);
                        return;
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Gets the subkey named by the ordinal through CreateSubKey and writes the connection
        /// values. User, password, host, friendly name and timeout are flagged for sync; server
        /// name and index are not. The password is stored protected. The method returns true or
        /// throws.
        /// </summary>
        public static bool AddSystemInformation(SystemInfo newSystem)
        {
            Key system = GetAppKey().CreateSubKey(newSystem.Ordinal.ToString());

            if (system == null)
            {
                throw new ApplicationException("Error creating new subkey for system.");
            }
            system.SetValue(STR_SysUser, newSystem.UserName, ProtectionLevel.NotProtected, true);
            system.SetValue(STR_SysPass, newSystem.Password, ProtectionLevel.Protected, true);
            system.SetValue(STR_SysHost, newSystem.Host, ProtectionLevel.NotProtected, true);
            system.SetValue(STR_FriendlyName, newSystem.FriendlyName, ProtectionLevel.NotProtected, true);
            system.SetValue(STR_ConnectionTimeout, newSystem.ConnectionTimeout, ProtectionLevel.NotProtected, true);
            system.SetValue(STR_SysServer, newSystem.ServerName, ProtectionLevel.NotProtected, false);
            system.SetValue(STR_SysServerIndex, (int)newSystem.ServerIndex, ProtectionLevel.NotProtected, false);

            return true;
        }

        /// <summary>
        /// An Ordinal of -1 means look the system up by host among the EnumerateSystems results,
        /// taking the first match. If nothing matches, the ordinal stays -1 and the key name "-1"
        /// is used. The name is queued so that a clustered Save removes the key on other nodes too.
        /// </summary>
        public static void RemoveSystemInfo(SystemInfo sysInfo)
        {
            SystemInfo foundSysInfo = sysInfo;
            if (sysInfo.Ordinal == -1)
            {
                foreach (SystemInfo info in EnumerateSystems())
                {
                    if (info.Host == foundSysInfo.Host)
                    {
                        foundSysInfo = info;
                        break;
                    }
                }
            }
            string keyName = foundSysInfo.Ordinal.ToString();
            GetAppKey().DeleteSubKey(keyName, false);
            AddDeletedKeyNameToSyncList(keyName);
        }

        /// <summary>
        /// Unlike GetInt, this has no exception handling, so a stored value that is not an int
        /// makes the cast throw to the caller. The load in GetAppKey passes -1 here to detect an
        /// absent value.
        /// </summary>
        public static int GetServerHighMapLUN(int defaultValue = 254)
        {
            Key appKey = GetAppKey();
            int retVal = defaultValue;
            if (appKey != null)
            {
                retVal = (int)appKey.GetValue(STR_HighMapLUN, defaultValue);
            }

            return retVal;
        }

        public static int GetServerLowMapLUN(int defaultValue = 1)
        {
            Key appKey = GetAppKey();
            int retVal = defaultValue;
            if (appKey != null)
            {
                retVal = (int)appKey.GetValue(STR_LowMapLUN, defaultValue);
            }

            return retVal;
        }

        /// <summary>
        /// Clamps to 1..254 before writing. Examples: 300 stores 254; 0 or -5 stores 1; 100 stores
        /// 100. The value is not flagged for cluster sync.
        /// </summary>
        public static void SetServerHighMapLUN(int value)
        {
            var key = GetAppKey();

            if (value > 254) value = 254;
            if (value < 1) value = 1;

            if (key != null)
            {
                key.SetValue(STR_HighMapLUN, value, ProtectionLevel.NotProtected, false);
            }
        }

        public static void SetServerLowMapLUN(int value)
        {
            var key = GetAppKey();
            if (value > 254) value = 254;
            if (value < 1) value = 1;

            if (key != null)
            {
                key.SetValue(STR_LowMapLUN, value, ProtectionLevel.NotProtected, false);
            }
        }

        /// <summary>
        /// Returns 300000 when the value is absent; a mistyped stored value makes the cast throw to
        /// the caller.
        /// </summary>
        public static int GetStorageCenterTimeout(int defaultValue = 300000)
        {
            Key appKey = GetAppKey();
            int timeout = 0;
            if (appKey != null)
            {
                timeout = (int)appKey.GetValue(STR_StorageCenterTimeout, defaultValue);
            }

            return timeout;
        }

        public static void SetStorageCenterTimeout(int value)
        {
            var key = GetAppKey();
            if (key != null)
            {
                key.SetValue(STR_StorageCenterTimeout, value, ProtectionLevel.NotProtected, false);
            }
        }

        #endregion System Defaults

        #region Misc. Configuration Settings

        //These settings came up due to the need for email notification after backup jobs (for backupsucess and backupfailure)
        public static string GetEmailServer()
        {
            return GetString("EmailServer", "");
        }

        public static void SetEmailServer(string valSet)
        {
            // Email settings are written with the synchronize flag set, so each change reaches
            // other cluster nodes on the next clustered Save. Reads go through GetString and
            // GetInt, which swallow errors.
            GetAppKey().SetValue("EmailServer", valSet, ProtectionLevel.NotProtected, true);
        }

        public static string GetEmailFrom()
        {
            return GetString("EmailFrom", "");
        }

        public static void SetEmailFrom(string valSet)
        {
            GetAppKey().SetValue("EmailFrom", valSet, ProtectionLevel.NotProtected, true);
        }

        public static string GetEmailTo()
        {
            return GetString("EmailTo", "");
        }

        public static void SetEmailTo(string valSet)
        {
            GetAppKey().SetValue("EmailTo", valSet, ProtectionLevel.NotProtected, true);
        }

        public static string GetEmailSubject()
        {
            return GetString("EmailSubject", "");
        }

        public static void SetEmailSubject(string valSet)
        {
            GetAppKey().SetValue("EmailSubject", valSet, ProtectionLevel.NotProtected, true);
        }

        /// <summary>
        /// These flags are stored as 1 or 0, and only an exact 1 reads as true.
        /// </summary>
        public static bool GetEmailSuccess()
        {
            return GetInt("EmailSuccess", 0) == 1;
        }

        public static void SetEmailSuccess(bool valSet)
        {
            var num = (valSet) ? 1 : 0;
            GetAppKey().SetValue("EmailSuccess", num, ProtectionLevel.NotProtected, true);
        }

        public static bool getEmailExchVerification()
        {
            return GetInt("EmailExchVerification", 0) == 1;
        }

        public static void SetEmailExchVerification(bool valSet)
        {
            var num = (valSet) ? 1 : 0;
            GetAppKey().SetValue("EmailExchVerification", num, ProtectionLevel.NotProtected, true);
        }

        public static bool GetEmailFailure()
        {
            return GetInt("EmailFailure", 0) == 1;
        }

        public static void SetEmailFailure(bool valSet)
        {
            var num = (valSet) ? 1 : 0;
            GetAppKey().SetValue("EmailFailure", num, ProtectionLevel.NotProtected, true);
        }

        /// <summary>
        /// Reads from the verify subkey. The host and port casts both throw to the caller when the
        /// stored value has the wrong type.
        /// </summary>
        public static string GetVerifyServerHost(string defaultValue = "")
        {
            Key verifyKey = GetVerifyServerKey();
            string port = "";
            if (verifyKey != null)
            {
                port = (string)verifyKey.GetValue(STR_ValidateHost, defaultValue);
            }

            return port;
        }

        public static int GetVerifyServerPort(int defaultValue = 0)
        {
            Key verifyKey = GetVerifyServerKey();
            int port = 0;
            if (verifyKey != null)
            {
                port = (int)verifyKey.GetValue(STR_ValidatePort, defaultValue);
            }

            return port;
        }

        /// <summary>
        /// The repair step in GetAppKey calls this with -1 as the default, so there -1 means
        /// absent.
        /// </summary>
        public static int GetVerifyServerHighMapLUN(int defaultValue = 254)
        {
            Key verifyKey = GetVerifyServerKey();
            int retVal = defaultValue;
            if (verifyKey != null)
            {
                retVal = (int)verifyKey.GetValue(STR_HighMapLUN, defaultValue);
            }

            return retVal;
        }

        public static int GetVerifyServerLowMapLUN(int defaultValue = 1)
        {
            Key verifyKey = GetVerifyServerKey();
            int retVal = defaultValue;
            if (verifyKey != null)
            {
                retVal = (int)verifyKey.GetValue(STR_LowMapLUN, defaultValue);
            }

            return retVal;
        }


        public static void SetVerifyServerHost(string value)
        {
            Key verifyKey = GetVerifyServerKey();
            if (verifyKey != null)
            {
                verifyKey.SetValue(STR_ValidateHost, value, ProtectionLevel.NotProtected, false);
            }
        }

        public static void SetVerifyServerPort(int value)
        {
            Key verifyKey = GetVerifyServerKey();
            if (verifyKey != null)
            {
                verifyKey.SetValue(STR_ValidatePort, value, ProtectionLevel.NotProtected, false);
            }
        }

        /// <summary>
        /// No clamping here, unlike SetServerHighMapLUN. FixLunRange pulls out-of-range values back
        /// into 1..254 on the next load.
        /// </summary>
        public static void SetVerifyServerHighMapLUN(int value)
        {
            Key verifyKey = GetVerifyServerKey();
            if (verifyKey != null)
            {
                verifyKey.SetValue(STR_HighMapLUN, value, ProtectionLevel.NotProtected, false);
            }
        }

        public static void SetVerifyServerLowMapLUN(int value)
        {
            Key verifyKey = GetVerifyServerKey();
            if (verifyKey != null)
            {
                verifyKey.SetValue(STR_LowMapLUN, value, ProtectionLevel.NotProtected, false);
            }
        }

        #endregion Misc. Configuration Settings

        /// <summary>
        /// Full file path: the folder built at type initialization plus the fixed file name.
        /// </summary>
        private static string AppSettingsPath
        {
            get { return Path.Combine(xmlConfigPath, xmlConfigFilename); }
        }

        /// <summary>
        /// Loads the settings on first access by calling GetAppKey, which also creates the
        /// application subkey in memory. Taking the re-entrant lock twice on one thread is allowed.
        /// </summary>
        public static Key LocalMachine
        {
            get
            {
                lock (_lockKey)
                {
                    if (_localMachineKey == null)
                    {
                        GetAppKey();
                    }

                    return _localMachineKey;
                }
            }
        }

        /// <summary>
        /// Drops the cached settings so that they are reloaded on next access.
        /// </summary>
        public static void Refresh()
        {
            // Leaves the file untouched and drops any unsaved in-memory changes. The next
            // GetAppKey re-reads the file and repeats the repairs.
            lock (_lockKey)
            {
                _localMachineKey = null;
            }
        }

        /// <summary>
        /// Replaces the three names. KeysToImport keeps the name it captured at type
        /// initialization, so the cleanup in GetAppKey keeps both the old and the new application
        /// subkeys.
        /// </summary>
        public static void Initialize(string applicationKeyName, string classIdKeyName, string registeredProviderKeyName)
        {
            appKeyName = applicationKeyName;
            classKeyName = classIdKeyName;
            providerKeyName = registeredProviderKeyName;
        }

        /// <summary>
        /// Throws FileNotFoundException when the file is absent; rootKey is set to null first
        /// because an out parameter must be assigned before leaving. Read access with the default
        /// sharing lets other readers open the file at the same time.
        /// </summary>
        private static void Open(string path, out Key rootKey)
        {
            lock (_lockKey)
            {
                if (!File.Exists(path))
                {
                    rootKey = null;
                    throw new FileNotFoundException();
                }

                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(Key), XmlConfigNameSpace);
                    rootKey = (Key)serializer.Deserialize(fs);
                }
            }
        }

        /// <summary>
        /// Merges settings pushed from another node. The xml must deserialize to a root containing
        /// a child named like the local root, and that child's subkeys are merged into the local
        /// tree. Nothing is removed except keysToRemove, which are deleted under the application
        /// subkey. The settings must already be loaded, because the code reads _localMachineKey
        /// directly, and the method never calls Save.
        /// </summary>
        public static void Apply(string xml, string[] keysToRemove)
        {
            Key sourceKey = null;
            if (!String.IsNullOrEmpty(xml))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Key), XmlConfigNameSpace);

                // XmlSerializer throws InvalidOperationException on malformed XML before the null
                // check is reached.
                StringReader reader = new StringReader(xml);
                Key syncedKeys = (Key)serializer.Deserialize(reader);
                if (syncedKeys == null)
                {
                    throw new ArgumentException("Failed to deserialize the xml passed in the settings parameter.");
                }

                // Values marked Unprotected in the payload are protected here, which reverses what
                // Save did before sending. Values marked NotProtected stay plain.
                ProtectValues(syncedKeys);

                lock (_lockKey)
                {
                    sourceKey = syncedKeys.OpenSubKey(_localMachineKey.Name);
                }
                if (sourceKey == null)
                {
                    throw new ArgumentException("Invalid xml passed in the settings parameter.");
                }
            }

            // Either part may be absent: an empty xml with names only deletes, and xml with null
            // keysToRemove only merges.
            if (sourceKey != null || keysToRemove != null)
            {
                lock (_lockKey)
                {
                    if (sourceKey != null)
                    {
                        foreach (Key key in sourceKey.GetSubKeys())
                        {
                            ApplyKey(key, _localMachineKey);
                        }
                    }

                    if (keysToRemove != null && keysToRemove.Length > 0)
                    {
                        foreach (var subKeyName in keysToRemove)
                        {
                            GetAppKey().DeleteSubKey(subKeyName, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first copy. The destination child comes from CreateSubKey, each value is set with
        /// its source protection level and sync flag, and then the children recurse. Destination
        /// values and subkeys missing from the source are left as they are.
        /// </summary>
        private static void ApplyKey(Key sourceKey, Key destParentKey)
        {
            Key destKey = destParentKey.CreateSubKey(sourceKey.Name);
            foreach (Key.KeyValue key in sourceKey.GetValues())
            {
                destKey.SetValue(key.Name, key.Value, key.Protect, key.Synchronize);
            }
            foreach (Key key in sourceKey.GetSubKeys())
            {
                ApplyKey(key, destKey);
            }
        }

        /// <summary>
        /// Saves the current instance of the LocalMachine key to specified path.
        /// </summary>
        public static void Save(bool synchronize = true)
        {
            // The sync copy is built, the deleted names are drained and the file is written all
            // inside the lock, so the copy matches what was written. The send happens later on a
            // pool thread outside the lock, so Save does not wait for other nodes.
            Key synchronizedSettingsKey = new Key(null, "SyncSettings");
            List<string> deletedKeyNames = new List<string>(0);
            bool clustered = ReplayManagerCommon.Cluster.ClusterUtil.IsClustered();

            lock (_lockKey)
            {
                if (synchronize && clustered)
                {
                    // GetSynchronizedValues clears each value's sync flag, so each flagged change
                    // is sent once. On a Save(false) call or a machine outside a cluster the flags
                    // stay set and are written to the file, to go out on a later clustered Save.
                    GetSynchronizedValues(_localMachineKey, ref synchronizedSettingsKey);
                    UnprotectValues(synchronizedSettingsKey);
                    deletedKeyNames = GetDeletedKeyNames();
                }
                if (_localMachineKey != null)
                {
                    Save(AppSettingsPath, _localMachineKey);
                }
            }

            if (synchronize && clustered)
            {
                // A null Key tells the worker that only deletions are pending. Nothing is queued
                // when both parts are empty.
                var synchData = new KeyValuePair<Key, IList<string>>(synchronizedSettingsKey.SubKeyCount > 0 ? synchronizedSettingsKey : null, deletedKeyNames);
                if (synchronizedSettingsKey.SubKeyCount > 0 || deletedKeyNames.Count > 0)
                {

                    ThreadPool.QueueUserWorkItem(stateInfo =>
                    {
                        SyncSettingsThreadProc(stateInfo);
                    }, synchData
                    );
                }

            }
        }

        /// <summary>
        /// Runs on a pool thread and sends the same payload to every cluster node except this
        /// machine, comparing names with Environment.MachineName. A failure on one node is logged,
        /// and the other nodes still get the payload. Deleted names travel as one string joined
        /// with '|'.
        /// </summary>
        private static void SyncSettingsThreadProc(Object stateInfo)
        {
            KeyValuePair<Key, IList<string>> synchData;
            try
            {
                // Unboxing to the struct throws when stateInfo is null or of another type; that
                // case is logged and the send is skipped.
                synchData = (KeyValuePair<Key, IList<string>>)stateInfo;
            }
            catch
            {
                Logger.WriteLog("StateInfo object was not of expected type or was null");
                return;
            }

            // An empty string is sent when only deletions are pending.
            string synchronizedSettingsKeyString = synchData.Key == null ? string.Empty : synchData.Key.ToString();
            IList<string> deletedKeyNames = synchData.Value ?? new List<string>(0);

            foreach (string targetNode in ReplayManagerCommon.Cluster.ClusterUtil.GetClusterNodeNames())
            {
                if (targetNode != Environment.MachineName)
                {
                    try
                    {
                        ReplayManagerAPI.Server.RMSettingsSync.Synchronize(targetNode, synchronizedSettingsKeyString,
                            String.Join("|", deletedKeyNames.ToArray()));
                    }
                    catch (Exception e)
                    {
                        Logger.WriteLog("Error synchronizing settings on {0}\r\n{1}", targetNode, e);
                    }
                }
            }
        }

        /// <summary>
        /// Walks the whole subtree and changes only values marked Protected. Save runs it on the
        /// sync copy, not on the cached tree.
        /// </summary>
        private static void UnprotectValues(Key key)
        {
            foreach (Key.KeyValue keyValue in key.GetValues())
            {
                if (keyValue.Protect == ProtectionLevel.Protected)
                {
                    keyValue.UnprotectValue();
                }
            }
            foreach (Key subkey in key.GetSubKeys())
            {
                UnprotectValues(subkey);
            }
        }

        /// <summary>
        /// Counterpart used by Apply. It touches only values marked Unprotected, so NotProtected
        /// values stay plain.
        /// </summary>
        private static void ProtectValues(Key key)
        {
            foreach (Key.KeyValue keyValue in key.GetValues())
            {
                if (keyValue.Protect == ProtectionLevel.Unprotected)
                {
                    keyValue.ProtectValue();
                }
            }
            foreach (Key subkey in key.GetSubKeys())
            {
                ProtectValues(subkey);
            }
        }

        /// <summary>
        /// Walks the whole tree. For each flagged value, CopyPathTo returns the key under destKey
        /// that receives the value; the value is then copied and its flag cleared. destKey itself
        /// is never replaced, and the ref passing does not change that.
        /// </summary>
        private static void GetSynchronizedValues(Key sourceKey, ref Key destKey)
        {
            foreach (Key.KeyValue value in sourceKey.GetValues())
            {
                if (value.Synchronize)
                {
                    Key destChildKey = sourceKey.CopyPathTo(destKey);
                    value.CopyTo(destChildKey);
                    value.Synchronize = false;
                }
            }
            foreach (Key subKey in sourceKey.GetSubKeys())
            {
                GetSynchronizedValues(subKey, ref destKey);
            }
        }

        /// <summary>
        /// Takes a snapshot and empties the list in one locked step, so a name added concurrently
        /// lands in either this batch or the next.
        /// </summary>
        private static List<string> GetDeletedKeyNames()
        {
            lock (_lockDeletedKeyNames)
            {
                var returnDeletedKeyList = new List<string>(_deletedKeyNamesToSync);
                _deletedKeyNamesToSync.Clear();
                return returnDeletedKeyList;
            }
        }

        private static void AddDeletedKeyNameToSyncList(string name)
        {
            lock (_lockDeletedKeyNames)
            {
                _deletedKeyNamesToSync.Add(name);
            }
        }

        /// <summary>
        /// FileMode.Create truncates an existing file, and the directory is created on the first
        /// save. Holding _lockKey keeps two threads in this process from writing at once; the lock
        /// is re-entrant, so callers that already hold it can use this method.
        /// </summary>
        private static void Save(string path, Key rootKey)
        {
            lock (_lockKey)
            {
                // Ensure directory exists
                if (!Directory.Exists(Path.GetDirectoryName(path)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                }

                using (FileStream fs = new FileStream(path, FileMode.Create))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(Key), XmlConfigNameSpace);
                    serializer.Serialize(fs, rootKey);
                }
            }
        }

        /// <summary>
        /// Imports the given registry key as a new root. Only top-level subkeys named in
        /// KeysToImport are taken, and a null registry key yields null.
        /// </summary>
        private static Key ImportRegistrySettings(RegistryKey registryKey, Key parentKey = null)
        {
            Key retVal = null;
            if (registryKey != null)
            {
                retVal = ImportKey(registryKey, parentKey, KeysToImport);
            }
            return retVal;
        }

        /// <summary>
        /// The name filter applies only at the top level. Recursive calls pass no names, and an
        /// empty params array means every subkey is imported, so everything below an accepted
        /// subkey is copied. Matching ignores case.
        /// </summary>
        private static Key ImportKey(RegistryKey registryKey, Key parentKey, params string[] subkeysToImport)
        {
            Key retVal;
            // Uses only the last path segment. Example: HKEY_LOCAL_MACHINE\SOFTWARE\Galnoren
            // becomes Galnoren.
            var keyName = registryKey.Name.Substring(registryKey.Name.LastIndexOf(@"\") + 1);

            if (parentKey == null)
            {
                retVal = new Key(null, keyName);
            }
            else
            {
                retVal = parentKey.CreateSubKey(keyName);
            }

            // add sub-keys
            foreach (var subKeyName in registryKey.GetSubKeyNames())
            {
                if (subkeysToImport == null || subkeysToImport.Length == 0 || subkeysToImport.Any(name => subKeyName.Equals(name, StringComparison.InvariantCultureIgnoreCase)))
                {
                    ImportKey(registryKey.OpenSubKey(subKeyName), retVal);
                }
            }

            // add values
            foreach (var valueName in registryKey.GetValueNames())
            {
                // All three password names are stored as SysPass and protected; if one key holds
                // more than one of them, the one enumerated last wins. Every other value is copied
                // as is, unprotected and not flagged for sync.
                if (valueName == STR_SysPass_V2)
                {
                    retVal.SetValue(STR_SysPass, Password.DecryptV2((string)registryKey.GetValue(valueName)), ProtectionLevel.Protected, false);
                }
                else if (valueName == STR_SysPass)
                {
                    retVal.SetValue(STR_SysPass, Password.DecryptV1((string)registryKey.GetValue(valueName)), ProtectionLevel.Protected, false);
                }
                else if (valueName == STR_SysPassLegacy)
                {
                    retVal.SetValue(STR_SysPass, Password.LegacyDecrypt((string)registryKey.GetValue(valueName)), ProtectionLevel.Protected, false);
                }
                else
                {
                    retVal.SetValue(valueName, registryKey.GetValue(valueName), ProtectionLevel.NotProtected, false);
                }
            }

            return retVal;
        }
    }
}
