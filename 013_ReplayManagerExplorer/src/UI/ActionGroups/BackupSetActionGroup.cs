/*
 * Builds a navigation-bar group with four links (run now, modify settings, delete, prepare for
 * script) that act on whichever backup set the ISelectedObject passed in currently exposes.
 * OnSelectionChanged shows or hides the group and enables links from the selected set's components
 * and deletion state. Each click handler first moves itself onto the nav bar's UI thread through
 * InvokeRequired and Invoke, then reads the selection again and opens a dialog or progress dialog
 * against the data source's server host. The run and modify handlers raise SelectedObjectModified
 * so listeners can refresh.
 */
using Galnoren.Common.Logging;
using DevExpress.XtraEditors;
using ReplayManagerAPI;
using ReplayManagerAPI.Extension;
using ReplayManagerAPI.Server;
using ReplayManagerExplorer;
using ReplayManagerExplorer.Common;
using ReplayManagerExplorer.Common.Processes;
using ReplayManagerExplorer.Data;
using ReplayManagerExplorer.Extensions.Common;
using ReplayManagerExplorer.Properties;
using ReplayManagerExplorer.UI.Internal;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using DevExpress.XtraNavBar;

namespace ReplayManagerExplorer.UI.ActionGroups
{
	/// <summary>
	/// This class is used to implement the actions that can be performed for the operation
	/// on the backup set.
	/// </summary>
	
	class BackupSetActionGroup : IActionBarGroup
    {
		#region Vars

		/// <summary>
		/// Returned by GetActionBarGroup, and also the control through which InvokeRequired and
		/// Invoke reach the owning nav bar.
		/// </summary>
		private NavBarGroup backupSetNavBarGroup;

		private NavBarItem runnowNavBarItem;

		private NavBarItem modifyBackupSet;

		private NavBarItem deleteNavBarItem;

		private NavBarItem prepScriptNavBarItem;

		/// <summary>
		/// Supplies the current backup set and the server host name; each handler reads it at click
		/// time rather than keeping a set of its own.
		/// </summary>
		private ISelectedObject selected;

		#endregion

		#region Properties
		/// <summary>
		/// Passed on to the modify dialog; the public setter lets it be replaced after
		/// construction.
		/// </summary>
		public ISupportedActions SupportedActions { get; set; }
		#endregion

		#region Constructor
		/// <summary>
		/// Creates the four items and the group, wires each item's click handler, and links all
		/// four into the group, which starts expanded and hidden from the navigation pane.
		/// </summary>
		public BackupSetActionGroup(ISelectedObject selectionInterface, ISupportedActions supportedActions)
        {
			this.runnowNavBarItem = new NavBarItem();
			this.modifyBackupSet = new NavBarItem();
			this.deleteNavBarItem = new NavBarItem();
			this.prepScriptNavBarItem = new NavBarItem();
			this.backupSetNavBarGroup = new NavBarGroup();
			this.selected = selectionInterface;
			this.SupportedActions = supportedActions;
			this.runnowNavBarItem.Caption = "Run Now";
			this.runnowNavBarItem.Hint = "Initiate immediate backup operation on selected Backup Set.";
			this.runnowNavBarItem.Name = "runnowNavBarItem";
			this.runnowNavBarItem.SmallImage = Properties.Resources.data_up;
			this.runnowNavBarItem.LinkClicked += new NavBarLinkEventHandler(this.runnowNavBarItem_LinkClicked);
			this.modifyBackupSet.Caption = "Modify Settings";
			this.modifyBackupSet.Hint = "Modify Backup Set settings.";
			this.modifyBackupSet.Name = "modifyBackupSet";
			this.modifyBackupSet.SmallImage = Properties.Resources.data_preferences;
			this.modifyBackupSet.LinkClicked += new NavBarLinkEventHandler(this.modifyBackupSet_LinkClicked);
			this.deleteNavBarItem.Caption = "Delete Backup Set";
			this.deleteNavBarItem.Hint = "Delete entire Backup Set. All Restore points and correspondent Storage Center Replays will be deleted.";
			this.deleteNavBarItem.Name = "deleteNavBarItem";
			this.deleteNavBarItem.SmallImage = Properties.Resources.data_delete;
			this.deleteNavBarItem.LinkClicked += new NavBarLinkEventHandler(this.deleteNavBarItem_LinkClicked);
			this.prepScriptNavBarItem.Caption = "Prepare for Script";
			this.prepScriptNavBarItem.Hint = "Display command line option for script execution.";
			this.prepScriptNavBarItem.Name = "prepScriptNavBarItem";
			this.prepScriptNavBarItem.SmallImage = Properties.Resources.data_scroll;
			this.prepScriptNavBarItem.LinkClicked += new NavBarLinkEventHandler(this.prepScriptNavBarItem_LinkClicked);
			this.backupSetNavBarGroup.Caption = "Backup Set";
			NavBarGroup navBarGroup = this.backupSetNavBarGroup;
			// The one-element array only carries the value true into Expanded.
			bool[] expanded = new bool[] { true };
			navBarGroup.Expanded = expanded[0];
			this.backupSetNavBarGroup.GroupCaptionUseImage = NavBarImage.Large;
			NavBarGroup navBarGroup1 = this.backupSetNavBarGroup;
			NavBarItemLink[] navBarItemLink = new NavBarItemLink[] { new NavBarItemLink(this.runnowNavBarItem), new NavBarItemLink(this.modifyBackupSet), new NavBarItemLink(this.deleteNavBarItem), new NavBarItemLink(this.prepScriptNavBarItem) };
			navBarGroup1.ItemLinks.AddRange(navBarItemLink);
			this.backupSetNavBarGroup.Name = "backupSetNavBarGroup";
			this.backupSetNavBarGroup.NavigationPaneVisible = false;
		}
		#endregion

