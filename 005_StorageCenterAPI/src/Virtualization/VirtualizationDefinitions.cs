namespace StorageCenterAPI.Virtualization
{
    /// <summary>
    /// One bit per storage tier (High, Med, Low) and RAID type (10, 5-5, 5-9), combined as masks.
    /// </summary>
    [System.Flags]
    public enum ClassMask
    {
        High_Ten = 0x001,
        High_Five_Five = 0x002,
        High_Five_Nine = 0x004,
        Med_Ten = 0x008,
        Med_Five_Five = 0x010,
        Med_Five_Nine = 0x020,
        Low_Ten = 0x040,
        Low_Five_Five = 0x080,
        Low_Five_Nine = 0x100
    }

    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum ControlState
    {
    }

    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum CreateSource
    {
    }

    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum DebugMask
    {
    }

    /// <summary>
    /// Values are the integers the array stores for this attribute.
    /// </summary>
    public enum FreezeSourceEnum
    {
        Manual = 2
    }

    /// <summary>
    /// Values are the integers the array stores for this attribute.
    /// </summary>
    public enum GroupType
    {
        GT_CONSISTENCY = 1
    }

    /// <summary>
    /// Values are the integers the array stores for this attribute.
    /// </summary>
    public enum PITCState
    {
        Created = 1
    }

    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum PruneMarked
    {
    }

    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum RowStatus
    {
    }

    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum ThresholdState
    {
    }
}
