/*
 * Integer codes for background process display control, priority and state; each enum uses 0 for
 * Invalid, which is also its default value.
 */
namespace StorageCenterAPI.BPManager
{
    public enum BPManagerDisplayControl
    {
        Invalid = 0,
        Display = 1,
        Internal = 2
    }

    public enum BPManagerProcessPriority
    {
        Invalid = 0,
        Low = 1,
        Medium = 2,
        High = 3,
        HoldIO = 4
    }

    public enum BPManagerProcessState
    {
        Invalid = 0,
        Create = 1,
        Start = 2,
        InProgress = 3,
        Stop = 4,
        Complete = 5,
        Failed = 6
    }

}
