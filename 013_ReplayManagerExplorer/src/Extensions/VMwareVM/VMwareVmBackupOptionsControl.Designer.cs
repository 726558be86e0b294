using System;
using System.Linq;

namespace ReplayManagerExplorer.Extensions.VMwareVM
{
    partial class VMwareVmBackupOptionsControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

		public VMwareVmBackupOptionsControl()
			: base()
		{
			InitializeComponent();

			this.SuspendLayout();
			this.memoryCheckBox = new NormeNia.CompControls.CompCheckBox();
			this.memoryCheckBox.TabIndex = 100;
			this.memoryCheckBox.Name = "memoryCheckBox";
			this.memoryCheckBox.Properties.Caption = "Include virtual machine memory in Storage Center Replay";
			this.memoryCheckBox.Properties.LookAndFeel.SkinName = "ObriNor";
			this.memoryCheckBox.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.memoryCheckBox.Properties.AutoWidth = true;
			this.AddControlToRightSide(this.memoryCheckBox);
			this.prdmCheckBox = new NormeNia.CompControls.CompCheckBox();
			this.prdmCheckBox.TabIndex = 101;
			this.prdmCheckBox.Name = "prdmCheckBox";
			this.prdmCheckBox.Properties.Caption = "Create Storage Center Replay of Physical RDMs";
			this.prdmCheckBox.Properties.LookAndFeel.SkinName = "ObriNor";
			this.prdmCheckBox.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.prdmCheckBox.Properties.AutoWidth = true;
			this.prdmCheckBox.Checked = false;
			this.AddControlToRightSide(this.prdmCheckBox);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		public override void LoadOptionsFromBackupSet(Data.BackupSetInfo backSet)
		{
			base.LoadOptionsFromBackupSet(backSet);
			if (backSet == null || backSet.ExtensionOptions == null || backSet.ExtensionOptions.Count == 0)
				return;

			this.memoryCheckBox.Checked = backSet.ExtensionOptions.Contains("MEMORY", StringComparer.InvariantCultureIgnoreCase);
			this.prdmCheckBox.Checked = backSet.ExtensionOptions.Contains("INCLUDEPRDM", StringComparer.InvariantCultureIgnoreCase);
		}

		public override void SaveOptionsToBackupSet(Data.BackupSetInfo backSet)
		{
			base.SaveOptionsToBackupSet(backSet);
			if (this.memoryCheckBox.Checked)
				backSet.SetOption("MEMORY");
			else
				backSet.UnsetOption("MEMORY");
            if (this.prdmCheckBox.Checked)
                backSet.SetOption("INCLUDEPRDM");
            else
                backSet.UnsetOption("INCLUDEPRDM");
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion
    }
}
