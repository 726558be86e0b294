using System;
using System.Collections.Generic;
using System.Text;
using ReplayManagerLib.Communication;
using System.Collections;
using Galnoren.Common.Logging;
using ReplayManagerCommon.Common;
using StorageCenterAPI.Server;

namespace ReplayManagerProvider.Utils
{
	/// <summary>
	/// Utility Class for connection utilites
	/// </summary>
	public static class StorageConnections
	{
		#region "COnnect"
		/// <summary>
		/// Connect to the SNapshot Info
		/// </summary>
		/// <param name="snapshotInfo">SNapshotInfo containing ssn and system IP 
		/// information</param>
		/// <returns>StorageCenterAPI.StorageCenter; null if unable to connect
		/// </returns>
		public static StorageCenterAPI.StorageCenter Connect(SnapshotInfo snapshotInfo)
		{
			//Get our connection.
			StorageCenterAPI.StorageCenter sc = StorageConnections.GetStorageCenter(snapshotInfo);
			// On a failed first attempt, settings are reloaded and the lookup is tried exactly
			// once more.
			if (sc == null)
			{
				Logger.WriteLog("Reloading settings and trying again.");
				XmlConfig.Refresh();
				sc = StorageConnections.GetStorageCenter(snapshotInfo);
			}
			return sc;
		}

		/// <summary>
		/// Connect to a Storage Center by host or serial number
		/// </summary>
		/// <param name="hostOrSerial">Host address or serial number of the
		/// Storage Center</param>
		/// <returns>StorageCenterAPI.StorageCenter; null if unable to connect
		/// </returns>
		public static StorageCenterAPI.StorageCenter Connect(string hostOrSerial)
		{
			//Get our connection.
			StorageCenterAPI.StorageCenter sc = StorageConnections.GetStorageCenter(hostOrSerial);
			// Same single retry after a settings refresh as the SnapshotInfo overload.
			if (sc == null)
			{
				Logger.WriteLog("Reloading settings and trying again.");
				XmlConfig.Refresh();
				sc = StorageConnections.GetStorageCenter(hostOrSerial);
			}
			return sc;
		}
		#endregion

		#region "HelperMethods"
		/// <summary>
		/// Gets the Storage CEnter
		/// </summary>
		/// <param name="hostOrSerial">Host address or serial number to search for</param>
		/// <returns></returns>
		private static StorageCenterAPI.StorageCenter GetStorageCenter(string hostOrSerial)
		{
			// Get our connection.
			StorageCenterAPI.StorageCenter sc = ConnectionHandler.ConnectToSC(hostOrSerial);
			// Tries ConnectToSC first and falls back to Connect with the same value.
			if (sc == null)
			{
				sc = ConnectionHandler.Connect(hostOrSerial);
			}

			return sc;
		}

			/// <summary>
		/// Gets the Storage CEnter
		/// </summary>
		/// <param name="snapshotInfo">SAP Info to search for</param>
		/// <returns></returns>
		private static StorageCenterAPI.StorageCenter GetStorageCenter(SnapshotInfo snapshotInfo)
		{
			// Get our connection.
			StorageCenterAPI.StorageCenter sc = ConnectionHandler.Connect(snapshotInfo[SnapshotInfo.INFO_SSN]);
			// Tries the serial number from the SSN definition first, then falls back to the system
			// IP; a missing SSN key passes an empty string.
			if (sc == null)
			{
				sc = ConnectionHandler.ConnectToSC(snapshotInfo.SystemIP);
			}

			return sc;
		}
		#endregion
	}
    /// <summary>
    /// Per-snapshot state: the array connection, volumes, point-in-time objects, server WWNs, and a
    /// lazily reserved device identity.
    /// </summary>
    public class SnapshotInfo
    {
        #region "VARS"
        private String systemIp = "0.0.0.0";
        private String origLunSSN = "";
        private static readonly String emptyAddress = "0.0.0.0";
        private Guid snapLunId = Guid.Empty;

        private bool prepared = false;
        private bool viewMapped = false;
        private StorageCenterAPI.Volume.VolumeObject volume = null;
        private StorageCenterAPI.Virtualization.PITCObject pitcNew = null;
        private StorageCenterAPI.Virtualization.PITCObject pitcSnap = null;
        private StorageCenterAPI.Volume.VolumeObject volumeNew = null;
        private StorageCenterAPI.StorageCenter sysConn = null;
        private StorageCenterAPI.SCSI.SCSIVolumeObject scsiVolume = null;

        private StorageCenterAPI.Volume.VolumeGlobalObject reservedVolumeGlobalObject = null;
        
        private string producRev = "0303";

        private Hashtable operDefin = new Hashtable();

