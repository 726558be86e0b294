using System;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ReplayManagerCommon.Common;
using DevExpress.XtraScheduler;
using Galnoren.Common.Logging;
using DevExpress.XtraScheduler.Native;

namespace ReplayManagerLib.Scheduler
{
    public class SchedulerHelper
    {
        /// <summary>
        /// Class cannot be explicitly instantiated
        /// </summary>
        protected SchedulerHelper()
        {
        }

        /// <summary>
        /// Initialize the scheduler storage from file
        /// </summary>
        /// <param name="schdControl">Control to be loaded with data</param>
        public static void FillStorageData(SchedulerControl schdControl)
        {
            (schdControl.Storage as SchedulerStorageBase).EnableReminders = false;
            // Reminders are switched off before loading, so stored reminders do not fire in this
            // control.
            FillStorageData(schdControl.Storage);
            schdControl.Start = DateTime.Today;
        }

        /// <summary>
        /// Initialize the scheduler storage from file
        /// </summary>
        /// <param name="schdStorage">Storage to be loaded with data</param>
        public static void FillStorageData(SchedulerStorage schdStorage)
        {
            if (schdStorage != null)
            {
                try
                {
                    schdStorage.BeginUpdate();
                    // Files live in "<data path>\Schedule". The folder is created here, so later
                    // writes can assume it exists.
                    string fileDir = string.Format("{0}\\Schedule", XmlConfig.GetDataPath());
                    if (!Directory.Exists(fileDir))
                    {
                        Directory.CreateDirectory(fileDir);
                    }
                    string fileName = string.Format("{0}\\resources.xml", fileDir);
                    // Files that are missing or empty are skipped, which leaves that collection as
                    // it was.
                    if (File.Exists(fileName) && (new FileInfo(fileName).Length > 0))
                    {
                        schdStorage.Resources.Items.ReadXml(fileName);
                    }
                    fileName = string.Format("{0}\\schedules.xml", fileDir);
                    if (File.Exists(fileName) && (new FileInfo(fileName).Length > 0))
                    {
                        schdStorage.Appointments.Items.ReadXml(fileName);
                    }
                    schdStorage.EndUpdate();
                }
                catch (Exception)
                {
                    schdStorage.EndUpdate();
                    // A file that cannot be read reaches the caller, so the partial storage is
                    // never saved over the stored schedules.
                    throw;
                }
            }
        }

