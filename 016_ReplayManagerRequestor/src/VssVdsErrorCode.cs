/*
 * Turns a 32-bit VSS or VDS result code into a readable message for logging. The static
 * constructor fills one dictionary from code to text, once, before GetErrorString is first used;
 * afterwards the table is only read. GetErrorString looks in that table first, then in the names
 * of the VssErrors and VdsErrors enums, and finally falls back to the bare hexadecimal value, so
 * it returns a string for every input.
 */
using System;
using System.Collections.Generic;

namespace ReplayManagerRequestor
{
    /// <summary>
    /// Static with no instance state: the dictionary is the only shared data, and after the type
    /// initializer fills it, callers only ever read it.
    /// </summary>
    public static class VssVdsErrorCode
    {
        /// <summary>
        /// Keys are the raw unsigned code values. Every code with bit 31 clear maps to text
        /// starting "State:", and every code with bit 31 set to text starting "Error:", following
        /// the HRESULT convention that bit 31 marks failure.
        /// </summary>
        static readonly Dictionary<UInt32, string> stringFromError;

        /// <summary>
        /// Runs once, before the first use of the class. Each entry goes in through Dictionary.Add,
        /// which throws on a repeated key rather than overwriting it.
        /// </summary>
        static VssVdsErrorCode()
        {
            stringFromError = new Dictionary<uint, string>();

            // One try covers the whole fill: if any Add throws, every entry after it is skipped
            // and the table stays part-filled. The type still initializes, so GetErrorString keeps
            // working and falls through to the enum lookups for missing codes.
            try
            {
                #region VSS HRESULTS

                // 0 and 1 are the generic COM success values; listing them means a success code
                // passed in still gets a named message instead of the bare-hex fallback.
                stringFromError.Add(0x00000000, "State: OK");
                stringFromError.Add(0x00000001, "State: False");
                // These generic codes lie outside the VSS range. 0x80004xxx and 0x8000FFFF carry
                // the null facility, and 0x8007xxxx values are Win32 errors wrapped as HRESULTs
                // (facility 7), so 0x80070057 is Win32 error 0x57 with the failure bit set.
                stringFromError.Add(0x80004001, "Error: Not Implemented");
                stringFromError.Add(0x80004002, "Error: No Interface");
                stringFromError.Add(0x80004003, "Error: Bad Pointer");
                stringFromError.Add(0x80004005, "Error: Failed");
                stringFromError.Add(0x8000FFFF, "Error: Unexpected error");
                stringFromError.Add(0x80070006, "Error: Bad Handle");
                stringFromError.Add(0x8007000E, "Error: Out Of Memory");
                stringFromError.Add(0x80070057, "Error: Invalid Argument");
                // From here the VSS codes use facility 4 in bits 16 to 26, which gives the 0x8004
                // prefix for failures and 0x0004 for the success-type states.
                stringFromError.Add(0x80042301, "Error: Bad State");
                stringFromError.Add(0x80042303, "Error: PROVIDER_ALREADY_REGISTERED");
                stringFromError.Add(0x80042304, "Error: PROVIDER_NOT_REGISTERED");
                stringFromError.Add(0x80042306, "Error: PROVIDER_VETO");
                stringFromError.Add(0x80042307, "Error: PROVIDER_IN_USE");
                stringFromError.Add(0x80042308, "Error: OBJECT_NOT_FOUND");
                // These async states have bit 31 clear, so they are success codes; a caller that
                // passes any non-zero value still gets a "State:" message for them.
                stringFromError.Add(0x00042309, "State: ASYNC_PENDING");
                stringFromError.Add(0x0004230A, "State: ASYNC_FINISHED");
                stringFromError.Add(0x0004230B, "State: ASYNC_CANCELLED");
                stringFromError.Add(0x8004230E, "Error: VOLUME_NOT_SUPPORTED_BY_PROVIDER");
                stringFromError.Add(0x8004230D, "Error: OBJECT_ALREADY_EXISTS");
                stringFromError.Add(0x8004230F, "Error: UNEXPECTED_PROVIDER_ERROR");
                stringFromError.Add(0x80042310, "Error: CORRUPT_XML_DOCUMENT");
                stringFromError.Add(0x80042311, "Error: INVALID_XML_DOCUMENT");
                stringFromError.Add(0x80042312, "Error: MAXIMUM_NUMBER_OF_VOLUMES_REACHED");
                stringFromError.Add(0x80042313, "Error: FLUSH_WRITES_TIMEOUT");
                stringFromError.Add(0x80042314, "Error: HOLD_WRITES_TIMEOUT");
                stringFromError.Add(0x80042315, "Error: UNEXPECTED_WRITER_ERROR");
                stringFromError.Add(0x80042316, "Error: SNAPSHOT_SET_IN_PROGRESS");
                stringFromError.Add(0x80042317, "Error: MAXIMUM_NUMBER_OF_SNAPSHOTS_REACHED");
                stringFromError.Add(0x80042318, "Error: WRITER_INFRASTRUCTURE");
                stringFromError.Add(0x80042319, "Error: WRITER_NOT_RESPONDING");
                stringFromError.Add(0x8004231A, "Error: WRITER_ALREADY_SUBSCRIBED");
                stringFromError.Add(0x8004231B, "Error: UNSUPPORTED_CONTEXT");
                stringFromError.Add(0x8004231D, "Error: VOLUME_IN_USE");
                stringFromError.Add(0x8004231E, "Error: MAXIMUM_DIFFAREA_ASSOCIATIONS_REACHED");
                stringFromError.Add(0x8004231F, "Error: INSUFFICIENT_STORAGE");
                stringFromError.Add(0x80042320, "Error: NO_SNAPSHOTS_IMPORTED");
                // The two SOME_SNAPSHOTS_NOT_IMPORTED entries differ only in bit 31, so they are
                // distinct keys: 0x00042321 reads as a state and 0x80042321 as an error.
                stringFromError.Add(0x00042321, "State: SOME_SNAPSHOTS_NOT_IMPORTED");
                stringFromError.Add(0x80042321, "Error: SOME_SNAPSHOTS_NOT_IMPORTED");
                stringFromError.Add(0x80042322, "Error: MAXIMUM_NUMBER_OF_REMOTE_MACHINES_REACHED");
                stringFromError.Add(0x80042323, "Error: REMOTE_SERVER_UNAVAILABLE");
                stringFromError.Add(0x80042324, "Error: REMOTE_SERVER_UNSUPPORTED");
                stringFromError.Add(0x80042325, "Error: REVERT_IN_PROGRESS");
                stringFromError.Add(0x80042326, "Error: REVERT_VOLUME_LOST");
                stringFromError.Add(0x80042327, "Error: REBOOT_REQUIRED");
                // Most of the 0x800423Fx block is listed here; a code from that block that is not,
                // such as 0x800423F5, goes on to the enum lookups.
                stringFromError.Add(0x800423F0, "Error: WRITERERROR_INCONSISTENTSNAPSHOT");
                stringFromError.Add(0x800423F1, "Error: WRITERERROR_OUTOFRESOURCES");
                stringFromError.Add(0x800423F2, "Error: WRITERERROR_TIMEOUT");
                stringFromError.Add(0x800423F3, "Error: WRITERERROR_RETRYABLE");
                stringFromError.Add(0x800423F4, "Error: WRITERERROR_NONRETRYABLE");
                stringFromError.Add(0x8004232D, "Error: VSS_E_VOLUME_NOT_LOCAL");
                stringFromError.Add(0x8004232E, "Error: VSS_E_CLUSTER_TIMEOUT");
                stringFromError.Add(0x800423F6, "Error: VSS_E_BREAK_REVERT_ID_FAILED");
                stringFromError.Add(0x800423F7, "Error: VSS_E_LEGACY_PROVIDER");
                stringFromError.Add(0x800423F8, "Error: VSS_E_MISSING_DISK");
                stringFromError.Add(0x800423F9, "Error: VSS_E_MISSING_HIDDEN_VOLUME");
                stringFromError.Add(0x800423FA, "Error: VSS_E_MISSING_VOLUME");
                // Lowercase hex letters, as in 0x800423Fb, denote the same numbers as uppercase;
                // the output prints them in uppercase through the X format.
                stringFromError.Add(0x800423Fb, "Error: VSS_E_AUTORECOVERY_FAILED");
                stringFromError.Add(0x800423Fc, "Error: VSS_E_DYNAMIC_DISK_ERROR");
                stringFromError.Add(0x800423Fd, "Error: VSS_E_NONTRANSPORTABLE_BCD");
                stringFromError.Add(0x800423Fe, "Error: VSS_E_CANNOT_REVERT_DISKID");
                stringFromError.Add(0x800423Ff, "Error: A resynchronization operation is already in progress.");
                // Entries need not be in numeric order, since lookup is by hash; 0x8004232A to
                // 0x8004232C are added here after higher codes.
                stringFromError.Add(0x8004232A, "Error: VSS_E_UNSELECTED_VOLUME");
                stringFromError.Add(0x8004232B, "Error: A requested snapshot ID was not a part of the current snapshot set.");
                stringFromError.Add(0x8004232C, "Error: VSS_E_NESTED_VOLUME_LIMIT");
                stringFromError.Add(0x8004232F, "Error: VSS_E_NOT_SUPPORTED");
                stringFromError.Add(0x80042336, "Error: VSS_E_WRITERERROR_PARTIAL_FAILURE");
                // 0x80042402 sits among the VSS codes although it falls in the numeric run of the
                // VDS section below; that section leaves the value out, so the key is added only
                // once.
                stringFromError.Add(0x80042402, "Error: VSS_E_ASRERROR_DISK_RECREATION_FAILED");
                // Message text is returned exactly as stored, so this long sentence appears whole
                // inside the brackets of the formatted result.
                stringFromError.Add(0x8004230C, "Error: The requested volume is not supported because it is not managed by this provider, it is a dynamic volume, or it has some other incompatibility with the current operation.");
                #endregion

                #region VDS HRESULTS

                // VDS codes share facility 4 and the 0x8004 and 0x0004 prefixes with VSS, so both
                // sections fill the same dictionary and each value can carry only one message. A
                // second Add of a key would end the fill through the catch below.
                stringFromError.Add(0x80042400, "Error: NOT_SUPPORTED");
                stringFromError.Add(0x80042401, "Error: INITIALIZED_FAILED");
                stringFromError.Add(0x80042403, "Error: ALREADY_REGISTERED");
                stringFromError.Add(0x80042404, "Error: ANOTHER_CALL_IN_PROGRESS");
                stringFromError.Add(0x80042405, "Error: OBJECT_NOT_FOUND");
                stringFromError.Add(0x80042406, "Error: INVALID_SPACE");
                stringFromError.Add(0x80042407, "Error: PARTITION_LIMIT_REACHED");
                stringFromError.Add(0x80042408, "Error: PARTITION_NOT_EMPTY");
                stringFromError.Add(0x80042409, "Error: OPERATION_PENDING");
                stringFromError.Add(0x8004240A, "Error: OPERATION_DENIED");
                stringFromError.Add(0x8004240B, "Error: OBJECT_DELETED");
                stringFromError.Add(0x8004240C, "Error: CANCEL_TOO_LATE");
                stringFromError.Add(0x8004240D, "Error: OPERATION_CANCELED");
                stringFromError.Add(0x8004240E, "Error: CANNOT_EXTEND");
                stringFromError.Add(0x8004240F, "Error: NOT_ENOUGH_SPACE");
                stringFromError.Add(0x80042410, "Error: NOT_ENOUGH_DRIVE");
                stringFromError.Add(0x80042411, "Error: BAD_COOKIE");
                stringFromError.Add(0x80042412, "Error: NO_MEDIA");
                stringFromError.Add(0x80042413, "Error: DEVICE_IN_USE");
                stringFromError.Add(0x80042414, "Error: DISK_NOT_EMPTY");
                stringFromError.Add(0x80042415, "Error: INVALID_OPERATION");
                stringFromError.Add(0x80042416, "Error: PATH_NOT_FOUND");
                stringFromError.Add(0x80042417, "Error: DISK_NOT_INITIALIZED");
                stringFromError.Add(0x80042418, "Error: NOT_AN_UNALLOCATED_DISK");
                stringFromError.Add(0x80042419, "Error: UNRECOVERABLE_ERROR");
                // A success-bit code among the VDS failures, so its text is labelled "State:".
                stringFromError.Add(0x0004241A, "State: DISK_PARTIALLY_CLEANED");
                stringFromError.Add(0x8004241B, "Error: DMADMIN_SERVICE_CONNECTION_FAILED");
                stringFromError.Add(0x8004241C, "Error: PROVIDER_INITIALIZATION_FAILED");
                stringFromError.Add(0x8004241D, "Error: OBJECT_EXISTS");
                stringFromError.Add(0x8004241E, "Error: NO_DISKS_FOUND");
                stringFromError.Add(0x8004241F, "Error: PROVIDER_CACHE_CORRUPT");
                stringFromError.Add(0x80042420, "Error: DMADMIN_METHOD_CALL_FAILED");
                stringFromError.Add(0x00042421, "State: PROVIDER_ERROR_LOADING_CACHE");
                stringFromError.Add(0x80042422, "Error: PROVIDER_VOL_DEVICE_NAME_NOT_FOUND");
                stringFromError.Add(0x80042423, "Error: PROVIDER_VOL_OPEN");
                stringFromError.Add(0x80042424, "Error: DMADMIN_CORRUPT_NOTIFICATION");
                stringFromError.Add(0x80042425, "Error: INCOMPATIBLE_FILE_SYSTEM");
                stringFromError.Add(0x80042426, "Error: INCOMPATIBLE_MEDIA");
                stringFromError.Add(0x80042427, "Error: ACCESS_DENIED");
                stringFromError.Add(0x80042428, "Error: MEDIA_WRITE_PROTECTED");
                stringFromError.Add(0x80042429, "Error: BAD_LABEL");
                stringFromError.Add(0x8004242A, "Error: CANT_QUICK_FORMAT");
                stringFromError.Add(0x8004242B, "Error: IO_ERROR");
                stringFromError.Add(0x8004242C, "Error: VOLUME_TOO_SMALL");
                stringFromError.Add(0x8004242D, "Error: VOLUME_TOO_BIG");
                stringFromError.Add(0x8004242E, "Error: CLUSTER_SIZE_TOO_SMALL");
                stringFromError.Add(0x8004242F, "Error: CLUSTER_SIZE_TOO_BIG");
                stringFromError.Add(0x80042430, "Error: CLUSTER_COUNT_BEYOND_32BITS");
                stringFromError.Add(0x80042431, "Error: OBJECT_STATUS_FAILED");
                stringFromError.Add(0x80042432, "Error: VOLUME_INCOMPLETE");
                stringFromError.Add(0x80042433, "Error: EXTENT_SIZE_LESS_THAN_MIN");
                // Here success-bit and failure-bit variants with the same low bits, such as
                // 0x00042436 and 0x80042436, are kept as separate keys with "State:" or "Error:"
                // text.
                stringFromError.Add(0x00042434, "State: UPDATE_BOOTFILE_FAILED");
                stringFromError.Add(0x00042436, "State: BOOT_PARTITION_NUMBER_CHANGE");
                stringFromError.Add(0x80042436, "Error: BOOT_PARTITION_NUMBER_CHANGE");
                stringFromError.Add(0x80042437, "Error: NO_FREE_SPACE");
                stringFromError.Add(0x80042438, "Error: ACTIVE_PARTITION");
                stringFromError.Add(0x80042439, "Error: PARTITION_OF_UNKNOWN_TYPE");
                stringFromError.Add(0x8004243A, "Error: LEGACY_VOLUME_FORMAT");
                stringFromError.Add(0x8004243B, "Error: NON_CONTIGUOUS_DATA_PARTITIONS");
                stringFromError.Add(0x8004243C, "Error: MIGRATE_OPEN_VOLUME");
                stringFromError.Add(0x8004243D, "Error: VOLUME_NOT_ONLINE");
                stringFromError.Add(0x8004243E, "Error: VOLUME_NOT_HEALTHY");
                stringFromError.Add(0x8004243F, "Error: VOLUME_SPANS_DISKS");
                stringFromError.Add(0x80042440, "Error: REQUIRES_CONTIGUOUS_DISK_SPACE");
                stringFromError.Add(0x80042441, "Error: BAD_PROVIDER_DATA");
                stringFromError.Add(0x80042442, "Error: PROVIDER_FAILURE");
                stringFromError.Add(0x00042443, "State: VOLUME_COMPRESS_FAILED");
                stringFromError.Add(0x80042444, "Error: PACK_OFFLINE");
                stringFromError.Add(0x80042445, "Error: VOLUME_NOT_A_MIRROR");
                stringFromError.Add(0x80042446, "Error: NO_EXTENTS_FOR_VOLUME");
                stringFromError.Add(0x80042447, "Error: DISK_NOT_LOADED_TO_CACHE");
                stringFromError.Add(0x80042448, "Error: INTERNAL_ERROR");
                stringFromError.Add(0x00042449, "State: ACCESS_PATH_NOT_DELETED");
                stringFromError.Add(0x8004244A, "Error: PROVIDER_TYPE_NOT_SUPPORTED");
                stringFromError.Add(0x8004244B, "Error: DISK_NOT_ONLINE");
                stringFromError.Add(0x8004244C, "Error: DISK_IN_USE_BY_VOLUME");
                stringFromError.Add(0x0004244D, "State: IN_PROGRESS");
                stringFromError.Add(0x8004244E, "Error: ASYNC_OBJECT_FAILURE");
                stringFromError.Add(0x8004244F, "Error: VOLUME_NOT_MOUNTED");
                stringFromError.Add(0x80042450, "Error: PACK_NOT_FOUND");
                stringFromError.Add(0x80042451, "Error: IMPORT_SET_INCOMPLETE");
                stringFromError.Add(0x80042452, "Error: DISK_NOT_IMPORTED");
                stringFromError.Add(0x80042453, "Error: OBJECT_OUT_OF_SYNC");
                stringFromError.Add(0x80042454, "Error: MISSING_DISK");
                stringFromError.Add(0x80042455, "Error: DISK_PNP_REG_CORRUPT");
                stringFromError.Add(0x80042456, "Error: LBN_REMAP_ENABLED_FLAG");
                stringFromError.Add(0x80042457, "Error: NO_DRIVELETTER_FLAG");
                stringFromError.Add(0x80042458, "Error: REVERT_ON_CLOSE");
                stringFromError.Add(0x80042459, "Error: REVERT_ON_CLOSE_SET");
                // The failure-bit and success-bit values here carry different names, so the two
                // codes produce different messages, not just different labels.
                stringFromError.Add(0x8004245A, "Error: IA64_BOOT_MIRRORED_TO_MBR");
                stringFromError.Add(0x0004245A, "State: GPT_BOOT_MIRRORED_TO_MBR");
                stringFromError.Add(0x0004245B, "State: UNABLE_TO_GET_GPT_ATTRIBUTES");
                stringFromError.Add(0x8004245C, "Error: VOLUME_TEMPORARILY_DISMOUNTED");
                stringFromError.Add(0x8004245D, "Error: VOLUME_PERMANENTLY_DISMOUNTED");
                stringFromError.Add(0x8004245E, "Error: VOLUME_HAS_PATH");
                stringFromError.Add(0x8004245F, "Error: TIMEOUT");
                stringFromError.Add(0x80042460, "Error: REPAIR_VOLUMESTATE");
                stringFromError.Add(0x80042461, "Error: LDM_TIMEOUT");
                stringFromError.Add(0x80042462, "Error: REVERT_ON_CLOSE_MISMATCH");
                stringFromError.Add(0x80042463, "Error: RETRY");
                stringFromError.Add(0x80042464, "Error: ONLINE_PACK_EXISTS");
                stringFromError.Add(0x00042465, "State: EXTEND_FILE_SYSTEM_FAILED");
                stringFromError.Add(0x80042466, "Error: EXTEND_FILE_SYSTEM_FAILED");
                stringFromError.Add(0x00042467, "State: MBR_BOOT_MIRRORED_TO_GPT");
                stringFromError.Add(0x80042468, "Error: MAX_USABLE_MBR");
                // The listed codes jump from 0x80042468 to 0x000427xx. Values in that gap, apart
                // from the two 0x8004259x entries added at the end, fall through to the enum
                // lookups or the hex fallback.
                stringFromError.Add(0x00042700, "State: NAME_TRUNCATED");
                stringFromError.Add(0x80042701, "Error: NAME_NOT_UNIQUE");
                stringFromError.Add(0x00042702, "State: STATUSES_INCOMPLETELY_SET");
                stringFromError.Add(0x80042703, "Error: ADDRESSES_INCOMPLETELY_SET");
                stringFromError.Add(0x80042705, "Error: SECURITY_INCOMPLETELY_SET");
                stringFromError.Add(0x80042706, "Error: TARGET_SPECIFIC_NOT_SUPPORTED");
                stringFromError.Add(0x80042707, "Error: INITIATOR_SPECIFIC_NOT_SUPPORTED");
                stringFromError.Add(0x80042708, "Error: ISCSI_LOGIN_FAILED");
                stringFromError.Add(0x80042709, "Error: ISCSI_LOGOUT_FAILED");
                stringFromError.Add(0x8004270A, "Error: ISCSI_SESSION_NOT_FOUND");
                stringFromError.Add(0x8004270B, "Error: ASSOCIATED_LUNS_EXIST");
                stringFromError.Add(0x8004270C, "Error: ASSOCIATED_PORTALS_EXIST");
                stringFromError.Add(0x8004270D, "Error: NO_DISCOVERY_DOMAIN");
                stringFromError.Add(0x8004270E, "Error: MULTIPLE_DISCOVERY_DOMAINS");
                stringFromError.Add(0x8004270F, "Error: NO_DISK_PATHNAME");
                stringFromError.Add(0x80042710, "Error: ISCSI_LOGOUT_INCOMPLETE");
                stringFromError.Add(0x80042711, "Error: NO_VOLUME_PATHNAME");
                stringFromError.Add(0x80042712, "Error: PROVIDER_CACHE_OUTOFSYNC");
                stringFromError.Add(0x80042713, "Error: NO_IMPORT_TARGET");
                stringFromError.Add(0x00042714, "State: ALREADY_EXISTS");
                stringFromError.Add(0x00042715, "State: PROPERTIES_INCOMPLETE");
                // Added last although numerically they come before the 0x000427xx block; insertion
                // order has no effect on lookup.
                stringFromError.Add(0x80042595, "Error: DISK_OFFLINE");
                stringFromError.Add(0x80042596, "Error: FAILED_TO_ONLINE_DISK");

                #endregion
            }
            catch (Exception e)
            {
                // Only the exception text is logged and nothing is rethrown, so a failed fill
                // shows in the log rather than as a type-initialization error on the first call.
                Galnoren.Common.Logging.Logger.WriteLog(e.ToString());
            }
        }

