/*
 * Navigation entry for Exchange. The constructor builds one ExchangeMainPaneInterfaces instance
 * and wires it in three roles into a custom main pane built from the Exchange resources, along
 * with default supported actions. It stores the same instance in Interfaces, so the pane and the
 * plug-in share the expose-dialog state.
 */
using System.Windows.Forms;
using ReplayManagerAPI.Extension;
using ReplayManagerExplorer.Extensions.Common;
using System.Drawing;

namespace ReplayManagerExplorer.Extensions.Exchange
{
    internal class ExchangeNavExplorerControl : NavExplorerControl
    {
        public ExchangeNavExplorerControl(string iName, Image iImage)
           : base(iName, iImage)
        {
            var pluginInterfaces = new ExchangeMainPaneInterfaces();
            var supportedActions = new DefaultSupportedActions();

            var exchangeMainPane = ExtensionBaseMainPane.CreateCustomInstance(Resources.ExchangeResource.ResourceManager);
            exchangeMainPane.InterfaceComponentInfo = pluginInterfaces;
            exchangeMainPane.InterfacePrepareBackupDialog = pluginInterfaces;
            exchangeMainPane.InterfaceSupportedActions = supportedActions;
            exchangeMainPane.InterfaceExposeDialog = pluginInterfaces;

            Interfaces = new ExplorerPluginInterfaceSet(pluginInterfaces, supportedActions);
            this.mainPane = exchangeMainPane;
        }

        #region NavExplorerControl implementation

        /// <summary>
        /// Set only by this class or subclasses. The constructor assigns it once.
        /// </summary>
        public override ExplorerPluginInterfaceSet Interfaces
        {
            get;
            protected set;
        }

        #endregion
    }
}
