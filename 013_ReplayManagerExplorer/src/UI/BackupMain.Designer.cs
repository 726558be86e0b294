namespace ReplayManagerExplorer.UI
{
    partial class BackupMain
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BackupMain));
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.compPanel2 = new NormeNia.CompControls.CompPanel();
            this.cancelCompButton = new NormeNia.CompControls.CompButton();
            this.submitCompButton = new NormeNia.CompControls.CompButton();
            this.optionsGroupControl = new DevExpress.XtraEditors.GroupControl();
            this.backGroupControl = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.lstComponents = new DevExpress.XtraEditors.ListBoxControl();
            this.lstItems = new DevExpress.XtraEditors.ListBoxControl();
            this.removeCompButton = new NormeNia.CompControls.CompButton();
            this.addCompButton = new NormeNia.CompControls.CompButton();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.txtName = new DevExpress.XtraEditors.TextEdit();
            this.labelControl12 = new DevExpress.XtraEditors.LabelControl();
            this.backupTypeGroupControl = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.chkRunNow = new DevExpress.XtraEditors.CheckEdit();
            this.chkSchedule = new DevExpress.XtraEditors.CheckEdit();
            this.chkPrepare = new DevExpress.XtraEditors.CheckEdit();
            this.labelControlSched = new DevExpress.XtraEditors.LabelControl();
            this.schedModifyButton = new NormeNia.CompControls.CompButton();
            this.schedDescriptLabelControl = new DevExpress.XtraEditors.LabelControl();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.compPanel2)).BeginInit();
            this.compPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.optionsGroupControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.backGroupControl)).BeginInit();
            this.backGroupControl.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lstComponents)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstItems)).BeginInit();
            this.tableLayoutPanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.backupTypeGroupControl)).BeginInit();
            this.backupTypeGroupControl.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkRunNow.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkSchedule.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPrepare.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.compPanel2, 0, 3);
            this.tableLayoutPanel2.Controls.Add(this.optionsGroupControl, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.backGroupControl, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.backupTypeGroupControl, 0, 2);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 4;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(565, 509);
            this.tableLayoutPanel2.TabIndex = 14;
            this.tableLayoutPanel2.PaddingChanged += new System.EventHandler(this.BackupMain_AdjustSize);
            this.tableLayoutPanel2.Layout += new System.Windows.Forms.LayoutEventHandler(this.BackupMain_Layout);
            this.tableLayoutPanel2.Move += new System.EventHandler(this.BackupMain_AdjustSize);
            this.tableLayoutPanel2.Resize += new System.EventHandler(this.BackupMain_AdjustSize);
            // 
            // compPanel2
            // 
            this.compPanel2.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.compPanel2.Controls.Add(this.cancelCompButton);
            this.compPanel2.Controls.Add(this.submitCompButton);
            this.compPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.compPanel2.Location = new System.Drawing.Point(3, 366);
            this.compPanel2.LookAndFeel.SkinName = "ObriNor";
            this.compPanel2.LookAndFeel.UseDefaultLookAndFeel = false;
            this.compPanel2.Name = "compPanel2";
            this.compPanel2.Size = new System.Drawing.Size(559, 140);
            this.compPanel2.TabIndex = 17;
            // 
            // cancelCompButton
            // 
            this.cancelCompButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelCompButton.Location = new System.Drawing.Point(488, 0);
            this.cancelCompButton.LookAndFeel.SkinName = "ObriNor";
            this.cancelCompButton.LookAndFeel.UseDefaultLookAndFeel = false;
            this.cancelCompButton.Name = "cancelCompButton";
            this.cancelCompButton.Size = new System.Drawing.Size(71, 23);
            this.cancelCompButton.TabIndex = 90;
            this.cancelCompButton.Text = "Cancel";
            this.cancelCompButton.Click += new System.EventHandler(this.cancelCompButton_Click);
            // 
            // submitCompButton
            // 
            this.submitCompButton.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.submitCompButton.Location = new System.Drawing.Point(411, 0);
            this.submitCompButton.LookAndFeel.SkinName = "ObriNor";
            this.submitCompButton.LookAndFeel.UseDefaultLookAndFeel = false;
            this.submitCompButton.Name = "submitCompButton";
            this.submitCompButton.Size = new System.Drawing.Size(71, 23);
            this.submitCompButton.TabIndex = 80;
            this.submitCompButton.Text = "Submit";
            this.submitCompButton.Click += new System.EventHandler(this.submitCompButton_Click);
            // 
            // optionsGroupControl
            // 
            this.optionsGroupControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.optionsGroupControl.AutoSize = true;
            this.optionsGroupControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.optionsGroupControl.Location = new System.Drawing.Point(3, 209);
            this.optionsGroupControl.Name = "optionsGroupControl";
            this.optionsGroupControl.Size = new System.Drawing.Size(559, 21);
            this.optionsGroupControl.TabIndex = 60;
            this.optionsGroupControl.Text = "Options";
            this.optionsGroupControl.ControlAdded += new System.Windows.Forms.ControlEventHandler(this.optionsGroupControl_ControlAdded);
            this.optionsGroupControl.PaddingChanged += new System.EventHandler(this.BackupMain_AdjustSize);
            this.optionsGroupControl.Layout += new System.Windows.Forms.LayoutEventHandler(this.BackupMain_Layout);
            this.optionsGroupControl.Move += new System.EventHandler(this.BackupMain_AdjustSize);
            this.optionsGroupControl.Resize += new System.EventHandler(this.BackupMain_AdjustSize);
            // 
            // backGroupControl
            // 
            this.backGroupControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.backGroupControl.Controls.Add(this.tableLayoutPanel3);
            this.backGroupControl.Location = new System.Drawing.Point(3, 3);
            this.backGroupControl.Name = "backGroupControl";
            this.backGroupControl.Size = new System.Drawing.Size(559, 200);
            this.backGroupControl.TabIndex = 1;
            this.backGroupControl.Text = "Backup Set";
            this.backGroupControl.PaddingChanged += new System.EventHandler(this.BackupMain_AdjustSize);
            this.backGroupControl.Layout += new System.Windows.Forms.LayoutEventHandler(this.BackupMain_Layout);
            this.backGroupControl.Move += new System.EventHandler(this.BackupMain_AdjustSize);
            this.backGroupControl.Resize += new System.EventHandler(this.BackupMain_AdjustSize);
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 3;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.Controls.Add(this.lstComponents, 0, 2);
            this.tableLayoutPanel3.Controls.Add(this.lstItems, 2, 2);
            this.tableLayoutPanel3.Controls.Add(this.removeCompButton, 1, 4);
            this.tableLayoutPanel3.Controls.Add(this.addCompButton, 1, 3);
            this.tableLayoutPanel3.Controls.Add(this.labelControl1, 2, 1);
            this.tableLayoutPanel3.Controls.Add(this.labelControl3, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.tableLayoutPanel4, 0, 0);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(2, 19);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 6;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(555, 179);
            this.tableLayoutPanel3.TabIndex = 11;
            // 
            // lstComponents
            // 
            this.lstComponents.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstComponents.HorizontalScrollbar = true;
            this.lstComponents.Location = new System.Drawing.Point(3, 52);
            this.lstComponents.LookAndFeel.SkinName = "ObriNor";
            this.lstComponents.LookAndFeel.UseDefaultLookAndFeel = false;
            this.lstComponents.Name = "lstComponents";
            this.tableLayoutPanel3.SetRowSpan(this.lstComponents, 4);
            this.lstComponents.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lstComponents.Size = new System.Drawing.Size(233, 124);
            this.lstComponents.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            this.lstComponents.TabIndex = 20;
            this.lstComponents.SelectedValueChanged += new System.EventHandler(this.lstComponents_SelectedValueChanged);
            this.lstComponents.MouseLeave += new System.EventHandler(this.listBox_MouseLeave);
            this.lstComponents.MouseMove += new System.Windows.Forms.MouseEventHandler(this.listBox_MouseMove);
            // 
            // lstItems
            // 
            this.lstItems.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstItems.HorizontalScrollbar = true;
            this.lstItems.Location = new System.Drawing.Point(319, 52);
            this.lstItems.LookAndFeel.SkinName = "ObriNor";
            this.lstItems.LookAndFeel.UseDefaultLookAndFeel = false;
            this.lstItems.Name = "lstItems";
            this.tableLayoutPanel3.SetRowSpan(this.lstItems, 4);
            this.lstItems.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lstItems.Size = new System.Drawing.Size(233, 124);
            this.lstItems.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            this.lstItems.TabIndex = 50;
            this.lstItems.SelectedValueChanged += new System.EventHandler(this.lstItems_SelectedValueChanged);
            this.lstItems.DrawItem += new DevExpress.XtraEditors.ListBoxDrawItemEventHandler(this.lstItems_DrawItem);
            this.lstItems.MouseLeave += new System.EventHandler(this.listBox_MouseLeave);
            this.lstItems.MouseMove += new System.Windows.Forms.MouseEventHandler(this.listBox_MouseMove);
            // 
            // removeCompButton
            // 
            this.removeCompButton.Enabled = false;
            this.removeCompButton.Location = new System.Drawing.Point(242, 113);
            this.removeCompButton.LookAndFeel.SkinName = "ObriNor";
            this.removeCompButton.LookAndFeel.UseDefaultLookAndFeel = false;
            this.removeCompButton.Name = "removeCompButton";
            this.removeCompButton.Size = new System.Drawing.Size(71, 23);
            this.removeCompButton.TabIndex = 40;
            this.removeCompButton.Text = "<- Remove";
            this.removeCompButton.Click += new System.EventHandler(this.removeCompButton_Click);
            // 
            // addCompButton
            // 
            this.addCompButton.Enabled = false;
            this.addCompButton.Location = new System.Drawing.Point(242, 84);
            this.addCompButton.LookAndFeel.SkinName = "ObriNor";
            this.addCompButton.LookAndFeel.UseDefaultLookAndFeel = false;
            this.addCompButton.Name = "addCompButton";
            this.addCompButton.Size = new System.Drawing.Size(71, 23);
            this.addCompButton.TabIndex = 30;
            this.addCompButton.Text = "Add ->";
            this.addCompButton.Click += new System.EventHandler(this.addCompButton_Click);
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(319, 33);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(75, 13);
            this.labelControl1.TabIndex = 2;
            this.labelControl1.Text = "Selected Items:";
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(3, 33);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(77, 13);
            this.labelControl3.TabIndex = 15;
            this.labelControl3.Text = "Available Items:";
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.ColumnCount = 2;
            this.tableLayoutPanel3.SetColumnSpan(this.tableLayoutPanel4, 3);
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel4.Controls.Add(this.txtName, 1, 0);
            this.tableLayoutPanel4.Controls.Add(this.labelControl12, 0, 0);
            this.tableLayoutPanel4.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 1;
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel4.Size = new System.Drawing.Size(549, 24);
            this.tableLayoutPanel4.TabIndex = 51;
            // 
            // txtName
            // 
            this.txtName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.txtName.Location = new System.Drawing.Point(105, 3);
            this.txtName.Name = "txtName";
            this.txtName.Properties.MaxLength = MAX_SUBJECT_LENGTH;
            this.txtName.Size = new System.Drawing.Size(441, 20);
            this.txtName.TabIndex = 10;
            // 
            // labelControl12
            // 
            this.labelControl12.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelControl12.Location = new System.Drawing.Point(3, 5);
            this.labelControl12.Name = "labelControl12";
            this.labelControl12.Size = new System.Drawing.Size(96, 13);
            this.labelControl12.TabIndex = 9;
            this.labelControl12.Text = "User Defined Name:";
            // 
            // backupTypeGroupControl
            // 
            this.backupTypeGroupControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.backupTypeGroupControl.AutoSize = true;
            this.backupTypeGroupControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.backupTypeGroupControl.Controls.Add(this.tableLayoutPanel1);
            this.backupTypeGroupControl.Location = new System.Drawing.Point(3, 236);
            this.backupTypeGroupControl.Name = "backupTypeGroupControl";
            this.backupTypeGroupControl.Size = new System.Drawing.Size(559, 124);
            this.backupTypeGroupControl.TabIndex = 70;
            this.backupTypeGroupControl.Text = "Backup Type";
            this.backupTypeGroupControl.PaddingChanged += new System.EventHandler(this.BackupMain_AdjustSize);
            this.backupTypeGroupControl.Layout += new System.Windows.Forms.LayoutEventHandler(this.BackupMain_Layout);
            this.backupTypeGroupControl.Move += new System.EventHandler(this.BackupMain_AdjustSize);
            this.backupTypeGroupControl.Resize += new System.EventHandler(this.BackupMain_AdjustSize);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.labelControl2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.labelControlSched, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.schedModifyButton, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.schedDescriptLabelControl, 1, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(2, 19);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(555, 103);
            this.tableLayoutPanel1.TabIndex = 5;
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(3, 27);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(57, 13);
            this.labelControl2.TabIndex = 3;
            this.labelControl2.Text = "Description:";
            // 
            // flowLayoutPanel1
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.flowLayoutPanel1, 3);
            this.flowLayoutPanel1.Controls.Add(this.chkRunNow);
            this.flowLayoutPanel1.Controls.Add(this.chkSchedule);
            this.flowLayoutPanel1.Controls.Add(this.chkPrepare);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(555, 24);
            this.flowLayoutPanel1.TabIndex = 7;
            // 
            // chkRunNow
            // 
            this.chkRunNow.Location = new System.Drawing.Point(3, 3);
            this.chkRunNow.Margin = new System.Windows.Forms.Padding(3, 3, 15, 3);
            this.chkRunNow.Name = "chkRunNow";
            this.chkRunNow.Properties.AutoWidth = true;
            this.chkRunNow.Properties.Caption = "Run now";
            this.chkRunNow.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.chkRunNow.Properties.RadioGroupIndex = 1;
            this.chkRunNow.Size = new System.Drawing.Size(65, 19);
            this.chkRunNow.TabIndex = 0;
            this.chkRunNow.TabStop = false;
            this.chkRunNow.CheckedChanged += new System.EventHandler(this.checkScheduleOption_CheckedChanged);
            // 
            // chkSchedule
            // 
            this.chkSchedule.AutoSizeInLayoutControl = true;
            this.chkSchedule.Location = new System.Drawing.Point(86, 3);
            this.chkSchedule.Margin = new System.Windows.Forms.Padding(3, 3, 15, 3);
            this.chkSchedule.Name = "chkSchedule";
            this.chkSchedule.Properties.AutoWidth = true;
            this.chkSchedule.Properties.Caption = "Schedule for later";
            this.chkSchedule.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.chkSchedule.Properties.RadioGroupIndex = 1;
            this.chkSchedule.Size = new System.Drawing.Size(108, 19);
            this.chkSchedule.TabIndex = 1;
            this.chkSchedule.TabStop = false;
            this.chkSchedule.CheckedChanged += new System.EventHandler(this.checkScheduleOption_CheckedChanged);
            // 
            // chkPrepare
            // 
            this.chkPrepare.AutoSizeInLayoutControl = true;
            this.chkPrepare.Location = new System.Drawing.Point(212, 3);
            this.chkPrepare.Margin = new System.Windows.Forms.Padding(3, 3, 15, 3);
            this.chkPrepare.Name = "chkPrepare";
            this.chkPrepare.Properties.AutoWidth = true;
            this.chkPrepare.Properties.Caption = "Not Scheduled";
            this.chkPrepare.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.chkPrepare.Properties.RadioGroupIndex = 1;
            this.chkPrepare.Size = new System.Drawing.Size(92, 19);
            this.chkPrepare.TabIndex = 2;
            this.chkPrepare.TabStop = false;
            this.chkPrepare.CheckedChanged += new System.EventHandler(this.checkScheduleOption_CheckedChanged);
            // 
            // labelControlSched
            // 
            this.labelControlSched.Appearance.ForeColor = System.Drawing.Color.Maroon;
            this.tableLayoutPanel1.SetColumnSpan(this.labelControlSched, 3);
            this.labelControlSched.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelControlSched.Location = new System.Drawing.Point(3, 87);
            this.labelControlSched.Name = "labelControlSched";
            this.labelControlSched.Size = new System.Drawing.Size(86, 13);
            this.labelControlSched.TabIndex = 6;
            this.labelControlSched.Text = "labelControlSched";
            this.labelControlSched.Visible = false;
            // 
            // schedModifyButton
            // 
            this.schedModifyButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.schedModifyButton.Location = new System.Drawing.Point(477, 27);
            this.schedModifyButton.LookAndFeel.SkinName = "ObriNor";
            this.schedModifyButton.LookAndFeel.UseDefaultLookAndFeel = false;
            this.schedModifyButton.Name = "schedModifyButton";
            this.schedModifyButton.Size = new System.Drawing.Size(75, 23);
            this.schedModifyButton.TabIndex = 4;
            this.schedModifyButton.Text = "Modify...";
            this.schedModifyButton.Click += new System.EventHandler(this.schedModifyButton_Click);
            // 
            // schedDescriptLabelControl
            // 
            this.schedDescriptLabelControl.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.schedDescriptLabelControl.Appearance.BorderColor = System.Drawing.Color.Silver;
            this.schedDescriptLabelControl.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.schedDescriptLabelControl.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.schedDescriptLabelControl.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            this.schedDescriptLabelControl.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.schedDescriptLabelControl.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.schedDescriptLabelControl.Location = new System.Drawing.Point(66, 27);
            this.schedDescriptLabelControl.MinimumSize = new System.Drawing.Size(0, 54);
            this.schedDescriptLabelControl.Name = "schedDescriptLabelControl";
            this.schedDescriptLabelControl.Padding = new System.Windows.Forms.Padding(5);
            this.schedDescriptLabelControl.Size = new System.Drawing.Size(317, 54);
            this.schedDescriptLabelControl.TabIndex = 5;
            this.schedDescriptLabelControl.Text = "Occurs";
            // 
            // BackupMain
            // 
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(565, 509);
            this.Controls.Add(this.tableLayoutPanel2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.LookAndFeel.SkinName = "ObriNor";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BackupMain";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Backup";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BackupMain_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.BackupMain_FormClosed);
            this.Load += new System.EventHandler(this.BackupMain_Load);
            this.PaddingChanged += new System.EventHandler(this.BackupMain_AdjustSize);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.BackupMain_Layout);
            this.Move += new System.EventHandler(this.BackupMain_AdjustSize);
            this.Resize += new System.EventHandler(this.BackupMain_AdjustSize);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.compPanel2)).EndInit();
            this.compPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.optionsGroupControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.backGroupControl)).EndInit();
            this.backGroupControl.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lstComponents)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstItems)).EndInit();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.backupTypeGroupControl)).EndInit();
            this.backupTypeGroupControl.ResumeLayout(false);
            this.backupTypeGroupControl.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkRunNow.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkSchedule.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPrepare.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private DevExpress.XtraEditors.GroupControl backupTypeGroupControl;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private DevExpress.XtraEditors.CheckEdit chkRunNow;
        private DevExpress.XtraEditors.CheckEdit chkSchedule;
        private DevExpress.XtraEditors.CheckEdit chkPrepare;
        private DevExpress.XtraEditors.LabelControl labelControlSched;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl schedDescriptLabelControl;
        private NormeNia.CompControls.CompButton schedModifyButton;
        private DevExpress.XtraEditors.GroupControl optionsGroupControl;
        private DevExpress.XtraEditors.GroupControl backGroupControl;
        private DevExpress.XtraEditors.LabelControl labelControl12;
        private DevExpress.XtraEditors.ListBoxControl lstItems;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private NormeNia.CompControls.CompButton cancelCompButton;
        private NormeNia.CompControls.CompButton submitCompButton;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private NormeNia.CompControls.CompButton addCompButton;
        private NormeNia.CompControls.CompButton removeCompButton;
        private DevExpress.XtraEditors.ListBoxControl lstComponents;
        private NormeNia.CompControls.CompPanel compPanel2;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.TextEdit txtName;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
    }
}