        private List<CommonServerWWNObject> serverWWNames = new List<CommonServerWWNObject>();
        /// <summary>
        /// Keyed by the trimmed, lower-cased port WWN so that duplicate WWNs are added only once.
        /// </summary>
        private Dictionary<string, CommonServerWWNObject> serverWWNamesHash = new Dictionary<string, CommonServerWWNObject>();
        #endregion

        #region "PROPERTY"
        /// <summary>
        /// Server WWNs
        /// </summary>
        public List<CommonServerWWNObject> ServerWWNames
        {
            get { return serverWWNames; }
            // A non-null list is merged into the existing entries rather than replacing them;
            // assigning null clears both collections.
            set {
                if (value != null)
                {
                    foreach (CommonServerWWNObject serverWWName in value)
                    {
                        // A null PortWWN would throw here and stop the merge partway through.
                        string hashValue = serverWWName.PortWWN.Trim().ToLower();
                        if (!serverWWNamesHash.ContainsKey(hashValue))
                        {
                            serverWWNamesHash.Add(hashValue, serverWWName);
                            serverWWNames.Add(serverWWName);
                        }

                    }
                }
                else
                {
                    serverWWNames.Clear();
                    serverWWNamesHash.Clear();
                }
            }
        }

        /// <summary>
        /// Connection to the array
        /// </summary>
        public StorageCenterAPI.StorageCenter Connection
        {
            get { return sysConn; }
            set { sysConn = value; }
        }
        /// <summary>
		/// SSN of the Original Lun
		/// </summary>
		public String OriginalLunSSN
        {
            get { return origLunSSN; }
            set { origLunSSN = value; }
        }

		/// <summary>
		/// ID of the Snap VSS Lun
		/// </summary>
		public Guid SnapshotLunID
		{
			get { return snapLunId; }
			set { snapLunId = value; }
		}

        /// <summary>
        /// IP Address of the system
        /// </summary>
        public String SystemIP
        {
            get { return systemIp; }
            set { systemIp = value; }
        }

        /// <summary>
        /// Has PrepareForSnapshot been called by VSS
        /// </summary>
        public bool Prepared
        {
            get { return prepared; }
            set { prepared = value; }
        }
        /// <summary>
        /// Has the snapshot vol been mapped to view volume
        /// </summary>
        public bool ViewVolumeMapped
        {
            get { return viewMapped; }
            set { viewMapped = value; }
        }

        /// <summary>
        /// Product Revision
        /// </summary>
        public string ProductRev
        {
            get { return producRev; }
            // Assigning null throws because of Trim.
            set { producRev = value.Trim(); }
        }

        /// <summary>
        /// Selected Volume
        /// </summary>
        public StorageCenterAPI.Volume.VolumeObject Volume
        {
            get { return volume; }
            set { volume = value; }
        }

        /// <summary>
        /// Selected Volume
        /// </summary>
        public StorageCenterAPI.Volume.VolumeObject VolumeNew
        {
            get { return volumeNew; }
            set { volumeNew = value; }
        }

        /// <summary>
        /// Selected PItc 
        /// </summary>
        public StorageCenterAPI.Virtualization.PITCObject PitcNew
        {
            get { return pitcNew; }
            set { pitcNew = value; }
        }

        /// <summary>
        /// Selected PItc 
        /// </summary>
        public StorageCenterAPI.Virtualization.PITCObject PitcSnapshot
        {
            get { return pitcSnap; }
            set { pitcSnap = value; }
        }

        /// <summary>
        /// Selected Volume
        /// </summary>
        public StorageCenterAPI.SCSI.SCSIVolumeObject SCSIVolume
        {
            get { return scsiVolume; }
            set { scsiVolume = value; }
        }

        public StorageCenterAPI.Volume.PitcVolumeRuleGroupObject VolumeRuleGroup { get; set; }

        /// <summary>
        /// Reservation is attempted at most once; later calls return the cached outcome, including
        /// a cached failure.
        /// </summary>
        public bool TryReserveVPD()
        {
            if (!hasReservedVPD.HasValue)
            {
                try
                {
                    // The SSN must parse as a decimal integer, since it is later formatted as the
                    // high half of the serial number.
                    if (!int.TryParse(this[SnapshotInfo.INFO_SSN], System.Globalization.NumberStyles.Integer, null, out vpdSysId))
                    {
                        Logger.WriteLog("Unable to get and/or parse INFO_SSN for vpdSysId");
                        hasReservedVPD = false;
                    }
                    else
                    {
                        reservedVolumeGlobalObject = StorageCenterAPI.Volume.VolumeGlobalObject.GetSCSIVPD(sysConn);
                        // A device ID of zero counts as no reservation.
                        if (reservedVolumeGlobalObject == null || reservedVolumeGlobalObject.SCSIVPDDeviceID == 0)
                        {
                            hasReservedVPD = false;
                        }
                        else
                        {
                            hasReservedVPD = true;
                        }
                    }
                }
                catch (Exception exc)
                {
                    hasReservedVPD = false;
                    Logger.WriteLog("Error while reserving a VPD on SC {0}: {1}", SystemIP, exc);
                }
            }

            return HasReservedVPD;
        }

