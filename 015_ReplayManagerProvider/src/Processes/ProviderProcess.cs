/*
 * Base for the snapshot steps that report back through shared state. A subclass runs RunProcess,
 * fills failed and errorMessage, then sets the event exposed as WaitHandle so a waiting caller can
 * read Failed and ErrorMessage.
 */
using System.Threading;

namespace ReplayManagerProvider.Processes
{
    public abstract class ProviderProcess
    {
        protected AutoResetEvent are;
        protected string errorMessage;
        protected bool failed;

        public ProviderProcess()
        {
            this.are = new AutoResetEvent(false);
            this.errorMessage = string.Empty;
            this.failed = false;
        }

        public abstract void RunProcess(object state);

        public AutoResetEvent WaitHandle
        {
            get { return are; }
        }

        public bool Failed
        {
            get { return failed; }
        }

        public string ErrorMessage
        {
            get { return errorMessage; }
        }
    }
}
