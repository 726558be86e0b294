/*
 * Shows a borderless, topmost progress window whose modal message loop runs on its own thread, so
 * the caller can keep working while it is shown. Each static factory builds the form on the
 * calling thread, sets it up as a splash screen, a marquee bar or a counted bar, then starts a
 * thread that calls ShowDialog and waits until OnLoad reports the form has loaded. The public
 * setters and Dispose use Invoke to move onto the dialog's thread and lock the form while touching
 * controls. Disposing the form closes it, which ends ShowDialog and lets that thread finish.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Threading;

namespace NormeNia.Dialog
{
    public sealed class CompAsyncTaskDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// The splash screen starts half transparent and gains 0.05 opacity per tick, so it reaches
        /// full opacity after about ten ticks of 50 ms, roughly half a second.
        /// </summary>
        private const double opacityInitial = 0.5;
        private const double opacityIncrease = 0.05;
        private const double opacityDecrease = 0.10;
        /// <summary>
        /// Used both as the fade timer interval and as the polling delay in StartDialog.
        /// </summary>
        private const int timerInterval = 50;

        /// <summary>
        /// Label and progress bar are anchored to the bottom, so the 50-pixel height keeps them
        /// visible and crops the logo area; the 150-pixel splash size leaves room for the logo.
        /// </summary>
        private static readonly System.Drawing.Size regularSize = new System.Drawing.Size(385, 50);
        private static readonly System.Drawing.Size splashScreenSize = new System.Drawing.Size(385, 150);

        /// <summary>
        /// Written by OnLoad on the dialog thread and polled by StartDialog on the creating thread.
        /// </summary>
        private bool started;

        private CompAsyncTaskDialog()
        {
            InitializeComponent();
            started = false;
            this.logPictureBox.Visible = false;
            this.ClientSize = regularSize;
        }

        private delegate void VoidDelegate();
        /// <summary>
        /// Before the form has a handle, InvokeRequired is false, so the new thread runs ShowDialog
        /// itself and becomes the owner of the handle and the message loop; ShowDialog blocks that
        /// thread until the form closes.
        /// </summary>
        private void Start()
        {
            if (InvokeRequired)
            {
                VoidDelegate vd = new VoidDelegate(Start);
                this.Invoke(vd);
            }
            else
            {
                this.ShowDialog();
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            lock (this)
            {
                started = true;
            }

            base.OnLoad(e);
        }

        /// <summary>
        /// Closing on the owning thread ends the ShowDialog call in Start, which ends the dialog
        /// thread.
        /// </summary>
        private void Finish()
        {
            if (InvokeRequired)
            {
                VoidDelegate vd = new VoidDelegate(Finish);
                this.Invoke(vd);
            }
            else
            {
                lock (this)
                {
                    this.Close();
                }
            }
        }

        private delegate void IntDelegate(int iValue);
        public void SetValue(int iValue)
        {
            if (InvokeRequired)
            {
                IntDelegate id = new IntDelegate(SetValue);
                this.Invoke(id, new object[] { iValue });
            }
            else
            {
                lock (this)
                {
                    // Values above Maximum are clamped: with Maximum 10, a call with 15 shows 10.
                    if (iValue > this.progressBar1.Maximum)
                    {
                        iValue = this.progressBar1.Maximum;
                    }

                    this.progressBar1.Value = iValue;
                }
            }
        }

        public void SetMaxium(int value)
        {
            if (InvokeRequired)
            {
                IntDelegate id = new IntDelegate(SetMaxium);
                this.Invoke(id, new object[] { value });
            }
            else
            {
                lock (this)
                {
                    this.progressBar1.Maximum = value;
                }
            }
        }

        /// <summary>
        /// Adds one to the bar; unlike SetValue it applies no clamp, so callers must keep the count
        /// within Maximum.
        /// </summary>
        public void IncreaseCurrent()
        {
            if (InvokeRequired)
            {
                VoidDelegate vd = new VoidDelegate(IncreaseCurrent);
                this.Invoke(vd);
            }
            else
            {
                lock (this)
                {
                    this.progressBar1.Value = this.progressBar1.Value + 1;
                }
            }
        }

        private delegate void StringDelegate(string iValue);
        public void SetMessage(string iMessage)
        {
            if (InvokeRequired)
            {
                StringDelegate sd = new StringDelegate(SetMessage);
                this.Invoke(sd, new object[] { iMessage });
            }
            else
            {
                lock (this)
                {
                    this.titleLable.Text = iMessage;
                }
            }
        }

        /// <summary>
        /// These properties write controls directly without Invoke, so the factories use them only
        /// before StartDialog hands the form to its own thread.
        /// </summary>
        private ProgressBarStyle Style
        {
            set { this.progressBar1.Style = value; }
            get { return this.progressBar1.Style; }
        }

        private int MinValue
        {
            set { this.progressBar1.Minimum = value; }
            get { return this.progressBar1.Minimum; }
        }

        private int MaxValue
        {
            set { this.progressBar1.Maximum = value; }
            get { return this.progressBar1.Maximum; }
        }

        private string Message
        {
            set { this.titleLable.Text = value; }
            get { return this.titleLable.Text; }
        }

        /// <summary>
        /// Polling until OnLoad has run means the factory returns only once the form has a handle,
        /// so later setter calls find InvokeRequired true and marshal correctly.
        /// </summary>
        private static void StartDialog(CompAsyncTaskDialog dialog)
        {
            Thread illusiaLoadingDialogThread = new Thread(new ThreadStart(dialog.Start));
            illusiaLoadingDialogThread.Start();

            while (!dialog.started) { Thread.Sleep(timerInterval); }
        }

        /// <summary>
        /// Turns the form into a splash screen: marquee bar, half opacity, logo shown, full
        /// 150-pixel height and a single-line border on the panel in place of the form border.
        /// </summary>
        private static void SetSplashScreenSettings(CompAsyncTaskDialog dialog)
        {
            dialog.Style = ProgressBarStyle.Marquee;
            dialog.Opacity = opacityInitial;
            dialog.logPictureBox.Visible = true;
            dialog.ClientSize = splashScreenSize;
            dialog.FormBorderStyle = FormBorderStyle.None;
            dialog.mainPanel.BorderStyle = BorderStyle.FixedSingle;
        }

        public static CompAsyncTaskDialog CreateSplashScreen(string iMessage)
        {
            CompAsyncTaskDialog returnValue = new CompAsyncTaskDialog();

            returnValue.Message = iMessage;
            SetSplashScreenSettings(returnValue);

            StartDialog(returnValue);
            // The fade-in timer starts only after the form is shown, raising opacity from 0.5
            // towards 1.0.
            returnValue.timer1.Interval = timerInterval;
            returnValue.timer1.Start();

            return returnValue;
        }

        public static CompAsyncTaskDialog CreateMarqueeProgressBar(string iMessage)
        {
            CompAsyncTaskDialog returnValue = new CompAsyncTaskDialog();

            returnValue.Message = iMessage;
            returnValue.Style = ProgressBarStyle.Marquee;

            StartDialog(returnValue);

            return returnValue;
        }

        /// <summary>
        /// The bar runs from 0 to iMaxNumber; with 20, twenty IncreaseCurrent calls fill it.
        /// </summary>
        public static CompAsyncTaskDialog CreateNumberProgressBar(string iMessage, int iMaxNumber)
        {
            CompAsyncTaskDialog returnValue = new CompAsyncTaskDialog();

            returnValue.Message = iMessage;
            returnValue.MinValue = 0;
            returnValue.MaxValue = iMaxNumber;
            returnValue.Style = ProgressBarStyle.Blocks;

            StartDialog(returnValue);

            return returnValue;
        }

        protected override void Dispose(bool disposing)
        {
            // Moves onto the dialog thread first, so Finish closes the form there before the
            // components and the form are disposed.
            if (InvokeRequired)
            {
                BoolDelegate bd = new BoolDelegate(Dispose);
                this.Invoke(bd, disposing);
            }
            else
            {
                this.Finish();
                if (disposing && (components != null))
                {
                    components.Dispose();
                }

                base.Dispose(disposing);
            }
        }

        #region designer part

        private delegate void BoolDelegate(bool iValue);
        private delegate void EventDelegate(object sender, EventArgs e);

        private System.ComponentModel.IContainer components;
        private Label titleLable;
        private ProgressBar progressBar1;
        private System.Windows.Forms.Timer timer1;
        private PictureBox logPictureBox;
        private Panel panel1;
        private Panel mainPanel;

        private void timer1_Tick(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                EventDelegate ed = new EventDelegate(timer1_Tick);
                this.Invoke(ed, new object[] { sender, e });
            }
            else
            {
                // Once opacity reaches 1.0 the timer is stopped, so ticks end after the fade
                // completes.
                if (this.Opacity >= 1.0f)
                {
                    this.timer1.Stop();
                    return;
                }

                this.Opacity += opacityIncrease;
            }
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompAsyncTaskDialog));
            this.titleLable = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.timer1 = new System.Windows.Forms.Timer();
            this.logPictureBox = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.mainPanel = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.logPictureBox)).BeginInit();
            this.panel1.SuspendLayout();
            this.mainPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // titleLable
            // 
            this.titleLable.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.titleLable.AutoSize = true;
            this.titleLable.Location = new System.Drawing.Point(3, 111);
            this.titleLable.Name = "titleLable";
            this.titleLable.Size = new System.Drawing.Size(170, 13);
            this.titleLable.TabIndex = 0;
            this.titleLable.Text = "Waiting to compelete async task...";
            // 
            // progressBar1
            // 
            this.progressBar1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.progressBar1.Location = new System.Drawing.Point(6, 127);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(343, 19);
            this.progressBar1.Step = 1;
            this.progressBar1.TabIndex = 1;
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // logPictureBox
            // 
            this.logPictureBox.BackColor = System.Drawing.Color.White;
            this.logPictureBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.logPictureBox.Image = global::NormeNia.Properties.Resources.CPT_RGB_LG;
            this.logPictureBox.Location = new System.Drawing.Point(0, 0);
            this.logPictureBox.Name = "logPictureBox";
            this.logPictureBox.Size = new System.Drawing.Size(361, 108);
            this.logPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.logPictureBox.TabIndex = 2;
            this.logPictureBox.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.titleLable);
            this.panel1.Controls.Add(this.progressBar1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(361, 151);
            this.panel1.TabIndex = 3;
            // 
            // mainPanel
            // 
            this.mainPanel.Controls.Add(this.logPictureBox);
            this.mainPanel.Controls.Add(this.panel1);
            this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainPanel.Location = new System.Drawing.Point(0, 0);
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.Size = new System.Drawing.Size(361, 151);
            this.mainPanel.TabIndex = 4;
            // 
            // CompAsyncTaskDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(361, 151);
            this.ControlBox = false;
            this.Controls.Add(this.mainPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "CompAsyncTaskDialog";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.logPictureBox)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.mainPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
