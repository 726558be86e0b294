using System;
using System.Linq;

namespace ReplayManagerExplorer.Extensions.VMwareDS
{
    partial class VMwareDSBackupOptionsControl
    {
        private NormeNia.CompControls.CompCheckBox memoryCheckBox;

        public VMwareDSBackupOptionsControl()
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

            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public override void LoadOptionsFromBackupSet(Data.BackupSetInfo backSet)
        {
            base.LoadOptionsFromBackupSet(backSet);
            if (backSet == null || backSet.ExtensionOptions == null || backSet.ExtensionOptions.Count == 0)
                return;

            memoryCheckBox.Checked = backSet.ExtensionOptions.Contains("MEMORY", StringComparer.InvariantCultureIgnoreCase);
        }

        public override void SaveOptionsToBackupSet(Data.BackupSetInfo backSet)
        {
            base.SaveOptionsToBackupSet(backSet);
            if (memoryCheckBox.Checked)
            {
                backSet.SetOption("MEMORY");
            }
            else
            {
                backSet.UnsetOption("MEMORY");
            }
        }
    }
}