		#region Invocation
		/// <summary>
		/// Reports false when the group is not yet placed in a nav bar or when reading the property
		/// throws, so handlers then run directly on the calling thread.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
		protected bool InvokeRequired
		{
			get
			{
				try
				{
					NavBarGroup target = this.GetActionBarGroup();
					if (target != null && target.NavBar != null)
					{
						return target.NavBar.InvokeRequired;
					}
				}
				catch
				{
				}
				return false;
			}
		}

		/// <summary>
		/// Runs the delegate synchronously on the nav bar's thread; it does not check for a missing
		/// nav bar, so it is reached only after InvokeRequired returned true.
		/// </summary>
		protected object Invoke(Delegate method, params object[] args)
		{
			return this.GetActionBarGroup().NavBar.Invoke(method, args);
		}
		#endregion
		#region Methods

		#region Events
		/// <summary>
		/// This event handler implements prepScriptNavBarItem_LinkClicked
		/// </summary> 
		private void prepScriptNavBarItem_LinkClicked(object sender, NavBarLinkEventArgs e)
		{
			// Re-enters this same handler on the UI thread and returns, so the code below always
			// runs on that thread.
			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(() => this.prepScriptNavBarItem_LinkClicked(sender, e)));
				return;
			}
			RMBackupSet selectedBackupSet = this.selected.SelectedBackupSet;
			if (selectedBackupSet == null)
			{
				return;
			}
			// Shows the command line for this set and host modally; the using block disposes the
			// dialog once it closes.
			using (CommandLineDisplay commandLineDisplay = new CommandLineDisplay(selectedBackupSet, this.selected.RMDataSource.ServerHostName))
			{
				commandLineDisplay.ShowDialog();
			}
		}

		/// <summary>
		/// This event handler implements deleteNavBarItem_LinkClicked
		/// </summary>
		private void deleteNavBarItem_LinkClicked(object sender, NavBarLinkEventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(((MethodInvoker)(() => this.deleteNavBarItem_LinkClicked(sender, e))));
				return;
			}
			// The default button is No, so pressing Enter does not delete; the prompt names the
			// set by its BackupSubject.
			if (XtraMessageBox.Show(String.Format("All Restore points and corresponding Storage Center Replays will be deleted.\r\nDo you want to delete the entire Backup Set [{0}]?", this.selected.SelectedBackupSet.BackupSubject), "Delete backup set", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
			{
				// Any exception from the delete process or its dialog is swallowed here, so a
				// failure shows no message from this handler.
				try
				{
					RMBackupSet selectedBackupSet = this.selected.SelectedBackupSet;
					if (selectedBackupSet == null)
					{
						return;
					}
					// The deletion runs as a DeleteBackupSetProcess inside a modal progress
					// dialog, and this call returns only after that dialog closes.
					using (AsyncProcessDialog asyncProcessDialog = new AsyncProcessDialog(new DeleteBackupSetProcess(this.selected.RMDataSource.ServerHostName, selectedBackupSet)))
					{
						asyncProcessDialog.ShowDialog();
					}
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// This event handler implements modifyBackupSet_LinkClicked
		/// </summary>
		private void modifyBackupSet_LinkClicked(object sender, NavBarLinkEventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(((MethodInvoker)(() => this.modifyBackupSet_LinkClicked(sender, e))));
				return;
			}
			RMBackupSet selectedBackupSet = this.selected.SelectedBackupSet;
			if (selectedBackupSet == null)
			{
				return;
			}
            // The dialog comes from the set's extension and is set up for Modify, with Run Now not
            // allowed and marked pending delete whenever the set's state is not Active.
            using (BackupMain backupMain = ExplorerMainRibbon.GetBackupDialog(selectedBackupSet.Extension, selectedBackupSet))
			{
                backupMain.AllowRunNow = false;
                backupMain.IsPendingDelete = selectedBackupSet.Deleted != DeletionStateEnum.Active;
                backupMain.SupportedActions = SupportedActions;
                backupMain.BackupDialogAction = ReplayManagerExplorer.UI.BackupAction.Modify;
				// Builds the list of components the extension offers; a null result from the data
				// source leaves it empty.
				IList<RMComponentInfo> componentInfo = RMGlobalDataSource.GetInstance().GetComponentInfo(selectedBackupSet.Extension);
				ComponentItemList componentItemList = new ComponentItemList();
				if (componentInfo != null)
				{
					foreach (RMComponentInfo item in componentInfo)
					{
						componentItemList.Items.Add(new ComponentItem(item));
					}
				}
				ExplorerPluginInterfaceSet explorerPluginInterface = RMGlobalDataSource.GetInstance().GetExplorerPluginInterface(selectedBackupSet.Extension);
				IList<BackupCompListObject> backupCompListObjects = null;
				IList<BackupCompListObject> backupCompListObjects1 = null;
				// Without a plugin interface both lists stay empty; otherwise the plugin turns the
				// offered component names and the set's saved component display names into the two
				// lists the dialog loads.
				if (explorerPluginInterface == null)
				{
					backupCompListObjects = new List<BackupCompListObject>();
					backupCompListObjects1 = new List<BackupCompListObject>();
				}
				else
				{
					backupCompListObjects = explorerPluginInterface.InterfaceComponentInfo.GetNewBackupSetComponentNames(componentItemList.Items.ConvertAll<string>((ComponentItem c) => ((RMComponentInfo)c.Item).Name).ToList<string>(), componentItemList.Items);
					backupCompListObjects1 = explorerPluginInterface.InterfaceComponentInfo.GetBackupSetComponentNames((
						from c in selectedBackupSet.SavedComponentInfo
						select c.DisplayName).ToList<string>(), selectedBackupSet.SavedComponentInfo);
				}
				backupMain.LoadComponentInfo(backupCompListObjects, backupCompListObjects1);
				// Nothing is saved unless the dialog returns OK.
				if (backupMain.ShowDialog() == DialogResult.OK)
				{
					RMBackupSetWrapperInfo backupSet = backupMain.BackupSet as RMBackupSetWrapperInfo;
					// The schedule is saved only when the dialog's result is a wrapper whose
					// schedule changed; a failed save is logged and shown but does not stop the
					// component save below.
					if ((backupSet == null ? false : backupSet.IsScheduleDirty) && !backupSet.Schedule.SetSchedule(this.selected.RMDataSource.ServerHostName, selectedBackupSet))
					{
						string errorMessage = ReplayManagerObject.ErrorMessage;
						Logger.WriteLog("There was an error saving the new schedule for {0}: Err: {1}", new object[] { selectedBackupSet.BackupSetID, errorMessage });
						XtraMessageBox.Show(String.Format("There was an error saving the new schedule:\n\nError Message: {0}", errorMessage));
					}
                    // The dialog result is cast with "as", so this line is skipped when the cast
                    // gave null.
                    if (backupSet != null)
                    {
                        backupSet.SetComponentsWithPaths();
                    }
                    // Sets with AsyncResponse send the change as a job followed in a progress
                    // dialog; others save synchronously through ModifyObject.
                    if (selectedBackupSet.AsyncResponse)
                    {
                        AsyncProcess async = selectedBackupSet.ModifyObjectBegin(this.selected.RMDataSource.ServerHostName);
                        // No job comes back when nothing was changed or the change failed.
                        if (async != null)
                        using (AsyncProcessDialog asyncProcessDialog = new AsyncProcessDialog(new ProgressiveAsyncProcess(this.selected.RMDataSource.ServerHostName, async, "Modifying Backup Set"))) 
                        {
                            asyncProcessDialog.ShowDialog();
                        }
                        // The shared ReplayManagerObject.ErrorMessage is checked even when no job
                        // was returned; a non-empty message is logged and shown.
                        if (!String.IsNullOrEmpty(ReplayManagerObject.ErrorMessage))
                        {
                            Logger.WriteLog("There was an error saving the changes to the backup set {0}: Err: {1}", new object[] { selectedBackupSet.BackupSetID, ReplayManagerObject.ErrorMessage });
                            XtraMessageBox.Show(String.Format("There was an error saving the changes to the backup set:\n\nError Message: {0}", ReplayManagerObject.ErrorMessage));
                        }
                    }
                    else if (!selectedBackupSet.ModifyObject(this.selected.RMDataSource.ServerHostName, selectedBackupSet.Extension))
					{
						string empty = ReplayManagerObject.ErrorMessage;
						Logger.WriteLog("There was an error saving the changes to the backup set {0}: Err: {1}", new object[] { selectedBackupSet.BackupSetID, empty });
						XtraMessageBox.Show(String.Format("There was an error saving the changes to the backup set:\n\nError Message: {0}", empty));
					}
					// Raised after every OK, whether or not the saves succeeded, so listeners
					// reload the set.
					this.OnSelectedObjectModified();
				}
			}
		}

		/// <summary>
		/// This event handler implements runnowNavBarItem_LinkClicked.
		/// </summary>
		private void runnowNavBarItem_LinkClicked(object sender, NavBarLinkEventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(() => this.runnowNavBarItem_LinkClicked(sender, e)));
				return;
			}
			// The outer catch swallows any exception from the prompts or from starting the run.
			try
			{
				RMBackupSet selectedBackupSet = this.selected.SelectedBackupSet;
				if (selectedBackupSet == null)
				{
					return;
				}
				else if (XtraMessageBox.Show("This action will execute current backup set outside of schedule. Continue?", "Replay Manager Explorer", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes)
				{
					return;
				}
				try
				{
					// Jobs already queued for this set's ID lead to a second prompt, since queuing
					// again makes the backup run more than once; if the queue cannot be read, the
					// failure is only logged and the run goes ahead.
					IList<AsyncProcess> bulkJobQueue = AsyncProcess.GetBulkJobQueue(this.selected.RMDataSource.ServerHostName, new Guid?(selectedBackupSet.BackupSetID));
					if (bulkJobQueue != null && bulkJobQueue.Count > 0)
					{
						if (XtraMessageBox.Show("The backup has already been added to the queue.  Are you sure you want to add it to the queue again?  This will cause it to run multiple times.", "Replay Manager Explorer", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
						{
							return;
						}
					}
				}
				catch (Exception exception)
				{
					Logger.WriteLog("Unable to check the queue.  Running the job: Ex: {0}", new object[] { exception });
				}
				// Unlike the other dialogs this one is shown modelessly with Show and is not
				// disposed here, so the handler returns while the job runs.
				AsyncProcessDialog asyncProcessDialog = new AsyncProcessDialog(new RunNowProcess(this.selected.RMDataSource.ServerHostName, selectedBackupSet), true, 3000);
				asyncProcessDialog.Show();
				// The event fires right after the dialog opens, not when the job completes.
				this.OnSelectedObjectModified();
			}
			catch
			{
			}
		}
		#endregion

		#region Common
		/// <summary>
		/// This method implements GetActionBarGroup.
		/// </summary>
		public NavBarGroup GetActionBarGroup()
		{
			// Always the same group instance created in the constructor.
			return this.backupSetNavBarGroup;
		}

		/// <summary>
		/// This method implements OnSelectionChanged.
		/// </summary>
		public void OnSelectionChanged(object sender, EventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(((MethodInvoker)(() => this.OnSelectionChanged(sender, e))));
				return;
			}
			// With no selected set the whole group is hidden and the item states are left as they
			// were.
			if (this.selected.SelectedBackupSet == null)
			{
				this.backupSetNavBarGroup.Visible = false;
				return;
			}
			this.backupSetNavBarGroup.Visible = true;
			// A set with no components, or whose Components entry equals "Transported Backupset",
			// disables Run Now, Modify and Prepare for Script; Delete is never changed by this
			// method.
			if (this.selected.SelectedBackupSet.Components.Length == 0 || this.selected.SelectedBackupSet["Components"] == "Transported Backupset")
			{
				this.runnowNavBarItem.Enabled = false;
				this.modifyBackupSet.Enabled = false;
				this.prepScriptNavBarItem.Enabled = false;
			}
			else
			{
				this.runnowNavBarItem.Enabled = true;
				this.modifyBackupSet.Enabled = true;
				this.prepScriptNavBarItem.Enabled = true;
			}
			// A set whose state is not Active also loses Run Now and Prepare for Script but keeps
			// Modify as set above. Example: an Active set with components enables all four; a
			// transported set leaves only Delete; a non-Active set with components leaves Modify
			// and Delete.
			if (this.selected.SelectedBackupSet.Deleted != DeletionStateEnum.Active)
			{
				this.runnowNavBarItem.Enabled = false;
				this.prepScriptNavBarItem.Enabled = false;
			}
		}
		#endregion
		#endregion

		#region Events
		/// <summary>
		/// This event implements SelectedObjectModified.
		/// </summary>
		public event EventHandler SelectedObjectModified;

		/// <summary>
		/// This method implements OnSelectedObjectModified.
		/// </summary>
		protected void OnSelectedObjectModified()
		{
			// Copying the handler to a local first means a listener removed on another thread
			// between the check and the call cannot cause a null call.
			EventHandler selectedObjectModified = this.SelectedObjectModified;
			if (selectedObjectModified != null)
			{
				selectedObjectModified(this, new EventArgs());
			}
		}
        #endregion
    }
}
