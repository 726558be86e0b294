/*
 * Wraps an asynchronous command for the task queue, together with a flag fixed at construction
 * that defaults to true.
 */
using ReplayManagerRequestor.RequestHandlers.Async;

namespace ReplayManagerRequestor.Jobs
{
    public class TaskInfo
    {
        public TaskInfo(IAsyncCommand cmd, bool performCheck = true)
        {
            this.Command = cmd;
            this.PerformItemCheck = performCheck;
        }

        public IAsyncCommand Command { get; private set; }
        public bool PerformItemCheck { get; private set; }
    }
}
