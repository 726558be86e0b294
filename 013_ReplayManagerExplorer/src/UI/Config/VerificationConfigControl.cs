/*
 * The host gives this tab its server through SetRmDataSurce, fetches RMVerificationSettings with
 * GetServerData, shows them with LoadConfig and sends them back with SaveSettings when IsDirty. It
 * asks IsApplicable first to decide whether to show the tab. The mapping list keeps each
 * RMVerificationServerMappings object in its item's Tag, and the server-name editor writes
 * straight into the selected object. Those changes reach the server only through
 * SaveAllVerificationServerChanges during SaveSettings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Galnoren.Common.Logging;
using NormeNia.CompControls;
using ReplayManagerAPI;
using ReplayManagerAPI.Server;
using ReplayManagerExplorer.Extensions.Common;

namespace ReplayManagerExplorer.UI.Config
{
    /// <summary>
    /// Exchange Verification tab of Configure Server: the verification host and port, the LUN
    /// range used to map restore points to it, and the verification server chosen per storage
    /// system. Shown only when the server has the Exchange extension.
    /// </summary>
    public class VerificationConfigControl : UserControl, IConfigControl, IRMDataSourceCapable, IExtensionConfigControl
    {
        /// <summary>
        /// Compared without regard to case against the server's extension names.
        /// </summary>
        private const string ExchangeExtensionName = "ExchangeServer";

        private RMVerificationSettings settings;
        /// <summary>
        /// Set while LoadConfig or a change of list selection writes into editors, so those writes
        /// are not taken as user edits.
        /// </summary>
        private bool loading;

        private TextEdit hostEdit;
        private SpinEdit portSpinEdit;
        private SpinEdit lowLunSpinEdit;
        private SpinEdit highLunSpinEdit;
        private CompButton btnTest;
        private ListView mappingList;
        private TextEdit serverNameEdit;

        public VerificationConfigControl()
        {
            InitializeComponent();
        }

        public bool IsDirty { get; private set; }

        public string ExceptionMessage { get; private set; }

        /// <summary>
        /// Verification cannot run until a verification host is set.
        /// </summary>
        public bool NeedsConfiguration
        {
            // While settings is null (a failed fetch) this is false, so a tab that could not load
            // is not flagged as needing setup.
            get { return settings != null && string.IsNullOrEmpty(settings.VerificationHost); }
        }

        public int ConfigurationPriority
        {
            get { return 30; }
        }

        public event EventHandler ConfigurationChanged;

        protected void OnConfigurationChanged()
        {
            EventHandler handler = this.ConfigurationChanged;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        public IRMGlobalDataSource RMDataSource { get; private set; }

        public void SetRmDataSurce(IRMGlobalDataSource ds)
        {
            RMDataSource = ds;
        }

        public bool IsApplicable(IList<RMExtension> extensions)
        {
            // A null list means not applicable; a name such as "exchangeserver" matches because
            // case is ignored.
            return extensions != null && extensions.Any(e => string.Equals(e.Name, ExchangeExtensionName, StringComparison.InvariantCultureIgnoreCase));
        }

        public void GetServerData(object stateInfo)
        {
            try
            {
                ExceptionMessage = string.Empty;
                // A null result counts as a failure; the message comes from
                // ReplayManagerObject.ErrorMessage.
                settings = RMVerificationSettings.Get(RMDataSource.ServerHostName);
                if (settings == null)
                {
                    Logger.WriteLog("Unable to get the verification settings.  Err: {0}", ReplayManagerObject.ErrorMessage);
                    ExceptionMessage = ReplayManagerObject.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Unable to get the verification settings.  Err: {0}", ex.Message);
                ExceptionMessage = ex.Message;
            }
            finally
            {
                // Signalled in finally so anyone waiting on the handle is released on success,
                // null and exception alike.
                if (stateInfo is EventWaitHandle)
                {
                    (stateInfo as EventWaitHandle).Set();
                }
            }
        }

        public void LoadConfig()
        {
            // Editors may only be touched on the UI thread, so a call from elsewhere is re-sent
            // there.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(this.LoadConfig));
                return;
            }

            loading = true;
            try
            {
                this.Enabled = settings != null;
                hostEdit.Text = settings != null ? settings.VerificationHost : string.Empty;
                portSpinEdit.Value = settings != null ? settings.Port : 0;
                lowLunSpinEdit.Value = settings != null ? settings.LowMapLun : 0;
                highLunSpinEdit.Value = settings != null ? settings.HighMapLun : 0;
                // The old rows and the server-name text are cleared first, so a reload never shows
                // mappings from an earlier fetch.
                mappingList.Items.Clear();
                serverNameEdit.Text = string.Empty;
                if (settings != null)
                {
                    foreach (RMVerificationServerMappings mapping in settings.VerifyServerMappings)
                    {
                        // The first column shows FriendlyName, or the system serial number when
                        // that is empty; a null server name shows as blank. The Tag keeps the
                        // mapping object itself, so later edits change it in place.
                        ListViewItem item = new ListViewItem(new[] { string.IsNullOrEmpty(mapping.FriendlyName) ? mapping.SystemSN.ToString() : mapping.FriendlyName, mapping.VerifyServerName ?? string.Empty });
                        item.Tag = mapping;
                        mappingList.Items.Add(item);
                    }
                }
            }
            finally
            {
                loading = false;
            }
            IsDirty = false;
        }

        public bool SaveSettings()
        {
            bool res = true;
            if (IsDirty && settings != null)
            {
                settings.VerificationHost = hostEdit.Text;
                // The spin values are decimals; because IsFloatValue is off and the maximums are
                // 65535 for the port and 4095 for each LUN, these casts stay within int.
                settings.Port = (int)portSpinEdit.Value;
                settings.LowMapLun = (int)lowLunSpinEdit.Value;
                settings.HighMapLun = (int)highLunSpinEdit.Value;
                res = settings.ModifyObject(RMDataSource.ServerHostName);
                // The second save comes first in the expression, so it always runs even when
                // ModifyObject failed. For example, if ModifyObject returns false,
                // SaveAllVerificationServerChanges still runs and res ends false.
                res = settings.SaveAllVerificationServerChanges(RMDataSource.ServerHostName) && res;
                if (!res)
                {
                    Logger.WriteLog("Unable to save the verification settings.  Err: {0}", ReplayManagerObject.ErrorMessage);
                }
                // Raised after every save attempt, whether or not it succeeded.
                OnConfigurationChanged();
            }
            // A successful or skipped save leaves the tab clean; a failed one keeps it dirty so it
            // is tried again.
            IsDirty = !res;
            return res;
        }

        private void Edit_Changed(object sender, EventArgs e)
        {
            if (!loading)
            {
                IsDirty = true;
            }
        }

        /// <summary>
        /// Loads the selected mapping's server name into the editor, or disables and blanks the
        /// editor when no single row is selected. The loading flag stops that write from coming
        /// back as an edit.
        /// </summary>
        private void mappingList_SelectedIndexChanged(object sender, EventArgs e)
        {
            loading = true;
            try
            {
                RMVerificationServerMappings mapping = SelectedMapping;
                serverNameEdit.Enabled = mapping != null;
                serverNameEdit.Text = mapping != null ? mapping.VerifyServerName : string.Empty;
            }
            finally
            {
                loading = false;
            }
        }

        private void serverNameEdit_EditValueChanged(object sender, EventArgs e)
        {
            RMVerificationServerMappings mapping = SelectedMapping;
            if (loading || mapping == null)
            {
                return;
            }
            // The mapping object and the row's second column are updated together. This editor is
            // not wired to Edit_Changed, so the tab is marked dirty here.
            mapping.VerifyServerName = serverNameEdit.Text;
            mappingList.SelectedItems[0].SubItems[1].Text = serverNameEdit.Text;
            IsDirty = true;
        }

        private RMVerificationServerMappings SelectedMapping
        {
            // MultiSelect is off, so the count is 0 or 1; a Tag that is not a mapping also gives
            // null.
            get { return mappingList.SelectedItems.Count == 1 ? mappingList.SelectedItems[0].Tag as RMVerificationServerMappings : null; }
        }

        private void btnTest_Click(object sender, EventArgs e)
        {
            string errorMessage;
            // The host and port as typed are tested, not the saved ones, so the user can check
            // them before saving.
            if (RMVerificationSettings.CheckServerAndPort(RMDataSource.ServerHostName, hostEdit.Text, (int)portSpinEdit.Value, out errorMessage))
            {
                XtraMessageBox.Show("The verification server answered.", "Test Verification Server", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                XtraMessageBox.Show(string.Format("The verification server could not be reached.\n\nError Message:\n{0}", errorMessage), "Test Verification Server", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Places the label and editor at the given row and hooks the editor to Edit_Changed, so
        /// each field built here marks the tab dirty when the user changes it.
        /// </summary>
        private T AddEdit<T>(string caption, int top, T edit) where T : BaseEdit
        {
            LabelControl label = new LabelControl { Location = new Point(12, top + 3), Text = caption, Size = new Size(130, 14) };
            edit.Location = new Point(150, top);
            edit.Size = new Size(200, 20);
            edit.EditValueChanged += Edit_Changed;
            this.Controls.Add(label);
            this.Controls.Add(edit);
            return edit;
        }

        /// <summary>
        /// The server-name editor starts disabled and is enabled only when a single mapping row is
        /// selected.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.hostEdit = AddEdit("Verification Host:", 12, new TextEdit());
            this.portSpinEdit = AddEdit("Port:", 40, new SpinEdit());
            this.portSpinEdit.Properties.MaxValue = 65535;
            this.portSpinEdit.Properties.IsFloatValue = false;
            this.lowLunSpinEdit = AddEdit("Lowest Mapping LUN:", 68, new SpinEdit());
            this.lowLunSpinEdit.Properties.MaxValue = 4095;
            this.lowLunSpinEdit.Properties.IsFloatValue = false;
            this.highLunSpinEdit = AddEdit("Highest Mapping LUN:", 96, new SpinEdit());
            this.highLunSpinEdit.Properties.MaxValue = 4095;
            this.highLunSpinEdit.Properties.IsFloatValue = false;
            this.btnTest = new CompButton { Location = new Point(360, 10), Size = new Size(90, 23), Text = "Test", Name = "btnTest" };
            this.btnTest.Click += new EventHandler(this.btnTest_Click);
            this.mappingList = new ListView { Location = new Point(12, 130), Size = new Size(440, 160), View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false };
            this.mappingList.Columns.Add("Storage System", 200);
            this.mappingList.Columns.Add("Verification Server", 220);
            this.mappingList.SelectedIndexChanged += new EventHandler(this.mappingList_SelectedIndexChanged);
            this.serverNameEdit = new TextEdit { Location = new Point(150, 298), Size = new Size(200, 20), Enabled = false };
            this.serverNameEdit.EditValueChanged += new EventHandler(this.serverNameEdit_EditValueChanged);
            this.Controls.Add(new LabelControl { Location = new Point(12, 301), Text = "Verification Server:", Size = new Size(130, 14) });
            this.Controls.Add(this.btnTest);
            this.Controls.Add(this.mappingList);
            this.Controls.Add(this.serverNameEdit);
            this.Name = "VerificationConfigControl";
            this.Size = new Size(578, 426);
            this.ResumeLayout(false);
        }
    }
}
