namespace StorageCenterAPI.User
{
    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum SysUnits
    {
    }

    /// <summary>
    /// Values are the integers the array stores for this attribute.
    /// </summary>
    public enum UserPrivileges
    {
        Admin = 1,
        VolumeManager = 2,
        REPORT_PRIVILEGE = 3
    }
}
