/*
 * Reads and writes the program's settings in the Windows registry. Machine-wide values live under
 * an application key in HKEY_LOCAL_MACHINE and per-user values under the matching key in
 * HKEY_CURRENT_USER; licence blobs sit in a child key, each configured system has a numbered
 * subkey, and COM/VSS registration keys sit under HKEY_CLASSES_ROOT. GetAppKey opens the local
 * machine key once and caches it in a static field that every machine-wide reader and writer
 * shares, and the licence key is cached beneath it. On a cluster, GetAppKeys adds the same key
 * opened on each other node, so cluster-wide setters write every reachable node and then close
 * only the remote keys. Initialize, or the name properties, must run before the first machine-wide
 * access, because the cached key keeps the application name that was current when it was opened.
 */
using System;
using Galnoren.Common.Logging;
using Microsoft.Win32;
using System.Reflection;
using System.IO;
using System.Collections.Generic;
using System.Security.AccessControl;
using System.Security.Principal;
using ReplayManagerCommon.Licensing;

namespace ReplayManagerCommon.Common
{
    /// <summary>
    /// All members are static, so every caller in the process shares the cached keys and the key
    /// names held below.
    /// </summary>
    public static class RegConfig
    {
        #region Constants
        //These are the base registry keys that are destined to be deprecated.  Use GetUserNamedString/SetUserNamedString to access keys in the central location
        private const string companyKeyName = "SOFTWARE\\Galnoren";

        //Friendly name registry keys
        private const string STR_SysServerIndex = "SysServerIndex";
        /// <summary>
        /// Value names inside each numbered system subkey; the server name and index are written
        /// only to the local machine, by SetServerName, SetServerIndex and AddSystemInformation,
        /// never to other cluster nodes.
        /// </summary>
        private const string STR_SysServer = "SysServer";

        //System registry entry strings
        private const string STR_SysUser = "SysUser";
        /// <summary>
        /// SetPassword and AddSystemInformation write only this value, and EnumerateSystems tries
        /// it first, then SysPass, then SysPassword.
        /// </summary>
        private const string STR_SysPass_V2 = "SysPass2";  //version 2 is AES encrypted
        private const string STR_SysPass = "SysPass";  //version 1 is Blowfish encrypted
        private const string STR_SysHost = "SysHost";
        private const string STR_FriendlyName = "FriendlyName";
        private const string STR_ConnectionTimeout = "ConnectionTimeout";     
        /// <summary>
        /// Read only as the last fallback; SetPassword deletes it, together with SysPass, once the
        /// newer value has been written.
        /// </summary>
        private const string STR_SysPassLegacy = "SysPassword";    //legacy is tea encrypted

        //VerifyServer registry keys
        private const string STR_VerifyServerNameOld = "VerifyServer";
        /// <summary>
        /// EnumerateSystems reads this name first and, when it is empty, copies the older
        /// VerifyServer value into it through SetVerifyServerName; the older value itself is left
        /// in place.
        /// </summary>
        private const string STR_VerifyServerName = "SysVerifyName";
        private const string STR_VerifyServerIndex = "SysVerifyIndex";
        #endregion
        #region private_members

        /// <summary>
        /// Cached local-machine application key, filled by the first GetAppKey call and shared by
        /// every machine-wide reader and writer; the cluster-wide setters compare against it by
        /// reference so that they never close it.
        /// </summary>
        private static RegistryKey appKey = null;
        /// <summary>
        /// Cached licence child key beneath appKey; once set it is reused even if appKeyName
        /// changes later.
        /// </summary>
        private static RegistryKey licKey = null;

        /// <summary>
        /// Child name under the company key in both HKLM and HKCU; the HKLM key is resolved with
        /// the value current at the first GetAppKey call, while GetUserAppKey and the remote-node
        /// lookup read it afresh on every call.
        /// </summary>
        private static string appKeyName = "VSSProvider";
        private static string licKeyName = "Products";
        #endregion

        #region VSS Constants
        /*NOTE: Following constants are used for VSS, so please don't change it.
         * */
        private static string classKeyName = "CLSID\\{FFA3B1BD-0E1A-4EE4-9E37-827B53DDEEC9}";
        /// <summary>
        /// Path tested for existence by IsProviderRegistered under HKLM; Initialize or
        /// ProviderKeyName can replace it.
        /// </summary>
        private static string providerKeyName = "SYSTEM\\CurrentControlSet\\Services\\VSS\\Providers\\{04B13E6A-422F-4B94-A5AB-F988F69CE6DD}";
        #endregion

        #region methods
        /// <summary>
        /// Replaces all three key names in one step; call it before any machine-wide access,
        /// because GetAppKey and GetLicenseKey cache their keys and later name changes do not
        /// reopen them.
        /// </summary>
        public static void Initialize(string applicationKeyName, string classIdKeyName, string registeredProviderKeyName)
        {
            RegConfig.appKeyName = applicationKeyName;
            RegConfig.classKeyName = classIdKeyName;
            RegConfig.providerKeyName = registeredProviderKeyName;
        }

        /// <summary>
        /// Setting this after the local key is cached changes only the per-user and remote-node
        /// paths, not the cached HKLM key.
        /// </summary>
        public static string ApplicationName
        {
            get
            {
                return appKeyName;
            }
            set
            {
                appKeyName = value;
            }
        }

        /// <summary>
        /// The AppID path is derived from this name by replacing its "CLSID" text, so a name
        /// without that text makes the AppID path identical to the class path.
        /// </summary>
        public static string ProviderClassKeyName
        {
            get
            {
                return classKeyName;
            }
            set
            {
                classKeyName = value;
            }
        }

        public static string ProviderKeyName
        {
            get
            {
                return providerKeyName;
            }
            set
            {
                providerKeyName = value;
            }
        }
        /// <summary>
        /// Builds the access list for newly created HKLM keys: full control for the built-in
        /// Administrators and Backup Operators groups, with ContainerInherit so that subkeys
        /// created beneath inherit the rules. It is applied only when GetAppKey or GetLicenseKey
        /// creates a key, never to keys that already exist.
        /// </summary>
        private static System.Security.AccessControl.RegistrySecurity GetRegistrySecurity()
        {
            RegistrySecurity sec = new RegistrySecurity();
            sec.AddAccessRule(new RegistryAccessRule(new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null),
                                                     RegistryRights.FullControl,
                                                     InheritanceFlags.ContainerInherit,
                                                     PropagationFlags.None,
                                                     AccessControlType.Allow));
            sec.AddAccessRule(new RegistryAccessRule(new SecurityIdentifier(WellKnownSidType.BuiltinBackupOperatorsSid, null),
                                                     RegistryRights.FullControl,
                                                     InheritanceFlags.ContainerInherit,
                                                     PropagationFlags.None,
                                                     AccessControlType.Allow));
            return sec;
        }

