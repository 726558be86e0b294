/*
 * Hands the Common.Logging framework one shared CommonLoggingAdapter. Each constructor builds a
 * new adapter into a static field, which also sets up the underlying Logger, so the most recently
 * constructed factory decides settings for every instance. Defaults come from the executing
 * assembly's simple name, and the property-collection constructor lets AppName, LogFile and Debug
 * keys override them.
 */
using System;

namespace Galnoren.Common.Logging.NetCommonAdapter
{
    /// <summary>
    /// Adapter to Common Logging
    /// </summary>
    public class GalnorenLoggingFactoryAdapter : global::Common.Logging.ILoggerFactoryAdapter
    {
        private static CommonLoggingAdapter logger = null;
        
        #region Constructor

        /// <summary>
        /// constructor
        /// </summary>
        public GalnorenLoggingFactoryAdapter()
        {
            string appName = System.Reflection.Assembly.GetExecutingAssembly().FullName;

            // Keeps only the simple assembly name before the first comma of FullName, which also
            // names the default log file.
            string an = appName.Substring(0, appName.IndexOf(','));
            logger = new CommonLoggingAdapter(an, string.Format(@"C:\Work\Temp\{0}.log", an), true);
        }

        /// <summary>
        /// Setup the logger on creation
        /// </summary>
        /// <param name="properties">logger settings</param>
        public GalnorenLoggingFactoryAdapter(System.Collections.Specialized.NameValueCollection properties)
        {
            // Set Defaults
            string appName = System.Reflection.Assembly.GetExecutingAssembly().FullName;

            string an = appName.Substring(0, appName.IndexOf(','));
            string logFile = string.Format(@"C:\Work\Temp\{0}.log", an);
            bool debug = true;

            // Keys are matched case-insensitively, and unrecognized keys are ignored.
            foreach (string key in properties.AllKeys)
            {
                if (string.Compare(key, "AppName", true) == 0)
                {
                    an = properties.Get(key);
                }
                else if (string.Compare(key, "LogFile", true) == 0)
                {
                    logFile = properties.Get(key);
                }
                else if (string.Compare(key, "Debug", true) == 0)
                {
                    // An unparsable value such as "yes" leaves debug false, because TryParse
                    // writes false on failure.
                    bool.TryParse(properties.Get(key), out debug);
                }
            }

            logger = new CommonLoggingAdapter(an, logFile, debug);
        }

        #endregion

        /// <summary>
        /// returns the default logger
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>Logger</returns>
        public global::Common.Logging.ILog GetLogger(string name)
        {
            // The name is ignored; every caller receives the same static adapter.
            return logger;
        }

        /// <summary>
        /// returns the default logger
        /// </summary>
        /// <param name="type">Type</param>
        /// <returns>Logger</returns>
        public global::Common.Logging.ILog GetLogger(Type type)
        {
            return logger;
        }
    }
}
