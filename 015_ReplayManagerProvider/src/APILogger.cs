/*
 * Routes StorageCenterAPI log messages to the common logger, always at debug level, ignoring
 * MessageLevel.
 */
using Galnoren.Common.Logging;
namespace ReplayManagerProvider
{
	class APILogger:StorageCenterAPI.Logging.ILogger
	{
		#region ILogger Members

		public void WriteLogMessage(string LogMessage, StorageCenterAPI.Logging.LogLevel MessageLevel)
		{
			Logger.WriteLogDebug(LogMessage);
		}

		#endregion
	}
}
