/*
 * Builds a "Scheduling" nav bar group with links to suspend or resume, modify and delete the
 * schedule of the backup set selected through ISelectedObject. Each handler first re-runs itself
 * on the NavBar's UI thread when needed, then calls the backup set's server operation against
 * RMDataSource.ServerHostName. On success it raises SelectedObjectModified. OnSelectionChanged has
 * to be called whenever the selection changes. It shows or hides the group, enables the links and
 * sets the suspend link's caption from the schedule state.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraNavBar;
using ReplayManagerExplorer.Properties;
using DevExpress.XtraEditors;
using ReplayManagerExplorer.UI.Internal;
using System.ComponentModel;
using ReplayManagerExplorer.Extensions.Common;
using ReplayManagerExplorer.Data;
using Galnoren.Common.Logging;

namespace ReplayManagerExplorer.UI.ActionGroups
{
    public class ScheduleActionGroup : IActionBarGroup
    {
        private DevExpress.XtraNavBar.NavBarGroup scheduleNavBarGroup;
        private DevExpress.XtraNavBar.NavBarItem suspendNowNavBarItem;
        private NavBarItem schedNavBarItem;
        private NavBarItem deleteSchedNavBarItem;
        /// <summary>
        /// Read again on every click, so handlers always act on the backup set and server that are
        /// selected at that moment.
        /// </summary>
        private ISelectedObject selected;

        
        public ScheduleActionGroup(ISelectedObject selectionInterface, ISupportedActions supportedActions)
        {
            selected = selectionInterface;
            this.SupportedActions = supportedActions;

            #region Create the Controls

            #region Schedule Button

            this.schedNavBarItem = new NavBarItem();
            this.deleteSchedNavBarItem = new NavBarItem();
            this.suspendNowNavBarItem = new DevExpress.XtraNavBar.NavBarItem();

            //
            // supsendNowNavBarItem
            //
            this.suspendNowNavBarItem.Caption = "Suspend Schedule";
            this.suspendNowNavBarItem.Hint = "Suspend or Resume BackupSet schedule execution.";
            this.suspendNowNavBarItem.Name = "suspendNowNavBarItem";
            this.suspendNowNavBarItem.SmallImage = global::ReplayManagerExplorer.Properties.Resources.data_forbidden;
            // This caption and image are only the starting state; SetSuspendButtonState switches
            // them between Suspend and Resume.
            this.suspendNowNavBarItem.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(suspendNowNavBarItem_LinkClicked);
            //
            // schedNavBarItem
            //
            this.schedNavBarItem.Caption = "Modify Schedule";
            this.schedNavBarItem.Hint = "Modify current Backup Set schedule.";
            this.schedNavBarItem.Name = "schedNavBarItem";
            this.schedNavBarItem.SmallImage = global::ReplayManagerExplorer.Properties.Resources.data_time;
            this.schedNavBarItem.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.schedNavBarItem_LinkClicked);

            //
            // deleteSchedNavBarItem
            //
            this.deleteSchedNavBarItem.Caption = "Delete Schedule";
            this.deleteSchedNavBarItem.Hint = "Delete Backup Set schedule.";
            this.deleteSchedNavBarItem.Name = "deleteSchedNavBarItem";
            this.deleteSchedNavBarItem.SmallImage = global::ReplayManagerExplorer.Properties.Resources.data_replace;
            this.deleteSchedNavBarItem.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.deleteSchedNavBarItem_LinkClicked);


            #endregion
            //
            // scheduleNavBarGroup
            //
            this.scheduleNavBarGroup = new DevExpress.XtraNavBar.NavBarGroup("Scheduling");
            this.scheduleNavBarGroup.Expanded = true;
            this.scheduleNavBarGroup.GroupCaptionUseImage = DevExpress.XtraNavBar.NavBarImage.Large;
            this.scheduleNavBarGroup.ItemLinks.AddRange(new DevExpress.XtraNavBar.NavBarItemLink[] {
            new DevExpress.XtraNavBar.NavBarItemLink(this.suspendNowNavBarItem),
            new DevExpress.XtraNavBar.NavBarItemLink(this.schedNavBarItem),
            new DevExpress.XtraNavBar.NavBarItemLink(this.deleteSchedNavBarItem)});
            this.scheduleNavBarGroup.Name = "scheduleNavBarGroup";
            this.scheduleNavBarGroup.NavigationPaneVisible = false;

            #endregion

        }

        #region Helpers

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected bool InvokeRequired
        {
            get
            {
                try
                {
                    // The answer comes from the NavBar that hosts the group. If the group is not
                    // yet attached or any exception occurs, it reports false and callers run on
                    // the current thread.
                    NavBarGroup control = this.GetActionBarGroup();
                    if ((control != null) && (control.NavBar != null))
                    {
                        return control.NavBar.InvokeRequired;
                    }
                }
                catch { }
                return false;
            }
        }

        protected object Invoke(Delegate method, params object[] args)
        {
            // A synchronous Control.Invoke; it is only reached when InvokeRequired found a NavBar,
            // so NavBar is non-null here.
            return this.GetActionBarGroup().NavBar.Invoke(method, args);
        }

        #endregion

        #region Events & Methods
        private void deleteSchedNavBarItem_LinkClicked(object sender, NavBarLinkEventArgs e)
        {
            // Marshals the click to the UI thread and returns, so the body below runs once and
            // only on that thread.
            if (InvokeRequired)
            {
                this.Invoke(new Action(() =>
                {
                    /* UPDATE EVENT */
                    this.deleteSchedNavBarItem_LinkClicked(sender, e); //re-invoke method
                    /* END UPDATE */
                }));
                return;
            }

            var backSet = this.selected.SelectedBackupSet;
            if (backSet != null)
            {
                // The warning defaults to No (Button2); only a No answer stops the deletion.
                var upgradeResult = XtraMessageBox.Show("Schedule will be permanently removed.  Do you want to continue?", "Delete Schedule", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                if (upgradeResult == DialogResult.No)
                {
                    return;
                }

                // Delete
                if (backSet.DeleteSchedule(selected.RMDataSource.ServerHostName))
                {
                    OnSelectedObjectModified();
                }
            }
        }

        private void schedNavBarItem_LinkClicked(object sender, NavBarLinkEventArgs e)
        {
            if (InvokeRequired)
            {
                this.Invoke(new Action(() =>
                {
                    /* UPDATE EVENT */
                    this.schedNavBarItem_LinkClicked(sender, e); //re-invoke method
                    /* END UPDATE */
                }));
                return;
            }

            var backSet = this.selected.SelectedBackupSet;
            if (backSet == null)
            {
                return;
            }

            // The using block disposes the dialog however it closes.
            using (var schedDialog = new BackupMainScheduleForm(this.SupportedActions))
            {
                BackupSetSchedule schedule;
                // With no schedule yet, a one-time schedule is proposed 15 minutes past the
                // server's current time. For example, 09:44:35 becomes 09:59:35 and is rounded to
                // 10:00:00.
                if (backSet.ScheduleType == ReplayManagerAPI.Extension.ScheduleType.NotScheduled)
                {
                    schedDialog.Text = "New Backup Schedule";
                    //build basic schedule based on server time.
                    var info = ReplayManagerAPI.Server.RMServerTimeInfo.Get(ExplorerMainRibbon.CurrentServer);
                    // Without server time information, the local clock and local time zone are
                    // used instead.
                    if (info == null)
                    {
                        info = ReplayManagerAPI.Server.RMServerTimeInfo.BuildRMServerTimeInfo(DateTime.Now, TimeZoneInfo.Local, TimeZoneInfo.Local.SupportsDaylightSavingTime);
                    }
                    schedule = new BackupSetSchedule(info.CurrentServerTime, 15);
                }
                else
                {
                    schedDialog.Text = "Modify Backup Schedule";
                    // An existing schedule is copied from the backup set, so cancelling the dialog
                    // changes nothing.
                    schedule = new BackupSetSchedule(backSet);
                }

                schedDialog.Schedule = schedule;
                if (schedDialog.ShowDialog() == DialogResult.OK)
                {
                    // Saves whatever schedule object the dialog holds on OK, which may differ from
                    // the one passed in.
                    if (schedDialog.Schedule.SetSchedule(this.selected.RMDataSource.ServerHostName, backSet))
                    {
                        OnSelectedObjectModified();
                    }
                    else
                    {
                        // The API's error text is read from a static property right after the
                        // failed call, before another call can replace it.
                        var error = ReplayManagerAPI.ReplayManagerObject.ErrorMessage;
                        var errorMsg = string.Format("There was an error setting the schedule.\n\nError: {0}", error);
                        #region Logging for unit testing
                        Galnoren.Common.Logging.Logger.WriteLog(errorMsg);
                        #endregion
                        XtraMessageBox.Show(errorMsg);
                    }
                }
            }
        }

        private void suspendNowNavBarItem_LinkClicked(object sender, NavBarLinkEventArgs e)
        {
            if (InvokeRequired)
            {
                this.Invoke(new Action(() =>
                {
                    /* UPDATE EVENT */
                    this.suspendNowNavBarItem_LinkClicked(sender, e); //re-invoke method
                    /* END UPDATE */
                }));
                return;
            }

            // The flag passed to SuspendSchedule below is true when the state is Active, which
            // suspends; any other state passes false, which resumes.
            var backSet = this.selected.SelectedBackupSet;
            if (backSet == null)
            {
                return;
            }

            // Suspend or Resume
            if (backSet.SuspendSchedule(this.selected.RMDataSource.ServerHostName, (backSet.ScheduleState == ReplayManagerAPI.Extension.ScheduleState.Active)))
            {
                OnSelectedObjectModified();
            }
            else
            {
                var error = ReplayManagerAPI.ReplayManagerObject.ErrorMessage;
                var errorMsg = string.Format("There was an error suspending the schedule.\n\nError: {0}", error);
                #region Logging for unit testing
                Logger.WriteLog(errorMsg);
                #endregion
                XtraMessageBox.Show(errorMsg);
            }
        }

        /// <summary>
        /// Returns the navbar group.
        /// </summary>
        public DevExpress.XtraNavBar.NavBarGroup GetActionBarGroup()
        {
            return this.scheduleNavBarGroup;
        }

        /// <summary>
        /// Callback when the selected object has been changed.
        /// </summary>
        /// <param name="sender">The object calling the method.</param>
        public void OnSelectionChanged(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() =>
                {
                    /* UPDATE EVENT */
                    this.OnSelectionChanged(sender, e); //re-invoke method
                    /* END UPDATE */
                }));
                return;
            }

            // Without a selected backup set the whole group is hidden, and the link states are
            // left as they were.
            if (this.selected.SelectedBackupSet == null)
            {
                this.scheduleNavBarGroup.Visible = false;
                return;
            }

            this.scheduleNavBarGroup.Visible = true;

            #region Version 8.x check
            // These sets get all three links disabled. SetSuspendButtonState is not called in this
            // branch, so the caption stays as the previous selection left it.
            if (this.selected.SelectedBackupSet["Components"] == "Transported Backupset")
            {
                this.suspendNowNavBarItem.Enabled = false;
                this.schedNavBarItem.Enabled = false;
                this.deleteSchedNavBarItem.Enabled = false;
            }
            else
            {
                // Suspend and delete need an existing schedule.
                var enabled = this.selected.SelectedBackupSet.ScheduleType != ReplayManagerAPI.Extension.ScheduleType.NotScheduled;
                this.suspendNowNavBarItem.Enabled = enabled;
                this.schedNavBarItem.Enabled = true; //user might want to turn on the schedule
                this.deleteSchedNavBarItem.Enabled = enabled;
                SetSuspendButtonState(this.selected.SelectedBackupSet.ScheduleState);
            }
            // A set that is not Active has suspend and modify disabled, overriding the branch
            // above. The delete link keeps its earlier state.
            if (this.selected.SelectedBackupSet.Deleted != ReplayManagerAPI.Extension.DeletionStateEnum.Active)
            {
                this.suspendNowNavBarItem.Enabled = false;
                this.schedNavBarItem.Enabled = false;
            }
            #endregion 

        }

        public event EventHandler SelectedObjectModified;

        protected void OnSelectedObjectModified()
        {
            // With no subscribers nothing is raised; the sender is this group.
            if (SelectedObjectModified != null)
            {
                SelectedObjectModified(this, new EventArgs());
            }
        }

        public ISupportedActions SupportedActions { get; set; }

        #endregion

        #region VM Ext


        private void SetSuspendButtonState(ReplayManagerAPI.Extension.ScheduleState state)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() =>
                {
                    /* UPDATE EVENT */
                    this.SetSuspendButtonState(state); //re-invoke method
                    /* END UPDATE */
                }));
                return;
            }

            // Suspended shows Resume with its image. Active, Unknown and any other value fall to
            // the default and show Suspend.
            switch (state)
            {
                case ReplayManagerAPI.Extension.ScheduleState.Unknown:
                case ReplayManagerAPI.Extension.ScheduleState.Active:
                default:
                    this.suspendNowNavBarItem.Caption = "Suspend Schedule";
                    this.suspendNowNavBarItem.SmallImage = Properties.Resources.data_forbidden;
                    break;
                case ReplayManagerAPI.Extension.ScheduleState.Suspended:
                    this.suspendNowNavBarItem.Caption = "Resume Schedule";
                    this.suspendNowNavBarItem.SmallImage = Properties.Resources.data_ok;
                    break;
            }
        }

        #endregion
    }

}
