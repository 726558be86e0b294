using System.Collections.Generic;
using ReplayManagerExplorer.UI;
using ReplayManagerAPI.Extension;
using ReplayManagerExplorer.Data;
using ReplayManagerAPI.Server;
using DevExpress.XtraTreeList.Nodes;

namespace ReplayManagerExplorer.Extensions.Common
{
	/// <summary>
	/// Per-extension rules for how components are named, matched, shown with images and columns,
	/// and turned into backup set entries.
	/// </summary>
	public interface IComponentInfo
	{
		/// <summary>
		/// Turns a name in the extension's own format back into the form that is shown to the user.
		/// </summary>
		string DecodeComponentName(string origName);
		/// <summary>
		/// When true, components are matched by name alone, without comparing the server.
		/// </summary>
		bool MatchOnComponentNameOnly();

		/// <summary>
		/// This function returns the image index to use for CONTAINER
		/// nodes when display a ComponentItem object.
		/// </summary>
		/// <param name="item">The ComponenetItem to get the index for</param>
		/// <returns>The index of the image to use</returns>
		int GetComponentImageIndex(ComponentItem item);

		/// <summary>
		/// This function returns the image index to use for ITEM
		/// nodes when display a ComponentItem object.
		/// </summary>
		/// <returns>The index for the image to use</returns>
		int GetComponentBaseImageIndex();

		/// <summary>
		/// This function returns the image index to use for nodes when
		/// a ComponentItem object is selected
		/// </summary>
		/// <param name="item">The component being selected</param>
		/// <returns>The index of the image to use</returns>
		int GetComponentSelectImageIndex(ComponentItem item);

		/// <summary>
		/// This function returns the image index to use for nodes when
		/// a ComponentItem object has it's state checkbox checked 
		/// </summary>
		/// <param name="item">The component with it's checkbox changed</param>
		/// <returns>The index of the image to use</returns>
		int GetComponentStateImageIndex(ComponentItem item);

		/// <summary>
		/// This function returns the image index to use when a ComponentItem
		/// is a container node (i.e. folder node) and it is expanded.
		/// </summary>
		/// <param name="item">The expanded container component</param>
		/// <returns></returns>
		int getComponentOpenFolderImageIndex(ComponentItem item);

		/// <summary>
		/// This function returns the image index to use when a ComponentItem 
		/// is a container node (i.e. folder node) and it is collapsed.
		/// </summary>
		/// <param name="item">The collapsed container component</param>
		/// <returns></returns>
		int getComponentClosedFolderImageIndex(ComponentItem item);

		/// <summary>
		/// Plugins can match a more simplified version of the component names for RM because, let's face it, we don't 
		/// want to see our component names we have to provide to the plugin's backup and restore location by an extensions"special" naming
		/// format.  Plugins can override this method if they desire a more simplified version for matching formats for 
		/// backup and restore points.
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		string GetMatchingComponentName(ComponentItem item);

		/// <summary>
		/// This function is ued to return the data that is displayed in the first column of the explorer
		/// tree.  Usually the item parameter will be the filename that represents the component name.
		/// </summary>
		/// <param name="item">The name of the component being displayed</param>
		/// <returns>The string that is displayed in the right panel column 1</returns>
		string GetComponentColumn1Text(ComponentItem item);

		/// <summary>
		/// This function is ued to return the data that is displayed in the second column of the explorer
		/// tree.  Usually item parameter will be a string that contains detailed information about the
		/// component object.
		/// </summary>
		/// <param name="item">Returns the RMComponent Info object from the DataSource</param>
		/// <returns>The string that is displayed in the right panel column 2</returns>
		string GetComponentColumn2Text(ComponentItem item);

		/// <summary>
		/// This function is ued to return the data that is displayed in the third column of the explorer
		/// tree.
		/// </summary>
		/// <param name="item">Returns the RMComponent Info object from the DataSource</param>
		/// <returns>The string that is displayed in the right panel column 3</returns>
		string GetComponentColumn3Text(ComponentItem item);

		/// <summary>
		/// This function is a universal function for all different kinds of explorer plugins.  It is used to
		/// get just the component name, regardless of the extension, from the tree item selected.  This
		/// allows us to extract just the component name in situations where we would need it.
		/// </summary>
		/// <param name="item">Returns the RMComponent Info object from the DataSource</param>
		/// <returns>Returns just the component name from the passed in component item</returns>
		string GetComponentName(ComponentItem item);

		/// <summary>
		/// This function is a universal function for all different kinds of explorer plugins.  It is used to
		/// get just the server name where the component resides from the tree item selected.  This
		/// allows us to extract just the server name in situations where we would need it.
		/// </summary>
		/// <param name="item">Returns the RMComponent Info object from the DataSource</param>
		/// <returns>Returns just the server name from the passed in component item</returns>
		string GetComponentServer(ComponentItem item);

		/// <summary>
		/// This function is a universal function for all different kinds of explorer plugins.  It is used to
		/// get the component item's description text from the tree item selected.  This
		/// allows us to extract just the info text in situations where we would need it.
		/// </summary>
		/// <param name="item">Returns the RMComponent Info object from the DataSource</param>
		/// <returns>Returns just the info text from the passed in component item</returns>
		string GetComponentInfo(ComponentItem item);

		/// <summary>
		/// Returns the parent entries under which a component's storage details are shown.
		/// </summary>
		object[] GetStorageDetailParent(ComponentItem component);

		/// <summary>
		/// Builds backup set entries for newly chosen components. displayNames and components are
		/// expected to line up by index.
		/// </summary>
		IList<BackupCompListObject> GetNewBackupSetComponentNames(
			IList<string> displayNames, IList<ComponentItem> components);

		/// <summary>
		/// This method is called for most ACTUAL plugin GUIs in order to be able
		/// to construct a list of the component names and server names for
		/// components that are part of a backup set.
		/// </summary>
		/// <param name="displayNames">The UI name of the component being backed up</param>
		/// <param name="componentInfoList">The component that was selected during a component list dialog</param>
		/// <returns></returns>
		IList<BackupCompListObject> GetBackupSetComponentNames(IList<string> displayNames,
			IList<RMSavedComponentInfo> componentInfoList);
	}
}
