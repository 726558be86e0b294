/*
 * Shows backup sets and their restore points in a two-level tree and, for the focused node, a
 * details panel plus an on-demand text report. An IRMGlobalDataSource set through SetRmDataSurce
 * supplies the data: GetBackupSetsList fetches every set and restore point, and LoadTreeData
 * rebuilds the tree and restores focus by key. Focus changes and tab switches call ShowReportFile,
 * which caches one formatted report per snapshot for about a minute in the currentReportShown,
 * lastReportText and currentReportTime fields. Reloads come from setting Active to true, from
 * data-source change events while Active is true, and from new .txt files seen by the watcher;
 * work started from other threads is moved onto the UI thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using ReplayManagerAPI.Extension;
using ReplayManagerAPI;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using System.Diagnostics;
using System.IO;
using Galnoren.Common.Logging;
using System.Drawing;
using System.ServiceModel;
using System.Threading;
using ReplayManagerExplorer.Data;
using ReplayManagerExplorer.Extensions.Common;

namespace ReplayManagerExplorer.UI
{
    public partial class ReportsManagerControl: UserControl, IRMDataSourceCapable
    {
        // Report control local messages
        #region

        // Report attributes
        protected Guid currentReportShown = Guid.Empty;
        /// <summary>
        /// Formatted text of the last report shown; it is reused when the same snapshot is
        /// requested again within a minute.
        /// </summary>
        protected string lastReportText = "";
        /// <summary>
        /// When the cached report was stored. It starts at the default value and ClearReportCache
        /// sets it to DateTime.MinValue, so the next age check always clears the cache.
        /// </summary>
        private DateTime currentReportTime;
        /// <summary>
        /// Backs Active; data-source change events refresh the tree only while this is true.
        /// </summary>
        private bool reportControlActive = false;

        // Indexes of lock icon to be displayed on details tree
        protected Dictionary<int, int> lockIndex = new Dictionary<int, int>();

        #endregion

        //Configuration attributes
        IList<RMBackupSet> backupSets = new List<RMBackupSet>();
        /// <summary>
        /// GetBackupSetsList replaces both lists wholesale, and LoadTreeData reads them to rebuild
        /// the tree.
        /// </summary>
        IList<RMRestorePoint> restorePoints = new List<RMRestorePoint>();

        //Constructors
        public ReportsManagerControl()
        {
            InitializeComponent();

            //////////////////////////////////////////////////
            //
            // We need to put this here because we cannot set these
            // properties in the Form designer or the environment
            // exceptions out.
            //
            // The environment tries to gerenerate a string that 
            // can be parsed and converted into a Generic when it
            // is processing the Interface designer, and it always
            // fails. We have to set these variables in code.
            //
            //////////////////////////////////////////////////

            // Deselect node
            foreach (TreeListNode node in reportSetsTreeList.Selection)
            {
                node.Selected = false;
            }

            // Select last node
            if (reportSetsTreeList.Nodes.Count > 0)
            {
                // The last root node gets focus but is left unselected, so focus alone decides
                // what FocusedNodeChanged shows.
                reportSetsTreeList.Nodes.LastNode.Selected = false;
                reportSetsTreeList.FocusedNode = reportSetsTreeList.Nodes.LastNode;
            }

            //////////////////////////////////////////////////

            // Define locking icons indexes
            lockIndex[8] = 14;
            lockIndex[9] = 15;
            lockIndex[10] = 16;
            lockIndex[11] = 17;
            // Keys follow the image list names: gear (8), gear_error (9), gear_ok (10),
            // gear_warning (11) and gear_new (13) map to lock, lock_error, lock_ok, lock_warning
            // and lock_new (14 to 18). Index 12 (gears) has no entry and is drawn unchanged.
            lockIndex.Add(13, 18);
        }

        /// <summary>
        /// Drives the lower panel from the focused node. Level 0 is a backup set; any deeper level
        /// is a restore point whose parent node gives its backup set.
        /// </summary>
        private void reportSetsTreeList_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            //Clear data if selected node is null

            if (e.Node == null)
            {
                // With no focused node, as after the tree is emptied, the details panel is hidden
                // and the report is blanked.
                restorePointDetails1.Visible = false;
                reportText.Text = "";
                return;
            }

            try
            {
                restorePointDetails1.Visible = true;

                if (e.Node.Level == 0)
                {                  
                    //
                    // Backup Set node selected
                    //

                    //Show backup set details for selected node
                    RMBackupSet bs = BackupSetRestorePointTreeItem.GetBackupSet(e.Node);
                    this.UpdateRestorePointDetailsFormatter(bs?.Extension);
                    restorePointDetails1.LoadBackupSetDetails(bs);

                    //Hide report tab
                    reportText.Text = "";
                    reportsDetailsTabPage.Image = null;
                    // Given a null restore point, ShowReportFile only blanks the report text.
                    ShowReportFile(null);
                }
                else
                {
                    //
                    // Restore Point node selected
                    //

                    //Get parent and current restore point
                    RMBackupSet bs;
                    RMRestorePoint rp;

                    bs = BackupSetRestorePointTreeItem.GetBackupSet(e.Node.ParentNode);
                    rp = BackupSetRestorePointTreeItem.GetRestorePoint(e.Node);

                    List<RMRestorePoint> rps = new List<RMRestorePoint>();
                    rps.Add(rp);

                    this.UpdateRestorePointDetailsFormatter(bs?.Extension);

                    if(rp != null)
                    {
                        // The Details tab shows a warning icon for any license type other than
                        // FULL.
                        this.reportsDetailsTabPage.Image = (rp.LicenseType != RMRestorePoint.LicenseTypeEnum.FULL) ? Properties.Resources.warning : null;
                    } else
                    {
                        this.reportsDetailsTabPage.Image = null;
                    }

                    // The report is fetched here only when the Details tab is already selected;
                    // otherwise reportsTabControl_SelectedPageChanged loads it once that tab is
                    // opened.
                    restorePointDetails1.LoadRestorePointDetails(bs, rps);

                   // This is taken care of in "reportsTabControl_SelectedPageChanged"
                    if (reportsTabControl.SelectedTabPage == reportsDetailsTabPage)
                    {
                        //Show report tab
                        this.ShowReportFile(rp);
                    }                     
                }
            }        
            catch (Exception ex)
            {
                // Any failure while filling the panel is logged and swallowed, so focus handling
                // keeps working.
                Logger.WriteLog("Ignoring exception: Msg: {0}\n\tStack trace: {1}", ex.Message, ex.StackTrace);
            }       
        }

        /// <summary>
        /// The formatter is set to null when the extension name is empty or has no plugin
        /// interface, so the previous node's formatter does not stay on the details panel.
        /// </summary>
        private void UpdateRestorePointDetailsFormatter(string exName)
        {
             bool done = false;
            
              if (!string.IsNullOrEmpty(exName))
              {
                 ExplorerPluginInterfaceSet iface = RMDataSource.GetExplorerPluginInterface(exName);

                 if (iface != null)
                 {
                   this.restorePointDetails1.InterfaceComponentInfo = iface.InterfaceComponentInfo;
                   done = true;                   
                 }
             }

             if (!done)
             {
                this.restorePointDetails1.InterfaceComponentInfo = null;
             }
        }

        /// <summary>
        /// The watcher's SynchronizingObject is the tree list, so this handler runs on the UI
        /// thread. Each new .txt file reloads the whole tree.
        /// </summary>
        private void reportWatcher_Created(object sender, FileSystemEventArgs e)
        {
            //Refresh reports list
            GetBackupSetsList();
        }

        /// <summary>
        /// BeginUpdate and EndUpdate around Clear make the tree repaint once. The details panel is
        /// hidden to match the empty tree.
        /// </summary>
        private void ClearReportControl()
        {
            reportSetsTreeList.BeginUpdate();
            reportSetsTreeList.Nodes.Clear();
            reportSetsTreeList.EndUpdate();
            restorePointDetails1.Visible = false;
        }

        private void GetBackupSetsList()
        {
            // Without a server host name nothing is fetched and the current tree is left as it is.
            if(string.IsNullOrEmpty(RMDataSource.ServerHostName))
            {
                return;
            }

            // A call from another thread, such as a data-source event, re-runs this method on the
            // tree list's thread through a blocking Invoke.
            if (reportSetsTreeList.InvokeRequired)
            {
                UpdateDelegate d = new UpdateDelegate(GetBackupSetsList);
                reportSetsTreeList.Invoke(d);
                return;
            }

            this.backupSets = RMDataSource.GetAllBackupSets(); 
            this.restorePoints = RMDataSource.GetAllRestorePoints();

            LoadTreeData();
        }

        private delegate void UpdateDelegate();      

        private void LoadTreeData()
        {
            // The lock lets only one rebuild at a time run against the node collection. Focus is
            // captured first because LoadDataIntoTree recreates the nodes.
            lock (reportSetsTreeList.Nodes)
            {
                TreeListNode currentFocusedNode = reportSetsTreeList.FocusedNode;

                BackupSetRestorePointTreeItem.LoadDataIntoTree(reportSetsTreeList, backupSets, 
                    restorePoints, true);

                //Sort and autosize
                reportSetsTreeList.BeginSort();
                // Extension is sorted ascending and creation time descending, so the newest
                // entries come first.
                columnExtension.SortOrder = SortOrder.Ascending;
                columnTime.SortOrder = SortOrder.Descending;
                reportSetsTreeList.EndSort();

                //
                // Determine which item to set as focused
                //

                TreeListNode focusedNode = null;

                // If something was focused, there are places we can look for it.. 
                // (The nodes are recreated, so focus doesn't stick in the tree).
                if (currentFocusedNode != null)
                {
                    RMBackupSet bset = BackupSetRestorePointTreeItem.GetBackupSet(currentFocusedNode);
                    RMRestorePoint rp = BackupSetRestorePointTreeItem.GetRestorePoint(currentFocusedNode);
                    // A restore point node is looked up only by its SnapshotSetID, and a backup
                    // set node by its BackupSetID. If the restore point is gone, focus does not
                    // fall back to its backup set; it goes to the first node below.
                    if (rp != null)
                    {
                        focusedNode = reportSetsTreeList.FindNodeByKeyID(rp.SnapshotSetID);
                    }
                    else if (bset != null)
                    {
                        focusedNode = reportSetsTreeList.FindNodeByKeyID(bset.BackupSetID);
                    }
                    else
                    {
                        focusedNode = null;
                    }
                }
      

                // Example: focus was on a restore point that the refresh removed, so
                // FindNodeByKeyID finds nothing and focus moves to the first root node. An empty
                // tree is given a null focus.
                if (focusedNode == null)
                {
                    if (reportSetsTreeList.Nodes.Count > 0)
                    {
                        reportSetsTreeList.SetFocusedNode(reportSetsTreeList.Nodes.FirstNode);
                    }
                    else
                    {
                        reportSetsTreeList.SetFocusedNode(null);
                    }
                }
                else
                {
                    reportSetsTreeList.SetFocusedNode(focusedNode);
                }
            }
        }

        /// <summary>
        /// Overload with no wait handle, used by the focus and tab handlers on the UI thread.
        /// </summary>
        private void ShowReportFile(RMRestorePoint backup)
        {
            ShowReportFile(backup, null);
        }

        /// <summary>
        /// Formats and shows one restore point's report, reusing the cached text when the same
        /// snapshot was shown less than a minute ago. If are is given, it is signalled in finally
        /// on every path, including the early return and failures, so a waiting thread is released.
        /// </summary>
        private void ShowReportFile(RMRestorePoint backup, AutoResetEvent are)
        {
            try
            {
                if (backup == null || string.IsNullOrEmpty(RMDataSource.ServerHostName))
                {
                    this.reportText.Text = "";
                    return;
                }

                // The current cache is stale; clear it
                if ((DateTime.Now - this.currentReportTime).TotalMinutes > 1)
                {
                    // Example: a report stored at 10:00:00 and requested again at 10:00:40 is
                    // served from the cache. At 10:01:30 its age is 1.5 minutes, so the cache is
                    // cleared and the report is fetched again.
                    ClearReportCache();
                }

                // Check for already available report in cache
                if (!this.currentReportShown.Equals(backup.SnapshotSetID))
                {
                    // Load report contents from file
                    string text = backup.GetReportText(RMDataSource.ServerHostName);

                    StringBuilder builder = new StringBuilder();

                    using (StringReader reader = new StringReader(text))
                    {
                        for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
                        {
                            // Each line is split on '|'. With three or more fields, the first and
                            // third are joined by a tab, so "10:01|INFO|Started" becomes
                            // "10:01\tStarted". A line with no '|', including an empty one, is
                            // kept as it is. A line with exactly one '|' gives two fields and is
                            // dropped.
                            string[] parts = line.Split('|');
                            if (parts.Length > 2)
                            {
                                builder.AppendFormat("{0}\t{1}\r\n", parts[0], parts[2]);
                            }
                            else if (parts.Length == 1)
                            {
                                builder.AppendLine(parts[0]);
                            }
                        }
                        // A blank line is appended after the last report line.
                        builder.AppendLine();
                    }

                    // The cache is written only here, keyed by snapshot ID; the else branch
                    // redisplays lastReportText without fetching.
                    SetReportText(backup.SnapshotSetID, builder.ToString());
                }
                else
                {
                    // Copy the text to the window
                    this.reportText.Text = this.lastReportText;
                }
            }
            catch (Exception e)
            {
                // On failure the exception text itself is shown in the report area, and the cache
                // is cleared so the next request fetches the report again.
                this.reportText.Text = e.ToString();
                Logger.WriteLog("Exception caught: {0}", e.Message);

                // Best to clear the entire report cache if any exception occurs.
                ClearReportCache();
            }
            finally
            {
                if (are != null)
                {
                    are.Set();
                }
            }
        }

        /// <summary>
        /// Moves to the reportText thread when needed, then stores the text, ID and time together
        /// so the cache entry matches what is on screen.
        /// </summary>
        private void SetReportText(Guid snapshotSetID, string report)
        {
            try
            {
                // Accessing from a non-ui thread, bounce to the ui thread to ensure
                // the coherence of the cache
                if (this.reportText.InvokeRequired)
                {
                    // Invoke blocks until the recursive call finishes on the UI thread, where
                    // InvokeRequired is false and the cache is written.
                    this.reportText.Invoke(new Action(delegate ()
                    {
                        this.SetReportText(snapshotSetID, report);
                    }));
                    return;
                }

                // Save the cache
                this.lastReportText = report;

                // Update the text area
                this.reportText.Text = this.lastReportText;
                // The ID and time are recorded only after the text is displayed; if setting the
                // text throws, the catch clears the cache instead.
                this.currentReportShown = snapshotSetID;
                this.currentReportTime = DateTime.Now;
            }
            catch (Exception e)
            {
                Logger.WriteLog("Exception caught: {0}", e.Message);
                ClearReportCache();
            }
        }

        /// <summary>
        /// Resetting the ID to Guid.Empty makes the next ShowReportFile fetch again, and MinValue
        /// makes the next age check exceed one minute.
        /// </summary>
        private void ClearReportCache()
        {
            this.currentReportShown = Guid.Empty;
            this.lastReportText = string.Empty;
            this.currentReportTime = DateTime.MinValue;
        }

        /// <summary>
        /// Loads the report when the Details tab becomes selected while a restore point (level
        /// above 0) is focused. When there is no focused node, the lifted comparison with null is
        /// false, so nothing is loaded.
        /// </summary>
        private void reportsTabControl_SelectedPageChanged(object sender, DevExpress.XtraTab.TabPageChangedEventArgs e)
        {
            RMBackupSet backupSet;
            RMRestorePoint restorePoint;

            // if a node is on focus and is not a root node (backupset)
            if(reportSetsTreeList.FocusedNode?.Level > 0 )
            {
               if(this.reportsTabControl.SelectedTabPage == this.reportsDetailsTabPage)
               {
                    backupSet = BackupSetRestorePointTreeItem.GetBackupSet(reportSetsTreeList.FocusedNode);
                    restorePoint = BackupSetRestorePointTreeItem.GetRestorePoint(reportSetsTreeList.FocusedNode);

                    if (restorePoint != null)
                    {
                        ShowReportFile(restorePoint);
                    }
               }
            }
        }

        public IRMGlobalDataSource RMDataSource { get; private set; }

        /// <summary>
        /// Moves both change subscriptions from the previous data source to ds, so only one source
        /// drives refreshes. ds must not be null, since subscribing to it would throw.
        /// </summary>
        public void SetRmDataSurce(IRMGlobalDataSource ds)
        {
            if (this.RMDataSource != null)
            {
                this.RMDataSource.ExtensionBackupSetsChanged -= this.RMDataSource_BackupSetsOrRestorePointsChanged;
                this.RMDataSource.ExtensionRestorePointsChanged -= this.RMDataSource_BackupSetsOrRestorePointsChanged;
            }

            this.RMDataSource = ds;
            this.RMDataSource.ExtensionBackupSetsChanged += this.RMDataSource_BackupSetsOrRestorePointsChanged;
            this.RMDataSource.ExtensionRestorePointsChanged += RMDataSource_BackupSetsOrRestorePointsChanged;
        }

        /// <summary>
        /// Both the backup-set and restore-point change events land here. While inactive they are
        /// ignored, and the next Active = true reloads everything.
        /// </summary>
        private void RMDataSource_BackupSetsOrRestorePointsChanged(object sender, ExtensionDataEventArgs e)
        {
            // Restore points just added need to be downloaded/parsed from file
            if(this.Active)
            {
                this.GetBackupSetsList();
            }
        }

        public bool Active
        {
            get
            {
                return this.reportControlActive;
            }
            set
            {
                // Setting true always reloads from the data source, even when already active;
                // setting false empties the tree and hides the details.
                this.reportControlActive = value;

                if (this.reportControlActive)
                {
                    GetBackupSetsList();
                }
                else
                {
                    ClearReportControl();
                }
            }
        }

        /// <summary>
        /// Centres one image of the list inside baseRect using integer division. For example, a
        /// 16-pixel icon in a 20-pixel-wide rectangle at X 100 is drawn at X 102. Nothing is drawn
        /// for a null list or a negative index.
        /// </summary>
        private void DrawImage(GraphicsCache cache, object images, int index, Rectangle baseRect)
        {
            if (images == null || index < 0) return;
            Size imageSize = ImageCollection.GetImageListSize(images);
            Point glyphLocation = new Point(baseRect.X + (baseRect.Width - imageSize.Width) / 2,
                                        baseRect.Y + (baseRect.Height - imageSize.Height) / 2);
            Rectangle glyphRect = new Rectangle(glyphLocation, imageSize);
            ImageCollection.DrawImageListImage(cache, images, index, glyphRect);
        }

        /// <summary>
        /// Only restore points marked Keep are custom drawn: their gear icons are swapped for the
        /// matching lock icons through lockIndex, and Handled is set so the tree skips its default
        /// drawing. All other nodes return early and are drawn normally.
        /// </summary>
        private void reportSetsTreeList_CustomDrawNodeImages(object sender, CustomDrawNodeImagesEventArgs e)
        {           
            RMRestorePoint rp = BackupSetRestorePointTreeItem.GetRestorePoint(e.Node);

            if(rp == null)
            {
                return;
            }

            if(!rp.Keep)
            {
                return;
            }

            int selectIndex = e.SelectImageIndex;
            int stateIndex = e.StateImageIndex;


            if (lockIndex.ContainsKey(selectIndex))
            {
                selectIndex = lockIndex[selectIndex];
            }

            if (lockIndex.ContainsKey(stateIndex))
            {
                stateIndex = lockIndex[stateIndex];
            }

            this.DrawImage(e.Cache, this.reportSetsTreeList.SelectImageList, selectIndex, e.SelectRect);
            // When StateImageList is null, DrawImage returns without drawing a state image.
            this.DrawImage(e.Cache, this.reportSetsTreeList.StateImageList, stateIndex, e.StateRect);
            e.Handled = true;
        }
    }
}
