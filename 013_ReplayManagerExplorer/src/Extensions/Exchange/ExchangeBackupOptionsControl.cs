/*
 * Builds and runs the Exchange-specific backup options panel. It maps the backup set's VERIFY and
 * LOGSONLY option strings to checkboxes and a throttle spinner, and back again. The constructor
 * creates a verification checkbox, two radio-style sub-choices and an I/O throttle panel, and adds
 * them to the base control's right side. The CheckedChanged handlers enable the sub-options only
 * while their parent box is checked. LoadOptionsFromBackupSet reads the options into these
 * controls, and SaveOptionsToBackupSet writes them back as "VERIFY", "VERIFY=n" and "LOGSONLY".
 * Loading sets the checkboxes, so their handlers fire and update which sub-options are enabled.
 */
using ReplayManagerAPI.Extension;
using ReplayManagerExplorer.Extensions.Common;
using System;
using System.Text.RegularExpressions;
using System.Linq;

namespace ReplayManagerExplorer.Extensions.Exchange
{
    public class ExchangeBackupOptionsControl : BackupOptionsBaseControl
    {
        public ExchangeBackupOptionsControl()
        {
            // The base designer setup runs first. SuspendLayout then defers layout while the child
            // controls are built, and the ResumeLayout/PerformLayout pair at the end of the
            // constructor applies it once.
            InitializeComponent();
            SuspendLayout();

            // Replaces the base control's full-backup tooltip text with Exchange-specific wording
            // about flushing transaction logs.
            FullBackupOptionToolTip = "Flushes Exchange transaction logs when the backup completes. Select this option only if RMS is the primary backup application for Exchange.";

            //------------------------------------------------ 
            // verifyCheckBox 
            //------------------------------------------------ 
            this.verifyCheckBox = new NormeNia.CompControls.CompCheckBox();
            this.verifyCheckBox.TabIndex = 100;
            this.verifyCheckBox.Name = "verifyCheckBox";
            this.verifyCheckBox.Properties.Caption = "Run Exchange Verification";
            this.verifyCheckBox.Properties.LookAndFeel.SkinName = "ObriNor";
            this.verifyCheckBox.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.verifyCheckBox.Properties.AutoWidth = true;
            // This handler enables or disables both verification modes and the throttle panel, so
            // all three follow this box.
            this.verifyCheckBox.CheckedChanged += new System.EventHandler(this.verifyCheckBox_CheckedChanged);

            //------------------------------------------------ 
            // checkDbAndLogs 
            //------------------------------------------------ 
            this.checkDbAndLogs = new NormeNia.CompControls.CompCheckBox();
            // Verifying databases and logs is the preselected mode, and it stays disabled until
            // the verify box is checked.
            this.checkDbAndLogs.Checked = true;
            this.checkDbAndLogs.Enabled = false;
            this.checkDbAndLogs.Name = "checkDbAndLogs";
            this.checkDbAndLogs.Properties.AutoWidth = true;
            this.checkDbAndLogs.Properties.Caption = "Verify Mailbox Databases and Transaction Logs";
            // The combined style flags include Radio, so this box is drawn and behaves as a radio
            // button rather than a plain checkbox.
            this.checkDbAndLogs.Properties.CheckStyle = ((DevExpress.XtraEditors.Controls.CheckStyles)((((((((((((DevExpress.XtraEditors.Controls.CheckStyles.Default | DevExpress.XtraEditors.Controls.CheckStyles.UserChecked)
            | DevExpress.XtraEditors.Controls.CheckStyles.UserUnChecked)
            | DevExpress.XtraEditors.Controls.CheckStyles.UserGrayed)
            | DevExpress.XtraEditors.Controls.CheckStyles.UserDefined)
            | DevExpress.XtraEditors.Controls.CheckStyles.DisabledDefault)
            | DevExpress.XtraEditors.Controls.CheckStyles.DisabledChecked)
            | DevExpress.XtraEditors.Controls.CheckStyles.DisabledUnChecked)
            | DevExpress.XtraEditors.Controls.CheckStyles.DisabledGrayed)
            | DevExpress.XtraEditors.Controls.CheckStyles.DisabledDefined)
            | DevExpress.XtraEditors.Controls.CheckStyles.Standard)
            | DevExpress.XtraEditors.Controls.CheckStyles.Radio)));
            this.checkDbAndLogs.Properties.LookAndFeel.SkinName = "ObriNor";
            this.checkDbAndLogs.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            // Sharing this group index with checkLogsOnly makes the two boxes one radio group, so
            // checking one clears the other.
            this.checkDbAndLogs.Properties.RadioGroupIndex = 434846;
            this.checkDbAndLogs.Margin = new System.Windows.Forms.Padding(24, 3, 3, 3);

            //------------------------------------------------ 
            // checkLogsOnly 
            //------------------------------------------------ 
            this.checkLogsOnly = new NormeNia.CompControls.CompCheckBox();
            // Starts unchecked and disabled, so the database-and-logs mode is the default choice.
            this.checkLogsOnly.Enabled = false;
            this.checkLogsOnly.Name = "checkLogsOnly";
            this.checkLogsOnly.Properties.AutoWidth = true;
            this.checkLogsOnly.Properties.Caption = "Verify Transaction Logs Only";
            this.checkLogsOnly.Properties.CheckStyle = ((DevExpress.XtraEditors.Controls.CheckStyles)((((((((((((DevExpress.XtraEditors.Controls.CheckStyles.Default | DevExpress.XtraEditors.Controls.CheckStyles.UserChecked)
            | DevExpress.XtraEditors.Controls.CheckStyles.UserUnChecked)
            | DevExpress.XtraEditors.Controls.CheckStyles.UserGrayed)
            | DevExpress.XtraEditors.Controls.CheckStyles.UserDefined)
            | DevExpress.XtraEditors.Controls.CheckStyles.DisabledDefault)
            | DevExpress.XtraEditors.Controls.CheckStyles.DisabledChecked)
            | DevExpress.XtraEditors.Controls.CheckStyles.DisabledUnChecked)
            | DevExpress.XtraEditors.Controls.CheckStyles.DisabledGrayed)
            | DevExpress.XtraEditors.Controls.CheckStyles.DisabledDefined)
            | DevExpress.XtraEditors.Controls.CheckStyles.Standard)
            | DevExpress.XtraEditors.Controls.CheckStyles.Radio)));
            this.checkLogsOnly.Properties.LookAndFeel.SkinName = "ObriNor";
            this.checkLogsOnly.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.checkLogsOnly.Properties.RadioGroupIndex = 434846;
            this.checkLogsOnly.Margin = new System.Windows.Forms.Padding(24, 3, 3, 3);

            //------------------------------------------------ 
            // ioThrottlePanel 
            //------------------------------------------------ 
            this.ioThrottlePanel = new DevExpress.XtraEditors.PanelControl();
            this.compLabel4 = new NormeNia.CompControls.CompLabel();
            this.throttleSpinEdit = new DevExpress.XtraEditors.SpinEdit();
            this.compLabel2 = new NormeNia.CompControls.CompLabel();
            this.throttleCheckBox = new NormeNia.CompControls.CompCheckBox();

            this.ioThrottlePanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.ioThrottlePanel.Controls.Add(this.compLabel4);
            this.ioThrottlePanel.Controls.Add(this.throttleSpinEdit);
            this.ioThrottlePanel.Controls.Add(this.compLabel2);
            this.ioThrottlePanel.Controls.Add(this.throttleCheckBox);
            // The whole throttle panel, including its checkbox, stays disabled until verification
            // is turned on.
            this.ioThrottlePanel.Enabled = false;
            this.ioThrottlePanel.LookAndFeel.SkinName = "ObriNor";
            this.ioThrottlePanel.LookAndFeel.UseDefaultLookAndFeel = false;
            this.ioThrottlePanel.Name = "ioThrottlePanel";
            this.ioThrottlePanel.Size = new System.Drawing.Size(250, 55);
            this.ioThrottlePanel.TabIndex = 110;
            this.ioThrottlePanel.Margin = new System.Windows.Forms.Padding(24, 3, 3, 3);

            this.compLabel4.Appearance.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.compLabel4.Appearance.Options.UseFont = true;
            this.compLabel4.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.compLabel4.Location = new System.Drawing.Point(198, 23);
            this.compLabel4.LookAndFeel.SkinName = "ObriNor";
            this.compLabel4.LookAndFeel.UseDefaultLookAndFeel = false;
            this.compLabel4.Name = "compLabel4";
            this.compLabel4.Size = new System.Drawing.Size(35, 21);
            this.compLabel4.TabIndex = 10;
            this.compLabel4.Text = "I/O\'s";

            // Default throttle of 150 I/Os between one-second pauses, used when no saved VERIFY=n
            // value is loaded.
            this.throttleSpinEdit.EditValue = new decimal(new int[] {
            150,
            0,
            0,
            0});
            // The spinner is enabled only while throttleCheckBox is checked, through
            // throttleCheckBox_CheckedChanged.
            this.throttleSpinEdit.Enabled = false;
            this.throttleSpinEdit.Location = new System.Drawing.Point(138, 23);
            this.throttleSpinEdit.Name = "throttleSpinEdit";
            // Arrows step by 50 inside the 100–250 range set below, so 100, 150, 200 and 250 are
            // the steps reached from the default.
            this.throttleSpinEdit.Properties.Increment = new decimal(new int[] {
            50,
            0,
            0,
            0});
            // Integer-only entry, together with the N00 mask, keeps the value whole, so the saved
            // string is "VERIFY=150" and not a fraction.
            this.throttleSpinEdit.Properties.IsFloatValue = false;
            this.throttleSpinEdit.Properties.LookAndFeel.SkinName = "ObriNor";
            this.throttleSpinEdit.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.throttleSpinEdit.Properties.Mask.EditMask = "N00";
            this.throttleSpinEdit.Properties.MaxValue = new decimal(new int[] {
            250,
            0,
            0,
            0});
            this.throttleSpinEdit.Properties.MinValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.throttleSpinEdit.Size = new System.Drawing.Size(54, 20);
            this.throttleSpinEdit.TabIndex = 7;

            this.compLabel2.Appearance.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.compLabel2.Appearance.Options.UseFont = true;
            this.compLabel2.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.compLabel2.Location = new System.Drawing.Point(21, 23);
            this.compLabel2.LookAndFeel.SkinName = "ObriNor";
            this.compLabel2.LookAndFeel.UseDefaultLookAndFeel = false;
            this.compLabel2.Name = "compLabel2";
            this.compLabel2.Size = new System.Drawing.Size(120, 21);
            this.compLabel2.TabIndex = 9;
            this.compLabel2.Text = "One second pause per";

            this.throttleCheckBox.Location = new System.Drawing.Point(0, 3);
            this.throttleCheckBox.Name = "throttleCheckBox";
            this.throttleCheckBox.Properties.Caption = "Throttling I/O for Database Verification";
            this.throttleCheckBox.Properties.LookAndFeel.SkinName = "ObriNor";
            this.throttleCheckBox.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.throttleCheckBox.Properties.AutoWidth = true;
            this.throttleCheckBox.Properties.AutoHeight = true;
            // Checking the box enables the spinner, and clearing it disables the spinner.
            this.throttleCheckBox.CheckedChanged += new System.EventHandler(this.throttleCheckBox_CheckedChanged);

            // Builds a rich tooltip with an information-icon title and an indented body explaining
            // what the throttle number means.
            var superTip = new DevExpress.Utils.SuperToolTip();
            var ttItem1 = new DevExpress.Utils.ToolTipTitleItem();
            var ttItem2 = new DevExpress.Utils.ToolTipItem();
            ttItem1.Appearance.Image = ReplayManagerExplorer.Properties.Resources.information;
            ttItem1.Appearance.Options.UseImage = true;
            ttItem1.Image = ReplayManagerExplorer.Properties.Resources.information;
            ttItem1.Text = "Throttling I/O for Database Verification";
            ttItem2.LeftIndent = 6;
            ttItem2.Text = "For verification service, specifies the number of I/Os at which to throttle (one-second pause) I/O.";

            superTip.Items.Add(ttItem1);
            superTip.Items.Add(ttItem2);
            this.throttleCheckBox.SuperTip = superTip;

            //------------------------------------------------ 
            // Compose ExchangeBackupOptionsControl 
            //------------------------------------------------ 
            AddControlToRightSide(verifyCheckBox);
            AddControlToRightSide(checkDbAndLogs);
            AddControlToRightSide(checkLogsOnly);
            AddControlToRightSide(ioThrottlePanel);

            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Ties the spinner's enabled state to the throttle checkbox. The spinner's value is kept
        /// while disabled, but SaveOptionsToBackupSet ignores it unless the box is checked.
        /// </summary>
        private void throttleCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            throttleSpinEdit.Enabled = throttleCheckBox.Checked;
        }

