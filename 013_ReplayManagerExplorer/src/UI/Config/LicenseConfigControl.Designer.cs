using System.Windows.Forms;

namespace ReplayManagerExplorer.UI.Config
{
    partial class LicenseConfigControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseConfigControl));
            this.hostIDLabel = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.confirmationNumber = new System.Windows.Forms.TextBox();
            this.licensedLabel = new System.Windows.Forms.Label();
            this.activateButton = new NormeNia.CompControls.CompButton();
            this.confirmationNumberLabel = new System.Windows.Forms.Label();
            this.licenseActiveGroupBox = new DevExpress.XtraEditors.GroupControl();
            this.activateRequestButton = new NormeNia.CompControls.CompButton();
            this.phoneRadioButton = new System.Windows.Forms.RadioButton();
            this.internetRadioButton = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.productSnTextBox = new DevExpress.XtraEditors.TextEdit();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.supportCallPanel = new System.Windows.Forms.Panel();
            this.supportCallLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.licenseActiveGroupBox)).BeginInit();
            this.licenseActiveGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.productSnTextBox.Properties)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.supportCallPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // hostIDLabel
            // 
            this.hostIDLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.hostIDLabel.AutoSize = true;
            this.hostIDLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.hostIDLabel.Location = new System.Drawing.Point(281, 59);
            this.hostIDLabel.Name = "hostIDLabel";
            this.hostIDLabel.Size = new System.Drawing.Size(58, 13);
            this.hostIDLabel.TabIndex = 12;
            this.hostIDLabel.Text = "Host ID: ";
            this.hostIDLabel.Visible = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this.label2, 2);
            this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(11, 44);
            this.label2.Name = "label2";
            this.label2.Padding = new System.Windows.Forms.Padding(0, 0, 0, 16);
            this.label2.Size = new System.Drawing.Size(428, 96);
            this.label2.TabIndex = 17;
            this.label2.Text = resources.GetString("label2.Text");
            // 
            // confirmationNumber
            // 
            this.confirmationNumber.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.confirmationNumber.BackColor = System.Drawing.SystemColors.Window;
            this.confirmationNumber.Location = new System.Drawing.Point(157, 132);
            this.confirmationNumber.MaxLength = 12;
            this.confirmationNumber.Name = "confirmationNumber";
            this.confirmationNumber.Size = new System.Drawing.Size(161, 20);
            this.confirmationNumber.TabIndex = 10;
            this.confirmationNumber.Visible = false;
            // 
            // licensedLabel
            // 
            this.licensedLabel.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this.licensedLabel, 2);
            this.licensedLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.licensedLabel.Location = new System.Drawing.Point(11, 345);
            this.licensedLabel.Name = "licensedLabel";
            this.licensedLabel.Padding = new System.Windows.Forms.Padding(0, 16, 0, 0);
            this.licensedLabel.Size = new System.Drawing.Size(336, 34);
            this.licensedLabel.TabIndex = 20;
            this.licensedLabel.Text = "License has been activated for this product.";
            // 
            // activateButton
            // 
            this.activateButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.activateButton.Location = new System.Drawing.Point(324, 131);
            this.activateButton.LookAndFeel.SkinName = "ObriNor";
            this.activateButton.LookAndFeel.UseDefaultLookAndFeel = false;
            this.activateButton.Name = "activateButton";
            this.activateButton.Size = new System.Drawing.Size(88, 22);
            this.activateButton.TabIndex = 11;
            this.activateButton.Text = "Activate";
            this.activateButton.Visible = false;
            this.activateButton.Click += new System.EventHandler(this.activateRequestButton_Click);
            // 
            // confirmationNumberLabel
            // 
            this.confirmationNumberLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.confirmationNumberLabel.Location = new System.Drawing.Point(31, 134);
            this.confirmationNumberLabel.Name = "confirmationNumberLabel";
            this.confirmationNumberLabel.Size = new System.Drawing.Size(120, 16);
            this.confirmationNumberLabel.TabIndex = 9;
            this.confirmationNumberLabel.Text = "Confirmation Number : ";
            this.confirmationNumberLabel.Visible = false;
            // 
            // licenseActiveGroupBox
            // 
            this.licenseActiveGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.SetColumnSpan(this.licenseActiveGroupBox, 2);
            this.licenseActiveGroupBox.Controls.Add(this.supportCallPanel);
            this.licenseActiveGroupBox.Controls.Add(this.hostIDLabel);
            this.licenseActiveGroupBox.Controls.Add(this.confirmationNumber);
            this.licenseActiveGroupBox.Controls.Add(this.activateButton);
            this.licenseActiveGroupBox.Controls.Add(this.confirmationNumberLabel);
            this.licenseActiveGroupBox.Controls.Add(this.activateRequestButton);
            this.licenseActiveGroupBox.Controls.Add(this.phoneRadioButton);
            this.licenseActiveGroupBox.Controls.Add(this.internetRadioButton);
            this.licenseActiveGroupBox.Enabled = false;
            this.licenseActiveGroupBox.Location = new System.Drawing.Point(11, 169);
            this.licenseActiveGroupBox.LookAndFeel.SkinName = "ObriNor";
            this.licenseActiveGroupBox.LookAndFeel.UseDefaultLookAndFeel = false;
            this.licenseActiveGroupBox.Name = "licenseActiveGroupBox";
            this.licenseActiveGroupBox.Size = new System.Drawing.Size(428, 173);
            this.licenseActiveGroupBox.TabIndex = 19;
            this.licenseActiveGroupBox.Text = "License Confirmation";
            this.licenseActiveGroupBox.EnabledChanged += new System.EventHandler(this.licenseActiveGroupBox_EnabledChanged);
            // 
            // activateRequestButton
            // 
            this.activateRequestButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.activateRequestButton.Location = new System.Drawing.Point(284, 32);
            this.activateRequestButton.LookAndFeel.SkinName = "ObriNor";
            this.activateRequestButton.LookAndFeel.UseDefaultLookAndFeel = false;
            this.activateRequestButton.Name = "activateRequestButton";
            this.activateRequestButton.Size = new System.Drawing.Size(128, 22);
            this.activateRequestButton.TabIndex = 2;
            this.activateRequestButton.Text = "Request Confirmation";
            this.activateRequestButton.Click += new System.EventHandler(this.activateRequestButton_Click);
            // 
            // phoneRadioButton
            // 
            this.phoneRadioButton.Location = new System.Drawing.Point(16, 56);
            this.phoneRadioButton.Name = "phoneRadioButton";
            this.phoneRadioButton.Size = new System.Drawing.Size(128, 16);
            this.phoneRadioButton.TabIndex = 1;
            this.phoneRadioButton.Text = "Activate via Phone";
            this.phoneRadioButton.CheckedChanged += new System.EventHandler(this.phoneRadioButton_CheckedChanged);
            // 
            // internetRadioButton
            // 
            this.internetRadioButton.Checked = true;
            this.internetRadioButton.Enabled = false;
            this.internetRadioButton.Location = new System.Drawing.Point(16, 32);
            this.internetRadioButton.Name = "internetRadioButton";
            this.internetRadioButton.Size = new System.Drawing.Size(136, 16);
            this.internetRadioButton.TabIndex = 0;
            this.internetRadioButton.TabStop = true;
            this.internetRadioButton.Text = "Activate via Internet";
            this.internetRadioButton.CheckedChanged += new System.EventHandler(this.internetRadioButton_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this.label1, 2);
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(11, 8);
            this.label1.Name = "label1";
            this.label1.Padding = new System.Windows.Forms.Padding(0, 0, 16, 16);
            this.label1.Size = new System.Drawing.Size(340, 36);
            this.label1.TabIndex = 16;
            this.label1.Text = "Please enter product activation license.";
            // 
            // label6
            // 
            this.label6.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Right));
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(11, 146);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(122, 13);
            this.label6.TabIndex = 18;
            this.label6.Text = "Product Serial Number : ";
            // 
            // productSnTextBox
            // 
            this.productSnTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.productSnTextBox.CausesValidation = false;
            this.productSnTextBox.Location = new System.Drawing.Point(139, 143);
            this.productSnTextBox.Name = "productSnTextBox";
            this.productSnTextBox.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.productSnTextBox.Properties.Appearance.Options.UseFont = true;
            this.productSnTextBox.Properties.Appearance.Options.UseTextOptions = true;
            this.productSnTextBox.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.productSnTextBox.Properties.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.productSnTextBox.Properties.LookAndFeel.SkinName = "ObriNor";
            this.productSnTextBox.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.productSnTextBox.Properties.Mask.EditMask = "[0-9A-Z]{5}-[0-9]{3}-[0-9A-Z]{4}-[0-9A-F]{12}";
            this.productSnTextBox.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.productSnTextBox.Properties.Mask.PlaceHolder = ' ';
            this.productSnTextBox.Properties.Mask.ShowPlaceHolders = false;
            this.productSnTextBox.Properties.MaxLength = 27;
            this.productSnTextBox.Size = new System.Drawing.Size(300, 20);
            this.productSnTextBox.TabIndex = 21;
            this.productSnTextBox.EditValueChanged += new System.EventHandler(this.productSnTextBox_EditValueChanged);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.licensedLabel, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.label2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.licenseActiveGroupBox, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.label6, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.productSnTextBox, 1, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.MaximumSize = new System.Drawing.Size(600, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(8);
            this.tableLayoutPanel1.RowCount = 5;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(450, 387);
            this.tableLayoutPanel1.TabIndex = 22;
            // 
            // supportCallPanel
            // 
            this.supportCallPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.supportCallPanel.Controls.Add(this.supportCallLabel);
            this.supportCallPanel.Location = new System.Drawing.Point(34, 78);
            this.supportCallPanel.Name = "panel1";
            this.supportCallPanel.Size = new System.Drawing.Size(378, 47);
            this.supportCallPanel.TabIndex = 13;
            // 
            // supportCallLabel
            // 
            this.supportCallLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.supportCallLabel.Location = new System.Drawing.Point(0, 0);
            this.supportCallLabel.Name = "supportCallLabel";
            this.supportCallLabel.Size = new System.Drawing.Size(378, 47);
            this.supportCallLabel.TabIndex = 3;
            this.supportCallLabel.Text = "Please visit http://www.vendor.example/support for a list of phone numbers for your ar" +
    "ea. Have your Product Serial Number ready.";
            this.supportCallLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.supportCallLabel.Visible = false;
            // 
            // LicenseConfigControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoSize = true;
            this.Controls.Add(this.tableLayoutPanel1);
            this.MinimumSize = new System.Drawing.Size(450, 0);
            this.Name = "LicenseConfigControl";
            this.Size = new System.Drawing.Size(450, 393);
            ((System.ComponentModel.ISupportInitialize)(this.licenseActiveGroupBox)).EndInit();
            this.licenseActiveGroupBox.ResumeLayout(false);
            this.licenseActiveGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.productSnTextBox.Properties)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.supportCallPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion         

        #region Properties


        private Label hostIDLabel;
        private Label label2;
        private TextBox confirmationNumber;
        private Label licensedLabel;
        private NormeNia.CompControls.CompButton activateButton;
        private Label confirmationNumberLabel;
        private DevExpress.XtraEditors.GroupControl licenseActiveGroupBox;
        private NormeNia.CompControls.CompButton activateRequestButton;
        private RadioButton phoneRadioButton;
        private RadioButton internetRadioButton;
        private Label label1;
        private Label label6;
        private DevExpress.XtraEditors.TextEdit productSnTextBox;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel supportCallPanel;
        private System.Windows.Forms.Label supportCallLabel;
        private static System.Resources.ResourceManager lm { get { return Program.resourceManager; } }
        #endregion       
    }
}