        private bool? hasReservedVPD = null;
        /// <summary>
        /// Reports false until TryReserveVPD has run and succeeded.
        /// </summary>
        public bool HasReservedVPD { get { return hasReservedVPD.HasValue ? hasReservedVPD.Value : false; } }

        public uint SCSIVPDDeviceID
        {
            get
            {
                // Returns 0 unless a reservation succeeded, matching the zero that marks failure.
                if (hasReservedVPD.HasValue && hasReservedVPD.Value && reservedVolumeGlobalObject != null)
                {
                    return reservedVolumeGlobalObject.SCSIVPDDeviceID;
                }
                return 0;
            }
        }
        private int vpdSysId;
        public int VpdSysId { get { return vpdSysId; } }

        public string GetFullReservedSerialNumber()
        {
            if(HasReservedVPD)
            {
                // Both parts are padded to 8 hex digits and lower-cased, e.g. SSN 101 with device
                // ID 42 gives "00000065-0000002a".
                return string.Format("{0}-{1}", vpdSysId.ToString("X8"), SCSIVPDDeviceID.ToString("X8")).ToLower();
            }
            return null;
        }
        #endregion

        #region "PropertyAccessors"

        /// <summary>
        /// Accessor for the operation definitions
        /// </summary>
        /// <param name="defName"></param>
        /// <returns></returns>
        public String this[String defName]
        {
            get
            {
                // A missing key returns an empty string rather than null, so callers cannot tell a
                // missing key from an empty value.
                if (operDefin.ContainsKey(defName))
                {
                    return (String)operDefin[defName];
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Empty Address value
        /// </summary>
        public static String EmptyAddress
        {
            get { return emptyAddress; }
        }
        #endregion

		#region "String Constants"
		/// <summary>
		/// Key indicating the SSN
		/// </summary>
		public static readonly String INFO_SSN = "SSN";
		/// <summary>
		/// Key indicating the Original VOL
		/// </summary>
		public static readonly String INFO_VOL = "VOL";
		/// <summary>
		/// Key indicating the SCSI Page 83 CID
		/// </summary>
		public static readonly String INFO_CID = "CID";
		/// <summary>
		/// Key indicating the Controller Management IP Address
		/// </summary>
		public static readonly String INFO_MIP = "MIP";
		/// <summary>
		/// The Current Volume Name
		/// </summary>
		public static readonly String INFO_VOLNAME = "VolName";
		/// <summary>
		/// Key indicating IP Address of Controller1 (Circa 3.3)
		/// </summary>
		public static readonly String INFO_ETH0IP = "ETH0IP";
		/// <summary>
		/// Name of System
		/// </summary>
		public static readonly String INFO_SYSNAME = "SysName";
		#endregion

		#region "Static Utilites"
		/// <summary>
		/// Utility Function to convert a number into an IP dotted address.
		/// </summary>
		/// <param name="ipAddress">The Number to convert into an IP</param>
		/// <returns>The IP Address or 0.0.0.0 if it fails</returns>
		public static String ConvertToIP(String ipAddress)
		{
			try
			{
				byte[] addrBytes = System.BitConverter.GetBytes(
					(UInt32)System.Net.IPAddress.NetworkToHostOrder(
					Int32.Parse(ipAddress, System.Globalization.NumberStyles.HexNumber)));
				return addrBytes[0] + "." + addrBytes[1] + "." + addrBytes[2] + "." + addrBytes[3];
			}
			catch (Exception)
			{
				// Any parse failure, including null input, yields 0.0.0.0.
				return emptyAddress;
			}
		}
		#endregion

		#region "Public Utilites"
		/// <summary>
		/// Adds a series of operational definitions.
		/// </summary>
		/// <param name="operDefinition">Definition indicating K,V parameters.</param>
		public void AddOperDefiniton(String operDefinition)
		{
			// Input is pipe-separated "key:value" pairs, e.g. "SSN:101|VOL:5"; a null argument
			// throws before the try block.
			String[] oper = operDefinition.Split('|');
			try
			{
				foreach (String o in oper)
				{
					String[] kvPair = o.Split(':');
					// The first value for a key wins, and later duplicates are ignored.
					if (!operDefin.ContainsKey(kvPair[0]))
					{
						// A pair without a colon throws here, so pairs after it are skipped while
						// pairs before it stay added. Trailing NUL characters are stripped from
						// values.
						operDefin.Add(kvPair[0], kvPair[1].TrimEnd("\0".ToCharArray()));
					}
				}

			}
			catch (Exception e)
			{
				Logger.WriteLog("Exception thrown adding oper definition: \r\n{0}", e.ToString());
			}
		}
		#endregion
	}
}
