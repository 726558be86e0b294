/*
 * Creates one ResourceManager for the embedded ExplorerResource strings on first use, then returns
 * that same instance.
 */
using System.Resources;

namespace ReplayManagerExplorer.Resources
{
    /// <summary>
    /// The explorer's own message strings (license and storage system screens).
    /// </summary>
    internal static class ExplorerResource
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // No lock guards this check, so two first callers may each create a manager; both
                // read the same base name and assembly.
                if (resourceManager == null)
                {
                    resourceManager = new ResourceManager("ReplayManagerExplorer.Resources.ExplorerResource", typeof(ExplorerResource).Assembly);
                }
                return resourceManager;
            }
        }
    }
}
