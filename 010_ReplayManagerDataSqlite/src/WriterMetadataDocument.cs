/*
 * Saves a restore point's writer metadata document as an XML file in the data folder. For a
 * RestorePointProxy it writes only when the proxy marks the document as modified, then clears that
 * mark; any other restore point is written on every save.
 */
using System;
using ReplayManager.Data.Model;

namespace ReplayManager.Data.Sqlite
{
    public class WriterMetadataDocument : Report
    {
        private RestorePoint restorePoint;

        public WriterMetadataDocument(RestorePoint restorePoint)
        {
            this.reportPath = GetReportPath(restorePoint);
            this.restorePoint = restorePoint;
        }

        public override void SaveReport()
        {
            if (restorePoint is RestorePointProxy)
            {
                RestorePointProxy proxy = restorePoint as RestorePointProxy;
                if (proxy.WriterMetadataDocModified)
                {
                    this.WriteReport(restorePoint.WriterMetadataDocument);
                    // The flag is cleared only after WriteReport returns, so a write that throws
                    // leaves it set for the next save.
                    proxy.WriterMetadataDocModified = false;
                }
            }
            else
            {
                this.WriteReport(restorePoint.WriterMetadataDocument);
            }
        }

        internal static string GetReportPath(RestorePoint item)
        {
            // For example, a RestorePointID of 7 gives
            // "<DataFolder>\BackupDocs\WriterMetadata_7.xml".
            return String.Format(@"{0}\BackupDocs\WriterMetadata_{1}.xml", SqliteDataProvider.DataFolder, item.RestorePointID);
        }
    }
}
