/*
 * Two cmdlets read and change the connected host's service options: the backup-set copy path, the
 * LUN range used to map snapshot volumes, and the Storage Center timeout. The set cmdlet fetches
 * the current options and overlays only the parameters actually supplied. It validates the LUN
 * range against the new and existing bounds and against a maximum that depends on host type, then
 * sends the whole object back. Both cmdlets finish by writing a ServiceSettings view of the
 * options.
 */
using System.Management.Automation;
using ReplayManagerAPI;
using ReplayManagerAPI.Server;
using ReplayManagerPSSnapin.Objects;

namespace ReplayManagerPSSnapin.Commands.Service
{
    [Cmdlet("Get", "RMServiceOptions")]
    internal class ServiceOptionsGet : CommandBase
    {
        protected override void ProcessRecordInternal()
        {
            RMServiceOptions serviceOptions = RMServiceOptions.Get(rmHost);
            if (serviceOptions == null)
            {
                WriteErrorMessage("OptionsResultError", ErrorCategory.InvalidResult, null, "Error getting service option settings. {0}", ReplayManagerObject.ErrorMessage);
                return;
            }

            // Signed values from the API are cast to uint for the output object.
            WriteObject(new ServiceSettings(serviceOptions.BackupSetCopyPath, (uint)serviceOptions.LowMapLun, (uint)serviceOptions.HighMapLun, (uint)serviceOptions.StorageCenterTimeout));
        }
    }

    [Cmdlet("Set", "RMServiceOptions")]
    internal class ServiceOptionsSet : CommandBase
    {
        private string copyPath;
        private uint lowerLun;
        private uint upperLun;
        private uint timeout;
        /// <summary>
        /// Each set flag records that its parameter was bound, so a supplied zero or empty value
        /// can be told apart from an omitted one.
        /// </summary>
        private bool setCopyPath;
        private bool setLowerLun;
        private bool setUpperLun;
        private bool setTimeout;

        [Parameter(HelpMessage = "Sets the location for backup set information to be copied.")]
        public string BackupSetCopyPath
        {
            get { return copyPath; }
            set { copyPath = value; setCopyPath = true; }
        }

        [Parameter(HelpMessage = "Sets the lowest LUN value to be used for mapping snapshot volumes.")]
        public uint LowerLunLimit
        {
            get { return lowerLun; }
            set { lowerLun = value; setLowerLun = true; }
        }

        [Parameter(HelpMessage = "Sets the highest LUN value to be used for mapping snapshot volumes.")]
        public uint UpperLunLimit
        {
            get { return upperLun; }
            set { upperLun = value; setUpperLun = true; }
        }

        [Parameter(HelpMessage = "Sets the timeout for Storage Center communication.")]
        public uint ConnectionTimeout
        {
            // Input is in seconds and stored in milliseconds. For example, 30 becomes 30000, and
            // the getter divides it back to 30.
            get { return timeout / 1000; }
            set { timeout = value * 1000; setTimeout = true; }
        }

