/*
 * Builds, for a backup set and restore point, a list of per-component verification entries giving
 * Exchange database and log file locations with their partitions, then stores that list on the
 * backup set as a hex string. The second constructor reloads the backup set, sets Verify from its
 * extension options, calls GetVerifyParameterList, serializes the result with
 * GetVerificationSerializationString and saves the backup set. GetVerifyParameterList reads a
 * throttle number and a logs-only flag from the restore point and queries current Exchange info.
 * It then matches each selected component by name against mailbox databases on Exchange 2010/2013,
 * or against storage groups otherwise. Components missing either database or log info are logged
 * and left out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using ReplayManager.Data.Model;
using ReplayManagerCommon.Utils;
using ReplayManagerVerifyLib.ComponentInfo;
using RMSExchange.Util;
using Galnoren.Common.Logging;

namespace RMSExchange.Util
{
    public class ExchangeVerificationSettings
    {
        #region Constructors
        public ExchangeVerificationSettings()
        {
            this.Verify = false;

            // Starting with an empty list keeps ComponentInfo non-null for callers of the
            // parameterless constructor.
            this.ComponentInfo = new List<VerificationComponentInfo>();
        }

        public ExchangeVerificationSettings(BackupSet backupSet, RestorePoint restorePoint)
            : this()
        {
            Logger.WriteLog("Enter Method");
            Logger.WriteLog("BackupSet.ExtensionOptions = '{0}'", backupSet.ExtensionOptions);
            // The backup set is reloaded by ID, so the Verify test and the later Save use the
            // stored record. The log line above still shows the options of the object that was
            // passed in.
            backupSet = BackupSet.GetBackupSet(backupSet.BackupSetID);

            if (string.IsNullOrEmpty(backupSet.ExtensionOptions) == false)
            {
                // This is a case-insensitive substring test, so options such as "verify=5" or
                // "Verify" both turn Verify on. Null or empty options leave it false.
                this.Verify = backupSet.ExtensionOptions.ToUpper().Contains("VERIFY".ToUpper());
            }
            Logger.WriteLog("Verify is now set to {0}", this.Verify);
            this.ComponentInfo = GetVerifyParameterList(backupSet, restorePoint);

            // A null list means Exchange info could not be loaded, and nothing is saved. An empty
            // list is still saved and writes an empty string to VerificationInfo.
            if (this.ComponentInfo != null)
            {
                backupSet.VerificationInfo = GetVerificationSerializationString(this.ComponentInfo);
                backupSet.Save();
            }
        }
        #endregion Constructors

        #region Methods
        /// <summary>
        /// Builds a structured list of all information required to verify Exchange
        /// databases (log and database files) and bundle that info into one imprinting
        /// chunk.
        /// </summary>
        private static List<VerificationComponentInfo> GetVerifyParameterList(BackupSet backupSet, RestorePoint restorePoint)
        {
            Logger.WriteLog("Entering Method");
            // Get Verification throttle value
            int throttleValue = 0;

            // The pattern is case-sensitive. For example, options "logsonly verify=20" give a
            // throttle of 20, while "VERIFY=20" leaves it at 0.
            Regex throttlePattern = new Regex("verify=(?<Value>\\d+)");

            // Null options are matched as an empty string, because Regex.Match throws on null.
            var throttleMatch = throttlePattern.Match(restorePoint.ExtensionOptions ?? string.Empty);
            if (throttleMatch.Success)
            {
                int parsedValue = 0;
                // A digit run too large for int makes TryParse fail, and the throttle then stays
                // 0.
                if (int.TryParse(throttleMatch.Groups["Value"].Value, out parsedValue))
                {
                    throttleValue = parsedValue;
                }
            }

            // Any list entry equal to LOGSONLY, ignoring case, sets logs-only mode for every
            // component built below.
            bool logsOnlyVerification = restorePoint.ExtensionOptionList.Any(
                option => string.Equals(option, "LOGSONLY", StringComparison.InvariantCultureIgnoreCase));

            Logger.WriteLog("Getting Verification Info: Throttle set to {0}", throttleValue);
            // Build the verification component info
            List<VerificationComponentInfo> componentInfo = new List<VerificationComponentInfo>();
            VolumeUtil localVolumeUtil = new VolumeUtil();

            // Without current Exchange info no paths can be resolved, so the method returns null
            // and the constructor skips saving.
            ExchangeInfo exchangeInfo = ExchangeInfo.InitExchangeInfo();
            if (exchangeInfo == null)
            {
                Logger.WriteEventError("Replay Manager was unable to get updated Exchange component info and is therefore unable to verify the backupset.");
                return null;
            }
            bool useLCR = false;
            //process the componentInfo on the replayPoint
            foreach (RestorePointComponentInfo rpci in restorePoint.SelectedComponents)
            {
                Logger.WriteLog("Looking for component: Name={0},\tDisplayName={1},\tServerInstance={2},\tCaption={3}",
                    rpci.Name, rpci.DisplayName, rpci.ServerInstance, rpci.Caption);
                // These are reset for each component, so a component that matches no name reaches
                // the "Unable to find" branch with 0 dbs and no log.
                List<ExchangeDbInfo> edbInfo = new List<ExchangeDbInfo>();
                ExchangeLogInfo eLogInfo = null;

                // On Exchange 2010/2013 each component is one database with its own logs. On older
                // versions it is a storage group whose single log set covers all its mailbox and
                // public stores.
                if (ExchangeInfo.IsExchange2010 || ExchangeInfo.IsExchange2013)
                {
                    foreach (MailboxStore exStore in exchangeInfo.MailboxDatabases)
                    {
                        // The name comparison is ordinal and case-sensitive.
                        if (string.Equals(rpci.Name, exStore.Name))
                        {
                            // GetAffectedVolumes is called on the matched store before its mount
                            // and volume serial properties are read below.
                            exchangeInfo.GetAffectedVolumes(exStore);

                            eLogInfo = new ExchangeLogInfo(exStore.LogFilePath, exStore.LogFilePrefix, exStore.LogFileMount, exStore.LogFileMountVolumeSN);
                            // A trailing backslash is appended to the log folder before the
                            // partition lookup, whereas database paths are passed unchanged.
                            eLogInfo.Extent = localVolumeUtil.GetPartitionOnDrive(string.Format(@"{0}\", exStore.LogFilePath));
                            Logger.WriteLogDebug("Path '{0}' on partition {1}", exStore.LogFilePath, eLogInfo.Extent);

                            ExchangeDbInfo eInfo;
                            if (useLCR && exStore.IsLCRSet)
                            {
                                eInfo = new ExchangeDbInfo(exStore.LcrDBPath, null, exStore.LcrDBMount, exStore.LcrDBMountVolumeSN);
                                eInfo.Extent = localVolumeUtil.GetPartitionOnDrive(exStore.LcrDBPath);
                                Logger.WriteLogDebug("(LCR) Path '{0}' on partition {1}", exStore.LcrDBPath, eInfo.Extent);
                            }
                            else
                            {
                                eInfo = new ExchangeDbInfo(exStore.DBPath, null, exStore.DBMount, exStore.DBMountVolumeSN);
                                eInfo.Extent = localVolumeUtil.GetPartitionOnDrive(exStore.DBPath);
                                Logger.WriteLogDebug("Path '{0}' on partition {1}", exStore.DBPath, eInfo.Extent);
                            }
                            edbInfo = new List<ExchangeDbInfo>(1);
                            edbInfo.Add(eInfo);
                            // Only the first database whose name matches is used.
                            break;
                        }
                    }
                }
                else
                {
                    foreach (ExchStorageGroupInfo esgInfo in exchangeInfo.StorageGroups)
                    {
                        if (string.Equals(rpci.Name, esgInfo.Name))
                        {
                            // The storage group is passed to GetAffectedVolumes before its log and
                            // store mount properties are read.
                            exchangeInfo.GetAffectedVolumes(esgInfo);

                            if (useLCR && esgInfo.IsLCRSet)
                            {
                                eLogInfo = new ExchangeLogInfo(esgInfo.LcrLogFilePath, esgInfo.LogFilePrefix, esgInfo.LcrLogFileMount, esgInfo.LcrLogFileMountVolumeSN);
                                eLogInfo.Extent = localVolumeUtil.GetPartitionOnDrive(string.Format(@"{0}\", esgInfo.LogFilePath));
                                Logger.WriteLogDebug("Path '{0}' on partition {1}", esgInfo.LogFilePath, eLogInfo.Extent);
                            }
                            else
                            {
                                eLogInfo = new ExchangeLogInfo(esgInfo.LogFilePath, esgInfo.LogFilePrefix, esgInfo.LogFileMount, esgInfo.LogFileMountVolumeSN);
                                eLogInfo.Extent = localVolumeUtil.GetPartitionOnDrive(string.Format(@"{0}\", esgInfo.LogFilePath));
                                Logger.WriteLogDebug("Path '{0}' on partition {1}", esgInfo.LogFilePath, eLogInfo.Extent);
                            }
                            
                            // Add the DBs
                            foreach (MailboxStore store in esgInfo.MailboxStoreList)
                            {
                                ExchangeDbInfo eInfo;
                                if (useLCR && esgInfo.IsLCRSet && store.IsLCRSet)
                                {
                                    eInfo = new ExchangeDbInfo(store.LcrDBPath, null, store.LcrDBMount, store.LcrDBMountVolumeSN);
                                    eInfo.Extent = localVolumeUtil.GetPartitionOnDrive(store.LcrDBPath);
                                    Logger.WriteLogDebug("(LCR) Path '{0}' on partition {1}", store.LcrDBPath, eInfo.Extent);
                                }
                                else
                                {
                                    eInfo = new ExchangeDbInfo(store.DBPath, null, store.DBMount, store.DBMountVolumeSN);
                                    eInfo.Extent = localVolumeUtil.GetPartitionOnDrive(store.DBPath);
                                    Logger.WriteLogDebug("Path '{0}' on partition {1}", store.DBPath, eInfo.Extent);
                                }

                                // Contains uses ExchangeDbInfo equality, so an entry equal to one
                                // already in the list, for example from another store, is added
                                // only once.
                                if (edbInfo.Contains(eInfo) == false)
                                {
                                    edbInfo.Add(eInfo);
                                }
                            }
                            // Add the Public Folders
                            foreach (MailboxStore store in esgInfo.PublicStoreList)
                            {
                                ExchangeDbInfo eInfo;
                                if (useLCR && esgInfo.IsLCRSet && store.IsLCRSet)
                                {
                                    eInfo = new ExchangeDbInfo(store.LcrDBPath, null, store.LcrDBMount, store.LcrDBMountVolumeSN);
                                    eInfo.Extent = localVolumeUtil.GetPartitionOnDrive(store.LcrDBPath);
                                    Logger.WriteLogDebug("(LCR) Path '{0}' on partition {1}", store.LcrDBPath, eInfo.Extent);
                                }
                                else
                                {
                                    eInfo = new ExchangeDbInfo(store.DBPath, null, store.DBMount, store.DBMountVolumeSN);
                                    eInfo.Extent = localVolumeUtil.GetPartitionOnDrive(store.DBPath);
                                    Logger.WriteLogDebug("Path '{0}' on partition {1}", store.DBPath, eInfo.Extent);
                                }

                                if (edbInfo.Contains(eInfo) == false)
                                {
                                    edbInfo.Add(eInfo);
                                }
                            }
                            // Only the first storage group whose name matches is processed.
                            break;
                        }
                    }
                }

                Logger.WriteLog("Found {0} dbs and {1} logs", edbInfo.Count, (eLogInfo == null) ? 0 : 1);
                // Both parts are required. For example, a storage group with log info but no
                // mailbox or public stores has a count of 0 and is skipped.
                if (edbInfo.Count > 0 && eLogInfo != null)
                {
                    componentInfo.Add(
                        new VerificationComponentInfo(edbInfo, eLogInfo, throttleValue, logsOnlyVerification) { ComponentName = rpci.Name });
                }
                else
                {
                    Logger.WriteLog("Unable to find component info for {0}", rpci.Name);
                }
            }

            return componentInfo;
        }

        /// <summary>
        /// Serializes the whole list with BinaryFormatter and returns the bytes as a hex string for
        /// the backup set's VerificationInfo.
        /// </summary>
        private static String GetVerificationSerializationString(IList<VerificationComponentInfo> componentInfo)
        {
            String retString;
            // An empty list gives String.Empty instead of a serialized empty collection.
            if (componentInfo.Count > 0)
            {

                using (MemoryStream memStream = new MemoryStream())
                {
                    BinaryFormatter binForm = new BinaryFormatter();
                    
                    binForm.Serialize(memStream, componentInfo);

                    // BitConverter.ToString gives uppercase hex pairs joined by hyphens. For
                    // example, bytes 0x00, 0x1A, 0xFF become "00-1A-FF", so n bytes give 3n-1
                    // characters.
                    retString = BitConverter.ToString(memStream.ToArray());

                    return retString;
                }
            }
            else
            {
                return String.Empty;
            }
        }
        #endregion Methods

        #region Properties

        /// <summary>
        /// Set only from the backup set's extension options in the second constructor; otherwise it
        /// stays false.
        /// </summary>
        public bool Verify { get; set; }
        /// <summary>
        /// Null after the second constructor if Exchange info could not be loaded.
        /// </summary>
        public IList<VerificationComponentInfo> ComponentInfo { get; protected set; }

        #endregion Properties

        #region Overrides

        public override string ToString()
        {
            return base.ToString();
        }

        #endregion
    }
}