        private static RegistryKey GetUserAppKey()
        {
            return GetUserAppKey(appKeyName);
        }

        /// <summary>
        /// Opens HKCU under the company key and then customAppKeyName, both writable, creating
        /// either level when absent. Nothing is cached, so each per-user call opens fresh keys, and
        /// the handle to the parent company key is not returned.
        /// </summary>
        private static RegistryKey GetUserAppKey(string customAppKeyName)
        {
            RegistryKey key = Registry.CurrentUser.OpenSubKey(companyKeyName, true);
            if (key == null)
            {
                key = Registry.CurrentUser.CreateSubKey(companyKeyName, RegistryKeyPermissionCheck.ReadWriteSubTree);
            }

            RegistryKey appKey = key.OpenSubKey(customAppKeyName, true);
            if (appKey == null)
            {
                appKey = key.CreateSubKey(customAppKeyName, RegistryKeyPermissionCheck.ReadWriteSubTree);
            }

            return appKey;
        }

        /// <summary>
        /// Returns the cached HKLM application key and creates the company key and the application
        /// key on first use. Existing keys are opened writable with their current security
        /// untouched; only keys this call creates receive GetRegistrySecurity's rules. On failure
        /// the error is logged and rethrown, and while the field is still null the next call tries
        /// again.
        /// </summary>
        private static RegistryKey GetAppKey()
        {
            // Lets make sure we don't infinitely recurse
            if (appKey == null)
            {
                try
                {
                    RegistrySecurity sec = GetRegistrySecurity();

                    RegistryKey key = Registry.LocalMachine.OpenSubKey(companyKeyName, true);
                    if (key == null)
                    {
                        key = Registry.LocalMachine.CreateSubKey(companyKeyName, RegistryKeyPermissionCheck.ReadWriteSubTree);
                        // The rule set is applied only to a company key this call has just
                        // created.
                        key.SetAccessControl(sec);
                    }

                    appKey = key.OpenSubKey(appKeyName, true);

                    if (appKey == null)
                    {
                        // Passing sec sets the access list at creation; SetAccessControl then
                        // applies the same rules a second time.
                        appKey = key.CreateSubKey(appKeyName, RegistryKeyPermissionCheck.ReadWriteSubTree, sec);
                        appKey.SetAccessControl(sec);
                    }
                }
                catch (Exception ex)
                {
                    Logger.WriteLog("Error opening app key: {0}", ex);
                    throw;
                }
            }

            return appKey;
        }

        /// <summary>
        /// Opens the application key in another machine's HKLM through the remote registry and
        /// creates the company and application keys when missing. Unlike the local overload it
        /// applies no access rules and caches nothing, so callers close what it returns; it uses
        /// the current appKeyName.
        /// </summary>
        private static RegistryKey GetAppKey(string hostName)
        {
            RegistryKey remoteHive = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, hostName);
            if (remoteHive != null)
            {
                RegistryKey key = remoteHive.OpenSubKey(companyKeyName, true);
                if (key == null)
                {
                    key = remoteHive.CreateSubKey(companyKeyName, RegistryKeyPermissionCheck.ReadWriteSubTree);
                }

                RegistryKey appKey = key.OpenSubKey(appKeyName, true);
                if (appKey == null)
                {
                    appKey = key.CreateSubKey(appKeyName, RegistryKeyPermissionCheck.ReadWriteSubTree);
                }

                return appKey;
            }

