namespace StorageCenterAPI.Ports
{
    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum BusMode
    {
    }

    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum BusSpeed
    {
    }

    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum BusWidth
    {
    }

    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum ConnType
    {
    }

    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum FibreChannelPortSpeed
    {
    }

    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum FibreChannelRate
    {
    }

    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum PortRole
    {
    }

    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum QLA23xxBootConfigConnectionType
    {
    }

    /// <summary>
    /// Values are the integers the array stores for this attribute.
    /// </summary>
    public enum RMLocalPortDevType
    {
        FC = 1,
        ISCSI = 2,
        SAS = 3
    }

    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum RMLocalPortDeviceState
    {
    }

    /// <summary>
    /// Values are the integers the array stores for this attribute.
    /// </summary>
    public enum RMLocalPortNetwork
    {
        FE = 1
    }

    /// <summary>
    /// Values are the integers the array stores for this attribute.
    /// </summary>
    public enum RMLocalPortUsage
    {
        Primary = 1,
        Reserved = 2
    }

    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum RequiredNetwork
    {
    }

    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum TransportMode
    {
    }

    /// <summary>
    /// Values are the integers the array stores for this attribute.
    /// </summary>
    public enum iSCSIFlags
    {
        Unknown = 0
    }

    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum iSCSIMediaType
    {
    }

    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum iSCSIPortSpeed
    {
    }
}
