/*
 * Checks the static Logger: entries are buffered until FlushLog writes them to the file given to
 * InitializeLogger, each tagged with its calling class and method, and debug entries are dropped
 * unless DebugMode is on. Both tests share the one static logger, so each points it at a fresh
 * temporary file before writing.
 */
using System.IO;
using Galnoren.Common.Logging;
using Xunit;

namespace GalnorenCommonLogging.Tests
{
    public class LoggerTests
    {
        [Fact]
        public void FlushWritesEntriesWithCallerAndDebugOnlyInDebugMode()
        {
            // A random file name gives each run its own log, so earlier runs' entries cannot
            // satisfy or break the assertions.
            string file = Path.Combine(Path.GetTempPath(), "rm-logger-" + Path.GetRandomFileName() + ".log");
            Logger.InitializeLogger("LoggerTests", file, false);
            Logger.WriteLog("entry {0}", 42);
            Logger.WriteLogDebug("hidden debug entry");
            Logger.FlushLog();

            string text = File.ReadAllText(file);
            // The caller is recorded as "|Class::Method", taken here from this test method itself.
            Assert.Contains("|LoggerTests::FlushWritesEntriesWithCallerAndDebugOnlyInDebugMode", text);
            Assert.Contains("entry 42", text);
            Assert.DoesNotContain("hidden debug entry", text);

            Logger.DebugMode = true;
            Logger.WriteLogDebug("shown debug entry");
            Logger.FlushLog();
            Assert.Contains("shown debug entry", File.ReadAllText(file));
        }

        [Fact]
        public void EachLogFileGetsOnlyItsOwnEntries()
        {
            string first = Path.Combine(Path.GetTempPath(), "rm-logger-" + Path.GetRandomFileName() + ".log");
            string second = Path.Combine(Path.GetTempPath(), "rm-logger-" + Path.GetRandomFileName() + ".log");
            Logger.InitializeLogger("LoggerTests", first, false);
            Logger.WriteLog("entry for the first log");
            // Re-initializing before any flush: the first entry must not reach the second file,
            // yet must reach the first file once it is initialized again and flushed.
            Logger.InitializeLogger("LoggerTests", second, false);
            Logger.WriteLog("entry for the second log");
            Logger.FlushLog();
            Assert.Contains("entry for the second log", File.ReadAllText(second));
            Assert.DoesNotContain("entry for the first log", File.ReadAllText(second));

            Logger.InitializeLogger("LoggerTests", first, false);
            Logger.FlushLog();
            Assert.Contains("entry for the first log", File.ReadAllText(first));
        }
    }
}
