/*
 * A modal dialog for choosing which components of a snapshot restore point to restore. The
 * constructor sets the label text from the backup set's extension. For the SqlServer extension it
 * also fills a map of each instance's databases and their file paths from the restore point's
 * writer metadata, and only then passes the backup set, restore point and host to the embedded
 * restore control. The Restore click checks new database names and, on a Windows 2012 host, CSV
 * ownership, then closes with OK. The caller then reads the choices through properties that
 * forward to the control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Galnoren.Common.Logging;
using NormeNia.CompControls;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using ReplayManagerAPI;
using ReplayManagerAPI.Extension;
using ReplayManagerAPI.Server;
using ReplayManagerExplorer.Common.Processes;
using ReplayManagerExplorer.Extensions.Common;
using ReplayManagerExplorer.UI.Controls;
using ReplayManagerExplorer.UI.Dialogs;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;

namespace ReplayManagerExplorer.UI.Dialogs
{
    public class RestoreSnapshotDialog : XtraForm
    {
        #region Attributes (5)

        private RMBackupSet backupSet;
        private string hostName;
        private RMRestorePoint restorePoint;
        /// <summary>
        /// Keyed by the Server value of each component, with one DatabaseInfo list per instance; it
        /// is rebuilt from scratch on every initSQLInfo call.
        /// </summary>
        private Dictionary<string, IList<DatabaseInfo>> sqlInstanceInfo;
        /// <summary>
        /// Holds the restore point's writer metadata; while it is empty, initSQLInfo fetches it
        /// again, so a non-empty result is fetched only once per dialog.
        /// </summary>
        private string restorePointWMD = string.Empty;

        #endregion Attributes

        #region Constructors (1) 

        public RestoreSnapshotDialog(string server, RMBackupSet backup_set, RMRestorePoint restore_point, IRMGlobalDataSource ds)
        {
            InitializeComponent();
            hostName = server;
            backupSet = backup_set;
            restorePoint = restore_point;
            RMDataSource = ds;

            // Any extension other than the VM one is shown as its raw value; the VM extension gets
            // a longer display name.
            string restoreType = backup_set.Extension;

            if (backup_set.Extension.Equals("VMwareVM", StringComparison.CurrentCultureIgnoreCase))
            {
                restoreType = "VMware Virtual Machine";
            }

            RestoreInfoText = string.Format("Restore {0} components from snapshot backup.", restoreType);

            if (backup_set.Extension.Equals("SqlServer", StringComparison.CurrentCultureIgnoreCase))
            {
                // An ApplicationException while loading SQL info is logged and the dialog still
                // opens, with SQL extensions left hidden because the flag is set only after
                // initSQLInfo returns; other exception types leave the constructor.
                try
                {
                    initSQLInfo();
                    restoreSnapshotControl.ShowSqlExtensions = true;
                }
                catch (ApplicationException aex)
                {
                    Logger.WriteLog(aex.Message);
                }
            }

            // Runs last, so the control is set up after ShowSqlExtensions may have been switched
            // on.
            this.restoreSnapshotControl.InitSnapshotControl(this.backupSet, this.restorePoint, this.hostName);
        }

        #endregion Constructors

        #region Properties (3)

        public AsyncProcess Process { get; private set; }

        public string RestoreInfoText
        {
            get { return this.lblRestoreInfo.Text; }
            set { this.lblRestoreInfo.Text = value; }
        }

        /// <summary>
        /// Used only by refreshComponents; when it is null, a refresh does nothing.
        /// </summary>
        private IRMGlobalDataSource RMDataSource { get; set; }

        #endregion Properties

        #region Methods (4) 

        // Private Methods (4) 

        private void btnRestore_Click(object sender, EventArgs e)
        {
            if (this.backupSet.Extension.Equals("SqlServer", StringComparison.CurrentCultureIgnoreCase))
            {
                IDictionary<string, DatabaseRestoreInfo> dbInfo = restoreSnapshotControl.RestoreInfo;
                if (dbInfo != null && dbInfo.Count > 0)
                {
                    // Existing database names come from the global singleton rather than
                    // RMDataSource, and are what SqlNameValidator compares new names against.
                    IList<RMComponentInfo> compInfo = RMGlobalDataSource.GetInstance().GetComponentInfo("SqlServer");
                    List<string> orignalDBNames = new List<string>();
                    foreach (RMComponentInfo info in compInfo)
                    {
                        orignalDBNames.Add(info.Name);
                    }
                        
                    foreach (DatabaseInfo info in SelectedComponents)
                    {
                        // Builds the RestoreInfo key as backslash, instance, backslash, database;
                        // for instance SQL01 and database Sales the key is \SQL01\Sales, and a key
                        // in any other form is never found.
                        string orignalName = String.Format("\\{0}\\{1}", info.InstanceName, info.DBName); 
                        if (dbInfo.ContainsKey(orignalName))
                        {
                            // Only databases given a non-empty new name are validated; the others
                            // keep their original name and pass unchecked.
                            if (dbInfo[orignalName] != null && !string.IsNullOrEmpty(dbInfo[orignalName].RestoreName))
                            {
                                SqlNameValidator.DBNameResultType result = SqlNameValidator.Validate(orignalName, dbInfo, orignalDBNames);
                                // The first invalid name stops the whole check, shows one message
                                // and returns, so the dialog stays open and later databases go
                                // unchecked.
                                if (result != SqlNameValidator.DBNameResultType.Valid)
                                {
                                    String message;
                                    MessageBoxButtons buttons = MessageBoxButtons.OK;
                                    switch (result)
                                    {
                                        case SqlNameValidator.DBNameResultType.Conflict_ExistingDatabase:
                                            message = String.Format("The new name for database {0} is the name of an existing database.\nPlease enter another name.\nIf you have deleted the old database, click Retry to refresh the components.\nOtherwise, click Cancel to choose another name.", orignalName);
                                            // Only a clash with an existing database offers Retry,
                                            // since refreshing the component list can clear that
                                            // conflict but not the others.
                                            buttons = MessageBoxButtons.RetryCancel;
                                            break;
                                        case SqlNameValidator.DBNameResultType.Conflict_DuplicateDatabase:
                                            message = String.Format("The new name for database {0} is a duplicate of another database being renamed.\nPlease enter another name.", orignalName); 
                                            break;
                                        default:
                                            message = String.Format("The new name for database {0} is invalid.\nPlease enter another name.", orignalName); 
                                            break;
                                    }

                                    if (XtraMessageBox.Show(message, "Restore Snapshot", buttons, MessageBoxIcon.Error) == DialogResult.Retry)
                                    {
                                        // After the refresh the method still returns, so the user
                                        // must press Restore again to re-run validation against
                                        // the updated names.
                                        refreshComponents();
                                    }

                                    return;
                                }
                            }
                        }
                    }
                }
            }

            //Check for 2012 Cluster requirement
            RMVersion verInfo = RMVersion.Get(hostName);
            // If no version information is returned, the CSV ownership check is skipped entirely.
            if ((verInfo != null) && (verInfo.GetWindowsVersion() == RMVersion.WinOSVersionTypes.Windows2012))
            {
                // Restore is blocked only when the authorize option is both shown and enabled but
                // left unchecked.
                if (this.restoreSnapshotControl.ShowAuthorizeUpdatingCSVDiskOwner &&
                    this.restoreSnapshotControl.EnableAuthorizeUpdatingCSVDiskOwner &&
                    !this.restoreSnapshotControl.AuthorizeUpdatingCSVDiskOwner)
                {
                    XtraMessageBox.Show("At least one CSV in this Restore Point is currently owned by a different Cluster Node.  Please manually shift storage ownership to this cluster node, or authorize RMS to automatically make this update.", "Restore Snapshot", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            // Closing with OK is the caller's cue to read SelectedComponents, ExcludedComponents,
            // RestoreInfo and RestoreWithNoRecovery.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void restoreSnapshotControl_SelectionChanged(object sender, EventArgs e)
        {
            // Keeps Restore enabled exactly while at least one component is selected in the
            // control.
            this.btnRestore.Enabled = restoreSnapshotControl.SelectedComponents.Count > 0;
        }

        private void refreshComponents()
        {
            // Re-enters itself on the UI thread, because it shows message boxes and a modal
            // progress dialog.
            if(this.InvokeRequired)
            {
                this.Invoke(new Action(() => { refreshComponents(); }));
                return;
            }
            else
            {
                if (this.RMDataSource != null)
                {
                    // When the server is unreachable, the user is told and no update is started.
                    if (this.RMDataSource.IsServerAvailable == false)
                    {
                        XtraMessageBox.Show(String.Format("The server [{0}] does not seem to be available.  Please verify that the server is up and the Replay Manager service is running.",
                                                    this.RMDataSource.ServerHostName), "Service Unavailable", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    List<AutoResetEvent> trackingObjects = new List<AutoResetEvent>();
                    try
                    {
                        // Both events start unsignaled; the same instances go to the progress
                        // process and to the two update calls.
                        AutoResetEvent updateVolumeInfoEvent = new AutoResetEvent(false);
                        AutoResetEvent updateComponentInfoEvent = new AutoResetEvent(false);

                        trackingObjects.Add(updateVolumeInfoEvent);
                        trackingObjects.Add(updateComponentInfoEvent);
                        using (AsyncProcessDialog progressFrm = new AsyncProcessDialog(new ProgressiveWaitHandleProcess(
                            string.Format("Updating Component List for {0} on {1}", this.backupSet.Extension, this.RMDataSource.ServerHostName), "Updating Components", RMDataSource.ServerHostName, true, null, trackingObjects.ToArray()), true, 3000))
                        {
                            // Both updates are started before ShowDialog, which blocks this thread
                            // until the progress dialog closes.
                            RMDataSource.ForceUpdateVolumeInfo(updateVolumeInfoEvent);
                            RMDataSource.ForceUpdateComponentInfo(this.backupSet.Extension, true, updateComponentInfoEvent);
                            progressFrm.ShowDialog();
                        }
                    }
                    catch { /* Ignore */ }
                    finally
                    {
                        // Disposes every event even if an exception happened earlier, each in its
                        // own try, so one failing dispose does not stop the rest.
                        for (int i = 0; i < trackingObjects.Count; ++i)
                        {
                            try
                            {
                                // The empty using block exists only to call Dispose on the event.
                                using (trackingObjects[i]) { }
                            }
                            catch { /* Ignore */ }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called only from the constructor for SqlServer backup sets; its exceptions reach the
        /// constructor's handler.
        /// </summary>
        private void initSQLInfo()
        {
            sqlInstanceInfo = new Dictionary<string, IList<DatabaseInfo>>();

            IList<RMComponentInfo> compInfo = RMGlobalDataSource.GetInstance().GetComponentInfo("SqlServer");

            foreach (RMComponentInfo info in compInfo)
            {
                if (string.IsNullOrEmpty(restorePointWMD))
                {
                    restorePointWMD = this.restorePoint.GetWriterMetadataDoc(hostName);
                }

                // Each pair maps a folder to a comma-separated list of file names; for key D:\Data
                // and value a.mdf,b.ldf, the result is D:\Data\a.mdf and D:\Data\b.ldf, and empty
                // entries such as a trailing comma are skipped.
                IDictionary<string, string> fileList = new ParseWMD(restorePointWMD, "SqlServerWriter").GetFileGroups(info.Server, info.Name);

                DatabaseInfo dbInfo = new DatabaseInfo();
                // A failure while building one database's entry drops only that database; the loop
                // moves on to the next component.
                try
                {
                   
                    foreach (KeyValuePair<string, string> pair in fileList)
                    {
                        string[] files = pair.Value.Split(',');
                        foreach (string file in files)
                        {
                            if (!string.IsNullOrEmpty(file))
                            {
                                dbInfo.FileSpecPaths.Add(string.Format(
                                    "{0}\\{1}", pair.Key, file));
                            }
                        }
                    }
                        
                    dbInfo.DBName = info.Name;
                    dbInfo.InstanceName = info.Server;

                    // Creates the instance's list the first time that server is seen, so databases
                    // are grouped per instance.
                    if (!sqlInstanceInfo.ContainsKey(info.Server))
                    {
                        sqlInstanceInfo.Add(info.Server, new List<DatabaseInfo>());
                    }
                    sqlInstanceInfo[info.Server].Add(dbInfo);
                }
                catch{ /*Ignore*/}

            }
        }

        #endregion Methods

        /// <summary>
        /// Forwards to the restore control; it is meaningful after the dialog has closed with OK.
        /// </summary>
        public IList<string> ExcludedComponents
            {
            get
                {
                return restoreSnapshotControl.ExcludedComponents;
                }
        }

        public IList<DatabaseInfo> SelectedComponents
        {
            get { return restoreSnapshotControl.SelectedComponents; }
        }


        /// <summary>
        /// Forwards the control's no-recovery choice for the SQL restore.
        /// </summary>
        public bool RestoreWithNoRecovery
        {
            get { return restoreSnapshotControl.RestoreWithNoRecovery; }
        }

        /// <summary>
        /// Maps each \instance\database key to its restore settings, including any new name; the
        /// designer sets it to null at first.
        /// </summary>
        public IDictionary<string, DatabaseRestoreInfo> RestoreInfo
        {
            get { return restoreSnapshotControl.RestoreInfo; }
        }

        #region Windows Form Designer generated code

        private IContainer components = null;
        private CompLabel lblRestoreOperation;
        private CompLabel lblRestoreInfo;
        private CompButton btnCancel;
        private CompButton btnRestore;
        private RestoreSnapshotControl restoreSnapshotControl;
        private LayoutControl restoreLayoutControl;
        private PanelControl panelControl2;
        private PanelControl panelControl1;
        private LayoutControlGroup layoutControlGroup1;
        private LayoutControlItem layoutControlItem1;
        private LayoutControlItem layoutControlItem3;
        private LayoutControlItem layoutControlItem2;

        /// <summary>
        /// Disposes the designer component container when disposing, then lets the base form
        /// release its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the header panel, the restore control and the button panel inside one layout
        /// group, wires the Restore click and SelectionChanged handlers, and makes Cancel the
        /// form's CancelButton so Escape closes the dialog with Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(RestoreSnapshotDialog));
            this.lblRestoreOperation = new CompLabel();
            this.lblRestoreInfo = new CompLabel();
            this.btnCancel = new CompButton();
            this.btnRestore = new CompButton();
            this.restoreLayoutControl = new LayoutControl();
            this.panelControl1 = new PanelControl();
            this.panelControl2 = new PanelControl();
            this.restoreSnapshotControl = new RestoreSnapshotControl();
            this.layoutControlGroup1 = new LayoutControlGroup();
            this.layoutControlItem1 = new LayoutControlItem();
            this.layoutControlItem3 = new LayoutControlItem();
            this.layoutControlItem2 = new LayoutControlItem();
            ((ISupportInitialize)(this.restoreLayoutControl)).BeginInit();
            this.restoreLayoutControl.SuspendLayout();
            ((ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            ((ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((ISupportInitialize)(this.layoutControlItem3)).BeginInit();
            ((ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            this.SuspendLayout();
            // 
            // lblRestoreOperation
            // 
            this.lblRestoreOperation.Appearance.Font = new Font("Arial", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblRestoreOperation.AutoSizeMode = LabelAutoSizeMode.None;
            this.lblRestoreOperation.Location = new Point(5, 12);
            this.lblRestoreOperation.LookAndFeel.SkinName = "ObriNor";
            this.lblRestoreOperation.LookAndFeel.UseDefaultLookAndFeel = false;
            this.lblRestoreOperation.Name = "lblRestoreOperation";
            this.lblRestoreOperation.Size = new Size(104, 14);
            this.lblRestoreOperation.TabIndex = 0;
            this.lblRestoreOperation.Text = "Restore Operation:";
            // 
            // lblRestoreInfo
            // 
            this.lblRestoreInfo.Appearance.Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblRestoreInfo.AutoSizeMode = LabelAutoSizeMode.Vertical;
            this.lblRestoreInfo.Location = new Point(27, 35);
            this.lblRestoreInfo.LookAndFeel.SkinName = "ObriNor";
            this.lblRestoreInfo.LookAndFeel.UseDefaultLookAndFeel = false;
            this.lblRestoreInfo.Name = "lblRestoreInfo";
            this.lblRestoreInfo.Size = new Size(283, 14);
            this.lblRestoreInfo.TabIndex = 1;
            this.lblRestoreInfo.Text = "Restore Hyper-V components from snapshot backup.";
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(679, 12);
            this.btnCancel.LookAndFeel.SkinName = "ObriNor";
            this.btnCancel.LookAndFeel.UseDefaultLookAndFeel = false;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "&Cancel";
            // 
            // btnRestore
            // 
            this.btnRestore.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnRestore.Location = new Point(598, 12);
            this.btnRestore.LookAndFeel.SkinName = "ObriNor";
            this.btnRestore.LookAndFeel.UseDefaultLookAndFeel = false;
            this.btnRestore.Name = "btnRestore";
            this.btnRestore.Size = new Size(75, 23);
            this.btnRestore.TabIndex = 8;
            this.btnRestore.Text = "&Restore";
            this.btnRestore.Click += new EventHandler(this.btnRestore_Click);
            // 
            // restoreLayoutControl
            // 
            this.restoreLayoutControl.AllowCustomizationMenu = false;
            this.restoreLayoutControl.Controls.Add(this.panelControl1);
            this.restoreLayoutControl.Controls.Add(this.panelControl2);
            this.restoreLayoutControl.Controls.Add(this.restoreSnapshotControl);
            this.restoreLayoutControl.Dock = DockStyle.Fill;
            this.restoreLayoutControl.Location = new Point(0, 0);
            this.restoreLayoutControl.Name = "restoreLayoutControl";
            this.restoreLayoutControl.Root = this.layoutControlGroup1;
            this.restoreLayoutControl.Size = new Size(792, 373);
            this.restoreLayoutControl.TabIndex = 10;
            this.restoreLayoutControl.Text = "layoutControl1";
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.lblRestoreOperation);
            this.panelControl1.Controls.Add(this.lblRestoreInfo);
            this.panelControl1.Location = new Point(7, 7);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new Size(779, 109);
            this.panelControl1.TabIndex = 4;
            // 
            // panelControl2
            // 
            this.panelControl2.BorderStyle = BorderStyles.NoBorder;
            this.panelControl2.Controls.Add(this.btnCancel);
            this.panelControl2.Controls.Add(this.btnRestore);
            this.panelControl2.Location = new Point(7, 330);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new Size(779, 37);
            this.panelControl2.TabIndex = 10;
            // 
            // restoreSnapshotControl
            // 
            this.restoreSnapshotControl.EnableAuthorizeUpdatingCSVDiskOwner = true;
            this.restoreSnapshotControl.Location = new Point(7, 121);
            this.restoreSnapshotControl.LookAndFeel.SkinName = "ObriNor";
            this.restoreSnapshotControl.LookAndFeel.UseDefaultLookAndFeel = false;
            this.restoreSnapshotControl.Name = "restoreSnapshotControl";
            this.restoreSnapshotControl.RestoreInfo = null;
            this.restoreSnapshotControl.ShowAuthorizeUpdatingCSVDiskOwner = true;
            this.restoreSnapshotControl.ShowSqlExtensions = false;
            this.restoreSnapshotControl.Size = new Size(779, 204);
            this.restoreSnapshotControl.TabIndex = 9;
            this.restoreSnapshotControl.SelectionChanged += new EventHandler(this.restoreSnapshotControl_SelectionChanged);
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.CustomizationFormText = "layoutControlGroup1";
            this.layoutControlGroup1.Items.AddRange(new BaseLayoutItem[] {
            this.layoutControlItem1,
            this.layoutControlItem3,
            this.layoutControlItem2});
            this.layoutControlGroup1.Location = new Point(0, 0);
            this.layoutControlGroup1.Name = "layoutControlGroup1";
            this.layoutControlGroup1.Size = new Size(792, 373);
            this.layoutControlGroup1.Text = "layoutControlGroup1";
            this.layoutControlGroup1.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.panelControl1;
            this.layoutControlItem1.CustomizationFormText = "layoutControlItem1";
            this.layoutControlItem1.Location = new Point(0, 0);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.ShowInCustomizationForm = false;
            this.layoutControlItem1.Size = new Size(784, 114);
            this.layoutControlItem1.Text = "layoutControlItem1";
            this.layoutControlItem1.TextSize = new Size(0, 0);
            this.layoutControlItem1.TextToControlDistance = 0;
            this.layoutControlItem1.TextVisible = false;
            // 
            // layoutControlItem3
            // 
            this.layoutControlItem3.Control = this.panelControl2;
            this.layoutControlItem3.CustomizationFormText = "layoutControlItem3";
            this.layoutControlItem3.Location = new Point(0, 323);
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.ShowInCustomizationForm = false;
            this.layoutControlItem3.Size = new Size(784, 42);
            this.layoutControlItem3.Text = "layoutControlItem3";
            this.layoutControlItem3.TextSize = new Size(0, 0);
            this.layoutControlItem3.TextToControlDistance = 0;
            this.layoutControlItem3.TextVisible = false;
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.restoreSnapshotControl;
            this.layoutControlItem2.CustomizationFormText = "layoutControlItem2";
            this.layoutControlItem2.Location = new Point(0, 114);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.ShowInCustomizationForm = false;
            this.layoutControlItem2.Size = new Size(784, 209);
            this.layoutControlItem2.Text = "layoutControlItem2";
            this.layoutControlItem2.TextSize = new Size(0, 0);
            this.layoutControlItem2.TextToControlDistance = 0;
            this.layoutControlItem2.TextVisible = false;
            // 
            // RestoreSnapshotDialog
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(792, 373);
            this.Controls.Add(this.restoreLayoutControl);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.LookAndFeel.SkinName = "ObriNor";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(700, 350);
            this.Name = "RestoreSnapshotDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Restore Snapshot";
            ((ISupportInitialize)(this.restoreLayoutControl)).EndInit();
            this.restoreLayoutControl.ResumeLayout(false);
            ((ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            ((ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((ISupportInitialize)(this.layoutControlItem3)).EndInit();
            ((ISupportInitialize)(this.layoutControlItem2)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
