using System;

namespace ReplayManagerExplorer.Common.Processes
{
    /// <summary>
    /// Carries the end result of a process to OperationEnd handlers.
    /// </summary>
    public class ProcessEndEventArgs : System.EventArgs
    {
        public String Result { get; protected set; }

        /// <summary>
        /// Data in addition to the result string.
        /// Specifically used in the validation methods... typically this will be an ordered list of the results
        /// that correlate to the actual other parameters.
        /// </summary>
        public object ResultData { get; protected set; }

        /// <summary>
        /// Used when a process has only a result string and no extra data.
        /// </summary>
        public ProcessEndEventArgs(String result) :
            this(result, null)
        {
        }

        public ProcessEndEventArgs(String result, object data)
        {
            Result = result;
            ResultData = data;
        }
    }
}
