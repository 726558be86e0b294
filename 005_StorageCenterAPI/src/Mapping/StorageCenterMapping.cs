using System.Collections.Generic;
using System.Text;

namespace StorageCenterAPI.Mapping {
    /// <summary>
    /// Collects the volume, server and options for one mapping, then passes them to
    /// MappingProfileObject.Create. Volume and Server must be set before CreateMappings.
    /// </summary>
    public class StorageCenterMapping
    {
        //properties for the class
        private StorageCenterAPI.Volume.VolumeObject volume;
        private StorageCenterAPI.Server.MappingServerObject server;
        private StorageCenterAPI.StorageSystem.ControllerObject controller;
        private StorageCenter systemCom;
        private bool readOnly = false;
        /// <summary>
        /// -1 means no lun chosen, so the array assigns one.
        /// </summary>
        private int lun = -1;
        private bool nextAvailable = false;
        private int maxPaths = 0;
        private List<StorageCenterAPI.Server.MappingRemotePersonObject> rpersonList = new List<StorageCenterAPI.Server.MappingRemotePersonObject>();
        private LunPathManagementType lunPathManagement = LunPathManagementType.Invalid;
        private string errorString = string.Empty;
        private bool bootvolume = false;
        /// <summary>
        /// Unknown is not Invalid, so unless changed this value is always sent as
        /// TransportPreferred.
        /// </summary>
        private ProtocolTransportType transportType = ProtocolTransportType.Unknown;
        private VMConnectType vmConnect = VMConnectType.Invalid;

        //constructors
        /// <summary>
        /// Constuctor for a the mapping class. Creates a mapping to StorageCenter
        /// </summary>
        /// <param name="system">Storage Center Object</param>
        /// <param name="iVolume">Volume Object to create a mapping to</param>
        /// <param name="iServer">Server object to create a mapping to</param>
        public StorageCenterMapping(StorageCenter system, StorageCenterAPI.Volume.VolumeObject iVolume, 
            StorageCenterAPI.Server.MappingServerObject iServer)
        {
            volume = iVolume;
            server = iServer;
            this.systemCom = system;
        }

        //User-defined properties
        /// <summary>
        /// Get/Set The Active Controller to create mappings through
        /// </summary>
        public StorageCenterAPI.StorageSystem.ControllerObject Controller
        {
            get { return controller; }
            set { controller = value; }
        }

        public string ErrorString
        {
            get { return errorString; }
        }

        /// <summary>
        /// Boolean value, if true sets the next available lun in for creation, 
        /// is fale sets the lun in for creation.  
        /// </summary>
        public bool IsNextAvailable
        {
            get { return nextAvailable; }
            set { nextAvailable = value; }
        }

        /// <summary>
        /// Lun for creation
        /// </summary>
        public int Lun
        {
            get { return lun; }
            set { lun = value; }
        }
        
        public LunPathManagementType LunPathManagement {
            get { return lunPathManagement; }
            set { lunPathManagement = value; }
        }

        /// <summary>
        /// Maximum amount of paths a multipathed connection can have.  A value of zero or less means no
        /// max paths.
        /// </summary>
        public int MaxPaths
        {
            get { return maxPaths; }
            set { maxPaths = value; }
        }

        /// <summary>
        /// Boolean value if the mapping will allow read and write capabilities.  Here as true for only reads
        /// and false for read/write access.
        /// </summary>
        public bool ReadOnly
        {
            get { return readOnly; }
            set { readOnly = value; }
        }

        /// <summary>
        /// List of mapping remoteports that a mapping can form from
        /// This is a must when you have multiple access to the same hba and multiple
        /// mappings occur for different volumes
        /// </summary>
        public List<StorageCenterAPI.Server.MappingRemotePersonObject> RpersonList
        {
            get { return rpersonList; }
            set { rpersonList = value; }
        }

