/*
 * Checks that the Common.Logging factory adapter, configured from AppName, LogFile and Debug
 * properties, forwards ILog calls to the Galnoren Logger, and that its Debug setting decides both
 * IsDebugEnabled and whether debug entries are written.
 */
using System.Collections.Specialized;
using System.IO;
using Common.Logging;
using Galnoren.Common.Logging.NetCommonAdapter;
using Xunit;

namespace GalnorenCommonLoggingNetCommonAd.Tests
{
    public class AdapterTests
    {
        [Fact]
        public void CommonLoggingCallsReachTheLoggerAndDebugFollowsTheSetting()
        {
            string file = Path.Combine(Path.GetTempPath(), "rm-adapter-" + Path.GetRandomFileName() + ".log");
            var properties = new NameValueCollection { { "AppName", "AdapterTests" }, { "LogFile", file }, { "Debug", "false" } };
            LogManager.Adapter = new GalnorenLoggingFactoryAdapter(properties);

            ILog log = LogManager.GetLogger(typeof(AdapterTests));
            log.Info("info entry");
            log.WarnFormat("warn {0}", "formatted");
            log.Debug("hidden debug entry");
            // Adapter calls land in the shared static Logger's buffer, so the test flushes that
            // logger directly before reading the file.
            Galnoren.Common.Logging.Logger.FlushLog();

            string text = File.ReadAllText(file);
            Assert.Contains("info entry", text);
            Assert.Contains("warn formatted", text);
            Assert.DoesNotContain("hidden debug entry", text);
            Assert.False(log.IsDebugEnabled);

            // A new adapter with Debug true writes to the same file, and the lambda form of Debug
            // must be formatted into "shown debug entry".
            properties["Debug"] = "true";
            LogManager.Adapter = new GalnorenLoggingFactoryAdapter(properties);
            LogManager.GetLogger("any").Debug(m => m("shown {0}", "debug entry"));
            Galnoren.Common.Logging.Logger.FlushLog();
            Assert.Contains("shown debug entry", File.ReadAllText(file));
        }
    }
}
