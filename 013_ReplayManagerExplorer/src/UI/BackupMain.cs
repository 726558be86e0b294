/*
 * Builds and edits a backup set in a dialog. The user moves components between an available list
 * and a selected list, names the set, and picks Run now, Schedule for later or Not Scheduled,
 * while an options control hosted in optionsGroupControl edits the remaining settings. Callers
 * create the form, may set BackupSet, SupportedActions and BackupDialogAction, and call
 * LoadComponentInfo to fill the lists. Load guarantees an options control exists. Submit
 * validates, writes name, options and schedule into the shared backupSet field, then closes with
 * OK, and FormClosed saves the options again. The Schedule property lazily builds the working
 * schedule from backupSet, and the schedule label follows both that field and the radio choice.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using DevExpress.XtraEditors;

using ReplayManagerExplorer;
using ReplayManagerExplorer.Data;
using ReplayManagerExplorer.Extensions;
using ReplayManagerExplorer.UI.Internal;
using ReplayManagerExplorer.Extensions.Common;

using ReplayManagerAPI.Extension;
using ReplayManagerAPI.Server;

using NormeNia.CompControls;

using Galnoren.Common.Logging;

namespace ReplayManagerExplorer.UI
{
    public partial class BackupMain : XtraForm
    {
        /// <summary>
        /// Maps a component's raw list text to the text shown for it; used both when drawing
        /// lstItems and when building the default set name.
        /// </summary>
        public delegate string FormatComponentTextDelegate(string originalText);
        #region Data Members

        /// <summary>
        /// The set being edited, shared by Submit, the Add/Remove handlers, the options control and
        /// the schedule helpers; it stays null until BackupSet is assigned.
        /// </summary>
        private BackupSetInfo backupSet;
        /// <summary>
        /// A single shared instance, used by Submit to fetch every existing backup set for the
        /// duplicate-name check.
        /// </summary>
        private static RMGlobalDataSource dataSource = RMGlobalDataSource.GetInstance();
        /// <summary>
        /// Hosted inside optionsGroupControl and assigned only through SetBackupOptionsControl;
        /// Load installs a BackupOptionsBaseControl when none was given.
        /// </summary>
        BackupOptionControl optionsControl;
        /// <summary>
        /// Backing field for Schedule; UpdateScheduleText reads it directly, so a null field shows
        /// "Not scheduled" rather than creating a schedule.
        /// </summary>
        BackupSetSchedule schedule;
        /// <summary>
        /// Server time estimate used when a default schedule is needed: CurrentServerTime plus the
        /// client time elapsed since clientBaseTime. For example, 90 seconds after construction the
        /// start is CurrentServerTime + 1:30.
        /// </summary>
        RMServerTimeInfo serverTimeInfo;
        DateTime clientBaseTime;
        /// <summary>
        /// Also used by the designer as txtName's MaxLength; Submit truncates to it, and a default
        /// name is used only when shorter than it.
        /// </summary>
        private const int MAX_SUBJECT_LENGTH = 255;
        private string applicationTypeStr = "";
        /// <summary>
        /// Prefix of the default set name built by FormatComponentText.
        /// </summary>
        private string applicationDescription = "";
        #endregion

        #region Constructor


        /// <summary>
        /// Convenience overload with no prepared set and no options control; Load then installs the
        /// default options control.
        /// </summary>
        public BackupMain(string applDescription,string applicationType)
            : this(applDescription, applicationType,null, null)
        { }

        public BackupMain(string applDescription,string applicationType, BackupSetInfo preparedBackupSet, BackupOptionControl optionControl)
        {
            // Must run first, since every following step reads or writes designer controls.
            InitializeComponent();
            applicationTypeStr = applicationType;
            applicationDescription = applDescription;
            // Checking the radio fires checkScheduleOption_CheckedChanged, which disables Modify
            // and shows "Not scheduled" because chkSchedule is unchecked.
            chkRunNow.Checked = true;
            this.Text = "Modify Backup Set";
            
            if (preparedBackupSet != null)
            {
                // Assigned before the options control is attached, so SetBackupOptionsControl
                // loads its options from this set.
                BackupSet = preparedBackupSet;
            }
            if (optionControl != null)
            {
                SetBackupOptionsControl(optionControl);
            }
            CalculateLuns();

            // Falls back to the local clock and time zone when no server time info is available
            // for the current server.
            serverTimeInfo = RMServerTimeInfo.Get(ExplorerMainRibbon.CurrentServer);

            if (serverTimeInfo == null)
            {
                serverTimeInfo = RMServerTimeInfo.BuildRMServerTimeInfo(DateTime.Now, TimeZoneInfo.Local, TimeZoneInfo.Local.SupportsDaylightSavingTime);
            }

            // Baseline for the elapsed client time added to the server time in
            // checkScheduleOption_CheckedChanged.
            clientBaseTime = DateTime.Now;
        }
        #endregion

        /// <summary>
        /// Optional; when null, component names are drawn and joined into the default name
        /// unchanged.
        /// </summary>
        public FormatComponentTextDelegate FormatComponentTextCallback { get; set; }

        /// <summary>
        /// Layout events from the form, the outer table and the three group boxes all route to the
        /// same size handler.
        /// </summary>
        private void BackupMain_Layout(object sender, LayoutEventArgs e)
        {
            BackupMain_AdjustSize(sender, e);
        }

        /// <summary>
        /// Runs only after FormClosing let the close proceed, so on OK the options have already
        /// passed validation when they are saved.
        /// </summary>
        private void BackupMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (optionsControl != null && this.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                optionsControl.SaveOptionsToBackupSet(backupSet);
            }
        }

        /// <summary>
        /// Blocks an OK close while the options are invalid and shows the control's message; a
        /// Cancel close is never blocked.
        /// </summary>
        private void BackupMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (optionsControl != null && !optionsControl.ValidateOptions() && this.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                e.Cancel = true;
                XtraMessageBox.Show(optionsControl.InvalidMessage);

            }
        }

        private void BackupMain_AdjustSize(object sender, EventArgs e)
        {
            int height = -1;
            int width = -1;
            foreach (Control ctrl in this.Controls)
            {
                height = Math.Max(ctrl.Height + ctrl.Top, height);
                width = Math.Max(ctrl.Width + ctrl.Left, width);
            }
            // Requests a repaint after any move, resize or padding change of the form or its
            // containers.
            this.Invalidate();
        }

        /// <summary>
        /// Checks run in order: at least one selected component, duplicate name, options validity,
        /// then the one-time schedule check. Each early return restores the default cursor and
        /// leaves the dialog open.
        /// </summary>
        private void submitCompButton_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            // Fetched before the checks because the duplicate-name test below needs the full list.
            IList<RMBackupSet> backupList = dataSource.GetAllBackupSets();
          
            //Make Sure the Components have been selected
            if (lstItems.ItemCount == 0)
            {
                XtraMessageBox.Show("You must select at least one component for the Backup Set.", "Backup Set Creation Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Cursor = Cursors.Default;
                return;
            }

            //Make Sure there aren't any Backup Sets with the same name.
            if (backupList == null || backupList.Any((bst) => string.Equals(bst.BackupSubject, txtName.Text, StringComparison.CurrentCultureIgnoreCase) && !string.Equals(bst.BackupSetID.ToString(), this.backupSet.BackupSetID.ToString(), StringComparison.CurrentCultureIgnoreCase)))
            {
                // Reached when the list is null or another set with a different ID has the same
                // name ignoring case. With an existing "Daily", naming this set "daily" warns,
                // while the set with that ID keeps its own name silently. OK proceeds anyway.
                DialogResult Dr = XtraMessageBox.Show("A Backup Set exists with the same Backup Set name.\n Click OK to continue, or Cancel to choose a different name.", "Backup Set Creation Warning", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                if (Dr == DialogResult.Cancel)
                {
                    this.Cursor = Cursors.Default;
                    return;
                }
            }
            
            // Without a backupSet nothing is written, yet the dialog still closes with OK.
            if (backupSet != null)
            {
                if (optionsControl != null)
                {
                    if (!optionsControl.ValidateOptions())
                    {
                        this.Cursor = Cursors.Default;
                        return;
                    }

                    // Saves the options before the schedule is chosen; Not Scheduled attaches a
                    // new empty schedule, while the other choices attach the form's current
                    // schedule field.
                    optionsControl.SaveOptionsToBackupSet(backupSet);
                    if (chkPrepare.Checked)
                        this.backupSet.Schedule = new BackupSetSchedule();
                    else
                        this.backupSet.Schedule = this.schedule;
                }
                // Longer names are cut to the first 255 characters; for example, 300 characters
                // keep only the first 255.
                if (!string.IsNullOrEmpty(txtName.Text) && txtName.Text.Length > MAX_SUBJECT_LENGTH)
                {
                    this.backupSet.Subject = txtName.Text.Substring(0, MAX_SUBJECT_LENGTH);
                }
                else
                {
                    this.backupSet.Subject = txtName.Text;
                }
                // Scheduled keeps the edited schedule after the time check. Run now and Not
                // Scheduled rebuild Schedule from backupSet.Schedule, which for Not Scheduled is
                // the empty schedule attached just above.
                switch (RunType)
                {
                    case BackupRunType.Scheduled:
                        if (!CheckBackupSchedule())
                        {
                            this.Cursor = Cursors.Default;
                            return;
                        }
                        UpdateBackupSetSchedule(Schedule);
                        break;
                    case BackupRunType.RunImmediately:
                    case BackupRunType.Scripted:
                        this.Schedule = CreateNewSchedule();
                        UpdateBackupSetSchedule(Schedule);
                        break;
                }

            }
            // Set before Close so FormClosing validates and FormClosed saves the options for this
            // OK result.
            this.DialogResult = DialogResult.OK;
            this.Cursor = Cursors.Default;
            this.Close();
        }

        /// <summary>
        /// Re-reads server time instead of using the constructor's value. Only a one-time schedule
        /// is rejected, including a start exactly equal to server time: a 10:00 start at server
        /// time 10:00 fails, while recurring schedules always pass.
        /// </summary>
        private bool CheckBackupSchedule()
        {
            var serverTimeInfo = RMServerTimeInfo.Get(ExplorerMainRibbon.CurrentServer);
            if (serverTimeInfo == null)
            {
                serverTimeInfo = RMServerTimeInfo.BuildRMServerTimeInfo(System.DateTime.Now, System.TimeZoneInfo.Local, System.TimeZoneInfo.Local.SupportsDaylightSavingTime);

            }

            if (Schedule.RecurrenceType == RecurrenceType.OneTime &&
                serverTimeInfo.CurrentServerTime >= Schedule.ScheduleStart)
            {
                XtraMessageBox.Show("The scheduled time is earlier than the current server time.\nPlease click the Modify button to reschedule the backup.", "Create Backup Set");
                return false;
            }

            return true;
        }

        /// <summary>
        /// A Cancel result skips both the validation in FormClosing and the option save in
        /// FormClosed.
        /// </summary>
        private void cancelCompButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Opens the schedule editor with the current Schedule; the form's schedule is replaced
        /// only when the editor returns OK, and the editor is disposed either way.
        /// </summary>
        private void schedModifyButton_Click(object sender, EventArgs e)
        {
            using (BackupMainScheduleForm scheduleForm = new BackupMainScheduleForm(SupportedActions))
            {
                scheduleForm.Schedule = Schedule;
                if (scheduleForm.ShowDialog() == DialogResult.OK)
                {
                    Schedule = scheduleForm.Schedule;
                    this.CalculateLuns();
                }
            }
        }

        /// <summary>
        /// Guarantees an options control before anything reads BackupSet, then picks the radio from
        /// the schedule type. Unscheduled and unrecognized types choose Run now when it is allowed,
        /// otherwise Not Scheduled.
        /// </summary>
        private void BackupMain_Load(object sender, EventArgs e)
        {
            
            if (optionsControl == null)
            {
                Logger.WriteLog("Options control is null.  Creating default");
                this.SetBackupOptionsControl(new BackupOptionsBaseControl());
            }
            CalculateLuns();
            // Reading Schedule creates a schedule when none exists yet.
            switch (Schedule.ScheduleType)
            {
                case global::ReplayManagerAPI.Extension.ScheduleType.NotScheduled:
                    if (AllowRunNow)
                    {
                        chkRunNow.Checked = true;
                    }
                    else
                    {
                        chkPrepare.Checked = true;
                    }
                    break;
                case global::ReplayManagerAPI.Extension.ScheduleType.OneTime:
                case global::ReplayManagerAPI.Extension.ScheduleType.Recurring:
                    chkSchedule.Checked = true;
                    break;
                default:
                    if (AllowRunNow)
                    {
                        chkRunNow.Checked = true;
                    }
                    else
                    {
                        this.chkPrepare.Checked = true;
                    }
                    break;
            }
        }

        void optionsControl_OptionsChanged(object sender, EventArgs e)
        {
            CalculateLuns();
        }

        /// <summary>
        /// Shared by all three radios, so it fires both for the radio being unchecked and the one
        /// being checked. Choosing Schedule over an unscheduled schedule replaces it with one
        /// starting at the estimated server time.
        /// </summary>
        private void checkScheduleOption_CheckedChanged(object sender, EventArgs e)
        {
            if (sender == chkSchedule && chkSchedule.Checked)
            {
                if (Schedule.ScheduleType == global::ReplayManagerAPI.Extension.ScheduleType.NotScheduled)
                    Schedule = new BackupSetSchedule(serverTimeInfo.CurrentServerTime.Add(
                        DateTime.Now-clientBaseTime), 15);
            }

            // Modify is usable only while Schedule for later is chosen.
            schedModifyButton.Enabled = chkSchedule.Checked;
            UpdateScheduleText();
        }

        /// <summary>
        /// Fires when SetBackupOptionsControl inserts a new options control into the group box.
        /// </summary>
        private void optionsGroupControl_ControlAdded(object sender, ControlEventArgs e)
        {
            this.BackupMain_AdjustSize(sender, e);
        }

        /// <summary>
        /// Shows the hovered item's Path as a hint at the cursor's screen position; the hint is
        /// hidden when the cursor is over no item, over a plain item, or over one with an empty
        /// path.
        /// </summary>
        private void listBox_MouseMove(object sender, MouseEventArgs e)
        {
            if (sender is ListBoxControl)
            {
                ListBoxControl listctrl = sender as ListBoxControl;
                int index = listctrl.IndexFromPoint(new Point(e.X, e.Y));
                if (index != -1)
                {
                    BackupCompListObject val = listctrl.GetItem(index) as BackupCompListObject;
                    if (val != null && !string.IsNullOrEmpty(val.Path))
                    {
                        DevExpress.Utils.ToolTipController.DefaultController.ShowHint(val.Path, listctrl.PointToScreen(new Point(e.X, e.Y)));
                        return;

                    }
                }
            }
            
            DevExpress.Utils.ToolTipController.DefaultController.HideHint();            
        }

        private void listBox_MouseLeave(object sender, EventArgs e)
        {
            DevExpress.Utils.ToolTipController.DefaultController.HideHint();
        }

        #region Properties

        /// <summary>
        /// Each read pushes the current options and schedule into backupSet before returning it, so
        /// it requires both optionsControl and backupSet to be non-null. The setter loads schedule,
        /// selected components, name and options; null clears the selected list and the name.
        /// </summary>
        public BackupSetInfo BackupSet
        {
            get
            {
                optionsControl.SaveOptionsToBackupSet(backupSet);
                backupSet.Schedule = Schedule;
                return backupSet;
            }
            set
            {
                backupSet = value;
                if (backupSet != null)
                {
                    Schedule = backupSet.Schedule;
                    if (backupSet.ComponentNames != null)
                    {
                        // The SelectedListName setter may write a default name in Create mode, but
                        // the Subject assignment below runs afterwards and wins.
                        SelectedListName = backupSet.ComponentNames;
                    }
                    this.txtName.Text = backupSet.Subject;
                }
                else
                {
                    this.schedule = null;
                    SelectedListName = new List<BackupCompListObject>();
                    this.txtName.Text = ""; 
                }
                if (optionsControl != null)
                {
                    // The options control is given the new set, including null.
                    optionsControl.LoadOptionsFromBackupSet(backupSet);
                }
            }
        }
        /// <summary>
        /// Joins the formatted names of the selected items after the application description. For
        /// description "SQL" and items "A" and "B", the result is "SQL [A; B]"; an empty list gives
        /// "SQL []".
        /// </summary>
        private string FormatComponentText()
        {
            StringBuilder compnames = new StringBuilder();
            foreach (var comp in lstItems.Items)
            {
                compnames.Append(String.Format("{0}; ",GetFormattedComponentText(comp.ToString())));
            }

            // Removes the trailing "; " left by the loop above.
            return String.Format("{0} [{1}]", this.applicationDescription, compnames.ToString().TrimEnd(new char[] { ';', ' ' }));
        }

       
        /// <summary>
        /// Items that are not BackupCompListObject are wrapped with an empty path. The setter
        /// replaces the available list and clears its selection.
        /// </summary>
        private IList<BackupCompListObject> ComponentListName
        {
            get
            {
                List<BackupCompListObject> items = new List<BackupCompListObject>();
                foreach (var item in this.lstComponents.Items)
                {
                    if (item is BackupCompListObject)
                    {
                        items.Add((BackupCompListObject)item);
                    }
                    else
                        items.Add(new BackupCompListObject(item.ToString(), ""));
                }
                return items;
            }
            set
            {
                this.lstComponents.Items.Clear();
                if (value != null)
                {
                    foreach (BackupCompListObject item in value)
                    {
                        lstComponents.Items.Add(item);
                    }
                }
                lstComponents.UnSelectAll();
            }
        }
        
        private IList<BackupCompListObject> SelectedListName
        {
            get
            {
                List<BackupCompListObject> items = new List<BackupCompListObject>();
                foreach (var item in this.lstComponents.Items)
                {
                    if (item is BackupCompListObject)
                    {
                        items.Add((BackupCompListObject)item);
                    }
                    else
                        items.Add(new BackupCompListObject(item.ToString(), ""));
                }
                return items;
            }
            // Refills the selected list. In Create mode it also sets the name: the formatted text
            // if shorter than 255 characters, otherwise the description if that is shorter. A
            // 254-character text is used, a 255-character one is not.
            set
            {
                this.lstItems.Items.Clear();
                if (value != null)
                {
                    foreach (BackupCompListObject item in value)
                    {
                        lstItems.Items.Add(item);
                    }
                }
                string originaltext = FormatComponentText();
                if (this.BackupDialogAction == BackupAction.Create)
                    if (!string.IsNullOrEmpty(originaltext) && originaltext.Length < MAX_SUBJECT_LENGTH)
                        this.txtName.Text = originaltext;
                    else if (!string.IsNullOrEmpty(this.applicationDescription) && this.applicationDescription.Length < MAX_SUBJECT_LENGTH)
                        this.txtName.Text = this.applicationDescription;
                lstItems.UnSelectAll();

            }
        }

        /// <summary>
        /// Priority is Schedule, then Run now, then Not Scheduled. If none is checked, the getter
        /// checks Run now as a side effect and reports it. The setter checks one radio, and the
        /// shared radio group unchecks the others.
        /// </summary>
        public BackupRunType RunType
        {
            get
            {
                if (chkSchedule.Checked)
                {
                    return BackupRunType.Scheduled;
                }
                if (chkRunNow.Checked)
                {
                    return BackupRunType.RunImmediately;
                }
                if (chkPrepare.Checked)
                {
                    return BackupRunType.Scripted;
                }
                else
                {
                    chkRunNow.Checked = true;
                    return BackupRunType.RunImmediately;
                }
            }
            set
            {
                switch (value)
                {
                    case BackupRunType.Scheduled:
                        chkSchedule.Checked = true;
                        break;
                    case BackupRunType.RunImmediately:
                        chkRunNow.Checked = true;
                        break;
                    case BackupRunType.Scripted:
                        chkPrepare.Checked = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Tracks Run now's Enabled state. Disabling it moves a Run now choice to Not Scheduled
        /// before hiding the radio; setting the current value does nothing.
        /// </summary>
        public bool AllowRunNow
        {
            get
            {
                return this.chkRunNow.Enabled;
            }
            set
            {
                if (value != chkRunNow.Enabled)
                {
                    if (value)
                    {
                        this.chkRunNow.Enabled = true;
                        this.chkRunNow.Visible = true;
                    }
                    else
                    {
                        if (chkRunNow.Checked)
                        {
                            chkPrepare.Checked = true;
                        }
                        this.chkRunNow.Enabled = false;
                        this.chkRunNow.Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Pending delete disables the type and options groups; the getter reads only the type
        /// group's state.
        /// </summary>
        public bool IsPendingDelete
        {
            get
            {
                return !this.backupTypeGroupControl.Enabled;
            }
            set
            {
                this.backupTypeGroupControl.Enabled = !value;
                this.optionsGroupControl.Enabled = !value;
            }
        }

        /// <summary>
        /// Never returns null: a missing schedule is built by CreateNewSchedule, and assigning null
        /// does the same. Every assignment refreshes the description label.
        /// </summary>
        BackupSetSchedule Schedule
        {
            get
            {
                if (schedule == null)
                {
                    this.schedule = this.CreateNewSchedule();
                    UpdateScheduleText();
                }
                return schedule;
            }
            set {                
                if (value == null)
                {
                    this.schedule = this.CreateNewSchedule();
                }
                else
                {
                    this.schedule = value;                
                }
                UpdateScheduleText();
                
            }

        } 

        /// <summary>
        /// Gets or sets the list of actions the Extension, and associated Provider supports.
        /// </summary>
        /// <seealso cref="ISupportedActions"/>
        public ISupportedActions SupportedActions { get; set; }

        /// <summary>
        /// Only the Create value lets SelectedListName overwrite the name with a generated default.
        /// </summary>
        public BackupAction BackupDialogAction { get; set; }

        #endregion

        #region Helper Functions

        void CalculateLuns()
        {
            if (optionsControl != null && backupSet != null)
            {
                switch (backupSet.Schedule.ScheduleType)
                {
                    case global::ReplayManagerAPI.Extension.ScheduleType.NotScheduled:
                        break;
                    case global::ReplayManagerAPI.Extension.ScheduleType.OneTime:
                    case global::ReplayManagerAPI.Extension.ScheduleType.Recurring:
                        
                        break;
                    default:
                        
                        break;
                }
            }
            else
            {
                // Clears the schedule warning label whenever no options control or no backup set
                // is present.
                labelControlSched.Text = "";
            }
        }

        /// <summary>
        /// Shows the schedule's own text only while Schedule for later is checked; any other
        /// choice, or a null field, reads "Not scheduled".
        /// </summary>
        void UpdateScheduleText()
        {
            BackupSetSchedule sched = schedule;
            if (sched != null && chkSchedule.Checked)
            {
                schedDescriptLabelControl.Text = sched.ToString();
            }
            else
            {
                schedDescriptLabelControl.Text = "Not scheduled";
            }
        }

        /// <summary>
        /// Without a set, returns an empty schedule. A set with no schedule gets the empty schedule
        /// attached as well. Otherwise a new schedule is built from the set's.
        /// </summary>
        BackupSetSchedule CreateNewSchedule()
        {
            BackupSetSchedule sched = new BackupSetSchedule();
            if (backupSet == null)
            {
                return sched;
            }
            if (backupSet.Schedule == null)
            {
                backupSet.Schedule = sched;
                return sched;
            }
            sched = new BackupSetSchedule( backupSet.Schedule);
            return sched;
        }

        /// <summary>
        /// A null value only triggers CreateNewSchedule, whose result is discarded, though it still
        /// attaches a schedule to a set that has none. Otherwise the value is stored when a set
        /// exists.
        /// </summary>
        void UpdateBackupSetSchedule(BackupSetSchedule value)
        {
            if (value == null)
            {
                this.CreateNewSchedule();
            }
            else if (backupSet != null)
            {
                backupSet.Schedule = value;
            }
            
        }

        /// <summary>
        /// Swaps the hosted control with layout suspended, hooks its OptionsChanged and fills the
        /// group box. Whenever any options control is present, even if value is null, it loads
        /// options from backupSet.
        /// </summary>
        public void SetBackupOptionsControl(BackupOptionControl value)
        {
            if (value != null)
            {
                this.SuspendLayout();
                optionsGroupControl.SuspendLayout();
                optionsGroupControl.BeginInit(); //Apparently .SuspendLayout() doesn't work.                
                optionsGroupControl.Controls.Clear();
                optionsControl = value;
                optionsGroupControl.Controls.Add(optionsControl);
                // The handler is attached to the new control; the previous one is only removed
                // from the group box.
                optionsControl.OptionsChanged += new EventHandler<EventArgs>(optionsControl_OptionsChanged);
                optionsControl.Dock = DockStyle.Fill;
                optionsGroupControl.EndInit(); //Apparently .SuspendLayout() doesn't work.                
                optionsGroupControl.ResumeLayout(false);
                optionsGroupControl.PerformLayout();
                this.ResumeLayout();
                this.PerformLayout();
            }
            if (optionsControl != null)
            {
                optionsControl.LoadOptionsFromBackupSet(backupSet);
            }
        }


        /// <summary>
        /// Custom drawing happens only when a callback is set; otherwise the list draws itself.
        /// Handled stops the default drawing, and after an exception it stays false, so the default
        /// drawing still runs.
        /// </summary>
        private void lstItems_DrawItem(object sender, ListBoxDrawItemEventArgs e)
        {
            FormatComponentTextDelegate lambda = this.FormatComponentTextCallback;
            if (lambda == null)
                return;
            try
            {
                string originalText = this.lstItems.GetItemText(e.Index);
                string formattedText = lambda(originalText);
                e.Appearance.DrawBackground(e.Cache, e.Bounds);
                e.Graphics.DrawString(formattedText, e.Appearance.Font, e.Cache.GetSolidBrush(e.Appearance.ForeColor), e.Bounds.Location);
                e.Handled = true;
                
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Error while formatting/drawing list item: {0}", ex);                
            }
        }

        /// <summary>
        /// Falls back to the original name when there is no callback or the callback throws.
        /// </summary>
        private string GetFormattedComponentText(string originalName)
        {
            try
            {
                FormatComponentTextDelegate lambda = this.FormatComponentTextCallback;
                return lambda == null ? originalName : lambda(originalName);
            }
            catch (Exception ex)
            {
                Logger.WriteLogDebug("Erro using FormatComponentTextCallback: {0}",ex);
                return (originalName);
            }
        }

        /// <summary>
        /// The available list is every component not in selectedComponents, using the objects'
        /// Contains equality. For {A, B, C} with {B} selected, available becomes {A, C}.
        /// SupportedActions and both lists must be non-null.
        /// </summary>
        public void LoadComponentInfo(IList<BackupCompListObject> components, IList<BackupCompListObject> selectedComponents)
        {
            List<BackupCompListObject> list = new List<BackupCompListObject>(components.Count);
            foreach (var item in components)
            {
                if (!selectedComponents.Contains(item))
                {
                    list.Add(item);
                }
            }
            this.ComponentListName = list;
            // Filled after the available list; in Create mode this also writes the default name.
            this.SelectedListName = selectedComponents;    
            lstComponents.Enabled = this.SupportedActions.EditableComponents;

        }

        #endregion

        #region Button Events

        /// <summary>
        /// Add is enabled only when components are editable and at least one available item is
        /// selected.
        /// </summary>
        private void lstComponents_SelectedValueChanged(object sender, EventArgs e)
        {
            addCompButton.Enabled = this.SupportedActions != null && this.SupportedActions.EditableComponents && lstComponents.SelectedItems.Count > 0;
        }

        /// <summary>
        /// Remove follows the same rule for the selected list.
        /// </summary>
        private void lstItems_SelectedValueChanged(object sender, EventArgs e)
        {
            removeCompButton.Enabled = this.SupportedActions != null && this.SupportedActions.EditableComponents && lstItems.SelectedItems.Count > 0;
            
        }

        /// <summary>
        /// Captures the generated name before moving, and copies the selection first so moving
        /// items doesn't change SelectedItems during the loop. After the move, the old generated
        /// text inside the name is replaced with the new one: "SQL [A]" becomes "SQL [A; B]", while
        /// a hand-typed name such as "Nightly" stays.
        /// </summary>
        private void addCompButton_Click(object sender, EventArgs e)
        {
            List<BackupCompListObject> selectedList = new List<BackupCompListObject>(lstComponents.SelectedItems.Count);
            string originaltext =FormatComponentText();
            foreach (var item in lstComponents.SelectedItems)
            {
                if (item is BackupCompListObject)
                    selectedList.Add((BackupCompListObject)item);
                else
                    selectedList.Add(new BackupCompListObject(item.ToString(), ""));
            }

            foreach (var item in selectedList)
            {
                lstComponents.Items.Remove(item);
                lstItems.Items.Add(item);
            }

            //Set backup Sets
            selectedList.Clear();

            foreach (var item in this.lstItems.Items)
            {
                if (item is BackupCompListObject)
                    selectedList.Add((BackupCompListObject)item);
                else
                    selectedList.Add(new BackupCompListObject(item.ToString(), ""));
            }
            // Going through the BackupSet getter also pushes the current options and schedule into
            // the set.
            BackupSet.ComponentNames = selectedList;
        

            lstComponents.UnSelectAll();
            lstItems.UnSelectAll();


            string newtext =FormatComponentText();
            this.txtName.Text = this.txtName.Text.Replace(originaltext, newtext);
        }

        /// <summary>
        /// Mirrors Add: moves selected items back to the available list, rebuilds ComponentNames
        /// from what remains, and updates the generated part of the name.
        /// </summary>
        private void removeCompButton_Click(object sender, EventArgs e)
        {
            List<BackupCompListObject> selectedList = new List<BackupCompListObject>(lstItems.SelectedItems.Count);
            string originaltext = FormatComponentText();
            foreach (var item in lstItems.SelectedItems)
            {
                 if (item is BackupCompListObject)
                    selectedList.Add((BackupCompListObject)item);
                else
                    selectedList.Add(new BackupCompListObject(item.ToString(), ""));
            }

            foreach (var item in selectedList)
            {
                lstItems.Items.Remove(item);
                lstComponents.Items.Add(item);
            }

            //Set backup Sets
            selectedList.Clear();

            foreach (var item in this.lstItems.Items)
            {
                if (item is BackupCompListObject)
                    selectedList.Add((BackupCompListObject)item);
                else
                    selectedList.Add(new BackupCompListObject(item.ToString(), ""));
            }
            BackupSet.ComponentNames = selectedList;

            lstComponents.UnSelectAll();
            lstItems.UnSelectAll();

            //Replace text if one has been specified.
            string newtext = FormatComponentText();
            this.txtName.Text = this.txtName.Text.Replace(originaltext, newtext);

        }
        #endregion
    } 
}
