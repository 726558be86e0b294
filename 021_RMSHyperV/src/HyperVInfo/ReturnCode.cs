/*
 * Return values of Hyper-V WMI methods. Completed means the call finished at once,
 * MethodParametersCheckedJobStarted means a job was started and has to be followed, and the 0x8000
 * values report failures.
 */
namespace RMSHyperV.HyperVInfo
{
    public enum ReturnCode : uint
    {
        Completed = 0,
        MethodParametersCheckedJobStarted = 0x1000,
        Failed = 0x8000,
        AccessDenied = 0x8001,
        NotSupported = 0x8002,
        StatusUnknown = 0x8003,
        Timeout = 0x8004,
        InvalidParameter = 0x8005,
        SystemInUsed = 0x8006,
        InvalidState = 0x8007,
        IncorrectDataType = 0x8008,
        SystemNotAvailable = 0x8009,
        OutOfMmemory = 0x800A
    }
}
