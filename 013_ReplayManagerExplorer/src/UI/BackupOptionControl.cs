using System;
using DevExpress.XtraEditors;
using ReplayManagerExplorer.Data;

namespace ReplayManagerExplorer.UI
{
    /// <summary>
    /// Base of the per-extension option panels hosted by BackupMain: loads its options from the
    /// backup set being edited, checks them and writes them back, and tells the dialog when the
    /// user changes one.
    /// </summary>
    public class BackupOptionControl : XtraUserControl
    {
        public event EventHandler<EventArgs> OptionsChanged;

        /// <summary>
        /// The text BackupMain shows when ValidateOptions returns false.
        /// </summary>
        public string InvalidMessage { get; protected set; }

        protected void OnOptionsChanged()
        {
            EventHandler<EventArgs> handler = OptionsChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public virtual bool ValidateOptions()
        {
            InvalidMessage = string.Empty;
            return true;
        }

        public virtual void LoadOptionsFromBackupSet(BackupSetInfo backSet)
        {
        }

        public virtual void SaveOptionsToBackupSet(BackupSetInfo backSet)
        {
        }

        protected override void Dispose(bool disposing)
        {
            OptionsChanged = null;
            base.Dispose(disposing);
        }
    }
}
