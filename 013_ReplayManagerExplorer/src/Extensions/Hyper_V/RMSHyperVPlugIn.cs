/*
 * Hyper-V plugin entry point: it passes the Hyper-V resource base name to the standard plugin and
 * supplies a navigation control titled "Hyper-V Guests" with the "HyperV" image.
 */
using ReplayManagerExplorer.Extensions.Common;

namespace ReplayManagerExplorer.Extensions.Hyper_V
{
    public class RMSHyperVPlugin : StandardExplorerPlugin
    {
        public RMSHyperVPlugin() : this("ReplayManagerExplorer.Resources.HyperVResource") { }

        protected RMSHyperVPlugin(string resourceName) : base(resourceName) { }

        protected override NavExplorerControl CreateNavigationControl()
        {
            // The as cast yields a null image if the resource object is missing or is not an
            // Image.
            return new HyperVNavExplorerControl("Hyper-V Guests", resources.GetObject("HyperV") as System.Drawing.Image);
        }
    }
}
