/*
 * Reports, per backup set, how long its backups took, based on its restore points' created and
 * completed times. The constructor keeps the inputs, but the list stays empty until InitData is
 * called. InitData uses GetRunTimes for each listed set and formats the count, the average, the
 * longest run and the last run. GetRunTimes is public static, and ScheduleOverlapReportForm uses
 * it to size its forecast runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using NormeNia.CompControls;
using ReplayManagerAPI.Extension;

namespace ReplayManagerExplorer.UI.Reports
{
    /// <summary>
    /// Jobs -> "Schedule Run Time": per backup set, how long its backups took (from its restore
    /// points' created and completed times) and when it last ran.
    /// </summary>
    public class ScheduleRuntimeReportForm : XtraForm
    {
        private readonly string hostName;
        private readonly IList<RMBackupSet> backupSets;
        private readonly IList<RMRestorePoint> restorePoints;

        private ListView reportList;
        private CompButton btnClose;

        public ScheduleRuntimeReportForm(string hostName, IList<RMBackupSet> backupSets, IList<RMRestorePoint> restorePoints)
        {
            this.hostName = hostName;
            // Null lists are replaced with empty ones, so InitData never has to check for them.
            this.backupSets = backupSets ?? new List<RMBackupSet>();
            this.restorePoints = restorePoints ?? new List<RMRestorePoint>();
            InitializeComponent();
            this.Text = string.Format("Schedule Run Time - {0}", hostName);
        }

        /// <summary>
        /// Durations of the set's finished backups, oldest first.
        /// </summary>
        public static List<KeyValuePair<DateTime, TimeSpan>> GetRunTimes(Guid backupSetId, IEnumerable<RMRestorePoint> restorePoints)
        {
            var runs = new List<KeyValuePair<DateTime, TimeSpan>>();
            foreach (RMRestorePoint rp in restorePoints.Where(r => r != null && r.BackupSetID == backupSetId))
            {
                DateTime created, completed;
                // A restore point counts only when both times parse in the current culture and it
                // did not complete before it was created; a zero-length run still counts.
                if (DateTime.TryParse(rp.Created, CultureInfo.CurrentCulture, DateTimeStyles.None, out created)
                    && DateTime.TryParse(rp.Completed, CultureInfo.CurrentCulture, DateTimeStyles.None, out completed)
                    && completed >= created)
                {
                    runs.Add(new KeyValuePair<DateTime, TimeSpan>(created, completed - created));
                }
            }
            // Sorted by created time, so the last entry is the most recent run.
            return runs.OrderBy(r => r.Key).ToList();
        }

        /// <summary>
        /// Fills the report; with a backup set ID only that set is listed.
        /// </summary>
        public void InitData(Guid? backupSetId)
        {
            reportList.BeginUpdate();
            reportList.Items.Clear();
            // With a null ID every non-null set is listed; with an ID, only matching sets are
            // listed.
            foreach (RMBackupSet set in backupSets.Where(s => s != null && (backupSetId == null || s.BackupSetID == backupSetId)))
            {
                var runs = GetRunTimes(set.BackupSetID, restorePoints);
                // The average is taken over ticks. Example: runs of 1:00:00 and 2:00:00 give
                // 01:30:00.
                string average = runs.Count > 0 ? FormatDuration(TimeSpan.FromTicks((long)runs.Average(r => r.Value.Ticks))) : string.Empty;
                string longest = runs.Count > 0 ? FormatDuration(runs.Max(r => r.Value)) : string.Empty;
                // Shows the latest run's start with its duration. A set with no finished runs
                // falls back to its own LastRun text, and its average and longest stay blank.
                string lastRun = runs.Count > 0 ? string.Format("{0} ({1})", runs.Last().Key, FormatDuration(runs.Last().Value)) : set.LastRun;
                reportList.Items.Add(new ListViewItem(new[] { set.BackupSubject, set.Extension, set.ScheduleSummary, runs.Count.ToString(), average, longest, lastRun }));
            }
            reportList.EndUpdate();
        }

        private static string FormatDuration(TimeSpan span)
        {
            // Uses total hours so that long runs do not wrap at a day. Example: 26 hours 5 minutes
            // 3 seconds gives 26:05:03.
            return string.Format("{0:00}:{1:00}:{2:00}", (int)span.TotalHours, span.Minutes, span.Seconds);
        }

        private void InitializeComponent()
        {
            this.reportList = new ListView();
            this.btnClose = new CompButton();
            this.SuspendLayout();
            this.reportList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.reportList.Location = new Point(12, 12);
            this.reportList.Size = new Size(776, 390);
            this.reportList.View = View.Details;
            this.reportList.FullRowSelect = true;
            this.reportList.Columns.Add("Backup Set", 160);
            this.reportList.Columns.Add("Extension", 80);
            this.reportList.Columns.Add("Schedule", 200);
            this.reportList.Columns.Add("Runs", 50);
            this.reportList.Columns.Add("Average", 70);
            this.reportList.Columns.Add("Longest", 70);
            this.reportList.Columns.Add("Last Run", 140);
            this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.btnClose.Location = new Point(713, 412);
            this.btnClose.Size = new Size(75, 23);
            this.btnClose.Text = "&Close";
            this.CancelButton = this.btnClose;
            this.ClientSize = new Size(800, 447);
            this.Controls.Add(this.reportList);
            this.Controls.Add(this.btnClose);
            this.Name = "ScheduleRuntimeReportForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