        /// <summary>
        /// Clean up a scheduler storage
        /// </summary>
        /// <param name="schdStorage">Storage to be cleaned up</param>
        public static void CleanupStorageData(SchedulerStorage schdStorage)
        {
            if (schdStorage != null)
            {
                try
                {
                    schdStorage.Appointments.Clear();
                    schdStorage.Resources.Clear();
                    // The storage is disposed, so callers must not use it after this call.
                    schdStorage.Dispose();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Save the scheduler storage to file
        /// </summary>
        /// <param name="schdStorage">Storage to be saved</param>
        public static void SaveStorageData(SchedulerStorage schdStorage)
        {
            UpdateStorageData(schdStorage, true, true);
        }

        /// <summary>
        /// Save the scheduler storage Appointments to file
        /// </summary>
        /// <param name="schdStorage">Storage to be saved</param>
        public static void UpdateAppointmentsData(SchedulerStorage schdStorage)
        {
            UpdateStorageData(schdStorage, true, false);
        }

        /// <summary>
        /// Save the scheduler storage Resources to file
        /// </summary>
        /// <param name="schdStorage">Storage to be saved</param>
        public static void UpdateResourcesData(SchedulerStorage schdStorage)
        {
            UpdateStorageData(schdStorage, false, true);
        }

        /// <summary>
        /// Save the scheduler storage to file
        /// </summary>
        /// <param name="schdStorage">Storage to be saved</param>
        private static void UpdateStorageData(SchedulerStorage schdStorage, bool apptData, bool resData)
        {
            if (schdStorage != null)
            {
                try
                {
                    schdStorage.BeginUpdate();
                    string fileDir = string.Format("{0}\\Schedule", XmlConfig.GetDataPath());
                    if (!Directory.Exists(fileDir))
                    {
                        Directory.CreateDirectory(fileDir);
                    }
                    if (resData)
                    {
                        string resourceFile = string.Format("{0}\\resources.xml", fileDir);
                        schdStorage.Resources.Items.WriteXml(resourceFile);
                    }
                    if (apptData)
                    {
                        string appointmentFile = string.Format("{0}\\schedules.xml", fileDir);
                        schdStorage.Appointments.Items.WriteXml(appointmentFile);
                    }
                    schdStorage.EndUpdate();
                }
                catch (Exception ex)
                {
                    Logger.WriteLog("UpdateStorageData on SchedulerStorage: {0}", ex.ToString());
                    schdStorage.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Delete the schedules all PBS with the specified plugin
        /// </summary>
        /// <param name="pluginName">Plugin name</param>
        public static void DeleteScheduleForPlugin(string pluginName)
        {
            SchedulerStorage schdStorage = new SchedulerStorage();
            FillStorageData(schdStorage);
            try
            {
                schdStorage.BeginUpdate();
                // look for this specific PBS
                for (int i = (schdStorage.Resources.Count - 1); i >= 0; i--)
                {
                    Resource res = schdStorage.Resources[i];
                    // A prefix match without regard to case. The caption is "plugin|enabled", so
                    // the plugin name followed by '|' must match from its start.
                    if (string.Compare(res.Caption, 0, pluginName + "|", 0, pluginName.Length + 1, true) == 0)
                    {
                        // clean up any old stuff
                        for (int j = (schdStorage.Appointments.Count - 1); j >= 0; j--)
                        {
                            Appointment apt = schdStorage.Appointments[j];
                            if (string.Compare((string)apt.ResourceId, (string)res.Id, true) == 0)
                            {
                                schdStorage.Appointments.Remove(apt);
                            }
                        }
                        schdStorage.Resources.Remove(res);
                    }
                }
                // Writes both files while the outer BeginUpdate is still open; SaveStorageData
                // nests its own Begin/EndUpdate.
                SaveStorageData(schdStorage);
                schdStorage.EndUpdate();
            }
            catch (Exception ex)
            {
                Logger.WriteLog("DeleteScheduleForPlugin for [{0}]: {1}", pluginName, ex.ToString());
                schdStorage.EndUpdate();
            }
            // Always clears and disposes the temporary storage, on success or on failure.
            CleanupStorageData(schdStorage);
        }

        /// <summary>
        /// Delete the schedules for a PBS
        /// </summary>
        /// <param name="schdSet">Backup set to be examined</param>
        public static void DeleteScheduleForBackupSet(PreparedBackupSet schdSet)
        {
            SchedulerStorage schdStorage = new SchedulerStorage();
            FillStorageData(schdStorage);
            try
            {
                schdStorage.BeginUpdate();
                // look for this specific PBS
                for (int i = (schdStorage.Resources.Count - 1); i >= 0; i--)
                {
                    Resource res = schdStorage.Resources[i];
                    if ((string)res.Id == schdSet.BackupRequest.ToString())
                    {
                        // clean up any old stuff
                        for (int j = (schdStorage.Appointments.Count - 1); j >= 0; j--)
                        {
                            Appointment apt = schdStorage.Appointments[j];
                            if (string.Compare((string)apt.ResourceId, (string)res.Id, true) == 0)
                            {
                                schdStorage.Appointments.Remove(apt);
                            }
                        }
                        schdStorage.Resources.Remove(res);
                    }
                }
                SaveStorageData(schdStorage);
                schdStorage.EndUpdate();
            }
            catch (Exception ex)
            {
                Logger.WriteLog("DeleteScheduleForBackupSet for [{0}]: {1}", schdSet.BackupRequest, ex.ToString());
                schdStorage.EndUpdate();
            }
            CleanupStorageData(schdStorage);
        }

        /// <summary>
        /// Change the resource info (to update plugin, enabled or not)
        /// </summary>
        /// <param name="schdSet">Backup set to be examined</param>
        /// <param name="schedule">Schedule info</param>
        public static void UpdateResourceInfo(PreparedBackupSet schdSet, ScheduleSummaryClass schedule)
        {
            SchedulerStorage schdStorage = new SchedulerStorage();
            FillStorageData(schdStorage);
            try
            {
                schdStorage.BeginUpdate();
                // look for this specific PBS
                for (int i = (schdStorage.Resources.Count - 1); i >= 0; i--)
                {
                    if ((string)schdStorage.Resources[i].Id == schdSet.BackupRequest.ToString())
                    {
                        schdStorage.Resources[i].Caption = string.Format("{0}|{1}", schdSet.PluginName, schedule.IsEnabled);
                        break;
                    }
                }
                UpdateResourcesData(schdStorage);
                schdStorage.EndUpdate();
            }
            catch (Exception ex)
            {
                Logger.WriteLog("UpdateResourceInfo for [{0}]: {1}", schdSet.BackupRequest, ex.ToString());
                schdStorage.EndUpdate();
            }
            CleanupStorageData(schdStorage);
        }

        /// <summary>
        /// Save a snapshot schedule 
        /// </summary>
        /// <param name="schedule">Data to be saved</param>
        /// <param name="schdSet">Backup set</param>
        /// <returns>True on success</returns>
        public static bool StoreBackupSetSchedule(ScheduleSummaryClass schedule, PreparedBackupSet schdSet)
        {
            bool scheduleSet = false;

            // store resource
            Resource res = new Resource(schdSet.BackupRequest, string.Format("{0}|{1}", schdSet.PluginName, schedule.IsEnabled));

            // delete any old stuff
            DeleteScheduleForBackupSet(schdSet);

            // store new settings
            SchedulerStorage schdStorage = new SchedulerStorage();
            FillStorageData(schdStorage);
            try
            {
                schdStorage.BeginUpdate();
                // One-time becomes a single Normal entry, and daily-once becomes a single Pattern
                // entry. Every other kind is stored as several Pattern entries.
                // RestoreBackupSetSchedule tells the kinds apart by this count and type.
                if (schedule.IsOneTime)
                {
                    Appointment apt1Aptmnt = new Appointment(AppointmentType.Normal);
                    apt1Aptmnt.Start = schedule.OneTime;
                    apt1Aptmnt.Description = schedule.ToString();
                    apt1Aptmnt.Subject = schdSet.BackupSubject;
                    // Each run takes a fixed 15-minute block. The overlap checks compare these
                    // blocks.
                    apt1Aptmnt.Duration = TimeSpan.FromMinutes(15);
                    apt1Aptmnt.ResourceId = res.Id;
                    // A reminder with zero lead time fires at the start time.
                    apt1Aptmnt.HasReminder = true;
                    apt1Aptmnt.Reminder.TimeBeforeStart = TimeSpan.Zero;
                    schdStorage.Appointments.Items.Add(apt1Aptmnt);
                    if (res != null)
                    {
                        schdStorage.Resources.Items.Add(res);
                    }
                }
                else if (schedule.IsDailyOnce)
                {
                    Appointment apt1Aptmnt = new Appointment(AppointmentType.Pattern);
                    apt1Aptmnt.Start = schedule.DailyOnce;
                    apt1Aptmnt.Duration = TimeSpan.FromMinutes(15);
                    apt1Aptmnt.Description = schedule.ToString();
                    apt1Aptmnt.Subject = schdSet.BackupSubject;
                    CopyRecurrenceInfo(schedule.Recurrence, apt1Aptmnt.RecurrenceInfo);        // copy the recurrence information
                    apt1Aptmnt.ResourceId = res.Id;
                    apt1Aptmnt.HasReminder = true;
                    apt1Aptmnt.Reminder.TimeBeforeStart = TimeSpan.Zero;
                    schdStorage.Appointments.Items.Add(apt1Aptmnt);
                    if (res != null)
                    {
                        schdStorage.Resources.Items.Add(res);
                    }
                }
                else
                {
                    TimeSpan timeDiff = new TimeSpan(0, 0, 0);
                    DateTime startDay = schedule.DailyStart;
                    // Walks one 24-hour span from DailyStart in steps of DailyFrequency minutes
                    // and stores one daily-recurring entry per slot that falls inside the window.
                    // Example: start 08:00, end 17:00, every 180 minutes gives 08:00, 11:00, 14:00
                    // and 17:00. A slot that lands exactly on DailyEnd is included. The 24-hour
                    // walk crosses midnight, so later steps can be compared against the window
                    // again by time of day only. A DailyFrequency of zero or less would never
                    // move timeDiff forward, so the loop is skipped and no slot is stored.
                    while (timeDiff.TotalHours < 24 && schedule.DailyFrequency > 0)
                    {
                        DateTime curDate = startDay + timeDiff;
                        if ((curDate.TimeOfDay < schedule.DailyStart.TimeOfDay) || (curDate.TimeOfDay > schedule.DailyEnd.TimeOfDay))
                        {
                            timeDiff = timeDiff.Add(new TimeSpan(0, schedule.DailyFrequency, 0));
                        }
                        else
                        {
                            Appointment apt1Aptmnt = new Appointment(AppointmentType.Pattern);
                            apt1Aptmnt.Start = curDate;
                            apt1Aptmnt.Duration = TimeSpan.FromMinutes(15);
                            apt1Aptmnt.Description = schedule.ToString();
                            apt1Aptmnt.Subject = schdSet.BackupSubject;
                            CopyRecurrenceInfo(schedule.Recurrence, apt1Aptmnt.RecurrenceInfo);        // copy the recurrence information
                            // CopyRecurrenceInfo sets the start from the summary's recurrence.
                            // This line then moves it to the slot's own time, and the line after
                            // it forces an open-ended range, whatever range was copied.
                            apt1Aptmnt.RecurrenceInfo.Start = curDate;          // need to adjust the Daily scheduled times
                            apt1Aptmnt.RecurrenceInfo.Range = RecurrenceRange.NoEndDate;
                            apt1Aptmnt.ResourceId = res.Id;
                            apt1Aptmnt.HasReminder = true;
                            apt1Aptmnt.Reminder.TimeBeforeStart = TimeSpan.Zero;
                            schdStorage.Appointments.Items.Add(apt1Aptmnt);
                            timeDiff = timeDiff.Add(new TimeSpan(0, schedule.DailyFrequency, 0));
                        }
                    }
                    if (res != null)
                    {
                        schdStorage.Resources.Items.Add(res);
                    }
                }
                // Both files are written while the outer BeginUpdate is still open.
                SaveStorageData(schdStorage);
                schdStorage.EndUpdate();
                scheduleSet = true;
            }
            catch (Exception ex)
            {
                schdStorage.EndUpdate();
                // Failure is reported through the return value and schdSet.ErrorString, not by an
                // exception; only a failure to read the stored files is thrown, before this point.
                schdSet.ErrorString = ex.Message;
                Logger.WriteLog("Scheduling error: {0}", ex.ToString());
                scheduleSet = false;
            }
            CleanupStorageData(schdStorage);

            return scheduleSet;
        }

        /// <summary>
        /// Restore a backup set schedule
        /// </summary>
        /// <param name="schdSet">Backup set to be examined</param>
        /// <param name="storageLoad">Storage to be used, or null if need to be created</param>
        /// <returns>Schedule summary info</returns>
        public static ScheduleSummaryClass RestoreBackupSetSchedule(PreparedBackupSet schdSet, SchedulerStorage storageLoad)
        {
            ScheduleSummaryClass schedule = null;
            SchedulerStorage schdStorage = storageLoad;
            if (storageLoad == null)
            {
                schdStorage = new SchedulerStorage();
                FillStorageData(schdStorage);
            }
            try
            {
                schdStorage.BeginUpdate();
                // look for this specific PBS
                for (int i = (schdStorage.Resources.Count - 1); i >= 0; i--)
                {
                    Resource res = schdStorage.Resources[i];
                    if ((string)res.Id == schdSet.BackupRequest.ToString())
                    {
                        schedule = new ScheduleSummaryClass();
                        List<Appointment> lstApts = new List<Appointment>();
                        // A caption without '|', or one whose second part does not parse as a
                        // bool, leaves IsEnabled at its default.
                        string[] aptCaption = res.Caption.Split(new char[] { '|' });
                        if (aptCaption.Length > 1)
                        {
                            bool isEnabled = true;
                            if (bool.TryParse(aptCaption[1], out isEnabled))
                            {
                                schedule.IsEnabled = isEnabled;
                            }
                        }

                        // grab only the appointments associated with this resource
                        for (int j = (schdStorage.Appointments.Count - 1); j >= 0; j--)
                        {
                            Appointment apt = schdStorage.Appointments[j];
                            if (string.Compare((string)apt.ResourceId, (string)res.Id, true) == 0)
                            {
                                lstApts.Add(apt);
                            }
                        }
                        // make sure we got some appointments
                        if (lstApts.Count < 1)
                        {
                            // A resource with no entries returns a bare summary, not null.
                            break;
                        }

                        // check for a one-timer
                        if ((lstApts.Count == 1) && (lstApts[0].Type == AppointmentType.Normal))
                        {
                            schedule.IsOneTime = true;
                            schedule.OneTime = lstApts[0].Start;
                            break;
                        }
                        // check for a daily once
                        if ((lstApts.Count == 1) && (lstApts[0].Type == AppointmentType.Pattern))
                        {
                            schedule.IsOneTime = false;
                            schedule.IsDailyOnce = true;
                            schedule.DailyOnce = lstApts[0].Start;
                            schedule.Recurrence = lstApts[0].RecurrenceInfo;
                            break;
                        }

                        // by now, we should have an every X hour schedule
                        AppointmentSorter sorter = new AppointmentSorter();
                        lstApts.Sort(sorter);
                        Appointment aptStart = lstApts[0];
                        // Reaching here means at least two entries exist, because counts of zero
                        // and one have already left the loop; index 1 is therefore present.
                        Appointment aptDelta = lstApts[1];
                        Appointment aptEnd = lstApts[lstApts.Count - 1];
                        schedule.IsOneTime = false;
                        schedule.IsDailyOnce = false;
                        schedule.DailyStart = aptStart.Start;
                        schedule.DailyEnd = aptEnd.Start;
                        // Assumes every slot in the day is exactly DailyFrequency apart, so the
                        // gap between the first two sorted entries gives the interval. Example:
                        // entries at 08:00 and 10:00 give 120 minutes. Only the time of day is
                        // compared, so the dates of the entries play no part.
                        schedule.DailyFrequency = Convert.ToInt32((aptDelta.Start.TimeOfDay - aptStart.Start.TimeOfDay).TotalMinutes);
                        schedule.Recurrence = aptStart.RecurrenceInfo;

                        // now get the real day info
                        Match m = Regex.Match(lstApts[0].Description, @"(?<EndDate>\d{1,2}:\d{1,2}:\d{1,2} .M)$");
                        DateTime endTime;
                        if (m.Success && DateTime.TryParse(m.Groups["EndDate"].Value, out endTime))
                        {
                            // Only the hour, minute and second come from the description; the date
                            // stays that of the last entry.
                            schedule.DailyEnd = new DateTime(schedule.DailyEnd.Year,
                                schedule.DailyEnd.Month, schedule.DailyEnd.Day, endTime.Hour,
                                endTime.Minute, endTime.Second);
                        }
                        break;
                    }
                }
                schdStorage.EndUpdate();
            }
            catch (Exception ex)
            {
                Logger.WriteLog("RestoreBackupSetSchedule for [{0}]: {1}", schdSet.BackupRequest, ex.ToString());
                schdStorage.EndUpdate();
                // Any failure while reading the loaded storage returns null, even when a matching
                // resource was found; a file that cannot be loaded is thrown before this point.
                schedule = null;
            }
            // A storage passed in by the caller is left alive; only one created here is cleaned
            // up.
            if (storageLoad == null)
            {
                CleanupStorageData(schdStorage);
            }
            return schedule;
        }

        /// <summary>
        /// Copy the recurrence information from one object to another
        /// </summary>
        /// <param name="fromRecurrence">Source object</param>
        /// <param name="toRecurrence">Destination object</param>
        private static void CopyRecurrenceInfo(RecurrenceInfo fromRecurrence, RecurrenceInfo toRecurrence)
        {
            toRecurrence.AllDay = fromRecurrence.AllDay;
            toRecurrence.DayNumber = fromRecurrence.DayNumber;
            // The duration is forced to 15 minutes to match the entry length, rather than copied
            // from the source.
            toRecurrence.Duration = TimeSpan.FromMinutes(15);
            toRecurrence.End = fromRecurrence.End;
            toRecurrence.Month = fromRecurrence.Month;
            toRecurrence.Periodicity = fromRecurrence.Periodicity;
            toRecurrence.Range = fromRecurrence.Range;
            toRecurrence.Start = fromRecurrence.Start;
            toRecurrence.Type = fromRecurrence.Type;
            toRecurrence.WeekDays = fromRecurrence.WeekDays;
            toRecurrence.WeekOfMonth = fromRecurrence.WeekOfMonth;
        }

        /// <summary>
        /// Retrieve the schedules from storage
        /// </summary>
        /// <returns>Collection of schedules</returns>
        public static AppointmentBaseCollection GetAppointmentCollection()
        {
            AppointmentBaseCollection retVal = new AppointmentBaseCollection();
            SchedulerStorage schdStorage = new SchedulerStorage();
            FillStorageData(schdStorage);
            try
            {
                for (int i = 0; i < schdStorage.Appointments.Count; i++)
                {
                    retVal.Add(schdStorage.Appointments[i]);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog("GetAppointmentCollection: {0}", ex.ToString());
            }
            CleanupStorageData(schdStorage);
            return retVal;
        }

        /// <summary>
        /// Retrieve the schedules from storage (all occurances of recurring events are expanded)
        /// </summary>
        /// <param name="timeInterval">Time interval to look within</param>
        /// <returns>Collection of schedules</returns>
        public static List<TimeInterval> GetExpandedTimeCollection(TimeInterval timeInterval)
        {
            List<TimeInterval> aptCollection = new List<TimeInterval>();
            SchedulerStorage schdStorage = new SchedulerStorage();
            FillStorageData(schdStorage);
            try
            {
                for (int i = 0; i < schdStorage.Appointments.Count; i++)
                {
                    Appointment apt = schdStorage.Appointments[i];
                    if (apt.Type == AppointmentType.Pattern)
                    {
                        OccurrenceCalculator calc = OccurrenceCalculator.CreateInstance(apt.RecurrenceInfo);
                        // Only occurrences inside timeInterval are expanded. Normal entries are
                        // added whatever their time.
                        AppointmentBaseCollection lstOcc = calc.CalcOccurrences(timeInterval, apt);
                        foreach (Appointment appt in lstOcc)
                        {
                            aptCollection.Add(new TimeInterval(appt.Start, appt.Duration));
                        }
                    }
                    else
                    {
                        aptCollection.Add(new TimeInterval(apt.Start, apt.Duration));
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog("GetExpandedTimeCollection: {0}", ex.ToString());
            }
            CleanupStorageData(schdStorage);
            return aptCollection;
        }

        /// <summary>
        /// Retrieve the specified schedules from storage (all occurances of recurring events are expanded)
        /// </summary>
        /// <param name="aptCollection">Collection to be expanded</param>
        /// <param name="timeInterval">Time interval to look within</param>
        /// <returns>Collection of schedules</returns>
        public static List<TimeInterval> GetExpandedTimeCollection(AppointmentBaseCollection aptCollection, TimeInterval timeInterval)
        {
            List<TimeInterval> retList = new List<TimeInterval>();
            try
            {
                foreach (Appointment apt in aptCollection)
                {
                    if (apt.Type == AppointmentType.Pattern)
                    {
                        OccurrenceCalculator calc = OccurrenceCalculator.CreateInstance(apt.RecurrenceInfo);
                        AppointmentBaseCollection lstOcc = calc.CalcOccurrences(timeInterval, apt);
                        foreach (Appointment appt in lstOcc)
                        {
                            retList.Add(new TimeInterval(appt.Start, appt.Duration));
                        }
                    }
                    else
                    {
                        retList.Add(new TimeInterval(apt.Start, apt.Duration));
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog("GetExpandedTimeCollection: {0}", ex.ToString());
            }
            return retList;
        }

        /// <summary>
        /// Evaluate whether there's a conflict limit
        /// </summary>
        /// <param name="timeCollection">Collection of time intervals</param>
        /// <param name="conflictsLimit">Conflict limit</param>
        /// <returns>True if the conflicts are hit</returns>
        public static bool AreConflictsHitLimit(List<TimeInterval> timeCollection, int conflictsLimit)
        {
            int conflictCount = 0;
            bool bConflictHit = false;
            TimeIntervalSorter sorter = new TimeIntervalSorter();
            // Sorting is required because the loop below only looks at adjacent entries.
            timeCollection.Sort(sorter);
            for (int i = 0; i < (timeCollection.Count - 1); i++)
            {
                TimeInterval tInover1 = timeCollection[i];
                TimeInterval tInover2 = timeCollection[i + 1];
                // Only neighbours in start-time order are compared. The count is of consecutive
                // overlapping pairs and resets at the first gap. Example: with a limit of 2, the
                // runs A∩B and B∩C hit the limit. A∩B, then a gap, then C∩D does not. A limit of 0
                // or 1 is hit by the first overlap, and with fewer than two intervals the result
                // is always false. The list passed in is sorted in place.
                if ((tInover2.End > tInover1.Start) && (tInover2.Start < tInover1.End))
                {
                    conflictCount++;
                    if (conflictCount >= conflictsLimit)
                    {
                        bConflictHit = true;
                        break;
                    }
                    continue;
                }
                conflictCount = 0;      // reset if we don't add to the count
            }
            return bConflictHit;
        }

        /// <summary>
        /// Generate Appointments for this object (without storing in Xml)
        /// </summary>
        /// <param name="schdSet">Backup set schedule</param>
        /// <returns>Generated Appointment</returns>
        public static AppointmentBaseCollection GenerateAppointmentsNoStore(ScheduleSummaryClass schedule, PreparedBackupSet schdSet)
        {
            AppointmentBaseCollection colAppointments = new AppointmentBaseCollection();
            try
            {
                if (schedule.IsOneTime)
                {
                    Appointment apt1Aptmnt = new Appointment(AppointmentType.Normal);
                    apt1Aptmnt.Start = schedule.OneTime;
                    apt1Aptmnt.Description = schedule.ToString();
                    apt1Aptmnt.Subject = schdSet.BackupSubject;
                    apt1Aptmnt.Duration = TimeSpan.FromMinutes(15);
                    apt1Aptmnt.HasReminder = true;
                    apt1Aptmnt.Reminder.TimeBeforeStart = TimeSpan.Zero;
                    colAppointments.Add(apt1Aptmnt);
                }
                else if (schedule.IsDailyOnce)
                {
                    Appointment apt1Aptmnt = new Appointment(AppointmentType.Pattern);
                    apt1Aptmnt.Start = schedule.DailyOnce;
                    apt1Aptmnt.Duration = TimeSpan.FromMinutes(15);
                    apt1Aptmnt.Description = schedule.ToString();
                    apt1Aptmnt.Subject = schdSet.BackupSubject;
                    // Only the type, periodicity and weekdays are taken from the summary, and the
                    // range is always open-ended. Unlike StoreBackupSetSchedule, no resource is
                    // attached.
                    apt1Aptmnt.RecurrenceInfo.Start = schedule.DailyOnce;
                    apt1Aptmnt.RecurrenceInfo.Duration = TimeSpan.FromMinutes(15);
                    apt1Aptmnt.RecurrenceInfo.Type = schedule.Recurrence.Type;
                    apt1Aptmnt.RecurrenceInfo.Periodicity = schedule.Recurrence.Periodicity;
                    apt1Aptmnt.RecurrenceInfo.WeekDays = schedule.Recurrence.WeekDays;
                    apt1Aptmnt.RecurrenceInfo.Range = RecurrenceRange.NoEndDate;
                    apt1Aptmnt.HasReminder = true;
                    apt1Aptmnt.Reminder.TimeBeforeStart = TimeSpan.Zero;
                    colAppointments.Add(apt1Aptmnt);
                }
                else
                {
                    TimeSpan timeDiff = new TimeSpan(0, 0, 0);
                    DateTime curDate = DateTime.Now;
                    DateTime startDay = new DateTime(curDate.Year, curDate.Month, curDate.Day) + schedule.DailyStart.TimeOfDay;
                    // Does the same slot walk as StoreBackupSetSchedule, but it anchors at DailyStart's
                    // time of day on today's date. Because only times of day are compared, the
                    // slots come out the same, dated today. The same rule applies: a
                    // DailyFrequency of zero or less gives no slot.
                    while (timeDiff.TotalHours < 24 && schedule.DailyFrequency > 0)
                    {
                        DateTime schDate = startDay + timeDiff;
                        if ((schDate.TimeOfDay < schedule.DailyStart.TimeOfDay) || (schDate.TimeOfDay > schedule.DailyEnd.TimeOfDay))
                        {
                            timeDiff = timeDiff.Add(new TimeSpan(0, schedule.DailyFrequency, 0));
                        }
                        else
                        {
                            Appointment apt1Aptmnt = new Appointment(AppointmentType.Pattern);
                            apt1Aptmnt.Start = schDate;
                            apt1Aptmnt.Duration = TimeSpan.FromMinutes(15);
                            apt1Aptmnt.Description = schedule.ToString();
                            apt1Aptmnt.Subject = schdSet.BackupSubject;
                            apt1Aptmnt.RecurrenceInfo.Start = schDate;          // need to adjust the Daily scheduled times
                            apt1Aptmnt.RecurrenceInfo.Duration = TimeSpan.FromMinutes(15);
                            apt1Aptmnt.RecurrenceInfo.Type = schedule.Recurrence.Type;
                            apt1Aptmnt.RecurrenceInfo.Periodicity = schedule.Recurrence.Periodicity;
                            apt1Aptmnt.RecurrenceInfo.WeekDays = schedule.Recurrence.WeekDays;
                            apt1Aptmnt.RecurrenceInfo.Range = RecurrenceRange.NoEndDate;
                            apt1Aptmnt.HasReminder = true;
                            apt1Aptmnt.Reminder.TimeBeforeStart = TimeSpan.Zero;
                            colAppointments.Add(apt1Aptmnt);
                            timeDiff = timeDiff.Add(new TimeSpan(0, schedule.DailyFrequency, 0));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Schedule generation: {0}", ex.ToString());
            }
            return colAppointments;
        }
    }

    public class ReplayConflictCalculator : AppointmentConflictsCalculator
    {
        /// <summary>
        /// Instantiate this object
        /// </summary>
        /// <param name="aptCollection">Collection of appointments to display</param>
        /// <returns>New calculator</returns>
        public static ReplayConflictCalculator GetCalculator(AppointmentBaseCollection aptCollection)
        {
            return new ReplayConflictCalculator(aptCollection);
        }

        #region AppointmentConflictsCalculator implementation
        /// <summary>
        /// Instantiate this object explicitly
        /// </summary>
        /// <param name="aptCollection">Collection of appointments to display</param>
        private ReplayConflictCalculator(AppointmentBaseCollection aptCollection)
            : base(aptCollection)
        {
        }

        /// <summary>
        /// Calculate conflicts for the specified appointment
        /// </summary>
        /// <param name="appointment">Appointment containing recurrence</param>
        /// <param name="interval">Time interval to check</param>
        /// <returns>Number of conflicts</returns>
        public virtual int CalculateNumberOfConflicts(Appointment appointment, TimeInterval interval)
        {
            int conflictCount = 0;
            int count = this.Appointments.Count;

            // pseudo-sequential recurrences - change End time
            if (appointment.Type == AppointmentType.Pattern)
            {
                // Both the checked appointment and every stored pattern are changed in place.
                // Their ranges are cut to end at the end of the interval, so occurrence
                // expansion stays finite. The change persists on the caller's objects.
                appointment.RecurrenceInfo.Range = RecurrenceRange.EndByDate;
                appointment.RecurrenceInfo.End = interval.End;
            }

            for (int i = 0; i < count; i++)
            {
                Appointment apt = this.Appointments[i];
                // pseudo-sequential recurrences - change End time
                if (apt.Type == AppointmentType.Pattern)
                {
                    apt.RecurrenceInfo.Range = RecurrenceRange.EndByDate;
                    apt.RecurrenceInfo.End = interval.End;
                }

                TimeInterval timeInterval = new TimeInterval(apt.Start, apt.Duration);
                // Patterns are always examined because their base Start/Duration says nothing
                // about later occurrences. Normal entries are only examined when they fall inside
                // the interval.
                if ((apt.Type == AppointmentType.Pattern) || timeInterval.IntersectsWith(interval))
                {
                    // A match on a pattern counts only once, however many of its occurrences
                    // collide.
                    if (AreIntersecting(apt, appointment))
                    {
                        if (apt.Type == AppointmentType.Pattern)
                        {
                            if (AreThereConflictedOccurrences(apt, appointment, interval))
                                conflictCount++;
                        }
                        else
                        {
                            conflictCount++;
                        }
                    }
                }
            }

            return conflictCount;
        }

        /// <summary>
        /// Calculate if there are conflicted occurrences
        /// </summary>
        /// <param name="pattern">Pattern</param>
        /// <param name="appointment">Appointment to check</param>
        /// <param name="interval">Time interval for pattern</param>
        /// <returns>True if appointment conflicts</returns>
        protected virtual bool AreThereConflictedOccurrences(Appointment pattern, Appointment appointment, TimeInterval interval)
        {
            // The occurrences are limited to the interval, which uses the end date set on the
            // pattern by the caller.
            AppointmentBaseCollection occurrences = GetPatternOccurrences(pattern, interval);
            int count = occurrences.Count;
            for (int i = 0; i < count; i++)
            {
                Appointment apt = occurrences[i];
                if (AreIntersecting(apt, appointment))
                    return true;
            }
            return false;
        }
        #endregion
    }
}
