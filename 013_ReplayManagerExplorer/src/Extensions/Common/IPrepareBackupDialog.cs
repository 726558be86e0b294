/*
 * Plugin hooks that configure the backup dialog and supply names for it.
 */
namespace ReplayManagerExplorer.Extensions.Common
{
	public interface IPrepareBackupDialog
	{
		string GetApplicationDescription();
		string GetApplicationType();
		string GetComponentItemName(UI.ComponentItem item);
		void ConfigureBackupDialog(UI.BackupMain dialog);
	}
}
