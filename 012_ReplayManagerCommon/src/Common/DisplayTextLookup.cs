/*
 * Fixed tables that turn VSS writer metadata enums, writer states and writer failure codes into
 * display text, filled once when the class is first used. A value with no entry is simply absent.
 * The dictionary indexer throws KeyNotFoundException for such a value, so code that may meet other
 * values has to look them up with TryGetValue or ContainsKey.
 */
using System.Collections.Generic;
using MsStorLib.VSS;

namespace ReplayManagerCommon.Common
{
    /// <summary>
    /// Readable names of the VSS writer metadata and status values, for logs and reports.
    /// </summary>
    public static class DisplayTextLookup
    {
        /// <summary>
        /// Holds three component types; any other value of the enum finds no text.
        /// </summary>
        public static readonly Dictionary<VSS_COMPONENT_TYPE, string> stringFromComponentType = new Dictionary<VSS_COMPONENT_TYPE, string>
        {
            { VSS_COMPONENT_TYPE.VSS_CT_UNDEFINED, "Undefined" },
            { VSS_COMPONENT_TYPE.VSS_CT_DATABASE, "Database" },
            { VSS_COMPONENT_TYPE.VSS_CT_FILEGROUP, "File Group" },
        };

        /// <summary>
        /// Five usage types, from Undefined to Other.
        /// </summary>
        public static readonly Dictionary<VSS_USAGE_TYPE, string> stringFromUsageType = new Dictionary<VSS_USAGE_TYPE, string>
        {
            { VSS_USAGE_TYPE.VSS_UT_UNDEFINED, "Undefined" },
            { VSS_USAGE_TYPE.VSS_UT_BOOTABLESYSTEMSTATE, "Bootable System State" },
            { VSS_USAGE_TYPE.VSS_UT_SYSTEMSERVICE, "System Service" },
            { VSS_USAGE_TYPE.VSS_UT_USERDATA, "User Data" },
            { VSS_USAGE_TYPE.VSS_UT_OTHER, "Other" },
        };

        /// <summary>
        /// Four source types; the transacted and non-transacted database kinds are told apart here.
        /// </summary>
        public static readonly Dictionary<VSS_SOURCE_TYPE, string> stringFromSourceType = new Dictionary<VSS_SOURCE_TYPE, string>
        {
            { VSS_SOURCE_TYPE.VSS_ST_UNDEFINED, "Undefined" },
            { VSS_SOURCE_TYPE.VSS_ST_TRANSACTEDDB, "Transacted Database" },
            { VSS_SOURCE_TYPE.VSS_ST_NONTRANSACTEDDB, "Non-Transacted Database" },
            { VSS_SOURCE_TYPE.VSS_ST_OTHER, "Other" },
        };

        /// <summary>
        /// Eight restore methods, Undefined and Custom included.
        /// </summary>
        public static readonly Dictionary<VSS_RESTOREMETHOD_ENUM, string> stringFromRestoreMethod = new Dictionary<VSS_RESTOREMETHOD_ENUM, string>
        {
            { VSS_RESTOREMETHOD_ENUM.VSS_RME_UNDEFINED, "Undefined" },
            { VSS_RESTOREMETHOD_ENUM.VSS_RME_RESTORE_IF_NOT_THERE, "Restore If Not There" },
            { VSS_RESTOREMETHOD_ENUM.VSS_RME_RESTORE_IF_CAN_REPLACE, "Restore If Can Replace" },
            { VSS_RESTOREMETHOD_ENUM.VSS_RME_STOP_RESTORE_START, "Stop Restore Start" },
            { VSS_RESTOREMETHOD_ENUM.VSS_RME_RESTORE_TO_ALTERNATE_LOCATION, "Restore To Alternate Location" },
            { VSS_RESTOREMETHOD_ENUM.VSS_RME_RESTORE_AT_REBOOT, "Restore At Reboot" },
            { VSS_RESTOREMETHOD_ENUM.VSS_RME_RESTORE_AT_REBOOT_IF_CANNOT_REPLACE, "Restore At Reboot If Cannot Replace" },
            { VSS_RESTOREMETHOD_ENUM.VSS_RME_CUSTOM, "Custom" },
        };

