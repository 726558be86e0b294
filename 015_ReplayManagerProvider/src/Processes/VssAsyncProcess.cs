/*
 * Implements IVssAsync for work run on a worker thread. Subclasses start workerThread and record
 * failure in OperationFailed and a result code in processHResult. The caller uses Wait, Cancel and
 * QueryStatus to block on, stop or query that work.
 */
using System;
using System.Linq;
using Galnoren.Common.Logging;
using MsStorLib.VSS.Interfaces;
using System.Runtime.InteropServices;
using System.Threading;

namespace ReplayManagerProvider.Processes
{
    /// <summary>
    /// COM Interface for asynchronous operations.
    /// </summary>
    [ComVisible(false)]
    public class VssAsyncProcess : IVssAsync
    {
        protected AutoResetEvent are = new AutoResetEvent(false);
        protected Thread workerThread;

        private bool cancelOperation;
        /// <summary>
        /// Guards operationFailed, which several worker threads may set concurrently.
        /// </summary>
        private object opLock = new object();
        private bool operationFailed;
        protected uint processHResult;

        #region Properties
        public bool CancelOperation
        {
            get { return cancelOperation; }
            set { cancelOperation = value; }
        }

        /// <summary>
        /// Encapsulates the resource for interlocked operation.
        /// </summary>
        public bool OperationFailed
        {
            get
            {
                bool val;
                lock (opLock)
                {
                    val = operationFailed;
                }
                return val;
            }

            set
            {
                lock (opLock)
                {
                    operationFailed = value;
                }
            }
        }
        #endregion

        /// <summary>
        /// Subclasses override this as their thread body; the base version only logs.
        /// </summary>
        protected virtual void RunProcess(object startInfo)
        {
            Logger.WriteLog("Default run process called");
        }

        #region interface methods
        /// <summary>
        /// Sets the cancel flag, then joins a live worker and returns 0. With no worker, or one
        /// that has finished, it returns a fixed non-zero code instead.
        /// </summary>
        public UInt32 Cancel()
        {
            Logger.WriteLogDebug("Method called");
            this.cancelOperation = true;
            if (workerThread != null && workerThread.IsAlive)
            {
                workerThread.Join();
            }
            else
            {
                return (uint)0x0004230A;
            }
            return (uint)0;
        }

        /// <summary>
        /// Joins a live worker, then returns E_FAIL if the run failed or was cancelled and 0
        /// otherwise.
        /// </summary>
        public UInt32 Wait(Int32 dwMilliseconds)
        {
            if (workerThread != null && workerThread.IsAlive)
            {
                Logger.WriteLogDebug("Waiting for async process to complete");
                workerThread.Join();
            }

            if (operationFailed || cancelOperation)
            {
                Logger.WriteLog("Async process failed ({0}) or was cancelled ({1})", operationFailed, cancelOperation);
                return (uint)0x80004005;
            }

            return 0;
        }

        /// <summary>
        /// The method always returns 0, and the outcome goes into pHrResult. That is a fixed code
        /// once cancelled; otherwise it is processHResult, which may still hold the subclass's
        /// in-progress value.
        /// </summary>
        public UInt32 QueryStatus(out UInt32 pHrResult, ref Int32 pReserved)
        {
            if (cancelOperation)
                pHrResult = 0x0004230B;
            else
                pHrResult = processHResult;
            return 0;
        }
        #endregion
    }
}
