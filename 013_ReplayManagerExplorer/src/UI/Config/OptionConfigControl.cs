using System;
using System.Collections.Generic;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;

using Galnoren.Common.Logging;

using ReplayManagerExplorer.Extensions.Common;
using ReplayManagerAPI;
using ReplayManagerAPI.Server;


namespace ReplayManagerExplorer.UI.Config
{
    /// <summary>
    /// A ConfigControl that is used to view and edit some of the
    /// server's configuration options.
    /// </summary>
    public partial class OptionConfigControl : UserControl, IConfigControl, IRMDataSourceCapable
    {
        /// <summary>
        /// Edit name for a numeric editable control.
        /// </summary>
        private const string STR_NumberEdit = "NumberEdit";
        /// <summary>
        /// Edit name for a spin editable control.
        /// </summary>
        private const string STR_SpinEdit = "SpinEdit";
        /// <summary>
        /// Edit name for a button texting editor.
        /// </summary>
        private const string STR_ButtonEdit = "ButtonEdit";

        /// <summary>
        /// List of all the records.
        /// </summary>
        private List<OptionRecord> records;
        /// <summary>
        /// List of the plugin options that correspond to the records.
        /// </summary>
        private List<PluginOptions> pluginOptions;


        #region --- Server Config Options ---
        /// <summary>
        /// The options that are stored on the server.
        /// </summary>
        private static RMServiceOptions options { get; set; }
        #endregion

        /// <summary>
        /// Default constructor.
        /// </summary>
        public OptionConfigControl()
        {
            // The repository items are created in InitializeComponent, so their handlers can only
            // be attached after it runs.
            InitializeComponent();

            // Register the OptionsRepositoryItem's EditValueChanged handlers.
            foreach (Object o in this.optionsTreeList.RepositoryItems)
            {
                ((RepositoryItem)o).EditValueChanged += this.OptionsRepositoryItem_EditValueChanged;
            }

            // options is static and shared by all instances. Rows built here use whatever the last
            // GetServerData call loaded, or the defaults before any load.
            LoadConfig();
        }

        /// <summary>
        /// Handles all of the RepositoryItemEdit controles for optionsTreeList.
        /// </summary>
        private void OptionsRepositoryItem_EditValueChanged(object sender, EventArgs e)
        {
            // Any edit in any cell marks the control dirty, even one that restores the original
            // value.
            this.IsDirty = true;
        }

        /// <summary>
        /// Gets the preview text for the options.
        /// </summary>
        /// <param name="sender">The control.</param>
        /// <param name="e">Event args.</param>
        private void optionsTreeList_GetPreviewText(object sender, GetPreviewTextEventArgs e)
        {
            // Records can be null while GetServerData is reloading, or shorter than the node set
            // during a rebind, so those nodes show no preview.
            if (records != null && records.Count > e.Node.Id)
            {
                // Node Id is used as a position in records, which holds because the tree is bound
                // to that list in order with no child rows.
                e.PreviewText = records[e.Node.Id].Description;
            }
        }

