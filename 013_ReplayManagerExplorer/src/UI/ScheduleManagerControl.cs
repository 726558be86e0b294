/*
 * Lists all backup sets from the data source in a tree, shows the focused set in a restore point
 * details panel, and hosts the schedule and backup set action groups plus two report links in a
 * nav bar. SetRmDataSurce must run before Active is set to true or RefreshPage is called, because
 * LoadPageData reads RMDataSource straight away. LoadPageData rebinds the tree and keeps focus on
 * the same BackupSetID. Each focus change goes through ShowBackupSetInfo, which updates the
 * details panel and every action group's supported actions. When an action group raises
 * SelectedObjectModified, the selected set's extension is refreshed, and data source change events
 * reload the page while Active.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraNavBar;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.ViewInfo;
using ReplayManagerAPI.Extension;
using ReplayManagerExplorer.UI.ActionGroups;
using ReplayManagerExplorer.UI.Reports;
using ReplayManagerExplorer.Extensions.Common;
using Galnoren.Common.Logging;


namespace ReplayManagerExplorer.UI
{
    public partial class ScheduleManagerControl : UserControl, IRMDataSourceCapable, ISelectedObject
    {
        /// <summary>
        /// Backing field for Active; true means the tree is loaded and reloads on data source
        /// events.
        /// </summary>
        bool scheduleControlActive = false;

        /// <summary>
        /// Replaced with a new list on every LoadPageData, bound to the tree, and handed to the
        /// runtime report.
        /// </summary>
        private IList<RMBackupSet> backupSets
        {
            get;
            set;
        }

        public delegate bool ProductLicenseDelegate();

        private delegate void UpdateDelegate();

        /// <summary>
        /// Filled in the constructor; EnableButtons shows or hides every group in it.
        /// </summary>
        protected List<IActionBarGroup> actionGroups = new List<IActionBarGroup>();

        /// <summary>
        /// Details and action buttons start hidden and only appear once ShowBackupSetInfo finds a
        /// backup set. Each group's items are added to the bar before the group itself, so the
        /// group's links point at items the bar holds.
        /// </summary>
        public ScheduleManagerControl()
        {
            InitializeComponent();
            restorePointDetails1.Visible = false;
            this.EnableButtons = false;          

            actionGroups.Add(new ScheduleActionGroup(this, new DefaultSupportedActions()));
            actionGroups.Add(new BackupSetActionGroup(this, new DefaultSupportedActions()));

            foreach (IActionBarGroup group in actionGroups)
            {
                NavBarGroup groupElement = group.GetActionBarGroup();
                foreach (NavBarItemLink item in groupElement.ItemLinks)
                {
                    scheduleBarControl.Items.Add(item.Item);
                }
                scheduleBarControl.Groups.Add(groupElement);
                group.SelectedObjectModified += group_SelectedObjectModified;
            }
        }

        /// <summary>
        /// Handles the SelectedObjectModified event of the backupset actiongoup.
        /// Forces the extension data of the selected backup set to refresh.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void group_SelectedObjectModified(object sender, EventArgs e)
        {
            // Does nothing when no backup set is selected; otherwise only the selected set's
            // extension is asked to refresh.
            if (this.SelectedBackupSet != null)
            {
                RMDataSource.ForceUpdateBackupSets(SelectedBackupSet.Extension); // force the refresh of this single extension
            }
        }

        /// <summary>
        /// The setter runs start or stop on every assignment, even when the value does not change.
        /// </summary>
        public bool Active 
        {
            get { return scheduleControlActive; }
            set 
            {
                scheduleControlActive = value;
                if (scheduleControlActive)
                {
                    StartSchedulerControl();
                }
                else
                {
                    StopSchedulerControl();
                }
            }
        }

        private void StartSchedulerControl()
        {
            // Buttons stay hidden until loading focuses a node that holds a backup set.
            this.EnableButtons = false;
            LoadPageData();
        }

        private void StopSchedulerControl()
        {
            this.EnableButtons = false;
            // Unbinding empties the tree; the backupSets list is left as it was.
            scheduleTreeList.DataSource = null;
        }

        public ProductLicenseDelegate ProductLisenceHandler
        {
            set { productLisenceHandler = value; } 
        }
        ProductLicenseDelegate productLisenceHandler;

        /// <summary>
        /// Write-only. It toggles only the action groups' nav groups, so the designer's Schedule
        /// Reports group stays visible.
        /// </summary>
        public bool EnableButtons
        {
            set
            {
                // set all buttons
                foreach (IActionBarGroup group in actionGroups)
                    group.GetActionBarGroup().Visible = value;
            }
        }

        public void RefreshPage()
        {           
            LoadPageData();
        }
        
        /// <summary>
        /// Rebuilds the tree from RMDataSource and restores focus. With no server host name it
        /// returns after clearing backupSets, without touching the tree, so the tree keeps whatever
        /// it was bound to.
        /// </summary>
        private void LoadPageData()
        {
            backupSets = new List<RMBackupSet>();
            if (string.IsNullOrEmpty(RMDataSource.ServerHostName))
                return;
            
            // Invoke runs the whole method again synchronously on the tree's UI thread; the reset
            // at the top then happens a second time there.
            if (scheduleTreeList.InvokeRequired)
            {
                UpdateDelegate callback = LoadPageData;
                scheduleTreeList.Invoke(callback);
                return;
            }

            // Keeps reloads apart from any other code that locks the same Nodes collection.
            lock (scheduleTreeList.Nodes)
            {
                // Remembers the focused set's ID so focus can be found again after rebinding;
                // stays Guid.Empty when nothing is selected or the node holds no backup set.
                Guid selectedNodeID = Guid.Empty;
                TreeListNode selectedNode = scheduleTreeList.Selection[0];                                
                if (selectedNode != null)
                {
                    RMBackupSet node = GetNodeData(selectedNode);
                    if (node != null) 
                        selectedNodeID = node.BackupSetID;
                    selectedNode = null;
                }

                backupSets = RMDataSource.GetAllBackupSets();                
                // Binding also runs the focus-changed handler once, from its finally block.
                SetDataSourceForTreeList();
                selectedNode = scheduleTreeList.FindNodeByFieldValue("BackupSetID", selectedNodeID);

                // Sorting is applied again on each load: by extension first, then by subject.
                columnExtension.SortOrder = System.Windows.Forms.SortOrder.Ascending;
                columnExtension.SortIndex = 0;
                columnSubject.SortOrder = System.Windows.Forms.SortOrder.Ascending;
                columnSubject.SortIndex = 1;
                
                // Focus goes to the previously selected set if its ID is still present, otherwise
                // to the first node. Example: if the set that was focused has vanished,
                // FindNodeByFieldValue returns null and Nodes[0] gets focus.
                if (scheduleTreeList.Nodes.Count > 0)
                {                    
                    if (scheduleTreeList.Nodes == null || scheduleTreeList.Nodes.Count == 0)
                        scheduleTreeList.FocusedNode = null;
                    else if (selectedNode == null)
                        scheduleTreeList.FocusedNode = scheduleTreeList.Nodes[0];
                    else
                        scheduleTreeList.FocusedNode = selectedNode;
                    // Updates the details panel and buttons for whichever node ended up focused.
                    ShowBackupSetInfo(scheduleTreeList.FocusedNode);                  
                }
                scheduleTreeList.Refresh();                
            }            
        }

        private void scheduleTreeList_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            ShowBackupSetInfo(e.Node);
            foreach (IActionBarGroup group in actionGroups)
                group.OnSelectionChanged((this), new EventArgs());
        }

        /// <summary>
        /// Lets callers re-run the focus handler with the current node passed as both old and new
        /// node, refreshing the details and action groups without moving focus.
        /// </summary>
        public void scheduleTreeList_FocusedNodeChanged()
        {
            scheduleTreeList_FocusedNodeChanged(this, new FocusedNodeChangedEventArgs(scheduleTreeList.FocusedNode, scheduleTreeList.FocusedNode));
        }

        /// <summary>
        /// Preview line under each row: "Not Scheduled" for unscheduled sets, the schedule summary
        /// text otherwise, and empty when the node has no backup set.
        /// </summary>
        private void scheduleTreeList_GetPreviewText(object sender, GetPreviewTextEventArgs e)
        {
            RMBackupSet node = GetNodeData(e.Node);
            if (node != null)
            {
                if (node.ScheduleType == ScheduleType.NotScheduled)
                {
                    e.PreviewText = "Not Scheduled";
                }
                else
                {
                    e.PreviewText = node.ScheduleSummary.ToString();
                }
            }
            else
                e.PreviewText = string.Empty;
        }

        /// <summary>
        /// The as-cast yields null whenever the node's record is not an RMBackupSet.
        /// </summary>
        private RMBackupSet GetNodeData(TreeListNode node)
        {
            return scheduleTreeList.GetDataRecordByNode(node) as RMBackupSet;
        }

        /// <summary>
        /// The finally block always fires the focus handler and resumes layout, even when binding
        /// throws; the exception still reaches LoadPageData.
        /// </summary>
        private void SetDataSourceForTreeList()
        {
            try
            {
                this.scheduleTreeList.SuspendLayout();
                this.scheduleTreeList.DataSource = this.backupSets;
                this.scheduleTreeList.RefreshDataSource();
                this.scheduleTreeList.ForceInitialize();
                this.scheduleTreeList.BestFitColumns();
                // Recomputes row view info, which CustomDrawNodePreview reads through RowsInfo.
                this.scheduleTreeList.ViewInfo.CalcRowsInfo();
            }
            finally
            {
                this.scheduleTreeList_FocusedNodeChanged();
                this.scheduleTreeList.ResumeLayout();
            }
        }

        /// <summary>
        /// A null node, or a node without a backup set, hides the details and all action groups.
        /// For a backup set, both action groups get the supported actions of that set's extension
        /// plugin. Any exception is swallowed, leaving whatever was already updated in place.
        /// </summary>
        private void ShowBackupSetInfo(TreeListNode node)
        {
            if (node == null)
            {
                restorePointDetails1.Visible = false;
                this.EnableButtons = false;
                return; // nothing to show
            }

            try
            {
                RMBackupSet sel = GetNodeData(node);
                if (sel == null)
                {
                    this.ShowBackupSetInfo(null);
                    return;
                }

                foreach (IActionBarGroup group in this.actionGroups)
                {
                    //Refresh the supported actions on all actionbar groups
                    if (group.GetType() == typeof(ScheduleActionGroup))
                        (group as ScheduleActionGroup).SupportedActions =
                            RMGlobalDataSource.GetInstance().GetExplorerPluginInterface(sel.Extension).InterfaceSupportedActions;
                    else if (group.GetType() == typeof(BackupSetActionGroup))
                        (group as BackupSetActionGroup).SupportedActions =
                            RMGlobalDataSource.GetInstance().GetExplorerPluginInterface(sel.Extension).InterfaceSupportedActions;
                }

                UpdateRestorePointDetailsFormatter(sel.Extension);
                restorePointDetails1.LoadBackupSetDetails(sel);
                restorePointDetails1.Visible = true;
                this.EnableButtons = true;
                return;
            }
            catch
            { }
        }

        /// <summary>
        /// Gives the details panel the extension's component info, or null when the name is empty
        /// or no plugin interface is found.
        /// </summary>
        private void UpdateRestorePointDetailsFormatter(string exName)
        {
            bool exinfo = false;
            if (!string.IsNullOrEmpty(exName))
            {
                ExplorerPluginInterfaceSet pi = RMDataSource.GetExplorerPluginInterface(exName);
                if (pi != null)
                {
                    exinfo = true;
                    this.restorePointDetails1.InterfaceComponentInfo = pi.InterfaceComponentInfo;
                }
            }
            if (!exinfo)
            {
                this.restorePointDetails1.InterfaceComponentInfo = null;
            }
        }

        /// <summary>
        /// Restore points are fetched before the try, so only failures in building or showing the
        /// report form are logged; nothing is shown to the user.
        /// </summary>
        private void schedReportNavBarItem_LinkClicked(object sender, NavBarLinkEventArgs e)
        {
            List<RMRestorePoint> rp_list = new List<RMRestorePoint>(RMDataSource.GetAllRestorePoints());
            try
            {
                using (ScheduleRuntimeReportForm f = new ScheduleRuntimeReportForm(RMDataSource.ServerHostName, this.backupSets, rp_list))
                {
                    f.InitData(null);
                    f.ShowDialog();
                }
            }
            catch (Exception ex) { Logger.WriteLog("Error: {0}", ex.Message ); }
        }

        /// <summary>
        /// The designer hides this link, so this handler only runs if something makes the item
        /// visible.
        /// </summary>
        private void schedOverReportNavBarItem_LinkClicked(object sender, NavBarLinkEventArgs e)
        {
            using (ScheduleOverlapReportForm f = new ScheduleOverlapReportForm())
            {
                f.ShowDialog();
            }
        }

        /// <summary>
        /// Only the schedule state column is touched; an Unknown state on an unscheduled set is
        /// shown as "Not Scheduled".
        /// </summary>
        private void scheduleTreeList_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {
            if (e.Column == this.columnScheduleState)
            {
                RMBackupSet bs = this.GetNodeData(e.Node);
                if (bs.ScheduleState == ScheduleState.Unknown && bs.ScheduleType == ScheduleType.NotScheduled)
                    e.CellText = "Not Scheduled";
            }
        }

        /// <summary>
        /// Draws the preview band itself so its background matches the row above it, then sets
        /// Handled to stop the default drawing. With the designer settings, only odd-row appearance
        /// is enabled: rows whose state has the Odd flag keep the Row appearance, and other rows
        /// get the grey OddRow colour. Selected rows use the Row appearance with white text.
        /// </summary>
        private void scheduleTreeList_CustomDrawNodePreview(object sender, CustomDrawNodePreviewEventArgs e)
        {
            DevExpress.Utils.AppearanceObject _row = scheduleTreeList.Appearance.Row;
            RowInfo rowInfo = null;
            try
            {
                rowInfo = this.scheduleTreeList.ViewInfo.RowsInfo[e.Node];
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Error getting RowInfo for node. Error: {0}", ex);
            }
            // No row info means no drawing here, and the band is left to the tree's default
            // drawing.
            if (rowInfo == null)
            {
                return;
            }
            if ((rowInfo.RowState & TreeNodeCellState.Odd) == TreeNodeCellState.Odd)
            {
                if (scheduleTreeList.OptionsView.EnableAppearanceEvenRow)
                    _row = scheduleTreeList.Appearance.EvenRow;
            }
            else if (scheduleTreeList.OptionsView.EnableAppearanceOddRow)
                _row = scheduleTreeList.Appearance.OddRow;

            Color previewFontColor = scheduleTreeList.Appearance.Preview.ForeColor;
            if (scheduleTreeList.Selection.Contains(e.Node))
            {
                _row = scheduleTreeList.Appearance.Row;
                previewFontColor = Color.White;
            }

            using (SolidBrush brush = new SolidBrush(_row.BackColor))
            {
                e.Graphics.FillRectangle(brush, e.Bounds);
            }
            // Indents the text 20 pixels on each side. Example: bounds at x 0 with width 600
            // become x 20 with width 560.
            Rectangle bounds = Rectangle.Inflate(e.Bounds, -20, 0);
            
            e.Appearance.DrawString(e.Cache, e.PreviewText, bounds, 
                scheduleTreeList.Appearance.Preview.Font, 
                new SolidBrush(previewFontColor), 
                scheduleTreeList.Appearance.Preview.GetStringFormat(scheduleTreeList.Appearance.Preview.GetTextOptions()));
            e.Handled = true;
        }

        #region IRMDataSourceCapable Members

        /// <summary>
        /// Only set through SetRmDataSurce.
        /// </summary>
        public IRMGlobalDataSource RMDataSource { get; private set; }

        /// <summary>
        /// Detaches from the previous source before attaching, so a replaced source no longer
        /// triggers reloads. A null argument throws on the subscription line after the field is
        /// set.
        /// </summary>
        public void SetRmDataSurce(IRMGlobalDataSource ds)
        {
            if (RMDataSource != null)
                RMDataSource.ExtensionBackupSetsChanged -= new EventHandler<ExtensionDataEventArgs>(RMDataSource_ExtensionBackupSetsChanged);
            RMDataSource = ds;
            RMDataSource.ExtensionBackupSetsChanged += new EventHandler<ExtensionDataEventArgs>(RMDataSource_ExtensionBackupSetsChanged);
        }

        /// <summary>
        /// Ignored while inactive. LoadPageData itself marshals to the UI thread if the event
        /// arrives on another thread.
        /// </summary>
        void RMDataSource_ExtensionBackupSetsChanged(object sender, ExtensionDataEventArgs e)
        {
            if (Active)
                LoadPageData();
        }

        #endregion

        #region ISelectedObject Members

        /// <summary>
        /// This control has no restore point selection and always returns null.
        /// </summary>
        public List<RMRestorePoint> SelectedRestorePointList
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the first selected node's backup set, or null when that entry is null or its
        /// record is not a backup set.
        /// </summary>
        public RMBackupSet SelectedBackupSet
        {
            get
            {
                if (this.scheduleTreeList.Selection != null && this.scheduleTreeList.Selection[0] != null)
                    return this.GetNodeData(this.scheduleTreeList.Selection[0]);
                return null;
            }
        }
        #endregion
    }
}
