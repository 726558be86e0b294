/*
 * Turns each formatted or callback-built log call into one finished string and passes it, with any
 * exception, to the plain one- or two-argument method of the same level. There are two private
 * Format helpers. The first handles a format string with arguments. The second runs a caller's
 * callback and captures the string that callback builds. Every level (Trace, Debug, Info, Warn,
 * Error, Fatal) repeats the same eight overloads in the same order. The variable-context
 * properties hand out no-op contexts, so nothing set through them is kept.
 */
using System;
using Common.Logging;
using Common.Logging.Simple;

namespace Galnoren.Common.Logging.NetCommonAdapter
{
    /// <summary>
    /// The rest of the Common.Logging ILog members: each formats its message and hands it on to the
    /// plain form of the same level, so it reaches the same Logger call.
    /// </summary>
    public partial class CommonLoggingAdapter
    {
        /// <summary>
        /// Builds the message from a format string and its arguments. The provider may be null, and
        /// string.Format then formats with the current culture.
        /// </summary>
        private static string Format(IFormatProvider provider, string format, object[] args)
        {
            // With null or no arguments the format string is returned as it stands, so braces in
            // it are never parsed and cannot throw. For example, "50% {done}" with no args comes
            // back unchanged. With arguments, string.Format does the work: ("{0} of {1}", 3, 5)
            // gives "3 of 5". A malformed format or a missing index then throws FormatException
            // out to the caller.
            return args == null || args.Length == 0 ? format : string.Format(provider, format, args);
        }

        /// <summary>
        /// Runs the caller's callback at once, handing it a FormatMessageHandler that formats
        /// through the helper above.
        /// </summary>
        private static string Format(IFormatProvider provider, Action<FormatMessageHandler> callback)
        {
            // Stays null if the callback never calls the handler, and the plain level method then
            // receives a null message.
            string message = null;
            // The handler both returns the formatted text to the callback and stores it in the
            // captured local. If the callback calls it more than once, the last message wins.
            callback(delegate(string format, object[] args) { return message = Format(provider, format, args); });
            // Read only after the callback has returned, so only a handler call made during the
            // callback is captured.
            return message;
        }

        /// <summary>
        /// Each get builds a new no-op context, so two reads never return the same instance and any
        /// values set through them are not kept.
        /// </summary>
        public IVariablesContext GlobalVariablesContext { get { return new NoOpVariablesContext(); } }
        public IVariablesContext ThreadVariablesContext { get { return new NoOpVariablesContext(); } }
        public INestedVariablesContext NestedThreadVariablesContext { get { return new NoOpNestedVariablesContext(); } }

        /// <summary>
        /// Formatting is done here, before the plain Trace call, so the cost of string.Format is
        /// paid on every call whatever the plain method then does.
        /// </summary>
        public void TraceFormat(string format, params object[] args) { Trace(Format(null, format, args)); }
        /// <summary>
        /// The exception is not part of the formatting; it goes unchanged to the two-argument plain
        /// form.
        /// </summary>
        public void TraceFormat(string format, Exception exception, params object[] args) { Trace(Format(null, format, args), exception); }
        public void TraceFormat(IFormatProvider formatProvider, string format, params object[] args) { Trace(Format(formatProvider, format, args)); }
        public void TraceFormat(IFormatProvider formatProvider, string format, Exception exception, params object[] args) { Trace(Format(formatProvider, format, args), exception); }
        /// <summary>
        /// The callback runs here, eagerly, before the plain Trace method is reached.
        /// </summary>
        public void Trace(Action<FormatMessageHandler> formatMessageCallback) { Trace(Format(null, formatMessageCallback)); }
        public void Trace(Action<FormatMessageHandler> formatMessageCallback, Exception exception) { Trace(Format(null, formatMessageCallback), exception); }
        public void Trace(IFormatProvider formatProvider, Action<FormatMessageHandler> formatMessageCallback) { Trace(Format(formatProvider, formatMessageCallback)); }
        public void Trace(IFormatProvider formatProvider, Action<FormatMessageHandler> formatMessageCallback, Exception exception) { Trace(Format(formatProvider, formatMessageCallback), exception); }

        /// <summary>
        /// Same pattern as the Trace group: format first, then one plain Debug call.
        /// </summary>
        public void DebugFormat(string format, params object[] args) { Debug(Format(null, format, args)); }
        public void DebugFormat(string format, Exception exception, params object[] args) { Debug(Format(null, format, args), exception); }
        public void DebugFormat(IFormatProvider formatProvider, string format, params object[] args) { Debug(Format(formatProvider, format, args)); }
        public void DebugFormat(IFormatProvider formatProvider, string format, Exception exception, params object[] args) { Debug(Format(formatProvider, format, args), exception); }
        public void Debug(Action<FormatMessageHandler> formatMessageCallback) { Debug(Format(null, formatMessageCallback)); }
        public void Debug(Action<FormatMessageHandler> formatMessageCallback, Exception exception) { Debug(Format(null, formatMessageCallback), exception); }
        public void Debug(IFormatProvider formatProvider, Action<FormatMessageHandler> formatMessageCallback) { Debug(Format(formatProvider, formatMessageCallback)); }
        public void Debug(IFormatProvider formatProvider, Action<FormatMessageHandler> formatMessageCallback, Exception exception) { Debug(Format(formatProvider, formatMessageCallback), exception); }