        /// <summary>
        /// Enables the two verification modes and the throttle panel whenever verification is on.
        /// If called off the UI thread, it re-invokes itself on the thread that owns the panel and
        /// returns, so the controls are only touched there.
        /// </summary>
        private void verifyCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (ioThrottlePanel.InvokeRequired)
            {
                ioThrottlePanel.Invoke(new Action(() => { verifyCheckBox_CheckedChanged(sender, e); }));
                return;
            }
            checkLogsOnly.Enabled = verifyCheckBox.Checked;
            checkDbAndLogs.Enabled = verifyCheckBox.Checked;
            ioThrottlePanel.Enabled = verifyCheckBox.Checked;
        }


        /// <summary>
        /// Fills the controls from a backup set's option strings, re-invoking itself on the UI
        /// thread when needed. The base options load first. A null set, null options or an empty
        /// option list return early and leave the Exchange controls as they were. The first option
        /// matching verifyRegex turns verification on. A digit run after it, as in "VERIFY=200",
        /// checks the throttle box and sets the spinner to 200. A bare "VERIFY" has an empty IO
        /// group, so TryParse fails and throttling is cleared.
        /// </summary>
        public override void LoadOptionsFromBackupSet(Data.BackupSetInfo backSet)
        {
            if (ioThrottlePanel.InvokeRequired)
            {
                verifyCheckBox.Invoke(new Action(() => { LoadOptionsFromBackupSet(backSet); }));
                return;
            }
            base.LoadOptionsFromBackupSet(backSet);
            if (backSet == null || backSet.ExtensionOptions == null || backSet.ExtensionOptions.Count == 0)
            {
                return;
            }
            // The regex is unanchored and ignores case, so the first option containing "verify"
            // anywhere is taken.
            var verify = backSet.ExtensionOptions.FirstOrDefault(x => verifyRegex.IsMatch(x));

            if (!String.IsNullOrEmpty(verify))
            {
                verifyCheckBox.Checked = true;
                var match = verifyRegex.Match(verify);
                int io;
                // The IO group uses \d*, which also matches an empty string, so Success alone does
                // not prove a number is present. The TryParse check is what separates "VERIFY=200"
                // from "VERIFY".
                if (match.Groups["IO"].Success && Int32.TryParse(match.Groups["IO"].Value, out io))
                {
                    throttleCheckBox.Checked = true;
                    throttleSpinEdit.Value = io;
                }
                else
                {
                    throttleCheckBox.Checked = false;
                }
            }
            else
            {
                verifyCheckBox.Checked = false;
            }
            // The mode is chosen only when verifying. An option equal to "LOGSONLY" (any case)
            // selects logs-only, and anything else selects the database-and-logs choice. Because
            // both boxes share a radio group, checking one clears the other.
            if (verifyCheckBox.Checked)
            {
                if (backSet.ExtensionOptions.Any((option) => String.Equals(option, "LOGSONLY", StringComparison.InvariantCultureIgnoreCase)))
                {
                    checkLogsOnly.Checked = true;
                }
                else
                {
                    checkDbAndLogs.Checked = true;
                }
            }
        }

