namespace ReplayManagerExplorer.UI.Config
{
    partial class SystemConfigControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            System.Windows.Forms.ListViewGroup listViewGroup3 = new System.Windows.Forms.ListViewGroup("Defined Systems", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewGroup listViewGroup4 = new System.Windows.Forms.ListViewGroup("Discovered Systems", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewItem listViewItem3 = new System.Windows.Forms.ListViewItem("[Add New System]");
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SystemConfigControl));

            this.systemsTreeList = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumn1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn2 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn3 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn4 = new DevExpress.XtraTreeList.Columns.TreeListColumn();

            this.updateButton = new NormeNia.CompControls.CompButton();
            this.popupPanelControl = new DevExpress.XtraEditors.PopupContainerControl();

            this.popupContainerEdit = new DevExpress.XtraEditors.PopupContainerEdit();
            this.label6 = new System.Windows.Forms.Label();

            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.addButton = new NormeNia.CompControls.CompButton();
            this.removeButton = new NormeNia.CompControls.CompButton();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.passwordBox = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.userBox = new System.Windows.Forms.TextBox();
            this.hostBox = new System.Windows.Forms.TextBox();

            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.label1 = new System.Windows.Forms.Label();
            this.systemListView = new System.Windows.Forms.ListView();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.label2 = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();