        /// <summary>
        /// Same pattern as the groups above, ending in the plain Info methods.
        /// </summary>
        public void InfoFormat(string format, params object[] args) { Info(Format(null, format, args)); }
        public void InfoFormat(string format, Exception exception, params object[] args) { Info(Format(null, format, args), exception); }
        public void InfoFormat(IFormatProvider formatProvider, string format, params object[] args) { Info(Format(formatProvider, format, args)); }
        public void InfoFormat(IFormatProvider formatProvider, string format, Exception exception, params object[] args) { Info(Format(formatProvider, format, args), exception); }
        public void Info(Action<FormatMessageHandler> formatMessageCallback) { Info(Format(null, formatMessageCallback)); }
        public void Info(Action<FormatMessageHandler> formatMessageCallback, Exception exception) { Info(Format(null, formatMessageCallback), exception); }
        public void Info(IFormatProvider formatProvider, Action<FormatMessageHandler> formatMessageCallback) { Info(Format(formatProvider, formatMessageCallback)); }
        public void Info(IFormatProvider formatProvider, Action<FormatMessageHandler> formatMessageCallback, Exception exception) { Info(Format(formatProvider, formatMessageCallback), exception); }

        /// <summary>
        /// Same pattern, ending in the plain Warn methods.
        /// </summary>
        public void WarnFormat(string format, params object[] args) { Warn(Format(null, format, args)); }
        public void WarnFormat(string format, Exception exception, params object[] args) { Warn(Format(null, format, args), exception); }
        public void WarnFormat(IFormatProvider formatProvider, string format, params object[] args) { Warn(Format(formatProvider, format, args)); }
        public void WarnFormat(IFormatProvider formatProvider, string format, Exception exception, params object[] args) { Warn(Format(formatProvider, format, args), exception); }
        public void Warn(Action<FormatMessageHandler> formatMessageCallback) { Warn(Format(null, formatMessageCallback)); }
        public void Warn(Action<FormatMessageHandler> formatMessageCallback, Exception exception) { Warn(Format(null, formatMessageCallback), exception); }
        public void Warn(IFormatProvider formatProvider, Action<FormatMessageHandler> formatMessageCallback) { Warn(Format(formatProvider, formatMessageCallback)); }
        public void Warn(IFormatProvider formatProvider, Action<FormatMessageHandler> formatMessageCallback, Exception exception) { Warn(Format(formatProvider, formatMessageCallback), exception); }

        /// <summary>
        /// Same pattern, ending in the plain Error methods.
        /// </summary>
        public void ErrorFormat(string format, params object[] args) { Error(Format(null, format, args)); }
        public void ErrorFormat(string format, Exception exception, params object[] args) { Error(Format(null, format, args), exception); }
        public void ErrorFormat(IFormatProvider formatProvider, string format, params object[] args) { Error(Format(formatProvider, format, args)); }
        public void ErrorFormat(IFormatProvider formatProvider, string format, Exception exception, params object[] args) { Error(Format(formatProvider, format, args), exception); }
        public void Error(Action<FormatMessageHandler> formatMessageCallback) { Error(Format(null, formatMessageCallback)); }
        public void Error(Action<FormatMessageHandler> formatMessageCallback, Exception exception) { Error(Format(null, formatMessageCallback), exception); }
        public void Error(IFormatProvider formatProvider, Action<FormatMessageHandler> formatMessageCallback) { Error(Format(formatProvider, formatMessageCallback)); }
        public void Error(IFormatProvider formatProvider, Action<FormatMessageHandler> formatMessageCallback, Exception exception) { Error(Format(formatProvider, formatMessageCallback), exception); }

        /// <summary>
        /// Same pattern, ending in the plain Fatal methods.
        /// </summary>
        public void FatalFormat(string format, params object[] args) { Fatal(Format(null, format, args)); }
        public void FatalFormat(string format, Exception exception, params object[] args) { Fatal(Format(null, format, args), exception); }
        public void FatalFormat(IFormatProvider formatProvider, string format, params object[] args) { Fatal(Format(formatProvider, format, args)); }
        public void FatalFormat(IFormatProvider formatProvider, string format, Exception exception, params object[] args) { Fatal(Format(formatProvider, format, args), exception); }
        public void Fatal(Action<FormatMessageHandler> formatMessageCallback) { Fatal(Format(null, formatMessageCallback)); }
        public void Fatal(Action<FormatMessageHandler> formatMessageCallback, Exception exception) { Fatal(Format(null, formatMessageCallback), exception); }
        public void Fatal(IFormatProvider formatProvider, Action<FormatMessageHandler> formatMessageCallback) { Fatal(Format(formatProvider, formatMessageCallback)); }
        /// <summary>
        /// The last overload, taking a provider, a callback and an exception, as in each group.
        /// </summary>
        public void Fatal(IFormatProvider formatProvider, Action<FormatMessageHandler> formatMessageCallback, Exception exception) { Fatal(Format(formatProvider, formatMessageCallback), exception); }
    }
}
