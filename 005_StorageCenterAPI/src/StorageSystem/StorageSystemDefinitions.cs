namespace StorageCenterAPI.StorageSystem
{
    /// <summary>
    /// Values are the integers the array stores for this attribute.
    /// </summary>
    public enum HeapType
    {
        Invalid = 0
    }

    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum LeaderRole
    {
    }

    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum LockType
    {
    }

    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum OperationMode
    {
    }

    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum RemoteSystemAccessLevel
    {
    }
}
