/*
 * Runs the Exchange plug-in in this process and drives it through the same command path the
 * service uses. The constructor installs the Exchange shell and a logger before each test. The
 * component test registers the plug-in's handler factory, sends an encoded GETBULK command, and
 * polls the async processor until the job finishes. It then checks the databases that come back.
 * The second test checks which VSS writers the plug-in claims.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using ExchangeServerStandIn;
using ReplayManagerRequestor.RequestHandlers;
using ReplayManagerRequestor.RequestHandlers.Async;
using RMSExchange.RequestHandlers;
using Xunit;

namespace RMSExchange.Tests
{
    /// <summary>
    /// The plug-in's own code in this process, joined as the service joins it, against the Exchange
    /// 2010 stand-in (reached through the PowerShell runspace stand-in) and the assembly cache stand-in.
    /// </summary>
    public class ComponentListTests
    {
        public ComponentListTests()
        {
            // Runs before every test because xUnit builds a new instance per test.
            ExchangeShell.Install(AppDomain.CurrentDomain.BaseDirectory);
            Galnoren.Common.Logging.Logger.InitializeLogger("RMSExchange.Tests", "/tmp/rmsexchange.tests.log", true);
        }

        [Fact]
        public void ComponentList_ShowsTheMountedDatabases()
        {
            RMSExchangePlugin plugin = new RMSExchangePlugin();
            Assert.True(plugin.IsPluginAvailable());
            // This must come before Run, because the command is dispatched through
            // CommandProcessor and reaches the plug-in only through this registered factory.
            CommandProcessor.RegisterHandlerFactory(plugin.ApplicationName, typeof(HandlerFactory));

            XmlDocument result = Run("<rmCommand><cmdType>ExchangeServer</cmdType><cmdObject>COMPONENTINFO</cmdObject><cmdAction>GETBULK</cmdAction><Refresh>True</Refresh></rmCommand>");
            XmlNodeList components = result.SelectNodes("//COMPONENTINFO");
            // Assert.Equal compares the sequences in order, so the databases must come back in
            // exactly this order. The check on components[2] below depends on that order too.
            Assert.Equal(new[] { "Mailbox Database 01", "Mailbox Database 02", "Public Folder Database 01" }, components.Cast<XmlNode>().Select(c => c["Name"].InnerText));
            foreach (XmlNode component in components)
            {
                Assert.Equal(Environment.MachineName, component["Server"].InnerText);
                Assert.Equal("Version 14.3 (Build 123.4)", component["ServerVersion"].InnerText);
                Assert.Equal("Microsoft Exchange Writer", component["WriterName"].InnerText);
            }
            Assert.Equal("Public Folder", components[2]["Info"].InnerText);
        }

        [Fact]
        public void IsMatchingWriter_TakesOnlyTheExchangeWriter()
        {
            RMSExchangePlugin plugin = new RMSExchangePlugin();
            Assert.True(plugin.IsPluginAvailable());

            Assert.True(plugin.IsMatchingWriter(new ReplayManagerCommon.VSS.VssWriter { Name = "Microsoft Exchange Writer", InstanceName = "Exchange Information Store" }));
            Assert.False(plugin.IsMatchingWriter(new ReplayManagerCommon.VSS.VssWriter { Name = "SqlServerWriter", InstanceName = "SQL Server Writer" }));
        }

        private static XmlDocument Run(string command)
        {
            string reply = CommandProcessor.ProcessCommand(ReplayManagerAPI.ReplayManagerCompression.Encode(command));
            // An AsyncID in the reply shows the command was queued as a job rather than answered
            // directly.
            Assert.True(reply.Contains("<AsyncID>"), reply);
            ulong handle = ulong.Parse(Regex.Match(reply, "<AsyncID>(\\d+)</AsyncID>").Groups[1].Value);
            AsyncCommandProcessor processor = AsyncCommandProcessor.GetInstance();
            // Polls up to 600 times at 100 ms, about 60 seconds. If the job never completes, the
            // loop simply ends and the checks below run anyway.
            for (int i = 0; i < 600 && !processor.GetProgressReport(handle).Complete; i++)
                Thread.Sleep(100);
            Assert.False(processor.GetProgressReport(handle).Failed, processor.GetProgressReport(handle).FailureReason);
            XmlDocument result = new XmlDocument();
            // The result can hold several sibling COMPONENTINFO elements, so it is wrapped in one
            // root element before it is loaded as XML.
            result.LoadXml("<r>" + processor.GetResult(handle) + "</r>");
            return result;
        }
    }
}