            return null;
        }

        /// <summary>
        /// Returns the local cached key first, then one key for each other cluster node when the
        /// machine is clustered. A node whose registry cannot be reached is logged and left out, so
        /// a write loop over this list covers only reachable nodes.
        /// </summary>
        private static List<RegistryKey> GetAppKeys()
        {
            List<RegistryKey> appKeys = new List<RegistryKey>();
            appKeys.Add(GetAppKey());

            if (Cluster.ClusterUtil.IsClustered())
            {
                //add in registry keys for all nodes
                string[] nodeNames = Cluster.ClusterUtil.GetClusterNodeNames().ToArray();
                foreach (string nodeName in nodeNames)
                {
                    // The local node is recognised by comparing names with
                    // Environment.MachineName, so it is not opened a second time through the
                    // remote path.
                    if (nodeName != Environment.MachineName)
                    {
                        try
                        {
                            appKeys.Add(GetAppKey(nodeName));
                        }
                        catch (Exception ex)
                        {
                            Logger.WriteLog("Error accessing registry on {0}\r\n{1}", nodeName, ex.ToString());
                        }
                    }
                }
            }

            return appKeys;
        }

        /// <summary>
        /// Opens or creates the Products child of the application key and caches it; along the way
        /// it stores the local key into the shared appKey field. A newly created licence key
        /// receives GetRegistrySecurity's rules.
        /// </summary>
        private static RegistryKey GetLicenseKey()
        {
            if (licKey == null)
            {
                appKey = GetAppKey();

                licKey = appKey.OpenSubKey(licKeyName, true);
                if (licKey == null)
                {
                    RegistrySecurity sec = GetRegistrySecurity();
                    licKey = appKey.CreateSubKey(licKeyName, RegistryKeyPermissionCheck.ReadWriteSubTree, sec);
                }
            }

            return licKey;
        }

        /// <summary>
        /// Reads a string value and returns defaultValue when the value is missing, when the key is
        /// null, or when the stored data is not a string, because the cast throws and the exception
        /// is swallowed. Example: a DWORD stored under valueName yields defaultValue, not its
        /// number.
        /// </summary>
        private static string GetString(RegistryKey key, string valueName, string defaultValue)
        {
            string value = defaultValue;

            try
            {
                value = (string)key.GetValue(valueName, defaultValue);
            }
            catch
            {
                // Not the end of the world
            }

            return value;
        }
        /// <summary>
        /// The local-machine overload; GetAppKey is called outside the try, so a failure to open
        /// the key still propagates to the caller.
        /// </summary>
        private static string GetString(string valueName, string defaultValue)
        {
            return GetString(GetAppKey(), valueName, defaultValue);
        }

        /// <summary>
        /// Writes a REG_SZ value; unlike SetInt it catches nothing, so errors reach the caller,
        /// where the per-system setters' own catch blocks absorb them.
        /// </summary>
        private static void SetString(RegistryKey key, string valueName, string value)
        {
            key.SetValue(valueName, value);
        }
        private static void SetString(string valueName, string value)
        {
            SetString(GetAppKey(), valueName, value);
        }

        /// <summary>
        /// Reads an integer and returns defaultValue when the value is missing, when the key is
        /// null, or when the data is not a boxed int. A REG_DWORD unboxes cleanly, but a REG_QWORD
        /// comes back as long and a REG_SZ as string, so both make the cast throw and give the
        /// default.
        /// </summary>
        private static int GetInt(RegistryKey key, string valueName, int defaultValue)
        {
            int value = defaultValue;

            try
            {
                value = (int)key.GetValue(valueName, defaultValue);
            }
            catch
            {
                // Not the end of the world
            }

            return value;
        }
        private static int GetInt(string valueName, int defaultValue)
        {
            return GetInt(GetAppKey(), valueName, defaultValue);
        }

        /// <summary>
        /// Always writes REG_DWORD and swallows any error, so a failed write is silent to the
        /// caller.
        /// </summary>
        private static void SetInt(RegistryKey key, string valueName, int value)
        {
            try
            {
                key.SetValue(valueName, value, RegistryValueKind.DWord);
            }
            catch
            {
                // Not the end of the world
            }
        }
        private static void SetInt(string valueName, int value)
        {
            SetInt(GetAppKey(), valueName, value);
        }

        /// <summary>
        /// Deletes a value from the local application key; the false argument makes a missing value
        /// a no-op, and any other error, including a failure to open the key, is swallowed as well.
        /// </summary>
        private static void DeleteValue(string valueName)
        {
            try
            {
                GetAppKey().DeleteValue(valueName, false);
            }
            catch
            {
                // Not the end of the world
            }
        }

        /// <summary>
        /// This function returns the install path that was used to install the software.
        /// </summary>
        /// <returns>String representing the install path of this installation.</returns>
        public static string GetInstallPath()
        {
            // The fallback is the folder holding the executing assembly, used only when no
            // InstallPath value exists or its data is not a string.
            string instPath = Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName;

            return GetString("InstallPath", instPath);
        }

        /// <summary>
        /// This function returns the data path that should be used to store temporary data. If the registry does not have an
        /// entry for DataPath then use InstallPath to store temporary data.
        /// </summary>
        /// <returns>String representing current datapath that this installation should use.</returns>
        public static string GetDataPath()
        {
            // Two-level fallback: DataPath, then InstallPath, then the assembly folder. Example:
            // with only InstallPath set, GetDataPath and GetInstallPath return the same path.
            return GetString("DataPath", GetInstallPath());
        }

        public static bool GetShowWelcome()
        {
            int setting = GetInt("ShowWelcome", 1);

            // Any stored value other than 0 counts as true, and a missing value gives 1, so the
            // screen shows by default; GetDebugFlag differs, because only exactly 1 is true there.
            return (setting == 0 ? false : true);
        }

        public static void SetShowWelcome(bool showScreen)
        {
            if (showScreen) SetInt("ShowWelcome", 1);
            else SetInt("ShowWelcome", 0);
        }

        public static bool GetDebugFlag()
        {
           // Only the value 1 is true; a stored 2, or a value stored as a string, gives false.
           return (GetInt("Debug", 0) == 1);
        }

        public static bool GetDebugApiFlag()
        {
            return (GetInt("DebugApi", 0) == 1);
        }

        /// <summary>
        /// Returns the CommPort DWORD, or the built-in default when the value is missing or is not
        /// a DWORD.
        /// </summary>
        public static int GetCommonPort()
        {
            return GetInt("CommPort", 29127);
        }

        /// <summary>
        /// Public pass-throughs to the local HKLM application key with the same default rules as
        /// GetString and GetInt; writes go only to the local machine, not to other cluster nodes.
        /// </summary>
        public static string GetNamedString(string valName, string valDefault)
        {
            return GetString(valName, valDefault);
        }

        public static int GetNamedInt(string valName, int valDefault)
        {
            return GetInt(valName, valDefault);
        }

        public static void SetNamedString(string valName, string setValue)
        {
            SetString(valName, setValue);
        }

        public static void SetNamedInt(string valName, int setValue)
        {
            SetInt(valName, setValue);
        }

        /// <summary>
        /// The per-user variants read and write HKCU; each call reopens the key through
        /// GetUserAppKey, which creates missing keys, so even a read can leave an empty key behind.
        /// </summary>
        public static string GetUserNamedString(string valName, string valDefault)
        {
            return GetString(GetUserAppKey(), valName, valDefault);
        }

        /// <summary>
        /// The appName overloads work under a different application child of the same HKCU company
        /// key, independent of appKeyName.
        /// </summary>
        public static string GetUserNamedString(string appName, string valName, string valDefault)
        {
            return GetString(GetUserAppKey(appName), valName, valDefault);
        }

        public static int GetUserNamedInt(string valName, int valDefault)
        {
            return GetInt(GetUserAppKey(), valName, valDefault);
        }

        public static int GetUserNamedInt(string appName, string valName, int valDefault)
        {
            return GetInt(GetUserAppKey(appName), valName, valDefault);
        }

        public static void SetUserNamedString(string valName, string setValue)
        {
            SetString(GetUserAppKey(), valName, setValue);
        }

        public static void SetUserNamedString(string appName, string valName, string setValue)
        {
            SetString(GetUserAppKey(appName), valName, setValue);
        }

        public static void SetUserNamedInt(string valName, int setValue)
        {
            SetInt(GetUserAppKey(), valName, setValue);
        }

        public static void SetUserNamedInt(string appName, string valName, int setValue)
        {
            SetInt(GetUserAppKey(appName), valName, setValue);
        }

        #region License Methods

        /// <summary>
        /// Collects every non-empty REG_BINARY value under the licence key. Value names are
        /// ignored, values of other kinds are skipped, and the order follows GetValueNames.
        /// </summary>
        public static List<byte[]> EnumerateLicenses()
        {
            RegistryKey licenseKey = GetLicenseKey();

            string[] keyNames = licenseKey.GetValueNames();
            List<byte[]> licenses = new List<byte[]>();

            foreach (string keyName in keyNames)
            {
                if (licenseKey.GetValueKind(keyName) == RegistryValueKind.Binary)
                {
                    byte[] license = (byte[])licenseKey.GetValue(keyName);
                    if (license.Length > 0)
                    {
                        licenses.Add(license);
                    }
                }
            }

            return licenses;
        }

        /// <summary>
        /// Compares the given blob byte by byte with each stored licence of equal length and stops
        /// at the first match. Example: with stored {1,2,3} and {1,2,4} and input {1,2,4}, the
        /// first fails at index 2, the second matches, and the result is true. An empty input never
        /// matches, because EnumerateLicenses skips empty blobs.
        /// </summary>
        public static bool CheckLicense(byte[] license)
        {
            bool licMatch = false;

            foreach (byte[] cachedLicense in EnumerateLicenses())
            {
                if (cachedLicense.Length == license.Length)
                {
                    licMatch = true;
                    for (int b = 0; b < cachedLicense.Length; ++b)
                    {
                        if (cachedLicense[b] != license[b])
                        {
                            licMatch = false;
                            break;
                        }
                    }

                    // if we found a match then stop because we are done
                    if (licMatch)
                    {
                        break;
                    }
                }
            }

            return licMatch;
        }

        /// <summary>
        /// Adds the blob only when no equal one is stored, under a new random GUID value name in
        /// braced form, so each entry gets its own name; a duplicate returns false without writing
        /// anything.
        /// </summary>
        public static bool AddLicense(byte[] license)
        {
            // If license not already added
            if (!CheckLicense(license))
            {
                RegistryKey licKey = GetLicenseKey();
                licKey.SetValue(System.Guid.NewGuid().ToString("B"), license, RegistryValueKind.Binary);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Deletes the first REG_BINARY value whose bytes equal the input and returns true. Only
        /// one value is removed per call, and false means no equal value was found.
        /// </summary>
        public static bool RemoveLicense(byte[] license)
        {
            RegistryKey licenseKey = GetLicenseKey();
            string[] keyNames = licenseKey.GetValueNames();

            foreach (string keyName in keyNames)
            {
                if (licenseKey.GetValueKind(keyName) == RegistryValueKind.Binary)
                {
                    byte[] curLicense = (byte[])licenseKey.GetValue(keyName);
                    if (curLicense.Length == license.Length)
                    {
                        bool licMatch = true;

                        for (int b = 0; b < curLicense.Length; ++b)
                        {
                            if (curLicense[b] != license[b])
                            {
                                licMatch = false;
                                break;
                            }
                        }

                        // if we found a match then delete the key
                        if (licMatch)
                        {
                            licenseKey.DeleteValue(keyName);
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Creates a new license key record, creation date of the first try
        /// and the product path.
        /// </summary>
        /// <param name="licenseInfo">License Info</param>
        /// <param name="productPath">Product Path used to recreate tried files.</param>
        public static void CreateLicenseTryRecord(LicenseInfo licenseInfo, string productPath)
        {
            // Stores productPath under a value named after the licence code in the HKLM
            // application key, but only when that value is absent or empty, so the first recorded
            // path is kept on later calls.
            if (GetString(licenseInfo.LicenseCode, "") == "")
            {
                SetString(licenseInfo.LicenseCode, productPath);
            }
        }
        /// <summary>
        /// Gets license key record created on the first try.
        /// </summary>
        /// <param name="productKey">Product key serial number</param>
        /// <returns></returns>
        public static string GetLicenseTryRecord(string productKey)
        {
            // An empty string means there is no record, or that the stored data is not a string.
            return GetString(productKey, "");
        }
        /// <summary>
        /// Removes key from the registry to avoid trial period limitation.
        /// </summary>
        public static void RemoveLicenseTryRecord(string productKey)
        {
            // A missing value is a no-op, and any error is swallowed inside DeleteValue.
            DeleteValue(productKey);
        }

        #endregion

        #region System Information Methods

        /// <summary>
        /// Builds one SystemInfo per subkey of the application key whose name parses as an int, and
        /// fills each field from the subkey, using defaults for absent values. An exception while
        /// reading one subkey drops that system and moves on to the next, so the list can be
        /// shorter than the number of numeric subkeys.
        /// </summary>
        public static List<SystemInfo> EnumerateSystems()
        {
            RegistryKey appKey = GetAppKey();


            string[] keyNames = appKey.GetSubKeyNames();
            List<SystemInfo> systems = new List<SystemInfo>(keyNames.Length);

            foreach (string orginalKeyName in keyNames)
            {
                try
                {
                    SystemInfo curSystem = new SystemInfo();
                    RegistryKey curSystemKey = appKey.OpenSubKey(orginalKeyName);

                    // make sure keyName is an int
                    int ordinal = 0;
                    // Non-numeric subkeys, such as the licence key, are skipped; the continue
                    // inside the try still moves on to the next name.
                    if (!int.TryParse(orginalKeyName, out ordinal))
                    {
                        continue;
                    }

                    curSystem.Ordinal = ordinal;
                    curSystem.UserName = GetString(curSystemKey, STR_SysUser, "Admin");
                    
                    curSystem.Host = GetString(curSystemKey, STR_SysHost, "");
                    // The default friendly name is built from the host read just above, so this
                    // line must come after Host is set.
                    curSystem.FriendlyName = GetString(curSystemKey, STR_FriendlyName, string.Format("Storage Center {0}", curSystem.Host));
                    curSystem.ConnectionTimeout = GetInt(curSystemKey, STR_ConnectionTimeout, 10);
                    
                    curSystem.ServerName = GetString(curSystemKey, STR_SysServer, "");
                    // The index is stored as a signed DWORD and cast back to uint here, so a value
                    // written through SetServerIndex round-trips even when it is above
                    // int.MaxValue.
                    curSystem.ServerIndex = (uint)GetInt(curSystemKey, STR_SysServerIndex, 0);
                    
                    curSystem.VerifyIndex = (uint)GetInt(curSystemKey, STR_VerifyServerIndex, 0);
                    curSystem.VerifyName = GetString(curSystemKey, STR_VerifyServerName, "");

                    if (string.IsNullOrEmpty(curSystem.VerifyName))
                    {
                        // Try the old key
                        curSystem.VerifyName = GetString(curSystemKey, STR_VerifyServerNameOld, "");
                        // Only a non-empty old value is migrated; SetVerifyServerName opens its
                        // own writable handle, because curSystemKey was opened read-only.
                        if(!string.IsNullOrEmpty(curSystem.VerifyName))
                        {
                            // Upconvert from old key
                            SetVerifyServerName(ordinal, curSystem.VerifyName);
                        }
                    }

                    // Password precedence is SysPass2, then SysPass, then SysPassword with a fixed
                    // fallback string, and each format has its own decrypt routine. If a decrypt
                    // call throws, the catch below drops the whole system.
                    string encryptedPassword = GetString(curSystemKey, STR_SysPass_V2, "");
                    if (!string.IsNullOrEmpty(encryptedPassword))
                    {
                        curSystem.Password = Password.DecryptV2(encryptedPassword);
                    }
                    else
                    {
                        encryptedPassword = GetString(curSystemKey, STR_SysPass, "");
                        if (!string.IsNullOrEmpty(encryptedPassword))
                        {
                            curSystem.Password = Password.DecryptV1(encryptedPassword);
                        }
                        else
                        {
                            encryptedPassword = GetString(curSystemKey, STR_SysPassLegacy, "mmm");
                            curSystem.Password = Password.LegacyDecrypt(encryptedPassword);
                        }
                    }

                    systems.Add(curSystem);
                }
                catch
                {
                    // Pattern followed from Config.EnumerateSystems()
                    ;
                }
            }

            return systems;
        }

        /// <summary>
        /// Returns the stored defaults for the subkey whose name equals systemOrdinal's decimal
        /// text. A missing or nonzero UseSystemDefaults, or a missing DefaultVolumeFolder, returns
        /// a freshly constructed SystemSettingsInfo; a missing DefaultPagepool stops early with
        /// ConfigSetByUser true and no other fields set. Example: UseSystemDefaults=0,
        /// DefaultPagepool=2, no DefaultStorageProfile and DefaultVolumeFolder=5 give
        /// ConfigSetByUser true, Pagepool 2, VolumeFolder 5, and UseHistoryProfile is left
        /// untouched.
        /// </summary>
        public static SystemSettingsInfo GetSystemSettings(int systemOrdinal)
        {
            SystemSettingsInfo settings = new SystemSettingsInfo();
            settings.System = systemOrdinal;
            settings.ConfigSetByUser = false;

            RegistryKey appKey = GetAppKey();

            string[] keyNames = appKey.GetSubKeyNames();
            foreach (string keyName in keyNames)
            {
                try
                {
                    // -9999 marks a value as not stored, so a value actually stored as -9999 is
                    // read as absent.
                    const int undefinedInt = -9999;
                    RegistryKey curSystemKey = appKey.OpenSubKey(keyName);
                    // This is a string match, so a subkey named "007" does not match ordinal 7,
                    // whereas the setters match by int.TryParse and EnumerateSystems would list it
                    // as 7.
                    if (keyName == systemOrdinal.ToString())
                    {
                        int useDefaults = GetInt(curSystemKey, "UseSystemDefaults", undefinedInt);
                        if (useDefaults == undefinedInt || useDefaults != 0)
                        {
                            settings = new SystemSettingsInfo();
                            break;
                        }

                        settings.ConfigSetByUser = true;

                        int pagepool = GetInt(curSystemKey, "DefaultPagepool", undefinedInt);
                        if (pagepool == undefinedInt)
                        {
                            break;
                        }

                        settings.ConfigSetByUser = true;
                        settings.Pagepool = pagepool;

                        // The storage profile is optional; only when it is present is
                        // UseHistoryProfile set and the index cast to uint.
                        int profileIndex = GetInt(curSystemKey, "DefaultStorageProfile", undefinedInt);
                        if (profileIndex != undefinedInt)
                        {
                            settings.HistoryProfileIndex = (uint)profileIndex;
                            settings.UseHistoryProfile = true;
                        }

                        int volumeFolder = GetInt(curSystemKey, "DefaultVolumeFolder", undefinedInt);
                        if (volumeFolder == undefinedInt)
                        {
                            settings = new SystemSettingsInfo();
                            break;
                        }
                        else
                        {
                            settings.VolumeFolder = volumeFolder;
                        }

                        break;
                    }
                }
                catch
                {
                    // Pattern followed from Config.EnumerateSystems()
                    ;
                }
            }

            return settings;
        }

        /// <summary>
        /// Writes FriendlyName into the matching numbered subkey of the local key and of every
        /// reachable cluster node; a node without that subkey is left unchanged, because nothing is
        /// created here.
        /// </summary>
        public static void SetFriendlyName(int regOrdinal, string friendlyName)
        {
            foreach (RegistryKey appKey in GetAppKeys())
            {
                string[] keyNames = appKey.GetSubKeyNames();

                foreach (string keyName in keyNames)
                {
                    try
                    {
                        int ordinal = 0;
                        // Matching is by parsed value, so "007" and "7" both match ordinal 7; only
                        // the first match is written.
                        if (int.TryParse(keyName, out ordinal) && ordinal == regOrdinal)
                        {
                            RegistryKey curSystemKey = appKey.OpenSubKey(keyName, true);
                            SetString(curSystemKey, STR_FriendlyName, friendlyName);
                            break;
                        }
                    }
                    catch
                    {
                        // Pattern followed from Config.EnumerateSystems()
                        ;
                    }
                }

                // Running this for the local registry key is bad
                if (appKey != RegConfig.appKey)
                {
                    // The local key is the cached shared field, and closing it would leave every
                    // later GetAppKey call returning a closed key; the remote keys were opened for
                    // this call alone.
                    appKey.Close();
                }
            }

        }

        /// <summary>
        /// Follows the same cluster-wide pattern as SetFriendlyName, for the SysUser value.
        /// </summary>
        public static void SetUserName(int regOrdinal, string userName)
        {
            foreach (RegistryKey appKey in GetAppKeys())
            {
                string[] keyNames = appKey.GetSubKeyNames();

                foreach (string keyName in keyNames)
                {
                    try
                    {
                        int ordinal = 0;
                        if (int.TryParse(keyName, out ordinal) && ordinal == regOrdinal)
                        {
                            RegistryKey curSystemKey = appKey.OpenSubKey(keyName, true);
                            SetString(curSystemKey, STR_SysUser, userName);
                            break;
                        }
                    }
                    catch
                    {
                        // Pattern followed from Config.EnumerateSystems()
                        ;
                    }
                }

                // Running this for the local registry key is bad
                if (appKey != RegConfig.appKey)
                {
                    appKey.Close();
                }
            }
        }

        /// <summary>
        /// Writes only the local machine's subkey, unlike the name, host, user, password and
        /// timeout setters; any error, or a missing subkey, silently leaves the registry unchanged.
        /// </summary>
        public static void SetServerName(int regOrdinal, string serverName)
        {
            RegistryKey appKey = GetAppKey();

            string[] keyNames = appKey.GetSubKeyNames();

            foreach (string keyName in keyNames)
            {
                try
                {
                    int ordinal = 0;
                    if (int.TryParse(keyName, out ordinal) && ordinal == regOrdinal)
                    {
                        RegistryKey curSystemKey = appKey.OpenSubKey(keyName, true);
                        SetString(curSystemKey, STR_SysServer, serverName);
                        break;
                    }
                }
                catch
                {
                    // Pattern followed from Config.EnumerateSystems()
                    ;
                }
            }
      }

        public static void SetServerIndex(int regOrdinal, uint serverIndex)
        {
            RegistryKey appKey = GetAppKey();

            string[] keyNames = appKey.GetSubKeyNames();

            foreach (string keyName in keyNames)
            {
                try
                {
                    int ordinal = 0;
                    if (int.TryParse(keyName, out ordinal) && ordinal == regOrdinal)
                    {
                        RegistryKey curSystemKey = appKey.OpenSubKey(keyName, true);
                        // The uint is reinterpreted as an int in the default unchecked context:
                        // for example, 3000000000 is stored as -1294967296, and EnumerateSystems
                        // casts it back to 3000000000.
                        SetInt(curSystemKey, STR_SysServerIndex, (int)serverIndex);
                        break;
                    }
                }
                catch
                {
                    // Pattern followed from Config.EnumerateSystems()
                    ;
                }
            }
        }

        /// <summary>
        /// Local machine only; EnumerateSystems also calls it to migrate the old VerifyServer
        /// value.
        /// </summary>
        public static void SetVerifyServerName(int regOrdinal, string verifyServerName)
        {
            RegistryKey appKey = GetAppKey();

            string[] keyNames = appKey.GetSubKeyNames();

            foreach (string keyName in keyNames)
            {
                try
                {
                    int ordinal = 0;
                    if (int.TryParse(keyName, out ordinal) && ordinal == regOrdinal)
                    {
                        RegistryKey curSystemKey = appKey.OpenSubKey(keyName, true);
                        SetString(curSystemKey, STR_VerifyServerName, verifyServerName);
                        break;
                    }
                }
                catch
                {
                    // Pattern followed from Config.EnumerateSystems()
                    ;
                }
            }
        }

        /// <summary>
        /// Local machine only, with the same uint-to-DWORD reinterpretation as SetServerIndex.
        /// </summary>
        public static void SetVerifyServerIndex(int regOrdinal, uint verifyServerIndex)
        {
            RegistryKey appKey = GetAppKey();

            string[] keyNames = appKey.GetSubKeyNames();

            foreach (string keyName in keyNames)
            {
                try
                {
                    int ordinal = 0;
                    if (int.TryParse(keyName, out ordinal) && ordinal == regOrdinal)
                    {
                        RegistryKey curSystemKey = appKey.OpenSubKey(keyName, true);
                        SetInt(curSystemKey, STR_VerifyServerIndex, (int)verifyServerIndex);
                        break;
                    }
                }
                catch
                {
                    // Pattern followed from Config.EnumerateSystems()
                    ;
                }
            }
        }

        /// <summary>
        /// Cluster-wide: stores the SysPass2 form on every reachable node, then removes the SysPass
        /// and SysPassword values so that EnumerateSystems cannot fall back to an older copy. If
        /// encryption throws, that node's values stay as they were.
        /// </summary>
        public static void SetPassword(int regOrdinal, string password)
        {
            foreach (RegistryKey appKey in GetAppKeys())
            {
                string[] keyNames = appKey.GetSubKeyNames();

                foreach (string keyName in keyNames)
                {
                    try
                    {
                        int ordinal = 0;
                        if (int.TryParse(keyName, out ordinal) && ordinal == regOrdinal)
                        {
                            RegistryKey curSystemKey = appKey.OpenSubKey(keyName, true);
                            // Use AES encrypted password v2
                            SetString(curSystemKey, STR_SysPass_V2, Password.EncryptV2(password));
                            // Delete old password values
                            curSystemKey.DeleteValue(STR_SysPass, false);
                            // The false argument turns an absent old value into a no-op instead of
                            // an exception that would skip the rest of the block.
                            curSystemKey.DeleteValue(STR_SysPassLegacy, false);
                            break;
                        }
                    }
                    catch
                    {
                        // Pattern followed from Config.EnumerateSystems()
                        ;
                    }
                }

                // Running this for the local registry key is bad
                if (appKey != RegConfig.appKey)
                {
                    appKey.Close();
                }
            }
        }

        /// <summary>
        /// Cluster-wide SysHost writer; when no FriendlyName is stored, EnumerateSystems also
        /// derives the default friendly name from this host.
        /// </summary>
        public static void SetHostName(int regOrdinal, string hostName)
        {
            foreach (RegistryKey appKey in GetAppKeys())
            {
                string[] keyNames = appKey.GetSubKeyNames();

                foreach (string keyName in keyNames)
                {
                    try
                    {
                        int ordinal = 0;
                        if (int.TryParse(keyName, out ordinal) && ordinal == regOrdinal)
                        {
                            RegistryKey curSystemKey = appKey.OpenSubKey(keyName, true);
                            SetString(curSystemKey, STR_SysHost, hostName);
                            break;
                        }
                    }
                    catch
                    {
                        // Pattern followed from Config.EnumerateSystems()
                        ;
                    }
                }

                // Running this for the local registry key is bad
                if (appKey != RegConfig.appKey)
                {
                    appKey.Close();
                }
            }
        }

        /// <summary>
        /// Cluster-wide ConnectionTimeout writer; SetInt stores it as a DWORD, the form GetInt
        /// needs in order to read it back instead of returning the default of 10.
        /// </summary>
        public static void SetConnectionTimeout(int regOrdinal, int timeOut)
        {
            // Set for the local machine and the failover machines if they exist
            foreach (RegistryKey appKey in GetAppKeys())
            {
                string[] keyNames = appKey.GetSubKeyNames();

                foreach (string keyName in keyNames)
                {
                    try
                    {
                        int ordinal = 0;
                        if (int.TryParse(keyName, out ordinal) && ordinal == regOrdinal)
                        {
                            RegistryKey curSystemKey = appKey.OpenSubKey(keyName, true);
                            SetInt(curSystemKey, STR_ConnectionTimeout, timeOut);
                            break;
                        }
                    }
                    catch
                    {
                        // Pattern followed from Config.EnumerateSystems()
                        ;
                    }
                }

                // Running this for the local registry key is bad
                if (appKey != RegConfig.appKey)
                {
                    appKey.Close();
                }
            }

        }

        /// <summary>
        /// Marks the system as user-configured (UseSystemDefaults 0) and stores the pagepool and
        /// volume folder, the two values GetSystemSettings requires; any storage profile written
        /// earlier stays in place.
        /// </summary>
        public static void SetSystemDefaults(int regOrdinal, int pagepoolIndex, int volumeFolder)
        {
            SetUseSystemDefaults(regOrdinal, false);
            SetDefaultPagepool(regOrdinal, pagepoolIndex);
            SetDefaultVolumeFolder(regOrdinal, volumeFolder);
        }

        /// <summary>
        /// Also stores the storage profile, which makes GetSystemSettings set UseHistoryProfile.
        /// </summary>
        public static void SetSystemDefaults(int regOrdinal, int pagepoolIndex, int volumeFolder, int storageProfileIndex)
        {
            SetUseSystemDefaults(regOrdinal, false);
            SetDefaultPagepool(regOrdinal, pagepoolIndex);
            SetDefaultVolumeFolder(regOrdinal, volumeFolder);
            SetDefaultStorageProfile(regOrdinal, storageProfileIndex);
        }

        /// <summary>
        /// true stores 1, which makes GetSystemSettings ignore the other stored defaults; false
        /// stores 0. This writes the local machine only.
        /// </summary>
        public static void SetUseSystemDefaults(int regOrdinal, bool useDefaults)
        {
            RegistryKey appKey = GetAppKey();

            string[] keyNames = appKey.GetSubKeyNames();

            foreach (string keyName in keyNames)
            {
                try
                {
                    int ordinal = 0;
                    if (int.TryParse(keyName, out ordinal) && ordinal == regOrdinal)
                    {
                        RegistryKey curSystemKey = appKey.OpenSubKey(keyName, true);
                        SetInt(curSystemKey, "UseSystemDefaults", useDefaults ? 1 : 0);
                        break;
                    }
                }
                catch
                {
                    // Pattern followed from Config.EnumerateSystems()
                    ;
                }
            }
        }

        /// <summary>
        /// Local-only private writer used by SetSystemDefaults, like the two below; each one
        /// silently does nothing when the numbered subkey is missing.
        /// </summary>
        private static void SetDefaultPagepool(int regOrdinal, int pagepool)
        {
            RegistryKey appKey = GetAppKey();

            string[] keyNames = appKey.GetSubKeyNames();

            foreach (string keyName in keyNames)
            {
                try
                {
                    int ordinal = 0;
                    if (int.TryParse(keyName, out ordinal) && ordinal == regOrdinal)
                    {
                        RegistryKey curSystemKey = appKey.OpenSubKey(keyName, true);
                        SetInt(curSystemKey, "DefaultPagepool", pagepool);
                        break;
                    }
                }
                catch
                {
                    // Pattern followed from Config.EnumerateSystems()
                    ;
                }
            }
        }

        private static void SetDefaultStorageProfile(int regOrdinal, int profile)
        {
            RegistryKey appKey = GetAppKey();

            string[] keyNames = appKey.GetSubKeyNames();

            foreach (string keyName in keyNames)
            {
                try
                {
                    int ordinal = 0;
                    if (int.TryParse(keyName, out ordinal) && ordinal == regOrdinal)
                    {
                        RegistryKey curSystemKey = appKey.OpenSubKey(keyName, true);
                        SetInt(curSystemKey, "DefaultStorageProfile", profile);
                        break;
                    }
                }
                catch
                {
                    // Pattern followed from Config.EnumerateSystems()
                    ;
                }
            }
        }

        private static void SetDefaultVolumeFolder(int regOrdinal, int folder)
        {
            RegistryKey appKey = GetAppKey();

            string[] keyNames = appKey.GetSubKeyNames();

            foreach (string keyName in keyNames)
            {
                try
                {
                    int ordinal = 0;
                    if (int.TryParse(keyName, out ordinal) && ordinal == regOrdinal)
                    {
                        RegistryKey curSystemKey = appKey.OpenSubKey(keyName, true);
                        SetInt(curSystemKey, "DefaultVolumeFolder", folder);
                        break;
                    }
                }
                catch
                {
                    // Pattern followed from Config.EnumerateSystems()
                    ;
                }
            }
        }

        /// <summary>
        /// Creates or opens the numbered subkey on every reachable node and writes the user,
        /// encrypted password, host, friendly name and timeout; the server name and index go only
        /// to the local key. It always returns true. A null subkey throws ApplicationException, and
        /// any other failure propagates out of the loop, leaving nodes handled earlier already
        /// written.
        /// </summary>
        public static bool AddSystemInformation(SystemInfo newSystem)
        {
            // Set for the local machine and the failover machines if they exist
            foreach (RegistryKey appKey in GetAppKeys())
            {
                // The ordinal becomes the subkey name, so an existing system with the same ordinal
                // is overwritten value by value rather than duplicated.
                using (RegistryKey curSystemKey = appKey.CreateSubKey(newSystem.Ordinal.ToString(),
                                                                      RegistryKeyPermissionCheck.ReadWriteSubTree))
                {
                    if (curSystemKey == null)
                    {
                        throw new ApplicationException("Error creating new subkey for system.");
                    }

                    SetString(curSystemKey, STR_SysUser, newSystem.UserName);
                    SetString(curSystemKey, STR_SysPass_V2, Password.EncryptV2(newSystem.Password));
                    SetString(curSystemKey, STR_SysHost, newSystem.Host);
                    SetString(curSystemKey, STR_FriendlyName, newSystem.FriendlyName);
                    SetInt(curSystemKey, STR_ConnectionTimeout, newSystem.ConnectionTimeout);

                    // Running this for the local registry key is bad case 28962
                    if (appKey != RegConfig.appKey)
                    {
                        appKey.Close();
                    }
                    else
                    {
                        // Only the local branch writes the server values, so the remote nodes
                        // never receive them from this method.
                        SetString(curSystemKey, STR_SysServer, newSystem.ServerName);
                        SetInt(curSystemKey, STR_SysServerIndex, (int)newSystem.ServerIndex);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// An ordinal of -1 means lookup by host: the first enumerated system with the same Host
        /// supplies the ordinal. If none matches, the ordinal stays -1, and the delete below
        /// removes a subkey named "-1" only if one exists.
        /// </summary>
        public static void RemoveSystemInfo(SystemInfo sysInfo)
        {
            // Delete from the registry
            SystemInfo curSys = sysInfo;
            if (sysInfo.Ordinal == -1)
            {
                foreach (SystemInfo sys in EnumerateSystems())
                {
                    if (sys.Host == curSys.Host)
                    {
                        curSys = sys;
                        break;
                    }
                }
            }

            foreach (RegistryKey appKey in GetAppKeys())
            {
                // The false argument makes a missing subkey a no-op, so nodes that never held this
                // system are skipped without error.
                appKey.DeleteSubKey(curSys.Ordinal.ToString(), false);

                // Running this for the local registry key is bad
                if (appKey != RegConfig.appKey)
                {
                    appKey.Close();
                }
            }

            // Flush the changes for all keys with one call since we are doing GetAppKeys()
            Registry.LocalMachine.Flush();
        }

        #endregion

        #region Email Notification Methods

        /// <summary>
        /// Email settings are read from the local key only but written to every reachable node, so
        /// a node that was unreachable at write time keeps its old value.
        /// </summary>
        public static string GetEmailServer()
        {
            return GetString("EmailServer", "");
        }

        public static void SetEmailServer(string valSet)
        {
            foreach (RegistryKey appKey in GetAppKeys())
            {
                SetString(appKey, "EmailServer", valSet);

                // Running this for the local registry key is bad
                if (appKey != RegConfig.appKey)
                {
                    appKey.Close();
                }
            }
        }

        public static string GetEmailFrom()
        {
            return GetString("EmailFrom", "");
        }

        public static void SetEmailFrom(string valSet)
        {
            foreach (RegistryKey appKey in GetAppKeys())
            {
                SetString(appKey, "EmailFrom", valSet);

                // Running this for the local registry key is bad
                if (appKey != RegConfig.appKey)
                {
                    appKey.Close();
                }
            }
        }

        public static string GetEmailTo()
        {
            return GetString("EmailTo", "");
        }

        public static void SetEmailTo(string valSet)
        {
            foreach (RegistryKey appKey in GetAppKeys())
            {
                SetString(appKey, "EmailTo", valSet);

                // Running this for the local registry key is bad
                if (appKey != RegConfig.appKey)
                {
                    appKey.Close();
                }
            }
        }

        public static string GetEmailSubject()
        {
            return GetString("EmailSubject", "");
        }

        public static void SetEmailSubject(string valSet)
        {
            foreach (RegistryKey appKey in GetAppKeys())
            {
                SetString(appKey, "EmailSubject", valSet);

                // Running this for the local registry key is bad
                if (appKey != RegConfig.appKey)
                {
                    appKey.Close();
                }
            }
        }

        /// <summary>
        /// Only a stored 1 counts as enabled; a missing value gives false.
        /// </summary>
        public static bool GetEmailSuccess()
        {
            return (GetInt("EmailSuccess", 0) == 1);
        }

        /// <summary>
        /// Converts the flag to 1 or 0 once, then writes it to each node as a DWORD, with per-node
        /// write errors swallowed inside SetInt.
        /// </summary>
        public static void SetEmailSuccess(bool valSet)
        {
            int value = (valSet ? 1 : 0);
            foreach (RegistryKey appKey in GetAppKeys())
            {
                SetInt(appKey, "EmailSuccess", value);

                // Running this for the local registry key is bad
                if (appKey != RegConfig.appKey)
                {
                    appKey.Close();
                }
            }
        }

        public static bool getEmailExchVerification()
        {
            return (GetInt("EmailExchVerification", 0) == 1);
        }

        public static void SetEmailExchVerification(bool valSet)
        {
            int value = (valSet ? 1 : 0);
            foreach (RegistryKey appKey in GetAppKeys())
            {
                SetInt(appKey, "EmailExchVerification", value);

                // Running this for the local registry key is bad
                if (appKey != RegConfig.appKey)
                {
                    appKey.Close();
                }
            }
        }

        public static bool GetEmailFailure()
        {
            return (GetInt("EmailFailure", 0) == 1);
        }

        public static void SetEmailFailure(bool valSet)
        {
            int value = (valSet ? 1 : 0);
            foreach (RegistryKey appKey in GetAppKeys())
            {
                SetInt(appKey, "EmailFailure", value);

                // Running this for the local registry key is bad
                if (appKey != RegConfig.appKey)
                {
                    appKey.Close();
                }
            }
        }

        #endregion

        #region VSS methods

        /// <summary>
        /// This function checks whether snapshot has been registered.
        /// </summary>
        /// <returns></returns>
        public static bool IsProviderRegistered()
        {
            // Registered means only that the provider key exists under HKLM; its contents are not
            // checked, and the handle is closed at once.
            bool registered = false;
            RegistryKey curSystemKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(providerKeyName);
            if (curSystemKey != null)
            {
                registered = true;
                curSystemKey.Close();
            }
            return registered;
        }

        /// <summary>
        /// This function checks whether id has been registered in the Local registry.
        /// </summary>
        /// <returns></returns>
        public static bool IsCOMRegistered()
        {
            bool registered = false;
            // Checks the class key under HKEY_CLASSES_ROOT, which merges machine and per-user
            // class registrations, so a per-user class key also counts.
            RegistryKey classKey = Registry.ClassesRoot.OpenSubKey(classKeyName);
            if (classKey != null)
            {
                registered = true;
                classKey.Close();
            }
            return registered;
        }

        /// <summary>
        /// This function creates AppID registry key.
        /// </summary>
        /// <returns></returns>
        public static bool SetupServerAppID(string serviceName)
        {
            RegistryKey appIDKey = null;
            try
            {
                // Derives the AppID path by text replacement; for example, CLSID\{x} becomes
                // AppID\{x}. Replace changes every occurrence of "CLSID" in the name.
                string appidKeyName = classKeyName.Replace("CLSID", "AppID");
                appIDKey = Registry.ClassesRoot.OpenSubKey(appidKeyName, true);
                if (appIDKey == null)
                {
                    appIDKey = Registry.ClassesRoot.CreateSubKey(appidKeyName, RegistryKeyPermissionCheck.ReadWriteSubTree);
                }

                if (appIDKey == null)
                {
                    return false;
                }

                // LocalService names the Windows service that COM starts for this AppID; if any
                // step throws, the error is logged and false is returned.
                appIDKey.SetValue("LocalService", serviceName);
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.ToString());
                return false;
            }
            finally
            {
                if (appIDKey != null)
                {
                    appIDKey.Close();
                }
            }

            return true;
        }

        /// <summary>
        /// This function sets up COM Registration for Local Server to VSS.
        /// </summary>
        /// <returns></returns>
        public static bool SetupLocalServer(string serviceExe)
        {
            RegistryKey classKey = null;
            RegistryKey localServerKey = null;
            try
            {
                // Opens or creates the class key, writes the executable path as the default value
                // of LocalServer32, and then removes any InprocServer32 subtree, so that COM
                // activates the class out of process. Returns false after logging when a key
                // cannot be obtained or a step throws; both handles are closed in finally.
                classKey = Registry.ClassesRoot.OpenSubKey(classKeyName, true);
                if (classKey == null)
                {
                    classKey = Registry.ClassesRoot.CreateSubKey(classKeyName, RegistryKeyPermissionCheck.ReadWriteSubTree);
                }

                if (classKey == null)
                {
                    Logger.WriteLog("Unable to get HKCR registry key.");
                    return false;
                }

                localServerKey = classKey.CreateSubKey("LocalServer32", RegistryKeyPermissionCheck.ReadWriteSubTree);

                if (localServerKey == null)
                {
                    Logger.WriteLog("Unable to create the LocalServer32 key.");
                    return false;
                }

                localServerKey.SetValue("", serviceExe);

                // A missing InprocServer32 key makes DeleteSubKeyTree throw; the empty catch keeps
                // that from failing the setup.
                try
                {
                    // Remove the InprocServer32 key
                    classKey.DeleteSubKeyTree("InprocServer32");
                }
                catch {}
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.ToString());
                return false;
            }
            finally
            {
                if (classKey != null)
                {
                    classKey.Close();
                }
                if (localServerKey != null)
                {
                    localServerKey.Close();
                }
            }

            return true;
        }

        /// <summary>
        /// Deletes the class key tree and its derived AppID tree when each exists. Each handle is
        /// closed before its tree is deleted and closed again in finally. Errors are logged and not
        /// rethrown, so the caller cannot tell whether removal succeeded.
        /// </summary>
        internal static void RemoveComponentKeys()
        {
            RegistryKey classKey = null;
            RegistryKey appIDKey = null;
            try
            {
                // Delete CLSID entry
                classKey = Registry.ClassesRoot.OpenSubKey(classKeyName, true);
                if (classKey != null)
                {
                    // Opening the key serves only as an existence test, because DeleteSubKeyTree
                    // throws on a missing key.
                    classKey.Close();
                    Registry.ClassesRoot.DeleteSubKeyTree(classKeyName);
                }

                // Delete Appid entry
                string appidKeyName = classKeyName.Replace("CLSID", "AppID");
                appIDKey = Registry.ClassesRoot.OpenSubKey(appidKeyName, true);
                if (appIDKey != null)
                {
                    appIDKey.Close();
                    Registry.ClassesRoot.DeleteSubKeyTree(appidKeyName);
                }

                return;
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.ToString());
                return;
            }
            finally
            {
                if (classKey != null)
                {
                    classKey.Close();
                }
                if (appIDKey != null)
                {
                    appIDKey.Close();
                }
            }
        }

        #endregion


        #endregion
    }
}
