/*
 * Plugin hooks for the expose-snapshot dialog: configuring it for a data source and restore point,
 * supplying its header and details controls, naming items and reporting selected mount points and
 * writability.
 */
using System.Collections.Generic;
using ReplayManagerExplorer.UI;
using ReplayManagerExplorer.UI.Dialogs;
using ReplayManagerAPI.Extension;

namespace ReplayManagerExplorer.Extensions.Common
{
	public interface IExposeDialog
	{
		bool GetWriteable();

		IList<ExposeInfo> GetSelectedMountPoints();
		void ConfigureExposeDialog(ExposeSnapshotDialog dialog, IRMGlobalDataSource ds, RMRestorePoint rp);
		string GetApplicationDescription();
		string GetApplicationType();
		string GetComponentItemName(ComponentItem item);
		ExposeSnapshotDetailsBaseControl GetExposeDetailsControl();
		ExposeSnapshotHeaderBaseControl GetExposeHeaderControl();
	}
}
