/*
 * Names the two backup kinds, Full and Copy.
 */
namespace ReplayManagerExplorer.Data
{
	public enum BackupType
	{
		Full,
		Copy
	}
}
