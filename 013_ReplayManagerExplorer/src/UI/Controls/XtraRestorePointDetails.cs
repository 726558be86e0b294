/*
 * Fills a two-column name/value list with the details of a backup set, or of one or more restore
 * points, one row per field. Each load call clears the list first, so a load replaces the old rows
 * instead of adding to them. It also wraps its work in BeginUpdate/EndUpdate. Both load paths add
 * rows through AddItem, which turns null values into empty text. Component rows go through
 * AddComponents, which decodes names through InterfaceComponentInfo when one has been set.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ReplayManagerAPI.Extension;
using ReplayManagerExplorer.Extensions.Common;
using ReplayManagerExplorer.UI.Internal;

namespace ReplayManagerExplorer.UI.Controls
{
    /// <summary>
    /// Details of the selected backup set or restore points, with component names shown the way
    /// the extension's IComponentInfo decodes them.
    /// </summary>
    public class XtraRestorePointDetails : XtraUserControl, IRestorePointDetails
    {
        /// <summary>
        /// This is the only child control and fills the user control. The header row is hidden, so
        /// the first column serves as the label and the second as the value.
        /// </summary>
        private readonly ListView detailsList;

        public XtraRestorePointDetails()
        {
            detailsList = new ListView();
            detailsList.Dock = DockStyle.Fill;
            detailsList.View = View.Details;
            detailsList.FullRowSelect = true;
            detailsList.HeaderStyle = ColumnHeaderStyle.None;
            detailsList.Columns.Add("Item", 160);
            detailsList.Columns.Add("Value", 420);
            this.Controls.Add(detailsList);
            this.Name = "XtraRestorePointDetails";
            this.Size = new Size(580, 240);
        }

        /// <summary>
        /// This is read each time a component row is added, so it must be set before a load for
        /// names to be decoded. When it is null, raw component names are shown.
        /// </summary>
        public IComponentInfo InterfaceComponentInfo { get; set; }

        /// <summary>
        /// A null set leaves the list empty rather than keeping the previous rows.
        /// </summary>
        public void LoadBackupSetDetails(RMBackupSet bs)
        {
            detailsList.BeginUpdate();
            detailsList.Items.Clear();
            if (bs != null)
            {
                AddBackupSet(bs);
            }
            detailsList.EndUpdate();
        }

        /// <summary>
        /// Only the backup set's subject is listed here, followed by each restore point's rows in
        /// list order. With several restore points the blocks run on one after another, each
        /// starting at its "Restore Point" row. Null entries in the list are skipped.
        /// </summary>
        public void LoadRestorePointDetails(RMBackupSet bs, List<RMRestorePoint> restorePointList)
        {
            detailsList.BeginUpdate();
            detailsList.Items.Clear();
            if (bs != null)
            {
                AddItem("Backup Set", bs.BackupSubject);
            }
            if (restorePointList != null)
            {
                foreach (RMRestorePoint rp in restorePointList.Where(r => r != null))
                {
                    AddItem("Restore Point", rp.Created);
                    AddItem("Completed", rp.Completed);
                    AddItem("Status", rp.Status);
                    AddItem("Backup State", rp.BackupState);
                    AddItem("Backup Type", rp.BackupType);
                    AddItem("Snapshot Type", rp.SnapshotType);
                    AddItem("Verified", rp.Verified);
                    AddItem("Verification Time", rp.VerificationTime);
                    AddItem("Exposed", rp.Exposed);
                    AddItem("Imported", rp.Imported);
                    AddItem("Keep", rp.Keep);
                    AddItem("License", rp.LicenseType);
                    AddItem("Notes", rp.Notes);
                    AddComponents(rp.Components);
                    // Example: OriginalMountPoint "E:" with ExposedMountPoint "M:" gives "E:
                    // (exposed at M:)". A null or empty exposed point shows "E:" alone.
                    if (rp.Snapshots != null)
                    {
                        foreach (RMSnapshot snapshot in rp.Snapshots)
                        {
                            AddItem("Snapshot", string.IsNullOrEmpty(snapshot.ExposedMountPoint)
                                ? snapshot.OriginalMountPoint
                                : string.Format("{0} (exposed at {1})", snapshot.OriginalMountPoint, snapshot.ExposedMountPoint));
                        }
                    }
                }
            }
            detailsList.EndUpdate();
        }

        private void AddBackupSet(RMBackupSet bs)
        {
            AddItem("Backup Set", bs.BackupSubject);
            AddItem("Extension", bs.Extension);
            AddItem("Backup Type", bs.BackupType);
            AddItem("Snapshot Type", bs.SnapshotType);
            AddItem("Created", bs.TimeCreated);
            AddItem("Last Run", bs.LastRun);
            AddItem("Last Successful Run", bs.LastSuccessfulRun);
            AddItem("Schedule", bs.ScheduleSummary);
            // Both retention rows share one label, so a set with days and restore-point counts
            // both above zero shows two "Keep Restore Points" rows. Zero or negative values add
            // none; RetentionDays 7 gives "7 days".
            if (bs.RetentionDays > 0) AddItem("Keep Restore Points", string.Format("{0} days", bs.RetentionDays));
            if (bs.RetentionSets > 0) AddItem("Keep Restore Points", string.Format("{0} restore points", bs.RetentionSets));
            // All options are joined into one row, so options "a" and "b" give "a, b". A null or
            // empty collection adds no row.
            if (bs.ExtensionOptions != null && bs.ExtensionOptions.Count > 0) AddItem("Options", string.Join(", ", bs.ExtensionOptions));
            AddComponents(bs.Components);
        }

        /// <summary>
        /// A null collection adds nothing; otherwise each component becomes its own "Component"
        /// row.
        /// </summary>
        private void AddComponents(IEnumerable<string> components)
        {
            if (components == null)
            {
                return;
            }
            foreach (string component in components)
            {
                AddItem("Component", InterfaceComponentInfo != null ? InterfaceComponentInfo.DecodeComponentName(component) : component);
            }
        }

        /// <summary>
        /// Null becomes an empty cell. Any other value shows its own ToString text, so dates and
        /// enums appear in their default format.
        /// </summary>
        private void AddItem(string name, object value)
        {
            detailsList.Items.Add(new ListViewItem(new[] { name, value == null ? string.Empty : value.ToString() }));
        }
    }
}
