/*
 * Builds the VMware datastore navigation entry. A single provider object answers the
 * component-info, backup-dialog and expose-dialog queries. A flag set forbids transport, restore
 * and unimport but allows retrying backups and editing components. The main pane is created from
 * the datastore resources and wired to both.
 */
using System.Drawing;

using ReplayManagerExplorer.Extensions.Common;

namespace ReplayManagerExplorer.Extensions.VMwareDS
{
    public class VMwareDataStoresNavExplorerControl : NavExplorerControl
    {
		public VMwareDataStoresNavExplorerControl(string iName, Image iImage)
            : base(iName, iImage)
        {
			VMwareDataStoresMainPaneInterfaces provider = new VMwareDataStoresMainPaneInterfaces();

			DefaultSupportedActions supportedActions = new DefaultSupportedActions()
			{
				Transport = false,		// cannot transport datastores
				Restore = false,		// cannot restore backups of datastores
				Unimport = false,		// cannot unimport snaps of datastores
				RetryBackups = true,	// can retry backups of datastores
				EditableComponents = true
			};

			ExtensionBaseMainPane eControl = ExtensionBaseMainPane.CreateCustomInstance(Resources.VMwareDataStoresResource.ResourceManager);
            eControl.InterfaceComponentInfo = provider;
            eControl.InterfacePrepareBackupDialog = provider;
			eControl.InterfaceSupportedActions = supportedActions;
            eControl.InterfaceExposeDialog = provider;

			// The same provider and flag set are exposed again through Interfaces, so the pane and
			// any other caller of Interfaces see identical answers.
			Interfaces = new Common.ExplorerPluginInterfaceSet(provider, supportedActions);

            mainPane = eControl;
        }

        #region IRMSExtension Members

        public override ExplorerPluginInterfaceSet Interfaces { get; protected set; }

        #endregion
    }
}
