namespace StorageCenterAPI.MC
{
    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum ConstraintType
    {
    }

    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum PolicyActionType
    {
    }

    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum PolicyRuleType
    {
    }

    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum SSHLogLevel
    {
    }

    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum SessionSource
    {
    }
}
