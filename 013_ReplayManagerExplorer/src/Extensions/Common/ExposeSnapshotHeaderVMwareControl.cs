using ReplayManagerAPI.Extension;

namespace ReplayManagerExplorer.Extensions.Common
{
	/// <summary>
	/// Expose header for VMware extensions: snapshots become datastores, named per datacenter and
	/// host; the caller sets the check box and label captions.
	/// </summary>
	public class ExposeSnapshotHeaderVMwareControl : ExposeSnapshotHeaderBaseControl
	{
		public ExposeSnapshotHeaderVMwareControl()
			: this(null)
		{
		}

		public ExposeSnapshotHeaderVMwareControl(RMRestorePoint rp)
			: base(rp)
		{
		}
	}
}
