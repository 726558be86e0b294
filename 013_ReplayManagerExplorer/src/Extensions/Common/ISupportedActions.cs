/*
 * Read-only flags saying which actions, such as restore, expose or transport, are supported.
 */
using ReplayManagerAPI.Extension;

namespace ReplayManagerExplorer.Extensions.Common
{
	public interface ISupportedActions
	{
		bool Restore { get; }
		bool Expose { get; }
		bool FastRecovery { get; }
		bool Transport { get; }
		bool Unimport { get; }
		bool FlattenComponentHeirarchy { get; }
		bool RetryBackups { get; }
		bool EditableComponents { get; }
	}
}
