/*
 * Snapshot kinds; the Description attribute supplies the hyphenated display text for
 * NonTransportable.
 */
using System.ComponentModel;

namespace ReplayManagerExplorer.Data
{
	public enum SnapshotType
	{
		Transportable,
		[Description("Non-Transportable")]
		NonTransportable
	}
}
