/*
 * Writes a fixed set of 1.x schedule files before each test, then reads them back through
 * SchedulerHelper to check three things: the summaries it builds for each set, the run times it
 * expands over a window, and the conflicts it counts against a new schedule. The constructor
 * writes resources.xml and schedules.xml, and Dispose deletes both. Every test therefore sees the
 * same four sets A to D. The collection attribute keeps this class from running in parallel with
 * others that use these files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.XtraScheduler;
using ReplayManagerCommon.Common;
using ReplayManagerLib.Scheduler;
using Xunit;

namespace ReplayManagerLib.Tests
{
    /// <summary>
    /// The 1.x schedule files (resources.xml, schedules.xml under the data path) read back through
    /// SchedulerHelper, as the service's legacy conversion does.
    /// </summary>
    [Collection("schedule files")]
    public class LegacyScheduleTests : IDisposable
    {
        // A: weekdays every 240 minutes between 08:00 and 16:00 (three weekly entries), disabled.
        // B: every day at 12:05 until 6 Jan 2024.
        // C: once, 5 Jan 2024 09:30.
        // D: the last Friday of every second month at 22:00, from November 2023.
        readonly PreparedBackupSet setA = new PreparedBackupSet();
        /// <summary>
        /// Each set's BackupRequest becomes a resource Id, and the appointments point back to that
        /// Id through ResourceId, which is how a schedule is found for a set.
        /// </summary>
        readonly PreparedBackupSet setB = new PreparedBackupSet();
        readonly PreparedBackupSet setC = new PreparedBackupSet();
        readonly PreparedBackupSet setD = new PreparedBackupSet();
        readonly string fileDir = string.Format("{0}\\Schedule", XmlConfig.GetDataPath());

        public LegacyScheduleTests()
        {
            Directory.CreateDirectory(fileDir);
            // Only set A's caption ends in False, and A is the set the first test expects to come
            // back disabled.
            File.WriteAllText(string.Format("{0}\\resources.xml", fileDir), string.Format(
@"<?xml version=""1.0"" encoding=""utf-8""?>
<Resources>
  <Resource Id=""{0}"" Caption=""Exchange|False"" />
  <Resource Id=""{1}"" Caption=""Volumes|True"" />
  <Resource Id=""{2}"" Caption=""SQL|True"" />
  <Resource Id=""{3}"" Caption=""Volumes|True"" />
</Resources>", setA.BackupRequest, setB.BackupRequest, setC.BackupRequest, setD.BackupRequest));
            // The {0} slot is the hour. The three entries at 08, 12 and 16 are 240 minutes apart,
            // so together they make A's "every 240 minutes between 8 and 16" schedule.
            string weekly = @"<RecurrenceInfo Type=""Weekly"" Start=""2008-03-03T{0}:00:00"" End=""2008-03-03T00:00:00"" Duration=""00:15:00"" Periodicity=""1"" Range=""NoEndDate"" WeekDays=""62"" WeekOfMonth=""None"" DayNumber=""1"" Month=""1"" OccurrenceCount=""1"" AllDay=""False"" />";
            // The slots are, in order: appointment type, start, description, resource Id and the
            // inner recurrence XML. C passes an empty string there because it is a Normal one-off
            // appointment.
            string apt = @"<Appointment Type=""{0}"" Start=""{1}"" Duration=""00:15:00"" AllDay=""False"" Subject=""set"" Description=""{2}"" ResourceId=""{3}"" HasReminder=""True"" TimeBeforeStart=""00:00:00"">{4}</Appointment>";
            File.WriteAllText(string.Format("{0}\\schedules.xml", fileDir),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Appointments>\n" +
                string.Format(apt, "Pattern", "2008-03-03T08:00:00", "Occurs every 240 minutes between 8:00:00 AM and 4:00:00 PM", setA.BackupRequest, string.Format(weekly, "08")) +
                string.Format(apt, "Pattern", "2008-03-03T12:00:00", "Occurs every 240 minutes between 8:00:00 AM and 4:00:00 PM", setA.BackupRequest, string.Format(weekly, "12")) +
                string.Format(apt, "Pattern", "2008-03-03T16:00:00", "Occurs every 240 minutes between 8:00:00 AM and 4:00:00 PM", setA.BackupRequest, string.Format(weekly, "16")) +
                string.Format(apt, "Pattern", "2023-12-01T12:05:00", "Occurs every day at 12:05:00 PM", setB.BackupRequest,
                    @"<RecurrenceInfo Type=""Daily"" Start=""2023-12-01T12:05:00"" End=""2024-01-06T00:00:00"" Duration=""00:15:00"" Periodicity=""1"" Range=""EndByDate"" WeekDays=""127"" WeekOfMonth=""None"" DayNumber=""1"" Month=""1"" OccurrenceCount=""1"" AllDay=""False"" />") +
                string.Format(apt, "Normal", "2024-01-05T09:30:00", "Occurs on 1/5/2024 at 9:30:00 AM", setC.BackupRequest, "") +
                string.Format(apt, "Pattern", "2023-11-01T22:00:00", "Occurs the last Friday", setD.BackupRequest,
                    @"<RecurrenceInfo Type=""Monthly"" Start=""2023-11-01T22:00:00"" End=""2023-11-01T00:00:00"" Duration=""00:15:00"" Periodicity=""2"" Range=""NoEndDate"" WeekDays=""32"" WeekOfMonth=""Last"" DayNumber=""1"" Month=""1"" OccurrenceCount=""1"" AllDay=""False"" />") +
                "</Appointments>\n");
        }

        /// <summary>
        /// Runs after every test because xUnit builds a new instance per test, so a test that
        /// corrupts schedules.xml cannot affect the next one.
        /// </summary>
        public void Dispose()
        {
            File.Delete(string.Format("{0}\\resources.xml", fileDir));
            File.Delete(string.Format("{0}\\schedules.xml", fileDir));
        }

        [Fact]
        public void Stored_schedules_are_summarised_per_backup_set()
        {
            ScheduleSummaryClass a = SchedulerHelper.RestoreBackupSetSchedule(setA, null);
            Assert.False(a.IsEnabled);
            Assert.False(a.IsOneTime);
            Assert.False(a.IsDailyOnce);
            // DailyStart and DailyEnd come from A's first and last entries, 08:00 and 16:00.
            // DailyFrequency is the 240-minute gap between consecutive starts, for example 12:00
            // minus 08:00.
            Assert.Equal(new TimeSpan(8, 0, 0), a.DailyStart.TimeOfDay);
            Assert.Equal(new TimeSpan(16, 0, 0), a.DailyEnd.TimeOfDay);
            Assert.Equal(240, a.DailyFrequency);
            // The WeekDays value written in the weekly template is the one expected to read back
            // as WeekDays.WorkDays.
            Assert.Equal(RecurrenceType.Weekly, a.Recurrence.Type);
            Assert.Equal(WeekDays.WorkDays, a.Recurrence.WeekDays);

            ScheduleSummaryClass b = SchedulerHelper.RestoreBackupSetSchedule(setB, null);
            Assert.True(b.IsDailyOnce);
            Assert.Equal(new TimeSpan(12, 5, 0), b.DailyOnce.TimeOfDay);
            Assert.StartsWith("Occurs every day ", b.ToString());

            // C has no recurrence, so its single start is read back as a one-time run.
            ScheduleSummaryClass c = SchedulerHelper.RestoreBackupSetSchedule(setC, null);
            Assert.True(c.IsOneTime);
            Assert.Equal(new DateTime(2024, 1, 5, 9, 30, 0), c.OneTime);
        }

        [Fact]
        public void A_schedules_file_that_cannot_be_read_is_not_overwritten_by_a_delete()
        {
            string schedules = string.Format("{0}\\schedules.xml", fileDir);
            // Keeping only the first 200 characters cuts the XML off mid-document, so it cannot be
            // parsed. The delete must then throw rather than rewrite the file, and the file must
            // stay byte for byte the same.
            string unreadable = File.ReadAllText(schedules).Substring(0, 200);
            File.WriteAllText(schedules, unreadable);

            Assert.ThrowsAny<Exception>(() => SchedulerHelper.DeleteScheduleForBackupSet(setC));
            Assert.Equal(unreadable, File.ReadAllText(schedules));
        }

        [Fact]
        public void A_schedule_of_several_runs_a_day_without_a_frequency_is_counted_without_hanging()
        {
            // Neither one-time nor daily-once, with no frequency set. Running HitsPerPeriod on a
            // task with a 30-second wait turns a hang into a test failure instead of a blocked
            // run.
            ScheduleSummaryClass schedule = new ScheduleSummaryClass { IsOneTime = false, IsDailyOnce = false };
            Task<double> hits = Task.Run(() => schedule.HitsPerPeriod(7));
            Assert.True(hits.Wait(TimeSpan.FromSeconds(30)));
            Assert.Equal(0, hits.Result);
        }

        [Fact]
        public void Next_run_times_follow_each_pattern_and_its_range()
        {
            // The window runs from 5 Jan to the start of 8 Jan 2024. The 5th is a Friday, so A
            // runs at 8, 12 and 16. C runs at 9:30. B runs on the 5th and the 6th: its range
            // ending on 6 Jan still includes that day, but the 7th is excluded.
            List<TimeInterval> runs = SchedulerHelper.GetExpandedTimeCollection(new TimeInterval(new DateTime(2024, 1, 5), TimeSpan.FromDays(3)));
            DateTime[] expected =
            {
                new DateTime(2024, 1, 5, 8, 0, 0), new DateTime(2024, 1, 5, 9, 30, 0), new DateTime(2024, 1, 5, 12, 0, 0),
                new DateTime(2024, 1, 5, 12, 5, 0), new DateTime(2024, 1, 5, 16, 0, 0), new DateTime(2024, 1, 6, 12, 5, 0),
            };
            // The starts are sorted because the order of the expanded runs is not checked, only
            // the set of times.
            Assert.Equal(expected, runs.Select(r => r.Start).OrderBy(d => d).ToArray());

            // the last Friday of every second month from November 2023
            runs = SchedulerHelper.GetExpandedTimeCollection(new TimeInterval(new DateTime(2024, 1, 1), TimeSpan.FromDays(91)));
            // From 1 Jan, 91 days reach 1 Apr. With a periodicity of 2 from November, the months
            // are January and March, whose last Fridays are the 26th and the 29th. Only D runs at
            // 22:00, so filtering on that hour isolates it.
            Assert.Equal(new[] { new DateTime(2024, 1, 26, 22, 0, 0), new DateTime(2024, 3, 29, 22, 0, 0) },
                runs.Where(r => r.Start.Hour == 22).Select(r => r.Start).OrderBy(d => d).ToArray());
        }

        [Fact]
        public void A_new_schedule_conflicts_with_the_stored_runs_it_overlaps()
        {
            List<TimeInterval> runs = SchedulerHelper.GetExpandedTimeCollection(new TimeInterval(new DateTime(2024, 1, 5), TimeSpan.FromDays(1)));
            // Each appointment lasts 15 minutes, so A's 12:00 to 12:15 overlaps B's 12:05 to
            // 12:20. That single overlapping pair reaches a limit of 1 but not 2.
            Assert.True(SchedulerHelper.AreConflictsHitLimit(runs, 1));      // 12:00 and 12:05
            Assert.False(SchedulerHelper.AreConflictsHitLimit(runs, 2));

            TimeInterval week = new TimeInterval(DateTime.Today, TimeSpan.FromDays(7));
            // A at 12:00 and B at 12:05: the calculator cuts every stored pattern to end with the week, so B's
            // ended range counts again
            Assert.Equal(2, Conflicts(new TimeSpan(12, 10, 0), week));
            // A candidate at 12:30 starts after B ends at 12:20, so it overlaps nothing.
            Assert.Equal(0, Conflicts(new TimeSpan(12, 30, 0), week));
        }

        [Fact]
        public void A_new_schedule_conflicts_with_the_stored_runs_of_a_later_week()
        {
            // Two weeks ahead, the stored patterns give the same counts: 2 at 12:10 and 0 at
            // 12:30.
            TimeInterval laterWeek = new TimeInterval(DateTime.Today.AddDays(14), TimeSpan.FromDays(7));
            Assert.Equal(2, Conflicts(new TimeSpan(12, 10, 0), laterWeek));
            Assert.Equal(0, Conflicts(new TimeSpan(12, 30, 0), laterWeek));
        }

        /// <summary>
        /// Builds a daily-once candidate at the given time of day, starting 1 Jan 2020, and takes
        /// the first appointment generated for a fresh set. It then counts that candidate's
        /// conflicts within the interval against the appointment collection loaded from the files.
        /// </summary>
        static int Conflicts(TimeSpan timeOfDay, TimeInterval interval)
        {
            ScheduleSummaryClass schedule = new ScheduleSummaryClass { IsOneTime = false, IsDailyOnce = true, DailyOnce = new DateTime(2020, 1, 1) + timeOfDay };
            schedule.Recurrence.Start = new DateTime(2020, 1, 1);
            Appointment candidate = SchedulerHelper.GenerateAppointmentsNoStore(schedule, new PreparedBackupSet())[0];
            return ReplayConflictCalculator.GetCalculator(SchedulerHelper.GetAppointmentCollection()).CalculateNumberOfConflicts(candidate, interval);
        }
    }
}
