using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ReplayManagerAPI;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList.Nodes;
using ReplayManagerAPI.Server;

namespace ReplayManagerExplorer.UI.Config
{
    /// <summary>
    /// The user control is used to configure Storage
    /// Centers that will be monitoried/managed by replay Manager
    /// </summary>
    public partial class SystemConfigControl : UserControl, IConfigControl, Extensions.Common.IRMDataSourceCapable
    {
        #region private variables
        /// <summary>
        /// Set only when the user commits a pick (Enter, double click, or a user focus change in
        /// the tree). popupContainerEdit_QueryResultValue copies the focused node into the edit
        /// value only while this is true, then clears it. Closing the popup any other way keeps the
        /// previous value.
        /// </summary>
        private bool serverSelect = false;

        /// <summary>
        /// Sentinel of seven tab characters placed in the password box when a defined system is
        /// selected, so the stored password is never shown. While the box still holds exactly this
        /// string, updateButton_Click leaves rmsc.Password as it is, and
        /// GetListOfStorageCenterServers queries through the stored record instead of the typed
        /// credentials. A typed password equal to this string would be treated the same way.
        /// </summary>
        private const string UNCHANGED_PASSWORD = "\t\t\t\t\t\t\t";

        private readonly ListViewGroup configuredGroup;
        private readonly ListViewGroup discoveredGroup;

        /// <summary>
        /// Raised while tree nodes are rebuilt or focused from code, so
        /// systemsTreeList_FocusedNodeChanged does not take those focus moves as a user pick and
        /// close the popup.
        /// </summary>
        private bool loading = false;

        /// <summary>
        /// Stays true unless LoadConfig finds that gap. NeedsConfiguration reports true while it is
        /// false.
        /// </summary>
        private bool allScLicensed = false;
        #endregion

        #region public accessors

        public VerificationConfigControl ConfigurationControl { get; set; }

        private System.Resources.ResourceManager lm
        {
            get { return Program.resourceManager; }
        }
        #endregion

        #region Private Properties

        /// <summary>
        /// Null until GetServerData runs. After it, this is never null.
        /// </summary>
        private IList<RMStorageCenter> DiscoveredSystems { get; set; }

        private IList<RMStorageCenter> ConfiguredSystems { get; set; }

        #endregion

        #region Constructors
        public SystemConfigControl()
        {
            loading = false;
            InitializeComponent();
            // Groups are taken by position, so the designer order must stay Defined, then
            // Discovered.
            configuredGroup = systemListView.Groups[0];
            discoveredGroup = systemListView.Groups[1];
            // At construction RMDataSource and both lists are still null, so this only clears the
            // form and keeps the first item.
            LoadConfig();
        }
        #endregion

        /// <summary>
        /// A threaded entry point that refreshes the data that is backing the config UI.
        /// </summary>
        /// <param name="stateInfo">This should be an EventWaitHandle that lets the program know that this thread is done loading the data.</param>
        public void GetServerData(object stateInfo)
        {
            // clear any outstanding error messages
            ExceptionMessage = string.Empty;

            // Cleared so a pick made before the reload is not applied to the new data.
            serverSelect = false;
            // Both are nulled first so a throwing call leaves no stale list. Any list still null
            // is replaced with an empty one below.
            ConfiguredSystems = null;
            DiscoveredSystems = null;
            try
            {
                // get configured systems
                ConfiguredSystems = RMStorageCenter.GetBulk(RMDataSource.ServerHostName);
                // get discovered systems
                DiscoveredSystems = RMStorageCenter.GetBulkDiscovered(RMDataSource.ServerHostName);
            }
            catch (Exception ex)
            {
                Galnoren.Common.Logging.Logger.WriteLog("Error getting configured and discovered systems. Ex: {0}", ex);
                // get the error message and set the exception message
                ExceptionMessage = ex.Message;
                // do not fail here we want to log error and if data is null display nothing
            }

            // Also logs when the calls returned null without throwing, using
            // RMStorageCenter.ErrorMessage.
            if (ConfiguredSystems == null || DiscoveredSystems == null)
            {
                Galnoren.Common.Logging.Logger.WriteLog("Unable to get list of configured and/or discovered systems.  Err:{0}", RMStorageCenter.ErrorMessage);
            }


            // this can Occur because of a failuer. below we handel this more clealy
            if (ConfiguredSystems == null)
            {
                // After this point both lists are never null, so NeedsConfiguration and
                // RefreshSystemListView see "none" rather than null.
                ConfiguredSystems = new List<RMStorageCenter>();
            }

            if (DiscoveredSystems == null)
            {
                DiscoveredSystems = new List<RMStorageCenter>();
            }

            // if stateinfo is an event wait handle trigger it
            if (stateInfo is System.Threading.EventWaitHandle)
            {
                (stateInfo as System.Threading.EventWaitHandle).Set();
            }


            // Raised after the wait handle is set, on whatever thread called GetServerData.
            OnConfigurationChanged();
        }

