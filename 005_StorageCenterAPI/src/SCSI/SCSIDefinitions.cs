namespace StorageCenterAPI.SCSI
{
    /// <summary>
    /// The array reports this as an integer; the code casts it without a range check.
    /// </summary>
    public enum PortActiveState
    {
    }
}
