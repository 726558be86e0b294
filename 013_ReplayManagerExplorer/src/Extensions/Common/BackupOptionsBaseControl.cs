/*
 * Edits a BackupSetInfo's backup type and retention policy through a VSS check box, a delete check
 * box, and two radio-style check edits that choose a day limit or a restore point count.
 * LoadOptionsFromBackupSet fills the controls from a set, and SaveOptionsToBackupSet writes them
 * back; each calls the base class first. Control changes report through OnOptionsChanged. Derived
 * controls can place extra controls in the two side panels.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ReplayManagerExplorer.Data;
using DevExpress.Utils;

namespace ReplayManagerExplorer.Extensions.Common
{
    public partial class BackupOptionsBaseControl : ReplayManagerExplorer.UI.BackupOptionControl
    {
        /// <summary>
        /// First plain tooltip line of the VSS check box's super tip, found in the constructor; if
        /// none is found it stays null, so FullBackupOptionToolTip reads empty and ignores writes.
        /// </summary>
        private ToolTipItem vssToolTipItem;

        public BackupOptionsBaseControl()
        {
            InitializeComponent();
            // Runs the radio handler once so the spin edits match the designer default, where the
            // restore point radio is checked: days off, snaps on.
            radioGroup_SelectedIndexChanged(this, new EventArgs());
            
            foreach (BaseToolTipItem item in vssFullBackupcheckBox.SuperTip.Items)
            {
                // Title items are skipped and only the first match is kept, so the text line under
                // the title is the one edited.
                if (item is ToolTipItem && !(item is ToolTipTitleItem)
                    && vssToolTipItem == null)
                    vssToolTipItem = item as ToolTipItem;
            }
        }

        #region Properties

        public bool FullBackupOptionVisible
        {
            get { return vssFullBackupcheckBox.Visible; }
            set { vssFullBackupcheckBox.Visible = value; }
        }
        public string FullBackupOptionText
        {
            get { return vssFullBackupcheckBox.Text; }
            set { vssFullBackupcheckBox.Text = value; }
        }
        public string FullBackupOptionToolTip
        {
            get { 
                if(vssToolTipItem == null)
                    return string.Empty;
                return vssToolTipItem.Text; 
            }
            set { 
                if(vssToolTipItem == null)
                    return;
                vssToolTipItem.Text = value; 
            }
        }

        public override bool ValidateOptions()
        {
            return base.ValidateOptions();
        }

        /// <summary>
        /// Maps the check edits to 0 for days or 1 for restore points; the designer puts both in
        /// radio group 1, so checking one clears the other.
        /// </summary>
        public int RadioGroupSelectedIndex
        {
            get { 
                int value = 0;
                if (dayCountThreshold.Checked)
                    value = 0;
                // Restore points wins if both read checked, and 0 is returned when neither is.
                if (restorePointCountThreshold.Checked)
                    value = 1;

                return value;
            }
            set
            {
                // Values other than 0 or 1 change nothing.
                if (value == 0)
                    dayCountThreshold.Checked = true;
                else if (value == 1)
                    restorePointCountThreshold.Checked = true;
            }
        }
        /// <summary>
        /// The getter reads only the restore point radio's Enabled; the setter gives both radios
        /// and both spin edits the same value.
        /// </summary>
        public bool DeleteOldRestorePointControls
        {
            get
            {
                return restorePointCountThreshold.Enabled;
            }
            set
            {
                restorePointCountThreshold.Enabled = value;
                dayCountThreshold.Enabled = value;
                daysSpinEdit.Enabled = value;
                snapsSpinEdit.Enabled = value;
            }
        }
        #endregion
        #region Save/Load options from BackupSet
        public override void SaveOptionsToBackupSet(BackupSetInfo backSet)
        {
            base.SaveOptionsToBackupSet(backSet);

            // The base save runs even for a null set; only this class's fields are skipped.
            if (backSet == null)
                return;

            //Save VSS Setting - not bound to radio group
            if (vssFullBackupcheckBox.Checked)
                backSet.BackupType = BackupType.Full;
            else
                backSet.BackupType = BackupType.Copy;

            // Only the selected limit is kept and the other zeroed: days selected with the spin at
            // 7 gives RetentionDays 7, RetentionSets 0. The designer limits both spins to whole
            // numbers from 1 to 120.
            if (deleteCheckBox.Checked)
            {
                switch (RadioGroupSelectedIndex)
                {
                    case 0://Day Threshold
                        backSet.RetentionDays = (int)daysSpinEdit.Value;
                        if (backSet.RetentionSets != 0)
                            backSet.RetentionSets = 0;
                        break;
                    case 1://Restore Point threshold
                        backSet.RetentionSets = (int)snapsSpinEdit.Value;
                        if (backSet.RetentionDays != 0)
                            backSet.RetentionDays = 0;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // Both limits at zero is what LoadOptionsFromBackupSet reads back as the delete
                // box unchecked.
                backSet.RetentionDays = 0;
                backSet.RetentionSets = 0;
            }
        }
        public override void LoadOptionsFromBackupSet(BackupSetInfo backSet)
        {
            base.LoadOptionsFromBackupSet(backSet);

            if (backSet == null)
                return;

            // Any other BackupType leaves the VSS check box as it was.
            switch (backSet.BackupType)
            {
                case BackupType.Full:
                    vssFullBackupcheckBox.Checked = true;
                    break;
                case BackupType.Copy:
                    vssFullBackupcheckBox.Checked = false;
                    break;
            }

            // RetentionSets takes precedence: 5 sets and 10 days loads as restore point count 5,
            // and the days spin keeps its old value.
            if (backSet.RetentionSets > 0 || backSet.RetentionDays > 0)
            {
                deleteCheckBox.Checked = true;
                if (backSet.RetentionSets > 0)
                {
                    RadioGroupSelectedIndex = 1;
                    snapsSpinEdit.Value = backSet.RetentionSets;
                }
                else if (backSet.RetentionDays > 0)
                {
                    RadioGroupSelectedIndex = 0;
                    daysSpinEdit.Value = backSet.RetentionDays;
                }
            }
            else
                deleteCheckBox.Checked = false;
        }

        #endregion

        #region EventHandlers
        /// <summary>
        /// Wired to both radios' CheckedChanged; it enables only the spin edit that matches the
        /// current selection.
        /// </summary>
        private void radioGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.RadioGroupSelectedIndex == 0)
            {
                daysSpinEdit.Enabled = true;
                snapsSpinEdit.Enabled = false;
            }
            else
            {
                daysSpinEdit.Enabled = false;
                snapsSpinEdit.Enabled = true;
            }

            OnOptionsChanged();
        }

        private void SpinEdit_ValueChanged(object sender, EventArgs e)
        {
            OnOptionsChanged();
        }

        private void deleteCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (deleteCheckBox.Checked)
                DeleteOldRestorePointControls = true;
            else
                DeleteOldRestorePointControls = false;

            OnOptionsChanged();
        }

        private void vssFullBackupcheckBox_CheckedChanged(object sender, EventArgs e)
        {
            OnOptionsChanged();
        }
        #endregion
        #region New Functions
        /// <summary>
        /// The right panel flows top-down without wrapping and already holds the VSS check box, so
        /// added controls stack beneath it.
        /// </summary>
        protected void AddControlToRightSide(Control control)
        {
            rightSideFlowPanel.Controls.Add(control);
        }
        protected void AddControlToLeftSide(Control control)
        {
            leftSideFlowPanel.Controls.Add(control);
        }
        #endregion
    }
}
