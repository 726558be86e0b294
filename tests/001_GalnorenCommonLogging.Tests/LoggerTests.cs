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
            string file = Path.Combine(Path.GetTempPath(), "rm-logger-" + Path.GetRandomFileName() + ".log");
            Logger.InitializeLogger("LoggerTests", file, false);
            Logger.WriteLog("entry {0}", 42);
            Logger.WriteLogDebug("hidden debug entry");
            Logger.FlushLog();

            string text = File.ReadAllText(file);
            Assert.Contains("|LoggerTests::FlushWritesEntriesWithCallerAndDebugOnlyInDebugMode", text);
            Assert.Contains("entry 42", text);
            Assert.DoesNotContain("hidden debug entry", text);

            Logger.DebugMode = true;
            Logger.WriteLogDebug("shown debug entry");
            Logger.FlushLog();
            Assert.Contains("shown debug entry", File.ReadAllText(file));
        }
    }
}
