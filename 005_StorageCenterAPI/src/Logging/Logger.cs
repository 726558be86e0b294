/*
 * Fans log messages out to a static list of ILogger providers. Providers are registered with
 * AddLogger and dropped with RemoveLogger. Every Write call passes the message and level to each
 * registered provider in registration order. The level-specific helpers only choose a LogLevel;
 * their params forms first build the text with String.Format.
 */
using System;
using System.Collections.Generic;

namespace StorageCenterAPI.Logging
{
    public static class Logger
    {
        #region Private classwide properties

        /// <summary>
        /// Shared by all callers for the life of the process. With no providers, Write does
        /// nothing. Adding the same provider twice makes it receive each message twice.
        /// </summary>
        private static List<ILogger> logProviders = new List<ILogger>();

        /// <summary>
        /// Level used by Write(string) when the caller gives none.
        /// </summary>
        private const LogLevel DEFAULT_LEVEL = LogLevel.Warning;

        #endregion

        #region Public Methods

        public static void Write(string iMessage, LogLevel iLevel)
        {
            // If a provider adds or removes loggers inside WriteLogMessage, the list changes
            // during enumeration and List throws InvalidOperationException.
            foreach(ILogger nextLogProvider in logProviders)
            {
                nextLogProvider.WriteLogMessage(iMessage, iLevel);
            }
        }

        public static void Write(string iMessage)
        {
            Write(iMessage, DEFAULT_LEVEL);
        }

        public static void WriteCritical(string iMessage)
        {
            Write(iMessage, LogLevel.Critical);
        }

        /// <summary>
        /// Formats before logging, so a placeholder with no matching argument throws
        /// FormatException and no provider is called. A call with only a message binds to the
        /// single-string overload, where braces are not parsed.
        /// </summary>
        public static void WriteCritical(string iMessage, params object[] iArgs)
        {
            Write(String.Format(iMessage, iArgs), LogLevel.Critical);
        }

        public static void WriteError(string iMessage)
        {
            Write(iMessage, LogLevel.Error);
        }

        public static void WriteError(string iMessage, params object[] iArgs)
        {
            Write(String.Format(iMessage, iArgs), LogLevel.Error);
        }

        public static void WriteWarning(string iMessage)
        {
            Write(iMessage, LogLevel.Warning);
        }

        public static void WriteWarning(string iMessage, params object[] iArgs)
        {
            Write(String.Format(iMessage, iArgs), LogLevel.Warning);
        }
        
        public static void WriteInfo(string iMessage)
        {
            Write(iMessage, LogLevel.Information);
        }

        public static void WriteInfo(string iMessage, params object[] iArgs)
        {
            Write(String.Format(iMessage, iArgs), LogLevel.Information);
        }


        public static void WriteVerbose(string iMessage)
        {
            Write(iMessage, LogLevel.Verbose);
        }

        public static void WriteVerbose(string iMessage, params object[] iArgs)
        {
            Write(String.Format(iMessage, iArgs), LogLevel.Verbose);
        }
        #endregion

        #region Provider Management

        public static void AddLogger(ILogger LogProvider)
        {
            // Null is accepted by the list, but Write would then throw NullReferenceException when
            // it reaches that entry.
            logProviders.Add(LogProvider);
        }

        public static void RemoveLogger(ILogger LogProvider)
        {
            // Removes only the first matching entry. An absent provider is ignored, since
            // List.Remove just returns false.
            logProviders.Remove(LogProvider);
        }
        #endregion
    }
}
