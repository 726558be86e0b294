/*
 * Registers the VMware datastore plugin. The public constructor passes a fixed resource name to
 * the base, and the navigation control gets a label and the "VMwareDS" image from those resources.
 */
using System.Drawing;
using System.Windows.Forms;

using ReplayManagerExplorer.Extensions.Common;

namespace ReplayManagerExplorer.Extensions.VMwareDS
{
	public class RMSVMwareDataStore : StandardExplorerPlugin
    {
		public RMSVMwareDataStore()
			: this("ReplayManagerExplorer.Resources.VMwareDataStoresResource")
        { }

		protected RMSVMwareDataStore(string resourceName)
			: base(resourceName)
        { }

		protected override NavExplorerControl CreateNavigationControl()
        {
            return new VMwareDataStoresNavExplorerControl("VMware Datastores",
                ((System.Drawing.Image)(resources.GetObject("VMwareDS"))));
        }
    }
}
