/*
 * Base for progress-reporting operations that run on a local worker thread instead of a
 * server-side async process. The constructor creates the thread on RunProcess and BeginProcess
 * starts it. The subclass's RunProcess reports steps through UpdateSubtitle or
 * UpdateSubtitleAndIncrementCoutner, each of which raises OperationProgress. When the work is done
 * the subclass calls OnOperationEnd, which fetches GetResult and raises OperationEnd even if
 * fetching the result throws. State, SubTitle and CurrentStep are written on the worker thread, so
 * event handlers run on that thread as well.
 */
using System;
using System.Threading;
using Galnoren.Common.Logging;

namespace ReplayManagerExplorer.Common.Processes
{
    /// <summary>
    /// Some common tasks for a threaded process.
    /// </summary>
    public abstract class ProgressiveLocalProcessBase : IProgressiveOperation
    {
        #region Events
        /// <summary>
        /// Event performed when an asyncronious process progresses.
        /// </summary>
        public event EventHandler OperationProgress;

        /// <summary>
        /// Event performed when the process is completed.
        /// </summary>
        public event EventHandler<ProcessEndEventArgs> OperationEnd;
        #endregion

        #region Members
        /// <summary>
        /// The thread that runs the local process.
        /// </summary>
        protected readonly Thread process;
        #endregion

        #region Properties
        public OperationState State { get; protected set; }
        public String MainTitle { get; set; }
        public String SubTitle { get; set; }
        public String ServerHostName { get; protected set; }
        public int CurrentStep { get; protected set; }
        public int TotalSteps { get; protected set; }
        public DateTime? TimeCreated { get; protected set; }
        public DateTime? TimeComplete { get; protected set; }
        public bool IsBackground { get; set; }
        #endregion

        #region Protected methods
        /// <summary>
        /// Initializes the member variables for this class.
        /// </summary>
        protected ProgressiveLocalProcessBase()
        {
            process = new Thread(RunProcess);
            // As a background thread, an unfinished operation does not keep the application alive
            // on exit.
            process.IsBackground = true;
            SubTitle = "Initializing";
            CurrentStep = 0;
            TimeCreated = DateTime.Now;
            State = OperationState.NotStarted;
        }
        #endregion

        #region Virtual/abstract methods
        protected abstract void RunProcess();
        #endregion

        #region Public Methods
        public bool BeginProcess()
        {
            try
            {
                // A Thread can only be started once. A second BeginProcess throws
                // ThreadStateException, which is logged and returned as false.
                process.Start();
                return true;
            }
            catch (Exception e)
            {
                Logger.WriteLog("Exception starting thread: {0}", e);
                return false;
            }
        }

        /// <summary>
        /// Nothing needed in this function for local processes...
        /// </summary>
        public void FinishProcess()
        {

        }
        #endregion

        public abstract string GetResult();

        public abstract bool WaitForCompletion();

        protected void OnOperationProgress()
        {
            // The delegate is copied to a local first so that a subscriber detaching between the
            // null check and the call cannot cause a null invocation.
            EventHandler handler = OperationProgress;
            if (handler != null)
                handler(this, new EventArgs());
        }

        /// <summary>
        /// Raises the complete event with the passed in results string.
        /// </summary>
        /// <param name="result"></param>
        protected void OnOperationEnd(string result)
        {
            EventHandler<ProcessEndEventArgs> end = OperationEnd;
            if (end != null)
                end(this, new ProcessEndEventArgs(result));
        }

        protected void OnOperationEnd()
        {
            // Starts empty so the end event still fires, with an empty string, when GetResult
            // throws.
            String result = "";
            try
            {
                result = GetResult();
            }
            catch (Exception e)
            {
                Logger.WriteLog("Exception caught getting result: ex: {0}", e);
            }
            finally
            {
                // Raised in finally, so OperationEnd fires on every path and listeners waiting for
                // the end are always notified.
                OnOperationEnd(result);
            }
        }

        protected void UpdateSubtitleAndIncrementCoutner(string msg)
        {
            SubTitle = msg;
            // Each call advances one step. For example, starting from CurrentStep 0, four calls
            // bring it to 4, matching a TotalSteps of 4.
            CurrentStep = CurrentStep + 1;
            OnOperationProgress();
        }

        protected void UpdateSubtitle(string msg)
        {
            SubTitle = msg;
            OnOperationProgress();
        }
    }
}
