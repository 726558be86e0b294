/*
 * Wraps a progress reporter supplied by the caller as a scheduler-sourced command. Its Run does no
 * work and its GetResult always throws NotSupportedException, so callers must not ask it for a
 * result.
 */
using System;
using ReplayManagerRequestor.Common;

namespace ReplayManagerRequestor.RequestHandlers.Async
{
    class BackupSetScheduledProcess : IAsyncCommand
    {
        public BackupSetScheduledProcess(ServiceProgressReporter progress)
        {
            ProgressReport = progress;
        }

        public ServiceProgressReporter ProgressReport
        {
            get;
            private set;
        }

        public void Run()
        {
        }

        public string GetResult()
        {
            throw new NotSupportedException();
        }

        public CommandSource Source
        {
            get { return CommandSource.Scheduler; }
        }
    }
}
