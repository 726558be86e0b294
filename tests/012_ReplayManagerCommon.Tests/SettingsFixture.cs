using System;
using System.IO;
using System.Reflection;
using ReplayManagerCommon.Common;
using Xunit;

namespace ReplayManagerCommon.Tests
{
    /// <summary>
    /// Points the machine settings file at a fresh temporary folder, so tests neither read nor
    /// change this machine's settings.
    /// </summary>
    public sealed class SettingsFolder : IDisposable
    {
        public string Folder { get; }
        public string File => Path.Combine(Folder, "ReplayManager.config.xml");

        public SettingsFolder()
        {
            Folder = Path.Combine(Path.GetTempPath(), "rm012-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            typeof(XmlConfig).GetField("xmlConfigPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Folder);
            XmlConfig.Refresh();
        }

        public void Dispose()
        {
            XmlConfig.Refresh();
            Directory.Delete(Folder, true);
        }
    }

    [CollectionDefinition("settings", DisableParallelization = true)]
    public class SettingsCollection { }
}
