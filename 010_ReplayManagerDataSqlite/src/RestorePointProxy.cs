/*
 * A RestorePoint subclass, returned by the data mapper, that defers reading the three report
 * documents and the snapshot list until first access. Loaded flags stop repeated reads from
 * storage. Setters and OverrideReportLog also set these flags, so a later read cannot replace a
 * value assigned in memory. ReportModified tells RestorePointReport.SaveReport whether the log
 * text needs writing. ChangeRestorePointID moves the database rows and report files to a new ID,
 * then clears every cache so each value reloads under that ID.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using Galnoren.Common.Logging;
using ReplayManager.Data.Model;

namespace ReplayManager.Data.Sqlite
{
    class RestorePointProxy : RestorePoint
    {
        /// <summary>
        /// One flag per lazily loaded value; ChangeRestorePointID is the only place that clears
        /// them again.
        /// </summary>
        private bool reportLoaded = false;
        private bool backupDocLoaded = false;
        private bool metadataDocLoaded = false;
        private bool snapshotsLoaded = false;

        public override string BackupComponentDocument
        {
            get
            {
                if (!backupDocLoaded)
                {
                    // On first access the document is read through BackupComponentDocument for
                    // this restore point.
                    base.BackupComponentDocument = new BackupComponentDocument(this).GetReport();
                    backupDocLoaded = true;
                }

                return base.BackupComponentDocument;
            }
            set
            {
                // Marking it loaded keeps the next get from replacing the assigned text with the
                // stored copy.
                base.BackupComponentDocument = value;
                BackupDocModified = true;
                backupDocLoaded = true;
            }
        }

        public override string WriterMetadataDocument
        {
            get
            {
                if (!metadataDocLoaded)
                {
                    base.WriterMetadataDocument = new WriterMetadataDocument(this).GetReport();
                    metadataDocLoaded = true;
                    // A document just read from storage matches what is stored, so it is marked
                    // unmodified.
                    WriterMetadataDocModified = false;
                }

                return base.WriterMetadataDocument;
            }
            set
            {
                base.WriterMetadataDocument = value;
                metadataDocLoaded = true;
                WriterMetadataDocModified = true;
            }
        }

        public override bool HasWriterMetadataDocument
        {
            // Checks the file on disk at the path for the current ID without loading the document,
            // so it reflects storage rather than an unsaved value in memory.
            get { return File.Exists(ReplayManager.Data.Sqlite.WriterMetadataDocument.GetReportPath(this)); }
        }

        public override string SnapshotReport
        {
            get
            {
                if(!reportLoaded)
                {
                    // A new builder replaces the base report field and starts with the stored
                    // text.
                    report = new StringBuilder();
                    report.Append(new RestorePointReport(this).GetReport());

                    reportLoaded = true;
                }

                return report.ToString();
            }
        }

        public override ReadOnlyCollection<Snapshot> Snapshots
        {
            get
            {
                if (!snapshotsLoaded)
                {
                    // The snapshots stored under the current restore point ID go ahead of any
                    // added in memory before this first read; one held already is not loaded twice.
                    snapshots.InsertRange(0, Snapshot.GetSnapshotsByRestorePointID(RestorePointID).Where(s => !snapshots.Any(m => m.SnapshotID == s.SnapshotID)).ToList());
                    snapshotsLoaded = true;
                }

                return base.Snapshots;
            }
        }

        internal bool ReportModified { get; set; }
        public override void AddToReportLog(string reportMethod, string reportString, params object[] args)
        {
            // Need to load the report now
            if (!reportLoaded)
            {
                string tmp = SnapshotReport; // Just accessing the property loads the report. I'm a bad person
            }

            // Because the load happened first, this entry is appended after the stored text. A
            // load done afterwards would replace the builder and lose the entry.
            base.AddToReportLog(reportMethod, reportString, args);
            ReportModified = true;
        }

        public override void OverrideReportLog(string reportText)
        {
            base.OverrideReportLog(reportText);
            ReportModified = true;
            // Marked loaded so the next read of SnapshotReport returns the override instead of
            // reloading the stored report over it.
            reportLoaded = true;
        }

        internal bool BackupDocModified { get; set; }
        internal bool WriterMetadataDocModified { get; set; }

        public override bool ChangeRestorePointID(Guid newSnapshotId)
        {
            // Need to Save RP first so that every thing will exists in DB for us to grab it to create the new report
            Save();

            // Get old rp info
            Guid oldRestorePointID = RestorePointID;
            // Paths are derived from the current RestorePointID, so the old ones must be taken
            // before the change rewrites it.
            var oldReportPath = RestorePointReport.GetReportPath(this);
            var oldCompDocPath = ReplayManager.Data.Sqlite.BackupComponentDocument.GetReportPath(this);
            var oldMetaDocPath = ReplayManager.Data.Sqlite.WriterMetadataDocument.GetReportPath(this);

            // Do change
            new RestorePointDataMapper().ChangeRestorePointId(this, newSnapshotId);

            // Now get new info
            var newReportPath = RestorePointReport.GetReportPath(this);
            var newCompDocPath = ReplayManager.Data.Sqlite.BackupComponentDocument.GetReportPath(this);
            var newMetaDocPath = ReplayManager.Data.Sqlite.WriterMetadataDocument.GetReportPath(this);

            // Migrate old reports to new reports
            TryToRenameFile(oldReportPath, newReportPath);
            TryToRenameFile(oldCompDocPath, newCompDocPath);
            TryToRenameFile(oldMetaDocPath, newMetaDocPath);

            // Caches are cleared after the renames so later reads fetch snapshots and documents
            // under the new ID and from the moved files.
            snapshots.Clear();
            reportLoaded = false;
            backupDocLoaded = false;
            metadataDocLoaded = false;
            snapshotsLoaded = false;

            return true;
        }

        /// <summary>
        /// Does nothing when the source file is absent. Any failure, such as a target that already
        /// exists, is logged and swallowed, so the remaining renames still run.
        /// </summary>
        private static void TryToRenameFile(string oldName, string newName)
        {
            try
            {
                if (!File.Exists(oldName))
                    return;

                File.Move(oldName, newName);
            }

            catch (Exception ex)
            {
                Logger.WriteLog("Unable to rename file \"{0}\" due to exception: {1}", oldName, ex);
            }
        }
    }
}
