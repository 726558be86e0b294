namespace ReplayManagerExplorer.UI
{
    partial class AsyncProcessDialog
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AsyncProcessDialog));
            this.progressBar = new DevExpress.XtraEditors.ProgressBarControl();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblMainTitle = new NormeNia.CompControls.CompLabel();
            this.marqueeProgressBarControl1 = new DevExpress.XtraEditors.MarqueeProgressBarControl();
            this.lblSubTitle = new NormeNia.CompControls.CompLabel();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.chkCloseAutomatically = new System.Windows.Forms.CheckBox();
            this.btnClose = new NormeNia.CompControls.CompButton();
            this.btnBackground = new NormeNia.CompControls.CompButton();
            ((System.ComponentModel.ISupportInitialize)(this.progressBar.Properties)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.marqueeProgressBarControl1.Properties)).BeginInit();
            this.flowLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // progressBar
            // 
            this.progressBar.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.progressBar.Location = new System.Drawing.Point(3, 19);
            this.progressBar.Name = "progressBar";
            this.progressBar.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.progressBar.Properties.AutoHeight = true;
            this.progressBar.Properties.ShowTitle = true;
            this.progressBar.Properties.Step = 1;
            this.progressBar.Size = new System.Drawing.Size(451, 20);
            this.progressBar.TabIndex = 7;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this.lblMainTitle);
            this.flowLayoutPanel1.Controls.Add(this.progressBar);
            this.flowLayoutPanel1.Controls.Add(this.marqueeProgressBarControl1);
            this.flowLayoutPanel1.Controls.Add(this.lblSubTitle);
            this.flowLayoutPanel1.Controls.Add(this.flowLayoutPanel2);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(457, 112);
            this.flowLayoutPanel1.TabIndex = 11;
            // 
            // lblMainTitle
            // 
            this.lblMainTitle.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMainTitle.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.lblMainTitle.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.lblMainTitle.Location = new System.Drawing.Point(3, 3);
            this.lblMainTitle.LookAndFeel.SkinName = "ObriNor";
            this.lblMainTitle.LookAndFeel.UseDefaultLookAndFeel = false;
            this.lblMainTitle.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.lblMainTitle.Name = "lblMainTitle";
            this.lblMainTitle.Size = new System.Drawing.Size(451, 13);
            this.lblMainTitle.TabIndex = 9;
            this.lblMainTitle.Text = "lblMainTitle - Lorem ipsum dolor sit amet, consectetur adipiscing elit.";
            // 
            // marqueeProgressBarControl1
            // 
            this.marqueeProgressBarControl1.EditValue = 0;
            this.marqueeProgressBarControl1.Location = new System.Drawing.Point(3, 45);
            this.marqueeProgressBarControl1.Name = "marqueeProgressBarControl1";
            this.marqueeProgressBarControl1.Properties.AutoHeight = true;
            this.marqueeProgressBarControl1.Properties.LookAndFeel.SkinName = "ObriNor";
            this.marqueeProgressBarControl1.Size = new System.Drawing.Size(451, 18);
            this.marqueeProgressBarControl1.TabIndex = 12;
            this.marqueeProgressBarControl1.Visible = false;
            // 
            // lblSubTitle
            // 
            this.lblSubTitle.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lblSubTitle.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSubTitle.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.lblSubTitle.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.lblSubTitle.Location = new System.Drawing.Point(3, 69);
            this.lblSubTitle.LookAndFeel.SkinName = "ObriNor";
            this.lblSubTitle.LookAndFeel.UseDefaultLookAndFeel = false;
            this.lblSubTitle.Margin = new System.Windows.Forms.Padding(3, 3, 3, 1);
            this.lblSubTitle.Name = "lblSubTitle";
            this.lblSubTitle.Size = new System.Drawing.Size(451, 13);
            this.lblSubTitle.TabIndex = 8;
            this.lblSubTitle.Text = "lblSubTitle - Lorem ipsum dolor sit amet, consectetur adipiscing elit.";
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.flowLayoutPanel2.AutoSize = true;
            this.flowLayoutPanel2.Controls.Add(this.chkCloseAutomatically);
            this.flowLayoutPanel2.Controls.Add(this.btnClose);
            this.flowLayoutPanel2.Controls.Add(this.btnBackground);
            this.flowLayoutPanel2.Location = new System.Drawing.Point(137, 83);
            this.flowLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(320, 29);
            this.flowLayoutPanel2.TabIndex = 11;
            // 
            // chkCloseAutomatically
            // 
            this.chkCloseAutomatically.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.chkCloseAutomatically.AutoSize = true;
            this.chkCloseAutomatically.Checked = true;
            this.chkCloseAutomatically.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkCloseAutomatically.Location = new System.Drawing.Point(3, 6);
            this.chkCloseAutomatically.Name = "chkCloseAutomatically";
            this.chkCloseAutomatically.Size = new System.Drawing.Size(152, 17);
            this.chkCloseAutomatically.TabIndex = 13;
            this.chkCloseAutomatically.Text = "Close dialog when finished";
            this.chkCloseAutomatically.UseVisualStyleBackColor = true;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnClose.Location = new System.Drawing.Point(161, 3);
            this.btnClose.LookAndFeel.SkinName = "ObriNor";
            this.btnClose.LookAndFeel.UseDefaultLookAndFeel = false;
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 11;
            this.btnClose.Text = "Close";
            this.btnClose.Visible = false;
            this.btnClose.VisibleChanged += new System.EventHandler(this.btnClose_VisibleChanged);
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnBackground
            // 
            this.btnBackground.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnBackground.Location = new System.Drawing.Point(242, 3);
            this.btnBackground.LookAndFeel.SkinName = "ObriNor";
            this.btnBackground.LookAndFeel.UseDefaultLookAndFeel = false;
            this.btnBackground.Name = "btnBackground";
            this.btnBackground.Size = new System.Drawing.Size(75, 23);
            this.btnBackground.TabIndex = 10;
            this.btnBackground.Text = "Hide";
            this.btnBackground.Visible = false;
            this.btnBackground.Click += new System.EventHandler(this.btnBackground_Click);
            // 
            // AsyncProcessDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(453, 117);
            this.ControlBox = false;
            this.Controls.Add(this.flowLayoutPanel1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.LookAndFeel.SkinName = "ObriNor";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AsyncProcessDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Async Process Title";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AsyncProcessDialog_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.AsyncProcessDialog_FormClosed);
            this.Load += new System.EventHandler(this.AsyncProcessDialog_Load);
            this.Shown += new System.EventHandler(this.AsyncProcessDialog_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.progressBar.Properties)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.marqueeProgressBarControl1.Properties)).EndInit();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraEditors.ProgressBarControl progressBar;
        private NormeNia.CompControls.CompLabel lblSubTitle;
        private NormeNia.CompControls.CompLabel lblMainTitle;
        private NormeNia.CompControls.CompButton btnBackground;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private NormeNia.CompControls.CompButton btnClose;
        private System.Windows.Forms.CheckBox chkCloseAutomatically;
        private DevExpress.XtraEditors.MarqueeProgressBarControl marqueeProgressBarControl1;
    }
}