        public void LoadConfig()
        {
            // Touches controls, so a call from another thread is marshalled to the UI thread.
            // Invoke blocks until it finishes.
            if(this.InvokeRequired)
            {
                this.Invoke(new Action(this.LoadConfig));
                return;
            }

            // Keeps only the first item. SetFormState and ResetFormState treat index 0 as the
            // add-new entry.
            while (systemListView.Items.Count > 1)
            {
                systemListView.Items.RemoveAt(1);
            }

            hostBox.Text = "";
            userBox.Text = "";
            passwordBox.Text = "";
            popupContainerEdit.Text = "";

            // On a VMware host the server picker is hidden. Add and update then skip both the
            // server choice and the connection check.
            if(RMGlobalDataSource.GetInstance().GetHostType.Equals(ReplayManagerAPI.ReplayManagerServiceHostType.VMware))
            {
                popupContainerEdit.Visible = false;
                label6.Visible = false;
            }
            else
            {
                popupContainerEdit.Visible = true;
                label6.Visible = true;
            }

            if (RMDataSource != null)
            {
                allScLicensed = true;
                // Arrays are checked only when a licence exists, is not licensed and has no days
                // left. A null licence leaves allScLicensed true.
                RMLicense lic = RMLicense.Get(RMDataSource.ServerHostName);
                if (lic != null && !lic.IsLicensed && lic.DaysRemaining <= 0)
                {
                    List<RMStorageCenter> scList = RMStorageCenter.GetBulk(RMDataSource.ServerHostName);
                    if (scList != null)
                    {
                        foreach (RMStorageCenter currentSc in scList)
                        {
                            // Unknown counts as acceptable, like Licensed. Any other type ends the
                            // scan and marks a licence gap.
                            if (currentSc.LicenseType != RMStorageCenter.LicenseTypeEnum.SCLICENSED &&
                                currentSc.LicenseType != RMStorageCenter.LicenseTypeEnum.LEGACYSCLICENSED)
                            {
                                allScLicensed = false;
                                break;
                            }
                        }
                    }
                }
            }

            RefreshSystemListView();

            // Reloading counts as no edit.
            IsDirty = false;
        }

        private void RefreshSystemListView()
        {
            // Removes from the end and always keeps index 0.
            while (systemListView.Items.Count > 1)
            {
                systemListView.Items[systemListView.Items.Count - 1].Remove();
            }
            if (ConfiguredSystems != null)
            {
                // RMDataSource is dereferenced here, so SetRmDataSurce must have been called
                // before the lists are loaded.
                string server = RMDataSource.ServerHostName;
				RMLicense licenseState = null;
				if (!string.IsNullOrEmpty(server))
				{
					// Fetched once per refresh. With no server name or no licence, defined items
					// get no icon or tooltip at all.
					licenseState = RMLicense.Get(server);
				}
                foreach (RMStorageCenter item in ConfiguredSystems)
                {
                    ListViewItem lvi = null;
                    if (String.IsNullOrEmpty(item.FriendlyName))
                    {
                        lvi = new ListViewItem("abc");
                    }
                    else
                    {
                        lvi = new ListViewItem(item.FriendlyName);
                    }
                    lvi.Tag = item;
                    lvi.Group = configuredGroup;
					if (licenseState != null)
					{
						if (item.LicenseType == RMStorageCenter.LicenseTypeEnum.UNLICENSED)
						{
							// Icon indices follow the imageList order: 0 delete, 1 warning, 2
							// information. Reordering the images changes what each state shows.
							lvi.ImageIndex = 0;
							lvi.ToolTipText = "Storage Center is not licensed for Manual Snapshot/Data Instant Replay";
						}
						else if (item.LicenseType == RMStorageCenter.LicenseTypeEnum.LEGACYSCLICENSED)
						{
							lvi.ImageIndex = 2;
							lvi.ToolTipText = "Storage Center is licensed for Replay Manager, but the Manual Snapshot/Data Instant Replay license status is unable to be checked";
						}
						else if ((licenseState.IsLicensed == false && licenseState.DaysRemaining <= 0 && item.LicenseType == RMStorageCenter.LicenseTypeEnum.LEGACYUNLICENSED) ||
							item.LicenseType == RMStorageCenter.LicenseTypeEnum.NODIRLICENSE)
						{
							// Invalid always warns. LicensedWithHideAll warns only while the
							// server licence is unlicensed with no days left.
							lvi.ImageIndex = 1;
							lvi.ToolTipText = "Storage Center is not licensed for Replay Manager";
						}
						else
						{
							// Licensed, and LicensedWithHideAll under a usable server licence,
							// show no icon.
							lvi.ImageIndex = -1;
							lvi.ToolTipText = "";
						}
					}
                    systemListView.Items.Add(lvi);
                }
            }
            if (DiscoveredSystems != null)
            {
                // Discovered systems are matched to defined ones by SystemSN, so a system already
                // defined is listed only once.
                foreach (RMStorageCenter item in DiscoveredSystems)
                {
                    // check to see if the ser center has already been configured
                    if (!ConfiguredSystems.Any(sc => sc.SystemSN == item.SystemSN))
                    {
                        // check to see if a config object already exsits for this system. if so dont display it again.
                        ListViewItem lvi = new ListViewItem(item.FriendlyName);
                        lvi.Tag = item;
                        lvi.Group = discoveredGroup;
                        systemListView.Items.Add(lvi);
                    }
                }
            }
        }

