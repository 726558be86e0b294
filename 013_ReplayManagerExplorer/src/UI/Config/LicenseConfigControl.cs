/*
 * Shows and drives product license activation for the server named by the data source. LoadConfig
 * fetches the RMLicense and the storage-center list, sorts storage-center licensing into NONE,
 * PARTIAL or FULL, and sets the status label and the serial box from that; NeedsConfiguration and
 * ConfigurationPriority read the same fields. A serial that passes LicenseInfo validation enables
 * the confirmation group, and its EnabledChanged handler fetches the host ID. The radio buttons
 * switch between internet activation and phone activation with a confirmation number, and both
 * activate buttons run ActivateLicenseProcess in a modal dialog, handing it GetServerData and
 * LoadConfig.
 */
using System;
using System.Threading;
using System.Windows.Forms;

using Galnoren.Common.Logging;

using DevExpress.XtraEditors;

using ReplayManagerAPI;
using ReplayManagerAPI.Server;

using ReplayManagerCommon.Licensing;

using ReplayManagerExplorer.Common.Processes;
using ReplayManagerExplorer.Extensions;
using ReplayManagerExplorer.Extensions.Common;

namespace ReplayManagerExplorer.UI.Config
{
    /// <summary>
    /// User control to view the product license state and activate a product license.  
    /// </summary>
    public partial class LicenseConfigControl : UserControl, IConfigControl, IRMDataSourceCapable
    {
        #region Private Enums
        /// <summary>
        /// How many storage centers carry their own license, as counted in LoadConfig.
        /// </summary>
        private enum SCLicenseEnum
        {
            /// <summary>
            /// No storage center has a LEGACYSCLICENSED or SCLICENSED license, or the list was
            /// empty.
            /// </summary>
            NONE,
            /// <summary>
            /// Some storage centers are licensed and at least one other is not.
            /// </summary>
            PARTIAL,
            /// <summary>
            /// Every storage center returned is licensed.
            /// </summary>
            FULL,
        }
        #endregion

        #region Constructors

        public LicenseConfigControl()
        {
            InitializeComponent();
            // Here info is still null, so only the null branch runs: the serial box is enabled,
            // the group stays disabled and licensedLabel keeps its designer text, with no server
            // call.
            LoadConfig();
        }
        #endregion

        #region Private Properties

        /// <summary>
        /// Validates the typed serial in productSnTextBox_EditValueChanged; recreated on each
        /// LoadConfig.
        /// </summary>
        private LicenseInfo licenseInfo;
        /// <summary>
        /// Cached host ID; empty means GetHostID must ask the server again, and LoadConfig clears
        /// it so each reload fetches a fresh one.
        /// </summary>
        private string hostId;
        /// <summary>
        /// Last license read from the server; null until GetServerData or LoadConfig succeeds, and
        /// every status check treats null as unlicensed.
        /// </summary>
        private RMLicense info { get; set; }
        /// <summary>
        /// Left unchanged when the storage-center list comes back null, so a failed fetch keeps the
        /// previous classification.
        /// </summary>
        private SCLicenseEnum scLicenseType;          
        #endregion

        #region Public Methods
        #region IPlugin Members

