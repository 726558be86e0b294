/*
 * Lifecycle states an operation reports through its State property.
 */
namespace ReplayManagerExplorer.Common.Processes
{
	public enum OperationState
	{
		Invalid,
		NotStarted,
		Running,
		Completed,
		Failed
	}
}