        /// <summary>
        /// Writes the controls back as option strings after the base options are saved. The output
        /// is the form LoadOptionsFromBackupSet reads. For example, verify on with throttle at 200
        /// and logs-only gives "VERIFY=200" and "LOGSONLY". Verify off unsets both options,
        /// whatever the sub-boxes show.
        /// </summary>
        public override void SaveOptionsToBackupSet(Data.BackupSetInfo backSet)
        {
            base.SaveOptionsToBackupSet(backSet);
            if (verifyCheckBox.Checked)
            {
                if (throttleCheckBox.Checked)
                {
                    // The spinner's decimal Value is formatted directly, so 150 becomes
                    // "VERIFY=150".
                    backSet.SetOption(String.Format("{0}={1}", "VERIFY", throttleSpinEdit.Value));
                }
                else
                {
                    backSet.SetOption("VERIFY");
                }
            }
            else
            {
                backSet.UnsetOption("VERIFY");
            }

            // LOGSONLY is written only together with verification. When verify is off, a stale
            // logs-only check is not saved.
            if (verifyCheckBox.Checked &&
                checkLogsOnly.Checked)
            {
                backSet.SetOption("LOGSONLY");
            }
            else
            {
                backSet.UnsetOption("LOGSONLY");
            }
        }

        /// <summary>
        /// Matches "VERIFY", an optional "=", and any following digits, captured as IO. Case is
        /// ignored. It is shared by all instances and is used both to find the verify option and to
        /// extract its throttle count.
        /// </summary>
        static Regex verifyRegex = new Regex(String.Format("{0}=?(?<IO>\\d*)", "VERIFY"), RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);


        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor. 
        /// </summary> 
        private void InitializeComponent() 
		{ 
			this.SuspendLayout(); 
			// 
			// ExchangeBackupOptionsControl 
			// 
			this.Name = "ExchangeBackupOptionsControl";
			this.ResumeLayout(false);
			this.PerformLayout();
		} 
		#endregion

        /// <summary>
        /// Disposes the designer component container when it is set, then lets the base control
        /// release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Master switch for verification. Its state gates checkDbAndLogs, checkLogsOnly and
        /// ioThrottlePanel.
        /// </summary>
        private NormeNia.CompControls.CompCheckBox verifyCheckBox;
        private NormeNia.CompControls.CompCheckBox checkDbAndLogs;
        private NormeNia.CompControls.CompCheckBox checkLogsOnly;
        /// <summary>
        /// Container that enables or disables the throttle checkbox, spinner and labels as a unit.
        /// </summary>
        private DevExpress.XtraEditors.PanelControl ioThrottlePanel;
        private NormeNia.CompControls.CompLabel compLabel4;
        private DevExpress.XtraEditors.SpinEdit throttleSpinEdit;
        private NormeNia.CompControls.CompLabel compLabel2;
        private NormeNia.CompControls.CompCheckBox throttleCheckBox;

        private System.ComponentModel.IContainer components;
    }
}
