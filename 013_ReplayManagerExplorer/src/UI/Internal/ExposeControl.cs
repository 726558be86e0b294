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
    /// <summary>
    /// Popup content for picking a mount point; it forwards every member to an inner control that
    /// implements the same interface.
    /// </summary>
    public class ExposeControl : PopupContainerControl, IExposeMountPointControls
    {
        private IExposeMountPointControls mountPointControls;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Passing null makes the other constructor build a default ExposeInternalControl.
        /// </summary>
        public ExposeControl()
            : this(null)
        {
        }

        /// <summary>
        /// Initialize the control with expose information if provided
        /// </summary>
        /// <param name="info"></param>
        public ExposeControl(IExposeMountPointControls info)
        {
            InitializeComponent();

            // The given object must also be a Control so it can be hosted; if it is not, it is
            // thrown away and the default control is used.
            var internalControl = info as Control;

            if (internalControl == null)
            {
                var iec = new ExposeInternalControl();
                info = iec;
                internalControl = iec;
            }

            // The same object is both hosted and used for forwarding, so the visible controls and
            // the properties always match.
            mountPointControls = info;
            this.Controls.Add(internalControl);
        }

        #region Expose Properties and methods

        public ComboBoxEdit DriveBox
        {
            get { return mountPointControls.DriveBox; }
        }

        public RadioGroup DriveGroup
        {
            get { return mountPointControls.DriveGroup; }
        }

        public ButtonEdit PathEdit
        {
            get { return mountPointControls.PathEdit; }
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
            // Stored by the inner control; this popup keeps no callback of its own.
            mountPointControls.SetVerifyMountPointCallback(callback);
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
            mountPointControls.SetCreateMountPointCallback(callback);
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // ExposeControl
            // 
            this.AutoSize = true;
            this.LookAndFeel.SkinName = "ObriNor";
            this.Size = new System.Drawing.Size(310, 117);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
