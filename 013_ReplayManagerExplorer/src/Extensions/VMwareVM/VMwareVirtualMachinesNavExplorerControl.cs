/*
 * Builds the VMware virtual machine navigation entry. One VMwareVirtualMachinesMainPaneInterfaces
 * instance supplies component info, backup dialog and expose dialog to a main pane built from the
 * VMware resources. Unlike the Hyper-V and SQL panes, it uses customised actions rather than plain
 * defaults. No restore-point filter is assigned.
 */
using System.Drawing;
using ReplayManagerExplorer.Extensions.Common;

namespace ReplayManagerExplorer.Extensions.VMwareVM
{
    public class VMwareVirtualMachinesNavExplorerControl : NavExplorerControl
    {
        public VMwareVirtualMachinesNavExplorerControl(string iName, Image iImage) : base(iName, iImage)
        {
            // Create matching extension
            VMwareVirtualMachinesMainPaneInterfaces vmwareExtension = new VMwareVirtualMachinesMainPaneInterfaces();
            // Transport and unimport are turned off, the component hierarchy is kept, and backup
            // retries and component editing are turned on. The object is shared by the pane and
            // the Interfaces set, so both see the same flags.
            var extensionActions = new DefaultSupportedActions()
            {
                Transport = false,
                Unimport = false,
                FlattenComponentHeirarchy = false,
                RetryBackups = true,
                EditableComponents = true
            };

            ExtensionBaseMainPane extensionMainPane = ExtensionBaseMainPane.CreateCustomInstance(Resources.VMwareVirtualMachinesResource.ResourceManager);
            extensionMainPane.InterfaceComponentInfo = vmwareExtension;
            extensionMainPane.InterfacePrepareBackupDialog = vmwareExtension;
            extensionMainPane.InterfaceSupportedActions = extensionActions;
            extensionMainPane.InterfaceExposeDialog = vmwareExtension;

            Interfaces = new ExplorerPluginInterfaceSet(vmwareExtension, extensionActions);
            mainPane = extensionMainPane;
        }


       public override ExplorerPluginInterfaceSet Interfaces { get; protected set; }
    }
}
