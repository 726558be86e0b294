namespace ReplayManagerExplorer.Data
{
	/// <summary>
	/// Kinds of node in the combined tree of backup sets and restore points.
	/// </summary>
	public enum BackupSetRestorPointTreeItemType
	{
		BackupSet,		// Backup Sets are always top-level nodes with no parent
		RestorePoint,		// Restore Points are always sub-nodes of the Backup Set
		FakeNeverRun		// A fake Restore Point for when the Backup Set is created but no restore points are actually present
	}
}
