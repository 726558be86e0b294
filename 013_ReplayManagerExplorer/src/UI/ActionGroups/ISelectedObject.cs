using System.Collections.Generic;
using ReplayManagerExplorer.Extensions.Common;
using ReplayManagerAPI.Extension;
namespace ReplayManagerExplorer.UI.ActionGroups
{
	/// <summary>
	/// Provides tracking for currently active tree view selections
	/// </summary>
	public interface ISelectedObject
	{
		/// <summary>
		/// Returns a list of restore points for the associated extension tab
		/// </summary>
		List<RMRestorePoint> SelectedRestorePointList { get; }

		/// <summary>
		/// Returns a backup set for the associated extension tab
		/// </summary>
		RMBackupSet SelectedBackupSet { get; }

		/// <summary>
		/// Returns the data source which can be queried for backup sets and restore points
		/// </summary>
		ReplayManagerExplorer.Extensions.Common.IRMGlobalDataSource RMDataSource { get; }
	}
}
