/*
 * Holds the two VMware checkboxes that the constructor creates and that load and save the MEMORY
 * and INCLUDEPRDM backup-set options.
 */
using System.Windows.Forms;
using ReplayManagerExplorer.Extensions.Common;
using System.ServiceModel;
using ReplayManagerExplorer.Data;
using System.Diagnostics.CodeAnalysis;

namespace ReplayManagerExplorer.Extensions.VMwareVM
{
    public partial class VMwareVmBackupOptionsControl : BackupOptionsBaseControl
    {
        /// <summary>
        /// Mirrors the MEMORY option, which is matched case-insensitively on load.
        /// </summary>
        private NormeNia.CompControls.CompCheckBox memoryCheckBox;
        /// <summary>
        /// Mirrors the INCLUDEPRDM option and starts unchecked.
        /// </summary>
        private NormeNia.CompControls.CompCheckBox prdmCheckBox;
    }
}
