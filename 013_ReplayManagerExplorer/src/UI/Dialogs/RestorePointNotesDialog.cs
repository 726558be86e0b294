/*
 * Modal editor for a restore point's note: the caller passes the current note and reads Note back
 * after OK. A null note opens as an empty box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using NormeNia.CompControls;

namespace ReplayManagerExplorer.UI.Dialogs
{
    /// <summary>
    /// Adds or edits the free-text note kept with a restore point.
    /// </summary>
    public class RestorePointNotesDialog : XtraForm
    {
        private MemoEdit noteMemoEdit;
        private CompButton btnOK;
        private CompButton btnCancel;

        public RestorePointNotesDialog(string note)
        {
            InitializeComponent();
            noteMemoEdit.Text = note ?? string.Empty;
        }

        public string Note
        {
            // Returns the editor's current text whichever button closed the form, so callers must
            // check the dialog result first.
            get { return noteMemoEdit.Text; }
        }

        private void InitializeComponent()
        {
            this.noteMemoEdit = new MemoEdit();
            this.btnOK = new CompButton();
            this.btnCancel = new CompButton();
            this.SuspendLayout();
            this.noteMemoEdit.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.noteMemoEdit.Location = new Point(12, 12);
            this.noteMemoEdit.Name = "noteMemoEdit";
            this.noteMemoEdit.Size = new Size(376, 180);
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(232, 202);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.Text = "&OK";
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(313, 202);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.Text = "&Cancel";
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(400, 237);
            this.Controls.Add(this.noteMemoEdit);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RestorePointNotesDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Restore Point Notes";
            this.ResumeLayout(false);
        }
    }
}
