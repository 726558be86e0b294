namespace ReplayManagerExplorer.Extensions.Common
{
	/// <summary>
	/// Options to be configured on plugins
	/// </summary>
	public class PluginOptions
	{
		/// <summary>
		/// Every property starts null and is stored without any checks when set.
		/// </summary>
		public string Name { get; set; }

		public string RegistryName { get; set; }

		public string Description { get; set; }

		public string RepositoryType { get; set; }
	}
}
