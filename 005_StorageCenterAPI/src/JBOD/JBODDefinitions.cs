namespace StorageCenterAPI.JBOD
{
    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum FanSpeedCode
    {
    }

    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum JBODStatus
    {
    }

    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum LPortType
    {
    }

    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum PortSide
    {
    }
}
