using System;
using System.Collections.Generic;
using System.Linq;
using Galnoren.Common.Logging;
using StorageCenterAPI;
using ReplayManagerCommon.Common;
using System.Net.Configuration;
using System.Net;
using Logger = Galnoren.Common.Logging.Logger;

namespace ReplayManagerLib.Communication
{
    /// <summary>
    /// Caches StorageCenter sessions in one static map shared by every caller, so one session can
    /// sit under several keys (IP, host name, aliases, registry host). Every read or write of the
    /// map takes a lock on the map itself.
    /// </summary>
    public static class ConnectionHandler
    {
        /// <summary>
        /// Attempts to connect to storage center using system ordinal
        /// </summary>
        /// <param name="systemSN">The Storage Center System string SN</param>
        /// <returns>A Storage Center connection</returns>
        public static StorageCenter Connect(string systemSN)
        {
            // A serial that is not a plain decimal number, including null or empty, gives null
            // here rather than throwing.
            uint sysSN;
            if (uint.TryParse(systemSN, out sysSN))
            {
                return Connect(sysSN);
            }
            return null;
        }

        /// <summary>
        /// Attempts to connect to storage center using system ordinal
        /// </summary>
        /// <param name="sysSSN">The Storage Center System Serial Number</param>
        /// <returns>A Storage Center connection</returns>
        public static StorageCenter Connect(uint sysSSN)
        {
            // A null system list makes the two-argument overload read the configured systems
            // itself.
            return Connect(sysSSN, null);
        }

        /// <summary>
        /// Attempts to create a storage center connection with two possible pathways.
        /// Attempt one is to use the SSN retrieved from the storage center and attempt
        /// to find the IP address of the Storage Center in the Windows PT registry
        /// settings.   Attempt two uses the IP address found within the registry settings
        /// for the Windows PT to establish the storage center connection.  In all cases
        /// the username/password comes from the Windows PT registry.
        /// </summary>
        /// <param name="ssn">Storage Center SN</param>
        /// <param name="ip">Storage Center Controller IP address from external storage center
        /// connection.   This was previously configured and will be used if the request for
        /// the Storage Center SN from the storage center fails.</param>
        /// <returns>There are occasions when a connection can not be established.</returns>
        public static StorageCenter ConnectToScUsingProviderInfo(string ssn, string ip)
        {
            Logger.WriteLog("Entering Method ({0}, {1})", new Object[] { ssn, ip });
            // The serial is tried first; the address is used only when no session could be had by
            // serial.
            StorageCenter storConnect = ConnectionHandler.Connect(ssn);
            if (storConnect == null)
            {
                Logger.WriteLog("Unable to use SSN from provider [{0}] to connect.  Attempting to use IP [{1}].", ssn, ip);
                storConnect = ConnectToSC(ip);
            }                        
            Logger.WriteLog("Storage Center was {0}", (storConnect == null) ? "null" : "not null");
            return storConnect;
        }

