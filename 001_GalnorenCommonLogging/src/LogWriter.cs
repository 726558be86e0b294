using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Galnoren.Common.Logging
{
    /// <summary>
    /// Handles writing logging messages to a file.  Instances are kept per file, and
    /// log messages are written to a queue and regularly written to the log file.
    /// </summary>
    internal class LogWriter
    {
        private object lockObject = new Object();
        /// <summary>
        /// Shared by all instances. Each new LogWriter starts another thread and overwrites this
        /// reference.
        /// </summary>
        private static Thread processingThread;

        private string logFile = string.Empty;

        /// <summary>
        /// Private dictionary to hold distinct log file writer classes.
        /// </summary>
        private static Dictionary<string, LogWriter> logs = new Dictionary<string, LogWriter>();


        /// <summary>
        /// Each writer has its own queue, so a flush writes only that writer's messages into its
        /// own file.
        /// </summary>
        private List<string> messageQueue = new List<string>();


        private LogWriter(string logFile)
        {
            this.logFile = logFile;
            processingThread = new Thread(ProcessQueue);
            processingThread.IsBackground = true;
            processingThread.Start();

            // Registered once per instance, but the handler flushes every writer, so one flush at
            // exit covers all of them.
            AppDomain.CurrentDomain.ProcessExit += CurrentDomain_ProcessExit;
        }

        /// <summary>
        /// Gets an instance of a LogWriter.
        /// </summary>
        /// <param name="fileName">The file that is used to write the log.</param>
        /// <returns>A LogWriter.</returns>
        public static LogWriter GetLogWriterInstance(string fileName)
        {
            // The same path always returns the same writer, so only one thread and one exit
            // handler are created per file name.
            lock (logs)
            {
                if (logs.ContainsKey(fileName))
                {
                    return logs[fileName];
                }
                else
                {
                    logs[fileName] = new LogWriter(fileName);
                    return logs[fileName];
                }
            }
        }

        public string LogFileLocation
        {
            get { return logFile; }
            // Changing the path moves later flushes to the new file. The dictionary key stays the
            // old name.
            set { logFile = value; }
        }

        private static void CurrentDomain_ProcessExit(object sender, EventArgs e)
        {
            lock (logs)
            {
                foreach (var log in logs.Values)
                {
                    if (log != null)
                        log.WriteMessages();
                }
            }
        }

        /// <summary>
        /// Adds a message to the log queue to be processed.
        /// </summary>
        /// <param name="logEntry"></param>
        /// <param name="methodName"></param>
        internal void WriteLogString(string logEntry, string methodName)
        {
            // This is a per-instance lock around this writer's own queue, so it serializes all
            // callers that share the queue.
            lock (lockObject)
            {
                // Build the messages.
                messageQueue.Add(string.Format("{0,-27}|{1:X4}-{2:X4}|{3,-40}|{4}\r\n", DateTime.Now.ToString("o"), Process.GetCurrentProcess().Id, Thread.CurrentThread.ManagedThreadId, methodName, logEntry));
            }
        }

        private void ProcessQueue()
        {

            try
            {
                while (true)
                {
                    // Flushes roughly every two seconds. As a background thread it does not keep
                    // the process alive, and the exit handler covers the remainder.
                    Thread.Sleep(2000);
                    if (messageQueue.Count > 0)
                    {
                        WriteMessages();
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(string.Format("Error processing the logging queue: {0}", e));
            }

        }

        public void WriteMessages()
        {
            lock (lockObject)
            {
                try
                {
                    if (messageQueue.Count == 0)
                        return;

                    // Open a file stream.
                    using (StreamWriter fs = new StreamWriter(logFile, true))
                    {
                        // Write the messages to the file
                        foreach (string s in messageQueue)
                        {
                            fs.Write(s);
                        }
                    }


                }
                catch (Exception e)
                {
                    Trace.WriteLine(string.Format("Error writing out the logging queue: {0}", e));
                }
                finally
                {
                    // The queue is cleared even when the file write fails, so a failed flush drops
                    // those messages instead of retrying them.
                    messageQueue.Clear();
                }
            }
        }
    }
}
