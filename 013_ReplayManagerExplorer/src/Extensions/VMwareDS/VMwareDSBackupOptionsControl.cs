/*
 * Holds the designer half of the options control: InitializeComponent, which the constructor calls
 * first, creates the component container and sets font scaling, and Dispose releases that
 * container before disposing the base control.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ReplayManagerExplorer.Extensions.VMwareDS
{
    public partial class VMwareDSBackupOptionsControl : Common.BackupOptionsBaseControl
    {
        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
                
    }
}
