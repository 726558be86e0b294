/*
 * Integer codes shared across the API for admin and operational status, transport type, subsystem,
 * and the IPC application, connection, destination, device and operational states.
 */
namespace StorageCenterAPI
{
    /// <summary>
    /// Invalid is 0, which is also the default of an unset field of this enum.
    /// </summary>
    public enum AdminStatus
    {
        Invalid = 0,
        Enable = 1,
        Disable = 2,
        Testing = 3,
        MarkedForDelete = 4
    }

    public enum OperStatus
    {
        Invalid = 0,
        Up = 1,
        Down = 2
    }

    public enum ProtocolTransportType
    {
        Invalid = 0,
        Unknown = 1,
        FibreChannel = 2,
        iSCSI = 3,
        SAS = 4,
        SASInternal = 5,
        Sim = 6,
        Proxy = 7
    }

    /// <summary>
    /// The numbers are not contiguous: 30, 42, 46, 50, 51, 53, 65 and 69 to 78 have no name.
    /// Casting an unlisted integer yields an unnamed value rather than an error.
    /// </summary>
    public enum Subsystem
    {
        Invalid = 0,
        eCos = 1,
        Utility = 2,
        Event = 3,
        UnitTest = 4,
        Platform = 5,
        System = 6,
        IOCommon = 7,
        FCPTransport = 8,
        ISCSITransport = 9,
        SCSITarget = 10,
        SCSIInitiator = 11,
        JBOD_Manager = 12,
        DiskManager = 13,
        RAID = 14,
        Virtualization = 15,
        CopyMirrorSwap = 16,
        Cache = 17,
        Snapshot = 18,
        ConfigAccess = 19,
        ConfigStore = 20,
        NET = 21,
        MC = 22,
        MCServer = 23,
        MCUser = 24,
        MCLicense = 25,
        MCTransaction = 26,
        MCSchedule = 27,
        SNMP = 28,
        FaultManager = 29,
        AdapterControl = 31,
        MCDataXML = 32,
        MCStats = 33,
        IPC = 34,
        XOR = 35,
        MCUpgrade = 36,
        ResourceManager = 37,
        BPManager = 38,
        MCSRM = 39,
        MCLogfilter = 40,
        Question = 41,
        IOTest = 43,
        SIMDisk = 44,
        SCSISim = 45,
        QLA23XX = 47,
        QLA40XX = 48,
        LSIPSCSI = 49,
        CHA = 52,
        Replication = 54,
        LSIMPT = 55,
        PScsiTransport = 56,
        MCPolicy = 57,
        MCAlertp = 58,
        MCACL = 59,
        MCError = 60,
        MCPhHome = 61,
        MCMemtest = 62,
        MCVersUpgr = 63,
        ISCSIDriver = 64,
        IPCTestApp = 66,
        ISNS = 67,
        QLA24XX = 68,
        HyperVolume = 79
    }

    public enum IPCApp
    {
        Reserved = 0,
        FMLeader = 1,
        Cache = 2,
        ReplCtrl = 3,
        FMPeer = 4,
        Heartbeat = 5,
        KillService = 6,
        LeaderSelect = 7,
        CA = 8,
        Event = 9,
        Upgrade = 10,
        RMLeader = 11,
        RMPeer = 12,
        Join = 13,
        Test = 14,
        LogFilter = 15,
        FreeList = 16,
        RAIDReqOrdering = 17,
        MCVersionUpgrade = 18
    }

    /// <summary>
    /// Disconnect is 0, so a default value reads as disconnected.
    /// </summary>
    public enum IPCConnectionState
    {
        Disconnect = 0,
        Pending = 1,
        Connected = 2
    }

    public enum IPCDestinationState
    {
        Idle = 0,
        ConnectPending = 1,
        Recovery = 2,
        Resync = 3,
        DataXferReady = 4,
        Failed = 5,
        Unknown = 6
    }

    /// <summary>
    /// Ethernet is 0, so an unset device type reads as Ethernet.
    /// </summary>
    public enum IPCDeviceType
    {
        Ethernet = 0,
        SCSI = 1,
        Loopback = 2
    }

    /// <summary>
    /// Values start at 300, so 0 has no name and a default IPCOperState is unnamed.
    /// </summary>
    public enum IPCOperState
    {
        Up = 300,
        Down = 301,
        Disabled = 302,
        Initing = 303
    }

    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum RAIDLevel
    {
    }

    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum TransportPurpose
    {
    }
}
