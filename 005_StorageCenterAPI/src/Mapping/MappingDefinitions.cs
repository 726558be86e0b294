namespace StorageCenterAPI.Mapping
{
    /// <summary>
    /// Values are the integers the array stores for this attribute.
    /// </summary>
    public enum AssignmentPreference
    {
        Any = 0,
        FirstPreferred = 1,
        OnlyPreferred = 2
    }

    /// <summary>
    /// Values are the integers the array stores for this attribute.
    /// </summary>
    public enum LunPathManagementType
    {
        Invalid = 0
    }

    /// <summary>
    /// Values are the integers the array stores for this attribute.
    /// </summary>
    public enum VMConnectType
    {
        Invalid = 0
    }
}
