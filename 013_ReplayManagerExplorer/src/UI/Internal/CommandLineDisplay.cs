/*
 * Builds a short PowerShell script that loads a snap-in, connects to the given server and submits
 * one backup set, and shows it in a read-only memo with word wrap off. The public constructor
 * chains to the protected one first, so the memo exists before its text is set. Setting the text
 * raises EditValueChanged, which re-measures the content and picks the scroll bars. The copy
 * button puts the current memo text on the clipboard.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using ReplayManagerAPI;
using ReplayManagerAPI.Extension;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.Utils.Drawing;

namespace ReplayManagerExplorer.UI.Internal
{
    public class CommandLineDisplay : XtraForm
    {
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.GroupControl groupControl4;
        private DevExpress.XtraEditors.LabelControl labelControl10;
        private DevExpress.XtraEditors.LabelControl labelControl11;
        private NormeNia.CompControls.CompButton closeButton;
        private MemoEdit fullTextEdit;
        private SimpleButton btnCopyScriptToClipboard;

        protected CommandLineDisplay()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A null backupSet leaves the memo empty. With host "srv1" and BackupSetID 7, the last
        /// line reads "Submit-RMBackupSet -Computer srv1 -ExtensionType &lt;Extension&gt;
        /// -BackupSetID 7". AppendFormat adds no newline, so the separate AppendLine is what breaks
        /// the connect line from the submit line. The script ends without a trailing newline.
        /// </summary>
        public CommandLineDisplay(RMBackupSet backupSet, string serverHostName)
            : this()
        {
            if (backupSet != null)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.AppendLine("Add-PSSnapin Galnoren.ReplayManager.Scripting");
                sb.AppendLine("# Modify the connect command as necessary");
                sb.AppendFormat("Connect-RMServer -Computer {0}", serverHostName);
                sb.AppendLine();
                sb.AppendFormat("Submit-RMBackupSet -Computer {0} -ExtensionType {1} -BackupSetID {2}",
                                    serverHostName, backupSet.Extension, backupSet.BackupSetID);
                fullTextEdit.Text = sb.ToString();
            }
        }

        /// <summary>
        /// Returns the whole memo text, not only the submit command.
        /// </summary>
        public string Submit_RMBackupSet
        {
            get { return fullTextEdit.Text; }
        }

        private void btnCopyScriptToClipboard_Click(object sender, EventArgs e)
        {
            // Null text becomes an empty string, and the true argument keeps the data on the
            // clipboard after the application exits.
            Clipboard.SetDataObject(fullTextEdit.Text ?? string.Empty, true);
        }

        private void fullTextEdit_EditValueChanged(object sender, EventArgs e)
        {
            var info = this.fullTextEdit.GetViewInfo() as MemoEditViewInfo;
            using (GraphicsCache cache = new GraphicsCache(this.fullTextEdit.CreateGraphics()))
            {
                // Measures the height that all lines need at the current text-area width, then
                // grows that to outer bounds through the border painter. A vertical bar is added
                // only when this exceeds the control's height. The horizontal bar always stays
                // because word wrap is off.
                int height = ((IHeightAdaptable)info).CalcHeight(cache, info.MaskBoxRect.Width);
                var args = new ObjectInfoArgs()
                {
                    Bounds = new Rectangle(0, 0, info.ClientRect.Width, height)
                };
                var rect = info.BorderPainter.CalcBoundsByClientRectangle(args);
                fullTextEdit.Properties.ScrollBars = rect.Height > fullTextEdit.Height ?
                    ScrollBars.Both : ScrollBars.Horizontal;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommandLineDisplay));
            this.groupControl4 = new DevExpress.XtraEditors.GroupControl();
            this.fullTextEdit = new DevExpress.XtraEditors.MemoEdit();
            this.btnCopyScriptToClipboard = new DevExpress.XtraEditors.SimpleButton();
            this.closeButton = new NormeNia.CompControls.CompButton();
            this.labelControl11 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl10 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl4)).BeginInit();
            this.groupControl4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fullTextEdit.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // groupControl4
            // 
            this.groupControl4.Controls.Add(this.fullTextEdit);
            this.groupControl4.Controls.Add(this.btnCopyScriptToClipboard);
            this.groupControl4.Controls.Add(this.closeButton);
            this.groupControl4.Controls.Add(this.labelControl11);
            this.groupControl4.Controls.Add(this.labelControl10);
            this.groupControl4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupControl4.Location = new System.Drawing.Point(0, 0);
            this.groupControl4.Name = "groupControl4";
            this.groupControl4.Size = new System.Drawing.Size(428, 176);
            this.groupControl4.TabIndex = 0;
            this.groupControl4.Text = "Script Backup Set";
            // 
            // fullTextEdit
            // 
            this.fullTextEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.fullTextEdit.Location = new System.Drawing.Point(9, 46);
            this.fullTextEdit.Name = "fullTextEdit";
            this.fullTextEdit.Properties.ReadOnly = true;
            this.fullTextEdit.Properties.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.fullTextEdit.Properties.WordWrap = false;
            this.fullTextEdit.Size = new System.Drawing.Size(377, 75);
            this.fullTextEdit.TabIndex = 14;
            this.fullTextEdit.EditValueChanged += new System.EventHandler(this.fullTextEdit_EditValueChanged);
            // 
            // btnCopyScriptToClipboard
            // 
            this.btnCopyScriptToClipboard.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCopyScriptToClipboard.Image = global::ReplayManagerExplorer.Properties.Resources.copy;
            this.btnCopyScriptToClipboard.Location = new System.Drawing.Point(392, 46);
            this.btnCopyScriptToClipboard.Name = "btnCopyScriptToClipboard";
            this.btnCopyScriptToClipboard.Size = new System.Drawing.Size(24, 24);
            this.btnCopyScriptToClipboard.TabIndex = 13;
            this.btnCopyScriptToClipboard.Click += new System.EventHandler(this.btnCopyScriptToClipboard_Click);
            // 
            // closeButton
            // 
            this.closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.closeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.closeButton.Location = new System.Drawing.Point(341, 141);
            this.closeButton.LookAndFeel.SkinName = "ObriNor";
            this.closeButton.LookAndFeel.UseDefaultLookAndFeel = false;
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(75, 23);
            this.closeButton.TabIndex = 1;
            this.closeButton.Text = "Close";
            // 
            // labelControl11
            // 
            this.labelControl11.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.labelControl11.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Italic);
            this.labelControl11.Appearance.ForeColor = System.Drawing.Color.Blue;
            this.labelControl11.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.labelControl11.Location = new System.Drawing.Point(9, 127);
            this.labelControl11.Name = "labelControl11";
            this.labelControl11.Size = new System.Drawing.Size(328, 13);
            this.labelControl11.TabIndex = 12;
            this.labelControl11.Text = "NOTE: Use this command line to execute backup set from script.";
            // 
            // labelControl10
            // 
            this.labelControl10.Location = new System.Drawing.Point(9, 27);
            this.labelControl10.Name = "labelControl10";
            this.labelControl10.Size = new System.Drawing.Size(148, 13);
            this.labelControl10.TabIndex = 8;
            this.labelControl10.Text = "Powershell Command Example:";
            // 
            // CommandLineDisplay
            // 
            this.AcceptButton = this.closeButton;
            this.ClientSize = new System.Drawing.Size(428, 176);
            this.Controls.Add(this.groupControl4);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.LookAndFeel.SkinName = "ObriNor";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(300, 200);
            this.Name = "CommandLineDisplay";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Backup Script";
            ((System.ComponentModel.ISupportInitialize)(this.groupControl4)).EndInit();
            this.groupControl4.ResumeLayout(false);
            this.groupControl4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fullTextEdit.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
