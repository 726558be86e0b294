/*
 * Builds a DevExpress nav-bar group of restore-point actions and runs each action against whatever
 * restore points the shared selection interface reports at click time. Each click handler first
 * re-enters itself on the nav bar's UI thread. It then reads the backup set and the first selected
 * restore point, usually shows a setup or Yes/No dialog, and runs a process object inside an
 * AsyncProcessDialog. Afterwards it raises SelectedObjectModified, and for restore and resync also
 * ComponentsModified, so the owner can refresh. OnSelectionChanged must run after every selection
 * change: it recomputes visibility, enabled state, captions and hints from the selection and the
 * server's version info, and hides the whole group when nothing is selected.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using DevExpress.XtraNavBar;
using ReplayManagerAPI.Extension;
using ReplayManagerExplorer.UI.Dialogs;
using ReplayManagerAPI;
using ReplayManagerExplorer.Extensions.Common;
using ReplayManagerExplorer.Common.Processes;
using ReplayManagerExplorer.Processes;
using ReplayManagerAPI.Server;
using ReplayManagerExplorer.UI.Controls;

namespace ReplayManagerExplorer.UI.ActionGroups
{
	public class RestorePointActionGroup : IActionBarGroup
	{
		#region Fields
		/// <summary>
		/// Handlers read SelectedBackupSet, SelectedRestorePointList and RMDataSource from this at
		/// click time, so they act on the current selection rather than on the one seen when the
		/// buttons were last enabled.
		/// </summary>
		private ISelectedObject selected;
		private NavBarGroup restorePointNavBarGroup;
		private NavBarItem btnToggleKeepFlag;
		private NavBarItem btnDeleteRestorePoint;
		private NavBarItem btnUnexpose;
		private NavBarItem btnExpose;
		private NavBarItem btnUnimport;
		private NavBarItem btnRestore;
		private NavBarItem btnResync;
		private NavBarItem btnNotes;
		/// <summary>
		/// May be null; OnSelectionChanged then shows all five application-specific buttons instead
		/// of filtering them.
		/// </summary>
		private ISupportedActions InterfaceSupportedActions;
		/// <summary>
		/// Supplies the description and type for ExposeSnapshotDialog and configures it. After the
		/// dialog closes, it also returns the chosen mount points and the writeable flag, so it
		/// holds state across one expose click.
		/// </summary>
		private IExposeDialog expose;
		#endregion

		#region Constructors
		public RestorePointActionGroup(IExposeDialog exposeDialog, ISelectedObject selectionInterface, ISupportedActions supportedActions)
		{
			selected = selectionInterface;
			expose = exposeDialog;
			InterfaceSupportedActions = supportedActions;
			// Every button except Notes starts disabled; OnSelectionChanged turns them on once a
			// suitable selection exists.
			restorePointNavBarGroup = new NavBarGroup();
			btnToggleKeepFlag = new NavBarItem();
			btnDeleteRestorePoint = new NavBarItem();
			btnUnexpose = new NavBarItem();
			btnExpose = new NavBarItem();
			btnUnimport = new NavBarItem();
			btnRestore = new NavBarItem();
			btnResync = new NavBarItem();
			btnNotes = new NavBarItem();
			//
			// restorePointNavBarGroup
			//
			restorePointNavBarGroup.Caption = "Restore Points";
			restorePointNavBarGroup.Expanded = true;
			restorePointNavBarGroup.GroupCaptionUseImage = NavBarImage.Small;
			// The order of these links sets the top-to-bottom order of the buttons in the group.
			restorePointNavBarGroup.ItemLinks.AddRange(new NavBarItemLink[] { (new NavBarItemLink(btnRestore)),
																			  (new NavBarItemLink(btnResync)),
																			  (new NavBarItemLink(btnExpose)),
																			  (new NavBarItemLink(btnUnexpose)),
																			  (new NavBarItemLink(btnUnimport)),
																			  (new NavBarItemLink(btnDeleteRestorePoint)),
																			  (new NavBarItemLink(btnToggleKeepFlag)),
																			  (new NavBarItemLink(btnNotes)) });
			restorePointNavBarGroup.Name = "restorePointNavBarGroup";
			restorePointNavBarGroup.NavigationPaneVisible = false;

			//
			// btnRestore
			//
			btnRestore.Caption = "Restore";
			btnRestore.Enabled = false;
			btnRestore.Hint = "Restore data to recovery point";
			btnRestore.Name = "btnRestore";
			btnRestore.SmallImage = ReplayManagerExplorer.Properties.Resources.data_replace;
			btnRestore.LinkClicked += btnRestore_LinkClicked;
			//
			// btnResync
			//
			btnResync.Caption = "Resync";
			btnResync.Enabled = false;
			btnResync.Hint = "Resync data to recovery point.";
			btnResync.Name = "btnResync";
			btnResync.SmallImage = ReplayManagerExplorer.Properties.Resources.data_replace;
			btnResync.LinkClicked += btnResync_LinkClicked;
			//
			// btnExpose
			//
			btnExpose.Caption = "Expose";
			btnExpose.Enabled = false;
			btnExpose.Hint = "Mount a snapshot for file access";
			btnExpose.Name = "btnExpose";
			btnExpose.SmallImage = ReplayManagerExplorer.Properties.Resources.data_into_1;
			btnExpose.LinkClicked += btnExpose_LinkClicked;
			//
			// btnUnexpose
			//
			btnUnexpose.Caption = "Unexpose";
			btnUnexpose.Enabled = false;
			btnUnexpose.Hint = "Removes mount point(s) for exposed restore point.\r\nNot available on Windows 2003";
			btnUnexpose.Name = "btnUnexpose";
			btnUnexpose.SmallImage = ReplayManagerExplorer.Properties.Resources.data_out;
			btnUnexpose.LinkClicked += btnUnexpose_LinkClicked;

			//
			// btnUnimport
			//
			btnUnimport.Caption = "Unimport";
			btnUnimport.Enabled = false;
			btnUnimport.Hint = "Remove (mask) mappings to snapshot volume(s).  Restore point will be available afterwards.\r\nNot available on Windows 2003\r\nNot available on non-transportable restore points.";
			btnUnimport.Name = "btnUnimport";
			btnUnimport.SmallImage = ReplayManagerExplorer.Properties.Resources.data_certificate;
			btnUnimport.LinkClicked += btnMask_LinkClicked;

			//
			// btnDeleteRestorePoint
			//
			btnDeleteRestorePoint.Caption = "Delete Restore Point";
			btnDeleteRestorePoint.Enabled = false;
			btnDeleteRestorePoint.Hint = @"Deletes an individual restore point.";
			btnDeleteRestorePoint.Name = "btnDeleteRestorePoint";
			btnDeleteRestorePoint.SmallImage = ReplayManagerExplorer.Properties.Resources.data_delete;
			btnDeleteRestorePoint.LinkClicked += btnDeleteRestorePoint_LinkClicked;
			//
			// btnToggleKeepFlag
			//
			btnToggleKeepFlag.Caption = "Force Keep";
			btnToggleKeepFlag.Enabled = false;
			btnToggleKeepFlag.Hint = "This toggles the \"keep\" flag causing the retentions policy to not apply to this restore point.";
			btnToggleKeepFlag.Name = "btnToggleKeepFlag";
			btnToggleKeepFlag.SmallImage = ReplayManagerExplorer.Properties.Resources.data_time;
			btnToggleKeepFlag.LinkClicked += btnToggleKeepFlag_LinkClicked;

			//
			// btnNotes
			//
			this.btnNotes.Caption = "Add Notes";
			// Notes starts enabled, unlike the others. OnSelectionChanged disables it unless
			// exactly one restore point is selected, or hides it when the server API version is
			// below 3.
			this.btnNotes.Enabled = true;
			this.btnNotes.Hint = "Add or edit notes associated with the selected restore point. Useful for identifying why a restore point was taken or flagged to keep.";
			this.btnNotes.Name = "btnNotes";
			this.btnNotes.SmallImage = ReplayManagerExplorer.Properties.Resources.data_scroll;
			this.btnNotes.LinkClicked += btnNotes_LinkClicked;
		}
		#endregion

		#region Properties
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected bool InvokeRequired
		{
			// True only when the group is attached to a nav bar whose handle belongs to another
			// thread. A detached group, or any exception while checking, gives false, so callers
			// then run the body on the current thread.
			get
			{
				try
				{
					NavBarGroup ActionBarGroup = this.GetActionBarGroup();
					return ActionBarGroup != null && ActionBarGroup.NavBar != null && ActionBarGroup.NavBar.InvokeRequired;
				}
				catch { return false; }
			}
		}
		#endregion

		#region Methods
		protected Object Invoke(Delegate method, params Object[] args)
		{
			// Synchronous marshal to the nav bar's thread. Handlers call this only after
			// InvokeRequired returned true, which already means a NavBar is attached.
			return GetActionBarGroup().NavBar.Invoke(method, args);
		}

		private void btnRestore_LinkClicked(Object sender, NavBarLinkEventArgs e)
		{
			// Re-enters this same handler on the UI thread and returns, so the code below always
			// runs on the thread that owns the nav bar and its dialogs.
			if (InvokeRequired)
			{
				Invoke(new Action(() =>
				{
					btnRestore_LinkClicked(sender, e);
				}));
				return;
			}

			var backupSet = selected.SelectedBackupSet;
			// Only the first selected restore point is used; OnSelectionChanged enables this
			// button only when exactly one is selected.
			var restorePoint = selected.SelectedRestorePointList[0];

			using (var frmSnapshotRestore = new RestoreSnapshotDialog(
				selected.RMDataSource.ServerHostName, 
				backupSet, 
				restorePoint,
				selected.RMDataSource
				)
			)
			{
				if (frmSnapshotRestore.ShowDialog() == DialogResult.OK)
				{
					// The restore takes the excluded components, the no-recovery flag and the
					// restore info gathered by the dialog, and it runs only when the dialog
					// returns OK.
					using (AsyncProcessDialog dialog = new AsyncProcessDialog(new RestoreProcess(selected.RMDataSource.ServerHostName, backupSet, restorePoint, frmSnapshotRestore.ExcludedComponents, frmSnapshotRestore.RestoreWithNoRecovery, frmSnapshotRestore.RestoreInfo)))
					{
						dialog.ShowDialog();
					}
				}
				// Both events fire whether the dialog was confirmed or cancelled, so the owner
				// refreshes in either case.
				this.OnSelectedObjectModified();
				this.OnComponentsModified();
			}
		}

		private void btnResync_LinkClicked(Object sender, NavBarLinkEventArgs e)
		{
			if (InvokeRequired)
			{
				Invoke(new Action(() =>
				{
					btnResync_LinkClicked(sender, e);
				}));
				return;
			}

			var backupSet = selected.SelectedBackupSet;
			var restorePoint = selected.SelectedRestorePointList[0];

			// Unlike restore, the resync dialog contributes only the no-recovery flag to the
			// process.
			using (var frmSnapshotResync = new ResyncSnapshotDialog(selected.RMDataSource.ServerHostName, backupSet, restorePoint))
			{
				if (frmSnapshotResync.ShowDialog() == DialogResult.OK)
				{
					using (AsyncProcessDialog dialog = new AsyncProcessDialog(new ResyncProcess(selected.RMDataSource.ServerHostName, backupSet, restorePoint, frmSnapshotResync.ResyncWithNoRecovery)))
					{
						dialog.ShowDialog();
					}
				}
				this.OnSelectedObjectModified();
				this.OnComponentsModified();
			}
		}

		private void btnExpose_LinkClicked(object sender, NavBarLinkEventArgs e)
		{
			if (InvokeRequired)
			{
				Invoke(new Action(() =>
				{
					btnExpose_LinkClicked(sender, e);
				}));
				return;
			}

			var backupSet = selected.SelectedBackupSet;
			var restorePoint = selected.SelectedRestorePointList[0];

			using (var frmExpose = new ExposeSnapshotDialog(expose.GetApplicationDescription(), expose.GetApplicationType(), backupSet, restorePoint, selected.RMDataSource))
			{
				// The wait cursor covers only the configuration step. The finally block restores
				// the default cursor even if configuration throws, and the using block still
				// disposes the dialog.
				Cursor.Current = Cursors.WaitCursor;
				try
				{
					frmExpose.Text = expose.GetApplicationDescription();
					expose.ConfigureExposeDialog(frmExpose, selected.RMDataSource, restorePoint);
				}
				finally
				{
					Cursor.Current = Cursors.Default;
				}

				if (frmExpose.ShowDialog() == DialogResult.OK)
				{
					// Mount points and the writeable flag are read from the expose helper, not
					// from frmExpose, after the dialog closes with OK.
					IList<ExposeInfo> exposeInfoList = expose.GetSelectedMountPoints();
					using (AsyncProcessDialog dialog = new AsyncProcessDialog(new ExposeProcess(selected.RMDataSource.ServerHostName, backupSet, restorePoint, exposeInfoList, expose.GetWriteable())))
					{
						dialog.ShowDialog();
					}
					// Raised only after OK, so cancelling an expose leaves the owner unrefreshed.
					this.OnSelectedObjectModified();
				}
			}
		}

		private void btnNotes_LinkClicked(Object sender, NavBarLinkEventArgs e)
		{
			// This handler does not marshal threads. It refuses a null list, an empty list or more
			// than one item, logging and returning without opening a dialog.
			if (selected.SelectedRestorePointList == null || selected.SelectedRestorePointList.Count != 1)
			{
				Galnoren.Common.Logging.Logger.WriteLog("Invalid Restore Point List.  Either null, has 0 items, or has 2 or more items...");
				return;
			}

			var restorePoint = selected.SelectedRestorePointList[0];
			using (var dialog = new RestorePointNotesDialog(restorePoint.Notes))
			{
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					// The note is first set on the local object, then ModifyObject sends the
					// restore point, with its own extension, to the server host.
					restorePoint.Notes = dialog.Note;
					restorePoint.ModifyObject(selected.RMDataSource.ServerHostName, restorePoint.Extension);
					this.OnSelectedObjectModified();
				}
			}
		}

		private void btnUnexpose_LinkClicked(object sender, NavBarLinkEventArgs e)
		{
			if (InvokeRequired)
			{
				Invoke(new Action(() =>
				{
					btnUnexpose_LinkClicked(sender, e);
				}));
				return;
			}

			var backupSet = selected.SelectedBackupSet;
			var restorePoint = selected.SelectedRestorePointList[0];
			var result = DevExpress.XtraEditors.XtraMessageBox.Show("Are you sure you want to unexpose this restore point?", "Unexpose restore point", MessageBoxButtons.YesNo);
			if (result == DialogResult.Yes)
			{
				IProgressiveOperation unExposeProcess = null;
				// A null version info, or major 6 with minor below 1 (for example 6.0), uses the
				// non-async process. Anything else, such as 6.1, 7.0 or even 5.x, uses the async
				// one, because only major 6 is checked.
				var serverVersion = selected.RMDataSource.RmsVersionInfo;
				if (serverVersion == null ||
					(serverVersion.Major == 6 && serverVersion.Minor < 1))
				{
					unExposeProcess = new UnexposeNonAsyncProcess(selected.RMDataSource.ServerHostName, backupSet, restorePoint);
				}
				else
				{
					unExposeProcess = new UnexposeAsyncProcess(selected.RMDataSource.ServerHostName, backupSet, restorePoint);
				}

				using (AsyncProcessDialog dialog = new AsyncProcessDialog(unExposeProcess))
				{
					dialog.ShowDialog();
				}
				this.OnSelectedObjectModified();
			}
		}

		private void btnMask_LinkClicked(object sender, NavBarLinkEventArgs e)
		{
			if (InvokeRequired)
			{
				Invoke(new Action(() =>
				{
					btnMask_LinkClicked(sender, e);
				}));
				return;
			}

			var backupSet = selected.SelectedBackupSet;
			var restorePoint = selected.SelectedRestorePointList[0];

			// After this prompt, SelectedObjectModified is raised whether the answer is Yes or No.
			var result = DevExpress.XtraEditors.XtraMessageBox.Show("Are you sure you want to mask (un-import) this restore point?", "Mask restore point", MessageBoxButtons.YesNo);
			if (result == DialogResult.Yes)
			{
				using (AsyncProcessDialog dialog = new AsyncProcessDialog(new MaskProcess(selected.RMDataSource.ServerHostName, backupSet, restorePoint)))
				{
					dialog.ShowDialog();
				}
			}
			this.OnSelectedObjectModified();
		}


		private void btnDeleteRestorePoint_LinkClicked(object sender, NavBarLinkEventArgs e)
		{
			if (InvokeRequired)
			{
				Invoke(new Action(() =>
				{
					btnDeleteRestorePoint_LinkClicked(sender, e);
				}));
				return;
			}

			// Delete receives the whole selected list, so several restore points can go at once.
			// IsValid decides whether the dialog is shown at all, and the refresh event fires
			// either way.
			DeleteRestorePointProcess proc = new DeleteRestorePointProcess(selected.RMDataSource.ServerHostName, selected.SelectedBackupSet, selected.SelectedRestorePointList);
			if (proc.IsValid())
			{
				using (AsyncProcessDialog dialog = new AsyncProcessDialog(proc, true, 3000))
				{
					dialog.ShowDialog();
				}
			}
			this.OnSelectedObjectModified();
		}

		private void btnToggleKeepFlag_LinkClicked(object sender, NavBarLinkEventArgs e)
		{
			if (InvokeRequired)
			{
				Invoke(new Action(() =>
				{
					btnToggleKeepFlag_LinkClicked(sender, e);
				}));
				return;
			}

			// KeepProcess toggles the flag across the entire selection; the caption is then
			// recomputed from the Keep values now on the list items.
			using (AsyncProcessDialog dialog = new AsyncProcessDialog(new KeepProcess(selected.RMDataSource.ServerHostName, selected.SelectedBackupSet, selected.SelectedRestorePointList)))
			{
				dialog.ShowDialog();
			}
			UpdateKeepButtonText();
			this.OnSelectedObjectModified();
		}

		private void UpdateKeepButtonText()
		{
			if (InvokeRequired)
			{
				Invoke(new Action(() =>
				{
					UpdateKeepButtonText();
				}));
				return;
			}

			// With one item, the caption offers the opposite of its Keep flag. With several, any
			// item lacking Keep gives "Force Keep All Selected". For example, Keep values true,
			// false, true stop the loop at the second item. Only when every item is kept is
			// auto-deletion offered.
			if (selected.SelectedRestorePointList.Count == 1)
			{
				if (!selected.SelectedRestorePointList[0].Keep)
				{
					btnToggleKeepFlag.Caption = "Force Keep";
					btnToggleKeepFlag.SmallImage = Properties.Resources.data_time;
				}
				else
				{
					btnToggleKeepFlag.Caption = "Allow Auto-Deletion";
					btnToggleKeepFlag.SmallImage = Properties.Resources.data_forbidden;
				}
			}
			else
			{
				// An empty list also lands here; the loop never runs, so the caption becomes the
				// auto-deletion text, but the button is then disabled because isAllUnlocked is
				// false.
				bool hasNonKeepItems = false;
				for (int i = 0; i < selected.SelectedRestorePointList.Count; i++)
				{
					if (!selected.SelectedRestorePointList[i].Keep)
					{
						hasNonKeepItems = true;
						break;
					}
				}

				if (hasNonKeepItems)
				{
					btnToggleKeepFlag.Caption = "Force Keep All Selected";
					btnToggleKeepFlag.SmallImage = Properties.Resources.data_time;
				}
				else
				{
					btnToggleKeepFlag.Caption = "Allow Auto-Deletion All Selected";
					btnToggleKeepFlag.SmallImage = Properties.Resources.data_forbidden;

				}
			}
		}
		#endregion

		#region IActionBarGroup Members
		public NavBarGroup GetActionBarGroup()
		{
			// Always the same group built in the constructor; InvokeRequired and Invoke use it to
			// reach the owning control.
			return this.restorePointNavBarGroup;
		}

		public void OnSelectionChanged(Object sender, EventArgs e)
		{
			if (InvokeRequired)
			{
				Invoke(new Action(() =>
				{
					OnSelectionChanged(sender, e);
				}));
				return;
			}

			var isListSelected = selected.SelectedRestorePointList.Count > 0;
			var isSingleSelected = selected.SelectedRestorePointList.Count == 1;
			// Starts equal to isListSelected, so an empty selection keeps it false; further down
			// it is narrowed to require BackupState.Successful on every selected point.
			var isAllUnlocked = isListSelected;

			var isExposed = isSingleSelected && selected.SelectedRestorePointList[0].Exposed;
			// Imported counts only for a single point whose SnapshotType equals "Transportable"
			// exactly; this comparison is case-sensitive.
			var isImported = isSingleSelected && selected.SelectedRestorePointList[0].Imported && string.Equals(selected.SelectedRestorePointList[0].SnapshotType, "Transportable");
			var isLinux = false;
			// Treated as transported when the single point lists exactly one component and that
			// component is the empty string.
			var isTransported = isSingleSelected
				&& selected.SelectedRestorePointList[0].Components != null
				&& selected.SelectedRestorePointList[0].Components.Length == 1
				&& selected.SelectedRestorePointList[0].Components[0] == string.Empty;
			var isClusterSharedVolume = false;
			var isHyperV = false;
			// Linux, Hyper-V and cluster-shared-volume detection need server version info; without
			// it all three stay false.
			if (selected.RMDataSource.RmsVersionInfo != null)
			{
				isLinux = string.Equals(selected.RMDataSource.RmsVersionInfo.HostOsVersionString, "Linux", StringComparison.InvariantCultureIgnoreCase);
				if (isSingleSelected)
				{
					// The extension is compared to "HyperV" ignoring case.
					if (selected.SelectedRestorePointList[0].Extension.Equals("HyperV", StringComparison.InvariantCultureIgnoreCase))
					{
						isHyperV = true;
					}

					IList<RMComponentInfo> rmComponentInfo = selected.RMDataSource.GetComponentInfo(selected.SelectedRestorePointList[0].Extension);
					string[] restorePointComponentInfo = selected.SelectedRestorePointList[0].Components;
					if (rmComponentInfo != null && restorePointComponentInfo != null)
					{
						// For each component of the restore point, finds component infos with the
						// same exact name and scans their volumes. The flag checks at each level
						// stop every loop as soon as one cluster shared volume is found.
						foreach (var componentName in restorePointComponentInfo)
						{
							if (isClusterSharedVolume)
								break;
							foreach (RMComponentInfo tmpInfo in rmComponentInfo)
							{
								if (isClusterSharedVolume) break;
								if (componentName.Equals(tmpInfo.Name))
								{
									foreach (RMVolumeInfo volumeInfo in tmpInfo.VolumeInfo)
									{
										if (volumeInfo.IsClusterSharedVolume)
										{
											isClusterSharedVolume = true;
											break;
										}
									}
								}
							}
						}
					}
				}
			}

			bool supportsResync = false;
			// Resync support needs version info that reports it; a null version info counts as
			// unsupported and leads to the Windows 2008 R2 hint below.
			if (selected.RMDataSource.RmsVersionInfo != null && selected.RMDataSource.RmsVersionInfo.SupportsResync)
			{
				supportsResync = true;
			}

			// With a single selection, "unlocked" means its backup succeeded. With several, one
			// non-successful point makes the whole selection locked.
			if (isSingleSelected)
			{
				isAllUnlocked = selected.SelectedRestorePointList[0].BackupState == BackupState.Successful;
			}
			else if (isListSelected)
			{
				foreach (var selectedRestorePoint in selected.SelectedRestorePointList)
				{
					if (selectedRestorePoint.BackupState != BackupState.Successful)
					{
						isAllUnlocked = false;
						break;
					}
				}
			}

			// Unexpose shares the Expose flag and Resync follows FastRecovery, while Delete and
			// Keep are always visible.
			if (this.InterfaceSupportedActions != null)
			{
				this.btnExpose.Visible = this.InterfaceSupportedActions.Expose;
				this.btnRestore.Visible = this.InterfaceSupportedActions.Restore;
				this.btnResync.Visible = this.InterfaceSupportedActions.FastRecovery;
				this.btnUnexpose.Visible = this.InterfaceSupportedActions.Expose;
				this.btnUnimport.Visible = this.InterfaceSupportedActions.Unimport;
			}
			else
			{
				this.btnExpose.Visible = true;
				this.btnRestore.Visible = true;
				this.btnResync.Visible = true;
				this.btnUnexpose.Visible = true;
				this.btnUnimport.Visible = true;
			}
			this.btnDeleteRestorePoint.Visible = true;
			this.btnToggleKeepFlag.Visible = true;

			if (isListSelected
				 && isAllUnlocked
				 && !selected.SelectedRestorePointList[0].Exposed
				 && !selected.SelectedRestorePointList[0].Imported
				 )
			{
				bool containsClusterSharedVolume = false;
				IList<RMComponentInfo> rmComponentInfo = selected.RMDataSource.GetComponentInfo(selected.SelectedRestorePointList[0].Extension);
				if (rmComponentInfo != null)
				{
					foreach (RMComponentInfo tmpInfo in rmComponentInfo)
					{
						if (selected.SelectedRestorePointList[0].Components.Contains(tmpInfo.Name))
						{
							foreach (RMVolumeInfo volumeInfo in tmpInfo.VolumeInfo)
							{
								if (volumeInfo.IsClusterSharedVolume)
								{
									containsClusterSharedVolume = true;
									break;
								}
							}
							if (containsClusterSharedVolume)
							{
								break;
							}
						}
					}
				}
			}

			if (isExposed)
			{
				// An exposed point turns Expose into "Make Writable", or "Unmanage" when the host
				// reports a Linux OS.
				this.btnExpose.Caption = "Make Writable";
				if (selected.RMDataSource.RmsVersionInfo != null && isLinux)
				{
					this.btnExpose.Caption = "Unmanage";
				}
			}
			else
			{
				this.btnExpose.Caption = "Expose";
			}
			var unexposeEnabled = isExposed;
			// Unexpose needs an exposed point, and is turned off only when the server explicitly
			// reports SupportsUnexpose as false; a null value leaves it on.
			if (isExposed && selected != null
				&& selected.RMDataSource != null
				&& selected.RMDataSource.RmsVersionInfo != null
				)
			{
				if (selected.RMDataSource.RmsVersionInfo.SupportsUnexpose.HasValue)
				{
					if (!selected.RMDataSource.RmsVersionInfo.SupportsUnexpose.Value)
					{
						unexposeEnabled = false;
					}
				}
			}

			// The same SupportsUnexpose flag gates unimport by clearing isImported, which also
			// drops the imported-hint case from the resync chain below.
			if (isImported && selected != null
				&& selected.RMDataSource != null
				&& selected.RMDataSource.RmsVersionInfo != null
				)
			{
				if (selected.RMDataSource.RmsVersionInfo.SupportsUnexpose.HasValue)
				{
					if (!selected.RMDataSource.RmsVersionInfo.SupportsUnexpose.Value)
					{
						isImported = false;
					}
				}
			}

			this.btnUnexpose.Enabled = unexposeEnabled && isSingleSelected;
			// Restore is blocked for a point that is exposed on a Linux host.
			this.btnRestore.Enabled = isAllUnlocked && isSingleSelected && !(isExposed && isLinux);
			this.btnExpose.Enabled = isAllUnlocked && isSingleSelected;
			this.btnUnimport.Enabled = isImported && isSingleSelected;


			// Resync starts disabled. The chain picks the first reason that applies, in this
			// order: Hyper-V, no server support, cluster shared volume, imported, transported. For
			// example, a Hyper-V point on a server without resync support shows only the Hyper-V
			// hint. The button is enabled only when no reason applies and exactly one successful
			// point is selected.
			this.btnResync.Enabled = false;

			if (isHyperV)
			{
				this.btnResync.Hint = "Resync data to recovery point.\r\nNot available for Hyper-V.";
			}
			else if (!supportsResync)
			{
				this.btnResync.Hint = "Resync data to recovery point.\r\nOnly available on Windows 2008 R2 and later.";
			}
			else if (isClusterSharedVolume)
			{
				this.btnResync.Hint = "Resync data to recovery point.\r\nNot available for restore points containing Cluster Shared Volumes.";
			}
			else if (isImported)
			{
				this.btnResync.Hint = "Resync data to recovery point.\r\nNot available for imported restore points";
			}
			else if (isTransported)
			{
				this.btnResync.Hint = "Resync data to recovery point.\r\nNot available for transported restore points.";
			}
			else if (isAllUnlocked && isSingleSelected)
			{
				this.btnResync.Enabled = true;
				this.btnResync.Hint = "Resync data to recovery point.";
			}
			else
			{
				this.btnResync.Hint = "Resync data to recovery point.";
			}

			this.btnDeleteRestorePoint.Enabled = isListSelected;

			if (isListSelected)
			{
				var restorePoint = selected.SelectedRestorePointList[0];
				var hasNonSystemDB = false;
				var allowsResync = true;
				// Each component of a single selected point is checked with IsSystemDatabase
				// against the backup set. With one system and one non-system component,
				// hasNonSystemDB becomes true and allowsResync false, so restore keeps its earlier
				// state while resync is disabled.
				if (isSingleSelected && restorePoint.Components != null)
				{
					foreach (var c in restorePoint.Components)
					{
						var isCurrentSystemDB = RestoreSnapshotControl.IsSystemDatabase(selected.SelectedBackupSet, c);
						if (!isCurrentSystemDB)
						{
							hasNonSystemDB = true;
						}
						else
						{
							allowsResync = false;
						}
					}

					//if all of the databases are system, lock the restore button
					if (!hasNonSystemDB)
					{
						this.btnRestore.Enabled = false;
					}

					//if any of the databases are system, lock the resync button and change hint
					if (!allowsResync)
					{
						// This overrides whatever the resync chain above decided, including its
						// hint.
						this.btnResync.Enabled = false;
						this.btnResync.Hint = "Resync data to recovery point.\r\nNot available for restore points containing SQL system databases.";
					}
				}
			}

			// Below API version 3 the button is hidden. Nothing in this class sets it visible
			// again, so it stays hidden for this group instance. A null version info falls through
			// to the selection checks.
			if (selected.RMDataSource.RmsVersionInfo != null &&
				selected.RMDataSource.RmsVersionInfo.ApiVersion < 3)
			{
				this.btnNotes.Visible = false;
			}
			else if (isListSelected && isSingleSelected)
			{
				this.btnNotes.Enabled = true;
				// Whitespace-only or null notes count as empty, giving "Add Notes".
				this.btnNotes.Caption = string.IsNullOrWhiteSpace(selected.SelectedRestorePointList[0].Notes)
					? "Add Notes"
					: "Edit Notes";
			}
			else
			{
				this.btnNotes.Enabled = false;
			}

			// Keep is enabled for any non-empty selection in which every point's backup succeeded;
			// the caption is then refreshed to match the Keep flags.
			this.btnToggleKeepFlag.Enabled = isAllUnlocked;
			UpdateKeepButtonText();

			// The whole group is hidden when nothing is selected, so its disabled buttons are
			// never shown empty.
			if (isListSelected)
			{
				this.restorePointNavBarGroup.Visible = true;
			}
			else
			{ this.restorePointNavBarGroup.Visible = false; }
		}

		public event EventHandler SelectedObjectModified;
		protected void OnSelectedObjectModified()
		{
			// Copying the delegate to a local before the null check means an unsubscribe between
			// the check and the call cannot lead to invoking null.
			EventHandler handler = SelectedObjectModified;
			if (handler != null)
			{
				handler(this, new EventArgs());
			}
		}

		public event EventHandler ComponentsModified;
		protected void OnComponentsModified()
		{
			// Raised only by the restore and resync handlers, after their dialogs close.
			if (ComponentsModified != null)
			{
				ComponentsModified(this, new EventArgs());
			}
		}
		#endregion
	}
}
