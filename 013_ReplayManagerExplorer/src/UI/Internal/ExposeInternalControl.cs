/*
 * Supplies the popup content for choosing where to mount: either a drive letter from a combo box
 * (radio index 0) or an NTFS folder path (radio index 1) with Verify and Create buttons. Path
 * checks are delegated to callbacks that the caller supplies. CheckCallback runs a callback and
 * reports the outcome through a DXErrorProvider. A success uses ErrorType.User1, which a static
 * GetErrorIcon handler turns into a green icon; that handler is hooked in the constructor and
 * unhooked in Dispose and in the finalizer. Submit validates the active mode, then closes the
 * popup of the owning ExposeControl's editor.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.DXErrorProvider;
using Galnoren.Common.Logging;
using DevExpress.XtraGrid.Columns;

namespace ReplayManagerExplorer.UI.Internal
{
    public class ExposeInternalControl : XtraUserControl, IExposeMountPointControls
    {
        /// <summary>
        /// Marks a passed check. DXErrorProvider_GetErrorIcon swaps this type's icon for a green
        /// one, so "Valid" shows as success rather than as an error.
        /// </summary>
        public static readonly ErrorType customIcon = ErrorType.User1;

        /// <summary>
        /// Both callbacks stay null until set. Invoking a null callback throws inside
        /// CheckCallback's try block, which ends up as the warning path.
        /// </summary>
        private CheckMountPoint verifyCallback;
        private CheckMountPoint createCallback;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.ButtonEdit pathButtonEdit;
        private DevExpress.XtraEditors.ComboBoxEdit driveBoxEdit;
        private DevExpress.XtraEditors.RadioGroup driveRadioGroup;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private NormeNia.CompControls.CompButton btnVerify;
        private NormeNia.CompControls.CompButton btnCreate;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider dxErrorProvider1;
        private NormeNia.CompControls.CompButton submitExposePath;

        public ExposeInternalControl()
        {
            InitializeComponent();
            // Each button is widened to fit its text but never narrowed. If the best width is 70
            // and the designer width is 86, the button stays at 86; if the best width is 110, it
            // becomes 110. The height always comes from the best size.
            FixButtonsSize(btnCreate);
            FixButtonsSize(btnVerify);

            // Link static DXErrorProvider event to instance handler.  Remove it in destructor.
            DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider.GetErrorIcon += DXErrorProvider_GetErrorIcon;
        }

        /// <summary>
        /// Unsubscribing an already-removed handler is a no-op, so running after Dispose does no
        /// harm.
        /// </summary>
        ~ExposeInternalControl()
        {
            DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider.GetErrorIcon -= DXErrorProvider_GetErrorIcon;
        }

        private static void FixButtonsSize(NormeNia.CompControls.CompButton button)
        {
            System.Drawing.Size size = button.CalcBestSize();
            size.Width = Math.Max(size.Width, button.Width);
            button.Size = size;
        }

        private void driveRadioGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only index 1 selects folder mode. Index 0, or -1 with nothing selected, enables the
            // drive combo and disables the path controls. Errors are cleared so markers from the
            // other mode do not linger.
            bool enableEdit = driveRadioGroup.SelectedIndex == 1;
            driveBoxEdit.Enabled = !enableEdit;
            pathButtonEdit.Enabled = enableEdit;
            btnVerify.Enabled = enableEdit;
            btnCreate.Enabled = enableEdit;
            dxErrorProvider1.ClearErrors();
        }

        void DXErrorProvider_GetErrorIcon(GetErrorIconEventArgs e)
        {
            // Only User1 is replaced; every other error type keeps its default icon.
            if (e.ErrorType == customIcon)
            {
                e.ErrorIcon = ReplayManagerExplorer.Properties.Resources.nav_plain_green;
            }
        }

        #region Expose Properties and methods

        public ComboBoxEdit DriveBox
        {
            get { return driveBoxEdit; }
        }

        public RadioGroup DriveGroup
        {
            get { return driveRadioGroup; }
        }

        public ButtonEdit PathEdit
        {
            get { return pathButtonEdit; }
        }

        /// <summary>
        /// Use this to set the verify button callback.  The callback should return true if the path exists or false if the path doesn't.
        /// </summary>
        /// <remarks>
        /// The caller is responsible for invoking if needed.
        /// </remarks>
        /// <param name="callback"></param>
        public void SetVerifyMountPointCallback(CheckMountPoint callback)
        {
            verifyCallback = callback;
        }

        /// <summary>
        /// Use this to set the create button callback.  The callback should return true if the path is created successfully.
        /// </summary>
        /// <remarks>
        /// The caller is responsible for invoking if needed.
        /// </remarks>
        /// <param name="callback"></param>
        public void SetCreateMountPointCallback(CheckMountPoint callback)
        {
            createCallback = callback;
        }

        private void driveBoxEdit_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The drive error is cleared only once a non-empty drive is chosen.
            if (!string.IsNullOrEmpty(driveBoxEdit.Text))
            {
                dxErrorProvider1.ClearErrors();
            }
        }

        private void btnVerify_Click(object sender, EventArgs e)
        {
            CheckCallback(verifyCallback, "Unable to verify path", "Path is not a valid mount point");
        }

        private void btnCreate_Click(object sender, EventArgs e)
        {
            CheckCallback(createCallback, "Unable to create path or path is invalid", "Path could not be created or validated");
        }

        private void submitExposePath_Click(object sender, EventArgs e)
        {
            // In drive mode an empty combo blocks submit with a critical marker. In folder mode
            // the verify callback must return true. Only then is the popup closed, through the
            // parent ExposeControl's OwnerEdit.
            if (driveRadioGroup.SelectedIndex != 1)
            {
                if (string.IsNullOrEmpty(driveBoxEdit.Text))
                {
                    dxErrorProvider1.SetError(driveBoxEdit, "Please choose a drive letter", ErrorType.Critical);
                    return;
                }
            }
            else if (!CheckCallback(verifyCallback, "Unable to verify path", "Path is not a valid mount point"))
            {
                return;
            }
            ((this.Parent as ExposeControl).OwnerEdit as PopupBaseEdit).ClosePopup();
        }

        /// <summary>
        /// Calls the callback and handles the result updating the DXErrorProvider.
        /// </summary>
        /// <param name="check"></param>
        /// <param name="exceptionMessage"></param>
        /// <param name="failedResultMessage"></param>
        /// <returns></returns>
        private bool CheckCallback(CheckMountPoint check, string exceptionMessage, string failedResultMessage)
        {
            // When called off the UI thread, the check is marshalled to the UI thread. The
            // marshalled call's result is not passed back, so this path always returns false to
            // its caller.
            if (pathButtonEdit.InvokeRequired)
            {
                pathButtonEdit.Invoke(new Action(() => CheckCallback(check, exceptionMessage, failedResultMessage)));
                return false;
            }

            bool result = false;
            try
            {
                // The callback receives the raw path text, which may be empty.
                result = check(pathButtonEdit.Text);
            }
            catch (Exception e)
            {
                // An exception is logged and shown as a warning, and false is returned without
                // setting the pass or fail marker.
                Logger.WriteLog("Exception during callback: {0}", e);
                dxErrorProvider1.SetError(pathButtonEdit, exceptionMessage, ErrorType.Warning);
                return false;
            }

            // True shows "Valid" with the green custom icon. False shows the failure message as a
            // critical error.
            if (result)
            {
                dxErrorProvider1.SetError(this.pathButtonEdit, "Valid", customIcon);
            }
            else
            {
                dxErrorProvider1.SetError(pathButtonEdit, failedResultMessage, ErrorType.Critical);
            }
            return result;
        }

        private void pathButtonEdit_EditValueChanged(object sender, EventArgs e)
        {
            if (pathButtonEdit.InvokeRequired)
            {
                pathButtonEdit.Invoke(new Action(() => pathButtonEdit_EditValueChanged(sender, e)));
                return;
            }
            // Any path edit clears all markers on the control, including a drive-letter error, so
            // a stale "Valid" never survives a change.
            dxErrorProvider1.ClearErrors();
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The handler is removed outside the disposing check, so cleanup runs on both the
            // Dispose and the finalizer path.
            DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider.GetErrorIcon -= DXErrorProvider_GetErrorIcon;
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.pathButtonEdit = new DevExpress.XtraEditors.ButtonEdit();
            this.driveBoxEdit = new DevExpress.XtraEditors.ComboBoxEdit();
            this.driveRadioGroup = new DevExpress.XtraEditors.RadioGroup();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.submitExposePath = new NormeNia.CompControls.CompButton();
            this.btnVerify = new NormeNia.CompControls.CompButton();
            this.btnCreate = new NormeNia.CompControls.CompButton();
            this.dxErrorProvider1 = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pathButtonEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.driveBoxEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.driveRadioGroup.Properties)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl1
            // 
            this.labelControl1.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.labelControl1.Appearance.Options.UseFont = true;
            this.labelControl1.Location = new System.Drawing.Point(6, 11);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(262, 13);
            this.labelControl1.TabIndex = 7;
            this.labelControl1.Text = "Add a new drive letter or path to Snapshot Set";
            // 
            // pathButtonEdit
            // 
            this.pathButtonEdit.Enabled = false;
            this.pathButtonEdit.Location = new System.Drawing.Point(39, 86);
            this.pathButtonEdit.Name = "pathButtonEdit";
            this.pathButtonEdit.Properties.LookAndFeel.SkinName = "ObriNor";
            this.pathButtonEdit.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.pathButtonEdit.Size = new System.Drawing.Size(283, 20);
            this.pathButtonEdit.TabIndex = 8;
            this.pathButtonEdit.EditValueChanged += new System.EventHandler(this.pathButtonEdit_EditValueChanged);
            // 
            // driveBoxEdit
            // 
            this.driveBoxEdit.Location = new System.Drawing.Point(258, 37);
            this.driveBoxEdit.Name = "driveBoxEdit";
            this.driveBoxEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.driveBoxEdit.Properties.LookAndFeel.SkinName = "ObriNor";
            this.driveBoxEdit.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.driveBoxEdit.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.driveBoxEdit.Size = new System.Drawing.Size(64, 20);
            this.driveBoxEdit.TabIndex = 9;
            this.driveBoxEdit.SelectedIndexChanged += new System.EventHandler(this.driveBoxEdit_SelectedIndexChanged);
            // 
            // driveRadioGroup
            // 
            this.driveRadioGroup.Location = new System.Drawing.Point(5, 30);
            this.driveRadioGroup.Name = "driveRadioGroup";
            this.driveRadioGroup.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.driveRadioGroup.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(null, "Assign the following drive letter:"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(null, "Mount in the following empty NTFS folder:")});
            this.driveRadioGroup.Properties.LookAndFeel.SkinName = "ObriNor";
            this.driveRadioGroup.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.driveRadioGroup.Size = new System.Drawing.Size(222, 50);
            this.driveRadioGroup.TabIndex = 6;
            this.driveRadioGroup.SelectedIndexChanged += new System.EventHandler(this.driveRadioGroup_SelectedIndexChanged);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.submitExposePath);
            this.flowLayoutPanel1.Controls.Add(this.btnVerify);
            this.flowLayoutPanel1.Controls.Add(this.btnCreate);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(7, 113);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(315, 29);
            this.flowLayoutPanel1.TabIndex = 10;
            // 
            // submitExposePath
            // 
            this.submitExposePath.Location = new System.Drawing.Point(259, 3);
            this.submitExposePath.LookAndFeel.SkinName = "ObriNor";
            this.submitExposePath.LookAndFeel.UseDefaultLookAndFeel = false;
            this.submitExposePath.Name = "submitExposePath";
            this.submitExposePath.Size = new System.Drawing.Size(53, 23);
            this.submitExposePath.TabIndex = 2;
            this.submitExposePath.Text = "Submit";
            this.submitExposePath.Click += new System.EventHandler(this.submitExposePath_Click);
            // 
            // btnVerify
            // 
            this.btnVerify.Enabled = false;
            this.btnVerify.Location = new System.Drawing.Point(200, 3);
            this.btnVerify.LookAndFeel.SkinName = "ObriNor";
            this.btnVerify.LookAndFeel.UseDefaultLookAndFeel = false;
            this.btnVerify.Name = "btnVerify";
            this.btnVerify.Size = new System.Drawing.Size(53, 23);
            this.btnVerify.TabIndex = 0;
            this.btnVerify.Text = "Verify Path";
            this.btnVerify.Click += new System.EventHandler(this.btnVerify_Click);
            // 
            // btnCreate
            // 
            this.btnCreate.Enabled = false;
            this.btnCreate.Location = new System.Drawing.Point(108, 3);
            this.btnCreate.LookAndFeel.SkinName = "ObriNor";
            this.btnCreate.LookAndFeel.UseDefaultLookAndFeel = false;
            this.btnCreate.Name = "btnCreate";
            this.btnCreate.Size = new System.Drawing.Size(86, 23);
            this.btnCreate.TabIndex = 1;
            this.btnCreate.Text = "Create and Verify";
            this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
            // 
            // dxErrorProvider1
            // 
            this.dxErrorProvider1.ContainerControl = this;
            // 
            // ExposeInternalControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.pathButtonEdit);
            this.Controls.Add(this.driveBoxEdit);
            this.Controls.Add(this.driveRadioGroup);
            this.Name = "ExposeInternalControl";
            this.Size = new System.Drawing.Size(331, 145);
            ((System.ComponentModel.ISupportInitialize)(this.pathButtonEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.driveBoxEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.driveRadioGroup.Properties)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
