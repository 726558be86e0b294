/*
 * Runs the SQL Server plug-in inside the test process and checks the component list it returns.
 * xUnit builds a new instance for each test, so the constructor registers the SqlInstances before
 * every test. The test then confirms the plug-in is available and registers its handler factory
 * under its application name. Only after that can CommandProcessor route a COMPONENTINFO GETBULK
 * command to it. The reply carries only an async handle, so the test polls AsyncCommandProcessor
 * with that handle before it reads and checks the XML result.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using ReplayManagerRequestor.RequestHandlers;
using ReplayManagerRequestor.RequestHandlers.Async;
using RMSSqlServer;
using RMSSqlServer.RequestHandlers;
using SqlServerStandIn;
using Xunit;

namespace RMSSqlServer.Tests
{
    /// <summary>
    /// The plug-in's own code in this process, joined as the service joins it: the plug-in is made,
    /// asked whether it is available, and its handler factory answers the commands of its type.
    /// </summary>
    public class ComponentListTests
    {
        public ComponentListTests()
        {
            SqlInstances.Register();
        }

        [Fact]
        public void ComponentList_ShowsStandInDatabases()
        {
            RMSSqlServerPlugin plugin = new RMSSqlServerPlugin();
            Assert.True(plugin.IsPluginAvailable());
            CommandProcessor.RegisterHandlerFactory(plugin.ApplicationName, typeof(HandlerFactory));

            string reply = CommandProcessor.ProcessCommand(ReplayManagerAPI.ReplayManagerCompression.Encode("<rmCommand><cmdType>SqlServer</cmdType><cmdObject>COMPONENTINFO</cmdObject><cmdAction>GETBULK</cmdAction><Refresh>True</Refresh></rmCommand>"));
            // The digits inside AsyncID are the handle. If the reply has no AsyncID, the group
            // value is empty and ulong.Parse throws a FormatException.
            ulong handle = ulong.Parse(Regex.Match(reply, "<AsyncID>(\\d+)</AsyncID>").Groups[1].Value);
            AsyncCommandProcessor processor = AsyncCommandProcessor.GetInstance();
            // Polls at most 600 times at 100 ms, about 60 s. A timeout does not fail here; the
            // test falls through to the Failed check and the result read.
            for (int i = 0; i < 600 && !processor.GetProgressReport(handle).Complete; i++)
                Thread.Sleep(100);
            Assert.False(processor.GetProgressReport(handle).Failed);

            XmlDocument result = new XmlDocument();
            result.LoadXml(processor.GetResult(handle));
            XmlNodeList components = result.SelectNodes("//COMPONENTINFO");
            // The order matters as well as the names, because components[3] below depends on Sales
            // being fourth.
            Assert.Equal(new[] { "master", "model", "msdb", "Sales", "Inventory" }, Names(components));
            foreach (XmlNode component in components)
            {
                Assert.Equal(Environment.MachineName, component["Server"].InnerText);
                Assert.Equal("SQL Server 13.0.5026.0", component["ServerVersion"].InnerText);
            }
            // Sales keeps its data and log on F:\, one volume.
            XmlNode sales = components[3];
            Assert.Equal(new[] { @"F:\" }, Names(sales.SelectNodes("VOLUMEINFO/MountPoint")));
        }

        private static string[] Names(XmlNodeList nodes)
        {
            string[] names = new string[nodes.Count];
            for (int i = 0; i < nodes.Count; i++)
                names[i] = nodes[i]["Name"] != null ? nodes[i]["Name"].InnerText : nodes[i].InnerText;
            return names;
        }
    }
}
