using System;
using System.IO;
using System.Reflection;
using ReplayManagerCommon.Common;
using RMSHyperV;
using Xunit;

namespace RMSHyperV.Tests
{
    /// <summary>
    /// One Hyper-V plug-in for the in-process tests, with the machine settings file pointed at a
    /// temporary folder (the plug-in writes its trial record there when it is created).
    /// </summary>
    public sealed class PluginFixture : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "rm021-" + Guid.NewGuid().ToString("N"));

        public RMSHyperVPlugin Plugin { get; }

        public PluginFixture()
        {
            Directory.CreateDirectory(folder);
            typeof(XmlConfig).GetField("xmlConfigPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, folder);
            XmlConfig.Refresh();
            Plugin = new RMSHyperVPlugin();
        }

        public void Dispose()
        {
            XmlConfig.Refresh();
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }
    }

    [CollectionDefinition("hyper-v host", DisableParallelization = true)]
    public class HyperVHostCollection : ICollectionFixture<PluginFixture> { }
}