        /// <summary>
        /// Used to select the proper RepositoryItem editor for each
        /// cell in the settings column.
        /// </summary>
        /// <param name="sender">The control.</param>
        /// <param name="e">Event args.</param>
        private void optionsTreeList_CustomNodeCellEdit(object sender, DevExpress.XtraTreeList.GetCustomNodeCellEditEventArgs e)
        {
            // Only the Settings column gets a per-row editor; the Options column is read-only.
            if (e.Column.FieldName == "Value")
            {
                // Column index 2 is the third column added to the tree list, which is bound to
                // RType. The editor is therefore chosen from the record's RepositoryType string,
                // so reordering the designer columns changes which value is read here.
                object editRepo = e.Node.GetValue(2);
                if (editRepo != null)
                {
                    switch (editRepo.ToString())
                    {
                        case STR_ButtonEdit:
                            e.RepositoryItem = this.repositoryItemButtonEdit;
                            break;
                        case STR_SpinEdit:
                            e.RepositoryItem = this.repositoryItemSpinEditLun;
                            break;
                        case STR_NumberEdit:
                            e.RepositoryItem = this.repositoryItemNumberEdit;
                            break;
                        default:
                            // Empty or unrecognised types get the plain text editor.
                            e.RepositoryItem = this.repositoryItemTextEdit;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// This function is used to load the server config settings from the server.
        /// It is called asyncronously before the window is drawn.
        /// </summary>
        public void GetServerData(object stateInfo)
        {
            try
            {
                ExceptionMessage = string.Empty;
                records = null;
                pluginOptions = null;

                // Get the options and populate the tab control
                options = RMServiceOptions.Get(RMDataSource.ServerHostName);
                // When Get returns null, options stays null and GetOption serves defaults for
                // every row.
                if (options == null)
                {
                    string errorMessage = ReplayManagerObject.ErrorMessage;
                    Logger.WriteLog("Unable to get the server options config data.  Err: {0}", errorMessage);
                    XtraMessageBox.Show(string.Format("There was an error getting the server options settings.  You may be unable to save them until this error is fixed.\n\nError Message:\n{0}", errorMessage));
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Unable to get the server options config data.  Err: {0}", ex.Message);
                ExceptionMessage = ex.Message;
            }
            finally
            {
                // Signalled in finally so a caller waiting on the handle is released on every
                // path, including after an exception.
                if (stateInfo is System.Threading.EventWaitHandle)
                {
                    (stateInfo as System.Threading.EventWaitHandle).Set();
                }
            }
        }

        /// <summary>
        /// Reloads the config data from the source.
        /// </summary>
        public void LoadConfig()
        {
            // LoadConfig touches controls, so calls from a worker thread are marshalled to the UI
            // thread. Invoke blocks until the reload finishes.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(this.LoadConfig));
                return;
            }

            // Redraw the window with the new config data.
            this.repositoryItemSpinEditLun.MaxValue = MaxLunValueForServer;
            // ResetRecords reads pluginOptions, so this must run first.
            ResetPluginOptions();
            ResetRecords();

            // A reload discards any unsaved edits.
            IsDirty = false;
        }

        /// <summary>
        /// Sets the option records from the pluginOptions and the server options.
        /// </summary>
        private void ResetRecords()
        {
            records = new List<OptionRecord>();
            // The old nodes and binding are dropped before the new list is assigned, so the tree
            // rebinds to the fresh records.
            optionsTreeList.ClearNodes();
            optionsTreeList.DataSource = null;

            // Create each of the option records.
            for (int i = 0; i < pluginOptions.Count; i++)
            {
                PluginOptions po = pluginOptions[i];

                // Make sure that this option can be set on the selected server type.
                if (RMGlobalDataSource.GetInstance().GetHostType == ReplayManagerServiceHostType.VMware &&
                    string.Equals(po.RegistryName, "BackupSetCopyPath", StringComparison.CurrentCultureIgnoreCase))
                {
                    continue;
                }

                // ID is the index into pluginOptions, not into records. SaveSettings looks up the
                // registry name with it, and the two lists only line up when no option is skipped
                // above.
                records.Add(new OptionRecord(po.Name, GetOption(po.RegistryName), po.RepositoryType, po.Description, i, -1));
            }

            // Populate the treeList
            optionsTreeList.DataSource = records;
            optionsTreeList.ExpandAll();
        }

        /// <summary>
        /// Gets an option from the server options based on its key.
        /// </summary>
        /// <param name="name">The key name for the option.</param>
        /// <returns>The option value.</returns>
        private static object GetOption(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            // Values come back in the units shown in the grid. The timeout is converted with
            // integer division, so 90500 ms shows as 90 s. When the server options were never
            // loaded, each branch falls back to a default: empty path, LUNs 1 to
            // MaxLunValueForServer, 300 s.
            if (name.Equals("BackupSetCopyPath"))
            {
                return (options != null ? options.BackupSetCopyPath : "");
            }
            else if (name.Equals("HighMapLUN"))
            {
                return (options != null ? options.HighMapLun : MaxLunValueForServer);
            }
            else if (name.Equals("LowMapLUN"))
            {
                return (options != null ? options.LowMapLun : 1);
            }
            else if (name.Equals("StorageCenterTimeout"))
            {
                // The Storage Center timeout is stored in milliseconds, so convert it to seconds.
                return (options != null ? options.StorageCenterTimeout / 1000 : 300);
            }
            else
            {
                Logger.WriteLog("An unknown option was read from the server.  Name=\"{0}\"", name);
                return null;
            }
        }

        /// <summary>
        /// Gets the max LUN value given the server's current replay manager version.
        /// </summary>
        private static int MaxLunValueForServer
        {
            get
            {
                // 255 is used for Unknown and VMware hosts, for any other host type, and when
                // reading the host type throws. Only Windows hosts get 254.
                int ret = 255;
                try
                {
                    switch (RMGlobalDataSource.GetInstance().GetHostType)
                    {
                        case ReplayManagerServiceHostType.Unknown:
                            ret = 255;
                            break;

                        case ReplayManagerServiceHostType.Windows:
                            ret = 254;
                            break;

                        case ReplayManagerServiceHostType.VMware:
                            ret = 255;
                            break;
                    }
                }
                catch
                {
                    ret = 255;
                }
                return ret;
            }
        }

        /// <summary>
        /// Sets an option in the local server options copy.
        /// </summary>
        /// <param name="name">The option's key.</param>
        /// <param name="value">The option's value.</param>
        private static void SetOption(string name, object value)
        {
            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            // Values are parsed from their text form, so any boxed numeric edit value whose text
            // is a whole number is accepted.
            string strVal = value.ToString();

            if (name.Equals("BackupSetCopyPath"))
            {
                // A value that is not a string is saved as an empty path.
                var strVal2 = value as string;
                options.BackupSetCopyPath = (strVal2 != null ? strVal2 : "");
            }
            else if(name.Equals("HighMapLUN"))
            {
                int outVal;
                // On a failed parse the option keeps the value it already held, and the failure is
                // only logged.
                if (Int32.TryParse(strVal, out outVal))
                {
                    options.HighMapLun = outVal;
                }
                else
                {
                    Logger.WriteLog("Unable to parse the HighMapLUN: \"{0}\"", strVal);
                }
            }
            else if (name.Equals("LowMapLUN"))
            {
                int outVal;
                if (Int32.TryParse(strVal, out outVal))
                {
                    options.LowMapLun = outVal;
                }
                else
                {
                    Logger.WriteLog("Unable to parse the LowMapLUN: \"{0}\"", strVal);
                }
            }
            else if (name.Equals("StorageCenterTimeout"))
            {
                // Seconds are stored as milliseconds, so 300 becomes 300000. The number editor's
                // mask allows at most five digits, and 99999 s gives 99,999,000, which stays
                // within Int32.
                int outVal;
                if (Int32.TryParse(strVal, out outVal))
                {
                    // The Storage Center timeout is stored in milliseconds, so convert it from seconds.
                    options.StorageCenterTimeout = (outVal * 1000);
                }
                else
                {
                    Logger.WriteLog("Unable to parse the StorageCenterTimeout: \"{0}\"", strVal);
                }
            }
            else
            {
                Logger.WriteLog("An unknown option was attempted to be set from the client.  Name=\"{0}\"", name);
            }
        }

        /// <summary>
        /// Creates the plugin options for this control.
        /// </summary>
        private void ResetPluginOptions()
        {
            this.pluginOptions = new List<PluginOptions>();

            // The order of these entries fixes each record's ID. An empty RepositoryType falls
            // through to the plain text editor.
            pluginOptions.Add(new PluginOptions() { Name = "BackupSet Copy Path", RegistryName = "BackupSetCopyPath",
                            RepositoryType = "", Description = "Additional storage location at which to keep a copy of backup set data." });

            pluginOptions.Add(new PluginOptions { Name = "Mapping LUN Range Low", RegistryName = "LowMapLUN",
                RepositoryType = OptionConfigControl.STR_SpinEdit, Description = "Low LUN to use for volume mapping to a server. Use to define range of LUNs available for mapping back to original server." });
            pluginOptions.Add(new PluginOptions { Name = "Mapping LUN Range High", RegistryName = "HighMapLUN", 
                RepositoryType = OptionConfigControl.STR_SpinEdit, Description = "High LUN to use for volume mapping to a server. Use to define range of LUNs available for mapping back to original server." });

            // Show the Storage Center connection timeout option.
            pluginOptions.Add(new PluginOptions { Name = "Storage Center Connection Timeout (sec)", RegistryName = "StorageCenterTimeout",
                RepositoryType = OptionConfigControl.STR_NumberEdit, Description = "Number of seconds Replay Manager will use as connection timeout value for all communications with Storage Center." });
        }

        /// <summary>
        /// Saves any changed settings to the server.
        /// </summary>
        /// <returns>True if the changes were saved; otherwise false.</returns>
        public bool SaveSettings()
        {
            bool res = true;

            // Without the server options there is nothing to save into.
            if (IsDirty && options == null)
            {
                return false;
            }

            // If the config options werent changed, don't change anything.
            if (IsDirty)
            {
                // Clear the cached config
                options.ClearCache();
                
                // Set the config's option fields.
                foreach (OptionRecord ro in records)
                {
                    // ro.ID indexes pluginOptions; see ResetRecords.
                    OptionConfigControl.SetOption(this.pluginOptions[ro.ID].RegistryName, ro.Value);
                }
                
                res = options.ModifyObject(RMDataSource.ServerHostName);
                // Raised after every save attempt, whether or not ModifyObject succeeded.
                OnConfigurationChanged();
            }

            // Stays dirty after a failed save so the user can retry. When nothing was changed, res
            // stays true and the flag stays false.
            IsDirty = !res;
            return res;
        }

        /// <summary>
        /// Returns whether or not this control has been changed from its original values.
        /// </summary>
        public bool IsDirty { get; private set; }

        /// <summary>
        /// This control does not need configuration.
        /// </summary>
        public bool NeedsConfiguration
        {
            get { return false; }
        }
        /// <summary>
        /// The priority of this control.
        /// </summary>
        public int ConfigurationPriority
        {
            get { return 25; }
        }
        /// <summary>
        /// Raised when a configuration value is changed.
        /// </summary>
        public event EventHandler ConfigurationChanged;
        /// <summary>
        /// Called when the ConfigurationChanged event is to be raised.
        /// </summary>
        protected void OnConfigurationChanged()
        {
            // The delegate is copied to a local first so an unsubscribe between the null check and
            // the call cannot leave a null handler.
            EventHandler handler = this.ConfigurationChanged;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }
        /// <summary>
        /// Returns an error message if there was one found when trying to get the 
        /// server's options.
        /// </summary>
        public string ExceptionMessage { get; private set; }
        /// <summary>
        /// Returns the RM data source.
        /// </summary>
        public IRMGlobalDataSource RMDataSource { get; private set; }
        /// <summary>
        /// Set the RM data source.
        /// </summary>
        /// <param name="ds">the data source to set</param>
        public void SetRmDataSurce(IRMGlobalDataSource ds)
        {
            // The handler is detached from the previous source so replacing it does not leave this
            // control subscribed to both sources.
            if (RMDataSource != null)
            {
                RMDataSource.ServerChanged -= RMDataSource_ServerChanged;
            }

            RMDataSource = ds;
            RMDataSource.ServerChanged += RMDataSource_ServerChanged;
        }
        /// <summary>
        /// Handles changes to the source.
        /// </summary>
        private void RMDataSource_ServerChanged(object sender, ServerChangedEventArgs e)
        {
        }

        /// <summary>
        /// Handles clicking the save button which saves any changes to
        /// the settings.
        /// </summary>
        private void save_Click(object sender, EventArgs e)
        {
            // Nothing is dirty, so return.
            if (!IsDirty)
            {
                // A clean control is never sent to the server.
                XtraMessageBox.Show("The settings have not been changed and do not need to be saved.");
                return;
            }

            //  Save the settings. Return some user-facing results.
            if (SaveSettings())
            {
                XtraMessageBox.Show("The settings have been successfully saved.");
            }
            else
            {
                XtraMessageBox.Show(string.Format("The settings were not able to be saved.\r\n{0}", ReplayManagerObject.ErrorMessage));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    #region --- OptionRecord Class ---
    /// <summary>
    /// This class is used to store a setting record for each setting.  The records
    /// are cycled over when the user saves the settings.
    /// </summary>
    public class OptionRecord
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="name">The name of the option.</param>
        /// <param name="optValue">The value of the option.</param>
        /// <param name="optType">The type of the option.</param>
        /// <param name="descript">The description for the option.</param>
        /// <param name="id">The current ID of the option.</param>
        /// <param name="parentID">The parent ID of the option.</param>
        public OptionRecord(string name, object optValue, string optType, string descript, int id, int parentID)
        {
            Name = name;
            Value = optValue;
            RType = optType;
            Description = descript;
            ID = id;
            ParentID = parentID;
        }

        #region --- Properties ---
        /// <summary>
        /// The ID of the option.
        /// </summary>
        public int ID { get; private set; }
        /// <summary>
        /// The parent ID of the option.
        /// </summary>
        public int ParentID { get; private set; }
        /// <summary>
        /// The name of the option.
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// The type of the records value.
        /// </summary>
        public string RType { get; private set; }
        /// <summary>
        /// The value of this option.
        /// </summary>
        public object Value { get; set; }
        /// <summary>
        /// A description of this setting.
        /// </summary>
        public string Description { get; set; }
        #endregion
    }
    #endregion
}