            ((System.ComponentModel.ISupportInitialize)(this.systemsTreeList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupPanelControl)).BeginInit();
            this.popupPanelControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.popupContainerEdit.Properties)).BeginInit();

            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();

            // systemsTreeList
            this.systemsTreeList.Appearance.Row.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.systemsTreeList.Appearance.Row.Options.UseFont = true;
            this.systemsTreeList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn1,
            this.treeListColumn2,
            this.treeListColumn3,
            this.treeListColumn4});
            this.systemsTreeList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.systemsTreeList.Location = new System.Drawing.Point(0, 0);
            this.systemsTreeList.LookAndFeel.SkinName = "ObriNor";
            this.systemsTreeList.LookAndFeel.UseDefaultLookAndFeel = false;
            this.systemsTreeList.Name = "systemsTreeList";
            this.systemsTreeList.OptionsBehavior.AllowExpandOnDblClick = false;
            this.systemsTreeList.OptionsBehavior.Editable = false;
            this.systemsTreeList.OptionsBehavior.EnableFiltering = true;
            this.systemsTreeList.OptionsMenu.EnableColumnMenu = false;
            this.systemsTreeList.OptionsMenu.EnableFooterMenu = false;
            this.systemsTreeList.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.systemsTreeList.OptionsView.AutoCalcPreviewLineCount = true;
            this.systemsTreeList.OptionsView.ShowButtons = false;
            this.systemsTreeList.OptionsView.ShowFocusedFrame = false;
            this.systemsTreeList.OptionsView.ShowIndicator = false;
            this.systemsTreeList.OptionsView.ShowPreview = true;
            this.systemsTreeList.OptionsView.ShowRoot = false;
            this.systemsTreeList.PreviewFieldName = "Preview";
            this.systemsTreeList.Size = new System.Drawing.Size(320, 223);
            this.systemsTreeList.TabIndex = 0;
            this.systemsTreeList.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.systemsTreeList_FocusedNodeChanged);
            this.systemsTreeList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.systemsTreeList_KeyDown);
            this.systemsTreeList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.systemsTreeList_MouseDoubleClick);
            // 
            // treeListColumn1
            // 
            this.treeListColumn1.Caption = "Index";
            this.treeListColumn1.FieldName = "Defined Servers";
            this.treeListColumn1.Name = "treeListColumn1";
            this.treeListColumn1.OptionsColumn.AllowEdit = false;
            this.treeListColumn1.OptionsColumn.AllowMove = false;
            this.treeListColumn1.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn1.OptionsColumn.AllowSort = false;
            this.treeListColumn1.OptionsColumn.ShowInCustomizationForm = false;
            this.treeListColumn1.Width = 46;
            // 
            // treeListColumn2
            // 
            this.treeListColumn2.Caption = "Server Name";
            this.treeListColumn2.FieldName = "Server Name";
            this.treeListColumn2.Name = "treeListColumn2";
            this.treeListColumn2.OptionsColumn.AllowEdit = false;
            this.treeListColumn2.OptionsColumn.AllowMove = false;
            this.treeListColumn2.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn2.OptionsColumn.ShowInCustomizationForm = false;
            this.treeListColumn2.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            this.treeListColumn2.Visible = true;
            this.treeListColumn2.VisibleIndex = 0;
            this.treeListColumn2.Width = 196;
            // 
            // treeListColumn3
            // 
            this.treeListColumn3.Caption = "OS/IP";
            this.treeListColumn3.FieldName = "IP Address";
            this.treeListColumn3.Name = "treeListColumn3";
            this.treeListColumn3.OptionsColumn.AllowEdit = false;
            this.treeListColumn3.OptionsColumn.AllowMove = false;
            this.treeListColumn3.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn3.OptionsColumn.AllowSort = false;
            this.treeListColumn3.OptionsColumn.ShowInCustomizationForm = false;
            this.treeListColumn3.Visible = true;
            this.treeListColumn3.VisibleIndex = 1;
            this.treeListColumn3.Width = 120;
            // 
            // treeListColumn4
            // 
            this.treeListColumn4.Caption = "Preview";
            this.treeListColumn4.FieldName = "Preview";
            this.treeListColumn4.Name = "treeListColumn4";
            this.treeListColumn4.OptionsColumn.AllowEdit = false;
            this.treeListColumn4.OptionsColumn.AllowFocus = false;
            this.treeListColumn4.OptionsColumn.AllowMove = false;
            this.treeListColumn4.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn4.OptionsColumn.AllowSize = false;
            this.treeListColumn4.OptionsColumn.AllowSort = false;
            this.treeListColumn4.OptionsColumn.ShowInCustomizationForm = false;

            // updateButton
            this.updateButton.Enabled = false;
            this.updateButton.Location = new System.Drawing.Point(124, 0);
            this.updateButton.LookAndFeel.SkinName = "ObriNor";
            this.updateButton.LookAndFeel.UseDefaultLookAndFeel = false;
            this.updateButton.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.updateButton.Name = "updateButton";
            this.updateButton.Size = new System.Drawing.Size(75, 23);
            this.updateButton.TabIndex = 7;
            this.updateButton.Text = "&Update";
            this.updateButton.Click += new System.EventHandler(this.updateButton_Click);

            // popupPanelControl
            this.popupPanelControl.Controls.Add(this.systemsTreeList);
            this.popupPanelControl.Location = new System.Drawing.Point(32, 32);
            this.popupPanelControl.LookAndFeel.SkinName = "ObriNor";
            this.popupPanelControl.LookAndFeel.UseDefaultLookAndFeel = false;
            this.popupPanelControl.Name = "popupPanelControl";
            this.popupPanelControl.Size = new System.Drawing.Size(320, 223);
            this.popupPanelControl.TabIndex = 15;

            // popupContainerEdit
            this.popupContainerEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.popupContainerEdit.Enabled = false;
            this.popupContainerEdit.Location = new System.Drawing.Point(81, 105);
            this.popupContainerEdit.Name = "popupContainerEdit";
            this.popupContainerEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.popupContainerEdit.Properties.LookAndFeel.SkinName = "ObriNor";
            this.popupContainerEdit.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.popupContainerEdit.Properties.PopupControl = this.popupPanelControl;
            this.popupContainerEdit.Properties.ShowPopupCloseButton = false;
            this.popupContainerEdit.Size = new System.Drawing.Size(203, 20);
            this.popupContainerEdit.TabIndex = 9;
            this.popupContainerEdit.QueryResultValue += new DevExpress.XtraEditors.Controls.QueryResultValueEventHandler(this.popupContainerEdit_QueryResultValue);
            this.popupContainerEdit.QueryDisplayText += new DevExpress.XtraEditors.Controls.QueryDisplayTextEventHandler(this.popupContainerEdit_QueryDisplayText);
            this.popupContainerEdit.QueryPopUp += new System.ComponentModel.CancelEventHandler(this.popupContainerEdit_QueryPopUp);
            this.popupContainerEdit.KeyUp += new System.Windows.Forms.KeyEventHandler(this.popupContainerEdit_KeyUp);

            // label6
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(5, 107);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(64, 13);
            this.label6.TabIndex = 8;
            this.label6.Text = "This Server:";

            // groupControl1
            this.groupControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.groupControl1.AutoSize = true;
            this.groupControl1.Controls.Add(this.flowLayoutPanel1);
            this.groupControl1.Controls.Add(this.popupContainerEdit);
            this.groupControl1.Controls.Add(this.label6);
            this.groupControl1.Controls.Add(this.label3);
            this.groupControl1.Controls.Add(this.label4);
            this.groupControl1.Controls.Add(this.passwordBox);
            this.groupControl1.Controls.Add(this.label5);
            this.groupControl1.Controls.Add(this.userBox);
            this.groupControl1.Controls.Add(this.hostBox);
            this.groupControl1.Location = new System.Drawing.Point(205, 143);
            this.groupControl1.LookAndFeel.SkinName = "ObriNor";
            this.groupControl1.LookAndFeel.UseDefaultLookAndFeel = false;
            this.groupControl1.Name = "groupControl1";
            this.groupControl1.Size = new System.Drawing.Size(295, 166);
            this.groupControl1.TabIndex = 14;
            this.groupControl1.Text = "System Information:";

            // flowLayoutPanel1
            this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.addButton);
            this.flowLayoutPanel1.Controls.Add(this.updateButton);
            this.flowLayoutPanel1.Controls.Add(this.removeButton);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(8, 131);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(277, 23);
            this.flowLayoutPanel1.TabIndex = 10;

            // addButton
            this.addButton.Enabled = false;
            this.addButton.Location = new System.Drawing.Point(202, 0);
            this.addButton.LookAndFeel.SkinName = "ObriNor";
            this.addButton.LookAndFeel.UseDefaultLookAndFeel = false;
            this.addButton.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(75, 23);
            this.addButton.TabIndex = 8;
            this.addButton.Text = "&Add";
            this.addButton.Visible = false;
            this.addButton.Click += new System.EventHandler(this.addButton_Click);

            // removeButton
            this.removeButton.Enabled = false;
            this.removeButton.Location = new System.Drawing.Point(46, 0);
            this.removeButton.LookAndFeel.SkinName = "ObriNor";
            this.removeButton.LookAndFeel.UseDefaultLookAndFeel = false;
            this.removeButton.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.removeButton.Name = "removeButton";
            this.removeButton.Size = new System.Drawing.Size(75, 23);
            this.removeButton.TabIndex = 6;
            this.removeButton.Text = "&Remove";
            this.removeButton.Click += new System.EventHandler(this.removeButton_Click);

            // label3
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(5, 34);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(32, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "Host:";

            // label4
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(5, 58);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(63, 13);
            this.label4.TabIndex = 1;
            this.label4.Text = "User Name:";

            // passwordBox
            this.passwordBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.passwordBox.Enabled = false;
            this.passwordBox.Location = new System.Drawing.Point(81, 79);
            this.passwordBox.Name = "passwordBox";
            this.passwordBox.PasswordChar = '*';
            this.passwordBox.Size = new System.Drawing.Size(206, 20);
            this.passwordBox.TabIndex = 5;
            this.passwordBox.UseSystemPasswordChar = true;

            // label5
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(5, 82);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(56, 13);
            this.label5.TabIndex = 2;
            this.label5.Text = "Password:";

            // userBox
            this.userBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.userBox.Enabled = false;
            this.userBox.Location = new System.Drawing.Point(81, 55);
            this.userBox.Name = "userBox";
            this.userBox.Size = new System.Drawing.Size(206, 20);
            this.userBox.TabIndex = 4;
            this.userBox.Leave += new System.EventHandler(this.userBox_Leave);

            // hostBox
            this.hostBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.hostBox.Enabled = false;
            this.hostBox.Location = new System.Drawing.Point(81, 31);
            this.hostBox.Name = "hostBox";
            this.hostBox.Size = new System.Drawing.Size(206, 20);
            this.hostBox.TabIndex = 3;

            // columnHeader1
            this.columnHeader1.Text = "Systems:";
            this.columnHeader1.Width = 184;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this.label1, 2);
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(11, 8);
            this.label1.Name = "label1";
            this.label1.Padding = new System.Windows.Forms.Padding(0, 0, 0, 16);
            this.label1.Size = new System.Drawing.Size(486, 36);
            this.label1.TabIndex = 11;
            this.label1.Text = "Define Fabrikam Galnoren Storage Center systems to manage.";
            // 
            // systemListView
            // 
            this.systemListView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.systemListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.systemListView.FullRowSelect = true;
            listViewGroup3.Header = "Defined Systems";
            listViewGroup3.Name = "configuredGroup";
            listViewGroup4.Header = "Discovered Systems";
            listViewGroup4.Name = "discoveredGroup";
            this.systemListView.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
            listViewGroup3,
            listViewGroup4});
            this.systemListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            listViewItem3.ToolTipText = "Select this entry to define a new system.";
            this.systemListView.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem3});
            this.systemListView.Location = new System.Drawing.Point(11, 143);
            this.systemListView.MultiSelect = false;
            this.systemListView.Name = "systemListView";
            this.systemListView.ShowItemToolTips = true;
            this.systemListView.Size = new System.Drawing.Size(188, 166);
            this.systemListView.SmallImageList = this.imageList;
            this.systemListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.systemListView.TabIndex = 13;
            this.systemListView.UseCompatibleStateImageBehavior = false;
            this.systemListView.View = System.Windows.Forms.View.Details;
            this.systemListView.SelectedIndexChanged += new System.EventHandler(this.systemListView_SelectedIndexChanged);
            // 
            // imageList
            // 
            ReplayManagerExplorer.Properties.Resources.SetPlaceholderImages(this.imageList, 3);
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "delete.png");
            this.imageList.Images.SetKeyName(1, "warning.png");
            this.imageList.Images.SetKeyName(2, "information.png");
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this.label2, 2);
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(11, 44);
            this.label2.Name = "label2";
            this.label2.Padding = new System.Windows.Forms.Padding(8, 0, 0, 16);
            this.label2.Size = new System.Drawing.Size(489, 96);
            this.label2.TabIndex = 12;
            this.label2.Text = resources.GetString("label2.Text");

            // tableLayoutPanel1
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.label2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.groupControl1, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.systemListView, 0, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.MinimumSize = new System.Drawing.Size(500, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(8, 8, 0, 8);
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(503, 320);
            this.tableLayoutPanel1.TabIndex = 16;

            // SystemConfigControl
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoSize = true;
            this.Controls.Add(this.popupPanelControl);
            this.Controls.Add(this.tableLayoutPanel1);
            this.MaximumSize = new System.Drawing.Size(800, 0);
            this.MinimumSize = new System.Drawing.Size(500, 320);
            this.Name = "SystemConfigControl";
            this.Size = new System.Drawing.Size(503, 320);

            ((System.ComponentModel.ISupportInitialize)(this.systemsTreeList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupPanelControl)).EndInit();
            this.popupPanelControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.popupContainerEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.groupControl1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraTreeList.TreeList systemsTreeList;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn2;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn3;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn4;
        private NormeNia.CompControls.CompButton updateButton;
        private DevExpress.XtraEditors.PopupContainerControl popupPanelControl;
        private DevExpress.XtraEditors.PopupContainerEdit popupContainerEdit;
        private System.Windows.Forms.Label label6;
        private DevExpress.XtraEditors.GroupControl groupControl1;
        private NormeNia.CompControls.CompButton removeButton;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox passwordBox;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox userBox;
        private System.Windows.Forms.TextBox hostBox;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListView systemListView;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private NormeNia.CompControls.CompButton addButton;
        private System.Windows.Forms.ImageList imageList;

    }
}
