/*
 * Loads a backup set's components, report text, restore points and schedule from storage the first
 * time each is read, with one flag per member so each load runs at most once per instance. Report
 * changes set ReportModified, which BackupSetReport.SaveReport checks before writing the file.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ReplayManager.Data.Model;

namespace ReplayManager.Data.Sqlite
{
    internal class BackupSetProxy : BackupSet
    {
        bool reportLoaded = false;
        bool componentsLoaded = false;
        bool restorePointsLoaded = false;
        bool scheduleLoaded = false;

        public override IList<BackupSetComponentInfo> SelectedComponents
        {
            get
            {
                if (!componentsLoaded)
                {
                    // Stored components are appended to whatever the base list already holds
                    // rather than replacing it.
                    this.selectedComponents.AddRange(BackupSetComponentInfo.GetComponentsByBackupSetID(this.BackupSetID));
                    this.componentsLoaded = true;
                }
                return this.selectedComponents;
            }
        }

        public override string Report
        {
            get
            {
                if (!this.reportLoaded)
                {
                    this.report.Append(new BackupSetReport(this).GetReport());
                    this.reportLoaded = true;
                }
                return this.report.ToString();
            }
        }

        public override ReadOnlyCollection<RestorePoint> RestorePoints
        {
            get
            {
                if (!this.restorePointsLoaded)
                {
                    this.restorePoints.AddRange(RestorePoint.GetRestorePointsByBackupSetID(this.BackupSetID));
                    this.restorePointsLoaded = true;
                }
                return base.RestorePoints;
            }
        }

        public override ExecutionSchedule Schedule
        {
            get
            {
                if (!scheduleLoaded)
                {
                    base.Schedule = ExecutionSchedule.GetExecutionSchedule(BackupSetID);
                    scheduleLoaded = true;
                }
                return base.Schedule;
            }
            set
            {
                // Reading this.Schedule runs the lazy getter first, so assigning null deletes a
                // stored schedule even if it was never read.
                if (value == null && this.Schedule != null)
                {
                    ExecutionSchedule.Delete(base.Schedule);
                }
                scheduleLoaded = true;
                base.Schedule = value;
            }
        }

        internal bool ReportModified { get; set; }

        public override void AddToReportLog(string reportMethod, string reportString, params object[] args)
        {
            // Loading the stored report first keeps the new entry after the existing text;
            // otherwise the later lazy load would append the stored report after it.
            if (!this.reportLoaded)
            {
                string tempReport = this.Report;
            }
            base.AddToReportLog(reportMethod, reportString, args);
            this.ReportModified = true;
        }

        public override void OverrideReportLog(string reportText)
        {
            base.OverrideReportLog(reportText);
            this.ReportModified = true;
            // Marked loaded so a later Report read does not append the stored text to the
            // replacement.
            this.reportLoaded = true;
        }
    }
}
