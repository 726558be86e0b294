/*
 * Panel contract that loads details for a backup set alone or together with a list of restore
 * points.
 */
using System.Collections.Generic;

namespace ReplayManagerExplorer.UI.Internal
{
	interface IRestorePointDetails
	{
		void LoadBackupSetDetails(ReplayManagerAPI.Extension.RMBackupSet bs);

		void LoadRestorePointDetails(ReplayManagerAPI.Extension.RMBackupSet bs,
			List<ReplayManagerAPI.Extension.RMRestorePoint> restorePointList);
	}
}
