namespace StorageCenterAPI.Volume
{
    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum HyperVolumeSwapRoleOperState
    {
    }

    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum PeerState
    {
    }

    /// <summary>
    /// Values are the integers the array stores for this attribute.
    /// </summary>
    public enum SnapshotType
    {
        DynamicWrite = 1,
        Pitc = 2,
        PitcView = 3,
        Replication = 4
    }
}
