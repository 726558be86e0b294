/*
 * Four cmdlets manage the Storage Center connection entries stored on the service host, keyed by
 * system serial number. Add creates an entry from host name, user name, password and an optional
 * server definition. Get lists all entries, only discovered ones, or a single one by serial
 * number. Remove deletes by serial number, and Set overlays only the supplied fields on a fetched
 * entry and saves it. Remove writes a boolean; the others write StorageCenterSettings views of the
 * entries they touched.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Security;
using ReplayManagerAPI;
using ReplayManagerAPI.Server;
using ReplayManagerCommon.Utils;
using ReplayManagerPSSnapin.Objects;

namespace ReplayManagerPSSnapin.Commands.Service
{
    [Cmdlet("Add", "RMSystemSettings")]
    internal class SystemSettingsAdd : CommandBase
    {
        /// <summary>
        /// Pipeline form of Add: binding an object copies its host name, user name and display name
        /// into the plain properties. Both parameter sets therefore end up using the same three
        /// properties.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = true, HelpMessage = "The Storage Center information to add.", ParameterSetName = "Object")]
        public StorageCenterSettings RMSystemSettings
        {
            get
            {
                // Each read builds a fresh object from the current property values and sets only
                // these three properties.
                return new StorageCenterSettings()
                {
                    DisplayName = DisplayName,
                    UserName = UserName,
                    HostName = HostName
                };
            }
            set
            {
                HostName = value.HostName;
                UserName = value.UserName;
                DisplayName = value.DisplayName;
            }
        }

        [Parameter(Mandatory = true, HelpMessage = "The IP address or host name of the Storage Center.", ParameterSetName = "Props")]
        public string HostName { get; set; }

        [Parameter(Mandatory = true, HelpMessage = "The user name of the account to connect to the Storage Center.", ParameterSetName = "Props")]
        public string UserName { get; set; }

        /// <summary>
        /// Belongs to no parameter set, so it is mandatory in both. The object form copies no
        /// password.
        /// </summary>
        [Parameter(Mandatory = true, HelpMessage = "The password for the Storage Center connection.")]
        public SecureString Password { private get; set; }

        [Parameter(HelpMessage = "The name of the server definition for this Replay Manager server.")]
        public string ServerName { get; set; }

        [Parameter(HelpMessage = "The index of the server definition for this Replay Manager server.")]
        public uint ServerIndex { get; set; }

        [Parameter(HelpMessage = "The object representing the server definition for this Replay Manager server.")]
        public ServerDefinition RMServerDefinition { get; set; }

        [Parameter(HelpMessage = "The display name for this connection.")]
        public string DisplayName { get; set; }

        protected override void ProcessRecordInternal()
        {
            // A supplied server definition overrides any ServerName and ServerIndex given
            // separately. Without either, the name stays null and the index 0 when the
            // RMStorageCenterServer is built.
            if (RMServerDefinition != null)
            {
                ServerIndex = RMServerDefinition.Index;
                ServerName = RMServerDefinition.Name;
            }

            // The password is converted from SecureString to plain text only for this call. A null
            // result from Create means the add failed, and the API's last error is reported.
            RMStorageCenter addedStorageCenter = RMStorageCenter.Create(rmHost, HostName, UserName, SecUtil.SecureStringToString(Password), DisplayName, new RMStorageCenterServer(ServerName, ServerIndex));
            if (addedStorageCenter == null)
            {
                WriteErrorMessage("CreateFailure", ErrorCategory.InvalidResult, HostName, "Error adding Storage Center definition. {0}", ReplayManagerObject.ErrorMessage);
                return;
            }

            StorageCenterSettings addedStorageSettings = new StorageCenterSettings(addedStorageCenter);
            WriteObject(addedStorageSettings);
        }
    }

    [Cmdlet("Get", "RMSystemSettings")]
    internal class SystemSettingsGet : CommandBase
    {
        /// <summary>
        /// Uses the same flag pattern as the other cmdlets: filterSystemSN records that -SystemSN
        /// was bound, so serial number 0 can still be requested.
        /// </summary>
        private uint systemSN;
        private bool getDiscovered;
        private bool filterSystemSN;

        [Parameter(HelpMessage = "System serial number to get.")]
        public uint SystemSN
        {
            get { return systemSN; }
            set { systemSN = value; filterSystemSN = true; }
        }

        [Parameter(HelpMessage = "Get only discovered systems.", ParameterSetName = "Discovered")]
        public SwitchParameter Discovered
        {
            get { return new SwitchParameter(getDiscovered); }
            set { getDiscovered = value; }
        }

        protected override void ProcessRecordInternal()
        {
            List<StorageCenterSettings> scSettings = new List<StorageCenterSettings>();

            // A serial-number filter takes precedence over -Discovered. A missing system becomes
            // an ObjectNotFound error, and no list is written.
            if (filterSystemSN)
            {
                RMStorageCenter storageCenter = RMStorageCenter.Get(rmHost, systemSN);
                if (storageCenter == null)
                {
                    WriteErrorMessage("NotFound", ErrorCategory.ObjectNotFound, systemSN, "Failed to retrieve Storage Center {0}. {1}", systemSN, ReplayManagerObject.ErrorMessage);
                    return;
                }

                StorageCenterSettings sc = new StorageCenterSettings(storageCenter);
                scSettings.Add(sc);
            }
            else
            {
                List<RMStorageCenter> storageCenters;
                // Discovered systems come from a separate bulk call; otherwise all configured
                // entries are listed.
                if (getDiscovered)
                {
                    storageCenters = RMStorageCenter.GetBulkDiscovered(rmHost);
                }
                else
                {
                    storageCenters = RMStorageCenter.GetBulk(rmHost);
                }

                foreach (RMStorageCenter storageCenter in storageCenters)
                {
                    StorageCenterSettings sc = new StorageCenterSettings(storageCenter);
                    scSettings.Add(sc);
                }
            }

            // Results are enumerated, so each StorageCenterSettings is written separately, and an
            // empty list writes nothing.
            WriteObject(scSettings, true);
        }
    }

    [Cmdlet("Remove", "RMSystemSettings", DefaultParameterSetName = "SN")]
    internal class SystemSettingsRemove : CommandBase
    {
        /// <summary>
        /// The object form of Remove keeps the piped settings and copies their serial number into
        /// SystemSN, so processing only ever uses SystemSN.
        /// </summary>
        private StorageCenterSettings scSettings;

        [Parameter(HelpMessage = "The serial number of the Storage Center.", ParameterSetName = "SN", Mandatory = true, Position = 1)]
        public uint SystemSN { get; set; }

        [Parameter(HelpMessage = "The Storage Center settings to modify.", Mandatory = true, Position = 1, ParameterSetName = "Object", ValueFromPipeline = true)]
        public StorageCenterSettings RMSystemSetting
        {
            get { return scSettings; }
            set
            {
                scSettings = value;
                if (value != null) SystemSN = value.SystemSN;
            }
        }

        protected override void ProcessRecordInternal()
        {
            // If no entry exists for the serial number, nothing is deleted and true is still
            // written. False is written only when an existing entry fails to delete.
            RMStorageCenter storageCenter = RMStorageCenter.Get(rmHost, SystemSN);
            if (storageCenter != null)
            {
                if (!storageCenter.Delete(rmHost))
                {
                    WriteErrorMessage("DeleteError", ErrorCategory.InvalidResult, storageCenter.FriendlyName, "Error deleting the Storage Center entry. {0}", ReplayManagerObject.ErrorMessage);
                    WriteObject(false);
                    return;
                }
            }

            WriteObject(true);
        }
    }

    [Cmdlet("Set", "RMSystemSettings", DefaultParameterSetName = "SerialNumber")]
    internal class SystemSettingsSet : CommandBase
    {
        /// <summary>
        /// systemSN identifies the entry to change. Each new... field holds a supplied value and
        /// its set... flag records that the parameter was bound, so only supplied fields overwrite
        /// the stored entry.
        /// </summary>
        private uint systemSN;
        private string newHostName;
        private string newDisplayName;
        private string newUserName;
        private SecureString newPassword;
        private string newServerName;
        private uint newServerIndex;
        private StorageCenterSettings scSettings;
        private ServerDefinition serverDefinition;
        private bool filterSerialNumber;
        private bool setHostName;
        private bool setDisplayName;
        private bool setUserName;
        private bool setPassword;
        private bool setServerName;
        private bool setServerIndex;

        [Parameter(HelpMessage = "The system serial number to update.", Mandatory = true, Position = 1, ParameterSetName = "SerialNumber")]
        public uint SystemSN { set { systemSN = value; filterSerialNumber = true; } }

        [Parameter(HelpMessage = "The new host name or IP address to set.")]
        public string HostName { set { newHostName = value; setHostName = true; } }

        [Parameter(HelpMessage = "The new display name to set.")]
        public string DisplayName { set { newDisplayName = value; setDisplayName = true; } }

        [Parameter(HelpMessage = "The new user name to set.")]
        public string UserName { set { newUserName = value; setUserName = true; } }

        [Parameter(HelpMessage = "The new password to set.")]
        public SecureString Password { set { newPassword = value; setPassword = true; } }

        [Parameter(HelpMessage = "The new server name to set.")]
        public string ServerName { set { newServerName = value; setServerName = true; } }

        [Parameter(HelpMessage = "The new server index to set.")]
        public uint ServerIndex { set { newServerIndex = value; setServerIndex = true; } }

        /// <summary>
        /// Setting a server definition goes through the ServerIndex and ServerName setters, so both
        /// values and their flags are set together. A null value leaves them untouched.
        /// </summary>
        [Parameter(HelpMessage = "The new object representing the server definition for this Replay Manager server to set.  This sets both the index and the name.", ValueFromPipeline = true)]
        public ServerDefinition ServerDefinition
        {
            get { return serverDefinition; }
            set
            {
                serverDefinition = value;
                if (value != null)
                {
                    ServerIndex = value.Index;
                    ServerName = value.Name;
                }
            }
        }

        /// <summary>
        /// The object form copies the piped settings' serial number and marks the entry as
        /// identified, with the same effect as -SystemSN.
        /// </summary>
        [Parameter(HelpMessage = "The Storage Center settings to modify.", Mandatory = true, Position = 1, ParameterSetName = "Object", ValueFromPipeline = true)]
        public StorageCenterSettings RMSystemSetting
        {
            get { return scSettings; }
            set
            {
                scSettings = value;
                if (value != null)
                {
                    systemSN = value.SystemSN;
                    filterSerialNumber = true;
                }
            }
        }

        protected override void ProcessRecordInternal()
        {
            // Without a serial number from either parameter there is no entry to look up, so the
            // cmdlet stops with an argument error.
            if (!filterSerialNumber)
            {
                WriteErrorMessage("InvalidParameters", ErrorCategory.InvalidArgument, null, "Must specify SerialNumber or RMSystemSettings to identify which Storage Center connection settings to modify.");
                return;
            }

            RMStorageCenter storageCenter = RMStorageCenter.Get(rmHost, systemSN);
            if (storageCenter == null)
            {
                WriteErrorMessage("NotFound", ErrorCategory.ObjectNotFound, systemSN, "Failed to retrieve Storage Center {0}. {1}", systemSN, ReplayManagerObject.ErrorMessage);
                return;
            }

            // Only bound fields are changed; the others keep the values read from the host. The
            // password is converted to plain text only when a new one was supplied.
            if (setDisplayName) storageCenter.FriendlyName = newDisplayName;
            if (setHostName) storageCenter.HostName = newHostName;
            if (setUserName) storageCenter.UserName = newUserName;
            if (setServerName) storageCenter.ServerName = newServerName;
            if (setServerIndex) storageCenter.ServerIndex = newServerIndex;
            if (setPassword) storageCenter.Password = SecUtil.SecureStringToString(newPassword);

            // On a failed save the entry is read again, so the written settings show what the host
            // still holds, not the attempted changes.
            if (!storageCenter.ModifyObject(rmHost))
            {
                WriteErrorMessage("SettingsResultError", ErrorCategory.InvalidResult, null, "Error updating Storage Center settings. {0}", ReplayManagerObject.ErrorMessage);
                storageCenter = RMStorageCenter.Get(rmHost, systemSN);
            }

            StorageCenterSettings scS = new StorageCenterSettings(storageCenter);
            WriteObject(scS);
        }
    }
}
