using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using Galnoren.Common.Logging;

namespace RMSExchange.Util
{
    public partial class ExchangeInfo
    {
        /// <summary>
        /// Reads the mailbox databases (mailbox true) or public folder databases (false) of this
        /// server from the management shell with their mount status, files and volumes, and adds
        /// them to the database list. On 2007 each database is also added to its storage group.
        /// Public folder databases are skipped in hosting mode and on 2013, which has none.
        /// </summary>
        /// <param name="emsWrapper">Exchange PowerShell wrapper</param>
        /// <param name="mailbox">true for mailbox databases, false for public folder databases</param>
        private void GetDatabaseInfo(ExchangeManagementShellWrapper emsWrapper, bool mailbox)
        {
            if (!mailbox && (emsWrapper.IsHostingMode || IsExchange2013)) return;

            Command getDatabase = new Command(mailbox ? "Get-MailboxDatabase" : "Get-PublicFolderDatabase");
            getDatabase.Parameters.Add("Server", exchangeName);
            getDatabase.Parameters.Add("Status", true);
            PipelineReader<object> pipelineErrors;
            ICollection<PSObject> psObjectCollection = emsWrapper.PipelineInvoke(getDatabase, out pipelineErrors);
            foreach (object error in ReadErrors(pipelineErrors))
            {
                Logger.WriteLog("Error getting Exchange databases of '{0}'. {1}", exchangeName, error);
            }

            foreach (PSObject psDatabase in psObjectCollection)
            {
                MailboxStore store = new MailboxStore(mailbox ? "Mailbox" : "Public Folder");
                store.Name = emsWrapper.GetPSPropertyInfo(psDatabase, "Name");
                store.DBPath = emsWrapper.GetPSPropertyInfo(psDatabase, "EdbFilePath");
                store.LogFilePath = emsWrapper.GetPSPropertyInfo(psDatabase, "LogFolderPath");
                store.LogFilePrefix = emsWrapper.GetPSPropertyInfo(psDatabase, "LogFilePrefix");
                store.MountStatus = string.Compare(emsWrapper.GetPSPropertyInfo(psDatabase, "Mounted"), bool.TrueString, true) == 0;
                // A database listed for this server but active on another one is a copy (DAG).
                store.IsDatabaseCopy = (IsExchange2010 || IsExchange2013) && string.Compare(emsWrapper.GetPSPropertyInfo(psDatabase, "ServerName"), exchangeName, true) != 0;
                store.DBMount = volumeUtil.GetMountPoint(store.DBPath);
                store.DBMountVolumeSN = GetVolumeSerialNumber(store.DBMount);
                store.LogFileMount = volumeUtil.GetMountPoint(store.LogFilePath);
                store.LogFileMountVolumeSN = GetVolumeSerialNumber(store.LogFileMount);
                PSObject psObj = PSObject.AsPSObject(emsWrapper.GetPSPropertyObject(psDatabase, "Identity"));
                if (psObj != null)
                {
                    store.ExchDNName = emsWrapper.GetPSPropertyInfo(psObj, "DistinguishedName");
                }

                // On 2007 the database belongs to a storage group ("SERVER\Group"); its copy (LCR)
                // path is read when the group has a local copy.
                string storageGroupName = emsWrapper.GetPSPropertyInfo(psDatabase, "StorageGroup");
                storageGroupName = storageGroupName.Substring(storageGroupName.LastIndexOf('\\') + 1);
                foreach (ExchStorageGroupInfo storageGroup in storGroupInfo)
                {
                    if (storageGroupName.Length == 0 || string.Compare(storageGroup.Name, storageGroupName, true) != 0)
                        continue;

                    store.LogFilePath = storageGroup.LogFilePath;
                    store.LogFileMount = storageGroup.LogFileMount;
                    store.LogFileMountVolumeSN = storageGroup.LogFileMountVolumeSN;
                    store.LogFilePrefix = storageGroup.LogFilePrefix;
                    if (storageGroup.IsLCRSet)
                    {
                        store.LcrDBPath = emsWrapper.GetPSPropertyInfo(psDatabase, "CopyEdbFilePath");
                        store.LcrDBMount = volumeUtil.GetMountPoint(store.LcrDBPath);
                        store.LcrDBMountVolumeSN = GetVolumeSerialNumber(store.LcrDBMount);
                    }
                    if (mailbox)
                        storageGroup.MailboxStoreList.Add(store);
                    else
                        storageGroup.PublicStoreList.Add(store);
                }

                Logger.WriteLogDebug("Exchange database '{0}' at '{1}', mounted: {2}", store.Name, store.DBPath, store.MountStatus);
                databaseInfo.Add(store);
            }
        }
    }
}
