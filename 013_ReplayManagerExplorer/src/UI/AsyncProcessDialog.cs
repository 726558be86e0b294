/*
 * Shows a dialog that tracks an IProgressiveOperation and mirrors its titles, step count and state
 * on a step bar or a marquee bar. The constructor subscribes to the operation's progress and end
 * events, Load starts a minimum-display timer and then calls BeginProcess, and progress events
 * refresh the UI on the form's thread. When the operation ends, the handler waits until the timer
 * has run or the interval has passed, then shows the outcome and either closes the form or swaps
 * in the Close button. ClearProcessEvents detaches the handlers and drops the operation, and
 * close, dispose and form-closing events all call it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

using Galnoren.Common.Logging;

using ReplayManagerExplorer.Common.Processes;

using NormeNia.CompControls;

namespace ReplayManagerExplorer.UI
{
    public partial class AsyncProcessDialog : DevExpress.XtraEditors.XtraForm, IDisposable
    {
        /// <summary>
        /// Chooses the DialogResult in CloseForm: OK while true, Abort otherwise.
        /// </summary>
        private bool status = true;
        /// <summary>
        /// Created in Load only when delayCloseInterval is positive; its Elapsed handler signals
        /// delayCloseEvent.
        /// </summary>
        private System.Timers.Timer delayCloseTimer = null;
        /// <summary>
        /// Minimum time in milliseconds that a completed operation stays on screen; also the upper
        /// bound of the wait in process_OperationEnd.
        /// </summary>
        private readonly int delayCloseInterval;
        /// <summary>
        /// Starts signalled, so when no timer is started (interval zero or less) the end handler
        /// does not wait; Load resets it before starting the timer.
        /// </summary>
        private ManualResetEvent delayCloseEvent = new ManualResetEvent(true);
        /// <summary>
        /// Set to null by ClearProcessEvents, after which UpdateProgress logs and returns without
        /// touching the UI.
        /// </summary>
        private IProgressiveOperation process = null;

        /// <summary>
        /// Uses the default delay of 3000 ms.
        /// </summary>
        public AsyncProcessDialog(IProgressiveOperation progressiveProcess)
            : this(progressiveProcess, false)
        {
        }

        /// <summary>
        /// The Hide button is made visible whatever allowHiding is; delayClose is in milliseconds,
        /// and zero or less disables the minimum display time.
        /// </summary>
        public AsyncProcessDialog(IProgressiveOperation progressiveProcess, bool allowHiding, int delayClose = 3000)
            : this()
        {
            // Event handlers are attached before the form is shown, so progress raised before Load
            // still reaches UpdateProgress, which runs on the calling thread while no window
            // handle exists.
            this.process = progressiveProcess;
            this.process.OperationProgress += new EventHandler(process_OperationProgress);
            this.process.OperationEnd += new EventHandler<ProcessEndEventArgs>(process_OperationEnd);

            this.delayCloseInterval = delayClose;

            this.btnBackground.Visible = true;

            // Fills titles and the bar from the operation's current state before the first paint.
            UpdateProgress();
        }

        protected AsyncProcessDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hides Form.Dispose; because the class lists IDisposable again, calls through that
        /// interface, as in a using block, also reach this method before base.Dispose runs
        /// Dispose(true).
        /// </summary>
        public new void Dispose()
        {
            this.ClearProcessEvents();

            try
            {
                if (this.delayCloseTimer != null)
                {
                    this.delayCloseTimer.Stop();
                    this.delayCloseTimer.Close();
                    this.delayCloseTimer = null;
                }
            }
            catch 
            {
            }

            try
            {
                if (this.delayCloseEvent != null)
                {
                    this.delayCloseEvent.Close();
                    this.delayCloseEvent = null;
                }
            }
            catch
            {
            }

            base.Dispose();
        }

        /// <summary>
        /// Starts the display timer before BeginProcess, so a fast operation that ends at once
        /// still waits on the reset event.
        /// </summary>
        private void AsyncProcessDialog_Load(object sender, EventArgs e)
        {
            CenterWindow();

            if (this.delayCloseInterval > 0)
            {
                // Drops a timer left from an earlier Load so only one timer can signal the event.
                if (this.delayCloseTimer != null)
                {
                    try
                    {
                        this.delayCloseTimer.Stop();
                        this.delayCloseTimer.Close();
                        this.delayCloseTimer = null;
                    }
                    catch (Exception ex)
                    {
                        Logger.WriteLog("Error clearing existing timer: {0}", ex);
                    }
                }

                this.delayCloseTimer = new System.Timers.Timer();
                this.delayCloseTimer.Interval = this.delayCloseInterval;
                this.delayCloseTimer.Elapsed += new System.Timers.ElapsedEventHandler(delayCloseTimer_Elapsed);

                this.delayCloseEvent.Reset();
                this.delayCloseTimer.Start();
            }

            // A false return leaves the dialog open; the Hide button stays usable so the user can
            // dismiss it, and a default subtitle is supplied only when the operation gave none.
            if (!this.process.BeginProcess())
            {
                Logger.WriteLog("Process failed to begin. Process: \"{0}\" --- \"{1}\"", this.process.MainTitle, this.process.SubTitle);
                this.btnBackground.Visible = true;
                if (String.IsNullOrEmpty(this.process.SubTitle))
                    this.process.SubTitle = "The process failed to start.";

                UpdateProgress();
            }
        }

        private void AsyncProcessDialog_Shown(object sender, EventArgs e)
        {
            this.Refresh();
        }

        /// <summary>
        /// Centres on the first form in Application.OpenForms rather than on the owner; for example
        /// a 800x600 parent at (100,100) and a 453x117 dialog give (273,341).
        /// </summary>
        private void CenterWindow()
        {
            Form parentForm = Application.OpenForms[0];

            this.Location = new Point(parentForm.Location.X + ((parentForm.Width - this.Width) / 2), parentForm.Location.Y + ((parentForm.Height - this.Height) / 2));
        }

        /// <summary>
        /// Runs on a thread-pool thread because the System.Timers.Timer has no SynchronizingObject;
        /// it only disposes the timer and releases any waiter in process_OperationEnd.
        /// </summary>
        private void delayCloseTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                if (this.delayCloseTimer != null)
                {
                    this.delayCloseTimer.Stop();
                    this.delayCloseTimer.Close();
                    this.delayCloseTimer = null;
                }

                this.delayCloseEvent.Set();
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Exception in timer event: {0}", ex);
            }
        }

        /// <summary>
        /// Marshals to the UI thread so the end handler can fill the bar from any thread.
        /// </summary>
        private void SetProgressBarCompleted()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => SetProgressBarCompleted()));
                return;
            }

            this.progressBar.Position = this.progressBar.Properties.Maximum;
        }

        /// <summary>
        /// The wait comes before the Invoke check, so it blocks the thread that raised the event.
        /// The marshalled call then runs this method again from the top; once the timer has set the
        /// event, that second wait returns at once.
        /// </summary>
        private void process_OperationEnd(object sender, ProcessEndEventArgs e)
        {
            SetProgressBarCompleted();

            if (this.process != null && this.process.State == OperationState.Completed)
                this.delayCloseEvent.WaitOne(this.delayCloseInterval); //Wait for the minimum time the progress bar to show completion...

            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => process_OperationEnd(sender, e)));
                return;
            }

            try
            {
                if (e == null)
                    Logger.WriteLog("Process ended event: Null event args returned.");
                else
                    Logger.WriteLog("Process ended event: Result: {0}, Result Obj: {1}", e.Result, (e.ResultData == null ? "null" : e.ResultData.ToString()));

                this.UpdateProgressBarOnCompleteOrFailure();

                if (this.process != null)
                {
                    // An empty result from the event args falls back to the operation's GetResult.
                    string result = e.Result;
                    if (String.IsNullOrEmpty(result))
                        result = this.process.GetResult();

                    switch (this.process.State)
                    {
                        case OperationState.Invalid:
                        case OperationState.NotStarted:
                        case OperationState.Running:
                        default:
                            Logger.WriteLog("Invalid state for process at end. State = {0}, Process type = {1}", this.process.State.ToString(), this.process.GetType());
                            break;

                        // The format argument in the first branch has no placeholder, so only the
                        // fixed text is shown.
                        case OperationState.Completed:
                            if (String.IsNullOrWhiteSpace(result))
                                this.lblSubTitle.Text = String.Format("Operation completed successfully.", result);
                            else
                                this.lblSubTitle.Text = String.Format("Operation completed successfully.\r\nResult: {0}", result);

                            // Unchecked, the dialog stays open and the code below replaces the
                            // checkbox and Hide button with Close.
                            if (this.chkCloseAutomatically.Checked)
                                CloseForm();

                            break;

                        case OperationState.Failed:
                            if (String.IsNullOrEmpty(result))
                                this.lblSubTitle.Text = ("Status: Failed (no reason returned).  Please see the server logs for more information.");
                            else
                            this.lblSubTitle.Text = String.Format("Operation failed.\r\nResult: {0}", result);
                            
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Exception caught: {0}", ex);
            }

            // Runs for every outcome, including an invalid end state or a caught exception, so the
            // user always ends up with a Close button.
            this.chkCloseAutomatically.Visible = false;

            this.btnBackground.Visible = false;
            this.btnClose.Visible = true;
        }

        private void process_OperationProgress(object sender, EventArgs e)
        {
            UpdateProgress();
        }

        /// <summary>
        /// Safe to call more than once; after the first call process is null and nothing happens.
        /// </summary>
        private void ClearProcessEvents()
        {
            if (this.process != null)
            {
                try
                {
                    this.process.OperationProgress -= this.process_OperationProgress;
                    this.process.OperationEnd -= this.process_OperationEnd;
                }
                catch 
                {
                }
                finally
                {
                    this.process = null;
                }
            }
        }

        private void UpdateProgress()
        {
            if (this.process == null)
            {
                Logger.WriteLog("Process is null");
                return;
            }

            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new Action(() => UpdateProgress()));
                    return;
                }

                // Logs only when a step or title differs from what is shown, to keep repeated
                // progress events out of the log.
                if (this.progressBar.Position != this.process.CurrentStep || this.lblSubTitle.Text != this.process.SubTitle || this.Text != this.process.MainTitle || this.lblMainTitle.Text != this.process.MainTitle)
                {
                    Logger.WriteLog("Updating progress... Step {0}/{1}.  Main title=\"{2}\", sub title=\"{3}\"", this.process.CurrentStep, this.process.TotalSteps, this.process.MainTitle, this.process.SubTitle);
                }

                switch (this.process.State)
                {
                    case OperationState.Completed:
                    case OperationState.Failed:
                        UpdateProgressBarOnCompleteOrFailure();
                        break;

                    default:
                        // Zero or negative TotalSteps means the operation cannot count its steps,
                        // so the indeterminate marquee bar is shown instead.
                        if (this.process.TotalSteps <= 0)
                        {
                            this.progressBar.Visible = false;
                            this.marqueeProgressBarControl1.Visible = true;
                        }
                        else
                        {
                            // Computed before the new values are assigned, so it records whether
                            // this update changes the bar's look.
                            bool resetDesign = (this.progressBar.Position != this.process.CurrentStep) || (!this.progressBar.Visible) || (this.progressBar.Properties.Maximum != (this.process.TotalSteps + 1));

                            this.progressBar.Visible = true;
                            this.marqueeProgressBarControl1.Visible = false;

                            // The extra slot keeps the bar short of full while running; with 2
                            // steps, Maximum is 3 and step 2 fills two thirds, and only the
                            // completion handler moves it to 3.
                            this.progressBar.Properties.Maximum = this.process.TotalSteps + 1; //3 if total steps is 2...
                            this.progressBar.Position = this.process.CurrentStep;

                            if (resetDesign)
                            {
                                // Switching AutoHeight off and on forces the control to recompute
                                // its size before the refresh.
                                this.progressBar.Properties.AutoHeight = false;
                                this.progressBar.Properties.AutoHeight = true;
                                this.progressBar.Refresh();
                            }
                        }
                        break;
                }
                

                this.lblSubTitle.Text = this.process.SubTitle;
                this.Text = this.process.MainTitle;
                this.lblMainTitle.Text = this.process.MainTitle;

                this.progressBar.Update();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Leaves the step bar full and visible for both success and failure, even if the marquee
        /// bar was showing.
        /// </summary>
        private void UpdateProgressBarOnCompleteOrFailure()
        {
            this.progressBar.Position = this.progressBar.Properties.Maximum; //Ensure bar "completes..."
            this.progressBar.Visible = true;
            this.marqueeProgressBarControl1.Visible = false;
        }

        /// <summary>
        /// Marshals itself, detaches the operation and stops the timer before closing, so no later
        /// progress or timer event updates a closing form.
        /// </summary>
        private void CloseForm()
        {
            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new Action(() => CloseForm()));
                    return;
                }

                ClearProcessEvents();

                try
                {
                    if (this.delayCloseTimer != null)
                    {
                        this.delayCloseTimer.Stop();
                        this.delayCloseTimer.Close();
                        this.delayCloseTimer = null;
                    }
                }
                catch
                {
                }

                Logger.WriteLog("Closing progress dialog.");

                this.DialogResult = (status ? System.Windows.Forms.DialogResult.OK : System.Windows.Forms.DialogResult.Abort);

                this.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Detaches before and after closing so no operation event reaches the form once it starts
        /// closing, whichever path closed it.
        /// </summary>
        private void AsyncProcessDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            ClearProcessEvents();
        }

        private void AsyncProcessDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            ClearProcessEvents();
        }

        /// <summary>
        /// Closes the dialog but not the operation, which keeps running without this dialog after
        /// it has been detached.
        /// </summary>
        private void btnBackground_Click(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => btnBackground_Click(sender, e)));
                return;
            }

            CloseForm();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            CloseForm();
        }

        /// <summary>
        /// Keeps Close and Hide mutually exclusive: showing Close hides Hide, and hiding Close
        /// shows Hide again.
        /// </summary>
        private void btnClose_VisibleChanged(object sender, EventArgs e)
        {
            if (this.btnBackground.InvokeRequired)
            {
                this.btnBackground.Invoke(new Action(() => btnClose_VisibleChanged(sender, e)));
                return;
            }

            if (this.btnClose.Visible) this.btnBackground.Visible = false;
            if (!this.btnClose.Visible) this.btnBackground.Visible = true;
        }
    }
}
