/*
 * InitSnapshotControl fills a checked list with one entry per component of the restore point, all
 * checked, and sets SQL Server system databases aside. ShowSqlExtensions must be set before that
 * call, because it decides whether file groups are read from writer metadata. Focusing an entry
 * loads its restore name and folder into the side editors, and edits there write back into that
 * entry. The caller reads SelectedComponents, ExcludedComponents and RestoreInfo, which are
 * rebuilt from the list on each read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Galnoren.Common.Logging;
using ReplayManagerAPI;
using ReplayManagerAPI.Extension;

namespace ReplayManagerExplorer.UI.Controls
{
    /// <summary>
    /// Body of the restore dialog: which components of the restore point are restored, and for
    /// SQL Server the name and folder a database is restored under and "restore with no
    /// recovery"; for cluster shared volumes, leave to move the disk owner.
    /// </summary>
    public class RestoreSnapshotControl : XtraUserControl
    {
        /// <summary>
        /// Matched without regard to case against the last part of a component name.
        /// </summary>
        private static readonly string[] SqlSystemDatabases = { "master", "model", "msdb", "tempdb" };

        /// <summary>
        /// One list row. ToString supplies the text the list shows; RestoreName and RestoreFolder
        /// hold what the user typed for this database.
        /// </summary>
        private class ComponentEntry
        {
            public string Component;
            public DatabaseInfo Database;
            public string RestoreName = string.Empty;
            public string RestoreFolder = string.Empty;
            /// <summary>
            /// Keyed by folder path, with the database's file names in that folder as one
            /// comma-separated value.
            /// </summary>
            public Dictionary<string, string> FileGroups = new Dictionary<string, string>();
            public override string ToString() { return Component; }
        }

        private RMBackupSet backupSet;
        private RMRestorePoint restorePoint;
        private string hostName;
        /// <summary>
        /// System databases found at load; they never appear in the list and always count as
        /// excluded.
        /// </summary>
        private readonly List<string> systemComponents = new List<string>();
        private bool loading;
        private IDictionary<string, DatabaseRestoreInfo> restoreInfo;

        private CheckedListBox componentList;
        private CheckEdit noRecoveryCheckEdit;
        private CheckEdit authorizeCsvCheckEdit;
        private Panel sqlPanel;
        private TextEdit restoreNameEdit;
        private TextEdit restoreFolderEdit;
        private LabelControl filesLabel;

        public event EventHandler SelectionChanged;

        public RestoreSnapshotControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// True for a SQL Server system database: those are never restored over a running server.
        /// </summary>
        public static bool IsSystemDatabase(RMBackupSet backupSet, string component)
        {
            // Only backup sets of the SqlServer extension can hold system databases; null
            // arguments give false.
            if (backupSet == null || component == null || !string.Equals(backupSet.Extension, "SqlServer", StringComparison.InvariantCultureIgnoreCase))
            {
                return false;
            }
            // For "\SQL01\master" this takes "master"; a name without backslashes is compared as
            // it is.
            string dbName = component.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault();
            return SqlSystemDatabases.Contains(dbName, StringComparer.InvariantCultureIgnoreCase);
        }

        // Kept apart from the panel's Visible, which reads false until the dialog is shown.
        private bool showSqlExtensions;

        public bool ShowSqlExtensions
        {
            get { return showSqlExtensions; }
            set { sqlPanel.Visible = showSqlExtensions = value; }
        }

        public bool ShowAuthorizeUpdatingCSVDiskOwner
        {
            get { return authorizeCsvCheckEdit.Visible; }
            set { authorizeCsvCheckEdit.Visible = value; }
        }

        public bool EnableAuthorizeUpdatingCSVDiskOwner
        {
            get { return authorizeCsvCheckEdit.Enabled; }
            set { authorizeCsvCheckEdit.Enabled = value; }
        }

        public bool AuthorizeUpdatingCSVDiskOwner
        {
            get { return authorizeCsvCheckEdit.Checked; }
        }

        public bool RestoreWithNoRecovery
        {
            get { return noRecoveryCheckEdit.Checked; }
        }

        /// <summary>
        /// New names and folders, keyed by "\instance\database", for the selected databases given a
        /// new name; null when nothing is renamed (or as set).
        /// </summary>
        public IDictionary<string, DatabaseRestoreInfo> RestoreInfo
        {
            get
            {
                if (!ShowSqlExtensions)
                {
                    // Without the SQL panel nothing can be renamed, so whatever was assigned from
                    // outside is returned.
                    return restoreInfo;
                }
                var result = new Dictionary<string, DatabaseRestoreInfo>();
                foreach (ComponentEntry entry in componentList.CheckedItems.Cast<ComponentEntry>().Where(c => c.Database != null && !string.IsNullOrEmpty(c.RestoreName)))
                {
                    // For example, a checked entry on instance SQL01, database Sales, renamed
                    // "Sales_copy" with folder "E:\Data" and file groups "D:\Db" and "L:\Log",
                    // gives key "\SQL01\Sales" with both paths mapped to "E:\Data".
                    var info = new DatabaseRestoreInfo { RestoreName = entry.RestoreName };
                    // Each file group's folder moves to the chosen folder; without one the files
                    // stay where they were.
                    foreach (string path in entry.FileGroups.Keys)
                    {
                        info.RestorePaths[path] = string.IsNullOrEmpty(entry.RestoreFolder) ? path : entry.RestoreFolder;
                    }
                    result[string.Format("\\{0}\\{1}", entry.Database.InstanceName, entry.Database.DBName)] = info;
                }
                // When no checked entry has a new name, the assigned value is returned instead of
                // an empty dictionary.
                return result.Count > 0 ? result : restoreInfo;
            }
            set { restoreInfo = value; }
        }

        public IList<DatabaseInfo> SelectedComponents
        {
            // One DatabaseInfo per checked row, in list order; system databases are not among
            // them.
            get { return componentList.CheckedItems.Cast<ComponentEntry>().Select(c => c.Database).ToList(); }
        }

        public IList<string> ExcludedComponents
        {
            get
            {
                // System databases come first, then the raw name of each unchecked row.
                var excluded = new List<string>(systemComponents);
                for (int i = 0; i < componentList.Items.Count; i++)
                {
                    if (!componentList.GetItemChecked(i))
                    {
                        excluded.Add(((ComponentEntry)componentList.Items[i]).Component);
                    }
                }
                return excluded;
            }
        }

        public void InitSnapshotControl(RMBackupSet set, RMRestorePoint rp, string host)
        {
            backupSet = set;
            restorePoint = rp;
            hostName = host;

            // Loading suppresses the per-item check events while rows are added checked; one
            // SelectionChanged is raised at the end instead.
            loading = true;
            componentList.Items.Clear();
            systemComponents.Clear();
            ParseWMD wmd = null;
            if (ShowSqlExtensions)
            {
                try
                {
                    // If the metadata cannot be read, the failure is logged and the list is still
                    // filled, with empty file groups.
                    wmd = new ParseWMD(rp.GetWriterMetadataDoc(host), "SqlServerWriter");
                }
                catch (Exception e)
                {
                    Logger.WriteLog("Unable to read the writer metadata of the restore point: {0}", e);
                }
            }

            // A null component list gives an empty list.
            foreach (string component in rp.Components ?? new string[0])
            {
                if (IsSystemDatabase(set, component))
                {
                    systemComponents.Add(component);
                    continue;
                }
                // "\SQL01\Sales" splits into SQL01 and Sales. A bare "Sales" has one part, so its
                // instance comes from the saved component with the same display name, or is empty
                // when none matches.
                string[] parts = component.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
                // A component named without its instance (as a SQL Server restore point keeps it) is
                // on the instance it was saved from.
                ReplayManagerAPI.Server.RMSavedComponentInfo saved = rp.SavedComponents.FirstOrDefault(c => c.DisplayName == component);
                var entry = new ComponentEntry
                {
                    Component = component,
                    Database = new DatabaseInfo
                    {
                        DBName = parts.Length > 0 ? parts[parts.Length - 1] : component,
                        InstanceName = parts.Length > 1 ? parts[parts.Length - 2] : saved != null ? saved.ServerInstance : string.Empty
                    }
                };
                if (wmd != null)
                {
                    try
                    {
                        // A null result keeps the empty dictionary, so later reads never meet a
                        // null.
                        entry.FileGroups = wmd.GetFileGroups(entry.Database.InstanceName, entry.Database.DBName) ?? entry.FileGroups;
                    }
                    catch (Exception e)
                    {
                        Logger.WriteLog("No file groups for {0}: {1}", component, e.Message);
                    }
                }
                componentList.Items.Add(entry, true);
            }
            loading = false;
            // The editors are synced to whatever row is focused, which may be none after the list
            // was cleared.
            componentList_SelectedIndexChanged(this, EventArgs.Empty);
            OnSelectionChanged();
        }

        protected void OnSelectionChanged()
        {
            EventHandler handler = SelectionChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private ComponentEntry FocusedEntry
        {
            get { return componentList.SelectedItem as ComponentEntry; }
        }

        private void componentList_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // Ignored during InitSnapshotControl, which raises the event once itself.
            if (!loading)
            {
                // The check state changes after this event; report it once it has.
                BeginInvoke(new Action(OnSelectionChanged));
            }
        }

        /// <summary>
        /// Shows the focused entry's name, folder and files; a file group "D:\Data" holding
        /// "a.mdf,b.ndf" lists "D:\Data\a.mdf" and "D:\Data\b.ndf". Loading is set because writing
        /// the name editor fires sqlEdit_EditValueChanged, which would otherwise copy the previous
        /// entry's folder into the newly focused one.
        /// </summary>
        private void componentList_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComponentEntry entry = FocusedEntry;
            loading = true;
            restoreNameEdit.Enabled = restoreFolderEdit.Enabled = entry != null;
            restoreNameEdit.Text = entry != null ? entry.RestoreName : string.Empty;
            restoreFolderEdit.Text = entry != null ? entry.RestoreFolder : string.Empty;
            // The database's files, as its writer metadata names them.
            filesLabel.Text = entry == null ? string.Empty : string.Join(Environment.NewLine, entry.FileGroups.SelectMany(
                g => g.Value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(file => g.Key + "\\" + file)));
            loading = false;
        }

        private void sqlEdit_EditValueChanged(object sender, EventArgs e)
        {
            ComponentEntry entry = FocusedEntry;
            if (loading || entry == null)
            {
                return;
            }
            // Both editors share this handler, so each change stores both fields from the editors.
            entry.RestoreName = restoreNameEdit.Text;
            entry.RestoreFolder = restoreFolderEdit.Text;
        }

        /// <summary>
        /// The SQL panel starts hidden and appears only through ShowSqlExtensions. CheckOnClick
        /// lets a single click toggle a row.
        /// </summary>
        private void InitializeComponent()
        {
            this.componentList = new CheckedListBox();
            this.noRecoveryCheckEdit = new CheckEdit();
            this.authorizeCsvCheckEdit = new CheckEdit();
            this.sqlPanel = new Panel();
            this.restoreNameEdit = new TextEdit();
            this.restoreFolderEdit = new TextEdit();
            this.filesLabel = new LabelControl();
            this.SuspendLayout();
            this.componentList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.componentList.CheckOnClick = true;
            this.componentList.IntegralHeight = false;
            this.componentList.Location = new Point(0, 0);
            this.componentList.Name = "componentList";
            this.componentList.Size = new Size(480, 204);
            this.componentList.ItemCheck += new ItemCheckEventHandler(this.componentList_ItemCheck);
            this.componentList.SelectedIndexChanged += new EventHandler(this.componentList_SelectedIndexChanged);
            this.sqlPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            this.sqlPanel.Location = new Point(488, 0);
            this.sqlPanel.Size = new Size(290, 176);
            this.sqlPanel.Controls.Add(new LabelControl { Location = new Point(0, 4), Text = "Restore selected database as:" });
            this.restoreNameEdit.Location = new Point(0, 22);
            this.restoreNameEdit.Size = new Size(280, 20);
            this.restoreNameEdit.EditValueChanged += new EventHandler(this.sqlEdit_EditValueChanged);
            this.sqlPanel.Controls.Add(this.restoreNameEdit);
            this.sqlPanel.Controls.Add(new LabelControl { Location = new Point(0, 50), Text = "Restore its files to folder:" });
            this.restoreFolderEdit.Location = new Point(0, 68);
            this.restoreFolderEdit.Size = new Size(280, 20);
            this.restoreFolderEdit.EditValueChanged += new EventHandler(this.sqlEdit_EditValueChanged);
            this.sqlPanel.Controls.Add(this.restoreFolderEdit);
            this.noRecoveryCheckEdit.Location = new Point(0, 96);
            this.noRecoveryCheckEdit.Size = new Size(280, 19);
            this.noRecoveryCheckEdit.Text = "Restore with no recovery";
            this.sqlPanel.Controls.Add(this.noRecoveryCheckEdit);
            this.filesLabel.AutoSizeMode = LabelAutoSizeMode.None;
            this.filesLabel.Location = new Point(0, 120);
            this.filesLabel.Size = new Size(280, 54);
            this.sqlPanel.Controls.Add(this.filesLabel);
            this.sqlPanel.Visible = false;
            this.authorizeCsvCheckEdit.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.authorizeCsvCheckEdit.Location = new Point(488, 180);
            this.authorizeCsvCheckEdit.Size = new Size(290, 19);
            this.authorizeCsvCheckEdit.Text = "Authorize moving cluster shared volume ownership to this node";
            this.Controls.Add(this.componentList);
            this.Controls.Add(this.sqlPanel);
            this.Controls.Add(this.authorizeCsvCheckEdit);
            this.Name = "RestoreSnapshotControl";
            this.Size = new Size(779, 204);
            this.ResumeLayout(false);
        }
    }
}
