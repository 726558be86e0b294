/*
 * Fixed integer codes for alert category, options, severity, status and type; every member carries
 * an explicit value.
 */
using System;

namespace StorageCenterAPI.Alert
{
    public enum AlertCategory
    {
        Invalid = 0,
        Unknown = 1,
        Storage = 2,
        Disk = 3,
        System = 4,
        Connectivity = 5,
        Hardware = 6
    }

    /// <summary>
    /// Flag bits are PhoneHome 1, Email 2, GUICollapse 16 and Multipleindication 32. For example,
    /// PhoneHome | Email is 3, and Unknown 0 means no flag is set.
    /// </summary>
    [FlagsAttribute]
    public enum AlertOptions
    {
        Unknown = 0,
        PhoneHome = 1,
        Email = 2,
        GUICollapse = 1 << 4,
        Multipleindication = 1 << 5
    }

    public enum AlertSeverity
    {
        /// <summary>
        /// Normalize is 6, so a numeric comparison ranks it above Emergency.
        /// </summary>
        Unknown = 0,
        Info = 1,
        Warning = 2,
        Severe = 3,
        Critical = 4,
        Emergency = 5,
        Normalize = 6
    }

    public enum AlertStatus
    {
        Unknown = 0,
        Okay = 1,
        Degraded = 2,
        Down = 3,
        Inform = 4,
        Critical = 5,
        Complete = 6,
        Emergency = 7,
        Unavailable = 8
    }

    public enum AlertType
    {
        Unknown = 0,
        Alert = 1,
        Indication = 2,
        Maintenance = 3,
        CustomerEvent = 4,
        ClearedAlert = 5
    }

    /// <summary>
    /// Uses the same names and numbers as AlertStatus, so a cast between the two keeps the name.
    /// </summary>
    public enum SCAlertStatus
    {
        Unknown = 0,
        Okay = 1,
        Degraded = 2,
        Down = 3,
        Inform = 4,
        Critical = 5,
        Complete = 6,
        Emergency = 7,
        Unavailable = 8
    }

    /// <summary>
    /// Has no member for 0, so default(SCAlertType) is an unnamed value.
    /// </summary>
    public enum SCAlertType
    {
        Alert = 1,
        Indication = 2,
        Maintenance = 3,
        CustomerEvent = 4,
        ClearedAlert = 5
    }

}
