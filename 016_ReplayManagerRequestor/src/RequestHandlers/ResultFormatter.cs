/*
 * Builds XML text fragments that describe restore points, backup sets, saved component info,
 * snapshots, volumes and disks. Opening and closing tags are appended by hand, and leaf values go
 * through XmlUtil. The FormatRestorePoint overloads that return a string create their own
 * StringBuilder and wrap everything in a RESTOREPOINT element. The void methods append to a
 * builder the caller passes in, so their fragments can nest inside one another.
 * FormatRestorePointCommon supplies the fields every restore point shares and adds SNAPSHOT
 * children through FormatSnapshotInfo, and every timestamp is passed through
 * ConvertDateTimeToRoundtripString. The class holds no fields, so calls share no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ReplayManager.Data.Model;
using ReplayManagerCommon.Utils;
using Galnoren.Common.Logging;
namespace ReplayManagerRequestor.RequestHandlers
{
    public static class ResultFormatter
    {
        #region - Fields & Properties -
        /// <summary>
        /// A fixed fragment with a Success value of 1; it does not depend on any input.
        /// </summary>
        public static string SuccessResult
        {
            get { return "<Success>1</Success>"; }
        }

        #endregion

        #region - Public Functions -
        
        public static string FormatRestorePoint(BackupSet backupSet, RestorePoint restorePoint, ICollection<ComponentInfo> componentInfoList)
        {
            // Forwards a null extension, so the four-argument overload writes no Extension node.
            return ResultFormatter.FormatRestorePoint(backupSet, restorePoint, null, componentInfoList);
        }
        //-------------------------------------------------
        public static string FormatRestorePoint(BackupSet backupSet, RestorePoint restorePoint)
        {
            // Passing null for both extension and component list means neither an Extension node
            // nor a SAVEDCOMPONENTINFO block is written.
            return ResultFormatter.FormatRestorePoint(backupSet, restorePoint, null, null);
        }
        //-------------------------------------------------
        public static string FormatRestorePoint(BackupSet backupSet, RestorePoint restorePoint, string extension, ICollection<ComponentInfo> componentInfoList)
        {
            // The output order is the common restore point fields, then BackupSubject taken from
            // the backup set, then Components, then the optional Extension and component info; the
            // closing RESTOREPOINT tag comes last.
            StringBuilder result = new StringBuilder();

            result.AppendFormat("<{0}>", "RESTOREPOINT");

            ResultFormatter.FormatRestorePointCommon(restorePoint, result);
            XmlUtil.AddXmlNode(result, "BackupSubject", backupSet.Description);
            // Display names are joined with "|", so components named A and B give "A|B", and an
            // empty selection gives an empty string.
            XmlUtil.AddXmlNode(result, "Components", String.Join("|", restorePoint.SelectedComponents.Select(c => c.DisplayName).ToArray()));

            // A null or empty extension leaves the Extension node out entirely, rather than
            // writing it with an empty value.
            if (!String.IsNullOrEmpty(extension))
            {
                XmlUtil.AddXmlNode(result, "Extension", extension);
            }

            // The outer wrapper is written only for a non-empty list. Each entry is written with
            // includeBackupsetID false, and FormatComponentInfo opens its own SAVEDCOMPONENTINFO
            // element, so entries nest inside an outer element of the same name.
            if (componentInfoList != null && componentInfoList.Count > 0)
            {
                result.AppendFormat("<{0}>", "SAVEDCOMPONENTINFO");
                foreach (ComponentInfo component in componentInfoList)
                {
                    ResultFormatter.FormatComponentInfo(result, component, false);
                }
                result.AppendFormat("</{0}>", "SAVEDCOMPONENTINFO");
            }

            result.AppendFormat("</{0}>", "RESTOREPOINT");

            return result.ToString();
        }
        //-----------------------------------------------------
        public static string FormatRestorePoint(RestorePoint restorePoint, ICollection<ComponentInfo> componentInfoList)
        {
            // Unlike the overloads that take a backup set, this one writes no BackupSubject or
            // Components. After the common fields it adds RestorePointID, RestoreTime, ReportText,
            // WMD and BCD from the restore point itself.
            StringBuilder result = new StringBuilder();

            result.AppendFormat("<{0}>", "RESTOREPOINT");

            ResultFormatter.FormatRestorePointCommon(restorePoint, result);
            XmlUtil.AddXmlNode(result, "RestorePointID", restorePoint.RestorePointID);
            XmlUtil.AddXmlNode(result, "RestoreTime", ConvertDateTimeToRoundtripString(restorePoint.RestoreTime));
            XmlUtil.AddXmlNode(result, "ReportText", restorePoint.SnapshotReport);
            XmlUtil.AddXmlNode(result, "WMD", restorePoint.WriterMetadataDocument);
            XmlUtil.AddXmlNode(result, "BCD", restorePoint.BackupComponentDocument);

            if (componentInfoList != null && componentInfoList.Count > 0)
            {
                result.AppendFormat("<{0}>", "SAVEDCOMPONENTINFO");
                foreach (ComponentInfo component in componentInfoList)
                {
                    ResultFormatter.FormatComponentInfo(result, component, false);
                }
                result.AppendFormat("</{0}>", "SAVEDCOMPONENTINFO");
            }

            result.AppendFormat("</{0}>", "RESTOREPOINT");

            return result.ToString();
        }
        //-------------------------------------------------------
        public static string FormatRestorePoint(RestorePoint restorePoint)
        {
            // Matches the overload above except that no SAVEDCOMPONENTINFO block is ever written.
            StringBuilder result = new StringBuilder();

            result.AppendFormat("<{0}>", "RESTOREPOINT");

            ResultFormatter.FormatRestorePointCommon(restorePoint, result);
            XmlUtil.AddXmlNode(result, "RestorePointID", restorePoint.RestorePointID);
            XmlUtil.AddXmlNode(result, "RestoreTime", ConvertDateTimeToRoundtripString(restorePoint.RestoreTime));
            XmlUtil.AddXmlNode(result, "ReportText", restorePoint.SnapshotReport);
            XmlUtil.AddXmlNode(result, "WMD", restorePoint.WriterMetadataDocument);
            XmlUtil.AddXmlNode(result, "BCD", restorePoint.BackupComponentDocument);

            result.AppendFormat("</{0}>", "RESTOREPOINT");

            return result.ToString();
        }

        /// <summary>
        /// Appends only child nodes, so the caller must already have opened the RESTOREPOINT
        /// element and must close it afterward. The nodes are written in a fixed order that ends
        /// with the SNAPSHOT elements.
        /// </summary>
        private static void FormatRestorePointCommon(RestorePoint restorePoint, StringBuilder result)
        {
            XmlUtil.AddXmlNode(result, "SnapshotSetId", restorePoint.RestorePointID);
            XmlUtil.AddXmlNode(result, "BackupID", restorePoint.BackupSetID);
            // A true FullBackup gives "Full" and a false one gives "Copy"; BackupType in
            // FormatBackupSet uses the same mapping.
            XmlUtil.AddXmlNode(result, "BackupType", restorePoint.FullBackup ? "Full" : "Copy");
            XmlUtil.AddXmlNode(result, "Created", ConvertDateTimeToRoundtripString(restorePoint.CreateTimeStamp));
            XmlUtil.AddXmlNode(result, "Completed", ConvertDateTimeToRoundtripString(restorePoint.CompleteTimeStamp));
            XmlUtil.AddXmlNode(result, "Type", restorePoint.Transportable ? "Transportable" : "Non-Transportable");
            // Status is readable text from GetBackupStatus. The numeric BackupState node below
            // carries the same state as an integer.
            XmlUtil.AddXmlNode(result, "Status", GetBackupStatus(restorePoint));
            // Imported, Exposed and Keep are written as integers 1 or 0, not as booleans.
            XmlUtil.AddXmlNode(result, "Imported", restorePoint.Imported ? 1 : 0);
            XmlUtil.AddXmlNode(result, "Exposed", restorePoint.Exposed ? 1 : 0);
            XmlUtil.AddXmlNode(result, "Keep", restorePoint.Keep ? 1 : 0);
            XmlUtil.AddXmlNode(result, "LicenseType", restorePoint.LicenseType);
            XmlUtil.AddXmlNodeLazy(result, "Notes", restorePoint.Notes);
            XmlUtil.AddXmlNode(result, "ExtensionOptions", restorePoint.ExtensionOptions);
            XmlUtil.AddXmlNode(result, "RestoreTime", ConvertDateTimeToRoundtripString(restorePoint.RestoreTime));
            // Verified holds the integer value of the VerificationState enum.
            XmlUtil.AddXmlNode(result, "Verified", (int)restorePoint.VerificationResult);

            // VerificationTime is written only after a successful verification. For any other
            // result the node is absent, not empty.
            if( restorePoint.VerificationResult == ReplayManagerAPI.Extension.VerificationState.Success )
                XmlUtil.AddXmlNode(result, "VerificationTime", ConvertDateTimeToRoundtripString(restorePoint.VerificationComplete));

            ReplayManagerAPI.Extension.BackupState bs;

            // Translates the data model's BackupStatus into the extension API's BackupState. Any
            // status not listed here, including values added later, maps to Invalid, and the
            // result is written as an integer.
            switch (restorePoint.BackupState)
            {
                case BackupStatus.Successful:
                    bs = ReplayManagerAPI.Extension.BackupState.Successful;
                    break;
                case BackupStatus.BackupInProgress:
                    bs = ReplayManagerAPI.Extension.BackupState.BackupInProgress;
                    break;
                case BackupStatus.Failed:
                    bs = ReplayManagerAPI.Extension.BackupState.Failed;
                    break;
                case BackupStatus.DeleteInProgress:
                    bs = ReplayManagerAPI.Extension.BackupState.DeleteInProgress;
                    break;
                default:
                    bs = ReplayManagerAPI.Extension.BackupState.Invalid;
                    break;
            }

            XmlUtil.AddXmlNode(result, "BackupState", (int)bs);

            // Deleted is written here as the string "1" or "0". FormatBackupSet instead writes it
            // as an integer cast.
            XmlUtil.AddXmlNode(result, "Deleted", restorePoint.Deleted ? "1" : "0");
            XmlUtil.AddXmlNode(result, "LastModified", restorePoint.LastModified);

            // add snapshot info 
            FormatSnapshotInfo(restorePoint.Snapshots, result);
        }
        //-------------------------------------------------------
        public static string GetBackupStatus(RestorePoint restorePoint)
        {
            // Returns the text for the Status node. A successful transportable point gives
            // "Available" if not imported, "Imported" if imported, or "Imported and Exposed" if it
            // is also exposed. A successful non-transportable point always gives "Imported
            // (Non-transportable)", whatever its Imported flag says.
            switch (restorePoint.BackupState)
            {
                case BackupStatus.Successful:
                    if (restorePoint.Transportable)
                    {
                        if (restorePoint.Imported)
                        {
                            if (restorePoint.Exposed)
                            {
                                return "Imported and Exposed";
                            }
                            else
                            {
                                return "Imported";
                            }
                        }
                        else
                        {
                            return "Available";
                        }
                    }
                    else
                    {
                        return "Imported (Non-transportable)";
                    }
                case BackupStatus.BackupInProgress:
                    return "Backup in progress";
                case BackupStatus.Failed:
                    return "Failed";
                case BackupStatus.DeleteInProgress:
                    return "Deletion in progress";
                default:
                    return "Invalid";
            }
        }
        //-------------------------------------------------------
        public static void FormatSnapshotInfo(IEnumerable<Snapshot> snapshots, StringBuilder xmlBuffer)
        {
            // if .Count() is 0, loop is never hit
            foreach (Snapshot snap in snapshots)
            {
                // No wrapper element surrounds the sequence, so each SNAPSHOT element sits
                // directly inside whatever element the caller has open.
                xmlBuffer.AppendFormat("<{0}>", "SNAPSHOT");
                XmlUtil.AddXmlNode(xmlBuffer, "SnapshotId", snap.SnapshotID);
                XmlUtil.AddXmlNode(xmlBuffer, "OriginalMountPoint", snap.SourceMountPoint);
                XmlUtil.AddXmlNode(xmlBuffer, "ExposedMountPoint", snap.ExposedMountPoint);
                XmlUtil.AddXmlNode(xmlBuffer, "LastModified", snap.LastModified);

                XmlUtil.AddXmlNodeLazy(xmlBuffer, "FileSystem", snap.FileSystem);
                XmlUtil.AddXmlNodeLazy(xmlBuffer, "Attributes", snap.Attributes);

                xmlBuffer.AppendFormat("</{0}>", "SNAPSHOT");
            }
        }
        //-------------------------------------------------------
        public static void FormatBackupSet(StringBuilder result, BackupSet backupSet)
        {
            // Forwards a null component list, so no SAVEDCOMPONENTINFO block is written.
            ResultFormatter.FormatBackupSet(result, backupSet, null);
        }
        //-------------------------------------------------------
        public static void FormatBackupSet(StringBuilder result, BackupSet backupSet, IList<BackupSetComponentInfo> componentInfoList)
        {
            // Tick zero equals DateTime.MinValue and serves as the "never happened" marker for
            // LastRun and LastSuccess.
            DateTime dtInvalidDateTime = new DateTime(0);

            result.AppendFormat("<{0}>", "BACKUPSET");
            XmlUtil.AddXmlNode(result, "BackupID", backupSet.BackupSetID);
            XmlUtil.AddXmlNode(result, "BackupSubject", backupSet.Description);
            XmlUtil.AddXmlNode(result, "SnapType", backupSet.Transportable ? "Transportable" : "Non-Transportable");
            XmlUtil.AddXmlNode(result, "BackupType", backupSet.FullBackup ? "Full" : "Copy");
            XmlUtil.AddXmlNode(result, "TimeCreated", ConvertDateTimeToRoundtripString(backupSet.CreateTimeStamp));
            // If LastRun equals tick zero, the node holds the literal "Never"; otherwise it holds
            // the "O" round-trip string.
            XmlUtil.AddXmlNode(result, "LastRun", backupSet.LastRun == dtInvalidDateTime ? "Never" : ConvertDateTimeToRoundtripString(backupSet.LastRun));
            XmlUtil.AddXmlNode(result, "LastSuccessfulRun", backupSet.LastSuccess == dtInvalidDateTime ? "Never" : ConvertDateTimeToRoundtripString(backupSet.LastSuccess)); 
            XmlUtil.AddXmlNode(result, "VolumeBackup", backupSet.VolumeBasedBackup ? "1" : "0");
            XmlUtil.AddXmlNode(result, "ExtensionOptions", backupSet.ExtensionOptions);

            // Only one retention node is written, named after the retention type. Any type other
            // than Days or Sets writes neither node, and RetentionCount is then omitted.
            if (backupSet.RetentionType == RetentionType.Days)
                XmlUtil.AddXmlNode(result, "RetentionDays", backupSet.RetentionCount);
            else if (backupSet.RetentionType == RetentionType.Sets)
                XmlUtil.AddXmlNode(result, "RetentionSets", backupSet.RetentionCount);

            // A missing or deleted schedule writes only SchedType 0 and MaximumRetryCount 0.
            // ScheduleState, SchedStart, RecurType and RetryInterval are then absent.
            if (backupSet.Schedule == null || backupSet.Schedule.Deleted)
            {
                XmlUtil.AddXmlNode(result, "SchedType", 0);
                XmlUtil.AddXmlNode(result, "MaximumRetryCount", 0);
            }
            else
            {
                ExecutionSchedule sched = backupSet.Schedule;

                // ScheduleState is 1 when the schedule is enabled and 2 when it is disabled.
                XmlUtil.AddXmlNode(result, "ScheduleState", backupSet.Schedule.Enabled ? 1 : 2);

                // A one-time schedule gets SchedType 1 and RecurType 0 and skips every recurrence
                // field.
                if (!sched.Recurring)
                {
                    XmlUtil.AddXmlNode(result, "SchedType", 1);
                    XmlUtil.AddXmlNode(result, "SchedStart", ConvertDateTimeToRoundtripString(sched.ScheduleStart));
                    XmlUtil.AddXmlNode(result, "RecurType", 0);
                }
                else
                {
                    // A recurring schedule gets SchedType 2. RecurType is 1 for daily, 2 for
                    // weekly and 3 otherwise, and Daily is tested first, so a schedule flagged
                    // both daily and weekly reports 1.
                    XmlUtil.AddXmlNode(result, "SchedType", 2);
                    XmlUtil.AddXmlNode(result, "SchedStart", ConvertDateTimeToRoundtripString(sched.ScheduleStart));
                    if (sched.Daily)
                    {
                        XmlUtil.AddXmlNode(result, "RecurType", 1);
                    }
                    else if (sched.Weekly)
                    {
                        XmlUtil.AddXmlNode(result, "RecurType", 2);
                    }
                    else
                    {
                        XmlUtil.AddXmlNode(result, "RecurType", 3);
                    }

                    // SchedEnd is written only with a non-zero MinuteInterval. A recurring
                    // schedule with interval 0 writes neither node.
                    if (sched.MinuteInterval != 0)
                    {
                        XmlUtil.AddXmlNode(result, "MinuteInterval", sched.MinuteInterval);
                        XmlUtil.AddXmlNode(result, "SchedEnd", ConvertDateTimeToRoundtripString(sched.ScheduleEnd));
                    }

                    XmlUtil.AddXmlNode(result, "OcursEvery", sched.OccursEvery);
                    XmlUtil.AddXmlNode(result, "OccurDays", sched.OccurringDays);
                    // Monthly is tested on its own, apart from the Daily and Weekly chain above. A
                    // non-zero DayOccurrenceInMonth is written as is; otherwise an OccurDays of 0
                    // and the DayNumber are appended after the OccurDays already written.
                    if (sched.Monthly)
                    {
                        if (sched.DayOccurrenceInMonth != 0)
                        {
                            XmlUtil.AddXmlNode(result, "DayOccurrenceInMonth", sched.DayOccurrenceInMonth);
                        }
                        else
                        {
                            XmlUtil.AddXmlNode(result, "OccurDays", 0);
                            XmlUtil.AddXmlNode(result, "DayNumber", sched.DayNumber);
                        }
                    }
                }

                // Retry settings are read from the schedule only when it exists and is not
                // deleted.
                XmlUtil.AddXmlNode(result, "RetryInterval", backupSet.Schedule.RetryInterval);
                XmlUtil.AddXmlNode(result, "MaximumRetryCount", backupSet.Schedule.MaximumRetryCount);
            }

            // Deleted is written as an integer cast of the backup set's value.
            XmlUtil.AddXmlNode(result, "Deleted", (int)backupSet.Deleted);
            XmlUtil.AddXmlNode(result, "LastModified", backupSet.LastModified);
            XmlUtil.AddXmlNode(result, "Extension", backupSet.ExtensionName);
            XmlUtil.AddXmlNode(result, "ApplicationID", backupSet.AppID);
            // AsyncResponse is always "1" for every backup set.
            XmlUtil.AddXmlNode(result, "AsyncResponse", "1");



            // The selected components' display names are joined with "|", in the same way as in
            // FormatRestorePoint.
            XmlUtil.AddXmlNode(result, "Components", String.Join("|", backupSet.SelectedComponents.Select(c => c.DisplayName).ToArray()));
            // Entries are written with includeBackupsetID false, so no BackupSetID repeats inside
            // the backup set's own element.
            if (componentInfoList != null && componentInfoList.Count > 0)
            {
                result.AppendFormat("<{0}>", "SAVEDCOMPONENTINFO");
                foreach (BackupSetComponentInfo component in componentInfoList)
                {
                    ResultFormatter.FormatComponentInfo(result, component, false);
                }
                result.AppendFormat("</{0}>", "SAVEDCOMPONENTINFO");
            }

            result.AppendFormat("</{0}>", "BACKUPSET");
        }
        //---------------------------------------------
        public static void FormatComponentInfo(StringBuilder result, ComponentInfo component)
        {
            // This overload defaults includeBackupsetID to true, so a BackupSetComponentInfo
            // passed on its own carries its BackupSetID.
            ResultFormatter.FormatComponentInfo(result, component, true);
        }
        //---------------------------------------------
        public static void FormatComponentInfo(StringBuilder result, ComponentInfo component, bool includeBackupsetID)
        {
            // Each call writes one self-contained element. BackupSetID appears only when the
            // object is a BackupSetComponentInfo and the flag is true, so a plain ComponentInfo
            // never gets it. Any text field that is null or empty is left out rather than written
            // empty.
            result.AppendFormat("<{0}>", "SAVEDCOMPONENTINFO");
            if (component is BackupSetComponentInfo && includeBackupsetID)
            {
                XmlUtil.AddXmlNode(result, "BackupSetID", ((BackupSetComponentInfo)component).BackupSetID);
            }
            if (!String.IsNullOrEmpty(component.Name))
            {
                XmlUtil.AddXmlNode(result, "Name", component.Name);
            }
            if (!String.IsNullOrEmpty(component.DisplayName))
            {
                XmlUtil.AddXmlNode(result, "DisplayName", component.DisplayName);
            }
            if (!String.IsNullOrEmpty(component.Caption))
            {
                XmlUtil.AddXmlNode(result, "Caption", component.Caption);
            }
            if (!String.IsNullOrEmpty(component.LogicalPath))
            {
                XmlUtil.AddXmlNode(result, "LogicalPath", component.LogicalPath);
            }
            if (!String.IsNullOrEmpty(component.ServerInstance))
            {
                XmlUtil.AddXmlNode(result, "ServerInstance", component.ServerInstance);
            }
            result.AppendFormat("</{0}>", "SAVEDCOMPONENTINFO");
        }
        //---------------------------------------------
        public static void FormatVolumeInfo(StringBuilder result, VolumeInfoClass volumeInfo)
        {
            // The attributes are copied into a list and joined with "|", so attributes X and Y
            // give "X|Y".
            string attr = String.Join("|", new List<string>(volumeInfo.Attributes).ToArray());

            result.AppendFormat("<{0}>", "VOLUMEINFO");
            XmlUtil.AddXmlNode(result, "Device", volumeInfo.VolumeDeviceID);
            XmlUtil.AddXmlNode(result, "MountPoint", volumeInfo.GetJoinedMountPointString(false));
            XmlUtil.AddXmlNode(result, "Label", volumeInfo.VolumeLabel);
            XmlUtil.AddXmlNode(result, "ExposedShadow", volumeInfo.IsExposedShadow ? 1 : 0);
            XmlUtil.AddXmlNode(result, "ClusterSharedVolume", volumeInfo.IsCsvVolume ? 1 : 0);
            XmlUtil.AddXmlNode(result, "CsvLocalOwned", volumeInfo.IsCsvLocallyOwned ? 1 : 0);
            XmlUtil.AddXmlNodeLazy(result, "FileSystem", volumeInfo.Filesystem);
            XmlUtil.AddXmlNodeLazy(result, "Attributes", attr);
            // Each disk of the volume becomes a nested DISKINFO element inside this VOLUMEINFO
            // element, in the order VolumeDisks yields them.
            foreach (DiskInfoClass diskInfo in volumeInfo.VolumeDisks)
            {
                ResultFormatter.FormatDiskInfo(result, diskInfo);
            }
            result.AppendFormat("</{0}>", "VOLUMEINFO");
        }
        //------------------------
        public static void FormatDiskInfo(StringBuilder result, DiskInfoClass diskInfo)
        {
            result.AppendFormat("<{0}>", "DISKINFO");
            XmlUtil.AddXmlNode(result, "SystemSN", diskInfo[DiskInfoClass.INFO_SSN]);
            XmlUtil.AddXmlNode(result, "VolumeIndex", diskInfo[DiskInfoClass.INFO_VOL]);
            XmlUtil.AddXmlNode(result, "ControllerSN", diskInfo[DiskInfoClass.INFO_CID]);
            XmlUtil.AddXmlNode(result, "ManagementIP", diskInfo[DiskInfoClass.INFO_MIP]);
            XmlUtil.AddXmlNode(result, "SystemName", diskInfo[DiskInfoClass.INFO_SYSNAME]);
            XmlUtil.AddXmlNode(result, "DiskNumber", diskInfo.DiskNumber);
            XmlUtil.AddXmlNode(result, "DiskDevice", diskInfo.DiskDeviceID);
            XmlUtil.AddXmlNode(result, "Caption", diskInfo.DiskCaption);
            XmlUtil.AddXmlNode(result, "ProductID", diskInfo.DiskProductID);
            XmlUtil.AddXmlNode(result, "VendorID", diskInfo.DiskVendorID);
            XmlUtil.AddXmlNode(result, "ProductVersion", diskInfo.DiskProductRev);
            XmlUtil.AddXmlNode(result, "SerialNumber", diskInfo.DiskSerialNumber);
            result.AppendFormat("</{0}>", "DISKINFO");
        }
        //----------------------------
        public static void FormatAvailableDrives(StringBuilder result, IList<string> availableDrives)
        {
            // A null or empty list appends nothing. Otherwise the node name is built as
            // "SERVICEHOSTAVAILABLEDRIVES", and drives "C:" and "D:" give the value "C:|D:".
            if (availableDrives != null && availableDrives.Count > 0)
            {
                XmlUtil.AddXmlNode(result, String.Format("{0}AVAILABLEDRIVES", "SERVICEHOST"), String.Join("|", availableDrives));
            }
        }
        //--------------------------------------------------
        public static string ConvertDateTimeToRoundtripString(DateTime dt)
        {
            // "O" gives 7 digits for fractional seconds, and that is good if we think we'll need it later
            return dt.ToString("O");
        }
        //----------------------
        public static string ConvertDateTimeToRoundtripString(string dateTime)
        {
            // The input is parsed with DateTime.TryParse under the current culture. Text that
            // fails to parse, including null, is logged at debug level and yields an empty string
            // instead of an exception.
            DateTime outDt = DateTime.MinValue;

            // The parsed value's Kind decides the suffix of the "O" output: Utc ends in Z, Local
            // carries an offset and Unspecified carries neither.
            if (DateTime.TryParse(dateTime, out outDt))
            {
                return ConvertDateTimeToRoundtripString(outDt);
            }
            else
            {
                Logger.WriteLogDebug("Error Parsing date-time: \"{0}\"", dateTime);
                return String.Empty;
            }
        }
        //----------------------
        public static string ConvertDateTimeToRoundtripString(Int64 ticks, DateTimeKind kind)
        {
            // The range check keeps the DateTime constructor from throwing on bad ticks.
            // DateTime.MinValue.Ticks is 0, so any negative value, such as -1, is logged and
            // returns an empty string.
            if (ticks >= DateTime.MinValue.Ticks && ticks <= DateTime.MaxValue.Ticks)
            {
                return ConvertDateTimeToRoundtripString(new DateTime(ticks, kind));
            }
            else
            {
                Logger.WriteLogDebug("Ticks are not within a valid range: \"{0}\"", ticks);
                return String.Empty;
            }
        }

        #endregion
    }
}
