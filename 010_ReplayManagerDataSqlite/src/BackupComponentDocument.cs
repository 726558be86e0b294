/*
 * Stores a restore point's backup component document as an XML file under the data folder's
 * BackupDocs directory. Both GetReport and SaveReport blank a four-digit productRevision value
 * lying between DESTINATION_LUN markers before the text leaves this class.
 */
using System.Text.RegularExpressions;
using ReplayManager.Data.Model;

namespace ReplayManager.Data.Sqlite
{
    public class BackupComponentDocument : Report
    {
        private readonly RestorePoint restorePoint;

        public BackupComponentDocument(RestorePoint restorePoint)
        {
            this.reportPath = GetReportPath(restorePoint);
            this.restorePoint = restorePoint;
        }

        public override string GetReport()
        {
            return CleanUpDocument(base.GetReport());
        }

        public override void SaveReport()
        {
            // A proxy is written only when its BackupDocModified flag is set, and the flag is then
            // cleared, so a repeat save without changes writes nothing; any other restore point is
            // written whenever its document is non-empty.
            if (restorePoint is RestorePointProxy)
            {
                RestorePointProxy restorePointProxy = restorePoint as RestorePointProxy;
                if (restorePointProxy.BackupDocModified)
                {
                    this.WriteReport(CleanUpDocument(restorePoint.BackupComponentDocument));
                    restorePointProxy.BackupDocModified = false;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(restorePoint.BackupComponentDocument))
                    this.WriteReport(CleanUpDocument(restorePoint.BackupComponentDocument));
            }
        }

        private static string CleanUpDocument(string document)
        {
            // Without Singleline the dots stop at a newline, so the match must lie on one line,
            // and only the first match is handled. Example: DESTINATION_LUN x
            // productRevision="1234" y DESTINATION_LUN becomes the same text with
            // productRevision="".
            Match match = Regex.Match(document, "DESTINATION_LUN.*(?<revision>productRevision=\"\\d{4}\").*DESTINATION_LUN");

            if (match.Success)
            {
                string newValue = match.Value.Replace(match.Groups["revision"].Value, "productRevision=\"\"");
                return document.Replace(match.Value, newValue);
            }

            return document;
        }

        internal static string GetReportPath(RestorePoint item)
        {
            return string.Format(@"{0}\BackupDocs\VSSSnapInfo_{1}.xml", SqliteDataProvider.DataFolder, item.RestorePointID);
        }
    }
}
