/*
 * VMware plugin entry point: it hands the VMware resource base name to the standard plugin and
 * creates a navigation control titled "VMware Virtual Machines" with the "VMwareVM" image.
 */
using ReplayManagerExplorer.Extensions.Common;

namespace ReplayManagerExplorer.Extensions.VMwareVM
{
    public class RMSVMwareVM : StandardExplorerPlugin
    {
        public RMSVMwareVM() : this("ReplayManagerExplorer.Resources.VMwareVirtualMachinesResource") { }

        protected RMSVMwareVM(string resourceName) : base(resourceName) { }

        protected override NavExplorerControl CreateNavigationControl()
        {
            // The direct cast throws if the resource object is not an Image; a missing resource
            // gives a null image.
            return new VMwareVirtualMachinesNavExplorerControl("VMware Virtual Machines", ((System.Drawing.Image)resources.GetObject("VMwareVM")));
        }
    }
}
