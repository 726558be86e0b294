/*
 * Builds the Hyper-V navigation entry's main pane. A single HyperVMainPaneInterfaces instance
 * serves as the component-info, backup-dialog and expose-dialog interface. Default supported
 * actions are attached, and no restore-point filter is assigned. The same instance and actions
 * also form the plugin's Interfaces set.
 */
using System.Drawing;
using ReplayManagerExplorer.Extensions.Common;

namespace ReplayManagerExplorer.Extensions.Hyper_V
{
    internal class HyperVNavExplorerControl : NavExplorerControl
    {
        public HyperVNavExplorerControl(string iName, Image iImage) : base (iName, iImage)
        {
            // Create matching extension
            HyperVMainPaneInterfaces hypervMainPane = new HyperVMainPaneInterfaces();
            DefaultSupportedActions defaultActions = new DefaultSupportedActions();

            // The pane draws its text and images from the Hyper-V resources.
            ExtensionBaseMainPane extensionMainPane = ExtensionBaseMainPane.CreateCustomInstance(Resources.HyperVResource.ResourceManager);
            extensionMainPane.InterfaceComponentInfo = hypervMainPane;
            extensionMainPane.InterfacePrepareBackupDialog = hypervMainPane;
            extensionMainPane.InterfaceSupportedActions = defaultActions;
            extensionMainPane.InterfaceExposeDialog = hypervMainPane;

            // Reuses the same objects assigned to the pane, so the pane and the Interfaces set
            // share one instance and any expose controls it caches.
            Interfaces = new ExplorerPluginInterfaceSet(hypervMainPane, defaultActions);
            mainPane = extensionMainPane;
        }

       public override ExplorerPluginInterfaceSet Interfaces { get; protected set; }
    }
}
