/*
 * Ties a restore point to its text report file and writes that file on save, skipping the write
 * when a proxy reports no change. The path is fixed from the restore point's ID when the object is
 * constructed.
 */
using System;
using ReplayManager.Data.Model;

namespace ReplayManager.Data.Sqlite
{
    public class RestorePointReport : Report
    {
        private RestorePoint restorePoint;

        public RestorePointReport(RestorePoint restorePoint)
        {
            this.reportPath = GetReportPath(restorePoint);
            this.restorePoint = restorePoint;
        }

        /// <summary>
        /// A proxy is written only while ReportModified is set, and the flag is then cleared. Any
        /// other RestorePoint is written whenever its report text is non-empty.
        /// </summary>
        public override void SaveReport()
        {
            if (this.restorePoint is RestorePointProxy)
            {
                RestorePointProxy proxy = restorePoint as RestorePointProxy;
                if (proxy.ReportModified)
                {
                    WriteReport(this.restorePoint.SnapshotReport);
                    proxy.ReportModified = false;
                }
            }
            else if (!String.IsNullOrEmpty(this.restorePoint.SnapshotReport))
            {
                WriteReport(this.restorePoint.SnapshotReport);
            }
        }

        /// <summary>
        /// For an ID of 00000000-0000-0000-0000-000000000001 this gives
        /// DataFolder\Reports\Backup00000000-0000-0000-0000-000000000001.txt; any braces in the ID
        /// text are stripped.
        /// </summary>
        internal static string GetReportPath(RestorePoint item)
        {
            return string.Format(@"{0}\Reports\Backup{1}.txt", SqliteDataProvider.DataFolder, item.RestorePointID.ToString().Replace("{", "").Replace("}", ""));
        }
    }
}