        /// <summary>
        /// Worker-style refresh of info. The finally block signals stateInfo when it is an
        /// EventWaitHandle, so a caller waiting on it resumes even after an exception.
        /// </summary>
        public void GetServerData(object stateInfo)
        {
            try
            {
                // Cleared first so a leftover message from an earlier failure is not read as
                // current.
                ExceptionMessage = string.Empty;
                info = RMLicense.Get(RMDataSource.ServerHostName);
                // A null result counts as an API failure; the reason is read from
                // ReplayManagerObject.ErrorMessage rather than from an exception.
                if (info == null)
                {
                    var amsg = ReplayManagerObject.ErrorMessage;
                    Logger.WriteLog("Unable to get license information.  Err: {0}", amsg);
                    XtraMessageBox.Show(string.Format("There was an error getting the license information.\n\nError Message:\n{0}", amsg));
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Unable to get license information.  Err: {0}", ex.Message);
                this.ExceptionMessage = ex.Message;
            }
            finally
            {                
                if (stateInfo is EventWaitHandle)
                {
                    (stateInfo as EventWaitHandle).Set();
                }
            }
        }
        #endregion
        #region IConfigControl Members

        public void LoadConfig()
        {
            // Re-enters itself on the UI thread, because it is also passed as a callback to
            // ActivateLicenseProcess and touches controls.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(LoadConfig));
                return;
            }
            
            productSnTextBox.Text = "";
            hostIDLabel.Text = "Host ID:";
            hostId = string.Empty;
            internetRadioButton.Checked = true;

            licenseInfo = new LicenseInfo("Replay Manager for Microsoft Servers", "CVSSP");
            if (info == null)
            {
                licensedLabel.Visible = true;
                licenseActiveGroupBox.Enabled = false;
                productSnTextBox.Enabled = true;
            }
            else
            {
                // Refetched here, so a value from GetServerData is only used to choose this
                // branch.
                info = RMLicense.Get(RMDataSource.ServerHostName);
                var storageCenters = RMStorageCenter.GetBulk(RMDataSource.ServerHostName);
                if (storageCenters != null)
                {
                    // Example: two licensed centers plus one other gives PARTIAL, three licensed
                    // and none other gives FULL, and zero licensed gives NONE.
                    int licensesType1or4 = 0;
                    int licensesOther = 0;
                    foreach (var sc in storageCenters)
                    {
                        if (sc.LicenseType == RMStorageCenter.LicenseTypeEnum.LEGACYSCLICENSED
                            || sc.LicenseType == RMStorageCenter.LicenseTypeEnum.SCLICENSED)
                        {
                            licensesType1or4++;
                        }
                        else
                        {
                            licensesOther++;
                        }
                    }
                    if (licensesType1or4 > 0)
                    {
                        scLicenseType = licensesOther > 0 ? SCLicenseEnum.PARTIAL : SCLicenseEnum.FULL;
                    }
                    else
                    {
                        scLicenseType = SCLicenseEnum.NONE;
                    }
                }

                productSnTextBox.Enabled = true;
                // Storage-center licensing overrides the product license: the label shows the
                // partial or full text and the serial box is locked.
                if (scLicenseType != SCLicenseEnum.NONE)
                {
                    licensedLabel.Text = 
                        scLicenseType == SCLicenseEnum.PARTIAL
                            ? lm.GetString("License_Partial")
                            : lm.GetString("License_Full");
                    productSnTextBox.Enabled = false;
                }
                else if (info != null)
                {
                    if (info.IsLicensed)
                    {
                        productSnTextBox.Text = info.ProductKey;
                        licensedLabel.Text = lm.GetString("License_Activated");
                        productSnTextBox.Enabled = false;
                    }
                    else if (info.DaysRemaining > 0)
                    {
                        licensedLabel.Text = String.Format(lm.GetString("Explorer_TrialDays"), info.DaysRemaining);
                    }
                    else
                    {
                        licensedLabel.Text = lm.GetString("Explorer_TrialExpire");
                    }
                }
                licensedLabel.Visible = true;
                licenseActiveGroupBox.Enabled = false;
            }
            // Raised before IsDirty is cleared, so listeners see a clean state after reading it.
            OnConfigurationChanged();
            IsDirty = false;
        }

        /// <summary>
        /// There is nothing to persist; it only clears the dirty flag and always reports success.
        /// </summary>
        public bool SaveSettings()
        {
            IsDirty = false;
            return true;
        }

        public bool IsDirty
        {
            get;
            private set;
        }

        public bool NeedsConfiguration
        {
            get
            {
                if (info == null)
                {
                    return true;
                }
                // Under PARTIAL storage-center licensing an unlicensed product still needs
                // configuration; only FULL or an activated key clears it.
                if (!info.IsLicensed && scLicenseType != SCLicenseEnum.FULL)
                {
                    return true;
                }
                return false;
            }
        }

        public int ConfigurationPriority
        {
            get 
            {
                // Example: unlicensed, NONE and DaysRemaining of 6 gives 225; an expired trial
                // with 0 or fewer days also gives 225, and any licensed or storage-center-licensed
                // state gives 100.
                if (info != null && !info.IsLicensed 
                    && scLicenseType == SCLicenseEnum.NONE 
                    && info.DaysRemaining < 7)
                {
                    return 225;
                }
                return 100;
            }
        }

        /// <summary>
        /// Notifies system we have unsaved changes
        /// </summary>
        public event EventHandler ConfigurationChanged;
        protected void OnConfigurationChanged()
        {
            if (ConfigurationChanged != null)
            {
                ConfigurationChanged.Invoke(this, new EventArgs());
            }
        }
        #endregion        
        #endregion
        #region Private Methods

        /// <summary>
        /// Set by GetServerData to the caught exception text, and empty after a run without an
        /// exception.
        /// </summary>
        public string ExceptionMessage { get; private set; }

