namespace ReplayManagerExplorer.Extensions.Common
{
	/// <summary>
	/// The interfaces one extension's plug-in hands to the shared screens (reports, schedules,
	/// backup selector): its component presentation and the actions it supports.
	/// </summary>
	public class ExplorerPluginInterfaceSet
	{
		public ExplorerPluginInterfaceSet(IComponentInfo componentInfo, ISupportedActions supportedActions)
		{
			InterfaceComponentInfo = componentInfo;
			InterfaceSupportedActions = supportedActions;
		}

		public IComponentInfo InterfaceComponentInfo { get; private set; }

		public ISupportedActions InterfaceSupportedActions { get; private set; }
	}
}
