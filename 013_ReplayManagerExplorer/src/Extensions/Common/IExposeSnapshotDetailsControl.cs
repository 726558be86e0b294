/*
 * Details panel of the expose dialog, exposing its created-on, status, verified and snapshot-type
 * labels and restore tree, initializing from a data source and returning selected mount points.
 */
using System.Collections.Generic;
using ReplayManagerExplorer.UI.Dialogs;
using ReplayManagerAPI.Extension;

namespace ReplayManagerExplorer.Extensions.Common
{
	interface IExposeSnapshotDetailsControl
	{
		DevExpress.XtraEditors.LabelControl getlblCreatedOn();
		DevExpress.XtraEditors.LabelControl getlblStatus();
		DevExpress.XtraEditors.LabelControl getlblVerified();
		DevExpress.XtraEditors.LabelControl getlblSnapshotType();
		DevExpress.XtraTreeList.TreeList getrestoreTreeList();

		void InitRestoreTree();
		IList<ExposeInfo> GetSelectedMountPoints();
		void Init(IRMGlobalDataSource ds);
	}
}
