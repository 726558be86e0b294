using System;
using Galnoren.Common.Logging;

namespace ReplayManagerRequestor.Process
{
    /// <summary>
    /// A unit of work an extension runs around a VSS request (for example mounting or dismounting
    /// an application store). RunProcess runs it and records the outcome in Status.
    /// </summary>
    public abstract class VssRequestProcess
    {
        /// <summary>
        /// Outcome of the last run; false until a run succeeds.
        /// </summary>
        public bool Status { get; protected set; }

        /// <summary>
        /// Does the work; true on success.
        /// </summary>
        protected abstract bool RunVSSRequestorProcess();

        public void RunProcess()
        {
            try
            {
                Status = RunVSSRequestorProcess();
            }
            catch (Exception ex)
            {
                Logger.WriteLog("{0} failed: {1}", GetType().Name, ex);
                Status = false;
            }
        }
    }
}
