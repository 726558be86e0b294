/*
 * Expose dialog header that gives access to its labels and break checkbox, and says whether paths
 * can be set.
 */
namespace ReplayManagerExplorer.Extensions.Common
{
	interface IExposeSnapshotHeaderControl
	{
		bool AllowSettingPaths();

		DevExpress.XtraEditors.LabelControl getlblExposeOperationDesc();
		DevExpress.XtraEditors.CheckEdit getBreakCheckEdit();
		DevExpress.XtraEditors.LabelControl getlblAlreadyExposed();
		DevExpress.XtraEditors.LabelControl getlblWritable();
		void InitControls();
	}
}
