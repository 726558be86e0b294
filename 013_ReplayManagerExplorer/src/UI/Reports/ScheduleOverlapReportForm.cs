/*
 * Builds a one-week forecast of backup runs and lists the pairs of runs from different sets that
 * overlap. The constructor takes "now" from the server clock when it can, then calls FindOverlaps.
 * FindOverlaps expands each active set's schedule with GetOccurrences, which uses OccursOn to test
 * each day. It gives each run the set's average duration from
 * ScheduleRuntimeReportForm.GetRunTimes and pairs the runs that collide. Fill turns the pairs into
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using NormeNia.CompControls;
using ReplayManagerAPI;
using ReplayManagerAPI.Extension;

namespace ReplayManagerExplorer.UI.Reports
{
    /// <summary>
    /// Jobs -> "Schedule Conflicts": the runs of the connected server's active schedules over the
    /// coming week, each lasting as long as that set's backups took on average, and the pairs
    /// of runs that overlap.
    /// </summary>
    public class ScheduleOverlapReportForm : XtraForm
    {
        /// <summary>
        /// The "7 days" in Fill's empty-result message is written out separately, so it must change
        /// along with this value.
        /// </summary>
        private const int DaysAhead = 7;

        private ListView reportList;
        private CompButton btnClose;

        public ScheduleOverlapReportForm()
        {
            InitializeComponent();
            RMGlobalDataSource ds = RMGlobalDataSource.GetInstance();
            this.Text = string.Format("Schedule Conflicts - {0}", ds.ServerHostName);
            DateTime now = DateTime.Now;
            var serverTime = ReplayManagerAPI.Server.RMServerTimeInfo.Get(ds.ServerHostName);
            // Falls back to local time when the server's time cannot be read, which can shift the
            // window by the clock difference.
            if (serverTime != null)
            {
                now = serverTime.CurrentServerTime;
            }
            Fill(FindOverlaps(ds.GetAllBackupSets(), ds.GetAllRestorePoints(), now, now.AddDays(DaysAhead)));
        }

        public class Run
        {
            public RMBackupSet BackupSet;
            public DateTime Start;
            public DateTime End;
        }

        /// <summary>
        /// Pairs of runs of different backup sets whose times overlap within [from, to).
        /// </summary>
        public static List<Tuple<Run, Run>> FindOverlaps(IEnumerable<RMBackupSet> backupSets, IEnumerable<RMRestorePoint> restorePoints, DateTime from, DateTime to)
        {
            // Null inputs count as empty. The restore points are copied to a list once because
            // they are scanned again for every set.
            var rpList = restorePoints == null ? new List<RMRestorePoint>() : restorePoints.ToList();
            var runs = new List<Run>();
            foreach (RMBackupSet set in backupSets ?? new RMBackupSet[0])
            {
                if (set == null || set.ScheduleType == ScheduleType.NotScheduled || set.ScheduleState == ScheduleState.Suspended)
                {
                    continue;
                }
                var times = ScheduleRuntimeReportForm.GetRunTimes(set.BackupSetID, rpList);
                // A set that never finished a backup is counted as taking one minute.
                TimeSpan duration = times.Count > 0 ? TimeSpan.FromTicks((long)times.Average(t => t.Value.Ticks)) : TimeSpan.FromMinutes(1);
                foreach (DateTime start in GetOccurrences(set, from, to))
                {
                    // Every run of one set has the same length. Example: past runs of 10 and 20
                    // minutes give 15-minute runs.
                    runs.Add(new Run { BackupSet = set, Start = start, End = start + duration });
                }
            }

            // Sorting by start lets the inner loop stop early: once a later run starts at or after
            // run i's end, every run after it does too.
            runs = runs.OrderBy(r => r.Start).ToList();
            var overlaps = new List<Tuple<Run, Run>>();
            for (int i = 0; i < runs.Count; i++)
            {
                // Touching runs do not overlap. For example, A from 10:00 to 10:30 and B from
                // 10:15 to 10:45 form a pair, but a run C starting at 10:30 does not pair with A.
                // Each pair is listed with the earlier-starting run first.
                for (int j = i + 1; j < runs.Count && runs[j].Start < runs[i].End; j++)
                {
                    // Runs of the same set are never paired, even when a short interval makes them
                    // overlap each other.
                    if (runs[j].BackupSet.BackupSetID != runs[i].BackupSet.BackupSetID)
                    {
                        overlaps.Add(Tuple.Create(runs[i], runs[j]));
                    }
                }
            }
            return overlaps;
        }

        /// <summary>
        /// Start times of a backup set's schedule within [from, to): one-time, or every
        /// OccursEvery days / weeks (on the chosen week days) / months (on DayNumber), once at the
        /// start time or every MinuteInterval minutes from the start time until the end time of
        /// that day.
        /// </summary>
        public static IEnumerable<DateTime> GetOccurrences(RMBackupSet set, DateTime from, DateTime to)
        {
            DateTime start;
            // A start that does not parse in the current culture gives no runs at all.
            if (!DateTime.TryParse(set.ScheduleStart, CultureInfo.CurrentCulture, DateTimeStyles.None, out start))
            {
                yield break;
            }
            // A one-time schedule yields its start at most once, and only when it falls in [from,
            // to).
            if (set.ScheduleType == ScheduleType.OneTime || set.RecurrenceType == RecurrenceType.OneTime)
            {
                if (start >= from && start < to) yield return start;
                yield break;
            }

            DateTime end;
            // Only the time of day of ScheduleEnd is used; its date is ignored.
            bool hasEnd = DateTime.TryParse(set.ScheduleEnd, CultureInfo.CurrentCulture, DateTimeStyles.None, out end);
            int every = Math.Max(1, set.OccursEvery);
            for (DateTime day = from.Date; day < to; day = day.AddDays(1))
            {
                // Days before the schedule's first day are skipped. The first day also anchors the
                // every-N counting in OccursOn.
                if (day < start.Date || !OccursOn(set, start.Date, day, every))
                {
                    continue;
                }
                DateTime first = day + start.TimeOfDay;
                // Example: start 08:00, end 10:00 and interval 30 give 08:00, 08:30, 09:00, 09:30
                // and 10:00; the end time is included. Without an interval or a parsable end, only
                // the start time is used.
                DateTime last = set.MinuteInterval > 0 && hasEnd ? day + end.TimeOfDay : first;
                // An end time earlier than the start time means the runs go on to the last tick of
                // that day rather than past midnight.
                if (last < first) last = day.AddDays(1).AddTicks(-1);
                for (DateTime t = first; t <= last; t = t.AddMinutes(Math.Max(1, set.MinuteInterval)))
                {
                    // On the first day of the window, times before "from" (the current time) are
                    // dropped.
                    if (t >= from && t < to) yield return t;
                    if (set.MinuteInterval <= 0) break;
                }
            }
        }

        private static bool OccursOn(RMBackupSet set, DateTime firstDay, DateTime day, int every)
        {
            switch (set.RecurrenceType)
            {
                case RecurrenceType.Daily:
                    // Example: every 3 days from the 1st gives the 1st, 4th, 7th and so on.
                    return ((day - firstDay).Days % every) == 0;
                case RecurrenceType.Weekly:
                    // Both days are moved back to their Sunday, so weeks counts calendar weeks
                    // between them. Example: with every 2, the week after the first week gives 1
                    // and is skipped.
                    int weeks = (int)((day.AddDays(-(int)day.DayOfWeek) - firstDay.AddDays(-(int)firstDay.DayOfWeek)).TotalDays / 7);
                    // Bit n of OccurringDays stands for DayOfWeek value n, so Sunday is bit 0 and
                    // Saturday is bit 6.
                    return (weeks % every) == 0 && (((int)set.OccurringDays) & (1 << (int)day.DayOfWeek)) != 0;
                case RecurrenceType.Monthly:
                    int months = (day.Year - firstDay.Year) * 12 + day.Month - firstDay.Month;
                    // A day number past the month's end falls on its last day: DayNumber 31
                    // matches February 28 in a non-leap year.
                    return (months % every) == 0 && day.Day == Math.Min(set.DayNumber, DateTime.DaysInMonth(day.Year, day.Month));
                default:
                    return false;
            }
        }

        private void Fill(List<Tuple<Run, Run>> overlaps)
        {
            reportList.BeginUpdate();
            reportList.Items.Clear();
            foreach (var pair in overlaps)
            {
                reportList.Items.Add(new ListViewItem(new[]
                {
                    pair.Item1.BackupSet.BackupSubject, string.Format("{0:g} - {1:t}", pair.Item1.Start, pair.Item1.End),
                    pair.Item2.BackupSet.BackupSubject, string.Format("{0:g} - {1:t}", pair.Item2.Start, pair.Item2.End)
                }));
            }
            // A single message row takes the place of an empty list, with blanks in the other
            // three columns.
            if (overlaps.Count == 0)
            {
                reportList.Items.Add(new ListViewItem(new[] { "No schedules overlap in the next 7 days.", string.Empty, string.Empty, string.Empty }));
            }
            reportList.EndUpdate();
        }

        private void InitializeComponent()
        {
            this.reportList = new ListView();
            this.btnClose = new CompButton();
            this.SuspendLayout();
            this.reportList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.reportList.Location = new Point(12, 12);
            this.reportList.Size = new Size(676, 390);
            this.reportList.View = View.Details;
            this.reportList.FullRowSelect = true;
            this.reportList.Columns.Add("Backup Set", 170);
            this.reportList.Columns.Add("Runs", 160);
            this.reportList.Columns.Add("Overlaps With", 170);
            this.reportList.Columns.Add("Runs", 160);
            this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.btnClose.Location = new Point(613, 412);
            this.btnClose.Size = new Size(75, 23);
            this.btnClose.Text = "&Close";
            this.CancelButton = this.btnClose;
            this.ClientSize = new Size(700, 447);
            this.Controls.Add(this.reportList);
            this.Controls.Add(this.btnClose);
            this.Name = "ScheduleOverlapReportForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
