/*
 * Forwards clicks on three nav-bar items, whose LinkClicked events are subscribed in
 * InitializeComponent, to parameterless delegates the host supplies, and lets the host enable or
 * disable all three at once. Handlers are set through write-only properties, and a click on an
 * item whose handler is still unset does nothing.
 */
using System.Windows.Forms;

namespace ReplayManagerExplorer.UI
{
    public partial class BackupButtonsNavControl : UserControl
    {
        private BackupNowButtonDelegate backupNowButtonHandler;
        private BackupScheduleButtonDelegate backupScheduleButtonHandler;
        private BackupScriptButtonDelegate backupScriptButtonHandler;

        public delegate void BackupNowButtonDelegate();

        public delegate void BackupScheduleButtonDelegate();

        public delegate void BackupScriptButtonDelegate();

        public BackupButtonsNavControl()
        {
            // Builds the items and subscribes the LinkClicked handlers below; EnableButtons relies
            // on the items already existing.
            InitializeComponent();
        }

        /// <summary>
        /// One value sets all three items, so this offers no per-item switch.
        /// </summary>
        public bool EnableButtons
        {
            set
            {
                this.backNowNavBarItem.Enabled = value;
                this.schedNavBarItem.Enabled = value;
                this.scriptNavBarItem.Enabled = value;
            }
        }

        public BackupNowButtonDelegate BackupNowButtonHandler
        {
            // Plain assignment replaces any earlier delegate rather than combining with it.
            set { this.backupNowButtonHandler = value; }
        }

        public BackupScheduleButtonDelegate BackupScheduleButtonHandler
        {
            set { this.backupScheduleButtonHandler = value; }
        }

        public BackupScriptButtonDelegate BackupScriptButtonHandler
        {
            set { this.backupScriptButtonHandler = value; }
        }

        private void backNowNavBarItem_LinkClicked(object sender, DevExpress.XtraNavBar.NavBarLinkEventArgs e)
        {
            // Skipping the call when unset avoids a NullReferenceException before the host assigns
            // a handler.
            if (this.backupNowButtonHandler != null)
            {
                this.backupNowButtonHandler();
            }
        }

        private void schedNavBarItem_LinkClicked(object sender, DevExpress.XtraNavBar.NavBarLinkEventArgs e)
        {
            if (this.backupScheduleButtonHandler != null)
            {
                this.backupScheduleButtonHandler();
            }
        }

        private void scriptNavBarItem_LinkClicked(object sender, DevExpress.XtraNavBar.NavBarLinkEventArgs e)
        {
            if (this.backupScriptButtonHandler != null)
            {
                this.backupScriptButtonHandler();
            }
        }
    }
}