        /// <summary>
        /// Only clears the dirty flag. Add, update and remove write their changes as soon as they
        /// are clicked.
        /// </summary>
        public bool SaveSettings()
        {
            IsDirty = false;
            return true;
        }

        #region IConfigControl Members

        public bool NeedsConfiguration
        {
           get
            {
                // Counts every entry GetBulkDiscovered returned, including ones also defined,
                // which the list view hides.
                if (DiscoveredSystems != null && DiscoveredSystems.Count > 0)
                {
                    return true;
                }
                if (!allScLicensed)
                {
                    return true;
                }
                return false;
            }
        }

        public int ConfigurationPriority
        {
            get { return 200; }
        }

        public event EventHandler ConfigurationChanged;
        protected void OnConfigurationChanged()
        {
            // Copied to a local so an unsubscribe between the check and the call cannot leave it
            // null.
            EventHandler handler = ConfigurationChanged;
            if (handler != null) handler(this, new EventArgs());
        }

        public bool IsDirty
        {
            get;
            private set;
        }

        public string ExceptionMessage
        {
            get;
            private set;
        }

        #endregion

        private void systemListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetFormState();
        }

        void ResetFormState()
        {
            // Reselecting an item that is already selected raises no SelectedIndexChanged, so
            // SetFormState is called directly. Otherwise selecting index 0 runs it through the
            // event.
            if (systemListView.SelectedItems.Count > 0 && systemListView.SelectedItems[0].Index == 0)
            {
                SetFormState();
            }
            else
            {
                systemListView.Items[0].Selected = true;
            }
        }

