namespace ReplayManagerExplorer.UI
{
    partial class SelectedStorageDetail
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectedStorageDetail));
            this.grpSelectedStorage = new DevExpress.XtraEditors.GroupControl();
            this.tlStorageDetails = new DevExpress.XtraTreeList.TreeList();
            this.tlcComponent = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcSerialNumber = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcVendorId = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcProductId = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.grpSelectedStorage)).BeginInit();
            this.grpSelectedStorage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tlStorageDetails)).BeginInit();
            this.SuspendLayout();
            // 
            // grpSelectedStorage
            // 
            this.grpSelectedStorage.Controls.Add(this.tlStorageDetails);
            this.grpSelectedStorage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpSelectedStorage.Location = new System.Drawing.Point(0, 0);
            this.grpSelectedStorage.LookAndFeel.SkinName = "ObriNor";
            this.grpSelectedStorage.LookAndFeel.UseDefaultLookAndFeel = false;
            this.grpSelectedStorage.Name = "grpSelectedStorage";
            this.grpSelectedStorage.Size = new System.Drawing.Size(694, 196);
            this.grpSelectedStorage.TabIndex = 0;
            this.grpSelectedStorage.Text = "Selected Storage Details";
            // 
            // tlStorageDetails
            // 
            this.tlStorageDetails.Appearance.Empty.BackColor = System.Drawing.Color.FromArgb(236, 246, 255);
            this.tlStorageDetails.Appearance.Empty.BackColor2 = System.Drawing.Color.White;
            this.tlStorageDetails.Appearance.Empty.Options.UseBackColor = true;
            this.tlStorageDetails.Appearance.EvenRow.BackColor = System.Drawing.Color.FromArgb(247, 251, 255);
            this.tlStorageDetails.Appearance.EvenRow.BorderColor = System.Drawing.Color.FromArgb(247, 251, 255);
            this.tlStorageDetails.Appearance.EvenRow.ForeColor = System.Drawing.Color.Black;
            this.tlStorageDetails.Appearance.EvenRow.Options.UseBackColor = true;
            this.tlStorageDetails.Appearance.EvenRow.Options.UseBorderColor = true;
            this.tlStorageDetails.Appearance.EvenRow.Options.UseForeColor = true;
            this.tlStorageDetails.Appearance.FocusedCell.BackColor = System.Drawing.Color.White;
            this.tlStorageDetails.Appearance.FocusedCell.ForeColor = System.Drawing.Color.Black;
            this.tlStorageDetails.Appearance.FocusedCell.Options.UseBackColor = true;
            this.tlStorageDetails.Appearance.FocusedCell.Options.UseForeColor = true;
            this.tlStorageDetails.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(38, 109, 189);
            this.tlStorageDetails.Appearance.FocusedRow.BorderColor = System.Drawing.Color.FromArgb(59, 139, 206);
            this.tlStorageDetails.Appearance.FocusedRow.ForeColor = System.Drawing.Color.White;
            this.tlStorageDetails.Appearance.FocusedRow.Options.UseBackColor = true;
            this.tlStorageDetails.Appearance.FocusedRow.Options.UseBorderColor = true;
            this.tlStorageDetails.Appearance.FocusedRow.Options.UseForeColor = true;
            this.tlStorageDetails.Appearance.FooterPanel.BackColor = System.Drawing.Color.FromArgb(104, 184, 251);
            this.tlStorageDetails.Appearance.FooterPanel.BorderColor = System.Drawing.Color.FromArgb(104, 184, 251);
            this.tlStorageDetails.Appearance.FooterPanel.ForeColor = System.Drawing.Color.Black;
            this.tlStorageDetails.Appearance.FooterPanel.Options.UseBackColor = true;
            this.tlStorageDetails.Appearance.FooterPanel.Options.UseBorderColor = true;
            this.tlStorageDetails.Appearance.FooterPanel.Options.UseForeColor = true;
            this.tlStorageDetails.Appearance.GroupButton.BackColor = System.Drawing.Color.FromArgb(104, 184, 251);
            this.tlStorageDetails.Appearance.GroupButton.BorderColor = System.Drawing.Color.FromArgb(104, 184, 251);
            this.tlStorageDetails.Appearance.GroupButton.Options.UseBackColor = true;
            this.tlStorageDetails.Appearance.GroupButton.Options.UseBorderColor = true;
            this.tlStorageDetails.Appearance.GroupFooter.BackColor = System.Drawing.Color.FromArgb(170, 216, 254);
            this.tlStorageDetails.Appearance.GroupFooter.BorderColor = System.Drawing.Color.FromArgb(170, 216, 254);
            this.tlStorageDetails.Appearance.GroupFooter.ForeColor = System.Drawing.Color.Black;
            this.tlStorageDetails.Appearance.GroupFooter.Options.UseBackColor = true;
            this.tlStorageDetails.Appearance.GroupFooter.Options.UseBorderColor = true;
            this.tlStorageDetails.Appearance.GroupFooter.Options.UseForeColor = true;
            this.tlStorageDetails.Appearance.HeaderPanel.BackColor = System.Drawing.Color.FromArgb(139, 201, 254);
            this.tlStorageDetails.Appearance.HeaderPanel.BorderColor = System.Drawing.Color.FromArgb(139, 201, 254);
            this.tlStorageDetails.Appearance.HeaderPanel.ForeColor = System.Drawing.Color.Black;
            this.tlStorageDetails.Appearance.HeaderPanel.Options.UseBackColor = true;
            this.tlStorageDetails.Appearance.HeaderPanel.Options.UseBorderColor = true;
            this.tlStorageDetails.Appearance.HeaderPanel.Options.UseForeColor = true;
            this.tlStorageDetails.Appearance.HideSelectionRow.BackColor = System.Drawing.Color.FromArgb(105, 170, 225);
            this.tlStorageDetails.Appearance.HideSelectionRow.BorderColor = System.Drawing.Color.FromArgb(83, 155, 215);
            this.tlStorageDetails.Appearance.HideSelectionRow.ForeColor = System.Drawing.Color.FromArgb(236, 246, 255);
            this.tlStorageDetails.Appearance.HideSelectionRow.Options.UseBackColor = true;
            this.tlStorageDetails.Appearance.HideSelectionRow.Options.UseBorderColor = true;
            this.tlStorageDetails.Appearance.HideSelectionRow.Options.UseForeColor = true;
            this.tlStorageDetails.Appearance.HorzLine.BackColor = System.Drawing.Color.FromArgb(104, 184, 251);
            this.tlStorageDetails.Appearance.HorzLine.Options.UseBackColor = true;
            this.tlStorageDetails.Appearance.OddRow.BackColor = System.Drawing.Color.FromArgb(236, 246, 255);
            this.tlStorageDetails.Appearance.OddRow.BorderColor = System.Drawing.Color.FromArgb(236, 246, 255);
            this.tlStorageDetails.Appearance.OddRow.ForeColor = System.Drawing.Color.Black;
            this.tlStorageDetails.Appearance.OddRow.Options.UseBackColor = true;
            this.tlStorageDetails.Appearance.OddRow.Options.UseBorderColor = true;
            this.tlStorageDetails.Appearance.OddRow.Options.UseForeColor = true;
            this.tlStorageDetails.Appearance.Preview.ForeColor = System.Drawing.Color.FromArgb(83, 155, 215);
            this.tlStorageDetails.Appearance.Preview.Options.UseForeColor = true;
            this.tlStorageDetails.Appearance.Row.BackColor = System.Drawing.Color.FromArgb(247, 251, 255);
            this.tlStorageDetails.Appearance.Row.ForeColor = System.Drawing.Color.Black;
            this.tlStorageDetails.Appearance.Row.Options.UseBackColor = true;
            this.tlStorageDetails.Appearance.Row.Options.UseForeColor = true;
            this.tlStorageDetails.Appearance.SelectedRow.BackColor = System.Drawing.Color.FromArgb(83, 155, 215);
            this.tlStorageDetails.Appearance.SelectedRow.ForeColor = System.Drawing.Color.White;
            this.tlStorageDetails.Appearance.SelectedRow.Options.UseBackColor = true;
            this.tlStorageDetails.Appearance.SelectedRow.Options.UseForeColor = true;
            this.tlStorageDetails.Appearance.TreeLine.BackColor = System.Drawing.Color.FromArgb(59, 133, 195);
            this.tlStorageDetails.Appearance.TreeLine.Options.UseBackColor = true;
            this.tlStorageDetails.Appearance.VertLine.BackColor = System.Drawing.Color.FromArgb(104, 184, 251);
            this.tlStorageDetails.Appearance.VertLine.Options.UseBackColor = true;
            this.tlStorageDetails.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.tlcComponent,
            this.tlcSerialNumber,
            this.tlcVendorId,
            this.tlcProductId});
            this.tlStorageDetails.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlStorageDetails.Location = new System.Drawing.Point(2, 20);
            this.tlStorageDetails.LookAndFeel.SkinName = "ObriNor";
            this.tlStorageDetails.LookAndFeel.UseDefaultLookAndFeel = false;
            this.tlStorageDetails.Name = "tlStorageDetails";
            this.tlStorageDetails.OptionsBehavior.AllowExpandOnDblClick = false;
            this.tlStorageDetails.OptionsBehavior.Editable = false;
            this.tlStorageDetails.OptionsMenu.EnableColumnMenu = false;
            this.tlStorageDetails.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.tlStorageDetails.OptionsView.EnableAppearanceEvenRow = true;
            this.tlStorageDetails.OptionsView.EnableAppearanceOddRow = true;
            this.tlStorageDetails.OptionsView.ShowButtons = false;
            this.tlStorageDetails.OptionsView.ShowIndicator = false;
            this.tlStorageDetails.SelectImageList = this.imageList;
            this.tlStorageDetails.Size = new System.Drawing.Size(690, 174);
            this.tlStorageDetails.TabIndex = 0;
            // 
            // tlcComponent
            // 
            this.tlcComponent.Caption = "Component";
            this.tlcComponent.FieldName = "Component";
            this.tlcComponent.MinWidth = 27;
            this.tlcComponent.Name = "tlcComponent";
            this.tlcComponent.OptionsColumn.AllowEdit = false;
            this.tlcComponent.OptionsColumn.AllowMove = false;
            this.tlcComponent.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcComponent.OptionsColumn.AllowSort = false;
            this.tlcComponent.OptionsColumn.ShowInCustomizationForm = false;
            this.tlcComponent.Visible = true;
            this.tlcComponent.VisibleIndex = 0;
            this.tlcComponent.Width = 290;
            // 
            // tlcSerialNumber
            // 
            this.tlcSerialNumber.Caption = "Serial Number";
            this.tlcSerialNumber.FieldName = "Serial Number";
            this.tlcSerialNumber.Name = "tlcSerialNumber";
            this.tlcSerialNumber.OptionsColumn.AllowEdit = false;
            this.tlcSerialNumber.OptionsColumn.AllowMove = false;
            this.tlcSerialNumber.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcSerialNumber.OptionsColumn.AllowSort = false;
            this.tlcSerialNumber.OptionsColumn.ShowInCustomizationForm = false;
            this.tlcSerialNumber.Visible = true;
            this.tlcSerialNumber.VisibleIndex = 1;
            this.tlcSerialNumber.Width = 140;
            // 
            // tlcVendorId
            // 
            this.tlcVendorId.Caption = "Label";
            this.tlcVendorId.FieldName = "Label";
            this.tlcVendorId.Name = "tlcVendorId";
            this.tlcVendorId.OptionsColumn.AllowEdit = false;
            this.tlcVendorId.OptionsColumn.AllowMove = false;
            this.tlcVendorId.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcVendorId.OptionsColumn.AllowSort = false;
            this.tlcVendorId.OptionsColumn.ShowInCustomizationForm = false;
            this.tlcVendorId.Visible = true;
            this.tlcVendorId.VisibleIndex = 2;
            this.tlcVendorId.Width = 100;
            // 
            // tlcProductId
            // 
            this.tlcProductId.Caption = "Product ID";
            this.tlcProductId.FieldName = "Product ID";
            this.tlcProductId.Name = "tlcProductId";
            this.tlcProductId.OptionsColumn.AllowEdit = false;
            this.tlcProductId.OptionsColumn.AllowMove = false;
            this.tlcProductId.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcProductId.OptionsColumn.AllowSort = false;
            this.tlcProductId.OptionsColumn.ShowInCustomizationForm = false;
            this.tlcProductId.Visible = true;
            this.tlcProductId.VisibleIndex = 3;
            this.tlcProductId.Width = 142;
            // 
            // imageList
            // 
            ReplayManagerExplorer.Properties.Resources.SetPlaceholderImages(this.imageList, 3);
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "data.png");
            this.imageList.Images.SetKeyName(1, "data_copy.png");
            this.imageList.Images.SetKeyName(2, "harddisk.png");
            // 
            // SelectedStorageDetail
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grpSelectedStorage);
            this.Name = "SelectedStorageDetail";
            this.Size = new System.Drawing.Size(694, 196);
            ((System.ComponentModel.ISupportInitialize)(this.grpSelectedStorage)).EndInit();
            this.grpSelectedStorage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tlStorageDetails)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private DevExpress.XtraEditors.GroupControl grpSelectedStorage;
        private DevExpress.XtraTreeList.TreeList tlStorageDetails;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcComponent;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcSerialNumber;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcVendorId;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcProductId;
        private System.Windows.Forms.ImageList imageList;
    }
}
