/*
 * Windows service host that creates the DatabaseVerification listener on start and shuts it down
 * on stop, with logging initialized in the constructor before either runs.
 */
using System.ServiceProcess;

using Galnoren.Common.Logging;

namespace ReplayManagerVerifyService
{
    public class ReplayManagerVerify : ServiceBase
    {
        DatabaseVerification verifyObject;

        private System.ComponentModel.IContainer components = null;

        public ReplayManagerVerify()
        {
            InitializeComponent();
            Logger.InitializeLogger("Galnoren Replay Manager", @"C:\Work\Temp\ReplayManagerVerification.log", true);
        }

        protected override void OnStart(string[] args)
        {
            try
            {
                verifyObject = new DatabaseVerification();
            }
            catch (System.Exception exp)
            {
                Logger.WriteLogDebug(exp.ToString());
                Logger.FlushLog();
                // If construction throws, the log is flushed first, then the service reports exit
                // code 1 and stops itself.
                this.ExitCode = 1;
                this.Stop();
            }

        }

        protected override void OnStop()
        {
            // OnStart may have left verifyObject unset after an exception, so shutdown is skipped
            // in that case.
            if (verifyObject != null)
            {
                verifyObject.ShutdownListener();
                verifyObject = null;
            }
            Logger.WriteLogDebug("Verification service stopped");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.ServiceName = "Galnoren Replay Verification Service";
        }
    }
}
