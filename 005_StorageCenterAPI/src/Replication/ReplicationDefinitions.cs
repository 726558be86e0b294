namespace StorageCenterAPI.Replication
{
    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum AsyncReplicationOperState
    {
    }

    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum ReplicationType
    {
    }
}
