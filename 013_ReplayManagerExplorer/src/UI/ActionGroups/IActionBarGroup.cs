using System;
using DevExpress.XtraNavBar;

namespace ReplayManagerExplorer.UI.ActionGroups
{
	/// <summary>
	/// Provides an interface for components that can provide an action bar with
	/// buttons/links/checkboxes to the Action Bar Control
	/// </summary>
	public interface IActionBarGroup
	{
		/// <summary>
		/// Gets a Nav Bar Group containing action items appropriate to the
		/// currently active object
		/// </summary>
		/// <returns>A NavBarGroup</returns>
		NavBarGroup GetActionBarGroup();

		/// <summary>
		/// Fired when the selected object (as specified by ISelectedObject.Selection)
		/// is altered via this control
		/// </summary>
		event EventHandler SelectedObjectModified;

		/// <summary>
		/// Called when the selection handler is changed
		/// </summary>
		void OnSelectionChanged(object sender, EventArgs e);
	}
}
