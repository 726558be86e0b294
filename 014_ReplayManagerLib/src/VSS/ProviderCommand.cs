/*
 * Carries volume lookups for a backup set across a remoting boundary. ProviderCommand is a
 * MarshalByRefObject: it wraps a backup set id in RemoteProviderCommandArgs and returns whatever
 * the handler attached to the static InvokeRemHost event produces. The serializable container
 * classes describe that answer. Each ProviderVolumeInfo pairs a snapshot id with original and view
 * volumes and an optional PITC record, whose app id string is split on '|' into a guid and a
 * serial number.
 */
using System.Collections.Generic;
using System;

namespace ReplayManagerLib.VSS
{
    /// <summary>
    /// Remoted interface to the VSS Provider
    /// </summary>
    public class ProviderCommand : MarshalByRefObject
    {
        /// <summary>
        /// The event is static, so one handler list serves every ProviderCommand instance; with
        /// several subscribers, the result comes from the last one invoked.
        /// </summary>
        public static event ProviderEventHandler InvokeRemHost;

        /// <summary>
        /// Determine which volumes in the backup set are available from the Recovery Manager VSS channel.
        /// </summary>
        /// <param name="backupSetID"></param>
        /// <returns></returns>
        public List<ProviderVolumeInfo> GetVolumesListBySnapshot(Guid backupSetID)
        {
            RemoteProviderCommandArgs argsProvider = new RemoteProviderCommandArgs(backupSetID);

            // With no subscriber the method returns null, not an empty list.
            if (InvokeRemHost != null)
                return InvokeRemHost(this, argsProvider);

            return null;
        }
    }
    #region Provider Command Container Classes
    [Serializable()]
    public class RemoteProviderCommandArgs : EventArgs
    {

        Guid argBackupSetID = Guid.Empty;

        /// <summary>
        /// Constructor
        /// </summary>
        public RemoteProviderCommandArgs(Guid backupSetID)
        {
            this.argBackupSetID = backupSetID;
        }

        /// <summary>
        /// Backup Set ID
        /// </summary>
        public Guid BackupSetID
        {
            get
            {
                return this.argBackupSetID;
            }
            set
            {
                this.argBackupSetID = value;
            }
        }
    }

    [Serializable()]
    public class ProviderVolume
    {
        string system = "";
        public string System
        {
            get
            {
                return system;
            }
            set
            {
                system = value;
            }
        }
        string serialNumber = "";
        public string SerialNumber
        {
            get
            {
                return serialNumber;
            }
            set
            {
                serialNumber = value;
            }
        }

        /// <summary>
        /// OptionalField lets data serialized without this field still load; the field is then
        /// null, because initializers do not run during deserialization.
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        string storageCenterSSN = string.Empty;

        public string StorageCenterSSN { get => storageCenterSSN; set => storageCenterSSN = value; }

        uint volumeID;

        public uint VolumeID
        {
            get { return volumeID; }
            set { volumeID = value; }
        }
    }

    [Serializable()]
    public class ProviderPitc
    {
        /// <summary>
        /// Copies History, Index and AppIdStr out of the PITC object once, at construction.
        /// </summary>
        public ProviderPitc(string system, string systemSSN, StorageCenterAPI.Virtualization.PITCObject pitc)
        {
            this.System = system;
            this.StorageCenterSSN = systemSSN;
            this.History = pitc.History;
            this.Index = pitc.Index;
            this.AppIdString = pitc.AppIdStr;
        }

        public string System { get; set; }

        public string StorageCenterSSN { get; set; }

        public uint History { get; set; }

        public uint Index { get; set; }

        public string AppIdString { get; set; }

        /// <summary>
        /// For example, "abc|123" gives abc and 123, text without '|' gives a single element, and
        /// null or empty text gives an empty list.
        /// </summary>
        private List<string> SplitAppId()
        {
            if(string.IsNullOrEmpty(AppIdString))
                return new List<string>();

            if (this.AppIdString.Contains("|"))
                return new List<string>(this.AppIdString.Split('|'));
            else
                return new List<string>(new string[] { this.AppIdString });
        }

        /// <summary>
        /// First field of the AppId is the guid
        /// </summary>
        /// <returns>Return the guid</returns>
        public string GetGuid()
        {
            List<string> appIdParts = this.SplitAppId();
            // SplitAppId never returns null; an empty list gives an empty string.
            if (appIdParts == null || appIdParts.Count == 0)
                return string.Empty;

            return appIdParts[0];
        }

        /// <summary>
        /// Second field of the AppId is the serialnumber
        /// </summary>
        /// <returns></returns>
        public string GetSerialNumber()
        {
            List<string> appIdParts = this.SplitAppId();
            // At least two parts are needed, so an app id of "abc" alone gives an empty serial
            // number.
            if (appIdParts == null || appIdParts.Count <= 1)
                return string.Empty;

            return appIdParts[1];
        }
    }

    [Serializable()]
    public class ProviderVolumeInfo
    {
        Guid snapshotID = Guid.Empty;
        ProviderVolume orig = new ProviderVolume();
        ProviderVolume view = new ProviderVolume();
        /// <summary>
        /// This field can be absent from serialized data, leaving it null; it is also null until
        /// assigned, unlike Orig and View, which start as empty volumes.
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        ProviderPitc snapshotPitc;

        public Guid SnapshotID
        {
            get
            {
                return snapshotID;
            }
            set
            {
                snapshotID = value;
            }
        }

        public ProviderVolume Orig
        {
            get
            {
                return orig;
            }
            set
            {
                orig = value;
            }
        }
        public ProviderVolume View
        {
            get
            {
                return view;
            }
            set
            {
                view = value;
            }
        }

        public ProviderPitc SnapshotPitc
        {
            get
            {
                return snapshotPitc;
            }
            set
            {
                snapshotPitc = value;
            }
        }
    }
    #endregion
}
