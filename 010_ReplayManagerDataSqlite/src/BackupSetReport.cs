/*
 * Ties a backup set's report text to a text file in the data folder's Reports directory, named
 * after the set's ID and written through the base Report class.
 */
using ReplayManager.Data.Model;

namespace ReplayManager.Data.Sqlite
{
    public class BackupSetReport : Report
    {
        private BackupSet backupSet;

        public BackupSetReport(BackupSet backupSet)
        {
            this.reportPath = GetReportPath(backupSet);
            this.backupSet = backupSet;
        }

        public override void SaveReport()
        {
            // A proxy is written only when its ReportModified flag is set, and the flag is then
            // cleared; any other set is written when its report is non-empty.
            if (backupSet is BackupSetProxy)
            {
                BackupSetProxy backupSetProxy = backupSet as BackupSetProxy;
                if (backupSetProxy.ReportModified)
                {
                    this.WriteReport(backupSet.Report);
                    backupSetProxy.ReportModified = false;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(backupSet.Report))
                    this.WriteReport(backupSet.Report);
            }
        }

        internal static string GetReportPath(BackupSet item)
        {
            return string.Format(@"{0}\Reports\BackupSet{1}.txt", SqliteDataProvider.DataFolder, item.BackupSetID.ToString().Replace("{", "").Replace("}", ""));
        }
    }
}
