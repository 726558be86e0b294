namespace ReplayManagerExplorer.UI.Config
{
    partial class OptionConfigControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionConfigControl));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.save = new NormeNia.CompControls.CompButton();
            this.optionsTreeList = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumn1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn2 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn3 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.repositoryItemTextEdit = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.repositoryItemButtonEdit = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.repositoryItemButtonEditFile = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.repositoryItemSpinEditLun = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
            this.repositoryItemNumberEdit = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.label1 = new System.Windows.Forms.Label();
            this.firewallLabel = new System.Windows.Forms.Label();
            this.firewallPictureBox = new System.Windows.Forms.PictureBox();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.optionsTreeList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEditFile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEditLun)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemNumberEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.firewallPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.save, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.optionsTreeList, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.firewallLabel, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.firewallPictureBox, 0, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(500, 278);
            this.tableLayoutPanel1.TabIndex = 20;
            // 
            // save
            // 
            this.save.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.SetColumnSpan(this.save, 2);
            this.save.Location = new System.Drawing.Point(435, 252);
            this.save.LookAndFeel.SkinName = "ObriNor";
            this.save.LookAndFeel.UseDefaultLookAndFeel = false;
            this.save.Name = "save";
            this.save.Size = new System.Drawing.Size(62, 23);
            this.save.TabIndex = 20;
            this.save.Text = "Save";
            this.save.Click += new System.EventHandler(this.save_Click);
            // 
            // optionsTreeList
            // 
            this.optionsTreeList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.optionsTreeList.Appearance.Row.BackColor = System.Drawing.Color.Azure;
            this.optionsTreeList.Appearance.Row.BackColor2 = System.Drawing.Color.LightSkyBlue;
            this.optionsTreeList.Appearance.Row.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.optionsTreeList.Appearance.Row.Options.UseBackColor = true;
            this.optionsTreeList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn1,
            this.treeListColumn2,
            this.treeListColumn3});
            this.tableLayoutPanel1.SetColumnSpan(this.optionsTreeList, 2);
            this.optionsTreeList.Location = new System.Drawing.Point(3, 39);
            this.optionsTreeList.LookAndFeel.SkinName = "ObriNor";
            this.optionsTreeList.LookAndFeel.UseDefaultLookAndFeel = false;
            this.optionsTreeList.Name = "optionsTreeList";
            this.optionsTreeList.OptionsBehavior.AllowExpandOnDblClick = false;
            this.optionsTreeList.OptionsMenu.EnableColumnMenu = false;
            this.optionsTreeList.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.optionsTreeList.OptionsSelection.EnableAppearanceFocusedRow = false;
            this.optionsTreeList.OptionsView.ShowButtons = false;
            this.optionsTreeList.OptionsView.ShowIndicator = false;
            this.optionsTreeList.OptionsView.ShowPreview = true;
            this.optionsTreeList.OptionsView.ShowRoot = false;
            this.optionsTreeList.OptionsView.ShowVertLines = false;
            this.optionsTreeList.PreviewLineCount = 2;
            this.optionsTreeList.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemTextEdit,
            this.repositoryItemButtonEdit,
            this.repositoryItemButtonEditFile,
            this.repositoryItemSpinEditLun,
            this.repositoryItemNumberEdit});
            this.optionsTreeList.Size = new System.Drawing.Size(494, 159);
            this.optionsTreeList.TabIndex = 15;
            this.optionsTreeList.GetPreviewText += new DevExpress.XtraTreeList.GetPreviewTextEventHandler(this.optionsTreeList_GetPreviewText);
            this.optionsTreeList.CustomNodeCellEdit += new DevExpress.XtraTreeList.GetCustomNodeCellEditEventHandler(this.optionsTreeList_CustomNodeCellEdit);
            // 
            // treeListColumn1
            // 
            this.treeListColumn1.Caption = "Options";
            this.treeListColumn1.FieldName = "Name";
            this.treeListColumn1.Name = "treeListColumn1";
            this.treeListColumn1.OptionsColumn.AllowEdit = false;
            this.treeListColumn1.OptionsColumn.AllowFocus = false;
            this.treeListColumn1.OptionsColumn.AllowMove = false;
            this.treeListColumn1.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn1.OptionsColumn.AllowSort = false;
            this.treeListColumn1.OptionsColumn.ReadOnly = true;
            this.treeListColumn1.OptionsColumn.ShowInCustomizationForm = false;
            this.treeListColumn1.Visible = true;
            this.treeListColumn1.VisibleIndex = 0;
            // 
            // treeListColumn2
            // 
            this.treeListColumn2.Caption = "Settings";
            this.treeListColumn2.FieldName = "Value";
            this.treeListColumn2.Name = "treeListColumn2";
            this.treeListColumn2.OptionsColumn.AllowMove = false;
            this.treeListColumn2.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn2.OptionsColumn.AllowSort = false;
            this.treeListColumn2.OptionsColumn.ShowInCustomizationForm = false;
            this.treeListColumn2.Visible = true;
            this.treeListColumn2.VisibleIndex = 1;
            // 
            // treeListColumn3
            // 
            this.treeListColumn3.Caption = "Type";
            this.treeListColumn3.FieldName = "RType";
            this.treeListColumn3.Name = "treeListColumn3";
            // 
            // repositoryItemTextEdit
            // 
            this.repositoryItemTextEdit.AutoHeight = false;
            this.repositoryItemTextEdit.Name = "repositoryItemTextEdit";
            // 
            // repositoryItemButtonEdit
            // 
            this.repositoryItemButtonEdit.AutoHeight = false;
            this.repositoryItemButtonEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.repositoryItemButtonEdit.Name = "repositoryItemButtonEdit";
            // 
            // repositoryItemButtonEditFile
            // 
            this.repositoryItemButtonEditFile.AutoHeight = false;
            this.repositoryItemButtonEditFile.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.repositoryItemButtonEditFile.Name = "repositoryItemButtonEditFile";
            this.repositoryItemButtonEditFile.ReadOnly = true;
            // 
            // repositoryItemSpinEditLun
            // 
            this.repositoryItemSpinEditLun.AutoHeight = false;
            this.repositoryItemSpinEditLun.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.repositoryItemSpinEditLun.IsFloatValue = false;
            this.repositoryItemSpinEditLun.Mask.EditMask = "N00";
            this.repositoryItemSpinEditLun.MaxValue = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.repositoryItemSpinEditLun.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.repositoryItemSpinEditLun.Name = "repositoryItemSpinEditLun";
            // 
            // repositoryItemNumberEdit
            // 
            this.repositoryItemNumberEdit.AutoHeight = false;
            this.repositoryItemNumberEdit.Mask.EditMask = "\\d{1,5}";
            this.repositoryItemNumberEdit.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.repositoryItemNumberEdit.Mask.ShowPlaceHolders = false;
            this.repositoryItemNumberEdit.Name = "repositoryItemNumberEdit";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this.label1, 2);
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Padding = new System.Windows.Forms.Padding(11, 8, 0, 8);
            this.label1.Size = new System.Drawing.Size(217, 36);
            this.label1.TabIndex = 11;
            this.label1.Text = "Replay Manager Options";
            // 
            // firewallLabel
            // 
            this.firewallLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.firewallLabel.ForeColor = System.Drawing.Color.DarkRed;
            this.firewallLabel.Location = new System.Drawing.Point(41, 201);
            this.firewallLabel.MaximumSize = new System.Drawing.Size(600, 0);
            this.firewallLabel.MinimumSize = new System.Drawing.Size(0, 48);
            this.firewallLabel.Name = "firewallLabel";
            this.firewallLabel.Size = new System.Drawing.Size(456, 48);
            this.firewallLabel.TabIndex = 16;
            this.firewallLabel.Text = resources.GetString("firewallLabel.Text");
            this.firewallLabel.Visible = false;
            // 
            // firewallPictureBox
            // 
            this.firewallPictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.firewallPictureBox.Image = global::ReplayManagerExplorer.Properties.Resources.firewall_warning;
            this.firewallPictureBox.Location = new System.Drawing.Point(3, 204);
            this.firewallPictureBox.Name = "firewallPictureBox";
            this.firewallPictureBox.Size = new System.Drawing.Size(32, 42);
            this.firewallPictureBox.TabIndex = 17;
            this.firewallPictureBox.TabStop = false;
            this.firewallPictureBox.Visible = false;
            // 
            // OptionConfigControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.MinimumSize = new System.Drawing.Size(500, 240);
            this.Name = "OptionConfigControl";
            this.Size = new System.Drawing.Size(500, 278);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.optionsTreeList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEditFile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEditLun)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemNumberEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.firewallPictureBox)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private NormeNia.CompControls.CompButton save;
        private DevExpress.XtraTreeList.TreeList optionsTreeList;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn2;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn3;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repositoryItemButtonEdit;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repositoryItemButtonEditFile;
        private DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit repositoryItemSpinEditLun;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemNumberEdit;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label firewallLabel;
        private System.Windows.Forms.PictureBox firewallPictureBox;
    }
}