        void SetFormState()
        {
            try
            {
                // reset the form
                hostBox.Text = "";
                userBox.Text = "";
                passwordBox.Text = "";
                // A server with an empty name and index 0 stands for "none chosen". Add and update
                // refuse a server whose Name is empty.
                popupContainerEdit.EditValue = new RMStorageCenterServer("", 0);
                popupContainerEdit.Enabled = false;

                if (systemListView.SelectedItems.Count > 0)
                {
                    hostBox.Enabled = true;
                    userBox.Enabled = true;
                    passwordBox.Enabled = true;
                    popupContainerEdit.Enabled = true;
                    ListViewItem lvi = systemListView.SelectedItems[0];

                    if (lvi.Index == 0)
                    {
                        updateButton.Visible = false;
                        addButton.Visible = true;
                        updateButton.Enabled = false;
                        addButton.Enabled = true;
                        removeButton.Enabled = false;
                        hostBox.Focus();
                    }
                    else
                    {
                        RMStorageCenter rmsc = null;
                        // For a defined system the host is locked. Only user, password and server
                        // can change, and the password shows the sentinel.
                        if (lvi.Group == configuredGroup)
                        {
                            // if it is configured share with state
                            rmsc = lvi.Tag as RMStorageCenter;
                            updateButton.Visible = true;
                            addButton.Visible = false;
                            removeButton.Enabled = true;
                            addButton.Enabled = false;
                            updateButton.Enabled = true;
                            hostBox.Enabled = false;
                            passwordBox.Text = UNCHANGED_PASSWORD;
                        }
                        else if (lvi.Group == discoveredGroup)
                        {
                            // if it is not configured then only share the name
                            rmsc = lvi.Tag as RMStorageCenter;
                            updateButton.Visible = false;
                            addButton.Visible = true;
                            removeButton.Enabled = false;
                            updateButton.Enabled = false;
                            addButton.Enabled = true;
                        }
                        hostBox.Text = rmsc.HostName;
                        userBox.Text = rmsc.UserName;
                        popupContainerEdit.EditValue = new RMStorageCenterServer(rmsc.ServerName, rmsc.ServerIndex);
                    }
                }
            }
            catch(Exception ex)
            {
                // Errors are logged and swallowed so a selection change never escapes the UI
                // event. The form may be left partly reset.
                Galnoren.Common.Logging.Logger.WriteLog("Exception caught: {0}", ex);
            }
        }
        private void userBox_Leave(object sender, EventArgs e)
        {
            // clear passwd box when switching users
            if ((systemListView.SelectedItems != null) && (systemListView.SelectedItems.Count > 0))
            {
                RMStorageCenter rmsc = systemListView.SelectedItems[0].Tag as RMStorageCenter;
                if (rmsc != null)
                {
                    // A user name that differs after trimming, ignoring case, clears the password
                    // box, sentinel included. An update then needs a new password.
                    if (!(userBox.Text.Trim().Equals(rmsc.UserName, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        passwordBox.Text = string.Empty;
                    }
                }
            }

        }

        private void removeButton_Click(object sender, EventArgs e)
        {
            // make sure we have something selected
            if (systemListView.SelectedItems == null || systemListView.SelectedItems.Count == 0)
            {
                // display message
                XtraMessageBox.Show("Please select a Storage Center to remove.", "Remove Storage Center", MessageBoxButtons.OK);
                return;
            }

            // we only support one select
            RMStorageCenter rmsc = systemListView.SelectedItems[0].Tag as RMStorageCenter;
            if (rmsc == null)
            {
                // display message
                XtraMessageBox.Show("Please select a Storage Center to remove.", "Remove Storage Center", MessageBoxButtons.OK);
                return;
            }

            // make sure the user realy wants to remove the system, then remove item
            if (XtraMessageBox.Show(String.Format("Are you sure you would like to remove the Storage Center definition: [{0:s}]?", rmsc.FriendlyName),
                "Confirm Remove Storage Center", MessageBoxButtons.YesNo) == DialogResult.Yes && !rmsc.Delete(RMDataSource.ServerHostName))
            {
                // Reached only when Yes was chosen and Delete returned false. The lists are not
                // refreshed.
                Galnoren.Common.Logging.Logger.WriteLog(String.Format("Error removing Storage Center: {0}", RMStorageCenter.ErrorMessage));
                XtraMessageBox.Show(String.Format("There was an error removing the Storage Center: {0}", RMStorageCenter.ErrorMessage), "Error Removing Storage Center", MessageBoxButtons.OK);
                return;
            }

            // Reached after a successful delete and also when No was chosen.
            RefreshVerifationTab();
            RefreshSystemListView();
            ResetFormState();
        }

        private void addButton_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

            // do not trust this to not be null
            ListViewItem lvi = null;
            // Only a discovered selection is kept. Its text, the friendly name, is passed to
            // Create. For the add-new entry null is passed.
            if (systemListView.SelectedItems != null && systemListView.SelectedItems.Count > 0 && systemListView.SelectedItems[0].Group == discoveredGroup)
            {
                lvi = systemListView.SelectedItems[0];
            }
            string hostName = hostBox.Text.Trim();
            if (String.IsNullOrEmpty(hostName))
            {
                // display message
                XtraMessageBox.Show("Please enter the Host Name of the Storage Center being configured.", "Enter Host Name", MessageBoxButtons.OK);
                return;
            }

            string userName = userBox.Text.Trim();
            if (String.IsNullOrEmpty(userName))
            {
                // display message
                XtraMessageBox.Show("Please enter a User Name for the Storage Center being configured.", "Enter User Name", MessageBoxButtons.OK);
                return;
            }

            // Not trimmed, so leading and trailing spaces are part of the password.
            string password = passwordBox.Text;
            if (String.IsNullOrEmpty(password))
            {
                // display message
                XtraMessageBox.Show("Please enter a Password for the Storage Center being configured.", "Enter Password", MessageBoxButtons.OK);
                return;
            }

            RMStorageCenterServer rmServer = null;
            if (!RMGlobalDataSource.GetInstance().GetHostType.Equals(ReplayManagerAPI.ReplayManagerServiceHostType.VMware))
            {
                if (!VerifyStorageCenterConnectionInfo(hostName, userName, password))
                {
                    XtraMessageBox.Show(String.Format("Unable to connect to {0}.  Please verify the Host Name, User Name and Password are correct", hostName),
                        "Error", MessageBoxButtons.OK);
                    return;
                }

                // Credentials are checked first so bad ones report a connection error. Even when
                // the local machine is found in the listing, an empty server choice is still
                // refused here.
                rmServer = GetServerFromEditBox();
                if (rmServer == null || String.IsNullOrEmpty(rmServer.Name))
                {
                    // display message
                    XtraMessageBox.Show("Please select the Server associated with this Storage Center.", "Select Server", MessageBoxButtons.OK);
                    return;
                }
            }

            // Create returns null on failure and leaves the reason in
            // RMStorageCenter.ErrorMessage.
            if (RMStorageCenter.Create(RMDataSource.ServerHostName, hostName, userName, password, lvi == null ? null : lvi.Text, rmServer) == null)
            {
                string errorMessage = string.Empty;
                if (RMGlobalDataSource.GetInstance().GetHostType.Equals(ReplayManagerAPI.ReplayManagerServiceHostType.VMware))
                {
                    errorMessage = String.Format("Unable to connect to {0}.  Please verify the Host Name, User Name and Password are correct", hostName);
                    Galnoren.Common.Logging.Logger.WriteLog("Error connecting to VMware Service: {0}", RMStorageCenter.ErrorMessage);
                }
                else
                {
                    errorMessage = String.Format("There was an error adding the storage center:\n\nError Message: {0}", RMStorageCenter.ErrorMessage);
                    Galnoren.Common.Logging.Logger.WriteLog("Error adding new controller: {0}", RMStorageCenter.ErrorMessage);
                }

                XtraMessageBox.Show(errorMessage, "Error", MessageBoxButtons.OK);
                return;
            }

            RefreshVerifationTab();
            RefreshSystemListView();
            ResetFormState();
        }

        private void updateButton_Click(object sender, EventArgs e)
        {
            // make sure a storage center is selected
            if (systemListView.SelectedItems == null || systemListView.SelectedItems.Count == 0)
            {
                // display message
                XtraMessageBox.Show("Please select a Storage Center to update.", "Update Storage Center", MessageBoxButtons.OK);
                return;
            }

            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

            // get the info
            ListViewItem lvi = systemListView.SelectedItems[0];
            RMStorageCenter rmsc = lvi.Tag as RMStorageCenter;
            if (rmsc == null)
            {
                // this should not happen.  If the listBox lvi isn't null the tag should be a RMStorageCenter object.
                XtraMessageBox.Show(lm.GetString("SYS_error1"));
                return;
            }

            if (lvi.Group != configuredGroup)
            {
                // display message
                XtraMessageBox.Show("The current selected Storage Center is not a Defined System.  Please select a Defined System to update.", "Update Storage Center", MessageBoxButtons.OK);
                return;
            }

            // Host is only checked for being non-empty. Its text is never written to rmsc.
            if (String.IsNullOrEmpty(hostBox.Text.Trim()))
            {
                // display message
                XtraMessageBox.Show("Please enter the Host Name of the Storage Center being configured.", "Enter Host Name", MessageBoxButtons.OK);
                return;
            }

            string userName = userBox.Text.Trim();
            if (String.IsNullOrEmpty(userName))
            {
                // display message
                XtraMessageBox.Show("Please enter a User Name for the Storage Center being configured.", "Enter User Name", MessageBoxButtons.OK);
                return;
            }

            string password = passwordBox.Text;
            // The sentinel means keep the stored password. An empty box means the user cleared it,
            // and that is refused.
            if (!password.Equals(UNCHANGED_PASSWORD))
            {
                if (String.IsNullOrEmpty(password))
                {
                    // display message
                    XtraMessageBox.Show("Please enter a Password for the Storage Center being configured.", "Enter Password", MessageBoxButtons.OK);
                    return;
                }
                // rmsc is the object held in the item Tag. If ModifyObject fails, it keeps these
                // edited values until the lists are reloaded.
                rmsc.Password = passwordBox.Text;
            }

            if (!RMGlobalDataSource.GetInstance().GetHostType.Equals(ReplayManagerAPI.ReplayManagerServiceHostType.VMware))
            {
                RMStorageCenterServer rmServer = GetServerFromEditBox();
                if (rmServer == null || String.IsNullOrEmpty(rmServer.Name))
                {
                    // display message
                    XtraMessageBox.Show("Please select the Server associated with this Storage Center.", "Select Server", MessageBoxButtons.OK);
                    return;
                }
                rmsc.ServerName = rmServer.Name;
                rmsc.ServerIndex = rmServer.Index;
            }

            // set the username
            rmsc.UserName = userName;
            if (!rmsc.ModifyObject(RMDataSource.ServerHostName))
            {
                // display error
                String errMsg = String.Format("Error modifying RMStorageCenter object: Err:{0}", RMStorageCenter.ErrorMessage);
                Galnoren.Common.Logging.Logger.WriteLog(errMsg);
                XtraMessageBox.Show(errMsg, "Error Updating", MessageBoxButtons.OK);
                return;
            }

            RefreshVerifationTab();
            RefreshSystemListView();
            ResetFormState();
        }
        /// <summary>
        /// Reloads synchronously with no wait handle. ConfigurationControl must be assigned before
        /// add, update or remove run.
        /// </summary>
        public void RefreshVerifationTab()
        {
            GetServerData(null);
            ConfigurationControl.GetServerData(null);
            ConfigurationControl.LoadConfig();
        }

        #region iSCSI Methods

        /// <summary>
        /// Success means GetServerListing returned a list. When no server is chosen, this machine
        /// must also appear in that list.
        /// </summary>
        private bool VerifyStorageCenterConnectionInfo(string hostName, string userName, string password)
        {
            if (RMGlobalDataSource.GetInstance().GetHostType.Equals(ReplayManagerAPI.ReplayManagerServiceHostType.VMware))
            {
                return true;
            }
            List<RMStorageCenterServer> servers = RMStorageCenter.GetServerListing(RMDataSource.ServerHostName, hostName, userName, password);
            if (servers == null)
            {
                return false;
            }
            // if a server wasn't set
            if (String.IsNullOrEmpty(GetServerFromEditBox().Name))
            {
                // try to get the name of the server we are connected to
                string checkName = RMDataSource.ServerHostName; // try the server
                // A loopback name or empty name cannot match a server on the array, so the local
                // machine name is compared instead.
                if (String.IsNullOrEmpty(checkName) || checkName.Equals("localhost", StringComparison.InvariantCultureIgnoreCase)
                    || checkName.Equals("127.0.0.1", StringComparison.InvariantCultureIgnoreCase) || checkName.Equals("::1", StringComparison.InvariantCultureIgnoreCase))
                {
                    // if it was not set then try to use the machine name
                    checkName = Environment.MachineName;
                }
                // this should never happen but if they were both to fail we would not be able to get server names
                if (String.IsNullOrEmpty(checkName))
                {
                    return false;
                }
                // check to see if server is in the list            
                if (servers.Find(s => String.Equals(s.Name, checkName, StringComparison.InvariantCultureIgnoreCase)) == null)
                {
                    // display message
                    MessageBox.Show(String.Format(lm.GetString("SysConfig_ServerNotFound"), checkName), lm.GetString("SysConfig_ServerNotFoundTitle"));
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region popup container edit code.
        /// <summary>
        /// Delete resets the choice to the blank server (empty name, index 0).
        /// </summary>
        private void popupContainerEdit_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                // clear the text of the popup edit. 
                popupContainerEdit.EditValue = new RMStorageCenterServer("", 0);
                e.Handled = true;
            }
        }

        private void systemsTreeList_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // we don't want to pull the details every time the focus changes, only when the user selects an entry.
                // set a flag here so we know its ok to pull it
                serverSelect = true;
                // The flag must be set before ClosePopup, because closing raises QueryResultValue,
                // which reads it.
                popupContainerEdit.ClosePopup();
            }
        }

