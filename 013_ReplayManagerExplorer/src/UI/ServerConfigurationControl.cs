/*
 * Hosts five configuration controls, one per tab page, and coordinates loading, saving and warning
 * icons across them. A load queues each applicable control's GetServerData on the thread pool with
 * its own ManualResetEvent, waits on all the events, reports the first control error, and
 * otherwise calls LoadConfig on every control. Setting Active to true loads and picks a tab, and
 * setting it false saves the dirty controls. The recheckEnable flag, shared by all these paths,
 * keeps RecheckTabIcons from running while a load or save is in progress.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using System.Threading;
using ReplayManagerExplorer.UI.Config;
using System.Linq;
using Galnoren.Common.Logging;
using ReplayManagerExplorer.Extensions.Common;

namespace ReplayManagerExplorer.UI
{
  public partial class ServerConfigurationControl : UserControl, IRMDataSourceCapable
  {
    private bool active;

    /// <summary>
    /// Keys stay in this map even after an extension page is removed from the tab control, so every
    /// loop over it also visits hidden pages.
    /// </summary>
    Dictionary<DevExpress.XtraTab.XtraTabPage, IConfigControl> configControls;
    /// <summary>
    /// When not null, StartControl reselects this page instead of jumping to the highest-priority
    /// page that needs configuration.
    /// </summary>
    DevExpress.XtraTab.XtraTabPage alreadySelectedTab;

    /// <summary>
    /// While false, RecheckTabIcons returns at once, so ConfigurationChanged events raised during a
    /// load or save do not redraw icons midway; the load and save paths call it themselves once
    /// they finish.
    /// </summary>
    bool recheckEnable = true;

    public ServerConfigurationControl()
    {

      InitializeComponent();

      configControls = new Dictionary<DevExpress.XtraTab.XtraTabPage, IConfigControl>();
      configControls[tabLicense] = (IConfigControl)licenseConfigControl1;
      configControls[tabSysConfig] = (IConfigControl)systemConfigControl1;
      configControls[tabNotifications] = (IConfigControl)notificationConfigControl1;
      configControls[tabOptions] = (IConfigControl)optionConfigControl1;
      configControls[tabVerify] = (IConfigControl)verificationConfigControl1;

      foreach (var ctrlKey in configControls)
        ctrlKey.Value.ConfigurationChanged += new EventHandler(ConfigControl_ConfigurationChanged);

      systemConfigControl1.ConfigurationControl = verificationConfigControl1;

      alreadySelectedTab = null;
    }

    void ConfigControl_ConfigurationChanged(object sender, EventArgs e)
    {
      RecheckTabIcons();
    }

    public bool Active
    {
      get { return active; }
      set 
      { 
        // Each assignment runs a full load or save on the calling thread, even when the value does
        // not change.
        active = value;
        if (active)
          StartControl();
        else
          StopControl();
      }
    }

    public bool LoadError { get; private set; }

    public void RefreshControl()
    {
      // Runs on the UI thread because BeginLoadAllTabData adds and removes tab pages.
      if (this.InvokeRequired)
      {
        this.Invoke(new Action(RefreshControl));
        return;
      }
      // Blocks until every queued GetServerData has signalled its handle; the handles are disposed
      // only after that.
      var handles = BeginLoadAllTabData();
      FinishLoadAllTabData(handles);

      foreach (var h in handles)
      {
        try
        {
          if (h != null)
            h.Dispose();
        }
        catch { }
      }
    }

    /// <summary>
    /// The worker thread waits on the returned handles, so the caller may wait on them too but must
    /// not dispose them before that thread is done.
    /// </summary>
    public List<WaitHandle> BackgroundRefreshControl()
    {
      var waitHandles = BeginLoadAllTabData();
      var refreshThread = new Thread(new ParameterizedThreadStart((o) =>
        {
          FinishLoadAllTabData(o as List<WaitHandle>);
        }));
      refreshThread.Start(waitHandles);

      return waitHandles;
    }

    private List<WaitHandle> BeginLoadAllTabData()
    {
      recheckEnable = false;
      
      var waitHandles = new List<WaitHandle>();

      foreach (var kp in configControls)
      {
        var ctrl = kp.Value;

        //hide extension configs that don't apply
        var extCtrl = ctrl as IExtensionConfigControl;
        if (extCtrl != null)
        {
          // Add appends a page that was removed earlier, so it comes back at the end of the tab
          // list rather than in its designer position.
          if (extCtrl.IsApplicable(RMDataSource.ExtensionList))
          {
            //see if its already there or not
            if (!xtraTabControl1.TabPages.Contains(kp.Key))
              xtraTabControl1.TabPages.Add(kp.Key);
          }
          else
          {
            xtraTabControl1.TabPages.Remove(kp.Key);
            continue;
          }
        }

        // GetServerData gets this unsignalled event as its state and must Set it; otherwise the
        // WaitOne in FinishLoadAllTabData, which has no timeout, blocks forever.
        var waitHandle = new ManualResetEvent(false);
        waitHandles.Add(waitHandle);
        ThreadPool.QueueUserWorkItem(ctrl.GetServerData, waitHandle);
      }
      return waitHandles;
    }

    private void FinishLoadAllTabData(List<WaitHandle> waitHandles)
    {
      if ((waitHandles == null) || (waitHandles.Count == 0))
      {
        Logger.WriteLogDebug("Called with null or empty argument");
        return;
      }
      
      foreach (var waitHandle in waitHandles)
        waitHandle.WaitOne();

      // Only the first control with an ExceptionMessage is shown. On a worker thread the dialog is
      // posted with BeginInvoke, so this method does not wait for the user.
      foreach (var ctrl in configControls.Values)
      {
        if (!string.IsNullOrEmpty(ctrl.ExceptionMessage))
        {
          LoadError = true;
          Action showMessageAction = () =>
            {
              XtraMessageBox.Show(string.Format("There was an error loading the configuration information.\n\nError Message:\n{0}", ctrl.ExceptionMessage), "Configure Server");
            };

          if (InvokeRequired)
            this.BeginInvoke(showMessageAction);
          else
            showMessageAction();
          break;
        }
      }

      // For BackgroundRefreshControl, LoadConfig runs on the worker thread rather than the UI
      // thread.
      if (!LoadError)
        foreach (var ctrl in configControls.Values)
          ctrl.LoadConfig();

      recheckEnable = true;

      RecheckTabIcons();
    }

    protected void StartControl()
    {
      recheckEnable = false;
      
      // LoadError is only ever set to true during a load, so it is reset here and stays true until
      // the next activation.
      LoadError = false;

      RefreshControl();

      recheckEnable = true;

      if (alreadySelectedTab != null)
      {
        xtraTabControl1.SelectedTabPage = alreadySelectedTab;
        return;
      }

      var needsConfig = CheckConfig();
      if (needsConfig.Count > 0)
        xtraTabControl1.SelectedTabPage = needsConfig[0].Key;
      
    }

    protected void StopControl()
    {
      SaveAllSettings();
    }

    /// <summary>
    /// Returns true and a line per failure when SaveSettings returns false for any dirty control.
    /// Clean controls and extension controls that do not apply are skipped. Each message takes the
    /// API's ErrorMessage, read right after the failed call.
    /// </summary>
    private Tuple<bool, string> SaveAllSettings()
    {
      recheckEnable = false;

      bool error = false;
      string errorMessage = string.Empty;
      StringBuilder errorReport = new StringBuilder();

      foreach(var t in configControls.Keys)
      {
        IConfigControl t2 = configControls[t];
        if (t2.IsDirty)
        {
          var ecc = t2 as IExtensionConfigControl;
          if ((ecc == null) || ecc.IsApplicable(RMDataSource.ExtensionList))
          {
            if (!t2.SaveSettings())
            {
              string currentErrorMsg = ReplayManagerAPI.ReplayManagerObject.ErrorMessage;
              string statusMessage = string.Format("Error saving config ({0}): {1}", t.Text, currentErrorMsg);
              Logger.WriteLog(statusMessage);
              errorReport.AppendLine(statusMessage);
              error = true;
            }
          }
        }
      }

      recheckEnable = true;
      RecheckTabIcons();

      if (error)
        errorMessage = errorReport.ToString();

      return new Tuple<bool, string>(error, errorMessage);
    }

    /// <summary>
    /// Returns true only when saving failed and the user pressed Cancel, telling the caller to keep
    /// the configuration area open. Invoke runs the dialog on the UI thread and hands its result
    /// back.
    /// </summary>
    public bool SavingSettingsWithErrorDialogKeepFocus()
    {
      Tuple<bool, string> result = SaveAllSettings();
      if (result.Item1)
      {
        DialogResult insertResult;
        Func<DialogResult> mbFunc = () => XtraMessageBox.Show(string.Format("{0}\n\nPress OK to ignore these errors.  Press Cancel to remain in the configuration area.", result.Item2), "Error Saving Configuration Settings", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
        if (InvokeRequired)
          insertResult = (DialogResult)Invoke(mbFunc);
        else
          insertResult = mbFunc();

        if (insertResult == DialogResult.Cancel)
          return true;
      }

      return false;
    }

    private List<KeyValuePair<DevExpress.XtraTab.XtraTabPage, IConfigControl>> CheckConfig()
    {
      RecheckTabIcons();

      // Sorting on the negated priority puts the highest priority first; priorities 1, 5 and 3
      // come out as 5, 3, 1.
      var result = configControls.Where(x => x.Value.NeedsConfiguration).OrderBy(x => -x.Value.ConfigurationPriority).ToList();
      return result ?? new List<KeyValuePair<DevExpress.XtraTab.XtraTabPage, IConfigControl>>();
    }


    void RecheckTabIcons()
    {
      if (!recheckEnable) return;
      if (this.xtraTabControl1.InvokeRequired)
      {
        this.xtraTabControl1.Invoke(new Action(RecheckTabIcons));
        return;
      }
      
      // Pages that need configuration get the warning image, and all others have it cleared.
      foreach (var kp in configControls)
        kp.Key.Image = kp.Value.NeedsConfiguration ? ReplayManagerExplorer.Properties.Resources.warning : null;
    }

    public IRMGlobalDataSource RMDataSource { get; private set; }

    /// <summary>
    /// Unsubscribing first keeps a repeated call from attaching the handler twice. The source must
    /// be set before Active becomes true, because loading reads its ExtensionList.
    /// </summary>
    public void SetRmDataSurce(IRMGlobalDataSource ds)
    {
      if (RMDataSource != null)
        RMDataSource.ServerChanged -= RMDataSource_ServerChanged;

      RMDataSource = ds;
      RMDataSource.ServerChanged += new EventHandler<ServerChangedEventArgs>(RMDataSource_ServerChanged);

      foreach (var cc in configControls.Values)
        if (cc is IRMDataSourceCapable) ((IRMDataSourceCapable)cc).SetRmDataSurce(ds);
    }

    void RMDataSource_ServerChanged(object sender, ServerChangedEventArgs e)
    {
    }
  }
}