        private static bool ValidateConnection(StorageCenter sc)
        {
            // A failed ping rejects the session before any session check, so VerifySession is
            // never reached for an unreachable array.
            if (!sc.Ping())
            {
                Logger.WriteLog("Could not Ping SC: User[{0}] SessionHandle[{1}]",
                    sc.User, sc.SessionHandle);
                return false;
            }

            // The extra session check runs only on arrays that report LDAP support; for the rest,
            // answering a ping counts as valid.
            if (sc.LDAPSupport)
            {
                if (!sc.VerifySession())
                {
                    Logger.WriteLogDebug("Could not Validate SC Session: User[{0}] SessionHandle[{1}]",
                        sc.User, sc.SessionHandle);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Keys are host names, IP strings and aliases with default (case-sensitive) comparison,
        /// and several keys may point at the same StorageCenter object. Removal goes by object so
        /// that no alias keeps a deleted session.
        /// </summary>
        static readonly Dictionary<string, StorageCenter> connectionList = new Dictionary<string, StorageCenter>();        

        public static StorageCenter Connect(string SystemIP, string UserName, string Password)
        {
            StorageCenter storConnect = null;
            bool isCached;
            // The check and the read happen under one lock, as one atomic step.
            lock (connectionList)
            {
                isCached = connectionList.TryGetValue(SystemIP, out storConnect) && storConnect != null;
            }

            if (isCached)
            {
                // The user name is compared ignoring case, but the password must match exactly.
                // Valid sessions held under other credentials are not reused.
                bool UserNameIsEqual = string.Equals(storConnect.User, UserName, StringComparison.CurrentCultureIgnoreCase) &&
                    string.Equals(storConnect.Password, Password, StringComparison.Ordinal);

                bool ValidationWorked = ValidateConnection(storConnect);
                
                if (UserNameIsEqual && ValidationWorked)
                {
                    Logger.WriteLogDebug("Using Cached SC Connection: User[{0}] SessionHandle[{1}]",
                        storConnect.User, storConnect.SessionHandle);
                    return storConnect;
                }
                else if (!ValidationWorked)
                {
                    RemoveConnectionListItem(storConnect);
                }
            }

            // The unconnected object is only used to ping. When the ping fails, it is the object
            // returned, and the caller must check hasSCSession instead of assuming null means
            // failure.
            StorageCenter tempSC = new StorageCenter(SystemIP, UserName, Password);
            if (tempSC.Ping())
            {
                tempSC = StorageCenter.Connect(SystemIP, UserName, Password);
            }

            if (tempSC != null && tempSC.hasSCSession)
            {
                // The old session is dropped only after the new one holds a session, so a failed
                // reconnect does not evict a working entry.
                if (storConnect != null)
                {
                    RemoveConnectionListItem(storConnect);
                }

                AddUpdateConnectionListItem(tempSC);
                Logger.WriteLogDebug("New SC Connection: User[{0}] SessionHandle[{1}]",
                    tempSC.User, tempSC.SessionHandle);

            }
            else
            {
                Logger.WriteEventWarning("Failed to connect to requested Storage Center for Name: {0}", SystemIP);
            }

            return tempSC;
        }

        public static StorageCenter Connect(uint sysSSN, List<SystemInfo> regSystems)
        {
            StorageCenter storConnect = null;
            if (regSystems == null)
            {
                regSystems = XmlConfig.EnumerateSystems();
            }
                        
            // Fist look at a list of SystemInfo's collected form the 
            // Replay Manager. 
            foreach (SystemInfo si in regSystems)
            {
                // Only the first system whose ordinal matches is tried. The break below stops the
                // search even when both connect attempts fail.
                if (si.Ordinal == sysSSN)
                {
                    string hName;
                    bool isCached;

                    lock (connectionList)
                    {
                        isCached = connectionList.TryGetValue(si.Host, out storConnect);
                    }

                    if (isCached)
                    {

                        if (ValidateConnection(storConnect))
                        {
                            Logger.WriteLogDebug("Using existing SC connection: User[{0}] SessionHandle[{1}]",
                                storConnect.User, storConnect.SessionHandle);
                            return storConnect;
                        }
                        else
                        {
                            RemoveConnectionListItem(storConnect);
                        }
                    }

                    storConnect = StorageCenter.Connect(si.Host, si.UserName, si.Password);
                    if (storConnect != null)
                    {
                        // The registry host is added as a key so a later lookup by the same
                        // configured name hits the cache.
                        AddUpdateConnectionListItem(storConnect, si.Host);
                        Logger.WriteLogDebug("New SC Connection: User[{0}] SessionHandle[{1}]",
                            storConnect.User, storConnect.SessionHandle);
                        return storConnect;
                    }

                    // If this is fails try looking at what the system name
                    // is.  If that fails continue using the host name despite
                    // the fact that it will probably fail.
                    try
                    {
                        // A second attempt uses the resolved DNS name when connecting by the
                        // configured host failed.
                        hName = BetterGetHostEntry(si.Host).HostName;
                        Logger.WriteLog("Storage Center Host [{0}] resolved to [{1}]", si.Host, hName);
                    }
                    catch
                    {
                        hName = si.Host;
                        Logger.WriteLog("Can't resolve Storage Center Host [{0}] using IP", si.Host, si.Host);
                    }

                    // The map is read again because another thread may have cached this host while
                    // the first connect attempt was running.
                    lock (connectionList)
                    {
                        isCached = connectionList.TryGetValue(si.Host, out storConnect);
                    }

                    if (isCached)
                    {

                        if (ValidateConnection(storConnect))
                        {
                            Logger.WriteLogDebug("New SC Connection: User[{0}] SessionHandle[{1}]",
                            storConnect.User, storConnect.SessionHandle);
                            return storConnect;
                        }
                        else
                        {
                            RemoveConnectionListItem(si.Host);
                        }
                    }

                    storConnect = StorageCenter.Connect(hName, si.UserName, si.Password);

                    if (storConnect != null)
                    {
                        AddUpdateConnectionListItem(storConnect, si.Host);
                    }
                    break;
                }
            }

            if (storConnect != null)
            {
                Logger.WriteLogDebug("New SC Connection: User[{0}] SessionHandle[{1}]", storConnect.User, storConnect.SessionHandle);
            }
            else
            {
                Logger.WriteEventWarning("Failed to connect to requested Storage Center for system serial number: {0}", sysSSN);
            }

            return storConnect;            
        }

        private static void AddUpdateConnectionListItem(StorageCenter storConnect, params string[] keys)
        {
            List<string> associatedKeys = new List<string>();
            if (keys != null)
            {
                associatedKeys.AddRange(keys);
            }

            associatedKeys.Add(storConnect.Host);
            // This does a DNS lookup with no lock held. An unresolved host adds no extra keys.
            associatedKeys.AddRange(GetAlternativeHostNames(storConnect.Host));

            associatedKeys = associatedKeys.Distinct().ToList();

            lock (connectionList)
            {
                foreach (string key in associatedKeys)
                {
                    connectionList[key] = storConnect;
                }
            }
        }

        /// <summary>
        /// Removes every key that shares the session under this key and deletes the session. A key
        /// that is not present does nothing.
        /// </summary>
        private static void RemoveConnectionListItem(string key)
        {
            lock (connectionList)
            {
                // The C# lock can be entered again by the same thread, so the nested removal below
                // can take the same lock.
                if (connectionList.TryGetValue(key, out StorageCenter storConnect))
                {
                    RemoveConnectionListItem(storConnect);
                    connectionList.Remove(key);
                }
            }
        }

        private static void RemoveConnectionListItem(StorageCenter storConnect)
        {            
            List<KeyValuePair<string, StorageCenter>> cachedKeys;
            lock (connectionList)
            {
                // All keys of this session are collected first, because a Dictionary cannot be
                // changed while it is being enumerated.
                cachedKeys = connectionList.Where(x => x.Value == storConnect).ToList();
            }

            // The remote session is deleted only when this object is still cached, so a second
            // close of the same object does not call DeleteSession again.
            if ((cachedKeys != null) && (cachedKeys.Count > 0))
            {
                if (storConnect.hasSCSession)
                {
                    // A failed delete is logged and the keys are still removed, so a dead array
                    // cannot pin its entry in the cache.
                    try
                    {
                        Logger.WriteLogDebug("Calling Storage Center Delete Session: User[{0}] SessionHandle[{1}]",
                            storConnect.User, storConnect.SessionHandle);
                        storConnect.DeleteSession();
                    }
                    catch (Exception e)
                    {
                        Logger.WriteLog("Unable to close session on [{0}]: Exception: {1}", storConnect.Host, e);
                    }
                }

                foreach (KeyValuePair<string, StorageCenter> kvp in cachedKeys)
                {
                    lock (connectionList)
                    {
                        connectionList.Remove(kvp.Key);
                    }
                }
            }
        }

        private static bool IsStorageCenterConnectionInRegistry(StorageCenter storageCenter)
        {
            bool isInRegistry = false;
            foreach (SystemInfo si in XmlConfig.EnumerateSystems())
            {
                // The serial is cast to int to compare with the ordinal; serials above
                // int.MaxValue wrap negative under the default unchecked arithmetic.
                if (si.Ordinal == (int)storageCenter.SerialNumber)
                {
                    isInRegistry = true;
                    break;
                }
            }

            return isInRegistry;
        }

        /// <summary>
        /// Attempts to connect to a Storage Center system via Host name
        /// </summary>
        /// <param name="systemIP">The string Host name or IP of Storage Center controller to connect to</param>
        /// <returns>A storage center connection</returns>
        public static StorageCenter ConnectToSC(string systemIP)
        {
            // Null or empty input returns null with no warning logged.
            if (String.IsNullOrEmpty(systemIP))
                return null;

            // look first in the conncetion list.
            // the connection list is keyed on system name.
            StorageCenter storConnect;
            bool isCachedKey;
            lock (connectionList)
            {
                isCachedKey = connectionList.TryGetValue(systemIP, out storConnect);
            }

            if (isCachedKey)
            {

                // A cached session whose array was removed from configuration is evicted even if
                // it still answers, so removed systems stop being used.
                if (!IsStorageCenterConnectionInRegistry(storConnect))
                {
                    RemoveConnectionListItem(systemIP);
                    Logger.WriteLog("Connection [{0}], no longer in registry.", systemIP);
                }
                else if (ValidateConnection(storConnect))
                {
                    Logger.WriteLogDebug("New SC Connection: User[{0}] SessionHandle[{1}]", storConnect.User, storConnect.SessionHandle);
                    return storConnect;
                }
                else
                {
                    Logger.WriteLog("Ping failed on [{0}], removing system.", systemIP);
                    RemoveConnectionListItem(systemIP);                    
                }
            }

            // Falls back to the raw input as the host name when DNS cannot resolve it, so the
            // lookups below still have a key to try.
            string hostName = "";
            try
            {
                hostName = BetterGetHostEntry(systemIP).HostName;
                Logger.WriteLog("Storage Center IP [{0}] resolved to [{1}]", systemIP, hostName);
            }
            catch
            {
                hostName = systemIP;
                Logger.WriteLog("Can't resolve Storage Center IP [{0}] using IP", systemIP);
            }

            // Validation here runs while holding the map lock, so the network round trips block
            // every other cache user until they finish.
            lock (connectionList)
            {
                if (connectionList.ContainsKey(hostName))
                {
                    storConnect = connectionList[hostName];
                    if (ValidateConnection(storConnect))
                    {
                        Logger.WriteLogDebug("New SC Connection: User[{0}] SessionHandle[{1}]",
                                storConnect.User, storConnect.SessionHandle);
                        return storConnect;
                    }
                    else
                    {
                        Logger.WriteLog("Session Validation failed on [{0}]/[{1}], removing system.", systemIP, hostName);
                        RemoveConnectionListItem(hostName);
                    }
                }
            }

            // Every form of the requested name is gathered so that a configured host written as an
            // FQDN, a NetBIOS name or an IP can still match.
            List<string> allAliases = new List<string>();
            allAliases.Add(systemIP);
            allAliases.Add(hostName);
            allAliases.AddRange(GetAlternativeHostNames(systemIP));
            allAliases = allAliases.Distinct().ToList();
            StorageCenter tempSC = null;            

            // The host names passed in as queries could be singularly fully qualified domain name or netbios name.  
            // We need to query and get both cases to validate that the comming in storage center connection IP/name
            // is the same as a registry entry of Host.  This get complicated with all the things that are broken.
            foreach (SystemInfo si in XmlConfig.EnumerateSystems())
            {
                List<string> hostNameList = new List<string>();
                // Only resolved names of the configured host are compared, not si.Host itself; a
                // host that does not resolve never matches here.
                hostNameList.AddRange(GetAlternativeHostNames(si.Host));
                
                if (IsMatchingName(hostNameList, allAliases))
                {
                    
                    tempSC = StorageCenter.Connect(si.Host, si.UserName, si.Password);
                    if (tempSC != null)
                    {
                        Logger.WriteLogDebug("New SC Connection: User[{0}] SessionHandle[{1}]", tempSC.User, tempSC.SessionHandle);
                        AddUpdateConnectionListItem(tempSC, allAliases.ToArray());
                        return tempSC;
                    }
                    else
                    {
                        Logger.WriteLogDebug("*** Failed to connect to {0}", si.Host);
                        // The first configured system that matches ends the search even when its
                        // connect failed; later matches are not tried.
                        break;
                    }
                }                
            }

            if (tempSC == null)
            {
                Logger.WriteEventWarning("Failed to connect to requested Storage Center using host name/IP address: {0}", systemIP);
            }

            return tempSC;
        }

        public static IEnumerable<string> GetAlternativeHostNames(string name)
        {
            // Resolves only through DNS; a name that cannot be resolved gives an empty list, not
            // an exception.
            return GetAlternativeHostNames(BetterGetHostEntry(name));
        }

        public static IEnumerable<string> GetAlternativeHostNames(IPHostEntry dns)
        {
            List<String> associatedKeys = new List<string>();
            if (dns != null)
            {
                associatedKeys.Add(dns.HostName);
                associatedKeys.AddRange(dns.Aliases);
                foreach (var addr in dns.AddressList)
                {
                    associatedKeys.Add(addr.ToString());
                }
            }
            return associatedKeys;
        }

        /// <summary>
        /// Returns null instead of throwing when neither lookup can resolve the name; callers must
        /// handle null.
        /// </summary>
        public static IPHostEntry BetterGetHostEntry(string name)
        {
            IPHostEntry dns = null;
            try
            {
                dns = Dns.GetHostEntry(name);
            }
            catch
            {
                // This may still not be able to resolve if its quertying 
                // the IP but in theory if doesn't do any harm that we can
                // see at this point.   Its possible that this method could
                // find the netbios name of the server left off the PT registry.
                // if so why didn't it use this name?  It could fail and get an
                // error trying to use the IP but the caller who got an exception
                // might retry using the netbios name. Not bad....
                try
                {
                    // Falls back to the older Dns.Resolve API when GetHostEntry throws.
                    dns = Dns.Resolve(name);
                }
                catch { }
            }
            return dns;
        }

        /// <summary>
        /// True if any non-empty name appears in both lists, ignoring case. Empty or null entries
        /// never match, so two lists that hold only empty strings give false.
        /// </summary>
        public static bool IsMatchingName(IEnumerable<string> knownNames, IEnumerable<string> possibleNames)
        {            
            // The host names passed in as queries could be singularly fully qualified domain name or netbios name.  
            // We need to query and get both cases to validate that the comming in storage center connection IP/name
            // is the same as a registry entry of Host.  This get complicated with all the things that are broken.
            bool nameFound = false;
            foreach (string possible in possibleNames)
            {
                if (!string.IsNullOrEmpty(possible))
                {
                    foreach (string name in knownNames)
                    {
                        if (!string.IsNullOrEmpty(name))
                        {
                            if (possible.Equals(name, StringComparison.InvariantCultureIgnoreCase))
                            {
                                nameFound = true;
                                break;
                            }
                        }
                    }

                    if (nameFound == true)
                    {
                        break;
                    }
                }
            }

            return nameFound;
        }

        /// <summary>
        /// Remove a particular SC connection from our list
        /// </summary>        
        /// <param name="sc">The connection to close</param>
        public static void CloseConnection(StorageCenter sc)
        {
            // Deletes the remote session as well as removing every alias key for it.
            RemoveConnectionListItem(sc);
        }

        /// <summary>
        /// Rmove all SC connections from the list after deleting remote session
        /// </summary>
        public static void CloseAll()
        {
            // The lock is held for the whole loop, including remote DeleteSession calls, so no new
            // session can be cached until all are closed.
            lock (connectionList)
            {
                foreach (StorageCenter sc in connectionList.Values)
                {
                    // Each failure is caught on its own so that one unreachable array does not
                    // stop the others from closing or the map from clearing.
                    try
                    {
                        Logger.WriteLogDebug("Calling Storage Center Delete Session: User[{0}] SessionHandle[{1}]",
                            sc.User, sc.SessionHandle);
                        sc.DeleteSession();
                    }
                    catch (Exception)
                    {
                        Logger.WriteLog("Disconnect error: Could not delete session from SC: {0}", sc.Host);
                    }
                }
                connectionList.Clear();
            }
        }
    }
}
