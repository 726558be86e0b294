namespace StorageCenterAPI.Server
{
    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum ServerHardwareType
    {
    }

    /// <summary>
    /// Values are the integers the array stores for this attribute.
    /// </summary>
    public enum SystemType
    {
        Physical = 1,
        SCServer = 2
    }
}
