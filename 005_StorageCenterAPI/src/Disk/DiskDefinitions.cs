namespace StorageCenterAPI.Disk
{
    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum DiskAllocationType
    {
    }

    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum DiskCatalogType
    {
    }

    /// <summary>
    /// Values are the integers the array stores for this attribute.
    /// </summary>
    public enum DiskManagementDiscipline
    {
        NonSpare = 1,
        Spare = 2,
        Unmanaged = 3
    }

    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum DiskType
    {
    }
}
