/*
 * Distinguishes creating a backup from modifying one.
 */
namespace ReplayManagerExplorer.UI
{
	public enum BackupAction
	{
		Create,
		Modify
	}
}
