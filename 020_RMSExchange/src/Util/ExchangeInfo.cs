/*
 * Discovers the Exchange server on the local host and its storage groups and databases, recording
 * their paths, mount points and disk serial numbers, and can move, mount, dismount or mark those
 * databases overwritable. Instances come only from InitExchangeInfo, which checks the global
 * assembly cache for the installed Exchange generation. It then reads the server through Exchange
 * Management Shell cmdlets, or through CDOEXM and ADSI when PowerShell or the Exchange data
 * assembly is absent or the shell path throws. The static usePowerShell flag set during that
 * discovery decides which mechanism the static move, mount and dismount methods use, so a
 * discovery must have run before them. Shell identities are built by splitting a store's
 * distinguished name on commas and dropping the first three characters of selected parts. Most
 * failures are logged and returned as false, null or the text <Not Found> rather than thrown.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Text.RegularExpressions;
using Galnoren.Common.Logging;
using Interop.CDOEXM;
using ReplayManagerCommon.Cluster;
using ReplayManagerCommon.Common;
using ReplayManagerCommon.Utils;

#endregion


namespace RMSExchange.Util
{
    /// <summary>
    /// Class that gets Exchange information local to the host on which this code is run
    /// </summary>
    public partial class ExchangeInfo
    {
        /// <summary>
        /// Shared by every instance and by the static operations. It is set true when shell
        /// discovery finds the server and false when the CDOEXM discovery starts, so the last
        /// discovery run decides how later move, mount and dismount calls reach Exchange.
        /// </summary>
        private static bool usePowerShell;
        /// <summary>
        /// Cached results of the assembly-cache version checks, written by InitExchangeInfo and
        /// read through IsExchange2010 and IsExchange2013 only once isInitialized is true.
        /// </summary>
        private static bool exchange2010;
        private static bool exchange2013;
        /// <summary>
        /// Becomes true only after an InitExchangeInfo call whose discovery succeeds and is never
        /// reset. Until then the version properties query the assembly cache again on every read.
        /// </summary>
        private static bool isInitialized;
        /// <summary>
        /// Resolves folder paths to mount points and mount points to volumes. It is created in
        /// InitExchangeInfo, so every method that reads it relies on the instance having come from
        /// there.
        /// </summary>
        private VolumeUtilEx volumeUtil;
        private string hostName = string.Empty;
        private string exchangeName = string.Empty;
        private string exchangeVersion = string.Empty;
        /// <summary>
        /// Storage groups found by the last discovery, sorted with StorageGroupSorter. The same
        /// list object is cleared and refilled on each Refresh, so callers holding the
        /// StorageGroups list see the new contents.
        /// </summary>
        private List<ExchStorageGroupInfo> storGroupInfo = new List<ExchStorageGroupInfo>();
        /// <summary>
        /// Databases gathered by the GetDatabaseInfo calls during shell discovery and sorted with
        /// MailboxSorter; the CDOEXM discovery path adds nothing to it.
        /// </summary>
        private List<MailboxStore> databaseInfo = new List<MailboxStore>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ExchangeInfo"/> class. 
        /// </summary>
        private ExchangeInfo()
        {
        }

        /// <summary>
        /// Gets a value indicating whether [using power shell].
        /// </summary>
        /// <value><c>true</c> if [using power shell]; otherwise, <c>false</c>.</value>
        public static bool UsingPowerShell { get { return usePowerShell; } }

        /// <summary>
        /// Gets a value indicating whether this instance is exchange2010.
        /// </summary>
        /// <value><c>true</c> if this instance is exchange2010; otherwise, <c>false</c>.</value>
        public static bool IsExchange2010
        {
            // Before a successful InitExchangeInfo this falls back to a live assembly-cache check,
            // so it still gives a result when read from the static operations before discovery;
            // afterwards it returns the cached field.
            get { return isInitialized ? exchange2010 : IsExchange2010Installed(); }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is exchange2013.
        /// </summary>
        /// <value><c>true</c> if this instance is exchange2013; otherwise, <c>false</c>.</value>
        public static bool IsExchange2013
        {
            // Same pattern as IsExchange2010: the cached value after initialization, a fresh
            // assembly-cache query before it.
            get { return isInitialized ? exchange2013 : IsExchange2013Installed(); }
        }

        /// <summary>
        /// Initializes the exchange info.
        /// </summary>
        /// <returns></returns>
        public static ExchangeInfo InitExchangeInfo()
        {
            // The constructor is private, so this factory is the only way to get an instance.
            // hostName and volumeUtil are set before any discovery because the cluster check and
            // the mount-point lookups need them.
            ExchangeInfo exchInfo = new ExchangeInfo();
            exchInfo.hostName = GetExchangeServerName();
            exchInfo.volumeUtil = VolumeUtilEx.CreateVolumeInfo();
            
            // The version flags are stored before isInitialized is set, so until discovery
            // succeeds the IsExchange2010 and IsExchange2013 properties in the condition below
            // still query the assembly cache rather than reading these fields.
            exchange2010 = IsExchange2010Installed();
            exchange2013 = IsExchange2013Installed();
            // Bypass local host resource check for 2010 only.  Local primary copy check will operate on all replicas.
            // If local primary is false, do nothing...it's a replica that's picked up on the host.
            if (!IsExchange2010 && !IsExchange2013 && ClusterUtil.IsClustered() && !ClusterUtil.IsExchangeResourceLocal(exchInfo.hostName))
            {
                // Reached only for a clustered server that is neither 2010 nor 2013 when the
                // cluster check reports the Exchange resource as not local; callers then get null,
                // the same result as a failed discovery.
                return null;
            }

            // Discovery runs only after the cluster check. Its result decides both the return
            // value and whether the cached version flags start being used.
            if (exchInfo.InitExchangeInfoInt())
            {
                isInitialized = true;
                return exchInfo;
            }
            // A failed discovery returns null even though the instance was built, and
            // isInitialized keeps whatever value it had before.
            return null;
        }

        /// <summary>
        /// Refreshes the exchange info cache.
        /// </summary>
        /// <returns>True if the refersh succeeded</returns>
        public bool Refresh()
        {
            // Re-runs discovery on this instance without repeating the cluster check or re-reading
            // the version flags, so hostName and the cached flags stay as InitExchangeInfo left
            // them.
            return InitExchangeInfoInt();
        }

        /// <summary>
        /// Determines if PowerShell has been installed on the server
        /// </summary>
        /// <returns>True, if system.management.automation.dll has been installed</returns>
        private static bool IsPowerShellInstalled()
        {
            try
            {
                // A non-empty string from the assembly-cache query counts as installed; an empty
                // string or any exception counts as not installed.
                if (AssemblyCache.QueryAssemblyInfo("System.Management.Automation").Length > 0)
                {
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Determines if Exchange 2010 has been installed on this server.
        /// </summary>
        /// <returns>True if exchange 2010 is detected.</returns>
        private static bool IsExchange2010Installed()
        {
            try
            {
                // The assembly-cache text for the Exchange data assembly is searched for a
                // backslash or underscore directly followed by 14 and a dot. Text containing \14.
                // or _14. matches, while _140. does not, because a dot must follow the 14.
                if (Regex.IsMatch(AssemblyCache.QueryAssemblyInfo("Microsoft.Exchange.Data.Common"), @"[\\_]14\."))
                {
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Determines if Exchange 2013 has been installed on this server.
        /// </summary>
        /// <returns>True if exchange 2013 is detected.</returns>
        private static bool IsExchange2013Installed()
        {
            try
            {
                // Same pattern as the 2010 check with 15 in place of 14. The two checks run
                // independently, so nothing here stops both from being true.
                if (Regex.IsMatch(AssemblyCache.QueryAssemblyInfo("Microsoft.Exchange.Data.Common"), @"[\\_]15\."))
                {
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Determines if Exchange 2007 (or 2010) has been installed on this server
        /// </summary>
        /// <returns>True, if microsoft.exchange.data.common.dll has been installed</returns>
        private static bool IsExchange2007OrHigherInstalled()
        {
            try
            {
                // Any non-empty result for the data assembly counts, so this is true whenever
                // either version check could be true, and also when neither version marker is
                // present. It gates the shell-based discovery.
                if (AssemblyCache.QueryAssemblyInfo("Microsoft.Exchange.Data.Common").Length > 0)
                {
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Queries the Exchange info using appropriate method
        /// </summary>
        /// <returns>True if query succeeds</returns>
        private bool InitExchangeInfoInt()
        {
            // Name, version and storage groups are reset before either discovery path runs, so a
            // failed Refresh leaves none of their earlier values behind.
            exchangeName = "";
            exchangeVersion = "";
            storGroupInfo.Clear();

            try
            {
                // The shell path needs both the PowerShell automation assembly and the Exchange
                // data assembly. A false result from the shell path is returned as it is, without
                // trying the 2003 path.
                if (IsPowerShellInstalled() && IsExchange2007OrHigherInstalled())
                {
                    return InitExchangeInfo2007Or2010Or2013();
                }
            }
            catch (Exception ex)
            {
                // Logged only; control continues to the CDOEXM path below, which is also used when
                // either assembly check above fails.
                Logger.WriteLog("Error initializing Exchange information. {0}", ex);
            }
            return InitExchangeInfoExchange2003();
        }

        /// <summary>
        /// Initializes using Exchange Management Shell
        /// </summary>
        /// <returns>True, if succeeds</returns>
        private bool InitExchangeInfo2007Or2010Or2013()
        {
            Logger.WriteLog("Enter Method");
            // The cmdlet is asked about the name GetExchangeServerName picks, which can be the
            // cluster registry value rather than this machine's name.
            string connectServername = ExchangeInfo.GetExchangeServerName();

            try
            {
                // The wrapper is told whether 2010 or 2013 was detected and is disposed when the
                // block ends. The inner initialization receives it and runs all its cmdlets
                // through this same shell.
                using (ExchangeManagementShellWrapper emsWrapper = new ExchangeManagementShellWrapper((IsExchange2010 || IsExchange2013)))
                {
                    Command getExchangeServer = new Command("Get-ExchangeServer");
                    getExchangeServer.Parameters.Add("Identity", connectServername);

                    ICollection<PSObject> psObjectCollection = emsWrapper.PipelineInvoke(getExchangeServer);

                    // Only the first returned server is used because the loop body returns. An
                    // empty result falls through to false, and any further results are ignored.
                    foreach (PSObject psExchServer in psObjectCollection)
                    {
                        exchangeName = emsWrapper.GetPSPropertyInfo(psExchServer, "Name");
                        exchangeVersion = emsWrapper.GetPSPropertyInfo(psExchServer, "AdminDisplayVersion");
                        Logger.WriteLog("Exchange Name {0}, Version {1}", exchangeName, exchangeVersion);
                        // Set before the storage group and database queries run, so the static
                        // operations switch to cmdlets even if that inner initialization later
                        // fails.
                        usePowerShell = true;
                        return InitExchangeInfoExchange2007Or2010or2013(emsWrapper);
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception, including one from creating the shell, ends here and the method
                // reports failure. Nothing is rethrown, so the 2003 path in InitExchangeInfoInt is
                // not reached from this failure.
                Logger.WriteEvent("Error getting Exchange info.\r\n\r\nError returned:\r\n{0}", ex.Message);
                Logger.WriteLog("{0}", ex);
            }
            return false;
        }

        /// <summary>
        /// Initializes exchange info using powershell
        /// </summary>
        /// <param name="emsWrapper">The PowerShell Wrapper object</param>
        /// <returns>True, if successful</returns>
        private bool InitExchangeInfoExchange2007Or2010or2013(ExchangeManagementShellWrapper emsWrapper)
        {
            Logger.WriteLog("Enter Method");
            bool success = false;
            try
            {
                // Storage groups are read first, then GetDatabaseInfo is called once with true and
                // once with false. On 2010 and 2013 GetStorageGroupInfo returns at once and adds
                // nothing.
                GetStorageGroupInfo(emsWrapper);
                GetDatabaseInfo(emsWrapper, true);
                GetDatabaseInfo(emsWrapper, false);

                // Both lists are sorted before pruning, so the index-based removal below works on
                // the sorted order.
                databaseInfo.Sort(new MailboxSorter());
                storGroupInfo.Sort(new StorageGroupSorter());

                success = true;
                // Walking from the end lets RemoveAt drop items without shifting positions still
                // to be visited. The loop stops before index 0, so the first group in sorted order
                // is kept whatever its mount state.
                for (int i = storGroupInfo.Count - 1; i > 0; i--)
                {
                    bool isUnused = true;
                    // A group counts as in use as soon as one of its mailbox stores is mounted;
                    // the public store list is checked only when no mailbox store is mounted.
                    foreach(MailboxStore mailboxStore in storGroupInfo[i].MailboxStoreList)
                    {
                        if(mailboxStore.MountStatus)
                        {
                            isUnused = false;
                            break;
                        }
                    }

                    if(isUnused)
                    {
                        foreach(MailboxStore mailboxStore in storGroupInfo[i].PublicStoreList)
                        {
                            if(mailboxStore.MountStatus)
                            {
                                isUnused = false;
                                break;
                            }
                        }
                    }

                    // Example: a group with two dismounted mailbox stores and no public stores is
                    // removed, while the same group with one mounted public store is kept.
                    if(isUnused)
                    {
                        storGroupInfo.RemoveAt(i);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from any of the queries, such as a Boolean.Parse failure on a storage
                // group, land here. The lists may then hold a partial, unpruned set even though
                // false is returned.
                success = false;
                Logger.WriteEventWarning("Error accessing Exchange information on host '{0}'.\r\n\r\nError Returned:\r\n{1}\r\n\r\nDiagnostic Data:\r\n{2}", hostName, ex.Message, ex.StackTrace);
            }

            return success;
        }

        /// <summary>
        /// Gets the storage group info.
        /// </summary>
        /// <param name="emsWrapper">Exchange PowerShell wrapper</param>
        private void GetStorageGroupInfo(ExchangeManagementShellWrapper emsWrapper)
        {
            // Storage groups are queried only when neither 2010 nor 2013 is detected; otherwise
            // storGroupInfo stays as InitExchangeInfoInt cleared it.
            if (IsExchange2010 || IsExchange2013) return;

            // Use Get-StorageGroup for 2007
            Command getStorageGroup = new Command("Get-StorageGroup");
            // The server filter uses the name read back from Get-ExchangeServer, so this must run
            // after exchangeName is set.
            getStorageGroup.Parameters.Add("Server", exchangeName);
            ICollection<PSObject> psObjectCollection = emsWrapper.PipelineInvoke(getStorageGroup);
            foreach (PSObject psStorGrp in psObjectCollection)
            {
                ExchStorageGroupInfo exchStorGroup = new ExchStorageGroupInfo("Storage Group");
                exchStorGroup.Name = emsWrapper.GetPSPropertyInfo(psStorGrp, "Name");
                exchStorGroup.LogFilePrefix = emsWrapper.GetPSPropertyInfo(psStorGrp, "LogFilePrefix");
                // Boolean.Parse throws unless the property text is True or False (any case,
                // surrounding whitespace allowed). That exception aborts the whole discovery
                // through the caller's catch.
                exchStorGroup.IsLCRSet = Boolean.Parse(emsWrapper.GetPSPropertyInfo(psStorGrp, "HasLocalCopy"));
                // Consider LCR to not be CCR.  HasLocalCopy may be false after we enable LCR if Passive has not come online.
                exchStorGroup.CcrEnabled = emsWrapper.GetPSPropertyInfo(psStorGrp, "Replicated").ToString() == "Clustered" && !exchStorGroup.IsLCRSet;
                // Folder paths are kept as the cmdlet returns them; every mount point below is
                // derived from them through volumeUtil.
                exchStorGroup.LogFilePath = emsWrapper.GetPSPropertyInfo(psStorGrp, "LogFolderPath");
                exchStorGroup.SystemFilePath = emsWrapper.GetPSPropertyInfo(psStorGrp, "SystemFolderPath");
                // The log mount is resolved first because it decides, below, whether the group is
                // kept at all.
                exchStorGroup.LogFileMount = volumeUtil.GetMountPoint(exchStorGroup.LogFilePath);
                // Copy status is fetched before the mount check, so it is queried even for groups
                // that are skipped afterwards.
                GetCopyStatus(emsWrapper, exchStorGroup);

                // A group whose log folder maps to no mount point is logged and left out of
                // storGroupInfo, and its system and copy paths are never resolved.
                if (string.IsNullOrEmpty(exchStorGroup.LogFileMount))
                {
                    Logger.WriteLog("########## - exchStorGroup.LogFileMount is null or empty.");
                }
                else
                {
                    // Each serial comes from GetVolumeSerialNumber: one disk's serial, the text
                    // RAID for a multi-disk volume, or an empty string.
                    exchStorGroup.LogFileMountVolumeSN = GetVolumeSerialNumber(exchStorGroup.LogFileMount);
                    exchStorGroup.SystemFileMount = volumeUtil.GetMountPoint(exchStorGroup.SystemFilePath);
                    exchStorGroup.SystemFileMountVolumeSN = GetVolumeSerialNumber(exchStorGroup.SystemFileMount);
                    // Copy paths and their mounts are read only for groups with a local copy. By
                    // the CcrEnabled rule above, such groups never also count as CCR.
                    if (exchStorGroup.IsLCRSet)
                    {
                        exchStorGroup.LcrLogFilePath = emsWrapper.GetPSPropertyInfo(psStorGrp, "CopyLogFolderPath");
                        exchStorGroup.LcrSystemFilePath = emsWrapper.GetPSPropertyInfo(psStorGrp, "CopySystemFolderPath");
                        exchStorGroup.LcrLogFileMount = volumeUtil.GetMountPoint(exchStorGroup.LcrLogFilePath);
                        exchStorGroup.LcrLogFileMountVolumeSN = GetVolumeSerialNumber(exchStorGroup.LcrLogFileMount);
                        exchStorGroup.LcrSystemFileMount = volumeUtil.GetMountPoint(exchStorGroup.LcrSystemFilePath);
                        exchStorGroup.LcrSystemFileMountVolumeSN = GetVolumeSerialNumber(exchStorGroup.LcrSystemFileMount);
                    }
                    // Identity is a nested object, and its DistinguishedName becomes ExchDNName.
                    // The move, mount and overwritable operations later split that name on commas
                    // to build cmdlet identities.
                    PSObject psObj = PSObject.AsPSObject(emsWrapper.GetPSPropertyObject(psStorGrp, "Identity"));
                    if (psObj != null)
                    {
                        exchStorGroup.ExchDNName = emsWrapper.GetPSPropertyInfo(psObj, "DistinguishedName");
                    }

                    storGroupInfo.Add(exchStorGroup);
                }
            }
        }

        /// <summary>
        /// Query the Exchange Server for this storage group's copy status.  If the status is not null or empty, nothing is done.
        /// </summary>
        /// <param name="emsWrapper">Exchange PS Wrapper</param>
        /// <param name="exchStorGroup">Storage group info</param>
        private static void GetCopyStatus(ExchangeManagementShellWrapper emsWrapper, ExchStorageGroupInfo exchStorGroup)
        {
            // Returns without changes unless the data assembly is present and neither 2010 nor
            // 2013 is detected.
            if (!IsExchange2007OrHigherInstalled() || IsExchange2010 || IsExchange2013) return; //status is only available on Exchange 2007

            // A status already present is kept, so only a null or empty CopyStatus is filled in.
            if(!string.IsNullOrEmpty(exchStorGroup.CopyStatus))
            {
                return;
            }

            Logger.WriteLog("Entering Method");
            try
            {
                // Disabled is written first. It stays when the group has neither CCR nor a local
                // copy, when the cmdlet returns nothing, or when the query throws.
                exchStorGroup.CopyStatus = "Disabled";
                if (exchStorGroup.CcrEnabled || exchStorGroup.IsLCRSet)
                {
                    // This can return multiple results in an SCC
                    Command cmd = new Command("Get-StorageGroupCopyStatus");
                    cmd.Parameters.Add("Identity", exchStorGroup.Name);
                    // Only the first returned object sets the status, even when the cmdlet returns
                    // several.
                    ICollection<PSObject> psObjectCollection = emsWrapper.PipelineInvoke(cmd);
                    foreach (PSObject psCopySG in psObjectCollection)
                    {
                        exchStorGroup.CopyStatus = emsWrapper.GetPSPropertyInfo(psCopySG, "SummaryCopyStatus"); //use the first result from the collection
                        Logger.WriteLogDebug("StorageGroupCopyStatus for [{0}] is: {1}", exchStorGroup.Name, exchStorGroup.CopyStatus);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Exception while attempting to get Storage Group Copy status for {0}: {1}", exchStorGroup.Name, ex);
            }
        }

        /// <summary>
        /// Initializes Exchange 2003 info
        /// </summary>
        /// <returns>True if query succeeds</returns>
        private bool InitExchangeInfoExchange2003()
        {
            string connectServername = ExchangeInfo.GetExchangeServerName();

            try
            {
                // Cleared at the start of this path so the static operations use CDOEXM, even if
                // the server cannot be opened below.
                usePowerShell = false;
                ExchangeServer exchangeServer;
                StorageGroup storageGroup;
                PublicStoreDB publicStoreDB;
                MailboxStoreDB mailboxStoreDB;

                try
                {
                    // These four COM objects are created once. They are re-bound with
                    // DataSource.Open for each storage group and database in the loops below, so
                    // each iteration overwrites what the previous one loaded.
                    exchangeServer = new ExchangeServerClass();
                    storageGroup = new StorageGroupClass();
                    publicStoreDB = new PublicStoreDBClass();
                    mailboxStoreDB = new MailboxStoreDBClass();

                    // Opened read-only with fail-if-not-exists. Any failure here, including
                    // creating the COM objects, is reported as no Exchange server and returns
                    // false.
                    exchangeServer.DataSource.Open(connectServername,
                        null, ADODB.ConnectModeEnum.adModeRead,
                        ADODB.RecordCreateOptionsEnum.adFailIfNotExists,
                        ADODB.RecordOpenOptionsEnum.adOpenSource, "", "");
                }
                catch (Exception)
                {
                    Logger.WriteEventWarning("No Exchange Server found on host [{0}]", connectServername);
                    return false;
                }
                exchangeName = exchangeServer.Name;
                exchangeVersion = exchangeServer.ExchangeVersion;

                // StorageGroups yields distinguished names, and each one is opened into the shared
                // storageGroup object.
                foreach (string storaGrpDN in exchangeServer.StorageGroups)
                {
                    // Any failure inside one group, such as a store that cannot be opened,
                    // silently drops that whole group and moves on to the next.
                    try
                    {
                        storageGroup.DataSource.Open(storaGrpDN,
                            null, ADODB.ConnectModeEnum.adModeRead,
                            ADODB.RecordCreateOptionsEnum.adFailIfNotExists,
                            ADODB.RecordOpenOptionsEnum.adOpenSource, "", "");

                        ExchStorageGroupInfo exchStorGroup = new ExchStorageGroupInfo("Storage Group");
                        exchStorGroup.ExchDNName = storaGrpDN;
                        exchStorGroup.Name = storageGroup.Name;
                        // Here the log prefix is not read from CDOEXM; it comes from an LDAP
                        // lookup and may be the text <Not Found>.
                        exchStorGroup.LogFilePrefix = GetLogBase(storageGroup.Name, exchangeName);
                        exchStorGroup.LogFilePath = storageGroup.LogFilePath;
                        exchStorGroup.SystemFilePath = storageGroup.SystemFilePath;
                        exchStorGroup.LogFileMount = volumeUtil.GetMountPoint(storageGroup.LogFilePath);
                        exchStorGroup.LogFileMountVolumeSN = GetVolumeSerialNumber(exchStorGroup.LogFileMount);
                        exchStorGroup.SystemFileMount = volumeUtil.GetMountPoint(storageGroup.SystemFilePath);
                        exchStorGroup.SystemFileMountVolumeSN = GetVolumeSerialNumber(exchStorGroup.SystemFileMount);

                        // A group whose log folder has no mount point is skipped here, after its
                        // paths were resolved and before any store is opened.
                        if (string.IsNullOrEmpty(exchStorGroup.LogFileMount))
                            continue;

                        foreach (string databaseDN in storageGroup.MailboxStoreDBs)
                        {
                            mailboxStoreDB.DataSource.Open(databaseDN,
                                null, ADODB.ConnectModeEnum.adModeRead,
                                ADODB.RecordCreateOptionsEnum.adFailIfNotExists,
                                ADODB.RecordOpenOptionsEnum.adOpenSource, "", "");
                            // Mailbox and public stores are both recorded as MailboxStore objects.
                            // They are told apart by the Mailbox or Public Folder label and by the
                            // list they go into.
                            MailboxStore mailStore = new MailboxStore("Mailbox");
                            mailStore.ExchDNName = databaseDN;
                            mailStore.Name = mailboxStoreDB.Name;
                            mailStore.DBPath = mailboxStoreDB.DBPath;
                            mailStore.SLVPath = mailboxStoreDB.SLVPath;
                            mailStore.DBMount = volumeUtil.GetMountPoint(mailboxStoreDB.DBPath);
                            mailStore.DBMountVolumeSN = GetVolumeSerialNumber(mailStore.DBMount);
                            mailStore.SLVMount = volumeUtil.GetMountPoint(mailboxStoreDB.SLVPath);
                            mailStore.SLVMountVolumeSN = GetVolumeSerialNumber(mailStore.SLVMount);
                            // Only the adStoreMounted status counts as mounted; any other status
                            // value is recorded as not mounted.
                            mailStore.MountStatus = (mailboxStoreDB.Status == CDOEXMStoreDBStatus.adStoreMounted);
                            exchStorGroup.MailboxStoreList.Add(mailStore);
                        }

                        foreach (string databaseDN in storageGroup.PublicStoreDBs)
                        {
                            publicStoreDB.DataSource.Open(databaseDN,
                                null, ADODB.ConnectModeEnum.adModeRead,
                                ADODB.RecordCreateOptionsEnum.adFailIfNotExists,
                                ADODB.RecordOpenOptionsEnum.adOpenSource, "", "");
                            MailboxStore mailStore = new MailboxStore("Public Folder");
                            mailStore.ExchDNName = databaseDN;
                            mailStore.Name = publicStoreDB.Name;
                            mailStore.DBPath = publicStoreDB.DBPath;
                            mailStore.SLVPath = publicStoreDB.SLVPath;
                            mailStore.DBMount = volumeUtil.GetMountPoint(publicStoreDB.DBPath);
                            mailStore.DBMountVolumeSN = GetVolumeSerialNumber(mailStore.DBMount);
                            mailStore.SLVMount = volumeUtil.GetMountPoint(publicStoreDB.SLVPath);
                            mailStore.SLVMountVolumeSN = GetVolumeSerialNumber(mailStore.SLVMount);
                            mailStore.MountStatus = (publicStoreDB.Status == CDOEXMStoreDBStatus.adStoreMounted);
                            exchStorGroup.PublicStoreList.Add(mailStore);
                        }

                        // A group is added only after all its stores were read without error.
                        storGroupInfo.Add(exchStorGroup);
                    }
                    catch
                    {
                    }
                }
                // Unlike the shell path, no pruning happens here, so groups with no mounted store
                // are kept.
                storGroupInfo.Sort(new StorageGroupSorter());
                return true;
            }
            catch (Exception ex)
            {
                // Errors outside the per-group handler, such as reading the StorageGroups
                // collection, end discovery with false and a localized warning.
                Logger.WriteEventWarning(RMSExchangePlugin.localeManager.GetString("ExchInfo_LoadInfoException"), connectServername, ex.Message, ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Reads registry to find the exchange server name
        /// </summary>
        /// <returns>Empty string if name could not be found, otherwise the Exchange server name</returns>
        public static string GetExchangeServerName()
        {
            // Defaults to the local machine name, and the ServerName_MSExchangeSA1 value replaces
            // it when the Exchange cluster registry key exists. If the key exists without that
            // value, GetValue yields null and null is returned.
            string retVal = Environment.MachineName;
            try
            {
                Microsoft.Win32.RegistryKey exchKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Exchange\Cluster");
                if (exchKey != null)
                {
                    retVal = (string)exchKey.GetValue("ServerName_MSExchangeSA1");
                    exchKey.Close();
                }
            }
            catch (Exception ex)
            {
                // Registry errors are logged and the machine-name default is kept.
                Logger.WriteLog(ex.ToString());
            }
            return retVal;
        }

        /// <summary>
        /// Gets the log base.
        /// </summary>
        /// <param name="sgName">Name of the sg.</param>
        /// <param name="exchangeServerName">Name of the exchange server.</param>
        /// <returns></returns>
        private string GetLogBase(string sgName, string exchangeServerName)
        {
            try
            {
                string path;
                // rootDSE supplies the configuration naming context. The search is rooted there so
                // its subtree scope can reach storage groups under any server.
                using (DirectoryEntry rootDse = new DirectoryEntry("LDAP://rootDSE"))
                {
                    path = string.Format("LDAP://{0}", rootDse.Properties["configurationNamingContext"][0]);
                }

                DirectoryEntry domainRoot = new DirectoryEntry(path);

                // Only objects whose cn equals the escaped group name are returned, each with just
                // the base-name attribute loaded. Several servers can have groups of the same
                // name, so the paths are filtered below.
                DirectorySearcher searcher = new DirectorySearcher(domainRoot,
                    string.Format("(cn={0})", EscapeLdapFilterValue(sgName)), new string[] { "msExchESEParamBaseName" }, SearchScope.Subtree);

                SearchResultCollection results = searcher.FindAll();
                // A null result is reported and mapped to <Not Found>, the same value returned for
                // every other failure.
                if (results == null)
                {
                    Logger.WriteEventWarning("Lookup of Exchange log prefix failed for Storage Group '{0}'. Verification cannot be performed on this Storage Group.", sgName);
                    return "<Not Found>";
                }
                // Defines 2000/2003
                string enterpriseSgStart = string.Format(@"CN={0}/CN=InformationStore/CN={1}", exchangeServerName, sgName).ToUpper();

                // Defines Exchage 2003 active/passive cluster (if there are multiple found.  Can't have mulitiple at the same pathname)
                string locals2SanSgStart = string.Format(@"LDAP://CN={0},CN=InformationStore,CN={1}", sgName, exchangeServerName).ToUpper();
                foreach (SearchResult result in results)
                {
                    if (result.Path.ToUpper().EndsWith(enterpriseSgStart) || result.Path.ToUpper().StartsWith(locals2SanSgStart))
                    {
                        try
                        {
                            // A match without the attribute throws here. That is logged and the
                            // loop moves on to the next result.
                            return (string)result.Properties["msExchESEParamBaseName"][0];
                        }
                        catch (Exception ex)
                        {
                            Logger.WriteLog(ex.ToString());
                        }
                    }
                }

                // Second pass, reached only when the first found nothing: any path containing the
                // upper-cased server name is accepted. SRV1 therefore also matches a path naming
                // SRV10.
                foreach (SearchResult result in results)
                {
                    if (result.Path.ToUpper().Contains(exchangeServerName.ToUpper()))
                    {
                        try
                        {
                            return (string)result.Properties["msExchESEParamBaseName"][0];
                        }
                        catch (Exception ex)
                        {
                            Logger.WriteLog(ex.ToString());
                        }
                    }
                }

                // Reached only when neither pass returned a value; the method then falls through
                // to <Not Found>.
                searcher.Dispose();
                domainRoot.Close();
                domainRoot.Dispose();
            }
            catch (Exception ex)
            {
                Logger.WriteEventWarning("Lookup of Exchange log prefix failed for Storage Group '{0}'. Verification cannot be performed on this Storage Group.", sgName);
                Logger.WriteLog("Exception getting log prefix. {0}", ex);
            }

            return "<Not Found>";
        }

        /// <summary>
        /// Escapes the characters that have a special meaning in an LDAP search filter.
        /// </summary>
        /// <param name="value">The value to escape.</param>
        /// <returns>The escaped value.</returns>
        private static string EscapeLdapFilterValue(string value)
        {
            // Null or empty input is returned unchanged.
            if (string.IsNullOrEmpty(value)) return value;
            // Backslash is replaced first so the backslashes added by the later replacements are
            // not escaped again. Example: SG(1)* becomes SG\281\29\2a.
            return value.Replace("\\", "\\5c").Replace("*", "\\2a").Replace("(", "\\28").Replace(")", "\\29").Replace("\0", "\\00");
        }

        /// <summary>
        /// Gets the storage group info.
        /// </summary>
        /// <value>The storage group info.</value>
        public List<ExchStorageGroupInfo> StorageGroups { get { return storGroupInfo; } }

        /// <summary>
        /// Gets the mailbox store info.
        /// </summary>
        /// <value>The mailbox store info.</value>
        public List<MailboxStore> MailboxDatabases { get { return databaseInfo; } }

        /// <summary>
        /// Gets the version of Exchange
        /// </summary>
        public string ExchangeVersion { get { return exchangeVersion; } }

        /// <summary>
        /// Gets the name of the Exchange server
        /// </summary>
        public string Name { get { return exchangeName; } }

        /// <summary>
        /// Gets the name of the host on which Exchange is running
        /// </summary>
        public string Host { get { return hostName; } }

        /// <summary>
        /// Gets the affected volumes.
        /// </summary>
        /// <param name="component">The component.</param>
        /// <returns></returns>
        public IEnumerable<VolumeInfoClass> GetAffectedVolumes(ExchangeComponent component)
        {
            // Keyed by mount point, so a volume reached through several paths appears once.
            Dictionary<string, VolumeInfoClass> mountsHash = new Dictionary<string, VolumeInfoClass>();

            // A storage group adds its log and system mounts plus every mount of each mailbox and
            // public store. A single store adds its own mounts, and any other component type
            // yields an empty sequence.
            if (component is ExchStorageGroupInfo)
            {
                ExchStorageGroupInfo exchStorGroup = component as ExchStorageGroupInfo;

                AddMountPointToDictionary(mountsHash, exchStorGroup.LogFileMount);
                AddMountPointToDictionary(mountsHash, exchStorGroup.SystemFileMount);

                foreach (MailboxStore mailStore in exchStorGroup.MailboxStoreList)
                {
                    AddAllMountPointsToDictionary(mountsHash, mailStore);
                }

                foreach (MailboxStore pfStore in exchStorGroup.PublicStoreList)
                {
                    AddAllMountPointsToDictionary(mountsHash, pfStore);
                }
            }
            else if (component is MailboxStore)
            {
                MailboxStore mailStore = component as MailboxStore;
                AddAllMountPointsToDictionary(mountsHash, mailStore);
            }

            return mountsHash.Values;
        }

        /// <summary>
        /// Adds all mount points to the hashtable.
        /// </summary>
        /// <param name="mailBox">The exchange mailbox object.</param>
        private void AddAllMountPointsToDictionary(Dictionary<string, VolumeInfoClass> mountsHash, MailboxStore mailBox)
        {
            // A null store adds nothing. Otherwise the store's log, database and SLV mounts are
            // each offered to the dictionary.
            if (mailBox == null) return;
            AddMountPointToDictionary(mountsHash, mailBox.LogFileMount);
            AddMountPointToDictionary(mountsHash, mailBox.DBMount);
            AddMountPointToDictionary(mountsHash, mailBox.SLVMount);
        }

        /// <summary>
        /// Adds the mount point to the hashtable.
        /// </summary>
        /// <param name="mountPoint">The mount point.</param>
        private void AddMountPointToDictionary(Dictionary<string, VolumeInfoClass> mountsHash, string mountPoint)
        {
            // Empty mount points and those already present are skipped, so the first lookup for a
            // mount point is the one kept.
            if (!string.IsNullOrEmpty(mountPoint) && !mountsHash.ContainsKey(mountPoint))
            {
                mountsHash.Add(mountPoint, volumeUtil.GetVolumeByMount(mountPoint));
            }
        }

        /// <summary>
        /// Gets the volume serial number.
        /// </summary>
        /// <param name="volumeMountPoint">The volume mount point.</param>
        /// <returns></returns>
        private string GetVolumeSerialNumber(string volumeMountPoint)
        {
            // Example: a volume on one disk gives that disk's serial number, a volume on two or
            // more disks gives the text RAID, and no volume or no disk list gives an empty string.
            // These values fill the VolumeSN fields during discovery.
            VolumeInfoClass volume = volumeUtil.GetVolumeByMount(volumeMountPoint);
            if (volume != null && volume.VolumeDisks != null && volume.VolumeDisks.Count != 0)
            {
                if (volume.VolumeDisks.Count == 1)
                {
                    return volume.VolumeDisks[0].DiskSerialNumber;
                }
                return "RAID";
            }
            return string.Empty;
        }

        /// <summary>
        /// Moves the data files for the mailbox store.
        /// </summary>
        /// <param name="mailBoxStore">The mail box store.</param>
        /// <param name="dbPath">The db path.</param>
        /// <param name="streamOrLcrPath">The stream or LCR path.</param>
        /// <param name="timeout">The timeout.</param>
        /// <returns></returns>
        public static bool MailboxStoreMoveDataFiles(MailboxStore mailBoxStore, string dbPath, string streamOrLcrPath, int timeout)
        {
            // Resolved up front, but only the CDOEXM branch uses it.
            string connectServername = ExchangeInfo.GetExchangeServerName();

            // The branch follows the flag set by the last discovery. The timeout is used only in
            // the CDOEXM branch.
            if (usePowerShell)
            {
                bool success = false;
                // format exchange 2007 name to exchange 2010
                string[] hierarchy = mailBoxStore.ExchDNName.Split(new char[] { ','});
                // Builds a server\group\database identity from parts 3, 1 and 0 of the
                // distinguished name, each without its first three characters. Example:
                // CN=DB1,CN=SG1,CN=InformationStore,CN=SRV1,... gives SRV1\SG1\DB1. A name with
                // fewer than four parts throws here, outside any try.
                string identity = string.Format(@"{0}\{1}\{2}", hierarchy[3].Substring(3), hierarchy[1].Substring(3), hierarchy[0].Substring(3));

                // The actions done here on the mailbox DB will never trigger a switch over.
                // It will simply halt the database for a bit and move it to another drive.
                if (DismountDatabasePowerShell(identity))
                {
                    // The move runs only after a successful dismount. A mount is attempted
                    // afterwards whether or not the move worked, and the result reflects only the
                    // move.
                    success = MoveDatabasePowerShell(identity, dbPath, streamOrLcrPath);
                    MountDatabasePowerShell(identity);
                }

                // A failed dismount returns false without moving or remounting.
                return success;
            }
            else
            {
                try
                {
                    MailboxStoreDB msDB;

                    try
                    {
                        // The server record is opened only as a presence check. A failure,
                        // including COM creation, returns false.
                        ExchangeServer exchange = new ExchangeServerClass();
                        msDB = new MailboxStoreDBClass();

                        exchange.DataSource.Open(connectServername,
                            null, ADODB.ConnectModeEnum.adModeRead,
                            ADODB.RecordCreateOptionsEnum.adFailIfNotExists,
                            ADODB.RecordOpenOptionsEnum.adOpenSource, "", "");
                    }
                    catch (Exception)
                    {
                        Logger.WriteEventWarning("No Exchange Server found on host [{0}]", connectServername);
                        return false;
                    }
                    // The store itself is opened by its distinguished name; errors from here on go
                    // to the outer catch.
                    msDB.DataSource.Open(mailBoxStore.ExchDNName,
                        null, ADODB.ConnectModeEnum.adModeRead,
                        ADODB.RecordCreateOptionsEnum.adFailIfNotExists,
                        ADODB.RecordOpenOptionsEnum.adOpenSource, "", "");
                    // Dismount and Mount take the caller's timeout, while MoveDataFiles gets 0 as
                    // its third argument.
                    msDB.Dismount(timeout);
                    try
                    {
                        msDB.MoveDataFiles(dbPath, streamOrLcrPath, 0);
                    }
                    finally
                    {
                        // The finally remounts even when the move throws, but only an enabled
                        // store. The exception still reaches the outer catch and yields false.
                        if (msDB.Enabled)
                        {
                            msDB.Mount(timeout);
                        }
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    Logger.WriteEventWarning("Error while relocating Exchange data on host '{0}'.\r\n\r\nError Returned:\r\n{1}\r\n\r\nDiagnostic Data:\r\n{2}", connectServername, ex.Message, ex.StackTrace);
                    return false;
                }
            }
        }

        /// <summary>
        /// Moves the data files for the Public Folder Store.
        /// </summary>
        /// <param name="mailBoxStore">The mail box store.</param>
        /// <param name="dbPath">The db path.</param>
        /// <param name="streamOrLcrPath">The stream or LCR path.</param>
        /// <param name="timeout">The timeout.</param>
        /// <returns></returns>
        public static bool PublicStoreMoveDataFiles(MailboxStore mailBoxStore, string dbPath, string streamOrLcrPath, int timeout)
        {
            string connectServername = ExchangeInfo.GetExchangeServerName();

            // Mirrors MailboxStoreMoveDataFiles: the same cmdlets and identity format in the shell
            // branch, and PublicStoreDB in place of MailboxStoreDB in the CDOEXM branch.
            if (usePowerShell)
            {
                bool success = false;

                // format exchange 2007 name to exchange 2010
                string[] hierarchy = mailBoxStore.ExchDNName.Split(new char[] { ','});
                // Same three-part identity as for mailbox stores. Example:
                // CN=PF1,CN=SG1,CN=InformationStore,CN=SRV1,... gives SRV1\SG1\PF1.
                string identity = string.Format(@"{0}\{1}\{2}", hierarchy[3].Substring(3), hierarchy[1].Substring(3), hierarchy[0].Substring(3));

                // The actions done here on the mailbox DB will never trigger a switch over.
                // It will simply halt the database for a bit and move it to another drive.
                if (DismountDatabasePowerShell(identity))
                {
                    // Dismount, then move, then a mount attempt regardless of whether the move
                    // succeeded.
                    success = MoveDatabasePowerShell(identity, dbPath, streamOrLcrPath);
                    MountDatabasePowerShell(identity);
                }

                return success;
            }
            else
            {
                try
                {
                    PublicStoreDB ps;

                    try
                    {
                        ExchangeServer exchange = new ExchangeServerClass();
                        ps = new PublicStoreDBClass();

                        exchange.DataSource.Open(connectServername,
                            null, ADODB.ConnectModeEnum.adModeRead,
                            ADODB.RecordCreateOptionsEnum.adFailIfNotExists,
                            ADODB.RecordOpenOptionsEnum.adOpenSource, "", "");
                    }
                    catch (Exception)
                    {
                        Logger.WriteEventWarning(RMSExchangePlugin.localeManager.GetString("ExchInfo_NoExchangeFound"), connectServername);
                        return false;
                    }
                    ps.DataSource.Open(mailBoxStore.ExchDNName,
                        null, ADODB.ConnectModeEnum.adModeRead,
                        ADODB.RecordCreateOptionsEnum.adFailIfNotExists,
                        ADODB.RecordOpenOptionsEnum.adOpenSource, "", "");
                    ps.Dismount(timeout);
                    try
                    {
                        ps.MoveDataFiles(dbPath, streamOrLcrPath, 0);
                    }
                    finally
                    {
                        // The store is remounted in the finally only if it is enabled, so a thrown
                        // move still triggers a mount attempt before false is returned.
                        if (ps.Enabled)
                        {
                            ps.Mount(timeout);
                        }
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    Logger.WriteEventWarning(
                        RMSExchangePlugin.localeManager.GetString("ExchInfo_RelocateException"), connectServername, ex.Message, ex.StackTrace);
                    return false;
                }
            }
        }

        /// <summary>
        /// Moves the storage group files to new location
        /// </summary>
        /// <param name="storageGroupInfo">The storage group info to change</param>
        /// <param name="logFilePath">The new path to use for the storage group's log files</param>
        /// <param name="systemFilePath">The new path to use for the storage group's system files</param>
        /// <returns></returns>
        public static bool StorageGroupMoveFiles(ExchStorageGroupInfo storageGroupInfo, string logFilePath, string systemFilePath, string lcrLogFilePath, string lcrSystemFilePath)
        {
            string connectServername = ExchangeInfo.GetExchangeServerName();

            if (usePowerShell)
            {
                // Identities dismounted so far, so that a later failure can remount exactly those.
                List<string> dismountedMailboxDatabases = new List<string>();
                bool success;

                // dismount each mailbox database
                foreach (MailboxStore mailStore in storageGroupInfo.MailboxStoreList)
                {
                    // format exchange 2007 name to exchange 2010
                    string[] hierarchy = mailStore.ExchDNName.Split(new char[] { ','});
                    // Same three-part identity as in the single-store moves.
                    string identity = string.Format(@"{0}\{1}\{2}", hierarchy[3].Substring(3), hierarchy[1].Substring(3), hierarchy[0].Substring(3));

                    // On the first failed dismount, the databases already dismounted are remounted
                    // and the group is not moved. The database that failed is not in that list.
                    if(!DismountDatabasePowerShell(identity))
                    {
                        MountDatabases(dismountedMailboxDatabases);
                        Logger.WriteEventError("Error dismounting database {0}, storage group cannot be moved.", identity);
                        return false;
                    }

                    dismountedMailboxDatabases.Add(identity);
                }

                // Public stores are dismounted after the mailbox stores and share the same
                // rollback list.
                foreach(MailboxStore mailStore in storageGroupInfo.PublicStoreList)
                {
                    // format exchange 2007 name to exchange 2010
                    string[] hierarchy = mailStore.ExchDNName.Split(new char[] { ','});
                    string identity = string.Format(@"{0}\{1}\{2}", hierarchy[3].Substring(3), hierarchy[1].Substring(3), hierarchy[0].Substring(3));

                    if(!DismountDatabasePowerShell(identity))
                    {
                        MountDatabases(dismountedMailboxDatabases);
                        Logger.WriteEventError("Error dismounting database {0}, storage group cannot be moved.", identity);
                        return false;
                    }

                    dismountedMailboxDatabases.Add(identity);
                }

                string[] dnTemp = storageGroupInfo.ExchDNName.Split(new char[] { ',' });
                // The group identity uses parts 2 and 0 of its distinguished name. Example:
                // CN=SG1,CN=InformationStore,CN=SRV1,... gives SRV1\SG1.
                string identityStor = string.Format(@"{0}\{1}", dnTemp[2].Substring(3), dnTemp[0].Substring(3));
                // An empty new path keeps the current one, because the cmdlet is always given both
                // folders.
                string logPath = string.IsNullOrEmpty(logFilePath) ? storageGroupInfo.LogFilePath : logFilePath;
                string systemPath = string.IsNullOrEmpty(systemFilePath) ? storageGroupInfo.SystemFilePath : systemFilePath;

                // The non-short-circuit & makes the remount run even when the move fails. Success
                // needs both the move and every remount.
                success = (MoveStorageGroupFilesPowerShell(identityStor, logPath, systemPath, lcrLogFilePath, lcrSystemFilePath) &
                           MountDatabases(dismountedMailboxDatabases));

                return success;
            }
            else
            {
                try
                {
                    StorageGroup storGrp;

                    try
                    {
                        ExchangeServer exchange = new ExchangeServerClass();
                        storGrp = new StorageGroupClass();

                        exchange.DataSource.Open(connectServername,
                            null, ADODB.ConnectModeEnum.adModeRead,
                            ADODB.RecordCreateOptionsEnum.adFailIfNotExists,
                            ADODB.RecordOpenOptionsEnum.adOpenSource, "", "");
                    }
                    catch (Exception)
                    {
                        Logger.WriteEventWarning(RMSExchangePlugin.localeManager.GetString("ExchInfo_NoExchangeFound"), connectServername);
                        return false;
                    }
                    storGrp.DataSource.Open(storageGroupInfo.ExchDNName,
                        null, ADODB.ConnectModeEnum.adModeRead,
                        ADODB.RecordCreateOptionsEnum.adFailIfNotExists,
                        ADODB.RecordOpenOptionsEnum.adOpenSource, "", "");

                    // In this branch only non-empty paths are moved, each with 0 as the second
                    // argument, and the copy paths are not used.
                    if (!string.IsNullOrEmpty(logFilePath))
                    {
                        storGrp.MoveLogFiles(logFilePath, 0);
                    }
                    if (!string.IsNullOrEmpty(systemFilePath))
                    {
                        storGrp.MoveSystemFiles(systemFilePath, 0);
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    Logger.WriteEventWarning(RMSExchangePlugin.localeManager.GetString("ExchInfo_RelocateException"), connectServername, ex.Message, ex.StackTrace);
                    return false;
                }
            }
        }

        /// <summary>
        /// Attempts to mount a list of mailbox databases
        /// </summary>
        /// <param name="mailBoxNames">The list of mailbox databases to mount.</param>
        private static bool MountDatabases(List<string> mailBoxNames)
        {
            // Stops at the first database that fails to mount, so later ones are not attempted.
            // Each call waits at least five seconds inside MountDatabasePowerShell.
            foreach(string name in mailBoxNames)
            {
                if(!MountDatabasePowerShell(name))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Dismounts the Storage Group
        /// </summary>
        /// <param name="storName">Name of the stor.</param>
        /// <param name="timeout">The timeout.</param>
        /// <returns></returns>
        public static bool StorageGroupDismount(string storName, int timeout)
        {
            string connectServername = ExchangeInfo.GetExchangeServerName();

            if (usePowerShell)
            {
                // In the shell branch storName is a storage group name. Every database that
                // GetStorageGroupDatabasesPs lists for that group is dismounted.
                return DismountDatabasePowerShellByName(connectServername, storName);
            }
            else
            {
                try
                {
                    ExchangeServer exchange;
                    StorageGroup storGrp;
                    PublicStoreDB psDB;
                    MailboxStoreDB msDB;

                    try
                    {
                        exchange = new ExchangeServerClass();
                        storGrp = new StorageGroupClass();
                        psDB = new PublicStoreDBClass();
                        msDB = new MailboxStoreDBClass();

                        exchange.DataSource.Open(connectServername,
                            null, ADODB.ConnectModeEnum.adModeRead,
                            ADODB.RecordCreateOptionsEnum.adFailIfNotExists,
                            ADODB.RecordOpenOptionsEnum.adOpenSource, "", "");
                    }
                    catch (Exception)
                    {
                        Logger.WriteEventWarning(RMSExchangePlugin.localeManager.GetString("ExchInfo_NoExchangeFound"), connectServername);
                        return false;
                    }

                    // Groups are matched by case-insensitive name, and only the first match is
                    // processed.
                    foreach (string storGrpDN in exchange.StorageGroups)
                    {
                        storGrp.DataSource.Open(storGrpDN,
                            null, ADODB.ConnectModeEnum.adModeRead,
                            ADODB.RecordCreateOptionsEnum.adFailIfNotExists,
                            ADODB.RecordOpenOptionsEnum.adOpenSource, "", "");
                        if (string.Compare(storGrp.Name, storName, true) == 0)
                        {
                            foreach (string databaseDN in storGrp.MailboxStoreDBs)
                            {
                                msDB.DataSource.Open(databaseDN,
                                    null, ADODB.ConnectModeEnum.adModeRead,
                                    ADODB.RecordCreateOptionsEnum.adFailIfNotExists,
                                    ADODB.RecordOpenOptionsEnum.adOpenSource, "", "");
                                // Only mounted stores are dismounted; stores in any other state
                                // are left alone.
                                if (msDB.Status == CDOEXMStoreDBStatus.adStoreMounted)
                                {
                                    msDB.Dismount(timeout);
                                }
                            }
                            foreach (string databaseDN in storGrp.PublicStoreDBs)
                            {
                                psDB.DataSource.Open(databaseDN,
                                    null, ADODB.ConnectModeEnum.adModeRead,
                                    ADODB.RecordCreateOptionsEnum.adFailIfNotExists,
                                    ADODB.RecordOpenOptionsEnum.adOpenSource, "", "");
                                if (psDB.Status == CDOEXMStoreDBStatus.adStoreMounted)
                                {
                                    psDB.Dismount(timeout);
                                }
                            }
                            break;
                        }
                    }
                    msDB = null;
                    psDB = null;
                    storGrp = null;
                    exchange = null;
                    // True is returned even when no group name matched.
                    return true;
                }
                catch (Exception ex)
                {
                    Logger.WriteEventWarning(RMSExchangePlugin.localeManager.GetString("ExchInfo_DismountError"), storName, ex.Message, ex.StackTrace);
                    return false;
                }
            }
        }

        /// <summary>
        /// Mounts the Storage Group.
        /// </summary>
        /// <param name="storName">Name of the stor.</param>
        /// <param name="timeout">The timeout.</param>
        /// <returns></returns>
        public static bool StorageGroupMount(string storName, int timeout)
        {
            string connectServername = ExchangeInfo.GetExchangeServerName();

            if (usePowerShell)
            {
                // As in StorageGroupDismount, the shell branch finds the group by name and mounts
                // all the databases listed for it.
                return MountDatabasePowerShellByName(connectServername, storName);
            }
            else
            {
                try
                {
                    ExchangeServer exchange;
                    StorageGroup storGrp;
                    PublicStoreDB psDB;
                    MailboxStoreDB msDB;

                    try
                    {
                        exchange = new ExchangeServerClass();
                        storGrp = new StorageGroupClass();
                        psDB = new PublicStoreDBClass();
                        msDB = new MailboxStoreDBClass();

                        exchange.DataSource.Open(connectServername,
                            null, ADODB.ConnectModeEnum.adModeRead,
                            ADODB.RecordCreateOptionsEnum.adFailIfNotExists,
                            ADODB.RecordOpenOptionsEnum.adOpenSource, "", "");
                    }
                    catch (Exception)
                    {
                        Logger.WriteEventWarning(RMSExchangePlugin.localeManager.GetString("ExchInfo_NoExchangeFound"), connectServername);
                        return false;
                    }

                    foreach (string storGrpDN in exchange.StorageGroups)
                    {
                        storGrp.DataSource.Open(storGrpDN,
                            null, ADODB.ConnectModeEnum.adModeRead,
                            ADODB.RecordCreateOptionsEnum.adFailIfNotExists,
                            ADODB.RecordOpenOptionsEnum.adOpenSource, "", "");
                        if (string.Compare(storGrp.Name, storName, true) == 0)
                        {
                            foreach (string databaseDN in storGrp.MailboxStoreDBs)
                            {
                                msDB.DataSource.Open(databaseDN,
                                    null, ADODB.ConnectModeEnum.adModeRead,
                                    ADODB.RecordCreateOptionsEnum.adFailIfNotExists,
                                    ADODB.RecordOpenOptionsEnum.adOpenSource, "", "");
                                // A store is mounted only if it is dismounted and enabled, so
                                // disabled stores stay offline.
                                if (msDB.Status == CDOEXMStoreDBStatus.adStoreDismounted && msDB.Enabled)
                                {
                                    msDB.Mount(timeout);
                                }
                            }
                            foreach (string databaseDN in storGrp.PublicStoreDBs)
                            {
                                psDB.DataSource.Open(databaseDN,
                                    null, ADODB.ConnectModeEnum.adModeRead,
                                    ADODB.RecordCreateOptionsEnum.adFailIfNotExists,
                                    ADODB.RecordOpenOptionsEnum.adOpenSource, "", "");
                                if (psDB.Status == CDOEXMStoreDBStatus.adStoreDismounted && psDB.Enabled)
                                {
                                    psDB.Mount(timeout);
                                }
                            }
                            break;
                        }
                    }
                    // True is returned even when no group matched the name.
                    return true;
                }
                catch (Exception ex)
                {
                    Logger.WriteEventWarning(RMSExchangePlugin.localeManager.GetString("ExchInfo_MountError"), storName, ex.Message, ex.StackTrace);
                    return false;
                }
            }
        }

        /// <summary>
        /// Marks Storage Group as overwritable.
        /// </summary>
        /// <returns></returns>
        public static bool MarkStorageGroupOverwritable(string storeName)
        {
            string connectServername = ExchangeInfo.GetExchangeServerName();

            if (usePowerShell)
            {
                // Only the shell branch does any work; the CDOEXM branch returns true without
                // changes.
                return MarkStorageGroupOverwritablePS(connectServername, storeName);
            }
            else
            {
                return true; // no longer applicable
            }
        }

        #region PowerShell wrappered calls

        /// <summary>
        /// Finds the named storage group on the given server and marks each of its databases
        /// overwritable through the shell. Returns true only when the group is found and every
        /// database update succeeds.
        /// </summary>
        private static bool MarkStorageGroupOverwritablePS(string hostNameLocal, string storeName)
        {
            try
            {
                using (ExchangeManagementShellWrapper emsWrapper = new ExchangeManagementShellWrapper((IsExchange2010 || IsExchange2013)))
                {
                    // Cannot use Get-StorageGroup -Identity $name because names are unique per EXCHANGESE, not per domain
                    Command getStorageGroup = new Command("Get-StorageGroup");
                    // Storage groups are listed for the server and then matched on the first part
                    // of their distinguished name, compared case-insensitively with storeName.
                    getStorageGroup.Parameters.Add("Server", hostNameLocal);
                    ICollection<PSObject> psObjectCollection = emsWrapper.PipelineInvoke(getStorageGroup);

                    foreach (PSObject psStorGrp in psObjectCollection)
                    {
                        PSObject psObj = PSObject.AsPSObject(emsWrapper.GetPSPropertyObject(psStorGrp, "Identity"));
                        if (psObj != null)
                        {
                            string[] hierarchy = emsWrapper.GetPSPropertyInfo(psObj, "DistinguishedName").Split(new char[] { ',' });
                            // Example: a DN starting CN=SG1,CN=InformationStore,CN=SRV1 matches
                            // storeName sg1 and yields the identity SRV1\SG1.
                            if (string.Compare(hierarchy[0].Substring(3), storeName, true) == 0)
                            {
                                string storagegroup = string.Format(@"{0}\{1}", hierarchy[2].Substring(3), hierarchy[0].Substring(3));
                                Dictionary<string, int> dbList = GetStorageGroupDatabasesPs(hostNameLocal, storagegroup);

                                bool success = true;
                                foreach (string dbName in dbList.Keys)
                                {
                                    // Each database gets its own call with its type, 0 for mailbox
                                    // and 1 for public folder. &= keeps going after a failure, so
                                    // every database is attempted.
                                    success &= MarkDatabaseOverwritablePS(string.Format(@"{0}\{1}", storagegroup, dbName), dbList[dbName]); //tell the DB "allow overwrite"
                                }

                                return success;
                            }
                        }
                    }
                }
                // Reached when no storage group matched the name; the warning carries a not-found
                // note rather than storeName.
                Logger.WriteEventWarning(RMSExchangePlugin.localeManager.GetString("ExchInfo_DatabaseOverwriteError"), "[Store Distinguished Name Not Found]", "Not found", "Exchange PowerShell Error");
                return false;
            }
            catch (Exception ex)
            {
                Logger.WriteEventWarning(RMSExchangePlugin.localeManager.GetString("ExchInfo_DatabaseOverwriteError"), storeName, ex.Message, ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Sets AllowFileRestore on one database through the shell. Type 0 means a mailbox database
        /// and any other value a public folder database; the storage group methods pass identities
        /// in server\group\database form.
        /// </summary>
        internal static bool MarkDatabaseOverwritablePS(string dbIdentity, int type)
        {
            Logger.WriteLogDebug("Marking database '{0}' as overwritable.", dbIdentity);

            // On 2013 only type 0 is handled; any other type returns false before a shell is
            // opened.
            if(type != 0 && IsExchange2013)
            {
                return false;
            }

            try
            {
                PipelineReader<object> pipelineErrors;
                using (ExchangeManagementShellWrapper emsWrapper = new ExchangeManagementShellWrapper((IsExchange2010 || IsExchange2013)))
                {
                    Command cmd;
                    // Type 0 selects Set-MailboxDatabase and every other value selects
                    // Set-PublicFolderDatabase.
                    if(type == 0)
                    {
                        cmd = new Command("Set-MailboxDatabase");
                    }
                    else
                    {
                        cmd = new Command("Set-PublicFolderDatabase");
                    }
                    cmd.Parameters.Add("Identity", dbIdentity);
                    // Setting AllowFileRestore to true is the step that marks the database
                    // overwritable.
                    cmd.Parameters.Add("AllowFileRestore", true);
                    emsWrapper.PipelineInvoke(cmd, out pipelineErrors);

                    // Any pipeline error counts as failure, and each error read through ReadErrors
                    // is logged separately.
                    if (pipelineErrors.Count > 0)
                    {
                        foreach (object error in ReadErrors(pipelineErrors))
                        {
                            Logger.WriteEventWarning(RMSExchangePlugin.localeManager.GetString("ExchInfo_DatabaseOverwriteError"), dbIdentity, error.ToString(), "Exchange PowerShell Error");
                        }
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.WriteEventWarning(RMSExchangePlugin.localeManager.GetString("ExchInfo_DatabaseOverwriteError"), dbIdentity, ex.Message, ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Lists the databases of a storage group given as server\group, mailbox databases always
        /// and public folder databases outside hosting mode.
        /// </summary>
        private static Dictionary<string, int> GetStorageGroupDatabasesPs(string exchServerHost, string storeName)
        {
            // Maps each database name to 0 for mailbox or 1 for public folder; callers pass that
            // value on to choose the matching cmdlet.
            Dictionary<string, int> retVal = new Dictionary<string, int>();

            try
            {
                PipelineReader<object> pipelineErrors;
                using (ExchangeManagementShellWrapper emsWrapper = new ExchangeManagementShellWrapper((IsExchange2010 || IsExchange2013)))
                {
                    Command getDbMailbox = new Command("Get-MailboxDatabase");
                    getDbMailbox.Parameters.Add("StorageGroup", storeName);
                    ICollection<PSObject> psObjectCollection = emsWrapper.PipelineInvoke(getDbMailbox, out pipelineErrors);

                    // Errors are logged but do not stop the method, and whatever objects came back
                    // are still added.
                    if (pipelineErrors.Count > 0)
                    {
                        foreach (object error in ReadErrors(pipelineErrors))
                        {
                            Logger.WriteEventWarning(RMSExchangePlugin.localeManager.GetString("ExchInfo_ErrorGettingDatabases"), storeName, error.ToString(), "Exchange PowerShell Error");
                        }
                    }

                    foreach (PSObject psDatabase in psObjectCollection)
                    {
                        // Dictionary.Add throws on a repeated name. That lands in the catch below,
                        // and the entries gathered up to then are returned.
                        retVal.Add(emsWrapper.GetPSPropertyInfo(psDatabase, "Name"), 0);
                    }
                    // Cannot do PF Dbs in Hosting Mode
                    if (!emsWrapper.IsHostingMode)
                    {
                        // Public folder databases are listed only when the shell wrapper does not
                        // report hosting mode.
                        Command getDbPFolders = new Command("Get-PublicFolderDatabase");
                        getDbPFolders.Parameters.Add("StorageGroup", storeName);
                        psObjectCollection = emsWrapper.PipelineInvoke(getDbPFolders, out pipelineErrors);

                        if (pipelineErrors.Count > 0)
                        {
                            foreach (object error in ReadErrors(pipelineErrors))
                            {
                                Logger.WriteEventWarning(RMSExchangePlugin.localeManager.GetString("ExchInfo_ErrorGettingDatabases"), storeName, error.ToString(), "Exchange PowerShell Error");
                            }
                        }

                        foreach (PSObject psDatabase in psObjectCollection)
                        {
                            retVal.Add(emsWrapper.GetPSPropertyInfo(psDatabase, "Name"), 1);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and a partial or empty map is returned, never null.
                Logger.WriteEventWarning(RMSExchangePlugin.localeManager.GetString("ExchInfo_ErrorGettingDatabases"), storeName, ex.Message, ex.StackTrace);
            }

            return retVal;
        }

        /// <summary>
        /// Dismounts one database through Dismount-Database. Returns true only when the cmdlet
        /// reports no errors and nothing throws.
        /// </summary>
        private static bool DismountDatabasePowerShell(string storeIdentifier)
        {
            try
            {
                PipelineReader<object> pipelineErrors;
                // Confirm is passed as false so the cmdlet does not wait on an interactive prompt.
                SwitchParameter confirmParam = false;
                using (ExchangeManagementShellWrapper emsWrapper = new ExchangeManagementShellWrapper((IsExchange2010 || IsExchange2013)))
                {
                    Command cmd = new Command("Dismount-Database");
                    cmd.Parameters.Add("Identity", storeIdentifier);
                    cmd.Parameters.Add("Confirm", confirmParam);
                    // Only the error stream is checked; output objects are discarded.
                    emsWrapper.PipelineInvoke(cmd, out pipelineErrors);

                    if (pipelineErrors.Count > 0)
                    {
                        foreach (object error in ReadErrors(pipelineErrors))
                        {
                            Logger.WriteEventWarning(RMSExchangePlugin.localeManager.GetString("ExchInfo_DismountError"), storeIdentifier, error.ToString(), "Exchange PowerShell Error");
                        }
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.WriteEventWarning(RMSExchangePlugin.localeManager.GetString("ExchInfo_DismountError"), storeIdentifier, ex.Message, ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Dismounts every database of the storage group named storeName on the given server,
        /// finding the group by the first part of its distinguished name.
        /// </summary>
        private static bool DismountDatabasePowerShellByName(string exchServerHost, string storeName)
        {
            try
            {
                using (ExchangeManagementShellWrapper emsWrapper = new ExchangeManagementShellWrapper((IsExchange2010 || IsExchange2013)))
                {
                    // Cannot use Get-StorageGroup -Identity $name because names are unique per EXCHANGESE, not per domain
                    Command getStorageGroup = new Command("Get-StorageGroup");
                    getStorageGroup.Parameters.Add("Server", exchServerHost);
                    ICollection<PSObject> psObjectCollection = emsWrapper.PipelineInvoke(getStorageGroup);

                    foreach (PSObject psStorGrp in psObjectCollection)
                    {
                        PSObject psObj = PSObject.AsPSObject(emsWrapper.GetPSPropertyObject(psStorGrp, "Identity"));
                        if (psObj != null)
                        {
                            string[] hierarchy = emsWrapper.GetPSPropertyInfo(psObj, "DistinguishedName").Split(new char[] { ',' });
                            // The group is located the same way as in
                            // MarkStorageGroupOverwritablePS. Every listed database, mailbox or
                            // public folder alike, then goes through Dismount-Database.
                            if (string.Compare(hierarchy[0].Substring(3), storeName, true) == 0)
                            {
                                string storagegroup = string.Format(@"{0}\{1}", hierarchy[2].Substring(3), hierarchy[0].Substring(3));
                                Dictionary<string, int> dbList = GetStorageGroupDatabasesPs(exchServerHost, storagegroup);

                                bool success = true;
                                foreach (string dbName in dbList.Keys)
                                {
                                    // &= keeps dismounting after a failure, so all databases are
                                    // attempted and any failure makes the result false.
                                    success &= DismountDatabasePowerShell(string.Format(@"{0}\{1}", storagegroup, dbName));
                                }

                                return success;
                            }
                        }
                    }
                }
                Logger.WriteEventWarning(RMSExchangePlugin.localeManager.GetString("ExchInfo_DismountError"), "Store Distinguished Name not found", "Not found", "Exchange PowerShell Error");
                return false;
            }
            catch (Exception ex)
            {
                Logger.WriteEventWarning(RMSExchangePlugin.localeManager.GetString("ExchInfo_DismountError"), storeName, ex.Message, ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Mounts one database with Mount-Database and the Force switch, running the same command
        /// twice.
        /// </summary>
        private static bool MountDatabasePowerShell(string storeIdentifier)
        {
            try
            {
                PipelineReader<object> pipelineErrors;
                SwitchParameter forceParam = true;
                using (ExchangeManagementShellWrapper emsWrapper = new ExchangeManagementShellWrapper((IsExchange2010 || IsExchange2013)))
                {
                    Command cmd = new Command("Mount-Database");
                    cmd.Parameters.Add("Identity", storeIdentifier);
                    cmd.Parameters.Add("Force", forceParam);
                    // The first attempt's errors are only logged as warnings with a retry note;
                    // they do not decide the result.
                    emsWrapper.PipelineInvoke(cmd, out pipelineErrors);

                    if (pipelineErrors.Count > 0)
                    {
                        foreach (object error in ReadErrors(pipelineErrors))
                        {
                            Logger.WriteEventWarning(RMSExchangePlugin.localeManager.GetString("ExchInfo_MountError"), storeIdentifier, error.ToString(), "Exchange PowerShell Error\r\nWill retry...");
                        }
                    }

                    // The PS pipeline sometimes hangs on the command above. 
                    // We are going to retry the command just in case it hangs again.
                    System.Threading.Thread.Sleep(5000);

                    // The same command runs again after a five-second pause, and only this run's
                    // errors decide the result. Each call therefore takes at least five seconds.
                    emsWrapper.PipelineInvoke(cmd, out pipelineErrors);
                    if (pipelineErrors.Count > 0)
                    {
                        foreach (object error in ReadErrors(pipelineErrors))
                        {
                            Logger.WriteEventError(RMSExchangePlugin.localeManager.GetString("ExchInfo_MountError"), storeIdentifier, error.ToString(), "Exchange PowerShell Error");
                        }
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.WriteEventWarning(RMSExchangePlugin.localeManager.GetString("ExchInfo_MountError"), storeIdentifier, ex.Message, ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Mounts every database of the named storage group on the given server, found the same way
        /// as in DismountDatabasePowerShellByName.
        /// </summary>
        private static bool MountDatabasePowerShellByName(string exchServerHost, string storeName)
        {
            try
            {
                using (ExchangeManagementShellWrapper emsWrapper = new ExchangeManagementShellWrapper((IsExchange2010 || IsExchange2013)))
                {
                    // Cannot use Get-StorageGroup -Identity $name because names are unique per EXCHANGESE, not per domain
                    Command getStorageGroup = new Command("Get-StorageGroup");
                    getStorageGroup.Parameters.Add("Server", exchServerHost);
                    ICollection<PSObject> psObjectCollection = emsWrapper.PipelineInvoke(getStorageGroup);

                    foreach (PSObject psStorGrp in psObjectCollection)
                    {
                        PSObject psObj = PSObject.AsPSObject(emsWrapper.GetPSPropertyObject(psStorGrp, "Identity"));
                        if (psObj != null)
                        {
                            string[] hierarchy = emsWrapper.GetPSPropertyInfo(psObj, "DistinguishedName").Split(new char[] { ',' });
                            if (string.Compare(hierarchy[0].Substring(3), storeName, true) == 0)
                            {
                                string storagegroup = string.Format(@"{0}\{1}", hierarchy[2].Substring(3), hierarchy[0].Substring(3));
                                Dictionary<string, int> dbList = GetStorageGroupDatabasesPs(exchServerHost, storagegroup);

                                bool success = true;
                                foreach (string dbName in dbList.Keys)
                                {
                                    // Each database gets the two-attempt mount, so a group with n
                                    // databases takes at least 5n seconds; &= keeps going after a
                                    // failure.
                                    success &= MountDatabasePowerShell(string.Format(@"{0}\{1}", storagegroup, dbName));
                                }

                                return success;
                            }
                        }
                    }
                }
                Logger.WriteEventWarning(RMSExchangePlugin.localeManager.GetString("ExchInfo_MountError"), "Store Distinguished Name not found", "Not found", "Exchange PowerShell Error");
                return false;
            }
            catch (Exception ex)
            {
                Logger.WriteEventWarning(RMSExchangePlugin.localeManager.GetString("ExchInfo_MountError"), storeName, ex.Message, ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Moves one database's file through Move-DatabasePath without a confirmation prompt. Its
        /// callers dismount the database first.
        /// </summary>
        private static bool MoveDatabasePowerShell(string storeIdentifier, string newLocation, string newLcrLocation)
        {
            try
            {
                using (ExchangeManagementShellWrapper emsWrapper = new ExchangeManagementShellWrapper((IsExchange2010 || IsExchange2013)))
                {
                    PipelineReader<object> pipelineErrors;
                    SwitchParameter confirmParam = false;

                    Command cmd = new Command("Move-DatabasePath");
                    cmd.Parameters.Add("Identity", storeIdentifier);
                    // EdbFilePath receives the new database file path; the copy path is added only
                    // when one is given.
                    cmd.Parameters.Add("EdbFilePath", newLocation);
                    cmd.Parameters.Add("Confirm", confirmParam);
                    if (!string.IsNullOrEmpty(newLcrLocation))
                    {
                        cmd.Parameters.Add("CopyEdbFilePath", newLcrLocation);
                    }
                    emsWrapper.PipelineInvoke(cmd, out pipelineErrors);

                    if (pipelineErrors.Count > 0)
                    {
                        foreach (object error in ReadErrors(pipelineErrors))
                        {
                            Logger.WriteEventWarning(RMSExchangePlugin.localeManager.GetString("ExchInfo_RelocateException"), storeIdentifier, error.ToString(), "Exchange PowerShell Error");
                        }
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.WriteEventWarning(RMSExchangePlugin.localeManager.GetString("ExchInfo_RelocateException"), storeIdentifier, ex.Message, ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Moves a storage group's log and system folders through Move-StorageGroupPath.
        /// StorageGroupMoveFiles handles the dismount and remount around this call.
        /// </summary>
        private static bool MoveStorageGroupFilesPowerShell(string storeIdentifier, string logPath, string systemPath, string lcrLogPath, string lcrSystemPath)
        {
            try
            {
                using (ExchangeManagementShellWrapper emsWrapper = new ExchangeManagementShellWrapper((IsExchange2010 || IsExchange2013)))
                {
                    PipelineReader<object> pipelineErrors;
                    SwitchParameter confirmParam = false;

                    Command cmd = new Command("Move-StorageGroupPath");
                    cmd.Parameters.Add("Identity", storeIdentifier);
                    cmd.Parameters.Add("LogFolderPath", logPath);
                    cmd.Parameters.Add("SystemFolderPath", systemPath);
                    cmd.Parameters.Add("Confirm", confirmParam);
                    // Copy folder paths are sent only when both are non-empty; a single copy path
                    // on its own is not passed.
                    if (!string.IsNullOrEmpty(lcrLogPath) && !string.IsNullOrEmpty(lcrSystemPath))
                    {
                        cmd.Parameters.Add("CopyLogFolderPath", lcrLogPath);
                        cmd.Parameters.Add("CopySystemFolderPath", lcrSystemPath);
                    }

                    emsWrapper.PipelineInvoke(cmd, out pipelineErrors);

                    if (pipelineErrors.Count > 0)
                    {
                        foreach (object error in ReadErrors(pipelineErrors))
                        {
                            Logger.WriteEventWarning(RMSExchangePlugin.localeManager.GetString("ExchInfo_RelocateException"), storeIdentifier, error.ToString(), "Exchange PowerShell Error");
                        }
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.WriteEventWarning(RMSExchangePlugin.localeManager.GetString("ExchInfo_RelocateException"), storeIdentifier, ex.Message, ex.StackTrace);
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Dismounts the given database.
        /// </summary>
        /// <param name="databaseName">Name of the database.</param>
        /// <returns></returns>
        internal static bool DatabaseDismount(string databaseName)
        {
            // Always uses the shell, whatever usePowerShell says, and passes databaseName straight
            // through as the cmdlet identity.
            return DismountDatabasePowerShell(databaseName);
        }

        /// <summary>
        /// Mounts the given database.
        /// </summary>
        /// <param name="databaseName">Name of the database.</param>
        /// <returns></returns>
        internal static bool DatabaseMount(string databaseName)
        {
            // Shell mount with the two-attempt behavior and its five-second pause.
            return MountDatabasePowerShell(databaseName);
        }

        /// <summary>
        /// Indicates whether the database is active on the local host.
        /// </summary>
        /// <param name="component">E.g., DatabaseName.</param>
        /// <returns></returns>
        internal static bool IsDatabaseLocalPrimary(string component)
        {
            try
            {
                PipelineReader<object> pipelineErrors;
                using (ExchangeManagementShellWrapper emsWrapper = new ExchangeManagementShellWrapper((IsExchange2010 || IsExchange2013)))
                {
                    // The name is looked up as a mailbox database first. Errors are only logged
                    // here so the public folder fallback can still run.
                    Command getDb = new Command("Get-MailboxDatabase");
                    getDb.Parameters.Add("Identity", component);
                    ICollection<PSObject> psObjectCollection = emsWrapper.PipelineInvoke(getDb, out pipelineErrors);

                    if (pipelineErrors.Count > 0)
                    {
                        foreach (object error in ReadErrors(pipelineErrors))
                        {
                            Logger.WriteLog("Error checking DAG status of '{0}'. {1}", component, error);
                        }
                    }

                    // If no mailbox database is found, check for a public folder database
                    if (psObjectCollection.Count == 0 && !emsWrapper.IsHostingMode)
                    {
                        // The public folder lookup runs only when no mailbox database came back
                        // and the shell is not in hosting mode. Errors from it make the answer
                        // false.
                        getDb = new Command("Get-PublicFolderDatabase");
                        getDb.Parameters.Add("Identity", component);
                        psObjectCollection = emsWrapper.PipelineInvoke(getDb, out pipelineErrors);

                        if (pipelineErrors.Count > 0)
                        {
                            foreach (object error in ReadErrors(pipelineErrors))
                            {
                                Logger.WriteLog("Error checking DAG status of public folder database '{0}'. {1}", component, error);
                            }
                            return false;
                        }
                    }

                    foreach (PSObject psDbItem in psObjectCollection)
                    {
                        // Only the first result is used. Its ServerName is compared
                        // case-insensitively with the machine name, not with
                        // GetExchangeServerName; for example, ServerName srv1 on machine SRV1
                        // gives true.
                        string activeOwner = emsWrapper.GetPSPropertyInfo(psDbItem, "ServerName");
                        
                        Logger.WriteLog("Active server for '{0}' is '{1}'", component, activeOwner);
                        return string.Compare(activeOwner, Environment.MachineName, true) == 0;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Error checking if database is active locally. {0}", ex);
            }

            // No result, or any exception, gives false.
            return false;
        }

        /// <summary>
        /// Collects a pipeline error reader's entries into a list for logging; every shell call
        /// above that checks errors reads them through here.
        /// </summary>
        internal static IList<object> ReadErrors(PipelineReader<object> errors)
        {
            List<object> retVal = new List<object>();

            if (errors != null && errors.Count > 0)
            {
                try
                {
                    // At most 64 entries are read. A read item that is itself enumerable is
                    // flattened into its elements, and any other item is added as it is.
                    for (int i = 0; i < errors.Count && i < 64; i++)
                    {
                        object obj = errors.Read();
                        IEnumerable enm = obj as IEnumerable;

                        if (enm != null)
                        {
                            foreach (object obj2 in enm)
                            {
                                retVal.Add(obj2);
                            }
                        }
                        else
                        {
                            retVal.Add(obj);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.WriteLog("Unable to read errors completely", ex);
                    // If reading fails, the items already collected are kept and a line with the
                    // total error count is appended.
                    retVal.Add(string.Format("There was an error reading the errors.  There were {0} errors total.", errors.Count));
                }
            }

            // Returned as a read-only wrapper; null or empty input yields an empty list.
            return retVal.AsReadOnly();
        }
    }
}
