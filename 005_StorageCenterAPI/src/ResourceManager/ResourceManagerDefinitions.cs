namespace StorageCenterAPI.ResourceManager
{
    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum DiskCondition
    {
    }

    /// <summary>
    /// Values are the integers the array stores for this attribute.
    /// </summary>
    public enum InitState
    {
        Active = 1,
        Shutdown = 2
    }

    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum LocalPortCondition
    {
    }

    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum LocalPortDeviceState
    {
    }

    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum LocalPortDeviceType
    {
    }

    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum LocalPortNetwork
    {
    }

    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum LocalPortUsage
    {
    }

    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum UserStatus
    {
    }
}
