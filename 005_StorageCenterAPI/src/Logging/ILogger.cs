namespace StorageCenterAPI.Logging
{
    /// <summary>
    /// Levels a message is written at, most severe first.
    /// </summary>
    public enum LogLevel
    {
        Critical = 0,
        Error = 1,
        Warning = 2,
        Information = 3,
        Verbose = 4
    }

    /// <summary>
    /// A writer registered with Logger.AddLogger; every message goes to each one.
    /// </summary>
    public interface ILogger
    {
        void WriteLogMessage(string iMessage, LogLevel iLevel);
    }
}
