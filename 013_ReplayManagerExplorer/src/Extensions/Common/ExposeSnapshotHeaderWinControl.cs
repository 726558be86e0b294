using ReplayManagerAPI.Extension;

namespace ReplayManagerExplorer.Extensions.Common
{
	/// <summary>
	/// Expose header for Windows extensions: volumes are mounted at drive letters or folders and
	/// may be made writable.
	/// </summary>
	public class ExposeSnapshotHeaderWinControl : ExposeSnapshotHeaderBaseControl
	{
		public ExposeSnapshotHeaderWinControl()
			: this(null)
		{
		}

		public ExposeSnapshotHeaderWinControl(RMRestorePoint rp)
			: base(rp)
		{
			getlblExposeOperationDesc().Text = "Expose volumes by choosing a drive letter or an empty folder for each one.";
		}
	}
}
