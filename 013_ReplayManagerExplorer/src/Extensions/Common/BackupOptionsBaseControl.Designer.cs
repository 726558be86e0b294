namespace ReplayManagerExplorer.Extensions.Common
{
    partial class BackupOptionsBaseControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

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
            DevExpress.Utils.SuperToolTip superToolTip1 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem1 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem1 = new DevExpress.Utils.ToolTipItem();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BackupOptionsBaseControl));
            DevExpress.Utils.SuperToolTip superToolTip2 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem2 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem2 = new DevExpress.Utils.ToolTipItem();
            this.vssFullBackupcheckBox = new NormeNia.CompControls.CompCheckBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.snapsSpinEdit = new DevExpress.XtraEditors.SpinEdit();
            this.daysSpinEdit = new DevExpress.XtraEditors.SpinEdit();
            this.dayCountThreshold = new DevExpress.XtraEditors.CheckEdit();
            this.restorePointCountThreshold = new DevExpress.XtraEditors.CheckEdit();
            this.deleteCheckBox = new NormeNia.CompControls.CompCheckBox();
            this.rightSideFlowPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.leftSideFlowPanel = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.vssFullBackupcheckBox.Properties)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.snapsSpinEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.daysSpinEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dayCountThreshold.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.restorePointCountThreshold.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.deleteCheckBox.Properties)).BeginInit();
            this.rightSideFlowPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // vssFullBackupcheckBox
            // 
            this.vssFullBackupcheckBox.Location = new System.Drawing.Point(3, 3);
            this.vssFullBackupcheckBox.Name = "vssFullBackupcheckBox";
            this.vssFullBackupcheckBox.Properties.AutoWidth = true;
            this.vssFullBackupcheckBox.Properties.Caption = "VSS Full Backup";
            this.vssFullBackupcheckBox.Properties.LookAndFeel.SkinName = "ObriNor";
            this.vssFullBackupcheckBox.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.vssFullBackupcheckBox.Size = new System.Drawing.Size(97, 19);
            toolTipTitleItem1.Text = "VSS Backup Type";
            toolTipItem1.LeftIndent = 6;
            toolTipItem1.Text = resources.GetString("toolTipItem1.Text");
            superToolTip1.Items.Add(toolTipTitleItem1);
            superToolTip1.Items.Add(toolTipItem1);
            this.vssFullBackupcheckBox.SuperTip = superToolTip1;
            this.vssFullBackupcheckBox.TabIndex = 6;
            this.vssFullBackupcheckBox.CheckedChanged += new System.EventHandler(this.vssFullBackupcheckBox_CheckedChanged);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 42.10526F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 57.89474F));
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.rightSideFlowPanel, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.leftSideFlowPanel, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(399, 89);
            this.tableLayoutPanel1.TabIndex = 22;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.ColumnCount = 3;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 21F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel2.Controls.Add(this.snapsSpinEdit, 2, 2);
            this.tableLayoutPanel2.Controls.Add(this.daysSpinEdit, 2, 1);
            this.tableLayoutPanel2.Controls.Add(this.dayCountThreshold, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.restorePointCountThreshold, 1, 2);
            this.tableLayoutPanel2.Controls.Add(this.deleteCheckBox, 0, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 3;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.Size = new System.Drawing.Size(161, 77);
            this.tableLayoutPanel2.TabIndex = 26;
            // 
            // snapsSpinEdit
            // 
            this.snapsSpinEdit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.snapsSpinEdit.EditValue = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.snapsSpinEdit.Location = new System.Drawing.Point(124, 54);
            this.snapsSpinEdit.Name = "snapsSpinEdit";
            this.snapsSpinEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.snapsSpinEdit.Properties.IsFloatValue = false;
            this.snapsSpinEdit.Properties.LookAndFeel.SkinName = "ObriNor";
            this.snapsSpinEdit.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.snapsSpinEdit.Properties.Mask.EditMask = "N00";
            this.snapsSpinEdit.Properties.MaxValue = new decimal(new int[] {
            120,
            0,
            0,
            0});
            this.snapsSpinEdit.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.snapsSpinEdit.Size = new System.Drawing.Size(34, 20);
            this.snapsSpinEdit.TabIndex = 5;
            this.snapsSpinEdit.ValueChanged += new System.EventHandler(this.SpinEdit_ValueChanged);
            // 
            // daysSpinEdit
            // 
            this.daysSpinEdit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.daysSpinEdit.EditValue = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.daysSpinEdit.Location = new System.Drawing.Point(124, 28);
            this.daysSpinEdit.Name = "daysSpinEdit";
            this.daysSpinEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.daysSpinEdit.Properties.IsFloatValue = false;
            this.daysSpinEdit.Properties.LookAndFeel.SkinName = "ObriNor";
            this.daysSpinEdit.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.daysSpinEdit.Properties.Mask.EditMask = "N00";
            this.daysSpinEdit.Properties.MaxValue = new decimal(new int[] {
            120,
            0,
            0,
            0});
            this.daysSpinEdit.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.daysSpinEdit.Size = new System.Drawing.Size(34, 20);
            this.daysSpinEdit.TabIndex = 3;
            this.daysSpinEdit.ValueChanged += new System.EventHandler(this.SpinEdit_ValueChanged);
            // 
            // dayCountThreshold
            // 
            this.dayCountThreshold.AutoSizeInLayoutControl = true;
            this.dayCountThreshold.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dayCountThreshold.Location = new System.Drawing.Point(24, 28);
            this.dayCountThreshold.Name = "dayCountThreshold";
            this.dayCountThreshold.Properties.Appearance.Options.UseBackColor = true;
            this.dayCountThreshold.Properties.Caption = "Older than (Day)";
            this.dayCountThreshold.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.dayCountThreshold.Properties.LookAndFeel.SkinName = "ObriNor";
            this.dayCountThreshold.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.dayCountThreshold.Properties.RadioGroupIndex = 1;
            this.dayCountThreshold.Size = new System.Drawing.Size(94, 19);
            this.dayCountThreshold.TabIndex = 2;
            this.dayCountThreshold.TabStop = false;
            this.dayCountThreshold.CheckedChanged += new System.EventHandler(this.radioGroup_SelectedIndexChanged);
            // 
            // restorePointCountThreshold
            // 
            this.restorePointCountThreshold.AutoSizeInLayoutControl = true;
            this.restorePointCountThreshold.Dock = System.Windows.Forms.DockStyle.Fill;
            this.restorePointCountThreshold.EditValue = true;
            this.restorePointCountThreshold.Location = new System.Drawing.Point(24, 54);
            this.restorePointCountThreshold.Name = "restorePointCountThreshold";
            this.restorePointCountThreshold.Properties.Appearance.Options.UseBackColor = true;
            this.restorePointCountThreshold.Properties.Caption = "Restore Point Count";
            this.restorePointCountThreshold.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.restorePointCountThreshold.Properties.LookAndFeel.SkinName = "ObriNor";
            this.restorePointCountThreshold.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.restorePointCountThreshold.Properties.RadioGroupIndex = 1;
            this.restorePointCountThreshold.Size = new System.Drawing.Size(94, 19);
            this.restorePointCountThreshold.TabIndex = 4;
            this.restorePointCountThreshold.CheckedChanged += new System.EventHandler(this.radioGroup_SelectedIndexChanged);
            // 
            // deleteCheckBox
            // 
            this.tableLayoutPanel2.SetColumnSpan(this.deleteCheckBox, 3);
            this.deleteCheckBox.EditValue = true;
            this.deleteCheckBox.Location = new System.Drawing.Point(3, 3);
            this.deleteCheckBox.Name = "deleteCheckBox";
            this.deleteCheckBox.Properties.AutoWidth = true;
            this.deleteCheckBox.Properties.Caption = "Delete Old Restore Points";
            this.deleteCheckBox.Properties.LookAndFeel.SkinName = "ObriNor";
            this.deleteCheckBox.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.deleteCheckBox.Size = new System.Drawing.Size(146, 19);
            toolTipTitleItem2.Appearance.Options.UseImage = true;
            toolTipTitleItem2.Text = "Backup retention policy";
            toolTipItem2.LeftIndent = 6;
            toolTipItem2.Text = "Enables backup retention policy for backup set.";
            superToolTip2.Items.Add(toolTipTitleItem2);
            superToolTip2.Items.Add(toolTipItem2);
            this.deleteCheckBox.SuperTip = superToolTip2;
            this.deleteCheckBox.TabIndex = 1;
            this.deleteCheckBox.CheckedChanged += new System.EventHandler(this.deleteCheckBox_CheckedChanged);
            // 
            // rightSideFlowPanel
            // 
            this.rightSideFlowPanel.AutoSize = true;
            this.rightSideFlowPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.rightSideFlowPanel.Controls.Add(this.vssFullBackupcheckBox);
            this.rightSideFlowPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rightSideFlowPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.rightSideFlowPanel.Location = new System.Drawing.Point(170, 3);
            this.rightSideFlowPanel.Name = "rightSideFlowPanel";
            this.rightSideFlowPanel.Size = new System.Drawing.Size(226, 77);
            this.rightSideFlowPanel.TabIndex = 24;
            this.rightSideFlowPanel.WrapContents = false;
            // 
            // leftSideFlowPanel
            // 
            this.leftSideFlowPanel.AutoSize = true;
            this.leftSideFlowPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.leftSideFlowPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.leftSideFlowPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.leftSideFlowPanel.Location = new System.Drawing.Point(3, 86);
            this.leftSideFlowPanel.Name = "leftSideFlowPanel";
            this.leftSideFlowPanel.Size = new System.Drawing.Size(161, 0);
            this.leftSideFlowPanel.TabIndex = 25;
            // 
            // BackupOptionsBaseControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.tableLayoutPanel1);
            this.DoubleBuffered = true;
            this.LookAndFeel.SkinName = "ObriNor";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "BackupOptionsBaseControl";
            this.Size = new System.Drawing.Size(399, 89);
            ((System.ComponentModel.ISupportInitialize)(this.vssFullBackupcheckBox.Properties)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.snapsSpinEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.daysSpinEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dayCountThreshold.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.restorePointCountThreshold.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.deleteCheckBox.Properties)).EndInit();
            this.rightSideFlowPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        protected NormeNia.CompControls.CompCheckBox vssFullBackupcheckBox;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        public System.Windows.Forms.FlowLayoutPanel rightSideFlowPanel;
        public System.Windows.Forms.FlowLayoutPanel leftSideFlowPanel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private DevExpress.XtraEditors.SpinEdit snapsSpinEdit;
        private DevExpress.XtraEditors.SpinEdit daysSpinEdit;
        private DevExpress.XtraEditors.CheckEdit dayCountThreshold;
        private DevExpress.XtraEditors.CheckEdit restorePointCountThreshold;
        protected NormeNia.CompControls.CompCheckBox deleteCheckBox;
    }
}
