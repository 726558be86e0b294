using System.Collections.Generic;
using ReplayManagerAPI.Server;

namespace ReplayManagerExplorer.UI.Config
{
	/// <summary>
	/// This interface is used to limit which extension configuration control pages are visible
	/// depending on the currently selected server.
	/// </summary>
	public interface IExtensionConfigControl
	{
		/// <summary>
		/// Returns true when the page applies to an extension among those on the selected server.
		/// </summary>
		bool IsApplicable(IList<RMExtension> extensions);
	}
}
