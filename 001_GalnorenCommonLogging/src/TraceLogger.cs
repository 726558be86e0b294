/*
 * Routes Trace output into the log file through Logger.WriteLogDebug, so it is recorded only while
 * DebugMode is true.
 */
using System.Diagnostics;

namespace Galnoren.Common.Logging
{
    public class TraceLogger : TraceListener
    {
        public override void Write(string message)
        {
            // With no args, WriteLog skips string.Format, so braces in trace text are written
            // literally.
            Logger.WriteLogDebug(message);
        }

        public override void WriteLine(string message)
        {
            Logger.WriteLogDebug(message);
        }
    }
}
