/*
 * Shows backup jobs and tasks from a global data source in a grid, filtered by a queue choice and
 * a state choice made in the side navigation bar; each choice is stored as a boolean in its nav
 * item's Tag. Data reaches the grid along one path: the data source's change event, the nav item
 * clicks, a forced refresh and setting Active to true all call UpdateFilterAndShowData. That
 * method pulls the lists, filters them and merges the result into filteredList under dataLock;
 * UpdateView then rebinds the grid on the UI thread. Progress, state and backup set name are
 * unbound columns computed per row. SetRmDataSurce must be called before any of these paths run,
 * since they read DataSource.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraNavBar;
using ReplayManagerAPI;
using ReplayManagerExplorer.Extensions.Common;
using ReplayManagerExplorer.Properties;
using ReplayManagerExplorer.Util;
using Galnoren.Common.Logging;
using DevExpress.XtraTab;

namespace ReplayManagerExplorer.UI.Controls
{
    //RPM-802: needed a control with list of all backups + all queue items in progress + completed but keep track of backups too
	public partial class JobQueueListControl : UserControl, IRMDataSourceCapable
	{


        /// <summary>
        /// Backing field for Active.
        /// </summary>
        bool active;
        /// <summary>
        /// Snapshot of the grid layout taken on the first Load, restored by Ctrl+double-click.
        /// </summary>
        private MemoryStream defaultLayoutStream;
        /// <summary>
        /// Set once the user moves or resizes a column, which stops UpdateView from auto-fitting
        /// columns until the layout is reset.
        /// </summary>
        private bool layoutChangedByUser;

		public JobQueueListControl()
		{
			InitializeComponent();
            pnlDataLoading.Text = "The data is loading...";
		}

		public IRMGlobalDataSource RMDataSource
		{
			get { return DataSource; }
		}

        /// <summary>
        /// Each call adds another AsyncListChanged handler, so calling it twice makes every change
        /// refresh the list twice.
        /// </summary>
        public void SetRmDataSurce(IRMGlobalDataSource ds)
        {
            DataSource = ds;
            DataSource.AsyncListChanged += DataSource_AsyncListChanged;
        }
		IRMGlobalDataSource DataSource { get; set; }

		//set this to true in the items panel so that we know we are in a "visible" tab
		public bool Active
		{
			get { return active; }
			set {
				active = value;

				// Assigning true rebuilds the list and false empties the grid, even when the value
				// is unchanged.
				if (active)
					StartControl();
				else 
					StopControl();
			}
		}

	    /// <summary>
	    /// UpdateView marshals itself onto the grid's thread, so this handler works whichever
	    /// thread raises the event.
	    /// </summary>
	    void DataSource_AsyncListChanged(object sender, EventArgs e)
	    {			
            UpdateFilterAndShowData();
		}


       

        /// <summary>
        /// Only a boxed true counts as selected; a null or non-bool Tag, as navBarItemAllStates
        /// starts with, reads as false.
        /// </summary>
        private static bool CheckNavBarItemTag(NavBarItem bar)
        {
            return bar.Tag is bool && (bool)bar.Tag;
        }

	    /// <summary>
	    /// Returns without changing the grid while the server is unavailable, which leaves the
	    /// loading panel showing until the first successful pass hides it.
	    /// </summary>
	    private void UpdateFilterAndShowData()
	    {
	        if (!DataSource.IsServerAvailable)
	            return;

            SetLoadingPanelVisibility(false);

	        // split into where stuff is pulled from
	        List<AsyncProcess> toBeFiltered;
	        // The else branch covers both "Show All" and the case where no queue item is marked;
	        // Union drops items that compare equal.
	        if (CheckNavBarItemTag(navBarItemShowTasks))
	        {
	            toBeFiltered = DataSource.GetAllAsyncTasks(false).ToList();
	        }
	        else if (CheckNavBarItemTag(navBarItemShowBackupJobs))
	        {
                toBeFiltered = DataSource.GetAllAsyncBackupJobs(false).ToList();
	        }
	        else
	        {
                toBeFiltered = DataSource.GetAllAsyncBackupJobs(false).Union(DataSource.GetAllAsyncTasks(false)).ToList();
	        }
	        
	        // end where items come from

	        // split into where items are filtered

	        // remove display of tasks depending on filters
	        if (CheckNavBarItemTag(navBarItemCompleted))
	        {
	            toBeFiltered.RemoveAll(ap => ap.IsComplete == false);
	        }

            if (CheckNavBarItemTag(navBarItemFailed))
	        {
	            toBeFiltered.RemoveAll(ap => ap.IsFailed == false);
	        }

            if (CheckNavBarItemTag(navBarItemInProgress))
	        {
	            toBeFiltered.RemoveAll(ap => ap.IsComplete == true);
	        }

            if (CheckNavBarItemTag(navBarItemSuccessfull))
	        {
                toBeFiltered.RemoveAll(ap => ap.IsComplete == false || ap.IsFailed == true);
	        }

            // done filtering, fill dictionary;
		    var dict = new Dictionary<ulong, AsyncProcess>();
		    foreach (var ap in toBeFiltered)
		    {
		        dict[ap.AsyncID] = ap;
		    }

            // Differences are computed under the upgradeable read lock and the write lock is held
            // only while mutating; for example, current keys {1,2,3} and new keys {2,3,4} with 3
            // changed give delete 1, add 4 and update 3.
            using (dataLock.UpgradableReadLock())
            {
                var itemsToDelete = filteredList.Keys.Except(dict.Keys).ToList();
                var itemsToAdd = dict.Keys.Except(filteredList.Keys).ToList();
                var intersecting = filteredList.Keys.Intersect(dict.Keys).ToList();
                var itemsToUpdate = new List<ulong>();

                foreach (var item in intersecting)
                {
                    if (!filteredList[item].Equals(dict[item]))
                    {
                        itemsToUpdate.Add(item);
                    }
                }

                using (dataLock.WriteLock())
                {
                    foreach (var item in itemsToDelete)
                    {
                        filteredList.Remove(item);
                    }

                    foreach (var item in itemsToAdd)
                    {
                        filteredList[item] = dict[item];
                    }

                    foreach (var item in itemsToUpdate)
                    {
                        filteredList[item] = dict[item];
                    }
                }
            }
           
	        UpdateView();
	    }


        /// <summary>
        /// Sorted by AsyncID, so rebinding from Values lists rows in ascending ID order; it is
        /// shared between threads and guarded by dataLock.
        /// </summary>
        SortedDictionary<ulong, AsyncProcess> filteredList = new SortedDictionary<ulong, AsyncProcess>();
        ReaderWriterLockSlim dataLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);


	    /// <summary>
	    /// Rebinds the grid from filteredList and puts focus back on the previously focused
	    /// process, found by its AsyncID.
	    /// </summary>
	    private void UpdateView()
	    {
            if (gridAsyncProcesses.InvokeRequired)
            {
                gridAsyncProcesses.Invoke(new Action(UpdateView));
                return;
            }
            if (filteredList == null)
            {
                using (dataLock.WriteLock())
                {
                    if (filteredList == null)
                        filteredList = new SortedDictionary<ulong, AsyncProcess>();
                }
            }

            using (dataLock.ReadLock())
            {
                var selected = gridView1.GetRow(gridView1.FocusedRowHandle) as AsyncProcess;
                // The grid gets a new list copy rather than the dictionary itself, so later merges
                // do not change the bound collection.
                gridAsyncProcesses.DataSource = filteredList.Values.ToList();
                gridAsyncProcesses.RefreshDataSource();
                if (selected != null)
                {
                    int index = gridView1.LocateByValue("AsyncID", selected.AsyncID);
                    // LocateByValue returns Int32.MinValue when the process is no longer in the
                    // list, and focus is then left where the grid puts it.
                    if (index != Int32.MinValue)
                    {
                        gridView1.FocusedRowHandle = index;
                    }
                }
            }

            // Columns are auto-fitted only while the user has not rearranged them.
            if (layoutChangedByUser == false)
		        this.gridView1.BestFitColumns();
	    }




        void StartControl()
	    {	
            UpdateFilterAndShowData();
	    }

		/// <summary>
		/// Empties the grid while the control is inactive; the next Active = true repopulates it
		/// from the data source.
		/// </summary>
		void StopControl()
		{
            using (dataLock.WriteLock())
            {
                this.filteredList.Clear();
            }
		    UpdateView();
		}

		/// <summary>
		/// Asks the data source to reload everything, then reapplies the current filters to the
		/// result.
		/// </summary>
		void navBarItemRefresh_LinkPressed(object sender, NavBarLinkEventArgs e)
		{
		    DataSource.ForceUpdateAsyncAll();
            UpdateFilterAndShowData();
		}

        /// <summary>
        /// Acts like a radio group: all three queue items are cleared, then only the pressed one
        /// gets the true Tag and check image. If the sender is not a NavBarItem, none is marked and
        /// both queues are shown.
        /// </summary>
        void queueNavBarItems_LinkPressed(object sender, NavBarLinkEventArgs e)
        {
            navBarItemShowBackupJobs.Tag = false;
            navBarItemAllQueues.Tag = false;
            navBarItemShowTasks.Tag = false;
            navBarItemShowTasks.SmallImage = null;
            navBarItemAllQueues.SmallImage = null;
            navBarItemShowBackupJobs.SmallImage = null;
            var con = sender as NavBarItem;
            if (con != null)
            {
                con.Tag = true;
                con.SmallImage = Properties.Resources.check;
            }
            UpdateFilterAndShowData();
        }

        /// <summary>
        /// Same radio behaviour for the state group, marshalled onto the grid's thread first.
        /// </summary>
        void stateNavBarItems_LinkPressed(object sender, NavBarLinkEventArgs e)
        {
            //not on creating window thread - this causes exception either on main thread or in constructor
            if (gridAsyncProcesses.InvokeRequired)
            {
                gridAsyncProcesses.Invoke(new Action(() => { stateNavBarItems_LinkPressed(sender, e); }));
                return;
            }
            navBarItemAllStates.Tag = false;
            navBarItemSuccessfull.Tag = false;
            navBarItemInProgress.Tag = false;
            navBarItemFailed.Tag = false;
            navBarItemCompleted.Tag = false;
            navBarItemAllStates.SmallImage = null;
            navBarItemSuccessfull.SmallImage = null;
            navBarItemInProgress.SmallImage = null;
            navBarItemFailed.SmallImage = null;
            navBarItemCompleted.SmallImage = null;
            var con = sender as NavBarItem;
            if (con != null)
            {
                con.Tag = true;
                con.SmallImage = Properties.Resources.check;
            }
            UpdateFilterAndShowData();
        }

        private void gridView1_ColumnPositionChanged(object sender, EventArgs e)
        {
            layoutChangedByUser = true;
        }

        private void gridView1_ColumnWidthChanged(object sender, ColumnEventArgs e)
        {
            layoutChangedByUser = true;
        }

        /// <summary>
        /// Saved only once; ForceInitialize makes the grid build its columns so the snapshot holds
        /// the designer layout.
        /// </summary>
        private void JobQueueListControl_Load(object sender, EventArgs e)
        {
            if (defaultLayoutStream == null)
            {
                defaultLayoutStream = new MemoryStream();
                this.gridAsyncProcesses.ForceInitialize();
                gridView1.SaveLayoutToStream(defaultLayoutStream);
            }
        }
        
        private void gridAsyncProcesses_DoubleClick(object sender, EventArgs e)
        {
            if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
            {
                // Rewound because the earlier save or restore left the stream position at its end.
                defaultLayoutStream.Position = 0;
                gridView1.RestoreLayoutFromStream(defaultLayoutStream);
                this.layoutChangedByUser = false;

                UpdateView();
            }
        }

        /// <summary>
        /// Closes the column customization window when focus leaves the control.
        /// </summary>
        private void JobQueueListControl_Leave(object sender, EventArgs e)
        {
            this.gridView1.HideCustomization();
        }

        /// <summary>
        /// Runs on both Move and Resize; the loading panel is sized to the grid view area minus its
        /// own offset, e.g. a view 659 wide with the panel at Left 14 gives a width of 645.
        /// </summary>
        private void gridAsyncProcesses_Move(object sender, EventArgs e)
        {
            if (this.pnlDataLoading.InvokeRequired)
            {
                this.pnlDataLoading.Invoke(new Action(() => { gridAsyncProcesses_Move(sender, e); }));
                return;
            }
            var viewInfo = this.gridView1.GetViewInfo() as DevExpress.XtraGrid.Views.Grid.ViewInfo.GridViewInfo;
            var viewRect = viewInfo.ViewRects.View.ViewRect;

            this.pnlDataLoading.Width = viewRect.Width - pnlDataLoading.Left;
            this.pnlDataLoading.Height = viewRect.Height - pnlDataLoading.Top;
        }

        /// <summary>
        /// Active is switched with Visible so the spinner runs only while the panel is shown.
        /// </summary>
        protected void SetLoadingPanelVisibility(bool visible)
        {
            if (this.pnlDataLoading.InvokeRequired)
            {
                this.pnlDataLoading.Invoke(new Action(() => { SetLoadingPanelVisibility(visible); }));
                return;
            }
            this.pnlDataLoading.Visible = visible;
            this.pnlDataLoading.Active = visible;
        }
        private void updateDetails(AsyncProcess proc)
        {
            xtraTaskDetails1.LoadQueuedItemDetails(proc);
        }

        /// <summary>
        /// Details and messages are cleared first, so negative handles such as no focused row leave
        /// them empty.
        /// </summary>
        private void gridView1_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            xtraTaskDetails1.ClearAllItems();
            jobMessages.Text = string.Empty;
            if (e.FocusedRowHandle >= 0)
            {
                var view = (GridView)sender;
                if (view != null && view.GetRow(e.FocusedRowHandle) != null)
                {
                    updateDetails((AsyncProcess)view.GetRow(e.FocusedRowHandle));
                }
            }
        }

        /// <summary>
        /// Supplies the unbound cells: progress as "current / total", e.g. "3 / 10"; state as
        /// "Failed" or "Successful" when complete and a single space otherwise; and the backup set
        /// name looked up by extension and ID, left empty when no set matches. Exceptions are
        /// logged and not rethrown.
        /// </summary>
        private void gridView1_CustomUnboundColumnData(object sender, CustomColumnDataEventArgs e)
        {
            try
            {
                if (gridAsyncProcesses.InvokeRequired)
                {
                    gridAsyncProcesses.Invoke(new Action(() => { gridView1_CustomUnboundColumnData(sender, e); }));
                    return;
                }

                var ap = e.Value as AsyncProcess ?? e.Row as AsyncProcess;
                if (ap == null)
                    return;

                if (e.Column == colProgress)
                {
                    e.Value = String.Format("{0} / {1}", ap.CurrentStep, ap.TotalSteps);
                }
                else if (e.Column == colCompletionState)
                {
                    e.Value = ap.IsComplete ? ap.IsFailed ? "Failed" : "Successful" : " ";
                }
                else if (ap.BackupSetId.HasValue)
                {
                    if (e.Column == colBackupSetName)
                    {
                        var bs = RMDataSource.GetBackupSets(ap.Extension).Where(ps => ps.BackupSetID == ap.BackupSetId).FirstOrDefault();
                        if (bs != null)
                        {
                            e.Value = bs.BackupSubject;
                        }
                    }
                }

                // Each time a cell of the focused row is computed, the details panel is reloaded
                // from that row.
                if (ReferenceEquals(ap, gridView1.GetFocusedRow()))
                    updateDetails(ap);
            }
            catch (Exception e2)
            {
                Logger.WriteLog("Unknown exception: {0}", e2.Message);
            }

        }
	}
}
