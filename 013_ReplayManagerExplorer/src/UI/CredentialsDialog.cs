/*
 * Gets a server's user name and password, first from the Windows credential store and otherwise
 * from a small modal form, and can write them back afterwards. Show fills Name and Password from a
 * stored generic credential under the target name and returns at once unless AlwaysDisplay is set;
 * otherwise the stored or empty values prefill the form. Confirm, called after Show, stores the
 * values only when the caller passes true and "remember" was checked. Each native call catches a
 * missing library or entry point, so without a store the form still works and nothing is kept.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Galnoren.Common.Logging;
using NormeNia.CompControls;

namespace ReplayManagerExplorer.UI
{
    /// <summary>
    /// Asks for the user name and password of a server and keeps them, when "remember" is
    /// checked, in the user's credential store under the server's name (generic credential,
    /// CREDUI). Where the Windows credential UI and store are not present the dialog asks with
    /// its own window and nothing is kept.
    /// </summary>
    public class CredentialsDialog
    {
        /// <summary>
        /// This is the key for the stored credential. Reads, writes and deletes all use it with the
        /// GENERIC type, so they address one entry.
        /// </summary>
        private readonly string target;
        private readonly string caption;

        public CredentialsDialog(string target, string caption)
        {
            this.target = target;
            this.caption = caption;
            // Both start empty rather than null, so the form fields and the Unicode encoding in
            // Confirm receive text even before anything is read or typed.
            Name = string.Empty;
            Password = string.Empty;
        }

        /// <summary>
        /// Show the prompt even when stored credentials exist.
        /// </summary>
        public bool AlwaysDisplay { get; set; }

        /// <summary>
        /// Sets the form's checkbox before it opens and is updated from it only on OK. Confirm
        /// reads it to decide whether to store anything.
        /// </summary>
        public bool SaveChecked { get; set; }

        public string Name { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// Returns OK without showing any window when a stored credential exists and AlwaysDisplay
        /// is false. Any form result other than OK is reported as Cancel. On Cancel, Name, Password
        /// and SaveChecked keep the values they had before the form opened.
        /// </summary>
        public DialogResult Show(IWin32Window owner)
        {
            bool stored = ReadStored();
            if (stored && !AlwaysDisplay)
            {
                return DialogResult.OK;
            }

            using (CredentialsForm form = new CredentialsForm(caption, string.Format("Enter the credentials for {0}.", target)))
            {
                form.UserName = Name;
                form.Password = Password;
                form.Save = SaveChecked;
                // With no owner the form still opens modally, just without a parent window.
                DialogResult result = owner != null ? form.ShowDialog(owner) : form.ShowDialog();
                if (result == DialogResult.OK)
                {
                    Name = form.UserName;
                    Password = form.Password;
                    SaveChecked = form.Save;
                }
                return result == DialogResult.OK ? DialogResult.OK : DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Keeps the entered credentials (when value is true and SaveChecked is set).
        /// </summary>
        public void Confirm(bool value)
        {
            // Nothing is stored when the caller passes false or the user left "remember"
            // unchecked.
            if (!value || !SaveChecked)
            {
                return;
            }
            try
            {
                // The password is stored as UTF-16 bytes and ReadStored decodes it with the same
                // encoding, so changing only one side would garble stored passwords.
                CREDUI.Credential credential = new CREDUI.Credential
                {
                    type = CREDUI.CredType.GENERIC,
                    targetName = target,
                    userName = Name,
                    credentialBlob = Encoding.Unicode.GetBytes(Password ?? string.Empty),
                    persist = CREDUI.CredPersist.LOCAL_MACHINE,
                    attributes = new CREDUI.CredentialAttribute[0]
                };
                if (!CREDUI.CredWrite(credential, 0))
                {
                    // A failed write is only logged, with the Win32 error code; the caller is not
                    // told.
                    Logger.WriteLog("Unable to store the credentials for {0}: {1}", target, Marshal.GetLastWin32Error());
                }
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
                Logger.WriteLog("No credential store on this system; credentials for {0} are not kept.", target);
            }
        }

        /// <summary>
        /// Removes the stored entry for the target. The call's return value is not checked, and a
        /// missing native library or entry point is swallowed.
        /// </summary>
        public void Delete()
        {
            try
            {
                CREDUI.CredDelete(target, CREDUI.CredType.GENERIC, 0);
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
            }
        }

        /// <summary>
        /// Returns true only when the store hands back a credential, and only then overwrites Name
        /// and Password. A missing library or entry point, or a marshalling failure, counts as
        /// nothing stored.
        /// </summary>
        private bool ReadStored()
        {
            try
            {
                CREDUI.Credential credential;
                if (CREDUI.CredRead(target, CREDUI.CredType.GENERIC, 0, out credential) && credential != null)
                {
                    Name = credential.userName;
                    Password = credential.credentialBlob != null ? Encoding.Unicode.GetString(credential.credentialBlob) : string.Empty;
                    return true;
                }
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException || e is MarshalDirectiveException)
            {
            }
            return false;
        }

        /// <summary>
        /// This is the fallback prompt. Its properties read and write the editors directly, so they
        /// reflect what is typed until the form is disposed.
        /// </summary>
        private class CredentialsForm : XtraForm
        {
            private readonly TextEdit userEdit = new TextEdit();
            private readonly TextEdit passwordEdit = new TextEdit();
            private readonly CheckEdit saveCheckEdit = new CheckEdit();

            public CredentialsForm(string caption, string message)
            {
                this.Text = caption;
                this.ClientSize = new Size(340, 170);
                this.FormBorderStyle = FormBorderStyle.FixedDialog;
                this.MaximizeBox = false;
                this.MinimizeBox = false;
                this.ShowInTaskbar = false;
                this.StartPosition = FormStartPosition.CenterParent;
                this.Name = "CredentialsForm";

                this.Controls.Add(new LabelControl { Location = new Point(12, 12), Text = message });
                this.Controls.Add(new LabelControl { Location = new Point(12, 43), Text = "User name:" });
                userEdit.Location = new Point(100, 40);
                userEdit.Size = new Size(228, 20);
                userEdit.Name = "userEdit";
                this.Controls.Add(new LabelControl { Location = new Point(12, 71), Text = "Password:" });
                passwordEdit.Location = new Point(100, 68);
                passwordEdit.Size = new Size(228, 20);
                passwordEdit.Name = "passwordEdit";
                // Masks typed characters with asterisks.
                passwordEdit.Properties.PasswordChar = '*';
                saveCheckEdit.Location = new Point(98, 96);
                saveCheckEdit.Size = new Size(228, 19);
                saveCheckEdit.Text = "Remember my credentials";
                CompButton btnOK = new CompButton { Location = new Point(172, 134), Size = new Size(75, 23), Text = "&OK", DialogResult = DialogResult.OK, Name = "btnOK" };
                CompButton btnCancel = new CompButton { Location = new Point(253, 134), Size = new Size(75, 23), Text = "&Cancel", DialogResult = DialogResult.Cancel };
                this.Controls.Add(userEdit);
                this.Controls.Add(passwordEdit);
                this.Controls.Add(saveCheckEdit);
                this.Controls.Add(btnOK);
                this.Controls.Add(btnCancel);
                // Enter triggers OK and Escape triggers Cancel. Each button carries a
                // DialogResult, so either one closes the form.
                this.AcceptButton = btnOK;
                this.CancelButton = btnCancel;
            }

            public string UserName { get { return userEdit.Text; } set { userEdit.Text = value; } }
            public string Password { get { return passwordEdit.Text; } set { passwordEdit.Text = value; } }
            public bool Save { get { return saveCheckEdit.Checked; } set { saveCheckEdit.Checked = value; } }
        }
    }
}