        /// <summary>
        /// Four entries; the text names when the writer takes part in a restore.
        /// </summary>
        public static readonly Dictionary<VSS_WRITERRESTORE_ENUM, string> stringFromWriterRestoreMethod = new Dictionary<VSS_WRITERRESTORE_ENUM, string>
        {
            { VSS_WRITERRESTORE_ENUM.VSS_WRE_UNDEFINED, "Undefined" },
            { VSS_WRITERRESTORE_ENUM.VSS_WRE_NEVER, "Never" },
            { VSS_WRITERRESTORE_ENUM.VSS_WRE_IF_REPLACE_FAILS, "If Replace Fails" },
            { VSS_WRITERRESTORE_ENUM.VSS_WRE_ALWAYS, "Always" },
        };

        /// <summary>
        /// Keyed by uint, not by an enum: each VssErrors value is cast, so a failure code held as a
        /// signed int must be cast to uint before lookup, or it will not match its key. The text is
        /// the constant's own name rather than readable words.
        /// </summary>
        public static readonly Dictionary<uint, string> stringFromFailureType = new Dictionary<uint, string>
        {
            { (uint)VssErrors.VSS_E_WRITERERROR_INCONSISTENTSNAPSHOT, "VSS_E_WRITERERROR_INCONSISTENTSNAPSHOT" },
            { (uint)VssErrors.VSS_E_WRITERERROR_OUTOFRESOURCES, "VSS_E_WRITERERROR_OUTOFRESOURCES" },
            { (uint)VssErrors.VSS_E_WRITERERROR_TIMEOUT, "VSS_E_WRITERERROR_TIMEOUT" },
            { (uint)VssErrors.VSS_E_WRITERERROR_RETRYABLE, "VSS_E_WRITERERROR_RETRYABLE" },
            { (uint)VssErrors.VSS_E_WRITERERROR_NONRETRYABLE, "VSS_E_WRITERERROR_NONRETRYABLE" },
            { (uint)VssErrors.VSS_E_WRITERERROR_RECOVERY_FAILED, "VSS_E_WRITERERROR_RECOVERY_FAILED" },
        };

        /// <summary>
        /// Sixteen writer states: Unknown, Stable, four waiting states and ten failure states.
        /// </summary>
        public static readonly Dictionary<VSS_WRITER_STATE, string> stringFromWriterStatus = new Dictionary<VSS_WRITER_STATE, string>
        {
            { VSS_WRITER_STATE.VSS_WS_UNKNOWN, "Unknown" },
            { VSS_WRITER_STATE.VSS_WS_STABLE, "Stable" },
            { VSS_WRITER_STATE.VSS_WS_WAITING_FOR_FREEZE, "Waiting for freeze" },
            { VSS_WRITER_STATE.VSS_WS_WAITING_FOR_THAW, "Waiting for thaw" },
            { VSS_WRITER_STATE.VSS_WS_WAITING_FOR_POST_SNAPSHOT, "Waiting for post snapshot" },
            { VSS_WRITER_STATE.VSS_WS_WAITING_FOR_BACKUP_COMPLETE, "Waiting for backup complete" },
            { VSS_WRITER_STATE.VSS_WS_FAILED_AT_IDENTIFY, "Failed at identify" },
            { VSS_WRITER_STATE.VSS_WS_FAILED_AT_PREPARE_BACKUP, "Failed at prepare backup" },
            { VSS_WRITER_STATE.VSS_WS_FAILED_AT_PREPARE_SNAPSHOT, "Failed at prepare snapshot" },
            { VSS_WRITER_STATE.VSS_WS_FAILED_AT_FREEZE, "Failed at freeze" },
            { VSS_WRITER_STATE.VSS_WS_FAILED_AT_THAW, "Failed at thaw" },
            { VSS_WRITER_STATE.VSS_WS_FAILED_AT_POST_SNAPSHOT, "Failed at post snapshot" },
            { VSS_WRITER_STATE.VSS_WS_FAILED_AT_BACKUP_COMPLETE, "Failed at backup complete" },
            { VSS_WRITER_STATE.VSS_WS_FAILED_AT_PRE_RESTORE, "Failed at pre restore" },
            { VSS_WRITER_STATE.VSS_WS_FAILED_AT_POST_RESTORE, "Failed at post restore" },
            { VSS_WRITER_STATE.VSS_WS_FAILED_AT_BACKUPSHUTDOWN, "Failed at backup shutdown" },
        };
    }
}
