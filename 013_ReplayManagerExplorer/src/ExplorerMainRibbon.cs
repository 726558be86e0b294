/*
 * Runs the main explorer window. At load it finds plugin types by reflection and builds the
 * navigation bar. When the user picks a server from the tree, it verifies and authenticates the
 * connection, then rebuilds plugin state on a background worker. The current server address and
 * alias and the plugin dictionary are static and guarded by staticLock, so static helpers such as
 * GetBackupDialog and ConnectToServerPromptForCredentials can reach them. The loadState flag,
 * applied by ToggleActiveState, switches the whole window between a busy, disabled state and an
 * interactive one. Methods that touch controls check InvokeRequired and re-invoke themselves on
 * the UI thread, so worker and thread-pool code can call them directly.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;
using System.Linq;
using System.Threading;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraNavBar;
using DevExpress.XtraNavBar.ViewInfo;
using ReplayManagerAPI;
using ReplayManagerAPI.Extension;
using ReplayManagerAPI.Server;
using ReplayManagerCommon.UI;
using ReplayManagerExplorer.Properties;
using ReplayManagerExplorer.UI;
using ReplayManagerExplorer.UI.Config;
using ReplayManagerExplorer.Extensions.Common;
using ReplayManagerExplorer.UI.Controls;
using DevExpress.XtraEditors.Controls;
using Galnoren.Common.Logging;
using ReplayManagerExplorer.Common.Processes;

namespace ReplayManagerExplorer
{
    public partial class ExplorerMainRibbon : RibbonForm
    {
        // Lock protecting the shared static state
        private static readonly object staticLock = new object();

        // Shared information for clientbase plugins
        private static string currentServer = string.Empty;
        /// <summary>
        /// Display name of the connected server, kept beside currentServer and shown in the title
        /// and status bar as "alias (address)".
        /// </summary>
        private static string currentServerAlias = string.Empty;
       /// <summary>
       /// Plugin instances keyed by the name each returns from GetServerExtensionName; filled in
       /// the Load handler and read by the worker, the navigation handlers, FormClosing and
       /// GetBackupDialog, each time under staticLock.
       /// </summary>
       private static Dictionary<string, ExplorerGUIPlugin> pluginControls = new Dictionary<string, ExplorerGUIPlugin>();
        /// <summary>
        /// Single shared data source handed to every child control and plugin; it also raises the
        /// heartbeat, authentication and list-changed events this form listens to.
        /// </summary>
        private static readonly RMGlobalDataSource dataSource = RMGlobalDataSource.GetInstance();
        /// <summary>
        /// Settings key for the server group's height, written on mouse-up and read back in the
        /// Load handler with 120 as the default.
        /// </summary>
        private const string REGKEY_ServerSelectorHeight = "ServerSelectorHeight";
        /// <summary>
        /// Owner window for the credentials dialog, set in the constructor so the static
        /// ConnectToServerPromptForCredentials can parent its dialog on this form.
        /// </summary>
        private static IWin32Window window;

        /// <summary>
        /// Address of the connected server, or empty when disconnected; SetCheckedNode and
        /// DisconnectFromServer are its only writers, and LoadAllInfo and ToggleActiveState branch
        /// on whether it is empty.
        /// </summary>
        internal static string CurrentServer
        {
            // A null field reads as an empty string, so callers can use string.IsNullOrEmpty or
            // compare it directly without a null check.
            get => (string)(currentServer ?? string.Empty).Clone();
            private set
            {
                // The unlocked comparison skips taking the lock when the assignment changes
                // nothing; the value is tested again under staticLock before it is written.
                if (currentServer != value)
                {
                    lock (staticLock)
                    {
                        if (currentServer != value)
                        {
                            currentServer = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Alias counterpart of CurrentServer with the same null-to-empty read and locked write; a
        /// rename in the tree can change it without touching the address.
        /// </summary>
        internal static string CurrentServerAlias
        {
            get => (string)(currentServerAlias ?? string.Empty).Clone();
            private set
            {
                if (currentServerAlias != value)
                {
                    lock (staticLock)
                    {
                        if (currentServerAlias != value)
                        {
                            currentServerAlias = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True while a connect, disconnect or plugin load is under way; every place that assigns
        /// it then calls ToggleActiveState, which reads it to disable or re-enable the window.
        /// </summary>
        private bool loadState = true;

        /// <summary>
        /// Runs LoadAllInfo off the UI thread; RefreshExplorer starts it, and calling
        /// RunWorkerAsync again while it is still busy throws InvalidOperationException.
        /// </summary>
        private readonly BackgroundWorker workerThread = new BackgroundWorker();

        /// <summary>
        /// Stamped when LoadAllInfo begins so LoadAllInfoCompleted can trace how long the load
        /// took.
        /// </summary>
        private DateTime loadStart;

        /// <summary>
        /// Plugin names in display order, built once in the Load handler: the volumes extension
        /// first, the rest in case-insensitive alphabetical order. LoadAllInfo walks plugins in
        /// this order.
        /// </summary>
        private List<string> pluginControlsKeys;
        /// <summary>
        /// Cached reflection handle to the navigation bar's non-public viewInfo field, looked up on
        /// first use by GetViewInfo.
        /// </summary>
        private FieldInfo viewInfoField;
        /// <summary>
        /// Pixel distance around the server group's bottom edge within which the vertical resize
        /// cursor is offered.
        /// </summary>
        private const int mouseResizeBorderWidth = 3;
        /// <summary>
        /// True from a mouse-down on the resize band until the next mouse-up; while set, mouse
        /// moves resize the group instead of hit-testing.
        /// </summary>
        private bool isResizing;
        /// <summary>
        /// Set by the mouse-move hit test while the pointer is over the resize band, so that the
        /// next mouse-down starts a drag.
        /// </summary>
        private bool canResize;
        /// <summary>
        /// Group height captured at mouse-down; -1 marks that no drag is active, and
        /// AdjustGroupSize(MouseEventArgs) then leaves the height alone.
        /// </summary>
        private int prevHeight = -1;
        /// <summary>
        /// Pointer Y captured at mouse-down; the drag delta is the current Y minus this value, and
        /// -1 again means no drag.
        /// </summary>
        private int mousePos = -1;


        /// <summary>
        /// Initializes the main ribbon window object
        /// </summary>
        public ExplorerMainRibbon()
        { 
            // Must run before anything else touches the controls created by InitializeComponent.
            InitializeComponent();

            // Worker thread for updating heavy server connections.
            workerThread.DoWork += LoadAllInfo;
            // The completion handler clears loadState and re-enables the window once LoadAllInfo
            // returns; a BackgroundWorker raises it even when DoWork throws.
            workerThread.RunWorkerCompleted += LoadAllInfoCompleted;

            // Save this form as the window for all dialog
            window = this;

            // Want to subscribe to events in order to allow the load state to be modified
            RMGlobalDataSource.GetInstance().AsyncListChanged += dataSource_AsyncListChanged;

            // Both crash hooks log and then force the window out of its busy state, so an
            // unhandled exception does not leave the form disabled behind a wait cursor.
            AppDomain.CurrentDomain.UnhandledException += GUI_UnhandledException;
            // Covers exceptions raised while the UI thread is handling messages.
            Application.ThreadException += GUI_ThreadException;
        }

        /// <summary>
        /// Logs the exception and then each inner exception in turn, then clears loadState and
        /// reapplies the window state; the toggle is wrapped so a failure there is logged instead
        /// of being raised from inside the handler.
        /// </summary>
        private void GUI_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject is typed as object; a payload that is not an Exception casts to
            // null, so nothing is logged for it.
            var ex = e.ExceptionObject as Exception;
            while (ex != null)
            {
                Logger.WriteLog("Unhandled exception caught.  GUI loadState is [{0}] -- {1}", loadState, ex.Message);
                ex = ex.InnerException;
            }

            try
            {
                loadState = false;
                // ToggleActiveState marshals itself to the UI thread, so this call works even when
                // the exception was reported on another thread.
                ToggleActiveState();
            }
            catch (Exception f)
            {
                Logger.WriteLog("Exception caught while toggling active state: {0}", f.Message);
            }
        }

        /// <summary>
        /// Same log-and-recover sequence as GUI_UnhandledException, for exceptions delivered
        /// through Application.ThreadException.
        /// </summary>
        private void GUI_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            var ex = e.Exception;
            while (ex != null)
            {
                Logger.WriteLog("Thread exception caught.  GUI loadState is [{0}] -- {1}", loadState, ex.Message);
                ex = ex.InnerException;
            }

            try
            {
                loadState = false;
                ToggleActiveState();
            }
            catch (Exception f)
            {
                Logger.WriteLog("Exception caught while toggling active state: {0}", f.Message);
            }
        }

        /// <summary>
        /// Prepares the window once. It wires the shared data source into the child controls,
        /// restores layout and the server list, and creates every concrete plugin type found in
        /// this and the entry assembly. It then sorts the plugin names, registers the server
        /// context-menu actions, and finally hides the splash screen.
        /// </summary>
        private void ExplorerMainRibbon_Load(object sender, EventArgs e)
        {
            try
            {
                // Setup the base nav bar
                explorerTabControl.BeginUpdate();

                // Hide the main panel
                this.clientPanel.Visible = false;

                // Set the datasource for the report control
                this.reportsManagerControl.SetRmDataSurce(dataSource);
                this.scheduleManagerControl.SetRmDataSurce(dataSource);
                this.serverTreeList.SetRmDataSurce(dataSource);
                this.serverConfigManagerControl.SetRmDataSurce(dataSource);
                this.jobQueueListControl1.SetRmDataSurce(dataSource);

                // Hide the tabs on the control
                explorerTabControl.ShowTabHeader = DefaultBoolean.False;

                // Hide the items available
                SetVisibilityOnBasicNavBarItems(false);

                // Restore the position of the form.
                AppSettings.RestoreForm(this);

                // When the dialog is created it must watch the heartbeat and reauthenication events.
                dataSource.HeartbeatFailure += dataSource_HeartbeatFailure;
                // Both handlers call DisconnectFromServer, so losing the heartbeat or the
                // credentials drops the window back to the disconnected view.
                dataSource.AuthenicationCredentialsNeeded += dataSource_AuthenicationCredentialsNeeded;

                // Setup the data structures on static data from global.
                dataSource.ExplorerPluginInterfaceDictionary = new Dictionary<string, ExplorerPluginInterfaceSet>();

                // The stored value comes back as object and only an int is applied;
                // AdjustGroupSize clamps it between 96 and 80% of the navigation bar height.
                var posObj = AppSettings.GetValue(REGKEY_ServerSelectorHeight, 120);
                if (posObj != null)
                {
                    if (posObj is int height)
                    {
                        AdjustGroupSize(height);
                    }
                }

                // InitializeComponent assigns null to this back-reference, so it is set here,
                // before the server list is loaded.
                serverTreeList.RMEMainRibbon = this;

                // Load the server list.
                serverTreeList.LoadServerList();

                // The plugin dictionary and the sorted key list are built under staticLock because
                // the worker, the navigation handlers and GetBackupDialog read them under the same
                // lock.
                lock (staticLock)
                {
                    // pluginControls starts as an empty dictionary; it is recreated here only if
                    // it was left null.
                    if (pluginControls == null)
                    {
                        // Setup all the availabe extensions and make them visible
                        pluginControls = new Dictionary<string, ExplorerGUIPlugin>();
                    }

                    // Clear the current items in this panel
                    pluginTabPage.Controls.Clear();

                    // Startup the extensions on the server
                    var asemList = new List<Assembly>();
                    var typeList = new List<Type>();
                    // Plugins are searched in the executing and the entry assembly; when both are
                    // the same assembly, Distinct keeps a single copy so its types are not scanned
                    // twice.
                    asemList.Add(Assembly.GetExecutingAssembly());
                    asemList.Add(Assembly.GetEntryAssembly());
                    foreach (var assem in new List<Assembly>(asemList.Distinct<Assembly>()))
                    {
                        // Keeps only concrete classes deriving from ExplorerGUIPlugin at any
                        // depth, since IsSubclassOf follows the whole base chain.
                        typeList.AddRange(from t in assem.GetTypes() where !t.IsAbstract && t.IsSubclassOf(typeof(ExplorerGUIPlugin)) select t);
                    }

                    // Removes any type that was gathered more than once.
                    typeList = new List<Type>(typeList.Distinct<Type>());
                    foreach (var rp in typeList)
                    {
                        if (rp.IsAbstract || !rp.IsSubclassOf(typeof(ExplorerGUIPlugin)))
                        {
                            continue;
                        }

                        ExplorerGUIPlugin instancePlugin = null;
                        try
                        {
                            // Activator.CreateInstance needs a public parameterless constructor; a
                            // plugin that fails to construct is logged and skipped without
                            // stopping the load.
                            instancePlugin = Activator.CreateInstance(rp) as ExplorerGUIPlugin;
                        }
                        catch (Exception e1)
                        {
                            Logger.WriteLog("Unable to create instance of plugintype {0}, ex: {1}", rp.FullName, e1.ToString());
                        }

                        // Check that it is a plugin
                        if (instancePlugin == null) continue;
                        // The plugin receives the shared data source before any of its other
                        // methods are called here.
                        instancePlugin.RMDataSource = dataSource;
                        var extName = instancePlugin.GetServerExtensionName();
                        // Dictionary.Add throws ArgumentException when two plugins report the same
                        // extension name; that exception leaves the Load handler once the finally
                        // block has run EndUpdate.
                        pluginControls.Add(extName, instancePlugin);
                        // A plugin without a navigation control stays in pluginControls and still
                        // receives unload calls from the worker, but it gets no nav item or pane
                        // and the worker never loads it.
                        var ctl = instancePlugin.GetNavigationControl();
                        if (ctl == null)
                        {
                            continue;
                        }

                        // Records the plugin's interface set under its extension name in the
                        // dictionary that was reset earlier in this handler.
                        dataSource.ExplorerPluginInterfaceDictionary[extName] = ctl.Interfaces;
                        // Every plugin nav item shares pluginNavBarItem_LinkClicked, which finds
                        // the plugin by comparing the sender with each plugin's NavItem.
                        ctl.NavItem.LinkClicked += pluginNavBarItem_LinkClicked;
                        // An item supplied with only a large image reuses it as its small image.
                        if (ctl.NavItem.SmallImage == null)
                        {
                            ctl.NavItem.SmallImage = ctl.NavItem.LargeImage;
                        }

                        ctl.MainPane.Dock = DockStyle.Fill;
                        pluginTabPage.Controls.Add(ctl.MainPane);
                        pluginTabPage.Controls.Clear();
                    }

                    // Snapshot of the plugin names, sorted so that the volumes extension (matched
                    // by its resource name) comes first and the others follow in case-insensitive
                    // order.
                    pluginControlsKeys = new List<string>(pluginControls.Keys);
                    // Comparator trace: equal keys give 0; a null key sorts after a non-null one;
                    // if k1 is the volumes name the result is -1, if only k2 is, 1; otherwise a
                    // case-insensitive compare decides. With keys V (the volumes name), "sql" and
                    // "Exchange", the order is V, Exchange, sql.
                    pluginControlsKeys.Sort((k1, k2) => k1 == k2
                        ? 0
                        : k1 != null && k2 == null ? -1 : k1 == null ? 1 : !k1.Equals(Resources.VolumesResource.MatchingExtensionName)
                            ? !k2.Equals(Resources.VolumesResource.MatchingExtensionName) ? string.Compare(k1, k2, StringComparison.InvariantCultureIgnoreCase) : 1
                            : -1);
                }

                // Items created in InitializeComponent, such as Configure Server and Queued Items,
                // have no small image there; copying the large one gives them one.
                foreach (NavBarItem navItem in navBarControl.Items)
                {
                    if (navItem.SmallImage == null)
                    {
                        navItem.SmallImage = navItem.LargeImage;
                    }
                }

                // Add existing right click menu items and other items
                serverTreeList.AddRightClickMenuItem(new RightClickMenuItem(popupMenuConnectToServer_ItemClick)
                {
                    ShowForNodeType = NodeMenuType.Server,
                    ShowForServerSelectionType = ServerMenuAssociation.HideForSelectedServer,
                    FormatString = "Connect to {0}"
                });
                // Offered only on the selected server node; it reruns the load for that server
                // without pinging it or asking for credentials.
                serverTreeList.AddRightClickMenuItem(new RightClickMenuItem(popupMenuRefreshConnection_ItemClick)
                {
                    ShowForNodeType = NodeMenuType.Server,
                    ShowForServerSelectionType = ServerMenuAssociation.ShowForSelectedServer,
                    FormatString = "Reconnect to {0}"
                });
                // Disconnect is likewise offered only on the selected server node.
                serverTreeList.AddRightClickMenuItem(new RightClickMenuItem(popupDisconnectFromServer_ItemClick)
                {
                    ShowForNodeType = NodeMenuType.Server,
                    ShowForServerSelectionType = ServerMenuAssociation.ShowForSelectedServer,
                    FormatString = "Disconnect from {0}"
                });
                // Testing is offered on every server node, connected or not, and never changes the
                // connection.
                serverTreeList.AddRightClickMenuItem(new RightClickMenuItem(popupMenuTestServer_ItemClick)
                {
                    ShowForNodeType = NodeMenuType.Server,
                    ShowForServerSelectionType = ServerMenuAssociation.ShowForAll,
                    FormatString = "Test connection to {0}"
                });

                // Each new authorization reported by the service updates the saved OS details of
                // the matching connection entry.
                ReplayManagerService.NewAuthorization += ReplayManagerService_NewAuthorization;
            }
            finally
            {
                // EndUpdate sits in finally so the tab control resumes painting even if plugin
                // discovery throws.
                explorerTabControl.EndUpdate();
            }

            // Close the displayed splashscreen
            Splash.HideSplash();
            Logger.WriteLog("Explorer has been started");

            BringToFront();
        }

        /// <summary>
        /// Keeps the saved connection entry in line with what the service reports on authorization.
        /// When the host version string differs (ignoring case) or the host type differs, both
        /// fields are overwritten and the connection store is saved. Any exception is logged and
        /// swallowed.
        /// </summary>
        private void ReplayManagerService_NewAuthorization(object sender, NewAuthorizationEventArgs e)
        {
            if (e == null) return;
            try
            {
                // if the server name is null or empty, allow for lookup by IP address.
                var server = XmlConnectionStore.FindServer(string.Empty, e.HostName);
                // A host with no saved connection entry is ignored.
                if (server == null) return;

                // OSType wasn't set in 2.x connections, so we need to provide a default value.
                if (!Enum.TryParse(server.OSType, out ReplayManagerServiceHostType hostType))
                {
                    hostType = default(ReplayManagerServiceHostType);
                }

                // For example, a saved OSVersion that differs from the reported string only in
                // letter case, with an unchanged host type, causes no write and no save.
                if (string.Compare(e.RmVersion.HostVersionString, server.OSVersion, StringComparison.InvariantCultureIgnoreCase) != 0 || e.HostType != hostType)
                {
                    server.OSVersion = e.RmVersion.HostVersionString;
                    server.OSType = e.HostType.ToString();
                    SaveXmlConnectionStore();
                }
            }
            catch (Exception exception)
            {
                Logger.WriteLog("Exception: {0}", exception);
            }
        }

        /// <summary>
        /// Disconnects before the message box appears, so the window is already back in its
        /// disconnected state while the message is shown.
        /// </summary>
        private void dataSource_AuthenicationCredentialsNeeded(object sender, EventArgs e)
        {
            var server = ExplorerMainRibbon.CurrentServer;
            DisconnectFromServer();
            XtraMessageBox.Show("The server could not be authenticated with the current credentials.  Do you want to try to reconnect and provide new credentials?", "Server not responding", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Same pattern for a lost heartbeat: disconnect first, then tell the user which pieces to
        /// check.
        /// </summary>
        private void dataSource_HeartbeatFailure(object sender, EventArgs e)
        {
            DisconnectFromServer();
            XtraMessageBox.Show("The server could not be contacted.  Please verify that the machine, the Replay Manager Service, and the network connection are available.", "Server not responding", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Shuts down in order: it deactivates the built-in panes, then deactivates and unloads
        /// each plugin and clears its host under staticLock, disconnects all servers, and finally
        /// saves the window placement.
        /// </summary>
        private void ExplorerMainRibbon_FormClosing(object sender, FormClosingEventArgs e)
        {
            reportsManagerControl.Active = false;
            scheduleManagerControl.Active = false;
            serverConfigManagerControl.Active = false;

            lock (staticLock)
            {
                // Clear the plugin connections
                foreach (var control in pluginControls.Values)
                {
                    if (control == null) continue;
                    control.Deactivate(null);
                    control.UnloadConfiguration();
                    control.ServerHostName = null;
                }

                // Disconnect all of the servers
                RMGlobalDataSource.GetInstance().DisconnectAllServers();
            }

            // Save the window state when closing.
            AppSettings.SaveForm(this);
        }

        /// <summary>
        /// Worker body that rebuilds state for CurrentServer. It resets plugins and the navigation
        /// bar, then either unloads everything when no server is set or loads the plugins the
        /// server reports. It then picks the first page and updates the title and status text.
        /// Loads and unloads run on the thread pool, each with an AutoResetEvent as its state, and
        /// the worker blocks until all of them are signaled.
        /// </summary>
        private void LoadAllInfo(object sender, DoWorkEventArgs e)
        {
            loadStart = DateTime.Now;

            // Find the current server object
            RMGlobalDataSource.GetInstance().OnServerChange();

            // Ensure that the forms are unloaded for the plugins
            loadState = true;
            // Puts the window into its busy state for the whole load; LoadAllInfoCompleted takes
            // it out again.
            ToggleActiveState();
            // Runs on the UI thread and returns only after every handle it queued has been
            // signaled, so the loads queued below start from reset plugins.
            UpdateExplorerCleanup();

            // Start the load items async so the buttons dont show up until after the connections are verified.
            var waitHandles = new List<AutoResetEvent>();
            // An empty server means a disconnect: unload all plugins and put the window back into
            // its Not Connected view.
            if (string.IsNullOrEmpty(ExplorerMainRibbon.CurrentServer))
            {
                // Setup the associations on the plugins
                lock (staticLock)
                {
                    // Walks the sorted snapshot from the Load handler; each plugin's
                    // UnloadConfiguration receives its own handle as the thread-pool state.
                    foreach (var instance in pluginControlsKeys.Select(key => pluginControls[key]))
                    {
                        var waitHandle = new AutoResetEvent(false);
                        waitHandles.Add(waitHandle);
                        ThreadPool.QueueUserWorkItem(instance.UnloadConfiguration, waitHandle);
                    }
                }

                // Deactivate all the screens
                SetVisibilityOnBasicNavBarItems(false);

                // Put back the original pane
                Invoke(new Action(() => explorerTabControl.Invoke(new Action(() => explorerTabControl.SelectedTabPage = pluginTabPage))));
                UpdateExplorerTitle(string.Empty);
                UpdateExplorerStatusBar("Not Connected");

                if (waitHandles != null && waitHandles.Count > 0)
                {
                    // Blocks the worker, not the UI thread, until every queued unload has signaled
                    // its handle.
                    WaitHandle.WaitAll(waitHandles.ToArray());
                }
            }
            else
            {
                // Get the list of extensions according to the server
                var extensionList = RMGlobalDataSource.GetInstance().GetExtensionListWhenAvailable(new TimeSpan(0, 1, 0));
                // A null list is logged and treated as empty, which ends in the "Connection
                // failed" status below; the TimeSpan passed above is one minute.
                if (extensionList == null)
                {
                    Logger.WriteLog(ReplayManagerObject.ErrorMessage);
                    extensionList = new List<RMExtension>(0);
                }

                // Setup the associations on the plugins
                lock (staticLock)
                {
                    // Walk around the plugins and unload them in the background
                    foreach (var key in pluginControlsKeys)
                    {
                        var instance = pluginControls[key];

                        // Look through the list to see if this plugin is loaded on this server
                        var loaded = false;
                        // A plugin counts as loaded only if the server lists an extension with
                        // exactly its key (ordinal comparison) and the plugin has a navigation
                        // control. The first such match adds its nav item, binds the plugin to the
                        // server and queues LoadConfiguration.
                        foreach (var extension in extensionList)
                        {
                            // No check to see if this plugin is loaded.
                            if (!string.Equals(key, extension.Name)) continue;
                            var ctl = pluginControls[key].GetNavigationControl();
                            if (ctl == null) continue;
                            loaded = true;
                            UpdateExplorerBar(ctl.NavItem);
                            instance.ServerHostName = ExplorerMainRibbon.CurrentServer;

                            // Queue the load the plugin.
                            var waitHandle = new AutoResetEvent(false);
                            waitHandles.Add(waitHandle);
                            ThreadPool.QueueUserWorkItem(instance.LoadConfiguration, waitHandle);
                            break;
                        }

                        // Check to see if the plugin had any data to load.
                        if (!loaded)
                        {
                            // Queue the unload of the plugin.
                            var waitHandle = new AutoResetEvent(false);
                            // Every plugin not matched above gets an unload queued instead, so
                            // each plugin receives exactly one of the two calls per run.
                            waitHandles.Add(waitHandle);
                            ThreadPool.QueueUserWorkItem(instance.UnloadConfiguration, waitHandle);
                        }
                    }
                }

                // Stays null unless a page is chosen below; it decides which built-in page opens
                // once the plugins have loaded.
                NavBarLinkEventArgs actionLink = null;
                if (extensionList != null && extensionList.Count > 0)
                {
                    var server = RMLicense.Get(ExplorerMainRibbon.CurrentServer);
                    var rmServices = RMStorageCenter.GetBulk(ExplorerMainRibbon.CurrentServer);
                    var siServices = RMStorageCenter.GetBulkDiscovered(ExplorerMainRibbon.CurrentServer);
                    // The configuration page opens first when the license reports unlicensed, when
                    // the bulk storage list is null or empty, or when any discovered systems
                    // exist. For example, a licensed server with two configured and zero
                    // discovered entries skips this and lands on Jobs.
                    if ((server != null && !server.IsLicensed) || (rmServices == null || (rmServices.Count == 0 || siServices is { Count: > 0 })))
                    {
                        // This data is valid, but it isn't specified.
                        SetVisibilityOnBasicNavBarItems(true);
                        actionLink = new NavBarLinkEventArgs(configServerNavBarItem.Links[0]);
                    }

                    // The status bar suffix depends on the host type: Windows hosts show "RM
                    // Version", any other host shows "RMSV Version", and with no version
                    // information the suffix is empty.
                    var version = RMVersion.Get(ExplorerMainRibbon.CurrentServer);
                    var serverType = "";
                    if (version != null)
                    {
                        if (version.HostType == ReplayManagerServiceHostType.Windows)
                        {
                            serverType = string.Format(" (RM Version: {0})", version.Version);
                        }
                        else
                        {
                            serverType = string.Format(" (RMSV Version: {0})", version.Version);
                        }
                    }

                    if (waitHandles != null && waitHandles.Count > 0)
                    {
                        // Waits for every plugin load or unload before the title and status
                        // announce the connection.
                        WaitHandle.WaitAll(waitHandles.ToArray());
                    }

                    UpdateExplorerTitle(string.Format("{0} ({1})", ExplorerMainRibbon.CurrentServerAlias, ExplorerMainRibbon.CurrentServer));
                    UpdateExplorerStatusBar(string.Format("Connected to {0} ({1}){2}", ExplorerMainRibbon.CurrentServerAlias, ExplorerMainRibbon.CurrentServer, serverType));

                    // This data is valid, but it isn't specified.
                    if (actionLink == null)
                    {
                        // Show all tabs
                        SetVisibilityOnBasicNavBarItems(true);
                        // Jobs is the default landing page when configuration is not required.
                        actionLink = new NavBarLinkEventArgs(jobsNavBarItem.Links[0]);
                    }

                    // The click handler touches controls, so it is invoked on the UI thread; the
                    // sender passed here is the BackgroundWorker.
                    Invoke(new Action(() => StandardNavBarItemClicked(sender, actionLink)));
                }
                else
                {
                    // An empty extension list is reported as a failed connection, though
                    // CurrentServer keeps its value.
                    UpdateExplorerStatusBar(string.Format("Connection failed to {0} ({1})", ExplorerMainRibbon.CurrentServerAlias, ExplorerMainRibbon.CurrentServer));
                }
            }
        }

        /// <summary>
        /// Runs when the worker ends: it clears loadState, refreshes the queue counters and
        /// re-enables the window, then traces the time elapsed since loadStart.
        /// </summary>
        private void LoadAllInfoCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            loadState = false;
            UpdateJobAndTaskQueueStatusBarItems();
            ToggleActiveState();
            Trace.WriteLine(string.Format("Load all info took {0}", DateTime.Now.Subtract(loadStart)));
        }

        /// <summary>
        /// Applies loadState to the whole window. Busy hides the queue counters, shows the progress
        /// bar and current-task text, disables the navigation bar, client panel and ribbon, and
        /// sets the wait cursor. Idle reverses that; with a server connected it also shows the
        /// built-in nav items, queue counters and client panel, and without one the client panel
        /// stays hidden.
        /// </summary>
        private void ToggleActiveState()
        {
            // If it requires invoke, do that
            if (InvokeRequired)
            {
                // Re-enters itself on the UI thread and returns, so the body below only ever runs
                // there.
                var ts = new MethodInvoker(ToggleActiveState);
                Invoke(ts);
                return;
            }

            if (loadState)
            {
                barJobQueue.Visibility = BarItemVisibility.Never;
                barTaskQueue.Visibility = BarItemVisibility.Never;

                // Show the load progress bar
                loadProgressItem.Visibility = BarItemVisibility.Always;
                currentTaskBarItem.Visibility = BarItemVisibility.Always;

                // Disable the nav bar
                navBarControl.Enabled = false;

                // Disable the controls
                clientPanel.Enabled = false;
                ribbon.Enabled = false;

                // Change the main cursor
                Cursor = Cursors.WaitCursor;
            }
            else
            {
                // The current-task text is cleared so the next busy phase does not show a stale
                // message.
                currentTaskBarItem.Caption = string.Empty;
                currentTaskBarItem.Visibility = BarItemVisibility.Never;

                // Hide the load progress bar
                loadProgressItem.Visibility = BarItemVisibility.Never;

                // Enable the nav bar
                navBarControl.Enabled = true;

                // Enable the controls
                clientPanel.Enabled = true;
                ribbon.Enabled = true;


                if (!string.IsNullOrEmpty(ExplorerMainRibbon.CurrentServer))
                {
                    SetVisibilityOnBasicNavBarItems(true);
                    barJobQueue.Visibility = BarItemVisibility.Always;
                    barTaskQueue.Visibility = BarItemVisibility.Always;
                    clientPanel.Visible = true;
                }
                else
                {
                    clientPanel.Visible = false;
                }

                // Change the cursor back to normal
                Cursor = Cursors.Default;
            }

            // Forces an immediate repaint rather than waiting for queued paint messages.
            Refresh();
        }

        /// <summary>
        /// Shows or hides the four built-in nav items together and enables them with the same flag;
        /// hiding also clears the selected link so no hidden item stays highlighted.
        /// </summary>
        private void SetVisibilityOnBasicNavBarItems(bool visible)
        {
            // If it requires invoke, do that
            if (navBarControl.InvokeRequired)
            {
                navBarControl.Invoke(new Action(() => SetVisibilityOnBasicNavBarItems(visible)));
                return;
            }
            var items = new List<NavBarItem>
            {
                jobsNavBarItem, reportsNavBarItem, configServerNavBarItem, jobQueueNavBarItem
            };
            foreach (var i in items)
            {
                i.Visible = visible;
                i.Enabled = visible;
            }

            if (!visible)
            {
                navBarControl.SelectedLink = null;
            }
        }

        /// <summary>
        /// Adds a plugin's nav item to the Backup Extensions group; LoadAllInfo calls this from the
        /// worker, so it first marshals to the UI thread.
        /// </summary>
        private void UpdateExplorerBar(NavBarItem navBarItem)
        {
            if (InvokeRequired)
            {
                var d = new UpdateExplorerBarDelegate(UpdateExplorerBar);
                Invoke(d, navBarItem);
                return;
            }

            navBarGroup2.ItemLinks.Add(navBarItem);
        }

        /// <summary>
        /// Resets the plugin area on the UI thread. It empties and selects the plugin tab, removes
        /// every link from the extensions group, and deactivates active plugins. It then queues an
        /// unload for each enabled plugin, clears every plugin's host name, and waits for the
        /// queued unloads.
        /// </summary>
        private void UpdateExplorerCleanup()
        {
            // If it requires invoke, do that
            if (navBarControl.InvokeRequired)
            {
                navBarControl.Invoke(new Action(UpdateExplorerCleanup));
                return;
            }

            // Clear all the current items
            pluginTabPage.Controls.Clear();
            explorerTabControl.SelectedTabPage = pluginTabPage;
            navBarGroup2.ItemLinks.Clear();

            // Setup the associations on the plugins
            var waitHandles = new List<AutoResetEvent>();
            lock (staticLock)
            {
                foreach (var instance in from instance in pluginControls.Keys select pluginControls[instance])
                {
                    if (instance.Active)
                    {
                        instance.Deactivate(null);
                    }

                    // Only enabled plugins are unloaded here; disabled ones just lose their host
                    // name.
                    if (instance.Enabled)
                    {
                        var waitHandle = new AutoResetEvent(false);
                        waitHandles.Add(waitHandle);
                        ThreadPool.QueueUserWorkItem(instance.UnloadConfiguration, waitHandle);
                    }

                    instance.ServerHostName = null;
                }
            }

            // Polls the first handle in 50 ms slices and drops it once signaled; the loop ends
            // only when the list is empty, so it returns after every handle is set, and at once
            // when none were queued.
            while (waitHandles != null && waitHandles.Count > 0)
            {
                if (waitHandles[0].WaitOne(50))
                {
                    waitHandles.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Sets the connection text at the left of the status bar; it is callable from any thread.
        /// </summary>
        private void UpdateExplorerStatusBar(string statusCaption)
        {
            // If it requires invoke, do that
            if (InvokeRequired)
            {
                var d = new UpdateExplorerBarStatusDelegate(UpdateExplorerStatusBar);
                Invoke(d, statusCaption);
                return;
            }

            connectBarStatus.Caption = statusCaption;
        }

        /// <summary>
        /// Sets the current-task caption; it uses if/else instead of an early return, with the same
        /// effect as the neighbouring helpers.
        /// </summary>
        private void UpdateExplorerCurrentTask(string task)
        {
            // If it requires invoke, do that
            if (InvokeRequired)
            {
                var d = new UpdateExplorerBarStatusDelegate(UpdateExplorerCurrentTask);
                Invoke(d, task);
            }
            else
            {
                currentTaskBarItem.Caption = task;
            }
        }

        /// <summary>
        /// The title always has the form "Replay Manager Explorer [x]"; an empty argument, as in
        /// the disconnect path, gives empty brackets.
        /// </summary>
        private void UpdateExplorerTitle(string serverName)
        {
            // If it requires invoke, do that
            if (InvokeRequired)
            {
                var d = new UpdateExplorerTitleDelegate(UpdateExplorerTitle);
                Invoke(d, serverName);
                return;
            }

            Text = string.Format("Replay Manager Explorer [{0}]", serverName);
        }

        /// <summary>
        /// Both branches start the same worker and differ only in the status text ("Connecting to
        /// alias (address)" or "Disconnecting"); LoadAllInfo itself branches on CurrentServer.
        /// </summary>
        private void RefreshExplorer()
        {
            if (!string.IsNullOrEmpty(ExplorerMainRibbon.CurrentServer))
            {
                UpdateExplorerStatusBar(string.Format("Connecting to {0} ({1})", ExplorerMainRibbon.CurrentServerAlias, ExplorerMainRibbon.CurrentServer));
                workerThread.RunWorkerAsync();
            }
            else
            {
                UpdateExplorerStatusBar("Disconnecting");
                workerThread.RunWorkerAsync();
            }
        }

        /// <summary>
        /// The data source raises this when its async job or task lists change, so the status bar
        /// counters follow the server.
        /// </summary>
        private void dataSource_AsyncListChanged(object sender, EventArgs e)
        {
            UpdateJobAndTaskQueueStatusBarItems();
        }

        /// <summary>
        /// Rebuilds the two status bar counters and their tooltips from the data source. Backup
        /// sets and restore points are indexed by id so each job and task line can show a readable
        /// name. If any fetch fails, the method returns early and the counters keep their previous
        /// content.
        /// </summary>
        private void UpdateJobAndTaskQueueStatusBarItems()
        {
            try
            {
                IList<AsyncProcess> backgroundTasks = null;
                IList<AsyncProcess> allJobs = null;
                Dictionary<Guid, RMBackupSet> backupSetNames = null;
                Dictionary<Guid, RMRestorePoint> restorePointDetails = null;

                try
                {
                    // Only these two lists feed the counters; the backup set and restore point
                    // lookups that follow are used only for tooltip text.
                    allJobs = RMGlobalDataSource.GetInstance().GetAllAsyncBackupJobs(true);
                    backgroundTasks = RMGlobalDataSource.GetInstance().GetAllAsyncTasks(true);

                    backupSetNames = new Dictionary<Guid, RMBackupSet>();
                    foreach (var backupSet in RMGlobalDataSource.GetInstance().GetAllBackupSets())
                    {
                        if (backupSet != null)
                        {
                            // Uses indexer assignment, so a repeated id keeps the last set instead
                            // of throwing.
                            backupSetNames[backupSet.BackupSetID] = backupSet;
                        }
                    }

                    restorePointDetails = new Dictionary<Guid, RMRestorePoint>();
                    foreach (var restorePoint in RMGlobalDataSource.GetInstance().GetAllRestorePoints())
                    {
                        if (restorePoint != null)
                        {
                            // Restore points are keyed by SnapshotSetID, which is what each task's
                            // RestorePointId is matched against below.
                            restorePointDetails[restorePoint.SnapshotSetID] = restorePoint;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.WriteLog("Error getting latest tasks/jobs/backupset/restorepoints from data source: ex {0}", ex.Message);
                    return;
                }

                // Update the job queue item.  Iterate the list and compile a tooltip, which is displayed in the tooltip
                SuperToolTip toolTip = null;
                // With no jobs the tooltip stays null, and SetJobQueueStatusBarInfo assigns that
                // null to remove the old tooltip.
                if (allJobs.Count > 0)
                {
                    toolTip = new SuperToolTip();
                    var toolTipSetupArgs = new SuperToolTipSetupArgs
                    {
                        Title =
                        {
                            Text = "Queued Backupsets:"
                        }
                    };
                    var sb = new StringBuilder();
                    // Each entry after the first starts on a new line.
                    foreach (var job in allJobs)
                    {
                        if (sb.Length > 0)
                        {
                            sb.AppendLine();                            
                        }

                        string backupsetName;
                        // The name falls back from the backup subject, to the raw Guid when the
                        // set is not in the lookup, to "Unknown" when the job has no set at all.
                        if (job.BackupSetId.HasValue)
                        {
                            if (backupSetNames.ContainsKey(job.BackupSetId.Value))
                            {
                                backupsetName = backupSetNames[job.BackupSetId.Value].BackupSubject;
                            }
                            else
                            {
                                backupsetName = job.BackupSetId.Value.ToString();
                            }
                        }
                        else
                        {
                            backupsetName = "Unknown";
                        }

                        // QueueOrder 0 marks the running job. For example, step 2 of 5 on set
                        // "Mail" reads "Currently Running (step 2/5): Mail" followed by a
                        // tab-indented "Current Status:" line, while QueueOrder 3 gives "Queued
                        // for #3: Mail".
                        if (job.QueueOrder == 0)
                        {
                            sb.AppendFormat("Currently Running (step {0}/{1}): {2}", job.CurrentStep, job.TotalSteps, backupsetName);
                            sb.AppendLine();
                            sb.AppendFormat("\tCurrent Status: {0}", job.Status);
                            sb.AppendLine();
                        }
                        else
                        {
                            sb.AppendFormat("Queued for #{0}: {1}", job.QueueOrder, backupsetName);
                        }
                    }

                    toolTipSetupArgs.Contents.Text = sb.ToString();
                    toolTip.Setup(toolTipSetupArgs);
                }

                SuperToolTip taskTip = null;
                // Tasks follow the same pattern, except that a task with no backup set shows an
                // empty name instead of "Unknown".
                if (backgroundTasks.Count > 0)
                {
                    taskTip = new SuperToolTip();
                    var toolTipSetupArgs = new SuperToolTipSetupArgs
                    {
                        Title =
                        {
                            Text = "Queued Tasks:"
                        }
                    };
                    var sb = new StringBuilder();
                    foreach (var task in backgroundTasks)
                    {
                        if (sb.Length > 0)
                        {
                            sb.AppendLine();
                        }

                        string backupsetName;
                        if (task.BackupSetId.HasValue)
                        {
                            if (backupSetNames.ContainsKey(task.BackupSetId.Value))
                            {
                                backupsetName = backupSetNames[task.BackupSetId.Value].BackupSubject;
                            }
                            else
                            {
                                backupsetName = task.BackupSetId.Value.ToString();
                            }
                        }
                        else
                        {
                            backupsetName = "";
                        }

                        // When the restore point is known, a new line, a tab and "taken at"
                        // followed by its Created value are appended to the name.
                        if (task.RestorePointId.HasValue)
                        {
                            if (restorePointDetails.ContainsKey(task.RestorePointId.Value))
                            {
                                backupsetName = string.Format("{0}\n\ttaken at {1}", backupsetName,
                                    restorePointDetails[task.RestorePointId.Value].Created);
                            }
                        }

                        // Running tasks show their title, name and a step line with status; queued
                        // tasks show their queue position and title, then the name.
                        if (task.QueueOrder == 0)
                        {
                            sb.AppendFormat("Currently Running: {0}", task.TaskTitle);
                            sb.AppendLine();
                            sb.AppendFormat("\t{0}", backupsetName);
                            sb.AppendLine();
                            sb.AppendFormat("\t(step {0}/{1}): {2}", task.CurrentStep, task.TotalSteps, task.Status);
                            sb.AppendLine();
                        }
                        else
                        {
                            sb.AppendFormat("Queued for #{0}: {1}", task.QueueOrder, task.TaskTitle);
                            sb.AppendLine();
                            sb.AppendFormat("\t{0}", backupsetName);
                            
                        }
                    }

                    toolTipSetupArgs.Contents.Text = sb.ToString();
                    taskTip.Setup(toolTipSetupArgs);
                }

                // Both setters marshal onto the status bar's thread, so this method can be reached
                // from the list-changed event as well as from the UI thread.
                SetJobQueueStatusBarInfo(allJobs, toolTip);
                SetTaskQueueStatusBarInfo(backgroundTasks, taskTip);
            }
            catch(Exception ex)
            {
                Logger.WriteLog("Unexpected exception caught while updating Job and Task queue: ex {0}", ex);
            }
        }

        /// <summary>
        /// Replaces the job counter's tooltip, disposing the previous one first, then sets "Queued
        /// Jobs: n" and shows the caption in bold when n is above zero.
        /// </summary>
        private void SetJobQueueStatusBarInfo(IList<AsyncProcess> items, SuperToolTip tip)
        {
            // If it requires invoke, do that
            if (ribbonStatusBar.InvokeRequired)
            {
                ribbonStatusBar.Invoke(new Action(() => SetJobQueueStatusBarInfo(items, tip)));
                return;
            }

            if (barJobQueue.SuperTip != null)
            {
                // dispose contents
                try
                {
                    barJobQueue.SuperTip.Dispose();
                }
                catch (Exception e)
                {
                    Logger.WriteLogDebug("Unable to dispose SuperTipfor: {0}", e);
                }
            }

            barJobQueue.SuperTip = tip;
            barJobQueue.Caption = string.Format("Queued Jobs: {0}", items.Count);
            // A new Font is built from the current one on every call, with only the style changed.
            barJobQueue.Appearance.Font = new Font(barJobQueue.Appearance.Font, items.Count > 0 ? FontStyle.Bold : FontStyle.Regular);
        }

        /// <summary>
        /// Task-queue counterpart of SetJobQueueStatusBarInfo, writing "Queued Tasks: n".
        /// </summary>
        private void SetTaskQueueStatusBarInfo(IList<AsyncProcess> items, SuperToolTip tip)
        {
            // If it requires invoke, do that
            if (ribbonStatusBar.InvokeRequired)
            {
                ribbonStatusBar.Invoke(new Action(() => SetTaskQueueStatusBarInfo(items, tip)));
                return;
            }

            if (barTaskQueue.SuperTip != null)
            {
                // dispose contents
                try
                {
                    barTaskQueue.SuperTip.Dispose();
                }
                catch (Exception e)
                {
                    Logger.WriteLogDebug("Unable to dispose SuperTipfor: {0}", e);
                }
            }

            barTaskQueue.SuperTip = tip;
            barTaskQueue.Caption = string.Format("Queued Tasks: {0}", items.Count);
            barTaskQueue.Appearance.Font = new Font(barTaskQueue.Appearance.Font, items.Count > 0 ? FontStyle.Bold : FontStyle.Regular);
        }

        /// <summary>
        /// Opens Help\index.html next to the assembly through a file URI, or shows a message when
        /// the file is missing or opening it fails; the cursor is restored afterwards in every
        /// case.
        /// </summary>
        private void ShowHelpFile()
        {
            try
            {
                Cursor = Cursors.WaitCursor;

                var directory = Path.GetDirectoryName(Assembly.GetAssembly(typeof(ExplorerMainRibbon)).Location);
                var helpFile = string.Format("{0}\\Help\\{1}", directory, "index.html");
                var helpURI = string.Format("file:///{0}", helpFile.Replace(" ", "%20").Replace("\\", "/"));

                // The existence check uses the plain path, not the URI.
                if (File.Exists(helpFile))
                {
                    // Process.Start with a URI hands it to the shell's default handler for that
                    // scheme.
                    Process.Start(helpURI);
                }
                else
                {
                    XtraMessageBox.Show("Help information not available. Repair installation and try again.", "Help File Missing");
                }
            }
            catch (Exception e)
            {
                Logger.WriteLog("Error opening help file: {0}", e.Message);
                XtraMessageBox.Show("Help information not available. Repair installation and try again.", "Help File Error");
            }

            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Clicking a server node starts the connect sequence in SetCheckedNode.
        /// </summary>
        private void serverTreeList_ItemClick(object sender, EventArgs e)
        {
            // The event args are cast directly; InitializeComponent wires this handler through a
            // NodeClickEventHandler, so the cast matches what it receives.
            var nodeEvent = (DevExpress.XtraTreeList.NodeClickEventArgs)e;
            SetCheckedNode(nodeEvent.Node);
        }

        /// <summary>
        /// After a rename, updates the alias, title and status only when the renamed entry is the
        /// connected server (address compared ignoring case) and its name actually changed;
        /// CurrentServer itself is left untouched.
        /// </summary>
        private void serverTreeList_ItemRename(object sender, EventArgs e)
        {
            var nodeEvent = (DevExpress.XtraTreeList.NodeClickEventArgs)e;
            var name = string.Empty;
            var address = string.Empty;
            // An exact type check: only an XmlConnectionServer tag supplies a name and address;
            // any other node leaves both empty, and the comparison below then matches nothing.
            if (nodeEvent.Node.Tag != null && nodeEvent.Node.Tag.GetType() == typeof(XmlConnectionServer))
            {
                var server = (XmlConnectionServer)nodeEvent.Node.Tag;
                name = server.Name;
                address = server.Address;
            }

            // Check for needed updates based on name change.
            if (!string.IsNullOrEmpty(ExplorerMainRibbon.CurrentServer) && string.Compare(address, ExplorerMainRibbon.CurrentServer, StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                if (string.Compare(name, ExplorerMainRibbon.CurrentServerAlias, StringComparison.InvariantCultureIgnoreCase) != 0)
                {
                    ExplorerMainRibbon.CurrentServerAlias = name;
                    Logger.WriteLog("Connecting to {0}", XmlConnectionServer.ToDisplayName(ExplorerMainRibbon.CurrentServerAlias, ExplorerMainRibbon.CurrentServer));
                    UpdateExplorerTitle(XmlConnectionServer.ToDisplayName(ExplorerMainRibbon.CurrentServerAlias, ExplorerMainRibbon.CurrentServer));
                    UpdateExplorerStatusBar(string.Format("Connecting to {0}", XmlConnectionServer.ToDisplayName(ExplorerMainRibbon.CurrentServerAlias, ExplorerMainRibbon.CurrentServer)));
                }
            }
        }

        /// <summary>
        /// Focuses the clicked node before connecting, so the tree's focus matches the server being
        /// connected.
        /// </summary>
        private void popupMenuConnectToServer_ItemClick(object sender, ItemClickNodeEventArgs e)
        {
            serverPopupMenu.HidePopup();

            // Make sure that this node is the focused node
            e.Node.TreeList.FocusedNode = e.Node;
            SetCheckedNode(e.Node);
        }

        /// <summary>
        /// Clears the tree's focus and then disconnects.
        /// </summary>
        private void popupDisconnectFromServer_ItemClick(object sender, ItemClickNodeEventArgs e)
        {
            serverPopupMenu.HidePopup();

            // Make sure that this node is the focused node
            e.Node.TreeList.FocusedNode = null;
            DisconnectFromServer();
        }

        /// <summary>
        /// Drops the current connection. The data source disconnects, the window goes busy,
        /// CurrentServer is cleared, and only then does RefreshExplorer start the worker. Because
        /// the server is empty by then, the worker unloads every plugin and LoadAllInfoCompleted
        /// re-enables the window.
        /// </summary>
        public void DisconnectFromServer()
        {
            RMGlobalDataSource.GetInstance().DisconnectServer();
            UpdateExplorerStatusBar("Not Connected");
            loadState = true;
            ToggleActiveState();
            CurrentServer = string.Empty;
            serverTreeList.UpdateExplorerServerList();
            RefreshExplorer();
        }

        /// <summary>
        /// Reruns the load for the current server without pinging it or checking credentials.
        /// </summary>
        private void popupMenuRefreshConnection_ItemClick(object sender, ItemClickNodeEventArgs e)
        {
            RefreshExplorer();
        }

        /// <summary>
        /// Pings the clicked server with its saved host type and reports the elapsed time in
        /// milliseconds; a tag that is not an XmlConnectionServer leaves the address empty and the
        /// host type at its default.
        /// </summary>
        private void popupMenuTestServer_ItemClick(object sender, ItemClickNodeEventArgs e)
        {
            serverPopupMenu.HidePopup();

            var address = string.Empty;
            var type = default(ReplayManagerServiceHostType);
            if (e.Node.Tag.GetType() == typeof(XmlConnectionServer))
            {
                address = ((XmlConnectionServer)e.Node.Tag).Address;
                // Enum.IsDefined with a string matches member names exactly, so an unknown or
                // differently cased OSType keeps the default host type.
                if (Enum.IsDefined(typeof(ReplayManagerServiceHostType), ((XmlConnectionServer)e.Node.Tag).OSType))
                {
                    type =
                        (ReplayManagerServiceHostType)Enum.Parse(typeof(ReplayManagerServiceHostType),
                            ((XmlConnectionServer)e.Node.Tag).OSType);
                }
            }

            // Ping the server
            var begin = DateTime.Now;
            var success = ReplayManagerAPI.RMServiceHost.Ping(address, type);
            // The elapsed time covers only the Ping call; for example, 12.3456 ms is shown as
            // 12.35 in the current culture.
            var elapsedTime = DateTime.Now - begin;

            if (!success)
            {
                XtraMessageBox.Show("The server did not respond to a ping.  Either the server is not reachable or the Replay Manager service is not installed or is not running.");
            }
            else
            {
                XtraMessageBox.Show(string.Format("The server responded ({0} milliseconds).", elapsedTime.TotalMilliseconds.ToString("F2", CultureInfo.CurrentCulture)));
            }
        }

        /// <summary>
        /// Space or Return on the focused node connects, just as a click would.
        /// </summary>
        private void serverTreeList_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Space || e.KeyData == Keys.Return || e.KeyData == Keys.Return)
            {
                SetCheckedNode(serverTreeList.FocusedNode);
            }
        }

        /// <summary>
        /// Attemps to connect to the specified node.
        /// </summary>
        /// <param name="node">Node information.</param>
        private void SetCheckedNode(DevExpress.XtraTreeList.Nodes.TreeListNode node)
        {
            // Ignore if there is no node.
            if (node == null) return;
            // Locking on the tree control keeps connect attempts from different threads apart;
            // Monitor locks are reentrant, so a nested call on the same UI thread is not blocked.
            lock (serverTreeList)
            {
                // The status text is saved so that a failed or declined attempt can restore
                // whatever was shown before.
                var oldServerAlias = connectBarStatus.Caption;
                var selectServer = string.Empty;
                var selectServerNode = string.Empty;
                // connectServer and theServer stay empty unless every check passes; the finally
                // block relies on an empty theServer to take the restore path.
                var connectServer = string.Empty;
                var theServer = string.Empty;
                var osType = default(ReplayManagerServiceHostType);
                try
                {
                    // A node with Id 0 asks the tree to add a new server; the new node, if one is
                    // returned, then takes the place of the clicked node.
                    if (node.Id == 0)
                    {
                        var newNode = serverTreeList.AddServerToMenu();
                        if (newNode != null)
                        {
                            if (newNode.Tag is XmlConnectionServer connection)
                            {
                                selectServer = connection.Name;
                                selectServerNode = connection.Address;
                                if (connection.OSType != null && Enum.IsDefined(typeof(ReplayManagerServiceHostType), connection.OSType))
                                {
                                    osType =
                                        (ReplayManagerServiceHostType)Enum.Parse(
                                            typeof(ReplayManagerServiceHostType), connection.OSType);
                                }
                            }
                            node = newNode;
                        }
                    }
                    else if (node.Tag is XmlConnectionServer)
                    {
                        selectServer = ((XmlConnectionServer)node.Tag).Name.ToString();
                        selectServerNode = ((XmlConnectionServer)node.Tag).Address.ToString();
                        if (((XmlConnectionServer)node.Tag).OSType != null && Enum.IsDefined(typeof(ReplayManagerServiceHostType), ((XmlConnectionServer)node.Tag).OSType))
                        {
                            osType =
                                (ReplayManagerServiceHostType)Enum.Parse(typeof(ReplayManagerServiceHostType), ((XmlConnectionServer)node.Tag).OSType);
                        }
                    }

                    // Only a different address (compared ignoring case) is connected; clicking the
                    // connected server or a node without an address goes straight to the restore
                    // path in finally.
                    if (!string.IsNullOrEmpty(selectServerNode) && string.Compare(selectServerNode, ExplorerMainRibbon.CurrentServer, StringComparison.InvariantCultureIgnoreCase) != 0)
                    {
                        // Disable polling
                        RMGlobalDataSource.GetInstance().PausePolling();

                        UpdateExplorerStatusBar(string.Format("Testing Connection to {0} ({1})", selectServer, selectServerNode));
                        loadState = true;
                        ToggleActiveState();

                        try
                        {
                            // Check to see if we found a valid server
                            if (!RMServiceHost.Ping(selectServerNode, osType))
                            {
                                XtraMessageBox.Show(string.Format("Failed to connect to server {0} ({1})", selectServer, selectServerNode), "Connect to Replay Manager", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                // Returning here still runs finally; theServer is empty, so the
                                // previous title and status come back and polling resumes.
                                return;
                            }
                        }
                        catch(Exception e)
                        {
                            // A ping that throws is only logged, and the attempt continues to the
                            // credential step.
                            Logger.WriteLog("Exception caught during ping: {0}", e);
                        }

                        // Stored credentials are tried first and the user is prompted only if they
                        // fail; false means the user cancelled or gave up on a failing dialog.
                        if (!ConnectToServerPromptForCredentials(selectServerNode))
                        {
                            // Weren't successful
                            XtraMessageBox.Show(string.Format("Failed to connect to server {0}", selectServerNode), "Connect to Replay Manager", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }

                        ReplayManagerService.GetHostTypeLookup(selectServerNode);

                        // Here we can check the server version and prompt the user 
                        // if they are trying to use an incompatible combination.
                        var serverVersion = RMVersion.Get(selectServerNode);
                        // An incompatible version has already been reported to the user inside
                        // CanConnectToServerVersion; leaving theServer empty sends finally down
                        // the restore path.
                        if (CanConnectToServerVersion(serverVersion))
                        {
                            connectServer = selectServer;
                            theServer = selectServerNode;
                        }
                    }
                }
                finally
                {
                    try
                    {
                        // Reached on every exit from the try block. A verified new server is
                        // committed alias first, then address, and RefreshExplorer starts the
                        // load; any other outcome restores the old title and status and re-enables
                        // the window.
                        if (!string.IsNullOrEmpty(theServer) && string.Compare(theServer, ExplorerMainRibbon.CurrentServer, StringComparison.InvariantCultureIgnoreCase) != 0)
                        {
                            Logger.WriteLog("Connecting to {0}", XmlConnectionServer.ToDisplayName(connectServer, theServer));
                            ExplorerMainRibbon.CurrentServerAlias = connectServer;
                            ExplorerMainRibbon.CurrentServer = theServer;
                            serverTreeList.UpdateExplorerServerList();
                            RefreshExplorer();
                        }
                        else 
                        {
                            UpdateExplorerTitle(XmlConnectionServer.ToDisplayName(ExplorerMainRibbon.CurrentServerAlias, ExplorerMainRibbon.CurrentServer));
                            UpdateExplorerStatusBar(oldServerAlias);
                            serverTreeList.UpdateExplorerServerList();
                            // Restore the original state and resume polling.
                            loadState = false;
                            ToggleActiveState();
                        }
                    }
                    finally
                    {
                        // Enable polling
                        RMGlobalDataSource.GetInstance().ResumePolling();
                    }
                }
            }
        }

        /// <summary>
        /// Decides whether the client may talk to this server. Missing version information allows
        /// the connection. If IsClientSupported returns false, an error is shown and the connection
        /// is refused. Otherwise the API comparison may add a warning before the connection is
        /// allowed.
        /// </summary>
        private static bool CanConnectToServerVersion(RMVersion serverVersion)
        {
            var clientVersion = Assembly.GetExecutingAssembly().GetName().Version;

            if (serverVersion == null)
                return true;

            // The client's API number is the literal 6, used both in this text and in the
            // comparison below.
            var fullClientVer = $"{clientVersion} (API v.{6})";
            var fullServerVer = $"{serverVersion.Version} (API v.{serverVersion.ApiVersion})";

            if (!serverVersion.IsClientSupported())
            {
                Logger.WriteLog(
                    "Client version {0} attempted to connect to server version {1}",
                    clientVersion.ToString(),
                    serverVersion.ToString());
                var message =
                    $"Replay Manager Explorer version {fullClientVer} is not compatible with Replay Manager Server version {fullServerVer}.\n\n";
                // A server ApiVersion below 6 asks for a server upgrade, anything else asks for a
                // client upgrade; for example, server API 5 produces "Please upgrade Replay
                // Manager Server."
                if (6 > serverVersion.ApiVersion)
                {
                    message += $"Please upgrade Replay Manager Server.";
                }
                else
                {
                    message += $"Please upgrade Replay Manager Explorer.";
                }

                XtraMessageBox.Show(message, "Connect to Replay Manager", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            var showWarning = false;
            string neweryApp = null;

            // Compatible but unequal API levels show a warning naming the side to upgrade;
            // SameVersion and any other value pass without a message.
            switch (serverVersion.CompareClientServerApiVersions())
            {
                case RMVersion.ClientServerVersionDifferences.ClientIsOlder:
                    showWarning = true;
                    neweryApp = "client";
                    break;
                case RMVersion.ClientServerVersionDifferences.ServerIsOlder:
                    showWarning = true;
                    neweryApp = "service";
                    break;
                case RMVersion.ClientServerVersionDifferences.SameVersion:
                    break;

            }

            if (showWarning)
            {
                XtraMessageBox.Show($"The client version ({fullClientVer}) and server version ({fullServerVer}) are at different API versions, but are compatible.\r\n\r\nPlease upgrade the {neweryApp}.", "Connect to Replay Manager",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            return true;
        }

        /// <summary>
        /// Prompts the user to type in the credentials for the server.
        /// </summary>
        /// <param name="selectServerNode">The server to query information for.</param>
        /// <returns></returns>
        public static bool ConnectToServerPromptForCredentials(string selectServerNode)
        {
            // Silent re-authentication with stored details comes first; the dialog appears only if
            // that fails.
            if (dataSource.ReAuthenticate(selectServerNode)) return true;
            // The loop shows the prompt again after a rejected login or an exception, and ends on
            // success, on Cancel, or when the user declines to retry after a dialog failure.
            var loop = true;
            var results = false;
            while (loop)
            {
                try
                {
                    var dialogResult = DialogResult.None;

                    // Prompt the user for credentials
                    CredentialsDialog auth = null;
                    try
                    {
                        // AlwaysDisplay forces the dialog to appear, with the save-password box
                        // preset from the connection entry.
                        auth = new CredentialsDialog(selectServerNode, string.Format("Login to {0}", selectServerNode))
                        {
                            AlwaysDisplay = true,
                            SaveChecked = GetPasswordCheckBox(selectServerNode)
                        };
                        // Shown over the main form that the constructor stored in the static
                        // window field.
                        dialogResult = auth.Show(window);
                    }
                    catch (Exception e)
                    {
                        Logger.WriteLog("Exception with CredentialsDialog: {0}", e);
                        // Retry shows the dialog again; Cancel leaves the loop with results still
                        // false.
                        var result = XtraMessageBox.Show("There was an problem getting the credentials. Would you like to try again?", "Credential Error", MessageBoxButtons.RetryCancel);
                        if (result == DialogResult.Retry)
                        {
                            continue;
                        }

                        break;
                    }

                    // Cancelling the dialog ends the attempt with false.
                    if (dialogResult == DialogResult.Cancel)
                    {
                        loop = true;
                        results = false;
                        break;
                    }

                    // Store the results in the system.
                    if (dataSource.SetAuthentication(selectServerNode,
                                                      auth.Name,
                                                      RMGlobalDataSource.ConvertToSecureString(auth.Password)))
                    {
                        // Accepted credentials end the loop; rejected ones fall through, and the
                        // dialog is shown again on the next pass.
                        loop = false;
                        results = true;
                        // The dialog's stored copy is confirmed when the box is ticked and deleted
                        // otherwise; the tick itself is then saved in the connection entry.
                        if (auth.SaveChecked)
                        {
                            auth.Confirm(true);
                        }
                        else
                        {
                            auth.Delete();
                        }

                        // Store the value in the configuration file
                        SavePasswordCheckBox(selectServerNode, auth.SaveChecked);
                    }
                }
                catch (Exception e)
                {
                    // The exception is logged and the prompt returns, because loop is still true.
                    results = false;
                    Logger.WriteLog("Exception caught around CredentialsDialog: {0}", e);
                }
            }
                    
            return results;
        }

        /// <summary>
        /// Returns the saved remember-password flag for Windows and VMware server entries,
        /// converted with Convert.ToBoolean so any nonzero stored value reads as true. A missing
        /// entry shows a "does not exist" message and returns false. An entry of any other type
        /// returns false with no message.
        /// </summary>
        private static bool GetPasswordCheckBox(string serverName)
        {
            var srv = XmlConnectionStore.FindServer(string.Empty, serverName);
            if (srv != null)
            {
                if (srv.ItemType == ConnectionItemType.WinServer ||
                    srv.ItemType == ConnectionItemType.VMwareServer)
                {
                    return Convert.ToBoolean(srv.RememberPassword);
                }
            }

            if (srv == null ||
                (srv.ItemType == ConnectionItemType.WinServer ||
                srv.ItemType == ConnectionItemType.VMwareServer))
            {
                XtraMessageBox.Show(string.Format("The requested server name {0:s} does not exists.", serverName),
                                    "Specified Server Does Not Exist", MessageBoxButtons.OK);
            }
            
            return false;
        }

        /// <summary>
        /// Stores the tick as 1 or 0 on Windows and VMware server entries and saves the connection
        /// file; a missing entry produces the "does not exist" message, and other entry types are
        /// left unchanged.
        /// </summary>
        private static void SavePasswordCheckBox(string serverName, bool state)
        {
            var srv = XmlConnectionStore.FindServer(string.Empty, serverName);
            if (srv != null)
            {
                if (srv.ItemType == ConnectionItemType.WinServer ||
                    srv.ItemType == ConnectionItemType.VMwareServer)
                {
                    srv.RememberPassword = Convert.ToInt32(state);
                    SaveXmlConnectionStore();
                    return;
                }
            }

            if (srv == null)
            {
                if (srv == null ||
                    srv.ItemType == ConnectionItemType.VMwareServer)
                {
                    XtraMessageBox.Show(string.Format("The requested server name {0:s} does not exists.", serverName),
                                        "Specified Server Does Not Exist", MessageBoxButtons.OK);
                }
            }
        }

        /// <summary>
        /// Only IOException is caught and turned into a read-only warning; any other exception
        /// propagates to the caller.
        /// </summary>
        private static void SaveXmlConnectionStore()
        {
            try
            {
                XmlConnectionStore.Save();
            }
            catch (IOException)
            {
                XtraMessageBox.Show("Changes made to the Server Connection Tree will not be available in your next Replay Manager Explorer session.", "Read Only Server Connection List", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Close raises FormClosing, where plugins are unloaded and all servers disconnected.
        /// </summary>
        private void exitButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            Close();
        }

        private void versionButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Shows the assembly version in the about dialog, which is disposed when it closes.
            using (var versionAboutDialog = new ReplayManagerAboutDialog(Assembly.GetExecutingAssembly().GetName().Version.ToString()))
            {
                versionAboutDialog.ShowDialog();
            }
        }

        private void helpButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            ShowHelpFile();
        }

        /// <summary>
        /// The application-menu and page-header help buttons both go through ShowHelpFile.
        /// </summary>
        private void helpQuickButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            ShowHelpFile();
        }

        /// <summary>
        /// The ribbon Refresh reruns the full load; the quick-access Refresh (F5) below only
        /// refreshes data on the current connection.
        /// </summary>
        private void refreshButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            RefreshExplorer();
        }

        /// <summary>
        /// Refreshes data without reconnecting. It does nothing when disconnected and shows an
        /// error when the server is unavailable. Otherwise it gathers wait handles from the
        /// extension list, the versioned and non-versioned data checks and the server configuration
        /// pane, reloads the server list, and shows a progress dialog over all the handles.
        /// </summary>
        private void refreshQuickButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (string.IsNullOrEmpty(ExplorerMainRibbon.CurrentServer)) return;
            if (!dataSource.IsServerAvailable)
            {
                XtraMessageBox.Show(string.Format("The server [{0}] does not seem to be available.  Please verify that the server is up and the Replay Manager service is running.", ExplorerMainRibbon.CurrentServer), "Service Unavailable", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Wait on all events for the client to signal it has been received
            var waitHandles = new List<WaitHandle>();

            {
                // A ManualResetEvent, unlike the AutoResetEvents used elsewhere, stays signaled
                // once set.
                var waitForUpdate = new ManualResetEvent(false);
                waitHandles.Add(waitForUpdate);
                dataSource.ForceUpdateExtensionList(waitForUpdate);
            }

            var versionedWaitHandles = RMGlobalDataSource.GetInstance().CheckForUpdatesToVersionedData(false, true);
            var nonVersionedWaitHandles = RMGlobalDataSource.GetInstance().CheckForUpdatesToNonVersionedData(false, false, true);
            var serverWaitHandles = serverConfigManagerControl.BackgroundRefreshControl();

            // Force the collection of the objects
            serverTreeList.LoadServerList();
            // All handles go into one array so the progress dialog tracks every refresh at once.
            waitHandles.AddRange(versionedWaitHandles);
            waitHandles.AddRange(nonVersionedWaitHandles);
            waitHandles.AddRange(serverWaitHandles);


            using (var dlg = new AsyncProcessDialog(new ProgressiveWaitHandleProcess(string.Format("Refreshing all data to {0}", dataSource.ServerHostName), "Refreshing Data", dataSource.ServerHostName, true, null, waitHandles.ToArray()), true, 3000))
            {
                dlg.ShowDialog();
            }
            SystemConfigControl.ClearServerCache();
            // Check if the connection failed this time, if not, try to get updates again
            if (!dataSource.IsServerAvailable)
            {
                XtraMessageBox.Show(string.Format("The server [{0}] does not seem to be available.  Please verify that the server is up and the Replay Manager service is running.", ExplorerMainRibbon.CurrentServer), "Service Unavailable", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
        }

        /// <summary>
        /// Switches the client panel to one of the four built-in pages. The configuration pane may
        /// veto leaving it when saving shows an error. Otherwise every plugin is deactivated, only
        /// the matching built-in control becomes Active, and the link is selected and its tab
        /// shown. Opening configuration after a load error disconnects instead of showing the page.
        /// </summary>
        private void StandardNavBarItemClicked(object sender, NavBarLinkEventArgs e)
        {
            if (serverConfigManagerControl.Active)
            {
                // True means an error dialog kept the user on the configuration page, so the
                // switch is abandoned.
                if (serverConfigManagerControl.SavingSettingsWithErrorDialogKeepFocus())
                {
                    return;
                }
            }
            lock (staticLock)
            {
                foreach (var plugin in pluginControls.Values.Where(plugin => plugin != null))
                {
                    plugin.Deactivate(null);
                }
            }

            // Each built-in item has a single link, so Links[0] identifies it; at most one of
            // these four flags ends up true.
            reportsManagerControl.Active = e.Link == reportsNavBarItem.Links[0];
            scheduleManagerControl.Active = e.Link == jobsNavBarItem.Links[0];
            serverConfigManagerControl.Active = e.Link == configServerNavBarItem.Links[0];
            jobQueueListControl1.Active = e.Link == jobQueueNavBarItem.Links[0];
            navBarControl.SelectedLink = e.Link;
            if (e.Link == reportsNavBarItem.Links[0])
            {
                explorerTabControl.SelectedTabPage = reportsTabPage;
            }
            else if (e.Link == jobsNavBarItem.Links[0])
            {
                explorerTabControl.SelectedTabPage = jobsTabPage;
            }
            else if (e.Link == configServerNavBarItem.Links[0])
            {
                // A configuration pane that failed to load causes a disconnect instead of showing
                // the page.
                if (serverConfigManagerControl.LoadError)
                {
                    DisconnectFromServer();
                }
                else
                {
                    explorerTabControl.SelectedTabPage = configTabPage;
                }
            }
            else if (e.Link == jobQueueNavBarItem.Links[0])
            {
                explorerTabControl.SelectedTabPage = processTabPage;
            }
            else
            {
                // A link that matches none of the four is only logged; all four built-in controls
                // have already been made inactive above.
                Logger.WriteLogDebug("An unknown button was pressed. {0}", e.Link.Caption);
            }

            e.Link.Group.Expanded = true;
        }

        /// <summary>
        /// Opens a plugin page. The clicked item is matched to its plugin and every other plugin is
        /// deactivated. If that plugin is already active and its pane is the only control on the
        /// tab, nothing reloads. Otherwise the window goes busy, Activate runs on a background
        /// worker, and the pane is docked once the worker completes.
        /// </summary>
        private void pluginNavBarItem_LinkClicked(object sender, NavBarLinkEventArgs e)
        {
            if (serverConfigManagerControl.Active)
            {
                if (serverConfigManagerControl.SavingSettingsWithErrorDialogKeepFocus())
                {
                    return;
                }
            }

            reportsManagerControl.Active = false;
            scheduleManagerControl.Active = false;
            serverConfigManagerControl.Active = false;

            ExplorerGUIPlugin current = null;
            lock (staticLock)
            {
                foreach (var ctl in pluginControls.Values)
                {
                    if (ctl == null) continue;
                    var nc = ctl.GetNavigationControl();
                    // The comparison expects sender to be the NavBarItem that raised LinkClicked.
                    if (nc != null && sender == nc.NavItem)
                    {
                        current = ctl;
                    }
                    else
                    {
                        ctl.Deactivate(null);
                    }
                }
            }

            // Check the state 
            lock (staticLock)
            {
                if (current != null)
                {
                    // The pane is already showing, so it is left in place and Activate is not run
                    // a second time.
                    if (current.Active && pluginTabPage.Controls.Count == 1 && pluginTabPage.Controls[0].Equals(current.GetNavigationControl().MainPane))
                    {
                        // We are already inside the plugin
                    }
                    else
                    {
                        // Update the visual appearance of the items
                        UpdateExplorerCurrentTask(string.Format("Loading Data ({0})...", current.GetName()));
                        loadState = true;
                        ToggleActiveState();

                        // Clear this plugin
                        pluginTabPage.Controls.Clear();

                        // This is needed because threading has caused some
                        // grief with the load process on a normal computer. 
                        Thread.Sleep(0);

                        // A new worker is created for each click; its completion event is raised
                        // on the thread that started it (here the UI thread), so UpdateGui and the
                        // pane insertion can touch controls.
                        var worker = new BackgroundWorker();
                        // Worker to be executed on a different thread
                        worker.DoWork += (s, ev) => current.Activate(null);
                        // Worker to be executed after the DoWork thread has completed execution
                        worker.RunWorkerCompleted += (s, ev) =>
                        {
                            // Update the gui
                            current.UpdateGui();

                            // A null MainPane leaves the tab empty but still ends the busy state.
                            var pane = current.GetNavigationControl().MainPane;
                            if (pane != null)
                            {
                                pluginTabPage.SuspendLayout();
                                // The pane is added while hidden and shown only after
                                // ResumeLayout, so it appears already sized to fill the tab.
                                pane.Visible = false;
                                pane.Dock = DockStyle.Fill;
                                pluginTabPage.Controls.Add(pane);
                                pluginTabPage.ResumeLayout();
                                pane.Visible = true;
                            }

                            loadState = false;
                            ToggleActiveState();
                        };

                        worker.RunWorkerAsync();
                    }
                }
                else
                {
                    // Clear this plugin
                    pluginTabPage.Controls.Clear();
                }
            }

            // Show the plugin tab
            explorerTabControl.SelectedTabPage = pluginTabPage;
            // The tab and selection switch at once, before the worker finishes, so the empty
            // plugin tab is shown under the busy state.
            navBarControl.SelectedLink = e.Link;
            e.Link.Group.Expanded = true;
            Focus();
            BringToFront();
        }

        /// <summary>
        /// Owner-draws selected or pressed links with a light gray background, the link image
        /// fitted to the image rectangle at its own aspect ratio, and the caption centered; Handled
        /// suppresses the default drawing. Links in other states are drawn normally.
        /// </summary>
        private void navBarControl_CustomDrawLink(object sender, CustomDrawNavBarElementEventArgs e)
        {

            var args = e.ObjectInfo as NavLinkInfoArgs;
            if (args != null && (args.State == ObjectState.Selected || args.State == ObjectState.Pressed))
            {
                e.Graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                e.Graphics.FillRectangle(Brushes.LightGray, e.ObjectInfo.Bounds);
                var imageLoc = args.ImageRectangle;
                // Images that fit are centered without scaling; for example, a 16x16 image in a
                // 32x32 box is offset by 8 on each axis.
                if (e.Image.Width <= args.ImageRectangle.Width && e.Image.Height <= args.ImageRectangle.Height)
                {
                    // Fits, center the image
                    var hAdjustments = args.ImageRectangle.Width - e.Image.Width;
                    var vAdjustments = args.ImageRectangle.Height - e.Image.Height;
                    imageLoc = new Rectangle(args.ImageRectangle.Left + (hAdjustments / 2), args.ImageRectangle.Top + (vAdjustments / 2), e.Image.Width, e.Image.Height);
                }
                else
                {
                    // Check if the adjustment is better in either direction
                    var imageProportionResize = (((double) e.Image.Width) / e.Image.Height);
                    var imageSpacialResize = ((double) args.ImageRectangle.Width) / args.ImageRectangle.Height;
                    if (imageProportionResize > imageSpacialResize)
                    {
                        // Imagine is wider that it should be.  Use width as the guideline
                        var scalingFactor = ((double) args.ImageRectangle.Width) / e.Image.Width;
                        var newHeight = (int) Math.Round(e.Image.Height*scalingFactor);
                        imageLoc = new Rectangle(args.ImageRectangle.Left, args.ImageRectangle.Top + ((args.ImageRectangle.Height-newHeight)/2), args.ImageRectangle.Width, newHeight);
                    }
                    else
                    {
                        // Imagine is taller that it should be.  Use height as the guideline
                        var scalingFactor = ((double)args.ImageRectangle.Height) / e.Image.Height;
                        var newWidth = (int)Math.Round(e.Image.Width * scalingFactor);
                        imageLoc = new Rectangle(args.ImageRectangle.Left + ((args.ImageRectangle.Width - newWidth) / 2), args.ImageRectangle.Top, newWidth, args.ImageRectangle.Height);
                    }
                }
                e.Graphics.DrawImage(e.Image, imageLoc);
                using (var format = new StringFormat())
                {
                    format.LineAlignment = StringAlignment.Center;
                    format.Alignment = StringAlignment.Center;
                    // The caption is centered horizontally and vertically inside the caption
                    // rectangle.
                    e.Appearance.DrawString(e.Cache, args.Link.Caption, args.CaptionRectangle, format);
                }
                
                e.Handled = true;
            }
        }

        /// <summary>
        /// Returns a new backup dialog from the plugin registered under the given extension name;
        /// an unknown name throws, so callers must pass a name that a loaded plugin reported.
        /// </summary>
        public static BackupMain GetBackupDialog(string extension, RMBackupSet backupSet)
        {
            lock (staticLock)
            {
                if (pluginControls.ContainsKey(extension))
                {
                    return pluginControls[extension].GetNewBackupDialog(backupSet);
                }
            }

            throw (new Exception("Unable to get backup dialog for an unknown extension"));
        }

        /// <summary>
        /// Reads the navigation bar's internal view info through reflection, looking the private
        /// field up once and caching it; the resize hit test uses it to find the server group's
        /// bounds.
        /// </summary>
        private NavBarViewInfo GetViewInfo(NavBarControl navBar)
        {
            if (viewInfoField == null)
            {
                viewInfoField = typeof (NavBarControl).GetField("viewInfo",
                                                                BindingFlags.Instance | BindingFlags.NonPublic);
            }

            return viewInfoField.GetValue(navBar) as NavBarViewInfo;
        }

        /// <summary>
        /// During a drag the group height follows the pointer; otherwise the cursor becomes the
        /// vertical sizing arrow while the pointer is near the bottom edge of the server group.
        /// </summary>
        private void navBarControl1_MouseMove(object sender, MouseEventArgs e)
        {
            if (isResizing)
            {
                AdjustGroupSize(e);
            }
            else
            {
                var viewInfo = GetViewInfo(navBarControl);
                var topLeft = viewInfo.GetGroupInfo(navBarGroup1).ClientInfoBounds.Bottom;
                // Both comparisons are strict, so the band reaches 2 pixels either side of the
                // edge: with the edge at y 160, positions 158 to 162 qualify.
                if (topLeft < (e.Y + mouseResizeBorderWidth) && topLeft > (e.Y - mouseResizeBorderWidth))
                {
                    Cursor = Cursors.SizeNS;
                    canResize = true;
                }
                else
                {
                    canResize = false;
                    Cursor = Cursors.Arrow;
                }
            }
        }

        /// <summary>
        /// Leaving the bar resets the cursor unless a drag is under way.
        /// </summary>
        private void navBarControl1_MouseLeave(object sender, EventArgs e)
        {
            if (!isResizing)
            {
                canResize = false;
                Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// A drag starts only if the last mouse move armed canResize; the starting height and
        /// pointer Y are recorded for AdjustGroupSize.
        /// </summary>
        private void navBarControl_MouseDown(object sender, MouseEventArgs e)
        {
            if (canResize)
            {
                isResizing = true;
                prevHeight = navBarGroup1.GroupClientHeight;
                mousePos = e.Y;
            }
        }

        private void navBarControl_MouseUp(object sender, MouseEventArgs e)
        {
            // The height is saved whether or not a drag happened; without one, AdjustGroupSize
            // returns the current height, so the same value is written back.
            AppSettings.SetValue(REGKEY_ServerSelectorHeight, AdjustGroupSize(e));
            isResizing = false;
            prevHeight = -1;
            mousePos = -1;
        }

        /// <summary>
        /// The height follows the pointer's movement since mouse-down: starting at 120 with the
        /// press at y 150, a pointer at y 180 asks for 150 before clamping. Outside a drag, the
        /// current height is returned unchanged.
        /// </summary>
        private int AdjustGroupSize(MouseEventArgs e)
        {
            if (isResizing && prevHeight >= 0 && mousePos >= 0)
            {
                var newSize = prevHeight + (e.Y - mousePos);
                return AdjustGroupSize(newSize);
            }

            return navBarGroup1.GroupClientHeight;
        }

        /// <summary>
        /// Clamps the value and applies it; the minimum is applied last, so when 80% of the bar is
        /// below 96 the result is 96.
        /// </summary>
        private int AdjustGroupSize(int newSize)
        {
            newSize = newSize > MaxGroupSize ? MaxGroupSize : newSize;
            newSize = newSize < MinGroupSize ? MinGroupSize : newSize;
            navBarGroup1.GroupClientHeight = newSize;
            return newSize;
        }

        /// <summary>
        /// The maximum is 80% of the navigation bar height, truncated; a 540-pixel bar gives 432.
        /// </summary>
        private int MaxGroupSize => (int)(navBarControl.Height * 0.8);
        /// <summary>
        /// Fixed minimum height of the server group, in pixels.
        /// </summary>
        private int MinGroupSize => 96;

        #region Invoke delegates
        /// <summary>
        /// Update bar status delegate
        /// </summary>
        /// <param name="statusCaption">Caption to show in the status bar.</param>
        private delegate void UpdateExplorerBarStatusDelegate(string statusCaption);

        /// <summary>
        /// Update bar navbar item delegate
        /// </summary>
        /// <param name="navBarItem">Navigation item to add.</param>
        private delegate void UpdateExplorerBarDelegate(NavBarItem navBarItem);

        /// <summary>
        /// Server title change delegate.
        /// </summary>
        /// <param name="serverName"></param>
        private delegate void UpdateExplorerTitleDelegate(string serverName);

        /// <summary>
        /// Thread safe form of updating the explorer server list.
        /// </summary>
        /// <param name="serverName">Name of the server to use.</param>
        private delegate void UpdateExplorerServerListDelegate(string serverName);
        #endregion
    }
}
