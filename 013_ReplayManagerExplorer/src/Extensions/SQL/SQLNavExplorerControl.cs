/*
 * Builds the SQL navigation entry's main pane. One SQLMainPaneInterfaces instance supplies
 * component info, backup dialog, expose dialog and restore-point filtering, together with default
 * supported actions. The same instance and actions make up the plugin's Interfaces set.
 */
using System.Drawing;
using ReplayManagerExplorer.Extensions.Common;

namespace ReplayManagerExplorer.Extensions.SQL
{
    class SQLNavExplorerControl : NavExplorerControl
    {
        public SQLNavExplorerControl(string iName, Image iImage) : base (iName, iImage)
        {
            // Create matching extension
            SQLMainPaneInterfaces sqlMainPane = new SQLMainPaneInterfaces();
            DefaultSupportedActions defaultActions = new DefaultSupportedActions();

            ExtensionBaseMainPane extensionMainPane = ExtensionBaseMainPane.CreateCustomInstance(Resources.SQLResource.ResourceManager);
            extensionMainPane.InterfaceComponentInfo = sqlMainPane;
            extensionMainPane.InterfacePrepareBackupDialog = sqlMainPane;
            // The SQL extension sets a restore-point filter, which the Hyper-V and VMware panes do
            // not.
            extensionMainPane.InterfaceFilterRestorePoints = sqlMainPane;
            extensionMainPane.InterfaceSupportedActions = defaultActions;
            extensionMainPane.InterfaceExposeDialog = sqlMainPane;

            Interfaces = new ExplorerPluginInterfaceSet(sqlMainPane, defaultActions);
            mainPane = extensionMainPane;
        }

       public override ExplorerPluginInterfaceSet Interfaces { get; protected set; }
    }
}
