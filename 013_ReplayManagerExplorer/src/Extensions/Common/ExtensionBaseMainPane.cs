/*
 * Hosts a WinForms pane that shows, for one extension, the components found on the current server
 * beside that extension's backup sets and restore points, with detail, report and action panels.
 * Data comes from an IRMGlobalDataSource given through SetRmDataSurce. Its change events and the
 * ParentChanged handler reload the component tree (LoadComponentInfo) and the backup set / restore
 * point tree (UpdateBackupsetsAndRestorePoints), and both reloads try to keep the user's earlier
 * selection. Checking components stores selectedComponents and reruns the restore point filter,
 * while selecting restore points fills SelectedBackupSet and SelectedRestorePointList, which drive
 * the detail tabs and action groups. Most entry points marshal themselves to the UI thread with
 * Invoke before touching controls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using DevExpress.XtraTreeList.Nodes;
using ReplayManagerExplorer.Data;
using ReplayManagerExplorer.UI;
using ReplayManagerExplorer.Common;
using ReplayManagerExplorer.Common.Processes;
using ReplayManagerAPI;
using Galnoren.Common.Logging;

using ReplayManagerAPI.Extension;
using ReplayManagerAPI.Server;
using ReplayManagerCommon.Utils;
using System.Resources;
using System.IO;
using System.Web;
using ReplayManagerExplorer.UI.ActionGroups;

namespace ReplayManagerExplorer.Extensions.Common
{
  public partial class ExtensionBaseMainPane : XtraUserControl, IRMDataSourceCapable, ISelectedObject
  {
    /// <summary>
    /// Supplies the application description, type and dialog configuration for the Create Backup
    /// Set handler, which calls it directly, so it must be assigned before that button is used.
    /// </summary>
    public IPrepareBackupDialog InterfacePrepareBackupDialog { get; set; }
    /// <summary>
    /// Passed to the restore point action group when Load first builds the action groups, so it has
    /// to be assigned before the pane first loads.
    /// </summary>
    public IExposeDialog InterfaceExposeDialog { get; set; }
    /// <summary>
    /// Extension-specific component logic used for new backup set names, storage detail grouping
    /// and component name matching during filtering.
    /// </summary>
    public IComponentInfo InterfaceComponentInfo
    {
      get { return _InterfaceComponentInfo;  }
      set
      {
        // Keeps the restore point details control pointing at the same provider as this pane, so
        // both work from one object.
        _InterfaceComponentInfo = value;
        restorePointDetails1.InterfaceComponentInfo = value;
      }
    }

    private IComponentInfo _InterfaceComponentInfo;
    /// <summary>
    /// Optional extension-specific filter; when it is null, or when its methods throw
    /// NotImplementedException, the built-in name matching in ContainsComponent and
    /// CheckComponentItemAgainstList is used instead.
    /// </summary>
    public IFilterRestorePoints InterfaceFilterRestorePoints
    {
      protected get;
      set;
    }
    /// <summary>
    /// Backing field for InterfaceSupportedActions, which is handed to every action group and to
    /// the backup dialog.
    /// </summary>
    ISupportedActions supportedActions;
    public ISupportedActions InterfaceSupportedActions
    {
      protected get { return supportedActions; }
      set
      {
        supportedActions = value;
      }
    }

    
    /// <summary>
    /// Backing fields for RestorePoints and BackupSets; their getters replace null with an empty
    /// list.
    /// </summary>
    protected IList<RMRestorePoint> restorePoints;
    protected IList<RMBackupSet> backupSets;
    /// <summary>
    /// Names and items of the components checked in the component tree, replaced together by
    /// backupSelectorControl_SelectedNamedComponentsEventHandler; null until the first selection
    /// event arrives.
    /// </summary>
    protected List<string> selectedComponents;
    protected List<ComponentItem> selectedComponentItems;
    protected List<RMVolumeInfo> rmVolumes;
    /// <summary>
    /// Source of the MatchingExtensionName string that becomes extensionName; when null the name is
    /// empty.
    /// </summary>
    protected readonly ResourceManager resourceManager;
    /// <summary>
    /// Built once on the first Load; null before that, which UpdateActionGroupsSelection tolerates.
    /// </summary>
    protected List<IActionBarGroup> actionGroups;
    /// <summary>
    /// Snapshot of the selection taken by LoadComponentInfo before the component list is rebuilt,
    /// so the same items can be reselected afterwards.
    /// </summary>
    protected List<string> previouslySelectedComponents;
    protected List<ComponentItem> previouslySelectedComponentItems;
    /// <summary>
    /// When true, filterCheckBox_CheckedChanged returns at once without refiltering.
    /// </summary>
    private bool preventFilterCheckboxEvent;

    /// <summary>
    /// Passes a null ResourceManager, so extensionName is empty and Load falls through to the
    /// default Drive / Mount Point caption with the instance filter left hidden.
    /// </summary>
    protected ExtensionBaseMainPane() : this(null) {}

    protected enum BackupSetNodeType
    {
      Server,
      Folder,
      Component
    }

    /// <summary>
    /// Component list shown in the left tree; the ComponentItems setter refills this same object,
    /// while a server change replaces it with a new one.
    /// </summary>
    protected ComponentItemList componentList = new ComponentItemList();
    /// <summary>
    /// With the two fields below, a one-entry report cache: the snapshot set whose report is held
    /// in lastReportText and when it was stored; ShowCachedReport drops it after a minute.
    /// </summary>
    protected Guid currentReportShown = Guid.Empty;
    protected DateTime currentReportTime = DateTime.MinValue;
    protected string lastReportText = "";

    /// <summary>
    /// InitializeComponent runs first because the column widths and captions set next belong to
    /// controls it creates.
    /// </summary>
    protected ExtensionBaseMainPane(ResourceManager rcManager)
    {
      InitializeComponent();
      backupSelectorControl.ListColumn1.Width = 274;
      backupSelectorControl.ListColumn2.Caption = "Label";
      backupSelectorControl.ListColumn2.Width = 122;
      selectedComponentDetail.ShowPanelTitle = false;
      resourceManager = rcManager;
      // Text shown on the spinner while component data is not ready; UpdateComponentItems toggles
      // its visibility.
      pnlComponentsLoading.Text = "The component data is loading...";
    }

    /// <summary>
    /// Runs on first load: picks column captions by extension name, builds the action bar groups
    /// once, then refreshes the groups and detail tabs from the current selection.
    /// </summary>
    private void ExtensionBaseMainPane_Load(object sender, EventArgs e)
    {
      // Any named extension starts with the instance filter unchecked and hidden; only the
      // SQLServer branch below makes the checkbox visible again.
      if (!string.IsNullOrEmpty(extensionName))
      {
        filterCheckBox.Checked = false;
        filterLayoutItem.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
      }
      // Names are compared ignoring case, so "sqlserver" and "SQLServer" take the same branch; an
      // unknown name gets the drive caption.
      if (string.Equals(extensionName, "VMwareDS", StringComparison.InvariantCultureIgnoreCase))
      {
        backupSelectorControl.ListColumn1.Caption = "Datacenter / Datastore";
        backupSelectorControl.ListColumn2.Caption = "Version";
      }
      else if (string.Equals(extensionName, "VMwareVM", StringComparison.InvariantCultureIgnoreCase))
      {
        backupSelectorControl.ListColumn1.Caption = "Datacenter / Virtual Machine";
        backupSelectorControl.ListColumn2.Caption = "Parent Path";
      }
      else if (string.Equals(extensionName, "SQLServer", StringComparison.InvariantCultureIgnoreCase))
      {
        backupSelectorControl.ListColumn1.Caption = "Server Instance / Database";
        filterLayoutItem.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
      }
      else if (string.Equals(extensionName, "HyperV", StringComparison.InvariantCultureIgnoreCase))
      {
        backupSelectorControl.ListColumn1.Caption = "Host / Virtual Machine";
      }
      else if (string.Equals(extensionName, "ExchangeServer", StringComparison.InvariantCultureIgnoreCase))
      {
        backupSelectorControl.ListColumn1.Caption = "Server / Database";
      }
      else if (string.Equals(extensionName, "Volumes", StringComparison.InvariantCultureIgnoreCase))
      {
        backupSelectorControl.ListColumn1.Caption = "Drive / Mount Point";
      }
      else
      {
        backupSelectorControl.ListColumn1.Caption = "Drive / Mount Point";
      }
      // The null check keeps a repeated Load from adding the groups and their nav bar items a
      // second time.
      if (actionGroups == null)
      {
        actionGroups = new List<IActionBarGroup>();
        actionGroups.Add(new ScheduleActionGroup(this, this.InterfaceSupportedActions));
        actionGroups.Add(new BackupSetActionGroup(this, this.InterfaceSupportedActions));
        // The restore point group is the only one that also raises ComponentsModified, which
        // reloads the component tree rather than the backup set tree.
        RestorePointActionGroup rpag = new RestorePointActionGroup(this.InterfaceExposeDialog, this, this.InterfaceSupportedActions);
        rpag.ComponentsModified += restoreGroup_ComponentsModified;
        actionGroups.Add(rpag);
        actionGroups.Add(new TransportActionGroup(this, this.InterfaceSupportedActions));
        foreach (var actionBarGroup in actionGroups)
        {
          // The items behind each group's links are added to the bar's Items collection first,
          // then the group itself is added to Groups.
          var barGroup = actionBarGroup.GetActionBarGroup();
          foreach (DevExpress.XtraNavBar.NavBarItemLink barItem in barGroup.ItemLinks)
          {
            restoreBarControl.Items.Add(barItem.Item);
          }
          restoreBarControl.Groups.Add(barGroup);
          // Any action that changes a backup set or restore point makes the pane ask for both
          // lists to be refetched.
          actionBarGroup.SelectedObjectModified += group_SelectedObjectModified;
        }
      }
      // Also runs with an empty selection, which leaves the detail and report tabs disabled until
      // something is picked.
      UpdateRestoreItemTexts();
    }

    /// <summary>
    /// Handler for SelectedObjectModified from every action group: asks the data source to refetch
    /// backup sets and restore points for this extension, then refreshes action groups and detail
    /// tabs with the current selection.
    /// </summary>
    void group_SelectedObjectModified(object sender, EventArgs e)
    {
      //update the tree control -- a action was performed
      RMDataSource.ForceUpdateBackupSets(extensionName);
      RMDataSource.ForceUpdateRestorePoints(extensionName);
      UpdateRestoreItemTexts();
    }

    /// <summary>
    /// Refetches component info and rebuilds the component tree after a restore point action
    /// changed components.
    /// </summary>
    void restoreGroup_ComponentsModified(object sender, EventArgs e)
    {
      RMDataSource.ForceUpdateComponentInfo(extensionName);
      LoadComponentInfo();
    }

    /// <summary>
    /// Factory for a plain pane whose behaviour is driven only by the given resources.
    /// </summary>
    public static ExtensionBaseMainPane CreateCustomInstance(ResourceManager rcManager)
    {
      return new ExtensionBaseMainPane(rcManager);
    }

    /// <summary>
    /// Re-enters itself on the UI thread when raised from another thread; exceptions are logged and
    /// rethrown with a bare throw, which keeps the original stack trace.
    /// </summary>
    private void ExtensionBaseMainPane_ParentChanged(object sender, EventArgs e)
    {
      if (InvokeRequired)
      {
        Invoke(new Action(() => ExtensionBaseMainPane_ParentChanged(sender, e)));
        return;
      }
      try
      {
        // Data-source events are ignored while the pane has no parent (see DoesEventApply), so
        // attaching it reloads components, tabs and the restore point tree to catch up; detaching
        // does nothing.
        if (Parent != null)
        {
          // the control is now visible, handle what probably wasn't handled while invisible
          LoadComponentInfo();
          UpdateRestoreItemTexts();
          UpdateBackupsetsAndRestorePoints();
        }
      }
      catch (Exception ex)
      {
        Logger.WriteLog("Rethrowing major exception caught on loading of extension pane: {0}", ex);
        throw;
      }
    }

		/// <summary>
		/// Returns an empty string for an empty key or when no resource manager was given;
		/// otherwise whatever the manager returns for the key.
		/// </summary>
		private string GetTextString(string resourceName)
    {
      if (string.IsNullOrEmpty(resourceName))
        return string.Empty;
      if (resourceManager != null)
        return resourceManager.GetString(resourceName);
      return string.Empty;
    }

    /// <summary>
    /// Read from resources on every access rather than cached; every data-source call and event
    /// check in this pane is keyed by it.
    /// </summary>
    protected string extensionName { get { return GetTextString("MatchingExtensionName"); } }

    /// <summary>
    /// Empty when no server is connected; several methods then clear their data instead of
    /// querying.
    /// </summary>
    protected string hostName { get { return RMDataSource.ServerHostName; } }

    /// <summary>
    /// Set through restorePointSelectorControl_SelectionChanged and the reload paths; null when
    /// nothing is selected.
    /// </summary>
    public RMBackupSet SelectedBackupSet
    {
      get;
      private set;
    }
    /// <summary>
    /// Restore points among the selected tree nodes, in selection order; null until the first
    /// selection pass, and empty when only a backup set node is selected.
    /// </summary>
    public List<RMRestorePoint> SelectedRestorePointList
    {
      get;
      private set;
    }

    /// <summary>
    /// Opens the backup dialog preloaded with all components and the current selection, creates the
    /// backup set inside a modal progress dialog, and optionally starts an immediate run.
    /// </summary>
    private void btnCreateBackupSet_LinkClicked(object sender, DevExpress.XtraNavBar.NavBarLinkEventArgs e)
    {
      if (InvokeRequired)
      {
        Invoke(new Action(() => btnCreateBackupSet_LinkClicked(sender, e))); 
        return;
      }
      // All names come from every item in the component list and the selected names from the
      // checked selection; the extension maps both into the names used for a new backup set.
      var allItems = InterfaceComponentInfo.GetNewBackupSetComponentNames(ComponentItems.Items.ConvertAll(c => ((RMComponentInfo)c.Item).Name).ToList(), ComponentItems.Items);
      var selectedItems = InterfaceComponentInfo.GetNewBackupSetComponentNames(selectedComponents, selectedComponentItems);           
      // The dialog is disposed by the using block once it closes.
      using (BackupMain backup = new BackupMain(this.InterfacePrepareBackupDialog.GetApplicationDescription(), this.InterfacePrepareBackupDialog.GetApplicationType()))
			{
				backup.Text = "Create Backup Set";

				InterfacePrepareBackupDialog.ConfigureBackupDialog(backup);
        backup.BackupDialogAction = BackupAction.Create;
        
        // The new set is bound to this extension and server host; the dialog may edit it before
        // BackupSet is read back after OK.
        backup.BackupSet = new BackupSetInfo { ComponentNames = selectedItems, Extension = extensionName, ServerHostName = hostName };
        backup.SupportedActions = InterfaceSupportedActions;
        backup.LoadComponentInfo(allItems, selectedItems);

        if (backup.ShowDialog() == DialogResult.OK)
        {
          var bsi = backup.BackupSet;
          var createProcess = new CreateBackupSetProcess(hostName, bsi, backup.RunType);          
          // Creation runs inside a modal dialog, so the code below sees the finished process.
          using (var cd = new AsyncProcessDialog(createProcess))
          {
            cd.ShowDialog();
          }

          // A non-null RunNowProcess means the user also asked for an immediate run; its dialog is
          // shown modeless, so this method does not wait for the run.
          if (createProcess.RunNowProcess != null)
          {
            AsyncProcessDialog ad = new AsyncProcessDialog(new RunNowProcess(hostName, createProcess.RunNowProcess, bsi.Subject), true, 3000);
            ad.Show();
            //The user has select "Run Now" as well.
            //Re-load the restore points -- create the backup set will have created a restore point            
            RMDataSource.ForceUpdateRestorePoints(this.extensionName);
          }
          //Update Backup Sets (in all case - as long as OK was displayed upon successful Database Backup Set creation, we need to update the Backup Sets)
          RMDataSource.ForceUpdateBackupSets(this.extensionName);
        }
      }     
    }

    /// <summary>
    /// Refreshes volumes, components and, when relevant, the report of the first selected restore
    /// point, showing one progress dialog for the background work.
    /// </summary>
    private void btnRefreshComponents_LinkClicked(object sender, DevExpress.XtraNavBar.NavBarLinkEventArgs e)
    {
      if (InvokeRequired)
      {
        Invoke(new Action(() => btnRefreshComponents_LinkClicked(sender, e)));
        return;
      }
      // Every AutoResetEvent created below goes into this list so the finally block can dispose it
      // whatever happens; any exception in the try is swallowed.
      List<AutoResetEvent> waitHandles = new List<AutoResetEvent>();
      try
      {
        AutoResetEvent volumesAre = new AutoResetEvent(false);
        AutoResetEvent componentsAre = new AutoResetEvent(false);
        AutoResetEvent areReport = null;
        waitHandles.Add(volumesAre);
        waitHandles.Add(componentsAre);
        // The report is refreshed too when the Report tab is open or the cached report belongs to
        // the first selected restore point; otherwise the cache is cleared so the next view
        // fetches fresh text.
        if (xtraTabControl1.SelectedTabPage == xtraTabReport ||  (SelectedRestorePointList.Count != 0 && currentReportShown == SelectedRestorePointList[0].SnapshotSetID))
        {
          areReport = new AutoResetEvent(false);
          waitHandles.Add(areReport);
        }
        else
          ClearReportCache();

				// The process receives all wait handles; the volume refresh, the component refresh
				// and the report worker each get one to set.
				var progressiveProcess = new ProgressiveWaitHandleProcess(String.Format(
						"Updating Component List for {0} on {1}", extensionName, RMDataSource.ServerHostName), "Updating Components", RMDataSource.ServerHostName, true, null, waitHandles.ToArray());
        using (AsyncProcessDialog ad = new AsyncProcessDialog(progressiveProcess, true, 3000))
        {
          //Update volume info
          RMDataSource.ForceUpdateVolumeInfo(volumesAre);
          // Update component Info with the required update
          RMDataSource.ForceUpdateComponentInfo(extensionName, true, componentsAre);
          // The report is read on a thread pool thread; ShowReportFile sets areReport in its
          // finally block, so the handle is signalled even when reading fails.
          if (areReport != null)
          {
            ThreadPool.QueueUserWorkItem(delegate(object o) { ShowReportFile(SelectedRestorePointList[0], areReport); });
          }
          // Shown modally after the work has started, so this handler blocks until the dialog
          // closes.
          ad.ShowDialog();
        }
      }
      catch
      {
      }
      finally
      {
        // Each handle is disposed inside its own catch, so one failure does not stop the rest from
        // being disposed.
        for (int i = 0; i < waitHandles.Count; i++)
        {
          try
          {
            var are = waitHandles[i];
            if (are != null)
            {
              are.Dispose();
            }
          }
          catch { };
        }
      }
    }

    /// <summary>
    /// Resets the one-entry report cache so ShowCachedReport misses for every snapshot set.
    /// </summary>
    private void ClearReportCache()
    {
      this.currentReportShown = Guid.Empty;
      this.lastReportText = string.Empty;
      this.currentReportTime = DateTime.MinValue;
    }

    /// <summary>
    /// Gets or sets the image list.
    /// </summary>
    /// <value>Image list.</value>
    public ImageList ComponentImageList {
      // Delegates to the component selector; this pane keeps no copy of the list.
      get { return backupSelectorControl.BackupImageList; }
      set { backupSelectorControl.BackupImageList = value; } 
    }

    /// <summary>
    /// Gets the list access.
    /// </summary>
    /// <value>List access.</value>
    protected DevExpress.XtraTreeList.TreeList ComponentListAccess {
      get { return backupSelectorControl.ListAccess; }      
    }


		/// <summary>
		/// The getter returns the same object every time; the setter empties it and copies the
		/// given items in, so references handed out earlier stay valid. A null value, or one with
		/// null Items, leaves the list empty.
		/// </summary>
		public ComponentItemList ComponentItems
		{
			get
			{
				return componentList;
			}
			set
			{
				componentList.Items.Clear();
				if (value != null && value.Items != null)
					componentList.Items.AddRange(value.Items);
			}
		}

    /// <summary>
    /// Raised by the component selector with its item list; it only drives the Component Details
    /// tab.
    /// </summary>
    private void backupSelectorControl_SelectedComponentsEventHandler(object sender, SelectedComponentObjectEventArgs e)
    {
      this.UpdateSelecedComponentDetails(e.ItemList);
    }

    /// <summary>
    /// Rebuilds the storage detail groups for the checked items and disables the Component Details
    /// tab when the list is null or empty.
    /// </summary>
    private void UpdateSelecedComponentDetails(ComponentItemList itemList)
    {
      this.selectedComponentDetail.ClearStorageDetails();
      if (itemList == null || itemList.Items == null || itemList.Items.Count == 0)
      {
        SetTabVisibility(this.xtraTabComponentDetails, false);
        return;
      }
      // Parent name arrays are keyed through ArrayComparer rather than by reference, so separate
      // arrays returned for different items can share one group as the comparer decides.
      Dictionary<object[], List<RMVolumeInfo>> volumeSetsByParent = new Dictionary<object[], List<RMVolumeInfo>>(new ArrayComparer<object[]>());
      Dictionary<string, RMVolumeInfo> fileShares = new Dictionary<string, RMVolumeInfo>();

      // Create are series of groups based on the storage volumes in the component item.
      // The grouping is the same as the parent relationship of the volumes on the server.
      foreach (ComponentItem ci in itemList.Items)
      {
        // Only fully checked items count; unchecked and indeterminate ones are skipped.
        if (ci.ItemCheckState != CheckState.Checked)
          continue;
        object[] parentNames = this.InterfaceComponentInfo.GetStorageDetailParent(ci);
        var volumes = StandardHelperFunctions.GetAssociatedStorageVolumes(ci);
        // Items without a storage parent go into one shared group keyed by mount point for UNC
        // paths and by device otherwise, so a share or device reached from several items appears
        // once; two items on the same device give a single entry.
        if (parentNames == null)
        {
          foreach (var vol in volumes)
          {
            if (WindowsUtil.IsUNCPath(vol.MountPoint))
            {
              fileShares[vol.MountPoint] = vol;
            }
            else
            {
              fileShares[vol.Device] = vol;
            }
          }
          continue;
        }
        // Volumes from every item with the same parent are appended, duplicates included;
        // duplicates are removed per group below.
        if (!volumeSetsByParent.ContainsKey(parentNames) || volumeSetsByParent[parentNames] == null)
          volumeSetsByParent[parentNames] = new List<RMVolumeInfo>();
        volumeSetsByParent[parentNames].AddRange(volumes);
      }

      int visibleGroups = 0;
      // The parentless group is added first, with a null parent.
      if (fileShares.Count > 0)
      {
        this.selectedComponentDetail.AddStorageDetails(null, fileShares.Values, InterfaceComponentInfo);
        visibleGroups++;
      }
      foreach (var volSet in volumeSetsByParent)
      {
        // A later volume with the same Device replaces the earlier one, leaving one entry per
        // device in each group.
        Dictionary<string, RMVolumeInfo> uniqueVols = new Dictionary<string, RMVolumeInfo>();
        foreach (var rmv in volSet.Value)
        {
          uniqueVols[rmv.Device] = rmv;
        }
        this.selectedComponentDetail.AddStorageDetails(volSet.Key, uniqueVols.Values, InterfaceComponentInfo);
        visibleGroups++;
      }
      // The tab is enabled when at least one group was added, then selected; a checked item with a
      // parent but no volumes still adds an empty group that counts.
      SetTabVisibility(this.xtraTabComponentDetails, visibleGroups > 0);
      this.xtraTabControl1.SelectedTabPage = this.xtraTabComponentDetails;
    }

    /// <summary>
    /// Enables or disables a tab rather than hiding it, re-invoking itself on the tab's thread when
    /// called from another one.
    /// </summary>
    private static void SetTabVisibility(XtraTabPage tabPage, bool show, bool isUnlicensed = false)
    {
      if (tabPage.InvokeRequired)
      {
        tabPage.Invoke(new Action(() => SetTabVisibility(tabPage, show, isUnlicensed)));
        return;
      }
      // isUnlicensed is the only case that adds an image: a warning icon on an enabled tab;
      // disabling always clears the image.
      if (show)
      {
        tabPage.PageEnabled = true;
        //for now, the only image that will show up is a warning.
        tabPage.Image = isUnlicensed ? ReplayManagerExplorer.Properties.Resources.warning : null;
      }
      else
      {
        tabPage.PageEnabled = false;
        tabPage.Image = null;
      }
    }

    /// <summary>
    /// Stores copies of the new selection, reapplies the restore point filter with it, then reruns
    /// the selection handler to refresh the selection properties and tabs.
    /// </summary>
    private void backupSelectorControl_SelectedNamedComponentsEventHandler(object sender, SelectedComponentNameEventArgs e)
    {
      this.selectedComponents = new List<string>(e.Items);
      this.selectedComponentItems = new List<ComponentItem>(e.Components);
      this.restorePointSelectorControl.ListAccess.FilterNodes();
      restorePointSelectorControl_SelectionChanged(null, null);
    }

    /// <summary>
    /// Loads the component info.
    /// </summary>
    /// <returns>
    /// <c>true</c> if the restore point selector control filter needs to be refreshed after this function call, otherwise <c>false</c>.
    /// </returns>
    public virtual bool LoadComponentInfo()
    {
      // Off the UI thread the call is marshalled to the control's thread.
      if (this.backupSelectorControl.InvokeRequired)
      {
        var result = (this.Invoke(new Action(() => this.LoadComponentInfo())));
        return result is bool && ((bool)result);
      }

      // the selected component item will sometimes be cleared -- due to an update in the background of the component list
      // this will save the selection and restore it after the update
      if (selectedComponents != null && selectedComponents.Count > 0)
      {
        // The snapshot is taken only from a non-empty selection; otherwise both snapshot lists are
        // set to null so nothing is reselected.
        previouslySelectedComponents = new List<string>(selectedComponents);
        previouslySelectedComponentItems = new List<ComponentItem>(selectedComponentItems);        
      }
      else
      {
        previouslySelectedComponentItems = null;
        previouslySelectedComponents = null;
      }

      // Rebuilds the item list from the data source; the selector then loads it, reselects the
      // snapshot items and reports whether the restore point filter must be rerun.
      UpdateComponentItems();
      bool needsUpdate = this.backupSelectorControl.LoadComponentInfo(extensionName, this.ComponentItems, previouslySelectedComponentItems);
      // We don't want to change the filter when there is no immediate reason to do so.
      if (needsUpdate)
      {
        restorePointSelectorControl.ListAccess.FilterNodes();
      }
      return needsUpdate;
    }

    protected DevExpress.XtraTreeList.TreeList RestorePointTreeList { 
      get { return restorePointSelectorControl.ListAccess; }
    } 
    /// <summary>
    /// Gets or sets the backup sets.
    /// </summary>
    /// <value>Backup sets.</value>
    public IList<RMBackupSet> BackupSets
    {
      // Replaces null with an empty list so the getter never returns null; the setter accepts
      // null, which the next get replaces.
      get {
        if (backupSets == null)
          backupSets = new List<RMBackupSet>();
        return backupSets;  
      }
      set { backupSets = value; }
     
    }

    /// <summary>
    /// Gets or sets the restore points.
    /// </summary>
    /// <value>Restore points.</value>
    public IList<RMRestorePoint> RestorePoints
    {
      // Same lazy empty-list rule as BackupSets.
      get {
        if (restorePoints == null)
          restorePoints = new List<RMRestorePoint>();
        return restorePoints;  
      }
      set { restorePoints = value; }
    }
    
    /// <summary>
    /// Handles the FilterNodes event of the restorePointSelectorControl control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="DevExpress.XtraTreeList.FilterNodeEventArgs"/> instance containing the event data.</param>
    private void restorePointSelectorControl_FilterNodes(object sender, DevExpress.XtraTreeList.FilterNodeEventArgs e)
    {
      // Decides each node's visibility in the restore point tree from the component selection and
      // the instance filter.
      if (e.Node == null)
        return;
      // With no component selection and the instance filter off, every node is shown without
      // checking components.
      if (selectedComponents == null || (selectedComponents.Count == 0 && !filterCheckBox.Checked))
      {
        e.Node.Visible = true;
        e.Handled = true;
        return;
      }
      // A node may carry a restore point, a backup set, both, or neither, and each case is tested
      // differently below.
      RMRestorePoint rp = BackupSetRestorePointTreeItem.GetRestorePoint(e.Node);
      RMBackupSet bs = BackupSetRestorePointTreeItem.GetBackupSet(e.Node);
      bool containsItem = true;
      try
      {
        if (rp != null)
        {
          // A restore point node without its own backup set takes the set from its parent node.
          if (bs == null)
          {
            bs = BackupSetRestorePointTreeItem.GetBackupSet(e.Node.ParentNode);
          }
          containsItem = this.ContainsComponent(bs, rp, filterCheckBox.Checked);
        }
        else if (bs != null)
        {
          // A backup set node stays visible when the set matches or at least one child restore
          // point matches, so a set is not hidden while some of its points fit the selection.
          containsItem = this.ContainsComponent(bs, null, filterCheckBox.Checked);
          if (!containsItem)
          {
            foreach (TreeListNode chrp in e.Node.Nodes)
            {
              RMRestorePoint chrestPoint = BackupSetRestorePointTreeItem.GetRestorePoint(chrp);
              if (chrestPoint != null)
              {
                containsItem = this.ContainsComponent(bs, chrestPoint, filterCheckBox.Checked);
                if (containsItem)
                  break;
              }
            }
          }
        }
        else
        {
          // Nodes with neither are decided by the node overload, which shows them unless the
          // filter interface says otherwise.
          containsItem = this.ContainsComponent(e.Node, filterCheckBox.Checked);
        }        
      }
      catch (NotImplementedException)
      {
        // NotImplementedException propagates to the tree; any other failure leaves the node
        // visible.
        throw;
      }
      catch
      {
        e.Handled = false;
        containsItem = true;
      }
      // Handled ends as true on every path that reaches here, so the tree uses the visibility set
      // on the next line.
      e.Handled = true;
      e.Node.Visible = containsItem;
    }

    /// <summary>
    /// Handles the SelectionChanged event of the restorePointSelectorControl control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void restorePointSelectorControl_SelectionChanged(object sender, EventArgs e)
    {
      // With nothing selected both selection properties are reset, the list to empty rather than
      // null.
      if (restorePointSelectorControl.Selection.Count == 0)
      {
        this.SelectedBackupSet = null;
        this.SelectedRestorePointList = new List<RMRestorePoint>();
      }
      else
      {        
        // The backup set comes from the first selected node only, while restore points come from
        // every selected node that carries one.
        SelectedBackupSet = BackupSetRestorePointTreeItem.GetBackupSet(restorePointSelectorControl.Selection[0], true);        
        SelectedRestorePointList =new List<RMRestorePoint>();
        for (int i = 0; i < restorePointSelectorControl.Selection.Count; i++)
        {
          var tlnRestorePoint = BackupSetRestorePointTreeItem.GetRestorePoint(restorePointSelectorControl.Selection[i]);
          if (tlnRestorePoint != null)
          {
            SelectedRestorePointList.Add(tlnRestorePoint);
          }
        }
      }
      UpdateRestoreItemTexts();
    }

    /// <summary>
    /// Refreshes the action groups first, then the detail tabs, from the current selection
    /// properties.
    /// </summary>
    private void UpdateRestoreItemTexts()
    {

      UpdateActionGroupsSelection();

      UpdateRestorePointDetails();
    }

    private void UpdateActionGroupsSelection()
    {
      // Tolerates a null actionGroups, which holds before the first Load.
      foreach (var actionGroup in actionGroups ?? new List<IActionBarGroup>())
      {
        actionGroup.OnSelectionChanged(this, new EventArgs());
      }
    }

    /// <summary>
    /// Double-clicking a backup set or restore point checks, in the component tree, the components
    /// it contains and unchecks the others.
    /// </summary>
    private void restorePointSelectorControl_NodeDoubleClicked(object sender, DevExpress.XtraTreeList.NodeEventArgs e)
    {
      RMBackupSet bsi = BackupSetRestorePointTreeItem.GetBackupSet(e.Node);
      RMRestorePoint rpi = BackupSetRestorePointTreeItem.GetRestorePoint(e.Node);
      // A restore point node without a backup set takes it from the parent node, as the filter
      // does.
      if (bsi == null && e.Node != null)
      {
        //try to get the backup set from the parent of the node that was clicked.
        bsi = BackupSetRestorePointTreeItem.GetBackupSet(e.Node.ParentNode);
      }
      // BeginUpdate and EndUpdate batch the check changes into one repaint; OnNodesChecked is
      // called on the selector once all nodes are set.
      backupSelectorControl.ListAccess.BeginUpdate();
      foreach (TreeListNode topNode in backupSelectorControl.ListAccess.Nodes)
      {
        // Top nodes and their children are both passed in; CheckNodeAgainstComponentList also
        // recurses itself, so deeper levels are covered too.
        CheckNodeAgainstComponentList(bsi, rpi, topNode);
        if (topNode != null && topNode.Nodes != null && topNode.Nodes.Count > 0)
        {
          foreach (TreeListNode node in topNode.Nodes)
          {
            //probably only 2 levels; the Server and Components
            CheckNodeAgainstComponentList(bsi, rpi, node);           
          }
        }
      }
      backupSelectorControl.ListAccess.EndUpdate();
      backupSelectorControl.OnNodesChecked();
    }

    /// <summary>
    /// The report is fetched only when the Report tab is chosen and a restore point node has focus.
    /// </summary>
    private void xtraTabControl1_SelectedPageChanged(object sender, DevExpress.XtraTab.TabPageChangedEventArgs e)
    {
      if (e.Page == xtraTabReport && restorePointSelectorControl.ListAccess.FocusedNode != null)
      {
        RMRestorePoint rps = BackupSetRestorePointTreeItem.GetRestorePoint(restorePointSelectorControl.ListAccess.FocusedNode);
        if (rps != null)
        {
          ShowReportFile(rps);
        }
      }
    }

    /// <summary>
    /// Sets which detail tabs are enabled and what they show, based on how many restore points are
    /// selected.
    /// </summary>
    private void UpdateRestorePointDetails()
    {     
      if (this.InvokeRequired)
      { 
        this.Invoke(new Action(this.UpdateRestorePointDetails)); 
        return;
      }

      // Nothing selected: both tabs are disabled and their contents cleared.
      if (SelectedBackupSet == null && (SelectedRestorePointList == null || SelectedRestorePointList.Count == 0))
      {
        this.restorePointDetails1.LoadBackupSetDetails(null);
        reportText.Text = "";
        SetTabVisibility(xtraTabRestorePointDetails, false);
        SetTabVisibility(xtraTabReport, false);
      }
      else
      {
        SetTabVisibility(xtraTabRestorePointDetails, true);
        // Zero points with a backup set shows backup set details; one point enables the report
        // tab, with a warning icon when its LicenseType is not NONE; two or more disable the
        // report and switch to the details tab.
        switch (SelectedRestorePointList.Count)
        {
          case 0:
            SetTabVisibility(xtraTabReport, false);
            xtraTabRestorePointDetails.Text = "Backup Set Details";
            this.restorePointDetails1.LoadBackupSetDetails(SelectedBackupSet);
            reportText.Text = null;
            break;

          case 1:
            if (SelectedRestorePointList[0].LicenseType != RMRestorePoint.LicenseTypeEnum.NONE)            
              SetTabVisibility(xtraTabReport, true, true);            
            else            
              SetTabVisibility(xtraTabReport, true);

            xtraTabRestorePointDetails.Text = "Restore Point Details"; 
            this.restorePointDetails1.LoadRestorePointDetails(SelectedBackupSet, SelectedRestorePointList);
            // Shows the last cached text at once; when the Report tab is open the report for this
            // point is then loaded or taken from the cache.
            reportText.Text = lastReportText;
            if (xtraTabControl1.SelectedTabPage == xtraTabReport)
            {
              ShowReportFile(this.SelectedRestorePointList[0]);
            }
            break;
          default:
            SetTabVisibility(xtraTabReport, false);
            xtraTabRestorePointDetails.Text = "Restore Point Details"; 
            this.restorePointDetails1.LoadRestorePointDetails(SelectedBackupSet, SelectedRestorePointList);
            reportText.Text = lastReportText;
            xtraTabControl1.SelectedTabPage = xtraTabRestorePointDetails;
            break;
        }
      }
    }

    /// <summary>
    /// Overload for UI-thread callers that have no wait handle to signal.
    /// </summary>
    private void ShowReportFile(RMRestorePoint backup)
    {
      ShowReportFile(backup, null);
    }

    /// <summary>
    /// Returns true and shows the cached text only when the cache holds this snapshot set and is at
    /// most one minute old; an entry stored 90 seconds earlier gives 1.5 minutes, so the cache is
    /// cleared and the call misses.
    /// </summary>
    private bool ShowCachedReport(Guid snapshotSetID)
    {
      if (reportText.InvokeRequired)
      {
        // Invoke returns the delegate's bool, so a worker thread gets the same answer as the UI
        // thread.
        return (bool)reportText.Invoke(new Func<bool>(() => ShowCachedReport(snapshotSetID)));
      }
      if ((DateTime.Now - currentReportTime).TotalMinutes > 1)
      {
        ClearReportCache();
      }
      if (!currentReportShown.Equals(snapshotSetID))
      {
        return false;
      }
      reportText.Text = lastReportText;
      return true;
    }

    /// <summary>
    /// Builds the report text for a restore point from the host, reformats each line and caches it;
    /// may run on a worker thread, and signals are in the finally block on every path.
    /// </summary>
    private void ShowReportFile(RMRestorePoint backup, AutoResetEvent are)
    {
      try
      {
        // Without a restore point or a connected host the report box is blanked.
        if (backup == null
            || string.IsNullOrEmpty(hostName))
        {
          reportText.Text = "";
          return;
        }


        if (ShowCachedReport(backup.SnapshotSetID))
        {          
          return;
        }
        StringBuilder newReportText = new StringBuilder();
        // The report is fetched from the host as one string and read line by line.
        using (StringReader sr = new StringReader(backup.GetReportText(hostName)))
        {
          while (true)
          {
            String s = sr.ReadLine();
            if (s == null) break;
            // Lines are split on '|': with three or more fields the first and third are kept,
            // tab-separated, so "A|B|C" becomes "A", a tab, then "C"; a line without '|' is kept
            // whole; two-field lines are dropped.
            string[] splits = s.Split('|');
            if (splits.Length > 2)
            {
              newReportText.AppendFormat("{0}\t{1}\r\n", splits[0], splits[2]);
            }
            else if (splits.Length == 1)
            {
              newReportText.AppendLine(splits[0]);
            }            
          }
          // A blank line ends the report text.
          newReportText.AppendLine();
        }        
        // Stores the text with its snapshot set ID as the cache entry and displays it.
        SetReportText(backup.SnapshotSetID, newReportText.ToString());        
      }
      catch (Exception ex)
      {
        // On failure the exception text is shown in the report box and the cache is cleared so the
        // next view tries again.
        reportText.Text = ex.ToString();
        Logger.WriteLog("Exception caught: {0}", ex.Message);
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
    /// Marshals to the UI thread, then updates the cached text, the shown ID and the timestamp
    /// together with the display so cache and box agree; failures are logged and clear the cache.
    /// </summary>
    private void SetReportText(Guid snapshotSetID, string report)
    {
      try
      {
        if (reportText.InvokeRequired)
        {
          reportText.Invoke(new Action(() => { this.SetReportText(snapshotSetID, report); }));
          return;
        }
        this.lastReportText = report;
        reportText.Text = lastReportText;
        currentReportShown = snapshotSetID;
        currentReportTime = DateTime.Now;
        return;
      }
      catch (Exception ex)
      {
        Logger.WriteLog("Exception caught: {0}", ex.Message);
        ClearReportCache();
      }      
    }

    /// <summary>
    /// Default overload, passing true.
    /// </summary>
    public bool LoadRestorePoints()
    {
      return LoadRestorePoints(true);
    }

    /// <summary>
    /// Loads the restore points into the backup selection control.
    /// </summary>
    public bool LoadRestorePoints(bool setFocus)
    {
      // Rebuilds the restore point tree from BackupSets and RestorePoints and clears the
      // selection; returns false when anything throws, and the finally block calls OnNodesChecked
      // on the component selector on every path.
      try
      {
        if (this.InvokeRequired)
        {
					var result = this.Invoke(new Action(() => this.LoadRestorePoints()));
					return result is bool && ((bool)result);
        }
        // The lock is on the tree's node collection, so it only excludes other code that locks the
        // same object.
        lock (restorePointSelectorControl.ListAccess.Nodes)
        {
          BackupSetRestorePointTreeItem.LoadDataIntoTree(this.restorePointSelectorControl.ListAccess, this.BackupSets,
						this.RestorePoints, false);
					restorePointSelectorControl.Selection.Clear();
          this.SelectedRestorePointList = new List<RMRestorePoint>();
          this.SelectedBackupSet = null;
          // The handler is called directly so the tabs and action groups reflect the emptied
          // selection.
          restorePointSelectorControl_SelectionChanged(this, null);        
        }        
        return true;
      }
      catch
      {
        return false;
      }
      finally
      {
        this.backupSelectorControl.OnNodesChecked();
      }     
    }

    public string OsVersion { get; set; }

    public string ApplicationName { get; set; }

    /// <summary>
    /// Returns whether a backup set or restore point holds every selected component; the filter
    /// interface decides when present, otherwise saved names are compared with the selection.
    /// </summary>
    protected bool ContainsComponent(RMBackupSet bs, RMRestorePoint rp, bool filterOnAvailable)
    {
      try
      {
        if (InterfaceFilterRestorePoints != null)
        {
          return InterfaceFilterRestorePoints.ContainsComponent(bs, rp, this.ComponentItems.Items.AsReadOnly(), filterOnAvailable);
        }
      }
      catch (NotImplementedException) { }
      // With no selected items everything matches.
      if (selectedComponentItems == null || selectedComponentItems.Count == 0)
      {
        return true;
      }
      List<string> currentComponents = new List<string>();
      if (rp != null)
      {
        // Saved names are bare display names when the first saved component has no server instance
        // or the extension matches on names only, else "Instance\Name"; instance SQL1 and display
        // name Sales give "SQL1\Sales".
        if (rp.SavedComponents != null)
        {
          var components = rp.SavedComponents[0].ServerInstance.Length == 0 || _InterfaceComponentInfo.MatchOnComponentNameOnly() 
            ? rp.SavedComponents.Select(dn => dn.DisplayName)
            : rp.SavedComponents.Select(dn => string.Format("{0}\\{1}", dn.ServerInstance, dn.DisplayName));           
          currentComponents.AddRange(components);
        }
      }
      else if (bs != null)
      {
        var components = bs.SavedComponentInfo[0].ServerInstance.Length == 0 || _InterfaceComponentInfo.MatchOnComponentNameOnly()
          ? bs.SavedComponentInfo.Select(dn => dn.DisplayName)
          : bs.SavedComponentInfo.Select(dn => string.Format("{0}\\{1}", dn.ServerInstance, dn.DisplayName));
        currentComponents.AddRange(components);
      }
      else
      {
        return true;
      }
      // Every selected item must match some saved name, either by its Name or by the extension's
      // matching name; the first item without a match returns false.
      foreach (ComponentItem ci in selectedComponentItems)
      {
        RMComponentInfo testComponent = (RMComponentInfo)ci.Item;        
        bool foundCurrentComponent = false;
        foreach (string currentComponent in currentComponents)
        {          
          if (matchComponent(currentComponent, testComponent.Name) ||
              matchComponent(currentComponent, _InterfaceComponentInfo.GetMatchingComponentName(ci)))
          {
            foundCurrentComponent = true;
          }          
        }
        if (!foundCurrentComponent)
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Determines whether the component is contained within the node.
    /// </summary>
    /// <param name="node">The node.</param>
    /// <returns>
    /// 	<c>true</c> if this instance contains the component; otherwise, <c>false</c>.
    /// </returns>
    protected bool ContainsComponent(TreeListNode node, bool filterOnAvailable)
    {
      // Used for nodes with neither a backup set nor a restore point; the filter interface
      // decides, and otherwise the node is shown.
      try
      {
        if (InterfaceFilterRestorePoints != null)
        {
          return InterfaceFilterRestorePoints.ContainsComponent(node, this.ComponentItems.Items.AsReadOnly(), this.filterCheckBox.Checked);
        }
      }
      catch (NotImplementedException) { }
      return true;
    }

    /// <summary>
    /// Sets the node's check state and its ComponentItem's together so tree and item agree, then
    /// recurses into all children; nodes without a ComponentItem tag are passed through unchanged.
    /// </summary>
    private void CheckNodeAgainstComponentList(RMBackupSet bs, RMRestorePoint rp, TreeListNode node)
    {
      if (node == null)
        return;
      ComponentItem ci;
      if ((ci = (node.Tag as ComponentItem)) != null)
      {
        CheckState cs = CheckComponentItemAgainstList(bs, rp, ci);
        node.CheckState = cs;
        ci.ItemCheckState = cs;
      }
      foreach (TreeListNode childNode in node.Nodes)
      {
        CheckNodeAgainstComponentList(bs, rp, childNode);
      }
    }

    /// <summary>
    /// Decides whether a component belongs to the double-clicked backup set or restore point; the
    /// backup set's list is used when present, the restore point's only when there is no set.
    /// </summary>
    protected virtual CheckState CheckComponentItemAgainstList(RMBackupSet bs, RMRestorePoint rp, ComponentItem ci)
    {
      try
      {
        if (InterfaceFilterRestorePoints != null)
        {
          return InterfaceFilterRestorePoints.IsComponentContained(bs, rp, ci) ? CheckState.Checked : CheckState.Unchecked;
        }
      }
      catch (NotImplementedException) { }
      List<string> currentComponents = new List<string>();
      if (bs != null)
      {
        var components = bs.SavedComponentInfo[0].ServerInstance.Length == 0
          ? bs.SavedComponentInfo.Select(dn => dn.DisplayName)
          : bs.SavedComponentInfo.Select(dn => string.Format("{0}\\{1}", dn.ServerInstance, dn.DisplayName));
        currentComponents.AddRange(components);
      }
      else if (rp != null)
      {
        if (rp.SavedComponents != null)
        {
          var components = rp.SavedComponents.Select(dn => dn.DisplayName);
          currentComponents.AddRange(components);
        }
        else
        {
          var components = rp.SavedComponents.Select(dn => string.Format("{0}\\{1}", dn.ServerInstance, dn.DisplayName));
          currentComponents.AddRange(components);
        }
      }

      // A saved name matches the component by bare name, "Server\Name" or "\Name", so a saved
      // "\Sales" matches component Sales on any server; with no saved names the result is
      // Unchecked.
      RMComponentInfo rci = (RMComponentInfo)ci.Item;
      foreach (string currentComponent in currentComponents)
      {
        if (matchComponent(currentComponent, rci.Name) ||
            matchComponent(currentComponent, string.Format("{0}\\{1}", rci.Server, rci.Name)) ||
            matchComponent(currentComponent, string.Format("\\{0}", rci.Name)))
        {
          return CheckState.Checked;
        }
      }

      return CheckState.Unchecked;
    }

    /// <summary>
    /// Compares two names ignoring case after giving each a trailing backslash, so "SQL1\Sales" and
    /// "sql1\sales\" match; two null or empty values both become empty and match.
    /// </summary>
    private bool matchComponent(string x, string y)
    {
      bool match = false;
      string _x = appendSlash(x);
      string _y = appendSlash(y);
      if (string.IsNullOrEmpty(_x) != string.IsNullOrEmpty(_y))
      {
        match = false;
      }
      if (string.Compare(_x, _y, StringComparison.InvariantCultureIgnoreCase) == 0)
      {
        match = true;
      }
      return match;
    }

    /// <summary>
    /// Null or empty becomes empty; otherwise a backslash is added unless the path already ends
    /// with one.
    /// </summary>
    private string appendSlash(string path)
    {
      string ret = path;
      if (string.IsNullOrEmpty(path))
      {
        return string.Empty;
      }
      if (!path.EndsWith(@"\"))
      {
        ret += @"\";
      }
      return ret;
    }

    /// <summary>
    /// Updates the backupsets and restore points.
    /// </summary>
    public void UpdateBackupsetsAndRestorePoints()
    {
      // Refetches backup sets and restore points, rebuilds the tree, then reselects the previous
      // backup set by BackupSetID and its restore points by SnapshotSetID, and restores the
      // earlier tab if it is still enabled.
      TreeListNode matchingNode = null;
      if (restorePointSelectorControl.InvokeRequired)
      {
        restorePointSelectorControl.Invoke(new Action(() => UpdateBackupsetsAndRestorePoints()));
        return;
      }
      //We will want to find matching backup set results based on BackupSetID on backupsets
      //We will want to find matching restore points based on Snapshot Set IDs

      RMBackupSet previousBackupSet = null;
      XtraTabPage previousTab = xtraTabControl1.SelectedTabPage;
      List<RMRestorePoint> previousRestorePoints = new List<RMRestorePoint>(); ;
      if (this.SelectedBackupSet != null)
      {
        // The backup set is cloned before the reload, since LoadRestorePoints resets
        // SelectedBackupSet to null.
        previousBackupSet = (RMBackupSet)this.SelectedBackupSet.Clone();
      }
      if (this.SelectedRestorePointList != null)
      {
        previousRestorePoints = new List<RMRestorePoint>(this.SelectedRestorePointList);
      }
      // Without a host both lists are emptied, so the tree is rebuilt empty.
      if (string.IsNullOrEmpty(hostName))
      {
        this.BackupSets = new List<RMBackupSet>();
        this.RestorePoints = new List<RMRestorePoint>();
      }
      else
      {
        this.BackupSets = RMDataSource.GetBackupSets(this.extensionName);
        this.RestorePoints = RMDataSource.GetRestorePoints(this.extensionName);
      }

      LoadRestorePoints(false);

      restorePointSelectorControl.Selection.Clear();
      // With no earlier backup set the selection stays empty, and the tab and action groups are
      // not restored here.
      if (previousBackupSet == null)
      {        
        return; // we are done, return without doing anything below
      }
      for (int i = 0; i < restorePointSelectorControl.ListAccess.Nodes.Count; i ++)
      {
        matchingNode = restorePointSelectorControl.ListAccess.Nodes[i];
        RMBackupSet matchingBackupSet = BackupSetRestorePointTreeItem.GetBackupSet(matchingNode);
        if (matchingBackupSet != null)
        {
          if (matchingBackupSet.BackupSetID.Equals(previousBackupSet.BackupSetID))
          {            
            // we found our BackupSet match and it has no children
            if (previousRestorePoints.Count != 0)
            {
              // When restore points were selected the set node itself is not selected; its
              // matching child nodes are added below instead.
              break;
            }                      
            restorePointSelectorControl.Selection.Add(matchingNode);
            break;                                               
          }
        }
      }

      // if we found our matching node, lets match our SV nodes
      //  - if we don't find any matches to the restore points, we want
      //    to leave the catch all BackupSet node selected
      if (matchingNode == null)
      {        
        return; // our backup set that was selected has disappeared...
      }
      foreach (TreeListNode resultSvNode in matchingNode.Nodes)
      {
        RMRestorePoint selectedSv = BackupSetRestorePointTreeItem.GetRestorePoint(resultSvNode);
        foreach (RMRestorePoint previousSv in previousRestorePoints)
        {
          // Matched restore points go back into the tree selection and, unless already present,
          // into SelectedRestorePointList.
          if (previousSv.SnapshotSetID == selectedSv.SnapshotSetID)
          {
            restorePointSelectorControl.Selection.Add(resultSvNode);
            if (!SelectedNodeExists(previousSv))
              SelectedRestorePointList.Add(previousSv);
          }
        }
      }

      // restore the previously select tab
      if (previousTab.PageEnabled)
      {
        // Only a tab that is still enabled after the reload is reselected.
        xtraTabControl1.SelectedTabPage = previousTab;
      }
      // make sure the buttons update with the newly found search results

      UpdateActionGroupsSelection();
    }

    /// <summary>
    /// Linear search over SelectedRestorePointList by SnapshotSetID; the list must not be null.
    /// </summary>
    private bool SelectedNodeExists(RMRestorePoint newRP)
    {
      bool exists = false;
      foreach (RMRestorePoint currRP in this.SelectedRestorePointList)
      {
        if (currRP.SnapshotSetID == newRP.SnapshotSetID)
        {
          exists = true;
          break;
        }
      }
      return exists;
    }
        
    /// <summary>
    /// Gets or sets the backup selector image list.
    /// </summary>
    /// <value>The backup selector image list.</value>
    protected ImageList BackupSelectorImageList
    {
      // The as cast yields null when the selector holds an image collection that is not an
      // ImageList.
      get { return backupSelectorControl.SelectImageList as ImageList; }
      set { backupSelectorControl.SelectImageList = value; }
    }

    /// <summary>
    /// Gets or sets the restore point image list.
    /// </summary>
    /// <value>The restore point image list.</value>
    protected ImageList RestorePointImageList 
    {
      get { return restorePointSelectorControl.ImageList as ImageList; }
      set {  restorePointSelectorControl.ImageList = value; }
    }
    /// <summary>
    /// Gets the RM data source.
    /// </summary>
    /// <value>The RM data source.</value>
    public IRMGlobalDataSource RMDataSource { get; private set; }

    /// <summary>
    /// Detaches the four handlers from any earlier source before attaching them to the new one, so
    /// a pane switched between sources receives events only from the latest.
    /// </summary>
    public void SetRmDataSurce(IRMGlobalDataSource ds)
    {
      if (RMDataSource != null)
      {
        RMDataSource.ExtensionBackupSetsChanged -= new EventHandler<ExtensionDataEventArgs>(RMDataSource_ExtensionBackupSetsChanged);
        RMDataSource.ExtensionComponentInfoChanged -= new EventHandler<ExtensionDataEventArgs>(RMDataSource_ExtensionComponentInfoChanged);
        RMDataSource.ExtensionRestorePointsChanged -= new EventHandler<ExtensionDataEventArgs>(RMDataSource_ExtensionRestorePointsChanged);
        RMDataSource.ServerChanged -= new EventHandler<ServerChangedEventArgs>(RMDataSource_ServerChanged);
      }
      RMDataSource = ds;
      RMDataSource.ExtensionBackupSetsChanged += new EventHandler<ExtensionDataEventArgs>(RMDataSource_ExtensionBackupSetsChanged);
      RMDataSource.ExtensionComponentInfoChanged += new EventHandler<ExtensionDataEventArgs>(RMDataSource_ExtensionComponentInfoChanged);
      RMDataSource.ExtensionRestorePointsChanged += new EventHandler<ExtensionDataEventArgs>(RMDataSource_ExtensionRestorePointsChanged);
      RMDataSource.ServerChanged += new EventHandler<ServerChangedEventArgs>(RMDataSource_ServerChanged);
    }

    /// <summary>
    /// On a server change the component tree, component list, selection and component details are
    /// reset to empty; the restore point tree itself is not rebuilt here.
    /// </summary>
    private void RMDataSource_ServerChanged(object sender, ServerChangedEventArgs e)
    {
      this.backupSelectorControl.ClearComponents();
      componentList = new ComponentItemList();
      this.selectedComponents = new List<string>();
      this.selectedComponentItems = new List<ComponentItem>();
      this.restorePointSelectorControl_SelectionChanged(this, null);
      this.UpdateSelecedComponentDetails(null);
    }

    protected bool DoesEventApply(ExtensionDataEventArgs e, bool checkExtensionName)
    {
      return DoesEventApply(e, checkExtensionName, true);
    }

    /// <summary>
    /// An event applies only with a data source and host, a matching extension name compared
    /// case-sensitively when checkExtensionName is set, and a parent when mustBeLoaded is set;
    /// ParentChanged reloads what was skipped.
    /// </summary>
    protected bool DoesEventApply(ExtensionDataEventArgs e, bool checkExtensionName, bool mustBeLoaded)
    {
      if (e == null || this.RMDataSource == null || string.IsNullOrEmpty(this.RMDataSource.ServerHostName))
      {
        return false;
      }
      if (checkExtensionName && (!e.ExtensionName.Equals(this.extensionName)))
      {
        return false;
      }
      if (mustBeLoaded && this.Parent == null)
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Restore point changes rebuild the whole tree, which shows backup sets and restore points
    /// together; backup set changes below do the same.
    /// </summary>
    private void RMDataSource_ExtensionRestorePointsChanged(object sender, ExtensionDataEventArgs e)
    {
      if (DoesEventApply(e, true))
      {
        UpdateBackupsetsAndRestorePoints();
      }
    }

    private void RMDataSource_ExtensionComponentInfoChanged(object sender, ExtensionDataEventArgs e)
    {
      if (DoesEventApply(e, true))
      {
        LoadComponentInfo();
      } 
    }

    private void RMDataSource_ExtensionBackupSetsChanged(object sender, ExtensionDataEventArgs e)
    {
      if (DoesEventApply(e, true))
      {
        UpdateBackupsetsAndRestorePoints();
      }
    }

    /// <summary>
    /// Rebuilds ComponentItems from the data source and shows the loading spinner while the
    /// extension's component data is not ready.
    /// </summary>
    internal void UpdateComponentItems()
    {
      if (this.restorePointSelectorControl.InvokeRequired)
      {
        this.restorePointSelectorControl.Invoke(new Action(() => UpdateBackupsetsAndRestorePoints()));
        return;
      }
      ComponentItems.Items.Clear();
      // With no host the list stays empty and the spinner is left as it was.
      if (!string.IsNullOrEmpty(hostName))
      {
        if (this.RMDataSource.IsComponentDataReady(this.extensionName))
        {          
          // Ready data hides the spinner before the items are added.
          this.SetComponentVisibility(false);
          foreach (RMComponentInfo rpo in RMDataSource.GetComponentInfo(extensionName))
          {
            ComponentItems.Items.Add(new ComponentItem(rpo));
          }
        }
        else 
        {
          this.SetComponentVisibility(true);
        }
      }
    }

    /// <summary>
    /// Wired to both Move and Resize of the selector and keeps the loading panel inside it with
    /// equal side margins: a selector 354 wide with a left margin of 3 gives Left 3 and Width 348;
    /// height is the selector's minus the panel top and both bottom margins.
    /// </summary>
    private void backupSelectorControl_Move(object sender, EventArgs e)
    {
      if (pnlComponentsLoading.InvokeRequired)
      {
        pnlComponentsLoading.Invoke(new Action(() => backupSelectorControl_Move(sender, e)));
        return;
      }
      this.pnlComponentsLoading.Left = this.pnlComponentsLoading.Margin.Left;
      this.pnlComponentsLoading.Width = this.backupSelectorControl.Width - (2 * this.pnlComponentsLoading.Left);
      this.pnlComponentsLoading.Height = this.backupSelectorControl.Height - this.pnlComponentsLoading.Top -
        this.backupSelectorControl.Margin.Bottom - this.pnlComponentsLoading.Margin.Bottom;
    }

    /// <summary>
    /// Visible and Active switch together, so the spinner animates only while shown.
    /// </summary>
    protected void SetComponentVisibility(bool visible)
    {
      if (pnlComponentsLoading.InvokeRequired)
      {
        pnlComponentsLoading.Invoke(new Action(() => SetComponentVisibility(visible)));
        return;
      }
      this.pnlComponentsLoading.Visible = visible;
      this.pnlComponentsLoading.Active = visible;
    }

    /// <summary>
    /// Refilters only for the SqlServer extension, which is the only one whose Load makes the
    /// checkbox visible.
    /// </summary>
    private void filterCheckBox_CheckedChanged(object sender, EventArgs e)
    {
      if (this.restorePointSelectorControl.InvokeRequired)
      {
        this.restorePointSelectorControl.Invoke(new Action(() => filterCheckBox_CheckedChanged(sender, e)));
        return;
      }
      // The guard is checked after marshalling, so it applies whichever thread raised the event.
      if (this.preventFilterCheckboxEvent)
        return;
      // I'm not sure if this is the best way to do this, but for SQL Server 
      // I'm going to literally plug in the logic changes here since it is the only one haveing
      // this issue
      
      // check for sql server
      if (string.Equals(extensionName, "SqlServer", StringComparison.InvariantCultureIgnoreCase) && 
        restorePointSelectorControl != null &&
        restorePointSelectorControl.ListAccess != null)
      {
        // After refiltering, selected nodes that are now hidden (visible index below zero) are
        // collected first and removed afterwards, so the selection is not changed while it is
        // being enumerated.
        restorePointSelectorControl.ListAccess.FilterNodes();
        // the rp nodes selected and aren't visible must be removed
        List<TreeListNode> nonSelectedNodes = new List<TreeListNode>();
        foreach (TreeListNode node in this.restorePointSelectorControl.Selection)
        {
          if (restorePointSelectorControl.ListAccess.GetVisibleIndexByNode(node) < 0)
          {
            nonSelectedNodes.Add(node);
          }
        }
        foreach (var node in nonSelectedNodes)
        {
          restorePointSelectorControl.Selection.Remove(node);
        }
        // Recomputes the selection properties, action groups and tabs from the nodes still
        // selected.
        restorePointSelectorControl_SelectionChanged(null, null);
      }     
    }
  }
}
