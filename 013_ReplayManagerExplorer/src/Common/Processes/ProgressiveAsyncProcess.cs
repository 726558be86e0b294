/*
 * Wraps an AsyncProcess that was already started elsewhere so it can be tracked like the other
 * progressive processes. The constructor stores it and raises an update at once, which leaves
 * BeginProcess nothing to start and FinishProcess nothing to end.
 */
using ReplayManagerAPI;
using ReplayManagerAPI.Extension;

namespace ReplayManagerExplorer.Common.Processes
{
    public class ProgressiveAsyncProcess : BaseProgressiveAsyncProcess
    {
        public ProgressiveAsyncProcess(string server, AsyncProcess asyncProcess, string title)
            : base(server, title)
        {
            Process = asyncProcess;
            NotifyAsyncUpdate();
        }

        public override bool BeginProcess()
        {
            return true;
        }

        public override void FinishProcess(bool success)
        {
            
        }

        protected override string ProcessAsyncResult(string asyncResult)
        {
            return FilterAsyncSuccessResult(asyncResult);
        }
    }
}
