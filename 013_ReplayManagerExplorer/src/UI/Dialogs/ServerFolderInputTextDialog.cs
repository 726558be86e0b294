/*
 * Prompts for one name in the server connection tree, reused for adding a server, creating or
 * renaming a folder, and renaming a server. A caller builds it, calls at most one Configure method
 * before showing it, and reads InputText and ServerAlias after OK. OK closes the form without any
 * checks, so the caller has to handle an empty entry.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using NormeNia.CompControls;

namespace ReplayManagerExplorer.UI.Dialogs
{
    /// <summary>
    /// Name prompt of the server connection tree. As built it asks for a new server (address and
    /// alias); ConfigureForNewFolder / RenameFolder / RenameServer switch it to those uses.
    /// InputText is the address or folder name, ServerAlias the server's display name.
    /// </summary>
    public class ServerFolderInputTextDialog : XtraForm
    {
        private LabelControl lblInput;
        private TextEdit inputTextEdit;
        private LabelControl lblAlias;
        private TextEdit aliasTextEdit;
        private CompButton btnOK;
        private CompButton btnCancel;

        public ServerFolderInputTextDialog()
        {
            InitializeComponent();
            this.Text = "Add Server";
        }

        public string InputText
        {
            get { return inputTextEdit.Text.Trim(); }
        }

        /// <summary>
        /// The alias shown in the tree; a server added without one is shown by its address.
        /// </summary>
        public string ServerAlias
        {
            // Example: address host1 with an alias of only spaces gives host1.
            get { return string.IsNullOrEmpty(aliasTextEdit.Text.Trim()) ? InputText : aliasTextEdit.Text.Trim(); }
        }

        public void ConfigureForNewFolder()
        {
            this.Text = "New Folder";
            lblInput.Text = "Folder Name:";
            ShowAlias(false);
        }

        public void ConfigureForRenameFolder(string folderName)
        {
            this.Text = "Rename Folder";
            lblInput.Text = "Folder Name:";
            inputTextEdit.Text = folderName;
            ShowAlias(false);
        }

        /// <summary>
        /// The alias box stays visible, and the label keeps its server-address wording.
        /// </summary>
        public void ConfigureForRenameServer(string alias, string address)
        {
            this.Text = "Rename Server";
            inputTextEdit.Text = address;
            aliasTextEdit.Text = alias;
        }

        /// <summary>
        /// Hides or shows the label and the text box together; the other controls keep their
        /// positions.
        /// </summary>
        private void ShowAlias(bool show)
        {
            lblAlias.Visible = show;
            aliasTextEdit.Visible = show;
        }

        private void InitializeComponent()
        {
            this.lblInput = new LabelControl();
            this.inputTextEdit = new TextEdit();
            this.lblAlias = new LabelControl();
            this.aliasTextEdit = new TextEdit();
            this.btnOK = new CompButton();
            this.btnCancel = new CompButton();
            this.SuspendLayout();
            this.lblInput.Location = new Point(12, 15);
            this.lblInput.Name = "lblInput";
            this.lblInput.Text = "Server Name or Address:";
            this.inputTextEdit.Location = new Point(150, 12);
            this.inputTextEdit.Name = "inputTextEdit";
            this.inputTextEdit.Size = new Size(220, 20);
            this.lblAlias.Location = new Point(12, 43);
            this.lblAlias.Name = "lblAlias";
            this.lblAlias.Text = "Alias (optional):";
            this.aliasTextEdit.Location = new Point(150, 40);
            this.aliasTextEdit.Name = "aliasTextEdit";
            this.aliasTextEdit.Size = new Size(220, 20);
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(214, 74);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.Text = "&OK";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(295, 74);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.Text = "&Cancel";
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(382, 109);
            this.Controls.Add(this.lblInput);
            this.Controls.Add(this.inputTextEdit);
            this.Controls.Add(this.lblAlias);
            this.Controls.Add(this.aliasTextEdit);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ServerFolderInputTextDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
