/*
 * Converts one extension's legacy backup data, kept in a folder under the install path named after
 * its legacy application name, into BackupSet, ExecutionSchedule, RestorePoint and Snapshot
 * records that are saved as they are built. MigrateExtensionData drives the run: for each legacy
 * prepared set it maps the fields and picks components from the set or, failing that, from its
 * first run that lists any. It then converts the schedule and verification options, saves the set,
 * and builds and saves one restore point per legacy run. The static helpers do the lookups it
 * needs: reshaping report files, finding each run's component XML document by trying several file
 * names, and resolving each snapshot's source volume through that XML or a WMI query. A marker
 * file is written only when the loop finishes without an escaping exception, and its presence
 * makes later calls return at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Galnoren.Common.Logging;
using DevExpress.XtraScheduler;
using ReplayManager.Data;
using ReplayManager.Data.Model;
using ReplayManagerAPI.Extension;
using ReplayManagerCommon.Common;
using ReplayManagerCommon.Utils;
using ReplayManagerLib.Common;
using ReplayManagerLib.Communication;
using ReplayManagerLib.Scheduler;
using ReplayManagerRequestor;
using ReplayManagerRequestor.RequestHandlers;
using ReplayManagerVerifyLib;
using ReplayManagerVerifyLib.ComponentInfo;
using RecurrenceType = DevExpress.XtraScheduler.RecurrenceType;

namespace ReplayManagerService
{
    /// <summary>
    /// Each instance works on the single extension given to its constructor; every other method is
    /// static and gets what it needs through its arguments.
    /// </summary>
    public class LegacyConverter
    {
        /// <summary>
        /// Supplies the legacy and current application names, the application ID and the
        /// FixUpgradedComponentInfo hook used during conversion.
        /// </summary>
        ReplayManagerRequestor.ReplayManagerExtension extension;

        /// <summary>
        /// Stores the extension without checking it; a null value is accepted here and only
        /// reported when MigrateExtensionData runs, which then does nothing.
        /// </summary>
        public LegacyConverter(ReplayManagerExtension extension)
        {
            this.extension = extension;
        }

        /// <summary>
        /// Nothing happens when the extension is null, when the legacy folder is absent, or when
        /// the marker shows the folder was already migrated. Every exception that escapes the
        /// conversion is caught and logged as a warning. A failure therefore writes no marker, so
        /// the next call starts again from the first legacy set.
        /// </summary>
        public void MigrateExtensionData()
        {
            if (extension == null)
            {
                Logger.WriteLog("Migration of extension data cannot continue, extension passed was not a ReplayManagerExtension!");
                return;
            }

            try
            {
                // The folder is the install path and the legacy application name joined by a
                // backslash, e.g. an install path C:\App and name Foo give C:\App\Foo.
                string dataDirectory = string.Format("{0}\\{1}", XmlConfig.GetInstallPath(), extension.LegacyApplicationName);

                Logger.WriteLog("Checking directory {0}", dataDirectory);

                // IsExtensionMigrated may also try to delete the folder when its marker is
                // oversized, but it still returns true, so the run stops either way.
                if (!Directory.Exists(dataDirectory) || IsExtensionMigrated(dataDirectory))
                {
                    // No data found, nothing to convert
                    return;
                }

                // DateTime(0) is tick zero, the same as DateTime.MinValue; legacy timestamps equal
                // to it are treated as never set in the restore point checks below.
                DateTime concreteNull = new DateTime(0);

                // Read once and passed to LookupAffectedVolume for every snapshot of every set, so
                // all lookups see the same volume list.
                VolumeUtilEx volUtil = VolumeUtilEx.GetVolumeInfoNoRefresh();

                Logger.WriteLog("Filling storage data for extension {0}", extension.Name);

                // The storage is filled once and shared by ConvertLegacySchedule for every set; it
                // is disposed only after all sets are processed.
                using (SchedulerStorage sched = new SchedulerStorage())
                {
                    // Restore scheduler information
                    SchedulerHelper.FillStorageData(sched);

                    // The result is an ArrayList, so the foreach below casts each element to
                    // PreparedBackupSet; an element of another type throws InvalidCastException,
                    // which ends the whole migration through the outer catch.
                    ArrayList backupSets = PreparedBackupSet.RestoreBackupSets(extension.LegacyApplicationName);

                    Logger.WriteLog("Read in {0} backup sets for {1}", backupSets.Count, extension.ApplicationName);

                    foreach (PreparedBackupSet preparedSet in backupSets)
                    {
                        // Called before any field of the set is copied below, so the mapping reads
                        // whatever state OpenSet leaves on the set.
                        preparedSet.OpenSet(extension.LegacyApplicationName, true);

                        // Legacy field names differ from the new ones: BackupRequest becomes the
                        // set ID, BackupSubject the description, NotifyOnBackup the FullBackup
                        // flag and PostParams the verification info. Transportable comes from bit
                        // 32 of BackupContext, e.g. a context of 33 gives true and 1 gives false.
                        BackupSet newBackupSet = new BackupSet()
                        {
                            AppID = extension.ApplicationID,
                            BackupSetID = preparedSet.BackupRequest,
                            CreateTimeStamp = preparedSet.TimeCreated,
                            Description = preparedSet.BackupSubject,
                            ExtensionName = extension.ApplicationName,
                            FullBackup = preparedSet.NotifyOnBackup,
                            LastRun = preparedSet.TimeExecuted,
                            LastSuccess = preparedSet.TimeSuccess,
                            Transportable = ((preparedSet.BackupContext & 32) == 32),
                            VerificationInfo = preparedSet.PostParams,
                            VolumeBasedBackup = preparedSet.VolumeBasedBackup
                        };

                        // Old retention types are slightly different
                        if (preparedSet.DeleteBackupOption == 0)
                        {
                            // Option 0 maps to day-based retention using DeleteBackupDays; any
                            // other value, not just 1, maps to set-count retention using
                            // DeleteBackupSnaps.
                            newBackupSet.RetentionType = RetentionType.Days;
                            newBackupSet.RetentionCount = preparedSet.DeleteBackupDays;
                        }
                        else
                        {
                            newBackupSet.RetentionType = RetentionType.Sets;
                            newBackupSet.RetentionCount = preparedSet.DeleteBackupSnaps;
                        }

                        string backupLog = preparedSet.ReportPath;

                        // A null or empty report path skips the override; restore points below
                        // fall back to the set's report when their own comes out empty.
                        if (!string.IsNullOrEmpty(backupLog))
                        {
                            newBackupSet.OverrideReportLog(GetReportFile(backupLog));
                        }

                        // Old extensions are not like new extensions, they support volume based backups too
                        if (preparedSet.VolumeBasedBackup == true)
                        {
                            // Volume-based sets store mount points instead of components; each
                            // mount point becomes a component whose DisplayName and LogicalPath
                            // are both that mount point, e.g. D:\ for both.
                            foreach (VolumeInfoClass vic in preparedSet.VolumeListSelected)
                            {
                                BackupSetComponentInfo vicTemp = new BackupSetComponentInfo();

                                vicTemp.DisplayName = vic.VolumeMountPoint;
                                vicTemp.LogicalPath = vic.VolumeMountPoint;

                                newBackupSet.SelectedComponents.Add(vicTemp);
                            }
                        }
                        else
                        {
                            // Selections nest two levels: each ComponentsInfoClass holds several
                            // legacy ComponentInfo entries, and every entry becomes its own
                            // component on the new set.
                            foreach (ComponentsInfoClass compInfoClass in preparedSet.ComponentsListSelected)
                            {
                                foreach (ReplayManagerLib.Common.ComponentInfo oldFormatInfo in compInfoClass.Components)
                                {
                                    // The generic conversion runs first and
                                    // FixUpgradedComponentInfo runs after it, so the extension
                                    // sees the mapped values and can overwrite them before the
                                    // component is added.
                                    BackupSetComponentInfo compInfo = ConvertLegacyComponent(oldFormatInfo);

                                    // Give the extension wiggle room to adapt old information to the new format
                                    extension.FixUpgradedComponentInfo(oldFormatInfo, compInfo);

                                    newBackupSet.SelectedComponents.Add(compInfo);
                                }
                            }
                        }

                        // Sometimes we need to look at the last backupset to see what was selected
                        if (newBackupSet.SelectedComponents == null || newBackupSet.SelectedComponents.Count == 0)
                        {
                            // When the set itself listed nothing, its runs are scanned in order
                            // and the first run yielding at least one component or volume supplies
                            // the whole selection; runs yielding nothing are skipped. The set's
                            // VolumeBasedBackup flag is overwritten to match that run, so a set
                            // can switch between volume-based and component-based here.
                            bool componentFound = false;

                            foreach (ScheduledBackupSet sbsEntry in preparedSet.BackupSets)
                            {
                                if (sbsEntry.VolumeBasedBackup == false)
                                {
                                    foreach (ComponentsInfoClass compInfoClass in sbsEntry.ComponentsListSelected)
                                    {
                                        foreach (ReplayManagerLib.Common.ComponentInfo oldFormatInfo in compInfoClass.Components)
                                        {
                                            BackupSetComponentInfo compInfo = ConvertLegacyComponent(oldFormatInfo);

                                            // Give the extension wiggle room to adapt old information to the new format
                                            extension.FixUpgradedComponentInfo(oldFormatInfo, compInfo);

                                            newBackupSet.SelectedComponents.Add(compInfo);

                                            componentFound = true;
                                            newBackupSet.VolumeBasedBackup = false;
                                        }
                                    }
                                }
                                else
                                {
                                    // Same mount-point mapping as for volume-based sets above.
                                    foreach (VolumeInfoClass vic in sbsEntry.VolumeListSelected)
                                    {
                                        BackupSetComponentInfo vicTemp = new BackupSetComponentInfo();

                                        vicTemp.DisplayName = vic.VolumeMountPoint;
                                        vicTemp.LogicalPath = vic.VolumeMountPoint;

                                        newBackupSet.SelectedComponents.Add(vicTemp);

                                        componentFound = true;
                                        newBackupSet.VolumeBasedBackup = true;
                                    }
                                }

                                // Stopping after the first run with results keeps components from
                                // several runs from being merged into one selection.
                                if (componentFound)
                                {
                                    break;
                                }
                            }
                        }

                        if (newBackupSet.SelectedComponents == null ||
                            newBackupSet.SelectedComponents.Count == 0)
                        {
                            // A set with no components is still converted and saved with an empty
                            // selection; only this warning records it.
                            Logger.WriteEventWarning("While converting the legacy Backup Set [{0}], no components could be found.", newBackupSet.Description);
                        }

                        // Convert the available scheduling information
                        newBackupSet.Schedule = ConvertLegacySchedule(sched, preparedSet);

                        // Was verification enabled at the backup set level?
                        if (!string.IsNullOrEmpty(preparedSet.PostParams))
                        {
                            // PostParams is hyphen-separated hex text, e.g. "0A-FF-01" becomes
                            // bytes 0x0A, 0xFF, 0x01, which are deserialized with BinaryFormatter
                            // as a list of verification components. Any parse, cast or
                            // deserialization error is logged and only skips the verification
                            // option; the set is still saved.
                            try
                            {
                                // Read properties from blob
                                MemoryStream postParamsMemoryStream = new MemoryStream();

                                foreach (string hexByte in preparedSet.PostParams.Split('-'))
                                {
                                    postParamsMemoryStream.WriteByte(byte.Parse(hexByte, System.Globalization.NumberStyles.HexNumber));
                                }

                                // Writing left the position at the end of the stream; without
                                // rewinding, Deserialize would find no data to read.
                                postParamsMemoryStream.Position = 0;

                                BinaryFormatter binFormatter = new BinaryFormatter();

                                List<VerificationComponentInfo> availableComponentsForVerification = (List<VerificationComponentInfo>)binFormatter.Deserialize(postParamsMemoryStream);

                                // An empty list adds no option at all, and only the first
                                // component's throttle is used.
                                if (availableComponentsForVerification.Count > 0)
                                {
                                    // The option is VERIFY alone for a throttle of zero or less
                                    // and VERIFY=n otherwise, e.g. a throttle of 50 gives
                                    // VERIFY=50.
                                    StringBuilder verificationOptions = new StringBuilder("VERIFY");

                                    if (availableComponentsForVerification[0].VerificationThrottle > 0)
                                    {
                                        verificationOptions.AppendFormat("={0}", availableComponentsForVerification[0].VerificationThrottle);
                                    }

                                    // Options are joined with a pipe, so existing options A=1
                                    // become A=1|VERIFY=50; with no existing options the verify
                                    // option stands alone.
                                    if (string.IsNullOrEmpty(newBackupSet.ExtensionOptions))
                                    {
                                        newBackupSet.ExtensionOptions = verificationOptions.ToString();
                                    }
                                    else
                                    {
                                        newBackupSet.ExtensionOptions = string.Format("{0}|{1}", newBackupSet.ExtensionOptions, verificationOptions.ToString());
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.WriteLog("Error deserializing verification parameters. {0}", ex.ToString());
                            }
                        }

                        // The set is saved before its restore points are built, and every restore
                        // point below carries this set's BackupSetID.
                        newBackupSet.Save();

                        // Begin conversion of RestorePoint items
                        Logger.WriteLog("There are {0} restore points for backup set {1}", preparedSet.BackupSets.Count, newBackupSet.BackupSetID);

                        // One restore point per legacy run, identified by the run's SetID and
                        // marked Successful regardless of the run's own outcome.
                        foreach (ScheduledBackupSet rpScheduledBackupSet in preparedSet.BackupSets)
                        {
                            // Exposed comes from bit 1048576 (0x100000) and Imported from bit
                            // 524288 (0x80000) of the run's BackupContext, Transportable from bit
                            // 32 as for the set.
                            RestorePoint rp = new RestorePoint()
                            {
                                BackupSetID = newBackupSet.BackupSetID,
                                CompleteTimeStamp = rpScheduledBackupSet.TimeExecuted,
                                CreateTimeStamp = rpScheduledBackupSet.StartExecute,
                                Exposed = ((rpScheduledBackupSet.BackupContext & 1048576) == 1048576),
                                Imported = ((rpScheduledBackupSet.BackupContext & 524288) == 524288),
                                RestorePointID = rpScheduledBackupSet.SetID,
                                BackupState = BackupStatus.Successful,
                                Transportable = ((rpScheduledBackupSet.BackupContext & 32) == 32),
                                VerificationComplete = rpScheduledBackupSet.VerifyTime
                            };

                            // When either timestamp is unset, both become the later of the two,
                            // e.g. an unset create time and a complete time of 10:05 give 10:05
                            // for both; if both are unset, both stay at DateTime(0).
                            if (rp.CompleteTimeStamp == concreteNull || rp.CreateTimeStamp == concreteNull)
                            {
                                DateTime fallback = (rp.CompleteTimeStamp > rp.CreateTimeStamp) ? rp.CompleteTimeStamp : rp.CreateTimeStamp;

                                rp.CompleteTimeStamp = fallback;
                                rp.CreateTimeStamp = fallback;
                            }

                            // Check to see if verification was run
                            if (rp.VerificationComplete != concreteNull)
                            {
                                // The result comes from the parent set's ErrorString, not from the
                                // run, compared case-insensitively: "Success" also marks the point
                                // verified, while "Unable To Verify" and any other text set only
                                // the matching state. Points with an unset VerifyTime are
                                // NotVerified whatever the text.
                                if (string.Compare(preparedSet.ErrorString, "Success", true) == 0)
                                {
                                    rp.Verified = true;
                                    rp.VerificationResult = VerificationState.Success;
                                }
                                else if (string.Compare(preparedSet.ErrorString, "Unable To Verify", true) == 0)
                                {
                                    rp.VerificationResult = VerificationState.UnableToVerify;
                                }
                                else
                                {
                                    rp.VerificationResult = VerificationState.Failed;
                                }
                            }
                            else
                            {
                                rp.VerificationResult = VerificationState.NotVerified;
                            }

                            // Each snapshot of the run becomes a Snapshot whose source mount point
                            // comes from LookupAffectedVolume, which returns its fallback text
                            // when no volume can be resolved.
                            foreach (Guid id in rpScheduledBackupSet.SnapshotIDs)
                            {
                                string mountPoint = LookupAffectedVolume(rpScheduledBackupSet, id, volUtil);

                                Snapshot snap = new Snapshot() { SnapshotID = id, SourceMountPoint = mountPoint };

                                rp.AddSnapshot(snap);
                            }

                            // Restore reporting information
                            rp.OverrideReportLog(GetReportFile(rpScheduledBackupSet.ReportPath));

                            // Set report equal to set report if missing
                            if (string.IsNullOrEmpty(rp.SnapshotReport))
                            {
                                // Falls back to the set's report when the run's report, read
                                // through GetReportFile, left SnapshotReport empty, e.g. for a
                                // missing file or one without lines of three fields.
                                rp.OverrideReportLog(newBackupSet.Report);
                            }

                            // Have to find the backupcomponentdocument file out in the wild because it doesn't exist in the legacy data format
                            rp.BackupComponentDocument = FindAndReadXMLDocumentFile(dataDirectory, rpScheduledBackupSet.SetID, rpScheduledBackupSet.TimeExecuted, rpScheduledBackupSet.TransportPath);

                            // Saved even when no component document was found, in which case
                            // BackupComponentDocument is an empty string.
                            rp.Save();
                        }
                    }
                }

                // Reached only when every set and restore point was processed without an escaping
                // exception; a failure jumps to the catch below and leaves no marker.
                MarkExtensionMigrated(dataDirectory);

                Logger.WriteLog("Conversion of legacy data complete for {0}", extension.Name);
            }
            catch (Exception ex)
            {
                // The warning gets only the message; the full exception text with its stack trace
                // goes to the regular log.
                Logger.WriteEventWarning("Error converting legacy backup set information: {0}", ex.Message);
                Logger.WriteLog(ex.ToString());
            }
        }

        /// <summary>
        /// Creates or overwrites upgraded.txt in the legacy folder with the single character 1;
        /// IsExtensionMigrated checks only that the file exists and its length, so this content
        /// matters only for its size.
        /// </summary>
        private static void MarkExtensionMigrated(string dataDirectory)
        {
            using (StreamWriter outputFile = new StreamWriter(string.Format("{0}\\upgraded.txt", dataDirectory)))
            {
                outputFile.Write("1");
            }
        }

        /// <summary>
        /// Returns true whenever upgraded.txt exists, whatever it holds, and false otherwise so
        /// migration proceeds. A marker of 100 characters or more also triggers an attempt to
        /// delete the legacy folder; any exception from that is logged at debug level and the
        /// method still returns true.
        /// </summary>
        private static bool IsExtensionMigrated(string dataDirectory)
        {
            // There is a 'marker' file to look for, simple file existence check
            if (File.Exists(string.Format("{0}\\upgraded.txt", dataDirectory)))
            {
                // This would be due to some sort of sullied install environment, typically in debug
                // Anything over 100 bytes is larger than intended, and we can remove the folder here.
                using (StreamReader inputFile = new StreamReader(string.Format("{0}\\upgraded.txt", dataDirectory)))
                {
                    // Length counts characters after decoding, so the one-character marker written
                    // by MarkExtensionMigrated stays well below the limit.
                    if (inputFile.ReadToEnd().Length >= 100)
                    {
                        try
                        {
                            Directory.Delete(dataDirectory);
                        }
                        catch (Exception ex)
                        {
                            Logger.WriteLogDebug("Error trying to remove legacy extension data: {0}", ex.Message);
                        }
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds a new schedule from the legacy summary restored through the shared storage; a set
        /// with no summary gets a null schedule, which MigrateExtensionData assigns as is. One-time
        /// schedules carry only a start time, while recurring ones get a kind flag, a time window
        /// or single time, a period and the day fields.
        /// </summary>
        private static ExecutionSchedule ConvertLegacySchedule(DevExpress.XtraScheduler.SchedulerStorage storage, PreparedBackupSet legacyBackupSet)
        {
            ScheduleSummaryClass sheduleSummary = SchedulerHelper.RestoreBackupSetSchedule(legacyBackupSet, storage);

            if (sheduleSummary == null)
            {
                return null;
            }

            // Keyed by the same BackupRequest value used as the new set's BackupSetID, and keeps
            // the legacy enabled state.
            ExecutionSchedule schedule = new ExecutionSchedule()
            {
                BackupSetID = legacyBackupSet.BackupRequest,
                Enabled = sheduleSummary.IsEnabled
            };

            // A one-time run keeps only its start time, with Recurring false and no day fields.
            if (sheduleSummary.IsOneTime)
            {
                schedule.ScheduleStart = sheduleSummary.OneTime;
                schedule.Recurring = false;
            }
            else
            {
                schedule.Recurring = true;

                // Only Daily, Weekly and Monthly set a flag; any other recurrence type leaves all
                // three false while the remaining recurring fields are still filled.
                switch (sheduleSummary.Recurrence.Type)
                {
                case RecurrenceType.Daily:
                    schedule.Daily = true;
                    break;
                case RecurrenceType.Weekly:
                    schedule.Weekly = true;
                    break;
                case RecurrenceType.Monthly:
                    schedule.Monthly = true;
                    break;
                }

                // Daily scheduling, really minute by minute scheduling, throw away
                // the occurring days since they are set by week.
                if (sheduleSummary.IsDailyOnce)
                {
                    // Once-a-day runs take DailyOnce as the start with no interval or end;
                    // otherwise DailyFrequency goes into MinuteInterval and DailyStart and
                    // DailyEnd bound the window, e.g. every 30 minutes from 08:00 to 18:00.
                    schedule.ScheduleStart = sheduleSummary.DailyOnce;
                }
                else
                {
                    schedule.MinuteInterval = sheduleSummary.DailyFrequency;
                    schedule.ScheduleStart = sheduleSummary.DailyStart;
                    schedule.ScheduleEnd = sheduleSummary.DailyEnd;
                }

                // Periodicity is copied to OccursEvery, e.g. 2 for a weekly recurrence every
                // second week.
                schedule.OccursEvery = sheduleSummary.Recurrence.Periodicity;

                // Day names are built for every non-monthly recurrence and for monthly ones tied
                // to a week of the month; a monthly recurrence on a fixed day number skips this
                // and gets OccurringDays 0 further down.
                if (sheduleSummary.Recurrence.Type != RecurrenceType.Monthly ||
                    (sheduleSummary.Recurrence.Type == RecurrenceType.Monthly &&
                     sheduleSummary.Recurrence.WeekOfMonth != DevExpress.XtraScheduler.WeekOfMonth.None))
                {
                    StringBuilder sb = new StringBuilder();

                    // As tested here, WeekDays bits are 0x01 SUN, 0x02 MON, 0x04 TUE, 0x08 WED,
                    // 0x10 THU, 0x20 FRI and 0x40 SAT. The combined masks are tested from largest
                    // to smallest so all seven days give the full list rather than the weekday or
                    // weekend list, e.g. 0x41 gives SAT|SUN.
                    if (((int)sheduleSummary.Recurrence.WeekDays & 0x7F) == 0x7F)
                    {
                        sb.Append("MON|TUE|WED|THU|FRI|SAT|SUN");
                    }
                    else if (((int)sheduleSummary.Recurrence.WeekDays & 0x3E) == 0x3E)
                    {
                        sb.Append("MON|TUE|WED|THU|FRI");
                    }
                    else if (((int)sheduleSummary.Recurrence.WeekDays & 0x41) == 0x41)
                    {
                        sb.Append("SAT|SUN");
                    }
                    else
                    {
                        // Otherwise each set bit adds its day with a trailing pipe, e.g. 0x0A
                        // gives MON|WED| and the TrimEnd below turns it into MON|WED; no set bits
                        // give an empty string.
                        if (((int)sheduleSummary.Recurrence.WeekDays & 0x02) == 0x02)
                        {
                            sb.Append("MON|");
                        }

                        if (((int)sheduleSummary.Recurrence.WeekDays & 0x04) == 0x04)
                        {
                            sb.Append("TUE|");
                        }

                        if (((int)sheduleSummary.Recurrence.WeekDays & 0x08) == 0x08)
                        {
                            sb.Append("WED|");
                        }

                        if (((int)sheduleSummary.Recurrence.WeekDays & 0x10) == 0x10)
                        {
                            sb.Append("THU|");
                        }

                        if (((int)sheduleSummary.Recurrence.WeekDays & 0x20) == 0x20)
                        {
                            sb.Append("FRI|");
                        }

                        if (((int)sheduleSummary.Recurrence.WeekDays & 0x40) == 0x40)
                        {
                            sb.Append("SAT|");
                        }

                        if (((int)sheduleSummary.Recurrence.WeekDays & 0x01) == 0x01)
                        {
                            sb.Append("SUN|");
                        }
                    }

                    // The trailing pipe from the single-day branch is trimmed before GetDaysValue
                    // turns the names into the numeric day value.
                    schedule.OccurringDays = BackupSetBaseCommandHandler.GetDaysValue(sb.ToString().TrimEnd('|'));
                }

                if (sheduleSummary.Recurrence.Type == RecurrenceType.Monthly)
                {
                    if (sheduleSummary.Recurrence.WeekOfMonth == DevExpress.XtraScheduler.WeekOfMonth.None)
                    {
                        // Day-number monthly schedules clear OccurringDays and keep only the day
                        // of the month, e.g. DayNumber 15 for the fifteenth; week-of-month
                        // schedules keep the day names built above and add the week, passed to
                        // GetWeekOfMonth by its enum name.
                        schedule.OccurringDays = 0;

                        schedule.DayNumber = sheduleSummary.Recurrence.DayNumber;
                    }
                    else
                    {
                        schedule.DayOccurrenceInMonth = BackupSetBaseCommandHandler.GetWeekOfMonth(sheduleSummary.Recurrence.WeekOfMonth.ToString());
                    }
                }
            }

            return schedule;
        }

        /// <summary>
        /// Tries caller-supplied paths first, then six names under BackupSnap built from the set ID
        /// and the run time in different date layouts, and finally a search of BackupSnap and its
        /// subfolders for any VSSSnapInfo file containing the set ID. The first candidate that
        /// yields non-empty text is returned; if none does, the result is an empty string.
        /// </summary>
        private static string FindAndReadXMLDocumentFile(string dataDirectory, Guid setID, DateTime timeExecuted, params string[] possibleFilenames)
        {
            List<string> possibles = new List<string>();
            // The params array may hold a null or empty entry, as when the run's transport path is
            // unset; such entries are skipped in the loop below.
            if (possibleFilenames != null && possibleFilenames.Length > 0) possibles.AddRange(possibleFilenames);

            // Usual date formats, but some times there's a dd mmm yyyy structure thats spaced out
            possibles.Add(string.Format(@"{0}\BackupSnap\VSSSnapInfo_{1}_({2}).xml", dataDirectory, setID, timeExecuted.ToString("ddMMMyyyyHHmmss")));
            // The layouts differ in zero-padding and month style, e.g. day 5 and month 3 give
            // day-month parts 0503, 053, 503 and 53 before the year and HHmmss. The MMM layouts
            // use the current culture's month abbreviation, and the last one is formatted with
            // spaces that are then stripped.
            possibles.Add(string.Format(@"{0}\BackupSnap\VSSSnapInfo_{1}_({2}).xml", dataDirectory, setID, timeExecuted.ToString("ddMMyyyyHHmmss")));
            possibles.Add(string.Format(@"{0}\BackupSnap\VSSSnapInfo_{1}_({2}).xml", dataDirectory, setID, timeExecuted.ToString("ddMyyyyHHmmss")));
            possibles.Add(string.Format(@"{0}\BackupSnap\VSSSnapInfo_{1}_({2}).xml", dataDirectory, setID, timeExecuted.ToString("dMMyyyyHHmmss")));
            possibles.Add(string.Format(@"{0}\BackupSnap\VSSSnapInfo_{1}_({2}).xml", dataDirectory, setID, timeExecuted.ToString("dMyyyyHHmmss")));
            possibles.Add(string.Format(@"{0}\BackupSnap\VSSSnapInfo_{1}_({2}).xml", dataDirectory, setID, timeExecuted.ToString("dd MMM yyyy HH mm ss").Replace(" ", "")));

            // If possible filename checking fails, go searching for the returned snapshot identifier and use that file, less optimal but works

            foreach (string filename in possibles)
            {
                // ReadXMLDocumentFile logs every missing candidate, so a later successful
                // candidate still leaves log lines for the names tried before it.
                if (!string.IsNullOrEmpty(filename))
                {
                    string xml = ReadXMLDocumentFile(filename);
                    if (string.IsNullOrEmpty(xml) == false) return xml;
                }
            }

            // No luck above with the standard names, run a search for the file
            // this should only ever happen in very rare circumstances
            Logger.WriteLog("Warning, searching for file by snapshot set id only because it was not under an expected name.");
            // The pattern matches any VSSSnapInfo file name containing the set ID's text, in
            // subfolders too. An absent BackupSnap folder makes GetFiles throw, and that exception
            // reaches the catch in MigrateExtensionData.
            string[] filesToCheck = Directory.GetFiles(string.Format(@"{0}\BackupSnap", dataDirectory), string.Format("VSSSnapInfo*{0}*.xml", setID), SearchOption.AllDirectories);

            foreach (string xmlFilePath in filesToCheck)
            {
                string xml = ReadXMLDocumentFile(xmlFilePath);
                if (string.IsNullOrEmpty(xml) == false) return xml;
            }

            // have no idea where that file is, return empty
            return string.Empty;
        }

        /// <summary>
        /// Returns the file's text, or an empty string when the file is absent, which is logged.
        /// FileShare.Read lets other readers keep the file open while it is read.
        /// </summary>
        private static string ReadXMLDocumentFile(string xmlFilePath)
        {
            string xmlDoc = "";

            if (File.Exists(xmlFilePath))
            {
                using (StreamReader r = new StreamReader(File.Open(xmlFilePath, FileMode.Open, FileAccess.Read, FileShare.Read)))
                {
                    xmlDoc = r.ReadToEnd();
                }

                // There is a known issue with productRevision on some backup document files, fix it up
                Match res = Regex.Match(xmlDoc, @"DESTINATION_LUN.*(?<revision>productRevision=""\d{4}"").*DESTINATION_LUN");

                // Without Singleline the pattern matches only within one line, and the greedy .*
                // places the capture on the last four-digit productRevision that still has a
                // DESTINATION_LUN after it. Only the first match is handled, e.g.
                // productRevision="1234" inside it becomes productRevision="".
                if (res.Success)
                {
                    // Every occurrence of that attribute text within the matched span is emptied,
                    // then every copy of the span in the document is swapped for the edited one.
                    string replaceWith = res.Value.Replace(res.Groups["revision"].Value, @"productRevision=""""");
                    xmlDoc = xmlDoc.Replace(res.Value, replaceWith);
                }
            }
            else
            {
                Logger.WriteLog("Missing backup component doc {0}", xmlFilePath);
            }

            return xmlDoc;
        }

        /// <summary>
        /// Turns a pipe-delimited report into lines of the first and third fields joined by a tab
        /// and ended by CRLF, e.g. time|level|message becomes time, a tab, message; lines with
        /// fewer than three fields are dropped. A null or missing file is logged and yields an
        /// empty string, and a read error appends "Error: " and its message after whatever was
        /// already read.
        /// </summary>
        private static string GetReportFile(string fileName)
        {
            StringBuilder fileContents = new StringBuilder();

            try
            {
                if (File.Exists(fileName) == true)
                {
                    using (StreamReader sr = new StreamReader(fileName))
                    {
                        // Peek returns -1 only at the end of the stream, so every line is read,
                        // including a last one without a newline.
                        while (sr.Peek() >= 0)
                        {
                            string[] pieces = sr.ReadLine().Split('|');
                            if (pieces.Length > 2)
                            {
                                fileContents.AppendFormat("{0}\t{1}\r\n", pieces[0], pieces[2]);
                            }
                        }
                    }
                }
                else
                {
                    Logger.WriteLog("Missing file {0}", fileName);
                }
            }
            catch (Exception ex)
            {
                fileContents.AppendFormat("Error: {0}", ex.Message);
            }

            return fileContents.ToString();
        }

        /// <summary>
        /// Starts from the legacy display text and name, then ComponentID and after it ComponentID2
        /// each override one field. Each ID is Key|Value with key Name, Caption or Logical Path,
        /// e.g. Logical Path|Data\Logs sets LogicalPath to Data\Logs. Unknown keys are ignored,
        /// text after a second pipe is dropped, and ComponentID2 wins when both set the same key.
        /// </summary>
        private static BackupSetComponentInfo ConvertLegacyComponent(ReplayManagerLib.Common.ComponentInfo componentInfo)
        {
            BackupSetComponentInfo newComponentInfo = new BackupSetComponentInfo()
            {
                DisplayName = componentInfo.ComponentDisplay,
                Name = componentInfo.Component
            };

            if (!string.IsNullOrEmpty(componentInfo.ComponentID))
            {
                string[] componentIDInfo = componentInfo.ComponentID.Split('|');

                switch (componentIDInfo[0])
                {
                case "Name":
                    newComponentInfo.Name = componentIDInfo[1];
                    break;
                case "Caption":
                    newComponentInfo.Caption = componentIDInfo[1];
                    break;
                case "Logical Path":
                    newComponentInfo.LogicalPath = componentIDInfo[1];
                    break;
                }
            }

            if (!string.IsNullOrEmpty(componentInfo.ComponentID2))
            {
                string[] componentIDInfo = componentInfo.ComponentID2.Split('|');

                switch (componentIDInfo[0])
                {
                case "Name":
                    newComponentInfo.Name = componentIDInfo[1];
                    break;
                case "Caption":
                    newComponentInfo.Caption = componentIDInfo[1];
                    break;
                case "Logical Path":
                    newComponentInfo.LogicalPath = componentIDInfo[1];
                    break;
                }
            }

            return newComponentInfo;
        }

        /// <summary>
        /// Returns the mount point of the volume a snapshot was taken from. Runs with bit 32 in
        /// BackupContext use the XML file at TransportPath and always return from that branch; all
        /// other runs query WMI's Win32_ShadowCopy for the snapshot's volume name and map it
        /// through volUtil. Both paths fall back to the unknown text set below.
        /// </summary>
        private static string LookupAffectedVolume(ScheduledBackupSet snapshotSetLookup, Guid snapshotID, VolumeUtilEx volUtil)
        {
            string lun = "Unknown (original volume not found)";

            // Use the vssadmin technique, parse fully
            if ((snapshotSetLookup.BackupContext & 32) == 32)
            {
                // Any error reading or parsing the transport file, including an invalid snapshotId
                // value, is swallowed and the current result is returned.
                try
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        using (StreamReader sr = new StreamReader(snapshotSetLookup.TransportPath))
                        {
                            string contents = sr.ReadToEnd();
                            // The file text is written into memory as ASCII bytes so XmlTextReader
                            // can read it from a stream.
                            ms.Write(ASCIIEncoding.ASCII.GetBytes(contents), 0, contents.Length);
                        }

                        ms.Position = 0;

                        using (XmlTextReader xmr = new XmlTextReader(ms))
                        {
                            // A null resolver keeps the reader from resolving external resources
                            // the document refers to.
                            xmr.XmlResolver = null;
                            xmr.MoveToFirstAttribute();
                            xmr.WhitespaceHandling = WhitespaceHandling.None;

                            while (xmr.Read())
                            {
                                // Elements are walked in document order: a BACKUP_COMPONENTS
                                // element whose xmlns is not x-schema:#VssComponentMetadata stops
                                // the scan, and the first SNAPSHOT_DESCRIPTION with a matching
                                // snapshotId decides the result.
                                if (xmr.NodeType == XmlNodeType.Element && xmr.HasAttributes)
                                {
                                    // first line check
                                    if (xmr.Name == "BACKUP_COMPONENTS" && xmr.GetAttribute("xmlns") != "x-schema:#VssComponentMetadata")
                                    {
                                        break;
                                    }
                                    else if (xmr.Name == "SNAPSHOT_DESCRIPTION" && new Guid(xmr.GetAttribute("snapshotId")) == snapshotID)
                                    {
                                        // A matching element without originalVolumeName stops the
                                        // scan, leaving the unknown text.
                                        string volName = xmr.GetAttribute("originalVolumeName");

                                        if (volName == null)
                                        {
                                            break;
                                        }

                                        VolumeInfoClass vic = volUtil.GetVolumeByName(volName);

                                        // When the name is not among the known volumes, the
                                        // snapshot's inner XML is searched for a SOURCE_LUN
                                        // serialNumber made of two eight-character word groups
                                        // joined by a hyphen. The first volume with a disk of that
                                        // serial, compared case-insensitively, is returned;
                                        // otherwise the unknown text stays.
                                        if (vic == null)
                                        {
                                            Match res = Regex.Match(xmr.ReadInnerXml(), @"SOURCE_LUN.*serialNumber=""(?<serialnumber>\w{8}-\w{8})"".*SOURCE_LUN");

                                            if (res.Success == true)
                                            {
                                                foreach (VolumeInfoClass vi in volUtil.VolumeInformation)
                                                {
                                                    foreach (DiskInfoClass di in vi.VolumeDisks)
                                                    {
                                                        if (string.Compare(di.DiskSerialNumber, res.Groups["serialnumber"].Value, true) == 0)
                                                        {
                                                            return vi.VolumeMountPoint;
                                                        }
                                                    }
                                                }
                                            }

                                            break;
                                        }

                                        // A known volume supplies its mount point and ends the
                                        // scan.
                                        lun = vic.VolumeMountPoint;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                }

                // Transport-based runs never fall through to the WMI query, even when the XML gave
                // no answer.
                return lun;
            }

            // Use the wmi technique
            string source = string.Empty;
            // Only the first WMI result is used; later results are still disposed by the using
            // around each item but not inspected.
            bool done = false;

            try
            {
                // The IDs are wrapped in braces because a Guid formats without them by default,
                // and both the snapshot ID and the run's SetID must match.
                string queryStr = string.Format("SELECT VolumeName FROM Win32_ShadowCopy WHERE ID = '{{{0}}}' AND SetID = '{{{1}}}'", snapshotID, snapshotSetLookup.SetID);

                using (ManagementObjectSearcher mos = new ManagementObjectSearcher(new ManagementScope(@"root\cimv2"), new ObjectQuery(queryStr)))
                {
                    using (ManagementObjectCollection results = mos.Get())
                    {
                        foreach (ManagementObject item in results)
                        {
                            using (item)
                            {
                                if (done == false)
                                {
                                    // A first result whose volume name is unknown to volUtil still
                                    // counts as handled, so source stays empty.
                                    VolumeInfoClass vic = volUtil.GetVolumeByName(item["VolumeName"] as string);
                                    if (vic != null)
                                    {
                                        source = vic.VolumeMountPoint;
                                    }
                                    done = true;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            // WMI errors are swallowed; an empty source, whether from an error, no result or an
            // unknown volume, returns the unknown text.
            if (string.IsNullOrEmpty(source) == false)
            {
                return source;
            }

            return lun;
        }
    }
}
