using System;

namespace Galnoren.Common.Logging.NetCommonAdapter
{
    /// <summary>
    /// Adapter to Common Logging
    /// </summary>
    public partial class CommonLoggingAdapter : global::Common.Logging.ILog
    {
        /// <summary>
        /// Setup the logger on creation
        /// </summary>
        /// <param name="appName">Name of the APP</param>
        /// <param name="logFile">Log File location</param>
        /// <param name="debug">Debug Mode</param>
        public CommonLoggingAdapter(string appName, string logFile, bool debug)
        {
            // The logger is static, so each new adapter re-initialises the one shared logger and
            // the last settings passed in win for every caller.
            Galnoren.Common.Logging.Logger.InitializeLogger(appName, logFile, debug);
        }

        /// <summary>
        /// Debug Logging with exception
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="exception">exception</param>
        public void Debug(object message, Exception exception)
        {
            // Debug output goes through WriteLogDebug, and IsDebugEnabled reports DebugMode, so
            // callers that check it first skip the formatting when debug is off.
            Galnoren.Common.Logging.Logger.WriteLogDebug("{0} Exception: {1}", message, exception);
        }

        /// <summary>
        /// Debug Logging
        /// </summary>
        /// <param name="message"></param>
        public void Debug(object message)
        {
            Galnoren.Common.Logging.Logger.WriteLogDebug("{0}", message);
        }

        /// <summary>
        /// Error Logging with exception
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="exception">exception</param>
        public void Error(object message, Exception exception)
        {
            // Errors and warnings share WriteLog with Info, so the level is not carried into the
            // written line.
            Galnoren.Common.Logging.Logger.WriteLog("{0} Exception: {1}", message, exception);
        }

        /// <summary>
        /// Error Logging
        /// </summary>
        /// <param name="message"></param>
        public void Error(object message)
        {
            Galnoren.Common.Logging.Logger.WriteLog("{0}", message);
        }

        /// <summary>
        /// Fatal Logging with exception
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="exception">exception</param>
        public void Fatal(object message, Exception exception)
        {
            // Only Fatal goes to WriteEventError; the other levels stay on the log writers.
            Galnoren.Common.Logging.Logger.WriteEventError("{0} Exception: {1}", message, exception);
        }

        /// <summary>
        /// Fatal Logging
        /// </summary>
        /// <param name="message"></param>
        public void Fatal(object message)
        {
            Galnoren.Common.Logging.Logger.WriteEventError("{0}", message);
        }

        /// <summary>
        /// Info Logging with exception
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="exception">exception</param>
        public void Info(object message, Exception exception)
        {
            // Info writes through WriteLog, not WriteLogDebug, yet IsInfoEnabled follows
            // DebugMode, so a caller that checks the flag first drops Info when debug is off.
            Galnoren.Common.Logging.Logger.WriteLog("{0} Exception: {1}", message, exception);
        }

        /// <summary>
        /// Info Logging
        /// </summary>
        /// <param name="message"></param>
        public void Info(object message)
        {
            Galnoren.Common.Logging.Logger.WriteLog("{0}", message);
        }

        /// <summary>
        /// is Debug Enabled?
        /// </summary>
        public bool IsDebugEnabled
        {
            // Reads the mode set by InitializeLogger, so it follows whichever adapter was created
            // last.
            get { return Galnoren.Common.Logging.Logger.DebugMode;}
        }

        /// <summary>
        /// is Error Enabled?
        /// </summary>
        public bool IsErrorEnabled
        {
            // Error, Fatal and Warn always report enabled, independent of DebugMode.
            get { return true; }
        }

        /// <summary>
        /// is Fatal Enabled?
        /// </summary>
        public bool IsFatalEnabled
        {
            get { return true; }
        }

        /// <summary>
        /// is Info Enabled?
        /// </summary>
        public bool IsInfoEnabled
        {
            get { return Galnoren.Common.Logging.Logger.DebugMode; }
        }

        /// <summary>
        /// is Trace Enabled?
        /// </summary>
        public bool IsTraceEnabled
        {
            // Trace shares the debug writer and the debug flag, so Trace and Debug cannot be told
            // apart in the output.
            get { return Galnoren.Common.Logging.Logger.DebugMode; }
        }

        /// <summary>
        /// is Warn Eanbled?
        /// </summary>
        public bool IsWarnEnabled
        {
            get { return true; }
        }

        /// <summary>
        /// Trace Logging with exception
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="exception">exception</param>
        public void Trace(object message, Exception exception)
        {
            // The exception is formatted into the string by position, giving "<message> Exception:
            // <exception>".
            Galnoren.Common.Logging.Logger.WriteLogDebug("{0} Exception: {1}", message, exception);
        }

        /// <summary>
        /// Trace Logging
        /// </summary>
        /// <param name="message"></param>
        public void Trace(object message)
        {
            Galnoren.Common.Logging.Logger.WriteLogDebug("{0}", message);
        }

        /// <summary>
        /// Warn Logging with exception
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="exception">exception</param>
        public void Warn(object message, Exception exception)
        {
            Galnoren.Common.Logging.Logger.WriteLog("{0} Exception: {1}", message, exception);
        }

        /// <summary>
        /// Warn Logging
        /// </summary>
        /// <param name="message"></param>
        public void Warn(object message)
        {
            Galnoren.Common.Logging.Logger.WriteLog("{0}", message);
        }
    }
}