        /// <summary>
        /// Builds a message in one of four shapes, depending on where the code is found. Every
        /// shape shows the code in uppercase hex without leading zeros, so 0x00042309 prints as
        /// 0x42309.
        /// </summary>
        public static string GetErrorString(uint errorCode)
        {
            if (stringFromError.ContainsKey(errorCode))
            {
                // The stored text already carries its "Error:" or "State:" label, so 0x80042306
                // gives reason [0x80042306]:[Error: PROVIDER_VETO].
                return string.Format("reason [0x{0:X}]:[{1}]", errorCode, stringFromError[errorCode]);
            }

            // Reached only when the table has no entry; Enum.IsDefined checks the value against
            // the VssErrors members, and Enum.GetName supplies the member name.
            if (Enum.IsDefined(typeof(MsStorLib.VSS.VssErrors), errorCode))
            {
                return string.Format("Error: {0} [0x{1:X}]", Enum.GetName(typeof(MsStorLib.VSS.VssErrors), errorCode), errorCode);
            }

            // The VDS enum is checked after the VSS one, so a value defined in both gets the VSS
            // name.
            if (Enum.IsDefined(typeof(MsStorLib.VDS.VdsErrors), errorCode))
            {
                return string.Format("Error: {0} [0x{1:X}]", Enum.GetName(typeof(MsStorLib.VDS.VdsErrors), errorCode), errorCode);
            }

            // When none of the three holds the code, only its hex value is returned; a code
            // 0x80041234 found nowhere would give "Error: [0x80041234]".
            return string.Format("Error: [0x{0:X}]", errorCode);
        }
    }
}
