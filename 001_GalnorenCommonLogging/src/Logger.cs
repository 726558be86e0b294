using System;
using System.Diagnostics;
using System.Reflection;
using System.Text;

namespace Galnoren.Common.Logging
{
    /// <summary>
    /// Static facade over one LogWriter. InitializeLogger must run before any WriteLog call,
    /// because WriteLog, FlushLog and LogFileLocation all use logWriter without a null check.
    /// </summary>
    public class Logger
    {
        /// <summary>
        /// Log writer object.
        /// </summary>
        private static LogWriter logWriter;

        /// <summary>
        /// Initializes the logger with a certain file path
        /// </summary>
        /// <param name="appName">The application name used as the event source.</param>
        /// <param name="fileLocation">The filepath of the log file.</param>
        /// <param name="enableDebug">If true, debug messages will be written.</param>
        public static void InitializeLogger(string appName, string fileLocation, bool enableDebug)
        {
            // Set the debug flag.
            DebugMode = enableDebug;
            // The event source name for every EventLog.WriteEntry call. If it is left empty, the
            // write throws and the message reaches only the file log.
            eventProvider = appName;

            string location = fileLocation;
            if (string.IsNullOrEmpty(location))
            {
                // With no path given, the file is named after appName in a fixed folder. For
                // example, "Svc" becomes C:\Work\Temp\Svc.log.
                location = string.Format(@"C:\Work\Temp\{0}.log", appName);
            }

            //  Get an instance of the log writer.
            logWriter = LogWriter.GetLogWriterInstance(location);

            // The whole startup banner is best effort. GetEntryAssembly can return null when
            // hosted from unmanaged code, so any failure here is swallowed and initialization
            // still completes.
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("=========================== StartUP =========================== ");
                sb.Append("Server Name: ");
                sb.AppendLine(Environment.MachineName);
                sb.Append("Server OS Version: ");
                sb.AppendLine(Environment.OSVersion.ToString());
                sb.Append("Entry Assembly Name: ");
                sb.AppendLine(Assembly.GetEntryAssembly().GetName().Name);
                sb.Append("Entry Assembly Version: ");
                sb.AppendLine(Assembly.GetEntryAssembly().GetName().Version.ToString());
                sb.Append("Calling Assembly Name: ");
                // GetCallingAssembly is evaluated inside InitializeLogger, so it names the
                // assembly that called InitializeLogger.
                sb.AppendLine(Assembly.GetCallingAssembly().GetName().Name);
                sb.Append("Calling Assembly Version: ");
                sb.AppendLine(Assembly.GetCallingAssembly().GetName().Version.ToString());

                // The banner goes to the event log and, through WriteEventLog, to the file log as
                // well.
                WriteEventLog(EventLogEntryType.Information, sb.ToString());
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gets or sets the log file location.
        /// </summary>
        /// <value>The log file location.</value>
        public static string LogFileLocation
        {
            get { return logWriter.LogFileLocation; }
            set { logWriter.LogFileLocation = value; }
        }

        /// <summary>
        /// Stays empty until InitializeLogger or the EventProvider setter assigns a name.
        /// </summary>
        private static string eventProvider = string.Empty;

        /// <summary>
        /// Gets or sets the event provider.
        /// </summary>
        /// <value>The event provider.</value>
        public static string EventProvider
        {
            get { return eventProvider; }
            set { eventProvider = value; }
        }

        /// <summary>
        /// Debug output is on by default until InitializeLogger sets it.
        /// </summary>
        private static bool debug = true;

        public static bool DebugMode
        {
            get { return debug; }
            set { debug = value; }
        }

        /// <summary>
        /// Writes a message to the event log.
        /// </summary>
        /// <param name="logEntry"></param>
        /// <param name="args"></param>
        public static void WriteEvent(string logEntry, params object[] args)
        {
            WriteEventLog(EventLogEntryType.Information, logEntry, args);
        }

        /// <summary>
        /// Writes a warning message to the event log.
        /// </summary>
        /// <param name="logEntry"></param>
        /// <param name="args"></param>
        public static void WriteEventWarning(string logEntry, params object[] args)
        {
            WriteEventLog(EventLogEntryType.Warning, logEntry, args);
        }

        /// <summary>
        /// Writes an error message to the event log.
        /// </summary>
        /// <param name="logEntry"></param>
        /// <param name="args"></param>
        public static void WriteEventError(string logEntry, params object[] args)
        {
            WriteEventLog(EventLogEntryType.Error, logEntry, args);
        }

        /// <summary>
        /// Writes an event log message.
        /// </summary>
        /// <param name="eventType"></param>
        /// <param name="logEntry"></param>
        /// <param name="args"></param>
        private static void WriteEventLog(EventLogEntryType eventType, string logEntry, params object[] args)
        {
            try
            {
                string entry = logEntry;
                // With no args the entry is passed through unformatted, so braces in a plain
                // message do not throw a FormatException.
                if (args != null && args.Length > 0)
                    entry = string.Format(logEntry, args);

                EventLog.WriteEntry(eventProvider, entry, eventType);
            }
            catch (Exception ex)
            {
                // A failed event log write is recorded in the file log. The original message is
                // still written to the file below.
                WriteLog("Error writing event message: {0}", ex);
            }

            // Every event log message is also copied to the file log, whether or not the event log
            // write succeeded.
            WriteLog(logEntry, args);
        }

        /// <summary>
        /// Writes a log message.
        /// </summary>
        /// <param name="logEntry">The message to write.</param>
        /// <param name="args">Arguments for the message.</param>
        public static void WriteLog(string logEntry, params object[] args)
        {
            try
            {
                // Skip this frame, then walk outward to the first frame outside the logging code.
                // It is used as the caller label.
                StackTrace sTrace = new StackTrace(1);
                string methodName = "";
                if (sTrace != null)
                {
                    foreach (StackFrame sf in sTrace.GetFrames())
                    {
                        if (sf != null)
                        {
                            MethodBase mb = sf.GetMethod();
                            if (mb != null &&
                                mb.Name != null &&
                                mb.DeclaringType != null &&
                                mb.DeclaringType.Name != null &&
                                mb.Name.IndexOf("Log") == -1 &&
                                mb.DeclaringType.Name != "Logger")
                            {
                                methodName = string.Format("{0}::{1}", mb.DeclaringType.Name, mb.Name);
                                break;
                            }
                        }
                    }
                }

                // Same rule as WriteEventLog: format only when arguments are supplied.
                if (args == null || args.Length == 0)
                {
                    logWriter.WriteLogString(logEntry, methodName);
                }
                else
                {
                    string entry = string.Format(logEntry, args);
                    logWriter.WriteLogString(entry, methodName);
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(string.Format("Error logging message: {0}", e));
            }
        }

        /// <summary>
        /// Writes a log message if DubugMode is enabled.
        /// </summary>
        /// <param name="logEntry">The message to write.</param>
        /// <param name="args">Arguments for the message.</param>
        public static void WriteLogDebug(string logEntry, params object[] args)
        {
            // The flag is read on every call, so toggling DebugMode takes effect immediately.
            if (debug)
                WriteLog(logEntry, args);
        }

        /// <summary>
        /// Flushes the log to disk.
        /// </summary>
        public static void FlushLog()
        {
            // Writes the queued messages now instead of waiting for the background thread.
            logWriter.WriteMessages();
        }
    }
}
