/*
 * The Configure Server host drives this tab in order: SetRmDataSurce gives it the server,
 * GetServerData fetches that server's RMEmailSettings into the settings field, LoadConfig copies
 * them into the editors on the UI thread, and SaveSettings copies the editors back and sends them
 * only when IsDirty. The loading flag keeps those programmatic fills from counting as user edits.
 * A failed fetch leaves settings null, which disables the whole control and makes saving a no-op.
 */
using System;
using System.Drawing;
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
    /// Notifications tab of Configure Server: the service's e-mail settings (SMTP server, sender,
    /// recipient, subject, which results are mailed) and a test message.
    /// </summary>
    public class NotificationConfigControl : UserControl, IConfigControl, IRMDataSourceCapable
    {
        /// <summary>
        /// Null until a fetch succeeds; GetServerData, LoadConfig, SaveSettings and
        /// NeedsConfiguration all read this one object.
        /// </summary>
        private RMEmailSettings settings;
        /// <summary>
        /// True only while LoadConfig fills the editors, so Edit_Changed ignores the change events
        /// that filling raises.
        /// </summary>
        private bool loading;

        private TextEdit smtpServerEdit;
        private TextEdit fromAddressEdit;
        private TextEdit toAddressEdit;
        private TextEdit subjectEdit;
        private CheckEdit successCheckEdit;
        private CheckEdit failureCheckEdit;
        private CheckEdit verifyFailureCheckEdit;
        private CompButton btnTest;

        public NotificationConfigControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set by any user edit. Cleared by LoadConfig and by a successful save; it stays true
        /// after a failed save so a later save tries again.
        /// </summary>
        public bool IsDirty { get; private set; }

        /// <summary>
        /// Empty after a successful fetch; otherwise it holds the text of the failed or null
        /// result.
        /// </summary>
        public string ExceptionMessage { get; private set; }

        /// <summary>
        /// Mail needs at least a server and a recipient once any notification is switched on.
        /// </summary>
        public bool NeedsConfiguration
        {
            get
            {
                // With SuccessEnabled on, SMTPServer "mail" and ToAddress empty, this is true;
                // with all three notifications off it is false whatever the fields hold, and it is
                // also false while settings is null.
                return settings != null && (settings.SuccessEnabled || settings.FailureEnabled || settings.ExchVerificationFailureEnabled)
                    && (string.IsNullOrEmpty(settings.SMTPServer) || string.IsNullOrEmpty(settings.ToAddress));
            }
        }

        public int ConfigurationPriority
        {
            get { return 20; }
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

        public void GetServerData(object stateInfo)
        {
            try
            {
                ExceptionMessage = string.Empty;
                // A null result is treated as a failure and reported through
                // ReplayManagerObject.ErrorMessage rather than an exception.
                settings = RMEmailSettings.Get(RMDataSource.ServerHostName);
                if (settings == null)
                {
                    Logger.WriteLog("Unable to get the notification settings.  Err: {0}", ReplayManagerObject.ErrorMessage);
                    ExceptionMessage = ReplayManagerObject.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Unable to get the notification settings.  Err: {0}", ex.Message);
                ExceptionMessage = ex.Message;
            }
            finally
            {
                // The handle is signalled in finally, so a caller waiting on it is released
                // whether the fetch succeeded, returned null or threw.
                if (stateInfo is EventWaitHandle)
                {
                    (stateInfo as EventWaitHandle).Set();
                }
            }
        }

        public void LoadConfig()
        {
            // Setting control properties must happen on the UI thread, so a call from another
            // thread is re-sent there and this call returns.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(this.LoadConfig));
                return;
            }

            loading = true;
            try
            {
                // With no settings every editor shows blank or unchecked and the tab cannot be
                // edited.
                this.Enabled = settings != null;
                smtpServerEdit.Text = settings != null ? settings.SMTPServer : string.Empty;
                fromAddressEdit.Text = settings != null ? settings.FromAddress : string.Empty;
                toAddressEdit.Text = settings != null ? settings.ToAddress : string.Empty;
                subjectEdit.Text = settings != null ? settings.CustomSubject : string.Empty;
                successCheckEdit.Checked = settings != null && settings.SuccessEnabled;
                failureCheckEdit.Checked = settings != null && settings.FailureEnabled;
                verifyFailureCheckEdit.Checked = settings != null && settings.ExchVerificationFailureEnabled;
            }
            finally
            {
                loading = false;
            }
            // The editors now match the server's values, so there is nothing to save.
            IsDirty = false;
        }

        public bool SaveSettings()
        {
            bool res = true;
            // When nothing was edited nothing is sent and the result is true. If settings is null,
            // nothing is written either and the dirty flag is cleared.
            if (IsDirty && settings != null)
            {
                settings.SMTPServer = smtpServerEdit.Text;
                settings.FromAddress = fromAddressEdit.Text;
                settings.ToAddress = toAddressEdit.Text;
                settings.CustomSubject = subjectEdit.Text;
                settings.SuccessEnabled = successCheckEdit.Checked;
                settings.FailureEnabled = failureCheckEdit.Checked;
                settings.ExchVerificationFailureEnabled = verifyFailureCheckEdit.Checked;
                res = settings.ModifyObject(RMDataSource.ServerHostName);
                if (!res)
                {
                    Logger.WriteLog("Unable to save the notification settings.  Err: {0}", ReplayManagerObject.ErrorMessage);
                }
                // Raised after every save attempt that reached the server, whether or not it
                // succeeded.
                OnConfigurationChanged();
            }
            // A successful or skipped save leaves the tab clean (res true, IsDirty false); a
            // failed one keeps it dirty.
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
        /// The service sends the test with its saved settings, so unsaved changes are saved first.
        /// </summary>
        private void btnTest_Click(object sender, EventArgs e)
        {
            if (IsDirty && !SaveSettings())
            {
                XtraMessageBox.Show(string.Format("The notification settings could not be saved.\n\nError Message:\n{0}", ReplayManagerObject.ErrorMessage), "Test E-mail", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // The service on the connected server sends the message, so the result and error text
            // come from the API, not from a local SMTP call.
            if (RMEmailSettings.TestEmail(RMDataSource.ServerHostName))
            {
                XtraMessageBox.Show("A test e-mail was sent.", "Test E-mail", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                XtraMessageBox.Show(string.Format("The test e-mail could not be sent.\n\nError Message:\n{0}", ReplayManagerObject.ErrorMessage), "Test E-mail", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The label sits 3 pixels lower than the edit so their text lines up. Every editor built
        /// here feeds Edit_Changed, so a field added any other way must be hooked by hand to count
        /// as an edit.
        /// </summary>
        private TextEdit AddTextEdit(string caption, int top)
        {
            LabelControl label = new LabelControl { Location = new Point(12, top + 3), Text = caption, Size = new Size(110, 14) };
            TextEdit edit = new TextEdit { Location = new Point(130, top), Size = new Size(300, 20) };
            edit.EditValueChanged += Edit_Changed;
            this.Controls.Add(label);
            this.Controls.Add(edit);
            return edit;
        }

        /// <summary>
        /// Check boxes are hooked to Edit_Changed the same way as the text editors.
        /// </summary>
        private CheckEdit AddCheckEdit(string caption, int top)
        {
            CheckEdit edit = new CheckEdit { Location = new Point(128, top), Size = new Size(300, 19), Text = caption };
            edit.CheckedChanged += Edit_Changed;
            this.Controls.Add(edit);
            return edit;
        }

        /// <summary>
        /// Controls are stacked by their top offsets, so inserting a row means shifting every row
        /// below it.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.smtpServerEdit = AddTextEdit("SMTP Server:", 12);
            this.fromAddressEdit = AddTextEdit("From Address:", 40);
            this.toAddressEdit = AddTextEdit("To Address:", 68);
            this.subjectEdit = AddTextEdit("Subject:", 96);
            this.successCheckEdit = AddCheckEdit("Send e-mail when a backup succeeds", 130);
            this.failureCheckEdit = AddCheckEdit("Send e-mail when a backup fails", 154);
            this.verifyFailureCheckEdit = AddCheckEdit("Send e-mail when Exchange verification fails", 178);
            this.btnTest = new CompButton { Location = new Point(130, 210), Size = new Size(100, 23), Text = "Test E-mail", Name = "btnTest" };
            this.btnTest.Click += new EventHandler(this.btnTest_Click);
            this.Controls.Add(this.btnTest);
            this.Name = "NotificationConfigControl";
            this.Size = new Size(578, 426);
            this.ResumeLayout(false);
        }
    }
}
