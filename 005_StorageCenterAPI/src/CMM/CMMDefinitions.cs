using System;

namespace StorageCenterAPI.CMM
{
    /// <summary>
    /// Ordered from Low to HoldIO, with 0 marking an invalid value.
    /// </summary>
    public enum CMMPriority
    {
        Invalid = 0,
        Low = 1,
        Medium = 2,
        High = 3,
        HoldIO = 4
    }

    public enum CMMCurrentPITCInitialState
    {
        Initial = 0,
        Active = 1,
        Frozen = 2,
        CoalesceSrc = 3,
        CoalesceDest = 4,
        ReturnPages = 5,
        Action = 6,
        Corrupt = 7,
        Summary = 8
    }

    /// <summary>
    /// Starts at 1, so the default value 0 is not a named mode.
    /// </summary>
    public enum CMMReplicationMode
    {
        HighConsistency = 1,
        HighAvailability = 2,
        EnterpriseManager = 3,
        None = 4
    }

    public enum CMMReplicaStatus
    {
        OutOfDate = 1,
        Current = 2
    }

    /// <summary>
    /// Kind of copy, mirror or swap operation; values are the integers the array stores.
    /// </summary>
    public enum CMMType
    {
        Migrate = 1
    }
}