        private void systemsTreeList_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // we don't want to pull the details every time the focus changes, only when the user selects an entry.
            // set a flag here so we know its ok to pull it
            serverSelect = true;
            popupContainerEdit.ClosePopup();
        }

        /// <summary>
        /// Without a committed pick, e.Value is left as the event supplied it.
        /// </summary>
        private void popupContainerEdit_QueryResultValue(object sender, DevExpress.XtraEditors.Controls.QueryResultValueEventArgs e)
        {
            // only do this if the user double clicked or pressed enter twice on the same server
            if (serverSelect)
            {
                // do not allow edits to this control.  it must be selected from the tree
                if (systemsTreeList.Nodes.Count > 0 && systemsTreeList.FocusedNode != null)
                {
                    RMStorageCenterServer server = systemsTreeList.FocusedNode.Tag as RMStorageCenterServer;
                    if (server == null)
                    {
                        // this will occur when we query the StorageCenter and it has returned no server, just set the value to the name
                        e.Value = (string)systemsTreeList.FocusedNode[1];
                    }
                    else
                    {
                        e.Value = server;
                    }

                }
                serverSelect = false;
            }
        }

        private void popupContainerEdit_QueryDisplayText(object sender, DevExpress.XtraEditors.Controls.QueryDisplayTextEventArgs e)
        {
            // if nothing, then leave it blank
            if (e.EditValue == null)
            {
                return;
            }
            RMStorageCenterServer server = e.EditValue as RMStorageCenterServer;
            if (server == null)
            {
                // if not a server object then just set the object
                // this happens when there is no server in the popup and the user presses enter twice
                e.DisplayText = e.EditValue.ToString();
            }
            else
            {
                e.DisplayText = FormatServerString(server);
            }
        }

        /// <summary>
        /// Example: name "db01" with index 3 gives "db01 [3]". The blank server (empty name, index
        /// 0) gives "[0]" after Trim.
        /// </summary>
        private static string FormatServerString(RMStorageCenterServer server)
        {
            return String.Format("{0} [{1}]", server.Name, server.Index).Trim();
        }

        private void popupContainerEdit_QueryPopUp(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // get the list of servers
            IList<RMStorageCenterServer> servers = GetListOfStorageCenterServers();
            // Used below to find the node matching the current choice. An empty choice formats as
            // "[0]".
            RMStorageCenterServer curServer = GetServerFromEditBox();
            string currentServerString = FormatServerString(curServer);
            // make sure we got something back
            if (servers == null)
            {
                string msg = RMStorageCenter.ErrorMessage;
                Galnoren.Common.Logging.Logger.WriteLog("Unable to query storage center servers.  Error Message: {0}", msg);
                // show an error
                XtraMessageBox.Show("There was an error getting the list of servers on the storage center.\n\nError Message:\n\t" + msg, "Error getting server list",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
            // A null list has already been reported above. Returning false cancels the popup.
            if (!InitializeServerPopup(servers))
            {
                e.Cancel = true;
            }

            // don't try to find nodes if we don't have anything to search against
            if (popupContainerEdit.Text != String.Empty && systemsTreeList != null && systemsTreeList.Nodes.Count != 0)
            {
                // Focus is set from code here, so loading keeps FocusedNodeChanged from closing
                // the popup that is just opening.
                loading = true;
                // find the string
                foreach (TreeListNode node in systemsTreeList.Nodes)
                {
                    RMStorageCenterServer nodeServer = node.Tag as RMStorageCenterServer;
                    if (nodeServer == null)
                    {
                        // do not allow user to save with empty server           
                        if ((string)node[1] == currentServerString)
                        {
                            // Nodes without a server object are compared by their column 1 text
                            // against the formatted current value.
                            systemsTreeList.FocusedNode = node;
                            break;
                        }
                    }
                    else if (nodeServer.Index == curServer.Index || nodeServer.Name == curServer.Name)
                    {
                        systemsTreeList.FocusedNode = node;
                        break;
                    }
                }
                loading = false;
            }
        }


        /// <summary>
        /// Gets the server associated with this storage center.
        /// This can not figure out what server a storage center is associated with if the storage center object hasn't been created yet
        /// or this is the "[add new]" part.
        /// </summary>
        /// <returns>If the server doesn't exsit, a new RMStorageCenterServer is returned. If the tag was not saved with an object, a new RMStorageCenterServer is returned</returns>
        private RMStorageCenterServer GetServerFromEditBox()
        {
            // EditValue may hold an RMStorageCenterServer, a plain string, or null.
            RMStorageCenterServer retVal = popupContainerEdit.EditValue as RMStorageCenterServer;
            // if the tag isn't an RMStorageCenterServer then return a new blank one
            if (retVal != null)
            {
                return retVal;
            }

            if (popupContainerEdit.EditValue == null)
            {
                return new RMStorageCenterServer("", 0);
            }
            // A string edit value, set from a node that has no server object, becomes a server
            // with that name and index 0.
            return new RMStorageCenterServer(popupContainerEdit.EditValue.ToString(), 0);
        }

        // cachedServerList is used in GetListOfStorageCenterServers to reduce the overhead of querying those servers from the system
        private static string cachedServerListHash = string.Empty;
        /// <summary>
        /// The list is per instance while its key is static. Both key formats start with "NULL|" or
        /// "SYSINFO|", so an emptied key never matches, and the next call always queries again.
        /// </summary>
        private List<RMStorageCenterServer> cachedServerList;
        /// <summary>
        /// Gets a list of storage center servers. It will use RMStorageCenter and cachedServerList in order to query for that data only once it has changed. 
        /// Otherwise it will use the cache that it has.
        /// Note: if the details that are critical to getting the correct data set, it will do query
        /// </summary>
        /// <returns></returns>
        private IList<RMStorageCenterServer> GetListOfStorageCenterServers()
        {
            // Only a defined system whose password is still the sentinel queries through the
            // stored record, so the real password is never needed in the form.
            RMStorageCenter rmsc = null;

            // if we are just editing the password we need to grab the database id and use that. (if we are editing)            
            if (passwordBox.Text.Equals(UNCHANGED_PASSWORD) && systemListView.SelectedItems.Count > 0 && systemListView.SelectedItems[0].Group == configuredGroup)
            {
                // only trust tags on configured objects incase this is a "envelope" that was just pulled as a discovered
                rmsc = systemListView.SelectedItems[0].Tag as RMStorageCenter;
            }

            // if no storage center was found  
            if (rmsc == null)
            {
                // Key example: "NULL|mgmt|sc1|admin|pw1". Any change to server, host, user or
                // password forces a new query. The prefix keeps typed-credential keys apart from
                // stored-record keys.
                string cachedSearchString = String.Format("NULL|{0}|{1}|{2}|{3}", RMDataSource.ServerHostName, hostBox.Text.Trim(), userBox.Text.Trim(), passwordBox.Text);
                // make sure user didn't change stuff
                if (!cachedSearchString.Equals(cachedServerListHash))
                {
                    // if user did then clear out cache and get new data
                    cachedServerList = RMStorageCenter.GetServerListing(RMDataSource.ServerHostName, hostBox.Text.Trim(), userBox.Text.Trim(), passwordBox.Text);
                    cachedServerListHash = cachedSearchString;
                }
            }
            else // DB id is not null
            {
                // This key leaves out the password, so a defined system whose password is
                // unchanged keeps reusing its cached listing.
                string cachedSearchString = String.Format("SYSINFO|{0}|{1}|{2}|{3}", RMDataSource.ServerHostName, rmsc.HostName, rmsc.UserName, rmsc.FriendlyName);
                // make sure user didn't change stuff
                if (!cachedSearchString.Equals(cachedServerListHash))
                {
                    // if user did then clear out cache and get new data
                    cachedServerList = rmsc.GetServerListing(RMDataSource.ServerHostName);
                    cachedServerListHash = cachedSearchString;
                }
            }
            // if cachedServerList is still null then send null because we didn't get valid data back
            if (cachedServerList == null)
            {
                // A failed query empties the key so the next popup tries again.
                cachedServerListHash = "";
                return null;
            }
            // Returned read-only so callers cannot alter the cached list.
            return cachedServerList.AsReadOnly();
        }

        /// <summary>
        /// this static method was designed so that the list of storage center servers could 
        /// be cleared/reset outside of this class
        /// </summary>
        public static void ClearServerCache()
        {
            // Emptying the key is enough to force the next GetListOfStorageCenterServers call to
            // query again.
            cachedServerListHash = String.Empty;
        }

        /// <summary>
        /// Binds all of the servers to the popup data object.
        /// </summary>
        /// <param name="servers">A list of servers from the database.</param>
        /// <returns>This only returns false when the servers list is null.</returns>
        private bool InitializeServerPopup(IList<RMStorageCenterServer> servers)
        {
            if (servers == null)
            {
                return false;
            }
            //use the linq extensions to does some ordering.
            List<RMStorageCenterServer> sortedServers = (from s in servers orderby s.Folder, s.Name, s.Index select s).ToList();
            // loading is set before Nodes.Clear and SetFocusedNode, because both move focus and
            // would otherwise commit a server through FocusedNodeChanged.
            loading = true;
            systemsTreeList.Nodes.Clear();
            foreach (RMStorageCenterServer item in sortedServers)
            {
                TreeListNode node = null;
                string ipOsCombined = String.Empty;
                if (String.IsNullOrEmpty(item.Os))
                {
                    if (!item.IpAddress.Equals("0.0.0.0"))
                    {
                        ipOsCombined = item.IpAddress;
                    }
                }
                else if (item.IpAddress.Equals("0.0.0.0"))
                {
                    ipOsCombined = item.Os;
                }
                else
                {
                    ipOsCombined = String.Format("{0} (ip:{1})", item.Os, item.IpAddress);
                }
                // Values fill the columns in designer order: Index, Folder+Name, OS/IP, and
                // HbaDefinition in the Preview column, which the tree shows as the preview line.
                // Code elsewhere reads node[1] as the name text. Folder and Name are joined with
                // no separator.
                node = systemsTreeList.AppendNode(new object[] { item.Index.ToString(), item.Folder + item.Name, ipOsCombined, item.HbaDefinition }, -1, -1, -1, -1);
                node.Tag = item;
                // the below conditions determine if we should select this node.
                // if no popup edit text was found, this means we are using the default server, so see if the current item is the current server
                // starage centers are not in default folders (att the time of writting) so its not important to check that the folders here are the same
                if (String.IsNullOrEmpty(popupContainerEdit.Text))
                {
                    // Compares Name only (no folder), ignoring case. Every matching node is
                    // focused in turn, so the last match in sorted order stays focused.
                    if (String.Compare(item.Name, RMDataSource.ServerHostName, true) == 0)
                    {
                        systemsTreeList.SetFocusedNode(node);
                    }
                }
                // this is useful when dealing with 2 of the same servers on different folders.
                else if (String.Compare(item.Name, popupContainerEdit.Text, true) == 0)
                {
                    systemsTreeList.SetFocusedNode(node);
                }
            }
            loading = false;
            return true;
        }
        #endregion

        #region IRMDataSourceCapable Members
        public ReplayManagerExplorer.Extensions.Common.IRMGlobalDataSource RMDataSource { get; private set; }

        /// <summary>
        /// The old source is unhooked before the new one is hooked. ds is dereferenced, so it must
        /// not be null.
        /// </summary>
        public void SetRmDataSurce(ReplayManagerExplorer.Extensions.Common.IRMGlobalDataSource ds)
        {
            if (RMDataSource != null)
                RMDataSource.ServerChanged -= new EventHandler<ReplayManagerExplorer.Extensions.Common.ServerChangedEventArgs>(RMDataSource_ServerChanged);
            RMDataSource = ds;
            RMDataSource.ServerChanged += new EventHandler<ReplayManagerExplorer.Extensions.Common.ServerChangedEventArgs>(RMDataSource_ServerChanged);
        }

        /// <summary>
        /// A server change does not reload this control.
        /// </summary>
        void RMDataSource_ServerChanged(object sender, ReplayManagerExplorer.Extensions.Common.ServerChangedEventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// Outside loading, a focus move onto exactly one selected node commits the pick at once,
        /// as Enter or a double click does.
        /// </summary>
        private void systemsTreeList_FocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
        {
            // make sure we aren't loading
            // or a clear select is occuring,. when this is allowed the focused gets changed but the data isn't loaded.
            if (!loading && systemsTreeList.Selection != null && systemsTreeList.Selection.Count == 1)
            {
                serverSelect = true;
                popupContainerEdit.ClosePopup();
            }
        }
    }
}