        /// <summary>
        /// Get and set the server object for the mapping
        /// </summary>
        public StorageCenterAPI.Server.MappingServerObject Server
        {
            get { return server; }
            set { server = value; }
        }

        public ProtocolTransportType TransportType
        {
            get { return transportType; }
            set { transportType = value; }
        }

        public VMConnectType VmConnect
        {
            get { return vmConnect; }
            set { vmConnect = value; }
        }

        /// <summary>
        /// Get and set the volume object for the mapping
        /// </summary>
        public StorageCenterAPI.Volume.VolumeObject Volume
        {
            get { return volume; }
            set { volume = value; }
        }

        /// <summary>
        /// Is this mapping for a bootvolume, this is an attribute and is needed when creating this mapping
        /// </summary>
        public bool Bootvolume
        {
            get { return bootvolume; }
            set { bootvolume = value; }
        }

        /// <summary>
        /// Determine the Controller Index of the Active Controller for a MappedVolume
        /// </summary>
        /// <param name="iSystemObj"></param>
        /// <param name="volume"></param>
        /// <returns>
        /// Controller Index of the Active Controller for a MappedVolume
        /// if zero, that means either this Storage Center is non-dual controller, OR broken system
        /// if negative, that means this function failed to determin at all
        /// </returns>
        public static int GetActiveController(StorageCenter iSystemObj, StorageCenterAPI.Volume.VolumeObject volume) {
            // Re-reads the volume by index so a stale ActiveController value isn't used.
            uint volIndex = volume.Index;
            volume = StorageCenterAPI.Volume.VolumeObject.Get(iSystemObj, volIndex);
            if (volume == null) { return -1; }
                
            uint activeController = volume.ActiveController;
            // Zero from the volume falls back to its snapshot history record; that record may
            // still give zero.
            if (activeController == 0) {
                StorageCenterAPI.Virtualization.HistoryObject historyObject = StorageCenterAPI.Virtualization.HistoryObject.Get(iSystemObj, volume.SnapshotHistoryIndex);
                if (historyObject == null) { return -1; }
                activeController = historyObject.ActiveController;
            }
            return (int)activeController;
        }
        
        /// <summary>
        /// Create Mappings based on properties entered(all class properties needed)
        /// </summary>
        /// <returns>MappingProfileObject of the created map</returns>
        public MappingProfileObject CreateMappings() {

            // ErrorString is reset on every call, and nothing in this method sets it again.
            errorString = "";
            StringBuilder sb = new StringBuilder();
            // rpersons keeps the order of RpersonList; an empty list sends no target limitation.
            uint[] rpersons = new uint[rpersonList.Count];
            int i = 0;
            foreach (StorageCenterAPI.Server.MappingRemotePersonObject rp in rpersonList) {
                if (sb.Length > 0) { sb.Append(", "); }
                rpersons[i++] = rp.Index;
                // The WWN list built here is not passed to Create.
                sb.Append(rp.PortWWN);
            }

            // A chosen controller is dropped when it differs from the volume's active one, so the
            // array picks instead. A result of 0 keeps the choice; -1 never matches and always
            // drops it.
            if (this.Controller != null) {
                int cAct = GetActiveController(systemCom, this.Volume);
                if (cAct != 0 && this.Controller.Index != cAct) {
                    //active controller is not what the user wanted, so set back to 
                    //auto select.
                    this.Controller = null;
                }
            }

            // The controller index is passed as the portGroup argument; 0 means no preference.
            uint cInd = this.Controller!=null?this.Controller.Index:0;
            // Uses the full Create overload, so mapToDownPorts is always false; a negative lun
            // sets LUNAssignment to Any whatever IsNextAvailable holds.
            return MappingProfileObject.Create(systemCom, this.Volume.Index, this.Server.Index, 
                cInd, this.lun, rpersons, this.readOnly, 
                this.bootvolume, this.maxPaths, this.transportType, this.vmConnect, this.lunPathManagement, this.nextAvailable);
        }
    }

}
