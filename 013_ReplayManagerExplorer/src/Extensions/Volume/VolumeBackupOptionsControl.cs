using ReplayManagerExplorer.Extensions.Common;

namespace ReplayManagerExplorer.Extensions.Volume
{
    /// <summary>
    /// Volume backup options: retention only; volumes have no application writer, so the full
    /// (log-truncating) backup choice is hidden.
    /// </summary>
    public class VolumeBackupOptionsControl : BackupOptionsBaseControl
    {
        public VolumeBackupOptionsControl()
        {
            FullBackupOptionVisible = false;
            this.Name = "VolumeBackupOptionsControl";
        }
    }
}
