using System.Resources;

namespace ReplayManagerExplorer.Resources
{
    /// <summary>
    /// Strings of the Local Volumes plug-in (StandardExplorerPlugin reads the same resource by name).
    /// </summary>
    internal static class VolumesResource
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                {
                    resourceManager = new ResourceManager("ReplayManagerExplorer.Resources.VolumesResource", typeof(VolumesResource).Assembly);
                }
                return resourceManager;
            }
        }

        /// <summary>
        /// The name of the server extension this plug-in shows (RMExtension.Name).
        /// </summary>
        internal static string MatchingExtensionName { get { return ResourceManager.GetString("MatchingExtensionName"); } }
        internal static string PluginName { get { return ResourceManager.GetString("PluginName"); } }
        internal static string PluginDescription { get { return ResourceManager.GetString("PluginDescription"); } }
        internal static string PluginHelpFile { get { return ResourceManager.GetString("PluginHelpFile"); } }
    }
}
