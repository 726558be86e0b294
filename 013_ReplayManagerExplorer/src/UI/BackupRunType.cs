/*
 * How a backup runs: on a schedule, immediately, or scripted.
 */
namespace ReplayManagerExplorer.UI
{
	public enum BackupRunType
	{
		Scheduled,
		RunImmediately,
		Scripted
	}
}