        protected override void ProcessRecordInternal()
        {
            RMServiceOptions serviceOptions = RMServiceOptions.Get(rmHost);
            if (serviceOptions == null)
            {
                WriteErrorMessage("OptionsResultError", ErrorCategory.InvalidResult, null, "Error getting service option settings. {0}", ReplayManagerObject.ErrorMessage);
                return;
            }

            if (setCopyPath) serviceOptions.BackupSetCopyPath = copyPath;
            // The copy path and timeout are applied without validation. They reach the host only
            // through the later ModifyObject call.
            if (setTimeout) serviceOptions.StorageCenterTimeout = (int)timeout;

            // When both limits are supplied, they are checked against each other. Clearing both
            // flags afterwards skips the single-limit branches, which would otherwise compare
            // against values already replaced.
            if (setLowerLun && setUpperLun)
            {
                // The range is checked first, then each limit against MaxLunValue. For example,
                // lower 10 and upper 254 pass on Windows, while upper 255 fails there but passes
                // on other host types.
                if (lowerLun >= upperLun)
                {
                    WriteErrorMessage("SetLunRangeFailure", ErrorCategory.InvalidResult, upperLun, "Error setting LUN range. Lower LUN limit must be less than upper LUN limit.");
                    return;
                }
                else if (!CheckMaxLunValue(lowerLun))
                {
                    WriteErrorMessage("SetLunRangeFailure", ErrorCategory.InvalidResult, lowerLun, "Error setting LUN range. Lower LUN limit must be less than or equal to {0}.", MaxLunValue);
                    return;
                }
                else if (!CheckMaxLunValue(upperLun))
                {
                    WriteErrorMessage("SetLunRangeFailure", ErrorCategory.InvalidResult, lowerLun, "Error setting LUN range. Upper LUN limit must be less than or equal to {0}.", MaxLunValue);
                    return;
                }

                // Only a range that passed the checks above is assigned and sent.
                serviceOptions.LowMapLun = (int)lowerLun;
                serviceOptions.HighMapLun = (int)upperLun;
                setLowerLun = false;
                setUpperLun = false;
            }

            if (setLowerLun)
            {
                // Only the lower limit was supplied, so it is compared with the host's current
                // high LUN. With a current high of 100, a lower limit of 100 or more is rejected.
                if (lowerLun >= serviceOptions.HighMapLun)
                {
                    WriteErrorMessage("SetLunRangeFailure", ErrorCategory.InvalidResult, upperLun, "Error setting LUN range. Lower LUN limit must be less than upper LUN limit.");
                    return;
                }
                else if (!CheckMaxLunValue(lowerLun))
                {
                    WriteErrorMessage("SetLunRangeFailure", ErrorCategory.InvalidResult, lowerLun, "Error setting LUN range. Lower LUN limit must be less than or equal to {0}.", MaxLunValue);
                    return;
                }

                serviceOptions.LowMapLun = (int)lowerLun;
            }

            if (setUpperLun)
            {
                // Mirrors the lower-limit case: the new upper limit must exceed the low LUN, which
                // at this point is the host's current value.
                if (serviceOptions.LowMapLun >= upperLun)
                {
                    WriteErrorMessage("SetLunRangeFailure", ErrorCategory.InvalidResult, upperLun, "Error setting LUN range. Lower LUN limit must be less than upper LUN limit.");
                    return;
                }
                else if (!CheckMaxLunValue(upperLun))
                {
                    WriteErrorMessage("SetLunRangeFailure", ErrorCategory.InvalidResult, lowerLun, "Error setting LUN range. Upper LUN limit must be less than or equal to {0}.", MaxLunValue);
                    return;
                }

                serviceOptions.HighMapLun = (int)upperLun;
            }

            // Every validation failure returns before this point, so nothing is sent unless all
            // supplied values passed. On a failed update the options are fetched again, so the
            // output shows what the host holds rather than the rejected values.
            if (!serviceOptions.ModifyObject(rmHost))
            {
                WriteErrorMessage("OptionsResultError", ErrorCategory.InvalidResult, null, "Error updating service option settings. {0}", ReplayManagerObject.ErrorMessage);
                serviceOptions = RMServiceOptions.Get(rmHost);
            }

            WriteObject(new ServiceSettings(serviceOptions.BackupSetCopyPath, (uint)serviceOptions.LowMapLun, (uint)serviceOptions.HighMapLun, (uint)serviceOptions.StorageCenterTimeout));
        }

        private bool CheckMaxLunValue(uint lunValue)
        {
            return (lunValue <= MaxLunValue);
        }

        /// <summary>
        /// The highest allowed LUN is 254 for Windows hosts and 255 for VMware, unknown or any
        /// other host type. The host type is looked up again each time the property is read.
        /// </summary>
        private int MaxLunValue
        {
            get
            {
                switch (ReplayManagerService.GetHostTypeLookup(rmHost))
                {
                    case ReplayManagerServiceHostType.Windows:
                        return 254;
                    case ReplayManagerServiceHostType.Unknown:
                    case ReplayManagerServiceHostType.VMware:
                    default:
                        return 255;
                }
            }
        }
    }
}