        private void productSnTextBox_EditValueChanged(object sender, EventArgs e)
        {
            // Disabled first so that a valid serial toggles the group back on, which raises
            // EnabledChanged and so runs GetHostID.
            licenseActiveGroupBox.Enabled = false;
            if (licenseInfo != null && licenseInfo.IsValidLicense(productSnTextBox.Text))
            {
                internetRadioButton.Enabled = true;
                activateButton.Enabled = true;
                licenseActiveGroupBox.Enabled = true;
            }
            else
            {
                internetRadioButton.Enabled = false;
                activateButton.Enabled = false;
                licenseActiveGroupBox.Enabled = false;
            }
        }     

        /// <summary>
        /// Runs on both check and uncheck; only the host ID fetch depends on Checked, while the
        /// phone-mode controls are always shown here.
        /// </summary>
        private void phoneRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (phoneRadioButton.Checked)
            {
                GetHostID();
            }
            supportCallLabel.Visible = true;
            confirmationNumberLabel.Visible = true;
            confirmationNumber.Visible = true;
            confirmationNumber.Enabled = true;
            activateButton.Visible = true;
            activateButton.Enabled = true;
            activateRequestButton.Enabled = false;
            hostIDLabel.Visible = true;
        }

        /// <summary>
        /// Asks the server for the host ID by calling ActivateLicense with empty serial and
        /// confirmation strings, and does nothing for an already licensed product.
        /// </summary>
        private void GetHostID()
        {
            if (info != null && info.IsLicensed)
            {
                return;
            }
            if (string.IsNullOrEmpty(hostId))
            {
                try
                {
                    // The whole control is disabled for the server call; the finally block
                    // re-enables it on every path, including the early returns.
                    Enabled = false;
                    var res = RMLicense.ActivateLicense(RMDataSource.ServerHostName, string.Empty, string.Empty);
                    if (res == null)
                    {
                        Logger.WriteLog("Null object returned from RMLicense API. Server: {0}, Msg: {1}", RMDataSource.ServerHostName, ReplayManagerObject.ErrorMessage);
                        // Returns before the label update, so the label keeps its previous text.
                        return;
                    }
                    hostId = res.HostID;
                    // An empty host ID leaves the cache empty, so the next call retries.
                    if (string.IsNullOrEmpty(hostId))
                    {
                        string amsg = res.Message;
                        Logger.WriteLog("There was an error getting the HostID for the license: {0}", amsg);
                        XtraMessageBox.Show(string.Format("There was an error getting the HostID for the license:\n\n{0}", amsg));
                        return;
                    }
                }
                finally
                {
                    Enabled = true;
                }
            }            
            hostIDLabel.Text = string.Format("Host ID: {0}", hostId);
        }

        /// <summary>
        /// Runs on both check and uncheck; it hides the confirmation-number controls and enables
        /// the request button for internet activation.
        /// </summary>
        private void internetRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            activateRequestButton.Enabled = true;
            supportCallLabel.Visible = false;
            confirmationNumberLabel.Visible = false;
            confirmationNumber.Visible = false;
            confirmationNumber.Enabled = false;
            activateButton.Visible = false;
            activateButton.Enabled = false;
            hostIDLabel.Visible = false;
        }

        /// <summary>
        /// Handles requests to activate the license via the internet or confirmation number asynchronously
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void activateRequestButton_Click(object sender, EventArgs e)
        {
            // Shared by both buttons; it passes the current serial and confirmation number to the
            // process together with GetServerData and LoadConfig as callbacks, and blocks until
            // the dialog closes.
            using (var apd = new AsyncProcessDialog(
                new ActivateLicenseProcess(RMDataSource.ServerHostName, productSnTextBox.Text, confirmationNumber.Text, GetServerData, LoadConfig)
                , false, 3000))
            {
                apd.ShowDialog();
            }
            // Raised after the dialog closes, whatever the activation result.
            OnConfigurationChanged();
        }

        private void licenseActiveGroupBox_EnabledChanged(object sender, EventArgs e)
        {
            if (licenseActiveGroupBox.Enabled)
            {
                GetHostID();
            }
        }
        #endregion

        public IRMGlobalDataSource RMDataSource { get; private set; }

        /// <summary>
        /// Unhooks the previous source's ServerChanged before hooking the new one, so events are
        /// not handled twice. ds must not be null, because it is subscribed to straight away, and
        /// it must be set before any call that reads ServerHostName.
        /// </summary>
        public void SetRmDataSurce(IRMGlobalDataSource ds)
        {
            if (RMDataSource != null)
            {
                RMDataSource.ServerChanged -= RMDataSource_ServerChanged;
            }
            RMDataSource = ds;
            RMDataSource.ServerChanged += RMDataSource_ServerChanged;
        }
        void RMDataSource_ServerChanged(object sender, ServerChangedEventArgs e)
        {
            
        }
    }
}
